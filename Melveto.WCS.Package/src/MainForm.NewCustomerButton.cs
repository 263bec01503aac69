/*
 * Drives the customer, staff and user detail screen and its card strip. The button handler picks
 * its action from the button's current caption. Three captions open an empty detail panel for a
 * new customer, staff or user record. One caption writes or activates the card focused in the
 * check-in grid. Any other caption exports the grid shown in grdGeneralGridControl to an .xls
 * file. Clicking a row of the active-customer grid loads that record into CustomerLoaded and opens
 * the same panel. LoadCustomerCard then rebuilds the card strip from the cards of CustomerLoaded
 * and refreshes the auto check-in alert, so CustomerLoaded must be set before it runs; exceptions
 * are logged through Globals.BigLogger when it exists and are not shown to the user.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.IO;
using Microsoft.Win32;
using System.Collections.Generic;

//Export
using System.Xml; // ML for create file xml
using System.Drawing.Imaging;
using System.Diagnostics.Eventing.Reader;
using System.Security;
using System.Security.Cryptography;

//BIG
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;

using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraNavBar;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors.ViewInfo;
using Melveto.WCSComponents;
using System.Runtime.Remoting.Lifetime;
using System.Security.Policy;
using System.Runtime.InteropServices.ComTypes;
using System.Xml.Linq;
using MessageBox = System.Windows.Forms.MessageBox;
using DevExpress.Utils;
using System.Net.Mail;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid;
//-- Console Log
using Melveto;
using System.Data.SqlClient;
using BIG.ETS.Import;


using static Melveto.WCS.Package.Globals;
using Melveto.Classes;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        /// <summary>
        /// The mode is chosen by comparing the button's caption with the text MultiLang returns for
        /// each key and default string. If a step throws, the outer catch logs the exception and
        /// the form stays as it was at that step.
        /// </summary>
        private void btnNewCustomerWriteCard_Click(object sender, EventArgs e)
        {
            try
            {

                if (this.btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(344, "Nuovo Cliente")) {

                    // AutoSearch is cleared here and passed to ShowSurnameButtons further down, so
                    // the flag and the surname buttons agree on the entry mode.
                    AutoSearch = false;

                    this.pnCustomerStaffDetails.Visible = true;
                    this.btnDettaglioCliente.Visible = true;
                    this.btnDettaglioCliente.Checked = true;
                    this.grpGrid.Visible = false;


                    // CardLoaded is cleared so no card of the previous record stays selected.
                    // CustomerLoaded is then replaced by a fresh BIGCustomerStaffDB for the new
                    // record.
                    CustomerLoaded.ID = 0;
                    CardLoaded = null;


                    CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);


                    //-- Carico la lista CLIENTI
                    CustomerLoaded.IDType = (int)CustomerStaffTypeID.Customer;
                    // IDType is set before the surname list and the cards are loaded, because
                    // GetCardStateImage reads CustomerLoaded.IDType to decide whether expired
                    // icons apply.
                    LoadlstSurname(CustomerStaffTypeID.Customer, false);

                    //-- Reset Cognome per la previa ricerca
                    this.lueSurname.Text = string.Empty;
                    // The lookup's edit value is reset together with its text, so the surname
                    // picked earlier does not stay selected.
                    this.lueSurname.EditValue = -1;
                    this.txtSurname.Text = string.Empty;
                    this.lblCISALockAccesses.Visible = false;
                    //-- Seleziono e visualizzo IL CLIENTE
                    EmptyCustomerStaffFields(sender);

                    // Only the customer branch shows the add-room and delete-room buttons; the
                    // staff and user branches hide them.
                    btnOpenSearchRoom.Visible = true;
                    btnDeleteRowRoom.Visible = true;

                    ShowSurnameButtons(AutoSearch);

                    
                    // The grid settings are loaded before the booked rooms are filled into the
                    // grid.
                    LoadSettingsgrdRoomBooked();
                    LoadCustomerRoomBooked();

                    //-- Lista delle TESSERE del CLIENTE CORRENTE
                    LoadCustomerCard();


                    // While the detail panel is open, the confirmation button becomes a
                    // back-to-list button with its own caption and icon.
                    btnConfirmation.Visible = true;
                    btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                    // Image.FromFile throws if the icon file is missing; the outer catch then
                    // skips every later setup step in this branch.
                    btnConfirmation.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_Back.png"));
                    this.btnCheckInRoom.Visible = false;
                    this.btnBloc.Visible = false;
                    this.btnDeleteBooking.Visible = false;

                    grpCustomerStaff.CaptionImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\TP_Client_In.png"));
                    this.grpCustomerStaff.Text = MultiLang.ml.ml_string(323, "Cliente");
                    // Focus goes to the surname text box so the user can start typing the new
                    // record at once.
                    txtSurname.Focus();

                }
                else if (this.btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(737, "Attiva Tessera"))
                {

                    BIGCardDB CardDataBase = null;
                    BIGCustomerStaffDB CustomerCard = null;

                    // Card mode: the card ID comes from the Guid column of the focused check-in
                    // row. If GetCardByIDCard returns false, nothing happens and no message is
                    // shown.
                    if (Globals.BigQuery.GetCardByIDCard(Convert.ToInt32(this.grdCustomerCheckInGridView.GetFocusedRowCellValue(this.grdCustomerCheckIn_Col_Guid)), out CardDataBase))
                    {
                        // When the card belongs to the record already loaded, that object is
                        // reused; otherwise the owner is read from the database.
                        if (CardDataBase.IDCustomer == CustomerLoaded.ID)
                        {
                            CustomerCard = CustomerLoaded;
                        }
                        else
                        {
                            Globals.BigQuery.GetCustomerStaffByID(CardDataBase.IDCustomer, out CustomerCard, false);
                        }


                        // A blocked owner only gets a warning. An archived owner must first answer
                        // ActivationCardPopup, and any other owner goes straight on.
                        if (CustomerCard.State != BIG.Static.Enum.CustomerStaffState.Blocked)
                        {

                            // Procedi starts as true, so owners who are not archived proceed
                            // without the popup. The popup is still created on every path, because
                            // its CaseBtnClick is read in the else-branch below.
                            bool Procedi = true;
                            ActivationCardPopup popupState = new ActivationCardPopup();
                            if (CustomerCard.State == BIG.Static.Enum.CustomerStaffState.Archived) {

                                popupState.ShowDialog();

                                // A popup result of 2 lets the card operation go on. Any other
                                // result stops it; a result of 1 opens the owner's details
                                // instead.
                                if (popupState.CaseBtnClick == 2) {
                                    Procedi = true;
                                } else {
                                    Procedi = false;
                                }

                            }

                            if (Procedi) {

                                // A Registered card only gets the transponder write, and only
                                // while BusWritten is false; a Registered card that is already
                                // written is left alone. Cards in any other state get the full
                                // write.
                                if (CardDataBase.State == BIG.Static.Enum.CardState.Registered)
                                {
                                    //--Sola scrittura sul Transponder:
                                    if (!CardDataBase.BusWritten) {

                                        // The transponder is written before BusWritten is set and
                                        // saved. If WriteCardOnTransponder throws, the flag is not
                                        // saved and the row stays in the grid.
                                        WriteCardOnTransponder(CardDataBase, true);
                                        CardDataBase.BusWritten = true;
                                        CardDataBase.SaveChanges(Globals.CurrentUserLogged.Username);
                                        // The handled row is removed from the check-in grid. When
                                        // no rows remain, the write and back buttons are disabled
                                        // and the print button is hidden.
                                        grdCustomerCheckInGridView.DeleteRow(grdCustomerCheckInGridView.FocusedRowHandle);

                                        if (grdCustomerCheckInGridView.RowCount == 0) {

                                            btnNewCustomerWriteCard.Enabled = false;
                                            btnBacktoStaffDetail.Enabled = false;
                                            btnPrintList.Visible = false;

                                        }

                                        if (CustomerCard.State == BIG.Static.Enum.CustomerStaffState.Active) {

                                            CustomerCard.State = BIG.Static.Enum.CustomerStaffState.Active;
                                            CustomerCard.SaveChanges(Globals.CurrentUserLogged.Username);

                                        }

                                    }                                

                                }
                                else
                                {

                                    //--Scrittura completa sul Transponder:                                    
                                    try {

                                        // The full write runs only if ShowCISAAlertOnRewriteCard
                                        // returns true. The wait form is shown and the form
                                        // disabled first, and DoEvents lets the wait form paint
                                        // before the write blocks the thread.
                                        if(ShowCISAAlertOnRewriteCard(CustomerCard.IDType, CardDataBase)) {

                                            Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(811, "Scrittura Tessera"), MultiLang.ml.ml_string(812, "Scrittura Tessera in corso..."));
                                            this.Enabled = false;
                                            Application.DoEvents();
                                            WriteCard(ref CardDataBase, CustomerCard, CardWriteFrom.btnNewCustomerWriteCard);

                                        }                                       

                                    } catch {
                                        // Errors from the full write are shown to the user in a
                                        // message box, while all other errors in this method are
                                        // only logged.
                                        MessageBox.Show(MultiLang.ml.ml_string(813, "Errore nella scrittura della tessera!"));
                                    }
                                        



                                }

                            } else if(popupState.CaseBtnClick == 1) {

                                // Reached when the archived owner's popup returned 1: the owner
                                // becomes the loaded record and its detail panel is opened instead
                                // of writing the card.
                                CustomerLoaded = CustomerCard;

                                // The panel is opened only if LoadlstSurname returns true;
                                // otherwise the grid stays as it is.
                                if (this.LoadlstSurname(CustomerStaffTypeID.Customer, false))
                                {

                                    btnOpenSearchRoom.Visible = true;
                                    btnDeleteRowRoom.Visible = true;
                                    this.LoadCustomerCard();
                                    this.pnCustomerStaffDetails.Visible = true;
                                    CardLoaded = null;
                                    this.btnDettaglioCliente.Visible = true;
                                    this.btnDettaglioCliente.Checked = true;
                                    this.grpGrid.Visible = false;
                                    // SaveCustomerStaffDetails runs last, after the cards are
                                    // reloaded, CardLoaded is cleared and the panel is visible.
                                    this.SaveCustomerStaffDetails();

                                }

                            }

                            // The popup is closed and disposed on every path past the blocked
                            // check, whether or not it was shown.
                            popupState.Close();
                            popupState.Dispose();
                            popupState = null;

                        }
                        else
                        {
                            // Card operations on a blocked owner stop here with a message asking
                            // the user to unblock the owner first.
                            MessageBox.Show(MultiLang.ml.ml_string(814, "Prima di eseguire operazioni sulle tessere è necessario sbloccare il suo possessore!!!"));
                        }

                    }

                }
                else if (this.btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(735, "Nuovo Personale")){

                    // Staff mode: the same steps as for a new customer, but with the Staff type
                    // and the assigned-rooms grid.
                    AutoSearch = false;

                    //-- Nascondo la griglia in caso di versione diversa da Advanced
                    if (KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                    {
                        grdRoomBookedAssignedControl.Visible = false;
                        lblRoomBooked.Visible = false;
                    }

                    this.pnCustomerStaffDetails.Visible = true;
                    this.btnDettaglioPersonaleListaLavori.Visible = true;
                    this.btnDettaglioPersonaleListaLavori.Checked = true;
                    this.btnDettaglioPersonaleListaLavori.Text = MultiLang.ml.ml_string(367, "Dettaglio Personale");
                    // Booked-room rows are cleared so a previous customer's bookings do not show
                    // for the new staff record.
                    _mDataSet.Tables[NameDataSetRoomBookedList].Rows.Clear();
                    this.grpGrid.Visible = false;

                    CustomerLoaded.ID = 0;
                    CardLoaded = null;
                    CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                    // The Staff type makes GetCardStateImage show the expired icon for cards whose
                    // expiration date has passed.
                    CustomerLoaded.IDType = (int)CustomerStaffTypeID.Staff;
                    this.LoadlstSurname(CustomerStaffTypeID.Staff, false);

                    this.lueSurname.Text = string.Empty;
                    this.lueSurname.EditValue = -1;
                    this.txtSurname.Text = string.Empty;
                    this.EmptyCustomerStaffFields(sender);

                    // Staff records cannot add or remove rooms here. The room grid is filled from
                    // assigned rooms instead of booked rooms.
                    btnOpenSearchRoom.Visible = false;
                    btnDeleteRowRoom.Visible = false;

                    ShowSurnameButtons(AutoSearch);

                    // The assigned-room grid settings are loaded before the assigned rooms are
                    // filled in.
                    LoadSettingsgrdRoomAssegned();
                    LoadRoomAssigned();

                    //-- Lista delle TESSERE del PERSONALE CORRENTE :
                    LoadCustomerCard();

                    btnConfirmation.Visible = true;
                    btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                    btnConfirmation.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_Back.png"));
                    this.btnCheckInRoom.Visible = false;
                    this.btnBloc.Visible = false;
                    this.btnDeleteBooking.Visible = false;

                    this.grpCustomerStaff.Text = MultiLang.ml.ml_string(368, "Personale");
                    grpCustomerStaff.CaptionImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\TP_Personal_In.png"));
                    txtSurname.Focus();

                }
                else if (this.btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(379, "Nuovo Utente")){

                    // User mode follows the customer steps, but hides the room buttons and
                    // disables the room grid.
                    AutoSearch = false;
                    this.pnCustomerStaffDetails.Visible = true;
                    this.btnDettaglioCliente.Visible = true;
                    this.btnDettaglioCliente.Checked = true;
                    this.grpGrid.Visible = false;

                    CustomerLoaded.ID = 0;
                    CardLoaded = null;

                    //-- Creo l'Utente del Database
                    CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                    //-- Carico la lista UTENTI
                    CustomerLoaded.IDType = (int)CustomerStaffTypeID.Customer;
                    // Users are created and listed with the Customer type ID, the same as
                    // customers.
                    LoadlstSurname(CustomerStaffTypeID.Customer, false);

                    this.lueSurname.Text = string.Empty;
                    this.lueSurname.EditValue = -1;
                    this.txtSurname.Text = string.Empty;

                    EmptyCustomerStaffFields(sender);

                    btnOpenSearchRoom.Visible = false;
                    btnDeleteRowRoom.Visible = false;

                    ShowSurnameButtons(AutoSearch);

                    LoadSettingsgrdRoomBooked();
                    LoadCustomerRoomBooked();

                    //-- Lista delle TESSERE del CLIENTE CORRENTE
                    LoadCustomerCard();

                    btnConfirmation.Visible = true;
                    btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                    btnConfirmation.Image = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_Back.png"));
                    this.btnCheckInRoom.Visible = false;
                    this.btnBloc.Visible = false;
                    this.btnDeleteBooking.Visible = false;

                    grpCustomerStaff.CaptionImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\TP_Client_In.png"));
                    this.grpCustomerStaff.Text =  MultiLang.ml.ml_string(793, "Utente") ;
                    // The booked-rooms grid is filled but disabled, so a user record can see rooms
                    // but not edit them.
                    grdRoomBookedAssignedControl.Enabled = false;
                    txtSurname.Focus();

                }
                else
                {

                    // Export mode, used for any caption not matched above. The dialog opens in the
                    // Personal folder and suggests ExportWCS.xls.
                    SaveDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    SaveDialog.Filter = MultiLang.ml.ml_string(815, "Cartella di lavoro di Excel (*.xls)|*.xls");
                    SaveDialog.FilterIndex = 1;
                    SaveDialog.RestoreDirectory = true;
                    SaveDialog.FileName = "ExportWCS.xls";

                    if (SaveDialog.ShowDialog() == DialogResult.OK)
                    {

                        // Each listed view is exported only when it is the current main view. If
                        // the main view is none of them, no file is written, and the existence
                        // check below then reports an error unless a file with that name already
                        // exists.
                        if (this.grdGeneralGridControl.MainView == this.grdStaffWorkGridView)
                        {
                            this.grdStaffWorkGridView.ExportToXls(SaveDialog.FileName);
                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdActiveAlarmMessageGridView)
                        {
                            this.grdActiveAlarmMessageGridView.ExportToXls(SaveDialog.FileName);
                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdNotActiveAlarmMessageGridView)
                        {

                            // The last column is hidden for the export and shown again afterwards,
                            // so it is left out of the file.
                            this.grdNotActiveAlarmMessageGridView.Columns[this.grdNotActiveAlarmMessageGridView.Columns.Count - 1].Visible = false;
                            this.grdNotActiveAlarmMessageGridView.ExportToXls(SaveDialog.FileName);
                            this.grdNotActiveAlarmMessageGridView.Columns[this.grdNotActiveAlarmMessageGridView.Columns.Count - 1].Visible = true;

                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdEventsListCommandsGridView )
                        {
                            this.grdEventsListCommandsGridView.ExportToXls(SaveDialog.FileName);
                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdEventsListLoginGridView)
                        {
                            this.grdEventsListLoginGridView.ExportToXls(SaveDialog.FileName);
                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdEventsListOpenDoorGridView)
                        {
                            this.grdEventsListOpenDoorGridView.ExportToXls(SaveDialog.FileName);
                        }
                        else if (this.grdGeneralGridControl.MainView == this.grdEventsListPresenceView)
                        {
                            this.grdEventsListPresenceView.ExportToXls(SaveDialog.FileName);
                        }


                        // File existence is the only test of success, so an older file with the
                        // same name also passes it.
                        if(!File.Exists(SaveDialog.FileName))
                        {
                            MessageBox.Show("Impossibile salvare il file nella posizione specificata!", "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                // Logging is skipped when BigLogger is null, and the exception is then silently
                // dropped.
                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }

            }
        }

        /// <summary>
        /// Acts only while the list grid is visible and the click hits a data row; CalcHitInfo
        /// returns a negative row handle for headers and empty space.
        /// </summary>
        void grdCustomerActiveGridView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (grpGrid.Visible)
                {
                    var CustomerInfo = grdCustomerActiveGridView.CalcHitInfo(new Point(e.X, e.Y));                    
                    if (CustomerInfo.RowHandle >= 0)
                    {                          
                        // The handler unsubscribes itself before loading, so further clicks cannot
                        // re-enter it while the load runs. It is not resubscribed in this method.
                        grdCustomerActiveGridView.MouseDown -= grdCustomerActiveGridView_MouseDown;

                        // The record is read straight into CustomerLoaded, and the return value of
                        // GetCustomerStaffByID is not checked.
                        Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(grdCustomerActiveGridView.GetRowCellValue(CustomerInfo.RowHandle, this.grdCustomerActiveList_Col_Guid))
                                                                , out CustomerLoaded, false);

                        // The wait form stays up during the load. The finally block closes it and
                        // re-enables the ribbon on every path, including exceptions.
                        Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(816, "Caricamento Dati Cliente/Utente"),
                                                                  ConstantsTranslatable.MessagePleaseWait);


                        // The client panel and the ribbon are hidden or disabled during the
                        // reload. The panel is shown again after focus is set.
                        this.clientPanel.Visible = false;
                        this.btnDeleteSelectedArchivedRows.Visible = false;
                        this.ribbon.Enabled = false;

                        Globals.DataChangeCustomerListEventsDispatcher.Clear();

                        if (LoadlstSurname(CustomerStaffTypeID.Customer, false))
                        {
                            // The room buttons appear only for the Unknown licence type, the same
                            // case in which the staff branch keeps the room grid visible.
                            if (KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                            {
                                btnOpenSearchRoom.Visible = true;
                                btnDeleteRowRoom.Visible = true;
                            }

                            LoadSettingsgrdRoomBooked();
                            LoadCustomerRoomBooked();

                            LoadCustomerCard();

                            CardLoaded = null;
                            this.pnCustomerStaffDetails.Visible = true;
                            this.btnDettaglioCliente.Visible = true;
                            this.btnDettaglioCliente.Checked = true;
                            this.grpGrid.Visible = false;

                            // AutoSearch is cleared only after the surname list and the cards are
                            // loaded, then passed to ShowSurnameButtons.
                            AutoSearch = false;
                            ShowSurnameButtons(AutoSearch);
                            this.SaveCustomerStaffDetails();
                        }

                        // Focus goes to whichever surname control is visible. ClosePopup keeps the
                        // lookup's drop-down from staying open after it gets focus.
                        if (this.lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }

                        this.clientPanel.Visible = true;

                    }
                }
            }
            catch (Exception ex)
            {

                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }

            }

            finally
            {

                this.ribbon.Enabled = true;
                CloseFormWaiting();

            }
        }

        /// <summary>
        /// Rebuilds the card strip for CustomerLoaded.ID, with one button column per card.
        /// CardIdentification selects the column to focus; with the default -1, focus changes only
        /// if a card carries that identification.
        /// </summary>
        void LoadCustomerCard(int CardIdentification = -1)
        {
            try
            {

                List<BIGCardDB> CustomerCards = new List<BIGCardDB>();
                int i = 0;

                // Existing columns are removed so each call starts from an empty strip, and the
                // two access-list tables are emptied as well.
                grdCustomerCardView.Columns.Clear();

                // The return value is ignored, and the loop runs over whatever list the call
                // outputs.
                Globals.BigQuery.GetCardsByIDCustomerStaff(this.CustomerLoaded.ID, out CustomerCards);
                _mDataSet.Tables[NameDataSetRoomAccessesCardList].Rows.Clear();
                _mDataSet.Tables[NameDataSetCommonAccessesCardList].Rows.Clear();

                // BeginUpdate and EndUpdate bracket the column build so the view redraws once
                // rather than once per card.
                grdCustomerCardView.BeginUpdate();

                while (i < CustomerCards.Count)
                {


                    // Each card becomes a column, not a row. VisibleIndex is taken from
                    // Columns.Count before the add, so three cards get indexes 0, 1 and 2, and
                    // that index finds the column again when its editor is set and when it is
                    // focused.
                    GridColumn colBtn = new GridColumn();
                    colBtn.Caption = string.Empty;
                    colBtn.FieldName = "btn";
                    colBtn.Name = "gridCo";
                    colBtn.Visible = true;
                    colBtn.VisibleIndex = grdCustomerCardView.Columns.Count;
                    colBtn.Width = 53;

                    // Column headers are hidden so only the card buttons show.
                    grdCustomerCardView.OptionsView.ShowColumnHeaders = false;

                    grdCustomerCardView.Columns.Add(colBtn);

                    //creo il controllo a linea
                    DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
                    repositoryItemButtonEdit2.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                    repositoryItemButtonEdit2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                    repositoryItemButtonEdit2.Buttons[0].Caption = string.Empty;
                    // The button icon reflects the card's state, its written flag and its expiry.
                    // If GetCardStateImage returns null, the button has no image.
                    repositoryItemButtonEdit2.Buttons[0].Image = GetCardStateImage(CustomerCards[i].State, CustomerCards[i].BusWritten, CustomerCards[i].CardIdentification,
                        CustomerCards[i].ExpirationDate);

                    repositoryItemButtonEdit2.Buttons[0].ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
                    // The card's identification is stored in the button's Tag, where btnCardClick
                    // can read it from the pressed button.
                    repositoryItemButtonEdit2.Buttons[0].Tag = CustomerCards[i].CardIdentification;
                    repositoryItemButtonEdit2.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnCardClick);
                    // Disabling the text editor makes the cell act only as a button.
                    repositoryItemButtonEdit2.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

                    this.grdCustomerCardControl.RepositoryItems.Add(repositoryItemButtonEdit2);
                    grdCustomerCardView.Columns[colBtn.VisibleIndex].ColumnEdit = repositoryItemButtonEdit2;

                    // The column of the card asked for by CardIdentification gets focus.
                    if (CustomerCards[i].CardIdentification == CardIdentification)
                    {
                        grdCustomerCardView.FocusedColumn = grdCustomerCardView.Columns[colBtn.VisibleIndex];
                    }
                    i++;
                    // DoEvents after each card keeps the UI responsive while many cards are built.
                    Application.DoEvents();
                }

                // The card detail fields are reset to blanks or "---" and the card group is
                // disabled, so no card appears selected until one is clicked.
                this.editCardInfoSurname.Text = string.Empty;
                this.editCardInfoName.Text = string.Empty;
                this.editCardNote.Text = string.Empty;

                lblCardNumber.Text = "---";
                lblCardUID.Text = "---";

                this.pnCISAContainer.Visible = false;

                grdCustomerCardView.EndUpdate();

                this.grdCustomerCardControl.Refresh();
                grdCustomerCardView.RefreshRow(0);
                grdCustomerCardView.RefreshData();

                this.grpCard.Text = string.Empty;
                this.grpCard.Enabled = false;

                // The alert is refreshed last, because it reads the reservations and cards of the
                // same CustomerLoaded.
                this.RefreshAlertCheckInMessage();

            }
            catch (Exception ex)
            {

                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }

            }
        }

        #region  Auto Check

        /// <summary>
        /// Both labels start hidden. They are shown only when a reservation of CustomerLoaded has
        /// AutoCheckIn set and the customer has at least one card. Registered cards are counted:
        /// none gives red, some gives orange and all gives green; for example, three cards with two
        /// Registered gives the orange "not all" text.
        /// </summary>
        private void RefreshAlertCheckInMessage() {
            
            try
            {

                lblAlertAutoCheck.Visible = false;
                lblAlertAutoCheckInCards.Visible = false;

                int TotalCheckInCards = 0;
                bool ExistPrenotation = false;
                List<SelraLio> CustomerReservations = null;
                // The reservation scan stops at the first AutoCheckIn reservation, because one is
                // enough to show the alert.
                if(Globals.BigQuery.GetReservationByIDCustomer(CustomerLoaded.ID, out CustomerReservations)) {

                    for (int i = 0; i < CustomerReservations.Count(); i++) {

                        if (CustomerReservations[i].AutoCheckIn) {
                            ExistPrenotation = true;
                            break;
                        }

                    }

                }

                if (ExistPrenotation) {
                
                    List<BIGCardDB> CustomerCards = new List<BIGCardDB>();
                    // The cards are read again here rather than taken from LoadCustomerCard, so
                    // this method can run on its own.
                    if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out CustomerCards)) {


                        for (int i = 0; i < CustomerCards.Count; i++) {

                            if (CustomerCards[i].State == CardState.Registered) {
                                TotalCheckInCards++;
                            }

                        }

                    }

                    if (CustomerCards.Count > 0) {

                        lblAlertAutoCheck.Visible = true;
                        lblAlertAutoCheckInCards.Visible = true;

                        lblAlertAutoCheck.Text = MultiLang.ml.ml_string(10271, "L'Auto Check-in abilita gli accessi SOLO delle tessere che si trovano nello stato REGISTRATA (precedentemente scritte).");

                        // Zero Registered cards is tested before the partial case, so a customer
                        // whose cards are all unregistered gets the red text, not the orange one.
                        if (TotalCheckInCards == 0) {
                            lblAlertAutoCheckInCards.Text = MultiLang.ml.ml_string(10272, "Nessuna tessera è REGISTRATA!");
                            lblAlertAutoCheckInCards.ForeColor = Color.FromArgb(255, 0, 0);
                        } else if (TotalCheckInCards != CustomerCards.Count) {
                            lblAlertAutoCheckInCards.Text = MultiLang.ml.ml_string(10273, "Non tutte le tessere sono REGISTRATE!");
                            lblAlertAutoCheckInCards.ForeColor = Color.FromArgb(255, 95, 0);
                        } else {
                            lblAlertAutoCheckInCards.Text = MultiLang.ml.ml_string(10274, "Tutte le tessere sono REGISTRATE.");
                            lblAlertAutoCheckInCards.ForeColor = Color.FromArgb(0, 150, 55);
                        }

                    }

                }

            } catch (Exception ex) {
              
                if (Globals.BigLogger != null) {
                    Globals.BigLogger.LogException(ex);
                }
            
            }

        }

        #endregion

        /// <summary>
        /// Picks the icon file from a state folder and a name ending in the card identification;
        /// for example, card 3, Registered and not yet written, gives
        /// Icons\Card_States\Registered\LC_Card_registered_3.png. For Staff records with a past
        /// expiration date, the expired icon is used whatever the state. States not listed return
        /// null, and a missing file makes FromFile throw, which is logged before null is returned.
        /// </summary>
        private Image GetCardStateImage(CardState CardState, bool BusWritten, int CardIdentification, DateTime ExpirationDate)
        {

            try
            {

                Image cardStateImage = null;

                // Expiry is compared with local DateTime.Now, and only for Staff records; customer
                // cards never get the expired icon.
                if (CustomerLoaded.IDType == (int)CustomerStaffTypeID.Staff && ExpirationDate < DateTime.Now)
                {

                    cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                    @"Icons\Card_States\Expired\" + "LC_Card_expired_" + CardIdentification + ".png"));

                } else {

                    switch (CardState)
                    {

                        case CardState.NOTDEFINED:
                            cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                                @"Icons\Card_States\NotRegistered\" + "LC_Card_notregistered_" + CardIdentification + ".png"));
                            break;

                        case CardState.Registered:

                            // A Registered card shows the registered icon until its transponder is
                            // written (BusWritten), and the activated icon after.
                            if (!BusWritten)
                            {
                                cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                                @"Icons\Card_States\Registered\" + "LC_Card_registered_" + CardIdentification + ".png"));
                            }
                            else
                            {
                                cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                            @"Icons\Card_States\Activated\" + "LC_Card_activated_" + CardIdentification + ".png"));
                            }
                            break;

                        case CardState.Blocked:
                            cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                                @"Icons\Card_States\Blocked\" + "LC_Card_blocked_" + CardIdentification + ".png"));
                            break;

                        // Disabled cards use the same blocked folder and file as Blocked cards, so
                        // the two states look the same in the strip.
                        case CardState.Disabled:
                            cardStateImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,
                                                                                                @"Icons\Card_States\Blocked\" + "LC_Card_blocked_" + CardIdentification + ".png"));
                            break;

                    }

                }


                return cardStateImage;


            }
            catch (Exception ex)
            {

                if (Globals.BigLogger != null)
                {
                    Globals.BigLogger.LogException(ex);
                }

                // Returning null on failure leaves the card button without an image instead of
                // stopping the strip build.
                return null;
            }
        }

    }

}
