/*
 * Reads the current row of a SqlDataReader into a new BIG24TimeSlotDB, which holds seven weekday
 * flags and twenty-four TIME_STRIP flags numbered 0 to 23. Every column is checked against DBNull
 * first, so a null value leaves that property as the constructor set it. A non-null value is
 * turned into text and read by GetBoolFromObjectValue. The mapping follows the same pattern as
 * TimeSlotData's single-slot counterpart but has no time or day-range columns. TimeSlotData
 * attaches a record of this type when the slot kind is Kind24TimeSlot.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// The reader must already be positioned on a row that carries all thirty-two columns read
        /// here: ID, seven day flags and twenty-four strips. Reading a name that is missing from
        /// the result set throws IndexOutOfRangeException.
        /// </summary>
        public BIG24TimeSlotDB TimeSlot24Data(ref SqlDataReader Reader)
        {
            // The new record receives the same logger, connection string and trace flag as this
            // query object, so it is bound to the same settings.
            BIG24TimeSlotDB TimeSlot = new BIG24TimeSlotDB(ref _bigLogger, _connectionString, traceActive);

            //We verify the DBNull using the Internal ID name in the SQL Query
            if (!DBNull.Value.Equals(Reader["ID"]))
            { TimeSlot.ID = Convert.ToInt32(Reader["ID"]); }

            // Day index 0 is Monday and 6 is Sunday, matching the order used by TimeSlot1Data, so
            // both record types agree on which column means which weekday.
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_0"]))
            { TimeSlot.ActiveOnMonday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_0"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_1"]))
            { TimeSlot.ActiveOnTuesday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_1"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_2"]))
            { TimeSlot.ActiveOnWednesday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_2"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_3"]))
            { TimeSlot.ActiveOnThursday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_3"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_4"]))
            { TimeSlot.ActiveOnFriday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_4"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_5"]))
            { TimeSlot.ActiveOnSaturday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_5"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ACTIVE_DAY_6"]))
            { TimeSlot.ActiveOnSunday = Static.Conversion.GetBoolFromObjectValue(Reader["ACTIVE_DAY_6"].ToString()); }
            
            // TIME_STRIP_n feeds TimeStripn for each n from 0 to 23. The column number and the
            // property suffix must stay in step, because nothing else in this method ties a strip
            // to its position.
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_0"]))
            { TimeSlot.TimeStrip0 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_0"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_1"]))
            { TimeSlot.TimeStrip1 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_1"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_2"]))
            { TimeSlot.TimeStrip2 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_2"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_3"]))
            { TimeSlot.TimeStrip3 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_3"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_4"]))
            { TimeSlot.TimeStrip4 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_4"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_5"]))
            { TimeSlot.TimeStrip5 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_5"].ToString()); }
            // Each strip is handled on its own, so a null in one column does not stop the strips
            // after it from being read.
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_6"]))
            { TimeSlot.TimeStrip6 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_6"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_7"]))
            { TimeSlot.TimeStrip7 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_7"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_8"]))
            { TimeSlot.TimeStrip8 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_8"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_9"]))
            { TimeSlot.TimeStrip9 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_9"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_10"]))
            { TimeSlot.TimeStrip10 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_10"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_11"]))
            { TimeSlot.TimeStrip11 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_11"].ToString()); }
            // The numbering is continuous, so for example TIME_STRIP_12 sets TimeStrip12 and is
            // the thirteenth strip counted from zero.
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_12"]))
            { TimeSlot.TimeStrip12 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_12"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_13"]))
            { TimeSlot.TimeStrip13 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_13"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_14"]))
            { TimeSlot.TimeStrip14 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_14"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_15"]))
            { TimeSlot.TimeStrip15 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_15"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_16"]))
            { TimeSlot.TimeStrip16 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_16"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_17"]))
            { TimeSlot.TimeStrip17 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_17"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_18"]))
            { TimeSlot.TimeStrip18 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_18"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_19"]))
            { TimeSlot.TimeStrip19 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_19"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_20"]))
            { TimeSlot.TimeStrip20 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_20"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_21"]))
            { TimeSlot.TimeStrip21 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_21"].ToString()); }
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_22"]))
            { TimeSlot.TimeStrip22 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_22"].ToString()); }
            // TIME_STRIP_23 is the last strip. Any strip whose column is null keeps the
            // constructor's value, so the flags read back can mix stored values and defaults.
            if (!DBNull.Value.Equals(Reader["TIME_STRIP_23"]))
            { TimeSlot.TimeStrip23 = Static.Conversion.GetBoolFromObjectValue(Reader["TIME_STRIP_23"].ToString()); }
            // Called after all thirty-one flags and the ID are assigned, so what it records
            // reflects the whole row.
            TimeSlot.UpdatePreviousValues();
            return TimeSlot;
        }
    }
}
