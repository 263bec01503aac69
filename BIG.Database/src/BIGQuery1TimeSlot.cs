/*
 * Builds a single-slot time record from the current row of a SqlDataReader, copying each non-null
 * column onto a new BIG1TimeSlotDB that shares this query object's logger, connection string and
 * trace flag. A null column leaves the matching property at whatever the constructor set.
 * UpdatePreviousValues is called on the filled record just before it is returned.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// The reader must already be positioned on a row, and every column named below must be in
        /// the result set, because the name indexer throws IndexOutOfRangeException for an unknown
        /// name.
        /// </summary>
        public BIG1TimeSlotDB TimeSlot1Data(ref SqlDataReader Reader)
        {
            BIG1TimeSlotDB TimeSlot = new BIG1TimeSlotDB(ref _bigLogger, _connectionString, traceActive);

            //We verify the DBNull using the Internal ID name in the SQL Query
            if (!DBNull.Value.Equals(Reader["ID"]))
            { TimeSlot.ID = Convert.ToInt32(Reader["ID"]); }

            // The format culture from Static.BIG.ITCultureInfo matters only when the value arrives
            // as text; a value that is already a DateTime passes through unchanged.
            if (!DBNull.Value.Equals(Reader["START_TIME"]))
            { TimeSlot.StartTime = Convert.ToDateTime(Reader["START_TIME"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["END_TIME"]))
            { TimeSlot.EndTime = Convert.ToDateTime(Reader["END_TIME"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["START_TIME2"]))
            { TimeSlot.StartTime2 = Convert.ToDateTime(Reader["START_TIME2"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["END_TIME2"]))
            { TimeSlot.EndTime2 = Convert.ToDateTime(Reader["END_TIME2"], Static.BIG.ITCultureInfo()); }

            // ACTIVE_DAY_0 to ACTIVE_DAY_6 map Monday through Sunday in that order, and each value
            // is turned into text before GetBoolFromObjectValue reads it.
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
            if (!DBNull.Value.Equals(Reader["POSITIVE"]))
            { TimeSlot.Positive = Static.Conversion.GetBoolFromObjectValue(Reader["POSITIVE"].ToString()); }
            if (!DBNull.Value.Equals(Reader["ALL_DAYS"]))
            { TimeSlot.AllDays = Static.Conversion.GetBoolFromObjectValue(Reader["ALL_DAYS"].ToString()); }

            // The day columns are unboxed straight to the enum with no Convert step, so the boxed
            // value must already have the enum's underlying type.
            if (!DBNull.Value.Equals(Reader["START_DAY"]))
            { TimeSlot.StartDay = (Static.Enum.DayOfWeek)Reader["START_DAY"]; }

            if (!DBNull.Value.Equals(Reader["END_DAY"]))
            { TimeSlot.EndDay = (Static.Enum.DayOfWeek)Reader["END_DAY"]; }

            // Runs only after every column is copied, so whatever it records reflects the complete
            // row.
            TimeSlot.UpdatePreviousValues();
            return TimeSlot;
        }
    }
}
