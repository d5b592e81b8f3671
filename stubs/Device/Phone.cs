// Stand-in for the phone itself: installs the UI thread (dispatcher) and the Essentials services
// (Preferences, SecureStorage, DeviceInfo, AppInfo, Launcher, Browser, Geolocation, MainThread)
// that MAUI's plain net10.0 build leaves unimplemented, through MAUI's own SetCurrent/SetDefault.
using System.Reflection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Storage;

namespace Selridex.Device;

public sealed class Phone
{
    static UiThread uiThread;

    public UiThread Ui { get; private init; }
    public PhonePreferences Preferences { get; private init; }
    public PhoneSecureStorage SecureStorage { get; private init; }
    public PhoneDeviceInfo DeviceInfo { get; private init; }
    public PhoneAppInfo AppInfo { get; private init; }
    public PhoneLauncher Launcher { get; private init; }
    public PhoneBrowser Browser { get; private init; }
    public PhoneGeolocation Geolocation { get; private init; }
    /// <summary>Everything the launcher and the browser were asked to open, in order.</summary>
    public OpenedLog Opened { get; private init; }

    /// <summary>
    /// Installs the phone. The storage folder is deviceDir, else $SELRIDEX_DEVICE_DIR, else ./phone.
    /// The UI thread is created once per process and kept by later installs.
    /// </summary>
    public static Phone Install(string deviceDir = null)
    {
        deviceDir ??= Environment.GetEnvironmentVariable("SELRIDEX_DEVICE_DIR");
        if (string.IsNullOrEmpty(deviceDir)) deviceDir = "phone";
        var store = new DeviceStore(deviceDir);
        var opened = new OpenedLog();
        uiThread ??= new UiThread();
        var phone = new Phone
        {
            Ui = uiThread,
            Preferences = new PhonePreferences(store),
            SecureStorage = new PhoneSecureStorage(store),
            DeviceInfo = new PhoneDeviceInfo(),
            AppInfo = new PhoneAppInfo(),
            Launcher = new PhoneLauncher(opened),
            Browser = new PhoneBrowser(opened),
            Geolocation = new PhoneGeolocation(),
            Opened = opened,
        };

        DispatcherProvider.SetCurrent(uiThread);
        SetInternal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => uiThread.IsUiThread), (Action<Action>)uiThread.Post);
        SetInternal(typeof(Microsoft.Maui.Storage.Preferences), "SetDefault", phone.Preferences);
        SetInternal(typeof(Microsoft.Maui.Storage.SecureStorage), "SetDefault", phone.SecureStorage);
        SetInternal(typeof(Microsoft.Maui.Devices.DeviceInfo), "SetCurrent", phone.DeviceInfo);
        SetInternal(typeof(Microsoft.Maui.ApplicationModel.AppInfo), "SetCurrent", phone.AppInfo);
        SetInternal(typeof(Microsoft.Maui.ApplicationModel.Launcher), "SetDefault", phone.Launcher);
        SetInternal(typeof(Microsoft.Maui.ApplicationModel.Browser), "SetDefault", phone.Browser);
        SetInternal(typeof(Microsoft.Maui.Devices.Sensors.Geolocation), "SetDefault", phone.Geolocation);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());
        return phone;
    }

    static void SetInternal(Type type, string method, params object[] args)
    {
        var m = type.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            ?? throw new MissingMethodException(type.FullName, method);
        m.Invoke(null, args);
    }
}
