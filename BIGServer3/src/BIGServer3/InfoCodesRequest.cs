/*
 * Request codes fill 5000 to 5009 (0x1388 to 0x1391) and use each value once. Members are listed
 * by name, not by value, so check a new number against the whole list.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("90E1B41A-0CED-4629-ACD8-671734C33EAF")]
    public enum InfoCodesRequest
    {
        INFOCODE_CONFIGURATION_DBID = 0x138b,
        INFOCODE_CONNECTED_CLIENTS = 0x138d,
        INFOCODE_DB_CONNECTIONSTRING = 0x1388,
        INFOCODE_DB_CONNECTIONSTRING_WAN = 0x138f,
        INFOCODE_DEVICE_CONNECTION_STATUS = 0x1389,
        INFOCODE_GATEWAY_SETTINGS = 0x1391,
        INFOCODE_GATEWAYS_CONFIGURATION = 0x138e,
        INFOCODE_HELLO = 0x138c,
        INFOCODE_LOCAL_PC_NAME = 0x138a,
        INFOCODE_TCP_CONNECTION_STATUS = 0x1390
    }
}
