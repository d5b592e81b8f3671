/*
 * Fills the page with a tracking code and a newest-first list of route entries, each drawn by a
 * TrackingMapPartial after its route type is corrected and entries without a known icon are
 * dropped.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsTracking;
public partial class TrackingMapPage : ContentPage
{
    public TrackingMapPage(string trackingCode, List<RouteInfo> routeInfos, Storage? storage)
    {
        InitializeComponent();

        loadData(trackingCode, routeInfos, storage);
    }

    void loadData(string trackingCode, List<RouteInfo> routeInfos, Storage? storage) {
        lblTracking.enableEditing = true;
        lblTracking.Text = trackingCode;
        lblTracking.enableEditing = false;

        // Runs before the filter below, because the filter checks the corrected route type, not
        // the original one.
        routeInfos.ForEach(x => x.RouteTypeID = UtilitiesLocal.getCorrectRouteTypeId(x.RouteTypeID, storage));

        // Entries whose type has no icon are left out; if none remain, the panel stays empty.
        var validRouteInfos = routeInfos
                                    .Where(x => StaticData.trackingIconMap.Keys.Contains(x.RouteTypeID))
                                    .OrderByDescending(o => o.RouteDate.DateValue)
                                    .ToList();

        // Only the newest entry is drawn without the connecting line above it.
        var isFirstRoute = true;
        foreach (var element in validRouteInfos) {
            var control = new TrackingMapPartial(element, isFirstRoute);
            pnlTrackings.Children.Add(control);
            isFirstRoute = false;
        }
    }
}
