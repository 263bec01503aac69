namespace BIGServer3 {
    /// <summary>
    /// The runtime creates this class through COM using the class GUID, and all behaviour lives in
    /// the native server.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("EB41ACFF-EA83-49D7-B234-253C58BDCC83")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public partial class GatewayClass : IGateway, Gateway {
        
        /// <summary>
        /// Dispatch to the server uses DispId 216, so changing the id would call a different
        /// member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        public virtual extern bool Save();
    }
}
