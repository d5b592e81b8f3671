/*
 * A modal popup shows a localized message and runs a caller-supplied confirm action when its
 * button is pressed. Taps on the back image and the popup grid close it, and a success result
 * shows a success alert that is handed closingTask, which runs the reload delegate. Other result
 * codes and exceptions go to error alerts. While the action runs, isLoading keeps the popup open.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Mopups.Animations;
using Mopups.Enums;
using Mopups.Pages;
using Mopups.Services;
using System;
using System.Threading.Tasks;

namespace Selridex.MobileApp.Views.nsPopups {
    public partial class PopConfirm : PopupPage {
        private Func<Task> _reloadFunc { get; set; }
        private Func<Task<ResultCode>> _buttonFunc { get; set; }



        #region IsLoading
        /// <summary>
        /// Set only while buttonFunc awaits the confirm action and its alerts; closePopupTask and
        /// OnBackButtonPressed check it.
        /// </summary>
        private bool isLoading { get; set; }
        #endregion



        #region Constructor
        public PopConfirm() {
            InitializeComponent();
            // Black at alpha 0.6 dims the page behind the popup.
            BackgroundColor = new(0, 0, 0, 0.6f);
        }

        public PopConfirm(string messageResource, Func<Task> reloadFunc, Func<Task<ResultCode>> confirmFunc) : this() {
            init(messageResource, reloadFunc, confirmFunc);
        }
        #endregion



        #region Method
        private void init(string messageResource, Func<Task> reloadFunc, Func<Task<ResultCode>> confirmFunc) {
            UtilitiesLocal.AddTapRecognizerAsyncAction(imgBack.GestureRecognizers, closePopupTask);
            UtilitiesLocal.AddTapRecognizerAsyncAction(grdPopup.GestureRecognizers, closePopupTask);

            _reloadFunc = reloadFunc;
            btnConfirm.ButtonFunc = buttonFunc;
            _buttonFunc = confirmFunc;

            // messageResource is a resource key, not display text, so the label follows that
            // resource if it changes at runtime.
            lblMessage.SetDynamicResource(Label.TextProperty, messageResource);
        }

        private async Task buttonFunc() {
            btnConfirm.StartLoading();
            isLoading = true;
            try {
                ResultCode resultCode = await _buttonFunc?.Invoke();
                if (resultCode == ResultCode.success) {
                    await UtilitiesLocal.displaySuccessAlertTask(closingTask);
                }
                else {
                    await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultCode);
                }
            }
            catch(Exception) {
                // Exceptions from the confirm action or the alerts are reported as internalError.
                await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
            }
            // Reached after either branch or a caught exception, so the button stops loading and
            // the popup can be closed again.
            isLoading = false;
            btnConfirm.EndLoading();
        }



        #region Closing
        private Task closingTask() {
            return _reloadFunc.Invoke();
        }

        private Task closePopupTask() {
            if (isLoading) {
                return Task.CompletedTask;
            }
            else {
                return MopupService.Instance.PopAsync(true);
            }
        }
        
        protected override Task OnDisappearingAnimationBeginAsync() {
            return base.OnDisappearingAnimationBeginAsync();
        }
        #endregion



        #region Overide
        protected override bool OnBackButtonPressed() {
            if (isLoading) {
                // Returning true consumes the back press, so the popup stays open while the action
                // runs.
                return true;
            }
            else {
                return base.OnBackButtonPressed();
            }
        }
        #endregion
        #endregion



        #region TapGesture
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) {

        }
        #endregion
    }
}
