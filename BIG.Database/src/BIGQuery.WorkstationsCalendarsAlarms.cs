using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;



namespace BIG.Database

{
    /// <summary>
    /// Classe per tutte le QUERY del DB di Biglogics 
    /// </summary>
    public partial class BIGQuery
    {
        #region Workstations

        /// <summary>
        /// Restituisce un array di tutti i workstation quelli che soddisfano una generica query
        /// </summary>
        /// <param name="Query">Query completa da eseguire</param>
        /// <param name="Workstations">Workstations output</param>
        /// <returns>Vero se i workstation sono stati ottenuti con successo</returns>
        public bool GetWorkstationByQuery(string Query, out List<BIGWorkstationDB> Workstations)
        {
            // Runs Query verbatim and maps every row with WorkstationData. Returns false both when
            // the query fails and when it returns no rows, so false alone does not mean an error.
            // In both cases Workstations is an empty list, never null.
            bool returnValue = false;
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand
            {
                Connection = myConnection,
                CommandType = CommandType.Text,
            };

            Workstations = new List<BIGWorkstationDB>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = Query;

                myReader = myCommand.ExecuteReader();
                // An empty result is treated like a failure: the list stays empty and the method
                // returns false.
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        Workstations.Add(this.WorkstationData(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, together with the full query text. The
                // logger may be absent, in which case the failure is silent.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetWorkstationByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                // Covers the exception path. On success the reader and connection are already
                // closed, and these checks skip them.
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;

        }

        /// <summary>
        /// Restituisce un array di tutti i workstation della WHERE clause
        /// </summary>
        /// <param name="Where">Where clause da applicare ( esempio ID BETWEEN 1 AND 3)</param>
        /// <param name="Workstations">Workstations output</param>
        /// <returns>Vero se i workstation sono stati ottenuti con successo</returns>
        public bool GetWorkstationByWhereClause(string Where, out List<BIGWorkstationDB> Workstations)
        {
            // A null or empty Where selects the whole WORKSTATIONS table. Otherwise Where is
            // inserted verbatim after WHERE, so callers must escape any text values themselves, as
            // the ByName and ByPMSName wrappers do with Conversion.StrToSQL.
            if (Where != null && Where.Length > 0)
            {
                return GetWorkstationByQuery("SELECT * FROM WORKSTATIONS WHERE " + Where + ";", out Workstations);
            }
            else
            {
                return GetWorkstationByQuery("SELECT * FROM WORKSTATIONS;", out Workstations);
            }
        }

        /// <summary>
        /// Restituisce il workstation corrispondete con il nome fornito
        /// </summary>
        /// <param name="WorkstationName">Nome del workstation da ricercare</param>
        /// <param name="Workstation">Workstation in output</param>
        /// <returns>Vero se il workstation è stato correttamente ottenuto</returns>
        public bool GetWorkstationByName(string WorkstationName, out BIGWorkstationDB Workstation)
        {
            bool returnValue;
            List<BIGWorkstationDB> workstation;

            // The name is passed through Conversion.StrToSQL before it is placed between quotes.
            returnValue = GetWorkstationByWhereClause("BIG_WORKSTATION='" + Conversion.StrToSQL(WorkstationName) + "'", out workstation);
            // true guarantees at least one row, so index 0 exists. If several workstations share
            // the name, the first row the database returns is used.
            if (returnValue)
            {
                Workstation = workstation[0];
                return returnValue;
            }
            else
            {
                // On a failed query or no match, the out value is null rather than an empty
                // object.
                Workstation = null;
                return returnValue;
            }
        }

        /// <summary>
        /// Restituisce il workstation corrispondente al nome dichiarato in configurazione BigManager per il workstation lato PMS
        /// </summary>
        /// <param name="PMSWorkstationName">Nome Workstation PMS salvato nella configurazione DB BigManager</param>
        /// <param name="Workstations">Workstations di output</param>
        /// <returns>Vero se il workstation è stato correttamente ottenuto</returns>
        public bool GetWorkstationByPMSName(string PMSWorkstationName, out List<BIGWorkstationDB> Workstations)
        {
            // Unlike the lookups by name and ID, this returns every workstation mapped to the PMS
            // name, not just the first.
            return GetWorkstationByWhereClause("PMS_WORKSTATION='" + Conversion.StrToSQL(PMSWorkstationName) + "'", out Workstations);
        }

        /// <summary>
        /// Restituisce il workstation corrispondete con l'ID fornito
        /// </summary>
        /// <param name="ID">ID del workstation da cercare</param>
        /// <param name="Workstation">Workstation in output</param>
        /// <returns>Vero se il workstation è stato correttamente ottenuto</returns>
        public bool GetWorkstationByID(int ID, out BIGWorkstationDB Workstation)
        {
            bool returnValue;
            List<BIGWorkstationDB> Workstations;

            // The ID is an int, so it can be concatenated into the clause without escaping.
            returnValue = GetWorkstationByWhereClause("ID=" + ID.ToString(), out Workstations);
            if (returnValue)
            {
                Workstation = Workstations[0];
                return returnValue;
            }
            else
            {
                Workstation = null;
                return returnValue;
            }

        }

        /// <summary>
        /// Select the workstation linked to the given gateway
        /// </summary>
        /// <param name="InstanceGUID">InstanceGUID field of the GATEWAYS table to identify the actual gateway</param>
        /// <param name="Workstation">Output BIGWorkstationDB object</param>
        /// <returns></returns>
        public bool GetWorkstationByGateway(string InstanceGUID, out BIGWorkstationDB Workstation)
        {
            // Returns the first workstation linked to the gateway with this INSTANCEGUID. Other
            // matches are ignored. The return value is false for no match and for any exception.
            // Exceptions are not logged here.
            bool returnValue = true;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myReader = null;

            Workstation = null;

            try
            {
                SqlCommand myCommand = new SqlCommand();

                myConnection.ConnectionString = ConnectionString;

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();

                myCommand.CommandText = "SELECT WORKSTATIONS.* FROM WORKSTATIONS " +
                        "INNER JOIN WORKSTATIONS_GATEWAYS ON WORKSTATIONS_GATEWAYS.ID_BIG_WORKSTATION = WORKSTATIONS.ID " +
                        "INNER JOIN GATEWAYS ON WORKSTATIONS_GATEWAYS.ID_GATEWAY = GATEWAYS.ID " +
                        "WHERE [GATEWAYS].[INSTANCEGUID]='" + Conversion.StrToSQL(InstanceGUID) + "';";

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    // HasRows guarantees that this first Read succeeds. Any further rows from the
                    // joins are left unread.
                    myReader.Read();
                    Workstation = this.WorkstationData(ref myReader);

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception)
            {
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }

        #endregion

        #region PMS Requests & Client Actions

        /// <summary>
        /// Query per ottenere tutte le istanze delle PMS Request indirizzate ad un BIG Workstation
        /// </summary>
        /// <param name="IDWorkstationDB">ID del Workstation BIG</param>
        /// <param name="PMSRequests">Array delle PMS Request ricevute dal Workstation</param>
        /// <returns></returns>
        public bool GetPMSRequestToClientByBIGWorkstationID(int IDWorkstationDB, out List<BIGPMSRequestToClientDB> PMSRequests)
        {
            // Results are ordered by TIMESTAMP descending, so index 0 is the most recent request.
            // Returns false with an empty list when there are no requests or on error.
            bool returnValue = false;

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;

            PMSRequests = new List<BIGPMSRequestToClientDB>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = "SELECT * FROM PMS_REQUESTS_TO_CLIENT WHERE ID_WORKSTATION=" + IDWorkstationDB.ToString() + " ORDER BY TIMESTAMP DESC;";

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        PMSRequests.Add(this.PMSRequestToClientData(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetPMSRequestToClientByBIGWorkstationID IDWorkstationDB='" + IDWorkstationDB.ToString() + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Query per ottenere le istanze di tutte le azioni eseguite dal client in risposta ad una specifica PMSRequest
        /// </summary>
        /// <param name="RequestID">ID della PMS Request di cui devono essere ottenute le azioni eseguite</param>
        /// <param name="ClientActions">Array delle azioni eseguite dal Workstation in risposta alla PMS Request</param>
        /// <returns></returns>
        public bool GetPMSClientActionsByRequestID(int RequestID, out List<BIGPMSClientActionDB> ClientActions)
        {
            // Actions are ordered newest first by EXECUTION_TIMESTAMP. Returns false with an empty
            // list when the request has no actions or on error.
            bool returnValue = false;

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;

            ClientActions = new List<BIGPMSClientActionDB>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = "SELECT * FROM PMS_CLIENT_ACTIONS WHERE ID_PMS_REQUEST=" + RequestID.ToString() + " ORDER BY EXECUTION_TIMESTAMP DESC;";

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        ClientActions.Add(this.PMSClientActionData(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetPMSClientActionsByRequestID RequestID='" + RequestID.ToString() + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }

        #endregion

        #region Calendars

        /// <summary>
        /// Metodo timer che forza il reload giornaliero del vettore delle disponibilit&agrave; correnti per i calendari
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerReloadTodayIsIncalendar_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Fires once per scheduled interval. ReloadTodayInCalendar then reschedules itself, so
            // the timer acts as a daily one-shot rather than a fixed period.
            ReloadTodayInCalendar();
        }

        /// <summary>
        /// Metodo per il ricaricamento del vettore usato per identificare se la data odierna rientra in uno dei calendari configurati
        /// </summary>
        public void ReloadTodayInCalendar()
        {
            // Rebuilds the map from calendar ID to whether today falls in that calendar, then arms
            // the timer for shortly after the next midnight. An exception is logged and leaves the
            // timer stopped, since Start at the end is never reached.
            try
            {
                if (_bigLogger != null)_bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE, "ReloadTodayInCalendar started...");

                // Resetto l'intervallo successivo del timer
                if (timerReloadTodayIsIncalendar == null)
                {
                    // The handler is attached only when the timer is created, so repeated calls do
                    // not subscribe it more than once.
                    timerReloadTodayIsIncalendar = new System.Timers.Timer();
                    timerReloadTodayIsIncalendar.Elapsed += TimerReloadTodayIsIncalendar_Elapsed;
                }
                else
                {
                    // Stopping before the new Interval is set keeps a pending elapse from firing
                    // on the old schedule.
                    timerReloadTodayIsIncalendar.Stop();
                }
                if (todayIsIncalendar == null)
                {
                    todayIsIncalendar = new Dictionary<int, bool>();
                }
                // The dictionary is cleared and refilled in place. Readers holding the same
                // instance see it empty while the reload runs.
                todayIsIncalendar.Clear();
                // Key -1 always counts as in calendar. Calendar lookups for -1 therefore always
                // succeed.
                todayIsIncalendar.Add(-1, true);   // Se viene richiesto il calendario -1 lo cé sempre

                // Carico l'istanza di ogni calendario configurato
                if(GetCalendarsByWhereClause("ACTIVE = 1", out List<BIGCalendarDB> calendari))
                {
                    // Calcolo quali calendari hanno la data odierna come validità
                    for(int i = 0; i < calendari.Count; i++)
                    {
                        // Carico l'intervallo sufficiente
                        calendari[i].LoadDaysByRange(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), true);
                        // Inserisco valore nel vettore
                        todayIsIncalendar.Add(calendari[i].ID, calendari[i].IsDayInCalendar(DateTime.Today));
                    }
                }

                // RIlancio il timer 
                DateTime next_execution_date = new DateTime(DateTime.Today.AddDays(1).Year, DateTime.Today.AddDays(1).Month, DateTime.Today.AddDays(1).Day, 0, DEFAULT_REFRESH_DELAY, 0);

                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE, "ReloadTodayInCalendar ended, next execution will be at " + next_execution_date.ToShortDateString() + " - " + next_execution_date.ToShortTimeString());
                // Measured from DateTime.Now, so the delay shrinks as the day goes on and the next
                // run lands at the same clock time whenever this one ran.
                timerReloadTodayIsIncalendar.Interval = (next_execution_date - DateTime.Now).TotalMilliseconds;
                timerReloadTodayIsIncalendar.Start();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "ReloadTodayInCalendar, exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Metodo per il ricaricamento delle TimeSlots dei Calendari dal database
        /// </summary>
        public void ReloadTimeSlots()
        {
            // Replaces the in-memory time-slot cache with every row in the time-slot table.
            try
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE, "ReloadTimeSlots started...");

                // Reset dati di carica corrente
                if (this.timeSlots == null)
                {
                    this.timeSlots = new Dictionary<int, BIGTimeSlotDB>();
                }
                // The cache is cleared before loading. If the load fails, the cache stays empty
                // instead of keeping the old slots.
                this.timeSlots.Clear();

                // Carico i dati da DB
                GetTimeSlotsByWhereClause("", out List<BIGTimeSlotDB> timeSlots);
                // The return value is ignored. The out list is iterated directly, so on failure or
                // no rows the loop simply does nothing.
                for (int i = 0; i < timeSlots.Count; i++)
                {
                    // The indexer is used rather than Add, so a repeated ID overwrites the earlier
                    // slot instead of throwing.
                    this.timeSlots[timeSlots[i].ID] = timeSlots[i];
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null) _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "ReloadTimeSlots, exception: ", ex.Message);
            }
        }

        /// <summary>
        /// Metodo per ottenere l'elenco degli ID dei Calendari usati nelle regole identificate dall'ID passato come
        ///  parametro 
        /// </summary>
        /// <param name="IDBigLogic">ID della Regola di carica di cui si vuole conoscere l'elenco dei calendari utilizzati</param>
        /// <param name="CalendarIDs">Id dei calendari utilizzati da regola</param>
        /// <returns></returns>
        public bool GetCalendarIDsByIDBIGLogic(int IDBigLogic, out List<int> CalendarIDs)
        {
            // Reads only the link table, not CALENDARS, so it returns the IDs even of inactive
            // calendars. Returns false with an empty list when the rule uses no calendars.
            bool returnValue = false;

            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;

            CalendarIDs = new List<int>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = "SELECT ID_CALENDAR FROM BIGLOGICS_CALENDARS WHERE ID_BIGLOGIC=" + IDBigLogic.ToString();

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    // Inserisco i vari CalendarId utilizzati da questa regola
                    while (myReader.Read())
                    {
                        CalendarIDs.Add(Convert.ToInt32(myReader["ID_CALENDAR"]));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetCalendarIDsByIDBIGLogic IDBigLogic='" + IDBigLogic.ToString() + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }



        /// <summary>
        /// Restituisce un array di tutti i CALENDARS conformi con la query
        /// </summary>
        /// <param name="Query">Query completa da eseguire</param>
        /// <param name="Calendars">Array in output dei Calendari</param>
        /// <returns>VERO se i CALENDARS sono stati ottenuti correttamente</returns>
        public bool GetCalendarsByQuery(string Query, out List<BIGCalendarDB> Calendars)
        {
            // Same contract as GetWorkstationByQuery: Query runs verbatim, rows are mapped with
            // CalendarData, and false means either an error or zero rows.
            bool returnValue = false;
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand
            {
                Connection = myConnection,
                CommandType = CommandType.Text,
            };

            Calendars = new List<BIGCalendarDB>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = Query;

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        Calendars.Add(CalendarData(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetCalendarsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Metodo per controllare se un calendario è legato ad oggetti nel sistema
        /// </summary>
        /// <param name="IDCalendar">ID del calendario da controllare</param>
        /// <returns>VERO se il calendario è collegato ad altri elementi</returns>
        public bool CheckIfCalendarHasRelations(int IDCalendar)
        {
            // A calendar counts as linked if it is used by a valid card environment, a card area
            // with VALID > 0, or any rule. The checks run in that order and stop at the first
            // non-zero count.
            int rowsCount = 0;
            try
            {
                rowsCount = ExecuteScalarRequest("SELECT COUNT(*) FROM CARD_ENVIRONMENT WHERE VALID = 1 AND ID_CALENDAR = " + IDCalendar.ToString(), 30);
                if (rowsCount == 0)
                {
                    // CARD_AREA accepts any positive VALID value, while CARD_ENVIRONMENT accepts
                    // only 1.
                    rowsCount = ExecuteScalarRequest("SELECT COUNT(*) FROM CARD_AREA WHERE VALID > 0 AND ID_CALENDAR = " + IDCalendar.ToString(), 30);
                    if (rowsCount == 0)
                    {
                        rowsCount = ExecuteScalarRequest("SELECT COUNT(*) FROM BIGLOGICS_CALENDARS WHERE ID_CALENDAR = " + IDCalendar.ToString(), 30);
                    }
                }
            }
            catch (Exception ex)
            {
                // On an exception, rowsCount keeps the last value read. If the first query fails,
                // the result is false.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "CheckIfCalendarHasRelations IDCalendar='" + IDCalendar.ToString() + "', exception: ", ex.Message);
                }
            }

            return rowsCount > 0;
        }


        /// <summary>
        /// Restituisce un array di tutti i CALENDARS della WHERE clause
        /// </summary>
        /// <param name="Where">Where clause da applicare ( esempio ID BETWEEN 1 AND 3)</param>
        /// <param name="Calendars">Array in output dei Calendari</param>
        /// <returns>VERO se i CALENDARS sono stati ottenuti correttamente</returns>
        public bool GetCalendarsByWhereClause(string Where, out List<BIGCalendarDB> Calendars)
        {
            // A null or empty Where returns every calendar, including inactive ones. Where is
            // inserted verbatim.
            if (Where != null && Where.Length > 0)
            {
                return GetCalendarsByQuery("SELECT * FROM CALENDARS WHERE " + Where + ";", out Calendars);
            }
            else
            {
                return GetCalendarsByQuery("SELECT * FROM CALENDARS;", out Calendars);
            }
        }

        /// <summary>
        /// Restituisce i calendari che appartengono ad una specifica regola logica
        /// </summary>
        /// <param name="IDBIGLogic">ID della regola</param>
        /// <param name="Calendars">Calendars di output</param>
        /// <returns>Vero se i calendari sono stati ottenuti correttamente</returns>
        public bool GetCalendarsByIDBiglogic(int IDBIGLogic, out List<BIGCalendarDB> Calendars)
        {
            // Joins through BIGLOGICS_CALENDARS. A calendar linked to the rule more than once
            // appears once per link.
            return GetCalendarsByQuery("SELECT CALENDARS.* FROM CALENDARS " +
                " INNER JOIN [BIGLOGICS_CALENDARS] ON CALENDARS.ID=[BIGLOGICS_CALENDARS].ID_CALENDAR" +
                " WHERE ID_BIGLOGIC=" + IDBIGLogic.ToString() + ";", out Calendars);
        }

        /// <summary>
        /// Restituisce un calendario corrispondente alla ricerca ID
        /// </summary>
        /// <param name="ID">ID calendario desiderato</param>
        /// <param name="Calendar">Calendario in output</param>
        /// <returns>VERO se il calendario è stato correttamente selezionato</returns>
        public bool GetCalendarByID(int ID, out BIGCalendarDB Calendar)
        {
            bool returnValue;
            List<BIGCalendarDB> Calendars;

            returnValue = GetCalendarsByWhereClause("ID=" + ID.ToString(), out Calendars);
            if (returnValue)
            {
                // true guarantees at least one row, so index 0 exists.
                Calendar = Calendars[0];
                return returnValue;
            }
            else
            {
                Calendar = null;
                return returnValue;
            }
        }

        /// <summary>
        /// Restituisce un array di tutti i CALENDARS secondari all'oggetto specificato
        /// </summary>
        /// <param name="IDMaster">Se maggiore di 0 recupera i calendari secondari ad un master</param>
        /// <param name="SlaveCalendars">Array in output dei Calendari</param>
        /// <returns>VERO se i CALENDARS sono stati ottenuti correttamente</returns>
        public bool GetSlaveCalendarsByIDMaster(int IDMaster, out List<BIGCalendarDB> SlaveCalendars)
        {
            // Returns the slaves of IDMaster through CALENDARS_CALENDARS. IDMaster is used as
            // given, including zero or negative values.
            return GetCalendarsByQuery(
                "SELECT CALENDARS.* FROM CALENDARS " +
                " INNER JOIN CALENDARS_CALENDARS ON CALENDARS_CALENDARS.ID_CALENDAR_SLAVE=CALENDARS.ID " +
                " WHERE CALENDARS_CALENDARS.ID_CALENDAR_MASTER=" + IDMaster.ToString() + ";"
                , out SlaveCalendars);
        }

        /// <summary>
        /// Restituisce un array di tutte le CALENDARS_SERIES conformi con la query
        /// </summary>
        /// <param name="Query">Query completa da eseguire</param>
        /// <param name="CalendarSeries"></param>
        /// <returns></returns>
        public bool GetCalendarSeriesByQuery(string Query, out List<BIGCalendarSerieDB> CalendarSeries)
        {
            // Same contract as the other ByQuery methods, but rows are mapped with
            // CalendarSerieData.
            bool returnValue = false;
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myReader = null;

            myConnection.ConnectionString = _connectionString;

            myCommand = new SqlCommand
            {
                Connection = myConnection,
                CommandType = CommandType.Text,
            };

            CalendarSeries = new List<BIGCalendarSerieDB>();

            try
            {
                myConnection.Open();
                myCommand.CommandText = Query;

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        CalendarSeries.Add(this.CalendarSerieData(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetCalendarSeriesByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;

        }

        /// <summary>
        /// Restituisce un array di tutte le CALENDARS_SERIES della WHERE clause
        /// </summary>
        /// <param name="Where">Where clause da applicare (esempio un ID)</param>
        /// <param name="CalendarSeries"></param>
        /// <returns></returns>
        public bool GetCalendarSeriesByWhereClause(string Where, out List<BIGCalendarSerieDB> CalendarSeries)
        {
            // A null or empty Where returns all series of all calendars.
            if (Where != null && Where.Length > 0)
            {
                return GetCalendarSeriesByQuery("SELECT * FROM CALENDARS_SERIES WHERE " + Where + ";", out CalendarSeries);
            }
            else
            {
                return GetCalendarSeriesByQuery("SELECT * FROM CALENDARS_SERIES;", out CalendarSeries);
            }
        }

        /// <summary>
        /// Restituisce un vettore delle CalendarSeries appartenente ad uno specifico calendario.
        /// </summary>
        /// <param name="CalendarID">ID del calendario</param>
        /// <param name="CalendarSeries">Array di CalendarSeries di output</param>
        /// <returns>VERO se le calendar serie sono state appropriatamente ottenute</returns>
        public bool GetCalendarSeriesByIDCalendar(int CalendarID, out List<BIGCalendarSerieDB> CalendarSeries)
        {
            return GetCalendarSeriesByWhereClause("ID_CALENDAR=" + CalendarID.ToString(), out CalendarSeries);
        }

        /// <summary>
        /// Restituisce il calendar serie All'ID indicato
        /// </summary>
        /// <param name="ID">ID della calendar serie da cercare</param>
        /// <param name="CalendarSerie">Calendar series</param>
        /// <returns>VERO se la calendar serie è stata ottenuta</returns>
        public bool GetCalendarSerieByID(int ID, out BIGCalendarSerieDB CalendarSerie)
        {
            bool returnValue;
            List<BIGCalendarSerieDB> CalendarSeries;

            returnValue = GetCalendarSeriesByWhereClause("ID=" + ID.ToString(), out CalendarSeries);
            if (returnValue)
            {
                // true guarantees at least one row, so index 0 exists.
                CalendarSerie = CalendarSeries[0];
                return returnValue;
            }
            else
            {
                CalendarSerie = null;
                return returnValue;
            }
        }

        /// <summary>
        /// Metoto che esegue una clonazione di un calendario reinserendo i valori giornalieri e le serie
        /// </summary>
        /// <param name="SourceCalendarID">ID del calendario sorgente di cui creare una copia</param>
        /// <returns>Nuovo calendario creato</returns>
        public BIGCalendarDB CloneCalendar(int SourceCalendarID)
        {
            // Copies the calendar row, its slave links, its explicit days and its series to a new
            // ID. Returns the new calendar read back from the database, or null on any exception.
            BIGCalendarDB nuovoCalendario = null;
            SqlConnection myConnection = new SqlConnection();

            myConnection.ConnectionString = _connectionString;

            SqlCommand myCommand = new SqlCommand
            {
                Connection = myConnection,
                CommandType = CommandType.Text,
            };


            try
            {
                //Apro connessione
                myConnection.Open();

                // Creazione nuovo calendario
                myCommand.CommandText = "SET NOCOUNT ON; INSERT INTO CALENDARS(ACTIVE, NAME, DESCRIPTION, COLOR, SYSTEM_DEFINED, KIND, COUNTRY_CODE) " +
                    "SELECT ACTIVE, NAME, DESCRIPTION, COLOR, 0, KIND, COUNTRY_CODE FROM CALENDARS WHERE ID=" + SourceCalendarID.ToString() + "; SELECT SCOPE_IDENTITY() AS ANAID;";

                // If the source ID does not exist, nothing is inserted and SCOPE_IDENTITY is NULL.
                // Convert.ToInt32 then throws, and the method returns null before any child rows
                // are copied.
                int newID = Convert.ToInt32(myCommand.ExecuteScalar());

                // The child copies need newID, so they must run after the calendar insert. Each
                // step is a separate statement on the same open connection.
                myCommand.CommandText = "INSERT INTO CALENDARS_CALENDARS (ID_CALENDAR_MASTER, ID_CALENDAR_SLAVE) " +
                    "SELECT " + newID.ToString() + ",ID_CALENDAR_SLAVE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_MASTER=" + SourceCalendarID.ToString() + ";";
                myCommand.ExecuteNonQuery();

                // Only ID_CALENDAR and the date columns are copied. Any other CALENDARS_DAYS
                // columns take their defaults on the new rows.
                myCommand.CommandText = "INSERT INTO CALENDARS_DAYS (ID_CALENDAR,DAY,MONTH,YEAR) " +
                    "SELECT " + newID.ToString() + ",DAY,MONTH,YEAR FROM CALENDARS_DAYS WHERE ID_CALENDAR=" + SourceCalendarID.ToString() + ";";
                myCommand.ExecuteNonQuery();


                myCommand.CommandText = "INSERT INTO CALENDARS_SERIES(ID_CALENDAR,NAME,START_DATE,REPEAT_KIND,REPEAT_EVERY,REPEAT_END_KIND," +
                    "REPEAT_END_TIMES,REPEAT_END_DATE,REPEAT_WEEK_DAYS,REPEAT_MONTH_KIND) " +
                    "SELECT " + newID.ToString() + ",NAME,START_DATE,REPEAT_KIND,REPEAT_EVERY,REPEAT_END_KIND,REPEAT_END_TIMES,REPEAT_END_DATE,REPEAT_WEEK_DAYS,REPEAT_MONTH_KIND " +
                    "FROM CALENDARS_SERIES WHERE ID_CALENDAR=" + SourceCalendarID.ToString() + ";";
                myCommand.ExecuteNonQuery();


                // Ferimo connessione
                myConnection.Close();

                // Restituzione dell'oggetto appena creato
                GetCalendarByID(newID, out nuovoCalendario);
            }
            catch (Exception)
            {
                nuovoCalendario = null;
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return nuovoCalendario;
        }

        /// <summary>
        /// Metodo di salvataggio delle relazioni dei calendari relazionati ad un calendario specificato
        /// </summary>
        /// <param name="CalendarIDs">ID dei calendari secondari da relazionare con il master</param>
        /// <param name="userName">Username dell'operatore che effettua la modifica</param>
        /// <param name="idCalendar">ID Calendario padre</param>
        public void SaveCalendarSlave(string userName, int idCalendar, string CalendarIDs)
        {
            // Replaces every slave link of idCalendar with the IDs in CalendarIDs. All existing
            // links for the master are deleted first, so an empty string leaves the master with no
            // slaves.
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlTransaction myTransaction = null;

            try
            {

                myCommand = new SqlCommand();

                myConnection.ConnectionString = _connectionString;

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;

                myConnection.Open();

                // The delete and the inserts run in one transaction, so a failed insert leaves
                // the master's links as they were.
                myTransaction = myConnection.BeginTransaction();
                myCommand.Transaction = myTransaction;
                myCommand.CommandText = "DELETE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_MASTER = " + idCalendar.ToString();
                myCommand.ExecuteNonQuery();

                // For example, "2|3|7|" splits into "2", "3", "7" and a trailing empty string. The
                // Length check skips that empty entry and any doubled separator.
                var lstPMS = CalendarIDs.Split('|');

                // CalendarIDs è una stringa formattata come 2|3|7|
                for (int i = 0; i <= lstPMS.GetUpperBound(0); i++)
                {
                    if (lstPMS[i].Length > 0)
                    {
                        // The IF COUNT guard makes a repeated ID in the list, such as "2|2|",
                        // produce a single link instead of a duplicate row.
                        myCommand.CommandText = "IF (SELECT COUNT(ID) FROM CALENDARS_CALENDARS WHERE [ID_CALENDAR_MASTER]=" + idCalendar.ToString() + " AND [ID_CALENDAR_SLAVE]=@ID_SLAVE) = 0 " +
                            "INSERT INTO CALENDARS_CALENDARS ([ID_CALENDAR_MASTER], [ID_CALENDAR_SLAVE], [USERNAME], [TIMESTAMP]) VALUES (" +
                            idCalendar.ToString() + ", @ID_SLAVE, @USERNAME, GETDATE());";
                        // Parameters are cleared on every pass because the same command object is
                        // reused for each ID.
                        myCommand.Parameters.Clear();
                        myCommand.Parameters.AddWithValue("@ID_SLAVE", lstPMS[i]);
                        // A null userName is stored as an empty string.
                        myCommand.Parameters.AddWithValue("@USERNAME", (object)userName ?? string.Empty);
                        myCommand.ExecuteNonQuery();
                    }
                }

                myTransaction.Commit();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (myTransaction != null && myTransaction.Connection != null)
                {
                    myTransaction.Rollback();
                }
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "SaveLogicScenariosRelation, exception: ", ex.Message);
                }
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }
        }

        #endregion

        #region Alarms
        /// <summary>
        /// Active == Solved, whether both true or both false, returns every alarm without a state
        /// filter. Active alone returns states below SOLVED, and Solved alone returns exactly
        /// SOLVED. Results are newest first. Returns false with an empty list when nothing matches
        /// or on error.
        /// </summary>
        public bool GetAlarms(bool Active, bool Solved, out List<BIGAlarm> Alarms)
        {
            bool returnValue = false;

            SqlConnection myConnection = new SqlConnection();
            SqlDataReader myReader = null;

            Alarms = new List<BIGAlarm>();

            try
            {
                Alarms.Clear();

                SqlCommand myCommand = new SqlCommand();

                myConnection.ConnectionString = _connectionString;

                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();

                string strWhrInternal = "";


                if (Active == Solved)
                {
                    // Restituivo tutti, non devo applicare filtri
                    strWhrInternal = "";
                }
                else
                {
                    // Each fragment starts with AND because it is appended after the fixed WHERE
                    // KIND condition.
                    if (Active)
                    {
                        strWhrInternal = strWhrInternal + " AND [STATE]<" + ((int)global::BIG.Static.Enum.BIGLogicLogState.SOLVED).ToString();
                    }
                    if (Solved)
                    {
                        strWhrInternal = strWhrInternal + " AND [STATE]=" + ((int)global::BIG.Static.Enum.BIGLogicLogState.SOLVED).ToString();
                    }
                }


                // LEFT joins keep alarms whose environment, alarm type or image is missing, with
                // NULL in those columns.
                myCommand.CommandText = "SELECT BIGLOGICS_LOG.ID,[IMAGE],BIGLOGICS_LOG.[TIMESTAMP],[DESCRIPTION_ENVIRONMENT],BIGLOGICS_LOG.[DESCRIPTION],TIMESTAMP_SOLUTION,PCNAME,NOTES,BIGLOGICS_LOG.USERNAME FROM BIGLOGICS_LOG" +
                    " LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID=BIGLOGICS_LOG.ID_ENVIRONMENT" +
                    " LEFT OUTER JOIN TYPE_ALARM ON TYPE_ALARM.ID=BIGLOGICS_LOG.ID_TYPEALARM" +
                    " LEFT OUTER JOIN IMAGES ON IMAGES.ID=TYPE_ALARM.ID_IMAGEON" +
                    " WHERE KIND=" + ((int)global::BIG.Static.Enum.BIGLogicLogKind.ALARM).ToString()
                    + " " + strWhrInternal +
                    " ORDER BY BIGLOGICS_LOG.[TIMESTAMP] DESC";

                myReader = myCommand.ExecuteReader();
                if (myReader.HasRows)
                {
                    while (myReader.Read())
                    {
                        Alarms.Add(new BIGAlarm(ref myReader));
                    }

                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
                myReader.Close();
                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetAlarms Active='" + Active.ToString() + "', Solved='" + Solved.ToString() + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Metodo per ottenere il testo del messaggio da inviare n caso di notifica allarme
        /// </summary>
        /// <param name="ObjectKind">Inform che indica come la notifica è stata generata</param>
        /// <param name="ID_BIGLogic">ID della regola che ha generato l'allarme</param>
        /// <param name="ID_TypeAlarm">ID della tipologia di allarme</param>
        /// <param name="ID_Environment">ID dell'ambiente </param>
        /// <param name="SolutionNotes">Note di risoluzione in caso di notifica SOLVED</param>
        /// <returns>Testo da inviare nella mail di notifica allarme al cliente</returns>
        public string GetMailMessageForAlarmNotification(NotificationObjectKind ObjectKind, int ID_BIGLogic, int ID_TypeAlarm, int ID_Environment, string SolutionNotes)
        {
            // Builds the notification body as CRLF-separated sections. Each section is a header
            // line, a value, and a blank line. An unknown alarm type gives an empty string.
            string mailText = "";

            string language = "it-IT";
            // English is chosen if any setting with a user ID has a DefaultLanguage value
            // containing "en". Otherwise Italian is used. Every later language.Contains("it") test
            // follows from this choice.
            if (Convert.ToInt32(GetScalarRequestValue("SELECT COUNT(ID) FROM [SETTINGS] WHERE ISNULL(ID_USER,0)>0 AND Name='DefaultLanguage' AND Value LIKE '%en%'")) > 0)
            {
                language = "en-EN";
            }

            Database.Classes.Web.BIGAlarmType alarmType = WWW_GetAlarmTypeByID(ID_TypeAlarm, language);
            if (alarmType != null)
            {
                // The environment section appears only for a positive ID. Its text is the room
                // number and custom description joined by a space and trimmed.
                if (ID_Environment > 0)
                {
                    if (language.Contains("it"))
                    {
                        mailText += "AMBIENTE:\r\n";
                    }
                    else
                    {
                        mailText += "ENVIRONMENT:\r\n";
                    }
                    mailText += GetScalarRequestValue("SELECT N_ROOM + ' ' + CUSTOM_DESCRIPTION FROM ENVIRONMENT WHERE ID=" + ID_Environment.ToString()).Trim();
                    mailText += "\r\n\r\n";
                }

                if (alarmType.Description.Length > 0)
                {
                    if (language.Contains("it"))
                    {
                        mailText += "TIPO ALLARME:\r\n";
                    }
                    else
                    {
                        mailText += "ALARM KIND:\r\n";
                    }
                    mailText += alarmType.Description;
                    mailText += "\r\n\r\n";
                }


                // The level section is always written, unlike the optional sections around it.
                if (language.Contains("it"))
                {
                    mailText += "LIVELLO:\r\n";
                }
                else
                {
                    mailText += "LEVEL:\r\n";
                }
                mailText += alarmType.Priority.ToString();
                mailText += "\r\n\r\n";


                if (alarmType.MessageNotEmpty.Length > 0)
                {
                    if (language.Contains("it"))
                    {
                        mailText += "MESSAGGIO DI ALLARME:\r\n";
                    }
                    else
                    {
                        mailText += "ALARM MESSAGE:\r\n";
                    }
                    mailText += alarmType.MessageNotEmpty;
                    mailText += "\r\n\r\n";
                }

                if (alarmType.SolutionProposedNotEmpty.Length > 0)
                {
                    if (language.Contains("it"))
                    {
                        mailText += "SOLUZIONE PROPOSTA:\r\n";
                    }
                    else
                    {
                        mailText += "PROPOSED SOLUTION:\r\n";
                    }
                    mailText += alarmType.SolutionProposedNotEmpty;
                    mailText += "\r\n\r\n";
                }

                // Adopted-solution notes appear only in solution notifications and only when
                // non-empty. SolutionNotes is dereferenced only for that kind.
                if (ObjectKind == NotificationObjectKind.ALARM_SOLUTION && SolutionNotes.Length > 0)
                {
                    if (language.Contains("it"))
                    {
                        mailText += "SOLUZIONE ADOTTATA:\r\n";
                    }
                    else
                    {
                        mailText += "ADOPTED SOLUTION:\r\n";
                    }
                    mailText += SolutionNotes;
                    mailText += "\r\n\r\n";
                }
            }

            return mailText;
        }
        #endregion

        #region Data tables

        /// <summary>
        /// Metodo per ottenere values da QUERY generica.
        /// </summary>
        /// <param name="Connection">Connessione aperta da utilizzare</param>
        /// <param name="Query">Query da eseguire</param>
        /// <param name="dataTable">Tabella di valori in output</param>
        /// <returns>VERO se la query è andata correttamente a buon fine</returns>
        public bool GetGenericDataTableFromQuery(ref SqlConnection Connection, string Query, out DataTable dataTable)
        {
            // Uses the caller's open connection and leaves it open. Closing it is the caller's
            // job. An empty result still returns true with an empty table.
            bool returnValue = false;
            
            SqlDataReader myReader = null;

            dataTable = new DataTable();

            try
            {
                SqlCommand myCommand = new SqlCommand
                {
                    Connection = Connection,
                    CommandType = CommandType.Text,
                };

                myCommand.CommandText = Query;

                myReader = myCommand.ExecuteReader();
                // Load consumes the reader, so Close afterwards is harmless and the finally block
                // skips it.
                dataTable.Load(myReader);

                returnValue = true;
                myReader.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetGenericArrayFromQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myReader != null && !myReader.IsClosed)
                {
                    myReader.Close();
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Metodo per ottenere values da QUERY generica.
        /// </summary>
        /// <param name="Query">Query da eseguire</param>
        /// <param name="dataTable">Tabella di valori in output</param>
        /// <returns>VERO se la query è andata correttamente a buon fine</returns>
        public bool GetGenericDataTableFromQuery(string Query, out DataTable dataTable)
        {
            // Opens a connection just for this query and always closes it, delegating the read to
            // the overload above.
            bool returnValue = false;
            SqlConnection myConnection = new SqlConnection();

            dataTable = new DataTable();

            try
            {
                myConnection.ConnectionString = _connectionString;
                myConnection.Open();

                returnValue= GetGenericDataTableFromQuery(ref myConnection, Query, out dataTable);

                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetGenericArrayFromQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                returnValue = false;
            }
            finally
            {
                if (myConnection != null && myConnection.State == ConnectionState.Open)
                {
                    myConnection.Close();
                }
            }

            return returnValue;
        }

        #endregion
    }
}
