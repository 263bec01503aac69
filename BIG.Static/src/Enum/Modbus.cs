/*
 * Four enums for Modbus: the function codes, the connection type, the data tables and the device
 * role.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum Modbus_Codes
    {
        /// <summary>
        /// Each value is the standard Modbus function code of its name; None = 0 is not one of
        /// them.
        /// </summary>
        None = 0,
        Read_Coils = 1,
        Read_Discret_Inputs = 2,
        Read_Holding_Registers = 3,
        Read_Input_Registers = 4,
        Write_Single_Coil = 5,
        Write_Single_Register = 6,
        Read_Exception_Status = 7,
        Diagnostic = 8,
        /// <summary>
        /// The numbering jumps here, and later past 17 to 20 and past 24 to 43, so values in the
        /// gaps match no member.
        /// </summary>
        Get_Com_Event_Counter = 11,
        Get_Com_Event_Log = 12,
        Write_Multiple_Coils = 15,
        Write_Multiple_Registers = 16,
        Report_Server_ID = 17,
        Read_File_Record = 20,
        Write_File_Record = 21,
        Mask_Write_Register = 22,
        Read_Write_Multiple_Registers = 23,
        Read_FIFO_Queue = 24,
        Read_Device_Identification = 43
    }

    [ComVisible(true)]
    public enum Modbus_ConnectionType
    {
        /// <summary>
        /// Unknown = -1, so the default 0 means Serial_RTU.
        /// </summary>
        Unknown = -1,
        Serial_RTU = 0,
        Serial_ASCII = 1,
        TCP_IP = 2,
        UDP_IP = 3
    }

    [ComVisible(true)]
    public enum Modbus_DBTables
    {
        /// <summary>
        /// One value for each of the four Modbus data areas, 0 to 3.
        /// </summary>
        Discrete_Inputs_Registers = 0,
        Coil_Registers = 1,
        Input_Registers = 2,
        Holding_Registers = 3
    }

    [ComVisible(true)]
    public enum Modbus_DeviceType
    {
        /// <summary>
        /// Master = 0 is the default role.
        /// </summary>
        Master = 0,
        Slave = 1
    }
}
