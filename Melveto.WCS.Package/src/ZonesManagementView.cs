namespace Melveto.WCS.Package
{
	/// <summary>
	/// Enum per le differenti viste attive sullo zonesmanagement
	/// </summary>
	public enum ZonesManagementView
	{
		/// <summary>
		/// Undefined is -1, so TemperatureRoom gets 0 and the others follow in order.
		/// </summary>
		Undefined = -1,
		TemperatureRoom,
		TemperatureCommonArea,
		WindowRoom,
		WindowCommonArea,
		CleanRoom,
		CleanCommonArea,
		Presence,
		All,
		CustomEnvironment,
		TechnicalArea
	}
}
