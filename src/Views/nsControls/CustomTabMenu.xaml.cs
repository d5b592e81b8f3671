/*
 * Bottom tab bar whose icons navigate between the app's main pages. Each tap loads its page
 * through PageLoader unless the bar already marks that page as current, except Declare, which
 * always pushes a new declaration page. The host sets MainPageType, which both controls those
 * checks and tints the matching icon with the active menu colour.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Views.nsDeclaration;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Selridex.MobileApp.Views.nsControls;

public partial class CustomTabMenu : ContentView
{
    public CustomTabMenu()
    {
        InitializeComponent();

        // Tap handlers are attached after InitializeComponent, because the named buttons exist
        // only once the XAML has been loaded.
        bindActions();
    }

    void bindActions()
    {
        btnDashboard.GestureRecognizers.AddTapRecognizerAction(btnDashboardClicked);
        btnHistory.GestureRecognizers.AddTapRecognizerAction(btnHistoryClicked);
        btnDeclare.GestureRecognizers.AddTapRecognizerAction(btnDeclareClicked);
        btnOffices.GestureRecognizers.AddTapRecognizerAction(btnOfficesClicked);
        btnAddresses.GestureRecognizers.AddTapRecognizerAction(btnAddressesClicked);
    }

    void btnAddressesClicked()
    {
        // Skips reloading the page already shown; this check depends on the host setting
        // MainPageType, which otherwise stays Dashboard.
        if (mainPageType != MainPageType.Addresses)
        {
            PageLoader.LoadAddressPage();
        }
    }

    void btnOfficesClicked()
    {
        if (mainPageType != MainPageType.Offices)
        {
            PageLoader.LoadOfficePage();
        }
    }

    void btnHistoryClicked()
    {
        if (mainPageType != MainPageType.ReceivedParcels)
        {
            PageLoader.LoadParcelHistoryPage();
        }
    }

    void btnDeclareClicked()
    {
        // The declaration page gets loadParcelPageTask as a callback, so it can load the new
        // parcel page later.
        UtilitiesLocal.pushPageTask(new ParcelDeclarePage(null, loadParcelPageTask, false));
    }

    void btnDashboardClicked()
    {
        if (mainPageType != MainPageType.Dashboard)
        {
            PageLoader.LoadParcelPage();
        }
    }

    private Task loadParcelPageTask()
    {
        // Runs the page load on the UI thread and returns a Task, so a caller on any thread can
        // await it.
        return MainThread.InvokeOnMainThreadAsync(PageLoader.LoadNewParcelPage);
    }

    MainPageType mainPageType = MainPageType.Dashboard;
    public MainPageType MainPageType
    {
        get => mainPageType;
        set
        {
            mainPageType = value;

            FontImageSource? iSource = null;
            // Only four page types map to an icon; any other value leaves every icon colour
            // unchanged.
            if (mainPageType == MainPageType.Dashboard)
            {
                iSource = imgDashboard.Source as FontImageSource;
            }
            else if (mainPageType == MainPageType.Addresses)
            {
                iSource = imgAddresses.Source as FontImageSource;
            }
            else if (mainPageType == MainPageType.Offices)
            {
                iSource = imgOffices.Source as FontImageSource;
            }
            else if (mainPageType == MainPageType.ReceivedParcels)
            {
                iSource = imgHistory.Source as FontImageSource;
            }

            // iSource stays null when no branch matched or the icon's Source is not a
            // FontImageSource.
            if (iSource != null)
            {
                iSource.Color = UtilitiesLocal.GetColorFromResources("_IconMenuActive");
            }
        }
    }
}
