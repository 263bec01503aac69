/*
 * Reads reservation rows from ENVIRONMENT_CUSTOMERS, joined to ENVIRONMENT for its room number,
 * into SelraLio objects. Every lookup builds a WHERE fragment and passes it to
 * GetReservationByWhereClause. That method adds a room-number ordering unless the fragment already
 * contains ORDER BY. It also drops rows whose environment the current user may not view, based on
 * the class's currentUserID.
 */
using BIGStatic = BIG.Static;
using Enum = BIG.Static.Enum;
using Conversion = BIG.Static.Conversion;
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns true whenever the query produced rows, even if the permission filter removed all
        /// of them, so a true result can come with an empty list. Errors and empty results return
        /// false.
        /// </summary>
        public bool GetReservationByWhereClause(string Where, out List<SelraLio> Reservations)
        {
            bool Result = false;
            System.Data.SqlClient.SqlConnection scDb = new System.Data.SqlClient.SqlConnection();
            System.Data.SqlClient.SqlCommand cmdDb;
            System.Data.SqlClient.SqlDataReader scDbReader = null;
            Reservations = new List<SelraLio>();
            try
            {
                Reservations.Clear();
                cmdDb = new System.Data.SqlClient.SqlCommand();
                scDb.ConnectionString = _connectionString;
                cmdDb.Connection = scDb;
                cmdDb.CommandType = System.Data.CommandType.Text;
                scDb.Open();
                if (Where != null)
                {
                    if (Where.Length > 0)
                    {
                        // A fragment that contains "ORDER BY" is used as it is. Otherwise numeric
                        // rooms are left-padded with zeros to 25 characters so they sort by value.
                        // For example "7" becomes 24 zeros plus "7" and sorts before "12", which
                        // becomes 23 zeros plus "12". Non-numeric rooms sort as plain text.
                        if (Where.Contains("ORDER BY"))
                        {
                            cmdDb.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.*, ENVIRONMENT.N_ROOM FROM ENVIRONMENT_CUSTOMERS LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE " + Where + ";";
                        }
                        else
                        {
                            cmdDb.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.*, ENVIRONMENT.N_ROOM FROM ENVIRONMENT_CUSTOMERS LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE " + Where + " ORDER BY CASE ISNUMERIC(ENVIRONMENT.N_ROOM) WHEN 1 THEN LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM ELSE ENVIRONMENT.N_ROOM END;";
                        }
                    }
                    else
                    {
                        cmdDb.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.*, ENVIRONMENT.N_ROOM FROM ENVIRONMENT_CUSTOMERS LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID ORDER BY CASE ISNUMERIC(ENVIRONMENT.N_ROOM) WHEN 1 THEN LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM ELSE ENVIRONMENT.N_ROOM END;";
                    }
                }
                else
                {
                    cmdDb.CommandText = "SELECT ENVIRONMENT_CUSTOMERS.*, ENVIRONMENT.N_ROOM FROM ENVIRONMENT_CUSTOMERS LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID ORDER BY CASE ISNUMERIC(ENVIRONMENT.N_ROOM) WHEN 1 THEN LEFT('0000000000000000000000000', 25-LEN(N_ROOM))+N_ROOM ELSE ENVIRONMENT.N_ROOM END;";
                }
                scDbReader = cmdDb.ExecuteReader();
                if ((scDbReader.HasRows))
                {
                    int idenvironment;
                    // Declared outside the loop, so a row with a null ID_ENVIRONMENT reuses the
                    // decision made for the previous row, starting from true.
                    bool showEnvironment = true;
                    while (scDbReader.Read())
                    {
                        if (!DBNull.Value.Equals(scDbReader["ID_ENVIRONMENT"]))
                        {
                            idenvironment = System.Convert.ToInt32(scDbReader["ID_ENVIRONMENT"]);
                            // A currentUserID of -1 shows every environment. A non-negative ID
                            // needs Environment_View permission. Any other negative value hides
                            // the row.
                            showEnvironment = (currentUserID > -1 && GetPermissionObjectByIDUserObjectID(currentUserID, idenvironment, Enum.PermissionObjectKind.Environment_View)) || currentUserID == -1;
                        }

                        if (showEnvironment) Reservations.Add(ReservationData(ref scDbReader));
                    }
                    Result = true;

                }
                else
                {
                    Result = false;
                }
                scDbReader.Close();
                scDb.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetReservationByWhereClause WHERE='" + Where + "', exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                if ((scDbReader != null)) if (!scDbReader.IsClosed) scDbReader.Close();
                if (scDb != null) if (scDb.State != System.Data.ConnectionState.Closed) scDb.Close();
            }
            return Result;
        }

        /// <summary>
        /// Ritorma la/e Prenotazioni relativo al Cliente/Dipendente con ID specificato
        /// </summary>
        public bool GetReservationByIDCustomer(int CustomerStaffID, out List<Database.Classes.SelraLio> Reservations)
        {
            return GetReservationByWhereClause("ID_CUSTOMER=" + CustomerStaffID, out Reservations);
        }

        /// <summary>
        /// Ritorma la/e Prenotazioni relativa al RESERVATION_CODE specificato
        /// </summary>
        public bool GetReservationByReservationCode(string ReservationCode, out List<Database.Classes.SelraLio> Reservations)
        {
            // Quotes are doubled and null becomes "". The RESERVATION_CODE!='' term stops an empty
            // code from matching reservations that have no code.
            return GetReservationByWhereClause("RESERVATION_CODE='" + (ReservationCode ?? "").Replace("'", "''") + "' AND RESERVATION_CODE!=''", out Reservations);
        }

        /// <summary>
        /// Ritorma la/e Prenotazioni relative al Cliente/Dipendente con ID specificato e stato specificato 
        /// </summary>
        public bool GetReservationByIDCustomerAndState(int CustomerStaffID, Enum.ReservationState EnvironmentState, out List<Database.Classes.SelraLio> Reservations)
        {
            // The state enum is turned into its stored text by ReservationStateAsString before
            // being compared with STATE.
            return GetReservationByWhereClause("ID_CUSTOMER=" + CustomerStaffID + " AND STATE='" + BIG.Static.EnumToString.ReservationStateAsString(EnvironmentState) + "'", out Reservations);
        }

        /// <summary>
        /// Ritorma la/e Prenotazione relative all'Environment con ID specificato e stato specificato 
        /// </summary>
        public bool GetReservationByIDEnvironmentAndState(int EnvironmentID, Enum.ReservationState EnvironmentState, out List<Database.Classes.SelraLio> Reservations)
        {
            return GetReservationByWhereClause("ID_ENVIRONMENT=" + EnvironmentID + " AND STATE='" + BIG.Static.EnumToString.ReservationStateAsString(EnvironmentState) + "'", out Reservations);
        }

        /// <summary>
        /// Ritorma la prima Prenotazione dell'Environment con ID specificato e stato specificato a partire dalla data richiesta
        /// </summary>
        public bool GetFirstReservationByIDEnvironmentAndState(int EnvironmentID, DateTime ArrivalDateFrom, Enum.ReservationState EnvironmentState, out Database.Classes.SelraLio FirstReservation)
        {
            List<Database.Classes.SelraLio> Reservations;
            // The fragment's own ORDER BY replaces the room ordering, so the first row is the
            // earliest arrival on or after ArrivalDateFrom. False is returned when none is found.
            bool result = GetReservationByWhereClause("ID_ENVIRONMENT=" + EnvironmentID + " AND DATE_ARRIVAL>=" + BIG.Static.Conversion.DateTimeToSQL(ArrivalDateFrom) + " AND STATE='" + BIG.Static.EnumToString.ReservationStateAsString(EnvironmentState) + "' ORDER BY DATE_ARRIVAL", out Reservations);
            if (result && Reservations.Count > 0)
            {
                FirstReservation = Reservations[0];
                return result;
            }
            else
            {
                FirstReservation = null;
                return false;
            }
        }

        /// <summary>
        /// Ritorma la/e Prenotazione/i relativa/e all'Environment con ID specificato
        /// </summary>
        public bool GetReservationByEnvironmentID(int EnvironmentID, out List<Database.Classes.SelraLio> Reservations)
        {
            return GetReservationByWhereClause("ID_ENVIRONMENT=" + EnvironmentID, out Reservations);
        }

        /// <summary>
        /// Ritorma la/e Prenotazione/i Environment relative alla card con ID specificato
        /// </summary>
        public bool GetReservationByCardID(int CardID, out List<Database.Classes.SelraLio> Reservations)
        {
            return GetReservationByWhereClause("ID_CARD=" + CardID, out Reservations);
        }

        /// <summary>
        /// Ritorma la/e Prenotazione/i relativa/e al Cliente/Dipendente e all'environment con ID specificati
        /// </summary>
        public bool GetReservationByCustomerIDAndEnvironmentID(int CustomerStaffID, int EnvironmentID, out List<Database.Classes.SelraLio> Reservations)
        {
            return GetReservationByWhereClause("ID_CUSTOMER=" + CustomerStaffID + " AND ID_ENVIRONMENT=" + EnvironmentID, out Reservations);
        }


        /// <summary>
        /// Ritorma la/e Prenotazione/i relativa/e al Cliente/Dipendente e all'environment con ID specificati e stato specificato
        /// </summary>
        public bool GetReservationByCustomerIDAndEnvironmentIDAndState(int CustomerStaffID, int EnvironmentID, Enum.ReservationState ReservationState, out List<Database.Classes.SelraLio> Reservations)
        {
            // Combines the customer, environment and state filters into one WHERE fragment.
            return GetReservationByWhereClause("ID_CUSTOMER=" + CustomerStaffID + " AND ID_ENVIRONMENT=" + EnvironmentID + "AND STATE='" + BIG.Static.EnumToString.ReservationStateAsString(ReservationState) + "'", out Reservations);
        }

    }
}
