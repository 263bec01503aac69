using System;
using System.Data;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// BIGEnvironmentDB members that the WCS console (037) calls: the reset of the end-of-
    /// preconditioning settings, the save of the room state alone and the staff surname of the
    /// last access.
    /// </summary>
    public partial class BIGEnvironmentDB
    {
        /// <summary>
        /// Puts every end-of-preconditioning setting back to the defaults a row without them gets
        /// when read (activation CheckIn, mode Scena, no scenario, no commands). The caller saves.
        /// </summary>
        public void ResetPreConditioningEnd()
        {
            ResetPreConditioningEndActivation();
            ResetPreConditioningEndMode();
        }

        /// <summary>
        /// End-of-preconditioning activation back to its default (CheckIn).
        /// </summary>
        public void ResetPreConditioningEndActivation()
        {
            preConditioningEnd_Activation = Enum.PreConditioningEndActivation.CheckIn;
        }

        /// <summary>
        /// End-of-preconditioning mode back to its default (Scena), with no scenario and no
        /// commands.
        /// </summary>
        public void ResetPreConditioningEndMode()
        {
            preConditioningEnd_Mode = Enum.PreConditioningMode.Scena;
            preConditioningEnd_IDScenario = -1;
            preConditioningEnd_Commands = "";
        }

        /// <summary>
        /// Saves only the room state set from the console (cleaning, minibar, notes for the
        /// staff), whatever else changed in the row since it was read. False on error.
        /// </summary>
        public bool SaveRoomState(string Username)
        {
            bool result = false;
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("UPDATE ENVIRONMENT SET [STATE_CLEANING]=@STATE_CLEANING,[STATE_MINIBAR]=@STATE_MINIBAR,[NOTES_FOR_STAFF]=@NOTES_FOR_STAFF,[USERNAME]=@USERNAME,[TIMESTAMP]=GETDATE() WHERE ID=@ID", cn);
                cmd.Parameters.AddWithValue("@STATE_CLEANING", isClean);
                cmd.Parameters.AddWithValue("@STATE_MINIBAR", isMinibarOK);
                cmd.Parameters.AddWithValue("@NOTES_FOR_STAFF", notesForStaff ?? "");
                cmd.Parameters.AddWithValue("@USERNAME", Username ?? "");
                cmd.Parameters.AddWithValue("@ID", id);
                cn.Open();
                result = cmd.ExecuteNonQuery() > 0;
                if (result)
                {
                    if (traceActive) SaveTrace(Username, BIG.Static.Enum.BlackBox.Action.Database_Update, "UPDATE ENVIRONMENT", "ROOM STATE|" + isClean + "|" + isMinibarOK);
                    cmd.Parameters.Clear();
                    cmd.CommandText = "SELECT [TIMESTAMP] FROM ENVIRONMENT WHERE ID=@ID";
                    cmd.Parameters.AddWithValue("@ID", id);
                    object ts = cmd.ExecuteScalar();
                    if (ts != null && ts != DBNull.Value) timeStamp = Convert.ToDateTime(ts, Static.BIG.ITCultureInfo());
                    usernameEdit = Username;
                    previous_isClean = isClean;
                    previous_isMinibarOK = isMinibarOK;
                    previous_notesForStaff = notesForStaff;
                }
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveRoomState", e.Message);
                result = false;
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
            return result;
        }

        /// <summary>
        /// Surname of the person of the last access recorded in this environment through a device
        /// of the given known device (the card holder), as stored in CUSTOMERS_STAFF (encrypted:
        /// the caller decrypts it); "" when there is none or on error.
        /// </summary>
        public string GetLastStaffSurnameFromAccessHistory(int IDMelvetoHolderDevice)
        {
            SqlConnection cn = new SqlConnection(connectionString);
            try
            {
                SqlCommand cmd = new SqlCommand("SELECT TOP 1 CUSTOMERS_STAFF.SURNAME FROM ACCESS_HISTORY " +
                    "INNER JOIN DEVICES ON DEVICES.ID = ACCESS_HISTORY.ID_DEVICE " +
                    "INNER JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID = ACCESS_HISTORY.ID_CUSTOMER " +
                    "WHERE ACCESS_HISTORY.ID_ENVIRONMENT=@ID_ENVIRONMENT AND DEVICES.ID_MELVETO_DEVICE=@ID_MELVETO_DEVICE " +
                    "ORDER BY ACCESS_HISTORY.[TIMESTAMP] DESC, ACCESS_HISTORY.ID DESC", cn);
                cmd.Parameters.AddWithValue("@ID_ENVIRONMENT", id);
                cmd.Parameters.AddWithValue("@ID_MELVETO_DEVICE", IDMelvetoHolderDevice);
                cn.Open();
                object surname = cmd.ExecuteScalar();
                return surname == null || surname == DBNull.Value ? "" : Convert.ToString(surname);
            }
            catch (Exception e)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetLastStaffSurnameFromAccessHistory", e.Message);
                return "";
            }
            finally
            {
                if (cn.State != ConnectionState.Closed) cn.Close();
            }
        }
    }
}
