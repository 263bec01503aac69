using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo
{
    /// <summary>
    /// Lista degli accessi comuni: the field holds the codes one after the other, each
    /// MultipleValueFieldLength characters wide.
    /// </summary>
    class CLeonardoCommonAccessesField : CLeonardoBaseField
    {
        internal CLeonardoCommonAccessesField(CFieldElement fieldName) : base(fieldName) { }

        /// <summary>
        /// The common access codes as known in the PMS, blanks removed, in record order.
        /// </summary>
        internal List<string> GetCommonAccessesColl()
        {
            List<string> commonAccesses = new List<string>();
            string value = this.zValue ?? string.Empty;
            int codeLength = FieldElement.MultipleValueFieldLength > 0 ? FieldElement.MultipleValueFieldLength : value.Length;
            for (int index = 0; codeLength > 0 && index < value.Length; index += codeLength)
            {
                string code = value.Substring(index, System.Math.Min(codeLength, value.Length - index)).Trim();
                if (code.Length != 0)
                    commonAccesses.Add(code);
            }
            return commonAccesses;
        }
    }
}
