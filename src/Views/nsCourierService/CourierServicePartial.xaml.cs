/*
 * Shows one parcel's weight and tracking code with a tappable check icon for courier service. The
 * ParcelInfo constructor fills the labels, seeds the checked state and wires the tap. A tap
 * reports the tracking code to the activate or deactivate callback according to the current state,
 * but the state and glyph only change when the host calls the checked or unchecked setter.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsCourierService
{
    public partial class CourierServicePartial : global::Microsoft.Maui.Controls.ContentView
    {
		private ParcelInfo parcelinfo;
		
        private bool isActivated;

        public Action<string> activateCourierService { get; set; }
        public Action<string> deactivateCourierService { get; set; }
        /// <summary>
        /// Leaves parcelinfo null and registers no tap, so taps do nothing.
        /// </summary>
        public CourierServicePartial()
        {
			InitializeComponent();
		}

		public CourierServicePartial(ParcelInfo parcelInfo)
		{
			InitializeComponent();
			parcelinfo = parcelInfo;
			imgCheck.GestureRecognizers.AddTapRecognizerAction(serviceClicked);
			loadData();
		}

		private void loadData()
		{
			// Divides the stored weight by 1000, so 2500 shows as 2.5.
			lblWeight.Text = $"{parcelinfo.pessWeight.ConvertTo<decimal>() / 1000}";
			lblTracking.Text = parcelinfo.trackingCode;
			// Only homeDelivery equal to 1 starts checked; any other value starts unchecked.
			isActivated = parcelinfo.homeDelivery == 1;

			// Condition 3 hides lblDamaged by making it transparent and tiny while leaving it in
			// the layout.
			if (parcelinfo.parcelCondition.conditionId == 3)
			{
				lblDamaged.TextColor = Colors.Transparent;
				lblDamaged.FontSize = 0.01;
			}
		}

        /// <summary>
        /// Changes colours only; the glyph stays as it is.
        /// </summary>
        public void setTrackingActiveColor()
        {
            lblTracking.TextColor = UtilitiesLocal.GetColorFromResources("_LightBlueTextColor");

            (imgCheck.Source as FontImageSource).Color = UtilitiesLocal.GetColorFromResources("_IconActiveAppColor");
        }

        public void setTrackingInactiveColor()
        {
            lblTracking.TextColor = UtilitiesLocal.GetColorFromResources("_TextColorLight");

            (imgCheck.Source as FontImageSource).Color = UtilitiesLocal.GetColorFromResources("_IconInactive");
        }

        public void setServiceCheckedStatus()
        {
            (imgCheck.Source as FontImageSource).Glyph = UtilitiesLocal.GetStringFromResources("_IconCourierActive");
			isActivated = true;
		}

		public void setServiceUncheckedStatus()
		{
			(imgCheck.Source as FontImageSource).Glyph = UtilitiesLocal.GetStringFromResources("_IconCourierInactive");
			isActivated = false;
		}


		private void serviceClicked()
		{
			if (isActivated)
			{
				// Both callbacks must be assigned before the first tap.
				deactivateCourierService(parcelinfo.trackingCode);
			}
			else
			{
				activateCourierService(parcelinfo.trackingCode);
			}
		}
	}
}
