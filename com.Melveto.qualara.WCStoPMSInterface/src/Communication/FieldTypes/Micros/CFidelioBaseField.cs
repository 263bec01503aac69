using System;
using System.Linq;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Field in ID-plus-value form: the output is the uppercased ID followed by the value,
    /// truncated to MaxLength.
    /// </summary>
    class CFidelioBaseField : CGenericBaseField
    {
        private CFieldDescriptionARCElement zFieldProperties;
        private string zFieldID = string.Empty;
        private string zType = string.Empty;
        /// <summary>
        /// Costruisce un campo in base ai parametri passati
        /// </summary>
        /// <param name="fieldProperties">Proprietà del campo</param>
        /// <param name="Value">Valore del campo</param>
        internal CFidelioBaseField(CFieldDescriptionARCElement fieldProperties, string Value)
        {
            zFieldProperties = fieldProperties;
            zType = fieldProperties.Type;
            zFieldID = fieldProperties.ID;
            // The value is stored as given. Truncation only happens in ToString.
            this.Value = Value;
        }

        /// <summary>
        /// Costruisce un campo vuoto in base alle proprietà passate
        /// </summary>
        /// <param name="fieldProperties">Proprietà del campo</param>
        internal CFidelioBaseField(CFieldDescriptionARCElement fieldProperties) : this(fieldProperties, string.Empty)
        {
        }

        /// <summary>
        /// Costruisce un campo in base al messaggio proveniente dal PMS
        /// </summary>
        /// <param name="data">Il messaggio contenente id e valore (per esempio C2456JOHN/BROWN)</param>
        internal CFidelioBaseField(string data)
        {
            // Data shorter than FieldMinimumLength leaves the field with an empty ID, a null value
            // and no properties.
            if (data.Length >= CFidelioConfiguration.Instance.FieldMinimumLength)
            {
                try
                {
                    // zFieldID is always empty at this point in this constructor, so the first
                    // branch always takes the prefix as the ID.
                    string check = data.Substring(0, CFidelioConfiguration.Instance.FieldIDLength);
                    if (zFieldID == null || zFieldID.Equals(string.Empty))
                        zFieldID = check; //Capita se con FieldName.Guestname si ci aspetta C1 al posto di C119 !!!
                    else if (!zFieldID.Equals(check, StringComparison.InvariantCultureIgnoreCase))
                        throw new IncorrectFieldPMSException("Expected " + zFieldID + " and found " + check);
                    // The value always starts at index 2, regardless of FieldIDLength. With
                    // FieldIDLength 2, "C2456JOHN/BROWN" gives ID "C2" and value "456JOHN/BROWN".
                    Value = data.Substring(2);
                }
                catch (ArgumentOutOfRangeException aoo)
                {
                    // Substring range errors are reported as IncorrectFieldPMSException so callers
                    // handle a single exception type.
                    throw new IncorrectFieldPMSException(aoo.Message ?? "");
                }
            }
        }

        /// <summary>
        /// Restituisce o setta le proprietà del campo
        /// </summary>
        internal CFieldDescriptionARCElement FieldProperties
        {
            get
            {
                return this.zFieldProperties;
            }
            set
            {
                this.zFieldProperties = value;
            }
        }

        internal String FieldID
        {
            get { return this.zFieldID; }
        }

        internal CFieldTypeARCElement Type
        {
            // Resolved from configuration on every access. An unknown type key fails at this
            // point.
            get { return CFidelioConfiguration.Instance.FieldManagerElement.Types[zType]; }
        }

        /// <summary>
        /// Override per restituire la stringa rappresentativa rispetto alla struttura del campo
        /// </summary>
        /// <returns>Stringa rappresentativa del campo</returns>
        public override string ToString()
        {
            StringBuilder stringField = new StringBuilder();
            // FieldProperties is set only by the two-argument constructor, so fields parsed from a
            // string cannot be rendered this way.
            stringField.Append(this.FieldProperties.ID.ToUpperInvariant());

            // Only the value is truncated, not the ID prefix. For example, ID "rn" with value
            // "12345" and MaxLength 3 gives "RN123".
            if (this.Value.Length > this.FieldProperties.MaxLength)
                stringField.Append(this.Value, 0, this.FieldProperties.MaxLength);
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

            if (obj is CFidelioBaseField)
            {
                CFidelioBaseField foBaseField = (CFidelioBaseField)obj;
                // The ID comparison here is case-sensitive and needs FieldProperties on both
                // sides, whereas IsA compares FieldID ignoring case.
                if (this.Value.Equals(foBaseField.Value) && this.FieldProperties.ID.Equals(foBaseField.FieldProperties.ID))
                    retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// This matches only the field kind by ID, ignoring case and ignoring the value.
        /// </summary>
        internal bool IsA(CFidelioBaseField baseField)
        {
            bool retVal = false;
            if (this.FieldID.Equals(baseField.FieldID, StringComparison.InvariantCultureIgnoreCase))
                retVal = true;
            return retVal;
        }
    }
}
