/*
 * Shows a form for declaring a parcel, either a new one when no parcel is passed or an existing
 * one loaded for editing or viewing. Construction fills the currency list, loads the customer's
 * addresses and the parcel, then wires the save button, the tap handlers and the tracking-code
 * pattern. Product rows are kept in a list of panels that mirrors the children added to the
 * products grid. Saving validates every field, stores a postal code for the main address when one
 * was asked for, sends the declaration, and on success runs the caller's reload while popping the
 * page.
 */
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Models.ViewModels;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Infrastructure.Services;
using System.Text.RegularExpressions;
using Selridex.MobileApp.Views.nsPopups;
using Selridex.MobileApp.Views.nsControls;
using Selridex.MobileApp.Models;
using Mopups.Services;

namespace Selridex.MobileApp.Views.nsDeclaration;

public partial class ParcelDeclarePage : ContentPage
{

    #region MEMBERS

    #region FIELDS

    #region CONSTANTS

    #endregion

    #region VARIABLES
    /// <summary>
    /// When true the page is read-only: sender taps are ignored, panels get no delete buttons and
    /// the form is disabled after loading.
    /// </summary>
    private bool _isDisabled;
    /// <summary>
    /// Currency choices for the lookup; loadData selects the parcel's currency from this list, so
    /// it has to be filled first.
    /// </summary>
    private List<CurrencyInfo> currencyInfos;

    #endregion

    #endregion

    #region PROPERTIES

    #region CONTROLS BINDING

    #endregion

    #region VARIABLES BINDING
    private ParcelInfo parcelInfo { get; set; }
    /// <summary>
    /// Supplied by the caller and run by closingTask after a successful declaration, alongside
    /// popping this page.
    /// </summary>
    private Func<Task> _reloadFunc { get; set; } 

    #endregion

    #region VALIDATION
    /// <summary>
    /// One or more letters, digits, hyphens or underscores and nothing else, so "AB-12_x" matches
    /// while "AB 12" or an empty string do not.
    /// </summary>
    private Regex regexTracking = new Regex(@"^[A-Za-z0-9\-_]+$");

    #endregion

    #endregion

    #region EVENTS DECLARATION

    #endregion

    #endregion

    #region METHODS

    #region CONSTRUCTORS

    public ParcelDeclarePage(ParcelInfo ParcelInfo, Func<Task> reloadFunc, bool isDisabled = false)
    {
        InitializeComponent();

        parcelInfo = ParcelInfo;
        _reloadFunc = reloadFunc;
        _isDisabled = isDisabled;

        init();
    }

    #endregion

    #region INIT

    /// <summary>
    /// Called from the constructor without being awaited, so the page can appear before the data
    /// has loaded.
    /// </summary>
    private async void init()
    {
        // Combos must load before the data, because loadData looks up the parcel's currency in
        // currencyInfos. The rest waits for the data, while the page is already shown.
        loadCombos();
        await loadData();

        btnDeclare.ButtonFunc = saveDataAsync;

        if (_isDisabled)
        {
            // Runs after loadData so that every product panel created there is also switched to
            // disabled.
            disableForm();
        }

        UtilitiesLocal.AddTapRecognizerAction(pnlAdd.GestureRecognizers, addProduct);
        UtilitiesLocal.AddTapRecognizerAction(pnlSender.GestureRecognizers, txtSenderClicked);

        txtTrackingCode.ValidationRegex = regexTracking;

    }


    #endregion

    /// <summary>
    /// Opens a popup for choosing the sender site; the chosen name comes back through setSiteName.
    /// </summary>
    private void txtSenderClicked()
    {
        if (_isDisabled)
            return;

        PopDeclareSites popDeclareSites = new PopDeclareSites();


        popDeclareSites.closeCallback = setSiteName;

        MopupService.Instance.PushAsync(popDeclareSites);
    }

    private void setSiteName(string siteName)
    {
        txtSender.Text = siteName;
    }

    #region PRODUCTS PANELS
    /// <summary>
    /// Every panel added here is also added to grdProducts, and removeProductPanel takes it out of
    /// both, keeping the two in step.
    /// </summary>
    private List<CustomProductsPanel> productsPanels = new List<CustomProductsPanel>();

    /// <summary>
    /// A new row is added only when every existing panel reports valid; with one invalid panel
    /// nothing is added, but the delete-button step below still runs.
    /// </summary>
    private void addProduct()
    {
        bool areProductsValid = true;

        productsPanels.ForEach(panel =>
        {
            areProductsValid = areProductsValid && panel.isValid;
        });

        if(areProductsValid)
        {
            var productPanel = new CustomProductsPanel(removeProductPanel);

            grdProducts.Children.Add(productPanel);
            productsPanels.Add(productPanel);
        }
        
        // Delete buttons appear only once there are at least two rows, so the last row can never
        // be deleted from its own button.
        if(productsPanels.Count > 1 && !_isDisabled)
        {
            productsPanels.ForEach(panel =>
            {
                panel.ShowDeleteButton = true;
            });
        }
    }

    /// <summary>
    /// Passed to each panel as its delete callback; returns false and keeps the panel when it is
    /// the only one left. With two panels, removing one leaves a count of 1, so the survivor's
    /// delete button is hidden.
    /// </summary>
    private bool removeProductPanel(CustomProductsPanel panel)
    {
        if(productsPanels.Count > 1)
        {
            grdProducts.Children.Remove(panel);
            productsPanels.Remove(panel);

            if(productsPanels.Count == 1)
            {
                productsPanels[0].ShowDeleteButton = false;
            }

            return true;
        }

        return false;
    }
    #endregion

    #region ON DISABLED
    /// <summary>
    /// Besides disabling the containers and the button, it changes the border colour keys of the
    /// three inputs and hides the add-product area.
    /// </summary>
    private void disableForm()
    {
        txtTrackingCode.SetBorderColorKey("_ErrorFrameBorderColor");
        txtSender.SetBorderColorKey("_ErrorFrameBorderColor");
        lkpCurrency.SetBorderColorKey("_ErrorFrameBorderColor");

        productsPanels.ForEach(panel =>
        {
            panel.isDisabled = true;
        });

        pnlContent.IsEnabled = false;
        pnlContent2.IsEnabled = false;
        btnDeclare.IsEnabled = false;
        btnDeclare.SetButtonColorKey("_IconInactive");
        pnlAdd.IsVisible = false;
    }
    #endregion

    private void loadCombos()
    {
        // With a storage id, only that storage's currencies are offered, unless the page is
        // read-only, when the OR lets every entry through.
        if(parcelInfo?.StorageDid != null)
        { 
            currencyInfos = StaticData.userSession.storageDeclareCurrencyInfos
                                        .Where(x => x.storageDid == UtilitiesLocal.ConvertTo<decimal>(parcelInfo.StorageDid) || _isDisabled)
                                        .Select(s => new CurrencyInfo()
                                        {
                                            currencyId = s.currencyId,
                                            currencyCode = s.currencyCode
                                        })
                                        .Distinct()
                                        .ToList();
        }
        else
        {
            currencyInfos = StaticData.userSession.storageDeclareCurrencyInfos
                                        .Select(s => new CurrencyInfo()
                                        {
                                            currencyId = s.currencyId,
                                            currencyCode = s.currencyCode
                                        })
                                        .Distinct()
                                        .ToList();
        }

        // The lookup shows each entry's currencyCode, while saveDataAsync reads currencyId from
        // the selected item.
        lkpCurrency.ItemsSource = currencyInfos;
        lkpCurrency.ItemDisplayBinding = new Binding("currencyCode");
    }

    private async Task loadData()
    {
        // The addresses are refreshed first so the main-address check below sees current data.
        // Awaited, so the UI thread is not held while the request runs.
        await CustomerService.getCustomerAddressesAsync();

        // At most one address is expected to have is_main set to "1"; SingleOrDefault gives null
        // when there is none.
        CustomerAddress mainAddress = StaticData.userSession.customerAddresses.SingleOrDefault(s => s.is_main == "1");

        // The postal-code panel is shown only for an editable page whose main address has no zip;
        // its id is kept in a hidden label for saveDataAsync.
        if(mainAddress != null && UtilitiesLocal.IsEmpty(mainAddress.zip) && !_isDisabled)
        {
            lblCustAddress.Text = mainAddress.address;
            pnlZip.IsVisible = true;
            lblMainAddressId.Text = mainAddress.id;

            // Exactly one city must match the address's city id, and that city's office indices
            // become the zip choices.
            City city = StaticData.userSession.cities.Single(x => x.CityID == UtilitiesLocal.ConvertTo<int>(mainAddress.city_id));

            lkpZip.ItemsSource = city.OfficeIndices;
        }

        // A new declaration shows the editable tracking box and starts with one empty product row.
        if(parcelInfo == null)
        {
            lblTrackingCode.IsVisible = false;

            var productPanel = new CustomProductsPanel(removeProductPanel);

            productsPanels.Add(productPanel);
            grdProducts.Children.Add(productPanel);
        }
        else
        {
            // For an existing parcel the tracking code is shown as a label; the hidden text box
            // still holds the code, so the save call sends it.
            txtTrackingCode.IsVisible = false;

            lblTrackingCode.Text = parcelInfo.trackingCode;
            txtTrackingCode.Text = parcelInfo.trackingCode;
            txtSender.Text = parcelInfo.link;

            // The currency is selected only when both the link and the currency are set, and
            // exactly one loaded currency must have that id.
            if(UtilitiesLocal.IsNotEmpty(parcelInfo.link) && 
                UtilitiesLocal.IsNotEmpty(parcelInfo.currency))
                lkpCurrency.SelectedItem = currencyInfos.Single(x => x.currencyId == parcelInfo.currency);

            if (parcelInfo.products != null && parcelInfo.products.Count > 0)
            {
                foreach (ProductInfo productInfo in parcelInfo.products)
                {
                    var productPanel = new CustomProductsPanel(productInfo, removeProductPanel);

                    grdProducts.Children.Add(productPanel);
                    productsPanels.Add(productPanel);

                    productPanel.isDisabled = _isDisabled;
                }
            }
            else
            {
                var productPanel = new CustomProductsPanel(removeProductPanel);

                productsPanels.Add(productPanel);
                grdProducts.Children.Add(productPanel);
            }

            if(productsPanels.Count > 1 && !_isDisabled)
            {
                productsPanels.ForEach(panel =>
                {
                    panel.ShowDeleteButton = true;
                });
            }
        }
    }

    #region SAVE DATA

    /// <summary>
    /// Every check runs even after one fails, so the result is false if any of them fails. The
    /// tracking box is checked only when it is visible, which is only for new parcels.
    /// </summary>
    private bool validateData()
    {
        bool result = true;

        if (txtTrackingCode.IsVisible && txtTrackingCode.isNotValid())
        {
            result = false;
        }

        if (txtSender.isNotValid())
        {
            result = false;
        }

        if (lkpCurrency.isNotValid())
        {
            result = false;
        }

        if (productsPanels.Any(panel => !panel.isValid))
        {
            result = false;
        }

        if (pnlZip.IsVisible && lkpZip.isNotValid())
            result = false;

        return result;
    }

    private async Task saveDataAsync()
    {
        if (validateData())
        {
            btnDeclare.StartLoading();

            try
            {
                // Both values stay empty unless loadData took the postal-code path.
                string selectedZip = lkpZip.SelectedItem as string;
                string addressId = lblMainAddressId.Text;

                // The zip is saved before the declaration, and only when both a zip and an address
                // id are set. Address id and zip are only filled on the postal-code path. A zip the
                // server refuses is shown as the error, and nothing is declared.
                if(UtilitiesLocal.IsNotEmpty(selectedZip) && UtilitiesLocal.IsNotEmpty(addressId))
                {
                    ResultCode resultZip = await CustomerService.changeCustomerAddressAsync(null, true, UtilitiesLocal.ConvertTo<decimal>(addressId), selectedZip);
                    if (resultZip != ResultCode.success)
                    {
                        // EndLoading is called here because returning early skips the call at the
                        // end of the method.
                        await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultZip);
                        btnDeclare.EndLoading();
                        return;
                    }
                    await CustomerService.getCustomerAddressesAsync();
                }

                // Each panel becomes one ProductInfo with just its category id, which is null when
                // no category is chosen, and its price.
                List<ProductInfo> productsResult = new List<ProductInfo>();

                foreach(CustomProductsPanel panel in productsPanels)
                {
                    var productResult = new ProductInfo()
                    {
                        categoryId = panel.selectedCategory?.CategoryID,
                        price = panel.price
                    };

                    productsResult.Add(productResult);
                }



                // The tracking code is trimmed and upper-cased, so " ab-12 " is sent as "AB-12";
                // the sender text is only trimmed.
                ResultCode resultService = await ParcelService.declareParcelAsync(new DeclareParcelParams(
                                                trackingCode: txtTrackingCode.Text.Trim().ToUpper(),
                                                identifier: StaticData.userSession.customerInfo.identifier,
                                                products: productsResult,
                                                link: txtSender.Text.Trim(),
                                                currencyID: (lkpCurrency.SelectedItem as CurrencyInfo)?.currencyId
                                                ));

                if (resultService == ResultCode.success)
                {
                    // closingTask is handed to the success alert rather than run here.
                    await UtilitiesLocal.displaySuccessAlertTask(closingTask);
                                                        
                }
                else
                {
                    await UtilitiesLocal.displayErrorAlertAndLogutSessionTask(resultService);
                }
            }
            catch (Exception)
            {
                // Any exception from the save calls ends up here as an internal error.
                await UtilitiesLocal.displayErrorAlertAndLogutTask(ResultCode.internalError);
            }
        }
          
        // Reached on every path except the early zip failure, including when validation fails and
        // loading never started.
        btnDeclare.EndLoading();
    }

    /// <summary>
    /// Starts the caller's reload and the page pop at the same time and completes when both have
    /// finished.
    /// </summary>
    private Task closingTask()
    {
        var reload = _reloadFunc.Invoke();
        var pop = UtilitiesLocal.popPageTask();

        return Task.WhenAll(reload, pop);     
    }
    #endregion

    /// <summary>
    /// Event handler that opens an external help page about postal codes in the default browser;
    /// the returned task is not awaited.
    /// </summary>
    private void GoToSite(object sender, EventArgs e)
    {
        Browser.Default.OpenAsync(new Uri("https://www.gpost.ge/help/postal-codes"));
    }

    #endregion
}
