/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

# nullable disable
namespace Selridex.MobileApp.Resources.Lang;

public partial class LangGe : ResourceDictionary
{
    public LangGe()
    {
        // Without this call the dictionary stays empty.
        InitializeComponent();
    }
}
