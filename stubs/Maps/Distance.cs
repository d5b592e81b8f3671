// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.

namespace Microsoft.Maui.Maps;

public readonly struct Distance
{
    public Distance(double meters)
    {
        Meters = meters;
    }

    public double Meters { get; }

    public double Kilometers => Meters / 1000;

    public static Distance FromMeters(double meters) => new Distance(meters);

    public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
}
