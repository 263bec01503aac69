/*
 * Holds one license's data and is the object serialized to, and read back from, the JSON license
 * text. Its JSON constructor fills the timestamp, machine ID and the three keys. The remaining
 * properties are then set by name through their setters.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace BIG.Shared.Classes
{
    public class BIGLicensePlain
    {

        public int LicenseID { get; set; }

        public DateTime TimeGeneratedLicense { get; set; } = DateTime.MinValue;
        public string MachineID { get; set; } = "";
        public string UserName { get; set; } = "";
        public DateTime ExpirationDate { get; set; } = DateTime.MinValue;
        public string KeyRegistration { get; set; } = "";
        public string KeyVersion { get; set; } = "";
        public string KeyModules { get; set; } = "";


        /// <summary>
        /// Newtonsoft matches these parameter names to the JSON property names when reading a
        /// license.
        /// </summary>
        [JsonConstructor]
        public BIGLicensePlain(DateTime TimeGeneratedLicense, string MachineID, string KeyRegistration, string KeyVersion , string KeyModules)
        {
            this.TimeGeneratedLicense = TimeGeneratedLicense;
            this.MachineID = MachineID;
            this.KeyRegistration = KeyRegistration;
            this.KeyVersion = KeyVersion;
            this.KeyModules = KeyModules;
        }

        public BIGLicensePlain(DateTime TimeGeneratedLicense, string MachineID, string KeyRegistration)
        {
            this.TimeGeneratedLicense = TimeGeneratedLicense;
            this.MachineID = MachineID;
            this.KeyRegistration = KeyRegistration;
        }
        public BIGLicensePlain(string MachineID, string KeyRegistration)
        {
            // Takes local time, which later also names the license file; KeyVersion and KeyModules
            // stay empty.
            this.TimeGeneratedLicense = System.DateTime.Now;
            this.MachineID = MachineID;
            this.KeyRegistration = KeyRegistration;
        }

        public override string ToString()
        {
            // Leaves out LicenseID, UserName and ExpirationDate.
            return "Time: " + TimeGeneratedLicense.ToString() + "  Machine ID: " + MachineID + " KeyRegistration: " + KeyRegistration
                + " KeyVersion: " + KeyVersion + " KeyModule: " + KeyModules;
        }
    }
}
