// Stand-in for Mono.Android (no Android workload here): only the members this app calls.
// The activity does not start anything.

using Android.Content;

namespace Android.App;

public class Activity : Context
{
    public void StartActivity(Intent intent)
    {
        ArgumentNullException.ThrowIfNull(intent);
    }
}
