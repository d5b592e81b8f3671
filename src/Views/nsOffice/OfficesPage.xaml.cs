/*
 * Shows the office addresses for the current language, optionally narrowed to one city, and lets
 * the user pull to refresh or tap an office to open its map page. Filling the list reads lists
 * held on the shared user session, and it runs on the main thread because it touches controls. A
 * refresh first reloads office locations through the catalog service. If that fails, it shows an
 * error and logs out. If it succeeds, it refills the page.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selridex.MobileApp.Views.nsOffice
{
    public partial class OfficesPage : ContentPage
    {
        public OfficesPage()
        {
            InitializeComponent();
            init();
        }

        private void init()
        {
            // Puts this page's refill delegate on the shared session, so other code can rebind the
            // list after session data changes.
            StaticData.userSession.uiControllsAndMethods.bindOfficesSourceTask = fillContentTask;
            pnlRefreshOffices.Command = new Command(refreshpage);
            // Not awaited, so the constructor returns before the list is filled.
            fillContentTask();
        }

        private void fillContent()
        {
            loadOffices();
            loadCombos();
            pnlLoading.IsVisible = false; pnlRefreshOffices.IsRefreshing = false;
        }

        private void loadOffices(decimal? cityId = null)
        {
            // Keeps addresses whose upper-cased lang equals the language enum name, for example
            // "ka" matches KA, and pairs each with a location of the same id. With a city given, a
            // location counts only if some office in that city has an OfficeIndex equal to its
            // zipcode.
            var officeAddresses = (from offAddr in StaticData.userSession.officeAddresses.
                            Where(x => x.lang.ToUpper() == StaticData.language.ToString())
                     join offLoc in StaticData.userSession.officeLocations.Where(x => cityId == null || StaticData.userSession.offices.Any(o => o.OfficeIndex == x.zipcode && o.CityID == cityId.Value))
                     on offAddr.id equals offLoc.id
                     orderby offLoc.zipcode
                     select offAddr).ToList();

            lstOffices.ItemsSource = officeAddresses;
        }

        private void loadCombos()
        {
            // Set only once, so the city selection survives later refills.
            if (lkpCity.ItemsSource == null)
                lkpCity.ItemsSource = StaticData.userSession.cities.Where(x => x.CityID != 7117).ToList();

            // Any other language leaves the display binding as it was.
            if (StaticData.language == Language.KA)
                lkpCity.ItemDisplayBinding = new Binding("CityNameGE");
            else if (StaticData.language == Language.EN)
                lkpCity.ItemDisplayBinding = new Binding("CityNameEN");
            else if (StaticData.language == Language.RU)
                lkpCity.ItemDisplayBinding = new Binding("CityNameRU");
        }

        private void lkpCity_SelectedIndexChanged(object sender, EventArgs e)
        {
            int? cityId = null;

            // SelectedIndex is -1 when nothing is chosen, so cityId stays null and every office is
            // listed.
            if (lkpCity.ItemsSource != null && lkpCity.SelectedIndex >= 0)
                cityId = (lkpCity.SelectedItem as City)?.CityID;

            loadOffices(cityId);
        }

        public static Task<ResultCode> reLoadDataTask()
        {
            return CatalogService.getOfficeLocationsAsync();
        }

        #region Reload Page

        private Task fillContentTask()
        {
            return MainThread.InvokeOnMainThreadAsync(fillContent);
        }

        async Task reloadPageAsync()
        {
            try
            {
                // Any result other than success ends the session instead of refilling.
                var resultCode = await reLoadDataTask();
                if (resultCode != ResultCode.success)
                {
                    await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultCode);
                }
                else
                {
                    await fillContentTask();
                }
            }
            catch (Exception)
            {
                await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
            }
            // Reached after success, failure or a caught exception, so the spinners always stop
            // here.
            pnlLoading.IsVisible = false; pnlRefreshOffices.IsRefreshing = false;
        }

        Task reloadPageTask()
        {
            pnlLoading.IsVisible = true;
            return reloadPageAsync();
        }

        private void refreshpage()
        {
            // Started without awaiting, so the command returns at once.
            reloadPageAsync();
        }

        #endregion

        private void lstOffices_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is OfficeAddress officeAddress))
                return;

            // Single throws when no location, or more than one, has this id.
            var officeLocation = StaticData.userSession.officeLocations.Single(s => s.id == officeAddress.id);
            UtilitiesLocal.pushPageTask(new OfficeMapPage(new OfficeGMapsInfo(officeAddress, officeLocation)));
        }
    }
}
