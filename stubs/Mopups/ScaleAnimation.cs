// Stand-in for the Mopups library (not served by NuGet): only the members this app calls.
// The popups' XAML sets these values; the stand-in keeps them and plays no animation.

using System.ComponentModel;
using System.Globalization;
using Mopups.Enums;

namespace Mopups.Animations;

public class ScaleAnimation
{
    public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;
    public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;

    public double ScaleIn { get; set; } = 1;
    public double ScaleOut { get; set; } = 1;

    public uint DurationIn { get; set; }
    public uint DurationOut { get; set; }

    // See EasingNameConverter for why the converter is named here.
    [TypeConverter(typeof(EasingNameConverter))]
    public Easing EasingIn { get; set; } = Easing.Linear;

    [TypeConverter(typeof(EasingNameConverter))]
    public Easing EasingOut { get; set; } = Easing.Linear;

    public bool HasBackgroundAnimation { get; set; }
}

// Turns an easing name from XAML ("SinOut") into the Easing, using MAUI's own converter.
// It is named on the properties because the XAML compiler of Microsoft.Maui.Controls 10.0.100
// on net10.0 fails on Easing values with its built-in converter ("Value cannot be null.
// (Parameter 'type')"); with this converter the value is converted when the page loads.
public class EasingNameConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        return new Microsoft.Maui.Converters.EasingTypeConverter().ConvertFromInvariantString((string)value);
    }
}
