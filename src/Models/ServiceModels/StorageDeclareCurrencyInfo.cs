/*
 * Immutable record pairing a decimal storage ID with a currency's ID and code.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record StorageDeclareCurrencyInfo(
        decimal storageDid,
        decimal currencyId,
        string currencyCode);
}
