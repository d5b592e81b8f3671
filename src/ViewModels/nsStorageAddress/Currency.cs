namespace Selridex.MobileApp.ViewModels.nsStorageAddress
{
    /// <summary>
    /// The service's currency ids, as a tariff plan's transp_cur_id gives them.
    /// </summary>
    public enum Currency
    {
        USD = 1,
        EUR = 2,
        GBP = 3,
    };
}
