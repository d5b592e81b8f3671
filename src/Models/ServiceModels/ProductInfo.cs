/*
 * Mutable class with settable properties for a product's category, two descriptions and a
 * whole-number price, compared by reference, unlike the records.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public class ProductInfo
    {
        /// <summary>
        /// Nullable, so a product can have no category ID.
        /// </summary>
        public decimal? categoryId { get; set; }
        public string categoryCode { get; set; }
        public string description { get; set; }
        public string descriptionEn { get; set; }
        public int price { get; set; }
    }
}
