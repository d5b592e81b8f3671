/*
 * Date sent in three forms: nullable DateTime, nullable tick count, and string.
 */
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels
{
    public record TDate(
        [property: JsonPropertyName("Value")] DateTime? DateValue,
        [property: JsonPropertyName("ticks")] long? DateTicks,
        [property: JsonPropertyName("str")] string DateString);
}
