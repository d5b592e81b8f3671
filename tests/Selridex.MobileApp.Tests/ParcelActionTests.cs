/*
 * Parcel action tests fill and send the declaration, insurance, delete and courier forms. They
 * then look up the parcel by tracking code in the server's state. Prices reach the server in
 * hundredths and currencies as ISO 4217 numeric codes. One test holds the state lock to stall the
 * server's replies while the page opens.
 */
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

/// <summary>The parcel actions (declare, delete, insure, courier delivery, a missing zip) against the server.</summary>
public class ParcelActionTests
{
    /// <summary>
    /// Returns null when no parcel has the code; SingleOrDefault throws if two have it.
    /// </summary>
    static Parcel parcel(StubServer server, string code) => server.Customer().parcels.SingleOrDefault(p => p.trackingCode == code);

    /// <summary>The tab menu's declare button (the cards' ones come first).</summary>
    static void openNewDeclaration(PhoneHost host) => host.Tap(host.Screen().Items.Last(i => i.Name == "btnDeclare").Key);

    /// <summary>
    /// A red field is one whose border equals the app's _ErrorFrameBorderColor; any element that is
    /// neither cEntry nor cPicker fails the cast.
    /// </summary>
    static bool isRed(PhoneHost host, string name) => host.OnUi(() =>
        host.Screen().Find(name).Element is var e && (e is cEntry entry ? entry.BorderColor : ((cPicker)e).BorderColor)
            == (Color)host.Application.Resources["_ErrorFrameBorderColor"]);

    [Fact]
    public void DeclaringANewParcelWithTwoProductsShowsItPredeclared()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        openNewDeclaration(host);
        // The code is sent trimmed and upper-cased, so it is looked up below as "NEW-TRACK-1".
        host.Type("txtTrackingCode", " new-track-1 ");
        host.Tap("pnlSender");
        host.Type("txtSenderName", "AMA");
        host.Tap("lstSites#1");
        host.Pick("lkpCurrency", "USD");
        host.Pick("lkpGoods", "Books");
        host.Type("txtPrice", "12.5");
        host.Tap("pnlAdd");
        host.Pick("lkpGoods#2", "Shoes");
        host.Type("txtPrice#2", "40");
        host.Tap("btnDeclare");

        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        var declared = parcel(server, "NEW-TRACK-1");
        // 840 is USD's numeric currency code.
        Assert.Equal(("amazon.com", 840, 50), (declared.link, declared.currency, declared.LastRoute().RouteTypeID));
        // Prices go as hundredths (12.5 to 1250, 40 to 4000) with the category id of each chosen
        // goods type.
        Assert.Equal([(5, 1250), (2, 4000)], declared.products.Select(p => ((int)p.categoryId, p.price)));
        host.Tap("imgBack");
        Assert.Contains("NEW-TRACK-1", host.Texts("lblTrackingCode"));
    }

    [Fact]
    public void AMissingZipIsAskedForAndSavedWithTheDeclaration()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server, Phone.Company, Phone.CompanyPassword);

        var cap = host.Cap;
        // A 2-second cap is set while the server is stalled, so the tap returns without waiting
        // for replies; the old cap is restored afterwards.
        host.Cap = TimeSpan.FromSeconds(2);
        lock (server.State)   // the server holds its replies: the page opens meanwhile, and the phone answers
        {
            // The tap must finish within 10 seconds, with ParcelDeclarePage open, while the lock
            // still holds the server's replies.
            Assert.True(Task.Run(() => openNewDeclaration(host)).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("ParcelDeclarePage", host.Page());
        }
        host.Cap = cap;
        // After the lock is released, the wait lasts until the server's reply fills the customer
        // address label.
        Phone.Until(host, () => host.Text("lblCustAddress") != null);
        Assert.Equal("45 Tsereteli Ave, office 12", host.Text("lblCustAddress"));
        host.Type("txtTrackingCode", "KT-0001");
        host.Tap("pnlSender");
        host.Tap("lstSites#2");
        host.Pick("lkpCurrency", "EUR");
        host.Pick("lkpGoods", "Toys");
        host.Type("txtPrice", "30");
        host.Pick("lkpZip", "0160");
        host.Tap("btnDeclare");

        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        // The zip picked on the form is saved on the company's main address along with the
        // declaration.
        Assert.Equal("0160", server.Customer(Phone.Company).addresses.Single(a => a.is_main == "1").zip);
        Assert.Equal("ebay.com", server.Customer(Phone.Company).parcels.Single(p => p.trackingCode == "KT-0001").link);
        host.Tap("imgBack");
        Assert.StartsWith("KT-0001", host.Text("lblTrackingCode#2"));
    }

    [Fact]
    public void AnArrivedParcelIsDeclaredFromItsCardInItsStoragesCurrency()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        host.Tap("btnDeclare#2");
        Assert.Equal("GB4471002911UK", host.Text("lblTrackingCode"));
        // An arrived parcel offers only its storage's currency, GBP.
        Assert.Equal(["GBP"], host.OnUi(() => ((Picker)host.Screen().Find("lkpCurrency").Element).Items.ToList()));
        host.Tap("pnlSender");
        host.Type("txtSenderName", "next");
        host.Tap("lstSites#1");
        host.Pick("lkpCurrency", "GBP");
        host.Pick("lkpGoods", "Clothes");
        host.Type("txtPrice", "25.99");
        host.Tap("btnDeclare");

        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        var declared = parcel(server, "GB4471002911UK");
        // 826 is GBP's numeric code, and 25.99 is sent as 2599.
        Assert.Equal(("next.co.uk", 826, 2599), (declared.link, declared.currency, declared.products.Single().price));
        host.Tap("imgBack");
        Assert.Equal("Declared", host.Text("lblDeclare#2"));

        // On a phone with a decimal comma the saved price reads back as the form takes it, and saves again.
        host.WithDecimalComma(() =>
        {
            host.Tap("btnDeclare#2");
            Assert.Equal("\"25.99\"", host.Text("txtPrice"));
            host.Tap("btnDeclare");
            Assert.Equal("Operation successfull", host.Text("lblMessage"));
        });
    }

    [Fact]
    public void DeletingAPredeclaredParcelRemovesIt()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        // ConfirmOn takes the first delete button and confirms; the predeclared parcel disappears
        // from both server and list.
        host.ConfirmOn("btnDelete");

        Assert.Null(parcel(server, "TBA304918277000"));
        Assert.DoesNotContain("TBA304918277000", host.Texts("lblTrackingCode"));
    }

    [Fact]
    public void InsuringAddsThePremiumAndTheDeclarationOpensReadOnly()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        host.ConfirmOn("btnInsurance");

        var insured = parcel(server, "9400111899223344556677");   // 97.00 USD × 2.70 × 5% = 13.10 GEL
        // The premium is added to the total but not to the transport-only price: 4536 + 1310 =
        // 5846.
        Assert.Equal((1, 5846, 4536), (insured.insured, insured.transportationPrice, insured.onlyTransportationPrice));
        Assert.Equal(("Insured", "58.46"), (host.Text("lblInsure"), host.Text("lblPrice#13")));

        // The insured parcel's declaration opens with btnDeclare disabled and its currency
        // preselected.
        host.Tap("btnDeclare#6");
        Assert.StartsWith("9400111899223344556677", host.Text("lblTrackingCode"));
        Assert.False(host.OnUi(() => ((VisualElement)host.Screen().Find("btnDeclare").Element).IsEnabled));
        Assert.Equal("USD", host.OnUi(() => ((Picker)host.Screen().Find("lkpCurrency").Element).SelectedItem is Models.ViewModels.CurrencyInfo c ? c.currencyCode : null));
    }

    [Fact]
    public void CourierDeliveryTakesTwoLightParcelsAndRefusesAHeavyOne()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        // The courier page lists four of the customer's parcels, in this order.
        host.Tap("btnCourier#3");
        Assert.Equal(["TBA303377120000", "1Z84A7W90311455002", "9400111899200011122233", "TBA303377155000"],
            host.Texts("lblTracking"));
        // The second parcel alone takes the selection over 10 kg, so it is refused with a message.
        host.Tap("imgCheck#2");
        Assert.Equal("Total weight exceeds 10 kg", host.Text("lblMessage"));
        host.Tap("imgBack");
        host.Tap("imgCheck#1");
        host.Tap("imgCheck#4");
        // The first and fourth parcels weigh 5.6 kg together, shown on the confirm button.
        Assert.Equal("Confirmation (5.6kg)", host.Text("btnDelivery"));
        host.Tap("btnDelivery");

        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        // Both chosen parcels are set to home delivery on race 501.
        Assert.Equal(["TBA303377120000", "TBA303377155000"], server.Customer().parcels.Where(p => p.homeDelivery == 1 && p.raceId == 501).Select(p => p.trackingCode).Order());
        Assert.Equal(1100, parcel(server, "TBA303377120000").deliveryInvoices.Single().price);   // 5.00 + 6 kg × 1.00
        host.Tap("imgBack");
        Assert.Equal("ParcelsPage", host.Page());
    }

    [Fact]
    public void AFormWithoutTrackingCodeCurrencyOrValidPriceIsNotSent()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        int count = server.Customer().parcels.Count;

        openNewDeclaration(host);
        host.Tap("pnlSender");
        host.Tap("lstSites#1");
        host.Pick("lkpGoods", "Books");
        // The price has three decimals and is refused; the tracking code and currency are left
        // empty.
        host.Type("txtPrice", "12.345");
        host.Tap("btnDeclare");

        Assert.Equal("ParcelDeclarePage", host.Page());
        // All three bad fields turn red while the filled sender does not, and no parcel is added
        // on the server.
        Assert.True(isRed(host, "txtTrackingCode") && isRed(host, "lkpCurrency") && isRed(host, "txtPrice"));
        Assert.False(isRed(host, "txtSender"));
        Assert.Equal(count, server.Customer().parcels.Count);
    }
}
