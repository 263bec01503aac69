namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Indica come gestire il tailback del dato
    /// </summary>
    internal enum TailbackType
    {
        /// <summary>
        /// Elimina dalla fine
        /// </summary>
        right,
        /// <summary>
        /// Elimina dall'inizio e dalla fine
        /// </summary>
        middle,
        /// <summary>
        /// Elimina dall'inizio
        /// </summary>
        left
    }


    /// <summary>
    /// Interfaccia di un tipo di campo stringa
    /// </summary>
    internal interface IStringType : IGenericType
    {
        /// <summary>
        /// Tailback del tag <see cref="IStringType"/>
        /// </summary>
        TailbackType Tailback { get; }
        /// <summary>
        /// Carattere di riempimento del tag <see cref="IStringType"/>
        /// </summary>
        string Filling { get; }
    }
}
