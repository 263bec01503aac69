/*
 * Works out which features and count limits a licence grants, either from a tier and size or from
 * stored rows, and can write that set back to the SETTINGS table. The tier constructor fills the
 * counts and core flags from fixed tables keyed by VersionType and Version. It then calls
 * LoadActiveModule, which adds integration-module flags, a gateway count, an expiry date and a
 * username read from SETTINGS rows whose names start with Licence. The constructor that takes only
 * a connection string reads the core flags, counts, type and version from those same rows before
 * calling LoadActiveModule. Save upserts every field under Licence-prefixed names, most of which
 * the loaders read back. PMSInterface is the only writable property, so all other state changes
 * only through the constructors and LoadActiveModule.
 */
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
    /// <summary>
    /// COM clients see only the members of IWelbeRia2FeatureActivation, because
    /// ClassInterfaceType.None generates no class interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class WelbeRia2FeatureActivation : IWelbeRia2FeatureActivation
    {
        /// <summary>
        /// The cast of -1 stays here until a constructor assigns a type. The string constructor
        /// keeps it when no LicenceType row exists, or when an earlier read throws before that row
        /// is reached. LoadActiveModule compares only against Freeware, so it handles this value
        /// like any paid type and reads the module rows.
        /// </summary>
        private Static.Enum.WelbeRia2VersionType versionType = ((Static.Enum.WelbeRia2VersionType)(-1));
        public Static.Enum.WelbeRia2VersionType VersionType
        {
            get
            {
                return versionType;
            }
        }

        /// <summary>
        /// Also starts as a cast of -1. The tier constructor always overwrites it. The string
        /// constructor overwrites it only if a non-empty LicenceVersion row is read, and that row
        /// is read last, just before LoadActiveModule.
        /// </summary>
        private Static.Enum.WelbeRia2Version2018 version = ((Static.Enum.WelbeRia2Version2018)(-1));
        public Static.Enum.WelbeRia2Version2018 Version
        {
            get
            {
                return version;
            }
        }

        /// <summary>
        /// Stays MinValue unless LoadActiveModule reads a non-empty LicenceExpiringDate row. Both
        /// the Freeware branch and the paid branch of that method read the row.
        /// </summary>
        private System.DateTime expirationDate = System.DateTime.MinValue;
        public System.DateTime ExpirationDate
        {
            get
            {
                return this.expirationDate;
            }
        }

        /// <summary>
        /// Stays empty unless the paid branch of LoadActiveModule reads a non-empty
        /// LicenceExpiringUsername row. The Freeware branch never reads it.
        /// </summary>
        private string username = "";
        public string Username
        {
            get
            {
                return this.username;
            }
        }

        /// <summary>
        /// Starts at 0, the int default. The tier constructor sets it from the tier and size, and
        /// Int32.MaxValue stands for no limit. Any tier and size pair without a matching case
        /// leaves it at 0.
        /// </summary>
        private int allowedRooms;
        public int AllowedRooms
        {
            get
            {
                return this.allowedRooms;
            }
        }

        /// <summary>
        /// Starts at 0. Custom, Relay and Nemo set it to Int32.MaxValue. Gold and Platinum take it
        /// from the size table or from the LicenceAllowedAddresses row.
        /// </summary>
        private int allowedAddresses;
        public int AllowedAddresses
        {
            get
            {
                return this.allowedAddresses;
            }
        }

        /// <summary>
        /// Set by the tier constructor, then changed only by LoadActiveModule. That method keeps
        /// the larger of this value and the stored LicenceAllowedFinalGateways count, so the stored
        /// row can raise it but never lower it.
        /// </summary>
        private int allowedGateways;
        public int AllowedGateways
        {
            get
            {
                return this.allowedGateways;
            }
        }

        /// <summary>
        /// Every paid tier in the tier constructor sets this to Int32.MaxValue. Freeware sets it to
        /// 0. The string constructor reads it from LicenceAllowedCardProgrammerGateways.
        /// </summary>
        private int allowedCardProgrammerGateways;
        public int AllowedCardProgrammerGateways
        {
            get
            {
                return this.allowedCardProgrammerGateways;
            }
        }

        /// <summary>
        /// The Custom tier is the only tier that sets this true. Otherwise it comes from the
        /// LicenceMultiInstanceGUID row, in the string constructor only.
        /// </summary>
        private bool multiInstanceGUID;
        public bool MultiInstanceGUID
        {
            get
            {
                return this.multiInstanceGUID;
            }
        }

        private bool accessControl;
        public bool AccessControl
        {
            get
            {
                return this.accessControl;
            }
        }

        private bool preconditioning;
        public bool Preconditioning
        {
            get
            {
                return this.preconditioning;
            }
        }

        private bool supervisioning;
        public bool Supervisioning
        {
            get
            {
                return this.supervisioning;
            }
        }

        /// <summary>
        /// This is the only flag that starts true. The tier constructor also resets it to true, and
        /// among the tiers only Freeware clears it. The string constructor keeps true unless a
        /// LicenceDeviceAndAddress row says otherwise.
        /// </summary>
        private bool deviceAndAddress = true;
        public bool DeviceAndAddress
        {
            get
            {
                return this.deviceAndAddress;
            }
        }

        private bool sceneAndSchedule;
        public bool SceneAndSchedule
        {
            get
            {
                return this.sceneAndSchedule;
            }
        }

        private bool logicAndAlarm;
        public bool LogicAndAlarm
        {
            get
            {
                return this.logicAndAlarm;
            }
        }

        private bool calendar;
        public bool Calendar
        {
            get
            {
                return this.calendar;
            }
        }

        private bool report;
        public bool Report
        {
            get
            {
                return this.report;
            }
        }

        private bool blackBox;
        public bool BlackBox
        {
            get
            {
                return this.blackBox;
            }
        }

        private bool energyPeriod;
        public bool EnergyPeriod
        {
            get
            {
                return this.energyPeriod;
            }
        }

        private bool accounting;
        public bool Accounting
        {
            get
            {
                return this.accounting;
            }
        }

        private bool dataProcess;
        public bool DataProcess
        {
            get
            {
                return this.dataProcess;
            }
        }

        private bool scheduledReport;
        public bool ScheduledReport
        {
            get
            {
                return this.scheduledReport;
            }
        }

        private bool hospitalCall;
        public bool HospitalCall
        {
            get
            {
                return this.hospitalCall;
            }
        }

        private bool emergencyLamps;
        public bool EmergencyLamps
        {
            get
            {
                return this.emergencyLamps;
            }
        }

        /// <summary>
        /// This is the only property with a setter, so a caller can change it and then persist it
        /// through Save under LicencePMSInterface. A later LoadActiveModule call overwrites it,
        /// from the row on the paid branch or with true on the Freeware branch.
        /// </summary>
        private bool pmsInterface;
        public bool PMSInterface
        {
            get
            {
                return this.pmsInterface;
            }
            set
            {
                this.pmsInterface = value;
            }
        }

        private bool fidelio;
        public bool Fidelio
        {
            get
            {
                return this.fidelio;
            }
        }

        private bool saflock;
        public bool Saflock
        {
            get
            {
                return this.saflock;
            }
        }

        private bool salto;
        public bool Salto
        {
            get
            {
                return this.salto;
            }
        }

        private bool sip;
        public bool SIP
        {
            get
            {
                return this.sip;
            }
        }

        private bool simonvoss;
        public bool SimonVoss
        {
            get
            {
                return this.simonvoss;
            }
        }

        private bool gsm;
        public bool GSM
        {
            get
            {
                return this.gsm;
            }
        }

        private bool intesis;
        public bool Intesis
        {
            get
            {
                return this.intesis;
            }
        }

        private bool bluewave;
        public bool BlueWave
        {
            get
            {
                return this.bluewave;
            }
        }

        private bool plateRecognition;
        public bool PlateRecognition
        {
            get
            {
                return this.plateRecognition;
            }
        }

        private bool loRa;
        public bool LoRa
        {
            get
            {
                return this.loRa;
            }
        }

        private bool ads;
        public bool ADS
        {
            get
            {
                return this.ads;
            }
        }

        private bool network;
        public bool Network
        {
            get
            {
                return this.network;
            }
        }
        private bool security;
        public bool Security
        {
            get
            {
                return this.security;
            }
        }

        private bool dahua;
        public bool DAHUA
        {
            get
            {
                return this.dahua;
            }
        }

        /// <summary>
        /// For this flag and the two below it, the property names differ from the field names. Save
        /// and LoadActiveModule use the setting names LicenceKNX, LicenceMODBUS and LicenceMBUS.
        /// </summary>
        private bool knx;
        public bool GatewayKNXEnabled
        {
            get
            {
                return this.knx;
            }
        }

        private bool modbus;
        public bool GatewayMODBUSEnabled
        {
            get
            {
                return this.modbus;
            }
        }

        private bool mbus;
        public bool GatewayMBUSEnabled
        {
            get
            {
                return this.mbus;
            }
        }

        /// <summary>
        /// ConnectionString is used only by the GetDatabaseParameter reads in the Medium200 and
        /// Large200 cases and by the final LoadActiveModule call. IsNemo picks a second room and
        /// gateway table in the Relay and Nemo tiers and has no effect elsewhere. Exceptions from
        /// those reads, from their Convert.ToInt32 conversions, or from LoadActiveModule opening
        /// its connection are not caught here and reach the caller.
        /// </summary>
        public WelbeRia2FeatureActivation(Static.Enum.WelbeRia2VersionType VersionType, Static.Enum.WelbeRia2Version2018 Version, string ConnectionString, bool IsNemo = false)
        {
            // The constructor parameters shadow the property names, so these assignments use this.
            // to reach the fields.
            this.versionType = VersionType;
            this.version = Version;
            // Every flag is reset first so that each tier case only has to switch on what it
            // grants. Any flag a case leaves alone stays false, except deviceAndAddress, which
            // stays true. The counts are not reset here and start at 0.
            this.deviceAndAddress = true;
            this.multiInstanceGUID = false;
            this.accessControl = false;
            this.preconditioning = false;
            this.sceneAndSchedule = false;
            this.logicAndAlarm = false;
            this.calendar = false;
            this.blackBox = false;
            this.report = false;
            this.supervisioning = false;
            this.energyPeriod = false;
            this.accounting = false;
            this.dataProcess = false;
            this.scheduledReport = false;
            this.pmsInterface = false;
            this.emergencyLamps = false;
            this.multiInstanceGUID = false;
            this.hospitalCall = false;
            this.fidelio = false;
            this.saflock = false;
            this.salto = false;
            this.simonvoss = false;
            this.sip = false;
            this.emergencyLamps = false;
            this.pmsInterface = false;
            this.gsm = false;
            this.intesis = false;
            this.bluewave = false;
            this.plateRecognition = false;
            this.loRa = false;
            this.ads = false;
            this.network = false;
            this.dahua = false;
            this.security = false;
            this.knx = false;
            this.modbus = false;
            this.mbus = false;
            // A VersionType outside the six cases below matches nothing. Its counts stay 0 and its
            // flags keep the reset values above.
            switch (VersionType)
            {
                // Freeware zeroes all four counts and turns off every core flag, including
                // deviceAndAddress. Version is ignored here, and LoadActiveModule later turns
                // every integration module on for this type.
                case Static.Enum.WelbeRia2VersionType.Freeware:
                    this.allowedRooms = 0;
                    this.allowedAddresses = 0;
                    this.allowedGateways = 0;
                    this.allowedCardProgrammerGateways = 0;
                    this.multiInstanceGUID = false;
                    this.accessControl = false;
                    this.preconditioning = false;
                    this.supervisioning = false;
                    this.deviceAndAddress = false;
                    this.sceneAndSchedule = false;
                    this.logicAndAlarm = false;
                    this.calendar = false;
                    this.report = false;
                    this.blackBox = false;
                    this.energyPeriod = false;
                    this.accounting = false;
                    this.dataProcess = false;
                    this.scheduledReport = false;
                    break;
                // Custom grants unlimited counts and every core flag, and ignores Version.
                // Integration modules still come from the rows read in LoadActiveModule.
                case Static.Enum.WelbeRia2VersionType.Custom:
                    this.allowedRooms = System.Int32.MaxValue;
                    this.allowedAddresses = System.Int32.MaxValue;
                    this.allowedGateways = System.Int32.MaxValue;
                    this.allowedCardProgrammerGateways = System.Int32.MaxValue;
                    this.multiInstanceGUID = true;
                    this.accessControl = true;
                    this.preconditioning = true;
                    this.supervisioning = true;
                    this.deviceAndAddress = true;
                    this.sceneAndSchedule = true;
                    this.logicAndAlarm = true;
                    this.calendar = true;
                    this.report = true;
                    this.blackBox = true;
                    this.energyPeriod = true;
                    this.accounting = true;
                    this.dataProcess = true;
                    this.scheduledReport = true;
                    break;
                // Relay always gets one gateway, unlimited addresses and card programmer gateways,
                // and four core flags. Only the room count depends on Version. Versions other than
                // Small, Medium and Large match no case, so allowedRooms stays 0.
                case Static.Enum.WelbeRia2VersionType.Relay:
                    this.allowedAddresses = System.Int32.MaxValue;
                    this.allowedGateways = 1;
                    this.allowedCardProgrammerGateways = System.Int32.MaxValue;
                    this.accessControl = true;
                    this.preconditioning = true;
                    this.deviceAndAddress = true;
                    this.report = true;
                    switch (Version)
                    {
                        case Static.Enum.WelbeRia2Version2018.Small:
                            // For example, Small gives 15 rooms when IsNemo is true and 12
                            // otherwise. Medium gives 30 or 25, and Large gives 60 or 50.
                            if (IsNemo)
                                this.allowedRooms = 15;
                            else
                                this.allowedRooms = 12;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium:
                            if (IsNemo)
                                this.allowedRooms = 30;
                            else
                                this.allowedRooms = 25;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large:
                            if (IsNemo)
                                this.allowedRooms = 60;
                            else
                                this.allowedRooms = 50;
                            break;
                    }
                    break;
                // Nemo grants unlimited addresses and card programmer gateways and most core
                // flags, but not blackBox, energyPeriod, accounting, dataProcess or
                // multiInstanceGUID. Both gateways and rooms come from the Version switch below.
                // The pmsInterface and emergencyLamps assignments repeat the reset values.
                case Static.Enum.WelbeRia2VersionType.Nemo:
                    this.allowedAddresses = System.Int32.MaxValue;
                    this.allowedCardProgrammerGateways = System.Int32.MaxValue;
                    this.pmsInterface = false;
                    this.emergencyLamps = false;
                    this.accessControl = true;
                    this.preconditioning = true;
                    this.supervisioning = true;
                    this.deviceAndAddress = true;
                    this.sceneAndSchedule = true;
                    this.logicAndAlarm = true;
                    this.calendar = true;
                    this.report = true;
                    this.scheduledReport = true;
                    // Trial has no case in this switch, so Nemo Trial ends with 0 gateways and 0
                    // rooms.
                    switch (Version)
                    {
                        case Static.Enum.WelbeRia2Version2018.Small:
                            if (IsNemo)
                            {
                                this.allowedGateways = 1;
                                this.allowedRooms = 15;
                            }
                            else
                            {
                                this.allowedGateways = 1;
                                this.allowedRooms = 12;
                            }
                            break;
                        // For example, Medium with IsNemo false gives 2 gateways and 25 rooms.
                        // With IsNemo true it gives 1 gateway and 30 rooms.
                        case Static.Enum.WelbeRia2Version2018.Medium:
                            if (IsNemo)
                            {
                                this.allowedGateways = 1;
                                this.allowedRooms = 30;
                            }
                            else
                            {
                                this.allowedGateways = 2;
                                this.allowedRooms = 25;
                            }
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large:
                            if (IsNemo)
                            {
                                this.allowedGateways = 1;
                                this.allowedRooms = 60;
                            }
                            else
                            {
                                this.allowedGateways = 3;
                                this.allowedRooms = 50;
                            }
                            break;
                        // The Medium100 and Medium200 sizes keep the room count the same whatever
                        // IsNemo is. Only the gateway count differs: 2 when IsNemo is true, 4 or 5
                        // when it is false.
                        case Static.Enum.WelbeRia2Version2018.Medium100:
                            if (IsNemo)
                            {
                                this.allowedGateways = 2;
                                this.allowedRooms = 100;
                            }
                            else
                            {
                                this.allowedGateways = 4;
                                this.allowedRooms = 100;
                            }
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium200:
                            if (IsNemo)
                            {
                                this.allowedGateways = 2;
                                this.allowedRooms = 200;
                            }
                            else
                            {
                                this.allowedGateways = 5;
                                this.allowedRooms = 200;
                            }
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large200:
                            this.allowedGateways = System.Int32.MaxValue;
                            // Large200 allows unlimited gateways and reads the room count from the
                            // LicenceAllowedRooms row through GetDatabaseParameter, passing "2000"
                            // as one of its arguments. The result goes through Convert.ToInt32, so
                            // non-numeric text throws FormatException out of the constructor.
                            this.allowedRooms = System.Convert.ToInt32(Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LicenceAllowedRooms", "VALUE", "2000", true));
                            break;
                    }
                    break;
                // Gold grants every core flag except multiInstanceGUID, and deviceAndAddress stays
                // true from the reset. Rooms and card programmer gateways are unlimited, and the
                // Version switch sets the gateway and address limits in pairs.
                case Static.Enum.WelbeRia2VersionType.Gold:
                    this.allowedRooms = System.Int32.MaxValue;
                    this.allowedCardProgrammerGateways = System.Int32.MaxValue;
                    this.accessControl = true;
                    this.preconditioning = true;
                    this.sceneAndSchedule = true;
                    this.logicAndAlarm = true;
                    this.calendar = true;
                    this.blackBox = true;
                    this.report = true;
                    this.supervisioning = true;
                    this.energyPeriod = true;
                    this.accounting = true;
                    this.dataProcess = true;
                    this.scheduledReport = true;
                    switch (Version)
                    {
                        // Gold is the only tier with a Trial case: 1 gateway and 20 addresses.
                        case Static.Enum.WelbeRia2Version2018.Trial:
                            this.allowedGateways = 1;
                            this.allowedAddresses = 20;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Small:
                            this.allowedGateways = 1;
                            this.allowedAddresses = 250;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium:
                            this.allowedGateways = 2;
                            this.allowedAddresses = 500;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large:
                            this.allowedGateways = 3;
                            this.allowedAddresses = 1000;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium100:
                            this.allowedGateways = 4;
                            this.allowedAddresses = 1800;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium200:
                            this.allowedGateways = 5;
                            this.allowedAddresses = 2000;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large200:
                            this.allowedGateways = System.Int32.MaxValue;
                            // Large200 allows unlimited gateways and reads the address limit from
                            // the LicenceAllowedAddresses row, converted the same way as the room
                            // count in the Nemo tier.
                            this.allowedAddresses = System.Convert.ToInt32(Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LicenceAllowedAddresses", "VALUE", "2000", true));
                            break;
                    }
                    break;
                // Platinum grants only sceneAndSchedule, logicAndAlarm, calendar, report and
                // supervisioning, plus the deviceAndAddress it keeps from the reset. accessControl
                // and preconditioning stay false. Trial has no case, so Platinum Trial ends with 0
                // gateways and 0 addresses.
                case Static.Enum.WelbeRia2VersionType.Platinum:
                    this.allowedRooms = System.Int32.MaxValue;
                    this.allowedCardProgrammerGateways = System.Int32.MaxValue;
                    this.sceneAndSchedule = true;
                    this.logicAndAlarm = true;
                    this.calendar = true;
                    this.report = true;
                    this.supervisioning = true;
                    switch (Version)
                    {
                        case Static.Enum.WelbeRia2Version2018.Small:
                            this.allowedGateways = 1;
                            this.allowedAddresses = 250;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium:
                            this.allowedGateways = 2;
                            this.allowedAddresses = 500;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Large:
                            this.allowedGateways = 3;
                            this.allowedAddresses = 1000;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium100:
                            this.allowedGateways = 4;
                            this.allowedAddresses = 1800;
                            break;
                        case Static.Enum.WelbeRia2Version2018.Medium200:
                            this.allowedGateways = 5;
                            // For Platinum, Medium200 is the size that reads the address limit
                            // from LicenceAllowedAddresses. Gold uses a fixed 2000 for this size
                            // instead.
                            this.allowedAddresses = System.Convert.ToInt32(Static.DB.GetDatabaseParameter(ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "LicenceAllowedAddresses", "VALUE", "2000", true));
                            break;
                        // Platinum Large200 sets unlimited gateways and assigns allowedRooms
                        // MaxValue again. allowedAddresses is not set in this case, so it stays 0.
                        case Static.Enum.WelbeRia2Version2018.Large200:
                            this.allowedGateways = System.Int32.MaxValue;
                            this.allowedRooms = System.Int32.MaxValue;
                            break;
                    }
                    break;
            }
            // This runs last so that its Math.Max on the gateway count compares against the tier's
            // value. For example, Gold Medium sets 2 gateways: a stored
            // LicenceAllowedFinalGateways of 5 raises it to 5, and a stored value of 1 leaves it
            // at 2.
            this.LoadActiveModule(ConnectionString);
        }

        /// <summary>
        /// Starts from the field initializers: counts 0, deviceAndAddress true, type and version
        /// -1. It then replaces each value for which a non-empty row is found. Any exception,
        /// including a failed Open, is caught and discarded, which leaves the values read so far.
        /// LoadActiveModule runs only if every read before it succeeds.
        /// </summary>
        public WelbeRia2FeatureActivation(string ConnectionString)
        {
            // The connection is created before the try so the finally block can close it whichever
            // way the try exits.
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection();
            try
            {
                con.ConnectionString = ConnectionString;
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                con.Open();

                // Each query returns exactly one scalar: the row's VALUE if a row with that NAME
                // exists, or an empty string if none does. A NULL VALUE comes back as DBNull,
                // whose ToString is also empty, so the empty check below skips a missing row and a
                // NULL value alike.
                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAccessControl') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAccessControl' ELSE SELECT '';";
                string tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.accessControl = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAllowedAddresses') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAllowedAddresses' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                // Convert.ToInt32 throws on non-numeric text. The outer catch handles it, and
                // every read after this one is skipped.
                if (tmpText != "")
                    this.allowedAddresses = System.Convert.ToInt32(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAllowedRooms') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAllowedRooms' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.allowedRooms = System.Convert.ToInt32(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAllowedCardProgrammerGateways') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAllowedCardProgrammerGateways' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.allowedCardProgrammerGateways = System.Convert.ToInt32(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceBlackBox') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceBlackBox' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.blackBox = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceCalendar') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceCalendar' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.calendar = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceDeviceAndAddress') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceDeviceAndAddress' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.deviceAndAddress = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceLogicAndAlarm') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceLogicAndAlarm' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.logicAndAlarm = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceMultiInstanceGUID') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceMultiInstanceGUID' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.multiInstanceGUID = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicencePreconditioning') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicencePreconditioning' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.preconditioning = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceReport') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceReport' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.report = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSceneAndSchedule') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSceneAndSchedule' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.sceneAndSchedule = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSupervisioning') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSupervisioning' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.supervisioning = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceEnergyPeriod') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceEnergyPeriod' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.energyPeriod = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAccounting') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAccounting' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.accounting = Static.Conversion.GetBoolFromObjectValue(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceDataProcess') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceDataProcess' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.dataProcess = Static.Conversion.GetBoolFromObjectValue(tmpText);

                // Save writes the type as its integer value, so it is parsed back with
                // Convert.ToInt32 and cast. Nothing checks that the number is a defined member of
                // the enum.
                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceType') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceType' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.versionType = (Static.Enum.WelbeRia2VersionType)System.Convert.ToInt32(tmpText);

                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceVersion') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceVersion' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                // The version is stored as an integer the same way and cast back without a range
                // check.
                if (tmpText != "")
                    this.version = (Static.Enum.WelbeRia2Version2018)System.Convert.ToInt32(tmpText);
                // Type and version are read before this call so that the Freeware check inside
                // LoadActiveModule sees the stored type. The call opens a second connection while
                // this one is still open, and its exceptions fall into the catch below.
                this.LoadActiveModule(ConnectionString);
            }
            catch (System.Exception)
            {
            }
            finally
            {
                // This closes the connection only when it is open, which covers both a normal exit
                // and an exception in the middle of the reads.
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
        }

        /// <summary>
        /// This method is public, so it can be called again on an existing instance to refresh the
        /// module flags. For any type but Freeware it reads module flags, the gateway count, the
        /// expiry date and the username from SETTINGS. For Freeware it turns every module on and
        /// reads only the expiry date. Open is outside any try, so a connection failure reaches the
        /// caller.
        /// </summary>
        public void LoadActiveModule(string ConnectionString)
        {
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection();
            con.ConnectionString = ConnectionString;
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
            cmd.Connection = con;
            cmd.CommandType = System.Data.CommandType.Text;
            con.Open();
            string tmpText;
            // The branch depends on versionType as it is at the time of the call. Both
            // constructors set it before calling this method.
            if (this.versionType != Static.Enum.WelbeRia2VersionType.Freeware)
            {
                try
                {
                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceEmergencyLamps') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceEmergencyLamps' ELSE SELECT '';";
                    // This uses the same single-scalar query pattern as the constructor, and an
                    // empty result leaves the field unchanged.
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.emergencyLamps = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicencePMSInterface') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicencePMSInterface' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.pmsInterface = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceHospitalCall') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceHospitalCall' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.hospitalCall = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceFidelio') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceFidelio' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.fidelio = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSaflock') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSaflock' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.saflock = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSalto') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSalto' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.salto = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSimonVoss') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSimonVoss' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.simonvoss = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSIP') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSIP' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.sip = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceGSM') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceGSM' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.gsm = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceIntesis') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceIntesis' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.intesis = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceBlueWave') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceBlueWave' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.bluewave = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicencePlateRecognition') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicencePlateRecognition' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        this.plateRecognition = Static.Conversion.GetBoolFromObjectValue(tmpText);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceLoRa') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceLoRa' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    // From here on the flags are filled through the out overload of
                    // GetBoolFromObjectValue, which writes the result straight into the field
                    // instead of returning it.
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.loRa);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceADS') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceADS' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.ads);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceNetwork') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceNetwork' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.network);                 

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceSecurity') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceSecurity' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.security);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceDAHUA') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceDAHUA' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.dahua);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceKNX') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceKNX' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.knx);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceMODBUS') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceMODBUS' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.modbus);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceMBUS') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceMBUS' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    if (tmpText != "")
                        Static.Conversion.GetBoolFromObjectValue(tmpText, out this.mbus);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceAllowedFinalGateways') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceAllowedFinalGateways' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    // The stored count can only raise the current value. When called from the
                    // string constructor, allowedGateways is still 0, so a stored 3 gives 3, and a
                    // stored negative number leaves 0.
                    if (tmpText != "")
                        this.allowedGateways = System.Math.Max(System.Convert.ToInt32(tmpText), this.allowedGateways);

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceExpiringDate') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceExpiringDate' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    // The text is parsed with the culture returned by Static.BIG.ITCultureInfo().
                    // Text that culture cannot parse throws, the catch below ends the method, and
                    // the username is then not read.
                    if (tmpText != "")
                        this.expirationDate = System.Convert.ToDateTime(tmpText, Static.BIG.ITCultureInfo());

                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceExpiringUsername') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceExpiringUsername' ELSE SELECT '';";
                    tmpText = cmd.ExecuteScalar().ToString();
                    // Calling ToString on a string returns that same string.
                    if (tmpText != "")
                        this.username = tmpText.ToString();
                    // The connection is closed and the method returns here. The return keeps
                    // control from reaching the Freeware block below, and the finally block that
                    // follows sees the connection already closed.
                    con.Close();
                    return;
                }
                catch (System.Exception)
                {
                    // Any failed read or conversion ends the method without reporting it. Fields
                    // assigned before the failure keep their new values, and later fields keep
                    // whatever they held before the call.
                    return;
                }
                finally
                {
                    if (con != null && con.State != System.Data.ConnectionState.Closed)
                        con.Close();
                }
            }
            // Only Freeware reaches this point. Every integration module flag is set true without
            // consulting the SETTINGS rows, and the username is not read.
            this.hospitalCall = true;
            this.fidelio = true;
            this.saflock = true;
            this.salto = true;
            this.security = true;
            this.simonvoss = true;
            this.sip = true;
            this.emergencyLamps = true;
            this.pmsInterface = true;
            this.gsm = true;
            this.intesis = true;
            this.bluewave = true;
            this.knx = true;
            this.modbus = true;
            this.mbus = true;
            this.plateRecognition = true;
            this.loRa = true;
            this.ads = true;
            this.network = true;
            this.dahua = true;
            // This try has no catch. A failed read or date parse reaches the caller after the
            // finally block has closed the connection.
            try
            {
                cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME='LicenceExpiringDate') > 0 SELECT VALUE FROM SETTINGS WHERE NAME='LicenceExpiringDate' ELSE SELECT '';";
                tmpText = cmd.ExecuteScalar().ToString();
                if (tmpText != "")
                    this.expirationDate = System.Convert.ToDateTime(tmpText, Static.BIG.ITCultureInfo());
            }
            finally
            {
                if (con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
        }

        /// <summary>
        /// Upserts every field into SETTINGS, one row per setting name. Returns true once every row
        /// has been written and false if any exception occurs. No transaction wraps the loop, so
        /// rows written before a failure stay written.
        /// </summary>
        public bool Save(string ConnectionString)
        {
            bool boolParamReturn = false;
            System.Data.SqlClient.SqlConnection con = new System.Data.SqlClient.SqlConnection();
            try
            {
                // Keys and Values are parallel lists paired by index, 42 entries each. A new
                // setting needs an entry at the same position in both lists. Entries out of order
                // store values under the wrong names, and a shorter Values list makes Values[i]
                // throw, which the catch turns into false.
                System.Collections.Generic.List<string> Keys = new System.Collections.Generic.List<string>();
                Keys.Add("LicenceAccessControl");
                Keys.Add("LicenceAllowedAddresses");
                Keys.Add("LicenceAllowedRooms");
                Keys.Add("LicenceAllowedCardProgrammerGateways");
                Keys.Add("LicenceAllowedFinalGateways");
                Keys.Add("LicenceBlackBox");
                Keys.Add("LicenceCalendar");
                Keys.Add("LicenceDeviceAndAddress");
                Keys.Add("LicenceLogicAndAlarm");
                Keys.Add("LicenceMultiInstanceGUID");
                Keys.Add("LicencePreconditioning");
                Keys.Add("LicenceReport");
                Keys.Add("LicenceSceneAndSchedule");
                Keys.Add("LicenceSupervisioning");
                Keys.Add("LicenceAccounting");
                Keys.Add("LicenceEnergyPeriod");
                Keys.Add("LicenceDataProcess");
                Keys.Add("LicenceScheduledReport");
                Keys.Add("LicenceType");
                Keys.Add("LicenceVersion");
                Keys.Add("LicenceExpiringDate");
                Keys.Add("LicenceExpiringUsername");
                Keys.Add("LicenceEmergencyLamps");
                Keys.Add("LicencePMSInterface");
                Keys.Add("LicenceFidelio");
                Keys.Add("LicenceHospitalCall");
                Keys.Add("LicenceSaflock");
                Keys.Add("LicenceSalto");
                Keys.Add("LicenceSimonVoss");
                Keys.Add("LicenceSIP");
                Keys.Add("LicenceGSM");
                Keys.Add("LicenceIntesis");
                Keys.Add("LicenceBlueWave");
                Keys.Add("LicencePlateRecognition");
                Keys.Add("LicenceLoRa");
                Keys.Add("LicenceADS");
                Keys.Add("LicenceDAHUA");
                Keys.Add("LicenceNetwork");
                Keys.Add("LicenceKNX");
                Keys.Add("LicenceMODBUS");
                Keys.Add("LicenceMBUS");
                Keys.Add("LicenceSecurity");

                System.Collections.Generic.List<string> Values = new System.Collections.Generic.List<string>();
                // bool.ToString writes "True" or "False", which is the text the loaders later hand
                // to GetBoolFromObjectValue.
                Values.Add(this.accessControl.ToString());
                Values.Add(this.allowedAddresses.ToString());
                Values.Add(this.allowedRooms.ToString());
                Values.Add(this.allowedCardProgrammerGateways.ToString());
                Values.Add(this.allowedGateways.ToString());
                Values.Add(this.blackBox.ToString());
                Values.Add(this.calendar.ToString());
                Values.Add(this.deviceAndAddress.ToString());
                Values.Add(this.logicAndAlarm.ToString());
                Values.Add(this.multiInstanceGUID.ToString());
                Values.Add(this.preconditioning.ToString());
                Values.Add(this.report.ToString());
                Values.Add(this.sceneAndSchedule.ToString());
                Values.Add(this.supervisioning.ToString());
                Values.Add(this.accounting.ToString());
                Values.Add(this.energyPeriod.ToString());
                Values.Add(this.dataProcess.ToString());
                Values.Add(this.scheduledReport.ToString());
                // Type and version are written as integers, matching the Convert.ToInt32 and cast
                // the string constructor uses to read them.
                Values.Add(((int)this.versionType).ToString());
                Values.Add(((int)this.version).ToString());
                // Written with DateTime.ToString() under the current thread culture. When no date
                // was loaded, this writes MinValue.
                Values.Add(this.expirationDate.ToString());
                Values.Add(this.username.ToString());
                Values.Add(this.emergencyLamps.ToString());
                Values.Add(this.pmsInterface.ToString());
                Values.Add(this.fidelio.ToString());
                Values.Add(this.hospitalCall.ToString());
                Values.Add(this.saflock.ToString());
                Values.Add(this.salto.ToString());
                Values.Add(this.simonvoss.ToString());
                Values.Add(this.sip.ToString());
                Values.Add(this.gsm.ToString());
                Values.Add(this.intesis.ToString());
                Values.Add(this.bluewave.ToString());
                Values.Add(this.plateRecognition.ToString());
                Values.Add(this.loRa.ToString());
                Values.Add(this.ads.ToString());
                Values.Add(this.dahua.ToString());
                Values.Add(this.network.ToString());
                Values.Add(this.knx.ToString());
                Values.Add(this.modbus.ToString());
                Values.Add(this.mbus.ToString());
                Values.Add(this.security.ToString());

                con.ConnectionString = ConnectionString;
                System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand();
                cmd.Connection = con;
                cmd.CommandType = System.Data.CommandType.Text;
                // A single connection is opened and reused for every upsert in the loop.
                con.Open();
                for (int i = 0; i < Keys.Count; i++)
                {
                    // One statement updates the row when the name exists and inserts it otherwise,
                    // so repeated saves do not add duplicate names. Name and value are passed as
                    // parameters rather than placed in the SQL text.
                    cmd.CommandText = "IF (SELECT COUNT(ID) FROM SETTINGS WHERE NAME=@name) > 0 UPDATE SETTINGS SET VALUE=@value WHERE NAME=@name ELSE INSERT INTO SETTINGS (NAME,VALUE) VALUES (@name, @value)";
                    // The same command object is reused on every iteration, so the previous pair
                    // of parameters is cleared before the next pair is added.
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@name", Keys[i]);
                    cmd.Parameters.AddWithValue("@value", Values[i]);
                    cmd.ExecuteNonQuery();
                }
                // The connection is closed before true is returned. The finally block then sees it
                // closed and does nothing.
                con.Close();
                boolParamReturn = true;
                return boolParamReturn;
            }
            catch (System.Exception)
            {
                // Any failure, whether in Open or in any single upsert, is reported only as false.
                // The exception itself is discarded.
                boolParamReturn = false;
                return boolParamReturn;
            }
            finally
            {
                // Closes the connection after an exception left it open. After a normal close it
                // does nothing.
                if (con != null && con.State != System.Data.ConnectionState.Closed)
                    con.Close();
            }
        }
    }
}
