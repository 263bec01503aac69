/*
 * Serializable record for one entry of the DateTimeAlarm field, holding an address, an instance
 * GUID and a device description as strings that start empty.
 */
using System;

namespace BIG.Database.Classes
{
    
    /// <summary>
    /// Classe di utility: rappresenta una field dela tabella 'ReaderHolder', per il campo 'DateTimeAlarm'
    /// </summary>
    [Serializable]
    public class BIGReaderHolderDateTimeAlarmAddress
    {
        private string address = "";
        private string instanceGUID = "";
        private string deviceDescription = "";

        #region PROPRIETÀ

        public string Address
        {
            get { return address; }
            // Each setter stores the value after passing it through
            // Conversion.DelphiValueToString, so the getter returns the converted text rather than
            // exactly what was assigned.
            set
            {
                address = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string InstanceGUID
        {
            get { return instanceGUID; }
            set
            {
                instanceGUID = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }

        public string DeviceDescription
        {
            get { return deviceDescription; }
            set
            {
                deviceDescription = BIG.Static.Conversion.DelphiValueToString(value);
            }
        }
        #endregion


        public BIGReaderHolderDateTimeAlarmAddress()
        {
            
        }
    }
}
