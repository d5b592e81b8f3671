using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

/// <summary>
/// Starts the server stand-in and the app on a fresh stand-in phone, as README's start command
/// does, and signs in through the login page as a user would.
/// </summary>
static class Phone
{
    public const string Nino = "nino.beridze@example.com", NinoPassword = "pass1234";
    public const string Giorgi = "giorgi.kapanadze@example.com", GiorgiPassword = "second123";
    public const string Company = "info@kavkaztrade.example.com", CompanyPassword = "third123";

    public static StubServer StartServer()
    {
        var server = StubServer.Start();
        Environment.SetEnvironmentVariable("SELRIDEX_SERVICE_URL", server.ServiceUrl);
        return server;
    }

    public static string NewDeviceDir() => Directory.CreateTempSubdirectory("phone").FullName;

    /// <summary>A first start in English: the language page, then the login page.</summary>
    public static PhoneHost StartInEnglish(string deviceDir = null)
    {
        var host = PhoneHost.Start(deviceDir ?? NewDeviceDir());
        host.Tap("lblEN");
        return host;
    }

    public static PhoneHost LogIn(string email, string password, string deviceDir = null)
    {
        var host = StartInEnglish(deviceDir);
        host.Type("txtEmail", email);
        host.Type("txtPassword", password);
        host.Tap("btnLogIn");
        return Until(host, () => host.Popup != null || host.CurrentPage.GetType().Name != "LogInPage");
    }

    /// <summary>
    /// Waits for what the login brings: the host sees no UI work and no request while the app
    /// reads a reply on another thread.
    /// </summary>
    public static PhoneHost Until(PhoneHost host, Func<bool> done)
    {
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 30; Thread.Sleep(100))
            host.WaitIdle();
        host.WaitIdle();
        return host;
    }

    /// <summary>Signs in as the main customer and answers the marketing question, landing on the dashboard.</summary>
    public static PhoneHost Dashboard(string email = Nino, string password = NinoPassword)
    {
        var host = LogIn(email, password);
        while (host.Popup != null)
            host.Tap("imgBack");
        return host;
    }

    public static string Text(this PhoneHost host, string name) => host.Screen().Find(name)?.Text;
}
