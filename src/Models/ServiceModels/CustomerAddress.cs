/*
 * Record for a customer address, with every field, including IDs and the is_main flag, held as a
 * string.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record CustomerAddress(
        string id,
        string user_id,
        string city_id,
        string zip,
        string address,
        string title,
        string is_main);
}
