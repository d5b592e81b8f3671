// Stand-in for the phone's location service: always at one fixed place (central Tbilisi by default).
using Microsoft.Maui.Devices.Sensors;

namespace Selridex.Device;

public sealed class PhoneGeolocation : IGeolocation
{
    public Location Location { get; set; } = new(41.6938, 44.8015) { Timestamp = DateTimeOffset.Now };
    public Task<Location> GetLastKnownLocationAsync() => Task.FromResult(Location);
    /// <summary>
    /// Ignores the request and token and returns the fixed place at once, unlike MAUI, which
    /// queries the device.
    /// </summary>
    public Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken) => Task.FromResult(Location);
    public bool IsListeningForeground { get; private set; }
    public bool IsEnabled => true;
    public event EventHandler<GeolocationLocationChangedEventArgs> LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs> ListeningFailed;
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request)
    {
        IsListeningForeground = true;
        LocationChanged?.Invoke(this, new GeolocationLocationChangedEventArgs(Location));
        return Task.FromResult(true);
    }
    public void StopListeningForeground() { IsListeningForeground = false; _ = ListeningFailed; }
}
