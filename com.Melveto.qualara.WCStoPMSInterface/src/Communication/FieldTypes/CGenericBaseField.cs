using System;

using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Exceptions;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes
{
    /// <summary>
    /// Common holder for a named field with a string value. Subclasses decide how the value is
    /// parsed from input and rendered for output.
    /// </summary>
    abstract class CGenericBaseField
    {

        /// <summary>
        /// Nome del campo
        /// </summary>
        private string zName;
        /// <summary>
        /// Valore del campo
        /// </summary>
        protected string zValue;

        internal string Name
        {
            get
            {
                return this.zName;
            }
            set
            {
                this.zName = value;
            }
        }
 
        /// <summary>
        /// Restituisce o setta il parametro zValue (String)
        /// </summary>
        internal virtual string Value
        {
            get
            {
                return this.zValue;
            }
            set
            {
                this.zValue = value;
            }
        }

        /// <summary>
        /// Metodo che verifica se il campo è stato valorizzato o meno
        /// </summary>
        /// <returns>True se il campo contiene un valore nullo, False altrimenti</returns>
        internal bool isEmpty()
        {
            // Null and the empty string both count as empty. Whitespace does not count as empty.
            if (Value == null || (Value.Equals(string.Empty,StringComparison.InvariantCultureIgnoreCase)))
                return true;
            else
                return false;
        }

    }
}
