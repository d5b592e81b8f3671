// Stand-in for MAUI members that exist only in MAUI's Android build (net10.0-android):
// Color.ToPlatform() and Platform.CurrentActivity. Only the members this app calls.

using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Platform
{
    public static class AndroidColorExtensions
    {
        public static Android.Graphics.Color ToPlatform(this Color color)
        {
            ArgumentNullException.ThrowIfNull(color);
            color.ToRgba(out byte r, out byte g, out byte b, out byte a);
            return new Android.Graphics.Color(r, g, b, a);
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatformExtensions
    {
        // The one activity of the stand-in phone.
        static readonly Android.App.Activity currentActivity = new Android.App.Activity();

        extension(Platform)
        {
            public static Android.App.Activity CurrentActivity => currentActivity;
        }
    }
}
