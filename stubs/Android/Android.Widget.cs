// Stand-in for Mono.Android (no Android workload here): only the members this app calls.
// EditText is the native text field behind MAUI's Entry, Editor, Picker and DatePicker on
// Android; the stand-in stores what the app's handlers set on it.

using Android.Content;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views;

namespace Android.Widget;

public class EditText
{
    public EditText(Context context)
    {
        ArgumentNullException.ThrowIfNull(context);
        Context = context;
    }

    public Context Context { get; }

    public Drawable Background { get; set; }

    // A text field starts with a key listener; setting it to null stops typing.
    public IKeyListener KeyListener { get; set; } = new TextKeyListener();

    public bool Enabled { get; set; } = true;

    public string Text { get; set; } = string.Empty;

    public InputTypes InputType { get; set; } = InputTypes.ClassText;

    public bool ShowSoftInputOnFocus { get; set; } = true;

    public bool IsTextSelectable { get; private set; }

    public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }

    public ActionMode.ICallback CustomInsertionActionModeCallback { get; set; }

    // In pixels.
    public int PaddingLeft { get; private set; }
    public int PaddingTop { get; private set; }
    public int PaddingRight { get; private set; }
    public int PaddingBottom { get; private set; }

    public void SetBackground(Drawable background)
    {
        Background = background;
    }

    public void SetPadding(int left, int top, int right, int bottom)
    {
        PaddingLeft = left;
        PaddingTop = top;
        PaddingRight = right;
        PaddingBottom = bottom;
    }

    public void SetTextIsSelectable(bool selectable)
    {
        IsTextSelectable = selectable;
    }

    // The key listener a text field has until the app removes it.
    class TextKeyListener : IKeyListener
    {
    }
}
