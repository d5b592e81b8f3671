/*
 * A DatePicker that can show an empty state. Until a date is chosen, it shows placeholder text in
 * a placeholder colour and NullableDate stays null. Choosing a date copies it into NullableDate
 * and switches to the normal text colour. Frame colours, border width and corner radius are
 * bindable so the Android handler can draw them. Validation swaps the colours between default and
 * error resource keys.
 */
using static Selridex.MobileApp.Code.UtilitiesLocal;
using Selridex.MobileApp.Models;

namespace Selridex.MobileApp.Helpers
{
    internal class cDatePicker : DatePicker
    {

        public cDatePicker()
        {
            base.DateSelected += (sender, e) =>
            {
                // The flag turns true only when the replaced date lies outside the current year.
                // After CleanCustomDate the date is today, so a first pick leaves the flag false
                // and NullableDate null; a later pick that replaces a date from another year sets
                // it.
                if (e.OldDate?.Year != DateTime.Now.Year)
                {
                    isInitialized = true;
                }

                if (isInitialized)
                {
                    base.Format = _originalFormat;
                    SetCustomDate();
                }
            };

            _placeHolderFormat = GetStringFromResources("_RegBirthDatePlaceHolder");

        }

        /// <summary>
        /// Read by the Android handler, which clears the date and shows the placeholder text while
        /// this is false.
        /// </summary>
        public bool isInitialized = false;
        public String _originalFormat = "dd/MM/yyyy";
        public String _placeHolderFormat = string.Empty;

        public ValidationType ValidationType { get; set; } = ValidationType.None;
        /// <summary>
        /// Date always holds a value, so this null is what marks no date chosen; validation checks
        /// it instead of Date.
        /// </summary>
        public DateTime? NullableDate { get; set; } = null;
        /// <summary>
        /// Date and NullableDate are reset before validation runs, so an empty TwoSided picker ends
        /// up in error colours.
        /// </summary>
        public void CleanCustomDate()
        {
            base.Date = DateTime.Now.Date;

            NullableDate = null;
            base.TextColor = GetColorFromResources("_PlaceHolderColor");
            OnDateChanged();
        }
        public void SetCustomDate()
        {
            NullableDate = base.Date;
            base.TextColor = GetColorFromResources("_EntryTextColor");
            OnDateChanged();
        }

        #region Maui Native wrapper
        /// <summary>
        /// Colours are stored as object and read back through GetColor; the names match the keys
        /// the view mapper watches, so setting either repaints the native background.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(object), typeof(cDatePicker), Colors.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty EditorColorProperty = BindableProperty.Create("EditorColor", typeof(object), typeof(cDatePicker), Colors.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create("BorderWidth", typeof(int), typeof(cDatePicker), OnPlatform<int>(1, 3, 2), BindingMode.TwoWay);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(double), typeof(cDatePicker), OnPlatform<double>(6, 7, 7), BindingMode.TwoWay);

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
        #endregion Maui Native wrapper

        private void OnDateChanged()
        {
            validateControlOnEdit();
        }

        #region Input Validation Part
        private void validateControlOnEdit()
        {
            // None skips live validation. A set date restores the default colours. An empty date
            // shows error colours only for TwoSided; other types wait for isValid.
            if (ValidationType == ValidationType.None)
            {
                return;
            }

            if (NullableDate != null)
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
        /// Unlike live validation this ignores ValidationType, so even a None picker switches to
        /// error colours when called with no date.
        /// </summary>
        public bool isValid()
        {
            if (NullableDate != null)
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
