/*
 * Gives the Android EditText behind a cEntry a rounded rectangle background built from the entry's
 * EditorColor fill, BorderColor outline, BorderWidth stroke and CornerRadius. It is invoked from
 * the shared view mapper, so each change of either colour, such as a validation state switch,
 * replaces the drawable.
 */
using Selridex.MobileApp.Helpers;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls.Platform;
using Android.Graphics.Drawables;
using Android.Util;
using EditText = Android.Widget.EditText;
using IView = Microsoft.Maui.IView;

namespace Selridex.MobileApp.Handlers
{
    internal static class cEntryHandler
    {
        internal static void ConfigureHandler(IViewHandler handler, IView view)
        {
            #region Borderless
            var cEntry = view as cEntry;
            var nativeEntry = handler.PlatformView as EditText;

            cEntry.BackgroundColor = cEntry.EditorColor;

            GradientDrawable gradientDrawable = new GradientDrawable();

            gradientDrawable.SetShape(ShapeType.Rectangle);
            gradientDrawable.SetColor(cEntry.EditorColor.ToPlatform());
            gradientDrawable.SetStroke(cEntry.BorderWidth, cEntry.BorderColor.ToPlatform());
            gradientDrawable.SetCornerRadius(GetPixelsFromDP(nativeEntry.Context, Convert.ToSingle(cEntry.CornerRadius)));

            nativeEntry.SetBackground(gradientDrawable);
            #endregion Borderless
        }

        /// <summary>
        /// Scales a dp value by the display density; with density 3.0, a radius of 7 becomes 21
        /// pixels.
        /// </summary>
        internal static float GetPixelsFromDP(Android.Content.Context context, float valueInDp)
        {
            DisplayMetrics displayMetrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, displayMetrics);
        }
    }
}
