// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

namespace Android.Util;

public class DisplayMetrics
{
    // Pixels per density-independent pixel (1 on a 160 dpi screen).
    public float Density { get; set; } = 1f;
}

public enum ComplexUnitType
{
    Dip = 1,
}

public static class TypedValue
{
    // Converts a value in the given unit to pixels.
    public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
    {
        ArgumentNullException.ThrowIfNull(metrics);

        switch (unit)
        {
            case ComplexUnitType.Dip:
                return value * metrics.Density;
            default:
                throw new ArgumentOutOfRangeException(nameof(unit), unit, "Only Dip is supported by the stand-in.");
        }
    }
}
