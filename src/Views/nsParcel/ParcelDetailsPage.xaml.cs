/*
 * Shows the details of one parcel, identified by the tracking code passed to the constructor. Each
 * detail is a string property whose setter raises a change notification so bindings refresh. The
 * constructor replaces the app's root page, loads the XAML, stores the code and hides the
 * navigation bars. Each time the page appears, its Shell presentation settings are applied again.
 */
using System;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Mopups.Pages;
using Mopups.Services;

namespace Selridex.MobileApp.Views.nsParcel;

public partial class ParcelDetailsPage : ContentPage
{
    #region Properties 
    /// <summary>
    /// These are plain fields, so assigning them raises no change notification and bindings will
    /// not see later changes.
    /// </summary>
    public Boolean _IsTackingValid = false;
    public string TackingValue = "";


    private string _FullName_Un = "";
    /// <summary>
    /// Each property uses the same pattern: it writes its backing field, then calls
    /// OnPropertyChanged() with no argument. The caller's member name is filled in, for example
    /// "_FullName", so a binding to that name refreshes. The notification fires even when the new
    /// value equals the old one.
    /// </summary>
    public string _FullName
    {
        get { return _FullName_Un; }
        set
        {
            _FullName_Un = value;
            OnPropertyChanged();
        }
    }

    private string _Identifier_Un = "";
    public string _Identifier
    {
        get { return _Identifier_Un; }
        set
        {
            _Identifier_Un = value;
            OnPropertyChanged();
        }
    }

    private string _TrackingCode1_Un = "";
    public string _TrackingCode1
    {
        get { return _TrackingCode1_Un; }
        set
        {
            _TrackingCode1_Un = value;
            OnPropertyChanged();
        }
    }

    private string _Sender_Un = "";
    public string _Sender
    {
        get { return _Sender_Un; }
        set
        {
            _Sender_Un = value;
            OnPropertyChanged();
        }
    }

    private string _Price_Un = "";
    public string _Price
    {
        get { return _Price_Un; }
        set
        {
            _Price_Un = value;
            OnPropertyChanged();
        }
    }

    private string _ActualWeight_Un = "";
    public string _ActualWeight
    {
        get { return _ActualWeight_Un; }
        set
        {
            _ActualWeight_Un = value;
            OnPropertyChanged();
        }
    }

    private string _VolumeWeight_Un = "";
    public string _VolumeWeight
    {
        get { return _VolumeWeight_Un; }
        set
        {
            _VolumeWeight_Un = value;
            OnPropertyChanged();
        }
    }

    private string _PessWeight_Un = "";
    public string _PessWeight
    {
        get { return _PessWeight_Un; }
        set
        {
            _PessWeight_Un = value;
            OnPropertyChanged();
        }
    }

    private string _TransportationCost_Un = "";
    public string _TransportationCost
    {
        get { return _TransportationCost_Un; }
        set
        {
            _TransportationCost_Un = value;
            OnPropertyChanged();
        }
    }

    private string _InsuranceCost_Un = "";
    public string _InsuranceCost
    {
        get { return _InsuranceCost_Un; }
        set
        {
            _InsuranceCost_Un = value;
            OnPropertyChanged();
        }
    }

    #endregion

    /// <summary>
    /// The root page is replaced before InitializeComponent runs. The tracking code is stored after
    /// the XAML is loaded, so any binding to _TrackingCode1 receives its notification.
    /// </summary>
    public ParcelDetailsPage(string trackingCode)
    {
        AppShell shellWrapper = new();
        // Assigning MainPage swaps the app's root page for a fresh AppShell each time this
        // page is constructed, so whatever navigation stack was there before is replaced.
        Application.Current.MainPage = shellWrapper;

        InitializeComponent();

        // Both members hold the same code, but only _TrackingCode1 notifies bindings.
        TackingValue = trackingCode;
        _TrackingCode1 = trackingCode;

        NavigationPage.SetHasNavigationBar(this, false);
        Shell.SetNavBarIsVisible(this, false);
        // If the resource is not a Color, `as` gives null. If the key is missing, the indexer
        // throws.
        BackgroundColor = Application.Current.Resources["_AppBackColor"] as Color;
        NavigationPage.SetHasNavigationBar(this, false);
    }


    /// <summary>
    /// This runs on every appearance, not just the first, so the Shell settings are applied again
    /// each time.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        shellDefine();
    }

    private void shellDefine()
    {
        Shell.SetNavBarIsVisible(this, false);
        Shell.SetPresentationMode(this, PresentationMode.Modal);
        // This overwrites the previous line's value, so ModalAnimated is the mode that takes
        // effect.
        Shell.SetPresentationMode(this, PresentationMode.ModalAnimated);
    }

}
