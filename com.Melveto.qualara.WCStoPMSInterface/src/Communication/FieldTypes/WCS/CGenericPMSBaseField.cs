using System;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS
{
    /// <summary>
    /// Classe utilizzata per la gestione dei campi per la trasmissione su canali di comunicazione verso il PMS
    /// </summary>
    class CGenericPMSBaseField : CGenericBaseField
    {
        /// <summary>
        /// The configured position and key of this field inside a separated record.
        /// </summary>
        private CFieldElement zFieldElement;

        /// <summary>
        /// Inizializza un campo vuoto
        /// </summary>
        /// <param name="fieldName">Campo</param>
        internal CGenericPMSBaseField(CFieldElement fieldName)
        {
            zFieldElement = fieldName;
            // A field built from its description starts empty rather than null, so ToString and
            // Equals can read Value without a null check.
            zValue = string.Empty;
        }

        /// <summary>
        /// Inizializza il campo con un valore
        /// </summary>
        /// <param name="data">Valore del campo come stringa</param>
        internal CGenericPMSBaseField(string data)
        {
            // Without a field element there is no Position to cut a record by, so the whole data,
            // trimmed, is the value.
            zValue = data.Trim();
        }

        /// <summary>
        /// Only the setter is overridden, so the getter still returns zValue unchanged.
        /// </summary>
        internal override string Value
        {
            set
            {
                string[] separator = new string[1] { CGenericPMSConfiguration.Instance.FileManagerElement.Settings["FieldsSeparator"].Value };
                // Position is 1-based. For example, with separator "|" and Position 3, "A|B|C|D"
                // yields "C". A Position beyond the number of parts throws
                // IndexOutOfRangeException.
                string[] splittedFields = value.Split(separator, StringSplitOptions.None);
                //Se 0 separatori nella stringa
                //Per i gestionali Aliant e WhiteRabbit   il campo non termina mai con il separatore !
                if (splittedFields.Length == 1)
                    zValue = splittedFields[0].Trim();
                else
                    zValue = splittedFields[zFieldElement.Position - 1].Trim();
            }
        }    

        /// <summary>
        /// Restituisce o setta il campo FieldElement di tipo CFieldElement
        /// </summary>
        internal CFieldElement FieldElement
        {
            get
            {
                return this.zFieldElement;
            }
            set
            {
                this.zFieldElement = value;
            }
        }

        /// <summary>
        /// Override per restituire la stringa rappresentativa rispetto alla struttura del campo
        /// </summary>
        /// <returns>Stringa rappresentativa del campo</returns>
        public override string ToString()
        {
            StringBuilder stringField = new StringBuilder();
            CFieldDescriptionARCElement fieldDescription = CGenericPMSConfiguration.Instance.FieldManagerElement.Fields[this.FieldElement.Key];
            // Values longer than the configured MaxLength are cut, never padded. For example,
            // "ABCDEFGH" with MaxLength 5 becomes "ABCDE".
            if (this.Value.Length > fieldDescription.MaxLength)
                stringField.Append(this.Value, 0, fieldDescription.MaxLength);
            else
                stringField.Append(this.Value);
            return stringField.ToString();
        }

        /// <summary>
        /// Override dell'uguaglianza
        /// </summary>
        /// <param name="obj">Oggetto da confrontare</param>
        /// <returns>Vero se i due campi sono uguali altrimenti falso</returns>
        public override bool Equals(object obj)
        {
            bool retVal = false;

            if (obj is CGenericPMSBaseField)
            {
                CGenericPMSBaseField gpBaseField = (CGenericPMSBaseField)obj;
                // Two fields are equal only when both value and field element match. Value
                // comparison is case-sensitive.
                if (this.Value.Equals(gpBaseField.Value) && this.FieldElement.Equals(gpBaseField.FieldElement))
                    retVal = true;
            }
            return retVal;
        }
    }
}
