/*
 * Collects a new customer address (name, street text, city and zip) and submits it through the
 * customer service. The parameterized constructor fills the city picker and wires the save button.
 * Choosing a city enables the zip picker and fills it with that city's office indices. Saving
 * validates all four inputs and sends them with the session's customer identifier. On success it
 * runs the reload callback while popping the page; otherwise it shows an error alert.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Views.nsCustomerAddress;

 [XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AddCustomerAddressPage : ContentPage
{

    #region Properties

    /// <summary>
    /// Set only by the parameterized constructor; closingTask calls it without a null check after a
    /// successful save.
    /// </summary>
    private Func<Task>? _reloadFunc { get; set; }

    #endregion

    #region Constructors

    public AddCustomerAddressPage()
    {
        InitializeComponent();
    }

    public AddCustomerAddressPage(Func<Task> reloadFunc) : this()
    {
        _reloadFunc = reloadFunc;

        // Runs after InitializeComponent (chained via this()), so the pickers and button already
        // exist.
        init();
    }

    #endregion

    #region Methods

    private void init()
    {
        loadCombos();

        btnSaveData.ButtonFunc = saveDataAsync;
    }

    private void loadCombos()
    {
        // The city with ID 7117 is left out of the choices.
        lkpCity.ItemsSource = StaticData.userSession.cities.Where(x => x.CityID != 7117).ToList();

        // The display property follows the app language; for any other language no display binding
        // is set.
        if (StaticData.language == Language.KA)
        {          
            lkpCity.ItemDisplayBinding = new Binding(nameof(City.CityNameGE));
        }
        else if (StaticData.language == Language.EN)
        {           
            lkpCity.ItemDisplayBinding = new Binding(nameof(City.CityNameEN));
        }
        else if (StaticData.language == Language.RU)
        {
            lkpCity.ItemDisplayBinding = new Binding(nameof(City.CityNameRU));
        }
    }

    private bool validateData()
    {
        // All four checks run even after one fails; the result stays true only if none reports
        // invalid.
        var result = true;

        if (txtAddressName.isNotValid())
            result = false;

        if (txtAddress.isNotValid())
            result = false;

        if (lkpCity.isNotValid())
            result = false;

        if (lkpZip.isNotValid())
            result = false;

        return result;
    }

    private async Task saveDataAsync()
    {
        if (validateData())
        {
            btnSaveData.StartLoading();

            try
            {
                var addressName = txtAddressName.Text.Trim();
                var address = txtAddress.Text.Trim();

                // City ID and zip are passed as null when nothing of the expected type is
                // selected.
                var resultCode = await CustomerService.addCustomerAddressAsync(new CustomerAddressParams(StaticData.userSession.customerInfo.identifier,
                                                                                                          addressName,
                                                                                                          address,
                                                                                                          (lkpCity.SelectedItem as City)?.CityID,
                                                                                                          lkpZip.SelectedItem as string));

                if (resultCode == ResultCode.success)
                    await UtilitiesLocal.displaySuccessAlertTask(closingTask);
                else
                    await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultCode);
            }
            catch (Exception)
            {
                await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
            }
        }

        // Reached on every path, including failed validation where StartLoading was never called.
        btnSaveData.EndLoading();
    }

    private Task closingTask()
    {
        var reloadTask = _reloadFunc!();

        var popTask = UtilitiesLocal.popPageTask();

        // The reload and the pop start together, and the returned task completes when both finish.
        return Task.WhenAll(reloadTask, popTask);
    }

    private void lkpCity_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Skips the case where the selection is cleared (index -1) or the picker has no items.
        if (lkpCity.ItemsSource is not null && lkpCity.SelectedIndex >= 0)
        {
            var city = lkpCity.SelectedItem as City;

            if (city is not null)
            {                
                lkpZip.IsEnabled = true;
                lkpZip.ItemsSource = city.OfficeIndices;
            }
        }
    }

    private void GoToSite(object sender, EventArgs e)
    {
        // Opens an external help page in the system's preferred browser; the returned task is not
        // awaited.
        Browser.Default.OpenAsync("https://www.gpost.ge/help/postal-codes", BrowserLaunchMode.SystemPreferred);
    }    

    #endregion   

}
