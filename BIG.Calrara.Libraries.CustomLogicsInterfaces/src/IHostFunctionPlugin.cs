using System;
using System.Linq;

namespace BIG.Calrara.Libraries.CustomLogicsInterfaces
{
    /// <summary>
    /// Services the host provides to a plug-in through IPlugIn.HostFunction.
    /// </summary>
    public interface IHostFunctionPlugIn
    {
        /// <summary>  
        /// Writes the specified PLC address. 
        /// </summary>
        /// <param name="Address"> PLC Address</param>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Value">Data value</param>
        /// <param name="Timing">the time-stamp to be used for the write value operation. This parameter is ignored and may be set to 0.</param>
        /// <param name="Evaluate">The evaluate.</param>
        void Write(string Address, string InstanceGUID, object Value, int Timing, bool Evaluate);

        /// <summary>  
        /// Refreshes the specified PLC address.
        /// </summary>
        /// <param name="Address">PLC Address</param>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Value">Data value</param>
        /// <param name="Timing">the time-stamp to be used for the write value operation. This parameter is ignored and may be set to 0.</param>
        /// <param name="GatewayDataFormat">Gateway data format</param>
        void Refresh(string Address, string InstanceGUID, object Value, int Timing, string GatewayDataFormat);

        /// <summary>
        /// Adds the new address to the PLC runtime DB. After adding to Db, new address will not be read from PLC.
        /// PLC should explicitly update the address
        /// </summary>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Address">PLC Address</param>
        /// <param name="PlugIn">PlugIn Object</param>
        void NewAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn);

        /// <summary>
        /// Deletes the address from the PLC runtime DB.
        /// </summary>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Address">PLC Address</param>
        /// <param name="PlugIn">PlugIn Object</param>
        void DeleteAddressForDataChange(string InstanceGUID, string Address, IPlugIn PlugIn);

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="PlugIn">IPlugin Object</param>
        /// <param name="FunctionName">Function Name</param>
        /// <param name="Message">Message</param>
        void LogMessage(IPlugIn PlugIn, string FunctionName, string Message);
    }
}
