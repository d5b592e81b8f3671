/*
 * Positional record carrying a customer's city id, zip, address details, mobile and phone numbers,
 * and optional birth date.
 */
#nullable enable
namespace Selridex.MobileApp.Models.ViewModels
{
    public record CustomerRegistration2Data(
        int CityId,
        string Zip,
        string Address,
        string AddressName,
        string Mobile,
        string Phone,
        DateTime? BirthDate
    );
}
