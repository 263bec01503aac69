/*
 * Defines only constants, with no state or methods: node names for a main and a middle level of
 * gateway variables, kind strings for gateway messages, and integer info codes. Most error and
 * status codes sit next to a _DESC string holding their text, so the two are edited as a pair; the
 * info-request codes from 5000 and the final-gateway codes from 20001 have no text. Codes fall in
 * bands: 1000s for unsupported requests, 2000 for the master gateway, 3000s for device and CISA
 * connections, 4000s for setup and reload failures, 5000s for info, then 10007 and the 20000s
 * apart.
 */
namespace BIG.Static.Gateways
{
    public class GatewaysVariable
    {
        // Main Level
        public const string MIDDLE_CONNECTION_NAME = "Connection";
        public const string LOWER_DEVICE_NAME = "Device";
        public const string LOWER_TCP_NAME = "TCP";
        public const string LOWER_SUMMARY_NAME = "Summary";
        public const string VARIABLE_NODE_NAME = "Variables";
        /// <summary>
        /// MAIN_INFO_NAME holds the same text "Info" as GATEWAY_KIND_VALUE_INFO below, so a plain
        /// string compare cannot tell a main-level node name from that message kind.
        /// </summary>
        public const string MAIN_ERROR_NAME = "Error";
        public const string MAIN_WARNING_NAME = "Warning";
        public const string MAIN_INFO_NAME = "Info";
        public const string MAIN_DEVICE_INFO_NAME = "DeviceInfo";
        public const string MAIN_EMERGENCY_LAMP_NAME = "EmergencyLamp";
        public const string MAIN_EMERGENCY_LAMP_GROUP_NAME = "EmergencyLampGroup";
        public const string MAIN_SYSTEM_NAME = "System";
        // Middle Level
        public const string MIDDLE_REACHABLE_NAME = "Reachable";
        public const string MIDDLE_RESTART_SERVICE_NAME = "Restart";
        public const string MIDDLE_STOP_SERVICE_NAME = "Stop";
        public const string MIDDLE_MASK_VERSION_NAME = "MaskVersion";
        public const string MIDDLE_ORDER_NUMBER_NAME = "OrderNumber";
        public const string MIDDLE_SERIAL_NUMBER = "SerialNumber";
        public const string MIDDLE_PROGRAMMING_MODE_NAME = "ProgrammingMode";
        /// <summary>
        /// Program, load-state and run-state names come in two numbered sets, 1 and 2; supporting
        /// another program means adding all three names with the new number.
        /// </summary>
        public const string MIDDLE_APPLICATION_PROGRAM1_NAME = "ApplicationProgram1";
        public const string MIDDLE_LOAD_STATE1_NAME = "LoadState1";
        public const string MIDDLE_RUN_STATE1_NAME = "RunState1";
        public const string MIDDLE_APPLICATION_PROGRAM2_NAME = "ApplicationProgram2";
        public const string MIDDLE_LOAD_STATE2_NAME = "LoadState2";
        public const string MIDDLE_RUN_STATE2_NAME = "RunState2";
        public const string MIDDLE_ADDRESS_TABLE_LOAD_STATE_NAME = "AddressTableLoadState";
        public const string MIDDLE_ASSOCIATION_TABLE_LOAD_STATE_NAME = "AssociationTableLoadState";
        public const string MIDDLE_CODE_NAME = "Code";
        public const string MIDDLE_DESCRIPTION_NAME = "Description";
        public const string MIDDLE_TIMESTAMP_NAME = "TimeStamp";
        public const string MIDDLE_PULSE_NAME = "Pulse";

        /// <summary>
        /// Values for a message's kind: setup info, info, data, an operation result or a
        /// synchronize response.
        /// </summary>
        public const string GATEWAY_KIND_VALUE_SETUP_INFO = "SetupInfo";
        public const string GATEWAY_KIND_VALUE_INFO = "Info";
        public const string GATEWAY_KIND_VALUE_DATA = "Data";
        public const string GATEWAY_KIND_VALUE_OPERATION_RESULT = "OperationResult";
        public const string GATEWAY_KIND_VALUE_RESPONSESYNCHRONIZE = "ResponseSynchronize";

        // Rileviamo se la connessione al DB è ok
        public const int INFOCODE_DB_CONNECTIONSTRING = 5000;
        // Rileviamo se la connessione alla device gateway è ok
        public const int INFOCODE_DEVICE_CONNECTION_STATUS = 5001;
        // Info sul nome del pc dove è installato il software
        public const int INFOCODE_LOCAL_PC_NAME = 5002;
        // Info sull'id della configurazione gateway in db
        public const int INFOCODE_CONFIGURATION_DBID = 5003;
        // Info sulla versione com
        public const int INFOCODE_HELLO = 5004;
        // Info sulla connessione di client com supportate
        public const int INFOCODE_CONNECTED_CLIENTS = 5005;
        // Info sui gateway configurati
        public const int INFOCODE_GATEWAYS_CONFIGURATION = 5006;
        // Informazioni sui client GW connessi al server tcp
        public const int INFOCODE_TCP_CONNECTION_STATUS = 5008;
        // Informazioni settings gateway
        public const int INFOCODE_GATEWAY_SETTINGS = 5009;

        /// <summary>
        /// Request rejections: 1000 for an operation and 1001 for an info code that is not
        /// supported.
        /// </summary>
        public const int INFOCODE_OPERATION_NOT_SUPPORTED = 1000;
        public const string INFOCODE_OPERATION_NOT_SUPPORTED_DESC = "Required operation not supported!";
        public const int INFOCODE_INFOCODE_NOT_SUPPORTED = 1001;
        public const string INFOCODE_INFOCODE_NOT_SUPPORTED_DESC = "Required InfoCode not supported!";
        public const int INFOCODE_MASTERGATEWAY_NOT_CONNECTED = 2000;
        public const string INFOCODE_MASTERGATEWAY_NOT_CONNECTED_DESC = "Master Gateway not connected";
        /// <summary>
        /// 3000 and 3001 are the broken/ok pair for the device connection; 3100 and 3101 report
        /// read and write failures.
        /// </summary>
        public const int INFOCODE_GATEWAY_DEVICE_CONNECTION_BROKEN = 3000;
        public const string INFOCODE_GATEWAY_DEVICE_CONNECTION_BROKEN_DESC = "Device connection broken";
        public const int INFOCODE_GATEWAY_DEVICE_CONNECTION_OK = 3001;
        public const string INFOCODE_GATEWAY_DEVICE_CONNECTION_OK_DESC = "Device connection ok";
        public const int INFOCODE_GATEWAY_READ_ERROR = 3100;
        /// <summary>
        /// Ends with "from " and a trailing space, so text appended to it needs no separator.
        /// </summary>
        public const string INFOCODE_GATEWAY_READ_ERROR_DESC = "Error reading, no response received from ";
        public const int INFOCODE_GATEWAY_WRITE_ERROR = 3101;
        public const string INFOCODE_GATEWAY_WRITE_ERROR_DESC = "Writing exception!";
        /// <summary>
        /// Failures of write-setup (4000), delete-all-addresses (4500), reload-configuration (4501)
        /// and reload-settings (4502) requests.
        /// </summary>
        public const int INFOCODE_GATEWAY_WRITESETUP_ERROR = 4000;
        public const string INFOCODE_GATEWAY_WRITESETUP_ERROR_DESC = "Write setup request failed!";
        public const int INFOCODE_GATEWAY_DELETEALLADDRESSES_ERROR = 4500;
        public const string INFOCODE_GATEWAY_DELETEALLADDRESSES_ERROR_DESC = "Delete all addresses failed!";
        public const int INFOCODE_GATEWAY_RELOADCONFIG_ERROR = 4501;
        public const string INFOCODE_GATEWAY_RELOADCONFIG_ERROR_DESC = "Reload configuration failed!";
        public const int INFOCODE_GATEWAY_RELOADSETTINGS_ERROR = 4502;
        public const string INFOCODE_GATEWAY_RELOADSETTINGS_ERROR_DESC = "Reload settings failed!";

        /// <summary>
        /// Holds 5000, the same number as INFOCODE_DB_CONNECTIONSTRING above, so the two cannot be
        /// told apart by value and cannot both be case labels in one switch; unlike the error codes
        /// around it, it has no _DESC text.
        /// </summary>
        public const int INFOCODE_GATEWAY_ERROR = 5000;


        /// <summary>
        /// 10007 stands apart from every other band; its text calls the device connection closed
        /// rather than broken.
        /// </summary>
        public const int INFOCODE_FALCON_CONNECTION_NOT_OPENED = 10007;
        public const string INFOCODE_FALCON_CONNECTION_NOT_OPENED_DESC = "Device connection closed";

        /// <summary>
        /// CISA codes repeat the 3000/3001 pattern in the 3200s: broken, ok, and ok for the
        /// encoder, which has no broken counterpart.
        /// </summary>
        public const int INFOCODE_GATEWAY_CISADEAMON_CONNECTION_BROKEN = 3200;
        public const string INFOCODE_GATEWAY_CISADEAMON_CONNECTION_BROKEN_DESC = "CISA Deamon connection broken";
        public const int INFOCODE_GATEWAY_CISADEAMON_CONNECTION_OK = 3201;
        public const string INFOCODE_GATEWAY_CISADEAMON_CONNECTION_OK_DESC = "CISA Deamon connection ok";
        public const int INFOCODE_GATEWAY_CISAENCODER_CONNECTION_OK = 3202;
        public const string INFOCODE_GATEWAY_CISAENCODER_CONNECTION_OK_DESC = "CISA Encoder connection ok";

        /// <summary>
        /// Final-gateway codes carry no _DESC text: 20001-20002 for not found and disconnected,
        /// 20101-20103 for connection lost, ok and impossible, 20201 for a wrong request.
        /// </summary>
        public const int INFOCODE_FINALGATEWAY_NOT_FOUND = 20001;
        public const int INFOCODE_FINALGATEWAY_DISCONNECTED = 20002;

        public const int INFOCODE_FINALGATEWAY_CONNECTION_LOST = 20101;
        public const int INFOCODE_FINALGATEWAY_CONNECTION_OK = 20102;
        public const int INFOCODE_FINALGATEWAY_CONNECTION_IMPOSSIBLE = 20103;

        public const int INFOCODE_FINALGATEWAY_WRONG_REQUEST = 20201;
    }
}
