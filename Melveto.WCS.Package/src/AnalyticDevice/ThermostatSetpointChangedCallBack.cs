namespace Melveto.WCS.Package.AnalyticDevice
{
	/// <summary>
	/// Callback da invocare se il setpoint di uno stato box viene cambiato impostando una diversa modalità
	/// senza accettare il cambiamento di setpoint (es se clicco sulla pattern ventilata forzo la modalità come ventil ma rigetto il setpoint)
	/// </summary>
	internal delegate void ThermostatSetpointChangedCallBack();

}
