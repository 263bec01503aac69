using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Database.Classes;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Get all reservations of a customer in a environment that are not a certain state
        /// </summary>
        /// <param name="CustomerStaffID">Customer to search</param>
        /// <param name="EnvironmentID">Environment to search</param>
        /// <param name="ReservationState">State to exclude</param>
        /// <param name="Reservations">Reservations that matches the conditions</param>
        /// <returns></returns>
        public bool GetReservationByCustomerIDAndEnvironmentIDAndNotState(int CustomerStaffID, int EnvironmentID, Enum.ReservationState ReservationState, out List<SelraLio> Reservations)
        {
            // The where clause is built by string concatenation; only the state text is produced
            // by EnumToString, and the two IDs are integers, so no quoting is applied to them.
            return GetReservationByWhereClause("ID_CUSTOMER=" + CustomerStaffID + " AND ID_ENVIRONMENT=" + EnvironmentID + "AND STATE!='" + EnumToString.ReservationStateAsString(ReservationState) + "'", out Reservations);
        }

        /// <summary>
        /// Get next reservation after current reservation
        /// </summary>
        /// <param name="CurrentReservation">Actual reservation</param>
        /// <param name="NextReservation">Next reservation next the actual reservation</param>
        /// <returns></returns>
        public bool GetFirstReservationAfter(SelraLio CurrentReservation, out SelraLio NextReservation)
        {
            bool Result = false;
            List<SelraLio> Reservations;

            //Get reservations that have the arrival date after or equal that the current departure date
            Result = GetReservationByWhereClause("ID_ENVIRONMENT=" + CurrentReservation.IDEnvironment + " AND DATE_ARRIVAL>=" + Conversion.DateTimeToSQL( CurrentReservation.DepartureDate ) + " AND STATE!='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "' AND STATE!='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Finished) + "'", out Reservations);

            if (Result == true && Reservations.Count > 0)
            {
                // Reservations[0] is the first row in whatever order GetReservationByWhereClause
                // returns, since this filter adds no ordering.
                NextReservation = Reservations[0];
                return Result;
            }
            else
            {
                // On a false result the out value is null, so callers must check the return value
                // before using NextReservation.
                NextReservation = null;
                return false;
            }

        }

        /// <summary>
        /// Get the reservation associated with the preconditioningEndID
        /// </summary>
        /// <param name="IDPreconditioningEnd">Preconditioning to search</param>
        /// <param name="Reservation">Reservation linked with the state condition</param>
        /// <returns></returns>
        public bool GetReservationByPreconditioningEndID(int IDPreconditioningEnd, out SelraLio Reservation)
        {
            bool Result = false;
            List<SelraLio> Reservations;
            //Get reservation associated to preconditioningEndId
            Result = GetReservationByWhereClause("ID_BIGLOGIC_PRECONDITIONING_END=" + IDPreconditioningEnd, out Reservations);
            if (Result == true && Reservations.Count > 0)
            {
                // Only the first matching reservation is returned even if several rows share this
                // preconditioning end ID.
                Reservation = Reservations[0];
                return Result;
            }
            else
            {
                Reservation = null;
                return false;
            }
        }
        /// <summary>
        /// Get the reservation associated with the preconditioning ID
        /// </summary>
        /// <param name="IDPreconditioning">Preconditioning to search</param>
        /// <param name="Reservation">Reservation linked with the state condition</param>
        /// <returns></returns>
        public bool GetReservationByPreconditioningID(int IDPreconditioning, out SelraLio Reservation)
        {
            bool Result = false;
            List<SelraLio> Reservations;
            //Get reservation associated to preconditioningId
            Result = GetReservationByWhereClause("ID_BIGLOGIC_PRECONDITIONING=" + IDPreconditioning, out Reservations);
            if (Result == true && Reservations.Count > 0)
            {
                // Only the first matching reservation is returned even if several rows share this
                // preconditioning ID.
                Reservation = Reservations[0];
                return Result;
            }
            else
            {
                Reservation = null;
                return false;
            }
        }

        /// <summary>
        /// Get the reservation with the specified ID
        /// </summary>
        /// <param name="ID">Reservation identificator</param>
        /// <param name="Reservation">Reservation with its data</param>
        /// <returns></returns>
        public bool GetReservationByID(int ID, out SelraLio Reservation)
        {
            bool Result = false;
            List<SelraLio> Reservations;
            //Get reservation from id (only one)
            Result = GetReservationByWhereClause("ENVIRONMENT_CUSTOMERS.ID=" + ID, out Reservations);
            if (Result == true && Reservations.Count > 0)
            {
                Reservation = Reservations[0];
                return Result;
            }
            else
            {
                Reservation = null;
                return false;
            }
        }
    
        /// <summary>
        /// Get reservation by room number and given dates
        /// </summary>
        /// <param name="RoomNumber">Reservation room</param>
        /// <param name="ArrivalDate">Reservation arrival date</param>
        /// <param name="DepartureDate">Reservation departure date</param>
        /// <param name="IgnoreTime">Compare only the date part</param>
        /// <param name="Reservations">Reservations that match conditions</param>
        /// <returns></returns>
        public bool GetReservationByRoomNumberAndDate(string RoomNumber, DateTime ArrivalDate,DateTime DepartureDate, bool IgnoreTime, out List<SelraLio> Reservations)
        {
            // The room number is a string and goes through StrToSQL before being placed between
            // quotes.
            string Condition = "ENVIRONMENT.N_ROOM='" + Conversion.StrToSQL(RoomNumber) + "'";

            //Add date conditions (arrival and departure dates must match)
            if (IgnoreTime)
            {
                // Style 112 formats a date as yyyyMMdd, which matches
                // ArrivalDate.ToString("yyyyMMdd"), so only the day is compared. For example, a
                // 14:00 arrival on 5 March 2024 becomes '20240305' on both sides.
                Condition += " AND CONVERT(VARCHAR, DATE_ARRIVAL, 112)='" + ArrivalDate.ToString("yyyyMMdd") + "' AND CONVERT(VARCHAR, DATE_DEPARTURE, 112)='" + DepartureDate.ToString("yyyyMMdd") + "'";
            }
            else
            {
                // Without IgnoreTime the stored dates must match to the exact time value, so a
                // reservation saved with a different hour is not found.
                Condition += " AND DATE_ARRIVAL=" + Conversion.DateTimeToSQL(ArrivalDate) + " AND DATE_DEPARTURE=" + Conversion.DateTimeToSQL(DepartureDate);
            }

            return GetReservationByWhereClause(Condition, out Reservations);
        }

        /// <summary>
        /// Get reservation by reservation code and given dates
        /// </summary>
        /// <param name="ReservationCode">Reservation code</param>
        /// <param name="ArrivalDate">Reservation arrival date</param>
        /// <param name="DepartureDate">Reservation departure date</param>
        /// <param name="IgnoreTime">Compare only the date part</param>
        /// <param name="Reservations">Reservations that match conditions</param>
        /// <returns></returns>
        public bool GetReservationByReservationCodeAndDate(string ReservationCode, DateTime ArrivalDate, DateTime DepartureDate, bool IgnoreTime, out List<SelraLio> Reservations)
        {
            string Condition = "RESERVATION_CODE='" + Conversion.StrToSQL(ReservationCode) + "'";

            //Add date conditions (arrival and departure dates must match)
            if (IgnoreTime)
            {
                // Style 112 gives yyyyMMdd on the SQL side, which matches the .NET format string,
                // so the time of day is ignored.
                Condition += " AND CONVERT(VARCHAR, DATE_ARRIVAL, 112)='" + ArrivalDate.ToString("yyyyMMdd") + "' AND CONVERT(VARCHAR, DATE_DEPARTURE, 112)='" + DepartureDate.ToString("yyyyMMdd") + "'";
            }
            else
            {
                Condition += " AND DATE_ARRIVAL=" + Conversion.DateTimeToSQL(ArrivalDate) + " AND DATE_DEPARTURE=" + Conversion.DateTimeToSQL(DepartureDate);
            }

            return GetReservationByWhereClause(Condition, out Reservations);
        }

        /// <summary>
        /// Check for reservation that match an environment and date and its validity
        /// </summary>
        /// <param name="Arrival">Reservation arrival date</param>
        /// <param name="Departure">Reservation departure date</param>
        /// <param name="IDEnvironment">Environment ID to chek</param>
        /// <param name="IgnoreReservationID">Reservation to ignore it</param>
        /// <param name="ReservationState">Reservation state to check</param>
        /// <returns>True if it's a free reservations</returns>
        public bool ReservationCanBeBooked(DateTime Arrival, DateTime Departure, int IDEnvironment, int IgnoreReservationID, Enum.ReservationState ReservationState = Enum.ReservationState.Reserved)
        {
            bool Result = true;

            try
            {
                List<SelraLio> Reservations;
                string Condition = "";
                // The environment set is the given ID plus every room that belongs to it as a
                // suite, so booking a suite also checks the rooms inside it. Canceled and Finished
                // reservations never block a booking.
                Condition = "ID_ENVIRONMENT IN (SELECT " + IDEnvironment + " UNION SELECT ROOM_ID FROM ENVIRONMENT_SUITE WHERE SUITE_ID=" + IDEnvironment + ") AND STATE!='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "' AND STATE!='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Finished) + "'";
                // A value of zero or less means no reservation is excluded. Otherwise the
                // reservation itself is skipped, along with any room reservations tied to it
                // through ID_SUITE_RESERVATION; ISNULL keeps rows without a suite link from being
                // dropped by the NULL comparison.
                if (IgnoreReservationID > 0)
                    Condition += " AND ENVIRONMENT_CUSTOMERS.ID<>" + IgnoreReservationID + " AND ISNULL(ENVIRONMENT_CUSTOMERS.ID_SUITE_RESERVATION,0)<>" + IgnoreReservationID;



                // If the lookup returns false, Result stays true, so no matching reservations
                // means the dates are free.
                if (GetReservationByWhereClause(Condition, out Reservations) == true)
                {
                    for (int i = 0; i < Reservations.Count; i++)
                    {
                        // The check stops at the first overlapping reservation, so Result is false
                        // as soon as any conflict exists.
                        Result = ReservationCanBeBooked(Reservations[i], Arrival, Departure, ReservationState);
                        if (Result == false)
                            break;//if its not a valid reservation, break
                    }
                }

            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.LogException(erError);
                // Any exception makes the dates count as not bookable.
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Check for reservation that match an environment and date and its validity
        /// </summary>
        /// <param name="Arrival">Reservation arrival date</param>
        /// <param name="Departure">Reservation departure date</param>
        /// <param name="IDEnvironment">Environment ID to chek</param>
        /// <param name="IgnoreReservationCode">Reservation code to ignore</param>
        /// <param name="EnvironmentType">Type of the environment to check</param>
        /// <returns>True if it's a free reservations</returns>
        public bool ReservationCanBeBooked(DateTime Arrival, DateTime Departure, int IDEnvironment, string IgnoreReservationCode, Enum.EnvironmentType EnvironmentType)
        {
            bool Result = true;

            try
            {
                // For a room, the set is the room itself plus every suite that contains it, so a
                // booked suite also blocks its rooms. The suite case below reverses the join
                // direction.
                string Condition = string.Format(@"
                    ID_ENVIRONMENT IN (
                        SELECT {0} 
                        UNION 
                        SELECT SUITE_ID 
                        FROM ENVIRONMENT_SUITE 
                        WHERE ROOM_ID = {1}
                    ) AND 
                    STATE != '{2}' AND 
                    STATE != '{3}'", IDEnvironment, IDEnvironment, EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled), EnumToString.ReservationStateAsString(Enum.ReservationState.Finished));

                if (EnvironmentType == Enum.EnvironmentType.Suite)
                {
                    // For a suite, the set is the suite plus the rooms that belong to it.
                    Condition = string.Format(@"
                        ID_ENVIRONMENT IN (
                            SELECT {0} 
                            UNION 
                            SELECT ROOM_ID 
                            FROM ENVIRONMENT_SUITE 
                            WHERE SUITE_ID = {1}
                        ) AND 
                        STATE != '{2}' AND 
                        STATE != '{3}'", IDEnvironment, IDEnvironment, EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled), EnumToString.ReservationStateAsString(Enum.ReservationState.Finished));
                }

                // This calls Length on the code, so IgnoreReservationCode must not be null; an
                // empty string excludes nothing.
                if (IgnoreReservationCode.Length > 0)
                    Condition += " AND RESERVATION_CODE <> '" + Conversion.StrToSQL(IgnoreReservationCode) + "'";

                List<SelraLio> Reservations;
                if (GetReservationByWhereClause(Condition, out Reservations) == true)
                {

                    for (int i = 0; i < Reservations.Count; i++)
                    {
                        // Every existing reservation is checked against the Reserved state here,
                        // whatever the caller is booking.
                        Result = ReservationCanBeBooked(Reservations[i], Arrival, Departure, Enum.ReservationState.Reserved);
                        if (Result == false)
                            break;//if its not a valid reservation, break
                    }
                }

            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.LogException(erError);
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Check for reservation that match an environment and date and its validity
        /// </summary>
        /// <param name="Reservation">Relative reservation information</param>
        /// <param name="Arrival">New reservation arrival date</param>
        /// <param name="Departure">New reservation departure date</param>
        /// <param name="ReservationState">Reservation State to check</param>
        /// <returns></returns>
        public bool ReservationCanBeBooked(SelraLio Reservation, DateTime Arrival, DateTime Departure, Enum.ReservationState ReservationState = Enum.ReservationState.Reserved)
        {
            bool Result = false;
            try
            {
                // If new reservation is upper and the reservation we check is reserved and the departure date is upper than now
                // and the arrival date is before the old Departure
                if (ReservationState == Enum.ReservationState.Upper
                    && Reservation.State != Enum.ReservationState.Upper
                    && DateTime.Compare(Reservation.DepartureDate, System.DateTime.Now) >= 0
                    && DateTime.Compare(Reservation.ArrivalDate, Departure) < 0)

                    Result = false;


                // Two stays do not overlap when one ends on or before the other starts. For
                // example, an existing stay from the 1st to the 5th and a new one from the 5th to
                // the 8th are bookable together, because a departure equal to an arrival counts as
                // free. This assignment always replaces the value set by the Upper branch above.
                Result = (DateTime.Compare(Reservation.ArrivalDate, Departure) >= 0 || DateTime.Compare(Arrival, Reservation.DepartureDate) >= 0);
            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.LogException(erError);
            }
            // If an exception occurs, Result stays false, so the stay is treated as overlapping.
            return Result;
        }

        /// <summary>
        /// Get the departure date of the reservation with the specified ID
        /// </summary>
        /// <param name="IDReservation">Reservation identificator</param>
        /// <param name="DepartureDate">Departure date of the reservation</param>
        /// <returns></returns>
        public bool GetDepartureDateByIDReservation(int IDReservation, out DateTime DepartureDate)
        {
            bool Result = false;
            // DepartureDate defaults to the current time when no row is found or an error occurs;
            // callers must check the return value rather than the date.
            DepartureDate = DateTime.Now;

            SqlConnection SQLConnection = new SqlConnection();
            SqlCommand SQLCommand = new SqlCommand();
            SqlDataReader SQLReader = null;

            try
            {
                //String de conexión del Query Manager
                SQLConnection.ConnectionString = _connectionString;

                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                //Consulta para extraer la fecha de departure de la reserva
                SQLCommand.CommandText = "SELECT DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS WHERE ID=" + IDReservation + " AND STATE<>'" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "';";

                SQLReader = SQLCommand.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    SQLReader.Read();

                    // Dates are converted with ITCultureInfo from BIG.Static.BIG.
                    DepartureDate = Convert.ToDateTime(SQLReader["DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());

                    Result = true;
                }

                SQLReader.Close();

                SQLConnection.Close();

                return Result;
            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDepartureDateByIDReservation", erError.Message);

                Result = false;

                return Result;
            }
            finally
            {
                // The finally block covers the early return inside the catch, so the reader and
                // connection are closed on every path.
                if (SQLReader != null && !SQLReader.IsClosed)
                    SQLReader.Close();

                if (SQLConnection != null && SQLConnection.State != System.Data.ConnectionState.Closed)
                    SQLConnection.Close();
            }
        }

        /// <summary>
        /// Get the first (minimum) departure date of the reservations asociated with a customer and a environment
        /// </summary>
        /// <param name="IDCustomer">Customer ID</param>
        /// <param name="IDEnvironment">Enviroment ID</param>
        /// <param name="DepartureDate">Date of the first departure date of a reservation</param>
        /// <returns></returns>
        public bool GetMinDepartureDateByIDCustomerAndIDEnvironment(int IDCustomer, int IDEnvironment, out DateTime DepartureDate)
        {
            bool Result = false;
            DepartureDate = DateTime.Now;

            SqlConnection SQLConnection = new SqlConnection();
            SqlCommand SQLCommand = new SqlCommand();
            SqlDataReader SQLReader = null;

            try
            {
                //String de conexión del Query Manager
                SQLConnection.ConnectionString = _connectionString;

                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                //Consulta para extraer la primera fecha de departure de la reserva
                SQLCommand.CommandText = "SELECT MIN(DATE_DEPARTURE) AS FIRTS_DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS WHERE ID_CUSTOMER=" + IDCustomer + " AND ID_ENVIRONMENT=" + IDEnvironment + " AND STATE<>'" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "';";

                SQLReader = SQLCommand.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    SQLReader.Read();

                    DepartureDate = Convert.ToDateTime(SQLReader["FIRTS_DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());

                    Result = true;
                }

                SQLReader.Close();

                SQLConnection.Close();

                return Result;
            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDepartureDateByIDCustomerAndIDEnvironment", erError.Message);

                Result = false;

                return Result;
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                    SQLReader.Close();

                if (SQLConnection != null && SQLConnection.State != System.Data.ConnectionState.Closed)
                    SQLConnection.Close();
            }
        }

        /// <summary>
        /// Get the first (minimum) departure date of the reservations asociated with a customer, a environment and a specific card
        /// </summary>
        /// <param name="IDCustomer">Customer ID</param>
        /// <param name="IDEnvironment">Enviroment ID</param>
        /// <param name="IDCard">Card ID</param>
        /// <param name="DepartureDate">Date of the first departure date of a reservation</param>
        /// <returns></returns>
        public bool GetMinDepartureDateByIDCustomerAndIDEnvironmentAndIDCard(int IDCustomer, int IDEnvironment, Int32 IDCard, out DateTime DepartureDate)
        {
            bool Result = false;
            DepartureDate = DateTime.Now;

            SqlConnection SQLConnection = new SqlConnection();
            SqlCommand SQLCommand = new SqlCommand();
            SqlDataReader SQLReader = null;

            try
            {
                #region Procedemos a sacar el IDCustomer desde la Llave si no nos ha detallado un IDCustomer a buscar
                // An IDCustomer of zero means the customer comes from the card. If the card is not
                // found or has no customer, the query below runs with customer zero.
                if (IDCustomer == 0)
                {
                    //Si el IDCUstomer no lo hemos recibido procedemos a buscarlo con la llave recibida
                    BIGCardDB Card = null;
                    if (this.GetCardByIDCard(IDCard, out Card))
                    {
                        if (Card.IDCustomer != 0)
                        {
                            //Obtenemos el customer id de la tabla de llaves y procedemos con ese
                            IDCustomer = Card.IDCustomer;
                        }
                    }
                }

                #endregion

                #region Busqueda de la primera fecha de departure asociada con la llave y el customer (Llaves Desasignadas)
                //String de conexión del Query Manager
                SQLConnection.ConnectionString = _connectionString;

                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                //Consulta para extraer la primera fecha de departure de la reserva
                SQLCommand.CommandText = "SELECT MIN(DATE_DEPARTURE) AS FIRST_DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS WHERE ID_CUSTOMER=" + IDCustomer + " AND ID_ENVIRONMENT=" + IDEnvironment + " AND STATE<>'" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "';";

                SQLReader = SQLCommand.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    SQLReader.Read();

                    // Si es es el último servicio de checkin de la habitación, el DepartureDate debería ser null, por lo que Result = False y el IDCard=0, hay que controlarlo
                    if (!DBNull.Value.Equals(SQLReader["FIRST_DATE_DEPARTURE"]))
                    {

                        DepartureDate = Convert.ToDateTime(SQLReader["FIRST_DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());
                        SQLReader.Close();
                        Result = true;
                    }
                    else
                    {
                        #region Busqueda de la primera fecha de departure asociada con la llave y el customer (Llaves Asignadas)
                        //Si No encontramos nada en la busqueda inicial procedemos a buscar la llave de forma asignada en las asociaciones create_card

                        //Hacemos un cierre de conexion previo con lo que devuelve el SQLReader para poder reutilizar la conexion
                        SQLReader.Close();

                        //Seguimos en el falso ya que no hay datos para tomar en cuenta de la tabla de reservas por lo que procedemos con la tabla de asociaciones
                        Result = false;

                        // The UNION combines the minimum over valid card links with the minimum
                        // over all card links. Because UNION removes duplicates and sorts nothing,
                        // the first row may be the NULL one, which is why a second row is read
                        // below.
                        SQLCommand.CommandText = "SELECT MIN(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS FIRST_DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = " + IDCustomer + " AND CARD_ENVIRONMENT.ID_CARD = " + IDCard + " AND CARD_ENVIRONMENT.VALID=1 AND ENVIRONMENT_CUSTOMERS.STATE <> '" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "' UNION " +
                                                                        "SELECT MIN(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS FIRST_DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = CARD_ENVIRONMENT.ID_ENVIRONMENT WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = " + IDCustomer + " AND CARD_ENVIRONMENT.ID_CARD = " + IDCard + " AND ENVIRONMENT_CUSTOMERS.STATE <> '" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "';";


                        SQLReader = SQLCommand.ExecuteReader();

                        if (SQLReader.HasRows)
                        {
                            SQLReader.Read();

                            // Si es es el último servicio de checkin de la habitación, el DepartureDate debería ser null, por lo que Result = False y el IDCard=0, hay que controlarlo
                            if (!DBNull.Value.Equals(SQLReader["FIRST_DATE_DEPARTURE"]))
                            {
                                //En este caso tenemos datos de la consulta, resultado de la habitacion + tarjeta
                                DepartureDate = Convert.ToDateTime(SQLReader["FIRST_DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());
                                Result = true;
                            }
                            else
                            {
                                //Segunda posibilidad, buscamos para la estancia un evento de reserva el cual sea de la tarjeta resultante del check in
                                if (SQLReader.Read())
                                {
                                    if (!DBNull.Value.Equals(SQLReader["FIRST_DATE_DEPARTURE"]))
                                    {
                                        DepartureDate = Convert.ToDateTime(SQLReader["FIRST_DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());
                                        Result = true;
                                    }
                                    else
                                    {
                                        Result = false;
                                    }

                                }
                                else
                                {
                                    //Tercera posibilidad, buscar una reserva sin especificar habitación en el check in pero si se hizo la asociación estancia cliente
                                    SQLReader.Close();

                                    Result = false;

                                    // The last fallback looks for customer reservations that have
                                    // no environment assigned.
                                    SQLCommand.CommandText = "SELECT MIN(DATE_DEPARTURE) AS FIRST_DATE_DEPARTURE FROM ENVIRONMENT_CUSTOMERS WHERE ID_CUSTOMER=" + IDCustomer + " AND ID_ENVIRONMENT IS NULL  AND STATE<>'" + EnumToString.ReservationStateAsString(Enum.ReservationState.Canceled) + "';";

                                    SQLReader = SQLCommand.ExecuteReader();

                                    //Procedemos igual que en las anteriores consultas
                                    if (SQLReader.HasRows)
                                    {
                                        SQLReader.Read();

                                        if (!DBNull.Value.Equals(SQLReader["FIRST_DATE_DEPARTURE"]))
                                        {
                                            DepartureDate = Convert.ToDateTime(SQLReader["FIRST_DATE_DEPARTURE"], BIG.Static.BIG.ITCultureInfo());
                                            SQLReader.Close();
                                            Result = true;
                                        }
                                    }
                                }

                            }
                            // The reader and connection are closed on each branch; the finally
                            // block repeats this safely when they are already closed.
                            SQLReader.Close();
                            SQLConnection.Close();
                        }
                        #endregion
                    }
                    SQLReader.Close();
                    SQLConnection.Close();
                }
                #endregion

                return Result;
            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetDepartureDateByIDCustomerAndIDEnvironmentAndIDCard", erError.Message);

                Result = false;

                return Result;
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                    SQLReader.Close();

                if (SQLConnection != null && SQLConnection.State != System.Data.ConnectionState.Closed)
                    SQLConnection.Close();
            }
        }

        /// <summary>
        /// Check if the customer has a reservation in required state
        /// </summary>
        /// <param name="CustomerStaffID">Customer to search</param>
        /// <param name="ReservationState">State to search</param>
        /// <returns></returns>
        public bool CustomerHaveReservationByState(int CustomerStaffID, Enum.ReservationState ReservationState)
        {
            List<SelraLio> Reservations;

            // This assumes GetReservationByIDCustomerAndState always assigns a list; a null list
            // would throw here.
            GetReservationByIDCustomerAndState(CustomerStaffID, ReservationState, out Reservations);

            return (Reservations.Count > 0);

        }

        /// <summary>
        /// Get the last (maximum) departure date of the reservations asociated with a customer
        /// </summary>
        /// <param name="IDCustomer">Customer ID</param>
        /// <returns></returns>
        public DateTime GetMaxDepartureDateByIDCustomer(int IDCustomer)
        {
            //Devuelve el valor de DateTime.MinValue en caso de que no exista nada en el where
            DateTime DepartureDate = DateTime.MinValue;

            SqlConnection SQLConnection = new SqlConnection();
            SqlCommand SQLCommand;
            SqlDataReader SQLReader = null;

            try
            {
                #region Busqueda de la máxima fecha de departure asociada con un cliente

                //String de conexión del Query Manager
                SQLConnection.ConnectionString = _connectionString;

                SQLCommand = new SqlCommand();
                SQLCommand.Connection = SQLConnection;
                SQLCommand.CommandType = System.Data.CommandType.Text;

                SQLConnection.Open();

                //Consulta para extraer la última fecha de departure de la reserva
                SQLCommand.CommandText = "SELECT MAX(ENVIRONMENT_CUSTOMERS.DATE_DEPARTURE) AS MAX_DEPARTURE_DATE FROM ENVIRONMENT_CUSTOMERS WHERE ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = " + IDCustomer + " " +
                                            "AND (ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.Reserved) + "' " +
                                            " OR ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.Upper) + "' " +
                                            " OR ENVIRONMENT_CUSTOMERS.STATE = '" + EnumToString.ReservationStateAsString(Enum.ReservationState.Finished) + "')";

                SQLReader = SQLCommand.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    SQLReader.Read();

                    if (!DBNull.Value.Equals(SQLReader["MAX_DEPARTURE_DATE"]))
                    {
                        DepartureDate = Convert.ToDateTime(SQLReader["MAX_DEPARTURE_DATE"], BIG.Static.BIG.ITCultureInfo());
                    }
                }

                SQLReader.Close();

                SQLConnection.Close();


                #endregion

                return DepartureDate;
            }
            catch (Exception erError)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, this.GetType().Name, "GetMaxDepartureDateByIDCustomer", erError.Message);

                return DepartureDate;
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                    SQLReader.Close();

                if (SQLConnection != null && SQLConnection.State != System.Data.ConnectionState.Closed)
                    SQLConnection.Close();
            }
        }
    }
}
