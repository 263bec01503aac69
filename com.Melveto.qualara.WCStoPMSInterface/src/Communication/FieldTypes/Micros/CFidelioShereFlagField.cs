using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.Micros
{
    /// <summary>
    /// Share flag field: "Y" when the room is shared with another guest.
    /// </summary>
    class CFidelioShereFlagField : CFidelioBaseField
    {
        private const string SHARED_STR = "Y";

        internal CFidelioShereFlagField(CFieldDescriptionARCElement fieldID, string value) : base(fieldID, value) { }

        internal bool GetShareFlagBool()
        {
            return SHARED_STR.Equals(Value, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
