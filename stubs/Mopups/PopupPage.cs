// Stand-in for the Mopups library (not served by NuGet): only the members this app calls.
// PopupPage is the base class of the app's popups (Views/nsPopups) and the root element of their XAML.

using Mopups.Animations;

namespace Mopups.Pages;

public class PopupPage : ContentPage
{
    public static readonly BindableProperty AnimationProperty =
        BindableProperty.Create(nameof(Animation), typeof(ScaleAnimation), typeof(PopupPage));

    // Set from the popups' XAML. The stand-in keeps the values but plays no animation.
    public ScaleAnimation Animation
    {
        get => (ScaleAnimation)GetValue(AnimationProperty);
        set => SetValue(AnimationProperty, value);
    }

    // Called by MopupService just before the popup is closed; the app's popups override it.
    protected virtual Task OnDisappearingAnimationBeginAsync()
    {
        return Task.CompletedTask;
    }

    // A popup that does not handle the back button itself leaves it to whoever shows it,
    // which closes the popup (see MopupService).
    protected override bool OnBackButtonPressed()
    {
        return false;
    }

    internal Task RunDisappearingAnimationBeginAsync()
    {
        return OnDisappearingAnimationBeginAsync();
    }

    // Runs the page's appearing lifecycle (OnAppearing and the Appearing event).
    internal void Appear()
    {
        SendAppearing();
    }

    // Runs the page's disappearing lifecycle (OnDisappearing and the Disappearing event).
    internal void Disappear()
    {
        SendDisappearing();
    }
}
