using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

/// <summary>The saved cards, the payment choice and the payment page's handling of the bank's answers.</summary>
public class PaymentTests
{
    static readonly Color red = Color.FromArgb("#E53935");

    static Customer customer(StubServer server, string email) { lock (server.State) return server.State.customers.Single(c => c.email == email); }

    [Fact]
    public void SavedCardsAreListedAndOneIsDeleted()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(Phone.Nino, Phone.NinoPassword);
        host.Menu();
        host.Tap("lblPaymentMethods");
        Assert.Equal("Visa", host.Text("lblProvider#1"));
        Assert.Equal("4421", host.Text("lblPan#1"));
        Assert.Equal("MasterCard", host.Text("lblProvider#2"));
        Assert.Equal("06/25", host.Text("lblExpired"));

        host.Tap("imgDelete#2");
        host.Tap("btnConfirm");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        Assert.Equal("PaymentMethodsPage", host.CurrentPage.GetType().Name);
        Assert.Equal("Visa", host.Text("lblProvider"));
        Assert.Null(host.Screen().Find("lblExpired"));
        lock (server.State) Assert.Equal("4421", customer(server, Phone.Nino).cards.Single().cardMaskedPan[^4..]);
    }

    [Fact]
    public void TopUpWithASavedCardGivesTheBankAddressAndAFailedAnswerPaysNothing()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(Phone.Nino, Phone.NinoPassword);
        host.Tap("btnFillBalance");
        host.Tap("btnPay");   // no amount, no card
        Assert.Equal("PaymentChoicePage", host.CurrentPage.GetType().Name);
        Assert.Equal(red, host.OnUi(() => ((cEntry)host.Screen().Find("txtAmount").Element).BorderColor));
        Assert.Equal(red, host.OnUi(() => ((Frame)host.Screen().Find("lblProvider#1").Element.Parent.Parent.Parent).BorderColor));

        host.Type("txtAmount", "12.50");
        host.Tap("lblProvider#1");
        host.Tap("btnPay");
        string url = host.Text("WebBrowser");
        Assert.StartsWith("https://mpi.gc.ge/page1?lang_code=en&", url);
        Assert.Contains("&o.identifier=SX100001&o.amount=1250&o.type=3&o.chid=" + customer(server, Phone.Nino).cards[0].bankCardId, url);

        host.Nav("WebBrowser", "https://portal.example");
        Assert.Equal("PaymentChoicePage", host.CurrentPage.GetType().Name);
        Assert.Null(host.Popup);
    }

    [Fact]
    public void TheBanksSuccessAnswerShowsTheAlertAndReloadsTheDashboard()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(Phone.Giorgi, Phone.GiorgiPassword);
        host.Tap("btnFillBalance");
        host.Type("txtAmount", "12.50");
        host.Tap("pnlBog");
        host.Tap("btnPay");
        Assert.Contains("&o.identifier=SX100002&o.amount=1250&o.type=1", host.Text("WebBrowser"));

        lock (server.State) customer(server, Phone.Giorgi).balance += 1250;   // the bank's own notice to the service
        host.Nav("WebBrowser", "https://portal.example?module=contacts");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        Assert.Equal("ParcelsPage", host.CurrentPage.GetType().Name);
        Assert.Equal("12.5", host.Text("lblBalance"));
    }
}
