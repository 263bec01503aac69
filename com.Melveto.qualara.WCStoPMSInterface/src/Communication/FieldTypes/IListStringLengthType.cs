namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Interfaccia di una ListStringLengthType
    /// </summary>
    internal interface IListStringLengthType : IGenericType
    {
        /// <summary>
        /// Lunghezza intero
        /// </summary>
        int Length { get; }
    }
}
