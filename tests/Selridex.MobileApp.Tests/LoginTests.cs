/*
 * Login tests drive the login page against a stub server and check the server's sessions, login
 * log and customer flags. A device folder is used where a saved sign-in must survive a restart.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Host;

namespace Selridex.MobileApp.Tests;

public class LoginTests
{
    [Fact]
    public void WrongPasswordIsRefusedAndTheRightOneOpensTheDashboard()
    {
        using var server = Phone.StartServer();
        var host = Phone.StartInEnglish();
        host.Tap("btnLogIn");
        Assert.Equal("LogInPage", host.Page());
        // Tapping log in with empty fields opens no session on the server.
        Assert.Empty(server.State.sessions);

        host.Type("txtEmail", Phone.Nino);
        host.Type("txtPassword", "wrong12");
        host.Tap("btnLogIn");
        Assert.Equal("PopAlert", host.Page());
        Assert.Equal("Access denied", host.Text("lblMessage"));
        host.Tap("imgBack");
        // A refused password is cleared from the password box.
        Assert.Equal("", host.OnUi(() => ((Entry)host.Screen().Find("txtPassword").Element).Text));

        host.Type("txtPassword", Phone.NinoPassword);
        host.Tap("btnLogIn");
        // After a good password a popup comes up; the wait ends when it appears, and imgBack
        // closes it.
        Phone.Until(host, () => host.Popup != null).Tap("imgBack");
        Assert.Equal("ParcelsPage", host.Page());
        Assert.Equal("25", host.Text("lblBalance"));
        host.Menu();
        var nino = server.Customer();
        Assert.Equal(nino.firstName + " " + nino.lastName, host.Text("lblUserName"));
        // The successful login adds exactly one entry to the server's login log.
        Assert.Single(server.State.loginLog);
    }

    [Fact]
    public void SavedSignInStartsTheNextTimeByItselfUntilLogOut()
    {
        using var server = Phone.StartServer();
        string deviceDir = Phone.NewDeviceDir();
        Phone.LogIn(Phone.Giorgi, Phone.GiorgiPassword, deviceDir);

        // The wait polls PhoneHost.Current, the host the new start made, until it leaves LogInPage
        // on its own with the saved sign-in.
        var host = Phone.Until(PhoneHost.Start(deviceDir), () => PhoneHost.Current.Page() != "LogInPage");
        Assert.Equal("ParcelsPage", host.Page());

        host.Menu();
        host.Tap("lblLogOut");
        Assert.Equal("LogInPage", host.Page());
        // Logging out keeps the email in the box, but the next start stays on login and the stored
        // password is empty.
        Assert.Equal(Phone.Giorgi, host.OnUi(() => ((Entry)host.Screen().Find("txtEmail").Element).Text));

        host = PhoneHost.Start(deviceDir);
        Assert.Equal("LogInPage", host.Page());
        Assert.Equal("", UserSettings.userPassword);
    }

    [Fact]
    public void RulesMustBeAcceptedBeforeTheDataLoads()
    {
        using var server = Phone.StartServer();
        var host = Phone.LogIn(Phone.Company, Phone.CompanyPassword);
        Assert.Equal("PopRules", host.Page());
        // Until the rules are accepted, the server logs no login.
        Assert.Empty(server.State.loginLog);

        host.Tap("btnAgree");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        // Agreeing sets rulesConfirmed to 1 and only then logs the login.
        Assert.Equal(1, server.Customer(Phone.Company).rulesConfirmed);
        Assert.Single(server.State.loginLog);
    }
}
