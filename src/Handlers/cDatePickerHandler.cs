/*
 * Styles the Android EditText behind a cDatePicker. It draws a rounded rectangle filled with
 * EditorColor and outlined with BorderColor, and it disables typing. Until the picker holds a real
 * selection, it shows the placeholder text instead of a date. It runs from the view mapper each
 * time either colour is mapped, so it also repaints after validation changes colours.
 */
using Selridex.MobileApp.Helpers;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Platform;
using Android.Graphics.Drawables;
using Android.Util;
using EditText = Android.Widget.EditText;
using IView = Microsoft.Maui.IView;
using Selridex.MobileApp.Code;

namespace Selridex.MobileApp.Handlers
{
    internal static class cDatePickerHandler
    {
        internal static void ConfigureHandler(IViewHandler handler, IView view)
        {
            #region Borderless
            var cDate = view as cDatePicker;
            var nativeEntry = handler.PlatformView as EditText;

            cDate.BackgroundColor = cDate.EditorColor;

            GradientDrawable gradientDrawable = new GradientDrawable();

            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetColor(cDate.EditorColor.ToPlatform());
            gradientDrawable.SetStroke(cDate.BorderWidth, cDate.BorderColor.ToPlatform());
            // The radius is converted from dp to pixels, while BorderWidth goes to SetStroke as
            // pixels directly; at density 2.0 a radius of 6 becomes 12 px.
            gradientDrawable.SetCornerRadius(GetPixelsFromDP(nativeEntry.Context, Convert.ToSingle(cDate.CornerRadius)));

            nativeEntry.SetBackground(gradientDrawable);
            #endregion Borderless

            #region Make DatePickerTextBox not editable
            nativeEntry.KeyListener = null;
            nativeEntry.Enabled = cDate.IsEnabled;
            #endregion Make DatePickerTextBox not editable

            #region Clean The Picker Again
            // CleanCustomDate can set colours through validation, which re-enters this method
            // through the mapper.
            if (!cDate.isInitialized)
            {
                cDate.CleanCustomDate();
                nativeEntry.Text = cDate._placeHolderFormat;
            }
            #endregion Clean The Picker Again
        }

        internal static float GetPixelsFromDP(Android.Content.Context context, float valueInDp)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }
    }
}
