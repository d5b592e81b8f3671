/*
 * Immutable record holding all registration fields as positional properties, compared by value.
 */
namespace Selridex.MobileApp.Models.ViewModels;

/// <summary>
/// BirthDate is kept as a string and isLegal as an int, with isLegal's lowercase name kept as the
/// property name.
/// </summary>
public record RegistrationData(
    string FirstNameEn,
    string LastNameEn,
    string FirstNameGe,
    string LastNameGe,
    string PersonalNo,
    string BirthDate,
    int CityId,
    string Zip,
    string Address,
    string AddressName,
    string Mobile,
    string Phone,
    string Mail,
    string Code,
    string Password,
    string CompanyName,
    string CompanyCode,
    int isLegal
);
