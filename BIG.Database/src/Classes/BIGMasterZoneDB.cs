using System.Collections.Generic;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// A master zone (a row of MASTER_ZONE); Running is not stored, BIGQuery works it out from the
    /// master functions of the zone when it loads the zone.
    /// </summary>
    public class BIGMasterZoneDB : BIGRecordDB
    {
        public string Name { get; set; } = "";
        public bool Running { get; set; } = false;

        public BIGMasterZoneDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        protected override Dictionary<string, object> GetColumnValues()
        {
            return new Dictionary<string, object>() { { "NAME", Name ?? "" } };
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Configurations;
            traceSection = BIG.Static.Enum.BlackBox.Section.Unknown;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Unknown;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "MASTER_ZONE";
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
