/*
 * Holds one thermostat row for a grid, together with its master settings. Its comfort mode
 * commands are stored as text labels: numbers 1 to 4 are mapped to Comfort, Standby, Economy and
 * Off/Protection.
 */
using BIG.Static;
using BIG.Static.Enum;
using System;

namespace BIG.Database.WCS.GridElements
{
    public class WCSThermostatGridElement
    {
        public ThermostatAB AB { get; set; }
        public int Id { get; set; } = -1;
        public string DeviceDescription { get; set; } = "";
        public int IdEnvironment { get; set; } = -1;
        public int IdStatebox { get; set; } = -1;

        public bool MasterManaged { get; set; }
        public bool MasterRestoreSepointCheckout { get; set; }
        public bool MasterRestoreModeCheckout { get; set; }

        public string Nroom { get; set; } = "";
        public string AssociatedMasters { get; set; } = "";


        public int DefaultMaster { get; set; } = -1;
        private string _commandOn = "";
        public string CommandOn
        {
            get
            {
                return _commandOn;
            }
            set
            {
                // Empty or out-of-range input falls back to 1. For example, "3" gives "Economy"
                // and "9" gives "Comfort".
                _commandOn = CommandIntToStr(value, 1);
            }
        }
        private string _commandOff = "";
        public string CommandOff
        {
            get
            {
                return _commandOff;
            }
            set
            {
                // The fallback here is 4, so an empty value gives "Off/Protection".
                _commandOff = CommandIntToStr(value, 4);
            }
        }
        /// <summary>
        /// Builds a comma-separated list, for example 5 then 7 gives "5, 7". IDs of 0 or less are
        /// skipped, and duplicates are not checked.
        /// </summary>
        public void AddAssociatedMaster(int MasterID)
        {
            if (MasterID > 0)
            {
                if (AssociatedMasters == "")
                {
                    AssociatedMasters += MasterID.ToString();
                }
                else
                {
                    AssociatedMasters += String.Format(", {0}", MasterID);
                }
            }
        }

        /// <summary>
        /// Text that is not numeric makes Convert.ToInt32 throw, and a null command throws at Trim.
        /// </summary>
        public String CommandIntToStr(String command, int defaultCommand)
        {
            String ret = null;
            int c = defaultCommand;
            if (!command.Trim().Equals(""))
            {
                c = Convert.ToInt32(command);
            }
            if ((c < 1) || (c > 4))
            {
                c = defaultCommand;
            }
            switch (c)
            {
                case 1:
                    ret = "Comfort";
                    break;
                case 2:
                    ret = "Standby";
                    break;
                case 3:
                    ret = "Economy";
                    break;
                case 4:
                    ret = "Off/Protection";
                    break;
            }
            return ret;
        }
    }

}
