/*
 * Keeps app-wide state in static members: the current user session, request secrets,
 * transliteration tables, lookup maps taken from StaticResources, and the merged resource
 * dictionaries that carry UI text. Before language is set, configureStaticData must fill
 * languageResources, and appResources and userSession must be assigned, because the setter indexes
 * and dereferences them. Setting language saves the choice through UserSettings, then refreshes
 * the UI through callbacks on the session's UIControllsAndMethods.
 */
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Resources;

namespace Selridex.MobileApp.Code
{
    internal static class StaticData
    {
        internal static string passwordHashSecret { get; } = @"<PASSWORD_HASH_SECRET>";
        /// <summary>
        /// ServiceHelpers appends this to the credentials and method name when it hashes each
        /// request.
        /// </summary>
        internal static string requestSecret { get; } = @"<REQUEST_SECRET>";
        internal static string googleApiKey { get; } = @"<GOOGLE_API_KEY>";
        public static readonly DateTime Jan1st1970 = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly DateTime? Jan1st1980 = new(1980, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Runs parallel to EnglishSymbols: both hold 33 entries, and each index here matches the
        /// same index there.
        /// </summary>
        public static List<string> GeorgianSymbols = new List<string> { "ა", "ბ", "ც", "დ", "ე", "ფ", "გ", "ჰ", "ი", "ჯ", "კ", "ლ", "მ", "ნ", "ო", "პ", "ქ", "რ", "ს", "ტ", "უ", "ვ", "წ", "ხ", "ყ", "ზ", "თ", "ღ", "შ", "ჟ", "ძ", "ჩ", "ჭ" };
        /// <summary>
        /// Several letters share one Latin form, so the mapping cannot be reversed uniquely. For
        /// example, index 2 ც and index 22 წ both give ts.
        /// </summary>
        public static List<string> EnglishSymbols = new List<string> {"a", "b", "ts", "d", "e", "f", "g", "h", "i", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t", "u", "v", "ts", "kh", "k", "z", "t", "gh", "sh", "dj", "dz", "ch", "ch" };
        public static List<StatusName> statusesResourceNames { get; set; } = StaticResources.statusesResourceNames;
        public static Dictionary<ResultCode, string> resultCodeMessageMap { get; set; } = StaticResources.resultCodeMessageMap;
        public static Dictionary<int, string> trackingIconMap { get; set; } = StaticResources.trackingIconMap;

        public static Microsoft.Maui.Controls.ResourceDictionary appResources { get; set; }
        public static Dictionary<Language, Microsoft.Maui.Controls.ResourceDictionary> languageResources { get; set; }
        public static Language language
        {
            get
            {
                return UserSettings.userLanguage;
            }
            set
            {
                UserSettings.userLanguage = value;
                // The setter does not await the tasks that these callbacks return.
                userSession.uiControllsAndMethods.setLanguageColorsTask?.Invoke();

                // All three language dictionaries are removed before the chosen one is added, so
                // the previous language's dictionary is dropped whichever it was. Removing a
                // dictionary that is not merged does nothing.
                appResources.MergedDictionaries.Remove(languageResources[Language.EN]);
                appResources.MergedDictionaries.Remove(languageResources[Language.KA]);
                appResources.MergedDictionaries.Remove(languageResources[Language.RU]);
                appResources.MergedDictionaries.Add(languageResources[value]);

                // Called after the swap, once the new language dictionary is merged.
                userSession.uiControllsAndMethods.bindOfficesSourceTask?.Invoke();
            }
        }
        public static UserSession userSession { get; set; }

        public static Dictionary<Storage, StorageAddress> storageAddresses { get; set; }

        /// <summary>
        /// Must run before language is first set, because the setter looks up all three languages
        /// here and a missing key throws.
        /// </summary>
        public static void configureStaticData()
        {
            languageResources = new Dictionary<Language, Microsoft.Maui.Controls.ResourceDictionary>
            {
                {Language.KA, new Resources.Lang.LangGe() },
                {Language.EN, new Resources.Lang.LangEn() },
                {Language.RU, new Resources.Lang.LangRu() }
            };
        }
        /// <summary>
        /// Replaces any previous map with one StorageAddress from StaticResources for each listed
        /// Storage value.
        /// </summary>
        public static void setStorageAddresses()
        {
            storageAddresses = new Dictionary<Storage, StorageAddress>
            {
                { Storage.USA, StaticResources.usaStorageAddress },
                { Storage.Greece, StaticResources.greeceStorageAddress },
                { Storage.Turkey, StaticResources.turkeyStorageAddress },
                { Storage.Italy, StaticResources.italyStorageAddress },
                { Storage.Poland, StaticResources.polandStorageAddress },
                { Storage.Spain, StaticResources.spainStorageAddress },
                { Storage.UK, StaticResources.ukStorageAddress },
                { Storage.France, StaticResources.franceStorageAddress },
            };
        }
    }
}
