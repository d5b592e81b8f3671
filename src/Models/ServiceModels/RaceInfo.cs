/*
 * Immutable record for one race: flight number and date, invoice, storage, and nullable parcel
 * count and weight.
 */
namespace Selridex.MobileApp.Models.ServiceModels
{
    public record RaceInfo(
        int raceID,
        string flightNo,
        int? parcelCount,
        TDate flightDate,
        int? grossWeight,
        string invoiceNo,
        Storage storageDid);
}
