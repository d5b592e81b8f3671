namespace Selridex.MobileApp.Models.ServiceModels;

/// <summary>
/// Координаты офиса на карте
/// </summary>
/// <param name="id">Идентификатор записи</param>
/// <param name="zipcode">Почтовый индекс</param>
/// <param name="latitude">Широта</param>
/// <param name="longitude">Долгота</param>
public record OfficeLocation(int id, string zipcode, string latitude, string longitude);
