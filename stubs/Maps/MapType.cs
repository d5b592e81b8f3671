// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.

namespace Microsoft.Maui.Maps;

public enum MapType
{
    Street,
}
