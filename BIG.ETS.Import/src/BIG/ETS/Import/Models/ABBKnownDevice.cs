/*
 * Parses one known-device entry of semicolon-separated fields and orders entries by version. For
 * "DEVICETYPE_1A;3;5;5;7", the hex part after the underscore gives DeviceType 26 with an empty
 * AppProgram, the version is 3, and the properties are 5 and 7 with the duplicate dropped. A first
 * field without DEVICETYPE (matched case-insensitively) becomes AppProgram, with DeviceType 0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace BIG.ETS.Import.Models
{
    public class ABBKnownDevice : IComparable
    {
        public string AppProgram;
        public int Version;
        public int DeviceType;
        public List<int> Properties;
        public ABBKnownDevice(string KnownDevice) 
        {
            string[] splt = KnownDevice.Split(new char[] {';'});
            if (splt[0].ToUpper().Contains("DEVICETYPE")){
                this.DeviceType = Int32.Parse(splt[0].Split(new char[] { '_' })[1], System.Globalization.NumberStyles.HexNumber); 
                this.AppProgram = "";
            }else{
                this.AppProgram = splt[0];
                this.DeviceType = 0;
            }

            if (splt[1] == "*")
            {
                this.Version = 999; //higher value than any possible app version
            }
            else {
                this.Version = Convert.ToInt32(splt[1]);
            }

            this.Properties = new List<int>();
            for (int i = 2; i <= splt.GetUpperBound(0); i++) { 
                if (!this.Properties.Contains(Convert.ToInt32(splt[i]))){
                    this.Properties.Add(Convert.ToInt32(splt[i]));
                }
            }
        }

        /// <summary>
        /// Compares only Version, so "*" entries (999) sort after numbered ones; null or another
        /// type gives 1.
        /// </summary>
        public int CompareTo(object obj) 
        {
            int result = 1;

            if (obj != null && obj is ABBKnownDevice)
            {
                ABBKnownDevice otherKnown = obj as ABBKnownDevice;
                result = this.Version.CompareTo(otherKnown.Version);
            }

            return result;
        }

        /// <summary>
        /// Returns 1 when either argument is null; otherwise it delegates to CompareTo.
        /// </summary>
        public static int Compare(ABBKnownDevice x, ABBKnownDevice y) 
        {
            int result = 1;

            if (x != null && y != null) {
                result = x.CompareTo(y);
            }

            return result;
        }
    }
}
