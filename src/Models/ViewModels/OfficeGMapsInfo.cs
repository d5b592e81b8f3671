/*
 * Immutable record holding one office's address and location together; its properties keep the
 * lowercase names officeAddress and officeLocation.
 */
using Selridex.MobileApp.Models.ServiceModels;

namespace Selridex.MobileApp.Models.ViewModels;

public record OfficeGMapsInfo(
    OfficeAddress officeAddress,
    OfficeLocation officeLocation
);
