// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

namespace Android.Provider;

public sealed class Settings
{
    // Opens the system's location settings.
    public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
}
