/*
 * Builds the page's view tree in code: three styles go into the page resources, then a five-row
 * root grid stacks a status-bar spacer, header, content, tab menu and bottom spacer. The content
 * is a storage picker above a two-column grid of name labels and editor cells. The editor fields
 * and the picker's selection handler are only set up here.
 */
using Selridex.MobileApp.Effects;
using Selridex.MobileApp.Helpers;
using Selridex.MobileApp.Models;
using Selridex.MobileApp.Views.nsControls;
using Microsoft.Maui.Devices;

namespace Selridex.MobileApp.Views.nsStorageAddress;

public partial class StorageAddressesPage : ContentPage
{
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

    /// <summary>
    /// The styles are added first because the helper methods look them up in Resources by key.
    /// </summary>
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
        // Tries page resources, then application resources; if neither has the key, the result is
        // null.
        if (Resources.TryGetValue(sKey, out var value))
            return value;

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

    /// <summary>
    /// Stacks the given views vertically, so the Address 1 cell holds two editors.
    /// </summary>
    private StackLayout fnCreateValueCell(params View[] views)
    {
        StackLayout stack = new StackLayout { Padding = new Thickness(10, 15, 10, 2) };
        stack.SetValue(VisualElement.BackgroundColorProperty, fnGetResource("_AppBackColor"));
        foreach (var view in views)
            stack.Add(view);
        return stack;
    }
}
