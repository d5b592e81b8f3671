/*
 * Acts as the app's root shell and routes its screens: the constructor wires flyout taps, then
 * publishes this shell's loader and refresh methods through
 * StaticData.userSession.uiControllsAndMethods and the PageLoader delegates so other code can
 * switch screens without holding a reference to the shell. Startup shows either the language
 * picker or the login page, each in its own tab. loadMainPage must run before the dashboard
 * loaders, because it creates the pages that fill the tabs. activateTab and the currentTab field
 * decide which tab stays visible as the user moves around. Calls that arrive from off the UI
 * thread go through MainThread wrappers.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Views.nsAccount;
using Selridex.MobileApp.Views.nsCustomerAddress;
using Selridex.MobileApp.Views.nsHelpPages;
using Selridex.MobileApp.Views.nsLang;
using Selridex.MobileApp.Views.nsOffice;
using Selridex.MobileApp.Views.nsParcel.Dashboard;
using Selridex.MobileApp.Views.nsParcel.ParcelHistory;
using Selridex.MobileApp.Views.nsPayment;
using Selridex.MobileApp.Views.nsStorageAddress;

namespace Selridex.MobileApp.Views;

public partial class AppShell : Shell
{
    /// <summary>
    /// One page per main tab, created together in loadMainPage; loadNewParcelPage calls into
    /// parcelsPage, so it is null until then.
    /// </summary>
    ParcelsPage parcelsPage { get; set; }
    CustomerAddressesPage customerAddressesPage { get; set; }
    StorageAddressesPage storageAddressesPage { get; set; }
    ParcelHistoryPage parcelHistoryPage { get; set; }
    OfficesPage officesPage { get; set; }
    PaymentMethodsPage paymentMethodsPage { get; set; }

    /// <summary>
    /// The last tab activated with isDashboard false. It is the one hidden on the next activateTab
    /// call.
    /// </summary>
    Tab currentTab;

    public AppShell()
    {
        InitializeComponent();
        init();
    }

    /// <summary>
    /// The delegates are assigned before startApplication, so any page it creates can already reach
    /// them.
    /// </summary>
    private void init() {
        bindActions();
        StaticData.userSession.uiControllsAndMethods.setMasterPageDataTask = setMasterPageDataTask;
        StaticData.userSession.uiControllsAndMethods.setLanguageColorsTask = setLanguageLabelColorsTask;
        StaticData.userSession.uiControllsAndMethods.rootPage = this;
        StaticData.userSession.uiControllsAndMethods.mainPageNavigation = Navigation;
        PageLoader.LoadLoginPage = loadLoginPageMainThread;
        PageLoader.LoadMainPage = loadMainPage;
        PageLoader.LoadParcelPage = loadParcelPage;
        PageLoader.LoadNewParcelPage = loadNewParcelPage;
        PageLoader.LoadParcelHistoryPage = loadParcelHistoryPage;
        PageLoader.LoadAddressPage = loadCustomerAddressesPage;
        PageLoader.LoadStoragePage = loadStorageAddressesPage;
        PageLoader.LoadPaymentsPage = loadPaymentMethodsPage;
        PageLoader.LoadOfficePage = loadOfficesPage;
        startApplication();
    }

    void startApplication() {
        // Language.undefined means no language has been chosen yet, so the picker is shown before
        // login.
        if (StaticData.language == Language.undefined) {
            loadLanguagePage();
        }
        else {
            loadLoginPage();
        }
    }

    /// <summary>
    /// Hides only the tab recorded in currentTab, then shows and selects the new one. Dashboard
    /// tabs (isDashboard true) are never recorded, so they stay visible later on. For example,
    /// after storage (false), then parcels (true), then payments (false): storage is hidden twice,
    /// parcels stays visible, and currentTab ends as payments.
    /// </summary>
    void activateTab(Tab tab, bool isDashboard)
    {
        if (currentTab is not null)
        {
            currentTab.IsVisible = false;
        }

        tab.IsVisible = true;
        tabbarMain.CurrentItem = tab;

        if (!isDashboard)
        {
            currentTab = tab;
        }
    }

    private void loadLanguagePage()
    {
        // Georgian is set as the default while the picker is shown; LanguagesPage gets
        // loadLoginPage as its callback to go on to login.
        StaticData.language = Language.KA;
        FlyoutIsPresented = false;
        // A new ShellContent is added to the tab on every call.
        LanguagesPage languagesPage = new LanguagesPage(loadLoginPage);
        tabLang.Items.Add(new ShellContent()
        {
            Content = languagesPage
        });

        activateTab(tabLang, false);
    }

    private void loadLoginPage()
    {
        StaticData.language = StaticData.language;
        FlyoutIsPresented = false;
        LogInPage logInPage = new LogInPage();
        tabLogin.Items.Add(new ShellContent()
        {
            Content = logInPage
        });

        activateTab(tabLogin, false);
    }

    /// <summary>
    /// Builds all six main pages and fills their tabs, but selects tabParcels directly instead of
    /// going through activateTab, so currentTab is left unchanged.
    /// </summary>
    private void loadMainPage()
    {
        FlyoutIsPresented = false;

        parcelsPage = new ParcelsPage();
        customerAddressesPage = new CustomerAddressesPage();
        parcelHistoryPage = new ParcelHistoryPage();
        officesPage = new OfficesPage();
        paymentMethodsPage = new PaymentMethodsPage();
        storageAddressesPage = new StorageAddressesPage();

        tabParcels.Items.Add(new ShellContent()
        {
            Content = parcelsPage
        });

        tabParcelsHistory.Items.Add(new ShellContent()
        {
            Content = parcelHistoryPage
        });

        tabOffices.Items.Add(new ShellContent()
        {
            Content = officesPage
        });

        tabAddresses.Items.Add(new ShellContent()
        {
            Content = customerAddressesPage
        });

        tabStorageAddresses.Items.Add(new ShellContent()
        {
            Content = storageAddressesPage
        });

        tabPaymentMethods.Items.Add(new ShellContent()
        {
            Content = paymentMethodsPage
        });

        tabbarMain.CurrentItem = tabParcels;
    }

    private void loadParcelPage()
    {
        activateTab(tabParcels, true);
    }

    /// <summary>
    /// Same as loadParcelPage, but it also runs parcelsPage.reloadFunc, which needs loadMainPage to
    /// have run first.
    /// </summary>
    private void loadNewParcelPage()
    {
        activateTab(tabParcels, true);
        parcelsPage.reloadFunc();
    }

    private void loadOfficesPage()
    {
        activateTab(tabOffices, true);
    }

    private void loadParcelHistoryPage()
    {
        activateTab(tabParcelsHistory, true);
    }

    private void loadCustomerAddressesPage()
    {
        activateTab(tabAddresses, true);
    }

    /// <summary>
    /// Storage and payment tabs pass false, so they are recorded and hidden when the next tab is
    /// activated, unlike the dashboard tabs.
    /// </summary>
    private void loadStorageAddressesPage()
    {
        activateTab(tabStorageAddresses, false);
    }

    private void loadPaymentMethodsPage()
    {
        activateTab(tabPaymentMethods, false);
    }

    /// <summary>
    /// Sends the restart to the UI thread so callers on any thread can use it; the returned task is
    /// not awaited.
    /// </summary>
    private void loadLoginPageMainThread() {
        MainThread.InvokeOnMainThreadAsync(() => {
            UtilitiesLocal.LoadApplication(true);
        });
    }

    // ==================== MASTERPAGE ========================================
    private void bindActions()
    {
        UtilitiesLocal.AddTapRecognizerAction(lblStorages.GestureRecognizers, lblStoragesClicked);
        UtilitiesLocal.AddTapRecognizerAction(lblPaymentMethods.GestureRecognizers, lblPaymentMethodsClicked);
        UtilitiesLocal.AddTapRecognizerAsyncAction(lblCalculator.GestureRecognizers, lblCalculatorClicked);
        UtilitiesLocal.AddTapRecognizerAction(lblDashboard.GestureRecognizers, lblDashboardClicked);
        UtilitiesLocal.AddTapRecognizerAsyncAction(lblFaq.GestureRecognizers, lblFaqClickedTask);
        UtilitiesLocal.AddTapRecognizerAsyncAction(lblRules.GestureRecognizers, lblRulesClickedTask);
        UtilitiesLocal.AddTapRecognizerAsyncAction(lblRaces.GestureRecognizers, lblRacesClickedTask);
        UtilitiesLocal.AddTapRecognizerAction(lblKa.GestureRecognizers, lblKa_Clicked);
        UtilitiesLocal.AddTapRecognizerAction(lblEn.GestureRecognizers, lblEn_Clicked);
        UtilitiesLocal.AddTapRecognizerAction(lblRu.GestureRecognizers, lblRu_Clicked);
        UtilitiesLocal.AddTapRecognizerAction(lblMail.GestureRecognizers, lblMail_Clicked);
        UtilitiesLocal.AddTapRecognizerAsyncAction(lblDeleteAccount.GestureRecognizers, lblDeleteAccount_ClickedAsync);
        UtilitiesLocal.AddTapRecognizerAction(lblLogOut.GestureRecognizers, logOut);
    }

    /// <summary>
    /// The flyout handlers close the flyout through rootPage, which init set to this shell, and
    /// then call the PageLoader delegates, which init also pointed back at this shell's loaders.
    /// </summary>
    private void lblStoragesClicked()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        PageLoader.LoadStoragePage();
    }

    private void lblPaymentMethodsClicked()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        PageLoader.LoadPaymentsPage();
    }

    private Task lblCalculatorClicked()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        return UtilitiesLocal.pushPageTask(new CalculatorPage());
    }

    private Task lblRulesClickedTask()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        return UtilitiesLocal.pushPageTask(new RulesPage());
    }

    private Task lblRacesClickedTask()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        return UtilitiesLocal.pushPageTask(new RacesPage());
    }

    private Task lblFaqClickedTask()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        return UtilitiesLocal.pushPageTask(new FAQPage());
    }

    private void lblDashboardClicked()
    {
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
        PageLoader.LoadParcelPage();
    }

    public void setMasterPageData()
    {
        // The null-conditional chain shows "-" when there is no session or customer info, or when
        // the first name is blank.
        if (!string.IsNullOrWhiteSpace(StaticData.userSession?.customerInfo?.firstName))
        {
            lblUserName.Text = StaticData.userSession.customerInfo.firstName + " " + StaticData.userSession.customerInfo.lastName;
        }
        else
        {
            lblUserName.Text = "-";
        }
        // Shows the separators and the logged-in menu items. Nothing in this class hides them
        // again.
        boxSep1.IsVisible = boxSep2.IsVisible = true;
        lblDashboard.IsVisible = lblStorages.IsVisible = lblCalculator.IsVisible = lblLogOut.IsVisible = lblDeleteAccount.IsVisible = lblPaymentMethods.IsVisible = true;
    }

    /// <summary>
    /// Passed to other code through uiControllsAndMethods so it can be called from off the UI
    /// thread.
    /// </summary>
    public Task setMasterPageDataTask()
    {
        return MainThread.InvokeOnMainThreadAsync(setMasterPageData);
    }

    private async Task lblDeleteAccount_ClickedAsync()
    {
        // Passes the confirmation text key, the log-out step and the delete step to the shared
        // confirm helper.
        await UtilitiesLocal.displayConfirmTask("_ConfirmDeleteCustomer",logOutAsync, deleteCustomer);
    }

    /// <summary>
    /// Both fetches must succeed, or the result is noConnection whatever the service returned. The
    /// session checks then run in order and the first hit wins. For example, a debt of 5 and 2
    /// parcels gives userHasDebt.
    /// </summary>
    private async Task<ResultCode> deleteCustomer() {
        ResultCode newResultCode = await CustomerService.getCustomerInfoAsync();
        if (newResultCode != ResultCode.success)
        {
            return ResultCode.noConnection;
        }

        newResultCode = await ParcelService.getCustomerParcelsAsync();
        if (newResultCode != ResultCode.success)
        {
            return ResultCode.noConnection;
        }

        // Any non-zero debt blocks deletion, whether it is positive or negative.
        if (StaticData.userSession.customerBalanceInfo.debt != 0)
        {
            return ResultCode.userHasDebt;
        }

        // A null parcel list passes, because null?.Count > 0 is false.
        if (StaticData.userSession.parcelInfos?.Count > 0)
        {
            return ResultCode.userHasParcels;
        }

        // The limit is strictly greater than: a balance of exactly 100 still allows deletion,
        // while 100.01 does not.
        if (StaticData.userSession.customerBalanceInfo.balance > 100)
        {
            return ResultCode.userHasBalance;
        }
            
        // Any failure from the delete call is reported as internalError; otherwise success is
        // returned.
        newResultCode = await UserService.deleteCustomer(StaticData.userSession.customerInfo.identifier, StaticData.userSession.customerInfo.personalNo);
        if (newResultCode != ResultCode.success)
        {
            return ResultCode.internalError;
        }
        return newResultCode;
    }

    /// <summary>
    /// Same restart as logOut, wrapped in a Task to fit the confirm helper's async signature.
    /// </summary>
    private async Task logOutAsync() {
        UtilitiesLocal.LoadApplication(true);
        await Task.CompletedTask;
    }

    private void logOut() {
        UtilitiesLocal.LoadApplication(true);
    }

    /// <summary>
    /// These only set the language and close the flyout. The label highlight is refreshed
    /// separately through setLanguageColorsTask.
    /// </summary>
    private void lblKa_Clicked()
    {
        StaticData.language = Language.KA;
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
    }

    private void lblEn_Clicked()
    {
        StaticData.language = Language.EN;
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
    }

    private void lblRu_Clicked()
    {
        StaticData.language = Language.RU;
        StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = false;
    }

    private void lblMail_Clicked()
    {
        // Builds a mailto URI from the label text; the launch task is not awaited.
        Launcher.OpenAsync("mailto:" + lblMail.Text);
    }

    private void setLanguageLabelColors()
    {
        // All three labels are reset to gray first, then only the current language turns white.
        // With Language.undefined all of them stay gray.
        lblEn.TextColor = lblRu.TextColor = lblKa.TextColor = UtilitiesLocal.ToColor("#B7B8B8");
        if (StaticData.language == Language.KA)
        {
            lblKa.TextColor = Colors.White;
        }
        else if (StaticData.language == Language.EN)
        {
            lblEn.TextColor = Colors.White;
        }
        else if (StaticData.language == Language.RU)
        {
            lblRu.TextColor = Colors.White;
        }
    }

    /// <summary>
    /// Published in init as setLanguageColorsTask so other code can refresh the labels from any
    /// thread.
    /// </summary>
    private Task setLanguageLabelColorsTask()
    {
        return MainThread.InvokeOnMainThreadAsync(setLanguageLabelColors);
    }
}
