/*
 * Handles several MainForm ribbon and menu actions, and above all fills the customer/staff panel
 * when an entry is picked in lueSurname. The event search opens a SearchEvents dialog styled for
 * whichever event grid is the current main view. It stores that view's unfiltered query, then
 * loads the grid with the filtered query on OK or the unfiltered one otherwise.
 * lueSurname_EditValueChanged either loads a record by numeric ID into CustomerLoaded and the
 * form's fields, or builds an empty record for a new entry; it then sets the confirmation, delete,
 * check-in and lock buttons from the record's state, its type and the licence type. The
 * _anotherFunctionRun flag guards that handler against re-entry while Application.DoEvents pumps
 * messages, and BtnLockSetValue is the shared helper for the lock button. The remaining handlers
 * open the frigobar schedule and language dialogs and keep the planner grid scrolled in step with
 * the timeline.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Melveto.Classes;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraScheduler;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using System.Security.Cryptography;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Main window 
    /// </summary>
    public partial class MainForm : RibbonForm
    {
        #region EVENTS RELATED TO <SEARCH EVENTS> button

        #region "btnSearchEvent_Click"

        /// <summary>
        /// The body is empty, so handling the form's Disposed event does no work in this file.
        /// </summary>
        public void MainForm_Disposed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// CLICK on <Search Events>'s main menu button
        /// </summary>
        private void btnSearchEvent_Click(object sender, EventArgs e)
        {

            // A new dialog is created on every click and disposed at the end, so no filter choice
            // survives in this object between clicks. The four branches below differ only in the
            // main view they match, the look they set, the field that keeps the unfiltered query
            // and the loader they call. In each branch the unfiltered query is stored before the
            // dialog is shown, so it is kept even when the user cancels. Any result other than OK
            // reloads the unfiltered list and checks that view's shortcut button.
            SearchEvents frmSearchEvents = new SearchEvents();
            // Receives the second output of every SearchQuery call, but only the open-door and
            // presence loaders are given it; the login and command loaders take just the query
            // text.
            string strDemogorganSearchEvent = "";
            // Only the open-door branch goes through this variable; the other branches pass
            // SearchQuery's result straight to their loader.
            string strNewSearchEvents = "";
            // Stays true while the dialog is shown and while the grid is reloaded, and is set back
            // to false only at the end of this method.
            frmSearchEventsOpened = true;

            // ------------------------------------------------------------------------------------
            // EventGrids on specific management
            // ------------------------------------------------------------------------------------
            // Open Door
            // ------------------------------------------------------------------------------------
            if (grdGeneralGridControl.MainView == grdEventsListOpenDoorGridView)
            {
                // Set search form string to use
                frmSearchEvents.SetFormLook(TypeSearch.TypeSearchAccess);
                // Set string to completely download Events
                frmSearchEventsNoFilter_OpenDoor = frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent);
                // Apre form di ricerca
                frmSearchEvents.ShowDialog();

                // Execute search
                if (frmSearchEvents.DialogResult == DialogResult.OK)
                {
                    // Set up where to search
                    strNewSearchEvents = frmSearchEvents.SearchQuery(false, out strDemogorganSearchEvent);

                    // Load EventGridControl with query
                    LoadEventsListOpenDoor(strNewSearchEvents, strDemogorganSearchEvent);
                }
                else
                {
                    // Sets up where to search to empty
                    strNewSearchEvents = frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent);

                    // Load EventGridControl with query
                    LoadEventsListOpenDoor(strNewSearchEvents, strDemogorganSearchEvent);
                    // Set Shortcode to Opendoor events
                    this.btnAperturaPorta.Checked = true;
                }
            }

            // ------------------------------------------------------------------------------------
            // Presence
            // ------------------------------------------------------------------------------------
            else if (grdGeneralGridControl.MainView == grdEventsListPresenceView)
            {
                // Set search form string to use
                frmSearchEvents.SetFormLook(TypeSearch.TypeSearchPresence);
                // Set string to completely download Events
                frmSearchEventsNoFilter_Presence = frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent);
                // Apre form di ricerca
                frmSearchEvents.ShowDialog();

                // Execute search
                if (frmSearchEvents.DialogResult == DialogResult.OK)
                {
                    // Load EventGridControl with query
                    LoadEventsListPresence(frmSearchEvents.SearchQuery(false, out strDemogorganSearchEvent), frmSearchEvents.CheckEndPresence(), frmSearchEvents.EndDateTime(), strDemogorganSearchEvent);
                }
                else
                {
                    // Load EventGridControl with query
                    LoadEventsListPresence(frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent), false, DateTime.Today, strDemogorganSearchEvent);
                    // Set Shortcode to Presence events
                    this.btnPresenza.Checked = true;
                }
            }

            // ------------------------------------------------------------------------------------
            // Login
            // ------------------------------------------------------------------------------------
            else if (grdGeneralGridControl.MainView == grdEventsListLoginGridView)
            {
                // Set search form string to use
                frmSearchEvents.SetFormLook(TypeSearch.TypeSearchLogin);
                // Set string to completely download Events
                frmSearchEventsNoFilter_Login = frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent);
                // Apre form di ricerca
                frmSearchEvents.ShowDialog();

                // Execute search
                if (frmSearchEvents.DialogResult == DialogResult.OK)
                {
                    // Load EventGridControl with query
                    LoadEventsListLogin(frmSearchEvents.SearchQuery(false, out strDemogorganSearchEvent));
                }
                else
                {
                    // Load EventGridControl with query
                    LoadEventsListLogin(frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent));
                    // Set Shortcode to Login events
                    this.btnLogin.Checked = true;
                }
            }
            // ------------------------------------------------------------------------------------
            // Command
            // ------------------------------------------------------------------------------------
            else if (grdGeneralGridControl.MainView == grdEventsListCommandsGridView)
            {
                // Set search form string to use
                frmSearchEvents.SetFormLook(TypeSearch.TypeSearchCommand);
                // Set string to completely download Events
                frmSearchEventsNoFilter_Command = frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent);
                // Apre form di ricerca
                frmSearchEvents.ShowDialog();

                // Execute search
                if (frmSearchEvents.DialogResult == DialogResult.OK)
                {
                    // Load EventGridControl with query
                    LoadEventsListCommands(frmSearchEvents.SearchQuery(false, out strDemogorganSearchEvent));
                }
                else
                {
                    // Load EventGridControl with query
                    LoadEventsListCommands(frmSearchEvents.SearchQuery(true, out strDemogorganSearchEvent));
                    // Set Shortcode to Commands events
                    this.btnCommands.Checked = true;
                }
            }

            // Reached whichever branch ran, including when the main view is none of the four event
            // views; in that case the dialog was never shown, and the handler only toggles the
            // flag and disposes the form.
            frmSearchEventsOpened = false;
            // A form shown with ShowDialog is hidden, not disposed, when it closes, so the
            // explicit Dispose that follows is what releases the dialog's window and resources.
            frmSearchEvents.Close();
            frmSearchEvents.Dispose();
            frmSearchEvents = null;
        }
        #endregion
        #endregion
        #region "btnCleaningFrigobarConfiguration_ItemClick"
        /// <summary>
        /// Apre la finestra di configurazione degli orari in cui viene effettuato il controllo del Frigobar
        /// </summary>
        private void btnCleaningFrigobarConfiguration_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Shown modally, so this handler blocks until the user closes the dialog; its
            // DialogResult is not read, and the same Close-then-Dispose pattern as the search
            // dialog releases it.
            CleaningFrigobarConfiguration frmCleaningFrigobarConfiguration = new CleaningFrigobarConfiguration();
            frmCleaningFrigobarConfiguration.ShowDialog();
            frmCleaningFrigobarConfiguration.Close();
            frmCleaningFrigobarConfiguration.Dispose();
        }
        #endregion

        #region "PlannerControl_SelectionChanged"

        /// <summary>
        /// To scrool Planner column resource
        /// </summary>
        private void PlannerControl_SelectionChanged(object sender, EventArgs e)
        {
            // Aligns the planner grid with the scheduler's timeline: the index of the first
            // resource visible in the timeline becomes the grid's top row. For example, if the
            // timeline starts at resource 4, the grid scrolls so that row 4 is on top. The rows
            // match only while the grid and the timeline list resources in the same order.
            grdPlannerView.TopRowIndex = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
              
            // The scroll control is given the same index so that its thumb follows the timeline as
            // well.
            PlannerResourcesScrool.Value = PlannerControl.Views.TimelineView.FirstVisibleResourceIndex;
        }
        #endregion

        #region "btnLanguages_ItemClick"
        /// <summary> Multi language managemente </summary>
        private void btnLanguages_ItemClick(object sender, ItemClickEventArgs e)
        {

            // The dialog is created inline, and only an OK result starts the refresh below; any
            // other result leaves the language and the layout as they were.
            if (new LanguageSelection().ShowDialog(this) == DialogResult.OK)
            {
                // The order matters: show the base panel, show the waiting message, reapply the
                // language, retranslate captions and pick the menu group, relayout, and only then
                // close the waiting message and show the client panel.
                ShowMelvetoPanel();
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, ConstantsTranslatable.MessagePleaseWait);
                // Runs before the captions below are set, so that the beds column and the header
                // labels pick up texts in the newly chosen language.
                RefreshUserLanguage();

                // Users allowed into the reception section land on the reception navigation group;
                // every other user lands on nvgSupervisione.
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
                {
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                    {
                        // Only under the Hotel licence type are the beds column caption and the
                        // two planner header labels refreshed.
                        grdPlanner_Col_Beds.Caption = MultiLang.ml.ml_string(827, "Letti");
                        // The labels copy captions by column position, so they show the right
                        // headers only while columns 2 and 3 of grdPlannerView keep their order.
                        lblPlannerColumnHeader.Text = grdPlannerView.Columns[2].Caption;
                        lblPlannerColumnHeader2.Text = grdPlannerView.Columns[3].Caption;
                    }
                    this.navLeftMenu.ActiveGroup = this.nvgReception;
                }
                else
                {
                    this.navLeftMenu.ActiveGroup = this.nvgSupervisione;
                }

                // The main panel is relaid out only when isLoading is false; sender and e are
                // passed through unchanged.
                if (isLoading == false)
                {
                    ConfigureMainPanelLayout(sender, e);
                }
                // Closes the waiting message opened before the language refresh started.
                CloseFormWaiting();
                ShowClientPanel();
            }
        }
        #endregion

        #region "lueSurname_EditValueChanged"

        /// <summary>
        /// Show data in relation to chosen customer
        /// </summary>
        private void lueSurname_EditValueChanged(object sender, EventArgs e)
        {
            // Any exception thrown while the form is filled is logged in the catch, which also
            // clears _anotherFunctionRun, so a failed load does not keep every later selection
            // blocked.
            try
            {
                // Avoid loop if another function is running
                if (_anotherFunctionRun == false)
                {
                    // Used as the loop counter both for the reservation scan and for the card scan
                    // further down.
                    int i = 0;
                    // Stays 0 when EditValue does not parse as an int. A value that fails to
                    // parse, or that is 0 or negative, takes the new-record branch instead of
                    // loading: an EditValue of "0" or an empty text both end up there.
                    int intCountID = 0;

                    // Set before any control is filled, so that events raised while the form is
                    // filled, including messages pumped by the Application.DoEvents calls below,
                    // cannot start a second run of this handler.
                    _anotherFunctionRun = true;

                    // Check if authorized or not
                    if ((int.TryParse(lueSurname.EditValue.ToString(), out intCountID) == true) && (intCountID > 0))
                    {
                        // Load data
                        Globals.BigQuery.GetCustomerStaffByID(intCountID, out CustomerLoaded);
                        // Data mapping to field on form
                        txtTitle.Text = CustomerLoaded.Title;
                        // Text fields are copied directly from the loaded record; the customer
                        // code goes to a label, so it is shown here but not editable.
                        txtName.Text = CustomerLoaded.Name;
                        txtAddress.Text = CustomerLoaded.Address;
                        txtCompanyFunction.Text = CustomerLoaded.CompanyFunction;
                        txtCity.Text = CustomerLoaded.City;
                        txtCap.Text = CustomerLoaded.Cap;
                        txtProvince.Text = CustomerLoaded.Province;
                        lblCustomerCode.Text = CustomerLoaded.CustomerCode;

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // telephone ---------------------------------------------------------------
                        ddbTelephone.Text = string.Empty;

                        // Each contact drop-down picks one sub-button from the first non-empty
                        // value, in the order main, personal, work. That sub-button's handler is
                        // called directly with null event arguments, so those handlers must not
                        // depend on their ItemClickEventArgs. Only "" counts as empty here, so a
                        // null value selects its button like a filled one.
                        if (CustomerLoaded.Phone != "")
                        {
                            this.btnTelephone_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.PhonePersonal != "")
                        {
                            // For example, an empty Phone with a filled PhonePersonal selects the
                            // home button, even if PhoneWork is filled too.
                            this.btnTelephoneHome_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.PhoneWork != "")
                        {
                            this.btnTelephoneOffice_ItemClick(sender, null);
                        }
                        else
                        {
                            // When all three numbers are empty, the main button is chosen anyway
                            // so the drop-down still shows a selection.
                            this.btnTelephone_ItemClick(sender, null);
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // mobilePhone -------------------------------------------------------------
                        ddbMobilePhone.Text = string.Empty;

                        // The same main, personal, work precedence as the telephone group, with
                        // the main mobile button as the fallback when all three are empty.
                        if (CustomerLoaded.Mobile != "")
                        {
                            this.btnMobilePhone_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.MobilePersonal != "")
                        {
                            this.btnMobilePhonePersonal_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.MobileWork != "")
                        {
                            this.btnMobilePhoneOffice_ItemClick(sender, null);
                        }
                        else
                        {
                            this.btnMobilePhone_ItemClick(sender, null);
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // fax ---------------------------------------------------------------------
                        ddbFax.Text = string.Empty;

                        // The same precedence again for fax, falling back to the main fax button.
                        if (CustomerLoaded.Fax != "")
                        {
                            this.btnFax_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.FaxPersonal != "")
                        {
                            this.btnFaxPersonal_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.FaxWork != "")
                        {
                            this.btnFaxOffice_ItemClick(sender, null);
                        }
                        else
                        {
                            this.btnFax_ItemClick(sender, null);
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // Email -------------------------------------------------------------------
                        ddbEmail.Text = string.Empty;

                        // For email the personal address is shown through btnEmail2; the main
                        // email button is the fallback.
                        if (CustomerLoaded.Email != "")
                        {
                            this.btnEmail_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.EmailPersonal != "")
                        {
                            this.btnEmail2_ItemClick(sender, null);
                        }
                        else if (CustomerLoaded.EmailWork != "")
                        {
                            this.btnEmailOffice_ItemClick(sender, null);
                        }
                        else
                        {
                            this.btnEmail_ItemClick(sender, null);
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // VAT / Fiscal ------------------------------------------------------------
                        ddbVatFiscal.Text = string.Empty;

                        // There are only two choices: a non-empty VAT shows the VAT button;
                        // otherwise the fiscal button is shown, whether or not a fiscal code is
                        // stored.
                        if (CustomerLoaded.Vat != "")
                        {
                            this.btnVat_ItemClick(sender, null);
                        }
                        else
                        {
                            this.btnFiscal_ItemClick(sender, null);
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // Document ----------------------------------------------------------------
                        ddbDocument.Text = string.Empty;

                        // Each known document type selects its own sub-button, so the document
                        // drop-down mirrors the stored type.
                        switch (CustomerLoaded.DocumentType)
                        {
                            case DocumentType.IdentityCard:
                                this.btnIdentityCard_ItemClick(sender, null);
                                break;
                            case DocumentType.DrivingLicence:
                                this.btnDriverLicense_ItemClick(sender, null);
                                break;
                            case DocumentType.Passport:
                                this.btnPassport_ItemClick(sender, null);
                                break;
                            case DocumentType.Other:
                                this.btnOtherDocument_ItemClick(sender, null);
                                break;
                            // Any other DocumentType value is shown as an identity card, and the
                            // loaded record is switched to IdentityCard as well, so the in-memory
                            // record matches what the form displays.
                            default:
                                this.btnIdentityCard_ItemClick(sender, null);
                                CustomerLoaded.DocumentType = DocumentType.IdentityCard;
                                break;
                        }

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // document particular data ------------------------------------------------
                        txtNDocument.Text = CustomerLoaded.DocumentNumber;
                        txtNationality.Text = CustomerLoaded.Nationality;
                        txtNotes.Text = CustomerLoaded.Notes;
                        // The record's image is assigned to the picture box as loaded; a record
                        // without a photo leaves the box with whatever Photo holds.
                        pctPhoto.Image = CustomerLoaded.Photo;

                        // Because SetData also changes some User interfaces...
                        Application.DoEvents();

                        // check if is customer or staff
                        if (CustomerLoaded.IDType == 1)
                        {
                            // reload setting - Grid booked
                            LoadSettingsgrdRoomBooked();
                            // customer, load all reservations
                            LoadCustomerRoomBooked();
                        }
                        else
                        {
                            // For records whose IDType is not 1, only the Hotel licence type loads
                            // the assigned-rooms grid; under every other licence type, that grid
                            // and its label are hidden.
                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                            {
                                // reload setting - Rooms Assigned
                                LoadSettingsgrdRoomAssegned();

                                // staff, load room associated, set CS on together
                                LoadRoomAssigned();

                            }
                            else
                            {
                                grdRoomBookedAssignedControl.Visible = false;
                                lblRoomBooked.Visible = false;
                            }
                        }

                        // Load all card
                        LoadCustomerCard(-1);

                        // set btnConfirmation
                        if (CustomerLoaded.State == CustomerStaffState.Booked)
                        {
                            // boolean check if any customer is checked-in
                            bool boolNoOtherCustomerCheckedIn = true;
                            // Filled by GetReservationByID for each row, and read only when that
                            // call returns true.
                            SelraLio ReservationLoader = null;
                            // for each Customer on room
                            for (i = 0; ((i) < (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count)) && (boolNoOtherCustomerCheckedIn != false); i++)
                            {

                                // Each row's Guid column is converted to an int and used as a
                                // reservation ID. The loop stops at the first checked-in
                                // reservation: with three rows where the second is checked in, the
                                // scan ends after that second row.
                                DataRow r = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows[i];

                                // get reservation and check if it is checked-in
                                if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(r["Guid"]), out ReservationLoader) && ReservationLoader.State == ReservationState.CheckIn)
                                {
                                    // there is another customer checked-in
                                    boolNoOtherCustomerCheckedIn = false;
                                }
                            }

                            // all customer checkedout, enable check-in, otherwise, none
                            if (boolNoOtherCustomerCheckedIn)
                            {
                                // The buttons switch to check-in only when no listed reservation
                                // is checked in. Otherwise no button is changed in this branch, so
                                // they keep whatever the previous selection left.
                                btnConfirmation.Visible = true;
                                btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckIn;
                                // Icons are read from the Icons folder under the startup path
                                // every time; if a file is missing, Image.FromFile throws, the
                                // catch logs the exception, and the remaining buttons for this
                                // record stay as they were.
                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkin.png"));

                                btnCheckInRoom.Visible = false;

                                btnDeleteBooking.Visible = true;
                                btnDeleteBooking.Text = ConstantsTranslatable.BtnDeleteBookingAndCard;
                                btnDeleteBooking.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Cancel_Room.png"));
                                // The lock button is hidden for a booked record that can still be
                                // checked in.
                                btnBloc.Visible = false;
                            }
                        }
                        // customer alloggiato
                        else if (CustomerLoaded.State == CustomerStaffState.CheckIn)
                        {
                            // get room assigned cards
                            int intInHouseCards = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Booked) + "'"));

                            // The count comes from COUNT(ID) over ENVIRONMENT_CUSTOMERS rows for
                            // this customer that are in the booked reservation state. For example,
                            // a count of 2 shows the check-in-room button and a count of 0 hides
                            // it.
                            if (intInHouseCards > 0)
                            {
                                btnCheckInRoom.Visible = true;
                            }
                            else
                            {
                                btnCheckInRoom.Visible = false;
                            }

                            // A checked-in record always gets the check-out action, with deletion
                            // hidden.
                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                            btnDeleteBooking.Visible = false;

                            // ShowLock true turns btnBloc into the lock action, and
                            // BtnLockSetValue keeps the lock-accesses label hidden.
                            BtnLockSetValue(true, true);
                        }
                        // customer/staff locked
                        else if (CustomerLoaded.State == CustomerStaffState.Blocked)
                        {
                            // A blocked record with IDType 1 gets check-out under the Hotel
                            // licence type and remove-access under any other, plus the same
                            // booked-card count that drives the check-in-room button.
                            if (CustomerLoaded.IDType == 1)
                            {
                                btnConfirmation.Visible = true;

                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                }
                                else
                                {
                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                }
                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                                // get room assigned cards
                                int intInHouseCards = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Booked) + "'"));

                                // The same booked-card rule as for checked-in records: the button
                                // shows only when the count is above 0.
                                if (intInHouseCards > 0)
                                {
                                    btnCheckInRoom.Visible = true;
                                }
                                else
                                {
                                    btnCheckInRoom.Visible = false;
                                }
                                btnDeleteBooking.Visible = false;
                            }
                            else
                            {
                                // A blocked record of any other type always gets remove-access;
                                // under the Hotel licence type, btnDeleteBooking is repurposed as
                                // the work-list button.
                                btnConfirmation.Visible = true;
                                btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnDeleteBooking.Visible = true;
                                    btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                    btnDeleteBooking.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Worklist.png"));
                                }
                                else
                                {
                                    btnDeleteBooking.Visible = false;
                                }
                            }

                            // ShowLock false makes btnBloc the unlock action; BtnLockSetValue then
                            // shows the lock-accesses label only for blocked records when a device
                            // is present.
                            BtnLockSetValue(true, false);
                        }
                        // customer/staff assegnato ma non alloggiato
                        else if (CustomerLoaded.State == CustomerStaffState.Booked)
                        {
                            btnConfirmation.Visible = true;

                            if (CustomerLoaded.IDType == 1)
                            {
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    // tornare alla lista host
                                    btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                }
                                else
                                {
                                    btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                                }
                                btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Back.png"));
                            }
                            else
                            {
                                btnConfirmation.Text = string.Empty;
                                btnConfirmation.Visible = false;
                            }

                            btnDeleteBooking.Visible = false;
                            btnCheckInRoom.Visible = false;
                            btnBloc.Visible = false;
                        }
                        else if (CustomerLoaded.State == CustomerStaffState.Archived)
                        {
                            // boolean check if any card has been sent to BUS
                            bool boolCardBusWritten = false;

                            // get customer cards

                            List<BIGCardDB> ListCustomerCards = new List<BIGCardDB>();
                            // Loads every card linked to this record so that the scan below can
                            // see whether any card has been written to the bus.
                            Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out ListCustomerCards);
                            // for each card of the customer
                            i = 0;

                            // Scans the whole list and does not stop at the first written card; an
                            // empty list leaves the flag false.
                            while (i < ListCustomerCards.Count)
                            {
                                if (ListCustomerCards[i].BusWritten == true)
                                {
                                    boolCardBusWritten = true;
                                }
                                i++;
                                // Pumps pending window messages after each card so the UI keeps
                                // repainting on long lists; the re-entry flag set at the start
                                // stops this handler from running again in the meantime.
                                Application.DoEvents();
                            }

                            // An archived record gets the check-out action, with check-in-room and
                            // deletion hidden.
                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                            btnCheckInRoom.Visible = false;

                            if (boolCardBusWritten)
                            {
                                // at least one card has been sent to BUS, put blocking button
                                BtnLockSetValue(true, true);
                            }

                            btnDeleteBooking.Visible = false;

                            BtnLockSetValue(true, true);
                        }
                        else if (CustomerLoaded.State == CustomerStaffState.Unknown && CustomerLoaded.IDType == 1)
                        {
                            // Reached only for IDType 1 records in the Unknown state; Unknown
                            // records of other types fall through to the final branch.
                            btnCheckInRoom.Visible = false;

                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                            BtnLockSetValue(true, true);

                            btnDeleteBooking.Visible = false;
                        }
                        else
                        {
                            // Covers every state not matched above, for example an Unknown record
                            // that is not IDType 1: remove-access, plus the work-list button under
                            // the Hotel licence type.
                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Checkout.png"));

                            btnCheckInRoom.Visible=  false;

                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                            {
                                btnDeleteBooking.Visible = true;
                                btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                btnDeleteBooking.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Worklist.png"));
                            }
                            else
                            {
                                btnDeleteBooking.Visible = false;
                            }

                            BtnLockSetValue(true, true);
                        }

                        // because change some field on UI
                        Application.DoEvents();

                        // if Occupano di customer check state
                        if (CustomerLoaded.IDType == 1 && Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                        {
                            // IDType 1 records use the customer display under the Hotel licence
                            // type and the office-user display under Office. Every other case,
                            // including IDType 1 under any other licence type, uses the staff
                            // display.
                            DisplayStateCustomer(CustomerLoaded.State);
                        }
                        else if (CustomerLoaded.IDType == 1 && Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                        {
                            DisplayStateUserOffice(CustomerLoaded.State);
                        }
                        else
                        {
                            DisplayStateStaff(CustomerLoaded.State);
                        }

                        Application.DoEvents();
                    }
                    // Display new customer
                    else
                    {
                        // Reached for an empty, non-numeric or non-positive selection; the log
                        // lines in this branch trace its steps.
                        Globals.BigLogger.Log(1, "CUSTOMERS starting lueSurname_EditValueChanged...");
                        // The ID is zeroed on the old object, if any, before it is replaced with a
                        // fresh empty record built on the current connection.
                        if (CustomerLoaded != null)
                            CustomerLoaded.ID = 0;
                        // The new record gets the shared logger by reference, the current
                        // connection string and the trace flag, so it queries the same database as
                        // the rest of the form.
                        CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                        Globals.BigLogger.Log(1, "CUSTOMERS EmptyCustomerStaffFields...");
                        // Clears the form first. The kind of new record is then chosen by
                        // comparing the current caption of btnNewCustomerWriteCard with translated
                        // strings: the staff caption prepares staff, the user caption prepares a
                        // user, and any other caption falls into the client branch.
                        EmptyCustomerStaffFields(sender);


                        // call from btnNewPersonale_ItemClick
                        if (btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(735, "Nuovo Personale"))
                        {
                            // load all staff
                            CustomerLoaded.IDType = 2; // staff
                            // Put title as staff associated
                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                            {
                                // reload setting - Rooms Assigned
                                LoadSettingsgrdRoomAssegned();

                                // staff, load room associated, set CS on together
                                LoadRoomAssigned();

                            }
                            else
                            {
                                // Outside the Hotel licence type, new staff get no rooms grid, so
                                // the grid and its label are hidden.
                                grdRoomBookedAssignedControl.Visible = false;
                                lblRoomBooked.Visible = false;
                            }

                            // load available card
                            LoadCustomerCard(-1);

                            // The group caption set here is read again further down to choose the
                            // back button's text, so it has to contain the same translated word
                            // that the check below looks for.
                            grpCustomerStaff.Text = MultiLang.ml.ml_string(368, "Personale");
                            grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Personal_In.png"));
                        }
                        // call from btnNewUtente_ItemClick
                        else if (btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(379, "Nuovo Utente"))
                        {
                            // load all client
                            CustomerLoaded.IDType = 1; // client
                            // reload setting - Grid booked
                            LoadSettingsgrdRoomBooked();
                            // load all client
                            LoadCustomerRoomBooked();


                            // load available card
                            LoadCustomerCard(-1);

                            grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Client_In.png"));
                            grpCustomerStaff.Text = MultiLang.ml.ml_string(793, "Utente");
                            // If the card grid view ends up with no columns after loading, the
                            // room grid, the card grid and both card buttons are disabled; this
                            // check happens only in the user branch.
                            if (grdCustomerCardView.Columns.Count == 0)
                            {
                                grdRoomBookedAssignedControl.Enabled = false;
                                grdCustomerCardControl.Enabled = false;
                                btnAddCard.Enabled = false;
                                btnDeleteCard.Enabled = false;
                            }
                        }
                        // call is from right
                        else
                        {
                            // Every caller that is neither the new-staff nor the new-user button
                            // lands here and prepares an IDType 1 client record.
                            Globals.BigLogger.Log(1, "CUSTOMERS new customer or write card...");
                            // load all client
                            CustomerLoaded.IDType = 1; // client
                            // reload setting - Grid booked
                            Globals.BigLogger.Log(1, "CUSTOMERS LoadSettingsgrdRoomBooked...");
                            // Grid settings are reloaded before the data so that the booked-rooms
                            // grid gets its layout before rows are bound.
                            LoadSettingsgrdRoomBooked();

                            // load all client
                            Globals.BigLogger.Log(1, "CUSTOMERS LoadCustomerRoomBooked...");
                            LoadCustomerRoomBooked();

                            // load available card
                            Globals.BigLogger.Log(1, "CUSTOMERS LoadCustomerCard...");
                            // The -1 argument is the same one every path in this handler passes to
                            // load the card list.
                            LoadCustomerCard(-1);
                            Globals.BigLogger.Log(1, "CUSTOMERS LoadCustomerCard ended!");

                            grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Client_In.png"));
                            // This caption is what the check below matches to show the
                            // back-to-clients text.
                            grpCustomerStaff.Text = MultiLang.ml.ml_string(323, "Cliente");
                        }

                        // FORM SETTINGS - intercept call from top menu, for anomaly detection
                        btnBloc.Visible = false;
                        // New records always hide the lock button and show the confirmation button
                        // as a way back to the list.
                        btnConfirmation.Visible = true;

                        // Checked in the order client, user, staff with Contains on the group
                        // caption, so the first translated word found in the caption decides the
                        // button text.
                        if (grpCustomerStaff.Text.Contains(MultiLang.ml.ml_string(323, "Cliente")))
                        {
                            btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Back.png"));
                        }
                        else if (grpCustomerStaff.Text.Contains(MultiLang.ml.ml_string(793, "Utente")))
                        {
                            btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Back.png"));
                        }
                        else if (grpCustomerStaff.Text.Contains(MultiLang.ml.ml_string(368, "Personale")))
                        {
                            btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                            btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Back.png"));
                        }
                        else
                        {
                            // A caption containing none of the three words is logged at level 99
                            // and reported with a message box; the confirmation button then keeps
                            // its previous text and image.
                            Globals.BigLogger.Log(99, "------------- lueSurname_EditValueChanged - grpCustomerStaff.Text = " + grpCustomerStaff.Text);
                            MessageBox.Show("ANOMALIA - verifica Log!!!");
                        }

                        // For a new record there is nothing to check in or cancel, so both buttons
                        // are hidden.
                        btnCheckInRoom.Visible = false;
                        btnDeleteBooking.Visible = false;
                    }

                    // Released on the normal path; the catch below releases it as well, so both
                    // exits let the next selection run.
                    _anotherFunctionRun = false;
                }
                // Logged whenever no exception occurred, including calls that the guard skipped
                // without doing anything.
                Globals.BigLogger.Log(1, "CUSTOMERS Ended!");
            }
            catch (Exception ex)
            {
                // The null-conditional call skips logging when BigLogger is null; either way the
                // exception is not rethrown, and the handler returns with the form partly filled.
                Globals.BigLogger?.LogException(ex);
                _anotherFunctionRun = false;
            }
        }
        #endregion

        /// <summary>
        /// Visible sets btnBloc's visibility and ShowLock chooses between the lock and unlock
        /// wording and icon. The lock-accesses label appears only on the unlock path, when
        /// CustomerLoaded is Blocked, Visible is true and the device flag is set. For example,
        /// (true, false) on a blocked record with a device shows the unlock button and the label,
        /// while the same call on a checked-in record keeps the label hidden.
        /// </summary>
        private void BtnLockSetValue(bool Visible, bool ShowLock)
        {
            try
            {
                btnBloc.Visible = Visible;
                // Hidden first, so the lock path always leaves the label hidden and only the
                // unlock path can show it again.
                lblCISALockAccesses.Visible = false;

                if (ShowLock)
                {
                    btnBloc.Text = ConstantsTranslatable.BtnBlocTextLock;
                    // The icon is read from disk on each call; a missing file throws and is logged
                    // by the catch below, after btnBloc's visibility and text have already been
                    // set.
                    btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Block_client.png"));
                }
                else
                {
                    btnBloc.Text = ConstantsTranslatable.BtnBlocTextUnlock;
                    btnBloc.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Unblock_client.png"));
                    // To show from hardware, otherwise nothing
                    lblCISALockAccesses.Visible = CustomerLoaded.State == CustomerStaffState.Blocked && Visible && Globals.ExistCISADevice;
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing icon file or a null CustomerLoaded are only logged, so
                // the calling handler carries on with its remaining button setup.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
