/*
 * First step of customer registration. Choosing a customer type in the picker puts either a
 * company or a personal partial view into pnlContent and keeps that partial's data reader. The
 * Next button calls the reader. If it returns data, the data is stored in the shared registration
 * object and the second registration page is built, its combos loaded, and then pushed.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class RegisterCustomer1Page : ContentPage
{
    /// <summary>
    /// Handed to RegisterCustomer2Page, and the same instance is reused on every Next press, so
    /// step-one data is overwritten.
    /// </summary>
    CustomerRegistrationData customerRegistration = new CustomerRegistrationData();

    /// <summary>
    /// Replaced each time the picker selection changes, so it always reads from the partial
    /// currently shown.
    /// </summary>
    Func<CustomerRegistration1Data?> getCustomerData { get; set; }

    public RegisterCustomer1Page()
    {
        InitializeComponent();
        init();
    }

    private void init()
    {
        btnNext.ButtonFunc = loadNextPage;
        loadCombos();

    }

    private void loadCombos()
    {
        var customerTypes = new List<CustomerType>() {

            new CustomerType(1, UtilitiesLocal.GetStringFromResources("_Company")),
            new CustomerType(2, UtilitiesLocal.GetStringFromResources("_Personal"))
        };
        lkpCustomerType.ItemsSource = customerTypes;
        lkpCustomerType.ItemDisplayBinding = new Binding(nameof(CustomerType.CustomerTypeName));
        lkpCustomerType.SelectedIndex = 2;
    }
    private async Task loadNextPage()
    {
        btnNext.StartLoading();
        // A null result keeps the user on this page, and the loading state still ends below.
        var customerData = getCustomerData();
        if (customerData != null)
        {
            customerRegistration.customerRegistration1 = customerData;
            var page = new RegisterCustomer2Page(customerRegistration);
            // Combos are awaited before the push so the next page opens already populated.
            await page.loadCombos();
            await UtilitiesLocal.pushPageTask(page);
        }
        btnNext.EndLoading();
    }

    private void lkpCustomerType_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (lkpCustomerType.ItemsSource != null && lkpCustomerType.SelectedIndex >= 0)
        {
            // Only type id 1 (company) shows the company form; any other selected type shows the
            // personal form.
            if ((lkpCustomerType.SelectedItem as CustomerType)?.CustomerTypeId == 1)
            {
                loadLegal();
                return;
            }
            loadPersonal();
        }

    }

    private void loadPersonal()
    {
        // Clearing first leaves one partial, matching the reader stored below.
        pnlContent.Children.Clear();
        var personalInfo = new PersonalInfoPartial();
        pnlContent.Children.Add(personalInfo);
        getCustomerData = personalInfo.getCustomerData;
    }
    private void loadLegal()
    {
        pnlContent.Children.Clear();
        var companyInfo = new CompanyInfoPartial();
        pnlContent.Children.Add(companyInfo);
        getCustomerData = companyInfo.getCustomerData;
    }
}
