/*
 * Office tests read the office list as the objects bound to its rows and check refresh, the city
 * filter and the language switch. They also check the map page's pin and region against the
 * server's office locations. For directions, a Google-format reply is parsed with the page's own
 * private options, and its private focusDirection is called by reflection.
 */
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Map = Microsoft.Maui.Controls.Maps.Map;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Host;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Views.nsOffice;

namespace Selridex.MobileApp.Tests;

// The office list and its city filter, the office map (its directions can only be followed up to Google's reply).
public class OfficeTests
{
    /// <summary>
    /// Rows with ListIndex &gt;= 0 are the list's items, and their bound OfficeAddress gives the
    /// name.
    /// </summary>
    static List<string> shownOffices(PhoneHost host) =>
        host.Screen().Items.Where(i => i.ListIndex >= 0).Select(i => ((OfficeAddress)i.ListItem).name).ToList();

    static Map map(PhoneHost host) => (Map)host.Screen().Find("mapView").Element;

    [Fact]
    public void OfficesListRefreshCityFilterAndLanguage()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        host.Tap("btnOffices");
        Assert.Equal(["Selridex Vake", "Selridex Gldani", "Selridex Kutaisi", "Selridex Batumi"], shownOffices(host));

        // Office records are replaced by a copy made with `with`, under the lock; only the English
        // entry of office 4 changes.
        lock (server.State)
        {
            var list = server.State.officeAddresses;
            int i = list.FindIndex(a => a.id == 4 && a.lang == "en");
            list[i] = list[i] with { name = "Selridex Kutaisi Centre" };
        }
        host.Refresh();
        Assert.Equal("Selridex Kutaisi Centre", shownOffices(host)[2]);

        // The Tbilisi filter keeps only the first two offices.
        host.Pick("lkpCity", "Tbilisi");
        Assert.Equal(["Selridex Vake", "Selridex Gldani"], shownOffices(host));

        host.Menu();
        host.Tap("lblKa");
        // Switching to Georgian reloads the list with the names of the "ka" entries.
        Assert.Equal(["სელრიდექსი ვაკე", "სელრიდექსი გლდანი", "სელრიდექსი ქუთაისი", "სელრიდექსი ბათუმი"], shownOffices(host));
    }

    /// <summary>The office map shown: its name, no loading panel, and its one pin and the region it moved to, at the office's location on the server.</summary>
    static void checkMap(PhoneHost host, Selridex.Server.StubServer server, string name, string zip)
    {
        Assert.Equal(name, host.Text("txtScName"));
        Assert.Null(host.Screen().Find("pnlLoading"));   // the loading panel goes when the map has loaded
        Thread.Sleep(700);   // the page moves the map after 500 ms
        host.WaitIdle();
        Selridex.Server.OfficeLocation office;
        // The expected point is the server's office location with the given zip; Single throws if
        // the zip matches none or several.
        lock (server.State) office = server.State.officeLocations.Single(l => l.zipcode == zip);
        // The coordinates are stored as strings and parsed with the invariant culture, so a
        // decimal point reads the same under any test culture.
        var at = (double.Parse(office.latitude, CultureInfo.InvariantCulture), double.Parse(office.longitude, CultureInfo.InvariantCulture));
        host.OnUi(() =>
        {
            var pin = Assert.Single(map(host).Pins);
            Assert.Equal(at, (pin.Location.Latitude, pin.Location.Longitude));
            Assert.Equal(at, (map(host).VisibleRegion.Center.Latitude, map(host).VisibleRegion.Center.Longitude));
            // With precision 3, xUnit compares the radius in kilometres rounded to three decimals,
            // so it must be 1 km.
            Assert.Equal(1, map(host).VisibleRegion.Radius.Kilometers, 3);
        });
    }

    [Fact]
    public void OfficeMapShowsTheOfficeWithItsPinAndRegion()
    {
        using var server = Phone.StartServer();
        var host = Phone.Dashboard(server);
        host.Tap("lblOfficeExtended#5");   // a parcel card at office 0160
        checkMap(host, server, "Selridex Gldani", "0160");

        host.Back();
        host.Tap("btnOffices");
        // The fourth row of the office list opens the Batumi office map.
        host.Tap("lstOffices#4");
        checkMap(host, server, "Selridex Batumi", "6000");
        Assert.Equal("31 Rustaveli St, Batumi", host.Text("txtScAddress"));
        Assert.Equal(["Mon-Fri:", "10:00-19:00", "Sat:", "11:00-17:00"],
                     new[] { "txtWeekdays", "txtWeekdayHours", "txtSaturday", "txtSaturdayHours" }.Select(host.Text));
    }

    // Google can't be reached here: a reply in its format, read with the page's own options, must give
    // the route, its decoded line and the fit that imgDirection_ClickAsync draws.
    [Fact]
    public void DirectionsReplyGivesTheRouteTheMapDraws()
    {
        const string reply = """
            {"geocoded_waypoints":[],"status":"OK","routes":[{"summary":"I-5",
              "bounds":{"northeast":{"lat":43.252,"lng":-120.2},"southwest":{"lat":38.5,"lng":-126.453}},
              "legs":[{"distance":{"text":"905 km","value":905000},"duration":{"text":"9 hours","value":32400}}],
              "overview_polyline":{"points":"_p~iF~ps|U_ulLnnqC_mqNvxq`@"}}]}
            """;
        var host = PhoneHost.Start(Phone.NewDeviceDir());
        // The page is built through OnUi, like every other element access here, for office 1.
        var page = host.OnUi(() => new OfficeMapPage(new OfficeGMapsInfo(new OfficeAddress(1, "en", "Vake", "12 Chavchavadze Ave", "Mon-Fri:10-19,Sat:11-16"),
                                                                           new OfficeLocation(1, "0102", "41.71", "44.7632"))));
        const BindingFlags own = BindingFlags.NonPublic | BindingFlags.Instance;
        // The private serializeOptions field is read so the reply is parsed exactly as the page
        // would parse it.
        var options = (JsonSerializerOptions)typeof(OfficeMapPage).GetField("serializeOptions", own).GetValue(page);

        var direction = UtilitiesLocal.FromJson<GoogleDirection>(reply, options);
        Assert.Equal("OK", direction.Status);
        var route = Assert.Single(direction.Routes);
        Assert.Equal(("905 km", 905000), (route.Legs[0].Distance.Text, route.Legs[0].Distance.Value));
        // The inner line's points must be the decoded overview polyline; the outer line must have
        // the same three points.
        Assert.Equal([(38.5, -120.2), (40.7, -120.95), (43.252, -126.453)],
                     route.OverviewPolyline.DirectionLineInner.Geopath.Select(p => (p.Latitude, p.Longitude)));
        Assert.Equal(3, route.OverviewPolyline.DirectionLineOuter.Geopath.Count);

        // The private focusDirection runs on the UI thread with the parsed direction, and the test
        // then reads the region it set.
        host.OnUi(() => typeof(OfficeMapPage).GetMethod("focusDirection", own).Invoke(page, [direction]));
        var region = host.OnUi(() => page.FindByName<Map>("mapView").VisibleRegion);
        // The centre is the midpoint of the route bounds: (43.252 + 38.5) / 2 = 40.876 and (-120.2
        // + -126.453) / 2 = -123.3265.
        Assert.Equal(40.876, region.Center.Latitude, 9);
        Assert.Equal(-123.3265, region.Center.Longitude, 9);
        Assert.Equal(362, region.Radius.Kilometers, 3);
    }
}
