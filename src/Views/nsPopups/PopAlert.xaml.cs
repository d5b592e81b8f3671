/*
 * Shows a popup with a success or error icon and a message, which may be a resource key or literal
 * text. Tapping the backdrop or popup, or pressing back, closes every open popup. The optional
 * callback runs when the closing animation begins.
 */
using Mopups.Pages;
using System.Linq;
using System.Threading.Tasks;
using Selridex.MobileApp.Code;
using Selridex.MobileApp.Models;
using Mopups.Services;

namespace Selridex.MobileApp.Views.nsPopups;

public partial class PopAlert : PopupPage
{
	private Func<Task> _alertCloseCallback { get; set; }
	public PopAlert()
	{
		InitializeComponent();

		// Black at 0.6 alpha dims the page behind.
		BackgroundColor = new Color(0f, 0f, 0f, 0.6f);
	}

	public PopAlert(bool isError, string messageResource) : this()
	{
		loadData(isError, messageResource);

		imgBack.GestureRecognizers.AddTapRecognizerAsyncAction(closePopupTask);
		grdPopup.GestureRecognizers.AddTapRecognizerAsyncAction(closePopupTask);
	}

	public PopAlert(bool isError, string messageResource, Func<Task> alertCloseCallback) : this(isError, messageResource)
    {
		_alertCloseCallback = alertCloseCallback;
    }

	private void loadData(bool isError, string messageResource)
	{
		var iconSource = imgAlert.Source as FontImageSource;
		if (isError)
		{
			iconSource.Glyph = UtilitiesLocal.GetStringFromResources("_IconAlertError");
			iconSource.Color = UtilitiesLocal.GetColorFromResources("_AlertErrorColor");
		}
		else
		{
			iconSource.Glyph = UtilitiesLocal.GetStringFromResources("_IconAlertOk");
			iconSource.Color = UtilitiesLocal.GetColorFromResources("_AlertOkColor");
		}

		// Only the first language dictionary's keys are checked; a dynamic resource lets the label
		// follow language changes.
		if (StaticData.languageResources.First().Value.Keys.Contains(messageResource))
        {
			lblMessage.SetDynamicResource(Label.TextProperty, messageResource);
        }
		else
        {
			lblMessage.Text = messageResource;
        }
	}

    /// <summary>
    /// Pops all open popups, not just this one.
    /// </summary>
    private Task closePopupTask() => MopupService.Instance.PopAllAsync();

    protected override Task OnDisappearingAnimationBeginAsync()
    {
		// Not awaited, so the closing animation does not wait for the callback.
		_alertCloseCallback?.Invoke();
        return base.OnDisappearingAnimationBeginAsync();
    }

    private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
	{
		
	}

    protected override bool OnBackButtonPressed()
    {
        closePopupTask();
        // True stops the default back navigation.
        return true;
    }
}
