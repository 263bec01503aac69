namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Interfaccia del tipo boolean
    /// </summary>
    internal interface IBooleanType : IGenericType
    {
        /// <summary>
        /// Determina se il valore passato è true a seconda del tipo del dato
        /// </summary>
        /// <returns>Stringa del valore che determina true</returns>
        string IsTrue();
    }

    /// <summary>
    /// Interfaccia di un tipo che ha una rappresentazione in valori booleani
    /// Es. tipo letto dalla configurazione, le proprietà True e False ripetono valori di "Format" separati
    /// </summary>
    internal interface IBooleanValuedType : IBooleanType, IGenericType
    {
        /// <summary>
        /// Holds the part of Format that stands for true; matched against incoming values by the
        /// type's implementation.
        /// </summary>
        string True { get; }
        /// <summary>
        /// Holds the part of Format that stands for false.
        /// </summary>
        string False { get; }
    }
}
