/*
 * File name, workstation identity and handled-request name constants for the SoftHotel PMS
 * interface.
 */
namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per SoftHotel
    /// </summary>
    public static class SoftHotel
    {
        /// <summary>
        /// Same file name as the ISO and VelmeTra interfaces.
        /// </summary>
        public const string SOFTHOTEL_FILENAME = "ITC.txt";
        public const string SOFTHOTEL_WORKSTATION_NAME = "SoftHotelInterface";
        public const string SOFTHOTEL_WORKSTATION_DESCRIPTION = "SoftHotel interface created by PMSManager";
        public const string SOFTHOTEL_OMNIA_FILENAME_REQUEST_HANDLED = "BelviLinHandled_";
    }
}
