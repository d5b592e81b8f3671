/*
 * Positional record carrying customer names in En and Ge forms, personal number, company name and
 * code, and an isLegal integer.
 */
#nullable enable
namespace Selridex.MobileApp.Models.ViewModels
{
    public record CustomerRegistration1Data(
        string FirstNameEn,
        string LastNameEn,
        string FirstNameGe,
        string LastNameGe,
        string PersonalNo,
        string CompanyName,
        string CompanyCode,
        int isLegal
    );
}
