/*
 * Declares a routing effect that carries a single settable isTop flag.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform;

namespace Selridex.MobileApp.Effects
{
    public class SafeAreaPadding : RoutingEffect
    {
        public SafeAreaPadding() { }

        public bool isTop { get; set; }
    }
}
