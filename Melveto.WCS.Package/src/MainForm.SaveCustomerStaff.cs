/*
 * Saves the customer or staff record edited on the main form and then sets the form's state
 * display and buttons to match the saved state. Which path runs depends on three checks made in
 * order: room-booked rows under a Hotel licence, exactly one booked row under an Office licence,
 * columns in the card grid, and otherwise a save with no booking or card. On the Hotel path each
 * temporary reservation becomes booked, environment locks held by this user and machine are
 * released, suite child reservations follow the parent, and a new guest card may be created and
 * linked to the rooms. All paths share CustomerLoaded, the room-booked table in _mDataSet, the
 * grids and the Globals query, logger and server objects. Any exception is logged and swallowed,
 * so database writes done before the failure stay in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using Melveto.Classes.SentinelHardwarekey;
using Greatis.FormDesigner;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraBars.Alerter;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Writes CustomerLoaded to the database and refreshes the booking, card and button state
        /// of the form; it takes no arguments and reports failures only through message boxes and
        /// the logger.
        /// </summary>
        void SaveCustomerStaffDetails()
        {
            int Count;
            long objCID;
            bool Result;
            // Holds the reservation most recently fetched in the room loop; card creation later
            // reads its ID and its arrival and departure dates, so a new card is tied to whichever
            // row is being processed when the card is made.
            BIG.Database.Classes.SelraLio objRoomBookedLoaded = null;
            try
            {
                // Count is reused as the loop index in more than one branch, so it carries no
                // meaning between them.
                Count = 0;

                // Collects availability failures across every booked row, so the summary message
                // and the grid reload run once after the loop rather than once per failed room.
                bool ReservationProblem;
                ReservationProblem = false;

                #region "PersonalData"
                // Nothing is saved and the check-in alert is not refreshed unless the personal
                // data group is visible.
                if (grpCustomerStaff.Visible)
                {
                    // A missing object or an ID of zero or below means no stored record is loaded,
                    // so a new database object is built; otherwise the loaded object is updated in
                    // place and keeps its ID for SaveChanges.
                    if (CustomerLoaded == null || (CustomerLoaded.ID <= 0))
                    {
                        CustomerLoaded = new BIG.Database.Classes.BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    }

                    // The surname comes from whichever surname editor is visible, the lookup list
                    // or the plain text box.
                    if (lueSurname.Visible)
                    {
                        CustomerLoaded.Surname = lueSurname.Text;
                    }
                    else
                    {
                        CustomerLoaded.Surname = txtSurname.Text;
                    }

                    // The record type is chosen by comparing the button caption with the
                    // translated text from the same MultiLang entry; only an exact match gives
                    // Staff, and any other caption gives Customer.
                    if (btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(735, "Nuovo Personale"))
                    {
                        CustomerLoaded.IDType = (int)BIG.Static.Enum.CustomerStaffTypeID.Staff;
                    }
                    else
                    {
                        CustomerLoaded.IDType = (int)BIG.Static.Enum.CustomerStaffTypeID.Customer;
                    }

                    // Hotel path: it needs at least one row in the room-booked table and a Hotel
                    // licence; an Office licence with rows falls through to the next check.
                    if ((_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count > 0) && (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel))
                    {

                        // A customer who is neither checked in nor blocked is moved to CheckIn;
                        // the buttons then offer check-in confirmation and deleting the booking
                        // with its card, and the lock button is hidden.
                        if ((CustomerLoaded.State != (BIG.Static.Enum.CustomerStaffState.CheckIn)) && (CustomerLoaded.State != (BIG.Static.Enum.CustomerStaffState.Blocked)))
                        {
                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.CheckIn;

                            DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.CheckIn);

                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckIn;
                            // Icons are loaded from the Icons folder under the startup path each
                            // time; Image.FromFile throws if the file is missing, and the catch at
                            // the end then stops the rest of the save.
                            btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkin.png"));
                            btnDeleteBooking.Visible = true;
                            btnDeleteBooking.Text = ConstantsTranslatable.BtnDeleteBookingAndCard;
                            btnDeleteBooking.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Cancel_Room.png"));
                            btnBloc.Visible = false;
                        }
                        else
                        {
                            // An already checked-in or blocked customer keeps its state; only the
                            // display is set to match, the confirmation becomes check-out and the
                            // lock button is shown.
                            if (CustomerLoaded.State == (BIG.Static.Enum.CustomerStaffState.CheckIn))
                            {
                                DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.CheckIn);
                            }
                            else
                            {
                                DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Blocked);
                            }

                            btnConfirmation.Visible = true;
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                            btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                            btnDeleteBooking.Visible = false;
                            btnBloc.Visible = true;

                            // Counts ENVIRONMENT_CUSTOMERS rows for this customer whose state text
                            // is the Booked state string; any count above zero shows the
                            // check-in-room button.
                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND STATE='"
                                + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Booked) + "'")) > 0)
                            {
                                btnCheckInRoom.Visible = true;
                            }
                            else
                            {
                                btnCheckInRoom.Visible = false;
                            }
                        }

                        // Rooms are processed only after the customer save succeeds, so the
                        // customer ID written onto each reservation and card is the saved one; a
                        // false result goes to the concurrent-change message and the surname list
                        // reload.
                        if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            // Count runs over the table's rows but is also used as the grid view's
                            // row handle, so the view's rows are expected to line up with the
                            // table's rows one for one.
                            for (Count = 0; Count < _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count; Count++)
                            {
                                // The Guid column value is converted to an int and used as the
                                // reservation ID; a row whose lookup fails is skipped without
                                // setting Result or ReservationProblem.
                                if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(grdRoomBookedView.GetRowCellValue(Count, grdRoomBooked_Col_Guid)), out objRoomBookedLoaded))
                                {
                                    // The customer link and the cleared all-day flag are written
                                    // to the database only on the Temporary path below, where
                                    // SaveChanges is called.
                                    objRoomBookedLoaded.IDCustomer = CustomerLoaded.ID;
                                    objRoomBookedLoaded.Allday = false;

                                    BIG.Database.Classes.BIGEnvironmentDB objEnvLoaded = null;
                                    // The lookup result is not checked; objEnvLoaded is used later
                                    // for preconditioning and for the suite test.
                                    Globals.BigQuery.GetEnvironmentByID(objRoomBookedLoaded.IDEnvironment, out objEnvLoaded);

                                    // Only Temporary reservations are promoted to Booked; any
                                    // other state sets Result to true below, so it raises no
                                    // availability error.
                                    if (objRoomBookedLoaded.State == BIG.Static.Enum.ReservationState.Temporary)
                                    {
                                        objRoomBookedLoaded.State = BIG.Static.Enum.ReservationState.Booked;
                                        // The grid cell shows Booked before the availability
                                        // check; if the check fails, the reload after the loop
                                        // replaces the grid contents.
                                        grdRoomBookedView.SetRowCellValue(Count, grdRoomBooked_Col_StateBooking, Convert.ToInt32(BIG.Static.Enum.ReservationState.Booked));
                                        grdRoomBookedView.RefreshData();

                                        // Asks whether the room's environment is free from arrival
                                        // to departure, passing the reservation's own ID and the
                                        // Booked state; false leads to the per-room message below.
                                        Result = Globals.BigQuery.ReservationCanBeBooked(objRoomBookedLoaded.ArrivalDate, objRoomBookedLoaded.DepartureDate, objRoomBookedLoaded.IDEnvironment, objRoomBookedLoaded.ID, BIG.Static.Enum.ReservationState.Booked);

                                        if (Result)
                                        {
                                            // The promoted reservation is saved through the server
                                            // connection BIGSrv3 before the preconditioning and
                                            // lock updates that use its ID.
                                            objRoomBookedLoaded.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                            // When the customer is checked in or has booked
                                            // environment rows, the check-in-room button follows
                                            // the booked count alone; for example, a checked-in
                                            // customer with a count of 0 gets the button hidden.
                                            if ((CustomerLoaded.State == (BIG.Static.Enum.CustomerStaffState.CheckIn)) || (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND STATE='"
                                                + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Booked) + "'")) > 0))
                                            {
                                                if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID.ToString() + "AND STATE='"
                                                    + BIG.Static.EnumToString.ReservationStateAsString(BIG.Static.Enum.ReservationState.Booked) + "'")) > 0)
                                                {
                                                    btnCheckInRoom.Visible = true;
                                                }
                                                else
                                                {
                                                    btnCheckInRoom.Visible = false;
                                                }
                                            }

                                            // Start and end preconditioning logic is recalculated
                                            // for the room's environment and this reservation,
                                            // then a check for preconditioning to run is made;
                                            // DoEvents lets the UI process pending messages
                                            // between these database calls.
                                            Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, objEnvLoaded, objRoomBookedLoaded.ID);
                                            Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, objEnvLoaded, objRoomBookedLoaded.ID);
                                            Application.DoEvents();
                                            Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, objRoomBookedLoaded.ID);
                                            Application.DoEvents();
                                            // Releases the environment's temporary lock only where
                                            // it is held by the current SQL user on this machine
                                            // name, so a lock held by anyone else matches no row
                                            // and stays; USERNAME and TIMESTAMP record who
                                            // released it and when, with a 30 second timeout.
                                            Globals.BigQuery.ExecuteNonQueryRequest(String.Format(@"
                                                UPDATE [Environment] 
                                                SET 
                                                    [TEMPORARILY_LOCKED_USERNAME] = '', 
                                                    [TEMPORARILY_LOCKED_PCNAME] = '', 
                                                    [USERNAME] = '{0}',
                                                    [TIMESTAMP] = {1}
                                                WHERE 
                                                    [ID] = {2} AND 
                                                    [TEMPORARILY_LOCKED_USERNAME] = '{3}' AND 
                                                    [TEMPORARILY_LOCKED_PCNAME] = '{4}'",
                                                      Globals.CurrentUserLogged.SQLUsername,
                                                      BIG.Static.Conversion.DateTimeToSQL(DateTime.Now),
                                                      objRoomBookedLoaded.IDEnvironment,
                                                      Globals.CurrentUserLogged.SQLUsername,
                                                      System.Environment.MachineName), 30);
                                            // Stays null unless the environment is a suite; then
                                            // it holds the reservations whose ID_SUITE_RESERVATION
                                            // points at the parent reservation.
                                            List<BIG.Database.Classes.SelraLio> objReservationDBs = null;
                                            if (objEnvLoaded.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                                            {
                                                if (Globals.BigQuery.GetReservationByWhereClause("ID_SUITE_RESERVATION=" + objRoomBookedLoaded.ID.ToString(), out objReservationDBs))
                                                {
                                                    for (int i = 0; i < objReservationDBs.Count; i++)
                                                    {
                                                        BIG.Database.Classes.SelraLio objReservationToUpdate = objReservationDBs[i];
                                                        objReservationToUpdate.IDCustomer = CustomerLoaded.ID;
                                                        objReservationToUpdate.Allday = false;
                                                        // Each temporary child reservation is booked, saved
                                                        // and preconditioned like the parent; its
                                                        // environment's end activation is set to
                                                        // OnReservationEnd and saved before the end logic is
                                                        // recalculated, so that recalculation sees the new
                                                        // setting.
                                                        if (objReservationToUpdate.State == BIG.Static.Enum.ReservationState.Temporary)
                                                        {
                                                            BIG.Database.Classes.BIGEnvironmentDB objEnvRoomLoaded = null;
                                                            Globals.BigQuery.GetEnvironmentByID(objReservationToUpdate.IDEnvironment, out objEnvRoomLoaded);
                                                            objReservationToUpdate.State = BIG.Static.Enum.ReservationState.Booked;
                                                            objReservationToUpdate.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);
                                                            Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, objEnvRoomLoaded, objReservationToUpdate.ID);
                                                            objEnvRoomLoaded.PreConditioningEnd_Activation = BIG.Static.Enum.PreConditioningEndActivation.OnReservationEnd;
                                                            objEnvRoomLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                                                            Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, objEnvRoomLoaded, objReservationToUpdate.ID);
                                                            Application.DoEvents();
                                                            Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, objReservationToUpdate.ID);
                                                            Application.DoEvents();
                                                            // Same lock release as for the parent, here for the
                                                            // child reservation's environment: only a lock held
                                                            // by this SQL user on this machine is cleared.
                                                            Globals.BigQuery.ExecuteNonQueryRequest("UPDATE Environment SET TEMPORARILY_LOCKED_USERNAME='', TEMPORARILY_LOCKED_PCNAME='', USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "',TIMESTAMP=" +
                                                             BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE ID=" + objReservationToUpdate.IDEnvironment +
                                                             " AND TEMPORARILY_LOCKED_USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "' AND TEMPORARILY_LOCKED_PCNAME='" + System.Environment.MachineName + "';", 30);
                                                        }
                                                    }
                                                }

                                            }

                                            // Sends a low-priority refresh request to the server
                                            // with the fixed ID, key and value shown; objCID
                                            // receives the ID returned by the call.
                                            Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 0, "STRING", out objCID, BIGServer3.Priority.prLow, "srvWCSService");
                                            Application.DoEvents();

                                            // A card is added only while the customer's valid card
                                            // count is below MaxCardForCustomer and the next card
                                            // ID is within it; for example, with a maximum of 4, 3
                                            // valid cards and next ID 4 a card is made, but with
                                            // next ID 5 none is.
                                            if (Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID) < Globals.MaxCardForCustomer)
                                            {
                                                if (Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard) <= Globals.MaxCardForCustomer)
                                                {
                                                    // Appends an unbound "btn" column at the end of the
                                                    // card grid and hides column headers, so the new
                                                    // card appears as a glyph button.
                                                    GridColumn objGridBtn = new GridColumn();

                                                    objGridBtn.Caption = String.Empty;
                                                    objGridBtn.FieldName = "btn";
                                                    objGridBtn.Name = "gridCo";
                                                    objGridBtn.Visible = true;
                                                    // VisibleIndex is set to the column count before the
                                                    // add, which is also the index the new column takes
                                                    // in Columns; with 3 existing columns it becomes
                                                    // index 3.
                                                    objGridBtn.VisibleIndex = grdCustomerCardView.Columns.Count;
                                                    objGridBtn.Width = 53;

                                                    grdCustomerCardView.OptionsView.ShowColumnHeaders = false;
                                                    grdCustomerCardView.Columns.Add(objGridBtn);

                                                    // The editor's first button shows only a centred
                                                    // glyph and its text editor is disabled, so the cell
                                                    // acts as a clickable card icon.
                                                    RepositoryItemButtonEdit objBtn = new RepositoryItemButtonEdit();

                                                    objBtn.Buttons[0].Kind = ButtonPredefines.Glyph;

                                                    objBtn.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
                                                    objBtn.Buttons[0].Caption = String.Empty;
                                                    objBtn.Buttons[0].ImageLocation = ImageLocation.MiddleCenter;

                                                    // The icon uses the booked card state unless the
                                                    // customer is archived, in which case it uses the
                                                    // cancelled state; both pass the next card ID and an
                                                    // expiry ten years from today.
                                                    if (CustomerLoaded.State != BIG.Static.Enum.CustomerStaffState.Archived)
                                                    {
                                                        objBtn.Buttons[0].Image = GetCardStateImage(BIG.Static.Enum.CardState.CardStateBooked, false, Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard), DateTime.Today.AddYears(10));
                                                    }
                                                    else
                                                    {
                                                        objBtn.Buttons[0].Image = GetCardStateImage(BIG.Static.Enum.CardState.CardStateCancelled, false, Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard), DateTime.Today.AddYears(10));
                                                    }

                                                    // The Tag stores the next card ID for the same
                                                    // customer, and btnCardClick is attached as the
                                                    // click handler of this button.
                                                    objBtn.Buttons[0].Tag = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                                                    objBtn.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(btnCardClick);
                                                    objBtn.TextEditStyle = TextEditStyles.DisableTextEditor;
                                                    grdCustomerCardControl.RepositoryItems.Add(objBtn);

                                                    // The editor is attached through the index equal to
                                                    // the new column's VisibleIndex, which is its
                                                    // position in Columns when the column was appended
                                                    // last.
                                                    grdCustomerCardView.Columns[objGridBtn.VisibleIndex].ColumnEdit = objBtn;

                                                    // The new card is tied to the reservation from the
                                                    // current loop row and to this customer, is marked
                                                    // valid, and is typed as a guest card with the next
                                                    // guest card number.
                                                    BIG.Database.Classes.BIGCardDB objNewCard = new BIG.Database.Classes.BIGCardDB(
                            ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                                    objNewCard.IDReservation = objRoomBookedLoaded.ID;
                                                    objNewCard.IDCustomer = CustomerLoaded.ID;
                                                    objNewCard.IsValid = true;

                                                    objNewCard.CardType = BIG.Static.Enum.CardType.Guest;
                                                    objNewCard.CardNumber = Globals.BigQuery.GetNewCardNumberByCardType(BIG.Static.Enum.CardType.Guest);


                                                    // The options string is built from two boolean
                                                    // SETTINGS rows: the privacy value first, then the
                                                    // office value, joined by "|" when both are enabled;
                                                    // either one alone gives just that value.
                                                    if (BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS",
                                                        new string[0], new string[0], "NAME", "CisaDefaultOverridePrivacy", "VALUE", true, true))
                                                    {
                                                        objNewCard.CISAOptions = ((int)BIG.Static.Enum.CISAOption.privacy).ToString();
                                                    }

                                                    if (BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS",
                                                        new string[0], new string[0], "NAME", "CisaDefaultOffice", "VALUE", true, true))
                                                    {
                                                        if (objNewCard.CISAOptions != "")
                                                        {
                                                            objNewCard.CISAOptions += "|";
                                                        }

                                                        objNewCard.CISAOptions += ((int)BIG.Static.Enum.CISAOption.office).ToString();
                                                    }

                                                    // A card number of 0 means no guest numbers are
                                                    // left, so a message is shown and the card is not
                                                    // saved; the type named in the message comes from
                                                    // CardLoaded.CardType, and a type matching none of
                                                    // the listed branches shows nothing.
                                                    if (objNewCard.CardNumber == 0)
                                                    {
                                                        if (CardLoaded.CardType == BIG.Static.Enum.CardType.Guest)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1348, "Ospite"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Service)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(523, "Servizio"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Maintenance)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(28, "Manutenzione"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Installer)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(525, "Installatore"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Security)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(526, "Sicurezza"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Assistance)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1144, "Assistenza"));
                                                        }
                                                        else if (CardLoaded.CardType == BIG.Static.Enum.CardType.Administrator)
                                                        {
                                                            MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1145, "Amministratore"));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // The card is valid from the reservation's arrival
                                                        // to its departure when the room-booked table has
                                                        // rows.
                                                        objNewCard.ManufacturerSystem = BIG.Static.Enum.ManufacturerSystem.BlueEvo;

                                                        if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count > 0)
                                                        {
                                                            objNewCard.ExpirationDate = objRoomBookedLoaded.DepartureDate;
                                                            objNewCard.ValidFromDate = objRoomBookedLoaded.ArrivalDate;
                                                        }
                                                        else
                                                        {
                                                            objNewCard.ExpirationDate = DateTime.Today.AddYears(10);
                                                            btnConfirmation.Visible = true;
                                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                                            btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Active;
                                                            SaveCustomerStaffDetails();
                                                        }

                                                        // Logs at the minimum pack trace level that a card
                                                        // is being created.
                                                        Globals.BigLogger.Log((int)BIG.Static.EnumTrace.eTracePackMin, "Created new card ");

                                                        // An archived customer gets a cancelled card; any
                                                        // other state gets a booked card.
                                                        if (CustomerLoaded.State != BIG.Static.Enum.CustomerStaffState.Archived)
                                                        {
                                                            objNewCard.State = BIG.Static.Enum.CardState.CardStateBooked;
                                                        }
                                                        else
                                                        {
                                                            objNewCard.State = BIG.Static.Enum.CardState.CardStateCancelled;
                                                        }

                                                        // BusWritten false marks the card as not yet read
                                                        // back; the card must be saved before
                                                        // CopyLastCommonAccesses, which needs the new card
                                                        // ID.
                                                        objNewCard.BusWritten = false;
                                                        objNewCard.CardIdentification = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);
                                                        objNewCard.SaveChanges(Globals.CurrentUserLogged.Username);

                                                        // Copies the latest common accesses onto the new
                                                        // card, passing the global list of invisible
                                                        // environment IDs.
                                                        CopyLastCommonAccesses(objNewCard.ID, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs);

                                                        // objSharedList is passed by reference into every
                                                        // CreateCardEnvironmentRelations call, so it can
                                                        // accumulate across the suite loop; it is cleared
                                                        // once all relations are made.
                                                        List<int> objSharedList = new List<int>();
                                                        List<BIG.Database.Classes.BIGCardDB> objAllCustomerCards;
                                                        objAllCustomerCards = new List<BIG.Database.Classes.BIGCardDB>();

                                                        // For a suite, one relation and one update of all
                                                        // the customer's cards is made for each child
                                                        // reservation's environment; otherwise this is done
                                                        // once for the room's own environment.
                                                        if (Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out objAllCustomerCards))
                                                        {
                                                            if (objEnvLoaded.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                                                            {
                                                                for (int i = 0; i < objReservationDBs.Count; i++)
                                                                {
                                                                    CreateCardEnvironmentRelations(objNewCard, objReservationDBs[i].IDEnvironment, CustomerLoaded.ID, ref objReservationDBs, ref objSharedList);
                                                                    UpdateAllCustomerCards(objAllCustomerCards, objReservationDBs[i].IDEnvironment);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                CreateCardEnvironmentRelations(objNewCard, objRoomBookedLoaded.IDEnvironment, CustomerLoaded.ID, ref objReservationDBs, ref objSharedList);
                                                                UpdateAllCustomerCards(objAllCustomerCards, objRoomBookedLoaded.IDEnvironment);
                                                            }
                                                        }
                                                        objSharedList.Clear();
                                                        objSharedList = null;
                                                    }
                                                }
                                            }

                                            // Releases the suite child list so it is not carried
                                            // into the next loop row.
                                            if (objReservationDBs != null)
                                            {
                                                objReservationDBs.Clear();
                                                objReservationDBs = null;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Result = true;
                                    }

                                    // Result is false only when the availability check failed;
                                    // each failed room gets its own message with the room number,
                                    // and the summary runs after the loop.
                                    if (!Result)
                                    {
                                        MessageBox.Show(MultiLang.ml.ml_string(777, "Impossibile prenotare la camera ") + objRoomBookedLoaded.NRoom + MultiLang.ml.ml_string(778, " nelle date stabilite"));
                                        ReservationProblem = true;
                                    }
                                }
                            }

                            // After any failure, the grid settings and the customer's bookings are
                            // reloaded from the database, so the grid shows only the reservations
                            // that were actually booked.
                            if (ReservationProblem)
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(779, "Poichè è stato impossibile prenotare una o più stanze nelle date selezionate verranno ora visualizzate quelle che è stato possibile prenotare...."));

                                LoadSettingsgrdRoomBooked();
                                LoadCustomerRoomBooked();
                            }
                        }
                        else
                        {
                            // A failed customer save is reported as a change by another user, and
                            // the surname list for the record's type is reloaded.
                            MessageBox.Show(MultiLang.ml.ml_string(1228, "Un altro utente ha modificato questa stanza...verrà eseguito un aggiornamento"));
                            if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
                            }
                            else
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
                            }
                        }
                    }
                    else if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count == 1 && Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                    {
                        //User Save
                        if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                        {

                            // Office path, reached with exactly one booked row: the record is
                            // saved with its state unchanged, and the confirmation text depends on
                            // whether it is CheckIn.
                            DisplayStateUserOffice(CustomerLoaded.State);

                            btnConfirmation.Visible = true;
                            if (CustomerLoaded.State == BIG.Static.Enum.CustomerStaffState.CheckIn)
                            {
                                btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                                btnBloc.Visible = false;
                            }
                            else
                            {
                                btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                            }

                            btnDeleteBooking.Visible = false;
                        }
                        else
                        {
                            // A failed save is reported as a concurrent change, and the surname
                            // list matching the record's type is reloaded.
                            MessageBox.Show(MultiLang.ml.ml_string(1157, "Un altro utente ha modificato questi dati...verrà eseguito un aggiornamento"));
                            if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
                            }
                            else
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
                            }
                        }
                    }
                    else if (grdCustomerCardView.Columns.Count > 0)
                    {
                        //Customer save
                        if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
                        {
                            // Card-grid path for customers: CheckIn is kept and the lock button
                            // set; any other state is derived from the customer's cards below.
                            if (CustomerLoaded.State == (BIG.Static.Enum.CustomerStaffState.CheckIn))
                            {
                                CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.CheckIn;
                                BtnLockSetValue(true, false);
                                DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.CheckIn);
                            }
                            else
                            {
                                List<BIG.Database.Classes.BIGCardDB> objCardsCollection = new List<BIG.Database.Classes.BIGCardDB>();
                                Globals.BigQuery.GetCardsByIDCustomerStaff(CustomerLoaded.ID, out objCardsCollection);
                                bool CardRead = false;

                                // Any card with BusWritten set makes the customer Blocked; with
                                // none the customer becomes Archived. For example, three cards
                                // with one written gives Blocked.
                                for (Count = 0; Count < objCardsCollection.Count; Count++)
                                {
                                    if (objCardsCollection[Count].BusWritten)
                                    {
                                        CardRead = true;
                                    }
                                }

                                if (CardRead)
                                {
                                    CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Blocked;
                                    BtnLockSetValue(true, true);
                                    DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Blocked);
                                }
                                else
                                {
                                    CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Archived;
                                    btnBloc.Visible = false;
                                    DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Archived);
                                }
                            }

                            // After a successful save, only a Blocked customer gets the check-out
                            // text and icon; the delete-booking button is hidden in every case.
                            if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                            {
                                btnConfirmation.Visible = true;
                                btnDeleteBooking.Visible = false;
                                btnConfirmation.Visible = true;
                                if (CustomerLoaded.State == (BIG.Static.Enum.CustomerStaffState.Blocked))
                                {
                                    btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                    btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                }
                                btnDeleteBooking.Visible = false;
                            }
                            else
                            {
                                // A failed save is reported as a concurrent change, and the
                                // surname list matching the record's type is reloaded.
                                MessageBox.Show(MultiLang.ml.ml_string(1157, "Un altro utente ha modificato questi dati...verrà eseguito un aggiornamento"));
                                if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
                                {
                                    LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
                                }
                                else
                                {
                                    LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
                                }
                            }
                        }
                        //Staff member save
                        else
                        {
                            // Staff path: any state other than CheckIn or Blocked becomes Archived
                            // and the lock button is hidden; CheckIn and Blocked are saved
                            // unchanged.
                            if (CustomerLoaded.State != (BIG.Static.Enum.CustomerStaffState.CheckIn) && CustomerLoaded.State != (BIG.Static.Enum.CustomerStaffState.Blocked))
                            {
                                CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Archived;
                                btnBloc.Visible = false;
                            }

                            if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                            {
                                DisplayStateStaff(CustomerLoaded.State);

                                btnConfirmation.Visible = true;
                                // Archived staff get a back-to-staff-list button; otherwise the
                                // text depends on the type code below, with the check-out icon.
                                if (CustomerLoaded.State == BIG.Static.Enum.CustomerStaffState.Archived)
                                {
                                    btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                                    btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                }
                                else
                                {
                                    // Type code 1 picks check-out under a Hotel licence and
                                    // remove-access otherwise; any other code always gets
                                    // remove-access.
                                    if (CustomerLoaded.IDType == 1)
                                    {
                                        if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                        {
                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                        }
                                        else
                                        {
                                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                        }
                                    }
                                    else
                                    {
                                        btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                                    }
                                    btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                                }
                                // Under a Hotel licence the delete-booking button is reused as the
                                // work-list button; other licences hide it.
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                    btnDeleteBooking.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
                                    btnDeleteBooking.Visible = true;
                                }
                                else
                                {
                                    btnDeleteBooking.Visible = false;
                                }
                            }
                            else
                            {
                                // A failed save is reported as a concurrent change, and the staff
                                // surname list is reloaded.
                                MessageBox.Show(MultiLang.ml.ml_string(1157, "Un altro utente ha modificato questi dati...verrà eseguito un aggiornamento"));
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
                            }
                        }
                    }
                    else //Save without card and booking
                    {
                        // Fallback path with no qualifying bookings and no card columns: a
                        // non-archived record is archived, and the lock button is relabelled as
                        // cancel.
                        BIG.Database.Classes.SelraLio objReservationBasic = null;

                        if (CustomerLoaded.State != (BIG.Static.Enum.CustomerStaffState.Archived))
                        {
                            CustomerLoaded.State = BIG.Static.Enum.CustomerStaffState.Archived;
                            btnBloc.Visible = true;
                            btnBloc.Text = MultiLang.ml.ml_string(75, "Annulla");
                            btnBloc.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Cancel.png"));

                            // Under an Office licence with type code 1, a basic booked reservation
                            // is prepared in memory; it is saved only after the customer save
                            // succeeds.
                            if ((Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office) && (CustomerLoaded.IDType == 1))
                            {
                                objReservationBasic = new BIG.Database.Classes.SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                // The arrival is today at the default arrival time and the
                                // departure is tomorrow at the default departure time, both read
                                // as "hours:minutes"; for example "14:30" gives 14 and 30. A value
                                // without ':' or with non-digits throws, and the catch at the end
                                // logs it.
                                objReservationBasic.ArrivalDate = new DateTime(DateTime.Now.Date.Year, DateTime.Now.Date.Month, DateTime.Now.Date.Day, Convert.ToInt32(Globals.DefaultArrivalTime.Substring(0, Globals.DefaultArrivalTime.IndexOf(':'))), Convert.ToInt32(Globals.DefaultArrivalTime.Substring(Globals.DefaultArrivalTime.IndexOf(':') + 1)), 0);
                                objReservationBasic.DepartureDate = new DateTime(DateTime.Now.Date.AddDays(1).Year, DateTime.Now.Date.AddDays(1).Month, DateTime.Now.Date.AddDays(1).Day, Convert.ToInt32(Globals.DefaultDepartureTime.Substring(0, Globals.DefaultDepartureTime.IndexOf(':'))), Convert.ToInt32(Globals.DefaultDepartureTime.Substring(Globals.DefaultDepartureTime.IndexOf(':') + 1)), 0);
                                objReservationBasic.State = BIG.Static.Enum.ReservationState.Booked;
                                objReservationBasic.Allday = false;
                            }
                        }
                        else
                        {
                            btnBloc.Visible = false;
                        }

                        // The basic reservation takes the customer ID held after this save, so it
                        // must be saved after the customer.
                        if (CustomerLoaded.SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            if (objReservationBasic != null)
                            {
                                objReservationBasic.IDCustomer = CustomerLoaded.ID;
                                objReservationBasic.SaveChanges(Globals.CurrentUserLogged.Username, ref Globals.BIGSrv3);

                                // Reloads the booking grid and enables the card controls so cards
                                // can be added for the new reservation.
                                LoadSettingsgrdRoomBooked();
                                LoadCustomerRoomBooked();
                                grdCustomerCardControl.Enabled = true;
                                btnAddCard.Enabled = true;
                                btnDeleteCard.Enabled = true;
                            }

                            btnConfirmation.Visible = true;
                            // Labels follow type code 1 by licence and type code 2 as staff; any
                            // other licence or type code is logged and an anomaly message is
                            // shown.
                            if (CustomerLoaded.IDType == 1)
                            {
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                    btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));
                                    DisplayStateCustomer(BIG.Static.Enum.CustomerStaffState.Archived);
                                    btnDeleteBooking.Visible = false;
                                }
                                else if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                                {
                                    btnConfirmation.Text = MultiLang.ml.ml_string(766, "Torna alla Lista Utenti");
                                    btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));

                                    DisplayStateUserOffice(BIG.Static.Enum.CustomerStaffState.Archived);

                                    btnDeleteBooking.Visible = false;

                                }
                                else
                                {
                                    Globals.BigLogger.Log((int)BIG.Static.EnumTrace.eTracePackMin, "------------- SaveCustomerStaffDetails - Globals.TemporaryTypeVersion = " + Globals.KeyLicence_Type.ToString());
                                    MessageBox.Show("ANOMALIA - verifica Log!!!");
                                }
                            }
                            else if (CustomerLoaded.IDType == 2)
                            {
                                btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                                btnConfirmation.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));

                                DisplayStateStaff(BIG.Static.Enum.CustomerStaffState.Archived);
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                {
                                    btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                    btnDeleteBooking.Image = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
                                    btnDeleteBooking.Visible = true;
                                }
                                else
                                {
                                    btnDeleteBooking.Visible = false;
                                }
                            }
                            else
                            {
                                Globals.BigLogger.Log((int)BIG.Static.EnumTrace.eTracePackMin, "------------- SaveCustomerStaffDetails - CustomerLoaded.IDType = " + CustomerLoaded.IDType.ToString());
                                MessageBox.Show("ANOMALIA - verifica Log!!!");
                            }

                            // The check-in-room button is hidden on this path whichever label was
                            // chosen.
                            btnCheckInRoom.Visible = false;


                        }
                        else
                        {
                            // A failed save is reported as a concurrent change, and the surname
                            // list matching the record's type is reloaded.
                            MessageBox.Show(MultiLang.ml.ml_string(1157, "Un altro utente ha modificato questi dati...verrà eseguito un aggiornamento"));
                            if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
                            }
                            else
                            {
                                LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
                            }
                        }
                    }
                    // Runs after each of the four paths, including after a failed save.
                    RefreshAlertCheckInMessage();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The exception is only logged, through a null-conditional call on the logger; it
                // is not rethrown, so the caller cannot tell the save failed.
                Globals.BigLogger?.LogException(ex, null);
            }
        }
    }
}
