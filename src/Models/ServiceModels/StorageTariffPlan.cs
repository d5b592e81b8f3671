/*
 * Maps one tariff-to-storage-zone row: record and tariff ids, zone as Storage, transport price as
 * an integer, and an optional currency id.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    internal record StorageTariffPlan(
        [property: JsonPropertyName("tariff_storezone_id")] int StorageTariffPlanId,
        [property: JsonPropertyName("tariff_id")] int TariffPlanId,
        [property: JsonPropertyName("storezone")] Storage StorageDid,
        [property: JsonPropertyName("transp_price")] int TransportationPrice,
        [property: JsonPropertyName("transp_cur_id")] int? TransportationCurrency);
}
