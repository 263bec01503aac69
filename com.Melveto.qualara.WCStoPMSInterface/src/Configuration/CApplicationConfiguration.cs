/*
 * Exposes the "wcsConfiguration" section of the application configuration file through one
 * process-wide instance. The section is read once, when the class is first touched, and every
 * property after that forwards to the same cached section object, so edits made to the file during
 * a run are not seen. The nested classes hold the key strings for the WCS command, registry key
 * and PMS item entries of the collections returned here.
 */
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    internal class CApplicationConfiguration
    {
        #region Static Attributes

        /// <summary>
        /// Static initializers run in textual order, so this null assignment happens before
        /// s_instance is built. Placed after s_instance, it would wipe out the section the
        /// constructor has just loaded.
        /// </summary>
        private static CWCSSection s_section = null;
        /// <summary>
        /// Created by the static initializer, which the runtime runs once, so the configuration
        /// file is read on the first access to any static member.
        /// </summary>
        private static CApplicationConfiguration s_instance = new CApplicationConfiguration();

        #endregion

        #region Constructors

        private CApplicationConfiguration()
        {
            // The "as" cast gives null when the section is missing or is not a CWCSSection,
            // instead of throwing here. In that case the property getters below throw
            // NullReferenceException on first use.
            s_section = System.Configuration.ConfigurationManager.GetSection("wcsConfiguration") as CWCSSection;
        }

        #endregion

        #region Singleton Properties

        internal static CApplicationConfiguration Instance
        {
            get
            {
                return s_instance;
            }
        }

        #endregion

        #region Properties

        internal int WaitingForTryReconfigurationMilliseconds
        {
            get
            {
                // Every getter reads through the cached section, so values reflect the file as it
                // was when the instance was created.
                return s_section.WaitingForTryReconfigurationMilliseconds;
            }
        }

        internal CBaseARCElementsCollection<WCSCommandsARCElement> WCSCommandElement
        {
            get
            {
                return s_section.WCSCommands;
            }
        }

        internal CBaseARCElementsCollection<RegistryKeysARCElement> RegistryKeyElement
        {
            get
            {
                return s_section.RegistryKeys;
            }
        }

        internal CBaseARCElementsCollection<PMSItemsARCElement> PMSItemsElement
        {
            get
            {
                return s_section.PMSItems;
            }
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// Key strings for entries of the WCSCommands collection; each value equals its member
        /// name.
        /// </summary>
        internal class WCSCommand
        {
            internal const string CreateReservation = "CreateReservation";
            internal const string EditReservation = "EditReservation";
            internal const string DeleteReservation = "DeleteReservation";
            internal const string GetRoomNumber = "GetRoomNumber";
            internal const string GetRoomNumberByReservationCode = "GetRoomNumberByReservationCode";
            internal const string GetDefaultRoomNumber = "GetDefaultRoomNumber";
            internal const string CreateKeyForCustomer = "CreateKeyForCustomer";
            internal const string CreateKeyForReservation = "CreateKeyForReservation";
            internal const string ActivateKey = "ActivateKey";
            internal const string CheckIn = "CheckIn";
            internal const string CheckOut = "CheckOut";
            internal const string DeleteKey = "DeleteKey";
            internal const string WhiteKey = "WhiteKey";
            internal const string ReadKey = "ReadKey";
            internal const string WriteKey = "WriteKey";
            internal const string AddAccessToKey = "AddAccessToKey";
            internal const string AddRoomToReservation = "AddRoomToReservation";
            internal const string RemoveAccessToKey = "RemoveAccessToKey";
            internal const string DuplicateKey = "DuplicateKey";
            internal const string EditData = "EditData";
            internal const string GetReservationData = "GetReservationData";
            internal const string GetParameter = "GetParameter";
            internal const string SetParameter = "SetParameter";
            internal const string GetCardUID = "GetCardUID";
        }

        /// <summary>
        /// Key strings for entries of the RegistryKeys collection.
        /// </summary>
        internal class RegistryKey
        {
            internal const string LogFullPath = "LogFullPath";
            internal const string DBConnectionString = "DBConnectionString";
            internal const string SettingsFileDir = "SettingsFileDir";
        }

        /// <summary>
        /// Key strings for entries of the PMSItems collection; each value equals its member name.
        /// </summary>
        internal class PMSItem
        {
            internal const string Fidelio = "Fidelio";
            internal const string Hotel2000 = "Hotel2000";
            internal const string Leonardo = "Leonardo";
            internal const string ProtocolloWCS = "ProtocolloWCS";
            internal const string Nuconga = "Nuconga";
            internal const string Velmetra = "Velmetra";
            internal const string Passepartout = "Passepartout";
            internal const string SysHotelGenius = "SysHotelGenius";
            internal const string Protel = "Protel";
        }

        #endregion
    }
}
