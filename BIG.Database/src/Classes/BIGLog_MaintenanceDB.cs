/*
 * Maps one LOG_MAINTENANCE row onto seven fields, each with a previous_ copy, and saves it through
 * SqlClient. When fi is -1, SaveChanges runs an INSERT that returns SCOPE_IDENTITY into fi.
 * Otherwise it runs an UPDATE, but only if GetSaveChangesTraceNotes finds a changed field. Delete
 * removes the row and sets fi back to -1. The snapshot is refreshed only when SaveChanges returns
 * true, so after a failed or zero-row update the same differences are found again on the next
 * attempt.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class only through the interfaces it
    /// implements, such as IBIGLog_MaintenanceDB.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGLog_MaintenanceDB : BIGAbstractClassDB, IBIGLog_MaintenanceDB
    {
        #region "Database related properties"
        /// <summary>
        /// The properties pass values straight through. Null strings are stored as given and become
        /// "" only when SaveChanges binds its parameters.
        /// </summary>
        public string MaintenanceName { get { return maintenanceName; } set { maintenanceName = value; } }
        public string MaintenanceDescription { get { return maintenanceDescription; } set { maintenanceDescription = value; } }
        public DateTime DatetimeMaintenance { get { return datetimeMaintenance; } set { datetimeMaintenance = value; } }
        public int HoursMaintenance { get { return hoursMaintenance; } set { hoursMaintenance = value; } }
        public string MaintainerName { get { return maintainerName; } set { maintainerName = value; } }
        public string Note { get { return note; } set { note = value; } }
        public DateTime TimestampCreation { get { return timestampCreation; } set { timestampCreation = value; } }
        #endregion

        #region "private members"
        private string maintenanceName = "";
        private string maintenanceDescription = "";
        private DateTime datetimeMaintenance = System.DateTime.MinValue;
        /// <summary>
        /// -1 goes into the SQL text as a literal, so an unset value saves HOURS_MAINTENANCE = -1.
        /// </summary>
        private int hoursMaintenance = -1;
        private string maintainerName = "";
        private string note = "";
        private DateTime timestampCreation = System.DateTime.MinValue;
        #endregion

        #region "private members previous values"
        /// <summary>
        /// These start equal to the field defaults, so a new object reports no differences until a
        /// field is changed.
        /// </summary>
        private string previous_maintenanceName = "";
        private string previous_maintenanceDescription = "";
        private DateTime previous_datetimeMaintenance = System.DateTime.MinValue;
        private int previous_hoursMaintenance = -1;
        private string previous_maintainerName = "";
        private string previous_note = "";
        private DateTime previous_timestampCreation = System.DateTime.MinValue;
        #endregion

        /// <summary>
        /// Each constructor only forwards its arguments to the base class.
        /// </summary>
        public BIGLog_MaintenanceDB() : base()
        {
        }

        public BIGLog_MaintenanceDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGLog_MaintenanceDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        #region "Private methods"
        /// <summary>
        /// Copies all seven fields into their snapshot. Afterwards GetSaveChangesTraceNotes()
        /// returns "" until a field changes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_maintenanceName = maintenanceName;
            previous_maintenanceDescription = maintenanceDescription;
            previous_datetimeMaintenance = datetimeMaintenance;
            previous_hoursMaintenance = hoursMaintenance;
            previous_maintainerName = maintainerName;
            previous_note = note;
            previous_timestampCreation = timestampCreation;
        }

        /// <summary>
        /// SaveChanges uses this form, which reports changed fields only; an empty result means no
        /// UPDATE runs.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }

        /// <summary>
        /// Adds an entry for each changed field, or for all seven fields when bTraceAll is true.
        /// Example: if hoursMaintenance changes from 2 to 3 and nothing else changes, the note
        /// holds a single entry.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string notes = "";

            try
            {
                if (bTraceAll || (previous_maintenanceName != maintenanceName)) { AddDifferenceToTraceNote("maintenanceName", previous_maintenanceName, maintenanceName, ref notes); }
                if (bTraceAll || (previous_maintenanceDescription != maintenanceDescription)) { AddDifferenceToTraceNote("maintenanceDescription", previous_maintenanceDescription, maintenanceDescription, ref notes); }
                if (bTraceAll || (previous_datetimeMaintenance != datetimeMaintenance)) { AddDifferenceToTraceNote("datetimeMaintenance", previous_datetimeMaintenance, datetimeMaintenance, ref notes); }
                if (bTraceAll || (previous_hoursMaintenance != hoursMaintenance)) { AddDifferenceToTraceNote("hoursMaintenance", previous_hoursMaintenance, hoursMaintenance, ref notes); }
                if (bTraceAll || (previous_maintainerName != maintainerName)) { AddDifferenceToTraceNote("maintainerName", previous_maintainerName, maintainerName, ref notes); }
                if (bTraceAll || (previous_note != note)) { AddDifferenceToTraceNote("note", previous_note, note, ref notes); }
                if (bTraceAll || (previous_timestampCreation != timestampCreation)) { AddDifferenceToTraceNote("timestampCreation", previous_timestampCreation, timestampCreation, ref notes); }
            }
            catch (Exception ex)
            {
                // The exception is logged with code 99 and swallowed, and the partial note is
                // returned as it stands.
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "GetSaveChangesTraceNotes", ex.Message);
                }
            }

            return notes;
        }

        /// <summary>
        /// Sets the trace classification used by every trace this class writes.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = Enum.BlackBox.Area.DatabaseManager;
            traceSection = Enum.BlackBox.Section.DBB_LogMaintenance;
            traceCategory = Enum.BlackBox.Category.NotUsed;
            traceSubCategory = Enum.BlackBox.SubCategory.NotUsed;
            fj = "LOG_MAINTENANCE";
        }

        protected override string GetTraceKeywords()
        {
            // Joins six values with " - ". An unset hoursMaintenance shows as "-1", and the date
            // part is read from previous_datetimeMaintenance.
            return maintenanceName + " - " + maintenanceDescription + " - " + maintainerName + " - " + hoursMaintenance.ToString() + " - " + previous_datetimeMaintenance.ToString() + " - " + note;
        }
        #endregion

        #region "Public methods"
        /// <summary>
        /// Returns true after an insert, after an update that matched at least one row, or when
        /// nothing changed. On any exception it returns false and sets ExceptionMessage.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bSaveChanges = false;
            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand auxSqlCommand = new SqlCommand();
                auxSqlCommand.Connection = conn;
                auxSqlCommand.CommandType = System.Data.CommandType.Text;
                // The four text fields and the user name are bound as parameters, with null mapped
                // to "". Dates go through Conversion.DateTimeToSQL and the hours as text.
                auxSqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                auxSqlCommand.Parameters.AddWithValue("@MAINTENANCE_NAME", maintenanceName ?? "");
                auxSqlCommand.Parameters.AddWithValue("@MAINTENANCE_DESCRIPTION", maintenanceDescription ?? "");
                auxSqlCommand.Parameters.AddWithValue("@MAINTAINER_NAME", maintainerName ?? "");
                auxSqlCommand.Parameters.AddWithValue("@NOTE", note ?? "");

                conn.Open();

                // -1 selects the insert path; any other value selects the update path.
                if (fi == -1)
                {
                    // new record
                    auxSqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO LOG_MAINTENANCE (MAINTENANCE_NAME,MAINTENANCE_DESCRIPTION,DATETIME_MAINTENANCE,HOURS_MAINTENANCE,MAINTAINER_NAME,NOTE,TIMESTAMP_CREATION, TIMESTAMP, USERNAME) " +
                                                "values (@MAINTENANCE_NAME, @MAINTENANCE_DESCRIPTION," +
                                                Conversion.DateTimeToSQL(datetimeMaintenance) + ", " + hoursMaintenance.ToString() + ", " +
                                                "@MAINTAINER_NAME, " + "@NOTE," + Conversion.DateTimeToSQL(timestampCreation) + ", GETDATE(), @USERNAME );SELECT SCOPE_IDENTITY() AS ANAID;";

                    // The value selected after the INSERT is the new identity. It is stored in fi
                    // so the next save on this object updates that row.
                    fi = Convert.ToInt32(auxSqlCommand.ExecuteScalar());

                    // bTraceAll = true writes every field into the insert trace, after the new ID.
                    if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.NewDataRecord, auxSqlCommand.CommandText, "New record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true)); }
                    bSaveChanges = true;
                }
                else
                {
                    // existing record
                    string aux_will_update = GetSaveChangesTraceNotes();
                    // An UPDATE runs only when at least one of the seven fields differs from its
                    // snapshot, and it then rewrites every column.
                    if (aux_will_update.Length > 0)
                    {
                        auxSqlCommand.CommandText = "UPDATE LOG_MAINTENANCE SET MAINTENANCE_NAME = @MAINTENANCE_NAME," +
                            "MAINTENANCE_DESCRIPTION = @MAINTENANCE_DESCRIPTION," +
                            "DATETIME_MAINTENANCE = " + Conversion.DateTimeToSQL(datetimeMaintenance) + "," +
                            "HOURS_MAINTENANCE = " + hoursMaintenance.ToString() + "," +
                            "MAINTAINER_NAME = @MAINTAINER_NAME," +
                            "NOTE = @NOTE," +
                            "TIMESTAMP_CREATION = " + Conversion.DateTimeToSQL(timestampCreation) + ", " +
                            "TIMESTAMP = GETDATE(), USERNAME= @USERNAME " +
                            " WHERE ID=" + ID.ToString();
                        // True only if at least one row matched the WHERE clause.
                        bSaveChanges = (auxSqlCommand.ExecuteNonQuery() > 0);

                        if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DataUpdated, auxSqlCommand.CommandText, aux_will_update); }
                        if (bSaveChanges){ bSaveChanges = true; }
                    }
                    else
                    {
                        // No change found: success is reported and no statement runs.
                        bSaveChanges = true;
                    }
                }

                // The snapshot is taken only on success. After a zero-row update the fields still
                // differ from it, and the next SaveChanges tries the UPDATE again.
                if (bSaveChanges) { UpdatePreviousValues(); }
            }
            catch (Exception ex)
            {
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "SaveChanges", ex.Message);
                }
                // The snapshot stays unchanged, so the caller can retry with the same pending
                // changes.
                ExceptionMessage = ex.Message;
                bSaveChanges = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                {
                    conn.Close();
                }
            }

            return bSaveChanges;
        }

        /// <summary>
        /// Returns true whenever the DELETE runs without an exception, even if no row matched,
        /// because the count from ExecuteNonQuery is ignored.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bDelete = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand auxSqlCommand = new SqlCommand();
                auxSqlCommand.Connection = conn;
                auxSqlCommand.CommandType = System.Data.CommandType.Text;

                conn.Open();

                auxSqlCommand.CommandText = "DELETE FROM LOG_MAINTENANCE WHERE ID=" + fi.ToString();
                auxSqlCommand.ExecuteNonQuery();

                // The trace comes before the reset so the note carries the removed row's ID and
                // all of its field values.
                if (traceActive) { SaveTrace(CurrentUsernameEdit, Enum.BlackBox.Action.DataRemovedFromDB, auxSqlCommand.CommandText, "Removed record ID = " + fi.ToString() + " " + GetSaveChangesTraceNotes(true)); }

                // A later SaveChanges on this object takes the insert path and writes the fields
                // as a new row.
                fi = -1;
                bDelete = true;
            }
            catch (Exception ex)
            {
                if (!(bigLogger == null))
                {
                    bigLogger.Log(99, GetType().Name, "Delete", ex.Message);
                }
                bDelete = false;
            }
            finally
            {
                if ((conn != null) && (conn.State != System.Data.ConnectionState.Closed))
                {
                    conn.Close();
                }
            }

            return bDelete;
        }
        #endregion
    }
}
