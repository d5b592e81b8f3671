/*
 * Mutable record grouping three registration step records, each null until its property is set.
 */
namespace Selridex.MobileApp.Models.ViewModels
{
    public record CustomerRegistrationData
    {
        public CustomerRegistration1Data? customerRegistration1 { get; set; }
        public CustomerRegistration2Data? customerRegistration2 { get; set; }
        public CustomerRegistration3Data? customerRegistration3 { get; set; }
    }
}
