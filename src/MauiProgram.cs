/*
 * Builds the MAUI app: App is the root, three font files are registered under the alias names the
 * UI uses, the SafeAreaPadding effect is bound to its implementation, and the app's handlers are
 * registered before Build.
 */
using Selridex.MobileApp.Effects;
using Selridex.MobileApp.Handlers;

namespace Selridex.MobileApp;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Roboto-Regular.ttf", "Roboto");
                fonts.AddFont("Roboto-Bold.ttf", "RobotoBold");
                fonts.AddFont("Icons.ttf", "Icons");
            })
            .ConfigureEffects(effects =>
            {
                effects.Add<SafeAreaPadding, SafeAreaPaddingEffect>();
            });

        HandlerConfig.RegisterHandlers();

        return builder.Build();
    }
}
