/*
 * History tests page through the received parcels and compare them with an order worked out from
 * the server's own data. Storage tests edit the server's storage addresses and tariff plans before
 * the dashboard loads, then read the storage page's picker and labels for several storages.
 */
using Selridex.MobileApp.Host;

namespace Selridex.MobileApp.Tests;

public class HistoryAndStorageTests
{
    [Fact]
    public void HistoryPagesThroughReceivedParcelsFiveAtATime()
    {
        using var server = Phone.StartServer();
        // The expected order sorts receivedParcels by the date of each parcel's last route, newest
        // first.
        var newestFirst = server.Customer().receivedParcels
            .OrderByDescending(p => p.LastRoute().RouteDate.Value).Select(p => p.trackingCode).ToList();
        var host = Phone.Dashboard(server);
        host.Tap("btnHistory");
        Assert.Equal(newestFirst.Take(5), host.Texts("lblTrackingCode"));

        // Each load adds five more: 5, then 10, then all 12.
        LoadMore(host);
        Assert.Equal(newestFirst.Take(10), host.Texts("lblTrackingCode"));
        LoadMore(host);
        Assert.Equal(newestFirst, host.Texts("lblTrackingCode"));
        Assert.Equal(12, newestFirst.Count);
        // Once every parcel is shown, the load-more panel is removed.
        Assert.Null(host.Screen().Find("pnlLoadMore"));

        // Refresh starts over at the first five, and the panel comes back.
        host.Refresh();
        Assert.Equal(newestFirst.Take(5), host.Texts("lblTrackingCode"));
        Assert.NotNull(host.Screen().Find("pnlLoadMore"));
    }

    [Fact]
    public void StoragePageFillsTheCustomersAddressAndTariffAndLeavesHiddenStoragesOut()
    {
        using var server = Phone.StartServer();
        // The record is replaced by a copy whose zip is "hide", and Spain must then be missing
        // from the picker.
        lock (server.State) server.State.storageAddresses["Spain"] = server.State.storageAddresses["Spain"] with { zip = "hide" };
        var nino = server.Customer();
        // The tariff plan is found by storezone 467 and replaced by a copy with transp_price 1234,
        // which the page shows as "12.34 $".
        int turkey = nino.storageTariffPlans.FindIndex(p => p.storezone == 467);
        nino.storageTariffPlans[turkey] = nino.storageTariffPlans[turkey] with { transp_price = 1234 };
        var host = Phone.Dashboard(server);
        host.Menu();
        host.Tap("lblStorages");
        // The picker items are read on the UI thread, in the order the page lists the storages.
        var storages = host.OnUi(() => ((Picker)host.Screen().Find("lkpStorage").Element).Items.ToList());
        Assert.Equal(["USA", "Greece", "Turkey", "Italy", "Poland", "UK"], storages);

        host.Pick("lkpStorage", "Greece");
        Assert.Equal("6.50 €", host.Text("lblTariff"));
        Assert.Equal($"\"SX {nino.identifier}\"", host.Text("lblAddress2"));
        host.Pick("lkpStorage", "Turkey");
        Assert.Equal("12.34 $", host.Text("lblTariff"));
        Assert.Equal($"\"{nino.firstNameEn} {nino.lastNameEn} {nino.identifier}\"", host.Text("lblName"));
        host.Pick("lkpStorage", "UK");
        // UK shows "-" for its tariff.
        Assert.Equal("-", host.Text("lblTariff"));
        Assert.Equal($"\"Ref {nino.identifier}\"", host.Text("lblAddress2"));
    }

    /// <summary>Taps load more, then waits out the page's one-second guard (its icon shows again).</summary>
    static void LoadMore(PhoneHost host)
    {
        host.Tap("pnlLoadMore");
        // The wait ends when the load-more icon is back, or when the panel is gone after the last
        // page, since the icon never returns then.
        Phone.Until(host, () => host.Screen().Find("imgLoadMore") != null || host.Screen().Find("pnlLoadMore") == null);
    }
}
