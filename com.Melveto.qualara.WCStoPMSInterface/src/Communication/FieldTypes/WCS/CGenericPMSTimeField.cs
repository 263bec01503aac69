using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS
{
    /// <summary>
    /// Serve per gestire i campi orario
    /// </summary>
    class CGenericPMSTimeField : CGenericPMSBaseField
    {
        /// <summary>
        /// Costruisce un oggetto da un dato
        /// </summary>
        /// <param name="data">Stringa in formato orario</param>
        internal CGenericPMSTimeField(string data)
            : base(data)
        { }

        /// <summary>
        /// Costruisce la data senza conoscere da dove è arrivata
        /// </summary>
        /// <param name="fieldName">Nome del campo</param>
        internal CGenericPMSTimeField(CFieldElement fieldName) : base(fieldName) { }

        /// <summary>
        /// Ritorna la data dalla stringa ed il formato in forma di TimeSpan
        /// </summary>
        /// <returns>Data generata</returns>
        internal TimeSpan GetTimeSpan()
        {
            // This parses with the full configured format and keeps only the time of day, so any
            // date part in the text is discarded.
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(CGenericPMSConfiguration.Instance.CultureInfo);
            CFieldDescriptionARCElement fieldDescription = CGenericPMSConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            CFieldTypeARCElement fieldType = CGenericPMSConfiguration.Instance.FieldManagerElement.Types[fieldDescription.Type];
            DateTime time;
            // An empty value yields TimeSpan.Zero, which is the time part of DateTime.MinValue.
            if (!this.Value.Equals(string.Empty))
                time = DateTime.ParseExact(this.Value, fieldType.Format, cultureInfo);
            else
                time = DateTime.MinValue;
            return time.TimeOfDay; 
        }

        /// <summary>
        /// Setta i campi normandoli nel formato scelto nel manager
        /// </summary>
        /// <param name="timeSpan">Oggetto da formattare</param>
        internal void SetTimeSpan(TimeSpan timeSpan)
        {
            //Non si può passare un timeSpan che abbia uno o più giorni !
            if (timeSpan.Days > 0)
                throw new ArgumentOutOfRangeException("timeSpan","Expected a TimeSpan rappresenting Time of a Day");
            // Negative spans are not rejected here. Added to today's date, they produce a time on
            // the previous day.
            CFieldDescriptionARCElement fieldDescription = CGenericPMSConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            CFieldTypeARCElement fieldType = CGenericPMSConfiguration.Instance.FieldManagerElement.Types[fieldDescription.Type];
            // Today's date is only a carrier so the configured DateTime format can be applied. For
            // example, 14:30 with format "HHmm" gives "1430".
            DateTime now = System.DateTime.Today;
            
            this.zValue = now.Add(timeSpan).ToString(fieldType.Format);
        }
    }
}
