// Stand-in for Mono.Android (no Android workload here): only the members this app calls.
// The activity does not start anything; it records what it was asked to open.

using Android.Content;

namespace Android.App;

public class Activity : Context
{
    readonly List<Intent> startedIntents = new List<Intent>();

    // Every intent passed to StartActivity, oldest first.
    public IReadOnlyList<Intent> StartedIntents => startedIntents.AsReadOnly();

    public void StartActivity(Intent intent)
    {
        ArgumentNullException.ThrowIfNull(intent);
        startedIntents.Add(intent);
    }
}
