namespace Selridex.MobileApp.Models.ServiceModels {
	/// <summary>
	/// Информация о состоянии отправления
	/// </summary>
	/// <param name="conditionId">Идентификатор состояния отслеживания отправления</param>
	/// <param name="exciseStatusId">Идентификатор статуса стадии прохождения отправлением таможни</param>
	public record ParcelConditionInfo(int? conditionId, int? exciseStatusId);
}
