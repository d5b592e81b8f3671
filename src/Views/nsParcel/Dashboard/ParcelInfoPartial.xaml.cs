/*
 * Builds one parcel card on a dashboard from a ParcelInfo and wires its tap actions. The
 * constructor stores the parcel and a reload callback, then init registers tap handlers and calls
 * loadData. loadData nests warning panels by the last route type and parcel flags, fills the
 * labels, and picks which action buttons are shown. Tap handlers read parcelinfo when tapped and
 * pass _reloadFunc to the pages or confirm dialogs they open.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Resources;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;

namespace Selridex.MobileApp.Views.nsParcel.Dashboard;

public partial class ParcelInfoPartial : ContentView
{
    private Func<Task> _reloadFunc { get; set; }
    private ParcelInfo parcelinfo { get; set; }
	/// <summary>
	/// Route types that call for a declaration: setFrames uses them for the declare panel,
	/// setButtons for the declare button.
	/// </summary>
	List<int> declareRouteTypes = new List<int>() { 65, 60, 75, 991, 992, 993, 994, 995, 996, 997 };
	/// <summary>
	/// Route types whose parcels may need payment. Used only by setFrames, and they share no value
	/// with declareRouteTypes.
	/// </summary>
	List<int> payRouteTypes = new List<int>() { 83, 999 };

    public ParcelInfoPartial(ParcelInfo parcelInfo, Func<Task> reloadFunc)
	{
		InitializeComponent();
        parcelinfo = parcelInfo;
        _reloadFunc = reloadFunc;
        init();
	}

    private void init()
    {
        // Each handler checks its own conditions when tapped, so a visible control can still do
        // nothing.
        UtilitiesLocal.AddTapRecognizerAction(btnDeclare.GestureRecognizers, declareParcelClicked);
        UtilitiesLocal.AddTapRecognizerAction(btnDelete.GestureRecognizers, deleteParcelClicked);
        UtilitiesLocal.AddTapRecognizerAction(btnInsurance.GestureRecognizers, insureParcelClicked);
        UtilitiesLocal.AddTapRecognizerAction(btnCourier.GestureRecognizers, deliverParcelClicked);
        UtilitiesLocal.AddTapRecognizerAction(lblTrackingCode.GestureRecognizers, openTrackingMapClicked);
        UtilitiesLocal.AddTapRecognizerAction(btnParcelDetails.GestureRecognizers, openParcelDetailsClicked);
        UtilitiesLocal.AddTapRecognizerAction(lblOfficeExtended.GestureRecognizers, openOfficeMap);
        UtilitiesLocal.AddTapRecognizerAction(lblRaceExtended.GestureRecognizers, displayFlightDetails);
        loadData();
    }

    private void loadData()
    {
        // Emptied first so setFrames builds the nesting from scratch inside pnlFullContent.
        pnlFullContent.Children.Clear();
        setFrames();
        setButtons();
        lblTrackingCode.Text = parcelinfo.trackingCode;
        // A null or unconvertible value becomes 0 through GetValueOrDefault. For example, 1250
        // shows as "12.5" and a null shows as "0".
        lblPrice.Text = (UtilitiesLocal.ConvertTo<decimal?>(parcelinfo.transportationPrice).GetValueOrDefault() / 100).ToString();
        // Same conversion divided by 1000, so 2500 shows as "2.5".
        lblWeight.Text = (UtilitiesLocal.ConvertTo<decimal?>(parcelinfo.pessWeight).GetValueOrDefault() / 1000).ToString();
        lblRace.Text = parcelinfo?.race?.flightNo ?? "-";

        if (parcelinfo.LastRoute.RouteTypeID == 999)//Delivered in office
        {
            // Single throws unless exactly one office matches the last route's OfficeID.
            lblOffice.Text = StaticData.userSession.offices.Single(x => x.OfficeID == (parcelinfo.LastRoute.OfficeID)).OfficeIndex;
            lblOffice.SetDynamicResource(Span.TextColorProperty, "_ButtonColorDarkBlue");
            lblOffice.TextDecorations = TextDecorations.Underline;
        }
        else
        {
            lblOfficeExtended.IsVisible = false;
        }

        if (parcelinfo.LastRoute.RouteTypeID == 60)//Delivered on race
        {
            lblRace.SetDynamicResource(Span.TextColorProperty, "_ButtonColorDarkBlue");
            lblRace.TextDecorations = TextDecorations.Underline;
        }
    }

    private void openOfficeMap()
    {
        // Only route 999 has an office to show, so taps in other states do nothing.
        if(parcelinfo.LastRoute.RouteTypeID == 999)//Delivered in office
        {
            string zipcode = StaticData.userSession.offices.Single(x => x.OfficeID == (parcelinfo.LastRoute.OfficeID)).OfficeIndex;
            // The office index found through the office ID is matched against the zipcode of a
            // location. Each Single lookup throws on zero or several matches.
            var officeLocation = StaticData.userSession.officeLocations.Single(s => s.zipcode == zipcode);
            UtilitiesLocal.pushPageTask(new nsOffice.OfficeMapPage(new OfficeGMapsInfo(
                StaticData.userSession.officeAddresses.Single(x =>
                    x.id == officeLocation.id &&
                    x.lang.ToUpper() == StaticData.language.ToString()
                    ),
                officeLocation)));
        }
    }
    
    private void displayFlightDetails()
    {
        if (parcelinfo.LastRoute.RouteTypeID == 60)//Delivered on race
        {
            if (parcelinfo.StorageDid != null)
            {
                string lng = StaticData.language.ToString().ToLower();
                // Deadline text is looked up first by StorageDid, then by the lowercased language
                // name.
                string deadLine = StaticResources.appResources.raceDeadLines[parcelinfo.StorageDid.Value][lng];
                UtilitiesLocal.displayAlertTask(false, deadLine);
            }
        }
    }

    private void declareParcelClicked()
    {
        // The third argument is true when insured holds any non-empty value.
        UtilitiesLocal.pushPageTask(new nsDeclaration.ParcelDeclarePage(parcelinfo, _reloadFunc, UtilitiesLocal.IsNotEmpty(parcelinfo.insured)));
    }

    private void deliverParcelClicked()
    {
        // btnCourier is shown for route 999 without checking raceId, so tapping it without a
        // raceId does nothing.
        if (parcelinfo.LastRoute.RouteTypeID == 999 && UtilitiesLocal.IsNotEmpty(parcelinfo.raceId))
        {
            UtilitiesLocal.pushPageTask(new nsCourierService.CourierServicePage(parcelinfo, _reloadFunc));
        }
    }

    private void deleteParcelClicked()
    {
        // Registered parcels are not deleted here. The confirm dialog gets the reload callback and
        // the delete call as delegates, so nothing is sent from this method.
        if (!parcelinfo.isRegistered){
            UtilitiesLocal.displayConfirmTask("_ConfirmDeleteParcel", _reloadFunc, deleteParcelTask);
        }
    }

    private Task<ResultCode> deleteParcelTask()
    {
        return ParcelService.deleteParcelAsync(parcelinfo!.trackingCode!);
    }

    private void insureParcelClicked()
    {
        // An insured value other than 0, a missing link or null products makes the tap a no-op.
        // This holds even though the button is shown once the parcel is insured.
        if (parcelinfo.insured == 0 && UtilitiesLocal.IsNotEmpty(parcelinfo.link) && parcelinfo.products != null)
        {
            UtilitiesLocal.displayConfirmTask("_ConfirmInsurance", _reloadFunc, insureParcelTask);
        }
    }

    private Task<ResultCode> insureParcelTask()
    {
        return ParcelService.insureParcelAsync(parcelinfo!.trackingCode!);
    }

    private void openTrackingMapClicked()
    {
        UtilitiesLocal.pushPageTask(new nsTracking.TrackingMapPage(parcelinfo.trackingCode, parcelinfo.Routes, parcelinfo.StorageDid));
    }

    private void openParcelDetailsClicked()
    {
        UtilitiesLocal.pushPageTask(new ParcelDetailsPage(parcelinfo));
    }

    private void setFrames()
    {
        // layout always points at the innermost panel added so far. Each later panel goes inside
        // it, so pnlParcel ends up deepest.
        VerticalStackLayout layout = pnlFullContent;

        // For example, route 65 with an empty link and exciseStatusId 1 gives pnlFullContent >
        // pnlDeclare > pnlCustoms > pnlParcel.
        if (declareRouteTypes.Contains(parcelinfo.LastRoute.RouteTypeID) && UtilitiesLocal.IsEmpty(parcelinfo.link))//Needs Declare
        {
            layout.Children.Add(pnlDeclare);
            pnlDeclare.IsVisible = true;
            layout = pnlDeclare;
        }
        else if (payRouteTypes.Contains(parcelinfo.LastRoute.RouteTypeID) && UtilitiesLocal.IsEmpty(parcelinfo.payed))//Needs Payment
        {
            layout.Children.Add(pnlTransport);
            pnlTransport.IsVisible = true;
            layout = pnlTransport;
        }
        // Checked whether or not the declare or payment panel was added, so customs can nest under
        // either one or sit at the top.
        if (parcelinfo.parcelCondition.exciseStatusId == 1)//Parcel Customs Warning
        {
            layout.Children.Add(pnlCustoms);
            pnlCustoms.IsVisible = true;
            layout = pnlCustoms;
        }
        // This panel comes last among the warnings, so it sits just above pnlParcel.
        if(parcelinfo.LastRoute.RouteTypeID == 51)//Parcel Delivering to Home
        {
            layout.Children.Add(pnlCourier);
            pnlCourier.IsVisible = true;
            layout = pnlCourier;
        }
        //finally, add main parcel info
        layout.Add(pnlParcel);
        pnlParcel.IsVisible = true;
    }

    private void setButtons()
    {
        // This list is declareRouteTypes without 60 and 75, so those two routes can show the
        // declare button but not the partner insurance button.
        bool isPartner = new List<int>() { 65, 991, 992, 993, 994, 995, 996, 997 }.Contains(parcelinfo.LastRoute.RouteTypeID);
        bool isCourierDeliver = new List<int>() { 83, 29, 30, 888, 75, 777, 27, 108, 999, 51 }.Contains(parcelinfo.LastRoute.RouteTypeID);

        if (parcelinfo.LastRoute.RouteTypeID == 50)//No parcel info
        {
            btnDelete.IsVisible = true;
        }

        // Buttons are only switched on in this method, and no visibility is set to false here.
        if (isCourierDeliver)//Delivered OK & action pending
        {
            btnParcelDetails.IsVisible = true;
        }

        if(parcelinfo.LastRoute.RouteTypeID == 999)//Delivered on office
        {
            btnCourier.IsVisible = true;
        }

        // For example, route 65 with a non-empty link shows both the insurance and the declare
        // buttons. Any route with insured == 1 also shows insurance.
        if (isPartner && UtilitiesLocal.IsNotEmpty(parcelinfo.link)) //Partner declare && declared
        {
            btnInsurance.IsVisible = true;
        }
        else if(parcelinfo.insured == 1)//already insured
        {
            btnInsurance.IsVisible = true;
        }

        // Route 50 shows both the delete and the declare buttons.
        if (declareRouteTypes.Contains(parcelinfo.LastRoute.RouteTypeID) || parcelinfo.LastRoute.RouteTypeID == 50) //Declare Parcel
        {
            btnDeclare.IsVisible = true;
        }

        //set frames colors from entity data
        if (parcelinfo.insured == 1)
        {
            btnInsurance.BackgroundColor = UtilitiesLocal.GetColorFromResources("_GreenFrameColor");
            lblInsure.TextColor = UtilitiesLocal.GetColorFromResources("_WhiteTextColor");
            lblInsure.SetDynamicResource(Label.TextProperty, "_ActionInsured");
        }

        if (parcelinfo.homeDelivery == 1)
        {
            ((FontImageSource)lblCourier.Source!).Color = UtilitiesLocal.GetColorFromResources("_GreenFrameColor");
        }

        // A non-empty link marks the parcel as declared, and the same test stops the declare panel
        // in setFrames.
        if (UtilitiesLocal.IsNotEmpty(parcelinfo.link))
        {
            btnDeclare.BackgroundColor = UtilitiesLocal.GetColorFromResources("_ButtonColorLightBlue");
            lblDeclare.SetDynamicResource(Label.TextProperty, "_ActionDeclaredParcel");
        }
    }
}
