/*
 * Immutable positional records carry a parcel's tracking, measurements, pricing, delivery and
 * route data, and the outcome of a payment.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Selridex.MobileApp.Models.ServiceModels;

/// <summary>
/// Properties keep the parameter casing exactly as written, such as pessWeight beside GPostWeight;
/// record value equality compares the List members by reference, not by their contents.
/// </summary>
public record ParcelInfo(int parcelId, string trackingCode, string postCode, string identifier, int? pessWeight, int? GPostWeight, decimal? GPostParcelHeight, decimal? GPostParcelWidth, decimal? GPostParcelLength, int? GPostVolumeWeight, int? transportationPrice, int? onlyTransportationPrice, int? payed, int? insured, int? raceId, Storage? StorageDid, RaceInfo race, string address, int? homeDelivery, int curierServiceId, List<DeliveryInvoiceInfo> deliveryInvoices, List<ProductInfo> products, string link, int? price, string priceText, int? currency, ParcelConditionInfo parcelCondition, bool isRegistered, ParcelCustomsGroupInfo parcelCustomsGroupInfo, RouteInfo LastRoute, List<RouteInfo> Routes);

public record PaymentResult(bool success, string description);
