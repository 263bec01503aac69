using BIG.Shared.Classes;
using BIG.Static.Enum;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// the BIGMediaRelationsDB Class.
    /// This class is used to handle corrispondence of Database access on Table MEDIA_RELATIONS
    /// </summary>     
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGMediaRelationsDB : BIGAbstractClassDB, IBIGMediaRelationsDB
    {
        private int idMedia = 0;
        private MediaObjectKind objectKind;
        private int objectID = 0;

        private int previous_idMedia;
        private MediaObjectKind previous_objectKind;
        private int previous_objectID;

        #region Public Properties
        public int ID_Media
        {
            get { return idMedia; }
            set { idMedia = value; }
        }
        public MediaObjectKind ObjectKind
        {
            get { return objectKind; }
            set { objectKind = value; }
        }
        public int ObjectID
        {
            get { return objectID; }
            set { objectID = value; }
        }

        #endregion
        /// <summary>
        /// default constructor
        /// Set all class properties
        /// </summary>
        public BIGMediaRelationsDB() : base()
        {

        }

        /// <summary>
        /// constructor
        /// </summary>       
        /// <param name="DBConnectionString">string connection to db</param>
        /// <param name="TraceActive">Trace db operation</param> 
        /// <remarks>Use this constructor if u don't wanna use trace</remarks> 
        public BIGMediaRelationsDB(
            string DBConnectionString,
            bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="BIGLogger">BIGLogger.Shared.Classes object</param>
        /// <param name="DBConnectionString">string connection to db</param>
        /// <param name="TraceActive">Trace db operation</param>
        /// <remarks>Use this constructor if u wanna use trace</remarks>       
        public BIGMediaRelationsDB(
            ref Logger BIGLogger,
            string DBConnectionString,
            bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// update field value as previose value
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // Sets the baseline that later change detection and trace notes compare against.
            this.previous_idMedia = idMedia;
            this.previous_objectID = objectID;
            this.previous_objectKind = objectKind;
        }


        /// <summary>
        ///  Calculate info text to trace on BlackBox
        /// </summary>
        /// <returns>string</returns>
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll true, every field is listed. With false, only the changed fields are
        /// listed, and an empty result means nothing changed. An exception is logged and swallowed,
        /// and the text built so far is returned.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string temp = "";
            try
            {
                if (bTraceAll || previous_idMedia != idMedia)
                {
                    AddDifferenceToTraceNote("ID_MEDIA", previous_idMedia, idMedia, ref temp);
                }

                if (bTraceAll || previous_objectID != objectID)
                {
                    AddDifferenceToTraceNote("OBJECT_ID", previous_objectID, objectID, ref temp);
                }

                if (bTraceAll || previous_objectKind != objectKind)
                {
                    AddDifferenceToTraceNote("OBJECT_KIND", previous_objectKind, objectKind, ref temp);
                }

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    //LOG ERROR
                    bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "GetSaveChangesTraceNotes",
                        ex.Message);
                }
            }
            return temp;
        }

        /// <summary>
        /// Set BlackBox trace information details
        /// </summary>
        /// <returns></returns>
        protected override void SetTraceDetails()
        {
            //get object with trace settings and merge with class var
            this.traceArea = BIG.Static.Enum.BlackBox.Area.Listino;
            this.traceSection = BIG.Static.Enum.BlackBox.Section.MediaRelations;
            this.traceCategory = BIG.Static.Enum.BlackBox.Category.Undefined;
            this.traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.Undefined;
            // This is the table name recorded with the BlackBox trace.
            this.TableName = "MEDIA_RELATIONS";
        }

        /// <summary>
        ///  Calculate info text key search to trace on BlackBox
        /// </summary>
        /// <returns>string</returns> 
        protected override string GetTraceKeywords()
        {
            // Builds the search key from the three fields. For example, media 12, object 40 gives
            // "12, <kind>, 40", where the kind is the enum's name (or its number if the value has
            // no name).
            return idMedia.ToString() + ", " + objectKind.ToString() + ", " + objectID.ToString();
        }

        /// <summary>
        /// Has to save data in the table 
        /// and return true if save is done or false on exception
        /// </summary>
        /// <returns>boolean</returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;

            //DB connection
            SqlConnection dataConnection = new SqlConnection();
            ExceptionMessage = "";

            // Previous values are copied only when no exception is thrown. After a failed save,
            // the same differences are found again on the next attempt.
            try
            {
                //set connection
                dataConnection.ConnectionString = this.connectionString;

                //create SqlCommand
                SqlCommand dataCommand = new SqlCommand();
                //associate the connection with command
                dataCommand.Connection = dataConnection;
                dataCommand.CommandType = CommandType.Text;


                //open connect
                dataConnection.Open();

                // An ID of -1 marks a record that is not yet stored, so it is inserted. Delete
                // sets the ID back to -1, so saving after a delete inserts a new row.
                if (this.id == -1)
                {
                    // SET NOCOUNT ON keeps the insert's row-count message out of the result, and
                    // SCOPE_IDENTITY() returns the identity created by this insert only.
                    // ExecuteScalar reads that value back as the new ID.
                    dataCommand.CommandText = "SET NOCOUNT ON; INSERT INTO MEDIA_RELATIONS (ID_MEDIA, OBJECTKIND, OBJECTID) VALUES (@ID_MEDIA,@OBJECTKIND,@OBJECTID) SELECT SCOPE_IDENTITY() AS ANAID;";
                    dataCommand.Parameters.Add("@ID_MEDIA", SqlDbType.Int).Value = idMedia;
                    // The enum is stored as its integer value.
                    dataCommand.Parameters.Add("@OBJECTKIND", SqlDbType.Int).Value = (int)objectKind;
                    dataCommand.Parameters.Add("@OBJECTID", SqlDbType.Int).Value = objectID;

                    //retrieve ID new record
                    this.id = Convert.ToInt32(dataCommand.ExecuteScalar());

                    //Save user modifier
                    this.usernameEdit = CurrentUsernameEdit;
                    bRet = true;

                    // On insert every field is traced, including fields that match the previous
                    // values.
                    if (traceActive)
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.New, dataCommand.CommandText, "New record ID = " + id + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // The update runs only if at least one field differs from its previous value.
                    // If UpdatePreviousValues was not called after loading, the previous values
                    // are still 0 and the default kind, so most fields count as changed.
                    string trace = GetSaveChangesTraceNotes();

                    if (trace.Length > 0)
                    {
                        dataCommand.CommandText = "UPDATE MEDIA_RELATIONS SET  ID_MEDIA =@ID_MEDIA, OBJECTKIND =@OBJECTKIND, OBJECTID =@OBJECTID WHERE ID=@ID;";
                        dataCommand.Parameters.Add("@ID_MEDIA", SqlDbType.Int).Value = idMedia;
                        dataCommand.Parameters.Add("@OBJECTKIND", SqlDbType.Int).Value = (int)objectKind;
                        dataCommand.Parameters.Add("@OBJECTID", SqlDbType.Int).Value = objectID;
                        dataCommand.Parameters.Add("@ID", SqlDbType.Int).Value = this.ID;

                        //update the datatable with the query
                        bRet = dataCommand.ExecuteNonQuery() > 0;

                        // The trace is written whether or not a row matched the ID.
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Update, dataCommand.CommandText, trace);

                        if (bRet)
                        {
                            //Save user modifier
                            this.usernameEdit = CurrentUsernameEdit;
                            bRet = true;
                        }
                    }
                    else
                    {
                        // Nothing differs, so no SQL is sent and the save counts as a success.
                        bRet = true; //no modifications exit with no error
                    }
                }

                //copy current value as previous
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    //LOG ERROR
                    bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "SaveChanges",
                        ex.Message);
                }
                // On failure the caller gets the error text here and false is returned. On success
                // the text stays empty.
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                // The connection is closed whether the save succeeded or threw.
                if (dataConnection != null && dataConnection.State != ConnectionState.Closed)
                {
                    dataConnection.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// delete data from DB
        /// </summary>
        /// <returns>bool</returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;

            //DB connection
            SqlConnection dataConnection = new SqlConnection();

            try
            {
                //set connection
                dataConnection.ConnectionString = connectionString;

                //create SqlCommand
                SqlCommand dataCommand = new SqlCommand();
                //associate the connection with command
                dataCommand.Connection = dataConnection;
                dataCommand.CommandType = CommandType.Text;
                //set query
                dataCommand.CommandText = "DELETE FROM [MEDIA_RELATIONS] WHERE ID=@ID";
                dataCommand.Parameters.Add("@ID", SqlDbType.Int).Value = this.id;
                //open connect
                dataConnection.Open();
                //execute query
                dataCommand.ExecuteNonQuery();
                // The trace is built before the ID is reset, so it still reports the removed
                // record's ID and field values.
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Delete, dataCommand.CommandText, "Removed record ID = " + this.ID + " " + GetSaveChangesTraceNotes(true));

                //reset id DB
                this.id = -1;

                // True is returned even when no row matched the ID, because the affected-row count
                // is not checked.
                bRet = true;
            }
            catch (Exception ex)
            {

                if (bigLogger != null)
                {
                    //LOG ERROR
                    bigLogger.Log(
                        global::BIG.Shared.Classes.Logger.LOG_ERROR,
                        this.GetType().Name,
                        "Delete",
                        ex.Message);
                }

                bRet = false;
            }
            finally
            {
                if (dataConnection != null && dataConnection.State != ConnectionState.Closed)
                {
                    dataConnection.Close();
                }
            }

            return bRet;
        }
    }
}
