/*
 * Code-behind for a XAML-defined resource dictionary.
 */
namespace Selridex.MobileApp.Resources.Lang;

public partial class LangRu : ResourceDictionary
{
	public LangRu()
	{
		// Loads the entries declared in the paired XAML markup.
		InitializeComponent();
	}
}
