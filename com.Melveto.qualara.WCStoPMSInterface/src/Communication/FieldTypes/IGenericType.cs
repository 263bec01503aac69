namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Interfaccia che rappresenta un tipo di campo generico 
    /// </summary>
    internal interface IGenericType
    {
        /// <summary>
        /// Formattazione del tipo, la formattazione dipende dall'implementazione dei tipi derivati
        /// </summary>
        string Format { get; }

    }
}
