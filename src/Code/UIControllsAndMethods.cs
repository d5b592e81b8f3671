/*
 * Holds per-session page references and async callbacks that views register. StaticData.language
 * invokes the two language-related callbacks with null checks, so any left unset are skipped.
 */
using Selridex.MobileApp.Views;
using Microsoft.Maui.Controls;

namespace Selridex.MobileApp.Code
{
    public class UIControllsAndMethods
    {
        public AppShell rootPage { get; set; }
        public INavigation mainPageNavigation { get; set; }
        public Func<Task> setMasterPageDataTask { get; set; }
        public Func<Task> setLanguageColorsTask { get; set; }
        public Func<Task> bindOfficesSourceTask { get; set; }
    }
}
