namespace Selridex.MobileApp.Models.ServiceModels {
	/// <summary>
	/// Офис
	/// </summary>
	/// <param name="OfficeID">Идентификатор офиса</param>
	/// <param name="CityID">Идентификатор города, в котором находится офис</param>
	/// <param name="OfficeIndex">Индекс офиса</param>
	public record Office(decimal OfficeID, int CityID, string OfficeIndex);
}
