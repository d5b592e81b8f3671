/*
 * Holds one bank card's data as a positional record, compared by value rather than by reference.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    /// <summary>
    /// Each parameter becomes an init-only property with exactly this name, lowercase first letter
    /// included.
    /// </summary>
    public record BankCardInfo(
        string bankCardId,
        string cardMaskedPan,
        BankCardType bankCardType,
        string cardExpiry,
        TDate validUntil,
        decimal customerId,
        bool isMain,
        bool isValid,
        string lastDigits);
}
