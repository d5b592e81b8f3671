/*
 * A reusable page header with a left menu/back/cancel button, a title label and an optional right
 * tool button. The bindable FontSize and ButtonTitle properties push each new value onto the title
 * label through their change callbacks. Setting MenuType swaps the left icon's glyph, taken from
 * string resources, and the left tap uses the same field to choose between opening the root page's
 * flyout and popping the current page. The tool button runs whatever action is assigned to
 * ToolButtonFunc.
 */
using System.ComponentModel;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Views.nsControls;

public partial class CustomHeader : ContentView
{
    /// <summary>
    /// The change callback fires only when the value differs from the current one, so the 5.0
    /// default alone never reaches the label.
    /// </summary>
    public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(CustomHeader), defaultValue: 5.0, defaultBindingMode: BindingMode.TwoWay, propertyChanged: FontSizeChanged);
    static void FontSizeChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((CustomHeader)bindable).lblHeaderTitle.FontSize = (double)newValue;
    }
    [TypeConverter(typeof(FontSizeConverter))]
    public double FontSize
    {
        get { return (double)GetValue(FontSizeProperty); }
        set { SetValue(FontSizeProperty, value); }
    }

    public static readonly BindableProperty ButtonTitleProperty = BindableProperty.Create("ButtonTitle", typeof(string), typeof(CustomHeader), defaultValue: "", defaultBindingMode: BindingMode.TwoWay, propertyChanged: ButtonTitleChanged);
    static void ButtonTitleChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((CustomHeader)bindable).lblHeaderTitle.Text = (string)newValue;
    }
    public string ButtonTitle
    {
        get { return (string)GetValue(ButtonTitleProperty); }
        set
        {
            SetValue(ButtonTitleProperty, value);
        }
    }

    /// <summary>
    /// The field starts as Menu without running the setter, so the icon stays as the markup defines
    /// it until MenuType is assigned.
    /// </summary>
    MenuType menuType = MenuType.Menu;
    public MenuType MenuType
    {
        get
        {
            return menuType;
        }
        set
        {
            menuType = value;
            if (menuType == MenuType.Back)
            {
                imgHeader.Margin = new Thickness(-2);
                ((FontImageSource)imgHeader.Source).Glyph = UtilitiesLocal.GetStringFromResources("_IconBack");
            }
            else if (menuType == MenuType.Cancel)
            {
                ((FontImageSource)imgHeader.Source).Glyph = UtilitiesLocal.GetStringFromResources("_IconCancel");
            }
            else
            {
                ((FontImageSource)imgHeader.Source).Glyph = UtilitiesLocal.GetStringFromResources("_IconMenu");
                imgHeader.Margin = new Thickness(-4);
            }
        }
    }
    public CustomHeader()
    {
        InitializeComponent();
        // The gesture lists exist only after InitializeComponent has built the controls.
        UtilitiesLocal.AddTapRecognizerAction(btnMenu.GestureRecognizers, menuClicked);
        UtilitiesLocal.AddTapRecognizerAction(btnTool.GestureRecognizers, toolMenuClicked);
    }
    void menuClicked()
    {
        if (menuType == MenuType.Menu)
        {
            StaticData.userSession.uiControllsAndMethods.rootPage.FlyoutIsPresented = true;
        }
        else
        {
            // Both Back and Cancel pop the current page.
            UtilitiesLocal.popPageTask();
        }

    }
    public bool ShowToolButton
    {
        get
        {
            return imgTool.IsVisible;
        }
        set
        {
            // The image and its tap target are hidden together, so a hidden tool button also stops
            // taking taps.
            imgTool.IsVisible = value;
            btnTool.IsVisible = value;
        }
    }
    public Action ToolButtonFunc { get; set; }
    void toolMenuClicked()
    {
        // With no action assigned, a tap does nothing.
        ToolButtonFunc?.Invoke();
    }

}
