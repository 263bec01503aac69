using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;

using BIG.Static;
using BIG.Static.Enum;


namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Classe che rappresenta una camera dell'albergo Parsifal.
    /// </summary>
    public class BIGEnvironment  
    {
        #region Private Variables

        /// <summary>
        /// Descrizione della camera Parsifal
        /// </summary>
        private string        descriptioEnvironment = "";


        /// <summary>
        /// GUID della camera Parsifal
        /// </summary>
        private string     instanceGuid = "";

        /// <summary>
        /// Indica la tipologia di camera Parsifal
        /// </summary>
        private EnvironmentType   environmentType = EnvironmentType.camera;

        /// <summary>
        /// Stays 0 when the ID column is DBNull.
        /// </summary>
        private int id = 0;

        private int idTimeSlotDefault = 0;

        /// <summary>
        /// Numero della camera
        /// </summary>
        private string        nRoom = "";

        /// <summary>
        /// Descrizione aggiuntiva della camera
        /// </summary>
        private string        customDescription = "";

        /// <summary>
        /// Numero della camera nella lingua selezionata
        /// </summary>
        private string        translatedNRoom = "";

        /// <summary>
        /// Descrizione aggiuntiva della camera nella lingua selezionata
        /// </summary>
        private string        translatedCustomDescription = "";

        /// <summary>
        /// Tipologia dei letti
        /// </summary>
        private string        beds = "";

        /// <summary>
        /// Indica la tipologia di camera Parsifal
        /// </summary>
        private EnvironmentCategory category;

        /// <summary>
        /// Indica se la camera va pulita shalo la configurazione
        /// </summary>
        private bool          isClean = false;

        /// <summary>
        /// Indica se la camera va controllata shalo la configurazione del frigo?
        /// </summary>
        private bool          isMiniBarOk = false;

        /// <summary>
        /// Indica se la camera va riparata shalo la configurazione delle riparazioni
        /// </summary>
        private bool          isMaintananceRequire = false;

        /// <summary>
        /// Indica se la camera è disponibile shalo la configurazione
        /// </summary>
        private bool          isRoomAvaiable = false;


        /// <summary>
        /// Stringa C1 della camera
        /// </summary>
        private string        c1 = "";

        /// <summary>
        /// Stringa C2 della camera
        /// </summary>
        private string        c2 = "";

        /// <summary>
        /// Stringa C3 della camera
        /// </summary>
        private string        c3 = "";

        /// <summary>
        /// Stringa C4 della camera
        /// </summary>
        private string        c4 = "";

        /// <summary>
        /// Note per lo staff
        /// </summary>
        private string notesForCustomer = "";


        /// <summary>
        /// Istanza del GUID di comunicazione per la Pulizia
        /// </summary>
        private string        instanceGUIDCleaning = "";

        /// <summary>
        /// Istanza del GUID di comunicazione per il Mini Bar
        /// </summary>
        private string        instanceGUIDMinibar = "";

        /// <summary>
        /// Istanza del GUID di comunicazione per la Manutenzione
        /// </summary>
        private string        instanceGUIDMaintenanceRequired = "";

        /// <summary>
        /// Istanza del GUID di comunicazione per la Disponibilità
        /// </summary>
        private string        instanceGUIDRoomAvailable = "";


        /// <summary>
        /// Indirizzo per la Pulizia
        /// </summary>
        private string        addressCleaning = "";

        /// <summary>
        /// Indirizzo per il Minibar
        /// </summary>
        private string        addressMinibar = "";

        /// <summary>
        /// Indirizzo per la Manutenzione
        /// </summary>
        private string        addressMaintenanceRequired = "";

        /// <summary>
        /// Indirizzo per la Disponibilità
        /// </summary>
        private string        addressRoomAvailable = "";
        

        /// <summary>
        /// Indica le impostazioni della camera in formato YAML
        /// </summary>
        private string        customSetting = "";


        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di pulizia ricevuto con ogni istanza
        /// </summary>
        private CleanBusAction    cleaningBusAction = CleanBusAction.NONE;

        /// <summary>
        /// Default used when OPTION_CLEANING is DBNull.
        /// </summary>
        private CleanOption       cleanOption = CleanOption.No;

        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di minibar ricevuto con ogni istanza
        /// </summary>
        private CleanFrigobarBusAction cleanMinibarBusAction = CleanFrigobarBusAction.NONE;

        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check di un client su minibar ricevuto dapio via
        /// </summary>
        private CleanFrigobarOption    optionMiniBar = CleanFrigobarOption.No;
        
        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di manutenzione ricevuto con ogni istanza
        /// </summary>
        private MaintenanceRequiredBusAction    maintenanceRequiredBusAction = MaintenanceRequiredBusAction.NONE;

        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check di un client su Manatenimiento requerido
        /// </summary>
        private MaintenanceRequiredOption       optionMaintenanceRequired = MaintenanceRequiredOption.No;
        
        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di stanza disponibile ricevuto con ogni istanza
        /// </summary>
        private RoomAvailableBusAction roomAvailableBusAction = RoomAvailableBusAction.NONE;

        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check abbinato
        /// </summary>
        private RoomAvailableOption optionRoomAvailable = RoomAvailableOption.Nessuno;

        /// <summary>
        /// Starts as empty instances, so Preconditioning and PreconditoningEnd are never null after
        /// the default constructor. The reader constructor replaces both.
        /// </summary>
        private BIGPreconditioning preconditioning = new BIGPreconditioning();
        private BIGPreconditioningEnd preconditioningEnd = new BIGPreconditioningEnd();

        /// <summary>
        /// Indica lo scenario da eseguire all'uscita dell'ospite
        /// </summary>
        private int     idScenarioOnCheckout = -1;
        
        /// <summary>
        /// Starts empty and is filled from the SALTO_AUTHORISATION_NUMBER column.
        /// </summary>
        private string  saltoAuthorizationNumber = "";

        /// <summary>
        /// -1 means no custom ID when CUSTOM_ID is DBNull. Likewise idScenarioOnCheckout -1 means
        /// no checkout scenario was read.
        /// </summary>
        private int     customId = -1;
        private int     nCityUp = 0;
        private string  unitCode = "";

        private string  owner = "";
        private string tenant = "";
        private string  openDoorCommand = "";
        /// <summary>
        /// Ignore is kept when ETS_TYPE_ENVIRONMENT is DBNull.
        /// </summary>
        private EtsTypeEnvironment etsTypeEnvironment = EtsTypeEnvironment.Ignore;
        private bool workingHourEnabled = false;
        /// <summary>
        /// Working hours are kept as "HH:mm" text. The defaults "00:00" to "24:00" cover the whole
        /// day, and "24:00" is not a value DateTime can parse.
        /// </summary>
        private string workingHourStart = "00:00";
        private string workingHourEnd = "24:00";
        /// <summary>
        /// -1 means no related environment when ID_RELATED_ENVIRONMENT is DBNull.
        /// </summary>
        private int idRelatedEnvironment = -1;
        #endregion Private Variables

        #region Public Attributes
        public int ID { get { return this.id; } set { this.id = value; } }

        /// <summary>
        /// Descrizione della camera Parsifal
        /// </summary>
        public string      DescriptionEnvironment { get { return this.descriptioEnvironment; } set { this.descriptioEnvironment = value; }}


        public string      InstanceGUID { get { return this.instanceGuid; } set { this.instanceGuid = value; }}

        public int IDTimeslotDefault { get { return idTimeSlotDefault; } set { this.idTimeSlotDefault = value; } }

        /// <summary>
        /// Indica la tipologia di camera Parsifal
        /// </summary>
        public BIG.Static.Enum.EnvironmentType EnvironmentType { get => environmentType; set { this.environmentType = value; } }

        /// <summary>
        /// Numero della camera
        /// </summary>
        public string NRoom { get => nRoom; set => nRoom = value; }

        /// <summary>
        /// Descrizione aggiuntiva della camera
        /// </summary>
        public string CustomDescription { get => customDescription; set => customDescription = value; }

        /// <summary>
        /// Numero della camera nella lingua selezionata
        /// </summary>
        public string TranslatedNRoom { get => translatedNRoom; set => translatedNRoom = value; }

        /// <summary>
        /// Descrizione aggiuntiva della camera nella lingua selezionata
        /// </summary>
        public string TranslatedCustomDescription { get => translatedCustomDescription; set => translatedCustomDescription = value; }

        /// <summary>
        /// Tipologia dei letti
        /// </summary>
        public string Beds { get => beds; set => beds = value; }

        /// <summary>
        /// Indica se la camera va pulita shalo la configurazione
        /// </summary>
        public bool IsClean { get => isClean; set => isClean = value; }

        /// <summary>
        /// Indica se la camera va controllata shalo la configurazione del Minibar
        /// </summary>
        public bool IsMinibarOk { get => isMiniBarOk; set => isMiniBarOk = value; }

        /// <summary>
        /// Indica se la camera va riparata shalo la configurazione
        /// </summary>
        public bool IsMaintananceRequired { get => isMaintananceRequire; set => isMaintananceRequire = value; }

        /// <summary>
        /// Indica se la camera è disponibile shalo la configurazione
        /// </summary>
        public bool IsRoomAvaiable { get => isRoomAvaiable; set => isRoomAvaiable = value; }

        /// <summary>
        /// Stringa C1 della camera
        /// </summary>
        public string C1 { get => c1; set => c1 = value; }
        /// <summary>
        /// Stringa C2 della camera
        /// </summary>
        public string C2 { get => c2; set => c2 = value; }
        /// <summary>
        /// Stringa C3 della camera
        /// </summary>
        public string C3 { get => c3; set => c3 = value; }
        /// <summary>
        /// Stringa C4 della camera
        /// </summary>
        public string C4 { get => c4; set => c4 = value; }

        /// <summary>
        /// Note per lo staff
        /// </summary>
        public string NoteForCustomer { get => notesForCustomer; set => notesForCustomer = value; }

        /// <summary>
        /// Istanza del GUID di comunicazione per la Pulizia
        /// </summary>
        public string InstanceGUIDCleaning { get => instanceGUIDCleaning; set => instanceGUIDCleaning = value; }

        /// <summary>
        /// Istanza del GUID di comunicazione per il Minibar
        /// </summary>
        public string InstanceGUIDMinibar { get => instanceGUIDMinibar; set => instanceGUIDMinibar = value; }

        /// <summary>
        /// Istanza del GUID di comunicazione per la Manutenzione
        /// </summary>
        public string InstanceGUIDMaintananceRequired { get => instanceGUIDMaintenanceRequired; set => instanceGUIDMaintenanceRequired = value; }

        /// <summary>
        /// Istanza del GUID di comunicazione per la Disponibilità
        /// </summary>
        public string InstanceGUIDRoomAvaiable { get => instanceGUIDRoomAvailable; set => instanceGUIDRoomAvailable = value; }

        /// <summary>
        /// Indirizzo per la Pulizia
        /// </summary>
        public string AddressCleaning { get => addressCleaning; set => addressCleaning = value; }

        /// <summary>
        /// Indirizzo per il Minibar
        /// </summary>
        public string AddressMinibar { get => addressMinibar; set => addressMinibar = value; }

        /// <summary>
        /// Indirizzo per la Manutenzione
        /// </summary>
        public string AddressMaintananceRequired { get => addressMaintenanceRequired; set => addressMaintenanceRequired = value; }

        /// <summary>
        /// Indirizzo per la Disponibilità
        /// </summary>
        public string AddressRoomAvaiable { get => addressRoomAvailable; set => addressRoomAvailable = value; }

        /// <summary>
        /// Indica le impostazioni della camera in formato YAML
        /// </summary>
        public string CustomSetting { get => customSetting; set => customSetting = value; }

        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di pulizia ricevuto con ogni istanza
        /// </summary>
        public CleanBusAction CleaningAction { get => cleaningBusAction; set => cleaningBusAction = value; }

        public CleanOption CleanOption { get => cleanOption; set => cleanOption = value; }

        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di minibar ricevuto con ogni istanza
        /// </summary>
        public CleanFrigobarBusAction CleanFrigoBarAction { get => cleanMinibarBusAction; set => cleanMinibarBusAction = value; }
        
        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check di un client sul minibar
        /// </summary>
        public CleanFrigobarOption CleanFrigobar { get => optionMiniBar; set => optionMiniBar = value; }
        
        public BIGPreconditioning Preconditioning { get => preconditioning; set => preconditioning = value; }
        public BIGPreconditioningEnd PreconditoningEnd { get => preconditioningEnd; set => preconditioningEnd = value; }

        /// <summary>
        /// Indica lo scenario da eseguire all'uscita dell'ospite
        /// </summary>
        public int IDScenarioOnCheckout { get => idScenarioOnCheckout; set => idScenarioOnCheckout = value; }

        public string SaltoAuthorizationNumber { get => saltoAuthorizationNumber; set => saltoAuthorizationNumber = value; }

        public string OpenDoorCommand { get => openDoorCommand; set => openDoorCommand = value; }

        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di Manutenzione ricevuto con ogni istanza
        /// </summary>
        public MaintenanceRequiredBusAction MaintananceRquiredAction { get => maintenanceRequiredBusAction; set => maintenanceRequiredBusAction = value; }

        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check di un client su Manutenzione
        /// </summary>
        public MaintenanceRequiredOption MaintananceRequiredOption { get => optionMaintenanceRequired; set => optionMaintenanceRequired = value; }
        
        /// <summary>
        /// Indica cosa deve fare Parsifal del comando di Room available ricevuto con ogni istanza
        /// </summary>
        public RoomAvailableBusAction RoomAvaiableAction { get => roomAvailableBusAction; set => roomAvailableBusAction = value; }

        /// <summary>
        /// Indica cosa deve fare Parsifal riguardo il check di un client in RoomAvaiable
        /// </summary>
        public RoomAvailableOption RoomAvaiableOption { get => optionRoomAvailable; set => optionRoomAvailable = value; }

        public int CustomID { get => customId; set => customId = value; }
        public int NCityUp { get => nCityUp; set => nCityUp = value; }
        public string UnitCode { get => unitCode; set => unitCode = value; }
        public string Owner { get => owner; set => owner = value; }
        public string Tenant { get => tenant; set => tenant = value; }
        public EtsTypeEnvironment EnvironmentETSType { get => etsTypeEnvironment; set => etsTypeEnvironment = value; }

        public bool WorkingHourEnable { get => workingHourEnabled; set => workingHourEnabled = value; }
        public string WorkingHourStart { get => workingHourStart; set => workingHourStart = value; }
        public string WorkingHourEnd { get => workingHourEnd; set => workingHourEnd = value; }
        public int IDRelatedEnvironment { get => idRelatedEnvironment; set => idRelatedEnvironment = value; }
        /// <summary>
        /// Auto-properties with no backing field. The reader constructor never sets them, so they
        /// keep their type defaults until a caller assigns them.
        /// </summary>
        public ManufacturerSystem AccessControlManufacturerSystem { get; set; }

        public EnvironmentDeviceLockedState Locked
        {
            get;
            set;
        }

        public AccessStrategy AccessStrategy { get; set; }

        /// <summary>
        /// Per environment virtuali indica la quantità di dispositivi
        /// </summary>
        public int VirtualDeviceCount { get => virtualDeviceCount; set => virtualDeviceCount = value; }

        /// <summary>
        /// Not read from the row, so it is false after either constructor.
        /// </summary>
        public bool TimeSlotEnable { get; set; }


        /// <summary>
        /// Used only by VirtualDeviceCount and never read from the row.
        /// </summary>
        private int virtualDeviceCount = 0;
        /// <summary>
        /// Indica la tipologia di camera Parsifal
        /// </summary>
        public EnvironmentCategory Category { get => category; set => category = value; }
        /// <summary>
        /// Stays null unless a caller assigns it. Neither constructor builds the list.
        /// </summary>
        public List<BIGDevice> ChildrenDevices { get => childrenDevices; set => childrenDevices = value; }

        /// <summary>
        /// Backing field of ChildrenDevices. Null by default.
        /// </summary>
        private List<BIGDevice> childrenDevices;
        #endregion Public Attributes

        #region Constructors
        /// <summary>
        /// Costruttore
        /// </summary>
        public BIGEnvironment()
        {
        }

        /// <summary>
        /// Costruttore con il data reader come input
        /// </summary>
        /// <param name="Reader"></param>
        public BIGEnvironment( ref SqlDataReader Reader )
        {
            #region Constructors Implementation
            // ID della camera Parsifal
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                this.id = Convert.ToInt32(Reader["ID"].ToString());

            // Each column is read by name, so the query must return every one of them, including
            // the ones the preconditioning classes read. The SqlDataReader indexer throws on a
            // missing name. A DBNull column keeps the field default, and text is passed through
            // SQLToStr.
            if (!System.DBNull.Value.Equals(Reader["DESCRIPTION_ENVIRONMENT"]))
                descriptioEnvironment = Conversion.SQLToStr(Reader["DESCRIPTION_ENVIRONMENT"].ToString());

            // Empty when the column is DBNull.
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID"]))
                this.instanceGuid = Conversion.SQLToStr(Reader["INSTANCEGUID"].ToString());

            // Stays 0 when the column is DBNull.
            if (!System.DBNull.Value.Equals(Reader["ID_TIMESLOT_DEFAULT"]))
                this.idTimeSlotDefault = Convert.ToInt32(Reader["ID_TIMESLOT_DEFAULT"]);

            // Indica la tipologia di camera Parsifal
            if (!System.DBNull.Value.Equals(Reader["TYPE_ENVIRONMENT"]))
                this.environmentType = (EnvironmentType)Convert.ToInt32(Reader["TYPE_ENVIRONMENT"].ToString ());
            
            // Numero della camera
            if (!System.DBNull.Value.Equals(Reader["N_ROOM"]))
                nRoom = Conversion.SQLToStr(Reader["N_ROOM"].ToString());

            // Numero della camera tradotto nella lingua selezionata
            if (!System.DBNull.Value.Equals(Reader["TRANSLATED_N_ROOM"]))
                translatedNRoom = Conversion.SQLToStr( Reader["TRANSLATED_N_ROOM"].ToString());

            // Tipologia camera
            if (!System.DBNull.Value.Equals(Reader["CATEGORY"]))
                category = (EnvironmentCategory)Convert.ToInt32(Reader["CATEGORY"].ToString());

            // Descrizione aggiuntiva della camera
            if (!System.DBNull.Value.Equals(Reader["CUSTOM_DESCRIPTION"]))
                customDescription = Conversion.SQLToStr (Reader["CUSTOM_DESCRIPTION"].ToString());

            // Descrizione aggiuntiva della camera tradotta nella lingua selezionata
            if (!System.DBNull.Value.Equals(Reader["TRANSLATED_CUSTOM_DESCRIPTION"]))
                translatedCustomDescription = Conversion.SQLToStr( Reader["TRANSLATED_CUSTOM_DESCRIPTION"].ToString());

            // Tipologia letti
            if (!System.DBNull.Value.Equals(Reader["BEDS"]))
                beds = Conversion.SQLToStr( Reader["BEDS"].ToString());

            // Flag di camera pulita
            if (!System.DBNull.Value.Equals(Reader["STATE_CLEANING"]))
                isClean = Conversion.GetBoolFromObjectValue(Reader["STATE_CLEANING"].ToString());

            // Flag di minibar controllato
            if (!System.DBNull.Value.Equals(Reader["STATE_MINIBAR"]))
                isMiniBarOk = Conversion.GetBoolFromObjectValue(Reader["STATE_MINIBAR"].ToString());

            // Flag di manutenzione richiesta
            if (!System.DBNull.Value.Equals(Reader["STATE_MAINTENANCE_REQUIRED"]))
                isMaintananceRequire = Conversion.GetBoolFromObjectValue(Reader["STATE_MAINTENANCE_REQUIRED"].ToString());

            // Flag di stanza disponibile
            if (!System.DBNull.Value.Equals(Reader["STATE_ROOM_AVAILABLE"]))
                isRoomAvaiable = Conversion.GetBoolFromObjectValue(Reader["STATE_ROOM_AVAILABLE"].ToString());

            // Valore 1
            if (!System.DBNull.Value.Equals(Reader["C1"]))
                c1 = Conversion.SQLToStr( Reader["C1"].ToString());

            // Valore 2
            if (!System.DBNull.Value.Equals(Reader["C2"]))
                c2 = Conversion.SQLToStr( Reader["C2"].ToString());

            // Valore 3
            if (!System.DBNull.Value.Equals(Reader["C3"]))
                c3 = Conversion.SQLToStr( Convert.ToString(Reader["C3"]));

            // Valore 4
            if (!System.DBNull.Value.Equals(Reader["C4"]))
                c4 = Conversion.SQLToStr( Convert.ToString(Reader["C4"]));

            // Note per lo staff
            if (!System.DBNull.Value.Equals(Reader["NOTES_FOR_STAFF"]))
                this.notesForCustomer = Conversion.SQLToStr(Reader["NOTES_FOR_STAFF"].ToString());

            // GUID per la pulizia
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID_CLEANING"]))
                this.instanceGUIDCleaning = Conversion.SQLToStr(Reader["INSTANCEGUID_CLEANING"].ToString());

            // GUID per il Minibar
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID_MINIBAR"]))
                this.instanceGUIDMinibar = Conversion.SQLToStr(Reader["INSTANCEGUID_MINIBAR"].ToString());

            // GUID per la manutenzione
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID_MAINTENANCE_REQUIRED"]))
                this.instanceGUIDMaintenanceRequired = Conversion.SQLToStr(Reader["INSTANCEGUID_MAINTENANCE_REQUIRED"].ToString());

            // GUID per la disponibilità
            if (!System.DBNull.Value.Equals(Reader["INSTANCEGUID_ROOM_AVAILABLE"]))
                instanceGUIDRoomAvailable = Conversion.SQLToStr(Convert.ToString(Reader["INSTANCEGUID_ROOM_AVAILABLE"]));

            // Indirizzo per la pulizia
            if (!System.DBNull.Value.Equals(Reader["ADDRESS_CLEANING"]))
                addressCleaning = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS_CLEANING"]));

            // Indirizzo per il Minibar
            if (!System.DBNull.Value.Equals(Reader["ADDRESS_MINIBAR"]))
                addressMinibar = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS_MINIBAR"]));

            // Indirizzo per la manutenzione
            if (!System.DBNull.Value.Equals(Reader["ADDRESS_MAINTENANCE_REQUIRED"]))
                addressMaintenanceRequired = Conversion.SQLToStr(Convert.ToString(Reader["ADDRESS_MAINTENANCE_REQUIRED"]));

            // Indirizzo per la disponibilità
            if (!System.DBNull.Value.Equals(Reader["ADDRESS_ROOM_AVAILABLE"]))
                addressRoomAvailable = Conversion.SQLToStr(Reader["ADDRESS_ROOM_AVAILABLE"].ToString());

            // Impostazioni avanzate
            if (!System.DBNull.Value.Equals(Reader["CustomSetting"]))
                customSetting = Conversion.SQLToStr( Reader["CustomSetting"].ToString());


            // The KIND_* and OPTION_* columns hold the integer value of their enum. NONE and No
            // are the defaults when a column is DBNull.
            if (!System.DBNull.Value.Equals(Reader["KIND_CLEANING"]))
                cleaningBusAction = (CleanBusAction) Convert.ToInt32(Reader["KIND_CLEANING"].ToString ());

            // Converted directly from the column value, with no ToString step, unlike
            // KIND_CLEANING.
            if(!System.DBNull.Value.Equals(Reader["OPTION_CLEANING"]))
                cleanOption = (CleanOption) Convert.ToInt32(Reader["OPTION_CLEANING"]);

            
            if (!System.DBNull.Value.Equals(Reader["KIND_MINIBAR"]))
                cleanMinibarBusAction = (CleanFrigobarBusAction)Convert.ToInt32(Reader["KIND_MINIBAR"].ToString());

            // Parsed as an unsigned integer before the cast, unlike the other enum columns.
            if (!System.DBNull.Value.Equals(Reader["OPTION_MINIBAR"]))
                optionMiniBar = (CleanFrigobarOption)Convert.ToUInt32(Reader["OPTION_MINIBAR"].ToString());

            // Kept at -1 when the column is DBNull.
            if (!System.DBNull.Value.Equals(Reader["ID_ScenarioOnCheckout"]))
                idScenarioOnCheckout = Convert.ToInt32(Reader["ID_ScenarioOnCheckout"].ToString());

            // The column name uses the "AUTHORISATION" spelling, while the property uses
            // "Authorization".
            if (!System.DBNull.Value.Equals(Reader["SALTO_AUTHORISATION_NUMBER"]))
                saltoAuthorizationNumber = Conversion.SQLToStr(Convert.ToString(Reader["SALTO_AUTHORISATION_NUMBER"]));

            // The command text is stored as is after SQLToStr and is not interpreted here.
            if(!System.DBNull.Value.Equals(Reader["OPEN_DOORS_COMMAND"]))
                this.openDoorCommand = Conversion.SQLToStr(Reader["OPEN_DOORS_COMMAND"].ToString());

            // Indica cosa deve fare Parsifal del comando di manutenzione ricevuto con ogni istanza
            if (!System.DBNull.Value.Equals(Reader["KIND_MAINTENANCE_REQUIRED"]))
                this.maintenanceRequiredBusAction = (MaintenanceRequiredBusAction) Convert.ToInt32(Reader["KIND_MAINTENANCE_REQUIRED"]);

            // Indica cosa deve fare Parsifal riguardo il check di un client su Manutenzione
            if (!System.DBNull.Value.Equals(Reader["OPTION_MAINTENANCE_REQUIRED"]))
                this.optionMaintenanceRequired = (MaintenanceRequiredOption) Convert.ToInt32(Reader["OPTION_MAINTENANCE_REQUIRED"]);
            
            // Indica cosa deve fare Parsifal del comando di room available ricevuto con ogni istanza
            if (!System.DBNull.Value.Equals(Reader["KIND_ROOM_AVAILABLE"]))
                this.roomAvailableBusAction = (RoomAvailableBusAction) Convert.ToInt32 (Reader["KIND_ROOM_AVAILABLE"]);

            // Indica cosa deve fare Parsifal del Dive opure dell'Open/Close
            if (!System.DBNull.Value.Equals(Reader["OPTION_ROOM_AVAILABLE"]))
                optionRoomAvailable = (RoomAvailableOption) Convert.ToInt32(Reader["OPTION_ROOM_AVAILABLE"]);

            // CUSTOM_ID and N_CITY_UP are parsed from their string form. Text that is not an
            // integer makes Convert.ToInt32 throw a FormatException.
            if (!System.DBNull.Value.Equals(Reader["CUSTOM_ID"]))
                customId = Convert.ToInt32(Reader["CUSTOM_ID"].ToString());

            if (!System.DBNull.Value.Equals(Reader["N_CITY_UP"]))
                nCityUp = Convert.ToInt32(Reader["N_CITY_UP"].ToString());

            if (!System.DBNull.Value.Equals(Reader["UNIT_CODE"]))
                unitCode = Conversion.SQLToStr(Convert.ToString(Reader["UNIT_CODE"]));

            // OWNER and TENANT stay empty strings when DBNull.
            if (!System.DBNull.Value.Equals(Reader["OWNER"]))
                owner = Conversion.SQLToStr(Reader["OWNER"].ToString());

            if (!System.DBNull.Value.Equals(Reader["TENANT"]))
                tenant = Conversion.SQLToStr(Reader["TENANT"].ToString());

            if (!System.DBNull.Value.Equals(Reader["ETS_TYPE_ENVIRONMENT"]))
                etsTypeEnvironment = (EtsTypeEnvironment)Convert.ToInt32(Reader["ETS_TYPE_ENVIRONMENT"]);

            // Unlike the other flags, this one passes the raw column value without calling
            // ToString.
            if (!System.DBNull.Value.Equals(Reader["WORKINGHOUR_ENABLED"]))
                workingHourEnabled = Conversion.GetBoolFromObjectValue(Reader["WORKINGHOUR_ENABLED"]);

            // The start and end times are kept as text and not validated here. The "00:00"/"24:00"
            // defaults stay in place when the columns are DBNull.
            if (!System.DBNull.Value.Equals(Reader["WORKINGHOUR_START"]))
                workingHourStart = Conversion.SQLToStr(Convert.ToString(Reader["WORKINGHOUR_START"]));

            if (!System.DBNull.Value.Equals(Reader["WORKINGHOUR_END"]))
                workingHourEnd = Conversion.SQLToStr(Convert.ToString(Reader["WORKINGHOUR_END"]));

            // -1 is kept when the column is DBNull.
            if (!System.DBNull.Value.Equals(Reader["ID_RELATED_ENVIRONMENT"]))
                idRelatedEnvironment = Convert.ToInt32(Reader["ID_RELATED_ENVIRONMENT"].ToString());

            // Both objects read their own columns from the same current row. They must be built
            // while the reader is still on that row, before any Read call moves it.
            this.preconditioning = new BIGPreconditioning(ref Reader);
            this.preconditioningEnd = new BIGPreconditioningEnd(ref Reader);
            #endregion
        }
        #endregion Constructors

       
    }
}
