using System.Collections.Generic;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    /// <summary>
    /// One device (and address, thermostat, DALI channel or shutter output) that a master function
    /// drives; a row of MASTERFUNCTION_OBJECTS, as BIGQuery.MasterFunctionObjectData reads it.
    /// </summary>
    public class BIGMasterFunctionObjectDB : BIGRecordDB
    {
        public int IDMasterFunction { get; set; } = -1;
        public int IDDevice { get; set; } = -1;
        public int IDAddress { get; set; } = -1;
        /// <summary>
        /// Which thermostat of a double thermostat device is meant (0 when the device has one).
        /// </summary>
        public int DoubleThermostat { get; set; } = 0;
        public int DALIGatewayChannel { get; set; } = -1;
        public int BlindShutterActuatorOutput { get; set; } = -1;

        public BIGMasterFunctionObjectDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        { }

        protected override Dictionary<string, object> GetColumnValues()
        {
            return new Dictionary<string, object>()
            {
                { "ID_MASTERFUNCTION", IDMasterFunction },
                { "ID_DEVICE", IDDevice },
                { "ID_ADDRESS", IDAddress },
                { "DOUBLE_THERMOSTAT", DoubleThermostat },
                { "DALIGATEWAY_CHANNEL", DALIGatewayChannel },
                { "BLINDSHUTTERACTUATOR_OUTPUT", BlindShutterActuatorOutput },
            };
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.Configurations;
            traceSection = BIG.Static.Enum.BlackBox.Section.Unknown;
            traceCategory = BIG.Static.Enum.BlackBox.Category.Unknown;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Unknown;
            tableName = "MASTERFUNCTION_OBJECTS";
        }
    }
}
