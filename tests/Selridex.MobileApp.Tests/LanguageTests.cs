/*
 * Language choice is saved in the device folder: the first start asks for it, a later start with
 * the same folder goes straight to login in that language, and the menu can switch it.
 */
using Selridex.MobileApp.Host;

namespace Selridex.MobileApp.Tests;

public class LanguageTests
{
    [Fact]
    public void FirstStartAsksTheLanguageAndLaterStartsKeepIt()
    {
        string deviceDir = Phone.NewDeviceDir();
        var host = PhoneHost.Start(deviceDir);
        Assert.Equal("LanguagesPage", host.Page());

        host.Tap("lblEN");
        Assert.Equal("LogInPage", host.Page());
        Assert.Equal("Log in", host.Text("btnLogIn"));

        // Starting again with the same deviceDir keeps the saved English and skips the language
        // page.
        host = PhoneHost.Start(deviceDir);
        Assert.Equal("LogInPage", host.Page());
        Assert.Equal("Log in", host.Text("btnLogIn"));

        host.Menu();
        host.Tap("lblRu");
        Assert.Equal("Войти", host.Text("btnLogIn"));
        host.Menu();
        // After switching, the reopened menu shows the chosen language's label in white.
        Assert.Equal(Colors.White, host.OnUi(() => ((Label)host.Screen().Find("lblRu").Element).TextColor));
    }
}
