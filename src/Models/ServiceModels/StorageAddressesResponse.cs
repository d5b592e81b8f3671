/*
 * Response wrapper around a single StorageAddresses value, which holds one address string per
 * named country.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record StorageAddressesResponse(
        StorageAddresses addresses);

    /// <summary>
    /// The set of countries is fixed, so adding one means adding a parameter.
    /// </summary>
    public record StorageAddresses(
        string USA,
        string Greece,
        string Turkey,
        string Italy,
        string Poland,
        string Spain,
        string UK,
        string France);
}
