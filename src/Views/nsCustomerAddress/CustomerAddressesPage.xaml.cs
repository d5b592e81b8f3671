/*
 * Shows the session's cached customer addresses as a stack of address entries, rebuilt on the main
 * thread. Reloading fetches the addresses through the customer service. On success it rebuilds the
 * list; otherwise it passes the result code to an alert helper. The same reload function goes to
 * each entry and to the add-address page so they can refresh this page.
 */
namespace Selridex.MobileApp.Views.nsCustomerAddress;

public partial class CustomerAddressesPage : ContentPage
{
    
	public CustomerAddressesPage()
	{
		InitializeComponent();
		init();
	}


	// Common
	private Func<Task>? _reloadFunc { get; set; }

	// Local
	private void init()
	{
		_reloadFunc = reloadPageTask;
		pnlRefresh.Command = new Command(refreshpage);
		btnAddAddress.ButtonFunc = addAddressTask;
		// The constructor cannot await, so the first fill runs unawaited and uses only what the
		// session already holds, without a fetch.
		fillContentTask();
	}

	private void fillContent()
	{
		List<Models.ServiceModels.CustomerAddress>? _customerAddresses = Code.StaticData.userSession.customerAddresses;

        // Clearing first keeps repeated reloads from stacking duplicate entries.
        pnlAddresses.Children.Clear();
		if (_customerAddresses != null && _customerAddresses.Count > 0)
		{
			foreach (var _customerAddress in _customerAddresses)
			{
				CustomerAddressPartial _customerAddressPartial = new(_customerAddress, _reloadFunc);
				pnlAddresses.Children.Add(_customerAddressPartial);
			}
		}

        pnlLoading.IsVisible = false;
        pnlRefresh.IsRefreshing = false;
    }

    private Task fillContentTask() => MainThread.InvokeOnMainThreadAsync(fillContent);

	private Task<Models.ResultCode> reLoadDataTask() => Infrastructure.Services.CustomerService.getCustomerAddressesAsync();

	private async Task reloadPageAsync()
	{
		try
		{
            Models.ResultCode _resultCode = await reLoadDataTask();
            if (_resultCode != Models.ResultCode.success)
            {
                await Code.UtilitiesLocal.displayErrorAlertAndLogutSessionTask(_resultCode);
            }
            else
            {
                await fillContentTask();
            }
        }
		catch (Exception)
		{
            await Code.UtilitiesLocal.displayErrorAlertAndLogutTask(Models.ResultCode.internalError);
        }

        // Runs after either branch, so both the loading panel and the refresh spinner are
        // dismissed.
        pnlLoading.IsVisible = false;
        pnlRefresh.IsRefreshing = false;
    }

    private Task reloadPageTask()
    {
        // Only this path shows the loading panel. A pull-to-refresh already shows its own spinner.
        pnlLoading.IsVisible = true;
        return reloadPageAsync();
    }

    /// <summary>
    /// Command takes a synchronous action, so the reload task is discarded rather than awaited.
    /// </summary>
    private void refreshpage() { _ = reloadPageAsync(); }

    private Task addAddressTask() => Code.UtilitiesLocal.pushPageTask(new AddCustomerAddressPage(_reloadFunc));
}
