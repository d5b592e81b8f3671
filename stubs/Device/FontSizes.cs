// Stand-in for the phone's named font sizes (FontSize="Small" in XAML): the platform supplies them
// through MAUI's IFontNamedSizeService, which the plain net10.0 build leaves unregistered.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;

namespace Selridex.Device;

sealed class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Small => 14,
        NamedSize.Large => 22,
        NamedSize.Title => 24,
        NamedSize.Header => 14,
        NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        _ => 16,
    };
}
