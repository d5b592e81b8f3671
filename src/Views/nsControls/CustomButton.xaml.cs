/*
 * A MAUI content view that acts as a tappable button: a title label, a background element and a
 * waiting indicator are driven by bindable properties, and a tap runs a caller-supplied async
 * delegate. Each property's changed callback pushes the new value straight into the matching child
 * element, so values set from XAML or code show at once. A busy flag shared by StartLoading,
 * EndLoading and the tap handler makes taps do nothing while loading. The tap handler never sets
 * that flag itself, so callers bracket their work with StartLoading and EndLoading.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using System.ComponentModel;
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace Selridex.MobileApp.Views.nsControls
{
    public partial class CustomButton : ContentView
    {
        /// <summary>
        /// Set only by StartLoading and cleared only by EndLoading; while true, taps are ignored.
        /// Because the tap handler does not set it, two quick taps before StartLoading is called
        /// can both run ButtonFunc.
        /// </summary>
        private bool isClicked;
        /// <summary>
        /// Run on each accepted tap; when null, a tap does nothing.
        /// </summary>
        public Func<Task> ButtonFunc { get; set; }

        public CustomButton()
        {
            InitializeComponent();
            
            // Taps are caught by a gesture recognizer added to btn, and they go to
            // buttonClickedAsync.
            Code.UtilitiesLocal.AddTapRecognizerAsyncAction(btn.GestureRecognizers, buttonClickedAsync);
            // On Windows only, the title is pinned to the top with a 10-unit top margin; other
            // platforms keep the layout from XAML.
            if (DeviceInfo.Platform == DevicePlatform.WinUI)
            {
                lblButtonTitle.VerticalOptions = LayoutOptions.Start;
                lblButtonTitle.Margin = new Thickness(0, 10, 0, 0);
            }
        }

        #region "EnableLoading"
        /// <summary>
        /// The changed callback runs only when the value differs from the current one, so leaving
        /// the default of true keeps imgWaiting's visibility as the XAML sets it.
        /// </summary>
        public static readonly BindableProperty EnableLoadingProperty = BindableProperty.Create(
                                            nameof(EnableLoading),
                                            typeof(bool),
                                            typeof(CustomButton),
                                            true,
                                            propertyChanged: EnableLoadingChanged);

        private static void EnableLoadingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomButton).imgWaiting.IsVisible=(bool)newValue;
        }

        public bool EnableLoading
        {
            get { return (bool)GetValue(EnableLoadingProperty); }
            set { SetValue(EnableLoadingProperty, value); }
        }
        #endregion

        #region "TextColor"
        /// <summary>
        /// Typed as object so non-Color values can be stored; GetColor converts them both when
        /// applying to the label and when read back through TextColor.
        /// </summary>
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
                                            nameof(TextColor),
                                            typeof(object),
                                            typeof(CustomButton),
                                            Colors.Transparent,
                                            propertyChanged: TextColorChanged);

        private static void TextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomButton).lblButtonTitle.TextColor = Code.UtilitiesLocal.GetColor(newValue);
        }

        public Color TextColor
        {
            get { return Code.UtilitiesLocal.GetColor(GetValue(TextColorProperty)); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Resolves the resource key to a color and assigns through TextColor so the changed
        /// callback updates the label.
        /// </summary>
        public void SetTextColorKey(string ResourceKey)
        {
            TextColor = Code.UtilitiesLocal.GetColorFromResources(ResourceKey);
        }
        #endregion

        #region "ButtonColor"
        /// <summary>
        /// Same object-typed pattern as TextColor, but the converted value goes to btn's
        /// background.
        /// </summary>
        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create(
                                                    nameof(ButtonColor),
                                                    typeof(object),
                                                    typeof(CustomButton),
                                                    Colors.Transparent,
                                                    propertyChanged: ButtonColorChanged);

        private static void ButtonColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomButton).btn.BackgroundColor = Code.UtilitiesLocal.GetColor(newValue);
        }

        public Color ButtonColor
        {
            get { return Code.UtilitiesLocal.GetColor(GetValue(ButtonColorProperty)); }
            set { SetValue(ButtonColorProperty, value); }
        }

        public void SetButtonColorKey(string ResourceKey)
        {
            ButtonColor = Code.UtilitiesLocal.GetColorFromResources(ResourceKey);
        }
        #endregion

        #region "FontSize"
        /// <summary>
        /// The default of 5.0 reaches the label only after FontSize is set to a different value,
        /// because the callback fires on change.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(
                                            nameof(FontSize),
                                            typeof(double),
                                            typeof(CustomButton),
                                            5.0,
                                            propertyChanged: FontSizeChanged);

        private static void FontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomButton).lblButtonTitle.FontSize = (double)newValue;
        }
        /// <summary>
        /// Lets XAML give named font sizes as well as plain numbers.
        /// </summary>
        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }
        #endregion

        #region "ButtonTitle"
        public static readonly BindableProperty ButtonTitleProperty = BindableProperty.Create(
                                            nameof(ButtonTitle),
                                            typeof(string),
                                            typeof(CustomButton),
                                            "",
                                            propertyChanged: ButtonTitleChanged);

        private static void ButtonTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {            
            (bindable as CustomButton).lblButtonTitle.Text = (string)newValue;
        }

        public string ButtonTitle
        {
            get { return (string)GetValue(ButtonTitleProperty); }
            set { SetValue(ButtonTitleProperty, value); }
        }
        #endregion

        /// <summary>
        /// The flag is checked once before invoking; the returned task is awaited only when the
        /// delegate gives a non-null one, so a null return is tolerated.
        /// </summary>
        private async Task buttonClickedAsync()
        {
            if (!isClicked) {
                var cb = ButtonFunc?.Invoke();
                if (cb != null)
                {
                    await cb;
                }
            }
        }

        /// <summary>
        /// Starts the indicator and blocks further taps; without a matching EndLoading the button
        /// stays unresponsive.
        /// </summary>
        public void StartLoading() {
            imgWaiting.IsRunning = true;
            isClicked = true;
        }

        public void EndLoading() {
            imgWaiting.IsRunning = false;
            isClicked = false;
        }

        /// <summary>
        /// Reports the busy flag, not whether the indicator is running.
        /// </summary>
        public bool IsLoading() {
            return isClicked;
        }
    }    
}
