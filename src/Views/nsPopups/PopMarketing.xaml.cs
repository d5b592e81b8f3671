/*
 * Shows a dimmed popup that asks the customer to agree or disagree to marketing and saves the
 * answer through CustomerService. On success it clears the session's requestMarketingConfirmation
 * flag and shows a success alert. A failure code or an exception shows an error alert instead.
 * Both buttons set isLoading during the save, which stops tap-to-close and the back button from
 * dismissing the popup mid-request.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Mopups.Pages;
using Mopups.Services;

namespace Selridex.MobileApp.Views.nsPopups
{
    public partial class PopMarketing : PopupPage
    {
        /// <summary>
        /// Set before each save is awaited and cleared after it, and read by closePopupTask and
        /// OnBackButtonPressed.
        /// </summary>
        private bool isLoading { get; set; }

        public PopMarketing()
        {
            InitializeComponent();
            // Black at 0.6 alpha dims the page behind the popup.
            BackgroundColor = new Color(0f, 0f, 0f, 0.6f);

            // Tap recognizers
            imgBack.GestureRecognizers.AddTapRecognizerAsyncAction(closePopupTask);
            grdPopup.GestureRecognizers.AddTapRecognizerAsyncAction(closePopupTask);

            // Button functions
            btnAgree.ButtonFunc = AgreeAsync;
            btnDisagree.ButtonFunc = DisagreeAsync;
        }

        #region Button Function

        private async Task AgreeAsync()
        {
            btnAgree.StartLoading();
            // Set before the await, so close attempts during the request do nothing.
            isLoading = true;

            await saveMarketingConfirmation(true);

            isLoading = false;
            btnAgree.EndLoading();
        }

        private async Task DisagreeAsync()
        {
            btnDisagree.StartLoading();
            isLoading = true;

            await saveMarketingConfirmation(false);

            isLoading = false;
            btnDisagree.EndLoading();
        }

        #endregion

        #region Display Alert

        private async Task saveMarketingConfirmation(bool agree)
        {
            try
            {
                ResultCode resultCode = await CustomerService.saveMarketingConfirmationAsync(agree);

                if (resultCode == ResultCode.success)
                {
                    // Cleared only on success, so any failed save leaves the flag unchanged.
                    StaticData.userSession.customerInfo.requestMarketingConfirmation = false;

                    await UtilitiesLocal.displaySuccessAlertTask();
                }
                else
                {
                    await UtilitiesLocal.displayAlertTask(true, resultCode);
                }
            }
            catch (Exception)
            {
                // Any exception is shown to the user as internalError.
                await UtilitiesLocal.displayAlertTask(true, ResultCode.internalError);
            }
        }

        #endregion

        #region Miscellaneous

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Prevent tap propagation outside frame
            return;
        }

        private Task closePopupTask()
        {
            if (isLoading)
            {
                // Returning a completed task instead of popping makes the tap a no-op.
                return Task.CompletedTask;
            }

            return MopupService.Instance.PopAsync();
        }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            if (isLoading)
            {
                // Returning true consumes the back press, so the popup stays open while loading.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        #endregion
    }
}
