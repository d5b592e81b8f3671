/*
 * Shape of the declared-currency reply, read from the JSON key sdcurrencies.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record StorageDeclareCurrenciesResponse(
        [property: JsonPropertyName("sdcurrencies")] List<StorageDeclareCurrencyInfo> storageDeclareCurrencies);
}
