using Selridex.MobileApp.Code;
using Selridex.MobileApp.Views;

namespace Selridex.MobileApp;

public partial class App : Application
{
    public App()
    {
        // The theme comes from App.xaml; the language texts are merged by StaticData.language,
        // which the shell sets as it starts.
        InitializeComponent();

        StaticData.configureStaticData();
        StaticData.appResources = Resources;
        UserSession.startSession();
    }

    protected override Window CreateWindow(IActivationState? activationState)
    {
        return new Window(new AppShell());
    }
}
