// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

using Android.Util;

namespace Android.Content
{
    public class Context
    {
        public Res.Resources Resources { get; } = new Res.Resources(new DisplayMetrics());
    }

    // A request to the system; the app only builds one from an action name.
    public class Intent
    {
        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Resources(DisplayMetrics displayMetrics)
        {
            DisplayMetrics = displayMetrics;
        }

        public DisplayMetrics DisplayMetrics { get; }
    }
}
