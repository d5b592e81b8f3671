/*
 * Walks registration and password recovery through the app's pages against a fresh server, then
 * checks what the server stored. SendCodeAndFill serves both paths. It asks for a code, reads the
 * code the server recorded for the lower-cased mail, and fills the code and both password fields.
 * A wrong code can be passed in its place. Hash rebuilds the stored password form, so expected
 * values are compared as hashes. Each test starts its own server and phone, so nothing carries
 * over between tests.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

/// <summary>Registration, the verification code and password recovery, through the app's pages.</summary>
public class RegistrationTests
{
    /// <summary>On RegisterCustomer3Page: asks for a code for mail, closes the "check mail" alert and fills the form with code (else the one sent).</summary>
    static void SendCodeAndFill(PhoneHost host, StubServer server, string mail, string password, string code = null)
    {
        host.Type("txtMail", mail);
        host.Tap("btnSendCode");
        Assert.Equal("Please check your email", host.Text("lblMessage"));
        host.Tap("imgBack");
        string sent;
        // Codes are recorded under the lower-cased address, so mixed-case input is looked up in
        // lower case; Single fails if none or several were recorded.
        lock (server.State) sent = server.State.codes.Single(c => c.email == mail.ToLowerInvariant()).code;
        host.Type("txtVerifCode", code ?? sent);
        host.Type("txtPassword", password);
        host.Type("txtRepeatPass", password);
    }

    /// <summary>
    /// The server keeps only this HMAC of the password, so expectations are built the same way from
    /// the plain text.
    /// </summary>
    static string Hash(string password) => password.ToHmacSHA256(StaticData.passwordHashSecret);

    [Fact]
    public void APersonRegistersInThreeStepsAndCanLogIn()
    {
        using var server = Phone.StartServer();
        var host = Phone.StartInEnglish();
        host.Tap("lblRegister");
        // The bracketed item is the selected one, so physical person is the default type.
        Assert.Equal("Legal entity | [Physical person]", host.Text("lkpCustomerType"));
        // Pressing Next with nothing typed must leave the first page in place.
        host.Tap("btnNext");   // an empty form stays
        Assert.Equal("RegisterCustomer1Page", host.Page());
        host.Type("txtFirstNameEn", "Levan");
        host.Type("txtLastNameEn", "Gelashvili");
        host.Type("txtFirstName", "ლევან");
        host.Type("txtLastName", "გელაშვილი");
        host.Type("txtPersonalNo", "01024051234");
        host.Tap("btnNext");

        // Pick sets lookups and the date picker alike; the date given here is checked later as a
        // DateTime.
        host.Pick("lkpCity", "Batumi");
        host.Pick("lkpZip", "6010");
        host.Type("txtAddress", "12 Gorgiladze St");
        host.Type("txtMobile", "555123456");
        host.Pick("dtRegisterDate", "1990-05-17");
        host.Tap("btnNext");

        SendCodeAndFill(host, server, "Levan.Gelashvili@Example.com", "levan77");
        host.Tap("imgCheck");
        host.Tap("btnRegister");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        Assert.Equal("LogInPage", host.Page());

        lock (server.State)
        {
            var levan = server.Customer("levan.gelashvili@example.com");
            // One tuple checks several fields at once: isLegal 0 for a physical person, the
            // Georgian first name in firstName, the Latin last name in lastNameEn, and the
            // password only as its hash.
            Assert.Equal((0, "01024051234", "ლევან", "Gelashvili", Hash("levan77")), (levan.isLegal, levan.personalNo, levan.firstName, levan.lastNameEn, levan.passwordHash));
            Assert.Equal(new DateTime(1990, 5, 17), levan.birthDate.Value);
            var address = levan.addresses.Single();
            // The single address is marked main with the string "1", not a number.
            Assert.Equal(("6010", "12 Gorgiladze St", "1"), (address.zip, address.address, address.is_main));
        }

        host.Type("txtEmail", "levan.gelashvili@example.com");
        host.Type("txtPassword", "levan77");
        host.Tap("btnLogIn");
        // A new account has not confirmed the rules, so login stops at PopRules; Dashboard avoids
        // this by setting rulesConfirmed first.
        Assert.Equal("PopRules", host.Page());
    }

    [Fact]
    public void RecoveryReplacesThePassword()
    {
        using var server = Phone.StartServer();
        var host = Phone.StartInEnglish();
        host.Tap("lblRecovery");
        // Mixed-case mail must still reach the existing main customer.
        SendCodeAndFill(host, server, "NINO.Beridze@example.com", "fresh2026");
        host.Tap("btnRegister");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        lock (server.State) Assert.Equal(Hash("fresh2026"), server.Customer().passwordHash);

        host.Type("txtEmail", Phone.Nino);
        host.Type("txtPassword", "fresh2026");
        host.Tap("btnLogIn");
        // A session holding the main customer's identifier shows that the new password logs in.
        lock (server.State) Assert.Contains(server.State.sessions.Values, s => s.identifier == "SX100001");
    }

    [Fact]
    public void AWrongCodeIsRefusedAndChangesNothing()
    {
        using var server = Phone.StartServer();
        var host = Phone.StartInEnglish();
        host.Tap("lblRecovery");
        // The forced code cannot match the one sent, so the stored hash must still be the original
        // password's.
        SendCodeAndFill(host, server, Phone.Giorgi, "other777", "0000000");
        host.Tap("btnRegister");
        Assert.Equal("Vrong verification code", host.Text("lblMessage"));
        lock (server.State) Assert.Equal(Hash(Phone.GiorgiPassword), server.Customer(Phone.Giorgi).passwordHash);
    }
}
