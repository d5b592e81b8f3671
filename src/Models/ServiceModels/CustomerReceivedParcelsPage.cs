/*
 * Carries one page of a customer's received parcels along with paging counts.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

public class CustomerReceivedParcelsPage
{
    public List<ParcelInfo> parcels { get; set; }
    public int pageNum { get; set; }
    public int pageCount { get; set; }
    public int parcelsTotalCount { get; set; }
}
