/*
 * Handles MainForm events for the ribbon buttons, the side menu, the expiry and type fields of the
 * loaded card, the customer detail fields, grid sorting, planner header drawing and password
 * change, and sets the form up from database settings in SetupClient. The card handlers edit the
 * shared CardLoaded object, save it under the logged user's name, then update the transponder and
 * grids through form methods such as WriteCardOnTransponder, RemoveCardOnTransponder, LoadCard and
 * UpdateStategrdCustomerCards. _anotherFunctionRun stops handlers from reacting to changes the
 * code makes itself, and _ignoreInsertingCard stays raised while a modal tool dialog is open.
 * SetupClient creates CustomerLoaded and CardLoaded and fills the gateway globals, and the other
 * handlers read these, so it has to run before them.
 */
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using MLRuntime;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using static BIG.Static.AccessControl;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// This partial class implements event handlers for MainForm,
    /// including the events fired on pressing command buttons.
    /// </summary>
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Opens the connection configuration dialog. When it closes with OK, the gateway service
        /// is asked to reload its settings for the gateway instance that SetupClient stored in
        /// Globals.CurrentFalconGatewayInstanceGuid.
        /// </summary>
        private void btnConnectionParameter_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Raised for as long as the modal dialog is open and lowered after it is disposed, so
            // code that checks _ignoreInsertingCard can hold back card handling meanwhile.
            _ignoreInsertingCard = true;

            KNXConfiguration frm = new KNXConfiguration();
            if (frm.ShowDialog() == DialogResult.OK)
            {
                // Ricarico i parametri di connessione
                long LastWrite; 
                // The LastWrite value returned by the reload call is not used here.
                Globals.BIGSrv3.WriteSetupGateway_ReloadSettings(Globals.CurrentFalconGatewayInstanceGuid, out LastWrite);
            }

            // ShowDialog does not dispose a form, so the form is closed and disposed explicitly.
            frm.Close();
            frm.Dispose();

            _ignoreInsertingCard = false;
        }

        /// <summary>
        /// Reacts to a click on the caption of the logout group when that group is already active.
        /// The active group does not change, so navLeftMenu_ActiveGroupChanged is called directly
        /// with null event args to run the logout path again.
        /// </summary>
        private void navLeftMenu_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                NavBarHitInfo hitInfo = navLeftMenu.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));

                // All three tests must hold: the hit is on nvgLogOut, it lands on the group
                // caption and not on an item, and nvgLogOut is already the active group.
                if (hitInfo.Group == nvgLogOut && Convert.ToBoolean(hitInfo.InGroupCaption) && navLeftMenu.ActiveGroup == nvgLogOut)
                {
                    navLeftMenu_ActiveGroupChanged(sender, null);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void txtCardExpirationHour_Click(object sender, EventArgs e)
        {
            try
            {
                // The "HH:MM" text is split at its first ':' into an hour string and a minute
                // string for the picker. If the text has no ':', IndexOf returns -1 and Substring
                // throws, and the catch below logs the error.
                TimeEdit frmTimeEdit = new TimeEdit(txtCardExpirationHour.Text.Substring(0, txtCardExpirationHour.Text.IndexOf(':')), txtCardExpirationHour.Text.Substring(txtCardExpirationHour.Text.IndexOf(':') + 1));
                frmTimeEdit.SetMinMax(0, 0, 24, 45);
                if (frmTimeEdit.ShowDialog() == DialogResult.OK)
                {
                    // Two copies of the current expiry are taken: dtpData may move one day
                    // forward, and previousExpirationDate stays unchanged so it can be compared
                    // with the present time later.
                    DateTime dtpData = CardLoaded.ExpirationDate;
                    DateTime previousExpirationDate = CardLoaded.ExpirationDate;

                    bool dayAdded = false;

                    // Determino ORA e MINUTI scelti
                    int h = frmTimeEdit.Hours;
                    // Hour 24 is turned into 00 on the next day. For example, an expiry of 10/03
                    // with 24:15 picked becomes 11/03 00:15, and the date field is updated to
                    // match.
                    if(h == 24)
                    {
                        dayAdded = true;
                        h = 0;
                        dtpData = dtpData.AddDays(1);
                    }
                    int m = frmTimeEdit.Minutes;

                    // Aggiorno al campo txtCardExpirationDate nel caso di aumento di un giorno (per i 24:00)
                    if (dayAdded)
                    {
                        // Builds the date as day/month/year, the same layout that
                        // txtCardExpirationDate_Click parses back with
                        // BIG.Static.BIG.ITCultureInfo().
                        string sendDate = dtpData.Day.ToString("D2") + "/" + dtpData.Month.ToString("D2") + "/" + dtpData.Year.ToString("D2");
                        txtCardExpirationDate.Text = sendDate;
                    }

                    // Aggiorno al campo txtCardExpirationHour
                    txtCardExpirationHour.Text = h.ToString("D2") + ":" + m.ToString("D2");

                    // Aggiorno campo expirationDate della tessera
                    DateTime newExpirationDateTime = new DateTime(dtpData.Year, dtpData.Month, dtpData.Day, h, m, 0);

                    // Seconds are always set to 0. The date part comes from the card's stored
                    // expiry, possibly moved forward one day, and not from the date text box.
                    CardLoaded.ExpirationDate = newExpirationDateTime;
                    // The new expiry is saved before the transponder is touched, so the reload
                    // that follows reads the saved value.
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

					// Called with environment 0 and true. Unlike the per-environment calls further
					// down, its return value is not used here.
					NeedToRewriteCISA(CardLoaded, 0, true);

                    // Se la tessera era gia stata scritta devo dare il comando di RemoveUnit seguito da  AddUnit
                    if (CardLoaded.BusWritten)
                    {
                        // The transponder changes only when the expiry crosses the current time.
                        // For example, a card that expired yesterday and is moved to tomorrow is
                        // written again, and a valid card moved into the past is removed. If both
                        // times fall on the same side of now, only the database changes.
                        if (previousExpirationDate < System.DateTime.Now && newExpirationDateTime > System.DateTime.Now)
                        {
                            // In the reactivation case the grid and card are reloaded before
                            // writing. In the expiry case below, the card is removed first and the
                            // reload comes after.
                            UpdateStategrdCustomerCards();
							LoadCard(CardLoaded.CardIdentification);
							WriteCardOnTransponder(CardLoaded, true);
                        }
                        else if(previousExpirationDate > System.DateTime.Now && newExpirationDateTime < System.DateTime.Now)
                        {
							RemoveCardOnTransponder(CardLoaded, true);
							UpdateStategrdCustomerCards();
							LoadCard(CardLoaded.CardIdentification);
						}
					}
                }

                // The dialog is disposed only on the normal path. If an exception is thrown,
                // control jumps straight to the catch.
                frmTimeEdit.Close();
                frmTimeEdit.Dispose();
                frmTimeEdit = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void txtCardExpirationDate_Click(object sender, EventArgs e)
        {
            try
            {
                // The current date text is parsed with the culture from
                // BIG.Static.BIG.ITCultureInfo() to seed the picker, so the text must be in the
                // layout written by both expiry handlers.
                DateEdit frmDataEdit = new DateEdit(Convert.ToDateTime(txtCardExpirationDate.Text, BIG.Static.BIG.ITCultureInfo()));
                frmDataEdit.ShowDialog();
                // The picker reports acceptance through Confirmation and not through the
                // DialogResult of ShowDialog.
                if (frmDataEdit.Confirmation)
                {
                    txtCardExpirationDate.Text = frmDataEdit.SelectedDatetime.Date.Day.ToString("D2") + "/" + frmDataEdit.SelectedDatetime.Date.Month.ToString("D2") + "/" + frmDataEdit.SelectedDatetime.Date.Year.ToString("D2");

                    // Combines the picked date with the hour and minute read from
                    // txtCardExpirationHour, so changing the date keeps the time already shown.
                    System.DateTime newExpirationDateTime = new DateTime(frmDataEdit.SelectedDatetime.Year, frmDataEdit.SelectedDatetime.Month, frmDataEdit.SelectedDatetime.Day, Convert.ToInt32(txtCardExpirationHour.Text.Substring(0, txtCardExpirationHour.Text.IndexOf(':'))), Convert.ToInt32(txtCardExpirationHour.Text.Substring(txtCardExpirationHour.Text.IndexOf(':') + 1)), 0);

                    CardLoaded.ExpirationDate = newExpirationDateTime;
                    CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);

					NeedToRewriteCISA(CardLoaded, 0, true);

					// For a card already written to the bus, every date change removes it from the
					// transponder. It is written again only when the new expiry is still in the
					// future, so moving the date into the past leaves it removed.
					if (CardLoaded.BusWritten)
                    {
						RemoveCardOnTransponder(CardLoaded, true);
						if (newExpirationDateTime > System.DateTime.Now)
                        {
							WriteCardOnTransponder(CardLoaded, true);
						}
                        UpdateStategrdCustomerCards();
                        LoadCard(CardLoaded.CardIdentification);
                    }
                }
                frmDataEdit.Close();
                frmDataEdit.Dispose();
                frmDataEdit = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void cboCardType_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // _anotherFunctionRun is raised while the code itself resets SelectedIndex, so
                // that reset does not run this logic a second time.
                if (!_anotherFunctionRun)
                {
                    // Se la interfaccia CISA è attiva non è possibile modificare la tipologia!
                    if (Globals.CISA_AccessControlInterfaceActive && cboCardType.SelectedIndex == 0)
                    {
                        cboCardType.SelectedIndex = (int)CardLoaded.CardType;
                        return;
                    }

                    var previousCardType = CardLoaded.CardType;
                    var previousCardNumber = CardLoaded.CardNumber;

                    // The combo index is cast straight to CardType, so the order of the combo
                    // items must match the enum values.
                    CardLoaded.CardType = (BIG.Static.Enum.CardType)cboCardType.SelectedIndex;

                    // A fresh number is requested for the new type. A result of 0 means none are
                    // left for it.
                    CardLoaded.CardNumber = Globals.BigQuery.GetNewCardNumberByCardType(CardLoaded.CardType);

                    // When no numbers are left, a message names the type, the old type and number
                    // are put back on the card and the combo is reset under the guard. The card is
                    // not saved in this case.
                    if (CardLoaded.CardNumber == 0)
                    {
                        // Non ci sono più codici disponibili per tale tipo di tessere
                        if (CardLoaded.CardType == (BIG.Static.Enum.CardType)0)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1348, "Ospite"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)1)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(523, "Servizio"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)2)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(28, "Manutenzione"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)3)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(525, "Installatore"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)4)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(526, "Sicurezza"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)5)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1144, "Assistenza"));
                        else if (CardLoaded.CardType == (BIG.Static.Enum.CardType)6)
                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(1549, "Codici tessera esauriti per il tipo ") + MultiLang.ml.ml_string(1145, "Amministratore"));

                        // Tipologia tessera ritorna
                        CardLoaded.CardType = previousCardType;
                        CardLoaded.CardNumber = previousCardNumber;
                        _anotherFunctionRun = true;
                        cboCardType.SelectedIndex = (int)previousCardType;
                        _anotherFunctionRun = false;
                    }
                    else
                    {
						// The card is saved only when a new number was obtained.
						CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
					}

                    // The labels are refreshed in both branches, so after a rollback they show the
                    // restored number again.
                    lblCardNumber.Text = CardLoaded.CardNumber.ToString();

					// An empty UID is shown as "---".
					if (CardLoaded.CardUID != "")
					{
						lblCardUID.Text = CardLoaded.CardUID.ToString();
					}
					else
					{
						lblCardUID.Text = "---";
					}

					// Cambio Tipologia, eseguo controllo di rimuovere tutti gli accessi in presenza alle stanze con CISA 
					if (CardLoaded.CardType == (BIG.Static.Enum.CardType)0 && Globals.ExistCISADevice)
					{
						// When the new type is 0 and a CISA device exists, every row of the room
						// access list is checked. Each environment of type 10 gets its card link
						// invalidated, set to this card and time slot 1, and saved.
						int i;
						bool needToRewriteCisa = false;
						BIGCardEnvironmentDB PlantCardCISA = null;
						BIGEnvironmentDB EnvironmentCISA = null;
						// The row count comes from the data set table while the values are read
						// from grdRoomCardView by row index i, so the view rows must line up with
						// the table rows.
						for (i = 0; i < _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Rows.Count; i++)
						{
							Globals.BigQuery.GetCardEnvironmentByID(Convert.ToInt32(grdRoomCardView.GetRowCellValue(i, grdRoomCard_Col_Guid)), out PlantCardCISA);
							Globals.BigQuery.GetEnvironmentByID(PlantCardCISA.IDEnvironment, out EnvironmentCISA);
							if (EnvironmentCISA.TypeEnvironment == (BIG.Static.Enum.EnvironmentType)10)
							{
								PlantCardCISA.IsValid = false;
								PlantCardCISA.IDCard = CardLoaded.ID;
								PlantCardCISA.IDTimeSlot = 1;
								PlantCardCISA.SaveChanges(Globals.CurrentUserLogged.Username);
							}

							// The || operator short-circuits: once one environment needs a
							// rewrite, NeedToRewriteCISA is not called for the remaining rows.
							needToRewriteCisa = needToRewriteCisa || NeedToRewriteCISA(CardLoaded, PlantCardCISA.IDEnvironment, false);
						}

						// The CISA message call is made whether or not a rewrite is needed, with
						// the result passed along.
						ShowCISARewriteCardMessage(CardLoaded, needToRewriteCisa);

						if (needToRewriteCisa) 
						{ 
							// The rewrite need is stored on the card itself and saved.
							CardLoaded.NeedToRewrite = true;
							CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
						}
					}

					// Runs after any type change that gets past the first check, rollbacks
					// included, so the access grid and the CISA options always reflect the card's
					// final type.
					LoadAccessesForCard(CardLoaded.CardIdentification);
					grdRoomCardView.RefreshData();

					ShowHideCISAOptions(CardLoaded);
				}
			}
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Disposes the customization menu the ribbon is about to show when the event is raised.
        /// </summary>
        private void ribbon_ShowCustomizationMenu(object sender, DevExpress.XtraBars.Ribbon.RibbonCustomizationMenuEventArgs e)
        {
            e.CustomizationMenu.Dispose();
        }

        /// <summary>
        /// Copies the nationality into the loaded customer. The customer is saved at once only if
        /// it already has a database ID, so a new customer is not written from here.
        /// </summary>
        private void txtNationality_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Nationality = txtNationality.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails(); 


                // When the guard is down and the visible surname control, lookup or plain text, is
                // empty, a warning is shown and focus goes back to that control. The guard is
                // raised during the focus move so that handlers which check it, this one included,
                // do not show the warning again while focus shifts.
                if (!_anotherFunctionRun)
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));

                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            // The lookup's popup is closed after focusing so that only the edit
                            // field is active.
                            lueSurname.ClosePopup();
                        }
                        else
                            txtSurname.Focus();
                        _anotherFunctionRun = false;
                    }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Handles the document number the same way as the nationality handler: store it on the
        /// customer, save only if the customer exists, then check the surname.
        /// </summary>
        private void txtNDocument_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.DocumentNumber = txtNDocument.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();


                // Runs the same empty-surname check as txtNationality_Leave, under the same guard.
                if (!_anotherFunctionRun)
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));

                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                            txtSurname.Focus();
                        _anotherFunctionRun = false;
                    }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the scenario configuration dialog. The scenario area is reloaded only if the
        /// dialog changed something and the scenario tab is selected, using the container width
        /// minus 30.
        /// </summary>
        private void btnScenarioConfiguration_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _ignoreInsertingCard = true;

            ScenarioConfiguration frm = new ScenarioConfiguration();
            frm.ShowDialog();

            if (frm.IsModified && btnTabScenari.Checked)
                LoadScenarios(scrlcGestioneZone.Width - 30);

            frm.Close();
            frm.Dispose();

            _ignoreInsertingCard = false;
        }

        // ( Tipo, Claesse della variabile e.Value1 () ) gestisceNA i numeri
        private void SordInteger(ref CustomColumnSortEventArgs e)
        {
            try
            {
                // Handled is set before any parsing. If ToString throws on a null value, the grid
                // still takes this comparison as handled, with whatever Result e already holds.
                e.Handled = true;
                int Numero_1, Numero_2;

                if (int.TryParse(e.Value1.ToString(), out Numero_1))
                {
                    if (int.TryParse(e.Value2.ToString(), out Numero_2))
                    {
                        if (Numero_1 == Numero_2)
                            e.Result = 0;
                        else if (Numero_1 < Numero_2)
                            e.Result = -1;
                        else
                            e.Result = 1;
                    }
                    else
                        e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                }
                else if (int.TryParse(e.Value2.ToString(), out Numero_2))
                    e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                else
                    e.Result = 0;

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        //Se passo  Object (Tipo, classe della variabile e.Value1 (i due valori  usati per l'Ordinamento) gestisce le date)
        private void SordDatetime(ref CustomColumnSortEventArgs e)
        {
            try
            {
                DateTime Numero_1; Numero_1 = new DateTime();
                DateTime Numero_2; Numero_2 = new DateTime();

                e.Handled = true;

                if (DateTime.TryParse(e.Value1.ToString(), out Numero_1))
                {
                    if (DateTime.TryParse(e.Value2.ToString(), out Numero_2))
                    {
                        if (DateTime.Compare(Numero_1, Numero_2) == 0)
                            e.Result = 0;
                        else if (DateTime.Compare(Numero_1, Numero_2) < 0)
                            e.Result = -1;
                        else
                            e.Result = 1;
                    }
                    else
                        e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? -1 : 1;
                }
                else if (DateTime.TryParse(e.Value2.ToString(), out Numero_2))
                    e.Result = (e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending) ? 1 : -1;
                else
                    e.Result = 0;

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Opens the card programmer utilities dialog, with _ignoreInsertingCard raised while it is
        /// open.
        /// </summary>
        private void btnCardProgrammerUtilities_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            _ignoreInsertingCard = true;

            CardProgrammerUtilities frm = new CardProgrammerUtilities();
            frm.ShowDialog();

            frm.Close();
            frm.Dispose();

            _ignoreInsertingCard = false;
        }

        /// <summary>
        /// Gestione cambio colore di sfondo ed intestazioni in base alle stanze/appartamenti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlannerControl_CustomDrawResourceHeader(object sender, CustomDrawObjectEventArgs e)
        {
            try
            {
                // The "as" cast gives null for any other object type. Reading header then throws,
                // and the catch logs it.
                ResourceHeader header = e.ObjectInfo as ResourceHeader;
                DevExpress.Utils.AppearanceObject appearance = header.Appearance.HeaderCaption;
                // Drawing is skipped for empty bounds, but Handled is still set below, so the
                // default drawing is suppressed for those headers too.
                if (e.Bounds.Height > 0 && e.Bounds.Width > 0)
                {
                    string caption = header.Caption;
                    // Effettuo il disegno di default per avere come 
                    // sfondo le intestazioni di default (es.XP)
                    header.Caption = string.Empty;
                    e.DrawDefault();
                    header.Caption = caption;

                    //Determino il fondo e testo dell'intestazione 
                    Rectangle captionBounds = Rectangle.Inflate(e.Bounds, -2, -2);
                    
                    // Determino le impostazioni come testo al centro ecc...
                    StringFormat stringFormat = appearance.TextOptions.GetStringFormat(DevExpress.Utils.TextOptions.DefaultOptionsCenteredWithEllipsis);
                    
                    e.Cache.DrawString
                        (header.Caption, appearance.Font, new SolidBrush(Color.FromArgb(0, 18, 96)), captionBounds, stringFormat);
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Changes the logged user's password through three input boxes. The MD5 hash of the typed
        /// old password must match the stored value, the new password must be 4 to 20 characters
        /// long, and the confirmation must match exactly. For example, "abc" is rejected for being
        /// too short. An empty old password ends the procedure without a message.
        /// </summary>
        private void btnChangeUserPassword_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            try
            {
                // Vecchia Password .........
                InputBox frmInputBox = new InputBox(MultiLang.ml.ml_string(383, "Vecchia Password"), MultiLang.ml.ml_string(892, "Inserisci la Vecchia Password"), true);
                frmInputBox.ShowDialog();

                if (frmInputBox.Confirmation && frmInputBox.Value != "")
                {
                    if (Globals.CurrentUserLogged.Password == BIG.Static.BIG.GetMd5Hash(frmInputBox.Value))
                    {
                        InputBox frmNewInputBox = new InputBox(MultiLang.ml.ml_string(382, "Nuova Password"), MultiLang.ml.ml_string(893, "Inserisci la Nuova Password"), true);
                        frmNewInputBox.ShowDialog();
                        if (frmNewInputBox.Confirmation)
                        {
                            if (frmNewInputBox.Value.Length >= 4 && frmNewInputBox.Value.Length <= 20)
                            {
                                InputBox frmNewPasswordConfirmationInputBox = new InputBox(MultiLang.ml.ml_string(380, "Conferma Nuova Password"), MultiLang.ml.ml_string(894, "Conferma la Nuova Password"), true);
                                frmNewPasswordConfirmationInputBox.ShowDialog();
                                if (frmNewPasswordConfirmationInputBox.Confirmation)
                                {
                                    if (frmNewInputBox.Value == frmNewPasswordConfirmationInputBox.Value)
                                    {
                                        Globals.CurrentUserLogged.Password = BIG.Static.BIG.GetMd5Hash(frmNewPasswordConfirmationInputBox.Value);
                                        // SaveChanges returning false means another user changed
                                        // the account. The user is then reloaded by ID so a second
                                        // attempt starts from current data.
                                        if( !Globals.CurrentUserLogged.SaveChanges( Globals.CurrentUserLogged.Username))
                                        {
                                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(895, "Un altro utente ha modificato lo stesso account...verrà effettuato un aggiornamento dei datiEffettuare nuovamente la procedura di cambio password!"));
                                            List<BIGUserDB> lstUsers = null;
                                            // When the query succeeds, the first returned user
                                            // replaces CurrentUserLogged.
                                            if (Globals.BigQuery.GetUserByWhereClause("ID=" + Globals.CurrentUserLogged.ID.ToString(), out lstUsers, false))
                                                Globals.CurrentUserLogged = lstUsers[0];
                                        }
                                        else
                                        {
                                            System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(896, "Password modificata correttamente!!!"));
                                        }
                                    }
                                    else
                                    {
                                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(897, "La Nuova Password è diversa da quella di conferma. Ripetere la procedura!"));
                                    }
                                }
                                frmNewPasswordConfirmationInputBox.Close();
                                frmNewPasswordConfirmationInputBox.Dispose();
                                frmNewPasswordConfirmationInputBox = null;
                            }
                            else
                            {
                                System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(898, "La Nuova Password deve avere un minimo di 4 caratteri e un massimo di 20 caratteri. Ripetere la procedura!"));
                            }
                        }
                        frmNewInputBox.Close();
                        frmNewInputBox.Dispose();
                        frmNewInputBox = null;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(899, "Vecchia Password ERRATA!!!"));
                    }
                }
                frmInputBox.Close();
                frmInputBox.Dispose();
                frmInputBox = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void btnWCSInfo_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Shows the splash screen as an about box, passing the licence type, the hotel licence
            // and whether this is a client install.
            SplashSceen About = new SplashSceen(true, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            About.ShowDialog();

            About.Close();
            About.Dispose();
        }

        /// <summary>
        /// Prepares the form from the SETTINGS table. It loads the background and top-right images,
        /// reads the default arrival and departure times, the bus monitor flag, the refresh
        /// interval and the zone view preferences, creates the empty customer and card objects and
        /// picks the first gateway of each kind. Application.DoEvents lets the UI repaint between
        /// steps.
        /// </summary>
        private void SetupClient()
        {
            BIGImageDB oImageDB = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            // The image ID is stored as the VALUE of the BackGroundCustomerDetail row, with 0 as
            // the default.
            Globals.BigQuery.GetImageByID(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "BackGroundCustomerDetail", "VALUE", 0, true), out oImageDB);
            if (oImageDB != null)
            {
                pctPersonalImage.Image = oImageDB.Image;
            }
            pctPersonalImage.Properties.ShowMenu = false;
            pctPersonalImage.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            Application.DoEvents();

            // The reference is cleared before the second lookup so that the following null check
            // reflects only the icon query.
            oImageDB = null;
            Globals.BigQuery.GetImageByID(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "MainFormTopRightIcon", "VALUE", 0, true), out oImageDB);
            if (oImageDB != null)
            {
                if (oImageDB.Image != null)
                {
                    pctTopRightIcon.Visible = true;
                    pctTopRightIcon.Image = oImageDB.Image;
                }
                else
                {
                    pctTopRightIcon.Visible = false;
                }
            }
            else
            {
                pctTopRightIcon.Visible = false;
            }
            pctTopRightIcon.Properties.ShowMenu = false;
            // Scales the icon from a 38 pixel base on a 1024x768 form with integer division. A
            // 1920x1080 form gives 38*1920/1024 = 71 by 38*1080/768 = 53.
            pctTopRightIcon.Size = new Size((38 * this.Size.Width) / 1024, (38 * this.Size.Height) / 768);
            // The first X position is stored once in originalX so that later calls do not keep
            // shifting the icon.
            if (originalX == 0)
                originalX = pctTopRightIcon.Location.X;
            // The icon is moved left by however much it grew past 38 pixels, which keeps its right
            // edge in place. At a width of 71 it moves 33 pixels left.
            pctTopRightIcon.Location = new System.Drawing.Point( originalX - (pctTopRightIcon.Width-38), pctTopRightIcon.Location.Y );
            pctTopRightIcon.Properties.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Stretch;
            Application.DoEvents();

            // Arrival defaults to "11:00" and departure to "9:30" when no setting is present.
            Globals.DefaultArrivalTime = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "DefaultArrivalTime", "VALUE", "11:00", true);
            Globals.DefaultDepartureTime = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "DefaultDepartureTime", "VALUE", "9:30", true);

            // A new transponder object is created with its manufacturer set to AssaAbloy.
            Globals.Transponder = new BIGTransponder();
            Globals.Transponder.ManufacturerSystem = ManufacturerSystem.AssaAbloy;
           

            // Bus Monitor 
            if (DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ShowBusMonitor", "VALUE", true, true) == true)
            {
                txtStatus2.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
            }
            else
            {
                txtStatus2.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            }

            Application.DoEvents();

            // Refresh List
            if (_timerRefreshEventsList == null)
                _timerRefreshEventsList = new System.Windows.Forms.Timer();

            // The refresh interval is a per-user setting in seconds with a default of 30. Zero is
            // raised to 1 second before converting to milliseconds, so 30 becomes 30000.
            int timerTick = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "RefreshEventList_Interval", "VALUE", 30, true);
            if (timerTick == 0)
                timerTick = 1;
            _timerRefreshEventsList.Interval = timerTick * 1000;
            // The timer object is reused across calls, but the Tick handler is added again on
            // every call.
            _timerRefreshEventsList.Tick += new System.EventHandler(this.TimerRefreshEventsList_Tick);

            // The timer runs only when Globals.HistoryRefresh is set.
            if (Globals.HistoryRefresh)
                _timerRefreshEventsList.Start();
            else
                _timerRefreshEventsList.Stop();

            // A new empty message queue replaces any earlier one.
            _receivedMessages = new Queue();

            // Load sorting
            if (DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "SortPreferenceInZoneManagement", "VALUE", Globals.SortAscending, true) == Globals.SortAscending)
            {
                btnSortAscending.Checked = true;
            }
            else
            {
                btnSortDescending.Checked = true;
            }
            // Load if show extended or minimal
            if (DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { Globals.CurrentUserLogged.ID.ToString() }, "NAME", "ShowExtendedInZoneManagement", "VALUE", Globals.HideExtended, true) == Globals.ShowExtended)
            {
                btnExtended.Checked = true;
            }
            else
            {
                btnExtended.Checked = false;
            }

            Application.DoEvents();

            // The flag is raised, and new empty customer and card objects are created for the
            // handlers above to fill and save.
            _loadSettingsPlannerAndGrid = true;
            CustomerLoaded = new BIG.Database.Classes.BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            CardLoaded = new BIG.Database.Classes.BIGCardDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

            // Recupero gateway di tipo FALCON(GW Interfaccia Stazione)
            List<BIGGatewayDB> lstGateways = null;
            if (Globals.BigQuery.GetGatewaysByKind(GatewayKind.KNX, out lstGateways))
            {
                Globals.CurrentFalconGatewayID = lstGateways[0].ID;
                Globals.CurrentFalconGatewayDescription = lstGateways[0].Description;
                Globals.CurrentFalconGatewayInstanceGuid = lstGateways[0].InstanceGUID;
            }

            // The AssaAbloy gateway values are taken from the first entry in the same way as the
            // KNX ones.
            if (Globals.BigQuery.GetGatewaysByKind(GatewayKind.AssaAbloy, out lstGateways))
            {
                Globals.CurrentAssaAbloyVingCardGatewayID = lstGateways[0].ID;
                Globals.CurrentAssaAbloyVingCardGatewayDescription = lstGateways[0].Description;
                Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid = lstGateways[0].InstanceGUID;
            }

            // The Salto gateway is looked up last, again taking the first entry.
            if (Globals.BigQuery.GetGatewaysByKind(GatewayKind.Salto, out lstGateways ))
            {
                Globals.CurrentSaltoGatewayID = lstGateways[0].ID;
                Globals.CurrentSaltoGatewayDescription = lstGateways[0].Description;
                Globals.CurrentSaltoGatewayInstanceGuid = lstGateways[0].InstanceGUID;
            }
        }
    }
}
