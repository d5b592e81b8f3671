/*
 * Immutable record pairing a numeric customer type id with its name.
 */
namespace Selridex.MobileApp.Models.ViewModels;

public record CustomerType(
    int CustomerTypeId,
    string CustomerTypeName
);
