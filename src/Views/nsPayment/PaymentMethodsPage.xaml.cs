/*
 * Shows the user's saved bank cards from the session as one PaymentMethodPartial each, and reloads
 * them from the billing service on demand. A reload first refreshes the session data, then
 * rebuilds the list on the main thread. The reload delegate goes to each card and to the add-card
 * flow so they can refresh this page.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selridex.MobileApp.Views.nsPayment;

public partial class PaymentMethodsPage : ContentPage
{
    /// <summary>
    /// Set to reloadPageTask in init, before any card or choice page receives it.
    /// </summary>
    private Func<Task> _reloadFunc { get; set; }

    public PaymentMethodsPage()
    {
        InitializeComponent();
        init();
    }

    private void init()
    {
        _reloadFunc = reloadPageTask;

        pnlRefresh.Command = new Command(refreshpage);
        btnAddCard.ButtonFunc = addPaymentMethodTask;

        // Not awaited; the first fill is only queued onto the main thread.
        fillContentTask();
    }

    private void fillContent()
    {
        List<BankCardInfo>? bankCardInfos = StaticData.userSession.bankCardInfos;
        // Clearing first keeps repeated fills from duplicating cards; a null or empty list leaves
        // the panel empty.
        pnlPaymentMethods.Children.Clear();
        if (bankCardInfos != null && bankCardInfos.Count > 0)
        {
            foreach (BankCardInfo info in bankCardInfos)
            {
                var paymentMethodPartial = new PaymentMethodPartial(info, false, _reloadFunc);
                pnlPaymentMethods.Children.Add(paymentMethodPartial);
            }
        }

        pnlRefresh.IsRefreshing = false;
        pnlLoading.IsVisible = false;
    }

    private Task fillContentTask()
    {
        return MainThread.InvokeOnMainThreadAsync(fillContent);
    }

    private Task<ResultCode> reLoadDataTask()
    {
        return BillingService.setPaymentMethods();
    }

    public async Task reloadPageAsync()
    {
        try
        {
            // The list is rebuilt only on success; any other code goes to the alert helper, and an
            // exception maps to internalError.
            var resultCode = await reLoadDataTask();
            if (resultCode != ResultCode.success)
            {
                await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultCode);
            }
            else
            {
                await fillContentTask();
            }
        }
        catch (Exception)
        {
            await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
        }

        // Both indicators are reset on every path, including failures.
        pnlRefresh.IsRefreshing = false;
        pnlLoading.IsVisible = false;
    }

    private Task reloadPageTask()
    {
        // Only this path shows the loading overlay; pull-to-refresh relies on its own indicator.
        pnlLoading.IsVisible = true;
        return reloadPageAsync();
    }


    private void refreshpage()
    {
        // Not awaited; reloadPageAsync catches its own exceptions.
        reloadPageAsync();
    }

    private Task addPaymentMethodTask()
    {
        PaymentChoicePage choicePage = new PaymentChoicePage(TransactionType.SaveCard, _reloadFunc);
        return UtilitiesLocal.pushPageTask(choicePage);
    }
}
