namespace BIG.Static.Gateways
{
    /// <summary>
    /// This file holds all abstract enum values used in the Lora gateway
    /// </summary>
    public static class Lora
    {
        /// <summary>
        /// This is the name of the generic Lora gateway
        /// </summary>
        public const string NAME_SERVICE_LORA = "srvBIGLoRaGateway";
        /// <summary>
        /// The address prefix for the lora gateway
        /// </summary>
        public const string ADDRESS_PREFIX = "LORA/";
        /// <summary>
        /// Represents the index in the topic of the application id
        /// </summary>
        public const int TOPIC_INDEX_APPLICATION_ID = 1;
        /// <summary>
        /// Represents the index in the topic of the devui
        /// </summary>
        public const int TOPIC_INDEX_DEVEUI = 3;
        /// <summary>
        /// Represents the character that splits the mqtt topic path between com/company/application/end/device/lwan
        /// </summary>
        public static readonly string[] TOPIC_SPLITTER = new string[] { "/" };
    }

}
