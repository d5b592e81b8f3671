// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.
// A drawn route is a Polyline: a stroke through a list of locations.

using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls.Maps;

public abstract class MapElement
{
    public Color StrokeColor { get; set; }

    public float StrokeWidth { get; set; }
}

public class Polyline : MapElement
{
    public IList<Location> Geopath { get; } = new List<Location>();
}
