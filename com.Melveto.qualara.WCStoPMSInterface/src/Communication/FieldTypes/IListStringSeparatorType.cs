namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Interfaccia di un tipo di campo ListStringSeparator
    /// </summary>
    internal interface IListStringSeparatorType : IGenericType
    {
        /// <summary>
        /// Separatori della stringa in ingresso
        /// </summary>
        string[] Separators { get; }
    }
}
