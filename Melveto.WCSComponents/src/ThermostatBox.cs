/*
 * Builds the thermostat variant of ThermostatSummaryBox, passing false to the base and enabling
 * double buffering.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    public class ThermostatBox : ThermostatSummaryBox
    {
        public ThermostatBox(int NThermostat, bool TopLeftAddictionalHeaderVisible) : base(false, NThermostat, TopLeftAddictionalHeaderVisible)
        {
            this.DoubleBuffered = true;
        }
    }
}
