/*
 * Plain holder that pairs a receive address string with its parent BIGAddressDB record and with
 * the device, environment, property and device-kind ids, all supplied together through the
 * constructor.
 */
using BIG.Database.Classes;

namespace BIG.ETS.Import.Models
{
    public class ReceiveAddress
    {
        public string Address;

        public BIGAddressDB ParentAddress;

        public int DeviceID;

        public int IDDevKindFromDevice;

        public int EnvironmentID;

        public int PropertyID;

        public ReceiveAddress(string _Address, BIGAddressDB _ParentAddress, int _DeviceID, int _EnvironmentID, int _PropertyID, int _IDDevKindFromDevice) {
            Address = _Address;
            ParentAddress = _ParentAddress;
            DeviceID = _DeviceID;
            EnvironmentID = _EnvironmentID;
            PropertyID = _PropertyID;
            IDDevKindFromDevice = _IDDevKindFromDevice;
        }
    }
}
