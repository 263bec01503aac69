/*
 * Stores one BACnet property (object id, property id and a text value) as a row of the
 * BACNET_PROPERTIES SQL table, using the connection string, record ids, logger and trace helpers
 * it inherits. SaveChanges inserts a row when fw is -1 and stores the new identity in fw.
 * Otherwise it compares the current fields with the previous_ snapshot and issues an UPDATE only
 * when GetSaveChangesTraceNotes reports a difference. A successful save refreshes the snapshot
 * through UpdatePreviousValues. Delete removes the row by fw and sets fw back to -1, so a later
 * save inserts again.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BlackBox = BIG.Static.Enum.BlackBox;


namespace BIG.Database.Classes
{
    /// <summary>
    /// BACNET device property extension, NOT a BO instance because no reload managing is provided
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class BIGBACNETProperties : BIGAbstractClassDB, IBIGBACNETProperties
    {
        #region 'PUBLIC VARS'

        /// <summary>
        /// Identificativo dell'oggetto a cui si riferisce 
        /// </summary>
        public int IdObject
        {
            get { return idObject; }
            set { idObject = value; }
        }

        /// <summary>
        /// Identificativo della proprietà BACNET
        /// </summary>
        public BacnetPropertyIds BacnetPropertyId
        {
            get { return bacnetPropertyId; }
            set { bacnetPropertyId = value; }
        }

        /// <summary>
        /// Contiene il valore della proprietà
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }


        #endregion

        #region 'PUBLIC & PRIVATE VARS'

        // ** BACNET PROPERTIES **

        private int idObject = -1;
        /// <summary>
        /// Holds BACNET_PROPERTY_ID_ALL until a caller assigns a specific property.
        /// </summary>
        private BacnetPropertyIds bacnetPropertyId = BacnetPropertyIds.BACNET_PROPERTY_ID_ALL;
        private string _value = "";

        // ** PREVIOUS BACNET PROPERTIES **
        private int previous_idObject = -1;
        /// <summary>
        /// These snapshot fields start equal to the current defaults, so a new instance reports no
        /// differences until a property is changed.
        /// </summary>
        private BacnetPropertyIds previous_bacnetPropertyId = BacnetPropertyIds.BACNET_PROPERTY_ID_ALL;
        private string previous_value = "";

        /// <summary>
        /// Costruttore, definisce i valori iniziali alle proprietà dell'oggetto
        /// </summary>
        public BIGBACNETProperties() : base()
        {
        }

        /// <summary>
        /// Secondo costruttore
        /// </summary>
        /// <param name="DBConnectionString"></param>
        /// <param name="TraceActive"></param>
        public BIGBACNETProperties(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        /// <summary>
        /// Terzo costruttore
        /// </summary>
        /// <param name="BIGLogger"></param>
        /// <param name="DBConnectionString"></param>
        /// <param name="TraceActive"></param>
        public BIGBACNETProperties(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }

        #endregion

        #region 'PUBLICS'

        /// <summary>
        /// Update all previous values
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // SaveChanges calls this as its last step, so later difference checks measure against
            // the last stored state.
            previous_idObject = idObject;
            previous_bacnetPropertyId = bacnetPropertyId;
            previous_value = _value;          
        }

        /// <summary>
        /// Return Trace difference notes
        /// </summary>
        /// <returns></returns>
        protected override string GetSaveChangesTraceNotes()
        {
            // An empty result means nothing changed, and SaveChanges then skips the UPDATE.
            string s_return = "";

            // Check if value is changed
            if (previous_idObject != idObject)
            {
                // Each changed field appends to s_return by reference. For example, changing only
                // Value from "10" to "20" makes the note mention "value" alone.
                AddDifferenceToTraceNote("idObject", previous_idObject, idObject, ref s_return);
            }

            // Check if value is changed
            if (previous_bacnetPropertyId != bacnetPropertyId)
            {
                AddDifferenceToTraceNote("bacnetPropertyId", previous_bacnetPropertyId, bacnetPropertyId, ref s_return);
            }

            // Check if value is changed
            if (previous_value != _value)
            {
                AddDifferenceToTraceNote("value", previous_value, _value, ref s_return);
            }


            return s_return;
        }

        /// <summary>
        /// Set specific record details
        /// </summary>
        protected override void SetTraceDetails()
        {
            // These tags classify every trace this class writes through SaveTrace.
            traceArea = BlackBox.Area.BACNET_SERVICE;
            traceSection = BlackBox.Section.DATABASE;
            traceCategory = BlackBox.Category.DB_BACNET;
            traceSubCategory = BlackBox.SubCategory.DB_BACNETPROPERTIES;
            fx = "BIGBACNETProperties";
        }

        /// <summary>
        /// Return trace keywords
        /// </summary>
        /// <returns></returns>
        protected override string GetTraceKeywords()
        {
            // Joins the enum name of the property and the stored value with one space.
            return bacnetPropertyId.ToString() + " " + _value;
        }

        /// <summary>
        /// Save Changes or Create a new DB Record (true = good save, false = saving error) to the given current user
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            // Stays false unless one of the branches completes without an exception.
            bool rc = false;
            SqlConnection cnSQL = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cnSQL.ConnectionString = this.connectionString;

                SqlCommand cmdSQL = new SqlCommand();
                cmdSQL.Connection = cnSQL;
                cmdSQL.CommandType = System.Data.CommandType.Text;
                cnSQL.Open();

                // An fw of -1 means no row exists yet, so an INSERT is issued. Any other value
                // leads to an UPDATE.
                if (fw == -1)
                {
                    // INSERT
                    cmdSQL.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                    // The ids go into the text as integers and the enum is cast to its int value.
                    // The value passes through Conversion.StrToSQL inside quotes, and the user
                    // name goes in as a parameter. SCOPE_IDENTITY returns the id generated by this
                    // INSERT, and NOCOUNT keeps the scalar result the first one returned.
                    cmdSQL.CommandText = "SET NOCOUNT ON; INSERT INTO BACNET_PROPERTIES (ID_OBJECT,BACNET_PROPERTY_ID,VALUE, USERNAME, TIMESTAMP) values (" + idObject.ToString() + "," + ((int)bacnetPropertyId) + ",'" +
                                         Conversion.StrToSQL(_value) + "', @USERNAME, GETDATE());SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY comes back as a decimal, so it is converted to int before
                    // being kept as the record id.
                    fw = Convert.ToInt32(cmdSQL.ExecuteScalar());

                    // Save trace detail new
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BlackBox.Action.New, cmdSQL.CommandText, "New record ID = " + fw);
                    }

                    rc = true;
                }
                else
                {
                    // UPDATE
                    string s_traceNotes = GetSaveChangesTraceNotes();
                    // The database is written only when at least one field differs from the
                    // snapshot. A save with no changes still returns true.
                    if (s_traceNotes.Length > 0)
                    {
                        //Ok scrivo l'update

                        cmdSQL.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                        // All three columns are rewritten together, keyed by ID, and the timestamp
                        // is taken from the server clock.
                        cmdSQL.CommandText = "UPDATE BACNET_PROPERTIES SET ID_OBJECT = " + idObject.ToString() + ",BACNET_PROPERTY_ID = " + ((int)bacnetPropertyId) + ",VALUE = '" +
                                             Conversion.StrToSQL(_value) + "', USERNAME = @USERNAME, TIMESTAMP = GETDATE()  WHERE  ID=" + ID;
                        // Reports success only when at least one row matched ID.
                        rc = (cmdSQL.ExecuteNonQuery() > 0);


                        // Save trace detail update
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BlackBox.Action.Update, cmdSQL.CommandText, s_traceNotes);
                        }
                    }
                    else
                    {
                        // No changes, do nothing!
                        rc = true;
                    }
                }

                // Last operation before return true
                UpdatePreviousValues();
            }
            catch (System.Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "SaveChanges", e.Message);

                // The caller gets the message. UpdatePreviousValues is skipped on this path, so
                // the snapshot keeps the old values and the next save compares again.
                ExceptionMessage = e.Message;

                rc = false;
            }
            finally
            {
                // Runs on both success and failure, so the connection opened above is closed on
                // every path.
                if (cnSQL != null)
                {
                    if (cnSQL.State != ConnectionState.Closed)
                    {
                        cnSQL.Close();
                    }
                }
            }
            return rc;
        }


        /// <summary>
        /// Delete DB Record 
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool rc = false;
            SqlConnection cnSQL = new SqlConnection();

            try
            {
                cnSQL.ConnectionString = this.connectionString;

                SqlCommand cmdSQL = new SqlCommand();
                cmdSQL.Connection = cnSQL;
                cmdSQL.CommandType = System.Data.CommandType.Text;
                cnSQL.Open();
                // The row is chosen by fw, the id that the INSERT branch of SaveChanges fills in.
                cmdSQL.CommandText = "DELETE FROM BACNET_PROPERTIES WHERE ID=" + fw.ToString();
                // The affected row count is not checked, so deleting a row that no longer exists
                // still returns true.
                cmdSQL.ExecuteNonQuery();

                // Save trace detail
                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BlackBox.Action.Delete, cmdSQL.CommandText, "Removed record ID = " + fw);
                }

                // Resetting fw makes the next SaveChanges insert a new row instead of updating.
                fw = -1;
                rc = true;
            }
            catch (System.Exception e)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, GetType().Name, "Delete", e.Message);

                // On failure fw keeps its value, so the object still points at the row.
                rc = false;
            }
            finally
            {
                if (cnSQL != null)
                {
                    if (cnSQL.State != ConnectionState.Closed)
                    {
                        cnSQL.Close();
                    }
                }
            }
            return rc;
        }
        #endregion
    }
}
