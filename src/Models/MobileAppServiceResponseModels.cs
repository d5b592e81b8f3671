/*
 * Positional records that wrap service-model objects and lists into response shapes; they carry
 * data only, with no logic. Record equality compares the List members by reference, not by
 * contents.
 */
using System.Collections.Generic;

namespace Selridex.MobileApp.Models
{
    // Data access service response models
    internal record userDataResponse(
        SessionInfo user,
        ServiceModels.CustomerInfo customerInfo,
        ServiceModels.CustomerBalanceInfo customerBalanceInfo,
        List<ServiceModels.CustomerAddress> customerAddresses,
        List<ServiceModels.ParcelInfo> customerParcels
    );
    /// <summary>
    /// Same customer info and balance pair as in userDataResponse, without the session, addresses
    /// or parcels.
    /// </summary>
    internal record CustomerInfoResponse(
        ServiceModels.CustomerInfo customerInfo,
        ServiceModels.CustomerBalanceInfo customerBalanceInfo
    );
    internal record CustomerAddressesResponse(
    List<ServiceModels.CustomerAddress> customerAddresses
    );
    internal record ParcelInfosResponse(
        List<ServiceModels.ParcelInfo> customerParcels
    );
    internal record PaymentMethodsResponse(
        List<ServiceModels.BankCardInfo> bankCardInfos
    );
    internal record PaymentResultResponse(
        ServiceModels.PaymentResult paymentResult
    );
    /// <summary>
    /// Holds a single page object rather than a list, unlike ParcelInfosResponse.
    /// </summary>
    internal record CustomerReceivedParcelInfosResponse(
        ServiceModels.CustomerReceivedParcelsPage customerReceivedParcels
    );
    /// <summary>
    /// Two independent lists; nothing here links a location to an address.
    /// </summary>
    internal record OfficeLocationsResponse(
        List<ServiceModels.OfficeLocation> officeLocations,
        List<ServiceModels.OfficeAddress> officeAddresses
    );
}
