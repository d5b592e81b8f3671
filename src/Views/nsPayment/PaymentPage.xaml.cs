/*
 * Shows a payment in an embedded web view and turns the view's navigation into app results.
 * loadPaymentPage picks a loader by PaymentOrg: for bog it opens a GET URL carrying language,
 * customer identifier, amount and type, and for tbc it loads HTML that submits a POST form.
 * WebBrowser_Navigating checks each later URL, cancels the ones that mark an outcome, and either
 * shows a success alert or pops the page. closingTask runs after success or a failed load: it
 * reloads the caller's data and returns to the root page.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;

namespace Selridex.MobileApp.Views.nsPayment;

public partial class PaymentPage : ContentPage
{
    PaymentInfo _paymentInfo;

    /// <summary>
    /// Invoked by closingTask alongside the pop to root, so it must not be null when a payment
    /// finishes or fails to load.
    /// </summary>
    public Func<Task> _reloadFunc { get; set; }

    public PaymentPage(PaymentInfo paymentInfo, Func<Task> reloadFunc)
    {
        InitializeComponent();

        _paymentInfo = paymentInfo;
        _reloadFunc = reloadFunc;

        loadPaymentPage();
    }

    /// <summary>
    /// A PaymentOrg other than bog or tbc leaves WebBrowser without a source.
    /// </summary>
    void loadPaymentPage()
    {
        if (_paymentInfo.PaymentOrg == PaymentOrg.bog)
        {
            loadBogPaymentPage();
        }
        else if (_paymentInfo.PaymentOrg == PaymentOrg.tbc)
        {
            loadTbcPaymentPage();
        }
    }

    void loadBogPaymentPage()
    {
        UrlWebViewSource urlWebViewSource = new UrlWebViewSource()
        {
            Url = $"https://mpi.gc.ge/page1?" +
            $"lang_code={StaticData.language.ToString().ToLower()}&" +
            $"merch_id=YOUR_MERCHANT_ID&" +
            $"back_url_s=https://portal.example?module=contacts&" +
            $"back_url_f=https://portal.example&" +
            $"o.identifier={StaticData.userSession.customerInfo.identifier}&" +
            $"o.amount={_paymentInfo.Amount}&" +
            $"o.type={_paymentInfo.TransactionType.ToInt()}"
        };

        // Only a SavedFill payment adds the card hash id, appended as the last query parameter.
        if (_paymentInfo.TransactionType == TransactionType.SavedFill)
        {
            urlWebViewSource.Url += $"&o.chid={_paymentInfo.CardHashId}";
        }

        WebBrowser.Source = urlWebViewSource;
    }

    void loadTbcPaymentPage()
    {
        // Amount is divided by 100 and printed with the invariant culture, so 2550 becomes 25.5
        // with a dot whatever the device culture. The body's onload submits the form as soon as
        // the page loads.
        HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource()
        {
            Html = $"<html><head><title>Redirect</title></head><body onload = 'document.frm1.submit()'>" +
                   $"    <form name = 'frm1' action = 'https://portal.example/pay/' method = 'POST'>" +
                   $"    <input type = 'hidden' name = 'user_id' value = '{StaticData.userSession.sessionInfo.id}'>" +
                   $"    <input type = 'hidden' name = 'amount' value = '{(_paymentInfo.Amount.ConvertTo<decimal>() / 100).ToString(System.Globalization.CultureInfo.InvariantCulture)}'>" +
                   $"    <noscript>        <input type = 'submit' name = 'submit' value = 'Submit'></center>    </noscript>    </form></body></html> "
        };

        WebBrowser.Source = htmlWebViewSource;
    }

    private async void WebBrowser_Navigating(object sender, WebNavigatingEventArgs e)
    {
        var url = e.Url;

        // Checked first because this host also contains portal.example and would otherwise fall
        // into the outcome checks below.
        if (url.Contains("post.portal.example"))
        {
            e.Cancel = true;
            return;
        }

        if (url.Contains("bankofgeorgia.ge"))
        {
            e.Cancel = true;
            return;
        }

        if (_paymentInfo.PaymentOrg == PaymentOrg.bog)
        {
            // This check must come before the portal.example one. The initial mpi URL carries
            // back_url_s and back_url_f, so it contains both portal.example and module and would
            // otherwise be taken as a finished payment.
            if (url.Contains("mpi.gc.ge"))
            {
                return;
            }

            if (url.Contains("portal.example"))
            {
                if (url.Contains("module"))
                {
                    //შევსება შესრულებულია - გამოიძახე დასრულების მეთოდი და შემდეგ გადავედით მენიუში
                    e.Cancel = true;
                    await UtilitiesLocal.displaySuccessAlertTask(closingTask);
                }
                else
                {
                    //გაგროვილებლად არ არის შევსებული - დავბრუნდეთ უკან
                    e.Cancel = true;
                    await UtilitiesLocal.popPageTask();
                }
            }

            return;
        }

        // For tbc, the form's own target /pay/ contains pay, so it loads. A later portal.example
        // URL without pay, module, status or the mpi host counts as success.
        if (url.Contains("portal.example") && !url.Contains("mpi.gc.ge") && !url.Contains("pay") && !url.Contains("module") && !url.Contains("status"))
        {
            //შევსება შესრულებულია - გამოიძახე დასრულების მეთოდი
            e.Cancel = true;
            await UtilitiesLocal.displaySuccessAlertTask(closingTask);

            return;
        }

        if (url == "https://portal.example/?language=ge")
        {
            //შევსება შესრულებულია - გამოიძახე დასრულების მეთოდი
            e.Cancel = true;
            await UtilitiesLocal.displaySuccessAlertTask(closingTask);

            return;
        }
    }

    private Task closingTask()
    {
        // Both tasks start before either is awaited, so the reload and the pop to root run
        // together, and the returned task ends when both have ended.
        Task reloadTask = _reloadFunc.Invoke();
        Task popTask = StaticData.userSession.uiControllsAndMethods.mainPageNavigation.PopToRootAsync();
        return Task.WhenAll(reloadTask, popTask);
    }

    private void WebBrowser_Navigated(object sender, WebNavigatedEventArgs e)
    {
        if (e.Result == WebNavigationResult.Cancel)
        {
            //ესაჭიროება ვალიდდურ მისამართზე გადამისამართებისას
            StaticData.userSession.uiControllsAndMethods.mainPageNavigation.PopToRootAsync();
        }
        else if (e.Result == WebNavigationResult.Failure || e.Result == WebNavigationResult.Timeout)
        {
            //დავბრუნდეთ უკან და მომხმარებელს ვაჩვენოთ - windows ამას ინტერნეტის გარეშე აძლებს და სიმბოლურ დატვირთვას მაინც მოაქვს (გვერდს) გვერდს
            UtilitiesLocal.displayAlertTask(true, ResultCode.noConnection, closingTask);
            // Returning here skips hiding pnlLoading, which Cancel and successful results both
            // reach.
            return;
        }

        pnlLoading.IsVisible = false;
    }
}
