/*
 * Builds a personal-details form: the constructor assigns each field a regex, and getCustomerData
 * runs validateData over all five fields, returning a trimmed CustomerRegistration1Data or null.
 */
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ViewModels;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Views.nsAccount;

public partial class PersonalInfoPartial : ContentView
{
    /// <summary>
    /// The star quantifier also matches an empty string, so these patterns alone don't reject empty
    /// names.
    /// </summary>
    private Regex latinSymbols = new Regex("^[a-zA-Z]*$");
    private Regex geoSymbols = new Regex("^[ა-ჰ]*$");
    /// <summary>
    /// Digits only, seven to eleven of them: "1234567" matches, "123456" does not.
    /// </summary>
    private Regex idSymbols = new Regex(@"^\d{7,11}$");

    public PersonalInfoPartial()
    {
        InitializeComponent();
        // Runs after InitializeComponent so the named fields exist before their regexes are set.
        init();
    }

    private void init()
    {
        txtFirstName.ValidationRegex = geoSymbols;
        txtLastName.ValidationRegex = geoSymbols;
        txtFirstNameEn.ValidationRegex = latinSymbols;
        txtLastNameEn.ValidationRegex = latinSymbols;
        txtPersonalNo.ValidationRegex = idSymbols;
    }

    public CustomerRegistration1Data? getCustomerData()
    {
        if (validateData())
        {
            return new CustomerRegistration1Data(txtFirstNameEn.Text.Trim(), txtLastNameEn.Text.Trim(), txtFirstName.Text.Trim(), txtLastName.Text.Trim(), txtPersonalNo.Text.Trim(), string.Empty, string.Empty, 0);
        }
        else
        {
            return null;
        }
    }

    private bool validateData()
    {
        bool isValid = true;
 
        // No early return, so every field is checked even after one fails.
        if (txtFirstNameEn.isNotValid())
        {
            isValid = false;
        }
        if (txtLastNameEn.isNotValid())
        {
            isValid = false;
        }
        if (txtFirstName.isNotValid())
        {
            isValid = false;
        }
        if (txtLastName.isNotValid())
        {
            isValid = false;
        }
        if (txtPersonalNo.isNotValid())
        {
            isValid = false;
        }

        return isValid;
    }
}
