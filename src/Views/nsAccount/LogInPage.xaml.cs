/*
 * Code-behind for the login screen: it signs a user in, loads their account and catalog data, and
 * opens the main page. On construction it fills the fields from the stored session and, if a
 * username and password are already there, starts logging in at once. Both the stored-session path
 * and the button path end in logInUserAsync. That method sets the session, shows a rules popup if
 * the rules are not yet confirmed, and then loads data in parallel. Every failure stops the button
 * spinner, shows an alert and clears the password field.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Views.nsPopups;

using System.Threading.Tasks;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class LogInPage : ContentPage
{
    public LogInPage()
    {
        InitializeComponent();

        // Runs after InitializeComponent because bindActions, bindFields and
        // checkAlreadyLoadedTask all use the XAML controls.
        init();
    }

#region Initialization

    private void init()
    {
        bindActions();
        bindFields();
        checkAlreadyLoadedTask();
    }

    private void bindActions()
    {
        btnLogIn.ButtonFunc = btnLoginClickedTask;

        // The register and recovery taps both return early while the login button is loading, so
        // no page is pushed during a login in progress.
        Selridex.MobileApp.Code.UtilitiesLocal.AddTapRecognizerAction(lblRegister.GestureRecognizers, registerCustomer);
        Selridex.MobileApp.Code.UtilitiesLocal.AddTapRecognizerAction(lblRecovery.GestureRecognizers, recoverCustomer);
    }

    private void bindFields()
    {
        txtEmail.Text = StaticData.userSession?.userInfo?.username?.Trim()?.ToLower();
        txtPassword.Text = StaticData.userSession?.userInfo?.password?.Trim();
    }

    private Task checkAlreadyLoadedTask()
    {
        // Auto-login needs both a username and a password in the stored session; otherwise it
        // returns a completed task and the user logs in by hand.
        if(StaticData.userSession?.userInfo != null && Selridex.MobileApp.Code.UtilitiesLocal.IsNotEmpty(StaticData.userSession.userInfo.username) && Selridex.MobileApp.Code.UtilitiesLocal.IsNotEmpty(StaticData.userSession.userInfo.password))
        {
            string userName = StaticData.userSession.userInfo.username.ToLower();
            // The stored password is sent as it is, without the HMAC step that btnLoginClickedTask
            // applies to typed input.
            string password = StaticData.userSession.userInfo.password.Trim();

            btnLogIn.StartLoading();

            return logInUserAsync(userName, password);
        }

        return Task.CompletedTask;
    }

    private void registerCustomer()
    {
        if (btnLogIn.IsLoading())
        {
            return;
        }

        Selridex.MobileApp.Code.UtilitiesLocal.pushPageTask(new RegisterCustomer1Page());
    }

    private void recoverCustomer()
    {
        if (btnLogIn.IsLoading())
        {
            return;
        }

        Selridex.MobileApp.Code.UtilitiesLocal.pushPageTask(new RegisterCustomer3Page(true));
    }

#endregion
#region Actions

    private Task btnLoginClickedTask()
    {
        string user = txtEmail.Text?.Trim()?.ToLower();
        string password = txtPassword.Text?.Trim();

        // If validation fails, no spinner starts and nothing is sent.
        if (!validateData())
        {
            return Task.CompletedTask;
        }

        btnLogIn.StartLoading();

        // The typed password is HMAC-SHA256 hashed with StaticData.passwordHashSecret before it is
        // sent, so the plain text never reaches logInUserAsync.
        password = UtilitiesLocal.ToHmacSHA256(password, StaticData.passwordHashSecret);

        return logInUserAsync(user, password);
    }

    private async Task logInUserAsync(string user, string password)
    {
        try
        {
            ResultCode resultCode = await UserSession.SetUserSessionAsync(user, password);

            if (resultCode == ResultCode.success)
            {
                // A rulesConfirmed value of 0 shows PopRules with two callbacks: the
                // error-and-logout handler and startLoadDataAsync. The popup push is not awaited,
                // so this method returns while the popup is still on screen.
                if(StaticData.userSession.sessionInfo.rulesConfirmed == 0)
                {
                    PopRules rulesPop = new PopRules(displayErrorAlertAndLogutSessionAsync, startLoadDataAsync);
                    Mopups.Services.MopupService.Instance.PushAsync(rulesPop, true);
                }
                else
                {
                    await startLoadDataAsync();
                }
            }
            else
            {
                await displayErrorAlertAndLogutSessionAsync(resultCode);
            }
        }
        catch (Exception)
        {
            await endLoadingWithErrorAsync(ResultCode.internalError);
        }
    }

    private async Task startLoadDataAsync()
    {
        // The credentials and session identifier are stored in UserSettings before the data load,
        // so they stay saved even if that load fails.
        UserSettings.userMail = StaticData.userSession.userInfo.username;
        UserSettings.userPassword = StaticData.userSession.userInfo.password;
        UserSettings.userIdentifier = StaticData.userSession.sessionInfo.identifier;

        ResultCode resultCode = await loadUserDataAsync();

        if (resultCode == ResultCode.success)
        {
            logUserLoginTask();
            // The master-page data task starts before LoadMainPage and is awaited afterwards, so
            // both run at the same time. logUserLoginTask is not awaited.
            Task task = StaticData.userSession.uiControllsAndMethods.setMasterPageDataTask();
            PageLoader.LoadMainPage();
            await task;
        }
        else
        {
            await endLoadingWithErrorAsync(resultCode);
        }
    }

    private async Task displayErrorAlertAndLogutSessionAsync(ResultCode resultCode)
    {
        await endLoadingWithErrorAsync(resultCode);

        // The stored password and identifier are cleared, but userMail is kept.
        UserSettings.userPassword = string.Empty;
        UserSettings.userIdentifier = string.Empty;
    }

    private async Task<ResultCode> loadUserDataAsync()
    {
        Task<ResultCode> customerTask = CustomerService.getCustomerInfoAsync();
        Task<ResultCode> customerParcelsTask = ParcelService.getCustomerParcelsAsync();
        Task<ResultCode> customerAddressesTask = CustomerService.getCustomerAddressesAsync();
        // Received parcels are requested with arguments 1 and 5.
        Task<ResultCode> customerReceivedParcelsTask = ParcelService.getCustomerReceivedParcelsAsync(1, 5);
        Task<ResultCode> officeLocationsTask = CatalogService.getOfficeLocationsAsync();
        Task<ResultCode> catalogDataTask = CatalogService.getCatalogDataAsync();
        Task<ResultCode> storageAddressTask = CatalogService.getStorageAddresses();
        Task<ResultCode> resourcesTask = CatalogService.getResources();
        Task<ResultCode> declareCurrenciesTask = CatalogService.GetStorageDeclareCurrencyInfosAsync();
        Task<ResultCode> paymentMethodsTask = BillingService.setPaymentMethods();
        Task<ResultCode> declareSitesTask = CatalogService.GetDeclareSites();

        // All eleven requests run at the same time. The result array follows the order of the
        // WhenAll arguments, in which declareCurrenciesTask comes before resourcesTask.
        ResultCode[] resultCodes = await Task.WhenAll(customerTask, customerParcelsTask, customerAddressesTask, customerReceivedParcelsTask, officeLocationsTask, catalogDataTask, storageAddressTask, declareCurrenciesTask, resourcesTask, paymentMethodsTask, declareSitesTask).ConfigureAwait(false);

        if (resultCodes.Any(code => code != ResultCode.success))
        {
            // Only the first failure in array order is returned. For example, if the catalog and
            // payment-methods calls both fail, the catalog code is returned.
            return resultCodes.First(code => code != ResultCode.success);
        }

        return ResultCode.success;
    }

    private async Task endLoadingWithErrorAsync(ResultCode resultCode)
    {
        // The spinner stops before the alert is awaited, and the password field is cleared only
        // after the alert is dismissed.
        btnLogIn.EndLoading();
        await UtilitiesLocal.displayAlertTask(true, resultCode);
        txtPassword.Text = string.Empty;
    }

    private bool validateData()
    {
        bool isValid = true;

        // Both fields are checked with no early return, so the password is still validated when
        // the email fails.
        if (txtEmail.isNotValid())
        {
            isValid = false;
        }

        if (txtPassword.isNotValid())
        {
            isValid = false;
        }

        return isValid;
    }

    private Task logUserLoginTask()
    {
        string requestJson = UtilitiesLocal.ToJson(new
        {
            deviceType = DeviceInfo.DeviceType.ToString(),
            deviceIdiom = DeviceInfo.Idiom.ToString(),
            deviceManufacturer = DeviceInfo.Manufacturer,
            deviceModel = DeviceInfo.Model,
            deviceName = DeviceInfo.Name,
            devicePlatform = DeviceInfo.Platform.ToString(),
            deviceSystemVersion = DeviceInfo.VersionString,
            deviceVersion = DeviceInfo.Version.ToString(),
            appVersion = AppInfo.VersionString,
            appBuildNumber = AppInfo.BuildString
        });

        string customerIdentifier = StaticData.userSession.customerInfo.identifier;
        string versionOS = DeviceInfo.Platform.ToString();

        // The device and app details are serialized into requestJson first, and that JSON string
        // is then nested as the request field with the customer identifier and platform name.
        return UserService.saveLoginLog(UtilitiesLocal.ToJson(new { request = requestJson, customerIdentifier, versionOS}));
    }
#endregion

}
