/*
 * Collects the second registration step: city, postal code, address, mobile number and, unless
 * isLegal is 1, a birth date. loadCombos fills the city list from the catalog service, and picking
 * a city fills the postal-code list from that city's OfficeIndices. The Next button runs
 * loadNextPage, which validates every control, stores the values as customerRegistration2 on the
 * shared registration object and pushes RegisterCustomer3Page with that same object.
 */
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class RegisterCustomer2Page : ContentPage
{
    Models.ViewModels.CustomerRegistrationData customerRegistration { get; set; }
    /// <summary>
    /// Matches exactly nine digits and nothing else, so "555123456" passes while a leading "+" or
    /// an inner space fails.
    /// </summary>
    Regex numbersRegex = new Regex("^\\d{9}$");

    public RegisterCustomer2Page(Models.ViewModels.CustomerRegistrationData CustomerRegistration)
    {
        InitializeComponent();
        customerRegistration = CustomerRegistration;
        init();
    }

    void init() {

        btnNext.ButtonFunc = loadNextPage;

        txtMobile.ValidationRegex = numbersRegex;
        // The newest selectable birth date is the date exactly 18 years ago, so only someone who
        // is 18 by today can pick it; widening this lets minors register.
        dtRegisterDate.MaximumDate = DateTime.Now.AddYears(-18);

        // The birth date panel is hidden only when isLegal is 1, while validateData checks the
        // date only when isLegal is 0.
        if (customerRegistration.customerRegistration1.isLegal == 1){
            pnlPersonal.IsVisible = false;
        }
    }

    public async Task loadCombos() {

        Models.CatalogDataResponse catalogData = null;
        // Any exception from the catalog call is swallowed and handled like a missing response
        // below.
        try{
            catalogData = await Infrastructure.Services.CatalogService.getCatalogRegDataAsync();
        }catch{}

        if (catalogData == null || catalogData.cities == null) {

            // Without cities the page cannot be completed, so an alert is shown and the page is
            // popped.
            await Code.UtilitiesLocal.displayAlertTask(true, Models.ResultCode.noConnection, Code.UtilitiesLocal.popPageTask);
            return;
        }

        lkpCity.ItemsSource = catalogData.cities.Where(x => x.CityID != 7117).ToList();
        // Languages other than these three leave the picker's default display binding.
        if (Code.StaticData.language == Models.Language.KA){

            lkpCity.ItemDisplayBinding = new Binding("CityNameGE");

        }else if (Code.StaticData.language == Models.Language.EN){

            lkpCity.ItemDisplayBinding = new Binding("CityNameEN");

        }else if (Code.StaticData.language == Models.Language.RU){

            lkpCity.ItemDisplayBinding = new Binding("CityNameRU");
        }
    }

    Task loadNextPage() {

        if (validateData()){

            // City and postal code are read by casting the pickers' selected items, so
            // validateData must pass first; Trim drops surrounding spaces from the typed text.
            customerRegistration.customerRegistration2 =
                new Models.ViewModels.CustomerRegistration2Data(
                    (lkpCity.SelectedItem as Models.ServiceModels.City).CityID,
                    lkpZip.SelectedItem as string,
                    txtAddress.Text.Trim(),
                    "Main Address",
                    txtMobile.Text.Trim(),
                    string.Empty,
                    customerRegistration.customerRegistration1.isLegal == 1 ? null : dtRegisterDate.Date?.Date);
            
            return Code.UtilitiesLocal.pushPageTask(new RegisterCustomer3Page(customerRegistration));
        }

        return null;
    }

    bool validateData() {
        
        var isValid = true;
        
        // Each check runs even after an earlier one fails, so isNotValid is called on every
        // control rather than stopping at the first.
        if (lkpCity.isNotValid()){isValid = false;}
        if (lkpZip.isNotValid()){isValid = false;}
        if (txtAddress.isNotValid()){isValid = false;}
        if (txtMobile.isNotValid()){isValid = false;}
        if (customerRegistration.customerRegistration1.isLegal == 0)
        if (dtRegisterDate.isNotValid()){isValid = false;}

        return isValid;
    }

    private void lkpCity_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (lkpCity.ItemsSource != null && lkpCity.SelectedIndex >= 0){

            var city = lkpCity.SelectedItem as Models.ServiceModels.City;
            if (city != null) {

                // Replacing ItemsSource swaps the postal-code choices for those of the newly
                // selected city.
                lkpZip.IsEnabled = true;
                lkpZip.ItemsSource = city.OfficeIndices;
            }
        }
    }

    private void GoToSite(object sender, EventArgs e)
    {
        // Opens the external postal-code help page; the returned task is not awaited.
        Browser.Default.OpenAsync(new Uri("https://www.gpost.ge/help/postal-codes"));
    }
}
