/*
 * These tests start a stub server and a logged-in dashboard, read labels by name (a "#n" suffix
 * picks the nth one) and tap through to details, tracking and popups. Some tests change the server
 * state directly, under its lock, and then refresh or retry to see the app follow. Money comes
 * from the server in hundredths, so 900 shows as "9" and 6000 as 60.00.
 */
namespace Selridex.MobileApp.Tests;

/// <summary>The dashboard jobs (parcels by status, details, tracking, the marketing question, paying with points) as the main customer.</summary>
public class DashboardTests
{
    [Fact]
    public void DashboardGroupsTheParcelsByStatusAndRefreshReloadsThem()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        // Points and their money value match at 0.05 per point: 400 points show as 20, and later
        // 30 show as 1.5.
        Assert.Equal(["25", "18.5", "400", "20"], new[] { "lblBalance", "lblDebt", "lblPoints", "lblPointsAmount" }.Select(host.Text));
        // One category label appears per status group present, in this fixed order.
        Assert.Equal(["Picked up by a courier", "Arrived in the Service Center", "Arrived in Georgia, is being custom cleared",
            "Shipped from warehouse", "Arrived in the United Kingdom warehouse", "Arrived in the Turkey warehouse",
            "Arrived in the Greece warehouse", "Arrived in the U.S. warehouse", "Warehouse waiting for parcel arrival",
            "Picked up by the addressee"], host.Texts("lblCategory"));
        var codes = host.Texts("lblTrackingCode");
        // The dashboard shows one tracking-code label for each parcel the server holds.
        Assert.Equal(server.Customer().parcels.Count, codes.Count);
        // The range 1..6 covers indices 1 to 5, that is, the second to the sixth code.
        Assert.Equal(["9400111899200011122233", "1Z84A7W90311455002", "TBA303377120000", "TBA303377155000", "TY7731904400TR"], codes[1..6]);

        host.Tap("lblRaceExtended#8");   // the parcel that left the USA storage: its flight deadline
        // The message popup shows the English deadline text the server holds for the USA storage.
        Assert.Equal(server.State.raceDeadLines["USA"]["en"], host.Text("lblMessage"));
        host.Tap("imgBack");

        // Under the lock, the debt changes and every parcel is removed; Refresh must then show the
        // new debt and the empty-list panel.
        lock (server.State) { server.Customer().debt = 900; server.Customer().parcels.Clear(); }
        host.Refresh();
        Assert.Equal("9", host.Text("lblDebt"));
        Assert.Empty(host.Texts("lblCategory"));
        Assert.Equal("You have no packages", host.Text("pnlNoParcels"));
    }

    [Fact]
    public void DetailsShowTheTappedParcelsFigures()
    {
        using var server = Phone.StartServer();
        // This change happens before the dashboard loads, so the details page reads it. The
        // expected 69.12 equals these 60.00 plus the 9.12 insurance shown next to it.
        server.Customer().parcels.Single(p => p.trackingCode == "TBA303377120000").onlyTransportationPrice = 6000;
        var host = Phone.Dashboard(server);

        host.Tap("btnParcelDetails#4");
        Assert.Equal("ParcelDetailsPage", host.Page());
        Assert.Equal(["\"SX100001\"", "\"TBA303377120000\"", "\"amazon.com\"", "3.2 kg", "1.8 kg (30cm x 20cm x 15cm)", "69.12 GEL", "9.12 GEL"],
            new[] { "lblIdentifier", "lblTracking", "lblSender", "lblReceivedWeight", "lblVolumeWeight", "lblTransportationCost", "lblInsuranceCost" }.Select(host.Text));

        host.Back();
        // The seventh card's parcel has no volume weight, so its label shows "-".
        host.Tap("btnParcelDetails#7");
        Assert.Equal(["\"GR20261128017\"", "\"zara.com\"", "79.90 EUR", "-", "21.1 GEL"],
            new[] { "lblTracking", "lblSender", "lblPrice", "lblVolumeWeight", "lblTransportationCost" }.Select(host.Text));
    }

    [Fact]
    public void TrackingShowsTheRouteHistoryNewestFirst()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        // Tapping the second card's tracking code opens the route map; the status list runs from
        // the newest status to the oldest.
        host.Tap("lblTrackingCode#2");
        Assert.Equal("TrackingMapPage", host.Page());
        Assert.Equal(["Arrived in the Service Center", "Arrived in Georgia, is being custom cleared", "Shipped from warehouse", "Arrived in the U.S. warehouse"],
            host.Texts("lblstatus"));
        // The expected text uses the current culture's default DateTime format rather than a fixed
        // string.
        Assert.Equal(new DateTime(2026, 12, 11, 12, 0, 0).ToString(), host.Texts("lblStatusDate")[0]);
    }

    [Fact]
    public void MarketingAnswerIsSavedAndNotAskedAgain()
    {
        using var server = Phone.StartServer();
        // Nino's first login stops on the marketing question before the parcel list.
        var host = Phone.LogIn(Phone.Nino, Phone.NinoPassword);
        Assert.Equal("PopMarketing", host.Page());

        // Disagreeing is still saved: the server records no consent and clears the flag that asks
        // again.
        host.Tap("btnDisagree");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        Assert.False(server.Customer().marketingConsent);
        Assert.False(server.Customer().requestMarketingConfirmation);

        // Opening a parcel's details and going back lands on ParcelsPage, with no marketing popup
        // in between.
        host.Tap("imgBack");
        host.Tap("btnParcelDetails#1");
        host.Back();
        Assert.Equal("ParcelsPage", host.Page());
    }

    [Fact]
    public void PayingWithPointsPaysTheDebtAndRefusesWhenTheyDontCoverIt()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);

        // After paying, 30 of the 400 points are left. The 370 points spent are worth 18.50 at
        // 0.05 each, which is exactly the 18.5 debt, so the debt becomes 0.
        host.ConfirmOn("btnPayPoints");
        Assert.Equal((0, 30), (server.Customer().debt, server.Customer().points));
        Assert.Equal(["0.00", "30", "1.5"], new[] { "lblDebt", "lblPoints", "lblPointsAmount" }.Select(host.Text));

        lock (server.State) server.Customer().debt = 500;   // a new charge the 30 points (1.50) don't cover
        host.Tap("btnPayPoints");
        host.Tap("btnConfirm");
        // The retry must fail and leave both debt and points unchanged on the server.
        Assert.Equal("Internal error", host.Text("lblMessage"));
        Assert.Equal((500, 30), (server.Customer().debt, server.Customer().points));
        host.Tap("imgBack");   // the error alert ends the session (UtilitiesLocal's …AndLogutSession)
        Assert.Equal("LogInPage", host.Page());
    }
}
