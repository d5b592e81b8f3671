using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

/// <summary>The dashboard jobs (parcels by status, details, tracking, the marketing question, paying with points) as the main customer.</summary>
public class DashboardTests
{
    static Customer nino(StubServer server) => server.State.customers.Single(c => c.email == Phone.Nino);

    /// <summary>The dashboard without the marketing question.</summary>
    static PhoneHost dashboard(StubServer server)
    {
        nino(server).requestMarketingConfirmation = false;
        return Phone.LogIn(Phone.Nino, Phone.NinoPassword);
    }

    static List<string> texts(PhoneHost host, string name) =>
        host.Screen().Items.Where(i => i.Name == name).Select(i => i.Text.Replace(" [tap]", "")).ToList();

    [Fact]
    public void DashboardGroupsTheParcelsByStatusAndRefreshReloadsThem()
    {
        using var server = Phone.StartServer();
        var host = dashboard(server);

        Assert.Equal(["25", "18.5", "400", "20"], new[] { "lblBalance", "lblDebt", "lblPoints", "lblPointsAmount" }.Select(host.Text));
        Assert.Equal(["Picked up by a courier", "Arrived in the Service Center", "Arrived in Georgia, is being custom cleared",
            "Shipped from warehouse", "Arrived in the United Kingdom warehouse", "Arrived in the Turkey warehouse",
            "Arrived in the Greece warehouse", "Arrived in the U.S. warehouse", "Warehouse waiting for parcel arrival",
            "Picked up by the addressee"], texts(host, "lblCategory"));
        var codes = texts(host, "lblTrackingCode");
        Assert.Equal(nino(server).parcels.Count, codes.Count);
        Assert.Equal(["9400111899200011122233", "1Z84A7W90311455002", "TBA303377120000", "TBA303377155000", "TY7731904400TR"], codes[1..6]);

        host.Tap("lblRaceExtended#8");   // the parcel that left the USA storage: its flight deadline
        Assert.Equal(server.State.raceDeadLines["USA"]["en"], host.Text("lblMessage"));
        host.Tap("imgBack");

        lock (server.State) { nino(server).debt = 900; nino(server).parcels.Clear(); }
        host.Refresh();
        Assert.Equal("9", host.Text("lblDebt"));
        Assert.Empty(texts(host, "lblCategory"));
        Assert.Equal("You have no packages", host.Text("pnlNoParcels"));
    }

    [Fact]
    public void DetailsShowTheTappedParcelsFigures()
    {
        using var server = Phone.StartServer();
        nino(server).parcels.Single(p => p.trackingCode == "TBA303377120000").onlyTransportationPrice = 6000;
        var host = dashboard(server);

        host.Tap("btnParcelDetails#4");
        Assert.Equal("ParcelDetailsPage", host.CurrentPage.GetType().Name);
        Assert.Equal(["\"SX100001\"", "\"TBA303377120000\"", "\"amazon.com\"", "3.2 kg", "1.8 kg (30cm x 20cm x 15cm)", "69.12 GEL", "9.12 GEL"],
            new[] { "lblIdentifier", "lblTracking", "lblSender", "lblReceivedWeight", "lblVolumeWeight", "lblTransportationCost", "lblInsuranceCost" }.Select(host.Text));

        host.Back();
        host.Tap("btnParcelDetails#7");
        Assert.Equal(["\"GR20261128017\"", "\"zara.com\"", "79.90 EUR", "-", "21.1 GEL"],
            new[] { "lblTracking", "lblSender", "lblPrice", "lblVolumeWeight", "lblTransportationCost" }.Select(host.Text));
    }

    [Fact]
    public void TrackingShowsTheRouteHistoryNewestFirst()
    {
        using var server = Phone.StartServer();
        var host = dashboard(server);

        host.Tap("lblTrackingCode#2");
        Assert.Equal("TrackingMapPage", host.CurrentPage.GetType().Name);
        Assert.Equal(["Arrived in the Service Center", "Arrived in Georgia, is being custom cleared", "Shipped from warehouse", "Arrived in the U.S. warehouse"],
            texts(host, "lblstatus"));
        Assert.Equal(new DateTime(2026, 12, 11, 12, 0, 0).ToString(), texts(host, "lblStatusDate")[0]);
    }

    [Fact]
    public void MarketingAnswerIsSavedAndNotAskedAgain()
    {
        using var server = Phone.StartServer();
        var host = Phone.LogIn(Phone.Nino, Phone.NinoPassword);
        Assert.Equal("PopMarketing", host.CurrentPage.GetType().Name);

        host.Tap("btnDisagree");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        Assert.False(nino(server).marketingConsent);
        Assert.False(nino(server).requestMarketingConfirmation);

        host.Tap("imgBack");
        host.Tap("btnParcelDetails#1");
        host.Back();
        Assert.Equal("ParcelsPage", host.CurrentPage.GetType().Name);
    }

    [Fact]
    public void PayingWithPointsPaysTheDebtAndRefusesWhenTheyDontCoverIt()
    {
        using var server = Phone.StartServer();
        var host = dashboard(server);

        host.Tap("btnPayPoints");
        host.Tap("btnConfirm");
        Assert.Equal("Operation successfull", host.Text("lblMessage"));
        Assert.Equal((0, 30), (nino(server).debt, nino(server).points));
        host.Tap("imgBack");
        Assert.Equal(["0.00", "30", "1.5"], new[] { "lblDebt", "lblPoints", "lblPointsAmount" }.Select(host.Text));

        lock (server.State) nino(server).debt = 500;   // a new charge the 30 points (1.50) don't cover
        host.Tap("btnPayPoints");
        host.Tap("btnConfirm");
        Assert.Equal("Internal error", host.Text("lblMessage"));
        Assert.Equal((500, 30), (nino(server).debt, nino(server).points));
        host.Tap("imgBack");   // the error alert ends the session (UtilitiesLocal's …AndLogutSession)
        Assert.Equal("LogInPage", host.CurrentPage.GetType().Name);
    }
}
