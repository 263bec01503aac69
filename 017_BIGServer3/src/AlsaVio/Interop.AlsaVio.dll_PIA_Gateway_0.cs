namespace AlsaVio {
    /// <summary>
    /// These values are passed as int to FormattedValue and PreviousFormattedValue. They must stay
    /// 0, 1 and 2 to select value only, name only, or name and value.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("AAEF7669-D172-4898-B1F7-BC0584E27AC8")]
    public enum FormattedValueOptions : int {
        fvoOnlyValue = 0,
        fvoOnlyName = 1,
        fvoNameAndValue = 2,
    }
    
    /// <summary>
    /// The runtime creates this class through COM using the class GUID, and all behaviour lives in
    /// the native server.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("EB41ACFF-EA83-49D7-B234-253C58BDCC83")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class GatewayClass : IGateway, Gateway {
        
        /// <summary>
        /// Dispatch to the server uses DispId 216, so changing the id would call a different
        /// member.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [System.Runtime.InteropServices.DispIdAttribute(216)]
        public virtual extern bool Save();
    }
}
