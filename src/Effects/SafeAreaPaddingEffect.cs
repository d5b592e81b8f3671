/*
 * Platform effect with empty attach and detach hooks; applying it leaves the element unchanged.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform;

namespace Selridex.MobileApp.Effects
{
    internal class SafeAreaPaddingEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
        }

        protected override void OnDetached()
        {

        }

    }
}
