/*
 * Positional record linking a status route type id to a resource name and rank.
 */
#nullable enable
namespace Selridex.MobileApp.Models
{
    public record StatusName(
        int statusRouteTypeId,
        string statusResourceName,
        int rank
    );
}
