using System;
using System.Collections.Generic;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS
{
    /// <summary>
    /// Common areas field: one entry per common area, each MultipleValueFieldLength characters
    /// wide, the area code followed by one status character (' ' keep the default, '0' not
    /// selected, '1' selected).
    /// </summary>
    class CGenericPMSCommonAccessesField : CGenericPMSBaseField
    {
        private const char SELECTED_CHAR = '1';

        internal CGenericPMSCommonAccessesField(CFieldElement fieldName) : base(fieldName) { }

        private static int GetEntryLength(CFieldElement fieldElement, string value)
        {
            return fieldElement.MultipleValueFieldLength > 1 ? fieldElement.MultipleValueFieldLength : value.Length;
        }

        /// <summary>
        /// Common area code to its status character, in field order.
        /// </summary>
        internal Dictionary<string, string> GetCommonAreasList()
        {
            Dictionary<string, string> commonAreas = new Dictionary<string, string>();
            string value = this.Value ?? string.Empty;
            int entryLength = GetEntryLength(this.FieldElement, value);
            for (int index = 0; entryLength > 1 && index + entryLength <= value.Length; index += entryLength)
            {
                string code = value.Substring(index, entryLength - 1).Trim();
                if (code.Length != 0)
                    commonAreas[code] = value.Substring(index + entryLength - 1, 1);
            }
            return commonAreas;
        }

        /// <summary>
        /// Value of the field for the given selected common area codes.
        /// </summary>
        internal static string GetCommonAccessesField(List<string> commonAreaCodes)
        {
            StringBuilder sb = new StringBuilder();
            int codeLength = GetCodeLength();
            foreach (string code in commonAreaCodes)
            {
                sb.Append(codeLength > 0 ? code.PadRight(codeLength).Substring(0, codeLength) : code);
                sb.Append(SELECTED_CHAR);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Value of the field for the common accesses (room numbers) of a key read from the WCS:
        /// each room is turned into its configured common area code first.
        /// </summary>
        internal static string GetKeyOptionsField(List<string> commonAccesses)
        {
            Dictionary<string, string> wcsToPMSCommonAccessesColl = WCSConnectionManager.Instance.GetWCSToPMSCommonAccessesColl();
            List<string> commonAreaCodes = new List<string>();
            foreach (string roomNumber in commonAccesses)
            {
                if (wcsToPMSCommonAccessesColl.ContainsKey(roomNumber))
                    commonAreaCodes.Add(wcsToPMSCommonAccessesColl[roomNumber]);
            }
            return GetCommonAccessesField(commonAreaCodes);
        }

        private static int GetCodeLength()
        {
            CFieldElement fieldElement = GetConfiguredFieldElement();
            return (fieldElement != null && fieldElement.MultipleValueFieldLength > 1) ? fieldElement.MultipleValueFieldLength - 1 : 0;
        }

        private static CFieldElement GetConfiguredFieldElement()
        {
            CFileManagerElement fileManagerElement = CGenericPMSConfiguration.Instance.FileManagerElement;
            string recordFormatKey = fileManagerElement.Files["KeyManage"].RecordFormat;
            return CGenericPMSConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatKey].Fields["CommonAreas"];
        }
    }
}
