using BIG.Shared.Classes;
using System;
using System.Data;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Link between one master zone and one master function (a MASTERZONE_FUNCTION row). The table
    /// has no ID of its own: the row is the pair of ids, so a saved link is found again by the
    /// pair it was saved with. Both ids start at -1 until they are set.
    /// </summary>
    public class BIGMasterZoneMasterFunctionDB : BIGAbstractClassDB
    {
        private int idMasterZone = -1;
        private int idMasterFunction = -1;

        public int IDMasterZone { get => idMasterZone; set => idMasterZone = value; }
        public int IDMasterFunction { get => idMasterFunction; set => idMasterFunction = value; }

        //Previous values
        private int previous_idMasterZone = -1;
        private int previous_idMasterFunction = -1;

        /// <summary>
        /// True once the row is in the table (after an insert), until Delete.
        /// </summary>
        private bool stored = false;

        /// <summary>
        /// The logger, connection string and trace flag all go to the base class.
        /// </summary>
        public BIGMasterZoneMasterFunctionDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base(ref BIGLogger, DBConnectionString, TraceActive)
        {
        }

        public override void UpdatePreviousValues()
        {
            previous_idMasterZone = idMasterZone;
            previous_idMasterFunction = idMasterFunction;
        }

        protected override string GetSaveChangesTraceNotes()
        {
            var toret = "";

            if (previous_idMasterZone != idMasterZone) AddDifferenceToTraceNote("ID_MASTERZONE", previous_idMasterZone, idMasterZone, ref toret);
            if (previous_idMasterFunction != idMasterFunction) AddDifferenceToTraceNote("ID_MASTERFUNCTION", previous_idMasterFunction, idMasterFunction, ref toret);

            return toret;
        }

        protected override void SetTraceDetails()
        {
            traceArea = 0;
            traceSection = 0;
            traceCategory = 0;
            traceSubCategory = 0;
            fj = "MASTERZONE_FUNCTION";
        }

        /// <summary>
        /// Inserts the link the first time; afterwards moves the stored row to the new pair only
        /// when an id changed. Returns false, with the message in ExceptionMessage, on any
        /// exception.
        /// </summary>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            var toret = true;

            SqlConnection conn = new SqlConnection();
            ExceptionMessage = "";
            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ID_MASTERZONE", idMasterZone);
                cmd.Parameters.AddWithValue("@ID_MASTERFUNCTION", idMasterFunction);
                conn.Open();

                if (!stored)
                {
                    cmd.CommandText = "INSERT INTO MASTERZONE_FUNCTION(ID_MASTERZONE,ID_MASTERFUNCTION) VALUES(@ID_MASTERZONE,@ID_MASTERFUNCTION)";
                    toret = cmd.ExecuteNonQuery() > 0;
                    stored = toret;
                    usernameEdit = CurrentUsernameEdit;
                }
                else if (GetSaveChangesTraceNotes().Length > 0)
                {
                    cmd.Parameters.AddWithValue("@PREVIOUS_ID_MASTERZONE", previous_idMasterZone);
                    cmd.Parameters.AddWithValue("@PREVIOUS_ID_MASTERFUNCTION", previous_idMasterFunction);
                    cmd.CommandText = "UPDATE MASTERZONE_FUNCTION SET ID_MASTERZONE=@ID_MASTERZONE, ID_MASTERFUNCTION=@ID_MASTERFUNCTION WHERE ID_MASTERZONE=@PREVIOUS_ID_MASTERZONE AND ID_MASTERFUNCTION=@PREVIOUS_ID_MASTERFUNCTION";
                    toret = cmd.ExecuteNonQuery() > 0;
                    usernameEdit = CurrentUsernameEdit;
                }

                UpdatePreviousValues();
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "SaveChanges", ex.Message);
                ExceptionMessage = ex.Message;
                toret = false;
            }
            finally
            {
                if (conn.State != ConnectionState.Closed) conn.Close();
            }
            return toret;
        }

        /// <summary>
        /// Removes this link (the row with this pair of ids); a later save inserts it again.
        /// </summary>
        public override bool Delete(string CurrentUsernameEdit)
        {
            var toret = false;
            SqlConnection conn = new SqlConnection();

            try
            {
                conn.ConnectionString = connectionString;
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandType = CommandType.Text;
                cmd.Parameters.AddWithValue("@ID_MASTERZONE", idMasterZone);
                cmd.Parameters.AddWithValue("@ID_MASTERFUNCTION", idMasterFunction);
                conn.Open();

                cmd.CommandText = "DELETE FROM MASTERZONE_FUNCTION WHERE ID_MASTERZONE=@ID_MASTERZONE AND ID_MASTERFUNCTION=@ID_MASTERFUNCTION";
                cmd.ExecuteNonQuery();
                stored = false;
                toret = true;
            }
            catch (Exception ex)
            {
                if (bigLogger != null)
                    bigLogger.Log(99, this.GetType().Name, "Delete", ex.Message);
                toret = false;
            }
            finally
            {
                if (conn.State != ConnectionState.Closed) conn.Close();
            }
            return toret;
        }
    }
}
