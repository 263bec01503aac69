/*
 * Supplies the interface text for buttons, tree columns, progress and error messages, contact and
 * document buttons, device types and customer states, each as a static read-only property. Every
 * getter passes a numeric id and an Italian string to MultiLang.ml.ml_string and returns that
 * call's result unchanged. Nothing is cached here, so each read calls ml_string again and gets
 * whatever it returns at that moment. The id is what ties a property to its translation, so
 * properties that pass the same id share one translation.
 */
namespace Melveto.WCS
{
    /// <summary>
    /// Stringhe Multilinguaggio
    /// </summary>
    partial class ConstantsTranslatable
    {
        #region Pulsanti Configurazione Masterapp
        /// <summary>
        /// Since the getter runs ml_string on every access, a caller that copies this text into a
        /// control keeps the old wording until it reads the property again, for example after a
        /// language change.
        /// </summary>
        public static string BtnMoveSaveTextMove { get { return MultiLang.ml.ml_string(308, "Sposta"); } }
        /// <summary>
        /// Passes id 177, the same id as BtnSelectFunctionTextSave, so a change to the translation
        /// for 177 alters both labels; one of them needs its own id if the two must differ.
        /// </summary>
        public static string BtnMoveSaveTextSave { get { return MultiLang.ml.ml_string(177, "Salva"); } }
        /// <summary>
        /// Ids are not grouped by region: 10515 and 10516 sit next to 308 and 177, so an id's size
        /// tells nothing about which group of strings it belongs to.
        /// </summary>
        public static string BtnGoToTemplateText { get { return MultiLang.ml.ml_string(10515, "Vai al Template"); } }
        public static string BtnRemoveFromTemplateText { get { return MultiLang.ml.ml_string(10516, "Disassocia dal Template"); } }
        /// <summary>
        /// Its Save counterpart below reuses id 177, not a new id, so its text follows
        /// BtnMoveSaveTextSave.
        /// </summary>
        public static string BtnSelectFunctionTextSelect { get { return MultiLang.ml.ml_string(10473, "Definisci funzioni Template"); } }
        public static string BtnSelectFunctionTextSave { get { return MultiLang.ml.ml_string(177, "Salva"); } }

        #endregion

        #region Tree View

        /// <summary>
        /// Its Italian text matches ColonnaTreeIndirizziOggetti apart from letter case, but it
        /// passes id 1047 rather than 1043, so the two translations are kept apart and can drift.
        /// </summary>
        public static string GruppoIndirizziInAmbienti { get { return MultiLang.ml.ml_string(1047, "Indirizzi/Oggetti"); } }

        /// <summary>
        /// The summer counterpart, ThermostatSeasonSummer with id 459, is declared outside any
        /// region further down, so both places must be checked when season labels change.
        /// </summary>
        public static string ThermostatSeasonWinter { get { return MultiLang.ml.ml_string(460, "Riscaldamento"); } }

        #endregion

        #region Pulsanti Preferenze

        /// <summary>
        /// Id 327 is also passed by CustomerStateCheckIn, so the check-in button and the check-in
        /// customer state always show the same translated text.
        /// </summary>
        public static string BtnConfirmationTextCheckIn { get { return MultiLang.ml.ml_string(327, "Check-In"); } }
        public static string BtnConfirmationTextCheckOut { get { return MultiLang.ml.ml_string(634, "Check out"); } }
        public static string BtnConfirmationTextRemoveAccess { get { return MultiLang.ml.ml_string(1207, "Revoca Accessi"); } }

        #endregion

        #region Pulsanti del Planner

        /// <summary>
        /// Forms a pair with BtnBlocTextUnlock, but the ids are not adjacent (328 and 1049), so
        /// each side needs its own translation entry.
        /// </summary>
        public static string BtnBlocTextLock { get { return MultiLang.ml.ml_string(328, "Blocco Accessi"); } }

        public static string BtnBlocTextUnlock { get { return MultiLang.ml.ml_string(1049, "Sblocco Accessi"); } }

        /// <summary>
        /// Uses id 1048, between the unlock label (1049) and GruppoIndirizziInAmbienti (1047), so
        /// neighbouring ids belong to unrelated regions.
        /// </summary>
        public static string BtnDeleteBookingAndCard { get { return MultiLang.ml.ml_string(1048, "Cancella Prenotazioni e Card"); } }

        public static string BtnWorkList { get { return MultiLang.ml.ml_string(807, "Lista Lavori"); } }

        #endregion

        #region Tree

        /// <summary>
        /// The four column headers use the descending ids 1046 to 1043, one per column from left to
        /// right in the order declared, and their Italian text is in capitals.
        /// </summary>
        public static string ColonnaTreeAree { get { return MultiLang.ml.ml_string(1046, "AREE"); } }

        public static string ColonnaTreeAmbienti { get { return MultiLang.ml.ml_string(1045, "AMBIENTI"); } }

        public static string ColonnaTreeDispositivi { get { return MultiLang.ml.ml_string(1044, "DISPOSITIVI"); } }

        public static string ColonnaTreeIndirizziOggetti { get { return MultiLang.ml.ml_string(1043, "INDIRIZZI/OGGETTI"); } }

        /// <summary>
        /// Unlike the column headers above it in this region, this group label passes a low id,
        /// 354.
        /// </summary>
        public static string GruppoAmbientiPersonalizzati { get { return MultiLang.ml.ml_string(354, "Ambienti Personalizzati"); } }

        #endregion

        #region Message

        /// <summary>
        /// Most message strings take consecutive descending ids from 1042 down to 1024;
        /// MessageExportLog with 1286 is the one exception in this region.
        /// </summary>
        public static string MessagePleaseWait { get { return MultiLang.ml.ml_string(1042, "Attendere prego..."); } }

        public static string MessageSaving { get { return MultiLang.ml.ml_string(1041, "Salvataggio delle modifiche in corso..."); } }

        public static string MessageHeaderOpenProgram { get { return MultiLang.ml.ml_string(1040, "Apertura del programma"); } }

        public static string MessageHeaderLoadingPlanner { get { return MultiLang.ml.ml_string(1039, "Caricamento Planner"); } }

        public static string MessageHeaderClearDB { get { return MultiLang.ml.ml_string(1038, "Pulizia DB"); } }

        public static string MessageHeaderLoadingCustomerDetail { get { return MultiLang.ml.ml_string(1037, "Caricamento dettaglio cliente"); } }

        public static string MessageHeaderLoadingConfiguration { get { return MultiLang.ml.ml_string(1036, "Caricamento Configurazione"); } }

        public static string MessageHeaderClosingConfiguration { get { return MultiLang.ml.ml_string(1035, "Chiusura della Configurazione"); } }

        public static string MessageHeaderETSImport { get { return MultiLang.ml.ml_string(1034, "Aggiornamento ETS in corso"); } }

        public static string MessageHeaderLoadingTelegramsHistory { get { return MultiLang.ml.ml_string(1033, "Caricamento dello Storico Telegrammi"); } }

        public static string MessageBackup { get { return MultiLang.ml.ml_string(1032, "Backup del Sistema"); } }

        public static string MessageRestore { get { return MultiLang.ml.ml_string(1031, "Restore del Sistema"); } }

        /// <summary>
        /// Its id 1286 lies outside the 1024 to 1042 run used by the rest of this region.
        /// </summary>
        public static string MessageExportLog { get { return MultiLang.ml.ml_string(1286, "Esporta telegrammi KNX"); } }

        /// <summary>
        /// The returned value depends on the active translation, so it fits display use; comparing
        /// a status against it only matches while the same translation stays active.
        /// </summary>
        public static string MasterGatewayConnected { get { return MultiLang.ml.ml_string(1030, "CONNECTED"); } }

        public static string MasterGatewayNotConnected { get { return MultiLang.ml.ml_string(1029, "NOT CONNECTED"); } }

        /// <summary>
        /// The header strings contain exclamation marks in the Italian text, and any translation
        /// entry for 1028 or 1027 replaces them as a whole.
        /// </summary>
        public static string MessageHeaderWarning { get { return MultiLang.ml.ml_string(1028, "WARNING!!!"); } }

        public static string MessageHeaderError { get { return MultiLang.ml.ml_string(1027, "ERROR!!!"); } }

        public static string MessageFalconNotConnected { get { return MultiLang.ml.ml_string(1026, "ATTENZIONE!!!: Falcon Gateway Non Connesso"); } }

        public static string MessageFalconConnectionImpossible { get { return MultiLang.ml.ml_string(1025, "ATTENZIONE!!!: Impossibile connettersi al Falcon Gateway"); } }

        /// <summary>
        /// Closes the descending run at id 1024.
        /// </summary>
        public static string MessageExecuteConfiguration { get { return MultiLang.ml.ml_string(1024, "E' necessario eseguire la configurazione!!!"); } }

        #endregion

        #region Pulsanti Telefono
        /// <summary>
        /// The telephone, mobile and fax groups each have a generic label followed by personal and
        /// office variants; the generic and fax office labels use low ids (283, 286, 289, 291)
        /// while the other variants use 1019 to 1023.
        /// </summary>
        public static string BtnTelephone { get { return MultiLang.ml.ml_string(283, "Telefono"); } }
        public static string BtnTelephoneHome { get { return MultiLang.ml.ml_string(1023, "Tel. Abitaz."); } }
        public static string BtnTelephoneOffice { get { return MultiLang.ml.ml_string(1022, "Tel. Ufficio"); } }
        public static string BtnMobilePhone { get { return MultiLang.ml.ml_string(286, "Cellulare"); } }
        public static string BtnMobilePhonePersonal { get { return MultiLang.ml.ml_string(1021, "Cel. Pers."); } }
        public static string BtnMobilePhoneOffice { get { return MultiLang.ml.ml_string(1020, "Cel. Ufficio"); } }
        public static string BtnFax { get { return MultiLang.ml.ml_string(289, "Fax"); } }
        public static string BtnFaxPersonal { get { return MultiLang.ml.ml_string(1019, "Fax Pers."); } }
        public static string BtnFaxOffice { get { return MultiLang.ml.ml_string(291, "Fax Ufficio"); } }
        #endregion

        #region Pulsanti Email
        /// <summary>
        /// BtnEmail uses id 986, while the second and office addresses use 1018 and 1017.
        /// </summary>
        public static string BtnEmail { get { return MultiLang.ml.ml_string(986, "Email"); } }
        public static string BtnEmail2 { get { return MultiLang.ml.ml_string(1018, "Email 2"); } }
        public static string BtnEmailOffice { get { return MultiLang.ml.ml_string(1017, "Email Uff."); } }
        #endregion

        #region Pulsanti Documento
        /// <summary>
        /// Only the identity card label uses a four-digit id (1016); passport, licence and other
        /// use 300 to 302.
        /// </summary>
        public static string BtnCartaIdentita { get { return MultiLang.ml.ml_string(1016, "C. Identità"); } }
        public static string BtnPassaporto { get { return MultiLang.ml.ml_string(300, "Passaporto"); } }
        public static string BtnPatente { get { return MultiLang.ml.ml_string(301, "Patente"); } }
        public static string BtnAltro { get { return MultiLang.ml.ml_string(302, "Altro"); } }
        #endregion

        #region Pulsanti Codice
        /// <summary>
        /// The fiscal code and VAT labels take adjacent ids, 1015 and 1014.
        /// </summary>
        public static string BtnFiscal { get { return MultiLang.ml.ml_string(1015, "Codice Fiscale"); } }
        public static string BtnVat { get { return MultiLang.ml.ml_string(1014, "Part. IVA"); } }
        #endregion

        #region Device

        /// <summary>
        /// The labels ending in (OLD) have non-OLD counterparts with different ids, such as
        /// DeviceNewThermostat with 468, so each one is translated separately.
        /// </summary>
        public static string DeviceOldThermostat { get { return MultiLang.ml.ml_string(1013, "Termostato (OLD)"); } }

        public static string DeviceOldCardReader { get { return MultiLang.ml.ml_string(1208, "Lettore a transponder (OLD)"); } }

        public static string DeviceOldCardHolder { get { return MultiLang.ml.ml_string(1209, "Tasca a transponder (OLD)"); } }

        public static string DeviceNewCardReader { get { return MultiLang.ml.ml_string(1210, "Lettore a transponder"); } }

        /// <summary>
        /// The touch variant of the reader uses id 1353, apart from 1210 for the plain reader.
        /// </summary>
        public static string DeviceNewCardReaderTouch { get { return MultiLang.ml.ml_string(1353, "Lettore a transponder esterno touch"); } }

        public static string DeviceNewCardHolder { get { return MultiLang.ml.ml_string(1211, "Tasca a transponder"); } }

        public static string DeviceStandAloneCardHolder { get { return MultiLang.ml.ml_string(1559, "Tasca NFC/RFID"); } }

        public static string DeviceLockCISA { get { return MultiLang.ml.ml_string(10311, "Serratura CISA"); } }

        public static string DeviceLockAssaAbloy { get { return MultiLang.ml.ml_string(10587, "Serratura VingCard"); } }

        public static string DeviceLockSalto { get { return MultiLang.ml.ml_string(10625, "Serratura Salto"); } }

        /// <summary>
        /// The general thermostat label reuses the low id 468, while the generic, double, touch and
        /// other thermostat variants use ids from 1230 up to 10402.
        /// </summary>
        public static string DeviceNewThermostat { get { return MultiLang.ml.ml_string(468, "Termostato"); } }

        public static string DeviceGenericThermostat { get { return MultiLang.ml.ml_string(1518, "Termostato generico"); } }

        public static string DeviceDoubleThermostat { get { return MultiLang.ml.ml_string(1230, "Termostato doppio"); } }

        public static string DeviceThermostatByMe { get { return MultiLang.ml.ml_string(10402, "Termostato By-me"); } }

        public static string DeviceThermostatTouch { get { return MultiLang.ml.ml_string(1368, "Termostato touch"); } }

        /// <summary>
        /// The number of channels or outputs is part of the Italian string itself, so each count
        /// needs its own property and id.
        /// </summary>
        public static string DeviceDALIGateway8Channel { get { return MultiLang.ml.ml_string(1369, "DALI Gateway 8 canali"); } }

        public static string DeviceDimmer2Fold { get { return MultiLang.ml.ml_string(10276, "Dimmer 2 Uscite"); } }

        public static string DeviceDimmerByMe { get { return MultiLang.ml.ml_string(10501, "Dimmer By-me"); } }

        public static string DeviceBlindShutterActuatorByMe { get { return MultiLang.ml.ml_string(10502, "Attuatore tapparelle By-me"); } }

        public static string DeviceBlindShutterActuator8Channel { get { return MultiLang.ml.ml_string(1370, "Attuatore tapparelle 8 canali"); } }

        public static string DeviceBlindShutterActuator2Channel { get { return MultiLang.ml.ml_string(10001, "Attuatore 2 tapparelle"); } }

        /// <summary>
        /// The plain blind actuator label (10588) is declared after the 8-channel and 2-channel
        /// variants, so declaration order does not follow id order.
        /// </summary>
        public static string DeviceBlindShutterActuator { get { return MultiLang.ml.ml_string(10588, "Attuatore tapparelle"); } }

        public static string DeviceBlindShutterActuator4Buttons { get { return MultiLang.ml.ml_string(1581, "4 pulsanti con tapparella"); } }

        public static string DeviceBlindShutterActuator6Buttons { get { return MultiLang.ml.ml_string(1582, "6 pulsanti con tapparella"); } }


        #endregion

        /// <summary>
        /// Declared outside any region and apart from ThermostatSeasonWinter; it passes id 459, one
        /// below the winter label's 460.
        /// </summary>
        public static string ThermostatSeasonSummer { get { return MultiLang.ml.ml_string(459, "Condizionamento"); } }

        #region Stati Cliente

        /// <summary>
        /// The customer states are listed in alphabetical order of their Italian names, not by id,
        /// which range from 327 to 1007.
        /// </summary>
        public static string CustomerStateArchivio { get { return MultiLang.ml.ml_string(870, "Archivio"); } }
        public static string CustomerStateAttivo { get { return MultiLang.ml.ml_string(724, "Attivo"); } }
        public static string CustomerStateAutorizzato { get { return MultiLang.ml.ml_string(1007, "Autorizzato"); } }
        public static string CustomerStateBloccato { get { return MultiLang.ml.ml_string(867, "Bloccato"); } }
        /// <summary>
        /// Shares id 327 with BtnConfirmationTextCheckIn, so the state name always matches the
        /// check-in button's translated text.
        /// </summary>
        public static string CustomerStateCheckIn { get { return MultiLang.ml.ml_string(327, "Check-In"); } }
        /// <summary>
        /// The arrival, departure, no-show, overtime and authorized states use the consecutive ids
        /// 1003 to 1007, while CustomerStatePrenotato below uses 1002.
        /// </summary>
        public static string CustomerStateInArrivo { get { return MultiLang.ml.ml_string(1003, "In Arrivo"); } }
        public static string CustomerStateInPartenza { get { return MultiLang.ml.ml_string(1004, "In Partenza"); } }
        public static string CustomerStateNonArrivato { get { return MultiLang.ml.ml_string(1005, "Non Arrivato"); } }
        public static string CustomerStateOvertime { get { return MultiLang.ml.ml_string(1006, "Overtime"); } }
        public static string CustomerStatePrenotato { get { return MultiLang.ml.ml_string(1002, "Prenotato"); } }

        #endregion

    }
}
