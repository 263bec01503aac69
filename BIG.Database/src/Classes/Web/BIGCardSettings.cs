namespace BIG.Database.Classes.Web
{
    using System;
    using Enum = BIG.Static.Enum;

    /// <summary>
    /// Wrapper per la sezione "Impostazioni Tessere"
    /// </summary>
    public class BIGCardSettings
    {
        /// <summary>
        /// Descrizione delle impostazioni
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Note in testo libero
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Tipologia di tessera abilitata: permanente, a tempo oppure una tantum
        /// </summary>
        public Enum.CardType CardType { get; set; }

        /// <summary>
        /// Indica se le impostazioni sono un template
        /// </summary>
        public bool IsTemplate { get; set; }

        /// <summary>
        /// ID del gruppo apparati abilitati
        /// </summary>
        public int IDMACGroup { get; set; }

        /// <summary>
        /// ID del gruppo impianto abilitato
        /// </summary>
        public int IDMACPlantCode { get; set; }

        /// <summary>
        /// Indica se effettuare il check-in automatico durante accesso
        /// </summary>
        public bool AutoCheckin { get; set; }

        /// <summary>
        /// Numero massimo di connessioni simultanee
        /// </summary>
        public int MaxConnection { get; set; }

        /// <summary>
        /// Free strings with no parsing here; their format is up to whoever fills them.
        /// </summary>
        public string StartDay { get; set; }

        public string StartTime { get; set; }

        /// <summary>
        /// Like StartDay and StartTime, a plain string that nothing in this class checks against
        /// the start values.
        /// </summary>
        public string EndDay { get; set; }

        public string EndTime { get; set; }

        /// <summary>
        /// Se definiti una tantum, Id del template di riferimento 
        /// </summary>
        public int IdTemplate { get; set; }

        /// <summary>
        /// Indice del profilo di pagamento a tessere
        /// </summary>
        public int PriceProfileIndex { get; set; }
    }
}
