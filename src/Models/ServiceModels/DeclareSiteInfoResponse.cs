/*
 * Wraps a list of sites; record equality compares the list reference, not its items.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

public record DeclareSiteInfoResponse(List<DeclareSiteInfo> declareSiteInfos);
