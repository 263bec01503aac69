using System.Collections.Generic;
using System.Text;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Key options field: one character per common area, the area code being its position (from
    /// 1). ' ' keeps the configured default, '0' denies the area, '1'..'9' grant it.
    /// </summary>
    class CFidelioKeyOptionsField : CFidelioBaseField
    {
        private const char GRANTED_CHAR = '1';
        private const char DENIED_CHAR = '0';

        internal CFidelioKeyOptionsField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioKeyOptionsField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        /// <summary>
        /// Common area code (position) to its level character.
        /// </summary>
        internal Dictionary<string, string> GetCommonAreasList()
        {
            Dictionary<string, string> commonAreas = new Dictionary<string, string>();
            if (!isEmpty())
            {
                for (int i = 0; i < Value.Length; i++)
                {
                    commonAreas[(i + 1).ToString()] = Value[i].ToString();
                }
            }
            return commonAreas;
        }

        /// <summary>
        /// Value of the field for the common accesses (room numbers) of a key: each room is turned
        /// into its configured common area code, and that position is granted.
        /// </summary>
        internal static string GetKeyOptionsField(List<string> commonAccesses)
        {
            Dictionary<string, string> wcsToPMSCommonAccessesColl = WCSConnectionManager.Instance.GetWCSToPMSCommonAccessesColl();
            SortedSet<int> grantedPositions = new SortedSet<int>();
            foreach (string roomNumber in commonAccesses)
            {
                int position;
                if (wcsToPMSCommonAccessesColl.ContainsKey(roomNumber) && int.TryParse(wcsToPMSCommonAccessesColl[roomNumber], out position) && position > 0)
                    grantedPositions.Add(position);
            }
            StringBuilder sb = new StringBuilder();
            if (grantedPositions.Count != 0)
            {
                for (int position = 1; position <= grantedPositions.Max; position++)
                    sb.Append(grantedPositions.Contains(position) ? GRANTED_CHAR : DENIED_CHAR);
            }
            return sb.ToString();
        }
    }
}
