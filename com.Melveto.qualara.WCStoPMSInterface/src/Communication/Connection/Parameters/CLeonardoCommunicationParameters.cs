/*
 * Holds a base path and two file names, one for reservation info and one for check-in info, for a
 * file-based PMS link. Each value starts at the UNDEFINED sentinel. IsNull reports whether any of
 * them is still unset.
 */
using System;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters
{
    internal class CLeonardoCommunicationParameters : IFileCommunicationParameters
    {
        internal const String UNDEFINED_PATH_STR = "UNDEFINED";
        private String zPath = UNDEFINED_PATH_STR;

        public string Path
        {
            get { return zPath; }
            set { zPath = value; }
        }
        internal const String UNDEFINED_RESERVATION_INFO_FILE_NAME_STR = "UNDEFINED";
        private String zReservationInfoFileName = UNDEFINED_RESERVATION_INFO_FILE_NAME_STR;

        internal String ReservationInfoFileName
        {
            get { return zReservationInfoFileName; }
            set { zReservationInfoFileName = value; }
        }

        internal const String UNDEFINED_CHECKIN_INFO_FILE_NAME_STR = "UNDEFINED";
        private String zCheckInInfoFileName = UNDEFINED_CHECKIN_INFO_FILE_NAME_STR;
        internal String CheckInInfoFileName
        {
            get { return zCheckInInfoFileName; }
            set { zCheckInInfoFileName = value; }
        }

        public CLeonardoCommunicationParameters():base()
        {
        }
        /// <summary>
        /// Sets all three values. CLeonardoSocketManager joins Path with each file name to build
        /// the full paths it watches.
        /// </summary>
        internal CLeonardoCommunicationParameters(String path, String reservationInfoFileName, String checkInInfoFileName):this()
        {
            zPath = path;
            zReservationInfoFileName = reservationInfoFileName;
            zCheckInInfoFileName = checkInInfoFileName;
        }
        public Boolean IsNull()
        {
            // Unset if any of the three values is empty or still the sentinel, so all three must
            // be supplied. For example, a real path with ReservationInfoFileName left at UNDEFINED
            // still counts as unset. A null value makes Equals throw.
            return zPath.Equals(string.Empty) || zReservationInfoFileName.Equals(string.Empty) || zCheckInInfoFileName.Equals(string.Empty) || zPath.Equals(UNDEFINED_PATH_STR) || zReservationInfoFileName.Equals(UNDEFINED_RESERVATION_INFO_FILE_NAME_STR) || zCheckInInfoFileName.Equals(UNDEFINED_CHECKIN_INFO_FILE_NAME_STR);
        }
    }
}
