// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.
// A map region: a centre and how many degrees of latitude and longitude it shows.

using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Maps;

public class MapSpan
{
    // Length of one degree of latitude (and of longitude at the equator).
    const double KilometersPerDegree = 111.32;

    public MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
    {
        ArgumentNullException.ThrowIfNull(center);
        Center = center;
        LatitudeDegrees = Math.Min(latitudeDegrees, 90);
        LongitudeDegrees = Math.Min(longitudeDegrees, 180);
    }

    public Location Center { get; }

    public double LatitudeDegrees { get; }

    public double LongitudeDegrees { get; }

    // How far the span reaches from the centre: half of its narrower side.
    public Distance Radius
    {
        get
        {
            double latitudeKilometers = LatitudeDegrees * KilometersPerDegree;
            double longitudeKilometers = LongitudeDegrees * KilometersPerDegree * Math.Cos(Center.Latitude * Math.PI / 180);
            return Distance.FromKilometers(Math.Min(latitudeKilometers, longitudeKilometers) / 2);
        }
    }

    // The span that reaches the radius from the centre in each direction, so it is two radii
    // across. A degree of longitude gets shorter away from the equator, by cos(latitude).
    public static MapSpan FromCenterAndRadius(Location center, Distance radius)
    {
        ArgumentNullException.ThrowIfNull(center);

        double latitudeDegrees = 2 * radius.Kilometers / KilometersPerDegree;

        double cosLatitude = Math.Cos(center.Latitude * Math.PI / 180);
        // Near the poles a degree of longitude is almost nothing long; keep the division finite.
        cosLatitude = Math.Max(cosLatitude, 1e-6);
        double longitudeDegrees = latitudeDegrees / cosLatitude;

        return new MapSpan(center, latitudeDegrees, longitudeDegrees);
    }
}
