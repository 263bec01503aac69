using System;
using System.Globalization;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Time field: the value is written in the format of the field's configured type.
    /// </summary>
    class CFidelioTimeField : CFidelioBaseField
    {
        internal CFidelioTimeField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioTimeField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        /// <summary>
        /// Ritorna l'ora del giorno convertita dal formato del tipo del campo
        /// </summary>
        /// <returns>Ora del giorno; TimeSpan.Zero se il campo è vuoto</returns>
        internal TimeSpan GetTimeSpan()
        {
            if (isEmpty())
                return TimeSpan.Zero;
            return DateTime.ParseExact(Value, Type.Format, new CultureInfo(CFidelioConfiguration.Instance.CultureInfo)).TimeOfDay;
        }
    }
}
