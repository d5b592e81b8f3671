using System.Globalization;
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
        return Until(host, () => host.Popup != null || host.Page() != "LogInPage");
    }

    /// <summary>
    /// Waits until done holds (30 s at the most): the host sees no UI work and no request while the
    /// app reads a reply on another thread or waits out a delay of its own.
    /// </summary>
    public static PhoneHost Until(PhoneHost host, Func<bool> done)
    {
        for (var clock = System.Diagnostics.Stopwatch.StartNew(); !done() && clock.Elapsed.TotalSeconds < 30; Thread.Sleep(100))
            host.WaitIdle();
        host.WaitIdle();
        return host;
    }

    /// <summary>Signs in (as the main customer unless told) without the rules and marketing questions, landing on the dashboard.</summary>
    public static PhoneHost Dashboard(StubServer server, string email = Nino, string password = NinoPassword)
    {
        (server.Customer(email).rulesConfirmed, server.Customer(email).requestMarketingConfirmation) = (1, false);
        return LogIn(email, password);
    }

    /// <summary>The server's customer with this e-mail.</summary>
    public static Customer Customer(this StubServer server, string email = Nino)
    {
        lock (server.State) return server.State.customers.Single(c => c.email == email);
    }

    /// <summary>Taps name, confirms, and closes the success alert.</summary>
    public static void ConfirmOn(this PhoneHost host, string name)
    {
        host.Tap(name);
        host.Tap("btnConfirm");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
    }

    /// <summary>Runs act on a phone set to Georgian number formats (a decimal comma), then sets it back.</summary>
    public static void WithDecimalComma(this PhoneHost host, Action act)
    {
        var culture = host.OnUi(() => CultureInfo.CurrentCulture);
        host.OnUi(() => CultureInfo.CurrentCulture = new CultureInfo("ka-GE"));
        try { act(); }
        finally { host.OnUi(() => CultureInfo.CurrentCulture = culture); }
    }

    /// <summary>The class name of the page or popup shown.</summary>
    public static string Page(this PhoneHost host) => host.CurrentPage.GetType().Name;

    public static string Text(this PhoneHost host, string name) => host.Screen().Find(name)?.Text;

    /// <summary>The texts of every control with this name, in screen order, without the tap mark.</summary>
    public static List<string> Texts(this PhoneHost host, string name) =>
        host.Screen().Items.Where(i => i.Name == name).Select(i => i.Text.Replace(" [tap]", "")).ToList();
}
