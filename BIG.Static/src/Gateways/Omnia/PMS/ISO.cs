namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per ISO
    /// </summary>
    public static class ISO
    {
        /// <summary>
        /// Determina il nome del file scambiato con la sede per le prenotazioni/checkin/checkout
        /// </summary>
        public const string ISO_FILENAME = "ITC.txt";
        /// <summary>
        /// The file name, handled-request prefix and request codes in this class have the same
        /// values as in other file-based links in this namespace.
        /// </summary>
        public const string ISO_WORKSTATION_NAME = "ISOInterface";
        /// <summary>
        /// The description follows the same "&lt;name&gt; interface created by PMSManager" pattern
        /// used by every link here.
        /// </summary>
        public const string ISO_WORKSTATION_DESCRIPTION = "ISO interface created by PMSManager";
        /// <summary>
        /// Determina il nome del file scambiato con la sede per le richieste comunicate a OMNIA e gestite
        /// </summary>
        public const string ISO_OMNIA_FILENAME_REQUEST_HANDLED = "BelviLinHandled_";

        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string ISO_REQUEST_CHECKIN = "CHKI";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string ISO_REQUEST_CHECKOUT = "CHKO";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string ISO_REQUEST_RESERVATION = "RES";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string ISO_REQUEST_DELETERESERVATION = "DELRES";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string ISO_REQUEST_CHANGEROOM = "CR";

        /// <summary>
        /// Costanto per ISO XEROX - Nome Mail
        /// </summary>
        public const string ISO_XEROX_HEADER_MAIL = "User Email";
        /// <summary>
        /// Costanto per ISO XEROX - Data di completamento della richiesta
        /// </summary>
        public const string ISO_XEROX_HEADER_COMPLETED_TIME = "printer-completion-time";
        /// <summary>
        /// Costanto per ISO XEROX - Pagine di stampa A COLORI
        /// </summary>
        public const string ISO_XEROX_HEADER_PRINT_COLOR_PAGES = "Color Pages Printed";
        /// <summary>
        /// Costanto per ISO XEROX - Pagine di stampa BIANCO/NERO 
        /// </summary>
        public const string ISO_XEROX_HEADER_PRINT_BLACKWHITE_PAGES = "Black And White Pages Printed";
        /// <summary>
        /// Costanto per ISO XEROX - Pagine di scan
        /// </summary>
        public const string ISO_XEROX_HEADER_SCAN = "total-scan-pages-delivered";
        /// <summary>
        /// Costanto per ISO XEROX - Pagine di copy
        /// </summary>
        public const string ISO_XEROX_HEADER_COPY = "total-scan-pages-delivered";
        /// <summary>
        /// Costanto per ISO XEROX - Tipo journey
        /// </summary>
        public const string ISO_XEROX_HEADER_JOBTYPE = "job-type";
        /// <summary>
        /// Costanto per ISO XEROX - Tipo journey scan
        /// </summary>
        public const string ISO_XEROX_JOBTYPE_SCAN = "SCAN";
        /// <summary>
        /// Costanto per ISO XEROX - Tipo journey copy
        /// </summary>
        public const string ISO_XEROX_JOBTYPE_COPY = "COPY";
        /// <summary>
        /// Costanto per ISO XEROX - Tipo journey print
        /// </summary>
        public const string ISO_XEROX_JOBTYPE_PRINT = "PRINT";
    }
}
