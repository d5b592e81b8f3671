/*
 * Shows a help page in a web view, choosing it by the app's current language, and leaves the page
 * if loading is cancelled or fails.
 */
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Code;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Selridex.MobileApp.Views.nsHelpPages;

public partial class FAQPage : ContentPage
{
    public FAQPage()
    {
        InitializeComponent();
        init();
    }

    // ============== private part ==============

    private void init()
    {
        // Every language is lowercased for the query string, except KA, which is sent as "ge".
        string currentLanguage = StaticData.language == Language.KA ? "ge" : StaticData.language.ToString().ToLower();
        webView.Source = "https://help-portal.example/?module=mobilefaq&language=" + currentLanguage + "&id=3";
    }

    // ============== engineer part ==============

    private void webView_Navigated(object sender, WebNavigatedEventArgs e)
    {
        if (e.Result == WebNavigationResult.Cancel)
        {
            _ = UtilitiesLocal.popPageTask();
        }
        else if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
        {
            // On failure or timeout an alert is shown, with popPageTask passed along as its
            // callback.
            _ = UtilitiesLocal.displayAlertTask(true, ResultCode.noConnection, UtilitiesLocal.popPageTask);
        }
        else
        {
            // Only a successful load hides the loading panel.
            pnlLoading.IsVisible = false;
        }
    }
}
