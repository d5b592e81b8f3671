/*
 * Holds a customer's identity, contact and delivery details as a positional record, plus a
 * marketing-consent flag that is set after construction.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

internal record CustomerInfo(string personalNo,
                             string identifier,
                             string firstName,
                             string firstNameEn,
                             string lastName,
                             string lastNameEn,
                             string companyName,
                             string companyCode,
                             string email,
                             string mobile1,
                             string phone1,
                             TDate birthDate,
                             int courierServiceId,
                             string address,
                             int cityId)
{
    /// <summary>
    /// Not a constructor parameter, so it stays false unless assigned afterwards; record equality
    /// still compares it.
    /// </summary>
    public bool requestMarketingConfirmation { get; set; } = false;
}
