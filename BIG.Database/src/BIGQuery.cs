/*
 * Reads two flags from the database's SETTINGS table whenever a connection string is supplied, and
 * keeps a logger that every method checks for null before use. Device identification runs against
 * an in-memory known-device list: the Get* methods filter it, the IDKnowDevice overloads search
 * it, and each overload returns ID 4 when nothing matches. InsertDefaultRecords seeds Sunday and
 * Saturday calendars, plus per-nation holiday and pre-holiday calendars read from a resource text,
 * over one open connection and only if no such calendars exist. Address2Address resolves addresses
 * through the AddressManager cache and fills it from the database on a miss.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Database.DataManager;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Timers;

namespace BIG.Database
{
    /// <summary>
    /// Questa classe gestisce le principali operazioni di lettura/manipolazione del database BIG
    /// </summary>
    public partial class BIGQuery
    {
        #region proprietà pubbliche

        /// <summary>
        /// Only the third constructor sets this flag. The ConnectionString setter checks it later
        /// to decide whether to reload the known devices.
        /// </summary>
        private bool loadKnownDevices = true;

        /// <summary>
        /// Connessione al database
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                // Assigning the same string again does nothing, so the settings are not re-read
                // and the devices are not reloaded.
                if (_connectionString != value)
                {
                    _connectionString = value;
                    // An empty string skips both settings reads. The device reload below sits
                    // outside this check, so it still runs when loadKnownDevices is true.
                    if (_connectionString.Length > 0)
                    {
                        // Looks up the row whose NAME is TraceActive in the SETTINGS table and
                        // reads its VALUE column as a bool.
                        traceActive = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "TraceActive", "VALUE", false, true);
                        useCryptographyOncustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", true, true);
                    }
                    if (loadKnownDevices)
                        LoadKnownDevice(true, false);
                }
            }
        }

        /// <summary>
        /// flag per attivare la traccia di debug
        /// </summary>
        public bool TraceActive
        {
            // Returns the cached field. The database is read again only when the connection string
            // changes.
            get { return traceActive; }
            set
            {
                traceActive = value;
                // Persists the flag as bool.ToString() text ("True"/"False") into the SETTINGS
                // row, so ConnectionString must already point at the database.
                BIG.Static.DB.SetDatabaseParameter(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "TraceActive", "VALUE", traceActive.ToString());
            }
        }

        /// <summary>
        /// Unlike TraceActive, the setter only changes the in-memory field and writes nothing back
        /// to SETTINGS.
        /// </summary>
        public bool UseCryptographyOncustomerStaffData
        {
            get { return useCryptographyOncustomerStaffData; }
            set { useCryptographyOncustomerStaffData = value; }
        }

        /// <summary>
        /// identificativo dell'utente attualmente connesso al sistema di gestione
        /// </summary>
        public int CurrentUserID
        {
            // Starts at -1 (see the field) until a caller assigns a user.
            get { return currentUserID; }
            set { currentUserID = value; }
        }

        public int IDUnknownDevice
        {
            get
            {
                // Looks for the entry whose family and manufacturer system are both Unknown.
                // Without one, the same literal 4 that the IDKnowDevice overloads use is returned.
                int index = listKnownDevice.FindIndex(kd => kd.DeviceFamily == BIG.Static.Enum.DeviceFamily.Unknown && kd.ManufacturerSystem == BIG.Static.Enum.ManufacturerSystem.Unknown);
                if (index > -1)
                    return listKnownDevice[index].ID;
                return 4; //4 = unknown device
            }
        }

        #endregion proprietà pubbliche

        #region constanti

        /// <summary>
        /// Besides any delay use, ChangeLanguageToUserAddress and Address2Address pass this as the
        /// first Log argument where the other methods pass 99.
        /// </summary>
        protected const int DEFAULT_REFRESH_DELAY = 10;

        #endregion constanti

        #region variabili private

        //dichiarazione della variabile per l'accesso al database
        private Logger _bigLogger = null;

        //dichiarazione della variabile per la stringa di connessione
        private string _connectionString = "";

        //flag di attivazione 
        private bool traceActive = false;

        /// <summary>
        /// Defaults to true when the connection string is empty and the SETTINGS read is skipped.
        /// </summary>
        private bool useCryptographyOncustomerStaffData = true;

        private int currentUserID = -1;

        //timer per ricaricare l'elenco delle date in cui si trova l'impianto in calendario
        private Timer timerReloadTodayIsIncalendar;

        //dizionario per tenere le informazioni dei vari valori in calendario
        private Dictionary<int, bool> todayIsIncalendar;

        //contenitore per tutte le fasce orare
        private Dictionary<int, BIGTimeSlotDB> timeSlots;

        //elenco dei dispositivi conosciuti
        private List<BIGKnownDeviceDB> listKnownDevice;

        //libreria per i numeri di telefono
        private PhoneNumbers.PhoneNumberUtil phoneUtil = PhoneNumbers.PhoneNumberUtil.GetInstance();

        private object someListLock = new BIGCustomerStaffDB();

        private int _idCisaLock = int.MinValue;

        #endregion variabili private

        #region variabili pubbliche

        #endregion variabili pubbliche

        #region eventi pubblici

        public event AddressWriteDelegate OnAddressRequestToWrite;

        #endregion eventi pubblici

        #region proprietà statiche pubbliche

        private IMelvetoDeviceRecognizer _deviceRecognizer;

        public IMelvetoDeviceRecognizer DeviceRecognizer
        {
            get { return this._deviceRecognizer; }
        }

        #endregion proprietà statiche pubbliche

        #region costruttori

        //il BIGLogger deve essere configurato prima di richiamare questo metodo

        public BIGQuery(string DBConnectionString)
        {
            // This constructor never loads known devices. The list is filled only if
            // ConnectionString is later changed to a different value, because loadKnownDevices
            // keeps its default of true.
            _bigLogger = null;
            _connectionString = DBConnectionString;
            if (_connectionString.Length > 0)
            {
                traceActive = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "TraceActive", "VALUE", false, true);
                useCryptographyOncustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", true, true);
            }
        }

        /// <summary>
        /// Loads the known devices right away, but only for a non-empty connection string.
        /// </summary>
        public BIGQuery(ref Logger BIGLogger, string DBConnectionString)
        {
            _bigLogger = BIGLogger;
            _connectionString = DBConnectionString;
            if (_connectionString.Length > 0)
            {
                traceActive = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "TraceActive", "VALUE", false, true);
                useCryptographyOncustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", true, true);
                LoadKnownDevice(true, false);
            }
        }

        /// <summary>
        /// The flag is stored so that later ConnectionString changes also honour it, not just this
        /// constructor.
        /// </summary>
        public BIGQuery(ref Logger BIGLogger, string DBConnectionString, bool LoadKnownDevices)
        {
            _bigLogger = BIGLogger;
            _connectionString = DBConnectionString;
            loadKnownDevices = LoadKnownDevices;
            if (_connectionString.Length > 0)
            {
                traceActive = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "TraceActive", "VALUE", false, true);
                useCryptographyOncustomerStaffData = BIG.Static.DB.GetDatabaseParameterAsBool(_connectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", true, true);
                if (LoadKnownDevices)
                    LoadKnownDevice(true, false);
            }
        }

        #endregion costruttori

        #region metodi pubblici

        //aggiornamento
        #region impianti

        #endregion aggiornamento

        public List<BIGKnownDeviceDB> GetAllKnownDevices()
        {
            // FindAll returns a new list, so adding or removing items in the result leaves the
            // cached list unchanged.
            return listKnownDevice.FindAll(kd => true);
        }

        public List<BIGKnownDeviceDB> GetKnownDevicesIDByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem)
        {
            return listKnownDevice.FindAll(kd => kd.ManufacturerSystem == ManufacturerSystem);
        }

        public List<BIGKnownDeviceDB> GetKnownDevicesByGatewayKind(BIG.Static.Enum.GatewayKind gatewayKind)
        {
            return listKnownDevice.FindAll(kd => kd.GatewayKind == gatewayKind);
        }

        public List<BIGKnownDeviceDB> GetVirtualKnownDevices()
        {
            return listKnownDevice.FindAll(kd => kd.Virtual == true);
        }

        public List<BIGKnownDeviceDB> GetKnownDevicesIDByManufacturerSystemAndDeviceFamily(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, BIG.Static.Enum.DeviceFamily DeviceFamily)
        {
            return listKnownDevice.FindAll(kd => kd.ManufacturerSystem == ManufacturerSystem && kd.DeviceFamily == DeviceFamily);
        }

        public int IDKnowDevice(string Manufacturer, BIG.Static.Enum.DeviceFamily DeviceFamily, BIG.Static.Enum.ManufacturerSystem ManufacturerSystem)
        {
            // Manufacturer is compared case-insensitively by upper-casing both sides. FindIndex
            // returns the first match in list order.
            int index = listKnownDevice.FindIndex(kd => kd.DeviceFamily == DeviceFamily && kd.ManufacturerSystem == ManufacturerSystem && kd.Manufacturer.ToUpper() == Manufacturer.ToUpper());
            if (index > -1)
                return listKnownDevice[index].ID;
            return 4; //4 = unknown device
        }

        public int IDKnowDevice(string Manufacturer, BIG.Static.Enum.DeviceFamily DeviceFamily, BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, string OrderNumber)
        {
            // Same as the three-argument search, but the entry must also report that it contains
            // the given order number.
            int index = listKnownDevice.FindIndex(kd => kd.DeviceFamily == DeviceFamily && kd.ManufacturerSystem == ManufacturerSystem && kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.ContainsOrderNumber(OrderNumber));
            if (index > -1)
                return listKnownDevice[index].ID;
            return 4; //4 = unknown device
        }

        public int IDKnowDevice(string Manufacturer, string OrderNumber)
        {
            // Ignores family and manufacturer system, so the first entry with this maker and order
            // number wins.
            int index = listKnownDevice.FindIndex(kd => kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.ContainsOrderNumber(OrderNumber));
            if (index > -1)
                return listKnownDevice[index].ID;
            return 4; //4 = unknown device
        }

        public int IDKnowDevice(string Manufacturer, BIG.Static.Enum.DeviceFamily DeviceFamily, BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, int DeviceType)
        {
            // DeviceType must match exactly, in addition to maker, family and system.
            int index = listKnownDevice.FindIndex(kd => kd.DeviceFamily == DeviceFamily && kd.ManufacturerSystem == ManufacturerSystem && kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.DeviceType == DeviceType);
            if (index > -1)
                return listKnownDevice[index].ID;
            return 4; //4 = unknown device
        }

        /// <summary>
        /// Among several entries with the same maker, family, system and type, this prefers an
        /// exact ProgramVersion match. Failing that, it picks the entry just before the first one
        /// whose version is higher than the requested one. This assumes the known-device list holds
        /// those entries in ascending version order. Example: versions 1, 3, 5 and request 4 gives
        /// the entry with version 3. A request of 0 gives the version 1 entry, because the scan
        /// starts at index 1. A request of 6 finds nothing higher, so the last entry, version 5,
        /// is returned.
        /// </summary>
        public int IDKnowDevice(string Manufacturer, BIG.Static.Enum.DeviceFamily DeviceFamily, BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, int DeviceType, int Version)
        {
            int idDevice = 4; //4 = unknown device
            List<BIGKnownDeviceDB> foundDeviceByType = listKnownDevice.FindAll(kd => kd.DeviceFamily == DeviceFamily && kd.ManufacturerSystem == ManufacturerSystem && kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.DeviceType == DeviceType);
            // A single match is returned whatever its ProgramVersion is. The version logic below
            // applies only when several entries share the type.
            if (foundDeviceByType.Count == 1)
                idDevice = foundDeviceByType[0].ID;
            else if (foundDeviceByType.Count > 1)
            {
                //cerco il primo dispositivo con la stessa versione
                bool foundByVersion = false;
                for (int i = 0; i < foundDeviceByType.Count; i++)
                    if (foundDeviceByType[i].ProgramVersion == Version)
                    {
                        idDevice = foundDeviceByType[i].ID;
                        foundByVersion = true;
                        break;
                    }

                //se non ho trovato il dispositivo lo associo alla prima versione precedente che trovo
                if (foundByVersion == false)
                    for (int i = 1; i <= foundDeviceByType.Count; i++)
                        if (i == foundDeviceByType.Count || foundDeviceByType[i].ProgramVersion > Version)
                        {
                            idDevice = foundDeviceByType[i - 1].ID;
                            break;
                        }
            }
            return idDevice;
        }

        /// <summary>
        /// Same version selection as the five-argument overload, but without the family and system
        /// filters. Example: versions 2 and 4 with request 3 have no exact match, the scan stops at
        /// i = 1 because 4 &gt; 3, and the version 2 entry is returned.
        /// </summary>
        public int IDKnowDevice(string Manufacturer, int DeviceType, int Version)
        {
            int idDevice = 4; //4 = unknown device
            List<BIGKnownDeviceDB> foundDeviceByType = listKnownDevice.FindAll(kd => kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.DeviceType == DeviceType);
            if (foundDeviceByType.Count == 1)
                idDevice = foundDeviceByType[0].ID;
            else if (foundDeviceByType.Count > 1)
            {
                //cerco il primo dispositivo con la stessa versione
                bool foundByVersion = false;
                for (int i = 0; i < foundDeviceByType.Count; i++)
                    if (foundDeviceByType[i].ProgramVersion == Version)
                    {
                        idDevice = foundDeviceByType[i].ID;
                        foundByVersion = true;
                        break;
                    }

                //se non ho trovato il dispositivo lo associo alla prima versione precedente che trovo
                if (foundByVersion == false)
                    for (int i = 1; i <= foundDeviceByType.Count; i++)
                        if (i == foundDeviceByType.Count || foundDeviceByType[i].ProgramVersion > Version)
                        {
                            idDevice = foundDeviceByType[i - 1].ID;
                            break;
                        }
            }
            return idDevice;
        }

        public int IDKnowDevice(string Manufacturer, int DeviceType, int Version, string OrderNumber)
        {
            // Logs every input at level 99 when a logger is present.
            if (_bigLogger != null)
                _bigLogger.Log(99, "IDKnowDevice : Manufacturer = " + Manufacturer + "| DeviceType = " + DeviceType.ToString() + "| Version = " + Version.ToString() + "| OrderNumber = " + OrderNumber);
            int idDevice = 4; //4 = unknown device
            // Unlike the other overloads, this keeps only entries whose ProgramVersion is at least
            // the requested one. The order-number filter is tried first.
            List<BIGKnownDeviceDB> foundDeviceByType = listKnownDevice.FindAll(kd => kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.DeviceType == DeviceType && kd.ContainsOrderNumber(OrderNumber) && kd.ProgramVersion >= Version);
            
            // If no entry carries the order number, the search is repeated without that filter but
            // keeps the version lower bound.
            if (foundDeviceByType.Count == 0)
                foundDeviceByType = listKnownDevice.FindAll(kd => kd.Manufacturer.ToUpper() == Manufacturer.ToUpper() && kd.DeviceType == DeviceType && kd.ProgramVersion >= Version);

            if (foundDeviceByType.Count == 1)
                idDevice = foundDeviceByType[0].ID;
            else if (foundDeviceByType.Count > 1)
            {
                //cerco il primo dispositivo con la stessa versione
                bool foundByVersion = false;
                // An exact version match among the candidates is preferred.
                for (int i = 0; i < foundDeviceByType.Count; i++)
                    if (foundDeviceByType[i].ProgramVersion == Version)
                    {
                        idDevice = foundDeviceByType[i].ID;
                        foundByVersion = true;
                        break;
                    }

                //se non ho trovato il dispositivo lo associo alla prima versione precedente che trovo
                if (foundByVersion == false)
                    for (int i = 1; i < foundDeviceByType.Count; i++)
                        if (foundDeviceByType[i].ProgramVersion > Version)
                        {
                            // Every candidate here is above the requested version, so in ascending
                            // order this picks the lowest one. Example: candidates 5 and 7 for
                            // request 4 give i = 1 (7 > 4) and return 5. Because the loop stops
                            // before Count, a list with no higher entry from index 1 onward keeps
                            // 4.
                            idDevice = foundDeviceByType[i - 1].ID;
                            break;
                        }
            }
            return idDevice;
        }

        public bool InsertDefaultRecords()
        {
            // Stays true when calendars already exist. It becomes false only if an exception is
            // caught.
            bool ris = true;
            // One connection and one command are reused for every statement. No transaction is
            // opened, so rows inserted before an exception remain.
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = _connectionString;
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            cmd.CommandType = CommandType.Text;
            if (_bigLogger != null)
                _bigLogger.Log(99, "Start insert default records...");
            try
            {
                conn.Open();

                //verifico se esistono già dei record
                //calendari
                if (_bigLogger != null)
                    _bigLogger.Log(99, "                  - if empty, add records to CALENDARS and CALENDARS_* tables...");

                // Counts calendars flagged Holiday or PreHoliday. The helper returns the count as
                // text.
                string strNumCalendars = GetScalarRequestValue("SELECT COUNT(ID) FROM CALENDARS WHERE SYSTEM_DEFINED=" + ((int)global::BIG.Static.Enum.CalendarSystemDefined.Holiday).ToString() + " OR SYSTEM_DEFINED=" + ((int)global::BIG.Static.Enum.CalendarSystemDefined.PreHoliday).ToString() + ";");

                int numCalendars = 0;
                // An unparsable result counts as 0, which lets seeding go ahead.
                if (int.TryParse(strNumCalendars, out numCalendars) == false)
                    numCalendars = 0;

                //se non ci sono calendari inserisco:
                //Feste
                //Sabato e domenica
                if (numCalendars == 0)
                {
                    // ToOle packs the colour into an integer, which is written as a number literal
                    // into the COLOR column.
                    string redColor = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Red).ToString();
                    string orangeColor = System.Drawing.ColorTranslator.ToOle(System.Drawing.Color.Orange).ToString();

                    // SET NOCOUNT ON with SELECT SCOPE_IDENTITY() makes ExecuteScalar return the
                    // new calendar ID, which the series row and later links need.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR]) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.Holiday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Calendar).ToString() + ", 'Domenica', 'Domenica', " + redColor + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    Int32 idCalendarWE = Convert.ToInt32(cmd.ExecuteScalar());
                    // The series starts on a fixed date, repeats every 1 unit with no end, and is
                    // limited to the Sunday weekday flag.
                    DateTime dtMin = new DateTime(2013, 1, 6);
                    cmd.CommandText = "INSERT INTO [CALENDARS_SERIES] ([ID_CALENDAR],[NAME],[START_DATE],[REPEAT_KIND],[REPEAT_EVERY],[REPEAT_END_KIND],[REPEAT_WEEK_DAYS])  VALUES (" + idCalendarWE.ToString() + ",'Domenica'," + BIG.Static.Conversion.DateTimeToSQL(dtMin) + "," + ((int)BIG.Static.Enum.CalendarSeriesRepeatKindEveryDays.UnitMinutesOrDays).ToString() + ",1," + ((int)global::BIG.Static.Enum.CalendarSerieRepeatEndKind.Forever).ToString() + "," + ((int)global::BIG.Static.Enum.CalendarSerieRepeatKind.Sunday).ToString() + ");";
                    cmd.ExecuteNonQuery();
                    // Mirrors the Sunday pair, using the PreHoliday flag, the orange colour and
                    // the Saturday weekday flag.
                    cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR]) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.PreHoliday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Calendar).ToString() + ", 'Sabato', 'Sabato', " + orangeColor + ") SELECT SCOPE_IDENTITY() AS ANAID;";
                    Int32 idCalendarS = Convert.ToInt32(cmd.ExecuteScalar());
                    DateTime dtMinS = new DateTime(2013, 1, 5);
                    cmd.CommandText = "INSERT INTO [CALENDARS_SERIES] ([ID_CALENDAR],[NAME],[START_DATE],[REPEAT_KIND],[REPEAT_EVERY],[REPEAT_END_KIND],[REPEAT_WEEK_DAYS])  VALUES (" + idCalendarS.ToString() + ",'Sabato'," + BIG.Static.Conversion.DateTimeToSQL(dtMinS) + "," + ((int)BIG.Static.Enum.CalendarSeriesRepeatKindEveryDays.UnitMinutesOrDays).ToString() + ",1," + ((int)global::BIG.Static.Enum.CalendarSerieRepeatEndKind.Forever).ToString() + "," + ((int)global::BIG.Static.Enum.CalendarSerieRepeatKind.Saturday).ToString() + ");";
                    cmd.ExecuteNonQuery();

                    //carico le feste nazionali
                    string[] holidays = BIG.Database.Properties.Resources.Countries_Holidays.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);

                    // Starts empty so the first line always creates its nation's calendars. Lines
                    // must be grouped by nation, since a nation seen again after another one gets
                    // a second set of calendars.
                    string currNation = "";

                    int idCalendarNation = -1;
                    int idCalendarNationWithWE = -1;
                    int idCalendarNationPre = -1;
                    int idCalendarNationPreWithWE = -1;

                    foreach (var holiday in holidays)
                    {
                        string[] arrHoliday = holiday.Split(new char[] { '|' });

                        // Each new nation gets four calendars: national holidays, a "Festivi"
                        // aggregation, national pre-holidays and a "Prefestivi" aggregation.
                        if (currNation != arrHoliday[0])
                        {
                            // The country code is stored upper-cased, while currNation keeps the
                            // text as read for the change check.
                            cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR],COUNTRY_CODE) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.Holiday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Calendar).ToString() + ", 'Festivi nazionali', 'Festivi nazionali', " + redColor + ",'" + arrHoliday[0].ToUpper() + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                            idCalendarNation = Convert.ToInt32(cmd.ExecuteScalar());

                            cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR],COUNTRY_CODE) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.Holiday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Aggregation).ToString() + ", 'Festivi', 'Festivi (domenica + festivi nazionali)', " + redColor + ",'" + arrHoliday[0].ToUpper() + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                            idCalendarNationWithWE = Convert.ToInt32(cmd.ExecuteScalar());

                            // The aggregation is the master and the shared Sunday calendar its
                            // slave. The next link adds the nation's holiday calendar, so
                            // "Festivi" covers both.
                            cmd.CommandText = "INSERT INTO [CALENDARS_CALENDARS] ([ID_CALENDAR_MASTER],[ID_CALENDAR_SLAVE]) VALUES (" + idCalendarNationWithWE.ToString() + ", " + idCalendarWE.ToString() + ")";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "INSERT INTO [CALENDARS_CALENDARS] ([ID_CALENDAR_MASTER],[ID_CALENDAR_SLAVE]) VALUES (" + idCalendarNationWithWE.ToString() + ", " + idCalendarNation.ToString() + ")";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR],COUNTRY_CODE) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.PreHoliday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Calendar).ToString() + ", 'Prefestivi nazionali', 'Prefestivi nazionali', " + orangeColor + ",'" + arrHoliday[0].ToUpper() + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                            idCalendarNationPre = Convert.ToInt32(cmd.ExecuteScalar());

                            cmd.CommandText = "SET NOCOUNT ON; INSERT INTO [CALENDARS] ([ACTIVE],[SYSTEM_DEFINED],[KIND],[NAME],[DESCRIPTION],[COLOR],COUNTRY_CODE) VALUES (" + BIG.Static.Conversion.GetBitFromBoolean(true).ToString() + ", " + ((int)global::BIG.Static.Enum.CalendarSystemDefined.PreHoliday).ToString() + ", " + ((int)BIG.Static.Enum.CalendarKind.Aggregation).ToString() + ", 'Prefestivi', 'Prefestivi (sabato + prefestivi nazionali)', " + orangeColor + ",'" + arrHoliday[0].ToUpper() + "') SELECT SCOPE_IDENTITY() AS ANAID;";
                            idCalendarNationPreWithWE = Convert.ToInt32(cmd.ExecuteScalar());

                            // Same pattern for pre-holidays: the Saturday calendar and the
                            // nation's pre-holiday calendar become slaves of "Prefestivi".
                            cmd.CommandText = "INSERT INTO [CALENDARS_CALENDARS] ([ID_CALENDAR_MASTER],[ID_CALENDAR_SLAVE]) VALUES (" + idCalendarNationPreWithWE.ToString() + ", " + idCalendarS.ToString() + ")";
                            cmd.ExecuteNonQuery();

                            cmd.CommandText = "INSERT INTO [CALENDARS_CALENDARS] ([ID_CALENDAR_MASTER],[ID_CALENDAR_SLAVE]) VALUES (" + idCalendarNationPreWithWE.ToString() + ", " + idCalendarNationPre.ToString() + ")";
                            cmd.ExecuteNonQuery();

                            currNation = arrHoliday[0];
                        }
                        // Day, month and year are inserted as they appear in the resource line,
                        // without conversion.
                        cmd.CommandText = "INSERT INTO [CALENDARS_DAYS] ([ID_CALENDAR],[DAY],[MONTH],[YEAR]) VALUES (" + idCalendarNation.ToString() + ", " + arrHoliday[1] + ", " + arrHoliday[2] + ", " + arrHoliday[3] + ");";
                        cmd.ExecuteNonQuery();
                        //Aggiungo se necessario il giorno precedente la festività come prefestivo
                        DateTime DateOfHoliday = new DateTime(Convert.ToInt32(arrHoliday[3]), Convert.ToInt32(arrHoliday[2]), Convert.ToInt32(arrHoliday[1]));
                        DateTime dayBeforeHoliday = DateOfHoliday.AddDays(-1);
                        // Example: a holiday on a Monday has a Sunday before it, so no pre-holiday
                        // row is written.
                        if (dayBeforeHoliday.DayOfWeek != DayOfWeek.Sunday) //se non è una domenica
                        {
                            // Skips the day before when that day is itself listed as a holiday for
                            // the same nation. The check is a substring search over the whole
                            // resource text, with day and month unpadded.
                            if (!BIG.Database.Properties.Resources.Countries_Holidays.Contains(arrHoliday[0] + "|" + dayBeforeHoliday.Day + "|" + dayBeforeHoliday.Month + "|" + dayBeforeHoliday.Year))
                            {
                                cmd.CommandText = "INSERT INTO [CALENDARS_DAYS] ([ID_CALENDAR],[DAY],[MONTH],[YEAR]) VALUES (" + idCalendarNationPre.ToString() + ", " + dayBeforeHoliday.Day + ", " + dayBeforeHoliday.Month + ", " + dayBeforeHoliday.Year + ");";
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }

                    if (_bigLogger != null)
                        _bigLogger.Log(99, "                    records added to CALENDARS and CALENDARS_* tables!");
                }
                else
                {
                    if (_bigLogger != null)
                        _bigLogger.Log(99, "                    calendars already defined, no records added to CALENDARS and CALENDARS_* tables!");
                }
                // Closes on success. The finally block covers the exception path, where the
                // connection may still be open.
                conn.Close();
                if (_bigLogger != null)
                    _bigLogger.Log(99, "Insert default records executed.");
            }
            catch (Exception ex)
            {
                // Only the message is logged. The exception is not rethrown.
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "InsertDefaultRecords", ex.Message);
                ris = false;
            }
            finally
            {
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return ris;
        }



        public void ChangeLanguageToUserAddress(string NewLanguage)
        {
            try
            {
                // Delegates to the AddressManager singleton. Any exception is logged and
                // swallowed.
                AddressManager.Instance.ChangeUserLanguage(NewLanguage);
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, "ChangeLanguageToUserAddress, exception: ",  ex.Message);
            }
        }

        public BIGCustomInterfaceAddress Address2Address(string InstanceGUID, string Address, string UserLanguage)
        {
            BIGCustomInterfaceAddress adr = null;
            try
            {
                // Addresses with the RESERVED_ prefix return null before any cache or database
                // lookup.
                if (Address.StartsWith("RESERVED_"))
                    return null;
                //searching into AddressManager 
                adr = AddressManager.Instance.GetAddress(InstanceGUID, Address);
                if (adr == null)
                {//cerco nel db lo converto e lo metto nella lista
                    adr = GetAddressSimpleByInstanceGUIDAddress(InstanceGUID, Address, UserLanguage, _connectionString);
                    // Only found addresses are cached, so an address missing from the database is
                    // queried again on every call.
                    if (adr != null)
                    {
                        AddressManager.Instance.AddAddress(InstanceGUID, Address, adr);
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, "Address2Address, " + InstanceGUID + "_" + Address + " exception: ", ex.Message);
            }
            // After an exception this returns whatever adr held at that point, which can be a
            // database result if caching failed.
            return adr;
        }
        
        public bool AddAddressesTouserAddressesFromRoomStatus(string UserLanguage)
        {
            bool ris = true;
            List<string> list = new List<string>();

            try
            {
                List<Classes.BIGEnvironmentAddressDB> envArr;
                // Collects only environment addresses whose PROPERTY_IDENTIFICATION is not empty.
                if (GetEnvironmentAddressByWhere("PROPERTY_IDENTIFICATION <> ''", out envArr))
                {
                    for (int i = 0; i < envArr.Count; i++)
                    {
                        list.Add(envArr[i].InstanceGUID_Address);
                    }
                }
                // Runs even when the query above returned false, in which case an empty list is
                // passed.
                AddAddressesToUserAddresses(list, UserLanguage, false);
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "AddAddressesTouserAddressesFromRoomStatus", e.Message);
                // False only when an exception escaped. A failed environment query still returns
                // true.
                ris = false;
            }
            return ris;
        }
        #endregion metodi pubblici
    }
}
