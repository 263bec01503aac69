/*
 * Drives two screens of the main form: the customer details panel and the check-in list of cards
 * still waiting to be written. Leaving the surname lookup either creates and saves a new customer
 * record or saves the one already loaded, using the shared _anotherFunctionRun flag to mark the
 * work as in progress. The check-in button rebuilds the shared grdGeneralGridControl with
 * LoadSettingsCheckIn and then fills it with LoadCustomerCheckIn. That order matters because the
 * settings step makes the check-in view the MainView, and both the load and
 * CheckButtonEnableForCardActivation test for it before enabling buttons. _loadingCustomerCheckIn
 * is held for the whole load, and the check-in button ignores clicks while it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BIG.Database;
using BIG.Database.Classes;
using DevExpress;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Data;
using BIG.Static.Enum;



namespace Melveto.WCS.Package
{
    public partial class MainForm
    {

        #region "Functions New Customer"


        /// <summary>
        /// Permette di caricare i dati del cliente indicato nel campo Cognome.
        /// </summary>
        private void lueSurname_Leave(object sender, EventArgs e)
        {
            try
            {
                // The whole handler runs only while the lookup editor is shown; when it is hidden,
                // leaving it does nothing and no flag is touched.
                if (lueSurname.Visible)
                {
                    // Three cases follow: the flag is free and a surname is typed (create or
                    // save), the flag is already held but a surname is typed (save only), or the
                    // surname is empty (warn and refocus).
                    if (!_anotherFunctionRun && lueSurname.Text != "")
                    {
                        Globals.BigLogger.Log(1, "CUSTOMERS starting lueSurname_Leave...");
                        // Set before any work, so code that checks the flag while the steps below
                        // run sees this routine as in progress.
                        _anotherFunctionRun = true;

                        #region New Customer With Surname
                        // For example, CustomerLoaded.ID 0 always takes this branch; ID 12 with
                        // surname "Rossi" and typed "Rossi" goes to the save-only else; ID 12
                        // "Rossi" with typed "Bianchi" creates a new record here.
                        if (CustomerLoaded.ID < 1 || CustomerLoaded.Surname != lueSurname.Text)
                        {
                            // A fresh record replaces the loaded one; its ID is read back at the
                            // end of this block, after SaveCustomerStaffDetails, to select it in
                            // the lookup.
                            CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            txtTitle.Text = string.Empty;
                            txtName.Text = string.Empty;
                            txtAddress.Text = string.Empty;
                            txtCompanyFunction.Text = string.Empty;
                            txtCity.Text = string.Empty;
                            txtCap.Text = string.Empty;
                            txtProvince.Text = string.Empty;

                            // Each field-type button handler is called with null event args before
                            // its text box is emptied; EmptyCustomerStaffFields repeats the same
                            // pairing, so a change to one field set belongs in both.
                            btnTelephone_ItemClick(sender, null);
                            txtTelephone.Text = string.Empty;
                            btnMobilePhone_ItemClick(sender, null);
                            txtMobilePhone.Text = string.Empty;
                            btnFax_ItemClick(sender, null);
                            txtFax.Text = string.Empty;
                            btnEmail_ItemClick(sender, null);
                            txtEmail.Text = string.Empty;

                            btnIdentityCard_ItemClick(sender, null);
                            txtNDocument.Text = string.Empty;
                            btnFiscal_ItemClick(sender, null);
                            txtVatFiscal.Text = string.Empty;
                            txtNationality.Text = string.Empty;

                            txtNotes.Text = string.Empty;
                            pctPhoto.Image = null;

                            // The booked-room grid and card view are reloaded for the new record,
                            // with -1 passed to LoadCustomerCard.
                            LoadSettingsgrdRoomBooked();
                            LoadCustomerRoomBooked();
                            LoadCustomerCard(-1);
                            // The icon is read from the Icons folder under the startup path on
                            // every call; if the file is missing, FromFile throws, the catch
                            // clears the flag, and the save below is skipped.
                            grpCustomerStaff.CaptionImage = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Client_In.png"));
                            grpCustomerStaff.Text = MultiLang.ml.ml_string(323, "Cliente");

                            Globals.BigLogger.Log(1, "CUSTOMERS starting SaveCustomerStaffDetails...");
                            // Saving happens before the record is added to Customers and before
                            // its ID is pushed into the lookup below.
                            SaveCustomerStaffDetails();
                            Globals.BigLogger.Log(1, "CUSTOMERS SavedCustomerStaffDEtails...");

                            // Customers receives the same CustomerLoaded reference and is then
                            // re-sorted with the element type's own ordering.
                            Customers.Add(CustomerLoaded);
                            Customers.Sort();
                            Globals.BigLogger.Log(1, "CUSTOMERS Sorted CustomerStaffDEtails...");

                            // Text is assigned after EditValue, so the displayed text ends as the
                            // saved surname whatever the EditValue assignment displayed.
                            this.lueSurname.EditValue = CustomerLoaded.ID;
                            this.lueSurname.Text = CustomerLoaded.Surname;
                        }
                        else
                        {
                            // Reached when the loaded customer has an ID of 1 or more and the same
                            // surname: only the existing record is saved, and no fields are
                            // cleared.
                            Globals.BigLogger.Log(1, "CUSTOMERS starting SaveCustomerStaffDetails...");
                            SaveCustomerStaffDetails();
                        }
                        #endregion

                        // In both branches the plain surname box mirrors the lookup text before
                        // the surname buttons are hidden.
                        this.txtSurname.Text = lueSurname.Text;
                        ShowSurnameButtons(false);

                        // The flag is cleared here on the normal path, and in the catch below
                        // if an exception is thrown after it was set.
                        _anotherFunctionRun = false;
                    }
                    else if (lueSurname.Text != "")
                    {
                        // Reached when another routine already holds _anotherFunctionRun: the
                        // details are saved first, then the flag is set and cleared around the
                        // copy, so it is false when this branch ends.
                        SaveCustomerStaffDetails();
                        _anotherFunctionRun = true;
                        this.txtSurname.Text = lueSurname.Text;

                        ShowSurnameButtons(false);

                        _anotherFunctionRun = false;
                    }
                    else
                    {
                        // Empty surname: a warning is shown, ItemIndex -1 clears the lookup
                        // selection, and focus is sent back for input.
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        lueSurname.ItemIndex = -1;
                        // Picks the focus target: the lookup, with its popup closed, if it is
                        // still shown, otherwise the plain surname box.
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reset here so a failure after the flag was set does not leave it held and send
                // later calls to the save-only branch.
                _anotherFunctionRun = false;
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Clears every customer field, including the surname lookup text, and hides
        /// lblCISALockAccesses. Unlike the new-customer branch of lueSurname_Leave, it creates no
        /// record and reloads or saves nothing. sender is forwarded to each field button handler.
        /// </summary>
        private void EmptyCustomerStaffFields(object sender)
        {

            txtTitle.Text = string.Empty;
            lueSurname.Text = string.Empty;
            txtName.Text = string.Empty;
            txtAddress.Text = string.Empty;
            txtCity.Text = string.Empty;
            txtCap.Text = string.Empty;
            txtProvince.Text = string.Empty;
            txtCompanyFunction.Text = string.Empty;

            // Same handler-then-clear pairing as in lueSurname_Leave, again with null event args.
            btnTelephone_ItemClick(sender, null);
            txtTelephone.Text = string.Empty;
            btnMobilePhone_ItemClick(sender, null);
            txtMobilePhone.Text = string.Empty;
            btnFax_ItemClick(sender, null);
            txtFax.Text = string.Empty;
            btnEmail_ItemClick(sender, null);
            txtEmail.Text = string.Empty;

            btnIdentityCard_ItemClick(sender, null);
            txtNDocument.Text = string.Empty;
            btnFiscal_ItemClick(sender, null);
            txtVatFiscal.Text = string.Empty;
            txtNationality.Text = string.Empty;

            txtNotes.Text = string.Empty;
            pctPhoto.Image = null;
            // This label is hidden here but not in lueSurname_Leave's clearing block.
            lblCISALockAccesses.Visible = false;
        }
        #endregion

        #region "Function Check-In"


        private void btnCheckIn_Click(object sender, EventArgs e)
        {
            // Hidden before the guard, so it is hidden even when the click is ignored.
            btnDeleteSelectedArchivedRows.Visible = false;

            // _loadingCustomerCheckIn is true only while LoadCustomerCheckIn runs; that method
            // calls Application.DoEvents, so a click can arrive during the load and is dropped
            // here.
            if (_loadingCustomerCheckIn)
                return;

            try
            {
                // The wait form is shown first; the finally closes it through CloseFormWaiting on
                // every exit from the try, including exceptions.
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessagePleaseWait, ConstantsTranslatable.MessagePleaseWait);
                // Both groups collapse to the height of their header buttons, leaving only the
                // buttons visible.
                grpPrenotazioni.Size = new System.Drawing.Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                grpClienti.Size = new System.Drawing.Size(grpClienti.Width, btnClienti.Height);

                btnNewCustomerWriteCard.Enabled = true;
                btnNewCustomerWriteCard.Visible = true;
                this.btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Write_card.png"));
                this.btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(737, "Attiva Tessera");

                btnBacktoStaffDetail.Visible = true;
                btnPrintList.Visible = false;
                btnBacktoStaffDetail.Enabled = true;
                this.btnBacktoStaffDetail.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Details_card.png"));
                this.btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(739, "Dettaglio Card");

                // Lets the form repaint the button and caption changes before the grid is rebuilt
                // and loaded.
                Application.DoEvents();

                pnCustomerStaffDetails.Visible = false;
                btnCheckIn.Checked = true;
                grpGestioneZone.Visible = false;
                grpVistaDettaglioCamera.Visible = false;
                grpPlanner.Visible = false;

                this.grpGrid.CaptionImage = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Checkinlist.png"));
                this.grpGrid.Text = MultiLang.ml.ml_string(738, "Tessere per il Check-In");

                grpGrid.Visible = true;
                // Order matters: LoadSettingsCheckIn makes grdCustomerCheckInGridView the
                // MainView, which LoadCustomerCheckIn tests when deciding the buttons. The empty
                // string adds no extra filter to the query.
                LoadSettingsCheckIn();
                LoadCustomerCheckIn("");
                // Export is offered only when the load produced rows; RowCount is 0 when the query
                // returned none and the data source was left null.
                if (grdCustomerCheckInGridView.RowCount > 0)
                {
                    btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                    this.btnPrintList.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                    btnPrintList.Enabled = true;
                    btnPrintList.Visible = true;
                }
                else
                {
                    btnPrintList.Visible = false;
                }

                clientPanel.Visible = true;
                pnClearLeft.Visible = false;


            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                CloseFormWaiting();
            }
        }

        /// <summary>
        /// Permette di caricare i dati dei clienti ancora da attivare.
        /// </summary>
        private void LoadCustomerCheckIn(string SearchSQLString)
        {
            // Set first; the finally clears it, so it is false after return even when the query
            // throws.
            _loadingCustomerCheckIn = true;
            // The connection is opened later inside the try; the finally closes it if it is not
            // already Closed.
            SqlConnection SqlCon = new SqlConnection();
            SqlCommand SqlCmd;
            SqlDataReader SqlDataReader = null;

            SqlCon.ConnectionString = Globals.BigQuery.ConnectionString;
            SqlCmd = new SqlCommand();
            SqlCmd.Connection = SqlCon;
            SqlCmd.CommandType = CommandType.Text;
            List<CustomerCheckIn> WorkList = new List<CustomerCheckIn>();
            try
            {
                // BeginUpdate is matched by EndUpdate in the finally. Detaching the data source
                // first leaves the grid empty if the query fails.
                grdGeneralGridControl.BeginUpdate();
                grdGeneralGridControl.DataSource = null;
                Application.DoEvents();

                SqlCon.Open();

                string InvisibleIdEnvString = "";
                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    // InvisibleIdEnvs is inserted verbatim into the NOT IN list, so it must hold
                    // comma-separated IDs. The clause lands in the join condition of the access
                    // subquery, so hidden environments drop out of each card's room list. A card
                    // whose rooms are all hidden then has an empty list and is filtered out.
                    InvisibleIdEnvString = "AND ENVIRONMENT.ID NOT IN (" + Globals.InvisibleIdEnvs + ") ";
                }

                // The CASE maps stored states 0 and 2 to 2 and any other to 1, the values the
                // image combo in LoadSettingsCheckIn draws. STUFF(...,1,2,'') removes the leading
                // ", " that FOR XML PATH concatenation leaves: rooms 101 and 102 give ", 101,
                // 102", then "101, 102". SearchSQLString is appended raw after the last condition,
                // so a non-empty value must continue the WHERE clause, for example starting with
                // AND.
                SqlCmd.CommandText = "SELECT ISNULL(CUSTOMERS_STAFF.TITLE,'') AS Title,ISNULL(CUSTOMERS_STAFF.SURNAME,'') As Surname,ISNULL(CUSTOMERS_STAFF.[NAME],'') AS Name,CARDS.ID AS IDCard,CARDS.CARD_IDENTIFICATION AS NCard,CASE CARDS.[STATE] WHEN 0 THEN 2 WHEN 2 THEN 2 ELSE 1 END as StateCard, ISNULL(tAccesses.ACCESSES,'') As Accesses FROM CUSTOMERS_STAFF INNER JOIN CARDS ON CUSTOMERS_STAFF.ID = CARDS.ID_CUSTOMER INNER JOIN (SELECT ID_CARD, ACCESSES = STUFF((SELECT ', ' + N_ROOM FROM CARD_ENVIRONMENT t1 INNER JOIN ENVIRONMENT ON ENVIRONMENT.ID = t1.ID_ENVIRONMENT " + InvisibleIdEnvString + "WHERE VALID = 1 AND  t1.ID_CARD = t2.ID_CARD FOR XML PATH('')), 1, 2, '') from CARD_ENVIRONMENT t2 GROUP BY ID_CARD) tAccesses ON tAccesses.ID_CARD=CARDS.ID WHERE CARDS.VALID=1 AND CARDS.BUS_WRITTEN=0 AND (CARDS.[STATE]=" + ((int)CardState.NotRegistered).ToString() + " OR CARDS.[STATE]=" + ((int)CardState.Registered).ToString() + ") AND CUSTOMERS_STAFF.ID_TYPE=" + ((int)CustomerStaffTypeID.Customer).ToString() + " AND ISNULL(tAccesses.ACCESSES,'')<>'' " + SearchSQLString;

                SqlDataReader = SqlCmd.ExecuteReader();
                if (SqlDataReader.HasRows)
                {
                    while (SqlDataReader.Read())
                    {
                        // Keeps only rows with a non-empty access list, the same condition the
                        // query's WHERE already applies.
                        if (Convert.ToString(SqlDataReader["Accesses"]).Length > 0)
                        {
                            // Each CustomerCheckIn is built from the reader's current row.
                            WorkList.Add(new CustomerCheckIn(ref SqlDataReader));
                        }
                    }
                    // Sorted with the element type's own comparison. The data source is assigned
                    // only inside this block, so with no rows it stays null.
                    WorkList.Sort();
                    grdGeneralGridControl.DataSource = WorkList;
                }
                SqlDataReader.Close();
                SqlCon.Close();
                // Remove then add keeps a single subscription; without the removal, each reload
                // would add one more handler call per row change.
                grdCustomerCheckInGridView.FocusedRowChanged -= grdCustomerCheckInGridView_FocusedRowChanged;
                grdCustomerCheckInGridView.FocusedRowChanged += grdCustomerCheckInGridView_FocusedRowChanged;

                // Both buttons are disabled only when the check-in view is the main view and is
                // empty; otherwise CheckButtonEnableForCardActivation decides, and it also
                // disables both when another view is the main view.
                if (grdCustomerCheckInGridView.RowCount == 0 && grdGeneralGridControl.MainView == (DevExpress.XtraGrid.Views.Base.BaseView)grdCustomerCheckInGridView)
                {
                    btnNewCustomerWriteCard.Enabled = false;
                    btnBacktoStaffDetail.Enabled = false;
                }
                else
                {
                    CheckButtonEnableForCardActivation();
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // On the normal path the reader and connection were already closed above; closing
                // a closed reader again has no effect, and the connection is closed only if still
                // open.
                if (SqlDataReader != null)
                    SqlDataReader.Close();
                if (SqlCon != null)
                    if (SqlCon.State != ConnectionState.Closed)
                        SqlCon.Close();
                grdGeneralGridControl.EndUpdate();
                // Cleared last, after EndUpdate, so btnCheckIn_Click stays blocked until the grid
                // is fully released.
                _loadingCustomerCheckIn = false;
            }
        }

        /// <summary>
        /// Permette di abilitare il pulsante per l'attivazione della Card relativa al cliente selezionato.
        /// </summary>
        private void CheckButtonEnableForCardActivation()
        {
            // A non-negative FocusedRowHandle is a data row; with no focused row, or with another
            // view as the main view, both buttons are disabled.
            if (grdGeneralGridControl.MainView == (DevExpress.XtraGrid.Views.Base.BaseView)grdCustomerCheckInGridView && grdCustomerCheckInGridView.FocusedRowHandle > -1)
            {
                BIGCardDB CardSelected = new BIGCardDB();
                // The card ID is read through the hidden CardID column. If no card is found, the
                // write button keeps its previous Enabled state while the back button is still
                // enabled.
                if (Globals.BigQuery.GetCardByIDCard(Convert.ToInt32(grdCustomerCheckInGridView.GetFocusedRowCellValue(grdCustomerCheckIn_Col_Guid)), out CardSelected))
                {
                    // Whether the card may be written is decided entirely by CardCanBeWritable.
                    btnNewCustomerWriteCard.Enabled = CardCanBeWritable(CardSelected);
                }

                btnBacktoStaffDetail.Enabled = true;
            }
            else
            {
                btnNewCustomerWriteCard.Enabled = false;
                btnBacktoStaffDetail.Enabled = false;
            }
        }

        private void grdCustomerCheckInGridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // Exceptions from the card lookup are logged rather than raised out of the grid's
                // event.
                CheckButtonEnableForCardActivation();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Permette di effettuare le impostazioni della griglia Check-In.
        /// </summary>
        private void LoadSettingsCheckIn()
        {
            try
            {
                // All eleven views sharing grdGeneralGridControl lose their columns, so none keeps
                // stale columns once the check-in view takes over.
                grdCustomerActiveGridView.Columns.Clear();
                grdCustomerNotActiveGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Clear();
                grdStaffNotActiveGridView.Columns.Clear();
                grdStaffActiveGridView.Columns.Clear();
                grdStaffWorkGridView.Columns.Clear();
                grdEventsListOpenDoorGridView.Columns.Clear();
                grdActiveAlarmMessageGridView.Columns.Clear();
                grdNotActiveAlarmMessageGridView.Columns.Clear();
                grdEventsListCommandsGridView.Columns.Clear();
                grdEventsListLoginGridView.Columns.Clear();

                // Six columns are created anew on each call. The CardID column
                // grdCustomerCheckIn_Col_Guid is a field reused across calls because
                // CheckButtonEnableForCardActivation reads the focused card ID through it.
                GridColumn grdCustomerCheckIn_Col_SigSigra = new GridColumn();
                GridColumn grdCustomerCheckIn_Col_Name = new GridColumn();
                GridColumn grdCustomerCheckIn_Col_Surame = new GridColumn();
                GridColumn grdCustomerCheckIn_Col_StateCard = new GridColumn();
                GridColumn grdCustomerCheckIn_Col_NCard = new GridColumn();
                GridColumn grdCustomerCheckIn_Col_Accesses = new GridColumn();

                //------------------ GridView dei Customer Check-In -----------                  
                grdCustomerCheckInGridView.RowHeight = 30;
                grdCustomerCheckInGridView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                grdCustomerCheckInGridView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;

                grdCustomerCheckInGridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
                grdCustomerCheckInGridView.OptionsMenu.EnableColumnMenu = false;
                grdCustomerCheckInGridView.OptionsMenu.EnableFooterMenu = false;
                grdCustomerCheckInGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdCustomerCheckInGridView.OptionsCustomization.AllowColumnMoving = false;
                grdCustomerCheckInGridView.OptionsCustomization.AllowFilter = false;
                grdCustomerCheckInGridView.OptionsCustomization.AllowGroup = false;
                grdCustomerCheckInGridView.OptionsCustomization.AllowQuickHideColumns = false;
                grdCustomerCheckInGridView.ClearSorting();
                grdGeneralGridControl.EmbeddedNavigator.Name = String.Empty;

                // The main view is switched here, before LoadCustomerCheckIn binds data, which its
                // button checks rely on.
                grdGeneralGridControl.MainView = grdCustomerCheckInGridView;
                grdCustomerCheckInGridView.OptionsView.ShowIndicator = false;
                grdCustomerCheckInGridView.OptionsView.ShowGroupPanel = false;
                grdCustomerCheckInGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
                grdCustomerCheckInGridView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(181, 195, 225);
                grdCustomerCheckInGridView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCheckInGridView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCheckInGridView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCheckInGridView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCheckInGridView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCheckInGridView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCheckInGridView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCheckInGridView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCheckInGridView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdCustomerCheckInGridView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdCustomerCheckInGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdCustomerCheckInGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;                                  
                grdGeneralGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdCustomerCheckInGridView });
                grdCustomerCheckInGridView.GridControl = grdGeneralGridControl;

                grdCustomerCheckInGridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                grdCustomerCheckInGridView.Name = "grdCustomerCheckInView";
                grdCustomerCheckInGridView.Images = GeneralGridImagesCollection;

                // FieldName binds to the CustomerCheckIn member of that name; the column has no
                // caption because it stays hidden.
                grdCustomerCheckIn_Col_Guid.FieldName = "CardID";
                grdCustomerCheckIn_Col_Guid.Name = "grdCustomerCheckIn_Col_Guid";
                grdCustomerCheckIn_Col_Guid.Visible = false;
                grdCustomerCheckIn_Col_Guid.VisibleIndex = 0;
                grdCustomerCheckIn_Col_Guid.Width = 20;
                grdCustomerCheckIn_Col_Guid.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_Guid.OptionsFilter.AllowFilter = false;

                grdCustomerCheckIn_Col_SigSigra.Caption = MultiLang.ml.ml_string(810, "Sig./Sig.ra");
                grdCustomerCheckIn_Col_SigSigra.FieldName = "CustomerTitle";
                grdCustomerCheckIn_Col_SigSigra.Name = "grdCustomerCheckIn_Col_SigSigra";
                grdCustomerCheckIn_Col_SigSigra.Visible = true;
                // VisibleIndex sets the on-screen order: card number 1, state 2, title 3, surname
                // 4, name 5, accesses 6.
                grdCustomerCheckIn_Col_SigSigra.VisibleIndex = 3;
                grdCustomerCheckIn_Col_SigSigra.Width = 20;
                grdCustomerCheckIn_Col_SigSigra.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_SigSigra.OptionsFilter.AllowFilter = false;

                grdCustomerCheckIn_Col_Surame.Caption = MultiLang.ml.ml_string(341, "Cognome");
                grdCustomerCheckIn_Col_Surame.FieldName = "CustomerSurname";
                grdCustomerCheckIn_Col_Surame.Name = "grdCustomerCheckIn_Col_Surame";
                grdCustomerCheckIn_Col_Surame.Visible = true;
                grdCustomerCheckIn_Col_Surame.VisibleIndex = 4;
                grdCustomerCheckIn_Col_Surame.Width = 40;
                grdCustomerCheckIn_Col_Surame.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_Surame.OptionsFilter.AllowFilter = false;

                grdCustomerCheckIn_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
                grdCustomerCheckIn_Col_Name.FieldName = "CustomerName";
                grdCustomerCheckIn_Col_Name.Name = "grdCustomerCheckIn_Col_Name";
                grdCustomerCheckIn_Col_Name.Visible = true;
                grdCustomerCheckIn_Col_Name.VisibleIndex = 5;
                grdCustomerCheckIn_Col_Name.Width = 40;
                grdCustomerCheckIn_Col_Name.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_Name.OptionsFilter.AllowFilter = false;

                grdCustomerCheckIn_Col_NCard.Caption = MultiLang.ml.ml_string(825, "N° Card");
                grdCustomerCheckIn_Col_NCard.FieldName = "CardIdentification";
                grdCustomerCheckIn_Col_NCard.Name = "grdCustomerCheckIn_Col_NCard";
                grdCustomerCheckIn_Col_NCard.Visible = true;
                grdCustomerCheckIn_Col_NCard.VisibleIndex = 1;
                grdCustomerCheckIn_Col_NCard.Width = 20;
                grdCustomerCheckIn_Col_NCard.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_NCard.OptionsFilter.AllowFilter = false;

                grdCustomerCheckIn_Col_StateCard.Caption = string.Empty;
                grdCustomerCheckIn_Col_StateCard.ImageOptions.ImageIndex = 3;
                grdCustomerCheckIn_Col_StateCard.ImageOptions.ImageAlignment = System.Drawing.StringAlignment.Center;
                grdCustomerCheckIn_Col_StateCard.FieldName = "CardState";
                grdCustomerCheckIn_Col_StateCard.Name = "grdCustomerCheckIn_Col_StateCard";
                grdCustomerCheckIn_Col_StateCard.Visible = true;
                grdCustomerCheckIn_Col_StateCard.VisibleIndex = 2;
                grdCustomerCheckIn_Col_StateCard.Width = 20;
                grdCustomerCheckIn_Col_StateCard.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_StateCard.OptionsFilter.AllowFilter = false;
                grdCustomerCheckIn_Col_StateCard.OptionsColumn.AllowFocus = false;
                grdCustomerCheckIn_Col_StateCard.OptionsColumn.ShowCaption = false;

                grdCustomerCheckIn_Col_Accesses.Caption = MultiLang.ml.ml_string(826, "Accessi");
                grdCustomerCheckIn_Col_Accesses.FieldName = "Accesses";
                grdCustomerCheckIn_Col_Accesses.Name = "grdCustomerCheckIn_Col_Accesses";
                grdCustomerCheckIn_Col_Accesses.Visible = true;
                grdCustomerCheckIn_Col_Accesses.VisibleIndex = 6;
                grdCustomerCheckIn_Col_Accesses.Width = 60;
                grdCustomerCheckIn_Col_Accesses.OptionsColumn.AllowEdit = false;
                grdCustomerCheckIn_Col_Accesses.OptionsFilter.AllowFilter = false;

                // The Add order fixes the Columns indices, with 0 for the CardID column and 2 for
                // the state column. The code below uses those indices, so reordering these calls
                // would hide or re-edit the wrong column.
                grdCustomerCheckInGridView.Columns.Clear();
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_Guid);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_NCard);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_StateCard);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_SigSigra);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_Surame);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_Name);
                grdCustomerCheckInGridView.Columns.Add(grdCustomerCheckIn_Col_Accesses);
                    
                grdCustomerCheckInGridView.Columns[0].Visible = false;

                // The state column gets a read-only image combo with no dropdown and no button, so
                // it only shows an icon.
                DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox riicboCardState = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
                riicboCardState.SmallImages = GeneralGridImagesCollection;
                riicboCardState.ShowDropDown = DevExpress.XtraEditors.Controls.ShowDropDown.Never;
                riicboCardState.ReadOnly = true;
                riicboCardState.Buttons[0].Visible = false;

                // Value 1 shows "Prg" with image index 3 and value 2 shows "NotPrg" with image
                // index 4 from GeneralGridImagesCollection. These match the 1 and 2 produced by
                // the StateCard CASE in the query.
                riicboCardState.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Prg", 1, 3));
                riicboCardState.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("NotPrg", 2, 4));
                riicboCardState.GlyphAlignment = DevExpress.Utils.HorzAlignment.Center;

                grdCustomerCheckInGridView.Columns[2].ColumnEdit = riicboCardState;

                // Remove then add keeps exactly one double-click subscription however often the
                // settings are reloaded.
                grdCustomerCheckInGridView.DoubleClick -= grdCustomerCheckInView_DoubleClick;
                grdCustomerCheckInGridView.DoubleClick += grdCustomerCheckInView_DoubleClick;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

        }

        #endregion


    }
}
