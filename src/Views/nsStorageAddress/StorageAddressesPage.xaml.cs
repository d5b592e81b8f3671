/*
 * Shows the address and transportation tariff of a storage picked from a list, filled in for the
 * signed-in customer. The picker lists the keys of StaticData.storageAddresses, and the first one
 * is selected when the page is built. Each selection goes to updateStorageData, which copies that
 * storage's fields into labels and replaces the {identifier} and {name} placeholders with the
 * session customer's data. The price comes from the first of the customer's tariff plans that
 * matches the storage.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.ViewModels.nsStorageAddress;
using Microsoft.Extensions.DependencyInjection;

namespace Selridex.MobileApp.Views.nsStorageAddress
{
    public partial class StorageAddressesPage : ContentPage
    {
        public StorageAddressesPage()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because lkpStorage is only created there.
            init();
        }

        private void init()
        {
            lkpStorage.ItemsSource = StaticData.storageAddresses.Keys.ToList();
            // Makes the first storage the default choice.
            lkpStorage.SelectedIndex = 0;
        }

        private void lkpStorage_SelectedIndexChanged(object sender, EventArgs e)
        {
            var storage = (Models.Storage)lkpStorage.SelectedItem;
            updateStorageData(storage);
        }

        void updateStorageData(Models.Storage storage)
        {

            // Editing is turned on for these eight labels while their text is set and turned off
            // again at the end; lblAddress1_1 and lblTariff are not among them.
            lblTel.enableEditing = lblName.enableEditing = 
            lblZip.enableEditing = lblState.enableEditing = 
            lblAddress2.enableEditing = lblCountry.enableEditing = 
                lblCity.enableEditing = lblAddress1.enableEditing = true;

            // The selected item comes from this dictionary's own keys, so the lookup finds it.
            var storageData = StaticData.storageAddresses[storage];
            // Joins the English first and last names with a space, e.g. "Ann" and "Lee" give "Ann
            // Lee".
            var name = StaticData.userSession.customerInfo.firstNameEn + " " + StaticData.userSession.customerInfo.lastNameEn;
            lblCity.Text = storageData.city;
            lblCountry.Text = storageData.country;
            lblState.Text = storageData.state;
            lblZip.Text = storageData.zip;
            lblTel.Text = storageData.tel;
            // With identifier "X1", the template "{name} ({identifier})" becomes "Ann Lee (X1)".
            lblName.Text = storageData.name.Replace("{identifier}", StaticData.userSession.customerInfo.identifier).Replace("{name}",name);
            lblAddress1.Text = storageData.address1.Replace("{identifier}", StaticData.userSession.customerInfo.identifier).Replace("{name}", name);
            // The optional second address line is hidden when it is empty, so no blank row shows.
            if (UtilitiesLocal.IsNotEmpty(storageData.address1_1))
            {
                lblAddress1_1.IsVisible = true;
                lblAddress1_1.Text = storageData.address1_1?.Replace("{identifier}", StaticData.userSession.customerInfo.identifier)
                                         ?.Replace("{name}", name);
            }
            else
            {
                lblAddress1_1.IsVisible = false;
            }
            lblAddress2.Text = storageData.address2.Replace("{identifier}", StaticData.userSession.customerInfo.identifier).Replace("{name}", name);

            // Takes the first plan for this storage; if there is none, the tariff shows "-".
            var resultPlan = StaticData.userSession.customerBalanceInfo.storageTariffPlans.FirstOrDefault(x => x.StorageDid == storage);
            if (resultPlan == null)
            {

                lblTariff.Text = "-";
            }
            else
            {
                // The price is in cents and shows with two decimals, e.g. 250 as "2.50" and 1234
                // as "12.34".
                lblTariff.Text = (resultPlan.TransportationPrice / 100.0).ToString("0.00");
                // Only USD, EUR and GBP get a symbol; any other currency shows the number alone.
                if ((Currency?)resultPlan.TransportationCurrency == Currency.USD)
                {
                    lblTariff.Text += " $";
                }
                else if ((Currency?)resultPlan.TransportationCurrency == Currency.EUR)
                {
                    lblTariff.Text += " €";
                }
                else if ((Currency?)resultPlan.TransportationCurrency == Currency.GBP)
                {
                    lblTariff.Text += " £";
                }
            }

            lblTel.enableEditing = lblName.enableEditing =
            lblZip.enableEditing = lblState.enableEditing =
            lblAddress2.enableEditing = lblCountry.enableEditing =
            lblCity.enableEditing = lblAddress1.enableEditing = false;

        }


    }
}
