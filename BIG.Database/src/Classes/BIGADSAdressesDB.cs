/*
 * Keeps one ADS_ADDRESSES row in memory and writes it to SQL Server. The live fields hold the
 * row's values, and the previous_ fields hold the last saved state. UpdatePreviousValues copies
 * the live fields into the previous_ fields, and GetSaveChangesTraceNotes compares the two sets so
 * SaveChanges can decide whether an UPDATE is needed. SaveChanges and Delete each open their own
 * SqlConnection and close it in finally. They report failure by returning false and, when
 * traceActive is set, pass the executed SQL text to SaveTrace. SetTraceDetails and
 * GetTraceKeywords fill in the area, section, category and keyword used for those trace entries.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Row of ADS_ADDRESSES: a device address placed under a tree node. ID == -1 means not yet
    /// stored.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGADSAdressesDB : BIGAbstractClassDB, IBIGADSAdressesDB
    {
        /// <summary>
        /// A fresh object holds -1 in every integer field and "" in every string. An insert writes
        /// these as they stand, so a row saved without setting IdAddress or IDParentTreeNode stores
        /// -1 in those columns.
        /// </summary>
        private int size = -1;
        private string hileveldataformat = "";
        private string instanceguid = "";
        private int idAddress = -1;
        private int idParentTreeNode = -1;
        private bool registeredToNotify = false;

        /// <summary>
        /// The snapshot starts equal to the live defaults, so it only differs once a property is
        /// set. Address has no counterpart here.
        /// </summary>
        private int previous_size = -1;
        private string previous_hileveldataformat = "";
        private string previous_instanceguid = "";
        private int previous_idAddress = -1;
        private int previous_idParentTreeNode = -1;
        private bool previous_registeredToNotify = false;


        public int Size
        {
            get { return size; }
            set { size = value; }
        }

        public string Hileveldataformat
        {
            get { return hileveldataformat; }
            set { hileveldataformat = value; }
        }

        public string Instanceguid
        {
            get { return instanceguid; }
            set { instanceguid = value; }
        }

        public int IdAddress
        {
            get { return idAddress; }
            set { idAddress = value; }
        }

        /// <summary>
        /// Not saved, traced or part of the snapshot; only IdAddress reaches ADS_ADDRESSES.
        /// </summary>
        BIGAddressDB address;
        public BIGAddressDB Address
        {
            get { return address; }
            set { address = value; }
        }

        public int IDParentTreeNode
        {
            get { return idParentTreeNode; }
            set {idParentTreeNode = value;}
        }

        /// <summary>
        /// Written to REGISTERED_TO_NOTIFY as the quoted text 'True' or 'False' from
        /// bool.ToString().
        /// </summary>
        public bool RegisteredToNotify
        {
            get
            {
                return registeredToNotify;
            }

            set
            {
                registeredToNotify = value;
            }
        }

        

        public BIGADSAdressesDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive)
        {

        }

        public BIGADSAdressesDB(ref BIG.Shared.Classes.Logger BIGLogger, string DBConnectionString, bool TraceActive)
            : base(ref BIGLogger, DBConnectionString, TraceActive)
        {

        }


        public BIGADSAdressesDB()
        {

        }

        /// <summary>
        /// Must run after a load and after each save so the next update is only sent for real
        /// changes.
        /// </summary>
        public override void UpdatePreviousValues()
        {
            previous_size = size;
            previous_hileveldataformat = hileveldataformat;
            previous_instanceguid = instanceguid;
            previous_idAddress = idAddress;
            previous_idParentTreeNode = idParentTreeNode;
            previous_registeredToNotify = registeredToNotify;

        }

        /// <summary>
        /// An empty result makes SaveChanges skip the UPDATE and report success.
        /// </summary>
        protected override string GetSaveChangesTraceNotes()
        {
            // Each differing field appends its old and new value to retVal through
            // AddDifferenceToTraceNote. Example: size changes from 4 to 8 and nothing else
            // changes, so the note holds only size and SaveChanges sends the UPDATE. Unlike the
            // forward record, ID is not compared here.
            string retVal = "";
            if (previous_size != size)
            {
                AddDifferenceToTraceNote("size", previous_size, size, ref retVal);
            }
            if (previous_hileveldataformat != hileveldataformat)
            {
                AddDifferenceToTraceNote("hileveldataformat", previous_hileveldataformat, hileveldataformat, ref retVal);
            }
            if (previous_instanceguid != instanceguid)
            {
                AddDifferenceToTraceNote("instanceguid", previous_instanceguid, instanceguid, ref retVal);
            }
            if (previous_idAddress != idAddress)
            {
                AddDifferenceToTraceNote("idAddress", previous_idAddress, idAddress, ref retVal);
            }
            if (previous_idParentTreeNode != idParentTreeNode)
            {
                AddDifferenceToTraceNote("idParentTreeNode", previous_idParentTreeNode, idParentTreeNode, ref retVal);
            }
            if (previous_registeredToNotify != registeredToNotify)
            {
                AddDifferenceToTraceNote("registeredToNotify", previous_registeredToNotify, registeredToNotify, ref retVal);
            }


            return retVal;
        }

     
        /// <summary>
        /// _TableOrEntityName is set to the class name, not to the table name ADS_ADDRESSES.
        /// </summary>
        protected override void SetTraceDetails()
        {
            traceArea = BIG.Static.Enum.BlackBox.Area.FldBus; //area do Black Box
            traceSection = BIG.Static.Enum.BlackBox.Section.Ads; //secção do Black Box
            traceCategory = BIG.Static.Enum.BlackBox.Category.Ads; //categoria do Black Box
            traceSubCategory = BIG.Static.Enum.BlackBox.SubCategory.None; //subcategoria do Black Box
            _TableOrEntityName = "BIGADSAdressesDB"; //Tabela ou entidade sobre a qual se executa a operação
        }

        /// <summary>
        /// Example: instanceguid "X" with idAddress 7 gives the keyword "X_7".
        /// </summary>
        protected override string GetTraceKeywords()
        {
            return instanceguid + "_" + idAddress.ToString();
        }

        /// <summary>
        /// Same rules as the forward record: insert when ID is -1, update only on a tracked change,
        /// false on an exception with the snapshot kept. Unlike the forward record, no USERNAME or
        /// TIMESTAMP column is written.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool retVal = false;
            // The connection is created before the try so that finally can close it whatever fails
            // later.
            SqlConnection sqlConnection = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                sqlConnection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = CommandType.Text;
                // Open is inside the try, so a connection failure comes back as false with
                // ExceptionMessage set rather than as a thrown exception.
                sqlConnection.Open();

                if (ID == -1) //Insert
                {
                    // Integers and the quoted 'True'/'False' go straight into the SQL text; only
                    // the two strings are parameters, with null sent as "".
                    cmd.CommandText = "SET NOCOUNT ON; "
                    + "INSERT INTO ADS_ADDRESSES (ID_PARENT_TREENODE,SIZE,HILEVELDATAFORMAT,INSTANCEGUID,ID_ADDRESS, REGISTERED_TO_NOTIFY)  values ("
                    + "" + idParentTreeNode.ToString() + ","
                    + "" + size.ToString() + ","
                    + "@hileveldataformat,"
                    + "@instanceguid,"
                    + "" + idAddress.ToString() + ", '"
                    + registeredToNotify.ToString() + "');" +
                    "SELECT SCOPE_IDENTITY() AS ANAID;";
                    cmd.Parameters.AddWithValue("@hileveldataformat", hileveldataformat ?? "");
                    cmd.Parameters.AddWithValue("@instanceguid", instanceguid ?? "");


                    // ExecuteScalar returns the SCOPE_IDENTITY value, which Convert.ToInt32 turns
                    // into the new ID. If the execution or the conversion throws, ID stays -1 and
                    // a later call tries the insert again.
                    ID = Convert.ToInt32(cmd.ExecuteScalar());
                    if (traceActive)
                    {
                        SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Adicionar, cmd.CommandText, "New record ID = " + ID.ToString());
                    }
                    retVal = true;
                }
                else//Update
                {
                    // The trace notes also act as the change test. An empty string means no
                    // tracked field differs from the snapshot.
                    string traceNotes = GetSaveChangesTraceNotes();
                    if (traceNotes.Length > 0)
                    {
                        // Every column is rewritten, not only the changed ones. The notes only
                        // decide whether the statement runs at all.
                        cmd.CommandText = "UPDATE ADS_ADDRESSES SET ID_PARENT_TREENODE = " + idParentTreeNode.ToString() + ",SIZE = " + size.ToString() + ",HILEVELDATAFORMAT = @hileveldataformat,INSTANCEGUID = @instanceguid,ID_ADDRESS = " + idAddress.ToString() + ", REGISTERED_TO_NOTIFY='" + registeredToNotify.ToString() + "' "
                         + " WHERE ID=" + ID.ToString();
                        cmd.Parameters.AddWithValue("@hileveldataformat", hileveldataformat ?? "");
                        cmd.Parameters.AddWithValue("@instanceguid", instanceguid ?? "");

                        // Zero rows affected returns false without an exception.
                        retVal = cmd.ExecuteNonQuery() > 0;
                        // The trace is written even when zero rows were updated.
                        if (traceActive)
                        {
                            SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Alterar, cmd.CommandText, traceNotes);
                        }
                        if (retVal)
                        {
                            retVal = true;
                        }
                    }
                    else
                    {
                        // Nothing changed, so this counts as success with no database write and no
                        // trace.
                        retVal = true;
                    }
                }
                // Runs after the insert, after the update (including an update that matched zero
                // rows) and after the no-change case. An exception skips it, so the same
                // differences are found on the next call.
                UpdatePreviousValues();
            }
            catch (Exception exc)
            {
                // The exception text is logged only when a logger exists, but it is always
                // returned through ExceptionMessage.
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "SaveChanges", exc.Message);
                }
                ExceptionMessage = exc.Message;
                retVal = false;
            }
            finally
            {
                // Runs on success and on failure, so the connection is closed on every path out of
                // the method.
                if (sqlConnection != null)
                {
                    if (sqlConnection.State != System.Data.ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns true even if no row matched; ID becomes -1 only after a successful delete.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool retVal = false;
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = connectionString;

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = sqlConnection;
                cmd.CommandType = CommandType.Text;
                sqlConnection.Open();

                // With ID still -1 this matches no row, yet the method still returns true. The
                // affected row count is not read.
                cmd.CommandText = "DELETE FROM ADS_ADDRESSES WHERE ID=" + ID.ToString();
                cmd.ExecuteNonQuery();
                if (traceActive)
                {
                    SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.Eliminar, cmd.CommandText, "Removed record ID = " + ID.ToString());
                }
                // Only ID is reset; the snapshot keeps the deleted row's values. A later
                // SaveChanges takes the insert path and writes the current fields as a new row.
                ID = -1;
                retVal = true;
            }
            catch (Exception exc)
            {
                if (bigLogger != null)
                {
                    bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "Delete", exc.Message);
                }
                // On failure ID keeps its value, so the object still refers to the stored row. No
                // exception message is returned here, unlike in SaveChanges.
                retVal = false;
            }
            finally
            {
                if (sqlConnection != null)
                {
                    if (sqlConnection.State != System.Data.ConnectionState.Closed)
                    {
                        sqlConnection.Close();
                    }
                }
            }

            return retVal;
        }


    }
}
