// Stand-in for the Mopups library (not served by NuGet): only the members this app calls.
// MopupService keeps the stack of open popups and runs their lifecycle. Nothing is drawn:
// whoever shows the screen reads PopupStack (the last item is the popup on top).

using Mopups.Pages;

namespace Mopups.Services;

public class MopupService
{
    public static MopupService Instance { get; } = new MopupService();

    readonly List<PopupPage> popupStack = new List<PopupPage>();

    // Popups whose closing has begun; they are still on the stack until it ends.
    readonly HashSet<PopupPage> closing = new HashSet<PopupPage>();

    // The open popups, bottom first; the last one is on top.
    public IReadOnlyList<PopupPage> PopupStack => popupStack.AsReadOnly();

    // The animate flag is accepted as in the library; the stand-in plays no animation.
    public Task PushAsync(PopupPage page, bool animate = true)
    {
        ArgumentNullException.ThrowIfNull(page);

        if (popupStack.Contains(page))
            throw new InvalidOperationException("The popup is already open.");

        // A popup is shown over the window, so it is parented to it: resource lookups then go
        // through the window to the application, and MAUI sends Appearing to pages in a window.
        page.Parent = Application.Current?.Windows.FirstOrDefault();

        popupStack.Add(page);
        page.Appear();
        return Task.CompletedTask;
    }

    // Closes the popup on top. Does nothing when no popup is open.
    public Task PopAsync(bool animate = true)
    {
        PopupPage top = popupStack.LastOrDefault(page => !closing.Contains(page));
        if (top == null)
            return Task.CompletedTask;

        return CloseAsync(top);
    }

    // Closes every open popup, the top one first.
    public async Task PopAllAsync(bool animate = true)
    {
        List<PopupPage> pages = popupStack.Where(page => !closing.Contains(page)).ToList();
        pages.Reverse();

        foreach (PopupPage page in pages)
        {
            await CloseAsync(page);
        }
    }

    async Task CloseAsync(PopupPage page)
    {
        closing.Add(page);
        try
        {
            await page.RunDisappearingAnimationBeginAsync();
            page.Disappear();
        }
        finally
        {
            popupStack.Remove(page);
            closing.Remove(page);
        }
    }
}
