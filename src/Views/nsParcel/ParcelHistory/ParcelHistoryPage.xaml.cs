/*
 * Shows the customer's received parcels as a stack of ReceivedParcelPartial views, with
 * pull-to-refresh and a tap-to-load-more panel. Each load calls ParcelService with a page size of
 * 5. On success the list is rebuilt on the main thread from
 * StaticData.userSession.customerReceivedParcelsPage, and on failure an error alert that logs the
 * session out is shown. Load-more stays visible only while pageNum is below pageCount, and
 * isLoading blocks overlapping load-more requests.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsParcel.ParcelHistory;

public partial class ParcelHistoryPage : ContentPage
{
    bool _isLoading = false;
    /// <summary>
    /// The setter also swaps the load-more icon for the spinner, so the spinner shows exactly while
    /// a next-page request runs.
    /// </summary>
    bool isLoading
    {
        get
        {
            return _isLoading;
        }
        set
        {
            _isLoading = value;
            imgLoadMore.IsVisible = !value;
            actLoadMore.IsVisible = value;
        }
    }
    public ParcelHistoryPage()
	{
		InitializeComponent();
        init();
    }

    #region Init View
    void init()
    {
        UtilitiesLocal.AddTapRecognizerAsyncAction(pnlLoadMore.GestureRecognizers, loadNextPageAsync);
        pnlRefresh.Command = new Command(refreshpage);
        // A constructor cannot await, so the first render runs unawaited with whatever page data
        // the session already holds.
        fillContentTask();
    }

    void fillContent()
    {
        List<ParcelInfo> parcels = StaticData.userSession.customerReceivedParcelsPage.parcels;
        // Clearing first means each call rebuilds the whole list from the session list, so only
        // parcels in that list are shown.
        pnlParcels.Children.Clear();
        if (parcels != null && parcels.Count > 0)
        {
            pnlNoParcels.IsVisible = false;
            foreach (ParcelInfo parcel in parcels)
            {
                ReceivedParcelPartial parcelPartial = new ReceivedParcelPartial(parcel);
                pnlParcels.Children.Add(parcelPartial);
            }
            updateLoadOptions();
        }
        else
        {
            pnlNoParcels.IsVisible = true;
            pnlLoadMore.IsVisible = false;
        }
        // Both indicators are reset here and again in reloadPageAsync, whichever path finishes.
        pnlLoading.IsVisible = false;
        pnlRefresh.IsRefreshing = false;
    }

    Task fillContentTask()
    {
        return MainThread.InvokeOnMainThreadAsync(fillContent);
    }
    #endregion

    #region Main Process
    public Task<ResultCode> reLoadDataTask()
    {
        // Always asks for page 1, which restarts paging from the beginning.
        return ParcelService.getCustomerReceivedParcelsAsync(1, 5);
    }

    async Task reloadPageAsync()
    {
        try
        {
            ResultCode resultCode = await reLoadDataTask();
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
        pnlLoading.IsVisible = false;
        pnlRefresh.IsRefreshing = false;
    }

    async Task loadNextPageAsync()
    {
        // Ignores taps while a request is still running.
        if (isLoading) { return; }
        try
        {
            isLoading = true;
            int pageNum = StaticData.userSession.customerReceivedParcelsPage.pageNum;
            // For example, with pageNum 2 this requests page 3 with 5 items.
            ResultCode resultCode = await ParcelService.getCustomerReceivedParcelsAsync(pageNum + 1, 5);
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
        // The one-second pause before clearing the flag throttles repeated taps and keeps the
        // spinner visible meanwhile.
        await Task.Delay(TimeSpan.FromSeconds(1));
        isLoading = false;
    }

    Task reloadPageTask()
    {
        pnlLoading.IsVisible = true;
        return reloadPageAsync();
    }
    void refreshpage()
    {
        // Command needs a synchronous action, so the task is discarded; reloadPageAsync catches
        // its own exceptions.
        _ = reloadPageAsync();
    }

    void updateLoadOptions()
    {
        int currentPage = StaticData.userSession.customerReceivedParcelsPage.pageNum;
        int totalPage = StaticData.userSession.customerReceivedParcelsPage.pageCount;
        // For example, pageNum 3 and pageCount 3 hide the panel.
        if (currentPage < totalPage)
        {
            pnlLoadMore.IsVisible = true;
        }
        else
        {
            pnlLoadMore.IsVisible = false;
        }
    }
    #endregion
}
