/*
 * Immutable record pairing a TransactionType value with a name string.
 */
namespace Selridex.MobileApp.Models.ViewModels
{
    public record TransactionTypeInfo(
        TransactionType TransactionType,
        string TransactionTypeName
        );
}
