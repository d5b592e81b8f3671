// Stand-in for the phone's DeviceInfo and AppInfo: a physical Android phone running the installed app.
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;

namespace Selridex.Device;

public sealed class PhoneDeviceInfo : IDeviceInfo
{
    public string Model { get; set; } = "Pixel 7";
    public string Manufacturer { get; set; } = "Google";
    public string Name { get; set; } = "Pixel 7";
    public string VersionString => Version.ToString();
    public Version Version { get; set; } = new(14, 0);
    public DevicePlatform Platform { get; set; } = DevicePlatform.Android;
    public DeviceIdiom Idiom { get; set; } = DeviceIdiom.Phone;
    public DeviceType DeviceType { get; set; } = DeviceType.Physical;
}

public sealed class PhoneAppInfo : IAppInfo
{
    public string PackageName { get; set; } = "ge.selridex.mobileapp";
    public string Name { get; set; } = "Selridex";
    public string VersionString => Version.ToString();
    public Version Version { get; set; } = new(1, 0);
    public string BuildString { get; set; } = "1";
    public AppTheme RequestedTheme { get; set; } = AppTheme.Light;
    public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;
    public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    /// <summary>
    /// Opens nothing here, unlike MAUI's AppInfo, which opens the app's settings page.
    /// </summary>
    public void ShowSettingsUI() { }
}
