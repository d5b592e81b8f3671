/*
 * Hooks the shared view mapper so that whenever a view's BorderColor or EditorColor is mapped, a
 * cEntry, cPicker, cEditor or cDatePicker gets its native Android styling rebuilt by the matching
 * handler helper. Views of any other type pass through both lambdas untouched. The two mappings
 * have identical bodies, so a change to either colour rebuilds the whole background.
 */
using Selridex.MobileApp.Helpers;

namespace Selridex.MobileApp.Handlers
{
    internal static class HandlerConfig
    {
        public static void RegisterHandlers()
        {
            #region Adjust Bordered Entry

            // The key matches the bindable property name on the custom controls, so
            // SetBorderColorKey re-enters here; a validation switch that sets both colours
            // therefore runs ConfigureHandler twice.
            Microsoft.Maui.Handlers.ViewHandler.ViewMapper.AppendToMapping("BorderColor", (handler, view) =>
            {
                if (view is cEntry)
                {
                    cEntryHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cPicker)
                {
                    cPickerHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cEditor)
                {
                    cEditorHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cDatePicker)
                {
                    cDatePickerHandler.ConfigureHandler(handler, view);
                    return;
                }

            });

            Microsoft.Maui.Handlers.ViewHandler.ViewMapper.AppendToMapping("EditorColor", (handler, view) =>
            {
                if (view is cEntry)
                {
                    cEntryHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cPicker)
                {
                    cPickerHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cEditor)
                {
                    cEditorHandler.ConfigureHandler(handler, view);
                    return;
                }

                if (view is cDatePicker)
                {
                    cDatePickerHandler.ConfigureHandler(handler, view);
                    return;
                }

            });
            #endregion Adjust Bordered Entry
        }
    }
}
