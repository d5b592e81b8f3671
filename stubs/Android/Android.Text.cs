// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

namespace Android.Text;

[Flags]
public enum InputTypes
{
    // No text input at all.
    Null = 0,
    // Plain text, the default of a text field.
    ClassText = 1,
}

// Turns key presses into text; a text field without one cannot be typed into.
public interface IKeyListener
{
}
