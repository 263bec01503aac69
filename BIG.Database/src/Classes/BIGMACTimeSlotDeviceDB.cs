using System.Collections.Generic;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// A time slot held by an ABB MAC device at a given index (a row of MAC_TIME_SLOTS_DEVICES),
    /// as BIGQuery.MACTimeSlotDeviceData reads it.
    /// </summary>
    public class BIGMACTimeSlotDeviceDB : BIGRecordDB, IBIGMACTimeSlotDeviceDB
    {
        public int IDDevice { get; set; } = -1;
        public int IDTimeSlot { get; set; } = -1;
        public int Index { get; set; } = -1;

        public BIGMACTimeSlotDeviceDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        { }

        public BIGMACTimeSlotDeviceDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        protected override Dictionary<string, object> GetColumnValues()
        {
            return new Dictionary<string, object>()
            {
                { "ID_DEVICE", IDDevice },
                { "ID_TIME_SLOT", IDTimeSlot },
                { "INDEX", Index },
            };
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Configurations;
            traceSection = BIG.Static.Enum.BlackBox.Section.Configurations_ABBMAC2;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Unknown;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "MAC_TIME_SLOTS_DEVICES";
        }
    }
}
