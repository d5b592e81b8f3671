/*
 * Validates three company-registration fields and packs them into a CustomerRegistration1Data
 * flagged as a legal entity. The company-number pattern is attached at construction, so
 * getCustomerData depends on init having run; callers get null when any field fails validation.
 */
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models.ViewModels;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class CompanyInfoPartial : ContentView
{
    /// <summary>
    /// Matches only 9 to 11 digits with nothing else. For example, "123456789" matches, while
    /// "12345678" and "12345-6789" do not.
    /// </summary>
    private Regex idSymbols = new Regex(@"^\d{9,11}$");

    public CompanyInfoPartial()
    {
        InitializeComponent();
        // Must follow InitializeComponent, since txtCompanyNo exists only after it.
        init();
    }

    private void init()
    {
        txtCompanyNo.ValidationRegex = idSymbols;
    }

    public CustomerRegistration1Data? getCustomerData()
    {
        if (validateData())
        {
            // txtName fills both FirstNameGe and CompanyName, while the last names and PersonalNo
            // stay empty.
            var data = new CustomerRegistration1Data
                (
                    txtNameEn.Text.Trim(),          //FirstNameEn
                    string.Empty,                   //LastNameEn
                    txtName.Text.Trim(),            //FirstNameGe
                    string.Empty,                   //LastNameGe
                    string.Empty,                   //PersonalNo
                    txtName.Text.Trim(),            //CompanyName
                    txtCompanyNo.Text.Trim(),       //CompanyCode
                    1                               //isLegal (company)
                );

            return data;
        }
        else
            return null;
    }

    private bool validateData()
    {
        // Every field is checked even after an earlier one fails, rather than returning at the
        // first failure.
        bool isValid = true;

        if (txtNameEn.isNotValid())
            isValid = false;

        if (txtName.isNotValid())
            isValid = false;

        if (txtCompanyNo.isNotValid())
            isValid = false;

        return isValid;
    }
}
