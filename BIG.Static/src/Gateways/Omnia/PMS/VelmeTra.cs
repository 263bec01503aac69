/*
 * File name, workstation identity, request-type codes and handled-request name for the VelmeTra
 * PMS interface.
 */
namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per VelmeTra
    /// </summary>
    public static class VelmeTra
    {
        /// <summary>
        /// Shares the ITC.txt name with the ISO and SoftHotel interfaces.
        /// </summary>
        public const string VELMETRA_FILENAME = "ITC.txt";
        public const string VELMETRA_WORKSTATION_NAME = "VelmetraInterface";
        public const string VELMETRA_WORKSTATION_DESCRIPTION = "Velmetra interface created by PMSManager";
        /// <summary>
        /// Request codes hold the same values as the ISO and SolutionG request codes.
        /// </summary>
        public const string VELMETRA_REQUEST_CHECKIN = "CHKI";
        public const string VELMETRA_REQUEST_CHECKOUT = "CHKO";
        public const string VELMETRA_REQUEST_RESERVATION = "RES";
        public const string VELMETRA_REQUEST_DELETERESERVATION = "DELRES";
        public const string VELMETRA_REQUEST_CHANGEROOM = "CR";
        public const string VELMETRA_OMNIA_FILENAME_REQUEST_HANDLED = "BelviLinHandled_";
    }
}
