/*
 * Shows one saved customer address as a card and lets the user delete it or make it the main
 * address. The two-argument constructor stores the address and a reload callback, wires the tap
 * handlers, then fills the labels from the address and the session's city list. Each tap passes
 * its service call and the reload callback to a confirmation helper.
 */
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Models.ServiceModels;
using Selridex.MobileApp.Infrastructure.Services;
using Selridex.MobileApp.Code;

namespace Selridex.MobileApp.Views.nsCustomerAddress;

public partial class CustomerAddressPartial : ContentView
{
    public Func<Task> _reloadFunc { get; set; }
    CustomerAddress customeraddress { get; set; }

    /// <summary>
    /// Only builds the layout; no address is set and no tap handlers are wired.
    /// </summary>
    public CustomerAddressPartial()
    {
        InitializeComponent();
    }

    public CustomerAddressPartial(CustomerAddress customerAddress, Func<Task> reloadFunc) : this()
    {
        customeraddress = customerAddress;
        this._reloadFunc = reloadFunc;
        init();
    }

    void init()
    {
        imgFavourite.GestureRecognizers.AddTapRecognizerAction(setMainAddressClicked);
        imgDelete.GestureRecognizers.AddTapRecognizerAction(deleteAddressClicked);
        loadData();
    }

    void loadData()
    {
        // city_id is converted to int for the match. SingleOrDefault throws if two cities share
        // the ID; an unknown city leaves the prefix empty.
        City? city = StaticData.userSession.cities.SingleOrDefault(s => s.CityID == customeraddress.city_id.ConvertTo<int>());
        string cityName = city != null ? city.CityNameGE + ", " : "";
        string zip = customeraddress.zip.IsNotEmpty() ? customeraddress.zip + ", " : "";

        lblAddressName.Text = customeraddress.title;
        // Example: city "X", zip "0100", address "Main 5" gives "X, 0100, Main 5".
        lblAddress.Text = cityName + zip + customeraddress.address;

        // is_main holds "1" or "0" as text; the main address gets a filled star and cannot be
        // deleted.
        if (customeraddress.is_main == "1")
        {
            imgDelete.IsVisible = false;
            ((FontImageSource)imgFavourite.Source)!.Glyph = "_IconStarFull".GetStringFromResources();
        }

        // The only remaining address cannot be deleted either.
        if (StaticData.userSession.customerAddresses.Count <= 1)
        {
            imgDelete.IsVisible = false;
        }
    }

    void deleteAddressClicked()
    {
        // Repeats the visibility rules so a tap cannot delete a main or last address.
        if (customeraddress.is_main == "0" && StaticData.userSession.customerAddresses.Count > 1)
        {
            UtilitiesLocal.displayConfirmTask("_ConfirmDeleteAddress", _reloadFunc, deleteAddressTask);
        }
    }

    Task<ResultCode> deleteAddressTask()
    {
        // Re-reads the address from the session list by id; Single throws if it is absent or
        // duplicated.
        CustomerAddress customerAddress = StaticData.userSession.customerAddresses.Single(x => x.id == customeraddress.id);
        return CustomerService.changeCustomerAddressAsync(delete: true, setMain: null, zip: customerAddress.zip, addressId: customerAddress.id.ConvertTo<decimal>());
    }

    void setMainAddressClicked()
    {
        if (customeraddress.is_main == "0")
        {
            UtilitiesLocal.displayConfirmTask("_ConfirmSetMainAddress", _reloadFunc, setMainAddressTask);
        }
    }

    Task<ResultCode> setMainAddressTask()
    {
        CustomerAddress customerAddress = StaticData.userSession.customerAddresses.Single(x => x.id == customeraddress.id);
        return CustomerService.changeCustomerAddressAsync(delete: null, setMain: true, zip: customerAddress.zip, addressId: customerAddress.id.ConvertTo<decimal>());
    }
}
