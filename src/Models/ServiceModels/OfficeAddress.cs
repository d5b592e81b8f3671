namespace Selridex.MobileApp.Models.ServiceModels;

/// <summary>
/// Адрес офиса
/// </summary>
/// <param name="id">Идентификатор записи</param>
/// <param name="lang">Язык</param>
/// <param name="name">Название</param>
/// <param name="address">Адрес</param>
/// <param name="workhours">Часы работы</param>
public record OfficeAddress(int id, string lang, string name, string address, string workhours);
