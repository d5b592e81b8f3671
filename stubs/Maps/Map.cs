// Stand-in for Microsoft.Maui.Controls.Maps (not served here): only the members this app calls.
// Nothing is drawn; the map keeps its pins, drawn elements and the region it was moved to.

using Microsoft.Maui.Maps;

namespace Microsoft.Maui.Controls.Maps;

public class Map : View
{
    public static readonly BindableProperty IsZoomEnabledProperty =
        BindableProperty.Create(nameof(IsZoomEnabled), typeof(bool), typeof(Map), true);

    public static readonly BindableProperty IsShowingUserProperty =
        BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

    public static readonly BindableProperty MapTypeProperty =
        BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

    MapSpan visibleRegion;

    public Map(MapSpan region)
    {
        MoveToRegion(region);
    }

    public bool IsZoomEnabled
    {
        get => (bool)GetValue(IsZoomEnabledProperty);
        set => SetValue(IsZoomEnabledProperty, value);
    }

    public bool IsShowingUser
    {
        get => (bool)GetValue(IsShowingUserProperty);
        set => SetValue(IsShowingUserProperty, value);
    }

    public MapType MapType
    {
        get => (MapType)GetValue(MapTypeProperty);
        set => SetValue(MapTypeProperty, value);
    }

    public IList<Pin> Pins { get; } = new List<Pin>();

    public IList<MapElement> MapElements { get; } = new List<MapElement>();

    // The region last moved to (the one given to the constructor until MoveToRegion is called).
    public MapSpan VisibleRegion => visibleRegion;

    public void MoveToRegion(MapSpan mapSpan)
    {
        ArgumentNullException.ThrowIfNull(mapSpan);
        visibleRegion = mapSpan;
        OnPropertyChanged(nameof(VisibleRegion));
    }
}
