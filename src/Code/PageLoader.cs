/*
 * Holds one settable Action per app page, so code can open a page without referencing the view
 * that supplies it. Each stays null until assigned, so invoking it first throws.
 */
using Selridex.MobileApp.Views;
using Mopups.Services;

namespace Selridex.MobileApp.Code
{
    public static class PageLoader
    {
        public static Action LoadParcelPage { get; set; }
        public static Action LoadNewParcelPage { get; set; }
        public static Action LoadParcelHistoryPage { get; set; }
        public static Action LoadOfficePage { get; set; }
        public static Action LoadAddressPage { get; set; }
        public static Action LoadStoragePage { get; set; }
        public static Action LoadPaymentsPage { get; set; }
        public static Action LoadLoginPage { get; set; }
        public static Action LoadMainPage { get; set; }
    }
}
