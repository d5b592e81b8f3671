using System.Text.Json.Serialization;
using Microsoft.Maui.Controls.Maps;

namespace Selridex.MobileApp.Models
{
    /// <summary>
    /// The parts of a Google Directions reply that the office map reads; the names follow the
    /// reply's snake_case members through the map page's naming policy.
    /// </summary>
    public class GoogleDirection
    {
        public string Status { get; set; }
        public List<Route> Routes { get; set; }
    }

    public class Route
    {
        public Bounds Bounds { get; set; }
        public List<Leg> Legs { get; set; }
        public OverviewPolyline OverviewPolyline { get; set; }
    }

    public class Leg
    {
        public Distance Distance { get; set; }
    }

    /// <summary>
    /// Text is the distance as shown to the user, Value the same distance in metres.
    /// </summary>
    public class Distance
    {
        public string Text { get; set; }
        public int Value { get; set; }
    }

    public class Bounds
    {
        public Location Northeast { get; set; }
        public Location Southwest { get; set; }
    }

    public class Location
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    /// <summary>
    /// The route line arrives encoded in Points; it is drawn twice, a wide outer line under a
    /// narrow inner one.
    /// </summary>
    public class OverviewPolyline
    {
        public string Points { get; set; }

        [JsonIgnore]
        public Polyline DirectionLineOuter => createLine(Color.FromArgb("#1A5FA8"), 12);

        [JsonIgnore]
        public Polyline DirectionLineInner => createLine(Color.FromArgb("#4A9CF0"), 6);

        Polyline createLine(Color color, float width)
        {
            Polyline polyline = new Polyline { StrokeColor = color, StrokeWidth = width };
            foreach (var point in decodePoints(Points))
                polyline.Geopath.Add(point);
            return polyline;
        }

        /// <summary>
        /// Google's encoded polyline: each coordinate is a zig-zag encoded difference from the
        /// previous one, in 1e-5 degrees, written in 5-bit chunks offset by 63.
        /// </summary>
        static List<Microsoft.Maui.Devices.Sensors.Location> decodePoints(string encoded)
        {
            var points = new List<Microsoft.Maui.Devices.Sensors.Location>();
            int index = 0, lat = 0, lng = 0;
            while (index < encoded.Length)
            {
                lat += nextValue(encoded, ref index);
                lng += nextValue(encoded, ref index);
                points.Add(new Microsoft.Maui.Devices.Sensors.Location(lat / 1e5, lng / 1e5));
            }
            return points;
        }

        static int nextValue(string encoded, ref int index)
        {
            int result = 0, shift = 0, chunk;
            do
            {
                chunk = encoded[index++] - 63;
                result |= (chunk & 0x1f) << shift;
                shift += 5;
            } while (chunk >= 0x20);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
