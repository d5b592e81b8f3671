/*
 * Shows the customer's points, balance and debt, and lists their parcels grouped by the route type
 * of each parcel's last route, reading everything from the shared StaticData.userSession. The
 * constructor wires the two buttons and pull-to-refresh, then fills the page on the main thread
 * from what the session already holds. reloadFunc is passed to payment pages, confirm dialogs and
 * each category partial so they can trigger a reload. A reload fetches customer info and parcels
 * in parallel, then either refills the page or shows an error and logs out.
 */
using System.Windows.Input;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Views.nsPayment;
using Selridex.MobileApp.Views.nsPopups;
using Mopups.Services;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace Selridex.MobileApp.Views.nsParcel.Dashboard;

public partial class ParcelsPage : ContentPage
{
	public Func<Task> reloadFunc { get; set; }

	public ParcelsPage()
	{
		this.InitializeComponent();
		init();
	}

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // The popup is pushed every time the page appears while the session flag is set.
        if (StaticData.userSession.customerInfo.requestMarketingConfirmation)
        {
            var popMarketing = new PopMarketing();
            MopupService.Instance.PushAsync(popMarketing);
        }
    }

    private void init()
	{
		btnFillBalance.ButtonFunc = fillBalanceTask;
		btnPayPoints.ButtonFunc = payPointsClickedTask;

		// Must be assigned before fillContentTask runs, because fillContent hands this.reloadFunc
		// to each category partial.
		reloadFunc = reloadPageTask;
		pnlRefresh.Command = new Command(refreshpage);

		fillContentTask();	
	}

	private Task fillBalanceTask()
	{
		var transactionType = TransactionType.BalanceFill;

		// Customers with at least one saved bank card get the saved-card flow; a null or empty
		// card list falls back to a plain balance fill.
		if (StaticData.userSession.bankCardInfos?.Count > 0)
		{
			transactionType = TransactionType.SavedFill;
		}

		return UtilitiesLocal.pushPageTask(new PaymentChoicePage(transactionType, reloadFunc));
    }

	private Task payPointsClickedTask()
	{
		return UtilitiesLocal.displayConfirmTask("_ConfirmPayPoints", reloadFunc, payWithPointsTask);
	}

	private Task<ResultCode> payWithPointsTask()
	{
		return BillingService.payAllUsingPointsAsync();
	}

	private void loadCustomerBalanceInfo()
    {
		// Stored amounts are in hundredths and are divided by 100 for display, so a balance of
		// 1250 shows as 12.5; zero or negative values show the fixed text 0.00.
		var coef = 100;
		var customerBalanceInfo = StaticData.userSession.customerBalanceInfo;

		if (customerBalanceInfo.pointsAmount > 0)
		{
			// The points count is shown as stored; only its money amount is scaled.
			this.lblPoints.Text = $"{customerBalanceInfo.points}";
			this.lblPointsAmount.Text = $"{UtilitiesLocal.ConvertTo<decimal?>(customerBalanceInfo.pointsAmount) / coef}";
		}
		else
		{
			this.lblPoints.Text = $"0";
			this.lblPointsAmount.Text = $"0.00";
		}

		if (customerBalanceInfo.balance > 0)
		{
			this.lblBalance.Text = $"{UtilitiesLocal.ConvertTo<decimal?>(customerBalanceInfo.balance) / coef}";
		}
		else
		{
			this.lblBalance.Text = $"0.00";
		}

		if (customerBalanceInfo.debt > 0 )
		{
			this.lblDebt.Text = $"{UtilitiesLocal.ConvertTo<decimal?>(customerBalanceInfo.debt) / coef}";
		}
		else
		{
			this.lblDebt.Text = $"0.00";
		}

		// The points button shows only while the points cover the debt, and again after a
		// refresh that makes paying possible.
		this.btnPayPoints.IsVisible = !(customerBalanceInfo.pointsAmount < customerBalanceInfo.debt || customerBalanceInfo.points <= 0);
    }

	private void fillContent()
	{
		loadCustomerBalanceInfo();


		var parcelInfos = StaticData.userSession.parcelInfos;

		// Cleared first so a reload rebuilds the categories instead of appending duplicates.
		this.pnlCategories.Children.Clear();

		if (parcelInfos != null && parcelInfos.Count > 0)
        {
            this.pnlNoParcels.IsVisible = false;

            // The join is an inner join, so parcels whose route type has no entry in
            // statusesResourceNames are not shown. Categories follow the status rank, with the
            // newest parcels first within each.
            var groupedByRoutes = parcelInfos
                .GroupBy(g => g.LastRoute.RouteTypeID)
                .Select(s => new { categoryId = s.Key, parcelInfos = s.ToList() })
                .Join(StaticData.statusesResourceNames,
                    outer => outer.categoryId,
                    inner => inner.statusRouteTypeId,
                    (outer, inner) => new
                    {
                        statusName = inner,
                        parcelInfos = outer.parcelInfos
						.OrderByDescending(o => o.LastRoute.RouteDate.DateValue).ToList()
                    })
                .OrderBy(o => o.statusName.rank);

            

            foreach (var category in groupedByRoutes.ToList())
            {
                var partial = new ParcelCategoryPartial(category.statusName.statusResourceName, category.parcelInfos, this.reloadFunc);
                pnlCategories.Children.Add(partial);
            }
        }
        else
        {
            this.pnlNoParcels.IsVisible = true;

        }

		// Both indicators are stopped whether or not any parcels were found.
		this.pnlLoading.IsVisible = false;
		this.pnlRefresh.IsRefreshing = false;
    }

    private Task fillContentTask()
    {
		return MainThread.InvokeOnMainThreadAsync(fillContent);
    }

	public Task<ResultCode[]> reLoadDataTask()
    {
		// Both requests start before either is awaited, so they run concurrently.
		var customerInfoTask = CustomerService.getCustomerInfoAsync();
		var parcelTask = ParcelService.getCustomerParcelsAsync();

		return Task.WhenAll(new[] { customerInfoTask, parcelTask });
    }

	private async Task reloadPageAsync()
    {
		try
		{
			var results = await this.reLoadDataTask();

			if (results.Any(code => code != ResultCode.success))
			{
                // Only the first failing code is reported, checking customer info before parcels.
                await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(results.First(x => x != ResultCode.success));
			}
			else
			{
				await fillContentTask();
			}
		}
		catch (Exception)
		{
			// Any exception during the reload is reported as internalError.
			await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
		}

		// Reached after success, a failed result and an exception alike.
		this.pnlLoading.IsVisible = false;
        this.pnlRefresh.IsRefreshing = false;
    }

	private Task reloadPageTask()
	{
		// Only this path shows the loading panel; pull-to-refresh calls reloadPageAsync directly
		// and relies on the refresh indicator.
		this.pnlLoading.IsVisible = true;

		return reloadPageAsync();
	}

	private void refreshpage()
	{
		this.reloadPageAsync();
    }
}
