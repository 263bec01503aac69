/*
 * Workstation identity plus one-letter reservation change codes for the SysDat PMS interface.
 */
namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per i gateway
    /// </summary>
    public static class SysDat
    {
        public const string SYSDAT_WORKSTATION_NAME = "SysDatInterface";
        public const string SYSDAT_WORKSTATION_DESCRIPTION = "SysDat interface created by PMSManager";
        /// <summary>
        /// Codes I, M and C mark reservations added, modified and cancelled.
        /// </summary>
        public const string SYSDAT_RESERVATION_ADDED = "I";
        public const string SYSDAT_RESERVATION_MODIFIED = "M";
        public const string SYSDAT_RESERVATION_CANCELLED = "C";
    }
}
