/*
 * Code-behind for the app's theme resource dictionary; InitializeComponent loads its XAML-defined
 * entries.
 */
using Microsoft.Maui.Controls;

namespace Selridex.MobileApp.Resources.Styles
{
    public partial class SelridexMainTheme : ResourceDictionary
    {
        public SelridexMainTheme()
        {
            InitializeComponent();
        }
    }
}
