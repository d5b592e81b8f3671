/*
 * Builds the shell's flyout menu and hidden tab bar in code from application resources, storing
 * each control in a field so the rest of the class can reach it; the static helpers keep label and
 * separator styling uniform.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;

namespace Selridex.MobileApp.Views;

/// <summary>
/// All Tab Routes that can be associated with the Master Menu items
/// Setting Invisible by default implies they are on Push Navigation only, and not on the Master Menu.
/// </summary>
public partial class AppShell : Shell
{
    /// <summary>
    /// Log out joins root rather than the stack, so End alignment pins it to the flyout's bottom.
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasNavigationBar(this, false);
        FlyoutBehavior = FlyoutBehavior.Flyout;
        FlyoutHeaderBehavior = FlyoutHeaderBehavior.CollapseOnScroll;
        SetValue(Shell.FlyoutBackgroundProperty, Resource("_AppMasterMenuColor"));
        FlyoutIsPresented = false;
        Shell.SetTabBarIsVisible(this, false);
        Shell.SetNavBarIsVisible(this, false);
        SetValue(Shell.BackgroundColorProperty, Resource("_AppBackColor"));
        Shell.SetPresentationMode(this, PresentationMode.Animated);

        var root = new Grid { IgnoreSafeArea = false };
        var menu = new VerticalStackLayout();

        lblUserName = new Label
        {
            Text = "",
            HorizontalOptions = LayoutOptions.End,
            Margin = new Thickness(20, 13),
            FontFamily = "RobotoBold"
        };
        lblUserName.SetValue(Label.TextColorProperty, Resource("_AppMenuColor"));
        lblUserName.SetValue(Label.FontSizeProperty, Resource("_FontSizeLarge"));
        menu.Children.Add(lblUserName);

        lblDashboard = MenuLabel("_DashboardMenuText", false);
        menu.Children.Add(lblDashboard);

        lblStorages = MenuLabel("_StorageAddressesMenuText", false);
        menu.Children.Add(lblStorages);

        lblPaymentMethods = MenuLabel("_PaymentMethodsMenuText", false);
        menu.Children.Add(lblPaymentMethods);

        boxSep2 = Separator(false);
        menu.Children.Add(boxSep2);

        lblRules = MenuLabel("_RulesMenuText", true);
        menu.Children.Add(lblRules);

        lblCalculator = MenuLabel("_Calculator", true);
        menu.Children.Add(lblCalculator);

        lblFaq = MenuLabel("_FaqMenuText", true);
        menu.Children.Add(lblFaq);

        lblRaces = MenuLabel("_RacesMenuText", true);
        menu.Children.Add(lblRaces);

        menu.Children.Add(Separator(true));

        lblKa = LanguageLabel("ქართული");
        menu.Children.Add(lblKa);

        lblEn = LanguageLabel("English");
        menu.Children.Add(lblEn);

        lblRu = LanguageLabel("Русский");
        menu.Children.Add(lblRu);

        menu.Children.Add(Separator(true));

        grdcontact = new Grid
        {
            Margin = new Thickness(0, 3),
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(30)),
                new ColumnDefinition(GridLength.Star)
            },
            HorizontalOptions = LayoutOptions.Fill,
            IsVisible = true
        };

        var mailIcon = new FontImageSource
        {
            FontFamily = "Icons",
            Size = 32
        };
        mailIcon.SetValue(FontImageSource.GlyphProperty, Resource("_IconMail"));
        mailIcon.SetValue(FontImageSource.ColorProperty, Resource("_LightBlue"));

        imgCheck = new Image
        {
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            WidthRequest = 16,
            HeightRequest = 16,
            Source = mailIcon
        };
        grdcontact.Children.Add(imgCheck);

        lblMail = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Text = "info@company.example",
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center,
            Padding = IdiomPadding(0)
        };
        lblMail.SetValue(Label.FontSizeProperty, Resource("_FontSizeMedium"));
        lblMail.SetValue(Label.TextColorProperty, Resource("_WhiteTextColor"));
        Grid.SetColumn(lblMail, 1);
        grdcontact.Children.Add(lblMail);
        menu.Children.Add(grdcontact);

        boxSep1 = Separator(false);
        boxSep1.VerticalOptions = LayoutOptions.Center;
        menu.Children.Add(boxSep1);

        lblDeleteAccount = new Label
        {
            Margin = new Thickness(30, 6),
            Padding = new Thickness(0, 5),
            IsVisible = false
        };
        lblDeleteAccount.SetDynamicResource(Label.TextProperty, "_DeleteAccountText");
        lblDeleteAccount.SetValue(Label.TextColorProperty, Resource("_RedTextColor"));
        lblDeleteAccount.SetValue(Label.FontSizeProperty, Resource("_FontSizeMedium"));
        menu.Children.Add(lblDeleteAccount);

        root.Children.Add(menu);

        lblLogOut = new Label
        {
            FontFamily = "RobotoBold",
            Margin = new Thickness(30),
            Padding = new Thickness(0, 5),
            VerticalOptions = LayoutOptions.End,
            IsVisible = false
        };
        lblLogOut.SetDynamicResource(Label.TextProperty, "_LogOutMenuText");
        lblLogOut.SetValue(Label.TextColorProperty, Resource("_WhiteTextColor"));
        lblLogOut.SetValue(Label.FontSizeProperty, Resource("_FontSizeLarge"));
        root.Children.Add(lblLogOut);

        FlyoutContent = root;

        tabLang = new Tab { IsVisible = false };
        tabLogin = new Tab { IsVisible = false };
        tabParcels = new Tab();
        tabParcelsHistory = new Tab();
        tabOffices = new Tab();
        tabAddresses = new Tab();
        tabStorageAddresses = new Tab { IsVisible = false };
        tabPaymentMethods = new Tab { IsVisible = false };

        tabbarMain = new TabBar();
        tabbarMain.Items.Add(tabLang);
        tabbarMain.Items.Add(tabLogin);
        tabbarMain.Items.Add(tabParcels);
        tabbarMain.Items.Add(tabParcelsHistory);
        tabbarMain.Items.Add(tabOffices);
        tabbarMain.Items.Add(tabAddresses);
        tabbarMain.Items.Add(tabStorageAddresses);
        tabbarMain.Items.Add(tabPaymentMethods);
        Items.Add(tabbarMain);
    }

    /// <summary>
    /// A missing key throws from the dictionary indexer.
    /// </summary>
    private static object Resource(string key) => Application.Current.Resources[key];

    /// <summary>
    /// For example, IdiomPadding(30) gives 30 sideways with 5 vertically on tablets and 3
    /// elsewhere.
    /// </summary>
    private static Thickness IdiomPadding(double horizontal) =>
        DeviceInfo.Idiom == DeviceIdiom.Tablet ? new Thickness(horizontal, 5) : new Thickness(horizontal, 3);

    private static Label MenuLabel(string textKey, bool isVisible)
    {
        var label = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(0, 6),
            Padding = IdiomPadding(30),
            IsVisible = isVisible
        };
        // The dynamic text follows later changes to the key, while color and size are copied once.
        label.SetDynamicResource(Label.TextProperty, textKey);
        label.SetValue(Label.TextColorProperty, Resource("_WhiteTextColor"));
        label.SetValue(Label.FontSizeProperty, Resource("_FontSizeMedium"));
        return label;
    }

    /// <summary>
    /// Language names are literal text, so they read the same in every language.
    /// </summary>
    private static Label LanguageLabel(string text)
    {
        var label = new Label
        {
            VerticalTextAlignment = TextAlignment.Center,
            Margin = new Thickness(30, 6),
            Padding = new Thickness(0, 2),
            Text = text,
            TextColor = Color.FromArgb("#B7B8B8")
        };
        label.SetValue(Label.FontSizeProperty, Resource("_FontSizeMedium"));
        return label;
    }

    private static BoxView Separator(bool isVisible)
    {
        var separator = new BoxView
        {
            HeightRequest = 1,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(30, 5, 0, 5),
            IsVisible = isVisible
        };
        separator.SetValue(BoxView.ColorProperty, Resource("_SeparatorColor"));
        return separator;
    }
}
