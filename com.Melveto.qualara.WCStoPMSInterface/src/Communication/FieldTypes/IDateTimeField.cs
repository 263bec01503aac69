using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Interfaccia del tipo di campo data
    /// </summary>
    public interface IDateTimeField
    {
        /// <summary>
        /// Ottiene il valore della stringa
        /// </summary>
        /// <returns>Data</returns>
        DateTime GetDateTimeValue();                      
    }
}
