/*
 * Holds one BACNET_OBJECTS row in fields, with a previous_ copy of each field that is refreshed
 * after a save, so that SaveChanges can tell whether anything changed and what to write in the
 * trace. SaveChanges inserts when fw is -1 and reads the new identity back into fw; otherwise it
 * updates only if GetSaveChangesTraceNotes finds a difference. Properties are kept only in the
 * in-memory BACNETProperties list, which no method here reads from or writes to the database. The
 * two-argument Delete clears the address rows and tree nodes tied to CustomID and the record ID,
 * then the single-argument Delete removes the row and resets fw.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    // This class needs to be visible to COM
    // For this reason we add these attributes
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGBACNETObjectDB : BIGAbstractClassDB, IBIGBACNETObjectDB
    {
        /// <summary>
        /// Stays -1 until set, and is written as it stands into ID_DEVICE.
        /// </summary>
        private int idDevice = -1;  // Device foreign key
        /// <summary>
        /// Stored as its integer value in BACNET_OBJECT_TYPE.
        /// </summary>
        private BacnetObjectTypes bacnetObjectType = BacnetObjectTypes.TYPE_UNKNOWN ; // OBject type  (BacnetObjectTypes)
        private int instance = -1;  // Instance
        private int covLifetime = 3600; // COV Lifetime
        private bool covSubscription = true;    // COV subscription
        /// <summary>
        /// Besides being stored in CUSTOM_ID, it forms the address prefix
        /// 'BACNET/&lt;CustomID&gt;/' that Delete uses to find related addresses.
        /// </summary>
        private int customID = 1;   // Custom ID
        /// <summary>
        /// The MinValue default is still passed through DateTimeToSQL on every save.
        /// </summary>
        private DateTime lastCOVSubscription = DateTime.MinValue;   // Date time of the last subscription (used only in server mode
        private string name = ""; // Object name  

        // Previous values
        private int previous_idDevice = -1;  // Device foreign key
        /// <summary>
        /// The previous_ values start equal to the defaults, so a fresh object reports no
        /// difference until a field is changed.
        /// </summary>
        private BacnetObjectTypes previous_bacnetObjectType = BacnetObjectTypes.TYPE_UNKNOWN; // OBject type  (BacnetObjectTypes)
        private int previous_instance = -1;  // Instance
        private int previous_covLifetime = 3600; // COV Lifetime
        private bool previous_covSubscription = true;    // COV subscription
        private int previous_customID = 1;   // Custom ID
        private DateTime previous_lastCOVSubscription = DateTime.MinValue;   // Date time of the last subscription (used only in server mode
        private string previous_name = ""; // Object name  
        /// <summary>
        /// Has no initializer, so it starts false like previous_deleted. It is only a stored flag:
        /// Delete removes the row rather than setting it.
        /// </summary>
        private bool deleted;
        private bool previous_deleted = false;

        #region Public Interface Properties
        public int IdDevice { get => idDevice; set => idDevice = value; }
        public BacnetObjectTypes BacnetObjectType { get => bacnetObjectType; set => bacnetObjectType = value; }
        public int Instance { get => instance; set => instance = value; }
        public int COVLifetime { get => covLifetime; set => covLifetime = value; }
        public bool COVSubscription { get => covSubscription; set => covSubscription = value; }
        public int CustomID { get => customID; set => customID = value; }
        public DateTime LastCOVSubscription { get => lastCOVSubscription; set => lastCOVSubscription = value; }
        public string Name { get => name; set => name = value; }
        public bool Deleted { get => deleted; set => deleted = value; }
        #endregion

        /// <summary>
        /// Add a property to the list
        /// </summary>
        /// <param name="NewProperty"></param>
        /// <returns>Index of the added property</returns>
        public int AddProperty(BIGBACNETProperties NewProperty)
        {
            BACNETProperties.Add(NewProperty);
            // Returns the new entry's position; for example, adding to an empty list returns 0.
            return BACNETProperties.Count - 1;
        }

        /// <summary>
        /// Get properties list count
        /// </summary>
        /// <returns></returns>
        public int PropertyCount()
        {
            return BACNETProperties.Count();
        }

        /// <summary>
        /// Get the property for the passed Index
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGBACNETProperties GetProperty(int Index)
        {
            // An index out of range returns null instead of throwing.
            return (Index >= 0 && Index < BACNETProperties.Count()) ? BACNETProperties[Index] : null;
        }

        /// <summary>
        /// Remove the specified property from the list
        /// </summary>
        /// <param name="PropertyToDelete"></param>
        public void RemoveProperty(BIGBACNETProperties PropertyToDelete)
        {
            // The lookup uses ==; a property that is not in the list is ignored.
            int nIndex = BACNETProperties.FindIndex(prop => prop == PropertyToDelete);
            if (nIndex >= 0)
            {
                BACNETProperties.RemoveAt(nIndex);
            }
        }

        /// <summary>
        /// Vector containing all the date to be stored in the BACNET_OBJECTS table
        /// </summary>
        public List<BIGBACNETProperties> BACNETProperties = new List<BIGBACNETProperties>();

        /// <summary>
        /// Constructor for the BACNET object class.
        /// </summary>
        public BIGBACNETObjectDB() : base()
        {
        }

        /// <summary>
        /// Constructor for the BACNET object class.
        /// </summary>
        /// <param name="DBConnectionString">The DBconnectionstring</param>
        /// <param name="TraceActive">The TraceActive</param>
        public BIGBACNETObjectDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {
        }

        /// <summary>
        /// Constructor for the BACNET object class.
        /// </summary>
        /// <param name="BIGLogger">The Bigloger object</param>
        /// <param name="DBConnectionString">The DBconnectionstring</param>
        /// <param name="TraceActive">The TraceActive</param>
        public BIGBACNETObjectDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }


        /// <summary>
        /// Updates the Previous the Previous values of the object's fields
        /// </summary>
        public override void UpdatePreviousValues()
        {
            // After this call, GetSaveChangesTraceNotes returns empty until one of the nine fields
            // changes again.
            previous_idDevice = idDevice;
            previous_bacnetObjectType = bacnetObjectType;
            previous_instance = instance;
            previous_covLifetime = covLifetime;
            previous_customID = customID;
            previous_deleted = deleted;
            previous_covSubscription = covSubscription;
            previous_name = name;
            previous_lastCOVSubscription = lastCOVSubscription;
        }

        /// <summary>
        /// Adds one entry for each field that differs from its snapshot. An empty result is what
        /// SaveChanges takes as "nothing to update". There is no trace-all option, so insert and
        /// delete traces carry only the record ID.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            string sRet = "";

            if (previous_idDevice != idDevice)
            {
                AddDifferenceToTraceNote("idDevice", previous_idDevice, idDevice, ref sRet);
            }
            if (previous_bacnetObjectType != bacnetObjectType)
            {
                AddDifferenceToTraceNote("bacnetObjectType", previous_bacnetObjectType, bacnetObjectType, ref sRet);
            }
            if (previous_instance != instance)
            {
                AddDifferenceToTraceNote("instance", previous_instance, instance, ref sRet);
            }
            if (previous_covLifetime != covLifetime)
            {
                AddDifferenceToTraceNote("covLifetime", previous_covLifetime, covLifetime, ref sRet);
            }
            if (previous_covSubscription != covSubscription)
            {
                AddDifferenceToTraceNote("covSubscription", previous_covSubscription, covSubscription, ref sRet);
            }
            if (previous_customID != customID)
            {
                AddDifferenceToTraceNote("customID", previous_customID, customID, ref sRet);
            }
            if (previous_lastCOVSubscription != lastCOVSubscription)
            {
                AddDifferenceToTraceNote("lastCOVSubscription", previous_lastCOVSubscription, lastCOVSubscription, ref sRet);
            }
            if (previous_name != name)
            {
                AddDifferenceToTraceNote("name", previous_name, name, ref sRet);
            }
            if (previous_deleted != deleted)
            {
                AddDifferenceToTraceNote("deleted", previous_deleted, deleted, ref sRet);
            }

            return sRet;
        }

        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.DB;
            traceSection = BIG.Static.Enum.BlackBox.Section.ObjectDB;
            traceCategory = BIG.Static.Enum.BlackBox.Category.BACNET;
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None;
            fx = "BIGBACNETObjects";
        }

        protected override string GetTraceKeywords()
        {
            // The trace keyword is only the device ID, so all objects of one device share it.
            return this.idDevice.ToString() ?? "";
        }

        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool bRet = false;
            SqlConnection cONDTmp = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cONDTmp.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONDTmp;
                sqlCommand.CommandType = CommandType.Text;
                cONDTmp.Open();
                // Username and name are sent as parameters, with null becoming an empty string;
                // numbers, booleans and the date are formatted into the command text.
                sqlCommand.Parameters.AddWithValue("@USERNAME", CurrentUsernameEdit ?? "");
                sqlCommand.Parameters.AddWithValue("@NAME", name ?? "");
                // fw of -1 means no row exists yet.
                if (fw == -1)
                {
                    // bool.ToString writes 'True' or 'False', which SQL Server converts to bit.
                    // SCOPE_IDENTITY returns the identity created by this insert.
                    sqlCommand.CommandText = "SET NOCOUNT ON; INSERT INTO BACNET_OBJECTS (ID_DEVICE,BACNET_OBJECT_TYPE,INSTANCE, USERNAME, TIMESTAMP, COV_LIFETIME, COV_SUBSCRIPTION, DATETIME_LAST_SUBSCRIPTION, NAME, DELETED, CUSTOM_ID)  values (" + idDevice.ToString() + "," + ((int)bacnetObjectType).ToString() + "," + instance.ToString() + ", @USERNAME, GETDATE(), " + covLifetime.ToString() + ", '" + covSubscription.ToString() + "', " + BIG.Static.Conversion.DateTimeToSQL(lastCOVSubscription) + ", @NAME, '" + deleted.ToString() + "', " + customID.ToString() + ");SELECT SCOPE_IDENTITY() AS ANAID;";
                    // Storing the new identity in fw sends a later SaveChanges on this instance
                    // down the update path.
                    fw = Convert.ToInt32(sqlCommand.ExecuteScalar());
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Insert, sqlCommand.CommandText, "New record ID = " + fw.ToString());
                    }
                    bRet = true;
                }
                else
                {
                    // Only changed objects are written; when nothing differs, the method returns
                    // true without touching the database.
                    string strNotes = GetSaveChangesTraceNotes();
                    if (strNotes.Length > 0)
                    {
                        sqlCommand.CommandText = "UPDATE BACNET_OBJECTS SET ID_DEVICE = " + idDevice.ToString() + ",BACNET_OBJECT_TYPE = " + ((int)bacnetObjectType).ToString() + ",INSTANCE = " + instance.ToString() + ", USERNAME = @USERNAME, TIMESTAMP = GETDATE(), COV_LIFETIME = " + covLifetime.ToString() + ",COV_SUBSCRIPTION='" + covSubscription.ToString() + "',DATETIME_LAST_SUBSCRIPTION=" + BIG.Static.Conversion.DateTimeToSQL(lastCOVSubscription) + ",NAME= @NAME, DELETED = '" + deleted.ToString() + "', CUSTOM_ID =  " + customID.ToString() + " WHERE ID=" + ID.ToString();
                        // False when no row matched the ID.
                        bRet = (sqlCommand.ExecuteNonQuery() > 0);
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Update, sqlCommand.CommandText, strNotes);
                        }
                    }
                    else
                    {
                        bRet = true;
                    }
                }
                // Runs after both the insert and the update path, including an update that matched
                // no row, but not after an exception. A failed save therefore reports the same
                // differences next time.
                UpdatePreviousValues();
            }
            catch (Exception ex)
            {

                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", ex.Message);
                }
                // The caller gets the error text through the out parameter as well as the log.
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                if (cONDTmp != null && cONDTmp.State != ConnectionState.Closed)
                {
                    cONDTmp.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Delete this object together with its addresses and tree nodes
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <param name="ParentTreeNodeID"></param>
        /// <returns></returns>
        public bool Delete(string CurrentUsernameEdit, int ParentTreeNodeID)
        {
            SqlConnection cONRemove = new SqlConnection();

            try
            {
                cONRemove.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONRemove;
                sqlCommand.CommandType = CommandType.Text;
                cONRemove.Open();

                //Delete address on tree
                sqlCommand.CommandText = "DELETE FROM TREENODES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS like 'BACNET/" + customID.ToString() + "/%')";
                sqlCommand.ExecuteNonQuery();

                //Delete the address
                sqlCommand.CommandText = "DELETE FROM ADDRESSES_DEVICES WHERE ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE ADDRESS like 'BACNET/" + customID.ToString() + "/%')";
                sqlCommand.ExecuteNonQuery();
                sqlCommand.CommandText = "DELETE FROM ADDRESSES WHERE ADDRESS like 'BACNET/" + customID.ToString() + "/%'";
                sqlCommand.ExecuteNonQuery();

                //Delete the tree node
                sqlCommand.CommandText = "DELETE FROM TREENODES WHERE HANDLE =" + fw.ToString() + " AND ID_PARENT_TREENODE = " + ParentTreeNodeID.ToString();
                sqlCommand.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                // Errors here are only logged; the object row is still deleted below.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
            }
            finally
            {
                if (cONRemove != null && cONRemove.State != ConnectionState.Closed)
                {
                    cONRemove.Close();
                }
            }

            // Only this call's result is returned, so a failure in the steps above does not show
            // in the return value.
            return this.Delete(CurrentUsernameEdit);
        }

        /// <summary>
        /// Delete a bacnet object
        /// </summary>
        /// <param name="CurrentUsernameEdit"></param>
        /// <returns></returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool bRet = false;
            SqlConnection cONRemove = new SqlConnection();

            try
            {
                cONRemove.ConnectionString = connectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = cONRemove;
                sqlCommand.CommandType = CommandType.Text;
                cONRemove.Open();
                // Removes only the BACNET_OBJECTS row; addresses and tree nodes stay unless the
                // two-argument overload is used.
                sqlCommand.CommandText = "DELETE FROM BACNET_OBJECTS WHERE ID=" + fw.ToString();
                sqlCommand.ExecuteNonQuery();
                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, Static.Enum.BlackBox.Action.Delete, sqlCommand.CommandText, "Removed record ID = " + fw.ToString());
                }
                // Resetting fw makes a later SaveChanges on this instance insert a new row.
                fw = -1;
                bRet = true;

            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if (cONRemove != null && cONRemove.State != ConnectionState.Closed)
                {
                    cONRemove.Close();
                }
            }
            return bRet;
        }
    }
}
