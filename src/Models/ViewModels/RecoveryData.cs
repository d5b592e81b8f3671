/*
 * Immutable record carrying a mail, a code and a password as one value.
 */
namespace Selridex.MobileApp.Models.ViewModels;

public record RecoveryData(
    string Mail,
    string Code,
    string Password
);
