/*
 * Immutable positional record bundling the office, city and product-category lists into one value.
 */
using Selridex.MobileApp.Models.ServiceModels;

#nullable enable
namespace Selridex.MobileApp.Models
{
    internal record CatalogDataResponse(
        List<Office> offices,
        List<City> cities,
        List<ProductCategory> productCategories
    );
}
