using Selridex.MobileApp.Effects;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Services.Common;
using Selridex.MobileApp.Services.nsPreload;
using Selridex.MobileApp.Services.nsApiBlocking;
using Selridex.MobileApp.Services.nsControls;
using Selridex.MobileApp.Views.nsControls;
using Microsoft.Maui.Devices;

namespace Selridex.MobileApp.Views.nsStorageAddress;

public partial class StorageAddressesPage : ContentPage
{
    private static StorageAddressesPage pageInstance;
    private static cHelper helper;
    private static cPreload preload;
	private static cNotification notification;
    private static cViewFunc viewFunc;
    private static cErrorRetry errorRetry;
    public static List<clStorageWithAddress.clStorageAddress> oStorageWithAddresses = new();

    private cPicker lkpStorage;
    private Label lblTariff;
    private cEditor lblName;
    private cEditor lblAddress1;
    private cEditor lblAddress1_1;
    private cEditor lblAddress2;
    private cEditor lblCity;
    private cEditor lblState;
    private cEditor lblZip;
    private cEditor lblCountry;
    private cEditor lblTel;

    public StorageAddressesPage()
    {
        InitializeComponent();
        
        // These statics are overwritten by each new instance, so they always refer to the most
        // recently constructed page.
        pageInstance = this;
        helper = _Helper;
        notification = _Notification;
        fnComponents.SetPageComponents(this);

        preload = new cPreload();
        // The call is not awaited, so the constructor returns before the storage list has loaded.
        _ = preload.GetStorages();

        errorRetry = new cErrorRetry(btRetry, fnRetry, false);
        viewFunc = new cViewFunc(this, gridMain);
    }

    private void InitializeComponent()
    {
        Resources = new ResourceDictionary();

        Style rowNames = new Style(typeof(Label));
        rowNames.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = fnGetResource("_AppBackColor") });
        rowNames.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 15, 0, 2) });
        rowNames.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        rowNames.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fnGetResource("_FontSizeMediumS") });
        rowNames.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
        rowNames.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = fnGetResource("_TextColorLight") });
        Resources.Add("rowNames", rowNames);

        Style rowValues = new Style(typeof(Label));
        rowValues.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = fnGetResource("_AppBackColor") });
        rowValues.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(10, 15, 10, 2) });
        rowValues.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        rowValues.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        rowValues.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fnGetResource("_FontSizeMediumS") });
        rowValues.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
        rowValues.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.End });
        rowValues.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = fnGetResource("_TextColorDark") });
        Resources.Add("rowValues", rowValues);

        Style rowEditValues = new Style(typeof(cEditor));
        rowEditValues.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = fnGetResource("_AppBackColor") });
        rowEditValues.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
        rowEditValues.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.EndAndExpand });
        rowEditValues.Setters.Add(new Setter { Property = Editor.AutoSizeProperty, Value = EditorAutoSizeOption.TextChanges });
        rowEditValues.Setters.Add(new Setter { Property = InputView.IsSpellCheckEnabledProperty, Value = false });
        rowEditValues.Setters.Add(new Setter { Property = Editor.IsTextPredictionEnabledProperty, Value = false });
        rowEditValues.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = fnGetResource("_FontSizeMediumS") });
        rowEditValues.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = fnGetResource("_TextColorDark") });
        Resources.Add("rowEditValues", rowEditValues);

        NavigationPage.SetHasNavigationBar(this, false);
        Shell.SetNavBarIsVisible(this, false);
        SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppBackColor"));

        Grid gridRoot = new Grid
        {
            IgnoreSafeArea = true,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(12, GridUnitType.Star)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            }
        };

        BoxView boxStatusBar = new BoxView { HeightRequest = 0 };
        boxStatusBar.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppStatusBarColor"));
        boxStatusBar.Effects.Add(new SafeAreaPadding { isTop = true });
        gridRoot.Add(boxStatusBar, 0, 0);

        CustomHeader headerView = new CustomHeader { MenuType = MenuType.Menu };
        headerView.SetDynamicResource(CustomHeader.ButtonTitleProperty, "_StorageAddressesCaption");
        gridRoot.Add(headerView, 0, 1);

        StackLayout stackContent = new StackLayout();

        Grid gridPicker = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(3, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)
            }
        };
        lkpStorage = new cPicker
        {
            HorizontalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(15, 10)
        };
        lkpStorage.SelectedIndexChanged += lkpStorage_SelectedIndexChanged;
        gridPicker.Add(lkpStorage, 1, 0);
        stackContent.Add(gridPicker);

        Grid gridValues = new Grid
        {
            RowSpacing = 1,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.StartAndExpand,
            Margin = DeviceInfo.Idiom == DeviceIdiom.Tablet ? new Thickness(50, 0) : new Thickness(20, 0),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(new GridLength(5, GridUnitType.Star))
            }
        };
        gridValues.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_SeparatorColor"));
        for (int i = 0; i < 11; i++)
            gridValues.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

        Label lblTariffName = fnCreateNameLabel(null);
        lblTariffName.SetDynamicResource(Label.TextProperty, "_Tariff");
        lblTariffName.FontFamily = "RobotoBold";
        lblTariffName.SetValue(Label.FontSizeProperty, fnGetResource("_FontSizeMedium"));
        gridValues.Add(lblTariffName, 0, 0);
        gridValues.Add(fnCreateNameLabel("Name:"), 0, 1);
        gridValues.Add(fnCreateNameLabel("Address 1:"), 0, 2);
        gridValues.Add(fnCreateNameLabel("Address 2:"), 0, 3);
        gridValues.Add(fnCreateNameLabel("City: "), 0, 4);
        gridValues.Add(fnCreateNameLabel("State:"), 0, 5);
        gridValues.Add(fnCreateNameLabel("ZIP:"), 0, 6);
        gridValues.Add(fnCreateNameLabel("Country:"), 0, 7);
        gridValues.Add(fnCreateNameLabel("Tel:"), 0, 8);

        lblTariff = new Label { Style = (Style)Resources["rowValues"], FontFamily = "RobotoBold" };
        lblTariff.SetValue(Label.FontSizeProperty, fnGetResource("_FontSizeMedium"));
        gridValues.Add(lblTariff, 1, 0);

        lblName = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblName), 1, 1);

        lblAddress1 = fnCreateEditor();
        lblAddress1_1 = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblAddress1, lblAddress1_1), 1, 2);

        lblAddress2 = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblAddress2), 1, 3);

        lblCity = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblCity), 1, 4);

        lblState = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblState), 1, 5);

        lblZip = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblZip), 1, 6);

        lblCountry = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblCountry), 1, 7);

        lblTel = fnCreateEditor();
        gridValues.Add(fnCreateValueCell(lblTel), 1, 8);

        BoxView boxBottomLine = new BoxView
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            HeightRequest = 1
        };
        boxBottomLine.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppBackColor"));
        gridValues.Add(boxBottomLine, 0, 9);
        Grid.SetColumnSpan(boxBottomLine, 2);

        stackContent.Add(gridValues);
        gridRoot.Add(stackContent, 0, 2);

        gridRoot.Add(new CustomTabMenu { MainPageType = MainPageType.StorageAddresses }, 0, 3);

        BoxView boxBottomBar = new BoxView { HeightRequest = 0 };
        boxBottomBar.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppBottomBarColor"));
        boxBottomBar.Effects.Add(new SafeAreaPadding { isTop = false });
        gridRoot.Add(boxBottomBar, 0, 4);

        Content = gridRoot;
    }

    private object fnGetResource(string sKey)
    {
        if (Resources.TryGetValue(sKey, out var value))
            return value;

        // Falls back to application-wide resources. The result is null when neither dictionary has
        // the key.
        Application.Current?.Resources.TryGetValue(sKey, out value);
        return value;
    }

    private Label fnCreateNameLabel(string sText)
    {
        return new Label { Style = (Style)Resources["rowNames"], Text = sText };
    }

    private cEditor fnCreateEditor()
    {
        return new cEditor { Style = (Style)Resources["rowEditValues"] };
    }

    private StackLayout fnCreateValueCell(params View[] views)
    {
        StackLayout stack = new StackLayout { Padding = new Thickness(10, 15, 10, 2) };
        stack.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppBackColor"));
        foreach (var view in views)
            stack.Add(view);
        return stack;
    }

    protected override void OnAppearing()
    {
        // Storages load in the background from the constructor, so on first appearance they may
        // not have arrived yet; in that case fnRetry fills the picker later.
        if (cPreload.oStorages != null)
            fnSetDataStorage();

        if (cMenu.oSingleStorages && !header.MenuCounter.IsEnabled)
        {
			CustomTabMenu menu = (CustomTabMenu)gridMain.FindByName("storageMenu");
			menu.SetData();

			header.MenuCounter.Enabled();
        }
    }

    private void fnSetDataStorage()
    {
        List<string> oStorage = new();

        // Build unique list of storages (by Id)
        List<clStorageWithAddress.clStorageAddress> oStorageAdd = new();
        HashSet<int> seenStorageIds = new();

        foreach (var item in clStorageWithAddress._oData.items)
        {
            var storage = (clStorageWithAddress.clStorageAddress)item;
            // HashSet.Add returns false for an Id already seen, so only the first record per Id is
            // kept and later duplicates are dropped in their original order.
            if (storage.Id != null && seenStorageIds.Add(storage.Id))
                oStorageAdd.Add(storage);
        }

        // If there is nothing to show, fall back to the preloaded result list
        var source = oStorageAdd.Count > 0 ? oStorageAdd : cPreload.oStorages;

        foreach (var item in source)
        {
            var storage = (clStorageWithAddress.clStorageAddress)item;
            oStorage.Add(storage.storage_name);
        }

        oStorageWithAddresses = source;

        lkpStorage.ItemsSource = oStorage;
        // Setting index 0 raises SelectedIndexChanged, which fills the address fields for the
        // first storage. Assigning a new ItemsSource may also raise it with -1, which fnSetData
        // ignores.
        lkpStorage.SelectedIndex = 0;
    }

    private void fnSetData(int iStorageID)
    {
        var storages = lkpStorage?.ItemsSource as List<string>;
        if (storages == null || storages.Count == 0)
            return;
        // Guards against -1 when the picker has no selection, and against an index outside the
        // current list.
        if (iStorageID < 0 || iStorageID >= storages.Count)
            return;

        string selectedStorage = storages[iStorageID];

        // Find the record in the unfiltered preload data by matching the name
        var record = cPreload.oStorages
            .Cast<clStorageWithAddress.clStorageAddress>()
            .FirstOrDefault(r => r.storage_name == selectedStorage);

        if (record == null)
            return;

        lblTariff.Text = record.tariff_name;
        lblName.Text = record.address.name_of_recipient;
        lblAddress1.Text = record.address.line_one;
        lblAddress1_1.Text = record.address.line_two;
        lblAddress2.Text = record.address.city;
        lblCity.Text = record.address.state;
        lblState.Text = record.address.zipcode;
        lblZip.Text = record.address.country;
        lblCountry.Text = record.address.phone;
        lblTel.Text = record.address.email;

        // Stores the current selection in a shared static, so the last storage viewed here stays
        // selected after the page is left.
        clStorageWithAddress.oStorage = new clListItemEx.clItemResult(record.storage_code, record.storage_name);
    }

    private async Task fnRetry()
    {
		// The picker is rebuilt only after the reload has finished.
		await preload.GetStorages();
        fnSetDataStorage();
    }

    private void lkpStorage_SelectedIndexChanged(object sender, EventArgs e)
    {
        fnSetData(lkpStorage.SelectedIndex);
    }
}
