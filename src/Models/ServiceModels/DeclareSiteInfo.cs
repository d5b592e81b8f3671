/*
 * Describes one site by id, name and integer rating, compared by value.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

public record DeclareSiteInfo(int id,
                       string name,
                       int rating);
