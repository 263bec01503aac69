using System;
using System.Globalization;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Date field: the value is written in the format of the field's configured type.
    /// </summary>
    class CFidelioDateField : CFidelioBaseField
    {
        internal CFidelioDateField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioDateField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        /// <summary>
        /// Ritorna la data convertita dal formato del tipo del campo
        /// </summary>
        /// <returns>Data; DateTime.MinValue se il campo è vuoto</returns>
        internal DateTime GetDateTime()
        {
            // An empty value maps to DateTime.MinValue, as for the generic PMS date field; a value
            // that does not match the format throws FormatException.
            if (isEmpty())
                return DateTime.MinValue;
            return DateTime.ParseExact(Value, Type.Format, new CultureInfo(CFidelioConfiguration.Instance.CultureInfo));
        }
    }
}
