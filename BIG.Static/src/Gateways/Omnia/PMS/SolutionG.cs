namespace BIG.Static.Gateways.Omnia.PMS
{
    /// <summary>
    /// Costanti per SolutionG
    /// </summary>
    public static class SolutionG
    {
        /// <summary>
        /// This link exchanges a differently named file from the other file-based links. Its
        /// request codes match theirs, with an extra new-card code added.
        /// </summary>
        public const string SOLUTIONG_FILENAME = "ScambioPMS.txt";
        /// <summary>
        /// The workstation label and description follow the pattern shared by every link in this
        /// namespace.
        /// </summary>
        public const string SOLUTIONG_WORKSTATION_NAME = "SolutionGInterface";
        public const string SOLUTIONG_WORKSTATION_DESCRIPTION = "SolutionG interface created by PMSManager";
        /// <summary>
        /// Determina il nome del file scambiato con la sede per le richieste comunicate a OMNIA e gestite
        /// </summary>
        public const string SOLUTIONG_OMNIA_FILENAME_REQUEST_HANDLED = "BelviLinHandled_";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_CHECKIN = "CHKI";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_CHECKOUT = "CHKO";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_RESERVATION = "RES";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_DELETERESERVATION = "DELRES";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_CHANGEROOM = "CR";
        /// <summary>
        /// Determina il tipo di richiesta
        /// </summary>
        public const string SOLUTIONG_REQUEST_NEWCARD = "NC";
    }
}
