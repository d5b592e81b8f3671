/*
 * Route record whose positional values are fixed, while RouteTypeID is assigned after construction
 * and is 0 until set.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record RouteInfo(
        int RouteID,
        TDate RouteDate,
        TDate VisitDate,
        string CountryCode,
        int? OfficeID)
    {
        public int RouteTypeID { get; set; }
    }
}
