/*
 * Checks the navigation around the pages: help pages and the language switch from the side menu,
 * the mail link, the tab bar, the header's menu button and account deletion. The help test needs
 * no server or sign-in, because the side menu is reachable from the login page. The other tests
 * sign in through Phone.Dashboard. The deletion tests compare the dialog's outcome with the
 * server's customer list, read under its lock.
 */
namespace Selridex.MobileApp.Tests;

/// <summary>The help pages, the side menu (mail, account deletion), the tab menu and the header.</summary>
public class SideMenuTests
{
    [Fact]
    public void HelpPagesGetTheirAddressInTheCurrentLanguageAndTheMailIsAskedFor()
    {
        // No server is started: the help pages and language switch need no service call.
        var host = Phone.StartInEnglish();
        host.Menu();
        host.Tap("lblRules");
        // The webView's text is its address, whose language parameter follows the language chosen.
        Assert.Equal("https://app.example/?module=terms&language=en", host.Text("webView"));
        host.Tap("btnMenu");
        Assert.Equal("LogInPage", host.Page());

        host.Menu();
        host.Tap("lblKa");
        host.Menu();
        host.Tap("lblFaq");
        // After choosing Georgian, the language parameter reads ge.
        Assert.Equal("https://help-portal.example/?module=mobilefaq&language=ge&id=3", host.Text("webView"));
        host.Back();
        host.Menu();
        host.Tap("lblMail");
        // Opened records what the phone was asked to open, so the last entry is the mail link just
        // tapped.
        Assert.Contains("mailto:info@company.example", host.Phone.Opened.Items.Last());
    }

    [Fact]
    public void TabMenuSwitchesPagesAndTheHeaderOpensTheSideMenu()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server, Phone.Giorgi, Phone.GiorgiPassword);
        host.Tap("btnHistory");
        Assert.Equal("ParcelHistoryPage", host.Page());
        host.Tap("btnOffices");
        Assert.Equal("OfficesPage", host.Page());
        host.Tap("btnAddresses");
        Assert.Equal("CustomerAddressesPage", host.Page());
        host.Tap("btnDeclare");
        Assert.Equal("ParcelDeclarePage", host.Page());
        host.Back();
        host.Tap("btnDashboard");
        Assert.Equal("ParcelsPage", host.Page());
        host.Tap("btnMenu");
        // FlyoutIsPresented is read on the UI thread; true shows the header button opened the side
        // menu.
        Assert.True(host.OnUi(() => host.Shell.FlyoutIsPresented));
    }

    [Fact]
    public void DeletionIsRefusedForACustomerWithParcels()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        lock (server.State) server.Customer().debt = 0;   // paid meanwhile: the app must refresh
        host.Menu();
        host.Tap("lblDeleteAccount");
        host.Tap("btnConfirm");
        // The server refuses while parcels are active; after the alert the app still returns to
        // the login page and the customer stays on the server.
        Assert.Equal("Operation failed: user has active parcels", host.Text("lblMessage"));
        host.Tap("imgBack");
        Assert.Equal("LogInPage", host.Page());
        lock (server.State) Assert.Contains(server.State.customers, c => c.email == Phone.Nino);
    }

    [Fact]
    public void DeletionDoneStartsOverAndTheCredentialsNoLongerLogIn()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server, Phone.Giorgi, Phone.GiorgiPassword);
        host.Menu();
        host.ConfirmOn("lblDeleteAccount");
        Assert.Equal("LogInPage", host.Page());
        // The deleted customer must be gone from the server's list, not just signed out.
        lock (server.State) Assert.DoesNotContain(server.State.customers, c => c.email == Phone.Giorgi);

        // Only the password is typed before login; the app must answer that the deleted user is
        // not found.
        host.Type("txtPassword", Phone.GiorgiPassword);
        host.Tap("btnLogIn");
        Assert.Equal("User not found", host.Text("lblMessage"));
    }
}
