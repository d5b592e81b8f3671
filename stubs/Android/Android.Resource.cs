// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

namespace Android;

public sealed class Resource
{
    public sealed class Id
    {
        // android.R.id.copy, the Copy entry of a text selection menu.
        public const int Copy = 16908321;
    }
}
