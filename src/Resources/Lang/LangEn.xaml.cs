/*
 * Code-behind for a MAUI resource dictionary; InitializeComponent loads its XAML-defined entries.
 */
using Microsoft.Maui.Controls;

namespace Selridex.MobileApp.Resources.Lang
{
    public partial class LangEn : ResourceDictionary
    {
        public LangEn()
        {
            InitializeComponent();
        }
    }
}
