// Stand-in for the Mopups library (not served by NuGet): only the members this app calls.

namespace Mopups.Enums;

public enum MoveAnimationOptions
{
    Center,
}
