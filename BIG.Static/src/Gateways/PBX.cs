namespace BIG.Static.Gateways
{
    /// <summary>
    /// The Italian constant values are the strings in use; the summaries only give their meaning in
    /// English.
    /// </summary>
    public static class PBX
    {
        public const string NAME_SERVICE_PBX = "srvBIGPBXGateway";

        /// <summary>
        /// Is Used
        /// </summary>
        public const string USED = "In uso/libero";
        /// <summary>
        /// Lock
        /// </summary>
        public const string LOCK = "Blocca";
        /// <summary>
        /// Locked By
        /// </summary>
        public const string LOCKED_BY = "Bloccato da";
        /// <summary>
        /// State
        /// </summary>
        public const string STATE = "Stato";

    }
}
