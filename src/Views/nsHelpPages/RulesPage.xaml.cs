/*
 * Loads the terms page into the web view in the app's current language, hides the loading panel
 * once loading succeeds, and closes the page on cancel, or after an alert on failure or timeout.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Views.nsHelpPages;

public partial class RulesPage : ContentPage
{
    public RulesPage()
    {
        InitializeComponent();

        init();
    }

    private void init()
    {
        // KA maps to the query value "ge"; any other language uses its enum name in lower case, so
        // EN gives "en".
        string lang = StaticData.language == Language.KA ? "ge" : StaticData.language.ToString().ToLower();
        webView.Source = $"https://app.example/?module=terms&language={lang}";
    }

    private void webView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        if (e.Result == WebNavigationResult.Cancel)
        {
            UtilitiesLocal.popPageTask();
            return;
        }
        else if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
        {
            UtilitiesLocal.displayAlertTask(true, ResultCode.noConnection, UtilitiesLocal.popPageTask);
            return;
        }
        else
        {
            pnlLoading.IsVisible = false;
        }
    }
}
