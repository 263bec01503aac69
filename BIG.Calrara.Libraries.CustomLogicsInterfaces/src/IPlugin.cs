using System;

namespace BIG.Calrara.Libraries.CustomLogicsInterfaces
{
    /// <summary>
    /// Contract every custom-logic plug-in implements. The host assigns HostFunction, which the
    /// plug-in then uses to write values, register addresses and log.
    /// </summary>
    public interface IPlugIn
    {
        /// <summary>
        /// Gets or sets the identifier custom logic.
        /// </summary>
        /// <value>
        /// The identifier custom logic.
        /// </value>
        int IDCustomLogic { get; set; }

        /// <summary>
        /// Gets or sets the name of the custom logic.
        /// </summary>
        /// <value>
        /// The name of the custom logic.
        /// </value>
        string CustomLogicName { get; set; }

        /// <summary>
        /// Gets the name of the plug-in.
        /// </summary>
        /// <value>
        /// The name of the plug-in.
        /// </value>
        string PlugInName { get; }

        /// <summary>
        /// Gets or sets the HostFunction.
        /// </summary>
        /// <value>
        /// The hostfunction.
        /// </value>
        IHostFunctionPlugIn HostFunction { get; set; }

        /// <summary>
        /// Gets or sets the configuration XML.
        /// </summary>
        /// <value>
        /// The configuration XML.
        /// </value>
        string XMLConfig { get; set; }

        /// <summary>
        /// Setup the plug-in, after this the plug-in must be compiled in to a DLL.
        /// </summary>
        bool Setup();

        /// <summary>
        /// Initialize the specified instance unique identifier.
        /// </summary>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Address">PLC Address</param>
        /// <param name="Value">PLC Value</param>
        bool Initialize(string InstanceGUID, string Address, object Value);

        /// <summary>
        /// Data change function. This function is called when an address is registered with instance via the hostfunction NewAddressForDataChange.
        /// </summary>
        /// <param name="InstanceGUID">Field Instance Guid</param>
        /// <param name="Address"> PLC Address</param>
        /// <param name="Value"> PLC Value</param>
        void DataChange(string InstanceGUID, string Address, object Value);

        /// <summary>
        /// Deletes the plug-in.
        /// </summary>
        void DeletePlugIn();
    }
}
