/*
 * Sets the display text of the main form's DevExpress controls: ribbon and bar items, buttons, a
 * card-type combo box, check boxes, grid group and navigator formats, group boxes, labels,
 * navigation-bar groups, scheduler views, appointment labels and statuses, and date/time edit
 * masks. Every text except one comes from a call to MultiLang.ml.ml_string with a numeric key and
 * an Italian text written beside it; btnSelectFunctions instead reads ConstantsTranslatable. The
 * single method only assigns properties, so calling it again writes every caption afresh.
 * Statements run top to bottom, so when one property is assigned twice the later line decides what
 * stays. Several statements index into collections (combo items, print styles, time slots, Gantt
 * scales, appointment labels and statuses), so those collections must already be filled when the
 * method runs.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Contexts;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using Greatis.FormDesigner;
using Timer = System.Windows.Forms.Timer;

namespace Melveto.WCS.Package
{
    #region MainForm

    public partial class MainForm : RibbonForm
    {


        #region ml_UpdateControls

        /// <summary>
        /// Walks the form's controls once and assigns each caption, text, format or mask from the
        /// value ml_string returns for the key written beside it. It reads no state and returns
        /// nothing, so it can run again at any time to rewrite every text. Being protected virtual,
        /// a derived form can override it; an override that does not call this version leaves all
        /// of these assignments undone. Indexed accesses further down throw when a collection is
        /// shorter than the code expects, which stops the method part-way and leaves the later
        /// controls with their previous text.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            {   // DevExpress Objects Localization
                // Bar items take their text through Caption and button controls through Text, so
                // each line uses whichever property its control exposes. Swapping a control for
                // one of the other kind means changing the property name on its line as well, or
                // the assignment no longer compiles.
                btnAccountingEnergyConfiguration.Caption                = MultiLang.ml.ml_string(1314, "Contabilizzazione Energetica");
                btnActions.Caption                                      = MultiLang.ml.ml_string(534, "Azioni sugli Indirizzi/Oggetto");
                btnBacktoStaffDetail.Text                               = MultiLang.ml.ml_string(345, "Torna al Dettaglio Personale");
                btnBackup.Caption                                       = MultiLang.ml.ml_string(532, "Backup");
                btnBloc.Text                                            = MultiLang.ml.ml_string(328, "Blocco Accessi");
                btnBookenNotBooked.Caption                              = MultiLang.ml.ml_string(10566, "Gestione Camere Booked/Not Booked");
                btnCalendarConfiguration.Caption                        = MultiLang.ml.ml_string(10005, "Calendari");
                btnCardProgrammerUtilities.Caption                      = MultiLang.ml.ml_string(1318, "Leggi tessera");
                btnCardRangeDetails.Caption                             = MultiLang.ml.ml_string(1420, "Conteggio Tipo Tessera");
                btnChangeUserPassword.Caption                           = MultiLang.ml.ml_string(530, "Password Utente");
                btnCheckIn.Text                                         = MultiLang.ml.ml_string(552, "Lista Card");
                // Key 327 also feeds btnConfirmation a few lines below, so changing the text
                // stored under that key relabels both buttons together.
                btnCheckInRoom.Text                                     = MultiLang.ml.ml_string(327, "Check-In");
                // btnCisaOptions and btnCisaRemoveCopy both get key 319 here. For btnCisaOptions
                // this is its only assignment in the method, so the text under key 319 is what it
                // keeps.
                btnCisaOptions.Text                                     = MultiLang.ml.ml_string(319, "ALL +");
                // This value does not last: btnCisaRemoveCopy.Text is assigned again further down
                // with key 10596. Since that later statement runs after this one, key 10596
                // decides what the button shows once the method returns.
                btnCisaRemoveCopy.Text                                  = MultiLang.ml.ml_string(319, "ALL +");
                btnCleaningFrigobarConfiguration.Caption                = MultiLang.ml.ml_string(1311, "Pulizia/Frigobar");
                btnClienti.Text                                         = MultiLang.ml.ml_string(342, "Clienti");
                btnCompany.Caption                                      = MultiLang.ml.ml_string(293, "Azienda");
                btnConfiguration.Caption                                = MultiLang.ml.ml_string(275, "Configurazioni");
                btnConfigurazioneETS.Caption                            = MultiLang.ml.ml_string(276, "ETS");
                btnConfirmation.Text                                    = MultiLang.ml.ml_string(327, "Check-In");
                btnConfirmationBooking.Text                             = MultiLang.ml.ml_string(313, "Conferma Prenotazione");
                btnConnectionParameter.Caption                          = MultiLang.ml.ml_string(528, "Connessione al BUS KNX");
                btnDatapointConfiguration.Text                          = MultiLang.ml.ml_string(357, "Modifica");
                btnDeleteBook.Text                                      = MultiLang.ml.ml_string(315, "Elimina Prenotazione");
                btnDeleteBooking.Text                                   = MultiLang.ml.ml_string(339, "Cancella Prenotazioni");
                btnDeleteBookingOperations.Text                         = MultiLang.ml.ml_string(314, "Annulla Operazioni");
                btnDeleteSelectedArchivedRows.Text                      = MultiLang.ml.ml_string(1307, "Elimina selezionati");
                btnDettaglioCliente.Text                                = MultiLang.ml.ml_string(363, "Dettaglio Cliente");
                btnDettaglioPersonaleListaLavori.Text                   = MultiLang.ml.ml_string(367, "Dettaglio Personale");
                btnDettaglioZona.Text                                   = MultiLang.ml.ml_string(364, "Dettaglio Zona");
                btnDeviceKindConfiguration.Caption                      = MultiLang.ml.ml_string(279, "Tipologie di Indirizzo/Oggetto");
                btnDriverLicense.Caption                                = MultiLang.ml.ml_string(301, "Patente");
                btnEmail.Caption                                        = MultiLang.ml.ml_string(294, "E-mail");
                btnEmail2.Caption                                       = MultiLang.ml.ml_string(295, "E-mail 2");
                btnEmailOffice.Caption                                  = MultiLang.ml.ml_string(296, "E-mail Ufficio");
                btnEnvironment.Caption                                  = MultiLang.ml.ml_string(1315, "Ambienti");
                btnExtended.Text                                        = MultiLang.ml.ml_string(10256, "");
                btnFax.Caption                                          = MultiLang.ml.ml_string(289, "Fax");
                btnFaxOffice.Caption                                    = MultiLang.ml.ml_string(291, "Fax Ufficio");
                btnFaxPersonal.Caption                                  = MultiLang.ml.ml_string(290, "Fax Personale");
                btnFiscal.Caption                                       = MultiLang.ml.ml_string(1015, "Codice Fiscale");
                btnFunction.Caption                                     = MultiLang.ml.ml_string(303, "Funzione");
                btnGenericConfiguration.Caption                         = MultiLang.ml.ml_string(281, "Settaggi Generali");
                btnGestioneZone.Text                                    = MultiLang.ml.ml_string(346, "Gestione Zone");
                btnIdentityCard.Caption                                 = MultiLang.ml.ml_string(299, "Carta d'Identità");
                btnInstanceGUIDConfiguration.Caption                    = MultiLang.ml.ml_string(1537, "Definizione impianti");
                btnListaEventi.Text                                     = MultiLang.ml.ml_string(366, "Lista Eventi");
                btnLogicAlarmConfiguration.Caption                      = MultiLang.ml.ml_string(277, "Logiche/Allarmi");
                btnMobilePhone.Caption                                  = MultiLang.ml.ml_string(286, "Cellulare");
                btnMobilePhoneOffice.Caption                            = MultiLang.ml.ml_string(288, "Cellulare Ufficio");
                btnMobilePhonePersonal.Caption                          = MultiLang.ml.ml_string(287, "Cellulare Personale");
                // Key 308 is shared with btnMoveStateboxes two lines below. Both buttons show the
                // same text, and editing that key's entry changes both.
                btnMoveBooking.Text                                     = MultiLang.ml.ml_string(308, "Sposta");
                // This is the one text in the method that does not come from a ml_string call
                // here. It comes from ConstantsTranslatable.BtnSelectFunctionTextSelect, so which
                // key it uses, if any, is not visible in this method.
                btnSelectFunctions.Text                                 = ConstantsTranslatable.BtnSelectFunctionTextSelect;
                btnMoveStateboxes.Text                                  = MultiLang.ml.ml_string(308, "Sposta");
                btnNewCustomerWriteCard.Text                            = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                btnNextView.Text                                        = MultiLang.ml.ml_string(541, "Vista Successiva");
                btnOtherDocument.Caption                                = MultiLang.ml.ml_string(302, "Altro");
                btnPassport.Caption                                     = MultiLang.ml.ml_string(300, "Passaporto");
                btnPlannerColC4.Caption                                 = MultiLang.ml.ml_string(79, "C4");
                btnPlannerColumnsSelection.Text                         = MultiLang.ml.ml_string(306, "Scegli Colonne");
                btnPMSConfiguration.Caption                             = MultiLang.ml.ml_string(533, "Interfacciamento Gestionali");
                btnAccessControlInterface.Caption                       = MultiLang.ml.ml_string(10577, "Interfacciamento Controllo Accessi");
                btnPreConditioningConfiguration.Caption                 = MultiLang.ml.ml_string(1313, "Precondizionamento");
                btnPrenotazioni.Text                                    = MultiLang.ml.ml_string(325, "Prenotazioni");
                btnPrevView.Text                                        = MultiLang.ml.ml_string(542, "Vista Precedente");
                btnPrintList.Text                                       = MultiLang.ml.ml_string(343, "Stampa Lista");
                btnReloadFromETSConfiguration.Text                      = MultiLang.ml.ml_string(543, "Ricarica da Config. ETS");
                btnRestore.Caption                                      = MultiLang.ml.ml_string(1317, "Restore");
                btnRewriteCard.Text                                     = MultiLang.ml.ml_string(1301, "Riscrivi Tessera");
                btnRoomList.Text                                        = MultiLang.ml.ml_string(358, "Sommario");
                btnRoomSettings.Caption                                 = MultiLang.ml.ml_string(1310, "Settaggi");
                btnScenarioConfiguration.Caption                        = MultiLang.ml.ml_string(529, "Scenari");
                btnSchedulingConfiguration.Caption                      = MultiLang.ml.ml_string(1309, "Schedulazioni");
                btnSendDataOnBus.Caption                                = MultiLang.ml.ml_string(1316, "Invia su bus: data, ora, codice impianto");
                btnStaffList.Text                                       = MultiLang.ml.ml_string(368, "Personale");
                btnTabAreeComuni.Text                                   = MultiLang.ml.ml_string(316, "Aree Comuni");
                btnTabAreeTecniche.Text                                 = MultiLang.ml.ml_string(355, "Aree Tecniche");
                btnTabCamere.Text                                       = MultiLang.ml.ml_string(356, "Camere/A.P.");
                btnTabCustomEnvironment.Text                            = MultiLang.ml.ml_string(354, "Ambienti Personalizzati");
                btnTabMasterFunction.Text                               = MultiLang.ml.ml_string(352, "Master di Funzioni");
                btnTabMasterZone.Text                                   = MultiLang.ml.ml_string(353, "Master di Zone");
                btnTabScenari.Text                                      = MultiLang.ml.ml_string(351, "Scenari");
                btnTelephone.Caption                                    = MultiLang.ml.ml_string(283, "Telefono");
                btnTelephoneHome.Caption                                = MultiLang.ml.ml_string(284, "Telefono Abitazione");
                btnTelephoneOffice.Caption                              = MultiLang.ml.ml_string(285, "Telefono Ufficio");
                btnUserManager.Caption                                  = MultiLang.ml.ml_string(280, "Gestione Utenti");
                btnUtilities.Caption                                    = MultiLang.ml.ml_string(531, "Utilities");
                btnVat.Caption                                          = MultiLang.ml.ml_string(298, "Partita IVA");
                btnWaveCisaConfiguration.Caption                        = MultiLang.ml.ml_string(1312, "Sistema Wave di CISA");
                btnWCSInfo.Caption                                      = MultiLang.ml.ml_string(535, "Informazioni");
                btnWriteCard.Text                                       = MultiLang.ml.ml_string(320, "Scrivi Tessera");

                // The seven combo entries are replaced by position, from index 0 to 6. Each
                // position keeps its meaning only while the entries stay in this order: if the
                // list is reordered, Items[2] still receives the text under key 524 whatever entry
                // now sits there. Writing by index replaces the item at that slot, and an index at
                // or past the end throws, so the combo must hold at least seven items before this
                // runs.
                cboCardType.Properties.Items[0] = MultiLang.ml.ml_string(1349, "Cliente");
                cboCardType.Properties.Items[1] = MultiLang.ml.ml_string(523, "Servizio");
                cboCardType.Properties.Items[2] = MultiLang.ml.ml_string(524, "Manutentore");
                cboCardType.Properties.Items[3] = MultiLang.ml.ml_string(525, "Installatore");
                cboCardType.Properties.Items[4] = MultiLang.ml.ml_string(526, "Sicurezza");
                cboCardType.Properties.Items[5] = MultiLang.ml.ml_string(527, "Assistente");
                // Index 6 is the highest position written, so seven entries are the minimum the
                // list must have. Any entries after index 6 keep the text they already had.
                cboCardType.Properties.Items[6] = MultiLang.ml.ml_string(235, "Administrator");


                // This check box gets two assignments from two different keys: Properties.Caption
                // from key 10264, then Text from key 10152. Both keys carry the same Italian text
                // beside them. If the two properties drive the same visible caption, the Text line
                // runs second and decides what shows.
                chkCardKeepAtCheckOut.Properties.Caption                = MultiLang.ml.ml_string(10264, "Mantenere codice card al check-out");
                chkCardKeepAtCheckOut.Text                              = MultiLang.ml.ml_string(10152, "Mantenere codice card al check-out");
                // Unlike the check box above, both properties here use the same key 10301, so they
                // receive the same string whatever order they run in.
                chkCISAOverridePrivacy.Properties.Caption               = MultiLang.ml.ml_string(10301, "Override privacy");
                chkCISAOverridePrivacy.Text                             = MultiLang.ml.ml_string(10301, "Override privacy");


                // The returned string becomes an edit mask, not a visible caption. A translated
                // entry must therefore stay a valid mask. The text paired with key 1223 is "T",
                // the standard .NET long-time format, so the navigator's time part is edited with
                // the current culture's long-time pattern.
                DailyNavigatorForPlanner.CalendarTimeProperties.Mask.EditMask = MultiLang.ml.ml_string(1223, "T");
                // Keys 10209 and 10208 label the next and previous navigation buttons.
                // PlannerControl reuses the same two keys further down, so both schedulers show
                // identical button captions.
                DailyPlannerControl.OptionsView.NavigationButtons.NextCaption = MultiLang.ml.ml_string(10209, "Next Appointment");
                DailyPlannerControl.OptionsView.NavigationButtons.PrevCaption = MultiLang.ml.ml_string(10208, "Previous Appointment");
                DailyPlannerControl.Text = MultiLang.ml.ml_string(305, "schedulerControl1");


                // GroupFormat is a format string the grid fills for each group row. A translated
                // value has to keep the {0}, {1} and {2} placeholders and the [#image] token, or
                // the grid loses the slots it fills. The same key 10162 feeds every GroupFormat in
                // this run of assignments, so one entry controls the group-row layout of all these
                // views.
                grdActiveAlarmMessageGridView.GroupFormat               = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                // Key 10161 sets the embedded navigator's record counter. Its two placeholders
                // receive two numbers; with the paired text, 3 and 40 would read "Record 3 of 40".
                // A translation must keep both placeholders, and each grid control in this group
                // shares the key.
                grdCommonAccessesControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdCommonAccessesView.GroupFormat                       = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdCustomerActiveGridView.GroupFormat                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdCustomerCardControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdCustomerCardView.GroupFormat                         = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdCustomerCheckInGridView.GroupFormat                  = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdCustomerNotActiveGridView.GroupFormat                = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdEventsListCommandsGridView.GroupFormat               = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdEventsListLoginGridView.GroupFormat                  = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdEventsListOpenDoorGridView.GroupFormat               = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdEventsListPresenceView.GroupFormat                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdGeneralGridControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdNotActiveAlarmMessageGridView.GroupFormat            = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdPlannerGrid.EmbeddedNavigator.TextStringFormat       = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdPlannerView.GroupFormat                              = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdRoomAssignedView.GroupFormat                         = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdRoomBookedAssignedControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdRoomBookedView.GroupFormat                           = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdRoomCardControl.EmbeddedNavigator.TextStringFormat   = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
                grdRoomCardView.GroupFormat                             = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdStaffActiveGridView.GroupFormat                      = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdStaffNotActiveGridView.GroupFormat                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                grdStaffWorkGridView.GroupFormat                        = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                // gridView1, gridView2 and gridView3 get the same group-row format as the named
                // views. Their generic names do not say which grids they belong to.
                gridView1.GroupFormat                                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                gridView2.GroupFormat                                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
                gridView3.GroupFormat                                   = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");


                // From here on, group boxes and labels take Text. Several reuse keys already used
                // for buttons, so one entry edit can relabel controls in more than one place.
                grpCaselline.Text                                       = MultiLang.ml.ml_string(347, "Sommario Zone");
                // Key 316 is also used by btnTabAreeComuni, so this group box and that tab button
                // always carry the same text.
                grpCommonAccesses.Text                                  = MultiLang.ml.ml_string(316, "Aree Comuni");
                grpCustomerStaff.Text                                   = MultiLang.ml.ml_string(323, "Cliente");
                grpGestioneZone.Text                                    = MultiLang.ml.ml_string(346, "Gestione Zone");
                grpGrid.Text                                            = MultiLang.ml.ml_string(342, "Clienti");
                grpPlanner.Text                                         = MultiLang.ml.ml_string(304, "Planner");
                grpRoomAccess.Text                                      = MultiLang.ml.ml_string(10138, "Camera/Ambiente prenotabile");
                // labelControl1 gets key 310 (paired with "Fine", end) and labelControl2 gets key
                // 309 (paired with "Inizio", start). The keys sit on the controls in that order,
                // so swapping the keys swaps which label reads as start and which as end.
                labelControl1.Text                                      = MultiLang.ml.ml_string(310, "Fine");
                labelControl2.Text                                      = MultiLang.ml.ml_string(309, "Inizio");
                labelControl3.Text                                      = MultiLang.ml.ml_string(317, "Accesso a");
                labelControl4.Text                                      = MultiLang.ml.ml_string(317, "Accesso a");
                // labelControl5 uses key 10265 while lblCardNumber below uses key 10151. Both are
                // paired with the same Italian text, but they are separate entries and can be
                // translated differently.
                labelControl5.Text                                      = MultiLang.ml.ml_string(10265, "Codice card:");
                labelControl7.Text                                      = MultiLang.ml.ml_string(10339, "Card UID:");
                lblAddress.Text                                         = MultiLang.ml.ml_string(338, "Via");
                // Key 325 appears four times in this method: lblAlertAutoCheck,
                // lblAlertAutoCheckInCards, lblRoomBooked and btnPrenotazioni. All of them change
                // together when that key's text changes.
                lblAlertAutoCheck.Text                                  = MultiLang.ml.ml_string(325, "Prenotazioni");
                lblAlertAutoCheckInCards.Text                           = MultiLang.ml.ml_string(325, "Prenotazioni");
                lblCap.Text                                             = MultiLang.ml.ml_string(337, "CAP");
                lblCardInfoName.Text                                    = MultiLang.ml.ml_string(56, "Nome");
                lblCardInfoSurname.Text                                 = MultiLang.ml.ml_string(341, "Cognome");
                lblCardNote.Text                                        = MultiLang.ml.ml_string(38, "Note");
                lblCardNumber.Text                                      = MultiLang.ml.ml_string(10151, "Codice card:");
                lblCardType.Text                                        = MultiLang.ml.ml_string(540, "Tipo di tessera");
                // The label gets the text under key 10342 here, paired with "---". Any other value
                // it receives is assigned outside this method.
                lblCardUID.Text                                         = MultiLang.ml.ml_string(10342, "---");
                lblCISACopyIN.Text                                      = MultiLang.ml.ml_string(10345, "Copia i/n");
                lblCISACopyOriginal.Text                                = MultiLang.ml.ml_string(10344, "Originale k");
                lblCISALockAccesses.Text                                = MultiLang.ml.ml_string(10351, "Il blocco degli accessi ha effetto solo sui dispositivi del sistema Melveto TalteTia Plus.");
                lblCity.Text                                            = MultiLang.ml.ml_string(336, "Città");
                lblCompanyFunction.Text                                 = MultiLang.ml.ml_string(293, "Azienda");
                lblEndValidityDateTimeCISA1.Text                        = MultiLang.ml.ml_string(10346, "Data di fine validità CISA");
                lblExpirationDate.Text                                  = MultiLang.ml.ml_string(1578, "Data di scadenza");
                lblName.Text                                            = MultiLang.ml.ml_string(56, "Nome");
                // The \" sequences are C# escapes that put literal quote marks inside the
                // sentence. The button name quoted in it is plain text and is not linked to any
                // button caption key, so relabelling that button elsewhere does not update this
                // sentence.
                lblNeedToRewriteCard.Text                               = MultiLang.ml.ml_string(10347, "Card CISA: per rendere effetiva la modifica di accesso, è necessario riscrivere la tessera (pulsante \"Sostituisci tessera\").");
                lblNote.Text                                            = MultiLang.ml.ml_string(340, "Note");
                // lblPlannerDailyRoomName gets key 310, the same key as labelControl1. It
                // therefore shows whatever text the "Fine" entry holds.
                lblPlannerDailyRoomName.Text                            = MultiLang.ml.ml_string(310, "Fine");
                lblProvince.Text                                        = MultiLang.ml.ml_string(335, "Prov.");
                lblRoomBooked.Text                                      = MultiLang.ml.ml_string(325, "Prenotazioni");
                lblStartValidityDateTimeCISA.Text                       = MultiLang.ml.ml_string(10300, "Data di inizio validità CISA");
                lblSurname.Text                                         = MultiLang.ml.ml_string(341, "Cognome");
                lblTitle.Text                                           = MultiLang.ml.ml_string(326, "Titolo");


                // Navigation-bar groups take their text through Caption. Key 40 for the logout
                // group is one of the small keys also used in other parts of the method's key
                // range.
                nvgAllarmiMessaggi.Caption                              = MultiLang.ml.ml_string(371, "Allarmi");
                nvgAmministrazione.Caption                              = MultiLang.ml.ml_string(370, "Amministrazione");
                nvgLogOut.Caption                                       = MultiLang.ml.ml_string(40, "Logout");
                nvgReception.Caption                                    = MultiLang.ml.ml_string(362, "Reception");
                nvgSupervisione.Caption                                 = MultiLang.ml.ml_string(369, "Supervisione");


                // NullText is what these editors display while their value is null. Both take key
                // 4, paired with a single space, so an empty minibar or preconditioning value
                // shows that key's text.
                pcMinibar.Properties.NullText                           = MultiLang.ml.ml_string(4, " ");
                pcPreConditioning.Properties.NullText                   = MultiLang.ml.ml_string(4, " ");


                // This line runs after the earlier assignment of key 319 to the same button. Key
                // 10596 is therefore the text btnCisaRemoveCopy keeps. Moving this statement above
                // that one would make key 319 win instead.
                btnCisaRemoveCopy.Text                                  = MultiLang.ml.ml_string(10596, "Svincola da origine");


                // The block that follows localizes PlannerControl's print styles, views, time
                // slots, scales, appointment labels and statuses. It casts each item to
                // UserInterfaceObject to reach DisplayName and MenuCaption, and each view to
                // SchedulerViewBase to reach ShortDisplayName. Print styles 0 to 5, day-view time
                // slots 0 to 5, Gantt scales 2, 3 and 6, appointment labels 0 to 10 and statuses 0
                // to 4 are all indexed with no count check. Each of those collections must reach
                // its highest index used, or the access throws and the rest of the method is
                // skipped.
                PlannerControl.OptionsView.NavigationButtons.NextCaption = MultiLang.ml.ml_string(10209, "Next Appointment");
                // In the MenuCaption texts of the following block, the & marks the next character
                // as the menu access key: "&Day View" underlines D and "6&0 Minutes" underlines 0.
                // Some keys are reused, such as 10186 for the month view's short name and for the
                // month scales, so translators set those texts once. Appointment labels are
                // written in the order 0, 1, 10, 2 to 9, but every index is still set exactly
                // once.
                PlannerControl.OptionsView.NavigationButtons.PrevCaption = MultiLang.ml.ml_string(10208, "Previous Appointment");
                {
                    ((UserInterfaceObject)PlannerControl.PrintStyles[0]).DisplayName = MultiLang.ml.ml_string(10210, "Daily Style");
                    ((UserInterfaceObject)PlannerControl.PrintStyles[1]).DisplayName = MultiLang.ml.ml_string(10211, "Weekly Style");
                    ((UserInterfaceObject)PlannerControl.PrintStyles[2]).DisplayName = MultiLang.ml.ml_string(10212, "Monthly Style");
                    ((UserInterfaceObject)PlannerControl.PrintStyles[3]).DisplayName = MultiLang.ml.ml_string(10213, "Tri-fold Style");
                    ((UserInterfaceObject)PlannerControl.PrintStyles[4]).DisplayName = MultiLang.ml.ml_string(10214, "Calendar Details Style");
                    ((UserInterfaceObject)PlannerControl.PrintStyles[5]).DisplayName = MultiLang.ml.ml_string(10215, "Memo Style");

                    ((UserInterfaceObject)PlannerControl.Views.AgendaView).DisplayName = MultiLang.ml.ml_string(10206, "Agenda Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.AgendaView).MenuCaption = MultiLang.ml.ml_string(10205, "&Agenda View");
                    ((SchedulerViewBase)PlannerControl.Views.AgendaView).ShortDisplayName = MultiLang.ml.ml_string(10207, "Agenda");

                    ((UserInterfaceObject)PlannerControl.Views.DayView).DisplayName = MultiLang.ml.ml_string(10175, "Day Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.DayView).MenuCaption = MultiLang.ml.ml_string(10176, "&Day View");
                    ((SchedulerViewBase)PlannerControl.Views.DayView).ShortDisplayName = MultiLang.ml.ml_string(10177, "Day");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[0]).DisplayName = MultiLang.ml.ml_string(10163, "60 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[0]).MenuCaption = MultiLang.ml.ml_string(10164, "6&0 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[1]).DisplayName = MultiLang.ml.ml_string(10165, "30 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[1]).MenuCaption = MultiLang.ml.ml_string(10166, "&30 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[2]).DisplayName = MultiLang.ml.ml_string(10167, "15 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[2]).MenuCaption = MultiLang.ml.ml_string(10168, "&15 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[3]).DisplayName = MultiLang.ml.ml_string(10169, "10 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[3]).MenuCaption = MultiLang.ml.ml_string(10170, "10 &Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[4]).DisplayName = MultiLang.ml.ml_string(10171, "6 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[4]).MenuCaption = MultiLang.ml.ml_string(10172, "&6 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[5]).DisplayName = MultiLang.ml.ml_string(10173, "5 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.DayView.TimeSlots[5]).MenuCaption = MultiLang.ml.ml_string(10174, "&5 Minutes");

                    ((UserInterfaceObject)PlannerControl.Views.FullWeekView).DisplayName = MultiLang.ml.ml_string(10202, "Full Week Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.FullWeekView).MenuCaption = MultiLang.ml.ml_string(10203, "&Full Week View");
                    ((SchedulerViewBase)PlannerControl.Views.FullWeekView).ShortDisplayName = MultiLang.ml.ml_string(10204, "Full Week");

                    ((UserInterfaceObject)PlannerControl.Views.GanttView).DisplayName = MultiLang.ml.ml_string(10199, "Gantt View");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView).MenuCaption = MultiLang.ml.ml_string(10200, "&Gantt View");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[2]).DisplayName = MultiLang.ml.ml_string(10186, "Month");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[2]).MenuCaption = MultiLang.ml.ml_string(10191, "&Month");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[3]).DisplayName = MultiLang.ml.ml_string(10183, "Week");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[3]).MenuCaption = MultiLang.ml.ml_string(10192, "&Week");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[6]).DisplayName = MultiLang.ml.ml_string(10167, "15 Minutes");
                    ((UserInterfaceObject)PlannerControl.Views.GanttView.Scales[6]).MenuCaption = MultiLang.ml.ml_string(10168, "&15 Minutes");
                    ((SchedulerViewBase)PlannerControl.Views.GanttView).ShortDisplayName = MultiLang.ml.ml_string(10201, "Gantt");

                    ((UserInterfaceObject)PlannerControl.Views.MonthView).DisplayName = MultiLang.ml.ml_string(10184, "Month Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.MonthView).MenuCaption = MultiLang.ml.ml_string(10185, "&Month View");
                    ((SchedulerViewBase)PlannerControl.Views.MonthView).ShortDisplayName = MultiLang.ml.ml_string(10186, "Month");

                    ((UserInterfaceObject)PlannerControl.Views.TimelineView).DisplayName = MultiLang.ml.ml_string(10196, "Timeline Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.TimelineView).MenuCaption = MultiLang.ml.ml_string(10197, "&Timeline View");
                    // Unlike the Gantt scales, the timeline scales are guarded by nested count
                    // checks. Each level only runs if the collection holds more entries than the
                    // index about to be written. With a count of 4, for example, scales 0 to 3 get
                    // text and the checks for 4, 5 and 6 fail, so nothing throws. The names follow
                    // the positions, so the scales must keep this order, from year down to the
                    // shortest interval.
                    if (PlannerControl.Views.TimelineView.Scales.Count > 0)
                    {
                        ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[0]).DisplayName = MultiLang.ml.ml_string(10187, "Year");
                        ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[0]).MenuCaption = MultiLang.ml.ml_string(10188, "&Year");
                        // Reached only when scale 0 exists. Scale 1 is named only if there are at
                        // least two entries.
                        if (PlannerControl.Views.TimelineView.Scales.Count > 1)
                        {
                            ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[1]).DisplayName = MultiLang.ml.ml_string(10189, "Quarter");
                            ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[1]).MenuCaption = MultiLang.ml.ml_string(10190, "&Quarter");
                            // Scale 2 reuses key 10186, the same key as the month view's short
                            // name and Gantt scale 2, while its menu caption uses 10191.
                            if (PlannerControl.Views.TimelineView.Scales.Count > 2)
                            {
                                ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[2]).DisplayName = MultiLang.ml.ml_string(10186, "Month");
                                ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[2]).MenuCaption = MultiLang.ml.ml_string(10191, "&Month");
                                // Scale 3 reuses keys 10183 and 10192, which also label the week
                                // view's short name and the Gantt week scale.
                                if (PlannerControl.Views.TimelineView.Scales.Count > 3)
                                {
                                    ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[3]).DisplayName = MultiLang.ml.ml_string(10183, "Week");
                                    ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[3]).MenuCaption = MultiLang.ml.ml_string(10192, "&Week");
                                    // Scale 4 takes key 10177 for its display name, the key the
                                    // day view uses for its short name.
                                    if (PlannerControl.Views.TimelineView.Scales.Count > 4)
                                    {
                                        ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[4]).DisplayName = MultiLang.ml.ml_string(10177, "Day");
                                        ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[4]).MenuCaption = MultiLang.ml.ml_string(10193, "&Day");
                                        // Scale 5 is named only when six or more scales exist. Its
                                        // keys 10194 and 10195 are used nowhere else in the
                                        // method.
                                        if (PlannerControl.Views.TimelineView.Scales.Count > 5)
                                        {
                                            ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[5]).DisplayName = MultiLang.ml.ml_string(10194, "Hour");
                                            ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[5]).MenuCaption = MultiLang.ml.ml_string(10195, "&Hour");
                                            // The deepest level uses key 10249 for both
                                            // DisplayName and MenuCaption. Its paired text
                                            // contains no &, so this menu entry has no access key
                                            // unless a translation adds one.
                                            if (PlannerControl.Views.TimelineView.Scales.Count > 6)
                                            {
                                                ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[6]).DisplayName = MultiLang.ml.ml_string(10249, "00:15:00");
                                                ((UserInterfaceObject)PlannerControl.Views.TimelineView.Scales[6]).MenuCaption = MultiLang.ml.ml_string(10249, "00:15:00");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    ((SchedulerViewBase)PlannerControl.Views.TimelineView).ShortDisplayName = MultiLang.ml.ml_string(10198, "Timeline");

                    ((UserInterfaceObject)PlannerControl.Views.WeekView).DisplayName = MultiLang.ml.ml_string(10181, "Week Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.WeekView).MenuCaption = MultiLang.ml.ml_string(10182, "&Week View");
                    ((SchedulerViewBase)PlannerControl.Views.WeekView).ShortDisplayName = MultiLang.ml.ml_string(10183, "Week");

                    ((UserInterfaceObject)PlannerControl.Views.WorkWeekView).DisplayName = MultiLang.ml.ml_string(10178, "Work Week Calendar");
                    ((UserInterfaceObject)PlannerControl.Views.WorkWeekView).MenuCaption = MultiLang.ml.ml_string(10179, "Wo&rk Week View");
                    ((SchedulerViewBase)PlannerControl.Views.WorkWeekView).ShortDisplayName = MultiLang.ml.ml_string(10180, "Work Week");

                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[0]).DisplayName = MultiLang.ml.ml_string(10226, "None");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[0]).MenuCaption = MultiLang.ml.ml_string(10227, "&None");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[1]).DisplayName = MultiLang.ml.ml_string(10228, "Important");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[1]).MenuCaption = MultiLang.ml.ml_string(10229, "&Important");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[10]).DisplayName = MultiLang.ml.ml_string(10246, "Phone Call");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[10]).MenuCaption = MultiLang.ml.ml_string(10247, "Phone &Call");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[2]).DisplayName = MultiLang.ml.ml_string(10230, "Business");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[2]).MenuCaption = MultiLang.ml.ml_string(10231, "&Business");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[3]).DisplayName = MultiLang.ml.ml_string(10232, "Personal");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[3]).MenuCaption = MultiLang.ml.ml_string(10233, "&Personal");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[4]).DisplayName = MultiLang.ml.ml_string(10234, "Vacation");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[4]).MenuCaption = MultiLang.ml.ml_string(10235, "&Vacation");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[5]).DisplayName = MultiLang.ml.ml_string(10236, "Must Attend");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[5]).MenuCaption = MultiLang.ml.ml_string(10237, "Must &Attend");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[6]).DisplayName = MultiLang.ml.ml_string(10238, "Travel Required");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[6]).MenuCaption = MultiLang.ml.ml_string(10239, "&Travel Required");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[7]).DisplayName = MultiLang.ml.ml_string(10240, "Needs Preparation");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[7]).MenuCaption = MultiLang.ml.ml_string(10241, "&Needs Preparation");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[8]).DisplayName = MultiLang.ml.ml_string(10242, "Birthday");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[8]).MenuCaption = MultiLang.ml.ml_string(10243, "&Birthday");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[9]).DisplayName = MultiLang.ml.ml_string(10244, "Anniversary");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Labels[9]).MenuCaption = MultiLang.ml.ml_string(10245, "&Anniversary");

                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[0]).DisplayName = MultiLang.ml.ml_string(10216, "Free");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[0]).MenuCaption = MultiLang.ml.ml_string(10217, "&Free");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[1]).DisplayName = MultiLang.ml.ml_string(10218, "Tentative");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[1]).MenuCaption = MultiLang.ml.ml_string(10219, "&Tentative");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[2]).DisplayName = MultiLang.ml.ml_string(10220, "Busy");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[2]).MenuCaption = MultiLang.ml.ml_string(10221, "&Busy");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[3]).DisplayName = MultiLang.ml.ml_string(10222, "Out Of Office");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[3]).MenuCaption = MultiLang.ml.ml_string(10223, "&Out Of Office");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[4]).DisplayName = MultiLang.ml.ml_string(10224, "Working Elsewhere");
                    ((UserInterfaceObject)PlannerStorage.Appointments.Statuses[4]).MenuCaption = MultiLang.ml.ml_string(10225, "&Working Elsewhere");
                }

                plannerViewDays.Text                                    = MultiLang.ml.ml_string(10257, "");
                plannerViewTime.Text                                    = MultiLang.ml.ml_string(10258, "");


                // repositoryItemDateEdit1 is a repository item, so every grid column or editor
                // bound to it takes this mask. The paired text "d" is the standard .NET short-date
                // format, giving a day-level date without a time part. A translated entry must
                // stay a valid date mask.
                repositoryItemDateEdit1.Mask.EditMask                   = MultiLang.ml.ml_string(1222, "d");
            }
        }

        #endregion
    }
    #endregion
}
