/*
 * Immutable record wrapping a single AppResources value and nothing else.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record AppResourcesResult(
        AppResources resources
        );
}
