using Mopups.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Views;
using Selridex.MobileApp.Views.nsPopups;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Code
{
    #region internal static class UtilitiesLocal ---------------------------------------------------
    /// <summary>
    /// Helpers shared by the whole app: JSON and hashing for the service, value checks and
    /// conversions, resources, taps, navigation and the alert popups.
    /// </summary>
    internal static class UtilitiesLocal
    {
        #region json and hashing
        //===========================================================================================
        public static string ToJson(this object value) => JsonSerializer.Serialize(value);

        public static T FromJson<T>(this string json, JsonSerializerOptions options = null)
        {
            // An empty reply part gives the default, so callers only test for null.
            if (string.IsNullOrWhiteSpace(json))
                return default;
            return JsonSerializer.Deserialize<T>(json, options);
        }

        /// <summary>
        /// The status part of a reply, or null when the reply has no readable status object.
        /// </summary>
        public static ResponseStatusBase GetResponseStatus(string json)
        {
            try
            {
                var responseStatus = json.FromJson<ResponseStatusBase>();
                return responseStatus?.status == null ? null : responseStatus;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The payload members stand beside status in the reply, so the reply itself is the
        /// payload object.
        /// </summary>
        public static string GetResponseObjectJson(string json) => json;

        public static string BytesToString(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        public static string ToSHA256(string value) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(value)));

        public static string ToHmacSHA256(this string value, string key) => Convert.ToHexStringLower(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(value)));
        #endregion

        #region values
        //===========================================================================================
        public static bool IsEmpty(string value) => string.IsNullOrWhiteSpace(value);
        public static bool IsEmpty(int? value) => value == null || value == 0;
        public static bool IsNotEmpty(string value) => !IsEmpty(value);
        public static bool IsNotEmpty(int? value) => !IsEmpty(value);

        public static bool IsValidEmail(string value) => Regex.IsMatch(value ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static int ToInt(this object value) => Convert.ToInt32(value, CultureInfo.InvariantCulture);

        /// <summary>
        /// Culture-invariant conversion; a nullable target takes its underlying type, and a null
        /// value gives the target's default.
        /// </summary>
        public static T ConvertTo<T>(this object value)
        {
            if (value == null)
                return default;
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A parcel received at a storage other than the USA gets that storage's own arrival
        /// status; any other status is left as it is.
        /// </summary>
        public static int getCorrectRouteTypeId(int routeTypeId, Storage? storage)
        {
            if (routeTypeId != 65)
                return routeTypeId;

            return storage switch
            {
                Storage.Greece => 991,
                Storage.Turkey => 992,
                Storage.Italy => 993,
                Storage.Poland => 994,
                Storage.Spain => 995,
                Storage.UK => 996,
                Storage.France => 997,
                _ => routeTypeId
            };
        }

        /// <summary>
        /// The first value is for iOS, the second for Android, the third for any other platform.
        /// </summary>
        public static T OnPlatform<T>(T iOS, T android, T other)
        {
            if (DeviceInfo.Platform == DevicePlatform.iOS)
                return iOS;
            if (DeviceInfo.Platform == DevicePlatform.Android)
                return android;
            return other;
        }
        #endregion

        #region resources and colours
        //===========================================================================================
        public static Color GetColor(object value)
        {
            if (value is Color color)
                return color;
            if (value is string text && IsNotEmpty(text))
                return Color.Parse(text);
            return Colors.Transparent;
        }

        public static Color ToColor(string hex) => Color.FromArgb(hex);

        public static Color GetColorFromResources(string key) => GetColor(getResource(key));

        public static string GetStringFromResources(string key) => getResource(key) as string;

        private static object getResource(string key)
        {
            Application.Current.Resources.TryGetValue(key, out object value);
            return value;
        }

        public static void SelectFrame(this Frame frame) => frame.BorderColor = GetColorFromResources("_BlueFrameColor");

        public static void DeselectFrame(this Frame frame) => frame.BorderColor = Colors.Transparent;

        public static void InvalidateFrame(this Frame frame) => frame.BorderColor = GetColorFromResources("_ErrorFrameBorderColor");
        #endregion

        #region taps and navigation
        //===========================================================================================
        public static void AddTapRecognizerAction(this IList<IGestureRecognizer> gestureRecognizers, Action action)
        {
            TapGestureRecognizer tapGestureRecognizer = new();
            tapGestureRecognizer.Tapped += (sender, e) => action();
            gestureRecognizers.Add(tapGestureRecognizer);
        }

        public static void AddTapRecognizerAsyncAction(IList<IGestureRecognizer> gestureRecognizers, Func<Task> action)
        {
            TapGestureRecognizer tapGestureRecognizer = new();
            tapGestureRecognizer.Tapped += async (sender, e) => await action();
            gestureRecognizers.Add(tapGestureRecognizer);
        }

        public static Task pushPageTask(Page page) => StaticData.userSession.uiControllsAndMethods.mainPageNavigation.PushAsync(page);

        public static Task popPageTask() => StaticData.userSession.uiControllsAndMethods.mainPageNavigation.PopAsync();

        /// <summary>
        /// Starts the app over with a new session and shell. Ending the session clears the saved
        /// password and identifier and keeps the e-mail, so the new login page does not sign in
        /// again by itself.
        /// </summary>
        public static void LoadApplication(bool endSession)
        {
            if (endSession)
            {
                UserSettings.userPassword = string.Empty;
                UserSettings.userIdentifier = string.Empty;
            }

            MainThread.BeginInvokeOnMainThread(() =>
            {
                UserSession.restartSession();
                Application.Current.Windows[0].Page = new AppShell();
            });
        }
        #endregion

        #region alerts
        //===========================================================================================
        public static Task displayAlertTask(bool replaceWithMessage, ResultCode resultCode, Func<Task> alertAction = null)
        {
            // The code is shown through its message resource; a code without one is shown as is.
            string message = replaceWithMessage && StaticData.resultCodeMessageMap.TryGetValue(resultCode, out string messageResource) ? messageResource : resultCode.ToString();
            return displayAlertTask(true, message, alertAction);
        }

        public static Task displayAlertTask(bool isError, string messageResource, Func<Task> alertAction = null) => MopupService.Instance.PushAsync(new PopAlert(isError, messageResource, alertAction));

        public static Task displaySuccessAlertTask(Func<Task> alertAction = null) => displayAlertTask(false, StaticData.resultCodeMessageMap[ResultCode.success], alertAction);

        public static Task displayEmailAlertTask() => displayAlertTask(false, StaticData.resultCodeMessageMap[ResultCode.checkMail]);

        public static Task displayErrorAlertAndLogutSessionTask(ResultCode resultCode) => displayAlertTask(true, resultCode, logoutTask);

        public static Task displayErrorAlertAndLogutTask(ResultCode resultCode) => displayAlertTask(true, resultCode, logoutTask);

        private static Task logoutTask()
        {
            PageLoader.LoadLoginPage();
            return Task.CompletedTask;
        }

        public static Task displayConfirmTask(string messageResource, Func<Task> reloadFunc, Func<Task<ResultCode>> confirmFunc) => MopupService.Instance.PushAsync(new PopConfirm(messageResource, reloadFunc, confirmFunc));
        #endregion
    }
    #endregion

    #region internal static class UtilitiesLocalExtensions -----------------------------------------
    /// <summary>
    /// The extension forms of the helpers that are also called by their simple name through
    /// "using static UtilitiesLocal", which does not bring extension methods in as simple names.
    /// </summary>
    internal static class UtilitiesLocalExtensions
    {
        public static bool IsEmpty(this string value) => UtilitiesLocal.IsEmpty(value);
        public static bool IsNotEmpty(this string value) => UtilitiesLocal.IsNotEmpty(value);
        public static string GetStringFromResources(this string key) => UtilitiesLocal.GetStringFromResources(key);
        public static void AddTapRecognizerAsyncAction(this IList<IGestureRecognizer> gestureRecognizers, Func<Task> action) => UtilitiesLocal.AddTapRecognizerAsyncAction(gestureRecognizers, action);
    }
    #endregion
}
