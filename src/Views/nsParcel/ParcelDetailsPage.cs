/*
 * Shows one parcel's details alongside the signed-in customer's name and identifier. The customer
 * data comes from the static session, and the parcel comes from the constructor argument. The
 * public constructor stores the parcel before calling init, which fills the labels from both
 * sources.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsParcel;

public partial class ParcelDetailsPage : ContentPage
{
    private readonly ParcelInfo parcelInfo;

    /// <summary>
    /// Private, so outside code must pass a parcel; the public constructor chains here so the XAML
    /// controls exist before init writes to them.
    /// </summary>
    private ParcelDetailsPage()
    {
        InitializeComponent();
    }

    public ParcelDetailsPage(ParcelInfo parcelInfo) : this()
    {
        this.parcelInfo = parcelInfo;

        init();
    }


    private void init()
    {
        lblFullName.Text = StaticData.userSession.customerInfo.firstName + " " + StaticData.userSession.customerInfo.lastName;

        lblIdentifier.Text = StaticData.userSession.customerInfo.identifier;
        lblTracking.Text = parcelInfo.trackingCode;
        lblSender.Text = parcelInfo.link;
        lblPrice.Text = parcelInfo.priceText;

        // Weights are divided by 1000 in decimal arithmetic, so 2500 shows as 2.5 followed by the
        // localized symbol.
        lblRealWeight.Text = (parcelInfo.GPostWeight / 1000m) + " " + UtilitiesLocal.GetStringFromResources("_WeightSymbol4");

        // A zero or negative volumetric weight shows a dash instead of weight and dimensions.
        if (parcelInfo.GPostVolumeWeight > 0)
        {
            string unit = UtilitiesLocal.GetStringFromResources("_Cm");

            string volumetricWeightText = (parcelInfo.GPostVolumeWeight / 1000m) + " " + UtilitiesLocal.GetStringFromResources("_WeightSymbol4");
            string dimensions = $"{parcelInfo.GPostParcelLength}{unit} x {parcelInfo.GPostParcelWidth}{unit} x {parcelInfo.GPostParcelHeight}{unit}";
            lblVolumeWeight.Text = $"{volumetricWeightText} ({dimensions})";
        }
        else
        {
            lblVolumeWeight.Text = "-";
        }
        lblReceivedWeight.Text = (parcelInfo.pessWeight / 1000m) + " " + UtilitiesLocal.GetStringFromResources("_WeightSymbol4");
        // Prices are divided by 100, so 1550 shows as 15.5.
        lblTransportationCost.Text = (parcelInfo.transportationPrice / 100m) + " " + UtilitiesLocal.GetStringFromResources("_Gel");
        // Insurance is the total minus the transport-only price, so 1550 minus 1200 shows as 3.5.
        lblInsuranceCost.Text = (parcelInfo.transportationPrice - parcelInfo.onlyTransportationPrice) / 100m + " " + UtilitiesLocal.GetStringFromResources("_Gel");
        lblIdentifier.enableEditing = false;
        lblTracking.enableEditing = false;
        lblSender.enableEditing = false;
    }
}
