namespace BIG.Calrara.Libraries.Macro
{
    /// <summary>
    /// Interface of the macro manager that supplies and receives device values
    /// </summary>
    public interface IMacroController
    {
        /// <summary>
        /// Called when a device reports a new value for the given instance and address.
        /// </summary>
        void OnEventDeviceUpdated(string InstanceGUID, string Address, string Value);

        /// <summary>
        /// Returns false when the value cannot be read. The loader then marks the signal as
        /// unassigned.
        /// </summary>
        bool GetDeviceValue(string InstanceGUID, string Address, out string Value);
    }
}
