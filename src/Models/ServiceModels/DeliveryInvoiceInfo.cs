/*
 * Describes one delivery payment invoice: number, integer price, pay and creation dates, and paid
 * status as an int.
 */
namespace Selridex.MobileApp.Models.ServiceModels;

public record DeliveryInvoiceInfo(int deliveryPaymentId,
                           string invoiceNo,
                           int price,
                           TDate payDate,
                           TDate createDate,
                           int paid);
