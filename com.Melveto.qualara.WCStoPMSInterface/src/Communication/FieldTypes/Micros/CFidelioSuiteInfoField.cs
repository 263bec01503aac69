using System;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Suite info field: the additional rooms of a reservation, separated by the configured
    /// SuiteInfoRoomSeparatorChar.
    /// </summary>
    class CFidelioSuiteInfoField : CFidelioBaseField
    {
        internal CFidelioSuiteInfoField(CFieldDescriptionARCElement fieldID) : base(fieldID) { }
        internal CFidelioSuiteInfoField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        /// <summary>
        /// Additional rooms in the order received; an empty field gives an empty list.
        /// </summary>
        internal List<string> getAdditionalRoomList()
        {
            List<string> rooms = new List<string>();
            if (!isEmpty())
            {
                foreach (string room in Value.Split(new string[] { CFidelioConfiguration.Instance.SuiteInfoRoomSeparatorChar }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (room.Trim().Length != 0)
                        rooms.Add(room.Trim());
                }
            }
            return rooms;
        }

        /// <summary>
        /// Value of the field for the given additional rooms.
        /// </summary>
        internal static string GetSuiteInfoField(List<string> rooms)
        {
            return string.Join(CFidelioConfiguration.Instance.SuiteInfoRoomSeparatorChar, rooms.ToArray());
        }
    }
}
