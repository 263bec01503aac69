using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo
{
    /// <summary>
    /// Serve per gestire i campi data
    /// </summary>
    class CLeonardoDateField : CLeonardoBaseField
    {
        internal CLeonardoDateField(CFieldElement fieldName) : base(fieldName) { }

        /// <summary>
        /// Ritorna la data convertita dal formato stringa nel formato DateTime cercando il formato nel FieldManager
        /// </summary>
        /// <returns>Data in formato DateTime; DateTime.MinValue se il campo è vuoto</returns>
        internal DateTime GetDateTime()
        {
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(CLeonardoConfiguration.Instance.CultureInfo);
            CFieldDescriptionARCElement fieldDescription = CLeonardoConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            CFieldTypeARCElement fieldType = CLeonardoConfiguration.Instance.FieldManagerElement.Types[fieldDescription.Type];
            if (this.isEmpty())
                return DateTime.MinValue;
            return DateTime.ParseExact(this.zValue, fieldType.Format, cultureInfo);
        }
    }
}
