/*
 * Handles two areas of the main form: creating a new card for the loaded customer, and switching
 * all common accesses of the loaded card on or off at once. Card creation checks the customer, the
 * card selection and the card-count limits, then adds a button column to the card grid for the new
 * card. It fills a BIGCardDB model, saves it, and either gives it default accesses when it is the
 * customer's only card or clones the accesses of the selected card. Customers with IDType 1 get
 * Guest cards dated from the source card or a reservation; other customers get Service or
 * inherited-type cards valid for ten years. The access handlers walk the common-access grid, save
 * each card-environment record, push it to the transponder when the card is on the bus, and handle
 * the CISA rewrite flag once at the end. Every handler reads the form state CustomerLoaded and
 * CardLoaded, and logs exceptions instead of rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraNavBar;
using DevExpress.XtraEditors.Repository;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
        #region ------- CARD AREA -------

        /// <summary>
        /// Creates one new card for CustomerLoaded. The checks run in this order: the customer is
        /// stored (ID &gt; 0), it is not Blocked, the surname is filled, a source card is chosen
        /// when cards already exist, and the count limits hold. Each failed check shows its own
        /// message and stops. The IDType 1 branch builds a Guest card; every other IDType runs a
        /// parallel branch with different card types, dates, CISA defaults and first-card accesses.
        /// </summary>
        private void btnAddCard_Click(object sender, EventArgs e)
        {
            try
            {
                _mDataSet.Tables[Globals.NameDataSetRoomBookedList].NewRow();

                // An ID of 0 or below means the customer record has not been stored yet, so no
                // card can be tied to it.
                if (CustomerLoaded.ID > 0)
                {
                    if (CustomerLoaded.State != CustomerStaffState.Blocked)
                    {
                        // IDType 1 selects the Guest card path; any other value falls through to
                        // the else branch further down.
                        if (CustomerLoaded.IDType == 1)
                        {
                            if (CustomerLoaded.Surname != "")
                            {
                                // At this point the grid has one column per existing card. If
                                // there is at least one and none is selected, creation stops,
                                // because later steps copy dates, options and accesses from
                                // CardLoaded.
                                if (grdCustomerCardView.Columns.Count >= 1 && CardLoaded == null)
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(831, "Seleziona prima la tessera su cui basarsi per crearne una nuova!!!"));
                                }
                                else
                                {
                                    // Both limits must hold: the count of valid cards must be
                                    // below MaxCardForCustomer, and the ID the next card would get
                                    // must not exceed it. Example with a maximum of 5: four valid
                                    // cards and a next ID of 5 pass; four valid cards and a next
                                    // ID of 6 fail, even though only four are valid.
                                    if (Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID) < Globals.MaxCardForCustomer &&
                                        Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard) <= Globals.MaxCardForCustomer)
                                    {
                                        // Each card is shown as one grid column holding a glyph
                                        // button. The column goes at the end, since VisibleIndex
                                        // is the column count before the add.
                                        GridColumn colImgUser = new GridColumn();
                                        colImgUser.Caption = string.Empty;
                                        colImgUser.FieldName = "btn";
                                        colImgUser.Name = "gridCo";
                                        colImgUser.Visible = true;
                                        colImgUser.VisibleIndex = grdCustomerCardView.Columns.Count;
                                        colImgUser.Width = 53;
                                        grdCustomerCardView.OptionsView.ShowColumnHeaders = false;

                                        grdCustomerCardView.Columns.Add(colImgUser);

                                        // The button editor shows the state image of the new card
                                        // and hides the text box, so the cell acts as a clickable
                                        // card icon handled by btnCardClick.
                                        RepositoryItemButtonEdit RepoBtn = new RepositoryItemButtonEdit();
                                        RepoBtn.Buttons[0].Kind = ButtonPredefines.Glyph;
                                        RepoBtn.BorderStyle = BorderStyles.NoBorder;
                                        RepoBtn.Buttons[0].Caption = String.Empty;
                                        // The icon is drawn for state OK, with the ID the next
                                        // card will get and an expiry ten years from today. It
                                        // only affects the icon, not the dates stored on the card
                                        // below.
                                        RepoBtn.Buttons[0].Image = GetCardStateImage(CardState.OK, false, Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard), DateTime.Today.AddYears(10));

                                        RepoBtn.Buttons[0].ImageLocation = ImageLocation.MiddleCenter;
                                        // The Tag carries the expected ID of the new card. The
                                        // database is queried again here instead of reusing the
                                        // value from the line above, and CardIdentification runs
                                        // the same query once more before saving.
                                        RepoBtn.Buttons[0].Tag = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                                        RepoBtn.ButtonClick += btnCardClick;

                                        RepoBtn.TextEditStyle = TextEditStyles.HideTextEditor;
                                        grdCustomerCardControl.RepositoryItems.Add(RepoBtn);
                                        // The new column was appended last, so its collection
                                        // index equals the VisibleIndex set above, which was the
                                        // column count before the add.
                                        grdCustomerCardView.Columns[colImgUser.VisibleIndex].ColumnEdit = RepoBtn;

                                        // The model is a new, unsaved record; nothing reaches the
                                        // database until SaveChanges further down.
                                        BIGCardDB CardModel = new BIGCardDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                        //8-4-24 it is being set automatically when card is saved, but set here for coherence reasons
                                        CardModel.IDCustomer = CustomerLoaded.ID;

                                        CardModel.IsValid = true;
                                        CardModel.CardType = CardType.Guest;
                                        // Asks for the next free number for the Guest type.
                                        CardModel.CardNumber = Globals.BigQuery.GetNewCardNumberByCardType(CardType.Guest);

                                        // A number of 0 means no numbers are left for the type,
                                        // and no card is saved. The message names the type asked
                                        // for, GUEST.
                                        if (CardModel.CardNumber == 0)
                                        {
                                            if (CardModel.CardType == CardType.Guest)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1348, "Ospite"));
                                            }
                                            else if (CardModel.CardType == CardType.Service)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(523, "Servizio"));
                                            }
                                            else if (CardModel.CardType == CardType.Maintenance)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(28, "Manutenzione"));
                                            }
                                            else if (CardModel.CardType == CardType.Installer)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(525, "Installatore"));
                                            }
                                            else if (CardModel.CardType == CardType.Security)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(526, "Sicurezza"));
                                            }
                                            else if (CardModel.CardType == CardType.Assistance)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1144, "Assistenza"));
                                            }
                                            else if (CardModel.CardType == CardType.Administrator)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1145, "Amministratore"));
                                            }
                                        }
                                        else
                                        {
                                            // From here on the card is filled in and saved.
                                            CardModel.ManufacturerSystem = ManufacturerSystem.MELVETO;

                                            // A selected, stored source card passes on its
                                            // reservation and its validity window, so the copy
                                            // shares the source card's stay dates.
                                            if (CardLoaded != null && CardLoaded.ID > 0)
                                            {
                                                CardModel.IDReservation = CardLoaded.IDReservation;

                                                CardModel.ExpirationDate = CardLoaded.ExpirationDate;
                                                CardModel.ValidFromDate = CardLoaded.ValidFromDate;

                                            }
                                            else
                                            {
                                                SelraLio ReservationLoaded = null;

                                                //ricarico la prenotazione
                                                if (Globals.BigQuery.GetReservationByID(Convert.ToInt32(grdRoomBookedView.GetRowCellValue(grdRoomBookedView.FocusedRowHandle, grdRoomBooked_Col_Guid)), out ReservationLoaded))
                                                {
                                                    CardModel.IDReservation = ReservationLoaded.ID;

                                                    CardModel.ExpirationDate = ReservationLoaded.DepartureDate; //-- 05-11-2024
                                                    CardModel.ValidFromDate = ReservationLoaded.ArrivalDate;
                                                }
                                                else
                                                {
                                                    // setto come data di scadenza il giorno successivo a quello odierno
                                                    CardModel.ExpirationDate = new DateTime(DateTime.Now.AddDays(1).Year, DateTime.Now.AddDays(1).Month, DateTime.Now.AddDays(1).Day, Convert.ToInt32(Globals.DefaultDepartureTime.Substring(0, Globals.DefaultDepartureTime.IndexOf(':'))), Convert.ToInt32(Globals.DefaultDepartureTime.Substring(Globals.DefaultDepartureTime.IndexOf(':') + 1)), 0);
                                                }
                                            }


                                            // The confirmation button is shown once a card is
                                            // being created.
                                            btnConfirmation.Visible = true;

                                            // With no rows left in the room-booked table, the
                                            // confirmation button turns into a back-to-list button
                                            // and the customer is marked Archived in memory before
                                            // SaveCustomerStaffDetails runs further down. The icon
                                            // is read from the Icons folder under the startup
                                            // path; a missing file throws and ends in the catch
                                            // block.
                                            if (_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Count == 0)
                                            {
                                                btnConfirmation.Text = MultiLang.ml.ml_string(763, "Torna alla Lista Clienti");
                                                btnConfirmation.Image = Image.FromFile(Path.Combine(System.Windows.Forms.Application.StartupPath, @"Icons\BE_Back.png"));
                                                CustomerLoaded.State = CustomerStaffState.Archived;
                                            }

                                            // A new card starts as not yet written to the bus.
                                            CardModel.BusWritten = false;


                                            if (CardLoaded != null && CardLoaded.ID > 0)
                                            {
                                                CardModel.CISAOptions = CardLoaded.CISAOptions;

                                                // Copy-chain data is filled in only when the source
                                                // card has CISA environment accesses.
                                                if (CardLoaded.HasCISAEnvironamentsAccesses())
                                                {
                                                    // OriginalCardID always names the first card of a
                                                    // copy chain. A copy of a copy points to the same
                                                    // root as its source, not to the source itself.
                                                    // Example: card 10 is copied to 11, then 11 is
                                                    // copied, and the new card gets 10.
                                                    if (CardLoaded.OriginalCardID > 0)
                                                    {
                                                        CardModel.OriginalCardID = CardLoaded.OriginalCardID;
                                                    }
                                                    else
                                                    {
                                                        CardModel.OriginalCardID = CardLoaded.ID;
                                                    }

                                                    if (Globals.ExistCISADevice)
                                                    {
                                                        // Counts the stored cards whose ORIGINAL_CARD equals
                                                        // the chain root.
                                                        string numOriginalCardQuery = "SELECT COUNT(*) FROM CARDS WHERE ORIGINAL_CARD = " + CardModel.OriginalCardID.ToString();

                                                        // Example: three stored copies of root 10 give
                                                        // NumOriginalCard 3, so CISANCopy becomes 5.
                                                        int NumOriginalCard = Convert.ToInt32(Globals.BigQuery.ExecuteScalarRequest(numOriginalCardQuery));
                                                        CardModel.CISANCopy = NumOriginalCard + 2;  // one is for current copy and one is for the incremental copy created when card is stored in CISA software
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Without a stored source card, the
                                                // CisaDefaultOverridePrivacy setting in the SETTINGS
                                                // table decides whether the card gets the
                                                // OVERRIDEPRIVACY option. Otherwise CISAOptions
                                                // keeps the model's starting value.
                                                if (DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOverridePrivacy", "VALUE", true, true))
                                                {
                                                    CardModel.CISAOptions = ((int)BIGCardDB.CISAOptionType.OVERRIDEPRIVACY).ToString();
                                                }
                                            }

                                            // State and CardIdentification are the last fields set
                                            // before saving. CardIdentification comes from the
                                            // same next-ID query used for the grid button.
                                            CardModel.State = CardState.OK;
                                            CardModel.CardIdentification = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                                            // The access calls below pass CardModel.ID, so the
                                            // save has to come first.
                                            CardModel.SaveChanges(Globals.CurrentUserLogged.Username);

                                            if (CardLoaded != null)
                                            {

                                                if (CardLoaded.ID > 0)
                                                {
                                                    ShowHideCISAOptions(CardLoaded);    // refresh card option form marking cisa options shown
                                                }

                                            }

                                            SaveCustomerStaffDetails();

                                            // The new column has already been added, so a count of
                                            // 1 means this is the customer's only card. It then
                                            // gets default accesses instead of a clone of another
                                            // card.
                                            if (grdCustomerCardView.Columns.Count == 1)
                                            {
                                                // copio tutti i diritti di accesso delle tessere COMMUNI del cliente > 5-11-2024
                                                // 25-11-2024 changed to copy last accesed card
                                                CopyLastCommonAccesses(CardModel.ID, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs);

                                                // Under a Hotel licence, the customer's room access
                                                // is added to the new card. Only the Hotel and
                                                // Unknown licence types add anything in this branch.
                                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                                {
                                                    // aggiungere l'accesso automatico alla camera al cliente
                                                    Globals.BigQuery.AddAutomaticRoomAccess(CustomerLoaded.ID, CardModel.ID, Globals.CurrentUserLogged.Username);

                                                }
                                                else if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                                {
                                                    // aggiungere diritti di accesso verso ambienti che la tessera non possiede
                                                    CardModel.AddMelvetoMissingEnvironmentsRelation(false, Globals.KeyLicence_Type== Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown || CustomerLoaded.IDType != 1, "");
                                                }
                                            }
                                            else
                                            {
                                                // Cloning needs a stored source card. The clone call
                                                // fills NewSas through its ref parameter, and this
                                                // branch does not read it afterwards.
                                                if (CardLoaded != null && CardLoaded.ID > 0)
                                                {
                                                    List<String> NewSas = new List<String>();

                                                    if (CardLoaded.ID > 0)
                                                    {
                                                        // copio tutti i diritti di accesso della tessera da clonare a quella nuova (eccetto la camera)
                                                        Globals.BigQuery.CloneAccessBetweenCard(CardLoaded, CardModel, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs, ref Globals.BIGSrv3, ref NewSas, true);
                                                    }
                                                    else
                                                    {
                                                        MessageBox.Show(MultiLang.ml.ml_string(831, "Seleziona prima la tessera su cui basarsi per crearne una nuova!!!"));
                                                    }
                                                }
                                                else
                                                {
                                                    MessageBox.Show(MultiLang.ml.ml_string(831, "Seleziona prima la tessera su cui basarsi per crearne una nuova!!!"));
                                                }
                                            }



                                            // If the grid's column count no longer matches the
                                            // number of valid cards in the database, the card grid
                                            // is rebuilt from storage.
                                            if (grdCustomerCardView.Columns.Count != Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID))
                                            {
                                                LoadCustomerCard(-1);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // Shown when either card-count limit is reached; no column
                                        // or card is added.
                                        MessageBox.Show(MultiLang.ml.ml_string(832, "E' stato raggiunto il massimo numero di tessere che è possibile creare per un singolo utente!!!"));
                                    }

                                    // Runs after the limit check on both outcomes, whether a card
                                    // was created or not.
                                    RefreshAlertCheckInMessage();
                                }
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(833, "E' necessario prima inserire il cognome dell'utente!!!"));
                            }
                        }
                        else
                        {
                            // Non-guest path. The entry checks are the same as above, but the card
                            // type, dates, CISA default and first-card accesses differ.
                            if (CustomerLoaded.Surname != "")
                            {
                                if (grdCustomerCardView.Columns.Count >= 1 && CardLoaded == null)
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(831, "Seleziona prima la tessera su cui basarsi per crearne una nuova!!!"));
                                }
                                else
                                {
                                    if (Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID) < Globals.MaxCardForCustomer &&
                                        Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard) <= Globals.MaxCardForCustomer)
                                    {
                                        // Same grid column and button setup as in the Guest path.
                                        GridColumn colImgUser = new GridColumn();
                                        colImgUser.Caption = string.Empty;
                                        colImgUser.FieldName = "btn";
                                        colImgUser.Name = "gridCo";
                                        colImgUser.Visible = true;
                                        colImgUser.VisibleIndex = grdCustomerCardView.Columns.Count;
                                        colImgUser.Width = 53;
                                        grdCustomerCardView.OptionsView.ShowColumnHeaders = false;

                                        grdCustomerCardView.Columns.Add(colImgUser);

                                        RepositoryItemButtonEdit RepoBtn = new RepositoryItemButtonEdit();
                                        RepoBtn.Buttons[0].Kind = ButtonPredefines.Glyph;
                                        RepoBtn.BorderStyle = BorderStyles.NoBorder;
                                        RepoBtn.Buttons[0].Caption = String.Empty;

                                        RepoBtn.Buttons[0].Image = GetCardStateImage(CardState.OK, false, Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard), DateTime.Today.AddYears(10));

                                        RepoBtn.Buttons[0].ImageLocation = ImageLocation.MiddleCenter;
                                        RepoBtn.Buttons[0].Tag = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                                        RepoBtn.ButtonClick += btnCardClick;

                                        RepoBtn.TextEditStyle = TextEditStyles.HideTextEditor;
                                        grdCustomerCardControl.RepositoryItems.Add(RepoBtn);
                                        grdCustomerCardView.Columns[colImgUser.VisibleIndex].ColumnEdit = RepoBtn;



                                        BIGCardDB CardModel = new BIGCardDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                                        CardModel.ManufacturerSystem = ManufacturerSystem.MELVETO;

                                        //8-4-24 it is being set automatically when card is saved, but set here for coherence reasons
                                        CardModel.IDCustomer = CustomerLoaded.ID;

                                        CardModel.IsValid = true;
                                        // Service is the default type for customers whose IDType
                                        // is not 1.
                                        CardModel.CardType = CardType.Service;

                                        // Count is taken after the new column was added, so more
                                        // than 1 means the customer already had cards, and the new
                                        // card inherits the source card's type. CardLoaded is
                                        // non-null here, because the selection check above stops
                                        // the case of existing cards with none selected.
                                        if (grdCustomerCardView.Columns.Count > 1 && CardLoaded != null)
                                        {
                                            CardModel.CardType = CardLoaded.CardType;
                                        }

                                        CardModel.CardNumber = Globals.BigQuery.GetNewCardNumberByCardType(CardModel.CardType);

                                        // When the numbers for the chosen type are used up, the
                                        // message names that type. The card then falls back to
                                        // Guest and takes the next Guest number, and is still
                                        // saved on this path.
                                        if (CardModel.CardNumber == 0)  // fallback numero tessera a zero quindi a codici esauriti
                                        {
                                            if (CardModel.CardType == CardType.Guest)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1348, "Ospite"));
                                            }
                                            else if (CardModel.CardType == CardType.Service)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(523, "Servizio"));
                                            }
                                            else if (CardModel.CardType == CardType.Maintenance)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(28, "Manutenzione"));
                                            }
                                            else if (CardModel.CardType == CardType.Installer)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(525, "Installatore"));
                                            }
                                            else if (CardModel.CardType == CardType.Security)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(526, "Sicurezza"));
                                            }
                                            else if (CardModel.CardType == CardType.Assistance)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1144, "Assistenza"));
                                            }
                                            else if (CardModel.CardType == CardType.Administrator)
                                            {
                                                MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1145, "Amministratore"));
                                            }

                                            CardModel.CardType = CardType.Guest;
                                            CardModel.CardNumber = Globals.BigQuery.GetNewCardNumberByCardType(CardModel.CardType);
                                        }

                                        // Non-guest cards keep the date of ValidFromDate and drop
                                        // its time. Example: 14:37 on a given day becomes 00:00 on
                                        // that same day.
                                        if (CardModel.CardType != CardType.Guest)
                                        {
                                            //sistemo la data carta alla data di oggi con ora zero
                                            CardModel.ValidFromDate = new DateTime(CardModel.ValidFromDate.Year, CardModel.ValidFromDate.Month, CardModel.ValidFromDate.Day, 0, 0, 0);
                                        }
                                        
                                        // Every card on this path expires ten years from today at
                                        // 23:59. A source card's dates are not copied here.
                                        TimeSpan ts = new TimeSpan(23, 59, 0);
                                        CardModel.ExpirationDate = DateTime.Today.AddYears(10).Date + ts;
                                        CardModel.State = CardState.OK;
                                        CardModel.BusWritten = false;
                                        CardModel.CardIdentification = Globals.BigQuery.GetNewCardIDByIDCustomer(CustomerLoaded.ID, CardKind.RealCard);

                                        // CISA options come from a stored source card. Without
                                        // one, the CisaDefaultOffice setting turns on
                                        // OFFLINESTORAGE.
                                        if (CardLoaded != null && CardLoaded.ID > 0)
                                        {
                                            CardModel.CISAOptions = CardLoaded.CISAOptions;
                                        }
                                        else
                                        {
                                            if (DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOffice", "VALUE", true, true))
                                            {
                                                CardModel.CISAOptions = ((int)BIGCardDB.CISAOptionType.OFFLINESTORAGE).ToString();
                                            }
                                        }

                                        List<string> NewSas = new List<string>();   // not used just return

                                        // Must come before the access calls below, which use
                                        // CardModel.ID.
                                        CardModel.SaveChanges(Globals.CurrentUserLogged.Username);

                                        // Only card: it gets all common accesses, plus all room
                                        // accesses under a Hotel licence.
                                        if (grdCustomerCardView.Columns.Count == 1)
                                        {
                                            Globals.BigQuery.AddAllCommonAccesses(CardModel.ID, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs);

                                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                            {
                                                Globals.BigQuery.AddAllRoomAccesses(CardModel.ID, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs);
                                            }
                                        }
                                        else
                                        {
                                            // copio tutti i diritti di accesso della tessera da clonare a quella nuova (eccetto la camera)
                                            Globals.BigQuery.CloneAccessBetweenCard(CardLoaded, CardModel, Globals.CurrentUserLogged.Username, Globals.InvisibleIdEnvs, ref Globals.BIGSrv3, ref NewSas, true);

                                            //ripongo tutte le time zone a 1 in quando ripristinate a quella che era sulla card originale
                                            Globals.BigQuery.ExecuteNonQueryRequest("UPDATE [CARD_ENVIRONMENT] SET [ID_TIMESLOT_2]=1, [ID_TIMESLOT]=1 WHERE [ID_CARD]=" + CardModel.ID.ToString());
                                        }

                                        if (CardModel.BusWritten)
                                        {
                                            WriteCardOnTransponder(CardModel, true);
                                        }

                                        //ricarico le tessere visualizzate
                                        if (grdCustomerCardView.Columns.Count != Globals.BigQuery.GetValidCardsNumberByIDCustomer(CustomerLoaded.ID))
                                        {
                                            LoadCustomerCard(-1);
                                        }
                                    }
                                    else
                                    {
                                        MessageBox.Show(MultiLang.ml.ml_string(832, "E' stato raggiunto il massimo numero di tessere che è possibile creare per un singolo utente!!!"));
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(833, "E' necessario prima inserire il cognome dell'utente!!!"));
                            }
                        }
                    }
                    else
                    {
                        // A Blocked customer gets no new cards until unblocked.
                        MessageBox.Show(MultiLang.ml.ml_string(834, "Il possessore delle tessere è Bloccato: sbloccarlo prima di aggiungere nuove tessere!!!"));
                    }
                }
                else
                {
                    // Shown when CustomerLoaded has no stored ID.
                    MessageBox.Show(MultiLang.ml.ml_string(1134, "E' necessario prima confermare i dati del cliente/personale ed eventuali camere associate!!!"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged. A grid column or a saved card created before the
                // failure stays in place.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Lets the user pick a picture and shows it in pctPhoto. The dialog starts in the personal
        /// documents folder with the jpg filter selected.
        /// </summary>
        private void pctPhoto_Click(object sender, EventArgs e)
        {
            try
            {
                openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog1.Filter = "jpg (*.jpg)|*.jpg|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                // RestoreDirectory puts the working directory back after the dialog closes.
                openFileDialog1.RestoreDirectory = true;
                if (openFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // Image.FromFile keeps the file open for as long as the image exists. A file
                    // that is not a readable image throws, and the exception is only logged.
                    pctPhoto.Image = Image.FromFile(openFileDialog1.FileName);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region ------- ACCESSES AREA -------

        /// <summary>
        /// Turns on every common access of CardLoaded, unless the card is Lost or Damaged. Each
        /// grid row's card-environment record is reloaded, filtered by environment, marked valid
        /// and saved, then pushed to the transponder if the card is on the bus. The CISA rewrite
        /// flag is gathered across all rows and handled once after the loop.
        /// </summary>
        private void btnAllPlus_Click(object sender, EventArgs e)
        {
            try
            {
                int indexi;
                bool toBeSaved;
                BIGEnvironmentDB Environment = null;
                BIGCardEnvironmentDB cardEnv = null;
                bool CISARewriteNeeded = false;

                List <BIGEnvironmentDB> childEnvironments = null;
                
                // Lost or Damaged cards are left unchanged, and no message is shown.
                if ((CardLoaded.State != CardState.Lost) && (CardLoaded.State != CardState.Damaged))
                {
                    // Rows are counted from the dataset table but read from the grid, with the
                    // loop index used as the row handle.
                    for (indexi = 0; indexi < _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Rows.Count; indexi++)
                    {
                        // The Guid column holds the CARD_ENVIRONMENT ID. A row whose record cannot
                        // be loaded is skipped entirely, including its CISA check.
                        if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(indexi, grdCommonAccesses_Col_Guid)), out cardEnv))
                        {

                            //Melveto - serve il controllo per verificare che gli ambienti che non possono avere figli non abbiano già delle relazioni attive prima di proseguire con l'abilitazione del relativo record.

                            //21-11-204 modifying behavior to include children of out of service environment
                            toBeSaved = true;
                            // SERVICE and OUTOFSERVICE environments are not switched on. If the
                            // environment itself cannot be loaded, toBeSaved stays true.
                            if (Globals.BigQuery.GetEnvironmentByID(cardEnv.IDEnvironment, out Environment))
                            {
                                toBeSaved = (Environment.TypeEnvironment != EnvironmentType.SERVICE) && (Environment.TypeEnvironment != EnvironmentType.OUTOFSERVICE);
                            }

                            if (toBeSaved)
                            {
                                // only parent environment
                                toBeSaved = !Globals.BigQuery.GetEnvironmentsByWhereClause("ISNULL(ID_RELATED_ENVIRONMENT, -1) = " + Environment.ID.ToString(), out childEnvironments);
                            }

                            if (toBeSaved)
                            {
                                // The record is tied to the loaded card, and a timeslot of 0
                                // becomes 1, so the record is never stored with timeslot 0.
                                cardEnv.IsValid = true;

                                cardEnv.IDCard = CardLoaded.ID;
                                if (cardEnv.IDTimeSlot == 0)
                                {
                                    cardEnv.IDTimeSlot = 1;
                                }

                                cardEnv.SaveChanges(Globals.CurrentUserLogged.Username);

                                // Only cards already written to the bus get the access sent to the
                                // transponder.
                                if (CardLoaded.BusWritten)
                                {
                                    WriteAccessOnTransponder(cardEnv, CardLoaded, false, false);
                                }

                                // The colours apply to the view's focused row and cell, not to row
                                // indexi. The row itself is marked by setting its Active cell to
                                // 1.
                                grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.FromArgb(111, 223, 114);
                                grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.FromArgb(111, 223, 114);
                                grdCommonAccessesView.SetRowCellValue(indexi, grdCommonAccesses_Col_Active, 1);
                            }

                            // The CISA check runs for every loaded row, whether it was saved or
                            // not. Because of the ||, once the flag is true, NeedToRewriteCISA is
                            // not called for later rows.
                            CISARewriteNeeded = CISARewriteNeeded || NeedToRewriteCISA(CardLoaded, cardEnv.IDEnvironment, false);
                        }
                    }

                    ShowCISARewriteCardMessage(CardLoaded, CISARewriteNeeded);  // this function ends with one message or none

                    // If any row needs it, the card is flagged for rewriting and saved once, not
                    // once per row.
                    if (CISARewriteNeeded)
                    {
                        CardLoaded.NeedToRewrite = true;
                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    long Result;
                    // Asks BIGSrv3 for a low-priority refresh of the failed-operation tag for the
                    // current gateway instance; Result is not read.
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED",
                                         Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out Result, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Turns off every common access of CardLoaded. It works like btnAllPlus_Click, but without
        /// the environment type and child filters: every row whose record loads is set invalid.
        /// </summary>
        private void btnAllMinus_Click(object sender, EventArgs e)
        {
            try
            {
                int indexi;
                BIGCardEnvironmentDB CardEnv = null;
                bool CISARewriteNeeded = false;


                if ((CardLoaded.State != CardState.Lost) && (CardLoaded.State != CardState.Damaged))
                {
                    for (indexi = 0; indexi < _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Rows.Count; indexi++)
                    {
                        if (Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdCommonAccessesView.GetRowCellValue(indexi, grdCommonAccesses_Col_Guid)), out CardEnv))
                        {
                            CardEnv.IsValid = false;

                            CardEnv.IDCard = CardLoaded.ID;
                            // A timeslot of 0 becomes 1 here too, so disabled records are never
                            // stored with timeslot 0.
                            if (CardEnv.IDTimeSlot == 0)
                            {
                                CardEnv.IDTimeSlot = 1;
                            }
                            CardEnv.SaveChanges(Globals.CurrentUserLogged.Username);

                            if (CardLoaded.BusWritten)
                            {
                                // Only cards written to the bus have the access removed from the
                                // transponder.
                                RemoveAccessFromTransponder(CardEnv, CardLoaded, false, false);
                            }

                            // White focus colours and an Active value of 0 mark the rows as off.
                            grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.White;
                            grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.White;
                            grdCommonAccessesView.SetRowCellValue(indexi, grdCommonAccesses_Col_Active, 0);

                            // Same accumulation as in btnAllPlus_Click: after the first true
                            // result, the check is skipped for the remaining rows.
                            CISARewriteNeeded = CISARewriteNeeded || NeedToRewriteCISA(CardLoaded, CardEnv.IDEnvironment, false);
                        }
                    }

                    ShowCISARewriteCardMessage(CardLoaded, CISARewriteNeeded); // this function ends with one message or none

                    // The card is flagged and saved once if any row needs a CISA rewrite.
                    if (CISARewriteNeeded)
                    {
                        CardLoaded.NeedToRewrite = true;
                        CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
                    }

                    long Result;
                    // Same low-priority refresh request as after enabling; Result is not read.
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED",
                                         Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out Result, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion
       

    }

}
