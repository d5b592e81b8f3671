/*
 * A Picker with a check that an item is selected, plus bindable border colour, fill colour, border
 * width and corner radius that the Android handler draws. Each selection change runs live
 * validation and then sets the text colour from _EntryTextColor. isValid reports whether
 * SelectedItem is non-null and recolours the frame to match.
 */
using static Selridex.MobileApp.Code.UtilitiesLocal;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Helpers
{
    internal class cPicker : Picker
    {

        public cPicker()
        {
            // Subscribed in the constructor so every selection change validates and recolours.
            SelectedIndexChanged += CPicker_SelectedIndexChanged;
        }

        public ValidationType ValidationType { get; set; } = ValidationType.None;

        #region Maui Native wrapper
        /// <summary>
        /// BorderColor and EditorColor are the keys the view mapper watches, so changing either
        /// rebuilds the picker's native background; values go through GetColor on read.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(object), typeof(cEntry), Colors.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty EditorColorProperty = BindableProperty.Create("EditorColor", typeof(object), typeof(cEntry), Colors.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(int), typeof(cEntry), OnPlatform<int>(1, 3, 2), BindingMode.TwoWay);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(cEntry), OnPlatform<double>(6, 7, 7), BindingMode.TwoWay);

        public Color BorderColor
        {
            get
            {
                return GetColor(GetValue(BorderColorProperty));
            }
            set
            {
                SetValue(BorderColorProperty, value);
            }
        }
        public Color EditorColor
        {
            get
            {
                return GetColor(GetValue(EditorColorProperty));
            }
            set
            {
                SetValue(EditorColorProperty, value);
            }
        }
        public int BorderWidth
        {
            get
            {
                return (int)GetValue(BorderWidthProperty);
            }
            set
            {
                SetValue(BorderWidthProperty, value);
            }
        }
        public double CornerRadius
        {
            get
            {
                return (double)GetValue(CornerRadiusProperty);
            }
            set
            {
                SetValue(CornerRadiusProperty, value);
            }
        }
        public void SetBorderColorKey(string ResourceKey)
        {
            BorderColor = GetColorFromResources(ResourceKey);
        }
        public void SetEditorColorKey(string ResourceKey)
        {
            EditorColor = GetColorFromResources(ResourceKey);
        }
        /// <summary>
        /// Unlike the other setters this changes the picker's own TextColor, not the handler-drawn
        /// frame.
        /// </summary>
        public void SetTextColorKey(string ResourceKey)
        {
            TextColor = GetColorFromResources(ResourceKey);
        }
        #endregion Maui Native wrapper

        private void CPicker_SelectedIndexChanged(object? sender, EventArgs e)
        {
            validateControlOnEdit();
            // Runs after validation on every change, so the text colour becomes _EntryTextColor
            // even when the selection is cleared to no item.
            SetTextColorKey("_EntryTextColor");
        }

        #region Input Validation Part
        private void validateControlOnEdit()
        {
            if (ValidationType == ValidationType.None)
            {
                return;
            }

            // A selected item restores the default colours for any non-None type; with no item,
            // only TwoSided shows error colours at once.
            if (SelectedItem != null)
            {
                setDefaultAppearance();
                return;
            }

            if (ValidationType == ValidationType.TwoSided)
            {
                setErrorAppearance();
            }

        }
        /// <summary>
        /// Ignores ValidationType: with nothing selected it switches to error colours and returns
        /// false.
        /// </summary>
        public bool isValid()
        {
            if (SelectedItem != null)
            {
                setDefaultAppearance();
                return true;
            }
            setErrorAppearance();
            return false;
        }
        public bool isNotValid()
        {
            return !isValid();
        }
        /// <summary>
        /// Both setters trigger the mapper, so the handler redraws the background once per colour.
        /// </summary>
        private void setErrorAppearance()
        {
            SetBorderColorKey("_ErrorFrameBorderColor");
            SetEditorColorKey("_ErrorFrameBackgroundColor");
        }
        private void setDefaultAppearance()
        {
            SetBorderColorKey("_EntryFrameBorderColor");
            SetEditorColorKey("_EntryFrameBackgroundColor");
        }
        #endregion Input Validation Part
    }
}
