/*
 * An Entry with input validation whose frame colours, border width and corner radius are bindable
 * properties drawn by the Android handler. Each text change runs five checks: non-empty text,
 * regex, email, a leading 5 and minimum length. It then recolours the frame from resource keys.
 * isValid runs the same checks on demand regardless of ValidationType and reports the result.
 */
using static Selridex.MobileApp.Code.UtilitiesLocal;
using Selridex.MobileApp.Models;
using System.Text.RegularExpressions;

namespace Selridex.MobileApp.Helpers
{
    public class cEntry : Entry
    {



        #region Maui Native wrapper
        /// <summary>
        /// Names must stay BorderColor and EditorColor, because the view mapper keys on them and
        /// setting either rebuilds the Android background; values are stored as object and
        /// converted by GetColor on read.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(object), typeof(cEntry), Colors.Transparent, BindingMode.TwoWay);
        public static readonly BindableProperty EditorColorProperty = BindableProperty.Create("EditorColor", typeof(object), typeof(cEntry), Colors.Transparent, BindingMode.TwoWay);
        /// <summary>
        /// Defaults come per platform through OnPlatform; all four properties bind two-way by
        /// default.
        /// </summary>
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
        #endregion Maui Native Wrapper

        #region Input Validation Part
        public ValidationType ValidationType { get; set; } = ValidationType.None;
        /// <summary>
        /// A plain field, not bindable; when null the regex check passes.
        /// </summary>
        public Regex? ValidationRegex;
        public bool ValidateEmail { get; set; }
        public bool ValidateMobile { get; set; }
        public int minimumLength { get; set; }

        protected override void OnTextChanged(string oldValue, string newValue)
        {
            base.OnTextChanged(oldValue, newValue);
            validateControlOnEdit(newValue);
        }

        private bool validateInputText(string value)
        {
            return IsNotEmpty(value);
        }

        private bool validateInputTextRegex(string value)
        {
            if (ValidationRegex is null)
                return true;

            // The trimmed value is matched, so with a pattern of ^\d+$ the text " 42 " passes.
            return IsNotEmpty(value) && ValidationRegex.IsMatch(value.Trim());
        }

        private bool validateInputMail(string value)
        {
            if (!ValidateEmail)
                return true;

            return IsNotEmpty(value) && IsValidEmail(value);
        }
        private bool validateInputMobile(string value)
        {
            if (!ValidateMobile)
                return true;

            // The raw value is tested without trimming: "5123" passes but " 5123" fails.
            return IsNotEmpty(value) && value.StartsWith("5");
        }

        private bool validateMinimumLength(string value)
        {
            // Zero or negative disables the check; otherwise the trimmed length counts, so with a
            // minimum of 3 the text " ab " trims to two characters and fails.
            if (minimumLength <= 0) return true;

            if (IsEmpty(value)) return false;

            return value.Trim().Length >= minimumLength;
        }
        /// <summary>
        /// Every check runs, and each optional one returns true when unconfigured, so with only
        /// ValidationType set the single rule is non-empty text.
        /// </summary>
        private void validateControlOnEdit(string value)
        {
            if (ValidationType == ValidationType.None)
            {
                return;
            }

            var hasText = validateInputText(value);
            var matchesRegex = validateInputTextRegex(value);
            var isMailValid = validateInputMail(value);
            var isMobileValid = validateInputMobile(value);
            var hasMinimumLength = validateMinimumLength(value);

            if (hasText && matchesRegex && isMailValid && isMobileValid && hasMinimumLength)
            {
                setDefaultAppearance();
                return;
            }

            // Failing input shows error colours only for TwoSided; other non-None types keep their
            // colours until isValid is called.
            if (ValidationType == ValidationType.TwoSided)
            {
                setErrorAppearance();
            }

        }
        /// <summary>
        /// Reads the current Text, applies the same five checks while ignoring ValidationType, and
        /// sets default or error colours to match the result.
        /// </summary>
        public bool isValid()
        {
            var value = Text;

            var hasText = validateInputText(value);
            var matchesRegex = validateInputTextRegex(value);
            var isMailValid = validateInputMail(value);
            var isMobileValid = validateInputMobile(value);
            var hasMinimumLength = validateMinimumLength(value);

            if (hasText && matchesRegex && isMailValid && isMobileValid && hasMinimumLength)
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
        /// Public, so callers can force error colours; both setters fire the mapper, rebuilding the
        /// native background twice.
        /// </summary>
        public void setErrorAppearance()
        {
            SetBorderColorKey("_ErrorFrameBorderColor");
            SetEditorColorKey("_ErrorFrameBackgroundColor");
        }
        public void setDefaultAppearance()
        {
            SetBorderColorKey("_EntryFrameBorderColor");
            SetEditorColorKey("_EntryFrameBackgroundColor");
        }
        #endregion Input Validation Part
    }
}
