namespace Selridex.MobileApp.ViewModels.nsStorageAddress
{
    /// <summary>
    /// The service's currency ids (ISO 4217 numbers), as a tariff plan's transp_cur_id gives them.
    /// </summary>
    public enum Currency
    {
        USD = 840,
        EUR = 978,
        GBP = 826,
    };
}
