namespace BIG.Static.Gateways.Omnia
{
    /// <summary>
    /// Omnia Alexa.
    /// </summary>
    public static class Alexa
    {
        /// <summary>
        /// Full path pre-definito.
        /// </summary>
        public const string AWS = "aws/";
        /// <summary>
        /// Path discovery
        /// </summary>
        public const string DISCOVERY = "/discovery";
        /// <summary>
        /// Path thermostat
        /// </summary>
        public const string THERMOSTAT = "/thermostat";
        /// <summary>
        /// Path blinds
        /// </summary>
        public const string BLINDS = "/blind";
        /// <summary>
        /// Path dimmer
        /// </summary>
        public const string DIMMER = "/dimmer";
        /// <summary>
        /// Path switch
        /// </summary>
        public const string SWITCH = "/switch";
        /// <summary>
        /// Produttore delle smart-component.
        /// </summary>
        public const string SMART_COMPONENT_MANUFACTURER = "WelbeRia";
        /// <summary>
        /// Alexa discovery example: https://developer.amazon.com/it/docs/smarthome/steps-to-build-a-smart-home-skill.html
        /// </summary>
        public const string ALEXA_DISCOVERY = "Alexa.Discovery";
        /// <summary>
        /// Namespace for Alexa Thermostat Controller API reference.
        /// </summary>
        public const string THERMOSTAT_CONTROLLER = "Alexa.ThermostatController";
        /// <summary>
        /// Namespace for Alexa API reference: https://developer.amazon.com/it/docs/device-apis/alexa-thermostatcontroller.html
        /// </summary>
        public const string ALEXA = "Alexa";
        /// <summary>
        /// Namespace for Alexa TemperatureSensor API reference: https://developer.amazon.com/it/docs/device-apis/alexa-temperaturesensor.html
        /// </summary>
        public const string TEMPERATURE_SENSOR = "Alexa.TemperatureSensor";
        /// <summary>
        /// Namespace for Alexa RangeController API reference: https://developer.amazon.com/it/docs/device-apis/alexa-rangecontroller.html
        /// </summary>
        public const string RANGE_CONTROLLER = "Alexa.RangeController";
        /// <summary>
        /// Namespace for Alexa PowerController API reference: https://developer.amazon.com/it/docs/device-apis/alexa-powercontroller.html
        /// </summary>
        public const string POWER_CONTROLLER = "Alexa.PowerController";
        /// <summary>
        /// Namespace for Alexa BrightnessController API reference: https://developer.amazon.com/it/docs/device-apis/alexa-brightnesscontroller.html
        /// </summary>
        public const string BRIGHTNESS_CONTROLLER = "Alexa.BrightnessController";
        /// <summary>
        /// Namespace for Alexa EndpointHealth API reference: https://developer.amazon.com/it/docs/device-apis/alexa-endpointhealth.html
        /// </summary>
        public const string ENDPOINT_HEALTH = "Alexa.EndpointHealth";
        /// <summary>
        /// Namespace for Alexa Report State: https://developer.amazon.com/it/docs/device-apis/alexa-property-schemas.html#interfaces
        /// </summary>
        public const string REPORT_STATE = "Alexa.ReportState";
        /// <summary>
        /// Directive payload names.
        /// </summary>
        public const string DISCOVER = "Discover";
        /// <summary>
        /// Directive payload name.
        /// </summary>
        public const string DISCOVER_RESPONSE = "Discover.Response";
        /// <summary>
        /// Directive names are PascalCase in Alexa smart home messages, while the property names
        /// further down are camelCase. A value with the wrong case will not match incoming
        /// directives.
        /// </summary>
        public const string SET_TARGET_TEMPERATURE = "SetTargetTemperature";
        /// <summary>
        /// AdjustTargetTemperature carries a change relative to the current setpoint, while
        /// SetTargetTemperature carries an absolute value, so each needs its own branch.
        /// </summary>
        public const string ADJUST_TARGET_TEMPERATURE = "AdjustTargetTemperature";
        /// <summary>
        /// A mode change is a separate directive from a setpoint change and carries no temperature.
        /// </summary>
        public const string SET_THERMOSTAT_MODE = "SetThermostatMode";
        /// <summary>
        /// Payload name for response.
        /// </summary>
        public const string RESPONSE = "Response";
        /// <summary>
        /// Property property names.
        /// </summary>
        public const string THERMOSTAT_MODE = "thermostatMode";
        /// <summary>
        /// Property names follow the Alexa property schemas exactly. Renaming a value breaks the
        /// match with reported properties.
        /// </summary>
        public const string TARGET_SETPOINT = "targetSetpoint";
        /// <summary>
        /// This is the TemperatureSensor reading, reported next to the thermostat setpoints under a
        /// different namespace.
        /// </summary>
        public const string TEMPERATURE = "temperature";
        /// <summary>
        /// The lower and upper setpoints form a pair for dual-setpoint thermostats. A device
        /// without that support answers with DUAL_SETPOINTS_UNSUPPORTED.
        /// </summary>
        public const string LOWER_SETPOINT = "lowerSetpoint";
        public const string UPPER_SETPOINT = "upperSetpoint";
        /// <summary>
        /// Directive payload names: Range controller.
        /// </summary>
        public const string SET_RANGE_VALUE = "SetRangeValue";
        /// <summary>
        /// This property name is shared by SetRangeValue and AdjustRangeValue responses.
        /// </summary>
        public const string RANGE_VALUE = "rangeValue";
        /// <summary>
        /// The adjust form carries a delta to add to the current range value, not a target value.
        /// </summary>
        public const string ADJUST_RANGE_VALUE = "AdjustRangeValue";
        /// <summary>
        /// Directive Power Controller.
        /// </summary>
        public const string TURN_ON = "TurnOn";
        /// <summary>
        /// The powerState property reports the result of both TurnOn and TurnOff.
        /// </summary>
        public const string POWER_STATE = "powerState";
        public const string TURN_OFF = "TurnOff";
        /// <summary>
        /// Directive Brightness.
        /// </summary>
        public const string SET_BRIGHTNESS = "SetBrightness";
        /// <summary>
        /// The brightness property reports the result of both SetBrightness and AdjustBrightness.
        /// The adjust form carries a delta.
        /// </summary>
        public const string BRIGHTNESS = "brightness";
        public const string ADJUST_BRIGHTNESS = "AdjustBrightness";
        /// <summary>
        /// Report stare directive name.
        /// </summary>
        public const string REPORT_STATE_NAME = "ReportState";
        /// <summary>
        /// Payload type.
        /// </summary>
        public const string STATE_REPORT = "StateReport";
        /// <summary>
        /// Property name for connectivity.
        /// </summary>
        public const string CONNECTIVITY = "connectivity";
        /// <summary>
        /// Directive AlexaInterface.
        /// </summary>
        public const string ADD_OR_UPDATE_REPORT = "AddOrUpdateReport";
        /// <summary>
        /// ChangeReport is sent without a preceding directive, so it carries one of the cause types
        /// listed below.
        /// </summary>
        public const string DELETE_REPORT = "DeleteReport";
        public const string CHANGE_REPORT = "ChangeReport";
        /// <summary>
        /// Error response name.
        /// </summary>
        public const string ERROR_RESPONSE = "ErrorResponse";
        /// <summary>
        /// Cause types
        /// </summary>
        public const string APP_INTERACTION = "APP_INTERACTION";
        /// <summary>
        /// Cause type values are upper snake case and are sent as listed.
        /// </summary>
        public const string PERIODIC_POLL = "PERIODIC_POLL";
        public const string PHYSICAL_INTERACTION = "PHYSICAL_INTERACTION";
        public const string VOICE_INTERACTION = "VOICE_INTERACTION";
        #region ENDPOINT CONTROLLER
        /// <summary>
        /// Error codes for Alexa
        /// </summary>
        public const string ALREADY_IN_OPERATION = "ALREADY_IN_OPERATION";
        /// <summary>
        /// These are the error type values placed in an ErrorResponse payload. They must be sent
        /// exactly as written.
        /// </summary>
        public const string BRIDGE_UNREACHABLE = "BRIDGE_UNREACHABLE";
        public const string CLOUD_CONTROL_DISABLED = "CLOUD_CONTROL_DISABLED";
        public const string ENDPOINT_BUSY = "ENDPOINT_BUSY";
        public const string ENDPOINT_CONTROL_UNAVAILABLE = "ENDPOINT_CONTROL_UNAVAILABLE";
        public const string ENDPOINT_LOW_POWER = "ENDPOINT_LOW_POWER";
        public const string ENDPOINT_UNREACHABLE = "ENDPOINT_UNREACHABLE";
        /// <summary>
        /// An expired credential and an invalid credential are separate codes, so keep the two
        /// cases apart.
        /// </summary>
        public const string EXPIRED_AUTHORIZATION_CREDENTIAL = "EXPIRED_AUTHORIZATION_CREDENTIAL";
        public const string FIRMWARE_OUT_OF_DATE = "FIRMWARE_OUT_OF_DATE";
        public const string HARDWARE_MALFUNCTION = "HARDWARE_MALFUNCTION";
        public const string INSUFFICIENT_PERMISSIONS = "INSUFFICIENT_PERMISSIONS";
        public const string INTERNAL_ERROR = "INTERNAL_ERROR";
        public const string INVALID_AUTHORIZATION_CREDENTIAL = "INVALID_AUTHORIZATION_CREDENTIAL";
        public const string INVALID_DIRECTIVE = "INVALID_DIRECTIVE";
        public const string INVALID_VALUE = "INVALID_VALUE";
        public const string NO_SUCH_ENDPOINT = "NO_SUCH_ENDPOINT";
        public const string NOT_CALIBRATED = "NOT_CALIBRATED";
        public const string NOT_IN_OPERATION = "NOT_IN_OPERATION";
        public const string NOT_SUPPORTED_IN_CURRENT_MODE = "NOT_SUPPORTED_IN_CURRENT_MODE";
        public const string NOT_SUPPORTED_WITH_CURRENT_BATTERY_CHARGE_STATE = "NOT_SUPPORTED_WITH_CURRENT_BATTERY_CHARGE_STATE";
        public const string PARTNER_APPLICATION_REDIRECTION = "PARTNER_APPLICATION_REDIRECTION";
        public const string POWER_LEVEL_NOT_SUPPORTED = "POWER_LEVEL_NOT_SUPPORTED";
        public const string RATE_LIMIT_EXCEEDED = "RATE_LIMIT_EXCEEDED";
        /// <summary>
        /// TEMPERATURE_VALUE_OUT_OF_RANGE is the temperature-specific counterpart of the generic
        /// VALUE_OUT_OF_RANGE below.
        /// </summary>
        public const string TEMPERATURE_VALUE_OUT_OF_RANGE = "TEMPERATURE_VALUE_OUT_OF_RANGE";
        public const string TOO_MANY_FAILED_ATTEMPTS = "TOO_MANY_FAILED_ATTEMPTS";
        public const string VALUE_OUT_OF_RANGE = "VALUE_OUT_OF_RANGE";
        /// <summary>
        /// Error codes for Alexa Thermostat Controller API.
        /// </summary>
        public const string REQUESTED_SETPOINTS_TOO_CLOSE = "REQUESTED_SETPOINTS_TOO_CLOSE";
        /// <summary>
        /// These thermostat errors belong to the Alexa.ThermostatController namespace, not the
        /// generic Alexa namespace used for the codes above.
        /// </summary>
        public const string THERMOSTAT_IS_OFF = "THERMOSTAT_IS_OFF";
        public const string UNSUPPORTED_THERMOSTAT_MODE = "UNSUPPORTED_THERMOSTAT_MODE";
        public const string DUAL_SETPOINTS_UNSUPPORTED = "DUAL_SETPOINTS_UNSUPPORTED";
        public const string TRIPLE_SETPOINTS_UNSUPPORTED = "TRIPLE_SETPOINTS_UNSUPPORTED";
        public const string UNWILLING_TO_SET_SCHEDULE = "UNWILLING_TO_SET_SCHEDULE";
        public const string UNWILLING_TO_SET_VALUE = "UNWILLING_TO_SET_VALUE";
        #endregion
    }
    /// <summary>
    /// Costante per gruppi di controllo.
    /// </summary>
    public static class ControlGroup
    {
        /// <summary>
        /// Etichetta del nodo contenente i nodi di gestione dei gruppi di controllo.
        /// </summary> 
        public const string CONTROL_GROUPS_NODE_NAME = "ControlGroups";
        /// <summary>
        /// Etichetta del nodo contenente il singolo gruppo di controllo.
        /// </summary> 
        public const string CONTROL_GROUP_MAIN_NODE_NAME = "ControlGroup";
        /// <summary>
        /// Etichetta del nodo contenente il controllo del singolo gruppo.
        /// </summary> 
        public const string CONTROL_GROUP_CONTROL_NODE_NAME = "Control";
        /// <summary>
        /// Etichetta del nodo contenente lo stato del singolo gruppo.
        /// </summary> 
        public const string CONTROL_GROUP_STATE_NODE_NAME = "State";
        /// <summary>
        /// Etichetta del nodo contenente la soglia di attivazione del singolo gruppo.
        /// </summary> 
        public const string CONTROL_GROUP_ACTUAL_THRESHOLD_NODE_NAME = "ActualThreshold";
        /// <summary>
        /// Etichetta del nodo contenente il flag di attivazione del gruppo.
        /// </summary> 
        public const string CONTROL_GROUP_ACTIVE_NODE_NAME = "Active";

    }
    /// <summary>
    /// Constanti per Environment
    /// </summary>
    public static class Environment
    {
        /// <summary>
        /// XML element names are case-sensitive, so a change here must match the stored documents.
        /// This is the container holding one Environment element per room.
        /// </summary>
        public const string ENVIRONMENTS_MAIN_NODE_NOME = "Environments";
        public const string ENVIRONMENT_MAIN_NODE_NOME = "Environment";
        public const string ENVIRONMENT_ISCLEAN_NODE_NAME = "IsClean";
        public const string ENVIRONMENT_CHECKIN_NODE_NAME = "CheckIn";
        public const string ENVIRONMENT_ROOMBUSY_NODE_NAME = "RoomBusy";
        public const string ENVIRONMENT_TYPECARDINSERTED_NODE_NAME = "TypeCardInserted";
        /// <summary>
        /// The customer ID and the customer name are stored in separate elements, each paired with
        /// its own timestamp element.
        /// </summary>
        public const string ENVIRONMENT_LASTACCESSCUSTOMER_ID_NODE_NAME = "LastAccessCustomerID";
        public const string ENVIRONMENT_LASTACCESSCUSTOMER_NODE_NAME = "LastAccessCustomer";
        public const string ENVIRONMENT_LASTACCESSCUSTOMERTIMESTAMP_NODE_NAME = "LastAccessCustomerTimeStamp";
        /// <summary>
        /// Staff access uses the same ID, name and timestamp layout as customer access.
        /// </summary>
        public const string ENVIRONMENT_LASTACCESSSTAFF_NODE_NAME = "LastAccessStaff";
        public const string ENVIRONMENT_LASTACCESSSTAFF_ID_NODE_NAME = "LastAccessStaffID";
        public const string ENVIRONMENT_LASTACCESSSTAFFTIMESTAMP_NODE_NAME = "LastAccessStaffTimeStamp";
        public const string ENVIRONMENT_CURRENTCHECKINCUSTOMER_NODE_NAME = "CurrentCheckInCustomer";
        public const string ENVIRONMENT_CUSTOMERINROOM_NODE_NAME = "CustomerInRoom";
        public const string ENVIRONMENT_REQUESTOPENDOOR_NODE_NAME = "RequestOpenDoor";
    }
    /// <summary>
    /// Costanti per Scenario
    /// </summary>
    public static class Scenario
    {
        /// <summary>
        /// Scenarios is the container element, and each child is a Scenario element holding the
        /// command and status elements that follow.
        /// </summary>
        public const string SCENARIOS_NODE_NAME = "Scenarios";
        public const string SCENARIO_MAIN_NODE_NAME = "Scenario";
        public const string SCENARIO_EXECUTE_NODE_NAME = "Execute";
        public const string SCENARIO_STOP_NODE_NAME = "Stop";
        public const string SCENARIO_SYNCRO_NODE_NAME = "Synchro";
        public const string SCENARIO_RUNNING_NODE_NAME = "Running";
    }
    /// <summary>
    /// Costanti per Schedulation
    /// </summary>
    public static class Schedulation
    {
        /// <summary>
        /// Active is also the element name used in ControlGroup, so lookups must be scoped to the
        /// parent element.
        /// </summary>
        public const string SCHEDULATION_MAIN_NODE_NAME = "Schedulation";
        public const string SCHEDULATION_ADDRESS_LAST_EXECUTION_NODE_NAME = "LastExecution";
        public const string SCHEDULATION_ADDRESS_ACTIVE_NODE_NAME = "Active";
    }
    /// <summary>
    /// Costanti per BelviLin.
    /// </summary>
    public static class Service
    {
        /// <summary>
        /// Service name string used to identify the service, kept apart from the GUID below.
        /// </summary>
        public const string NAME_SERVICE_BELVILIN = "srvBelviLin";
        /// <summary>
        /// The GUID is kept in hyphenated string form, so comparisons must use the same format.
        /// </summary>
        public const string OMNIA_GUID = "22222222-2222-2222-2222-222222222222";
    }
    /// <summary>
    /// Contine le costanti di WeeklyPlanning
    /// </summary>
    public static class WeeklyPlanning
    {
        /// <summary>
        /// WeeklyPlannings is the container element for the WeeklyPlanning entries.
        /// </summary>
        public const string WEEKLY_PLANNINGS_NODE_NAME = "WeeklyPlannings";
        public const string WEEKLY_PLANNNG_MAIN_NODE_NAME = "WeeklyPlanning";
    }
}
