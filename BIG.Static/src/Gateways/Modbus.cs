/*
 * Holds the Modbus gateway service name and the element and attribute names for its address,
 * device and polling description. The elements come in plural and singular pairs,
 * ADDRESSES/ADDRESS and DEVICES/DEVICE.
 */
namespace BIG.Static.Gateways
{
    public static class Modbus
    {
        public const string NAME_SERVICE_MODBUS = "srvBIGModbusGateway";

        public const string ADDRESSES_ELEMENT = "ADDRESSES";

        public const string ADDRESS_ELEMENT = "ADDRESS";
        public const string DEVICES_ELEMENT = "DEVICES";
        public const string DEVICE_ELEMENT = "DEVICE";

        /// <summary>
        /// ID and DEV are different attributes, and so are the ADDRESS element and the A attribute.
        /// Most per-address attributes are stored under short codes such as MS, ML and RF, so reads
        /// and writes must use those exact strings.
        /// </summary>
        public const string ID_ATTRIBUTE = "ID";
        public const string PHYSICAL_ADDRESS_ATTRIBUTE = "PHYSICAL_ADDRESS";
        public const string INSTANCEGUID_ATTRIBUTE = "INSTANCEGUID";
        public const string SUPPORT_ATTRIBUTE = "SUPPORT";
        public const string MEMORY_START_ATTRIBUTE = "MS";
        public const string MEMORY_LENGTH_ATTRIBUTE = "ML";
        public const string READ_FUNCTION_ATTRIBUTE = "RF";
        public const string ID_DEVICE_ATTRIBUTE = "DEV";
        public const string HILEVELDATAFORMAT_ATTRIBUTE = "HLDF";
        public const string SIGNED_ATTRIBUTE = "S";
        public const string REVERSEBLOCK_ATTRIBUTE = "RB";
        public const string FACTOR_ATTRIBUTE = "F";
        public const string OFFSET_ATTRIBUTE = "O";
        public const string BIT_FROM_ATTRIBUTE = "BS";
        public const string BIT_LENGTH_ATTRIBUTE = "BL";
        public const string ADDRESS_ATTRIBUTE = "A";

        /// <summary>
        /// Polling, Enabled and Delay are mixed case, unlike the upper-case names above, and must
        /// be matched as written.
        /// </summary>
        public const string POLLING_ELEMENT = "Polling";
        public const string ENABLED_ATTRIBUTE = "Enabled";
        public const string DELAY_ATTRIBUTE = "Delay";
    }
}
