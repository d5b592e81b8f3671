namespace Selridex.MobileApp.Views.nsControls
{
    /// <summary>
    /// A running indicator over the page; it shows until the page hides it after loading.
    /// </summary>
    public class CustomLoadingPanel : ContentView
    {
        public CustomLoadingPanel()
        {
            Content = new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center };
        }
    }
}
