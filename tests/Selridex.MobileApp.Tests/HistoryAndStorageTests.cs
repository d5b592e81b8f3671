using System.Diagnostics;
using Selridex.MobileApp.Host;

namespace Selridex.MobileApp.Tests;

public class HistoryAndStorageTests
{
    [Fact]
    public void HistoryPagesThroughReceivedParcelsFiveAtATime()
    {
        using var server = Phone.StartServer();
        var newestFirst = server.State.customers.Single(c => c.email == Phone.Nino).receivedParcels
            .OrderByDescending(p => p.LastRoute().RouteDate.Value).Select(p => p.trackingCode).ToList();
        var host = Phone.Dashboard();
        host.Tap("btnHistory");
        Assert.Equal(newestFirst.Take(5), Codes(host));

        LoadMore(host);
        Assert.Equal(newestFirst.Take(10), Codes(host));
        LoadMore(host);
        Assert.Equal(newestFirst, Codes(host));
        Assert.Equal(12, newestFirst.Count);
        Assert.Null(host.Screen().Find("pnlLoadMore"));

        host.Refresh();
        Assert.Equal(newestFirst.Take(5), Codes(host));
        Assert.NotNull(host.Screen().Find("pnlLoadMore"));
    }

    [Fact]
    public void StoragePageFillsTheCustomersAddressAndTariffAndLeavesHiddenStoragesOut()
    {
        using var server = Phone.StartServer();
        lock (server.State) server.State.storageAddresses["Spain"] = server.State.storageAddresses["Spain"] with { zip = "hide" };
        var nino = server.State.customers.Single(c => c.email == Phone.Nino);
        var host = Phone.Dashboard();
        host.Menu();
        host.Tap("lblStorages");
        var storages = host.OnUi(() => ((Picker)host.Screen().Find("lkpStorage").Element).Items.ToList());
        Assert.Equal(["USA", "Greece", "Turkey", "Italy", "Poland", "UK"], storages);

        host.Pick("lkpStorage", "Greece");
        Assert.Equal("6.50 €", host.Text("lblTariff"));
        Assert.Equal($"\"SX {nino.identifier}\"", host.Text("lblAddress2"));
        host.Pick("lkpStorage", "Turkey");
        Assert.Equal("4.50 $", host.Text("lblTariff"));
        Assert.Equal($"\"{nino.firstNameEn} {nino.lastNameEn} {nino.identifier}\"", host.Text("lblName"));
        host.Pick("lkpStorage", "UK");
        Assert.Equal("-", host.Text("lblTariff"));
        Assert.Equal($"\"Ref {nino.identifier}\"", host.Text("lblAddress2"));
    }

    static List<string> Codes(PhoneHost host) =>
        host.Screen().Items.Where(i => i.Name == "lblTrackingCode").Select(i => i.Text.Replace(" [tap]", "")).ToList();

    /// <summary>Taps load more, then waits out the page's one-second guard (its icon shows again).</summary>
    static void LoadMore(PhoneHost host)
    {
        host.Tap("pnlLoadMore");
        Until(host, () => host.Screen().Find("imgLoadMore") != null || host.Screen().Find("pnlLoadMore") == null);
    }

    static void Until(PhoneHost host, Func<bool> done)
    {
        for (var clock = Stopwatch.StartNew(); !done() && clock.Elapsed < TimeSpan.FromSeconds(30); host.WaitIdle())
            Thread.Sleep(100);
        Assert.True(done());
    }
}
