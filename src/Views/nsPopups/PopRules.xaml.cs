/*
 * Shows a modal terms-of-use popup that the user must accept. Tapping the note label opens the
 * terms web page in the browser. Agreeing saves the confirmation through UserService: on success a
 * success alert runs the load callback, otherwise the logout callback receives the failing result
 * code, or internalError if an exception is thrown.
 */
using Mopups.Pages;
using Selridex.MobileApp.Code;
using static Selridex.MobileApp.Code.UtilitiesLocal;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
 
namespace Selridex.MobileApp.Views.nsPopups
{
    public partial class PopRules : PopupPage
    {
        private bool isLoading { get; set; } = false;
        private readonly Func<Task> _loadAppAsync;
        private readonly Func<ResultCode, Task> _logoutAppAsync;

        public PopRules(Func<ResultCode, Task>? logoutAppAsync, Func<Task> loadAppAsync)
        {
            InitializeComponent();

            // Black at 60% opacity dims the page behind the popup.
            BackgroundColor = new Microsoft.Maui.Graphics.Color(0, 0, 0, 0.6f);
            AddTapRecognizerAsyncAction(lblRulesNote.GestureRecognizers, lblRulesClickedTask);
            btnAgree.ButtonFunc = AgreeAsync;

            _logoutAppAsync = logoutAppAsync;
            _loadAppAsync = loadAppAsync;
        }

        private Task lblRulesClickedTask()
        {
            // The KA language maps to the site code "ge", and every other language uses its enum
            // name in lower case.
            string _lang = StaticData.language == Language.KA ? "ge" : StaticData.language.ToString().ToLower();
            return Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync("https://selridex.ge/?module=terms&language=" + _lang);
        }

        private async Task AgreeAsync()
        {
            btnAgree.StartLoading();
            isLoading = true;
            try
            {

                ResultCode result = await UserService.saveRulesConfirmationAsync();

                if (result == ResultCode.success)
                {
                    await displaySuccessAlertTask(_loadAppAsync);
                }
                else
                {
                    await _logoutAppAsync(result);
                }
            }
            catch (Exception)
            {
                await _logoutAppAsync(ResultCode.internalError);
            }

            // This is reached after success and after failure alike, because the catch absorbs
            // exceptions from the save call and from both callbacks.
            isLoading = false;
            btnAgree.EndLoading();
        }


        private void TapGestureRecognizer_Tapped(object sender, EventArgs e) { }

        protected override Task OnDisappearingAnimationBeginAsync()
        {
            return base.OnDisappearingAnimationBeginAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the popup cannot be dismissed
            // this way.
            return true;
        }
    }
}
