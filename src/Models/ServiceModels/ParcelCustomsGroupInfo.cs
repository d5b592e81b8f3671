namespace Selridex.MobileApp.Models.ServiceModels;
/// <summary>
/// Информация о таможенном группировочном отправлении
/// </summary>
/// <param name="GroupParcelId">Идентификатор таможенного группировочного отправления</param>
/// <param name="isRequested">Необходимость уведомления о запрашивании информации</param>
/// <param name="isCustomsCleared">Прошло таможенное оформление</param>
/// <param name="isPaid">Оплата отправления</param>
/// <param name="DeclarationInvoice">Номер инвойса (декларации)</param>
/// <param name="DeclarationInvoiceDate">Дата инвойса (декларации)</param>
/// <param name="isUploadedIdentityFront">Передняя сторона документа, который удостоверяет личность</param>
/// <param name="isUploadedIdentityBack">Обратная сторона документа, который удостоверяет личность</param>
/// <param name="isUploadedIdentityLegal">Документ, подтверждающий законное представительство, если получатель заполняет декларацию</param>
/// <param name="isUploadedLegalAssurance">Копия доверенности, если таможенную декларацию заполняет представитель получателя внутри страны назначения по доверенности получателя</param>
/// <param name="DeclarationPrice">Стоимость инвойса (декларации)</param>
public record ParcelCustomsGroupInfo(
	decimal GroupParcelId, bool isRequested, bool isCustomsCleared, bool isPaid, string DeclarationInvoice, TDate DeclarationInvoiceDate,
	bool isUploadedIdentityFront, bool isUploadedIdentityBack, bool isUploadedIdentityLegal, bool isUploadedLegalAssurance, decimal? DeclarationPrice);
