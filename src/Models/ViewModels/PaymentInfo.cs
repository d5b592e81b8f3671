/*
 * Immutable record grouping payment org, integer amount, transaction type and card hash.
 */
namespace Selridex.MobileApp.Models.ViewModels
{
    public record PaymentInfo(
        PaymentOrg PaymentOrg,
        int Amount,
        TransactionType TransactionType,
        string CardHashId
        );
}
