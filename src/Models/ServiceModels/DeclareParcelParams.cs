/*
 * Bundles a parcel's tracking code, identifier, declared products, link and an optional currency
 * ID.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

public record DeclareParcelParams(string trackingCode,
                            string identifier,
                            List<ProductInfo> products,
                            string link,
                            decimal? currencyID
);
