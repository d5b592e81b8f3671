/*
 * Address input record; its cityId is a nullable decimal, unlike the string city_id in
 * CustomerAddress.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record CustomerAddressParams(        
        string identifier,
        string addressName,
        string address,
        decimal? cityId,
        string zip);
}
