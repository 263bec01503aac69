/*
 * One ENVIRONMENT_AREA row linking an environment ID to an area ID, exposed to COM. SaveChanges
 * inserts when id is -1, reading back the new identity and the server timestamp. Otherwise it
 * updates only when the ID fields differ from their snapshot, and only if the row's timestamp
 * still matches the one held here. The snapshot taken by UpdatePreviousValues drives both change
 * detection and trace notes and is refreshed after each successful save. Delete removes the row by
 * ID and resets id to -1.
 */
using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using static BIG.Static.Conversion;
using System.Runtime.InteropServices;
using static BIG.Static.Cryptography;
using BIG.Static.Enum;
using System.Reflection;
using Area = BIG.Static.Enum.BlackBox.Area;
using Section = BIG.Static.Enum.BlackBox.Section;
using Category = BIG.Static.Enum.BlackBox.Category;
using SubCategory = BIG.Static.Enum.BlackBox.SubCategory;
using Action = BIG.Static.Enum.BlackBox.Action;

namespace BIG.Database.Classes {
    /// <summary>
    /// With ClassInterfaceType.None, COM clients reach this class through the interfaces it
    /// implements rather than a generated class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGEnvironmentAreaDB : BIGAbstractClassDB, IBIGEnvironmentAreaDB
    {
        private int idArea;
        private int idEnvironment;

        /// <summary>
        /// Values as last loaded or saved; GetSaveChangesTraceNotes compares the current IDs
        /// against them.
        /// </summary>
        private int previous_idArea;
        private int previous_idEnvironment;

        private string areaDescription = "";
        private string environmentDescription = "";
        private string environmentRoom = "";

        public int IDArea {
            set { this.idArea = value; }
            get { return this.idArea; }
        }

        public int IDEnvironment {
            set { this.idEnvironment = value; }
            get { return this.idEnvironment; }
        }

        public string AreaDescription {
            set { this.areaDescription = DelphiValueToString(value); }
            get { return this.areaDescription; }
        }

        public string EnvironmentDescription {
            set { this.environmentDescription = DelphiValueToString(value); }
            get { return this.environmentDescription; }
        }

        public string EnvironmentRoom {
            set { this.environmentRoom = DelphiValueToString(value); }
            get { return this.environmentRoom; }
        }


        /// <summary>
        /// Only the base SetTraceDetails call runs here. The connection string stays empty until
        /// the ConnectionString property is set.
        /// </summary>
        public BIGEnvironmentAreaDB()
        {
        }

        public BIGEnvironmentAreaDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        public BIGEnvironmentAreaDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override void UpdatePreviousValues()
        {
            previous_idArea = this.idArea;
            previous_idEnvironment = this.idEnvironment;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes( false);
        }

        /// <summary>
        /// With bTraceAll true, both fields are listed even when unchanged; create and delete
        /// traces use this. For example, previous area 3 and current area 5 with the environment
        /// unchanged gives "ID_AREA|3|5". An empty result tells SaveChanges there is nothing to
        /// update.
        /// </summary>
        protected string GetSaveChangesTraceNotes(Boolean bTraceAll)
        {
            string Notes = "";

            try
            {
                if (bTraceAll || previous_idArea != this.idArea)
                {
                    AddDifferenceToTraceNote("ID_AREA", previous_idArea, this.idArea, ref Notes);
                }

                if (bTraceAll || previous_idEnvironment != this.idEnvironment)
                {
                    AddDifferenceToTraceNote("ID_ENVIRONMENT", previous_idEnvironment, this.idEnvironment, ref Notes);
                }
            }
            catch (Exception e)
            {
                bigLogger?.Log(99, GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message);
            }
            return Notes;
        }

        protected override void SetTraceDetails()
        {
            traceArea = Area.Configuration;
            traceSection = Section.Environment;
            traceCategory = Category.EnvironmentArea;
            traceSubCategory = SubCategory.Null;

            tableName = "ENVIRONMENT_AREA";
        }
        
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool result = false;
            SqlConnection SQLConn = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                SQLConn.ConnectionString = this.connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = SQLConn;
                SQLComm.CommandType = CommandType.Text;
                // A null username is stored as an empty string.
                SQLComm.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                SQLConn.Open();

                if (id == -1)
                {
                    // SCOPE_IDENTITY returns the identity generated by this insert, and
                    // ExecuteScalar reads it back as the new id.
                    SQLComm.CommandText = "SET NOCOUNT ON; INSERT INTO ENVIRONMENT_AREA(ID_ENVIRONMENT,ID_AREA,USERNAME,TIMESTAMP)VALUES("+ idEnvironment + "," + idArea + ",@USERNAME,GETDATE())SELECT SCOPE_IDENTITY() AS ANAID;";
                    id = Convert.ToInt32(SQLComm.ExecuteScalar());

                    // Save Trace if needed
                    if (traceActive)
                    {
                        // The trace runs before UpdatePreviousValues, so a new object built
                        // without loading shows its previous IDs as 0, for example "ID_AREA|0|5".
                        SaveTrace(CurrentUsernameEdit, Action.Create, SQLComm.CommandText, "New record ID = " + id + " " + GetSaveChangesTraceNotes( true));
                    }

                    // Reads back the server-set timestamp so the next update's WHERE clause
                    // matches this row.
                    SQLComm.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_AREA WHERE ID=" + id;
                    timeStamp = Convert.ToDateTime(SQLComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                    usernameEdit = CurrentUsernameEdit;
                    result = true;
                }
                else
                {
                    // Empty notes mean neither ID changed; no UPDATE is sent and the save counts
                    // as a success.
                    string Notes = GetSaveChangesTraceNotes();
                    if (Notes.Length > 0)
                    {
                        // Requires the row to still carry the timestamp held here. If another save
                        // changed it, no row matches and result is false with no exception, so
                        // ExceptionMessage stays empty.
                        string pwhere = "TIMESTAMP=" + DateTimeToSQL(TimeStamp);
                        if (timeStamp == DateTime.MinValue) pwhere = "TIMESTAMP IS NULL";

                        SQLComm.CommandText = "UPDATE ENVIRONMENT_AREA SET ID_ENVIRONMENT=" + idEnvironment + ", ID_AREA=" + idArea +", USERNAME=@USERNAME,TIMESTAMP=GETDATE() WHERE " + pwhere + " AND ID=" + ID + ";";
                        result = (SQLComm.ExecuteNonQuery() > 0);

                        // The trace is written whether or not the update matched a row.
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Action.Update, SQLComm.CommandText, Notes);
                        }
                        
                        if (result)
                        {
                            SQLComm.CommandText = "SELECT TIMESTAMP FROM ENVIRONMENT_AREA WHERE ID=" + id;
                            timeStamp = Convert.ToDateTime(SQLComm.ExecuteScalar(), BIG.Static.BIG.ITCultureInfo());
                            usernameEdit = CurrentUsernameEdit;
                            result = true;
                        }
                    }
                    else
                        result = true;
                }

                // Runs only when no exception occurred. After a failed concurrency check, the
                // previous values stay as they were.
                if (result) UpdatePreviousValues();
            }
            catch (Exception e)
            {
                // Any failure is logged, returned through ExceptionMessage, and leaves the
                // snapshot unchanged.
                bigLogger?.Log(99, GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message);
                ExceptionMessage = e.Message;
                result = false;
            }
            finally
            {
                if (SQLConn != null) if (SQLConn.State != ConnectionState.Closed) SQLConn.Close();
            }

            return result;
        }

        public override bool Delete(string CurrentUsernameEdit)
        {
            bool result = false;
            SqlConnection SQLConn = new SqlConnection();

            try
            {
                SQLConn.ConnectionString = this.connectionString;
                SqlCommand SQLComm = new SqlCommand();
                SQLComm.Connection = SQLConn;
                SQLComm.CommandType = CommandType.Text;
                SQLConn.Open();

                SQLComm.CommandText = "DELETE FROM ENVIRONMENT_AREA WHERE ID=" + id;
                SQLComm.ExecuteNonQuery();

                if (traceActive)
                {
                    // Notes list both fields as previous versus current values.
                    SaveTrace(CurrentUsernameEdit, Action.Delete, SQLComm.CommandText, "Removed record ID = " + id + " " + GetSaveChangesTraceNotes( true));
                }

                // Resetting to -1 makes a later SaveChanges insert a new row. The result is true
                // even when no row matched the ID.
                id = -1;
                result = true;
            }
            catch (Exception e)
            {
                bigLogger?.Log(99, GetType().Name, MethodBase.GetCurrentMethod().Name, e.Message);
                result = false;
            }
            finally
            {
                if (SQLConn != null) if (SQLConn.State != ConnectionState.Closed) SQLConn.Close();
            }

            return result;
        }
    }
}
