/*
 * Adds a private two-value enum to the partial ThermostatPopup form.
 */
using DevExpress.XtraBars.Ribbon;

namespace Melveto.WCS.Package
{
	public partial class ThermostatPopup : RibbonForm
	{
		private enum ThermostatFancoilHandlingMode
		{
			ProportionalSpeed,
			ThreeSpeeds,
		}
	}
}
