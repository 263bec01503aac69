using System;

using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS
{
    /// <summary>
    /// Serve per gestire i campi data
    /// </summary>
    class CGenericPMSDateField:CGenericPMSBaseField
    {
        /// <summary>
        /// Costruisce un oggetto da un dato
        /// </summary>
        /// <param name="data">Stringa in formato data</param>
        internal CGenericPMSDateField(string data)
            : base(data)
        { }

        /// <summary>
        /// Costruisce la data senza conoscere da dove è arrivata
        /// </summary>
        /// <param name="fieldName">Nome del campo</param>
        internal CGenericPMSDateField(CFieldElement fieldName) : base(fieldName) { }

        /// <summary>
        /// Ritorna la data convertita dal formato stringa nel formato DateTime cercando il formato  nel FieldManager
        /// </summary>
        /// <returns>Data in formato DateTime</returns>
        internal DateTime GetDateTime()
        {
            // The culture comes from configuration, and the format comes from the field's type
            // description. The input must match that format exactly or ParseExact throws
            // FormatException.
            DateTime retDateTime = new DateTime();
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(CGenericPMSConfiguration.Instance.CultureInfo);
            CFieldDescriptionARCElement fieldDescription = CGenericPMSConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            CFieldTypeARCElement fieldType = CGenericPMSConfiguration.Instance.FieldManagerElement.Types[fieldDescription.Type];
            // An empty value maps to DateTime.MinValue, so callers must treat MinValue as "no
            // date".
            if (!this.Value.Equals(string.Empty))
                retDateTime = DateTime.ParseExact(this.Value, fieldType.Format,cultureInfo);
            else//alias di retDateTime = new DateTime(); (Tanto era proprio quello)
                retDateTime = DateTime.MinValue;
            return retDateTime;
        }
        /// <summary>
        /// Trasforma il dateTime(fornito dall'utente in totile nei caratteri e accorpamenti conformi allo standard fornito)
        /// </summary>
        /// <param name="dateTime">Il dato da formattare</param>
        internal void SetDateTime(DateTime dateTime)
        {
            CFieldDescriptionARCElement fieldDescription = CGenericPMSConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            CFieldTypeARCElement fieldType = CGenericPMSConfiguration.Instance.FieldManagerElement.Types[fieldDescription.Type];
            // Formatting here uses the current thread culture, while parsing uses the configured
            // culture. Culture-sensitive format parts may therefore not round-trip.
            this.zValue = dateTime.ToString(fieldType.Format);
        }
    }
}
