// Imports Classes

namespace Melveto.Classes
{
    /// <summary>
    /// Holds a fixed pairing of an instance GUID string and a message ID; both values come only
    /// from the constructor and have no setters.
    /// </summary>
    public class PMSRequiredOperation
    {
        private string instanceGUID;
        private long messageID;

        public string InstanceGUID
        {
            get
            {
                return instanceGUID;
            }
        }

        public long MessageID
        {
            get
            {
                return messageID;
            }
        }

        /// <summary>
        /// Stores both arguments exactly as given, with no checks, so a null or empty GUID is kept
        /// unchanged.
        /// </summary>
        public PMSRequiredOperation(string InstanceGUID, long MessageID)
        {
            this.instanceGUID = InstanceGUID;
            this.messageID = MessageID;
        }
    }
} 	
