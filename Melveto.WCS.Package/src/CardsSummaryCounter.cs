/*
 * Shows a dialog that counts TouchPoint cards per kind in a DevExpress grid and lets users with
 * the right permissions delete inactivated cards older than a chosen number of days. The
 * constructor builds the controls and subscribes to language changes. Load then reads the user's
 * rights, restores the per-user day count, builds the grid columns and finally binds the data. The
 * delete button asks for confirmation through a CheckInOut dialog, runs three DELETE statements
 * and reloads the counts. The deleteAll flag is shared state: it is set once during Load and read
 * on every delete, and the day count is saved back to SETTINGS whenever it changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WCS.Globals;
using MultiLang;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database.Classes;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Dialog that shows per-kind card counts and lets users with reception or administration
    /// rights delete old inactivated cards. The cut-off day count is kept per user.
    /// </summary>
    public class CardsSummaryCounter : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// These indexes set the left-to-right order of the visible columns and match the order in
        /// which the columns are added to the view below.
        /// </summary>
        private const Int32 grdSummary_Col_Kind_Index = 0;
        private const Int32 grdSummary_Col_Total_Index = 1;
        private const Int32 grdSummary_Col_Used_Index = 2;
        private const Int32 grdSummary_Col_Active_Index = 3;
        private const Int32 grdSummary_Col_Registered_Index = 4;
        private const Int32 grdSummary_Col_NotRegistered_Index = 5;
        private const Int32 grdSummary_Col_Blocked_Index = 6;
        /// <summary>
        /// Unlike the other constants, this value is used as a position in the Columns collection
        /// rather than as a VisibleIndex. The Lost column is given the Blocked constant as its
        /// VisibleIndex instead.
        /// </summary>
        private const Int32 grdSummary_Col_Lost_Index = 7;

        /// <summary>
        /// Holds the list currently bound to the grid. LoadSummary replaces it as a whole, so the
        /// grid always shows one complete fetch.
        /// </summary>
        private List<BIGCardsSummary> cardsSummary;
        /// <summary>
        /// Stays false until Load reads the administration right. If Load throws before the
        /// assignment, deletes keep the guest-only filter.
        /// </summary>
        private Boolean deleteAll;

        #region Controls
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraGrid.GridControl grdSummaryControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdSummaryView;
        private DevExpress.Utils.ImageCollection GeneralGridImagesCollection;
        /// <summary>
        /// The column objects are created as field initializers, before InitializeComponent runs.
        /// Every property they get is set later, in LoadSettingSummary.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Kind = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Total = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Used = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_NotRegistered = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Active = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Registered = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Blocked = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdSummary_Col_Lost = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.XtraEditors.LabelControl lblDelete1;
        private DevExpress.XtraEditors.SpinEdit txtDelete;
        private DevExpress.XtraEditors.LabelControl lblDelete2;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraEditors.PanelControl panelControl6;
        private DevExpress.XtraEditors.PanelControl panelControl4;

        #endregion

        #region Constructor
        public CardsSummaryCounter()
        {
            InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            // Detaching the language handler is tied to Disposed rather than FormClosing, so it
            // also happens when the form is disposed without being closed.
            Disposed += new System.EventHandler(CardSummaryCounter_Disposed);
        }
        #endregion

        #region Events

        /// <summary>
        /// The permission checks run first, so deleteAll and the visibility of the delete controls
        /// are settled before the grid is built or any data is read.
        /// </summary>
        private void CardsSummaryCounter_Load(object sender, EventArgs e)
        {
            try
            {
                #region PERMISSIONI
                Boolean bDelete;
                Boolean bDeleteAll;

                // Administration rights imply the delete option as well as the wider scope stored
                // in deleteAll. Reception rights alone give the delete option restricted to guest
                // cards.
                bDeleteAll = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AdministrationSection);
                bDelete = bDeleteAll ||
                          Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection);

                this.deleteAll = bDeleteAll;

                // All four delete controls follow one flag, so they are always shown or hidden
                // together.
                this.txtDelete.Visible = bDelete;
                this.lblDelete1.Visible = bDelete;
                this.lblDelete2.Visible = bDelete;
                this.btnDelete.Visible = bDelete;
                // The day count is stored in SETTINGS keyed by the current user's ID, with 7
                // passed as the fallback. Assigning Value raises EditValueChanged, which is wired
                // in the designer, so the loaded value is written straight back to SETTINGS.
                if (this.txtDelete.Visible)
                    this.txtDelete.Value = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString,
                                                                        "SETTINGS",
                                                                        new String[] { "ID_USER" },
                                                                        new String[] { Globals.CurrentUserLogged.ID.ToString() },
                                                                        "NAME", "DeleteNotRegisterdCard_DaysOlder",
                                                                        "VALUE", 7, true);
                #endregion

                // The columns are built before the data source is bound. The grid view generates
                // its own columns only when it has none, so this order keeps the captions, widths
                // and images set here.
                LoadSettingSummary();

                // LoadSummary catches its own errors. A failed fetch therefore leaves the grid
                // unbound instead of reaching the catch below.
                LoadSummary();
            }
            catch (Exception ex)
            {
                // Any failure in the permission check, the settings read or the grid setup ends
                // Load here, and the form still opens with whatever was done up to that point.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                      "AddressesObjectsConfiguration_Load", ex.Message);

                // Errors are always logged. The message box appears only in debug builds of the
                // settings.
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        private void LoadSummary()
        {
            try
            {
                // Reloads the counts for TouchPoint cards and rebinds the grid, replacing the
                // previous list. It is called both at load and after a delete.
                cardsSummary = Globals.BigQuery.GetCardsSummary(ManufacturerSystem.MelvetoTouchPoint);
                // Assigning a new list instance makes the grid bind again. Each column reads its
                // value from the list items by its FieldName: Kind, Total, Used, Active,
                // Registered, NotRegistered, Blocked and Lost.
                grdSummaryControl.DataSource = cardsSummary;
            }
            catch (Exception ex)
            {
                // If GetCardsSummary throws, cardsSummary and the grid keep the contents of the
                // previous successful load.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                      "LoadSummary", ex.Message);

                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Sets up the view's options, appearance and columns in code instead of in the designer.
        /// It is called from Load before the first binding, so the grid uses these columns rather
        /// than generating its own.
        /// </summary>
        private void LoadSettingSummary()
        {
            try
            {
                grdSummaryControl.EmbeddedNavigator.Name = String.Empty;
                grdSummaryControl.MainView = grdSummaryView;

                // asetto la grid
                grdSummaryView.OptionsView.ShowIndicator = false;
                grdSummaryView.OptionsView.ShowGroupPanel = false;

                // asetto le colonne
                grdSummaryView.OptionsMenu.EnableColumnMenu = false;
                grdSummaryView.OptionsMenu.EnableFooterMenu = false;
                grdSummaryView.OptionsMenu.EnableGroupPanelMenu = false;
                // With column moving disabled, users cannot change the left-to-right order that
                // the index constants set.
                grdSummaryView.OptionsCustomization.AllowColumnMoving = false;
                grdSummaryView.OptionsCustomization.AllowFilter = false;
                grdSummaryView.OptionsCustomization.AllowGroup = false;
                grdSummaryView.OptionsCustomization.AllowQuickHideColumns = false;

                // Focused cells and rows use the same fore colour and font as plain rows, so
                // focusing a row does not change how its text is drawn.
                grdSummaryView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdSummaryView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                grdSummaryView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdSummaryView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                grdSummaryView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdSummaryView.Appearance.Row.Font = WCSStyle.GeneralFont;
                grdSummaryView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdSummaryView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;

                grdSummaryView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdSummaryView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // This matches the 25 pixels forced in grdSummaryView_CalcRowHeight, so data rows
                // and the header row have the same height.
                grdSummaryView.RowHeight = 25;
                grdSummaryView.ColumnPanelRowHeight = 25;

                // Black lines draw a clear grid between the count cells.
                grdSummaryView.Appearance.VertLine.BackColor = Color.Black;
                grdSummaryView.Appearance.HorzLine.BackColor = Color.Black;

                grdSummaryView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;

                grdSummaryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { grdSummaryView });
                grdSummaryView.GridControl = this.grdSummaryControl;
                grdSummaryView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
            new DevExpress.XtraGrid.GridGroupSummaryItem(SummaryItemType.Count, "OrderID", null, "")});
                grdSummaryView.Name = "grdSummary";

                // A single space keeps the header blank. An empty caption would let the grid fall
                // back to a caption built from the field name.
                this.grdSummary_Col_Kind.Caption = " ";
                // The cell keeps the bound Kind value. grdSummaryView_CustomDrawCell only swaps
                // the text that is painted.
                this.grdSummary_Col_Kind.FieldName = "Kind";
                this.grdSummary_Col_Kind.Name = "grdSummary_Col_Kind";
                this.grdSummary_Col_Kind.Visible = true;
                this.grdSummary_Col_Kind.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Kind.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
                this.grdSummary_Col_Kind.VisibleIndex = grdSummary_Col_Kind_Index;
                this.grdSummary_Col_Kind.Width = 50;
                this.grdSummary_Col_Kind.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Kind.AppearanceCell.Options.UseTextOptions = true;

                // Each caption comes from ml.ml_string, which takes a numeric text ID and a
                // default text, and is read once when the columns are built.
                this.grdSummary_Col_Total.Caption = ml.ml_string(1438, "Codici totali");
                this.grdSummary_Col_Total.FieldName = "Total";
                this.grdSummary_Col_Total.Name = "grdSummary_Col_Total";
                this.grdSummary_Col_Total.Visible = true;
                this.grdSummary_Col_Total.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Total.VisibleIndex = grdSummary_Col_Total_Index;
                this.grdSummary_Col_Total.Width = 40;
                this.grdSummary_Col_Total.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Total.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_Total.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_Used.Caption = ml.ml_string(1439, "Codici usati");
                this.grdSummary_Col_Used.FieldName = "Used";
                this.grdSummary_Col_Used.Name = "grdSummary_Col_Used";
                this.grdSummary_Col_Used.Visible = true;
                this.grdSummary_Col_Used.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Used.VisibleIndex = grdSummary_Col_Used_Index;
                this.grdSummary_Col_Used.Width = 40;
                this.grdSummary_Col_Used.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Used.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_Used.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_Active.Caption = ml.ml_string(1441, "Attive");
                // Images are picked by position in GeneralGridImagesCollection: 0 activated, 1
                // registered, 2 not registered, 3 blocked. Reordering that collection changes
                // which icon each header shows.
                this.grdSummary_Col_Active.ImageIndex = 0;
                // Far alignment puts the status icon at the far end of the header, after the
                // caption text.
                this.grdSummary_Col_Active.ImageAlignment = StringAlignment.Far;
                this.grdSummary_Col_Active.FieldName = "Active";
                this.grdSummary_Col_Active.Name = "grdSummary_Col_Active";
                this.grdSummary_Col_Active.Visible = true;
                this.grdSummary_Col_Active.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Active.VisibleIndex = grdSummary_Col_Active_Index;
                this.grdSummary_Col_Active.Width = 50;
                this.grdSummary_Col_Active.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Active.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_Active.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_Registered.Caption = ml.ml_string(1442, "Registrate");
                // Index 1 of GeneralGridImagesCollection is the image whose key name is
                // TP_Card_registered.png.
                this.grdSummary_Col_Registered.ImageIndex = 1;
                this.grdSummary_Col_Registered.ImageAlignment = StringAlignment.Far;
                this.grdSummary_Col_Registered.FieldName = "Registered";
                this.grdSummary_Col_Registered.Name = "grdSummary_Col_Registered";
                this.grdSummary_Col_Registered.Visible = true;
                this.grdSummary_Col_Registered.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Registered.VisibleIndex = grdSummary_Col_Registered_Index;
                this.grdSummary_Col_Registered.Width = 50;
                this.grdSummary_Col_Registered.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Registered.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_Registered.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_NotRegistered.Caption = ml.ml_string(1440, "Non registrate");
                // Index 2 is the image whose key name is TP_Card_notregistered.png.
                this.grdSummary_Col_NotRegistered.ImageIndex = 2;
                this.grdSummary_Col_NotRegistered.ImageAlignment = StringAlignment.Far;
                this.grdSummary_Col_NotRegistered.FieldName = "NotRegistered";
                this.grdSummary_Col_NotRegistered.Name = "grdSummary_Col_NotRegistered";
                this.grdSummary_Col_NotRegistered.Visible = true;
                this.grdSummary_Col_NotRegistered.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_NotRegistered.VisibleIndex = grdSummary_Col_NotRegistered_Index;
                this.grdSummary_Col_NotRegistered.Width = 50;
                this.grdSummary_Col_NotRegistered.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_NotRegistered.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_NotRegistered.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_Blocked.Caption = ml.ml_string(1443, "Bloccate");
                // Index 3 is the image whose key name is TP_Card_blocked.png.
                this.grdSummary_Col_Blocked.ImageIndex = 3;
                this.grdSummary_Col_Blocked.ImageAlignment = StringAlignment.Far;
                this.grdSummary_Col_Blocked.FieldName = "Blocked";
                this.grdSummary_Col_Blocked.Name = "grdSummary_Col_Blocked";
                this.grdSummary_Col_Blocked.Visible = true;
                this.grdSummary_Col_Blocked.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Blocked.VisibleIndex = grdSummary_Col_Blocked_Index;
                this.grdSummary_Col_Blocked.Width = 50;
                this.grdSummary_Col_Blocked.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Blocked.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
                this.grdSummary_Col_Blocked.AppearanceCell.Options.UseTextOptions = true;

                this.grdSummary_Col_Lost.Caption = ml.ml_string(1444, "Smarrite");
                this.grdSummary_Col_Lost.FieldName = "Lost";
                this.grdSummary_Col_Lost.Name = "grdSummary_Col_Lost";
                // The Lost column is bound to its field but kept out of view.
                this.grdSummary_Col_Lost.Visible = false;
                this.grdSummary_Col_Lost.OptionsColumn.AllowEdit = false;
                this.grdSummary_Col_Lost.VisibleIndex = grdSummary_Col_Blocked_Index;
                this.grdSummary_Col_Lost.Width = 50;
                this.grdSummary_Col_Lost.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                this.grdSummary_Col_Lost.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;

                // The columns are added in the same order as their index constants. The Columns
                // lookup by grdSummary_Col_Lost_Index below depends on that order.
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Kind);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Total);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Used);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Active);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Registered);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_NotRegistered);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Blocked);
                this.grdSummaryView.Columns.Add(this.grdSummary_Col_Lost);
                // Index 7 is the Lost column because it was added eighth. It stays hidden whatever
                // VisibleIndex it was given.
                this.grdSummaryView.Columns[grdSummary_Col_Lost_Index].Visible = false;

                // Removing the handler before adding it keeps it attached once, even if the grid
                // setup runs more than once.
                grdSummaryView.CustomDrawCell -= grdSummaryView_CustomDrawCell;
                grdSummaryView.CustomDrawCell += grdSummaryView_CustomDrawCell;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                      "LoadSettingSummary", ex.Message);

                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// The handler only sets DisplayText and leaves e.Handled unchanged, so the grid still
        /// paints the cell itself, using the replaced text.
        /// </summary>
        void grdSummaryView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
        {
            try
            {
                // Reference comparison against the column field limits the translation to the Kind
                // column. Count cells keep their numeric text.
                if (e.Column == grdSummary_Col_Kind)
                {
                    // The Kind cell shows the CardType enum name, and only the displayed text is
                    // replaced here, not the bound value. Kinds not listed keep their enum name on
                    // screen.
                    if (e.DisplayText == CardType.Administrator.ToString())
                        e.DisplayText = ml.ml_string(1145, "Amministratore");
                    else if (e.DisplayText == CardType.Assistance.ToString())
                        e.DisplayText = ml.ml_string(1144, "Assistenza");
                    else if (e.DisplayText == CardType.Guest.ToString())
                        e.DisplayText = ml.ml_string(1348, "Ospite");
                    else if (e.DisplayText == CardType.Installer.ToString())
                        e.DisplayText = ml.ml_string(525, "Installatore");
                    else if (e.DisplayText == CardType.Maintenance.ToString())
                        e.DisplayText = ml.ml_string(28, "Manutenzione");
                    else if (e.DisplayText == CardType.Security.ToString())
                        e.DisplayText = ml.ml_string(526, "Sicurezza");
                    else if (e.DisplayText == CardType.Service.ToString())
                        e.DisplayText = ml.ml_string(523, "Servizio");
                }
            }
            catch (Exception ex)
            {
                // This handler runs for every painted cell. It only logs and never shows a message
                // box.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                      "grdSummaryView_CustomDrawCell", ex.Message);
            }
        }

        /// <summary>
        /// Focus moves to the Esc button before closing, which takes it away from the spin edit and
        /// the grid.
        /// </summary>
        private void CardSummaryCounter_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                btnEsc.Focus();
            }
            catch (Exception ex)
            {
                // As in Load, an error here is only logged (plus a message box in debug builds),
                // and closing continues.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                      "AddressesObjectsConfiguration_FormClosing", ex.Message);

                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// btnEsc is also the form's CancelButton and has DialogResult Cancel, so the Esc key
        /// reaches this close as well.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region PROTECTED Methods
        /// <summary>
        /// Runs on every language change and does nothing here. Captions built in
        /// LoadSettingSummary keep the language they were created in unless a subclass overrides
        /// this.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }
        #endregion

        /// <summary>
        /// LanguageChanged is a static event. Detaching here stops it from holding a reference to
        /// this form and calling into it after disposal.
        /// </summary>
        public void CardSummaryCounter_Disposed(object sender, EventArgs e)
        {
            // The removal works with a new delegate instance because delegates compare equal when
            // their target and method match, here this form and ml_UpdateControls.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }

        /// <summary>
        /// The delete runs on a separate connection built from the same connection string as the
        /// rest of the form. Each step is awaited before the next, on the UI thread, and the grid
        /// is reloaded only when all three statements succeed.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            SqlConnection oConnection;
            SqlCommand oCommand;
            CheckInOut oFrmTemp;
            String deleteAllCardsQuery;
            Int32 daysOlder;

            // This dialog only asks for confirmation. Its ConfirmationResult decides whether the
            // delete branch runs at all.
            oFrmTemp = new CheckInOut(CheckInOutDefaultFormType.RequestUnregisteredCardsDelete, String.Empty);
            oFrmTemp.ShowDialog();
            // Nothing is deleted unless the user confirms in the CheckInOut dialog.
            if (oFrmTemp.ConfirmationResult)
            {
                // The connection is created before the try block so the finally block can reach it
                // even if opening fails.
                oConnection = new SqlConnection();
                try
                {
                    oConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                    // The spin edit is limited to 1..999 in the designer, so the cut-off lies at
                    // least one day in the past. For example, 7 becomes -7, and cards whose
                    // TIMESTAMP is before now minus seven days are selected.
                    daysOlder = (-1) * Convert.ToInt32(this.txtDelete.Value);
                    // The filter starts and ends with a space so it can be appended directly after
                    // the TIMESTAMP condition. Guest is written as its numeric enum value, the
                    // same way CARD_TYPE is compared in SQL.
                    String sNotRegistered = " AND CARD_TYPE=" + ((Int32)CardType.Guest).ToString() + " ";
                    // Users with administration rights drop the card-type filter, so inactivated
                    // cards of every kind are deleted. Reception-only users delete inactivated
                    // guest cards only.
                    if (deleteAll)
                        sNotRegistered = "";
                    // The three statements share one command and one connection with no
                    // transaction. If a later statement throws, the earlier deletions stay, the
                    // summary is not reloaded and no result dialog is shown.
                    oCommand = new SqlCommand();
                    oCommand.Connection = oConnection;
                    oCommand.CommandType = CommandType.Text;

                    // Opening happens inside the try block. If the connection cannot be opened,
                    // the error is only logged and no result dialog appears.
                    oConnection.Open();

                    // Child rows go first because both subqueries select card IDs from CARDS. If
                    // CARDS were cleared first, these subqueries would match nothing and the
                    // environment and position-history rows of the removed cards would remain.
                    deleteAllCardsQuery = "DELETE FROM CARD_ENVIRONMENT WHERE ID_CARD IN " +
                                          "(SELECT ID FROM CARDS WHERE STATE=" + ((Int32)CardState.Inactivated).ToString() +
                                          " AND [TIMESTAMP]<" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(daysOlder)) +
                                          sNotRegistered + ");";
                    // ExecuteNonQuery's count of affected rows is not read, so the result dialog
                    // looks the same whether zero or many cards were removed.
                    oCommand.CommandText = deleteAllCardsQuery;
                    oCommand.ExecuteNonQuery();

                    deleteAllCardsQuery = "DELETE FROM CARDS_POS_HISTORY WHERE ID_CARD IN " +
                                          "(SELECT ID FROM CARDS WHERE STATE=" + ((Int32)CardState.Inactivated).ToString() +
                                          " AND [TIMESTAMP]<" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(daysOlder)) +
                                          sNotRegistered + ");";
                    oCommand.CommandText = deleteAllCardsQuery;
                    oCommand.ExecuteNonQuery();

                    // Uses the same STATE, TIMESTAMP and card-type conditions as the two
                    // subqueries above, so it removes the cards whose child rows were just
                    // deleted.
                    deleteAllCardsQuery = "DELETE FROM CARDS " +
                                          "WHERE STATE=" + ((Int32)CardState.Inactivated).ToString() +
                                          " AND [TIMESTAMP]<" + Conversion.DateTimeToSQL(DateTime.Now.AddDays(daysOlder)) +
                                          sNotRegistered + ";";
                    oCommand.CommandText = deleteAllCardsQuery;
                    oCommand.ExecuteNonQuery();

                    // The connection is closed here, before the reload, so the finally block finds
                    // it already closed on the success path.
                    oConnection.Close();

                    // Reloading after the three deletes makes the counts in the grid reflect the
                    // removed cards.
                    LoadSummary();

                    // oFrmTemp now points to the result dialog, so the cleanup after the if block
                    // acts on this dialog rather than on the confirmation dialog.
                    oFrmTemp = new CheckInOut(CheckInOutDefaultFormType.UnregisteredCardsDeleted, String.Empty);
                    oFrmTemp.ShowDialog();
                }
                catch (Exception ex)
                {
                    // Unlike the other handlers, this catch never shows a message box, even in
                    // debug builds. A failed delete is visible only in the log.
                    Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name,
                                          "btnDelete_Click", ex.Message);
                }
                finally
                {
                    // Reached after an exception too. It closes the connection only if it is still
                    // open, because the success path has already closed it.
                    if (oConnection != null)
                        if (oConnection.State != System.Data.ConnectionState.Closed)
                            oConnection.Close();
                }
            }

            // Closes whichever dialog oFrmTemp refers to last. After a successful delete that is
            // the result dialog; otherwise it is the confirmation dialog.
            oFrmTemp.Close();
            // Dispose releases the dialog's resources, and clearing the local reference drops the
            // last handle to it.
            oFrmTemp.Dispose();
            oFrmTemp = null;
        }

        /// <summary>
        /// Runs on every value change, including each spin click and the assignment made during
        /// Load. Each call writes the current value to the user's SETTINGS row.
        /// </summary>
        private void txtDelete_EditValueChanged(object sender, EventArgs e)
        {
            // The value is saved through the same table, ID_USER key and setting name that Load
            // reads from, so each user keeps their own day count. The decimal is written as text;
            // for example, 7 is stored as "7".
            DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                    "SETTINGS",
                                    new String[] { "ID_USER" },
                                    new String[] { Globals.CurrentUserLogged.ID.ToString() },
                                    "NAME", "DeleteNotRegisterdCard_DaysOlder",
                                    "VALUE", txtDelete.Value.ToString());
        }

        /// <summary>
        /// Keeps data rows at 25 pixels, matching RowHeight. Group rows keep the height the grid
        /// computes for them.
        /// </summary>
        private void grdSummaryView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // This handler is attached only to grdSummaryView in InitializeComponent, so sender is
            // that GridView and the cast does not come back null.
            GridView view = sender as GridView;

            // Group rows are skipped so the grid keeps its own height for them. Grouping is turned
            // off in LoadSettingSummary, so in practice every row gets 25 pixels.
            if (!view.IsGroupRow(e.RowHandle))
            {
                e.RowHeight = 25;
            }
        }

        #region Designer

        /// <summary>
        /// components holds GeneralGridImagesCollection, which was created with this container.
        /// Disposing the container therefore releases the header images along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Most sizes, positions and texts come from the form's resources through ApplyResources,
        /// so the layout lives in the resource file. The BeginInit and EndInit pairs hold back
        /// initialization of the ribbon, panels, grid, image collection and spin edit until all
        /// their properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CardsSummaryCounter));
            DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.grdSummaryControl = new DevExpress.XtraGrid.GridControl();
            this.grdSummaryView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.GeneralGridImagesCollection = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.lblDelete1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.txtDelete = new DevExpress.XtraEditors.SpinEdit();
            this.panelControl6 = new DevExpress.XtraEditors.PanelControl();
            this.lblDelete2 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSummaryControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSummaryView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralGridImagesCollection)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDelete.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.grdSummaryControl);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // grdSummaryControl
            // 
            resources.ApplyResources(this.grdSummaryControl, "grdSummaryControl");
            gridLevelNode1.RelationName = "Level1";
            this.grdSummaryControl.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
            gridLevelNode1});
            this.grdSummaryControl.MainView = this.grdSummaryView;
            this.grdSummaryControl.MenuManager = this.ribbon;
            this.grdSummaryControl.Name = "grdSummaryControl";
            this.grdSummaryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdSummaryView});
            // 
            // grdSummaryView
            // 
            this.grdSummaryView.GridControl = this.grdSummaryControl;
            this.grdSummaryView.Images = this.GeneralGridImagesCollection;
            this.grdSummaryView.Name = "grdSummaryView";
            this.grdSummaryView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdSummaryView_CalcRowHeight);
            // 
            // GeneralGridImagesCollection
            // 
            resources.ApplyResources(this.GeneralGridImagesCollection, "GeneralGridImagesCollection");
            this.GeneralGridImagesCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("GeneralGridImagesCollection.ImageStream")));
            this.GeneralGridImagesCollection.Images.SetKeyName(0, "TP_Card_activated.png");
            this.GeneralGridImagesCollection.Images.SetKeyName(1, "TP_Card_registered.png");
            this.GeneralGridImagesCollection.Images.SetKeyName(2, "TP_Card_notregistered.png");
            this.GeneralGridImagesCollection.Images.SetKeyName(3, "TP_Card_blocked.png");
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.lblDelete1);
            this.panelControl1.Controls.Add(this.panelControl5);
            this.panelControl1.Controls.Add(this.txtDelete);
            this.panelControl1.Controls.Add(this.panelControl6);
            this.panelControl1.Controls.Add(this.lblDelete2);
            this.panelControl1.Controls.Add(this.panelControl4);
            this.panelControl1.Controls.Add(this.panelControl3);
            this.panelControl1.Controls.Add(this.panelControl2);
            this.panelControl1.Controls.Add(this.btnDelete);
            this.panelControl1.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // lblDelete1
            // 
            this.lblDelete1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDelete1.Appearance.Font")));
            this.lblDelete1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDelete1.Appearance.ForeColor")));
            this.lblDelete1.Appearance.Options.UseFont = true;
            this.lblDelete1.Appearance.Options.UseForeColor = true;
            this.lblDelete1.Appearance.Options.UseTextOptions = true;
            this.lblDelete1.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            resources.ApplyResources(this.lblDelete1, "lblDelete1");
            this.lblDelete1.Name = "lblDelete1";
            // 
            // panelControl5
            // 
            this.panelControl5.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // txtDelete
            // 
            resources.ApplyResources(this.txtDelete, "txtDelete");
            this.txtDelete.MenuManager = this.ribbon;
            this.txtDelete.Name = "txtDelete";
            this.txtDelete.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtDelete.Properties.Appearance.Font")));
            this.txtDelete.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtDelete.Properties.Appearance.ForeColor")));
            this.txtDelete.Properties.Appearance.Options.UseFont = true;
            this.txtDelete.Properties.Appearance.Options.UseForeColor = true;
            this.txtDelete.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.txtDelete.Properties.Mask.EditMask = resources.GetString("txtDelete.Properties.Mask.EditMask");
            this.txtDelete.Properties.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.txtDelete.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.txtDelete.EditValueChanged += new System.EventHandler(this.txtDelete_EditValueChanged);
            // 
            // panelControl6
            // 
            this.panelControl6.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl6, "panelControl6");
            this.panelControl6.Name = "panelControl6";
            // 
            // lblDelete2
            // 
            this.lblDelete2.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblDelete2.Appearance.Font")));
            this.lblDelete2.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblDelete2.Appearance.ForeColor")));
            this.lblDelete2.Appearance.Options.UseFont = true;
            this.lblDelete2.Appearance.Options.UseForeColor = true;
            this.lblDelete2.Appearance.Options.UseTextOptions = true;
            this.lblDelete2.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblDelete2, "lblDelete2");
            this.lblDelete2.Name = "lblDelete2";
            // 
            // panelControl4
            // 
            this.panelControl4.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // btnDelete
            // 
            this.btnDelete.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDelete.Appearance.Font")));
            this.btnDelete.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDelete.Appearance.ForeColor")));
            this.btnDelete.Appearance.Options.UseFont = true;
            this.btnDelete.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageOptions.Image")));
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // CardsSummaryCounter
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CardsSummaryCounter";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CardSummaryCounter_FormClosing);
            this.Load += new System.EventHandler(this.CardsSummaryCounter_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSummaryControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSummaryView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GeneralGridImagesCollection)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtDelete.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
