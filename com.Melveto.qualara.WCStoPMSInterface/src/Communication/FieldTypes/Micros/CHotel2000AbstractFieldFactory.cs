namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Factory astratta per la creazione dei campi
    /// </summary>
    /// <typeparam name="T">Tipo del campo creato</typeparam>
    abstract class CHotel2000AbstractFieldFactory<T>
    {
        /// <summary>
        /// Crea un campo a partire dal dato ricevuto
        /// </summary>
        /// <param name="field">Dato contenente id e valore del campo</param>
        /// <returns>Campo creato</returns>
        internal abstract T CreateField(string field);

        /// <summary>
        /// The protected constructor limits creation to derived factories. T is the field type that
        /// each factory returns from CreateField.
        /// </summary>
        protected CHotel2000AbstractFieldFactory() { }
    }
}
