/*
 * Immutable record of nine strings: name, address lines, city, state, zip, country and tel.
 */
namespace Selridex.MobileApp.Models.ViewModels
{
    public record StorageAddress(
        string name,
        string address1,
        string address1_1,
        string address2,
        string city,
        string state,
        string zip,
        string country,
        string tel
        );
}
