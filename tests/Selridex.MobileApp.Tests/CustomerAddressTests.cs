/*
 * Each test starts its own stub server, opens the addresses list from the dashboard and acts on it
 * through the phone host. It then checks both what the screen shows and what the server's state
 * now holds. Server state is read under a lock on server.State, as the StubServer.State note asks,
 * because requests run on other threads.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Host;
using Selridex.Server;

namespace Selridex.MobileApp.Tests;

// The main customer's addresses: adding one, making one the main one, deleting one (seeded: Home main, Work, Parents).
public class CustomerAddressTests
{
    /// <summary>
    /// Tapping btnAddresses on the dashboard that Phone.Dashboard returns puts every test on the
    /// address list before it acts.
    /// </summary>
    static PhoneHost addressesPage(StubServer server)
    {
        var host = Phone.Dashboard(server);
        host.Tap("btnAddresses");
        return host;
    }

    /// <summary>
    /// Each server address is flattened into "title|city_id|zip|address|is_main", in the server's
    /// list order, so one string comparison checks all five fields, e.g. "Office|2|6010|5
    /// Gorgiladze St|0".
    /// </summary>
    static List<string> serverAddresses(StubServer server)
    {
        // Locking the state keeps a request running on the server from changing the list while it
        // is read.
        lock (server.State)
            return server.Customer().addresses
                .Select(a => $"{a.title}|{a.city_id}|{a.zip}|{a.address}|{a.is_main}").ToList();
    }

    [Fact]
    public void AddAddressRefusesAnEmptyNameThenSendsIt()
    {
        using var server = Phone.StartServer();
        var host = addressesPage(server);
        host.Tap("btnAddAddress");
        host.Pick("lkpCity", "Batumi");
        host.Pick("lkpZip", "6010");
        host.Type("txtAddress", "5 Gorgiladze St");
        // The first save has no address name, so the page must stay open, the name box must take
        // the error border colour and the server must still hold only its three seeded addresses.
        host.Tap("btnSaveData");
        Assert.Equal("AddCustomerAddressPage", host.Page());
        Assert.Equal(host.OnUi(() => UtilitiesLocal.GetColorFromResources("_ErrorFrameBorderColor")),
                     host.OnUi(() => ((cEntry)host.Screen().Find("txtAddressName").Element).BorderColor));
        Assert.Equal(3, serverAddresses(server).Count);

        host.Type("txtAddressName", "Office");
        host.Tap("btnSaveData");
        // Once the name is filled in, the save shows an alert; closing it with imgBack returns to
        // the list.
        Assert.Equal("PopAlert", host.Popup?.GetType().Name);
        host.Tap("imgBack");
        Assert.Equal("CustomerAddressesPage", host.Page());
        Assert.Equal(["Home", "Work", "Parents", "Office"], host.Texts("lblAddressName"));
        // "#4" picks the fourth card. Its address line joins city, zip and street with ", ", and
        // the city comes out as this Georgian name rather than the "Batumi" picked in the form.
        Assert.Equal("ბათუმი, 6010, 5 Gorgiladze St", host.Text("lblAddress#4"));
        // The new address is stored last and is not the main one (is_main "0").
        Assert.Equal("Office|2|6010|5 Gorgiladze St|0", serverAddresses(server)[3]);
    }

    [Fact]
    public void SetMainMovesTheStar()
    {
        using var server = Phone.StartServer();
        var host = addressesPage(server);
        // ConfirmOn taps the third card's star and goes through the confirmation that follows.
        host.ConfirmOn("imgFavourite#3");

        // Only Parents ends with is_main "1"; Home loses it, so there is one main address at a
        // time.
        Assert.Equal(["Home|1|0179|14 Paliashvili St, apt 7|0", "Work|1|0105|3 Rustaveli Ave, floor 5|0", "Parents|3|4600|22 Tamar Mepe St|1"],
                     serverAddresses(server));
        // Each star's glyph is read on the UI thread, in card order, and compared with the empty
        // and full star resources.
        var glyphs = host.OnUi(() => host.Screen().Items.Where(i => i.Name == "imgFavourite")
            .Select(i => ((FontImageSource)((Image)i.Element).Source).Glyph).ToList());
        string empty = host.OnUi(() => "_IconStarEmpty".GetStringFromResources()), full = host.OnUi(() => "_IconStarFull".GetStringFromResources());
        Assert.Equal([empty, empty, full], glyphs);
    }

    [Fact]
    public void DeleteRemovesTheAddress()
    {
        using var server = Phone.StartServer();
        var host = addressesPage(server);
        // "#1" is the first delete icon, and the result shows that it belongs to Work, the second
        // card.
        host.ConfirmOn("imgDelete#1");

        Assert.Equal(["Home", "Parents"], host.Texts("lblAddressName"));
        Assert.Equal(["Home", "Parents"], serverAddresses(server).Select(a => a.Split('|')[0]));
    }
}
