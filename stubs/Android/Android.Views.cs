// Stand-in for Mono.Android (no Android workload here): only the members this app calls.

using Java.Lang;

namespace Android.Views
{
    // The menu shown over selected text (Copy, Paste, ...).
    public abstract class ActionMode
    {
        public interface ICallback
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);

            bool OnCreateActionMode(ActionMode mode, IMenu menu);

            void OnDestroyActionMode(ActionMode mode);

            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);

        void Clear();

        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);
    }

    public interface IMenuItem
    {
        ICharSequence TitleFormatted { get; }
    }
}

// Imported by the app but not used; this type only makes the namespace exist.
namespace Android.Views.TextClassifiers
{
    internal static class NamespacePlaceholder
    {
    }
}
