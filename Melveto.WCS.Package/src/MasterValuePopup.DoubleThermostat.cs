/*
 * Declares a private three-value enum nested in the MasterValuePopup ribbon form, visible only
 * inside that class.
 */
#region Using directives

using BIG.Database.Classes;
using BIG.Database;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using BIG.Static;
using DevExpress.Utils;

#endregion;

namespace Melveto.WCS.Package
{
    public partial class MasterValuePopup : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private enum DoubleThermostat_Value
        {
            /// <summary>
            /// Without explicit numbers these take 0, 1 and 2 in order, so reordering members
            /// changes their integer values.
            /// </summary>
            ThermostatA,
            ThermostatB,
            ThermostatAB
        }
    }
}
