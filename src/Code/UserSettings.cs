/*
 * Saves user settings on the device: language, email and identifier in Preferences, and the
 * password in SecureStorage. When no secure password exists, reading it moves any copy left in
 * Preferences into SecureStorage. Every password write deletes the Preferences entry.
 * Secure-storage calls block on their tasks, so these properties run synchronously.
 */
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Code
{
    internal static class UserSettings
    {
        public static Language userLanguage
        {
            get
            {
                // The language is stored as an int. When nothing is saved, 0 is cast to Language,
                // which selects whichever member has that value.
                return (Language)Preferences.Default.Get("userLanguage", 0);
            }
            set
            {
                Preferences.Default.Set("userLanguage", UtilitiesLocal.ToInt(value));
            }
        }
        public static string userMail
        {
            get
            {
                return Preferences.Default.Get("userMail", string.Empty);
            }
            set
            {
                Preferences.Default.Set("userMail", value);
            }
        }
        public static string userPassword
        {
            get
            {
                // Blocks the calling thread until secure storage answers. A null or empty value
                // falls back to Preferences.
                string? password = SecureStorage.Default.GetAsync("userPassword").GetAwaiter().GetResult();
                if (!string.IsNullOrEmpty(password))
                    return password;

                string storedPassword = Preferences.Default.Get("userPassword", string.Empty);
                // Writing through the setter copies the plain stored value into secure storage and
                // deletes it from Preferences, so the next read takes the secure path.
                if (!string.IsNullOrEmpty(storedPassword))
                    userPassword = storedPassword;
                return storedPassword;
            }
            set
            {
                // A null or empty value clears the secure entry instead of storing an empty
                // string.
                if (string.IsNullOrEmpty(value))
                    SecureStorage.Default.Remove("userPassword");
                else
                    SecureStorage.Default.SetAsync("userPassword", value).GetAwaiter().GetResult();
                Preferences.Default.Remove("userPassword");
            }
        }
        public static string userIdentifier
        {
            get
            {
                return Preferences.Default.Get("userIdentifier", string.Empty);
            }
            set
            {
                Preferences.Default.Set("userIdentifier", value);
            }
        }
    }
}
