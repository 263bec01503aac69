/*
 * Mutable holder pairing an address string with its parent BIGAddressDB entry and its device,
 * environment, property and device-kind IDs.
 */
using BIG.Database.Classes;

namespace BIG.ETS.Import
{
    public class ReceiveAddress
    {
        public string              Address;
        public BIGAddressDB ParentAddress;

        public int DeviceID;
        public int IDDevKindFromDevice;

        public int EnvironmentID;
        public int PropertyID;

        /// <summary>
        /// The device-kind ID is the last parameter, after the property ID, unlike the field order
        /// above, so positional callers must follow this order.
        /// </summary>
        public ReceiveAddress(string _Address, BIGAddressDB _ParentAddress, int _DeviceID, int _EnvironmentID, int _PropertyID, int _IDDevKindFromDevice)
        {
            Address             = _Address;
            ParentAddress       = _ParentAddress;
            DeviceID            = _DeviceID;
            EnvironmentID       = _EnvironmentID;
            PropertyID          = _PropertyID;
            IDDevKindFromDevice = _IDDevKindFromDevice;
        }
    }
}
