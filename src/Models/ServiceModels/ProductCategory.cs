/*
 * Immutable positional record of a category's decimal ID, code and three name variants, compared
 * by value.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record ProductCategory(
        decimal CategoryID,
        string CategoryCode,
        string CategoryName,
        string CategoryNameEN,
        string CategoryNameRU);
}
