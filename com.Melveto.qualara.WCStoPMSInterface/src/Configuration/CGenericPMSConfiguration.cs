/*
 * Gives singleton access to the generic PMS section of the application configuration. A static
 * field builds the single instance when the type is first used. Its private constructor looks up
 * the "genericPMSConfiguration" section and stores it in a static field, and every property then
 * hands back a piece of that section. The nested classes hold string keys for commands, fields and
 * files, and the nested enum supplies the value type for the section's answer status collection.
 */
using System.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration
{
    public class CGenericPMSConfiguration :
       IFileComunicationConfiguration
    {
        /// <summary>
        /// Command keys. As in Fields and Files below, every constant's value is spelled exactly
        /// like its identifier.
        /// </summary>
        internal class Commands
        {
            internal const string CreateReservation = "CreateReservation";
            internal const string DeleteReservation = "DeleteReservation";
            internal const string CheckIn = "CheckIn";
            internal const string CheckOut = "CheckOut";
            internal const string CreateKey = "CreateKey";
            internal const string ModifyKey = "ModifyKey";
            internal const string DeleteKey = "DeleteKey";
            internal const string ReadKey = "ReadKey";
        }

        internal class Fields
        {
            internal const string MessageType = "MessageType";
            internal const string RoomNumber = "RoomNumber";
            internal const string CustomerID = "CustomerID";
            internal const string ReservationCode = "ReservationCode";
            internal const string FirstName = "FirstName";
            internal const string Surname = "Surname";
            internal const string ArrivalDate = "ArrivalDate";
            internal const string ArrivalTime = "ArrivalTime";
            internal const string DepartureDate = "DepartureDate";
            internal const string DepartureTime = "DepartureTime";
            internal const string City = "City";
            internal const string Title = "Title";
            internal const string CardCode = "CardCode";
            internal const string TerminalID = "TerminalID";
            internal const string CommonAreas = "CommonAreas";
            internal const string AnswareStatus = "AnswareStatus";
            internal const string Text = "Text";
            internal const string Date = "Date";
            internal const string Time = "Time";
        }

        internal class Files
        {
            internal const string RoomData = "RoomData";
            internal const string KeyManage = "KeyManage";
            internal const string KeyResponse = "KeyResponse";
        }

        /// <summary>
        /// OK is pinned to 0 and KO follows as 1. CGenericPMSSection uses this enum as the value
        /// type of its answerStatuses collection.
        /// </summary>
        internal enum AnswerStatus
        {
            OK = 0,
            KO
        }

    	#region manage singleton
    	/// <summary>
    	/// s_instance is declared before s_section, and s_section has no initializer, so the value
    	/// the constructor stores during static initialization is not overwritten afterwards.
    	/// Giving s_section an initializer would reset it after the constructor ran.
    	/// </summary>
    	private static CGenericPMSConfiguration s_instance = new CGenericPMSConfiguration();
        private static CGenericPMSSection s_section;

        private CGenericPMSConfiguration()
        {
            // The as cast yields null when the section is absent or of another type. In that case
            // each getter below throws NullReferenceException on first use instead of failing
            // here.
            s_section = ConfigurationManager.GetSection("genericPMSConfiguration") as CGenericPMSSection;
        }

        internal static CGenericPMSConfiguration Instance
        {
            get
            {
                return s_instance;
            }
        }
        #endregion
        public string CultureInfo
        {
            get
            {
                return s_section.CultureInfo;
            }
        }

        /// <summary>
        /// Exposes the section's answer statuses with the nested enum as value type; the section's
        /// own property is named AnswareStatuses.
        /// </summary>
        internal CBaseARCElementsCollection<CBaseARCElement<AnswerStatus>> AnswerStatusColl
        {
            get
            {
                return s_section.AnswareStatuses;
            }
        }

        /// <summary>
        /// This getter and the ones after it forward to the stored section on every call. Nothing
        /// is cached beyond the section object itself.
        /// </summary>
        public CFileManagerElement FileManagerElement
        {
            get
            {
                return s_section.FileManager;
            }
        }

        public CRecordFormatManagerElement RecordFormatManagerElement
        {
            get
            {
                return s_section.RecordFormatManager;
            }
        }

        public CCommandManagerElement CommandsManagerElement
        {
            get
            {
                return s_section.CommandManager;
            }
        }

        public CFieldManagerElement FieldManagerElement
        {
            get
            {
                return s_section.FieldManager;
            }
        }
    }
}
