/*
 * Shows one received parcel as a card. The one-argument constructor stores the parcel and fills
 * the labels from it. Taps on the tracking code or the details button push a map or details page
 * built from that same stored parcel.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Views.nsTracking;
using static Selridex.MobileApp.Code.UtilitiesLocal;

namespace Selridex.MobileApp.Views.nsParcel.ParcelHistory;

public partial class ReceivedParcelPartial : ContentView {
    private ParcelInfo _receivedParcelInfo { get; set; }

    public ReceivedParcelPartial() {
        InitializeComponent();
    }

    /// <summary>
    /// The parameterless constructor leaves _receivedParcelInfo null and wires no taps, so only
    /// this overload yields a working card.
    /// </summary>
    public ReceivedParcelPartial(ParcelInfo receivedParcelInfo) : this() {
        _receivedParcelInfo = receivedParcelInfo;
        loadData();
    }

    private void loadData() {
        lblTrackingCode.Text = _receivedParcelInfo.trackingCode;
        // A null conversion result becomes 0, and the value is then scaled: a price of 2550
        // displays as 25.5, and a weight of 1500 displays as 1.5.
        lblPrice.Text = $"{_receivedParcelInfo.transportationPrice.ConvertTo<decimal?>().GetValueOrDefault()/100}";
        lblWeight.Text = $"{_receivedParcelInfo.pessWeight.ConvertTo<decimal?>().GetValueOrDefault()/1000}";
        lblRace.Text = _receivedParcelInfo.race?.flightNo ?? "-";
        // Single throws unless exactly one status entry matches the last route's type ID.
        lblStatus.SetDynamicResource(Label.TextProperty, StaticData.statusesResourceNames.Single(x => x.statusRouteTypeId == _receivedParcelInfo.LastRoute.RouteTypeID).statusResourceName);
        lblTrackingCode.GestureRecognizers.AddTapRecognizerAsyncAction(openTrackingMapTask);
        btnParcelDetails.GestureRecognizers.AddTapRecognizerAsyncAction(openParcelDetailsTask);
    }

    private Task openParcelDetailsTask() =>
        UtilitiesLocal.pushPageTask(new ParcelDetailsPage(_receivedParcelInfo));
    
    private Task openTrackingMapTask() =>
        UtilitiesLocal.pushPageTask(new TrackingMapPage(_receivedParcelInfo.trackingCode, _receivedParcelInfo.Routes, _receivedParcelInfo.StorageDid));
}
