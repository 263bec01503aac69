namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per i gateway
    /// </summary>
    public static class Slope
    {
        /// <summary>
        /// Workstation label and description registered for this link.
        /// </summary>
        public const string SLOPE_WORKSTATION_NAME = "SlopeInterface";
        public const string SLOPE_WORKSTATION_DESCRIPTION = "Slope interface created by PMSManager";
    }
}
