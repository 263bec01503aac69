namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per i gateway
    /// </summary>
    public static class Oracle
    {
        /// <summary>
        /// This workstation label is unique among the labels defined in this namespace.
        /// </summary>
        public const string ORACLE_WORKSTATION_NAME = "OracleInterface";
        public const string ORACLE_WORKSTATION_DESCRIPTION = "Fidelio interface created by PMSManager";
    }
}
