// Stand-in for the Mopups library (not served by NuGet): only the members this app calls.
// The app imports the namespace Mopups.PreBuilt but uses nothing from it; this type only
// makes the namespace exist.

namespace Mopups.PreBuilt;

internal static class NamespacePlaceholder
{
}
