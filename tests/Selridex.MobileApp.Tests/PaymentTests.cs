/*
 * Drives the app through a freshly started server and a signed-in phone host to check saved-card
 * management and balance top-ups. Each test starts its own server and signs in through
 * Phone.Dashboard. It then taps and types on named controls, reads their texts, and reads the
 * server's shared state under its lock. The top-up tests follow the path from amount and card
 * choice to the bank's page. They check the query or form the app builds, and what the app does
 * when the browser is sent back to the portal address.
 */
using Selridex.MobileApp.Helpers;

namespace Selridex.MobileApp.Tests;

/// <summary>The saved cards, the payment choice and the payment page's handling of the bank's answers.</summary>
public class PaymentTests
{
    /// <summary>
    /// The border colour the app gives rejected input; the empty-submit check compares controls
    /// against it.
    /// </summary>
    static readonly Color red = Color.FromArgb("#E53935");

    [Fact]
    public void SavedCardsAreListedAndOneIsDeleted()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        host.Menu();
        host.Tap("lblPaymentMethods");
        Assert.Equal("Visa", host.Text("lblProvider#1"));
        Assert.Equal("4421", host.Text("lblPan#1"));
        Assert.Equal("MasterCard", host.Text("lblProvider#2"));
        Assert.Equal("06/25", host.Text("lblExpired"));

        // ConfirmOn also asserts the success alert and closes it, so the page read next is already
        // the refreshed list.
        host.ConfirmOn("imgDelete#2");
        Assert.Equal("PaymentMethodsPage", host.Page());
        Assert.Equal("Visa", host.Text("lblProvider"));
        // The expired date belonged to the deleted second card, so its label must be gone.
        Assert.Null(host.Screen().Find("lblExpired"));
        // The server's threads share State, so it is read under its lock; the one card left must
        // end in the first card's digits.
        lock (server.State) Assert.Equal("4421", server.Customer().cards.Single().cardMaskedPan[^4..]);
    }

    [Fact]
    public void TopUpWithASavedCardGivesTheBankAddressAndAFailedAnswerPaysNothing()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        host.Tap("btnFillBalance");
        host.Tap("btnPay");   // no amount, no card
        Assert.Equal("PaymentChoicePage", host.Page());
        // Element properties are read through OnUi because they belong to the UI thread; the red
        // border marks the missing amount.
        Assert.Equal(red, host.OnUi(() => ((cEntry)host.Screen().Find("txtAmount").Element).BorderColor));
        // The card row's highlight sits on the Frame three parents above the provider label.
        Assert.Equal(red, host.OnUi(() => ((Frame)host.Screen().Find("lblProvider#1").Element.Parent.Parent.Parent).BorderColor));

        host.Type("txtAmount", "12.50");
        host.Tap("lblProvider#1");
        host.Tap("btnPay");
        string url = host.Text("WebBrowser");
        Assert.StartsWith("https://mpi.gc.ge/page1?lang_code=en&", url);
        // 12.50 is sent as 1250 in minor units, a saved card goes with type 3, and chid carries
        // that card's bank id from the server.
        Assert.Contains("&o.identifier=SX100001&o.amount=1250&o.type=3&o.chid=" + server.Customer().cards[0].bankCardId, url);

        // A return to the portal address with no module is the failed answer: the app goes back to
        // the choice page and shows no popup.
        host.Nav("WebBrowser", "https://portal.example");
        Assert.Equal("PaymentChoicePage", host.Page());
        Assert.Null(host.Popup);
    }

    [Fact]
    public void TheBanksSuccessAnswerShowsTheAlertAndReloadsTheDashboard()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server, Phone.Giorgi, Phone.GiorgiPassword);
        host.Tap("btnFillBalance");
        host.Type("txtAmount", "12.50");
        host.Tap("pnlBog");
        host.Tap("btnPay");
        // Choosing the bank panel instead of a card sends type 1 with this customer's identifier.
        Assert.Contains("&o.identifier=SX100002&o.amount=1250&o.type=1", host.Text("WebBrowser"));

        lock (server.State) server.Customer(Phone.Giorgi).balance += 1250;   // the bank's own notice to the service
        // A return with module=contacts is the success answer.
        host.Nav("WebBrowser", "https://portal.example?module=contacts");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        host.Tap("imgBack");
        Assert.Equal("ParcelsPage", host.Page());
        // The 1250 minor units added above show as 12.5 after the dashboard reloads.
        Assert.Equal("12.5", host.Text("lblBalance"));

        // The other bank's form carries the amount with a dot, on a phone with a decimal comma too.
        host.Tap("btnFillBalance");
        host.Type("txtAmount", "12.50");
        host.Tap("pnltbc");
        host.WithDecimalComma(() => host.Tap("btnPay"));
        // This bank's page is an HTML form set as the WebView source rather than an address, so
        // the Html string is read.
        string html = host.OnUi(() => ((HtmlWebViewSource)((WebView)host.Screen().Find("WebBrowser").Element).Source).Html);
        Assert.Contains("name = 'amount' value = '12.5'", html);
    }
}
