// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.

using Microsoft.Maui.Devices.Sensors;

namespace Microsoft.Maui.Controls.Maps;

public enum PinType
{
    Place,
}

public class Pin
{
    public string Label { get; set; }

    public PinType Type { get; set; }

    public Location Location { get; set; }
}
