/*
 * Turns the Android EditText behind a cEditor into a borderless, keyboardless text view whose
 * content can be selected but not typed into. Its selection menu is cut down to a single Copy
 * entry and the insertion menu is suppressed, so paste options are not offered.
 */
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Selridex.MobileApp.Helpers;
using Android.Views.TextClassifiers;

namespace Selridex.MobileApp.Handlers
{
    internal static class cEditorHandler
    {
        internal static void ConfigureHandler(Microsoft.Maui.IViewHandler handler, Microsoft.Maui.IView view)
        {
            #region Borderless
            var cEditor = view as cEditor;
            var nativeEntry = handler.PlatformView as EditText;

            cEditor.BackgroundColor = Colors.Transparent;

            nativeEntry.SetPadding(0, 0, 0, 0);
            nativeEntry.Background = null;
            #endregion Borderless

            #region Make int Keyboardless
            // With no soft keyboard and InputType Null the field takes no typed input, while
            // SetTextIsSelectable keeps long-press selection working.
            nativeEntry.ShowSoftInputOnFocus = false;
            nativeEntry.SetTextIsSelectable(true);
            #endregion

            #region Make int NumberLess
            nativeEntry.InputType = InputTypes.Null;
            #endregion Make int NumberLess

            #region Disable Selection Menu
            nativeEntry.CustomSelectionActionModeCallback = new CustomSelectionActionModeCallback();
            nativeEntry.CustomInsertionActionModeCallback = new CustomInsertionActionModeCallback();
            #endregion Disable Selection Menu
        }

        internal class CustomSelectionActionModeCallback : Java.Lang.Object, ActionMode.ICallback
        {
            const int CopyId = Android.Resource.Id.Copy;

            /// <summary>
            /// Returning false leaves the click to the text view's own handling, so Copy still
            /// copies.
            /// </summary>
            public bool OnActionItemClicked(ActionMode m, IMenuItem i)
            {
                return false;
            }

            public bool OnCreateActionMode(ActionMode mode, IMenu menu)
            {
                return true;
            }

            public void OnDestroyActionMode(ActionMode mode)
            {
            }

            /// <summary>
            /// Keeps Copy with its system title and drops every other item; if the menu has no Copy
            /// item, reading TitleFormatted on the null result throws, the catch swallows it and
            /// the menu is left as built.
            /// </summary>
            public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
            {
                try
                {
                    var item = menu.FindItem(CopyId);
                    var title = item.TitleFormatted;

                    menu.Clear();
                    menu.Add(0, CopyId, 0, title);
                }
                catch
                {
                }

                return true;
            }
        }

        class CustomInsertionActionModeCallback : Java.Lang.Object, ActionMode.ICallback
        {
            /// <summary>
            /// Returning false cancels the insertion action mode, so no floating menu appears at
            /// the cursor.
            /// </summary>
            public bool OnCreateActionMode(ActionMode mode, IMenu menu)
            {
                return false;
            }


            public bool OnActionItemClicked(ActionMode m, IMenuItem i)
            {
                return false;
            }

            public bool OnPrepareActionMode(ActionMode mode, IMenu menu)
            {
                return true;
            }

            public void OnDestroyActionMode(ActionMode mode)
            {
            }
        }
    }
}
