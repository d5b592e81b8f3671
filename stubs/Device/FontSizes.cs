// Stand-in for the phone's named font sizes (MAUI's Android FontNamedSizeService): XAML such as
// FontSize="Small" asks this service, which plain net10.0 leaves unimplemented.
#pragma warning disable CS0612 // NamedSize and its service are obsolete, but FontSizeConverter still asks for them
using Microsoft.Maui.Controls.Internals;

namespace Selridex.Device;

public sealed class PhoneFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body or NamedSize.Subtitle => 16,
        NamedSize.Caption => 12,
        NamedSize.Title => 24,
        NamedSize.Header => 96,
        _ => 14,   // Default, Small
    };
}
