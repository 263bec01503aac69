/*
 * Lists every environment of type Room in a banded grid and lets the user change, for many
 * selected rows at once, how each room is handled while booked and while not booked, plus a
 * scenario for check-out. On load the grid columns, their in-place editors and the lookup lists
 * are set up, and then the grid is bound to the environments read from the database. Each editor
 * handler applies the new value to every selected row: it reads the environment again by ID, saves
 * it at once under the logged-in user and writes the stored value back into the grid cell. Shared
 * boolean flags stop a handler from running its bulk update again while its loop is in progress.
 * CellIsDisabled decides which cells are locked, and both the editor gate and the cell styling use
 * it. Leaving through the Esc button regenerates the related logics for every environment that
 * reports a change, rechecks its booked reservations and asks the server for one refresh before
 * the form closes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using WCSDB = BIG.Database.Classes;
using WCSStatic = BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Ribbon form with a fixed dialog border and no control box, so btnEsc, which is also the
    /// form's CancelButton, is its way out. Settings are written to the database row by row inside
    /// the editor handlers, not on close.
    /// </summary>
    public class BookedNonBookedManagement : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// When true at closing time, FormClosing rebuilds the WCS addresses from environment
        /// address properties.
        /// </summary>
        private bool _needToReloadAddresses;
        /// <summary>
        /// Re-entry guard shared by all seven lookup EditValueChanged handlers. While one of them
        /// loops over the selected rows, any nested lookup change skips the bulk update. Each
        /// handler clears it at the end and in its catch, so one failure does not block every
        /// lookup afterwards.
        /// </summary>
        private bool _updatingCombo = false;
        /// <summary>
        /// Separate guards for the two check-box handlers and for the minutes spin editor, used in
        /// the same set, loop, clear pattern as the combo guard. Both start false; the first one
        /// gets that from default initialization.
        /// </summary>
        private bool _updatingCheckBox, _updatingSpin = false;
        /// <summary>
        /// Environments the grid is bound to after load. LoadListEnvironments replaces this
        /// instance through an out argument. btnEsc_Click walks these same objects to find the ones
        /// that report a change, so the field must stay the grid's data source.
        /// </summary>
        private System.Collections.Generic.List<WCSDB.BIGEnvironmentDB> _listEnvironments = new System.Collections.Generic.List<WCSDB.BIGEnvironmentDB>();

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl bottomPanel;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.Utils.ImageCollection ImgGrid;
        private DevExpress.XtraEditors.PanelControl topPanel;
        private DevExpress.XtraEditors.PanelControl centerPanel;
        /// <summary>
        /// Grid control and its banded view. Every handler reads and writes row cells through this
        /// view by row handle and column object.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdPreConditioningControl;
        private DevExpress.XtraGrid.Views.BandedGrid.BandedGridView grdPreConditioningView;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        /// <summary>
        /// Three bands, for the environment, the booked settings and the not-booked settings.
        /// Columns are assigned to them in LoadSettings_grdPreConditioningColumns, not in
        /// InitializeComponent.
        /// </summary>
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandEnvironment;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandPreConditioning;
        private DevExpress.XtraGrid.Views.BandedGrid.GridBand grdBandPostConditioning;
        /// <summary>
        /// Check button that shows or hides the grid's find panel.
        /// </summary>
        private DevExpress.XtraEditors.CheckButton btnSearch;

        /// <summary>
        /// Holds one string column per grid field. It is created once in
        /// LoadSettings_grdPreConditioning and bound to the grid until LoadListEnvironments rebinds
        /// the grid to the environment list.
        /// </summary>
        DataSet mDataSetPreConditioning = new DataSet();
        /// <summary>
        /// Row handles passed by ref to the WCSGridManager mouse-down, showing-editor and
        /// shown-editor helpers, so these three calls work on one shared selection state, which any
        /// of them may replace.
        /// </summary>
        int[] _selectedRowsPreConditioningGrid;
        
        /// <summary>
        /// Becomes true as soon as an editor is allowed to open or any editor handler runs, even if
        /// no row ends up saved. It is never set back to false in this class.
        /// </summary>
        public bool SomethingIsChanged { get; set; }

        /// <summary>
        /// The columns are created here and configured in LoadSettings_grdPreConditioningColumns.
        /// Their FieldName values must match the property names of the bound environment objects.
        /// The ID column stays hidden, but every handler reads it on each row to find the
        /// environment to load and save.
        /// </summary>
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colIDEnvironment = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colNRoom = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEnvironmentDescription = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEnabled = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colActivation = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colMinutes = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colMode = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colScenario = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
       
        /// <summary>
        /// Columns of the not-booked band. The End handlers and CellIsDisabled read them.
        /// </summary>
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEndEnabled = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEndActivation = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEndMode = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colEndScenario = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();

        /// <summary>
        /// Check-out scenario column, placed in the not-booked band. CellIsDisabled never locks it,
        /// and its handler saves without any condition.
        /// </summary>
        DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn grdPreConditioning_colCheckOutScenario = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridColumn();
                
        /// <summary>
        /// SizeOfMainForm is the size to fit under. The dialog is made 20 pixels smaller in each
        /// dimension, so 1280x1024 becomes 1260x1004.
        /// </summary>
        public BookedNonBookedManagement(System.Drawing.Size SizeOfMainForm)
        {
            InitializeComponent();
            // The window icons depend on the licence type, the hotel key and the client flag held
            // in Globals.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            Size = new System.Drawing.Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);
                      
            // Subscribes to the static language-change event. The Disposed handler removes the
            // subscription, so the static event no longer holds a reference to this form once it
            // is disposed.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
            Disposed += new EventHandler(BookedNonBookedManagement_Disposed);
        }

        /// <summary>
        /// Runs once when the form loads. The form is disabled and a waiting dialog is shown while
        /// grid configuration and the environment query run on the UI thread.
        /// </summary>
        private void BookedNonBookedManagement_Load(object sender, System.EventArgs e)
        {
            try
            {
                Enabled = false;

                // *** WAITING Dialog ***
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(557,"Caricamento"), ConstantsTranslatable.MessagePleaseWait);
                // Pumps pending messages so the waiting dialog paints before the blocking work
                // below starts.
                System.Windows.Forms.Application.DoEvents();

                // Grid configuration must come before LoadListEnvironments. The columns, their
                // repository editors and the lookup data sources need to exist when the data is
                // bound.
                LoadSettings_grdPreConditioning();
                
                LoadListEnvironments();

                MainForm.WCSMainForm.CloseFormWaiting();
                Enabled = true;
            }
            catch (System.Exception ex)
            {
                // Errors are only logged; nothing is shown to the user here.
                Globals.BigLogger?.LogException(ex);
            }
        }

        //------------------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------------------
        // GESTIONE PRECONDITIONING
        //------------------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------------------

        private void LoadSettings_grdPreConditioning()
        {
            // Configures the banded grid in four steps (base view options, band options, columns,
            // column editors) and then makes sure the backing DataTable exists. Columns must be
            // configured before their editors, because the editor step assigns ColumnEdit on these
            // column objects and LoadListScenarios reads it back.
            try
            {
                //CONFIG GRID
                WCSGridManager.LoadBaseGridViewSettings(grdPreConditioningView);

                //CONFIG GRID BANDS
                WCSGridManager.LoadBaseBandsSettings(grdPreConditioningView);

                //CONFIG GRID COLUMNS
                LoadSettings_grdPreConditioningColumns();

                //CONFIG GRID COLUMNS EDIT
                LoadSettings_grdPreConditioningColumnEdits();

                //CONFIG DATASET E TABLE
                if (!mDataSetPreConditioning.Tables.Contains(Globals.NameDataSetPreConditioning))
                {
                    // The Contains check guards this block, because DataTableCollection.Add throws
                    // when a table name already exists. The column names mirror the FieldName
                    // values set on the grid columns.
                    mDataSetPreConditioning.Tables.Add(Globals.NameDataSetPreConditioning);
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("ID");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("NRoom");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("EnvironmentDescription");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioning");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioning_Activation");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioning_Minutes");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioning_Mode");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioning_IDScenario");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioningEnd");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioningEnd_Activation");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("PreConditioningEnd_Mode");
                    mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning].Columns.Add("IDScenarioOnCheckout");
                }

                // The grid is bound to the table here. LoadListEnvironments runs after this method
                // during load and replaces the data source with the environment list.
                grdPreConditioningControl.DataSource = mDataSetPreConditioning.Tables[Globals.NameDataSetPreConditioning];
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Sets the name, field, localized caption, position and edit rights for the thirteen
        /// columns, with VisibleIndex running from 0 to 12 in column order. It then places them in
        /// three bands: environment identity, booked-room settings, and not-booked settings plus
        /// the check-out scenario.
        /// </summary>
        private void LoadSettings_grdPreConditioningColumns()
        {
            try
            {
                // Width 0, plus Visible = false set after the band is filled, keeps the ID out of
                // view. GetRowCellValue can still read it for each row.
                grdPreConditioning_colIDEnvironment.Name = "grdPreConditioning_colIDEnvironment";
                grdPreConditioning_colIDEnvironment.FieldName = "ID";
                grdPreConditioning_colIDEnvironment.Caption = "IDEnvironment";
                grdPreConditioning_colIDEnvironment.VisibleIndex = 0;
                grdPreConditioning_colIDEnvironment.Width = 0;

                grdPreConditioning_colNRoom.Name = "grdPreConditioning_colNRoom";
                grdPreConditioning_colNRoom.FieldName = "NRoom";
                grdPreConditioning_colNRoom.Caption = MultiLang.ml.ml_string(10433, "Numero Ambiente");
                grdPreConditioning_colNRoom.VisibleIndex = 1;
                grdPreConditioning_colNRoom.Visible = true;
                // Room number and description are read-only. Only the settings in the other two
                // bands can be edited.
                grdPreConditioning_colNRoom.OptionsColumn.AllowEdit = false;
                grdPreConditioning_colNRoom.Width = 20;

                grdPreConditioning_colEnvironmentDescription.Name = "grdPreConditioning_colEnvironmentDescription";
                grdPreConditioning_colEnvironmentDescription.FieldName = "EnvironmentDescription";
                grdPreConditioning_colEnvironmentDescription.Caption = MultiLang.ml.ml_string(559, "Descrizione");
                grdPreConditioning_colEnvironmentDescription.VisibleIndex = 2;
                grdPreConditioning_colEnvironmentDescription.Visible = true;
                grdPreConditioning_colEnvironmentDescription.OptionsColumn.AllowEdit = false;
                grdPreConditioning_colEnvironmentDescription.Width = 20;

                grdPreConditioning_colEnabled.Name = "grdPreConditioning_colEnabled";
                grdPreConditioning_colEnabled.FieldName = "PreConditioning";
                grdPreConditioning_colEnabled.Caption = MultiLang.ml.ml_string(10268, "Abilitato");
                grdPreConditioning_colEnabled.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colEnabled.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                grdPreConditioning_colEnabled.VisibleIndex = 3;
                grdPreConditioning_colEnabled.Visible = true;
                grdPreConditioning_colEnabled.OptionsColumn.AllowEdit = true;

                // FixedWidth keeps this column's width when the view resizes other columns, and
                // MinWidth sets its lower bound.
                grdPreConditioning_colEnabled.OptionsColumn.FixedWidth = true;
                grdPreConditioning_colEnabled.MinWidth = 10;

                grdPreConditioning_colActivation.Name = "grdPreConditioning_colActivation";
                grdPreConditioning_colActivation.FieldName = "PreConditioning_Activation";
                grdPreConditioning_colActivation.Caption = MultiLang.ml.ml_string(10522, "Quando");
                grdPreConditioning_colActivation.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colActivation.VisibleIndex = 4;
                grdPreConditioning_colActivation.Visible = true;
                grdPreConditioning_colActivation.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colActivation.Width = 20;

                grdPreConditioning_colMinutes.Name = "grdPreConditioning_colMinutes";
                grdPreConditioning_colMinutes.FieldName = "PreConditioning_Minutes";
                grdPreConditioning_colMinutes.Caption = MultiLang.ml.ml_string(10523, "Anticipo [min]");
                grdPreConditioning_colMinutes.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colMinutes.VisibleIndex = 5;
                grdPreConditioning_colMinutes.Visible = true;
                grdPreConditioning_colMinutes.OptionsColumn.AllowEdit = true;

                // Same fixed-width treatment for the minutes column, with a minimum of 20.
                grdPreConditioning_colMinutes.OptionsColumn.FixedWidth = true;
                grdPreConditioning_colMinutes.MinWidth = 20;

                grdPreConditioning_colMode.Name = "grdPreConditioning_colMode";
                grdPreConditioning_colMode.FieldName = "PreConditioning_Mode";
                grdPreConditioning_colMode.Caption = MultiLang.ml.ml_string(1330, "Modalità");
                grdPreConditioning_colMode.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colMode.VisibleIndex = 6;
                grdPreConditioning_colMode.Visible = true;
                grdPreConditioning_colMode.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colMode.Width = 20;

                grdPreConditioning_colScenario.Name = "grdPreConditioning_colScenario";
                grdPreConditioning_colScenario.FieldName = "PreConditioning_IDScenario";
                grdPreConditioning_colScenario.Caption = MultiLang.ml.ml_string(68, "Scenario");
                grdPreConditioning_colScenario.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colScenario.VisibleIndex = 7;
                grdPreConditioning_colScenario.Visible = true;
                grdPreConditioning_colScenario.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colScenario.Width = 20;
                
                // The End columns repeat the booked-band layout and reuse the same captions for
                // enabled, when and mode.
                grdPreConditioning_colEndEnabled.Name = "grdPreConditioning_colEndEnabled";
                grdPreConditioning_colEndEnabled.FieldName = "PreConditioningEnd";
                grdPreConditioning_colEndEnabled.Caption = MultiLang.ml.ml_string(10268, "Abilitato");
                grdPreConditioning_colEndEnabled.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colEndEnabled.UnboundType = DevExpress.Data.UnboundColumnType.Boolean;
                grdPreConditioning_colEndEnabled.VisibleIndex = 8;
                grdPreConditioning_colEndEnabled.Visible = true;
                grdPreConditioning_colEndEnabled.OptionsColumn.AllowEdit = true;

                grdPreConditioning_colEndEnabled.OptionsColumn.FixedWidth = true;
                grdPreConditioning_colEndEnabled.MinWidth = 10;

                grdPreConditioning_colEndActivation.Name = "grdPreConditioning_colEndActivation";
                grdPreConditioning_colEndActivation.FieldName = "PreConditioningEnd_Activation";
                grdPreConditioning_colEndActivation.Caption = MultiLang.ml.ml_string(10522, "Quando");
                grdPreConditioning_colEndActivation.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colEndActivation.VisibleIndex = 9;
                grdPreConditioning_colEndActivation.Visible = true;
                grdPreConditioning_colEndActivation.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colEndActivation.Width = 20;                

                grdPreConditioning_colEndMode.Name = "grdPreConditioning_colEndMode";
                grdPreConditioning_colEndMode.FieldName = "PreConditioningEnd_Mode";
                grdPreConditioning_colEndMode.Caption = MultiLang.ml.ml_string(1330, "Modalità");
                grdPreConditioning_colEndMode.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colEndMode.VisibleIndex = 10;
                grdPreConditioning_colEndMode.Visible = true;
                grdPreConditioning_colEndMode.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colEndMode.Width = 20;

                grdPreConditioning_colEndScenario.Name = "grdPreConditioning_colEndScenario";
                grdPreConditioning_colEndScenario.FieldName = "PreConditioningEnd_IDScenario";
                grdPreConditioning_colEndScenario.Caption = MultiLang.ml.ml_string(68, "Scenario");
                grdPreConditioning_colEndScenario.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colEndScenario.VisibleIndex = 11;
                grdPreConditioning_colEndScenario.Visible = true;
                grdPreConditioning_colEndScenario.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colEndScenario.Width = 20;                

                grdPreConditioning_colCheckOutScenario.Name = "grdPreConditioning_colCheckOutScenario";
                grdPreConditioning_colCheckOutScenario.FieldName = "IDScenarioOnCheckout";
                grdPreConditioning_colCheckOutScenario.Caption = MultiLang.ml.ml_string(10535, "Scenario al check out"); 
                grdPreConditioning_colCheckOutScenario.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                grdPreConditioning_colCheckOutScenario.VisibleIndex = 12;
                grdPreConditioning_colCheckOutScenario.Visible = true;
                grdPreConditioning_colCheckOutScenario.OptionsColumn.AllowEdit = true;
                grdPreConditioning_colCheckOutScenario.Width = 20;

                grdBandEnvironment.Caption = MultiLang.ml.ml_string(874, "Ambiente");
                grdBandEnvironment.Columns.Add(grdPreConditioning_colIDEnvironment);
                grdBandEnvironment.Columns.Add(grdPreConditioning_colNRoom);
                grdBandEnvironment.Columns.Add(grdPreConditioning_colEnvironmentDescription);

                // Hidden after being placed in the band. Its value stays readable through
                // GetRowCellValue, which every handler and CellIsDisabled use to get the
                // environment ID.
                grdPreConditioning_colIDEnvironment.Visible = false;

                // The first settings band groups the booked-room fields. The second groups the
                // not-booked fields and the check-out scenario. CellIsDisabled applies its lock
                // rules by these groups.
                grdBandPreConditioning.Caption = MultiLang.ml.ml_string(10520, "Gestione camere Booked");
                grdBandPreConditioning.Columns.Add(grdPreConditioning_colEnabled);
                grdBandPreConditioning.Columns.Add(grdPreConditioning_colActivation);
                grdBandPreConditioning.Columns.Add(grdPreConditioning_colMinutes);
                grdBandPreConditioning.Columns.Add(grdPreConditioning_colMode);
                grdBandPreConditioning.Columns.Add(grdPreConditioning_colScenario);

                grdBandPostConditioning.Caption = MultiLang.ml.ml_string(10521, "Gestione camere Not Booked");
                grdBandPostConditioning.Columns.Add(grdPreConditioning_colEndEnabled);
                grdBandPostConditioning.Columns.Add(grdPreConditioning_colEndActivation);
                grdBandPostConditioning.Columns.Add(grdPreConditioning_colEndMode);
                grdBandPostConditioning.Columns.Add(grdPreConditioning_colEndScenario);
                grdBandPostConditioning.Columns.Add(grdPreConditioning_colCheckOutScenario);
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Creates one repository editor per editable column and hooks each to its bulk-update
        /// handler. The check boxes use EditValueChanging, so the handler sees the new value before
        /// it is committed. The lookups and the spin editor use EditValueChanged. The mode and
        /// scenario lists are filled only after the editors they target are attached, because the
        /// loaders fetch those editors back through ColumnEdit.
        /// </summary>
        private void LoadSettings_grdPreConditioningColumnEdits()
        {
            try
            {
                //Abilitato
                RepositoryItemCheckEdit chkActive = new RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref chkActive);
                chkActive.EditValueChanging += new ChangingEventHandler(PreConditioning_chkEnabled_EditValueChanging);
                grdPreConditioning_colEnabled.ColumnEdit = chkActive;

                //Quando
                RepositoryItemLookUpEdit lkuActivation = new RepositoryItemLookUpEdit();
                // A lookup set up this way stores the WCSComboItem Value in the cell and shows the
                // Description. The handlers cast EditValue back to the matching enum.
                WCSGridManager.LoadBaseLookUpSettings(ref lkuActivation, "Value", "Description");
                lkuActivation.Columns.Add(new LookUpColumnInfo("Description"));
                lkuActivation.EditValueChanged += new EventHandler(PreConditioning_lkuActivation_EditValueChanged);
                grdPreConditioning_colActivation.ColumnEdit = lkuActivation;

                // Two start choices for booked rooms. Their int values come from the
                // PreConditioningActivation enum, so the cell value casts straight back to it in
                // the handler and in CellIsDisabled.
                var lstActivation = new List<WCS.Package.WCSComboItem<int>>() {
                    new WCSComboItem<int>((int)(WCSStatic.PreConditioningActivation.BeforeReservationStart), MultiLang.ml.ml_string(10557, "Prima della prenotazione")),
                    new WCSComboItem<int>((int)(WCSStatic.PreConditioningActivation.OnCheckIn), MultiLang.ml.ml_string(10558, "Al check in")),
                };
                lkuActivation.DataSource = lstActivation;

                //Anticipo
                RepositoryItemSpinEdit spnEdit = new RepositoryItemSpinEdit();
                WCSGridManager.LoadBaseSpinEditSettings(ref spnEdit);
                spnEdit.EditValueChanged += new EventHandler(PreConditioning_spnMinutes_EditValueChanged);
                grdPreConditioning_colMinutes.ColumnEdit = spnEdit;

                //Modalità
                RepositoryItemLookUpEdit lkuMode = new RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lkuMode, "Value", "Description");
                lkuMode.Columns.Add(new LookUpColumnInfo("Description"));
                lkuMode.EditValueChanged += new EventHandler(PreConditioning_lkuMode_EditValueChanged);
                grdPreConditioning_colMode.ColumnEdit = lkuMode;

                // First call uses the default -1. That lists every booked mode, including card
                // simulation, and refreshes the view.
                LoadList_lkuMode();

                //Scenario
                RepositoryItemLookUpEdit lkuScenario = new RepositoryItemLookUpEdit();
                // Scenario lookups key on ID and display Name. Their shared list is supplied later
                // by LoadListScenarios.
                WCSGridManager.LoadBaseLookUpSettings(ref lkuScenario, "ID", "Name");
                lkuScenario.Columns.Add(new LookUpColumnInfo("Name"));
                lkuScenario.EditValueChanged += new EventHandler(PreConditioning_lkuScenario_EditValueChanged);
                grdPreConditioning_colScenario.ColumnEdit = lkuScenario;

                // Not-booked band: the same editor kinds, wired to the End handlers.
                RepositoryItemCheckEdit chkEndActive = new RepositoryItemCheckEdit();
                WCSGridManager.LoadBaseCheckBoxSettings(ref chkEndActive);
                chkEndActive.EditValueChanging += new ChangingEventHandler(PreConditioning_chkEndEnabled_EditValueChanging);
                grdPreConditioning_colEndEnabled.ColumnEdit = chkEndActive;

                RepositoryItemLookUpEdit lkuEndActivation = new RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lkuEndActivation, "Value", "Description");
                lkuEndActivation.Columns.Add(new LookUpColumnInfo("Description"));
                lkuEndActivation.EditValueChanged += new EventHandler(PreConditioning_lkuEndActivation_EditValueChanged);
                grdPreConditioning_colEndActivation.ColumnEdit = lkuEndActivation;

                // The not-booked band uses its own enum, PreConditioningEndActivation, with two
                // choices.
                var lstEndActivation = new List<WCS.Package.WCSComboItem<int>>() {
                    new WCSComboItem<int>((int)(WCSStatic.PreConditioningEndActivation.OnCheckout), MultiLang.ml.ml_string(10559, "Al check out")),
                    new WCSComboItem<int>((int)(WCSStatic.PreConditioningEndActivation.OnReservationEnd), MultiLang.ml.ml_string(10560, "Dopo la fine della prenotazione")),
                };
                lkuEndActivation.DataSource = lstEndActivation;

                RepositoryItemLookUpEdit lkuEndMode = new RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lkuEndMode, "Value", "Description");
                lkuEndMode.Columns.Add(new LookUpColumnInfo("Description"));
                lkuEndMode.EditValueChanged += new EventHandler(PreConditioning_lkuEndMode_EditValueChanged);
                grdPreConditioning_colEndMode.ColumnEdit = lkuEndMode;

                // Fills the end-mode list with all entries before any row is edited.
                LoadList_lkuEndMode();

                RepositoryItemLookUpEdit lkuEndScenario = new RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lkuEndScenario, "ID", "Name");
                lkuEndScenario.Columns.Add(new LookUpColumnInfo("Name"));
                lkuEndScenario.EditValueChanged += new EventHandler(PreConditioning_lkuEndScenario_EditValueChanged);
                grdPreConditioning_colEndScenario.ColumnEdit = lkuEndScenario;

                RepositoryItemLookUpEdit lkuCheckOutScenario = new RepositoryItemLookUpEdit();
                WCSGridManager.LoadBaseLookUpSettings(ref lkuCheckOutScenario, "ID", "Name");
                lkuCheckOutScenario.Columns.Add(new LookUpColumnInfo("Name"));
                lkuCheckOutScenario.EditValueChanged += new EventHandler(PreConditioning_lkuCheckOutScenario_EditValueChanged);
                grdPreConditioning_colCheckOutScenario.ColumnEdit = lkuCheckOutScenario;

                // Must follow the three scenario editor assignments. It casts each column's
                // ColumnEdit to a lookup and sets its DataSource, so a missing editor would cause
                // a null reference there.
                LoadListScenarios();
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        //------------------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------------------

        private void LoadListEnvironments(string searchDescription = "")
        {
            // Reads the environments whose TYPE_ENVIRONMENT equals the integer value of
            // EnvironmentType.Room and binds the grid to the result.
            try
            {
                // Clear empties the current list. The out argument then replaces the field with
                // the list returned by the query, and that list is what the grid and btnEsc_Click
                // use afterwards.
                _listEnvironments.Clear();

                Globals.BigQuery.GetEnvironmentsByWhereClause(String.Format("TYPE_ENVIRONMENT={0}", (int)WCSStatic.EnvironmentType.Room), out _listEnvironments);
                grdPreConditioningControl.DataSource = _listEnvironments;
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Builds one scenario list that starts with a "none" entry whose ID is -1. The same list
        /// instance is given to the booked, not-booked and check-out scenario lookups.
        /// </summary>
        private void LoadListScenarios()
        {
            try
            {
                WCSDB.BIGScenarioDB scenario = new WCSDB.BIGScenarioDB();
                scenario.ID = -1;
                scenario.Name = MultiLang.ml.ml_string(723, "Nessuno");

                System.Collections.Generic.List<WCSDB.BIGScenarioDB> lstScenarios = null;
                System.Exception exquery = null;
                // Called with an empty where clause. On failure the returned exception is ignored
                // and an empty list is used, so the lookups still offer the -1 entry.
                if (!Globals.BigQuery.GetScenariosByWhereClause("", out lstScenarios, out exquery))
                {
                    lstScenarios = new System.Collections.Generic.List<WCSDB.BIGScenarioDB>();
                }

                // Inserted at index 0 so the "none" choice heads every dropdown, and a cell
                // holding -1 displays it.
                lstScenarios.Insert(0, scenario);

                RepositoryItemLookUpEdit lkuScenario = grdPreConditioning_colScenario.ColumnEdit as RepositoryItemLookUpEdit;
                lkuScenario.DataSource = lstScenarios;

                RepositoryItemLookUpEdit lkuEndScenario = grdPreConditioning_colEndScenario.ColumnEdit as RepositoryItemLookUpEdit;
                lkuEndScenario.DataSource = lstScenarios;

                RepositoryItemLookUpEdit lkuCheckOutScenario = grdPreConditioning_colCheckOutScenario.ColumnEdit as RepositoryItemLookUpEdit;
                lkuCheckOutScenario.DataSource = lstScenarios;
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Builds the booked-mode choices. With the default -1 the list holds all five modes and
        /// the whole view is refreshed. With a real environment ID, the card-simulation entry is
        /// kept only if that environment has card-reader addresses for the HolderPID_CardInserted
        /// property, and no refresh happens. For a room without such an address the list has four
        /// entries: comfort, standby, economy and run scenario.
        /// </summary>
        private void LoadList_lkuMode(int idEnvironment = -1)
        {
            try
            {
                var lstMode = new System.Collections.Generic.List<WCS.Package.WCSComboItem<int>>();

                if (idEnvironment != -1)
                {
                    System.Collections.Generic.List<WCSDB.BIGAddressDB> lstAddresses = null;
                    // A failed query and an empty address list both leave card simulation out.
                    if (Globals.BigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(idEnvironment,
                                                                                             "HolderPID_CardInserted",
                                                                                             WCSStatic.DeviceFamily.CardReader,
                                                                                             out lstAddresses, true))
                    {
                        if (lstAddresses.Count > 0)
                        {
                            lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecCommands, MultiLang.ml.ml_string(10551, "Simula presenza card")));
                        }
                    }
                }
                else
                {
                    lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecCommands, MultiLang.ml.ml_string(10551, "Simula presenza card")));
                }

                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetComfort, MultiLang.ml.ml_string(10552, "Imposta termostati in comfort")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetStandBy, MultiLang.ml.ml_string(10553, "Imposta termostati in standby")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetEconomy, MultiLang.ml.ml_string(10554, "Imposta termostati in economy")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecScenario, MultiLang.ml.ml_string(1331, "Esegui scenario")));

                // The repository item is shared by every cell of the column, so this list replaces
                // the choices for all rows, not only the focused one.
                RepositoryItemLookUpEdit lkuMode = grdPreConditioning_colMode.ColumnEdit as RepositoryItemLookUpEdit;
                lkuMode.DataSource = lstMode;

                // Only the initial load refreshes the view. The per-row reload from ShowingEditor
                // runs while an editor is about to open.
                if (idEnvironment == -1)
                {
                    grdPreConditioningView.RefreshData();
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Same scheme as LoadList_lkuMode, for the not-booked band, with a different set: card
        /// removal (conditional), standby, economy, off/protection and run scenario. Comfort is not
        /// offered here, and off/protection is not offered in the booked list. Both lists take
        /// their values from PreConditioningMode, so both mode columns cast to the same enum.
        /// </summary>
        private void LoadList_lkuEndMode(int idEnvironment = -1)
        {
            try
            {
                var lstMode = new System.Collections.Generic.List<WCS.Package.WCSComboItem<int>>();

                if (idEnvironment != -1)
                {
                    System.Collections.Generic.List<WCSDB.BIGAddressDB> lstAddresses = null;
                    if (Globals.BigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(idEnvironment,
                                                                                             "HolderPID_CardInserted",
                                                                                             WCSStatic.DeviceFamily.CardReader,
                                                                                             out lstAddresses, true))
                    {
                        if (lstAddresses.Count > 0)
                        {
                            lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecCommands, MultiLang.ml.ml_string(10556, "Simula rimozione card")));
                        }
                    }
                }
                else
                {
                    lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecCommands, MultiLang.ml.ml_string(10556, "Simula rimozione card")));
                }

                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetStandBy, MultiLang.ml.ml_string(10553, "Imposta termostati in standby")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetEconomy, MultiLang.ml.ml_string(10554, "Imposta termostati in economy")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.SetProtection, MultiLang.ml.ml_string(10561, "Imposta termostati in Off/Protection")));
                lstMode.Add(new WCS.Package.WCSComboItem<int>((int)WCSStatic.PreConditioningMode.ExecScenario, MultiLang.ml.ml_string(1331, "Esegui scenario")));

                // Replaces the shared list of the end-mode column for all rows.
                RepositoryItemLookUpEdit lkuMode = grdPreConditioning_colEndMode.ColumnEdit as RepositoryItemLookUpEdit;
                lkuMode.DataSource = lstMode;

                if (idEnvironment == -1)
                {
                    grdPreConditioningView.RefreshData();
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        //------------------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------------------
        private void grdPreConditioningView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Delegates to the shared grid helper and passes the selection array by ref.
            WCSGridManager.MouseDownHandler(grdPreConditioningView, ref e, ref _selectedRowsPreConditioningGrid);
        }

        private void grdPreConditioningView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The helper may set e.Cancel and uses CellIsDisabled to decide whether the focused
            // cell is locked. Only when the editor may open does this handler narrow the mode list
            // to the focused row's environment and mark the form as changed.
            WCSGridManager.ShowingEditorHandler(grdPreConditioningView, ref e, ref _selectedRowsPreConditioningGrid, CellIsDisabled);

            try
            {
                if (!e.Cancel)
                {
                    if (grdPreConditioningView.FocusedColumn == grdPreConditioning_colMode)
                    {
                        // The hidden ID column is read as int, and the mode list is rebuilt for
                        // that environment just before the dropdown opens. For example, opening
                        // the mode cell of a room without a card reader offers four modes instead
                        // of five.
                        LoadList_lkuMode((int)grdPreConditioningView.GetFocusedRowCellValue(grdPreConditioning_colIDEnvironment));
                    }
                    else if (grdPreConditioningView.FocusedColumn == grdPreConditioning_colEndMode)
                    {
                        LoadList_lkuEndMode((int)grdPreConditioningView.GetFocusedRowCellValue(grdPreConditioning_colIDEnvironment));
                    }

                    // Set when an editor opens, before any value has been changed.
                    SomethingIsChanged = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void grdPreConditioningView_ShownEditor(object sender, System.EventArgs e)
        {
            // Called after the editor is shown and receives the same shared selection array.
            WCSGridManager.ShownEditorHandler(sender as GridView, ref _selectedRowsPreConditioningGrid);
        }

        /// <summary>
        /// Toggling the booked check box on any selected row applies the new value to every
        /// selected row. For each row the environment is read again by ID, updated, saved under the
        /// logged-in user, and the grid cell is set to the value.
        /// </summary>
        private void PreConditioning_chkEnabled_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCheckBox)
                {
                    _updatingCheckBox = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    // Taken from e.NewValue because this handler runs on EditValueChanging, before
                    // the editor commits.
                    bool value = (bool)e.NewValue;

                    foreach (int row in rowList)
                    {
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        // A row whose environment cannot be read is skipped and its cells are left
                        // unchanged.
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            environment.PreConditioning = value;

                            // Keeps the two bands consistent. Turning booked handling on for a
                            // room whose end handling is off resets the end settings and shows the
                            // reset activation and mode. For example, if three rooms are selected
                            // and the box is ticked, all three are saved, and any of them with the
                            // end box clear also gets its end activation and mode reset.
                            if (value && !environment.PreConditioningEnd) 
                            {
                                environment.ResetPreConditioningEnd();
                                grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndActivation, environment.PreConditioningEnd_Activation);
                                grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndMode, environment.PreConditioningEnd_Mode);
                            }

                            // Saved before the cell is written, so the database already holds the
                            // change when the grid is updated.
                            environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEnabled, value);
                        }
                    }

                    // Cleared here and again in the catch. If one row throws, the remaining rows
                    // are skipped, but the guard does not stay set.
                    _updatingCheckBox = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCheckBox = false;
            }
        }

        /// <summary>
        /// Applies the chosen booked start to every selected row whose booked box is ticked. Rows
        /// with the box clear are not saved, and their cell is set back to the environment's stored
        /// value. For example, with three rows selected and two of them ticked, two environments
        /// are saved and the third keeps its old choice.
        /// </summary>
        private void PreConditioning_lkuActivation_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    // EditValue is the WCSComboItem Value of the chosen entry, cast to the enum. A
                    // null EditValue makes the unboxing throw, and the catch logs it.
                    WCSStatic.PreConditioningActivation value = (WCSStatic.PreConditioningActivation)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        // The booked and end flags come from the grid row, so the decision follows
                        // what the grid shows, while the save goes to the freshly read
                        // environment.
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        bool endEnabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndEnabled);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            if (enabled)
                            {
                                environment.PreConditioning_Activation = value;

                                // When the end band is off, its activation is reset as well and
                                // the reset value is shown in that row.
                                if (!endEnabled)
                                {
                                    environment.ResetPreConditioningEndActivation();
                                    grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndActivation, environment.PreConditioningEnd_Activation);
                                }

                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            // Written from the environment rather than from the chosen value, so
                            // the cell shows what is stored.
                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colActivation, environment.PreConditioning_Activation);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            // Runs whether or not the guard allowed the update. It closes the in-place editor so
            // the focused cell shows the value written above.
            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Applies the lead time in minutes to every selected row. The value is clamped to 0..1425,
        /// so 1500 becomes 1425 and -5 becomes 0. It is saved only where the booked box is ticked
        /// and the start is BeforeReservationStart, the same condition under which CellIsDisabled
        /// leaves the minutes cell editable. Other rows get their stored value back.
        /// </summary>
        private void PreConditioning_spnMinutes_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (!_updatingSpin)
                {
                    // Unlike the lookup handlers, this handler sets the changed flag only when the
                    // guard lets the update run.
                    SomethingIsChanged = true;
                    _updatingSpin = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    // Convert.ToInt32 rounds the decimal spin value to the nearest integer, with
                    // halves going to the even number, so 2.5 gives 2 and 3.5 gives 4.
                    int value = Convert.ToInt32((sender as SpinEdit).Value);

                    if (value > 1425)
                    {
                        value = 1425;
                    }
                    else if (value < 0)
                    {
                        value = 0;
                    }

                    foreach (int row in rowList)
                    {
                        var enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        var activation = (WCSStatic.PreConditioningActivation)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colActivation);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {

                            if (enabled && activation == WCSStatic.PreConditioningActivation.BeforeReservationStart)
                            {
                                environment.PreConditioning_Minutes = value;
                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colMinutes, environment.PreConditioning_Minutes);
                        }
                    }


                    _updatingSpin = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingSpin = false;
            }
        }

        /// <summary>
        /// Booked-mode counterpart of the activation handler. It saves the mode on ticked rows and,
        /// where the end band is off, also resets the end mode and shows it in the row.
        /// </summary>
        private void PreConditioning_lkuMode_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    WCSStatic.PreConditioningMode value = (WCSStatic.PreConditioningMode)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        bool endEnabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndEnabled);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            if (enabled)
                            {
                                environment.PreConditioning_Mode = value;

                                if (!endEnabled)
                                {
                                    environment.ResetPreConditioningEndMode();
                                    grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndMode, environment.PreConditioningEnd_Mode);
                                }

                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colMode, environment.PreConditioning_Mode);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Sets the booked scenario on selected rows whose booked box is ticked and whose booked
        /// mode is run scenario, which matches the CellIsDisabled rule for that cell. The value is
        /// a scenario ID, or -1 for the "none" entry.
        /// </summary>
        private void PreConditioning_lkuScenario_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    int value = (int)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        // The mode is read from the grid row, not from the reloaded environment.
                        WCSStatic.PreConditioningMode mode = (WCSStatic.PreConditioningMode)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colMode);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {

                            if (enabled && mode == WCSStatic.PreConditioningMode.ExecScenario)
                            {
                                environment.PreConditioning_IDScenario = value;
                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colScenario, environment.PreConditioning_IDScenario);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Toggling the not-booked check box on any selected row applies the value to every
        /// selected row. Clearing it on a room whose booked setting is on resets the end settings
        /// and shows the reset activation and mode.
        /// </summary>
        private void PreConditioning_chkEndEnabled_EditValueChanging(object sender, ChangingEventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCheckBox)
                {
                    _updatingCheckBox = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    bool value = (bool)e.NewValue;

                    foreach (int row in rowList)
                    {
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            environment.PreConditioningEnd = value;

                            // Mirror of the rule in the booked handler, triggered by turning the
                            // end setting off instead of turning the booked setting on.
                            if (!value && environment.PreConditioning)
                            {
                                environment.ResetPreConditioningEnd();
                                grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndActivation, environment.PreConditioningEnd_Activation);
                                grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndMode, environment.PreConditioningEnd_Mode);
                            }

                            environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            // Written from the environment, which now holds the new flag.
                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndEnabled, environment.PreConditioningEnd);
                        }
                    }

                    _updatingCheckBox = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCheckBox = false;
            }
        }

        /// <summary>
        /// Sets the not-booked start event on rows whose end box is ticked. Other rows revert to
        /// their stored value.
        /// </summary>
        private void PreConditioning_lkuEndActivation_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    WCSStatic.PreConditioningEndActivation value = (WCSStatic.PreConditioningEndActivation)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        bool endEnabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndEnabled);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            if (endEnabled)
                            {
                                environment.PreConditioningEnd_Activation = value;
                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndActivation, environment.PreConditioningEnd_Activation);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Same pattern for the not-booked mode: it is saved only where the end box is ticked, and
        /// no other field is reset.
        /// </summary>
        private void PreConditioning_lkuEndMode_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    WCSStatic.PreConditioningMode value = (WCSStatic.PreConditioningMode)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        bool endEnabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndEnabled);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            if (endEnabled)
                            {
                                environment.PreConditioningEnd_Mode = value;
                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndMode, environment.PreConditioningEnd_Mode);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Sets the not-booked scenario ID on rows whose end mode is run scenario and where either
        /// box is ticked. For example, a row with the booked box ticked, the end box clear and the
        /// end mode set to run scenario is saved.
        /// </summary>
        private void PreConditioning_lkuEndScenario_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    int value = (int)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        bool enabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEnabled);
                        bool endEnabled = (bool)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndEnabled);
                        WCSStatic.PreConditioningMode endMode = (WCSStatic.PreConditioningMode)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colEndMode);
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {

                            if ((enabled || endEnabled) && endMode == WCSStatic.PreConditioningMode.ExecScenario)
                            {
                                environment.PreConditioningEnd_IDScenario = value;
                                environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            }

                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colEndScenario, environment.PreConditioningEnd_IDScenario);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }

        /// <summary>
        /// Writes the check-out scenario to every selected row without any condition, then shows
        /// the chosen value. A value of -1 means the "none" entry.
        /// </summary>
        private void PreConditioning_lkuCheckOutScenario_EditValueChanged(object sender, System.EventArgs e)
        {
            try
            {
                SomethingIsChanged = true;

                if (!_updatingCombo)
                {
                    _updatingCombo = true;

                    int[] rowList = WCSGridManager.GetSelectedRows(grdPreConditioningView);

                    int value = (int)(sender as LookUpEdit).EditValue;
                    foreach (int row in rowList)
                    {
                        int idEnvironment = (int)grdPreConditioningView.GetRowCellValue(row, grdPreConditioning_colIDEnvironment);
                        WCSDB.BIGEnvironmentDB environment = null;
                        if (Globals.BigQuery.GetEnvironmentByID(idEnvironment, out environment))
                        {
                            environment.IDScenarioOnCheckout = value;
                            environment.SaveChanges(Globals.CurrentUserLogged.Username);
                            grdPreConditioningView.SetRowCellValue(row, grdPreConditioning_colCheckOutScenario, value);
                        }
                    }

                    _updatingCombo = false;
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                _updatingCombo = false;
            }

            grdPreConditioningView.CloseEditor();
        }


        //------------------------------------------------------------------------------------------------------------------------
        private void grdPreConditioningView_RowCellStyle(object sender, RowCellStyleEventArgs e)
        {
            // Styling delegates to the helper with both predicates, so locked cells are styled by
            // the same rule that blocks their editors.
            GridView view = (GridView)sender;

            WCSGridManager.SetCellStyle(ref e, view, CellIsDisabled, CellIsEmpty);
        }

        //------------------------------------------------------------------------------------------------------------------------
        private bool CellIsDisabled(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
        {
            // Decides whether a cell is locked by comparing ColIndex with each column's
            // AbsoluteIndex. In the booked band, when, minutes, mode and scenario are locked while
            // the booked box is clear. With the box ticked, minutes stay locked unless the start
            // is BeforeReservationStart, and scenario stays locked unless the mode is run
            // scenario. In the not-booked band, when, mode and scenario are locked while the end
            // box is clear, and scenario is also locked unless the end mode is run scenario. For
            // example, a ticked row whose start is OnCheckIn has minutes locked and mode open.
            bool retValue = false;

            try
            {
                // Any other view returns false.
                if (CurrentView == grdPreConditioningView)
                {
                    if (ColIndex == grdPreConditioning_colActivation.AbsoluteIndex || ColIndex == grdPreConditioning_colMinutes.AbsoluteIndex || ColIndex == grdPreConditioning_colMode.AbsoluteIndex || ColIndex == grdPreConditioning_colScenario.AbsoluteIndex)
                    {
                        if ((bool)grdPreConditioningView.GetRowCellValue(RowHandle, grdPreConditioning_colEnabled))
                        {
                            if (ColIndex == grdPreConditioning_colMinutes.AbsoluteIndex)
                            {
                                if ((WCSStatic.PreConditioningActivation)grdPreConditioningView.GetRowCellValue(RowHandle, grdPreConditioning_colActivation) != WCSStatic.PreConditioningActivation.BeforeReservationStart)
                                {
                                    retValue = true;
                                }
                            }
                            else if (ColIndex == grdPreConditioning_colScenario.AbsoluteIndex)
                            {
                                if ((WCSStatic.PreConditioningMode)grdPreConditioningView.GetRowCellValue(RowHandle, grdPreConditioning_colMode) != WCSStatic.PreConditioningMode.ExecScenario)
                                {
                                    retValue = true;
                                }
                            }
                        }
                        else
                        {
                            retValue = true;
                        }
                    }
                    else if (ColIndex == grdPreConditioning_colEndActivation.AbsoluteIndex || ColIndex == grdPreConditioning_colEndMode.AbsoluteIndex || ColIndex == grdPreConditioning_colEndScenario.AbsoluteIndex)
                    {
                        if ((bool)grdPreConditioningView.GetRowCellValue(RowHandle, grdPreConditioning_colEndEnabled))
                        {
                            if (ColIndex == grdPreConditioning_colEndScenario.AbsoluteIndex)
                            {
                                if ((WCSStatic.PreConditioningMode)grdPreConditioningView.GetRowCellValue(RowHandle, grdPreConditioning_colEndMode) != WCSStatic.PreConditioningMode.ExecScenario)
                                {
                                    retValue = true;
                                }
                            }
                        }
                        else
                        {
                            retValue = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // A failed cast, such as a null cell unboxed to bool, is logged and the cell is
                // treated as unlocked.
                Globals.BigLogger?.LogException(ex);
            }

            return retValue;
        }

        //------------------------------------------------------------------------------------------------------------------------
        private bool CellIsEmpty(DevExpress.XtraGrid.Views.Grid.GridView CurrentView, int RowHandle, int ColIndex)
        {
            // Reports no cell as empty. It is passed to SetCellStyle together with CellIsDisabled.
            bool retValue = false;

            return retValue;
        }

        //------------------------------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------------------------------

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // The search button shows or hides the grid's find panel on each click.
            if (grdPreConditioningView.IsFindPanelVisible)
            {
                grdPreConditioningView.HideFindPanel();
            }
            else
            {
                grdPreConditioningView.ShowFindPanel();
            }
        }

        /// <summary>
        /// Runs on click and, because btnEsc is the form's CancelButton, on the Esc key too. For
        /// each bound environment that reports a change in either band, it regenerates both sets of
        /// logics and saves. When the booked start is BeforeReservationStart, it also checks every
        /// booked reservation of that room. If at least one environment was processed, one server
        /// refresh is requested before the form closes.
        /// </summary>
        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            bool value = false;

            foreach (WCSDB.BIGEnvironmentDB environment in _listEnvironments)
            {
                // Only environments with a change flag set are processed. Each one updates both
                // logic sets, even if only one band changed.
                if (environment.PreConditioningChanged || environment.PreConditioningEndChanged)
                {
                    Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, environment, -1);
                    Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, environment, -1);

                    // Records that the server refresh below is needed.
                    value = true;
                    environment.SaveChanges(Globals.CurrentUserLogged.Username);

                    if (environment.PreConditioning_Activation == WCSStatic.PreConditioningActivation.BeforeReservationStart)
                    {
                        System.Collections.Generic.List<WCSDB.SelraLio> reservations = null;
                        // If the reservation query fails, no check runs for that room; the
                        // environment has already been saved.
                        if (Globals.BigQuery.GetReservationByIDEnvironmentAndState(environment.ID, WCSStatic.ReservationState.Booked, out reservations))
                        {
                            foreach (WCSDB.SelraLio reservation in reservations)
                            {
                                // Each booked reservation is checked separately, against the
                                // settings just saved.
                                Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, reservation, null, 0);
                                // Keeps the UI responsive while the reservations are checked one
                                // by one on the UI thread.
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                    }
                }
            }

            if (value)
            {
                long CmdID;
                // One low-priority refresh request covers the whole batch and is sent only when
                // something was processed.
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH", "True", 100, "STRING", out CmdID, BIGServer3.Priority.prLow, "srvWCSService");
                Application.DoEvents();
            }

            // Close raises FormClosing, where the address reload may run.
            Close();
        }

        /// <summary>
        /// Registered on the language-change event. It has no body here, so a derived form can
        /// override it to update its captions.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        public void BookedNonBookedManagement_Disposed(object sender, EventArgs e)
        {
            // Removes the handler added in the constructor. A new delegate instance works for
            // removal because delegates compare equal by target and method.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }
        
        /// <summary>
        /// Rebuilds the WCS addresses for the user's default language when the reload flag is set.
        /// Errors are logged with the form's type name and a context string.
        /// </summary>
        private void BookedNonBookedManagement_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                if (_needToReloadAddresses)
                {
                    Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
                }
            }
            catch (System.Exception ex)
            {
                Globals.BigLogger.LogException(ex, this.GetType().Name, "BookedNonBookedManagement", null);
            }
        }

        /// <summary>
        /// Disposing the components container also disposes the image collection, which was created
        /// with it.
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
        /// Designer-generated layout: a ribbon and status bar, a top panel with the search toggle,
        /// and a center panel holding the banded grid with its three bands and a bottom panel with
        /// the Esc button. It also wires the grid's style, editor and mouse events and the form's
        /// Load and FormClosing handlers. The grid columns are added to the bands later in code.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BookedNonBookedManagement));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.centerPanel = new DevExpress.XtraEditors.PanelControl();
            this.grdPreConditioningControl = new DevExpress.XtraGrid.GridControl();
            this.grdPreConditioningView = new DevExpress.XtraGrid.Views.BandedGrid.BandedGridView();
            this.grdBandEnvironment = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.grdBandPreConditioning = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.grdBandPostConditioning = new DevExpress.XtraGrid.Views.BandedGrid.GridBand();
            this.bottomPanel = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.topPanel = new DevExpress.XtraEditors.PanelControl();
            this.btnSearch = new DevExpress.XtraEditors.CheckButton();
            this.ImgGrid = new DevExpress.Utils.ImageCollection(this.components);
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.centerPanel)).BeginInit();
            this.centerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreConditioningControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreConditioningView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanel)).BeginInit();
            this.bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(20, 21, 20, 21);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 220;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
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
            this.clientPanel.Controls.Add(this.centerPanel);
            this.clientPanel.Controls.Add(this.topPanel);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // centerPanel
            // 
            this.centerPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.centerPanel.Controls.Add(this.grdPreConditioningControl);
            this.centerPanel.Controls.Add(this.bottomPanel);
            resources.ApplyResources(this.centerPanel, "centerPanel");
            this.centerPanel.Name = "centerPanel";
            // 
            // grdPreConditioningControl
            // 
            resources.ApplyResources(this.grdPreConditioningControl, "grdPreConditioningControl");
            this.grdPreConditioningControl.MainView = this.grdPreConditioningView;
            this.grdPreConditioningControl.MenuManager = this.ribbon;
            this.grdPreConditioningControl.Name = "grdPreConditioningControl";
            this.grdPreConditioningControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdPreConditioningView});
            // 
            // grdPreConditioningView
            // 
            this.grdPreConditioningView.Bands.AddRange(new DevExpress.XtraGrid.Views.BandedGrid.GridBand[] {
            this.grdBandEnvironment,
            this.grdBandPreConditioning,
            this.grdBandPostConditioning});
            this.grdPreConditioningView.GridControl = this.grdPreConditioningControl;
            this.grdPreConditioningView.Name = "grdPreConditioningView";
            this.grdPreConditioningView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdPreConditioningView_RowCellStyle);
            this.grdPreConditioningView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdPreConditioningView_ShowingEditor);
            this.grdPreConditioningView.ShownEditor += new System.EventHandler(this.grdPreConditioningView_ShownEditor);
            this.grdPreConditioningView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdPreConditioningView_MouseDown);
            // 
            // grdBandEnvironment
            // 
            resources.ApplyResources(this.grdBandEnvironment, "grdBandEnvironment");
            this.grdBandEnvironment.VisibleIndex = 0;
            // 
            // grdBandPreConditioning
            // 
            resources.ApplyResources(this.grdBandPreConditioning, "grdBandPreConditioning");
            this.grdBandPreConditioning.VisibleIndex = 1;
            // 
            // grdBandPostConditioning
            // 
            resources.ApplyResources(this.grdBandPostConditioning, "grdBandPostConditioning");
            this.grdBandPostConditioning.VisibleIndex = 2;
            // 
            // bottomPanel
            // 
            this.bottomPanel.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.bottomPanel, "bottomPanel");
            this.bottomPanel.Name = "bottomPanel";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // topPanel
            // 
            this.topPanel.Controls.Add(this.btnSearch);
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.Name = "topPanel";
            // 
            // btnSearch
            // 
            this.btnSearch.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSearch.Appearance.Font")));
            this.btnSearch.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnSearch.Appearance.Options.UseFont = true;
            this.btnSearch.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnSearch, "btnSearch");
            this.btnSearch.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSearch.ImageOptions.Image")));
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // ImgGrid
            // 
            resources.ApplyResources(this.ImgGrid, "ImgGrid");
            this.ImgGrid.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.Images.SetKeyName(0, "RM_Sendto_Objectaddress.png");
            this.ImgGrid.Images.SetKeyName(1, "RM_Readfrom_Objectaddress.png");
            // 
            // BookedNonBookedManagement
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
            this.Name = "BookedNonBookedManagement";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BookedNonBookedManagement_FormClosing);
            this.Load += new System.EventHandler(this.BookedNonBookedManagement_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.centerPanel)).EndInit();
            this.centerPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdPreConditioningControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdPreConditioningView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bottomPanel)).EndInit();
            this.bottomPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.topPanel)).EndInit();
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
