/*
 * Shows a races web page in a WebView in the app's current language, then acts on how the load
 * ends. A cancelled load pops the page, a failure or timeout shows a no-connection alert that pops
 * the page afterwards, and success hides the loading panel.
 */
using Selridex.MobileApp.Code;

namespace Selridex.MobileApp.Views.nsHelpPages
{
    public partial class RacesPage : ContentPage
    {
        public RacesPage()
        {
            InitializeComponent();
            init();
        }
        private void init()
        {
            // KA maps to "ge". Any other language uses its lowercased enum name, so EN would give
            // "en".
            var language = StaticData.language == Models.Language.KA ? "ge" : StaticData.language.ToString().ToLower();
            webView.Source = $"https://raceportal.example/?module=mobileraces&language={language}";
        }

        private void webView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Cancel)
            {
                UtilitiesLocal.popPageTask();
            }
            else if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
            {
                UtilitiesLocal.displayAlertTask(
                    replaceWithMessage: true,
                    resultCode: Models.ResultCode.noConnection,
                    alertAction: UtilitiesLocal.popPageTask);
            }
            else
            {
                // The panel stays visible until a load succeeds.
                pnlLoading.IsVisible = false;
            }
        }
    }
}
