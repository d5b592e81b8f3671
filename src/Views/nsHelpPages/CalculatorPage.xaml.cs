/*
 * Loads a web calculator into the WebView in the app's current language. A cancelled load closes
 * the page, a failed or timed-out load shows a no-connection alert before closing, and success
 * hides the loading panel.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Views.nsHelpPages;

public partial class CalculatorPage : ContentPage
{
    public CalculatorPage()
	{
		InitializeComponent();
        init();
    }

    void init()
    {
        // KA is sent as "ge"; any other language is sent as its lowercased enum name.
        String language = StaticData.language == Language.KA ? "ge" : StaticData.language.ToString().ToLower();

        webView.Source = "https://www.calc-site.example/?module=mobileCalc&language=" + language;
    }
    void webView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        if (e.Result == WebNavigationResult.Cancel)
        {
            UtilitiesLocal.popPageTask();
        }
        else if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
        {
            // The page is popped only after the alert is dismissed.
            UtilitiesLocal.displayAlertTask(true, ResultCode.noConnection, UtilitiesLocal.popPageTask);
        }
        else
        {
            // Stays visible until a navigation succeeds.
            pnlLoading.IsVisible = false;
        }
    }
}
