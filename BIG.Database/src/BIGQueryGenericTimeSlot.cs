/*
 * Loads a generic time slot header from the current reader row, then attaches its parts. When Kind
 * is Kind24TimeSlot it looks up one 24-strip record through GetTimeSlot24ByID; otherwise it looks
 * up as many as eight single-slot records through GetTimeSlot1ByID and appends each one it finds
 * to TimeSlots1. UpdatePreviousValues runs only after the parts are attached.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        public BIGTimeSlotDB TimeSlotData(ref SqlDataReader Reader)
        {
            BIGTimeSlotDB TimeSlot = new BIGTimeSlotDB(ref _bigLogger, _connectionString, traceActive);

            if (!DBNull.Value.Equals(Reader["ID"]))
            { TimeSlot.ID = Convert.ToInt32(Reader["ID"]); }

            if (!DBNull.Value.Equals(Reader["NAME"]))
            { TimeSlot.Name = Static.Conversion.SQLToStr(Convert.ToString(Reader["NAME"])); }

            if (!DBNull.Value.Equals(Reader["INSTANCEGUID"]))
            { TimeSlot.InstanceGUID = Static.Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID"])); }

            if (!DBNull.Value.Equals(Reader["KIND"]))
            { TimeSlot.Kind = (Static.Enum.TimeSlotKind)Reader["KIND"]; }

            if (!DBNull.Value.Equals(Reader["IS_DEFAULT"]))
            { TimeSlot.IsDefault = Static.Conversion.GetBoolFromObjectValue(Reader["IS_DEFAULT"].ToString()); }

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
            { TimeSlot.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }
            
            if (!DBNull.Value.Equals(Reader["TIMESTAMP"]))
            { TimeSlot.TimeStamp = Convert.ToDateTime(Reader["TIMESTAMP"], Static.BIG.ITCultureInfo()); }
            
            // Cleared first so that a 24 kind whose reference is null, blank or not found ends
            // with null rather than whatever the constructor set.
            TimeSlot.TimeSlot24 = null;
            if(TimeSlot.Kind == TimeSlotKind.Kind24TimeSlot)
            {
                Database.Classes.BIG24TimeSlotDB timeSlot24DB;
                // The three tests short-circuit in order: null, then empty text, then the lookup,
                // so Convert.ToInt32 never receives DBNull or an empty string.
                if (!DBNull.Value.Equals(Reader["ID_24TIMESLOT"]) && (Convert.ToString(Reader["ID_24TIMESLOT"]) != "") && GetTimeSlot24ByID(Convert.ToInt32(Reader["ID_24TIMESLOT"]), out timeSlot24DB))
                {
                    TimeSlot.TimeSlot24 = timeSlot24DB;
                }
            }
            else
            {
                // i runs from 1 to 8, reading ID_1TIMESLOT_1 through ID_1TIMESLOT_8. An empty or
                // unfound slot is skipped, so if slot 3 is missing while 1, 2 and 4 are present,
                // the list holds three entries and positions no longer match column numbers.
                for (int i = 1; i < 9; i++)
                {
                    BIG1TimeSlotDB timeSlot1DB;
                    if (!DBNull.Value.Equals(Reader["ID_1TIMESLOT_" + i.ToString()]) && (Convert.ToString(Reader["ID_1TIMESLOT_" + i.ToString()]) != "") && GetTimeSlot1ByID(Convert.ToInt32(Reader["ID_1TIMESLOT_" + i.ToString()]), out timeSlot1DB))
                    {
                        TimeSlot.TimeSlots1.Add(timeSlot1DB);
                    }
                }
            }

            TimeSlot.UpdatePreviousValues();
            return TimeSlot;
        }
    }
}
