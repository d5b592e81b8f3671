/*
 * Replaces the background of the Android EditText behind a cPicker with a rounded rectangle filled
 * in EditorColor and outlined in BorderColor at BorderWidth pixels, rebuilt each time the view
 * mapper maps either colour.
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
    internal static class cPickerHandler
    {
        internal static void ConfigureHandler(IViewHandler handler, IView view)
        {
            #region Borderless
            var cPicker = view as cPicker;
            var nativeEntry = handler.PlatformView as EditText;

            cPicker.BackgroundColor = cPicker.EditorColor;

            GradientDrawable gradientDrawable = new GradientDrawable();

            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetColor(cPicker.EditorColor.ToPlatform());
            gradientDrawable.SetStroke(cPicker.BorderWidth, cPicker.BorderColor.ToPlatform());
            // CornerRadius is in dp and is converted to pixels first; BorderWidth in the line
            // above is passed unconverted.
            gradientDrawable.SetCornerRadius(GetPixelsFromDP(nativeEntry.Context, Convert.ToSingle(cPicker.CornerRadius)));

            nativeEntry.SetBackground(gradientDrawable);
            #endregion Borderless


        }

        /// <summary>
        /// Multiplies by the display density: 6 dp at density 1.5 gives 9 pixels.
        /// </summary>
        internal static float GetPixelsFromDP(Android.Content.Context context, float valueInDp)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }
    }
}
