/*
 * Shows the session's declare sites as a searchable list ranked by rating, and hands the tapped
 * site's name back to the caller. The constructor fills the list unfiltered, each search-text
 * change refilters it, and a tap invokes closeCallback and then closes the popups.
 */
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models.ServiceModels;
using Mopups.Services;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Selridex.MobileApp.Views.nsPopups;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PopDeclareSites : Mopups.Pages.PopupPage
{
    public Action<string> closeCallback { get; set; }
    public PopDeclareSites()
    {
        InitializeComponent();
        BackgroundColor = new Color(0, 0, 0, 0.6f);
        imgBack.GestureRecognizers.AddTapRecognizerAsyncAction(closePopupTask);

        // An empty key matches every site, so the popup opens with the 50 highest-rated.
        loadData(string.Empty);
    }

    private void loadData(string key)
    {
        // Trimmed, case-insensitive substring match: key " Par " matches "Paris". The results are
        // sorted by rating, highest first, and capped at 50.
        var list = StaticData.userSession.declareSiteInfos
            .Where(x => key.IsEmpty() || x.name.ToLower().Contains(key.Trim().ToLower()))
            .OrderByDescending(o => o.rating).Take(50).ToList();
        lstSites.ItemsSource = list;
    }

    /// <summary>
    /// Pops every popup on the Mopups stack, not just this one.
    /// </summary>
    private async Task closePopupTask() => await MopupService.Instance.PopAllAsync();
    protected override async Task OnDisappearingAnimationBeginAsync()
    {
        await base.OnDisappearingAnimationBeginAsync();
    }

    protected override bool OnBackButtonPressed()
    {
        closePopupTask();
        // Returning true consumes the back press so that closing goes through closePopupTask.
        return true;
    }

    private async void lstSites_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        if (e.Item == null)
            return;

        DeclareSiteInfo item = e.Item as DeclareSiteInfo;

        //Close popup
        closeCallback?.Invoke(item.name);

        await closePopupTask();
    }

    private void txtSenderName_TextChanged(object sender, TextChangedEventArgs e)
    {
        string key = e.NewTextValue;
        loadData(key);
    }
}
