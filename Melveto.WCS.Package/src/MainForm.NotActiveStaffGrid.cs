/*
 * Builds and drives the staff list shown in the shared general grid, and opens a person's detail
 * panel from that list or from the active-staff grid. LoadSettingsStaffNotActiveList makes
 * grdStaffNotActiveGridView the grid's main view and sets its columns, its header checkbox and its
 * event handlers. LoadStaffNotActiveList fills listStaff from one SQL query and binds it to the
 * grid. It only sets the data source, so the columns and handlers that apply are the ones the
 * settings method installed. listStaff, selectedAllNotActiveStaff and
 * btnDeleteSelectedArchivedRows stay in step: the header checkbox is checked only when every row's
 * ToDelete is true, and the delete button is enabled whenever at least one row is marked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;


using BIG;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;

using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTreeList;
using DevExpress.XtraScheduler;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraEditors;
using DevExpress.LookAndFeel;
using DevExpress.XtraTreeList.Nodes;

using Greatis.FormDesigner;

using SortOrder = System.Windows.Forms.SortOrder;
using Application = System.Windows.Forms.Application;
using WCSStyle = WCS.Globals.WCSStyle;


namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
    {
        #region Staff Methods
        /// <summary>
        /// SearchSQLString is added as raw SQL right after the subquery's type condition, so it
        /// must be empty or a fragment that continues the WHERE clause, such as one starting with
        /// AND.
        /// </summary>
        private void LoadStaffNotActiveList(string SearchSQLString)
        {
            try
            {
                // The list is cleared first, so if building or running the query throws before new
                // data arrives, the finally block can still bind this list, possibly empty.
                listStaff.Clear();

                // The cards join puts VALID = 1 in the ON clause rather than in WHERE, so staff
                // with no valid card still appear. COUNT of the card ID skips the NULLs from such
                // rows. For example, a person with two valid cards and one invalid card gets
                // NCards 2, and a person with none gets 0.
                string strSQL = "SELECT [CUSTOMERS_STAFF].[ID],[CUSTOMERS_STAFF].[USERNAME] as GROUPNAME, id_group,[CUSTOMERS_STAFF].[USERNAME],[CUSTOMERS_STAFF].TITLE, [CUSTOMERS_STAFF].[id_creator_user],[CUSTOMERS_STAFF].[TIMESTAMP],[ID_TYPE],[SURNAME],[NAME],[CITY],[COMPANY_FUNCTION],COUNT([CARDS].[ID]) AS NCards, " +
                    "[COMPANY_NAME],[OFFICE_NAME],[ASSIGNMENT],[RESERVED_AREA_ACCESS],[BIRTHPLACE],[DATE_OF_BIRTH],[CUSTOMERS_STAFF].[CREATION_DATE],[PLATE1],[PLATE2],STATE_PERSON,[EMAIL_OFFICE],[ID_PHOTO],[EMAIL_2],[PLATE3],[PLATE4],[EMAIL], " +
                    "PHONE_HOME, PHONE_OFFICE,MOBILE_PERSONAL,MOBILE_OFFICE,[PASSWORD],[PASSWORD2],[ID_USER],[PROFESSIONAL_ORDER_1],[PROFESSIONAL_ORDER_1_CITY],[PROFESSIONAL_ORDER_2],[PROFESSIONAL_ORDER_2_CITY],[ACCREDITED_PROFESSIONAL],[TRUSTEE_REGISTER],[SPEAKER],[ASSEMBLY],[IDCOMPANY] FROM CUSTOMERS_STAFF LEFT OUTER JOIN [CARDS] ON [CARDS].[ID_CUSTOMER]=[CUSTOMERS_STAFF].[ID] AND [VALID] = 1 ";

                // The subquery picks the staff IDs once, with DISTINCT, through the environment
                // join. Joining environments in the outer query instead would repeat the card rows
                // and inflate NCards. Its opening parenthesis is closed by one of the two branches
                // below.
                strSQL += "WHERE CUSTOMERS_STAFF.ID IN (SELECT DISTINCT CUSTOMERS_STAFF.ID FROM CUSTOMERS_STAFF " +
                            "LEFT JOIN ENVIRONMENT_CUSTOMERS ON CUSTOMERS_STAFF.ID=ENVIRONMENT_CUSTOMERS.ID_CUSTOMER";

                // Register State - Not Active Data
                strSQL += " WHERE STATE_PERSON='" + EnumToString.CustomerStaffStateAsString(CustomerStaffState.Active) + "'";

                // Staff Type ID - Data
                strSQL += " AND CUSTOMERS_STAFF.ID_TYPE=" + ((int)CustomerStaffTypeID.Staff).ToString();

                // Search Filter - Data
                strSQL += " "+SearchSQLString;

                // InvisibleIdEnvs is a string pasted inside NOT IN (...), so when it is not empty
                // it must be a valid SQL value list. The IS NULL test keeps staff who have no
                // environment row at all.
                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    // This branch adds the environment filter and closes the subquery's
                    // parenthesis in the same string.
                    strSQL += " AND (ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT IS NULL OR ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT NOT IN ("+Globals.InvisibleIdEnvs+")))";
                }
                else
                {
                    // With no hidden environments, only the closing parenthesis of the subquery is
                    // needed.
                    strSQL += ")";
                }

                // COUNT makes this a grouped query, so every non-aggregated column in the SELECT
                // must be listed here. A column added to the SELECT without being added here makes
                // the query fail. GROUPNAME needs no entry because it is an alias of USERNAME.
                strSQL += " GROUP BY [CUSTOMERS_STAFF].[ID],[CUSTOMERS_STAFF].[USERNAME],id_group,[CUSTOMERS_STAFF].TITLE,[CUSTOMERS_STAFF].[id_creator_user],[CUSTOMERS_STAFF].[TIMESTAMP],[ID_TYPE],[SURNAME],[NAME],[CITY],[COMPANY_FUNCTION], " +
                    "[EMAIL_2],[COMPANY_NAME],[EMAIL_OFFICE],[OFFICE_NAME],[ASSIGNMENT],[RESERVED_AREA_ACCESS],STATE_PERSON,[PLATE3],[PLATE4],[BIRTHPLACE],[DATE_OF_BIRTH],[CUSTOMERS_STAFF].[CREATION_DATE],[PLATE1],[PLATE2],[EMAIL],[ID_PHOTO],PHONE_HOME, " +
                    "PHONE_OFFICE,MOBILE_PERSONAL,MOBILE_OFFICE,[PASSWORD],[PASSWORD2],[ID_USER],[PROFESSIONAL_ORDER_1],[PROFESSIONAL_ORDER_1_CITY],[PROFESSIONAL_ORDER_2],[PROFESSIONAL_ORDER_2_CITY],[ACCREDITED_PROFESSIONAL],[TRUSTEE_REGISTER],[SPEAKER],[ASSEMBLY],[IDCOMPANY]";

                strSQL += ";";

                // The out parameter replaces listStaff with the query result. The true flag is
                // passed through as it stands.
                Globals.BigQuery.GetCustomerStaffByQuery(strSQL, out listStaff, true);
            }
            catch (Exception ex)
            {
                // Errors are only logged. The caller gets no signal, and the grid is still rebound
                // below.
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Setting the source to null first makes the grid reload even when listStaff is
                // the same instance it was already bound to.
                grdGeneralGridControl.DataSource = null;
                grdGeneralGridControl.DataSource = listStaff;
            }
        }

        /// <summary>
        /// Must run before the grid is expected to show the staff list, because it swaps in this
        /// view, rebuilds its columns from scratch and rewires its handlers. It is written so that
        /// repeated calls do not stack handlers.
        /// </summary>
        private void LoadSettingsStaffNotActiveList()
        {
            try
            {
                GridColumn column1 = new GridColumn();
                GridColumn column2 = new GridColumn();
                GridColumn column3 = new GridColumn();
                GridColumn column4 = new GridColumn();

                // The card-count and delete columns are created fresh on every call. The ID column
                // is a form field, because the handlers read row IDs through it.
                GridColumn col_Ncards = new GridColumn();
                GridColumn column_Delete = new GridColumn();

                //SETTING CUSTOMER_STAFF VIEW FOR REGISTER NOT ACTIVE STAFF 
                grdStaffNotActiveGridView.RowHeight = 30;
                grdStaffNotActiveGridView.Appearance.VertLine.BackColor = System.Drawing.Color.Black;
                grdStaffNotActiveGridView.Appearance.HorzLine.BackColor = System.Drawing.Color.Black;
                grdStaffNotActiveGridView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                //settings General Options
                grdStaffNotActiveGridView.OptionsMenu.EnableColumnMenu = false;
                grdStaffNotActiveGridView.OptionsMenu.EnableFooterMenu = false;
                grdStaffNotActiveGridView.OptionsMenu.EnableGroupPanelMenu = false;
                grdStaffNotActiveGridView.OptionsCustomization.AllowColumnMoving = false;
                grdStaffNotActiveGridView.OptionsCustomization.AllowFilter = false;
                grdStaffNotActiveGridView.OptionsCustomization.AllowGroup = false;
                grdStaffNotActiveGridView.OptionsCustomization.AllowQuickHideColumns = false;
                grdStaffNotActiveGridView.ClearSorting();
                grdGeneralGridControl.EmbeddedNavigator.Name = string.Empty;
                // The grid control is shared by several views. Making this one the main view
                // decides which column set and which handlers the bound list uses.
                grdGeneralGridControl.MainView = grdStaffNotActiveGridView;

                // Columns are cleared on every view that shares the control, so columns left over
                // from the previously shown list cannot linger. This view is then refilled below.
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
                //settings General Options
                grdStaffNotActiveGridView.OptionsView.ShowIndicator = false;
                grdStaffNotActiveGridView.OptionsView.ShowGroupPanel = false;

                grdStaffNotActiveGridView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdStaffNotActiveGridView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                // Registers this view with the control and ties the view back to it, so
                // GridControl.RepositoryItems further down refers to grdGeneralGridControl.
                grdGeneralGridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdStaffNotActiveGridView });
                (grdStaffNotActiveGridView as DevExpress.XtraGrid.Views.Base.BaseView).GridControl = this.grdGeneralGridControl;

                grdStaffNotActiveGridView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                (grdStaffNotActiveGridView as DevExpress.XtraGrid.Views.Base.BaseView).Name = "grdStaffNotActiveList";
                grdStaffNotActiveGridView.Images = GeneralGridImagesCollection;

                //settings column without text
                grdStaffNotActiveList_Col_Guid.FieldName = "ID";
                // The ID column stays hidden but is still added. Both the checkbox handler and the
                // click handler read a row's ID from it to find the matching staff record.
                grdStaffNotActiveList_Col_Guid.Name = "grdStaffNotActiveList_Col_Guid";
                grdStaffNotActiveList_Col_Guid.Visible = false;
                grdStaffNotActiveList_Col_Guid.VisibleIndex = 0;
                grdStaffNotActiveList_Col_Guid.Width = 20;
                grdStaffNotActiveList_Col_Guid.OptionsColumn.AllowEdit = false;
                grdStaffNotActiveList_Col_Guid.OptionsFilter.AllowFilter = false;

                column1.Caption = MultiLang.ml.ml_string(810, "Sig./Sig.ra");
                column1.FieldName = "Title";
                column1.Name = "grdStaffNotActiveList_Col_SigSigra";
                column1.Visible = true;
                column1.VisibleIndex = 1;
                column1.Width = 20;
                column1.OptionsColumn.AllowEdit = false;
                column1.OptionsFilter.AllowFilter = false;
                column1.OptionsColumn.AllowFocus = false;

                column2.Caption = MultiLang.ml.ml_string(56, "Nome");
                column2.FieldName = "Name";
                column2.Name = "grdStaffNotActiveList_Col_Name";
                column2.Visible = true;
                column2.VisibleIndex = 2;
                column2.Width = 40;
                column2.OptionsColumn.AllowEdit = false;
                column2.OptionsFilter.AllowFilter = false;
                column2.OptionsColumn.AllowFocus = false;

                column3.Caption = MultiLang.ml.ml_string(341, "Cognome");
                column3.FieldName = "Surname";
                column3.Name = "grdStaffNotActiveList_Col_Surame";
                column3.Visible = true;
                column3.VisibleIndex = 3;
                column3.Width = 40;
                column3.OptionsColumn.AllowEdit = false;
                column3.OptionsFilter.AllowFilter = false;
                column3.OptionsColumn.AllowFocus = false;

                column4.Caption = MultiLang.ml.ml_string(303, "Funzione");
                column4.FieldName = "CompanyFunction";
                column4.Name = "grdStaffNotActiveList_Col_Function";
                column4.Visible = true;
                column4.VisibleIndex = 4;
                column4.Width = 40;
                column4.OptionsColumn.AllowEdit = false;
                column4.OptionsFilter.AllowFilter = false;
                column4.OptionsColumn.AllowFocus = false;

                // This column shows only an image from GeneralGridImagesCollection in its header.
                // Its cells show the NCards count computed by the query.
                col_Ncards.Caption = string.Empty;
                col_Ncards.ImageIndex = 3;
                col_Ncards.ImageAlignment = StringAlignment.Center;
                col_Ncards.FieldName = "NCards";
                col_Ncards.Name = "grdStaffNotActiveList_Col_Ncards";
                col_Ncards.Visible = true;
                col_Ncards.VisibleIndex = 5;
                col_Ncards.Width = 20;
                col_Ncards.OptionsColumn.AllowEdit = false;
                col_Ncards.OptionsFilter.AllowFilter = false;
                col_Ncards.OptionsColumn.AllowFocus = false;
                col_Ncards.OptionsColumn.ShowCaption = false;

                // This column is the per-row "remove" checkbox. Its header cell is drawn as a
                // select-all checkbox by the custom header painter.
                column_Delete.Caption = MultiLang.ml.ml_string(1308, "Rimuovi");
                column_Delete.FieldName = "ToDelete";
                column_Delete.Name = "grdStaffNotActiveList_Col_Delete";
                column_Delete.Visible = true;
                column_Delete.VisibleIndex = 6;
                column_Delete.Width = 5;
                // The Boolean unbound type lets the column hold true/false check values. It is the
                // only column with AllowEdit true, so it is the only one the user can change.
                column_Delete.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                column_Delete.OptionsColumn.AllowEdit = true;
                column_Delete.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;

                // The order of these Add calls fixes the column indices: ID is 0 and Delete is 6.
                // Columns[6] and Columns[0] below depend on this order.
                grdStaffNotActiveGridView.Columns.Add(grdStaffNotActiveList_Col_Guid);
                grdStaffNotActiveGridView.Columns.Add(column1);
                grdStaffNotActiveGridView.Columns.Add(column2);
                grdStaffNotActiveGridView.Columns.Add(column3);
                grdStaffNotActiveGridView.Columns.Add(column4);
                grdStaffNotActiveGridView.Columns.Add(col_Ncards);
                grdStaffNotActiveGridView.Columns.Add(column_Delete);


                // A new check editor is made on each call, so its EditValueChanging subscription
                // cannot be duplicated across calls.
                RepositoryItemCheckEdit ckDeleteArchivedStaffEdit = new RepositoryItemCheckEdit();
                ckDeleteArchivedStaffEdit.AutoHeight = false;
                ckDeleteArchivedStaffEdit.Name = "ckDeleteArchivedStaff";
                ckDeleteArchivedStaffEdit.CheckStyle = CheckStyles.Standard;
                ckDeleteArchivedStaffEdit.ReadOnly = false;
                ckDeleteArchivedStaffEdit.ValueChecked = true;
                ckDeleteArchivedStaffEdit.ValueUnchecked = false;
                ckDeleteArchivedStaffEdit.NullStyle = StyleIndeterminate.Inactive;
                ckDeleteArchivedStaffEdit.EditValueChanging += new ChangingEventHandler(ckDeleteArchivedStaff_EditValueChanging);

                // Index 6 is column_Delete, the seventh column added above.
                grdStaffNotActiveGridView.Columns[6].ColumnEdit = ckDeleteArchivedStaffEdit;


                grdStaffNotActiveGridView.Columns[0].Visible = false;

                // chkSelectAllNotActiveStaff is never attached to a column. It is passed to
                // DrawCheckBox when the header is painted, and is registered with the control
                // below.
                chkSelectAllNotActiveStaff.ValueChecked = true;
                chkSelectAllNotActiveStaff.ValueUnchecked = false;
                chkSelectAllNotActiveStaff.ReadOnly = false;
                chkSelectAllNotActiveStaff.NullStyle = StyleIndeterminate.Inactive;
                // Resetting the flag makes the header checkbox start unchecked after each
                // reconfiguration.
                selectedAllNotActiveStaff = false;
                grdStaffNotActiveGridView.GridControl.RepositoryItems.Add(chkSelectAllNotActiveStaff);


                //SETTING COLORS GRID
                grdStaffNotActiveGridView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffNotActiveGridView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;

                grdStaffNotActiveGridView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffNotActiveGridView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;

                grdStaffNotActiveGridView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffNotActiveGridView.Appearance.Row.Font = WCSStyle.GeneralFont;

                grdStaffNotActiveGridView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffNotActiveGridView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdStaffNotActiveGridView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdStaffNotActiveGridView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // Removing each handler before adding it keeps exactly one subscription, however
                // many times this method runs.
                grdStaffNotActiveGridView.CustomDrawColumnHeader -= new ColumnHeaderCustomDrawEventHandler(grdStaffNotActiveGridView_CustomDrawColumnHeader);
                grdStaffNotActiveGridView.CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(grdStaffNotActiveGridView_CustomDrawColumnHeader);
                grdStaffNotActiveGridView.MouseDown -= new MouseEventHandler(grdStaffNotActiveGridView_MouseDown);
                grdStaffNotActiveGridView.MouseDown += new MouseEventHandler(grdStaffNotActiveGridView_MouseDown);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Runs while a row's checkbox is changing, before the grid commits the new value. It
        /// mirrors e.NewValue into listStaff right away so the select-all state can be worked out
        /// from the list.
        /// </summary>
        private void ckDeleteArchivedStaff_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                // The focused row is the row being edited. Its hidden ID is matched against
                // listStaff, and -1 (not found) skips all the updates.
                int index = listStaff.FindIndex(staff => staff.ID == Convert.ToInt32(grdStaffNotActiveGridView.GetFocusedRowCellValue(grdStaffNotActiveList_Col_Guid)));

                if (index > -1)
                {
                    // e.NewValue is cast straight to bool; a null here would throw and be logged
                    // by the catch below.
                    listStaff[index].ToDelete = (bool)(e.NewValue);

                    // Every item is compared with the first one. With a single item the loop is
                    // skipped and aresEqual stays true.
                    bool isFirstElementEnabled = (listStaff[0] as BIGCustomerStaffDB).ToDelete;
                    bool aresEqual = true;

                    if (listStaff.Count > 1)
                    {
                        for (int j = 0; j < listStaff.Count; j++)
                        {
                            if ((listStaff[j] as BIGCustomerStaffDB).ToDelete != isFirstElementEnabled)
                            {
                                aresEqual = false;
                                break;
                            }
                        }
                    }

                    // Worked cases: three rows all true give a checked header and an enabled
                    // button; all false give an unchecked header and a disabled button; mixed
                    // values fall into the else branch.
                    if (aresEqual)
                    {
                        selectedAllNotActiveStaff = isFirstElementEnabled;
                        if (!isFirstElementEnabled)
                        {
                            btnDeleteSelectedArchivedRows.Enabled = false;
                        }
                        else
                        {
                            btnDeleteSelectedArchivedRows.Enabled = true;
                        }
                    }
                    else
                    {
                        // Mixed values mean at least one row is marked, so the header is unchecked
                        // but deletion stays available.
                        selectedAllNotActiveStaff = false;
                        btnDeleteSelectedArchivedRows.Enabled = true;
                    }

                    // The header is drawn by a custom handler, so it must be invalidated to
                    // repaint the checkbox with the new selectedAllNotActiveStaff value.
                    this.grdStaffNotActiveGridView.InvalidateColumnHeader(this.grdStaffNotActiveGridView.Columns["grdStaffNotActiveList_Col_Delete"]);
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }


        /// <summary>
        /// Only the delete column's header is drawn by hand. Every other header keeps the default
        /// painting because Handled stays false for them.
        /// </summary>
        private void grdStaffNotActiveGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e)
        {
            if (e.Column != null && e.Column.Name == "grdStaffNotActiveList_Col_Delete")
            {
                // Clearing the inner elements before DrawObject paints the header background
                // without its caption or image, leaving room for the checkbox.
                e.Info.InnerElements.Clear();
                e.Painter.DrawObject(e.Info);
                DrawCheckBox(chkSelectAllNotActiveStaff, e.Graphics, e.Bounds, selectedAllNotActiveStaff);
                // Handled stops the grid from painting the default header over the checkbox.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Opens the detail panel for the clicked row of the active-staff grid. Clicks outside data
        /// rows give a negative row handle and do nothing here, apart from the finally block.
        /// </summary>
        private void grdStaffActiveGridView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                GridHitInfo info = grdStaffActiveGridView.CalcHitInfo(new Point(e.X, e.Y));

                if (info.RowHandle >= 0)
                {
                    // The handler detaches itself from this view, so later mouse-downs on it do
                    // nothing here. It is not reattached in this method.
                    grdStaffActiveGridView.MouseDown -= new MouseEventHandler(grdStaffActiveGridView_MouseDown);

                    // The booked-room rows are cleared as soon as a data row is clicked, before
                    // the record is looked up, so they are empty even when the lookup fails.
                    _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();



                    //CARICO DA DB L'ELEMENTO DELLA LISTA CHE L'UTENTE HA SELEZIONATO
                    if (Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(grdStaffActiveGridView.GetRowCellValue(info.RowHandle, grdStaffActiveList_Col_Guid)), out CustomerLoaded, false))
                    {
                        //MOSTRO ALL'UTENTE LA FINESTRA DI CARICAMENTO
                        Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(866, "Caricamento Dati Personale"), ConstantsTranslatable.MessagePleaseWait);
                        // The ribbon is disabled and the panel hidden while the detail view is
                        // rebuilt. Both are restored afterwards, the ribbon in the finally block,
                        // so an exception cannot leave the ribbon disabled.
                        ribbon.Enabled = false;
                        clientPanel.Visible = false;
                        btnDeleteSelectedArchivedRows.Visible = false;

                        //RIPRISTINO LA MODALITA DI RICERCA DEL PERSONALE
                        AutoSearch = false;
                        ShowSurnameButtons(AutoSearch);

                        //CARICO L'ALFABETO DEI COGNOMI DEL PERSONALE
                        if (LoadlstSurname(CustomerStaffTypeID.Staff, false))
                        {
                            //RESET SELEZIONE TESSERA NELLA LISTA DELLE TESSERE
                            CardLoaded = null;

                            pnCustomerStaffDetails.Visible = true;

                            //DISABILITO BOTTONI RELATIVI ALL'ACCESSO AREA RISERVATA PER IL PERSONALE
                            btnOpenSearchRoom.Visible = false;
                            btnDeleteRowRoom.Visible = false;

                            //ABILITO BOTTONI PER IL DETTAGLIO DEL PERSONALE
                            btnDettaglioPersonaleListaLavori.Visible = true;
                            btnDettaglioPersonaleListaLavori.Checked = true;
                            btnDettaglioPersonaleListaLavori.Text = MultiLang.ml.ml_string(367, "Dettaglio Personale");
                            grpGrid.Visible = false;

                            btnConfirmation.Visible = true;
                            // The icon is read from the Icons folder under the start-up path on
                            // every click. If the file is missing, FromFile throws and the error
                            // is logged by the catch.
                            btnConfirmation.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                            btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;

                            //PREDISPONGO LA VISUALIZZAZIONE IN BASE ALLA LICENZA ACQUISITA
                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                            {
                                // Only the Unknown licence type shows the worklist button here.
                                // Any other type hides it.
                                btnDeleteBooking.Visible = true;
                                btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                btnDeleteBooking.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
                            }
                            else
                            {
                                btnDeleteBooking.Visible = false;
                            }

                            //SE LO STATO E' IN CANCELLAZIONE ABILITO IL BLOCCO
                            if (CustomerLoaded.State == CustomerStaffState.Archived)
                            {
                                // Archived records call BtnLockSetValue with a second false
                                // argument, and all other states call it with the default.
                                BtnLockSetValue(true, false);
                            }
                            else
                            {
                                BtnLockSetValue(true);
                            }

                            // Runs after the lock buttons are set, using the state of the record
                            // just loaded into CustomerLoaded.
                            this.DisplayStateStaff(CustomerLoaded.State);

                            btnCheckInRoom.Visible = false;
                        }

                        // Shown again whenever the record loaded, even if the surname list failed
                        // to load and the detail setup was skipped.
                        clientPanel.Visible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // Runs whether or not a row was hit, so CloseFormWaiting is also called when no
                // waiting form was opened.
                ribbon.Enabled = true;

                CloseFormWaiting();
            }
        }

        /// <summary>
        /// Three cases by hit position: a click on the delete column's header toggles select-all; a
        /// click on a data row outside that column opens the person's details; any other click only
        /// keeps this handler attached.
        /// </summary>
        private void grdStaffNotActiveGridView_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                GridHitInfo info = grdStaffNotActiveGridView.CalcHitInfo(new Point(e.X, e.Y));

                // InColumn is true for a header hit, so clicks on a cell's checkbox do not take
                // this branch; they go through the check editor's EditValueChanging handler.
                if (info.InColumn && info.Column.Name == "grdStaffNotActiveList_Col_Delete")
                {
                    // The state is flipped first, so the repainted header and the rows below all
                    // use the new value. For example, false becomes true, every row is marked, and
                    // the delete button is enabled.
                    selectedAllNotActiveStaff = !selectedAllNotActiveStaff;
                    this.grdStaffNotActiveGridView.InvalidateColumnHeader(this.grdStaffNotActiveGridView.Columns["grdStaffNotActiveList_Col_Delete"]);
                    // BeginUpdate and EndUpdate group the per-row changes into one redraw.
                    // RefreshData then makes the grid re-read the ToDelete values from listStaff.
                    grdStaffNotActiveGridView.BeginUpdate();

                    for (int i = 0; i < listStaff.Count; i++)
                    {
                        listStaff[i].ToDelete = selectedAllNotActiveStaff;
                    }

                    grdStaffNotActiveGridView.EndUpdate();
                    grdStaffNotActiveGridView.RefreshData();
                    // The button follows the header state directly: select-all on means every row
                    // is marked, off means none is.
                    btnDeleteSelectedArchivedRows.Enabled = selectedAllNotActiveStaff;

                }
                else if (info.RowHandle >= 0 && info.Column.Name != "grdStaffNotActiveList_Col_Delete")
                {
                    // The handler detaches itself before the detail view opens, so further clicks
                    // on the list do nothing here. It is not reattached on this path.
                    grdStaffNotActiveGridView.MouseDown -= new MouseEventHandler(grdStaffNotActiveGridView_MouseDown);

                    //CARICO DA DB L'ELEMENTO DELLA LISTA CHE L'UTENTE HA SELEZIONATO
                    if (Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(grdStaffNotActiveGridView.GetRowCellValue(info.RowHandle, grdStaffNotActiveList_Col_Guid)), out CustomerLoaded, false))
                    {
                        //MOSTRO ALL'UTENTE LA FINESTRA DI CARICAMENTO
                        Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(866, "Caricamento Dati Personale"), ConstantsTranslatable.MessagePleaseWait);
                        // Hidden while the detail controls are reset, then shown again below once
                        // the record has loaded.
                        clientPanel.Visible = false;
                        btnDeleteSelectedArchivedRows.Visible = false;
                        ribbon.Enabled = false;

                        //RIPRISTINO LA MODALITA DI RICERCA DEL PERSONALE
                        AutoSearch = false;
                        ShowSurnameButtons(AutoSearch);

                        //CARICO L'ALFABETO DEI COGNOMI DEL PERSONALE
                        if (LoadlstSurname(CustomerStaffTypeID.Staff, false))
                        {
                            //CARICO I MATERIALI PRENOTATI DALL'UTENTE SELEZIONATO
                            _mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();

                            //PREDISPONGO LA VISUALIZZAZIONE IN BASE ALLA LICENZA ACQUISITA
                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                            {
                                // Room columns and assigned rooms load only for the Unknown
                                // licence type. For other types the room grid and its label are
                                // hidden instead.
                                this.LoadSettingsgrdRoomAssegned();
                                this.LoadRoomAssigned();
                            }
                            else
                            {
                                //NASCONDO LE SFERE DEI MATERIALI
                                grdRoomBookedAssignedControl.Visible = false;
                                lblRoomBooked.Visible = false;
                            }

                            // The card list is loaded with -1 as its argument, and CardLoaded is
                            // cleared just after.
                            this.LoadCustomerCard(-1);

                            //RESET SELEZIONE TESSERA NELLA LISTA DELLE TESSERE
                            CardLoaded = null;

                            pnCustomerStaffDetails.Visible = true;

                            //DISABILITO BOTTONI RELATIVI ALL'ACCESSO AREA RISERVATA PER IL PERSONALE
                            btnOpenSearchRoom.Visible = false;
                            btnDeleteRowRoom.Visible = false;

                            //ABILITO BOTTONI PER IL DETTAGLIO DEL PERSONALE
                            btnDettaglioPersonaleListaLavori.Visible = true;
                            btnDettaglioPersonaleListaLavori.Checked = true;
                            btnDettaglioPersonaleListaLavori.Text = MultiLang.ml.ml_string(367, "Dettaglio Personale");
                            grpGrid.Visible = false;

                            btnConfirmation.Visible = true;
                            // For records opened from this list, the confirmation button turns
                            // into a back button with its own icon, unlike the active-staff path.
                            btnConfirmation.Text = MultiLang.ml.ml_string(767, "Torna alla Lista Personale");
                            btnConfirmation.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Back.png"));

                            //GESTIONE OPERAZIONI VISIBILI IN BASE ALLA LICENZA ACQUISITA
                            btnDeleteBooking.Visible = false;
                            // Both buttons are hidden here. The booking button is shown again just
                            // below only for the Unknown licence type.
                            btnBloc.Visible = false;


                            // State display runs between hiding the booking button and the licence
                            // check, so that check decides the button's final visibility.
                            this.DisplayStateStaff(CustomerLoaded.State);

                            //PREDISPONGO LA VISUALIZZAZIONE IN BASE ALLA LICENZA ACQUISITA
                            if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                            {
                                // The worklist button is configured again after the state display,
                                // using the same icon file as the active-staff path.
                                btnDeleteBooking.Visible = true;
                                btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                btnDeleteBooking.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
                            }
                            else
                            {
                                btnDeleteBooking.Visible = false;
                            }
                        }

                        // The panel is shown again as soon as the record loads, even if the
                        // surname list failed and the detail setup was skipped.
                        clientPanel.Visible = true;
                    }
                }
                else
                {
                    // Removing and re-adding keeps the handler subscribed on clicks that fall
                    // outside both handled cases.
                    grdStaffNotActiveGridView.MouseDown -= new MouseEventHandler(grdStaffNotActiveGridView_MouseDown);
                    grdStaffNotActiveGridView.MouseDown += new MouseEventHandler(grdStaffNotActiveGridView_MouseDown);
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            finally
            {
                // The waiting form is closed before the ribbon is re-enabled, on every path,
                // including when no row was hit or an exception was logged.
                CloseFormWaiting();

                ribbon.Enabled = true;
            }
        }
        #endregion
    }
}
