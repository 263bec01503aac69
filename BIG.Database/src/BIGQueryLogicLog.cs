/*
 * Builds a BIGLogicLogDB from the current reader row, covering the entry's references, level,
 * description and state, along with separate solve-later and reset columns. Reference ids follow
 * the same null-or-empty-to-0 rule as LogicData, while every other column is copied only when it
 * is not DBNull. NOTIFICATION_ID is read only after a scan of the result set's column names finds
 * it, so queries that do not select it still work. UpdatePreviousValues finishes the object.
 */
using System;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Static;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        public BIGLogicLogDB LogicLogData(ref SqlDataReader Reader)
        {
            BIGLogicLogDB LogicLog = new BIGLogicLogDB(ref _bigLogger, _connectionString, traceActive);

            //We verify the DBNull using the Internal ID name in the SQL Query
            if (!DBNull.Value.Equals(Reader["ID"]))
            { LogicLog.ID = Convert.ToInt32(Reader["ID"]); }

            // A null or empty ID_BIGLogic becomes 0, as do the alarm type and environment ids
            // below, so all three ids are assigned on every path.
            if (!DBNull.Value.Equals(Reader["ID_BIGLogic"]))
            {
                if (Convert.ToString(Reader["ID_BIGLogic"]) == "")
                { LogicLog.IDBIGLogic = 0; }
                else
                { LogicLog.IDBIGLogic = Convert.ToInt32(Reader["ID_BIGLogic"]); }
            }
            else
            { LogicLog.IDBIGLogic = 0; }

            if (!DBNull.Value.Equals(Reader["ID_TYPEALARM"]))
            {
                if (Convert.ToString(Reader["ID_TYPEALARM"]) == "")
                { LogicLog.IDTypeAlarm = 0; }
                else
                { LogicLog.IDTypeAlarm = Convert.ToInt32(Reader["ID_TYPEALARM"]); }
            }
            else
            { LogicLog.IDTypeAlarm = 0; }

            // LEVEL is copied into Priority only when it is present and not empty. Unlike the id
            // columns it has no fallback, so a null or blank level leaves Priority at the
            // constructor's value.
            if (!DBNull.Value.Equals(Reader["LEVEL"]))
            {
                if (Convert.ToString(Reader["LEVEL"]) != "")
                {
                    LogicLog.Priority = Convert.ToInt32(Reader["LEVEL"]);
                }
            }

            if (!DBNull.Value.Equals(Reader["ID_ENVIRONMENT"]))
            {
                if (Convert.ToString(Reader["ID_ENVIRONMENT"]) == "")
                { LogicLog.IDEnvironment = 0; }
                else
                { LogicLog.IDEnvironment = Convert.ToInt32(Reader["ID_ENVIRONMENT"]); }
            }
            else
            { LogicLog.IDEnvironment = 0; }

            if (!DBNull.Value.Equals(Reader["DESCRIPTION"]))
            { LogicLog.Description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"])); }

            if (!DBNull.Value.Equals(Reader["TimeStamp"]))
            { LogicLog.TimeStamp = Convert.ToDateTime(Reader["TimeStamp"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["USERNAME"]))
            { LogicLog.UserNameEdit = Convert.ToString(Reader["USERNAME"]); }

            if (!DBNull.Value.Equals(Reader["PCNAME"]))
            { LogicLog.Pcname = Convert.ToString(Reader["PCNAME"]); }

            if (!DBNull.Value.Equals(Reader["NOTES"]))
            { LogicLog.Notes = Convert.ToString(Reader["NOTES"]); }

            if (!DBNull.Value.Equals(Reader["TIMESTAMP_SOLUTION"]))
            { LogicLog.TimestampSolution = Convert.ToDateTime(Reader["TIMESTAMP_SOLUTION"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["STATE"]))
            { LogicLog.State = (Static.Enum.BIGLogicLogState)Convert.ToInt32(Reader["STATE"]); }

            if (!DBNull.Value.Equals(Reader["KIND"]))
            { LogicLog.Kind = (Static.Enum.BIGLogicKind)Convert.ToInt32(Reader["KIND"]); }
           
            // The solve-later and reset groups are read column by column, so a null timestamp does
            // not stop the username or notes of the same group from being copied.
            if (!DBNull.Value.Equals(Reader["SolveLater_Timestamp"]))
            { LogicLog.TimestampSolveLater = Convert.ToDateTime(Reader["SolveLater_Timestamp"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["SolveLater_Username"]))
            { LogicLog.SolveLaterUsername = Conversion.SQLToStr(Convert.ToString(Reader["SolveLater_Username"])); }

            if (!DBNull.Value.Equals(Reader["SolveLater_Notes"]))
            { LogicLog.SolveLaterNotes = Conversion.SQLToStr(Convert.ToString(Reader["SolveLater_Notes"])); }

            
            if (!DBNull.Value.Equals(Reader["reset_Timestamp"]))
            { LogicLog.ResetTimestamp = Convert.ToDateTime(Reader["reset_Timestamp"], Static.BIG.ITCultureInfo()); }

            if (!DBNull.Value.Equals(Reader["reset_Username"]))
            { LogicLog.ResetUsername = Conversion.SQLToStr(Convert.ToString(Reader["reset_Username"])); }

            if (!DBNull.Value.Equals(Reader["reset_Notes"]))
            { LogicLog.ResetNotes = Conversion.SQLToStr(Convert.ToString(Reader["reset_Notes"])); }
            
            // reset_PCNAME is copied without SQLToStr, like PCNAME above, while the reset username
            // and notes go through it.
            if (!DBNull.Value.Equals(Reader["reset_PCNAME"]))
            { LogicLog.ResetPcname = Convert.ToString(Reader["reset_PCNAME"]); }

            // Every column name is compared while ignoring case. Reading NOTIFICATION_ID directly
            // through the indexer would throw IndexOutOfRangeException when the query does not
            // select it. When the column is absent, NotificationId is left untouched.
            for (int i = 0; i < Reader.FieldCount; i++)
            {
                if (Reader.GetName(i).Equals("NOTIFICATION_ID", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (!DBNull.Value.Equals(Reader["NOTIFICATION_ID"]))
                    {
                        // Inside the found column, empty text gives 0, while DBNull skips the
                        // assignment and leaves NotificationId unchanged.
                        if (Convert.ToString(Reader["NOTIFICATION_ID"]) == "")
                        { LogicLog.NotificationId = 0; }
                        else
                        { LogicLog.NotificationId = Convert.ToInt32(Reader["NOTIFICATION_ID"]); }
                    }
                }
            }

            // Runs after the optional notification id is handled, so an id that is present is part
            // of what it records.
            LogicLog.UpdatePreviousValues();
            return LogicLog;
        }
    }
}
