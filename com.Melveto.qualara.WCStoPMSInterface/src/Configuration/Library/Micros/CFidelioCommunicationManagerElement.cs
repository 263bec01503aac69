using System.Configuration;

namespace com.Melveto.qualara.WCStoPMSInterface.Configuration.Library.Micros
{
    /// <summary>
    /// A CONFIGURATION ELEMENT to store configuration element related with the PhoenixFditeioInterface COMMUNICATION MANAGER
    /// 
    /// Attributes
    /// 
    /// heartbeatthreadtimeoutmilliseconds
    /// pinGheartbeatcount
    /// 
    /// </summary>
    internal class CFidelioCommunicationManagerElement : ConfigurationElement
    {
        #region CONST

        /// <summary>
        /// The default TIMEOUT MILLISECONDS parameter default value
        /// </summary>
        private const int DEFAULT_HEART_BEAT_TIMEOUT_MILLISECONDS_INT = 1000;

        /// <summary>
        /// The default PING HEARTBEAT COUNT perameter default value
        /// </summary>
        private const int DEFAULT_PING_HEART_BEAT_COUNT_INT = 30;

        /// <summary>
        /// The default check integrity parameter default value
        /// </summary>
        private const int DEFAULT_CHECK_INTEGRITY_HEART_BEAT_COUNT_INT = 0;

        /// <summary>
        /// The default WAITING FOR RECONNECTION defauklt value
        /// </summary>
        private const int DEFAULT_WAITING_FOR_RECONNECTION_MILLISECONDS_INT = 60000;

        /// <summary>
        /// The default MINIMUM WAITING TIME FOR SENDING DEFAULT VALUE
        /// </summary>
        private const int DEFAULT_MINIMUM_WAITING_TIME_FOR_SENDING_MILLISECONDS_INT = 300;

        /// <summary>
        /// The default MINIMUM WAITING TIME BETWEEN TWO KEY REQUESTS
        /// </summary>
        private const int DEFAULT_MINIMUM_WAITIN_GBETWEEN_TWO_KEYREQUEST_MILLISECONDS_INT = 5000;

        /// <summary>
        /// The default MIN DISTANCE BETWEEN TWO PING MESSAGES
        /// </summary>
        private const int DEFAULT_MINIMUM_DISTANCE_BETWEEEN_TWO_PINGS_MILLISECONDS = 5000;

        /// <summary>
        /// The heartbeattHREADtIMEOUTeCONDS ATTRIBUTE
        /// </summary>
        private const string HEARTBEAT_THREAD_TIMEOUT_MILLISECONDS_ATTRIBUTE_NAME_STR = "heartBeatThreadTimeoutMilliSeconds";

        /// <summary>
        /// The PINGoRSHeartBeat ATRIBUTE
        /// </summary>
        private const string PING_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR = "pingHeartbeatCount";

        /// <summary>
        /// The CHECK INTEGRITY HEARTBEAT COUNT ATTRIBUTE
        /// </summary>
        private const string CHECK_INTEGRITY_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR = "checkIntegrityHeartbeatCount";

        /// <summary>
        /// The WAITING FOR RECONNECTION MILLISECONDS ATTRIBUTE
        /// </summary>
        private const string WAITING_FOR_RECONNECTION_MILLISECONDS_ATTRIBUTE_NAME_STR = "waitingForReconnectionMilliseconds";

        /// <summary>
        /// The MINIMUM SENDING WAITING MILLISECONDS ATTRIBUTE
        /// </summary>
        private const string MINIMUM_SENDING_WAITING_MILLISECONDS_ATTRIBUTE_NAME_STR = "minimumSendingWaitingMilliSeconds";

        /// <summary>
        /// The MINIMUM WAITING BETWEEN TWO KEY REQUEST MILLISECONDS
        /// </summary>
        private const string MINIMUM_WAITING_BETWEEN_TWO_KEY_REQUEST_MILLISECONDS_ATTRIBUTE_NAME_STR = "minimumWaitingBetweenTwoKeyRequestMilliseconds";

        /// <summary>
        /// The MINIMUM WAIT BETWEEN TWO PINGS MILLISECONDS ATTRIBUTE
        /// </summary>
        private const string MINIMUM_DISTANCE_BETWEEEN_TWO_PINGS_MILLISECONDS_ATTRIBUTE_NAME_STR = "minimumDistanceBetweeenTwoPingsMilliseconds";

        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// The private CONFIGURATION ELEMENTS COLLECTION
        /// </summary>
        private static ConfigurationPropertyCollection s_properties;

        /// <summary>
        /// The HEARTBEAT THREAD TIMEOUT MILLISECONDS CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_heartBeatThreadTimeoutMilliSeconds;

        /// <summary>
        /// The PING HEARTBEAT COUNT CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_pingHeartbeatCount;

        /// <summary>
        /// The CHECK INTEGRITY HEARTBEAT COUNT CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_checkIntegrityHeartbeatCount;

        /// <summary>
        /// The WAITING FOR RECONNECTION MILLISECONDS CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_waitingForReconnectionMilliseconds;

        /// <summary>
        /// The MINIMUM SENDING WAITING MILLISECONDS CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_minimumSendingWaitingMilliSeconds;

        /// <summary>
        /// The MINIMUM WAITING BETWEEN TWO KEY REQUEST MILLISECONDS
        /// </summary>
        private static ConfigurationProperty s_minimumWaitingBetweenTwoKeyRequestMilliseconds;

        /// <summary>
        /// The MINIMUM WAITIN BETWEEN TWO PINGS CONFIGURATION ELEMENT
        /// </summary>
        private static ConfigurationProperty s_minimumDistanceBetweeenTwoPingsMilliseconds;

        #endregion

        #region STATIC METHODS

        /// <summary>
        /// The STATIC CONSTRUCTOR
        /// </summary>
        static CFidelioCommunicationManagerElement()
        {
            //Loads the static field first
            s_heartBeatThreadTimeoutMilliSeconds            = new ConfigurationProperty(HEARTBEAT_THREAD_TIMEOUT_MILLISECONDS_ATTRIBUTE_NAME_STR,                   typeof(int), DEFAULT_HEART_BEAT_TIMEOUT_MILLISECONDS_INT,                                   ConfigurationPropertyOptions.None);
            // Every timing attribute is optional and typed as int, so an absent attribute yields
            // its default while a value that is not an integer fails at configuration load time.
            s_pingHeartbeatCount                            = new ConfigurationProperty(PING_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR,                                    typeof(int), DEFAULT_PING_HEART_BEAT_COUNT_INT,                                             ConfigurationPropertyOptions.None);
            // The default for this count is zero, unlike the other defaults, so configurations
            // that leave it out get zero.
            s_checkIntegrityHeartbeatCount                  = new ConfigurationProperty(CHECK_INTEGRITY_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR,                         typeof(int), DEFAULT_CHECK_INTEGRITY_HEART_BEAT_COUNT_INT,                                  ConfigurationPropertyOptions.None);
            // The default is 60000 ms, that is 60 seconds of waiting before reconnecting.
            s_waitingForReconnectionMilliseconds            = new ConfigurationProperty(WAITING_FOR_RECONNECTION_MILLISECONDS_ATTRIBUTE_NAME_STR,                  typeof(int), DEFAULT_WAITING_FOR_RECONNECTION_MILLISECONDS_INT,                             ConfigurationPropertyOptions.None);
            // The default is 300 ms; no range is enforced here, so zero or a negative value passes
            // through to whichever code reads this setting.
            s_minimumSendingWaitingMilliSeconds             = new ConfigurationProperty(MINIMUM_SENDING_WAITING_MILLISECONDS_ATTRIBUTE_NAME_STR,                    typeof(int), DEFAULT_MINIMUM_WAITING_TIME_FOR_SENDING_MILLISECONDS_INT,                     ConfigurationPropertyOptions.None);
            // The default is 5000 ms, that is 5 seconds between two key requests.
            s_minimumWaitingBetweenTwoKeyRequestMilliseconds = new ConfigurationProperty(MINIMUM_WAITING_BETWEEN_TWO_KEY_REQUEST_MILLISECONDS_ATTRIBUTE_NAME_STR,  typeof(int), DEFAULT_MINIMUM_WAITIN_GBETWEEN_TWO_KEYREQUEST_MILLISECONDS_INT,               ConfigurationPropertyOptions.None);
            // The default is 5000 ms between two pings; no check ties this value to the heartbeat
            // timeout or the ping count.
            s_minimumDistanceBetweeenTwoPingsMilliseconds   = new ConfigurationProperty(MINIMUM_DISTANCE_BETWEEEN_TWO_PINGS_MILLISECONDS_ATTRIBUTE_NAME_STR,          typeof(int), DEFAULT_MINIMUM_DISTANCE_BETWEEEN_TWO_PINGS_MILLISECONDS,                     ConfigurationPropertyOptions.None);

            //Creates and populates the configuration element properties collection
            s_properties = new ConfigurationPropertyCollection();
            
            //Adds the attributes
            s_properties.Add(s_heartBeatThreadTimeoutMilliSeconds);
            // Each property must be added to the collection for its attribute to be recognised; an
            // attribute that is not registered is rejected by the configuration system as
            // unrecognised.
            s_properties.Add(s_pingHeartbeatCount);
            s_properties.Add(s_checkIntegrityHeartbeatCount);
            s_properties.Add(s_waitingForReconnectionMilliseconds);
            s_properties.Add(s_minimumSendingWaitingMilliSeconds);
            s_properties.Add(s_minimumWaitingBetweenTwoKeyRequestMilliseconds);
            s_properties.Add(s_minimumDistanceBetweeenTwoPingsMilliseconds);
        }

        #endregion

        #region PUBLIC INSTANCE ELEMENTS

        /// <summary>
        /// Gets the HEARTBEAT TIMEOUT THREAD SENDING MILLISECONDS 
        /// </summary>
        [ConfigurationProperty(HEARTBEAT_THREAD_TIMEOUT_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int HeartBeatThreadTimeoutMilliSeconds
        {
            // Returns the configured value, or the 1000 ms default when the attribute is absent.
            get { return (int)this[s_heartBeatThreadTimeoutMilliSeconds]; }
        }

        /// <summary>
        /// The PING HEARTBEAT COUNT
        /// </summary>
        [ConfigurationProperty(PING_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR)]
        internal int PingHeartbeatCount
        {
            // Returns the configured count, or 30 when the attribute is absent.
            get { return (int)this[s_pingHeartbeatCount]; }
        }

        /// <summary>
        /// The CHECK INTEGRITY HEARTBEAT COUNT
        /// </summary>
        [ConfigurationProperty(CHECK_INTEGRITY_HEARTBEAT_COUNT_ATTRIBUTE_NAME_STR)]
        internal int CheckIntegrityHeartbeatCount
        {
            // Returns the configured count, or 0 when the attribute is absent.
            get { return (int)this[s_checkIntegrityHeartbeatCount]; }
        }

        /// <summary>
        /// The CLIENT RECONNECTION TIMEOUT MILLISECONDS
        /// </summary>
        [ConfigurationProperty(WAITING_FOR_RECONNECTION_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int WaitingForReconnectionMilliseconds
        {
            // The value is in milliseconds despite the summary calling it a timeout; the default
            // is 60000.
            get { return (int)this[s_waitingForReconnectionMilliseconds]; }
        }

        /// <summary>
        /// The minimum waiting time in milliseconds for sending
        /// </summary>
        [ConfigurationProperty(MINIMUM_SENDING_WAITING_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int MinimumSendingWaitingMilliSeconds
        {
            // Returns the configured value, or 300 ms when the attribute is absent.
            get { return (int)this[s_minimumSendingWaitingMilliSeconds]; }
        }

        /// <summary>
        /// Gets the MINIMUM WAITING TIME Between Two Key Request Milliseconds
        /// </summary>
        [ConfigurationProperty(MINIMUM_WAITING_BETWEEN_TWO_KEY_REQUEST_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int MinimumWaitingBetweenTwoKeyRequestMilliseconds
        {
            // Returns the configured value, or 5000 ms when the attribute is absent.
            get { return (int)this[s_minimumWaitingBetweenTwoKeyRequestMilliseconds]; }
        }

        /// <summary>
        /// Gets the MINIMUM DISTANCE BETWEENT WO PINGS IN MILLISECONDS
        /// </summary>
        [ConfigurationProperty(MINIMUM_DISTANCE_BETWEEEN_TWO_PINGS_MILLISECONDS_ATTRIBUTE_NAME_STR)]
        internal int MinimumDistanceBetweeenTwoPingsMilliseconds
        {
            // Returns the configured value, or 5000 ms when the attribute is absent.
            get { return (int)this[s_minimumDistanceBetweeenTwoPingsMilliseconds]; }
        }


        #endregion
    }
}
