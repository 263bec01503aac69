using System;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo
{
    /// <summary>
    /// Campo di un record a lunghezza fissa: occupa Length caratteri a partire da StartIndex del
    /// record, come descritto dal suo CFieldElement.
    /// </summary>
    class CLeonardoBaseField : CGenericBaseField
    {
        /// <summary>
        /// The configured start index and length of this field inside the record.
        /// </summary>
        private CFieldElement zFieldElement;

        /// <summary>
        /// Inizializza un campo vuoto
        /// </summary>
        /// <param name="fieldName">Campo</param>
        internal CLeonardoBaseField(CFieldElement fieldName)
        {
            zFieldElement = fieldName;
            zValue = string.Empty;
        }

        /// <summary>
        /// The setter receives the whole record and keeps this field's slice, trimmed. A record too
        /// short to hold the field is refused with IncorrectFieldPMSException.
        /// </summary>
        internal override string Value
        {
            set
            {
                try
                {
                    zValue = value.Substring(zFieldElement.StartIndex, zFieldElement.Length).Trim();
                }
                catch (ArgumentOutOfRangeException aoo)
                {
                    throw new IncorrectFieldPMSException("Field " + zFieldElement.Key + " not found in record: " + aoo.Message);
                }
            }
        }

        internal CFieldElement FieldElement
        {
            get { return this.zFieldElement; }
        }

        /// <summary>
        /// The value padded with blanks, or cut, to the field's length.
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringField = new StringBuilder(this.zValue ?? string.Empty);
            if (stringField.Length > zFieldElement.Length)
                stringField.Length = zFieldElement.Length;
            return stringField.ToString().PadRight(zFieldElement.Length);
        }
    }
}
