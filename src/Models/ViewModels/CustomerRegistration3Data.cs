/*
 * Immutable positional record carrying a mail address, a code and a password.
 */
namespace Selridex.MobileApp.Models.ViewModels;

public record CustomerRegistration3Data(string Mail, string Code, string Password);
