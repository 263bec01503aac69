using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Linq;
using BIG.Static.Enum;
using BIG.Shared.Classes;
namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class BIGCalendarDB : BIGAbstractClassDB, IBIGCalendarDB
    {
        #region Private parameters

        private string description = "";
        private bool active = true;
        private string name = "";
        private int color = 0;
        private CalendarSystemDefined systemDefined;
        private Static.Enum.CalendarKind kind = Static.Enum.CalendarKind.Base;
        private string countryCode = "";
        private List<BIGCalendarDB> slaveCalendars = new List<BIGCalendarDB>();
        private List<BIGCalendarSerieDB> calendarSeries = new List<BIGCalendarSerieDB>();
        private List<BIGCalendarDay> days = new List<BIGCalendarDay>();

        #endregion

        #region previous parameters

        private string previous_description = "";
        private bool previous_active = true;
        private string previous_name = "";
        private int previous_color = 0;
        private Static.Enum.CalendarKind previous_kind = Static.Enum.CalendarKind.Base;
        private string previous_countryCode = "";
        private CalendarSystemDefined previous_systemDefined;

        #endregion

        #region public properties

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Color
        {
            get { return color; }
            set { color = value; }
        }
        public Static.Enum.CalendarSystemDefined SystemDefined
        {
            get { return systemDefined; }
            set { systemDefined = value; }
        }
        public Static.Enum.CalendarKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }
        public string CountryCode
        {
            get { return countryCode; }
            set { countryCode = value; }
        }
        public List<BIGCalendarDB> SlaveCalendars
        {
            get { return slaveCalendars; }
            set { slaveCalendars = value; }
        }
        public List<BIGCalendarSerieDB> CalendarSeries
        {
            get { return calendarSeries; }
            set { calendarSeries = value; }
        }
        public List<BIGCalendarDay> Days
        {
            get { return days; }
            set { days = value; }
        }
        #endregion

        public BIGCalendarDB() : base () { }
        public BIGCalendarDB(string DBConnectionString, bool TraceActive) : base(DBConnectionString, TraceActive) { }
        public BIGCalendarDB(ref Logger BIGLogger, string DBConnectionString, bool TraceActive) : base (ref BIGLogger, DBConnectionString, TraceActive) { }

        #region private object used for loking thread safely

        private object lockCalendarObject = new object();

        #endregion

        /// <summary>
        /// Aggiorna la varibili contententi i valori attualmente presenti nell'oggetto e le utilizzera per salvare evetuali cambiamenti
        /// </summary> 
        public override void UpdatePreviousValues()
        {
            previous_description = description;
            previous_active = active;
            previous_name = name;
            previous_color = color;
            previous_kind = kind;
            previous_countryCode = countryCode;
            previous_systemDefined = systemDefined;
        }

        /// <summary>
        /// Aggiunge le notes di trace su eventuali cambiamenti 
        /// </summary>
        /// <returns>Notes di trace</returns>
        /// 
        protected override string GetSaveChangesTraceNotes()
        {
            return GetSaveChangesTraceNotes(false);
        }
        /// <summary>
        /// With bTraceAll true every field is listed, as used on insert and delete. Otherwise only
        /// fields that differ from the values last saved are listed, and an empty result means
        /// nothing changed.
        /// </summary>
        protected string GetSaveChangesTraceNotes(bool bTraceAll)
        {
            string Notes = "";

            try
            {
                // Controllo stato degli attributi
                if (bTraceAll || previous_description != description) AddDifferenceToTraceNote("DESCRIPTION", previous_description, description, ref Notes);
                if (bTraceAll || previous_active != active) AddDifferenceToTraceNote("ACTIVE", previous_active, active, ref Notes);
                if (bTraceAll || previous_name != name) AddDifferenceToTraceNote("NAME", previous_name, name, ref Notes);
                if (bTraceAll || previous_color != color) AddDifferenceToTraceNote("COLOR", previous_color, color, ref Notes);
                if (bTraceAll || previous_kind != kind) AddDifferenceToTraceNote("KIND", previous_kind, kind, ref Notes);
                if (bTraceAll || previous_countryCode != countryCode) AddDifferenceToTraceNote("COUNTRY_CODE", previous_countryCode, countryCode, ref Notes);
                if (bTraceAll || previous_systemDefined != systemDefined) AddDifferenceToTraceNote("SYSTEM_DEFINED", previous_systemDefined, systemDefined, ref Notes);

            }
            catch (Exception exp)
            {
                // In caso di errore scrivo sul log di sistema
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetSaveChangesTraceNotes", exp.Message);
            }

            return Notes;
        }

        #region Trace functions

        /// <summary>
        /// Configura area e macrsezione di trace relative alla classe.
        /// </summary>
        protected override void SetTraceDetails()
        {
            // Definisco area e macrosezione di riferimento per questa classe
            traceArea = Static.Enum.BlackBox.Area.Tables;
            traceSection = Static.Enum.BlackBox.Section.BIG_Calendars;
            traceCategory = Static.Enum.BlackBox.Category.BIG_CALENDARS;
            traceSubCategory = Static.Enum.BlackBox.SubCategory.CALENDARS;
            traceTable = "CALENDARS";
        }

        /// <summary>
        /// Ottiene le parole chiave per il trace
        /// </summary>
        /// <returns>If the function succeeds, returned string otherwise empty string .</returns>
        protected override string GetTraceKeywords()
        {
            // The keywords are name and description joined by '|'.
            return name + "|" + description;
        }
        #endregion
        /// <summary>
        /// Aggiorna i dati della classe nel database
        /// </summary>
        /// <param name="CurrentUsernameEdit">Username che stà aggiornando il dato</param>
        /// <param name="ExceptionMessage">out, restituisce l'eventuale messaggio di errore </param>
        /// <returns></returns>
        public override bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage)
        {
            bool Result = false;
            SqlConnection cnDB = new SqlConnection();
            ExceptionMessage = "";

            try
            {
                cnDB.ConnectionString = this.connectionString;
                SqlCommand cmdDB = new SqlCommand();
                cmdDB.Connection = cnDB;
                cmdDB.CommandType = System.Data.CommandType.Text;
                cmdDB.Parameters.AddWithValue("@USERNAME", (object)CurrentUsernameEdit ?? "");
                cnDB.Open();

                if (ID == -1)
                {
                    // Creo un nuovo record
                    cmdDB.CommandText = "SET NOCOUNT ON; INSERT INTO CALENDARS(ACTIVE, NAME, DESCRIPTION, COLOR, SYSTEM_DEFINED, KIND, COUNTRY_CODE, " +
                        "USERNAME, [TIMESTAMP])" +
                        "VALUES(" + Static.Conversion.GetBitFromBoolean(active) + ",N'" + Static.Conversion.StrToSQL(name) + "',N'" + Static.Conversion.StrToSQL(description) + "'," +
                        color.ToString() + "," + ((int)systemDefined).ToString() + "," + ((int)kind).ToString() + ",'" + Static.Conversion.StrToSQL(countryCode) + "',@USERNAME, GETDATE()) SELECT SCOPE_IDENTITY() AS ANAID;";
                    // SCOPE_IDENTITY returns the identity created by this INSERT in this scope.
                    // SET NOCOUNT ON keeps the row count message from getting in the way of
                    // reading the scalar.
                    ID = Convert.ToInt32(cmdDB.ExecuteScalar());
                    Result = true;

                    // Trace 
                    if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.INSERT, cmdDB.CommandText, "New record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));
                }
                else
                {
                    // Get string delle modifiche effettuate
                    string Trace_Note = GetSaveChangesTraceNotes();

                    if (Trace_Note.Length > 0)
                    {
                        // Aggiorno il record
                        cmdDB.CommandText = "UPDATE CALENDARS SET DESCRIPTION=N'" + Static.Conversion.StrToSQL(description) + "', COLOR=" + color.ToString() + ", NAME=N'" + Static.Conversion.StrToSQL(name) + "', ACTIVE=" +
                                Static.Conversion.GetBitFromBoolean(active) +
                                ", SYSTEM_DEFINED=" + ((int)systemDefined).ToString() + ", KIND=" + ((int)kind).ToString() + ", COUNTRY_CODE='" + Static.Conversion.StrToSQL(countryCode) + "', " +
                                "USERNAME = @USERNAME, [TIMESTAMP] = GETDATE() WHERE ID=" + ID.ToString() + ";";
                        // The result is false if no row matched the ID, for example when the row
                        // was deleted elsewhere.
                        Result = cmdDB.ExecuteNonQuery() > 0;

                        // Trace 
                        if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.UPDATE, cmdDB.CommandText, Trace_Note);
                    }
                    else
                        Result = true;
                }

                // The previous values are refreshed only after a save with no error. The next call
                // then compares against what is now stored.
                UpdatePreviousValues();
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "SaveChanges", exp.Message);
                // Errors are returned through ExceptionMessage as well as logged, and the return
                // value is false.
                ExceptionMessage = exp.Message;
                Result = false;
            }
            finally
            {
                if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
            }

            return Result;
        }
        /// <summary>
        /// Rimuove il calendario dal database
        /// </summary>
        /// <param name="CurrentUsernameEdit">Username che stà cancellado il record</param>
        /// <returns></returns>
        public override bool Delete(string CurrentUsernameEdit)
        {
            bool Result = false;
            SqlConnection cnDB = new SqlConnection();

            try
            {
                cnDB.ConnectionString = this.connectionString;
                SqlCommand cmdDB = new SqlCommand();
                cmdDB.Connection = cnDB;
                cmdDB.CommandType = System.Data.CommandType.Text;
                cnDB.Open();

                // Calendari collegati
                cmdDB.CommandText = "DELETE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_MASTER=" + ID.ToString();
                cmdDB.ExecuteNonQuery();
                cmdDB.CommandText = "DELETE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_SLAVE=" + ID.ToString();
                cmdDB.ExecuteNonQuery();

                // Calendar series
                cmdDB.CommandText = "DELETE FROM CALENDARS_SERIES WHERE ID_CALENDAR=" + ID.ToString();
                cmdDB.ExecuteNonQuery();

                // Calendar days
                cmdDB.CommandText = "DELETE FROM CALENDARS_DAYS WHERE ID_CALENDAR=" + ID.ToString();
                cmdDB.ExecuteNonQuery();

                // Calendar
                cmdDB.CommandText = "DELETE FROM CALENDARS WHERE ID=" + ID.ToString();
                cmdDB.ExecuteNonQuery();

                // Aggiorno le colezioni della classe corrente
                if (slaveCalendars != null) slaveCalendars.Clear();
                if (calendarSeries != null) calendarSeries.Clear();
                if (days != null) days.Clear();

                // Trace 
                if (traceActive) SaveTrace(CurrentUsernameEdit, BIG.Static.Enum.BlackBox.Action.DELETE, cmdDB.CommandText, "Removed record ID = " + ID.ToString() + " " + GetSaveChangesTraceNotes(true));

                // Reset ID
                ID = -1;

                Result = true;
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "Delete", exp.Message);
                Result = false;
            }
            finally
            {
                if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
            }

            return Result;
        }
        /// <summary>
        /// Metodo che gestisce l'inclusione e esclusione di un giorno oltre a salvare le modifiche nel db
        /// </summary>
        /// <param name="Included">Indica Inclusione o Esclusione</param>
        /// <param name="Day">Giorno di cui fare inclusa o esclusione</param>
        /// <param name="Month">Mese di cui fare inclusa o esclusione</param>
        /// <param name="Year">Anno di cui fare inclusa o esclusione</param>
        /// <returns></returns>
        private bool MantainDay(bool Included, int Day, int Month, int Year)
        {
            bool Result = true;
            SqlConnection cnDB = new SqlConnection();

            try
            {
                cnDB.ConnectionString = this.connectionString;
                SqlCommand cmdDB = new SqlCommand();
                cmdDB.Connection = cnDB;
                cmdDB.CommandType = System.Data.CommandType.Text;
                cnDB.Open();


                if (Included)
                {
                    // The row is inserted only if none exists for the date. The UPDATE that
                    // follows then forces POSITIVE_NEGATIVE to 1, so an earlier exclusion row for
                    // the same date is turned into an inclusion rather than duplicated.
                    cmdDB.CommandText = "IF (SELECT COUNT(ID) FROM CALENDARS_DAYS WHERE ID_CALENDAR=" + ID.ToString() + " AND [DAY]=" + Day.ToString() + " AND [MONTH]=" + Month.ToString() + " AND [YEAR]=" + Year.ToString() + ") = 0 INSERT INTO CALENDARS_DAYS (ID_CALENDAR, [DAY], [MONTH], [YEAR], [POSITIVE_NEGATIVE]) VALUES (" + ID.ToString() + ", " + Day.ToString() + ", " + Month.ToString() + ", " + Year.ToString() + ", 1);";
                    cmdDB.ExecuteNonQuery();

                    cmdDB.CommandText = "UPDATE CALENDARS_DAYS SET POSITIVE_NEGATIVE = 1 WHERE ID_CALENDAR=" + ID.ToString() + " AND [DAY]=" + Day.ToString() + " AND [MONTH]=" + Month.ToString() + " AND [YEAR]=" + Year.ToString();
                    cmdDB.ExecuteNonQuery();

                    // Aggiungo il giorno incluso alla lista dei giorni
                    BIGCalendarDay newDay = new BIGCalendarDay();
                    newDay.Included = true;
                    newDay.Day = Day;
                    newDay.Month = Month;
                    newDay.Year = Year;
                    newDay.FromSingleDay = true;
                    newDay.FromSerie = false;
                    DayInList(true, newDay);
                }
                else
                {

                    int index = -1;
                    if (days.Count > 0)
                    {
                        index = days.FindIndex(delegate (BIGCalendarDay day) { return (day.Day == Day && day.Month == Month && day.Year == Year); });
                    }
                    // Guardo se il giorno nella lista appartiene ad una ricorrenza se appartiene inserisco l'esclusione altrimenti lo rimuovo
                    if (index > -1 && days[index].FromSerie)
                    {
                        for (int i = 0; i < days[index].Series.Count; i++)
                        {
                            cmdDB.CommandText = "IF (SELECT COUNT(ID) FROM CALENDARS_SERIES_EXCLUDED_DAYS WHERE ID_CALENDAR_SERIE=" + days[index].Series[i].ID.ToString() + " AND [DAY]=" + Day.ToString() + " AND [MONTH]=" + Month.ToString() + " AND [YEAR]=" + Year.ToString() + ") = 0 INSERT INTO CALENDARS_SERIES_EXCLUDED_DAYS (ID_CALENDAR_SERIE, [DAY], [MONTH], [YEAR]) VALUES (" + days[index].Series[i].ID.ToString() + ", " + Day.ToString() + ", " + Month.ToString() + ", " + Year.ToString() + ");";
                            cmdDB.ExecuteNonQuery();
                        }
                    }
                    else
                    {
                        cmdDB.CommandText = "DELETE FROM CALENDARS_DAYS WHERE ID_CALENDAR=" + ID.ToString() + " AND [DAY]=" + Day.ToString() + " AND [MONTH]=" + Month.ToString() + " AND [YEAR]=" + Year.ToString() + ";";
                        // If no inclusion row existed, a row with POSITIVE_NEGATIVE 0 is stored.
                        // LoadDaysByRange applies these rows last as explicit exclusions.
                        if (cmdDB.ExecuteNonQuery() == 0)
                        {
                            cmdDB.CommandText = "INSERT INTO CALENDARS_DAYS (ID_CALENDAR, [DAY], [MONTH], [YEAR], [POSITIVE_NEGATIVE]) VALUES (" + ID.ToString() + ", " + Day.ToString() + ", " + Month.ToString() + ", " + Year.ToString() + ", 0);";
                            cmdDB.ExecuteNonQuery();
                        }
                    }
                    // Rimuovo il giorno dalla lista dei giorni come progettato dalla funzione
                    if (index > -1)
                    {
                        days.RemoveAt(index);
                    }
                }

                Result = true;
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "MantainDay", exp.Message);
                Result = false;
            }
            finally
            {
                if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
            }

            return Result;
        }
        /// <summary>
        /// Metodo che include un giorno alla sua chiamata
        /// </summary>
        /// <param name="Day">Giorno da includere</param>
        /// <param name="Month">Mese da includere</param>
        /// <param name="Year">Anno da includere</param>
        /// <returns></returns>
        public bool IncludeDay(int Day, int Month, int Year)
        {
            return MantainDay(true, Day, Month, Year);
        }
        /// <summary>
        /// Metodo che esclude un giorno alla sua chiamata
        /// </summary>
        /// <param name="Day">Giorno da escludere</param>
        /// <param name="Month">Mese da escludere</param>
        /// <param name="Year">Anno da escludere</param>
        /// <returns></returns>
        public bool ExcludeDay(int Day, int Month, int Year)
        {
            return MantainDay(false, Day, Month, Year);
        }
        /// <summary>
        /// Metodo che ritorna il numero dei calendari slave
        /// </summary>
        /// <returns>Numero dei calendari slave se presenti, 0 se non ci sono calendari slave</returns>
        public int GetSlaveCalendarCount()
        {

            if (slaveCalendars != null)
                return slaveCalendars.Count;
            return 0;
        }
        /// <summary>
        /// Metodo che ritorna il calendario slave richiesto in base all'indice 
        /// </summary>
        /// <param name="Index">Indice del calendario slave</param>
        /// <returns>Slave calendar object</returns>
        public BIGCalendarDB GetSlaveCalendar(int Index)
        {
            if (slaveCalendars != null)
            {
                // Only the upper bound is checked. A negative Index reaches the list indexer.
                if (Index < slaveCalendars.Count)
                {
                    return slaveCalendars[Index];
                }
            }
            return null;
        }
        /// <summary>
        /// Rimuove lo slave calendar dal master calendar cancellando fisicamente la relazione dal db
        /// </summary>
        /// <param name="SlaveCalendarID">ID dello slave calendar da rimuovere</param>
        /// <returns>Valore booleano di corretta riuscita</returns>
        public bool RemoveSlaveCalendar(int SlaveCalendarID)
        {
            bool Result = true;

            int index = -1;
            if (slaveCalendars != null)
            {
                index = slaveCalendars.FindIndex(delegate (BIGCalendarDB calendar) { return (calendar.ID == SlaveCalendarID); });
            }
            else
            {
                slaveCalendars = new List<BIGCalendarDB>();
            }

            // rimuovo lo slave calendar
            if (index > -1)
            {
                SqlConnection cnDB = new SqlConnection();
                try
                {
                    cnDB.ConnectionString = this.connectionString;
                    SqlCommand cmdDB = new SqlCommand();
                    cmdDB.Connection = cnDB;
                    cmdDB.CommandType = System.Data.CommandType.Text;
                    cnDB.Open();
                    cmdDB.CommandText = "DELETE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_MASTER=" + ID.ToString() + " AND ID_CALENDAR_SLAVE=" + SlaveCalendarID.ToString() + ";";
                    cmdDB.ExecuteScalar();
                    cnDB.Close();

                    slaveCalendars.RemoveAt(index);
                }
                catch (Exception exp)
                {
                    if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "RemoveSlaveCalendar", exp.Message);
                    Result = false;
                }
                finally
                {
                    if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
                }

            }
            return Result;
        }
        /// <summary>
        /// Aggiunge lo slave calendar al master calendar scrivendo il db
        /// </summary>
        /// <param name="SlaveCalendar">Oggetto slave calendar da aggiungere</param>
        /// <returns>Valore booleano sull'esito dell'aggiunta</returns>
        public bool AddSlaveCalendar(BIGCalendarDB SlaveCalendar)
        {
            bool Result = true;

            int index = -1;
            if (slaveCalendars != null)
            {
                index = slaveCalendars.FindIndex(delegate (BIGCalendarDB calendar) { return (calendar.ID == SlaveCalendar.ID); });
            }
            else
            {
                slaveCalendars = new List<BIGCalendarDB>();
            }

            // Aggiungo lo slave calendar
            if (index < 0)
            {
                SqlConnection cnDB = new SqlConnection();
                try
                {
                    cnDB.ConnectionString = this.connectionString;
                    SqlCommand cmdDB = new SqlCommand();
                    cmdDB.Connection = cnDB;
                    cmdDB.CommandType = System.Data.CommandType.Text;
                    cnDB.Open();
                    cmdDB.CommandText = "INSERT INTO CALENDARS_CALENDARS (ID_CALENDAR_MASTER, ID_CALENDAR_SLAVE) VALUES (" + ID.ToString() + ", " + SlaveCalendar.ID.ToString() + ");";
                    cmdDB.ExecuteScalar();
                    cnDB.Close();

                    slaveCalendars.Add(SlaveCalendar);
                }
                catch (Exception exp)
                {
                    if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "AddSlaveCalendar", exp.Message);
                    Result = false;
                }
                finally
                {
                    if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
                }
            }

            return Result;
        }
        /// <summary>
        /// Rimuove lo slave calendar dal master calendar cancellando fisicamente la relazione dal db
        /// </summary>
        /// <param name="SlaveCalendar">SlaveCalendar da rimuovere</param>
        /// <returns>Valore booleano di corretta riuscita</returns>
        public bool RemoveSlaveCalendar(BIGCalendarDB SlaveCalendar)
        {
            return RemoveSlaveCalendar(SlaveCalendar.ID);
        }
        /// <summary>
        /// Metodo che rimuove tutti gli slave calendar dal master calendar
        /// </summary>
        /// <returns>Valore booleano sull'esito dell'operazione</returns>
        public bool RemoveAllSlaveCalendars()
        {
            bool Result = true;
            SqlConnection cnDB = new SqlConnection();
            try
            {
                cnDB.ConnectionString = this.connectionString;
                SqlCommand cmdDB = new SqlCommand();
                cmdDB.Connection = cnDB;
                cmdDB.CommandType = System.Data.CommandType.Text;
                cnDB.Open();
                cmdDB.CommandText = "DELETE FROM CALENDARS_CALENDARS WHERE ID_CALENDAR_MASTER=" + ID.ToString() + ";";
                cmdDB.ExecuteScalar();
                cnDB.Close();

                if (slaveCalendars != null) slaveCalendars.Clear();
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "RemoveAllSlaveCalendars", exp.Message);
                Result = false;
            }
            finally
            {
                if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
            }

            return Result;
        }
        /// <summary>
        /// Metodo che cerca ricorsivamente se in una catena di calendari master e slave esiste l'id del calendario dato
        /// </summary>
        /// <param name="MasterCalendar">Calendario che ipoteticamente contiene l'id</param>
        /// <param name="IDCalendar">Id da cercare</param>
        /// <returns>Valore booleano true se l'id esiste nella stuttura dei calendari</returns>
        private bool SlaveAlreadyPresent(BIGCalendarDB MasterCalendar, int IDCalendar)
        {
            bool alreadyPresent = false;
            if (MasterCalendar.SlaveCalendars != null && MasterCalendar.SlaveCalendars.Count > 0)
            {
                for (int i = 0; i < MasterCalendar.SlaveCalendars.Count; i++)
                {
                    if (MasterCalendar.SlaveCalendars[i].ID == IDCalendar)
                    {
                        alreadyPresent = true;
                        break;
                    }
                    else if (MasterCalendar.SlaveCalendars[i].SlaveCalendars != null && MasterCalendar.SlaveCalendars[i].SlaveCalendars.Count > 0)
                    {
                        alreadyPresent = SlaveAlreadyPresent(MasterCalendar.SlaveCalendars[i], IDCalendar);
                        if (alreadyPresent) break;
                    }
                }
            }
            return alreadyPresent;
        }
        /// <summary>
        /// Chiama la funzione SlaveAlreadyPresent
        /// </summary>
        /// <param name="IDCalendar">ID del calendario da cercare</param>
        /// <returns>Valore booleano true se l'id esiste nella stuttura dei calendari</returns>
        public bool SlaveCalendarAlreadyPresent(int IDCalendar)
        {
            bool alreadyPresent = false;
            if (slaveCalendars != null && slaveCalendars.Count > 0 )
            {
                // It returns false straight away when this calendar has no linked calendars.
                alreadyPresent = SlaveAlreadyPresent(this, IDCalendar);
            }
            return alreadyPresent;
        }
        /// <summary>
        /// Metodo che restituisce il numero delle serie di calendario
        /// </summary>
        /// <returns>Numero delle serie di calendario se presenti, 0 se non ci sono serie di calendario</returns>
        public int GetCalendarSeriesCount()
        {
            if (calendarSeries != null)
                return calendarSeries.Count;
            return 0;
        }
        /// <summary>
        /// Metodo che restituisce la serie di calendario richiesta in base all'indice
        /// </summary>
        /// <param name="Index">Indice del calendario serie</param>
        /// <returns>BIGCalendarSerieDB corrispondente all'indice, altrimenti null se l'indice non è valido o non ci sono serie di calendario</returns>
        public BIGCalendarSerieDB GetCalendarSerie(int Index)
        {
            if (calendarSeries != null)
            {
                if (Index < calendarSeries.Count)
                {
                    return calendarSeries[Index];
                }
            }
            return null;
        }
        /// <summary>
        /// Crea una nuova serie e la inserisce nel database
        /// </summary>
        /// <returns>Ritorna l'index della lista serie contenente la nuova serie di calendario</returns>
        public int AddNewCalendarSerie()
        {
            // The new series is saved at once with this calendar's ID, so it exists in the
            // database before it is returned. The returned value is its position in
            // CalendarSeries.
            BIGCalendarSerieDB BIGCalendarSerie = new BIGCalendarSerieDB(ref bigLogger, connectionString, traceActive);
            BIGCalendarSerie.IDCalendar = ID;
            BIGCalendarSerie.SaveChanges(usernameEdit);
            calendarSeries.Add(BIGCalendarSerie);
            return calendarSeries.Count - 1;
        }
        /// <summary>
        /// Rimuove una serie di calendario, richiamando la funzione di delete presente in BIGCalendarSerieDB
        /// </summary> 
        /// <param name="CurrentuserLogged">Currentuserlooged string che identifica lo user corrente che stà facendo la richiesta se serve nella classe chiamata</param>
        /// <param name="CalendarSerie">Oggetto BIGCalendarSerieDB da cancellare</param>
        public void RemoveCalendarSerie(string CurrentuserLogged, BIGCalendarSerieDB CalendarSerie)
        {
            RemoveCalendarSerie(CurrentuserLogged, CalendarSerie.ID);
        }
        /// <summary>
        /// Rimuove una serie di calendario, richiamando la funzione di delete presente in BIGCalendarSerieDB
        /// </summary>
        /// <param name="CurrentuserLogged">Currentuserlooged string che identifica lo user corrente che stà facendo la richiesta se serve nella classe chiamata</param> 
        /// <param name="IDCalendarSerie">ID della serie di calendario</param>
        public void RemoveCalendarSerie(string CurrentuserLogged, int IDCalendarSerie)
        {
            if (calendarSeries != null && calendarSeries.Count > 0)
            {
                int index = calendarSeries.FindIndex(delegate (BIGCalendarSerieDB calendarSerie) { return (calendarSerie.ID == IDCalendarSerie); });
                // An ID that is not found does nothing. The database delete runs before the entry
                // is removed from the list.
                if (index > -1)
                {
                    calendarSeries[index].Delete(CurrentuserLogged);
                    calendarSeries.RemoveAt(index);
                }
            }
        }
        /// <summary>
        /// Rimuove tutte serie di calendario, richiamando la funzione di delete presente in BIGCalendarSerieDB
        /// </summary> 
        /// <param name="CurrentuserLogged">Currentuserlooged string che identifica lo user corrente che stà facendo la richiesta se serve nella classe chiamata</param> 
        public void RemoveAllCalendarSeries(string CurrentuserLogged)
        {
            if (calendarSeries != null && calendarSeries.Count > 0)
            {
                // Iterating backwards keeps the remaining indexes valid while RemoveAt shrinks the
                // list.
                for (int i = calendarSeries.Count - 1; i >= 0; i--)
                {
                        calendarSeries[i].Delete(CurrentuserLogged);
                        calendarSeries.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Metodo che estrae i dati del giorno utilizzato dalle tabelle calendars_series e calenadrs_days
        /// </summary>
        /// <param name="Reader">SqlDatareader puntata l'oggetto da estrarre</param>
        /// <returns>Giorno del calendario</returns>
        private BIGCalendarDay CalendarDayData(ref SqlDataReader Reader)
        {
            BIGCalendarDay Day = new BIGCalendarDay();
            #region Calendar info
            if (!System.DBNull.Value.Equals(Reader["DAY"])) Day.Day = Convert.ToInt32(Reader["DAY"]);
            if (!System.DBNull.Value.Equals(Reader["MONTH"])) Day.Month = Convert.ToInt32(Reader["MONTH"]);
            if (!System.DBNull.Value.Equals(Reader["YEAR"])) Day.Year = Convert.ToInt32(Reader["YEAR"]);
            #endregion
            
            return Day;
        }

        /// <summary>
        /// Metodo usato per modificare la lista dei giorni secondo il concetto non fare doppioni ed esclusioni
        /// </summary>
        /// <param name="Include">Indica ho meno che devoda aggiungere il giorno nella lista includendolo</param>
        /// <param name="Day">Calendar day information</param>
        private void DayInList(bool Include, BIGCalendarDay Day)
        {
            int index = -1;
            if (days.Count > 0)
            {
                index = days.FindIndex(delegate (BIGCalendarDay day) { return (day.Day == Day.Day && day.Month == Day.Month && day.Year == Day.Year); });
            }
            if (Include)
            {
                if (index < 0)
                {
                    days.Add(Day);
                }
                else
                {
                    if (Day.FromSingleDay)
                    {
                        days[index].FromSingleDay = true;
                        days[index].Included = true;
                    }
                    if (Day.FromSerie)
                    {
                        days[index].FromSerie = true;
                        // A day coming from a series is expected to carry its series in Series[0].
                        // The series is recorded only once per date, even if the same series is
                        // applied again.
                        if (days[index].Series.FindIndex(delegate (BIGCalendarSerieDB serie) { return (serie.ID == Day.Series[0].ID); }) < 0)
                            days[index].Series.Add(Day.Series[0]);
                    }
                }
            }
            else
            {
                if (index > -1)
                {
                    // A non-series exclusion, from a single day or from the complement step, drops
                    // the date regardless of how it was added.
                    if (!Day.FromSerie)
                    {
                        days.RemoveAt(index);
                    }
                    else
                    {
                        int serieIndex = -1;
                        if (Day.Series.Count > 0)
                        {
                            serieIndex = days[index].Series.FindIndex(delegate (BIGCalendarSerieDB serie) { return (serie.ID == Day.Series[0].ID); });
                        }
                        else
                        {
                            // An excluding day with no series attached removes the series
                            // recorded last on the entry, if there is one.
                            serieIndex = days[index].Series.Count - 1;
                        }
                        if (serieIndex > -1)
                        {
                            days[index].Series.RemoveAt(serieIndex);
                            // The date is dropped once no series holds it, unless the entry was
                            // also included as a single day.
                            if (days[index].SeriesCount() == 0 && !days[index].FromSingleDay)
                            {
                                days.RemoveAt(index);
                            }
                        }
                        else if (!days[index].FromSingleDay)
                        {
                            days.RemoveAt(index);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Metodo che modifica la lista dei giorni in base alla query di ricerca specificata
        /// </summary>
        /// <param name="Include">Indica ho meno che devoda aggiungere il giorno nella lista includendolo</param>
        /// <param name="FromSerie">Indica ho meno che il giorno aggiunto viene da una serie</param>
        /// <param name="Query">Query di estrazione dei giorni</param>
        private bool GetCalendarDays(bool Include, bool FromSerie, string Query)
        {
            bool Result = false;
            SqlConnection cnDB = new SqlConnection();
            SqlCommand cmdDB;
            SqlDataReader readerDB = null;
            cnDB.ConnectionString = this.connectionString;
            cmdDB = new SqlCommand();
            cmdDB.Connection = cnDB;
            cmdDB.CommandType = System.Data.CommandType.Text;

            try
            {
                cnDB.Open();
                cmdDB.CommandText = Query;
                readerDB = cmdDB.ExecuteReader();

                if (readerDB.HasRows)
                {
                    while (readerDB.Read())
                    {
                        BIGCalendarDay tmp = CalendarDayData(ref readerDB);
                        tmp.Included = Include;
                        tmp.FromSerie = FromSerie;
                        // A day read here counts either as a series day or as a single day, never
                        // both.
                        tmp.FromSingleDay = !FromSerie;
                        DayInList(Include, tmp);
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }

                readerDB.Close();
                cnDB.Close();
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "GetCalendarDays QUERY='" + Query + "', exception: ", exp.Message);
                Result = false;
            }
            finally
            {
                if (readerDB != null && !readerDB.IsClosed) readerDB.Close();
                if (cnDB != null && cnDB.State != System.Data.ConnectionState.Closed) cnDB.Close();
            }

            return Result;
        }
        /// <summary>
        /// Metodo che restituisce il numero di giorni
        /// </summary>
        /// <returns>
        /// Numero dei giorni se presenti, 0 se non ci sono giorni
        /// </returns>
        public int GetDaysCount()
        {
            if (days != null)
                return days.Count;
            return 0;
        }
        /// <summary>
        /// Metodo che restituisce il giorno del calendario
        /// </summary>
        /// <param name="Index">Indice del giorno</param>
        /// <returns>Se l'indice è valido ritorna il BIGCalendarDay altrimenti null</returns>
        public BIGCalendarDay GetDay(int Index)
        {
            if (days != null)
            {
                if (Index < days.Count)
                {
                    return days[Index];
                }
            }
            return null;
        }
        /// <summary>
        /// Metodo che restituisce il giorno del calendario
        /// </summary>
        /// <param name="Day">Giorno</param>
        /// <param name="Month">Mese</param>
        /// <param name="Year">Anno</param>
        /// <returns>BIGCalendarDay se trova la corrispondenza nella lista altrimenti null</returns>
        public BIGCalendarDay GetDayByDate(int Day, int Month, int Year)
        {
            // The match goes through IsDayInCalendar. That may load the date from the database and
            // considers only included days.
            int index;
            if (IsDayInCalendar(new DateTime(Year, Month, Day), out index))
            {
                return days[index];
            }
            return null;
        }
        /// <summary>
        /// Metodo che carica dal database i giorni in base ai parametri inseriti
        /// </summary>
        /// <param name="FromMonth">Mese dal quale di vuole caricare i giorni</param>
        /// <param name="FromYear">Anno dal quale di vuole caricare i giorni</param>
        /// <param name="ToMonth">Mese fino a quale di vuole caricare i giorni</param>
        /// <param name="ToYear">Anno fino a quale di vuole caricare i giorni</param>
        /// <param name="ForceClearDays">Indica ho meno se il metodo deve ripulire la lista dei giorni da lstesso caricati in precedenza, attenzione anche i giorni che non sono presenti nell'intervallo richiesto verranno rimossi</param>
        public bool LoadDaysByRange(int FromMonth, int FromYear, int ToMonth, int ToYear, bool ForceClearDays)
        {
            // The month range is expanded to whole months, from day 1 of FromMonth to the last day
            // of ToMonth. For example, FromMonth 3 to ToMonth 5 covers day 1 of month 3 to day 31
            // of month 5. A February end month gives day 28 or 29, depending on the year.
            return LoadDaysByRange(new DateTime(FromYear, FromMonth, 1),new DateTime(ToYear, ToMonth, DateTime.DaysInMonth(ToYear, ToMonth)), ForceClearDays);
        }
        /// <summary>
        /// Metodo che carica dal database i giorni in base ai parametri inseriti
        /// </summary>
        /// <param name="FromDate">Data dalla quale di vuole caricare i giorni</param>
        /// <param name="ToDate">Data fino a quale di vuole caricare i giorni</param>
        /// <param name="ForceClearDays">Indica ho meno se il metodo deve ripulire la lista dei giorni da lstesso caricati in precedenza, attenzione anche i giorni che non sono presenti nell'intervallo richiesto verranno rimossi</param>
        public bool LoadDaysByRange(DateTime FromDate, DateTime ToDate, bool ForceClearDays)
        {
            bool Result = true;
            // Giorni unici
            if (days == null) days = new List<BIGCalendarDay>();
            // With ForceClearDays false, days loaded earlier stay in the list and the new range is
            // merged into them. DayInList prevents duplicate dates. With true, days outside the
            // requested range are lost as well.
            if (ForceClearDays && days != null) days.Clear();

            // The order of the steps below decides the result. Included single days come first,
            // then series days, then each series' own excluded days, then the master/slave
            // combination for the calendar kind. Excluded single days are applied last, so an
            // explicit exclusion on this calendar always wins over a day brought in by a series or
            // a linked calendar.
            try
            {
                // Aggiungo i giorni inclusi
                GetCalendarDays(true, false, "SELECT * FROM CALENDARS_DAYS WHERE ID_CALENDAR=" + ID.ToString() + " AND POSITIVE_NEGATIVE = 1 " +
                    " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) >= " + Static.Conversion.DateTimeToSQL(FromDate) +
                    " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) <= " + Static.Conversion.DateTimeToSQL(ToDate) + ";");

                // Aggiungo tutti giorni delle serie
                if (calendarSeries != null && calendarSeries.Count > 0)
                {
                    for (int i = 0; i < calendarSeries.Count; i++)
                    {
                        bool InvalidParams = false;
                        // Controllo se ci sono settaggi corretti per la serie, se weekday non impostato e repeatkind = weekday non esegui la query
                        if (calendarSeries[i].RepeatKind == Static.Enum.CalendarSerieRepeatKind.Weekday)
                        {
                            if (!calendarSeries[i].RepeatWeekDay_Monday &&
                                !calendarSeries[i].RepeatWeekDay_Tuesday &&
                                !calendarSeries[i].RepeatWeekDay_Wednesday &&
                                !calendarSeries[i].RepeatWeekDay_Thursday &&
                                !calendarSeries[i].RepeatWeekDay_Friday &&
                                !calendarSeries[i].RepeatWeekDay_Saturday &&
                                !calendarSeries[i].RepeatWeekDay_Sunday)
                            {
                                InvalidParams = true;
                            }
                        }

                        if (!InvalidParams)
                        {
                        List<BIGCalendarDay> series = calendarSeries[i].GetDaysByRange(FromDate, ToDate);
                            for (int j = 0; j < series.Count; j++)
                            DayInList(true, series[j]);
                        series.Clear();
                        }

                        // Escludo i giorni esclusi dalla serie
                        GetCalendarDays(false, true, "SELECT * FROM CALENDARS_SERIES_EXCLUDED_DAYS WHERE ID_CALENDAR_SERIE=" + calendarSeries[i].ID.ToString() +
                            " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) >= " + Static.Conversion.DateTimeToSQL(FromDate) +
                            " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) <= " + Static.Conversion.DateTimeToSQL(ToDate) + ";");
                    }
                }

                switch (kind)
                {
                    // Complementary uses only the first linked calendar. Any further linked
                    // calendars are ignored here.
                    case BIG.Static.Enum.CalendarKind.Complementary:
                        if (slaveCalendars != null)
                        {
                            if (slaveCalendars.Count > 0)
                            {
                                // Carico il calendario slave con le richieste di giorni all'interno dell'intervallo
                                slaveCalendars[0].LoadDaysByRange(FromDate, ToDate, true);

                                // Aggiungo tutti i giorni per rendere complementare il calendario, poi lo aggiorno con i suoi giorni
                                for (DateTime d = FromDate; d.CompareTo(ToDate) <= 0; d = d.AddDays(1))
                                {
                                    BIGCalendarDay tmp = new BIGCalendarDay();
                                    tmp.Day = d.Day;
                                    tmp.FromSingleDay = false ;
                                    tmp.FromSerie = false;
                                    tmp.Included = true;
                                    tmp.Month = d.Month;
                                    tmp.Year = d.Year;
                                    DayInList(true, tmp);
                                }

                                // Aggiorno i giorni inclusi alla liste globale TUTTI, negando la propieta inclusa trasformando tutti i giorni inclusi in giorni esclusi
                                for (int j = 0; j < slaveCalendars[0].Days.Count; j++)
                                {
                                    DayInList(!slaveCalendars[0].Days[j].Included, slaveCalendars[0].Days[j]);
                                }
                            }
                        }
                        break;
                    // Union adds every day of every linked calendar. DayInList merges dates that
                    // are already present, so a date shared by two calendars appears once.
                    case BIG.Static.Enum.CalendarKind.Union:
                        if (slaveCalendars != null && slaveCalendars.Count > 0)
                        {
                            for (int i = 0; i < slaveCalendars.Count; i++)
                            {
                                // Carico il calendario slave con le richieste di giorni all'interno dell'intervallo
                                slaveCalendars[i].LoadDaysByRange(FromDate, ToDate, true);

                                for (int j = 0; j < slaveCalendars[i].Days.Count; j++)
                                {
                                    DayInList(true, slaveCalendars[i].Days[j]);
                                }
                            }
                        }
                        break;
                    case BIG.Static.Enum.CalendarKind.Intersection:
                        if (slaveCalendars != null && slaveCalendars.Count > 0)
                        {

                            List<BIGCalendarDay> addedDays = new List<BIGCalendarDay>();

                            for (int i = 0; i < slaveCalendars.Count; i++)
                            {
                                slaveCalendars[i].LoadDaysByRange(FromDate, ToDate, true);

                                // Each linked list holds a date at most once, because it was built
                                // through DayInList. The number of occurrences of a date in
                                // addedDays therefore equals the number of linked calendars that
                                // contain it.
                                addedDays.AddRange(slaveCalendars[i].Days);
                            }

                            // Recupero i giorni presenti in tutti i calendari slave
                            foreach (BIGCalendarDay day in addedDays.Distinct(new BIGCalendarDay.Comparer()))
                            {
                                // A date is kept only if every linked calendar contains it. With 3
                                // linked calendars, a date found in 2 of them gives a count of 2,
                                // not 3, and is skipped.
                                if (addedDays.FindAll(delegate (BIGCalendarDay dd) { return (dd.Day == day.Day && dd.Month == day.Month && dd.Year == day.Year); }).Count == slaveCalendars.Count)
                                    DayInList(true, day);
                            }
                        }
                        break;
                }

                // Escludo tutti i giorni singoli rimuovendo il giorno o escludendolo logicamente
                GetCalendarDays(false, false, "SELECT * FROM CALENDARS_DAYS WHERE ID_CALENDAR = " + ID.ToString() + " AND POSITIVE_NEGATIVE = 0 " +
                    " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) >= " + Static.Conversion.DateTimeToSQL(FromDate) +
                    " AND CAST(CAST([YEAR] AS VARCHAR(4)) + RIGHT('0' + CAST([MONTH] AS VARCHAR(2)), 2) + RIGHT('0' + CAST([DAY] AS VARCHAR(2)), 2) AS DATETIME) <= " + Static.Conversion.DateTimeToSQL(ToDate) + ";");

                // Sorting happens once, after every step. DayInList appends new days at the end,
                // so the list is unsorted while it is being built.
                days.Sort();
            }
            catch (Exception exp)
            {
                if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "LoadDaysByRange (calendar ID = " + ID.ToString() + ") FromDate:" + FromDate.ToString() + ", ToDate:" + ToDate.ToString() + ", ForceClearDays:" + ForceClearDays.ToString(), exp.Message);
                Result = false;
            }
            return Result;
        }
        /// <summary>
        /// Metodo che controlla se il giorno del parametro è presente nel calendario
        /// </summary>
        /// <param name="Day">Giorno da controllare</param>
        /// <param name="Month">Mese da controllare</param>
        /// <param name="Year">Anno da controllare</param>
        /// <returns>Restituisce un booleano che identifica l'esito</returns>
        public bool IsDayInCalendar(int Day, int Month, int Year)
        {
            // Invalid parts, such as month 13 or day 31 in a 30-day month, make the DateTime
            // constructor throw before any lookup is made.
            return IsDayInCalendar(new DateTime(Year, Month, Day));
        }

        /// <summary>
        /// Metodo che controlla se il giorno del parametro è presente nel calendario
        /// </summary>
        /// <param name="Day">Giorno da controllare</param>
        /// <returns>Restituisce un booleano che identifica l'esito</returns>
        public bool IsDayInCalendar(DateTime Day)
        {
            int index;
            return IsDayInCalendar(Day, out index);
        }
        /// <summary>
        /// Metodo che controlla se il giorno del parametro è presente nel calendario
        /// </summary>
        /// <param name="Day">Giorno da controllare</param>
        /// <param name="Index">out Indice del giorno all'interno della lista giorni</param>
        /// <returns>Restituisce un booleano che identifica l'esito</returns>
        public bool IsDayInCalendar(DateTime Day, out int Index)
        {
            Index = -1;
            try
            {
                // metodo safe thread
                lock (lockCalendarObject)
                {
                    // Only entries with Included true count. A date present but not included is
                    // treated as absent.
                    if (days != null && days.Count > 0) Index = days.FindIndex(delegate (BIGCalendarDay day) { return (day.Day == Day.Day && day.Month == Day.Month && day.Year == Day.Year && day.Included); });
                if (days != null && Index < 0)
                {
                    // Recupero il giorno richiesto dal database
                    LoadDaysByRange(Day, Day, false);
                    if (days.Count > 0) Index = days.FindIndex(delegate (BIGCalendarDay day) { return (day.Day == Day.Day && day.Month == Day.Month && day.Year == Day.Year && day.Included); });
                    }
                }
            }
            catch (Exception exp)
            {
            if (bigLogger != null) bigLogger.Log(99, this.GetType().Name, "IsDayInCalendar (calendar ID = " + ID.ToString() + ") day : " + Day.ToString() + " | Index : " + Index.ToString(), exp.Message);
            }

            // Errors are logged and reported as false. Index is -1 in that case, unless the
            // exception came after a match had been found.
            return Index > -1;
        }
        /// <summary>
        /// Metodo che ritorna la prima data di calendario dopo la data richiesta
        /// </summary>
        /// <param name="ReferenceDay">Giorno dal quale si richiede la prima data disponibile di calendario</param>
        /// <returns> Restituisce un datetime corrispondete alla prima data disponibile di calendario, se non trovato ritorna DateTime.MinValue</returns>
        public DateTime GetFirstDayAfterDate(DateTime ReferenceDay)
        {
            DateTime ret = DateTime.MinValue;
            try
            {
                // Carico i giorni dell'intervallo richiesto
                LoadDaysByRange(ReferenceDay, ReferenceDay.AddYears(10), false);
                // The comparison is strict, so ReferenceDay itself is never returned even when it
                // is in the list.
                List<BIGCalendarDay> tmpDays = days.FindAll(delegate (BIGCalendarDay day) { return new DateTime(day.Year, day.Month, day.Day) > ReferenceDay; });
                if (tmpDays.Count > 0)
                {
                    ret = tmpDays.Min(a => new DateTime(a.Year, a.Month, a.Day));
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }
    }
}
