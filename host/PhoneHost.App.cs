// Starts the app itself (Selridex.MobileApp.MauiProgram) on the phone.
namespace Selridex.MobileApp.Host;

public sealed partial class PhoneHost
{
    /// <summary>Installs the phone and opens the app: MauiProgram.CreateMauiApp(), then its window.</summary>
    public static PhoneHost Start(string deviceDir = null) => Start(deviceDir, Selridex.MobileApp.MauiProgram.CreateMauiApp);
}
