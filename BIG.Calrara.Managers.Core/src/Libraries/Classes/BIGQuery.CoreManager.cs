using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database;
using BIG.Database.Classes.Web;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    // Members of BIGQuery and BIGEnvironmentDB that the core manager (DalsaLix, weekly planning,
    // load control, data processes, daily export) calls and no file of the suite holds. They are
    // written here, from the callers and the tables they read, as extension methods in the
    // namespace of the record classes: a member of the same name added to BIGQuery itself takes their place.
    public static class BIGQueryCoreManager
    {
        /// <summary>
        /// Runs Query with its parameters and hands each row to Read. False when the query fails
        /// (the exception goes to ExceptionObj) or returns no row.
        /// </summary>
        private static bool ReadRows(BIGQuery Query, string SQL, SqlParameter[] Parameters, Action<SqlDataReader> Read, out Exception ExceptionObj)
        {
            bool result = false;
            ExceptionObj = null;
            using (SqlConnection connection = new SqlConnection(Query.ConnectionString))
            using (SqlCommand command = new SqlCommand(SQL, connection))
            {
                try
                {
                    if (Parameters != null)
                        command.Parameters.AddRange(Parameters);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Read(reader);
                            result = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionObj = ex;
                    result = false;
                }
            }
            return result;
        }

        private static string Str(SqlDataReader R, string Column) { return DBNull.Value.Equals(R[Column]) ? "" : Convert.ToString(R[Column]); }
        private static int Int(SqlDataReader R, string Column, int Default = 0) { return DBNull.Value.Equals(R[Column]) ? Default : Convert.ToInt32(R[Column]); }
        private static bool Bool(SqlDataReader R, string Column) { return !DBNull.Value.Equals(R[Column]) && Convert.ToBoolean(R[Column]); }
        private static double Dbl(SqlDataReader R, string Column) { return DBNull.Value.Equals(R[Column]) ? 0 : Convert.ToDouble(R[Column]); }
        private static DateTime Date(SqlDataReader R, string Column) { return DBNull.Value.Equals(R[Column]) ? DateTime.MinValue : Convert.ToDateTime(R[Column], BIG.Static.BIG.ITCultureInfo()); }

        /// <summary>
        /// Weekly plannings (WEEKLY_PLANNINGS) matching Where, at most Top of them when Top is
        /// positive (-1: all).
        /// </summary>
        public static bool LoadWeeklyPlanningByWhere(this BIGQuery Query, string Where, ref List<BIGWeeklyPlanningDB> WeeklyPlannings, ref Exception ExceptionObj, int Top)
        {
            List<BIGWeeklyPlanningDB> list = new List<BIGWeeklyPlanningDB>();
            string sql = "SELECT " + (Top > 0 ? "TOP " + Top + " " : "") + "* FROM WEEKLY_PLANNINGS" + (string.IsNullOrEmpty(Where) ? "" : " WHERE " + Where) + " ORDER BY ID";
            bool result = ReadRows(Query, sql, null, r =>
            {
                BIGWeeklyPlanningDB w = new BIGWeeklyPlanningDB(Query.ConnectionString, false);
                w.ID = Int(r, "ID", -1);
                w.Name = Str(r, "NAME");
                w.Description = Str(r, "DESCRIPTION");
                w.Active = Bool(r, "ACTIVE");
                w.Instanceguid = Str(r, "INSTANCEGUID");
                w.Address = Str(r, "ADDRESS");
                w.Writecase = (WeeklyPlanningWriteCase)Int(r, "WRITECASE", (int)WeeklyPlanningWriteCase.Start);
                w.SuspendOnExternalVariation = Bool(r, "SUSPEND_ON_EXTERNAL_VARIATION");
                w.Resetkind = (WeeklyPlanningResetKind)Int(r, "RESETKIND");
                w.Resettime = Date(r, "RESETTIME");
                w.Resetminutes = Int(r, "RESETMINUTES");
                w.InstanceguidCommandAddress = Str(r, "INSTANCEGUID_COMMAND_ADDRESS");
                w.CommandAddress = Str(r, "COMMAND_ADDRESS");
                w.InstanceguidStateAddress = Str(r, "INSTANCEGUID_STATE_ADDRESS");
                w.StateAddress = Str(r, "STATE_ADDRESS");
                w.T1 = Str(r, "T1");
                w.T2 = Str(r, "T2");
                w.T3 = Str(r, "T3");
                w.T4 = Str(r, "T4");
                w.T5 = Str(r, "T5");
                w.IDEnvironment = Int(r, "ID_ENVIRONMENT", -1);
                w.UpdatePreviousValues();
                list.Add(w);
            }, out ExceptionObj);
            WeeklyPlannings = list;
            return ExceptionObj == null;
        }

        /// <summary>
        /// The calendars a weekly planning is enabled on (WEEKLY_PLANNINGS_CALENDARS). An empty
        /// list means the planning runs on every day.
        /// </summary>
        public static bool GetEnabledCalendarsByWeeklyPlanningID(this BIGQuery Query, int WeeklyPlanningID, ref List<BIGCalendarDB> Calendars)
        {
            List<BIGCalendarDB> calendars;
            bool result = Query.GetCalendarsByQuery("SELECT CALENDARS.* FROM CALENDARS INNER JOIN WEEKLY_PLANNINGS_CALENDARS ON WEEKLY_PLANNINGS_CALENDARS.ID_CALENDAR = CALENDARS.ID WHERE WEEKLY_PLANNINGS_CALENDARS.ID_WEEKLY_PLANNING = " + WeeklyPlanningID.ToString() + ";", out calendars);
            Calendars = calendars ?? new List<BIGCalendarDB>();
            return result;
        }

        /// <summary>
        /// Controls (CONTROL) matching Where.
        /// </summary>
        public static bool LoadControlByWhere(this BIGQuery Query, string Where, out List<BIGControlDB> Controls, out Exception ExceptionObj)
        {
            List<BIGControlDB> list = new List<BIGControlDB>();
            string sql = "SELECT * FROM CONTROL" + (string.IsNullOrEmpty(Where) ? "" : " WHERE " + Where) + " ORDER BY ID";
            ReadRows(Query, sql, null, r =>
            {
                BIGControlDB c = new BIGControlDB(Query.ConnectionString, false);
                c.ID = Int(r, "ID", -1);
                c.IdControlGroup = Int(r, "ID_CONTROL_GROUP", -1);
                c.Name = Str(r, "NAME");
                c.Description = Str(r, "DESCRIPTION");
                c.State = (StateControl)Int(r, "STATE");
                c.InstanceGUIDStateAddress = Str(r, "INSTANCEGUID_STATE_ADDRESS");
                c.StateAddress = Str(r, "STATE_ADDRESS");
                c.OnCommand = Str(r, "ON_COMMAND");
                c.OffCommand = Str(r, "OFF_COMMAND");
                c.Priority = Int(r, "PRIORITY");
                c.Username = Str(r, "USERNAME");
                list.Add(c);
            }, out ExceptionObj);
            Controls = list;
            return ExceptionObj == null;
        }

        /// <summary>
        /// Control groups (CONTROL_GROUP) matching Where.
        /// </summary>
        public static bool LoadControlGroupByWhere(this BIGQuery Query, string Where, out List<BIGControlGroupDB> ControlGroups, out Exception ExceptionObj)
        {
            List<BIGControlGroupDB> list = new List<BIGControlGroupDB>();
            string sql = "SELECT * FROM CONTROL_GROUP" + (string.IsNullOrEmpty(Where) ? "" : " WHERE " + Where) + " ORDER BY ID";
            ReadRows(Query, sql, null, r =>
            {
                BIGControlGroupDB g = new BIGControlGroupDB(Query.ConnectionString, false);
                g.ID = Int(r, "ID", -1);
                g.Name = Str(r, "NAME");
                g.Description = Str(r, "DESCRIPTION");
                g.Active = Bool(r, "ACTIVE");
                g.InstanceGUIDTotalPowerUsed = Str(r, "INSTANCEGUID_TOTAL_POWER_USED");
                g.TotalPowerUsedAddress = Str(r, "TOTAL_POWER_USED_ADDRESS");
                g.P0 = Dbl(r, "P0");
                g.P1 = Dbl(r, "P1");
                g.UseP1 = Bool(r, "USE_P1");
                g.P2 = Dbl(r, "P2");
                g.UseP2 = Bool(r, "USE_P2");
                g.MinPower = Dbl(r, "MIN_POWER");
                g.P1P2Time = Int(r, "P1P2_TIME");
                g.OnDelayTime = Int(r, "ON_DELAY_TIME");
                g.OffDelayTime = Int(r, "OFF_DELAY_TIME");
                g.Username = Str(r, "USERNAME");
                list.Add(g);
            }, out ExceptionObj);
            ControlGroups = list;
            return ExceptionObj == null;
        }

        /// <summary>
        /// Folders of data processes (DATA_PROCESS_FOLDER) of the given kind.
        /// </summary>
        public static bool GetDataProcessFolder(this BIGQuery Query, ref List<BIGDataProcessFolderDB> Folders, DataProcessKind Kind)
        {
            List<BIGDataProcessFolderDB> list = new List<BIGDataProcessFolderDB>();
            Exception exception;
            ReadRows(Query, "SELECT * FROM DATA_PROCESS_FOLDER WHERE KIND = @KIND ORDER BY NAME", new SqlParameter[] { new SqlParameter("@KIND", (int)Kind) }, r =>
            {
                BIGDataProcessFolderDB f = new BIGDataProcessFolderDB(Query.ConnectionString, false);
                f.ID = Int(r, "ID", -1);
                f.Name = Str(r, "NAME");
                f.ParentFolder = Int(r, "ID_PARENT", -1);
                f.Kind = (DataProcessKind)Int(r, "KIND");
                list.Add(f);
            }, out exception);
            Folders = list;
            return exception == null && list.Count > 0;
        }

        /// <summary>
        /// Active, not deleted data processes (DATA_PROCESS).
        /// </summary>
        public static bool GetActiveDataProcesses(this BIGQuery Query, ref List<BIGDataProcessDB> DataProcesses, bool WithLastProcessedTimeStamp)
        {
            return GetDataProcessesByWhere(Query, "ACTIVE = 1 AND (DELETED = 0 OR DELETED IS NULL)", ref DataProcesses, WithLastProcessedTimeStamp);
        }

        /// <summary>
        /// Data processes flagged as updated (DATA_PROCESS.UPDATED).
        /// </summary>
        public static bool GetUpdatedDataProcesses(this BIGQuery Query, ref List<BIGDataProcessDB> DataProcesses, bool WithLastProcessedTimeStamp)
        {
            return GetDataProcessesByWhere(Query, "UPDATED = 1", ref DataProcesses, WithLastProcessedTimeStamp);
        }

        /// <summary>
        /// With WithLastProcessedTimeStamp each process also gets the end of its last closed window
        /// (the latest ENDPROCESS of LOG_DATA_PROCESSED that is not temporary).
        /// </summary>
        private static bool GetDataProcessesByWhere(BIGQuery Query, string Where, ref List<BIGDataProcessDB> DataProcesses, bool WithLastProcessedTimeStamp)
        {
            List<BIGDataProcessDB> list = new List<BIGDataProcessDB>();
            Exception exception;
            string sql = "SELECT DATA_PROCESS.*, (SELECT MAX(ENDPROCESS) FROM LOG_DATA_PROCESSED WHERE LOG_DATA_PROCESSED.ID_DATAPROCESS = DATA_PROCESS.ID AND (TEMP = 0 OR TEMP IS NULL)) AS LAST_ENDPROCESS FROM DATA_PROCESS WHERE " + Where + " ORDER BY ID";
            ReadRows(Query, sql, null, r =>
            {
                BIGDataProcessDB d = new BIGDataProcessDB(Query.ConnectionString, false);
                d.ID = Int(r, "ID", -1);
                d.Name = Str(r, "NAME");
                d.Active = Bool(r, "ACTIVE");
                d.Updated = Bool(r, "UPDATED");
                d.Deleted = Bool(r, "DELETED");
                d.ID_Folder = Int(r, "ID_FOLDER", -1);
                d.Range = Int(r, "RANGE");
                d.RangeUM = (Time_UM)Int(r, "RANGE_UM");
                d.ProcessFunction = (DataProcess_Function)Int(r, "FUNCTION");
                d.IgnoreMinValue = Bool(r, "FUNCTION_IGNORE_MINVALUE");
                d.IgnoreMaxValue = Bool(r, "FUNCTION_IGNORE_MAXVALUE");
                d.ObjectKind = (DataProcessObjectKind)Int(r, "OBJECTKIND");
                d.ID_Object = Int(r, "OBJECTID", -1);
                d.Address = Str(r, "ADDRESS");
                d.InstanceGUID = Str(r, "INSTANCEGUID");
                d.OutputVariable = Str(r, "OUTPUT_VARIABLE");
                d.AddressesReadIntervalForModBusRangeID = Int(r, "ADDRESSES_READINTERVAL");
                d.RepeatElaborationWithoutValue = Int(r, "REPEATELABORATION_WITHOUTVALUE") != 0;
                d.Kind = (DataProcessKind)Int(r, "KIND");
                d.TimeAsString = Str(r, "TIME");
                if (WithLastProcessedTimeStamp && !DBNull.Value.Equals(r["LAST_ENDPROCESS"]))
                    d.LastProcessedTimeStamp = Date(r, "LAST_ENDPROCESS");
                list.Add(d);
            }, out exception);
            DataProcesses = list;
            return exception == null;
        }

        /// <summary>
        /// Telegrams (LOG_TELEGRAMS) in a time range, filtered like WWW_GetHistoryCommands: by
        /// update case (0: any), gateway, address and address description, newest first.
        /// </summary>
        public static bool WWW_GetHistoryValues(this BIGQuery Query, int UpdateCase, string InstanceGUID, string Address, string Name, string FromDay, int FromHour, int FromMinute, string ToDay, int ToHour, int ToMinute, out List<BIGHistoryValue> ListHistoryValue)
        {
            List<BIGHistoryValue> list = new List<BIGHistoryValue>();
            List<SqlParameter> parameters = new List<SqlParameter>();
            string sql = "SELECT * FROM LOG_TELEGRAMS WHERE 1=1";
            if (UpdateCase > 0)
            {
                sql += " AND UPDATECASE = @UPDATECASE";
                parameters.Add(new SqlParameter("@UPDATECASE", UpdateCase));
            }
            if (FromDay.Length > 0)
                sql += " AND LOG_DATETIME >= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(FromDay + " " + FromHour.ToString("00") + ":" + FromMinute.ToString("00") + ":00.000"));
            if (ToDay.Length > 0)
                sql += " AND LOG_DATETIME <= " + Conversion.DateTimeToSQL(BIG.Static.BIG.GetDateTimeWelbeRiaFormat(ToDay + " " + ToHour.ToString("00") + ":" + ToMinute.ToString("00") + ":59.999"));
            if (InstanceGUID.Length > 0)
            {
                sql += " AND INSTANCEGUID = @INSTANCEGUID";
                parameters.Add(new SqlParameter("@INSTANCEGUID", InstanceGUID));
            }
            if (Address.Length > 0)
            {
                sql += " AND [ADDRESS] LIKE @ADDRESS";
                parameters.Add(new SqlParameter("@ADDRESS", "%" + Address + "%"));
            }
            if (Name.Length > 0)
            {
                sql += " AND DESCRIPTION_ADDRESS_FULL LIKE @NAME";
                parameters.Add(new SqlParameter("@NAME", "%" + Name + "%"));
            }
            sql += " ORDER BY LOG_DATETIME DESC";
            Exception exception;
            ReadRows(Query, sql, parameters.ToArray(), r =>
            {
                SqlDataReader reader = r;
                list.Add(new BIGHistoryValue(ref reader));
            }, out exception);
            ListHistoryValue = list;
            return exception == null && list.Count > 0;
        }

        /// <summary>
        /// Saves the room's cleaning and minibar states (STATE_CLEANING, STATE_MINIBAR) with the
        /// user and time of the change.
        /// </summary>
        public static bool SaveRoomState(this BIGEnvironmentDB Environment, string CurrentUsernameEdit)
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(Environment.ConnectionString))
                using (SqlCommand command = new SqlCommand("UPDATE ENVIRONMENT SET STATE_CLEANING = @CLEAN, STATE_MINIBAR = @MINIBAR, USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID = @ID", connection))
                {
                    command.Parameters.AddWithValue("@CLEAN", Environment.IsClean);
                    command.Parameters.AddWithValue("@MINIBAR", Environment.IsMinibarOK);
                    command.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                    command.Parameters.AddWithValue("@ID", Environment.ID);
                    connection.Open();
                    return command.ExecuteNonQuery() > 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
