/*
 * A ribbon dialog where the user drags address nodes from a tree onto a grid, sees each address's
 * last known value and timestamp, and triggers a device read or a write for a row. The tree fills
 * on Load and fills deeper branches only when a node is expanded, and the grid's columns and
 * backing DataTable are built once in LoadSettingsgrdActions. Each drop keeps four things in step:
 * a DataTable row, a Guid-to-address entry, an address-key-to-row entry, and a Refresh delegate
 * registered in the global DataChangeActionsEventsDispatcher. Delete removes all four, and
 * disposing the form removes its dispatcher entries. Refresh runs when that global dispatcher
 * invokes it and rewrites the value and timestamp of the row whose key is in
 * Globals.ActionAddressUpdated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraBars;
using System.Collections;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid.Columns;
using BIG.Static;
using DevExpress.XtraGrid.Views.Grid;
using MultiLang;


namespace Melveto.WCS.Package
{
    /// <summary>
    /// The form is sized from the main window and shows two panes: the address tree on the left and
    /// the action grid on the right, with Delete and Esc buttons.
    /// </summary>
    public class Actions : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Column positions in grdActionsView. They match the order in which LoadSettingsgrdActions
        /// adds the grid columns and the DataTable columns, so adding, removing or reordering a
        /// column means updating these constants, both Columns.Add sequences and the ColumnEdit
        /// lookups that use the btnWrite and btnRead indexes.
        /// </summary>
        public const int grdActions_Col_Guid_Index = 0;
        public const int grdActions_Col_Address_Index = 1;
        public const int grdActions_Col_Description_Index = 2;
        public const int grdActions_Col_Type_Index = 3;
        public const int grdActions_Col_ValueState_Index = 4;
        public const int grdActions_Col_Timestamp_Index = 5;
        public const int grdActions_Col_ValueToWrite_Index = 6;
        public const int grdActions_Col_btnWrite_Index = 7;
        public const int grdActions_Col_btnRead_Index = 8;

        /// <summary>
        /// Placeholder written into ValueState or Timestamp when the address has no last value or
        /// timestamp, or when reading one throws. SortDatetime cannot parse it as a date, so such
        /// rows fall into its unparsable branches.
        /// </summary>
        const string unknownValue = "???";

        /// <summary>
        /// Maps a row's Guid cell value (the address ID) to the BIGAddressDB that was dropped. The
        /// read, write and delete handlers use it to get from the focused row back to the address.
        /// The key is the boxed value taken from the row, so lookups must use that same cell value.
        /// </summary>
        Hashtable ObjectgrdActions = new Hashtable();
        /// <summary>
        /// Maps the key built by AddressJoin(Address, InstanceGUID) to the grid's DataRow. Refresh
        /// uses it to find which row to update, and DragEnter uses it to refuse an address that is
        /// already shown, so each joined key appears at most once.
        /// </summary>
        Hashtable ObjectAddressgrdActions = new Hashtable();
        /// <summary>
        /// Holds the single DataTable, named Globals.NameDataSetActions, that the grid is bound to.
        /// Every column is added by name only, so all cells, including Timestamp, hold strings.
        /// </summary>
        System.Data.DataSet mDataSet = new DataSet();

        /// <summary>
        /// Grid columns are created here and configured in LoadSettingsgrdActions, not in the
        /// designer code.
        /// </summary>
        private GridColumn grdActions_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_Address = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_Description = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_Type = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_ValueState = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_Timestamp = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_ValueToWrite = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_btnWrite = new DevExpress.XtraGrid.Columns.GridColumn();
        private GridColumn grdActions_Col_btnRead = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// Button editors for the Write and Read columns. LoadSettingsgrdActions assigns their
        /// images from ImgGrid and wires their ButtonClick handlers.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit grdActions_BtnWrite = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit grdActions_BtnRead = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();

        /// <summary>
        /// Delegate
        /// </summary>
        RefreshDelegate dRefresh;

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraGrid.GridControl grdActionsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdActionsView;
        private DevExpress.XtraTreeList.TreeList trlAddresses;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.SimpleButton btnDelete;
        private DevExpress.Utils.ImageCollection ImgGrid;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;

        /// <summary>
        /// Builds the designer controls, loads the window icons, and sizes the form 20 pixels
        /// smaller than the main form in each dimension. For example, a 1280x800 main form gives a
        /// 1260x780 dialog.
        /// </summary>
        public Actions(Size SizeOfMainForm)
        {
            this.InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            this.Size = new Size(SizeOfMainForm.Width - 20, SizeOfMainForm.Height - 20);

            // The handler is added here and removed in Actions_Disposed. Without that removal the
            // static event would keep this closed form alive and keep calling ml_UpdateControls on
            // it.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            // Disposed, not FormClosed, is where dispatcher entries are removed, so a form that is
            // disposed without being shown still unregisters.
            this.Disposed += new EventHandler(Actions_Disposed);
        }

        #region Load

        /// <summary>
        /// Runs once when the form is shown. It loads the address tree, then configures the grid,
        /// with the form disabled behind a waiting message so the user cannot interact with a
        /// half-built grid.
        /// </summary>
        private void Actions_Load(object sender, EventArgs e)
        {
            this.Enabled = false;
            Globals.frmMessageWaiting.DisplayFormShow(ml.ml_string(557, "Caricamento"), ConstantsTranslatable.MessagePleaseWait);
            // Pumps pending messages so the waiting message is painted before the loading work
            // blocks the UI thread.
            Application.DoEvents();

            // Applies the tree's settings before any nodes are loaded. Passing -1 with the root as
            // parent asks LoadTreeAddressesObject for the top level; deeper levels are loaded on
            // demand in trlAddresses_BeforeExpand.
            ConfigurationUtilities.LoadSettingsTreeAddressessObject(trlAddresses);
            List<BIGAddressDB> lstAddresses = new List<BIGAddressDB>();
            ConfigurationUtilities.LoadTreeAddressesObject(trlAddresses, trlAddresses.Nodes.ParentNode, -1, ref lstAddresses, false);
            // The list filled by the loader is not used on this form and is dropped at once.
            lstAddresses.Clear(); lstAddresses = null;

            LoadSettingsgrdActions();

            // The waiting message is closed through the main form, and the form is re-enabled only
            // after both the tree and the grid are set up.
            MainForm.WCSMainForm.CloseFormWaiting();
            this.Enabled = true;
        }
        #endregion

        #region grdActions
        /// <summary>
        /// Sets up grid options, styling, columns, button editors and the custom sort hook. It then
        /// creates the backing DataTable if it does not exist yet and binds the grid to it. Any
        /// exception is logged, and shown in a message box only in DEBUG.
        /// </summary>
        private void LoadSettingsgrdActions()
        {
            try
            {
                //grdActionsView
                grdActionsView.OptionsMenu.EnableColumnMenu = false;
                grdActionsView.OptionsMenu.EnableFooterMenu = false;
                grdActionsView.OptionsMenu.EnableGroupPanelMenu = false;
                grdActionsView.OptionsCustomization.AllowColumnMoving = false;
                grdActionsView.OptionsCustomization.AllowFilter = false;
                grdActionsView.OptionsCustomization.AllowGroup = false;
                grdActionsView.OptionsCustomization.AllowQuickHideColumns = false;

                grdActionsView.Appearance.FocusedRow.BackColor = global::WCS.Globals.WCSStyle.Grid.Cell.BG_Focused;
                grdActionsView.Appearance.FocusedCell.BackColor = global::WCS.Globals.WCSStyle.Grid.Cell.BG_Focused;
                grdActionsView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdActionsView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdActionsView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdActionsView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdActionsView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdActionsView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdActionsView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdActionsView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                grdActionsView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                grdActionsView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                grdActionsControl.EmbeddedNavigator.Name = string.Empty;

                grdActionsControl.MainView = this.grdActionsView;

                grdActionsView.OptionsView.ShowIndicator = false;
                grdActionsView.OptionsView.ShowGroupPanel = false;
                grdActionsView.OptionsSelection.EnableAppearanceHideSelection = false;
                // With KeepFocusedRowOnUpdate off, the focus is not forced to stay on the same row
                // when the data is refreshed.
                grdActionsView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                grdActionsView.OptionsView.RowAutoHeight = false;
                // Fixed 30-pixel rows. grdActionsView_CalcRowHeight applies the same height to
                // every row that is not a group row.
                grdActionsView.RowHeight = 30;

                this.grdActionsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                this.grdActionsView});
                this.grdActionsView.GridControl = this.grdActionsControl;
                this.grdActionsView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                this.grdActionsView.Name = "grdActionsView";
                //
                // grdActions_Col_Guid
                //

                this.grdActions_Col_Guid.FieldName = "Guid";
                this.grdActions_Col_Guid.Name = "grdActionsView_Col_Guid";
                // The Guid column stays hidden but must exist. The read, write and delete handlers
                // read it from the focused row to find the entry in ObjectgrdActions.
                this.grdActions_Col_Guid.Visible = false;
                this.grdActions_Col_Guid.VisibleIndex = 0;
                this.grdActions_Col_Guid.Width = 20;
                //
                //this.grdActions_Col_Address
                //
                this.grdActions_Col_Address.Caption = ml.ml_string(558, "Indirizzo");
                this.grdActions_Col_Address.FieldName = "Address";
                this.grdActions_Col_Address.Name = "grdActions_Col_Address";
                this.grdActions_Col_Address.Visible = true;
                this.grdActions_Col_Address.VisibleIndex = 1;
                this.grdActions_Col_Address.Width = 30;
                this.grdActions_Col_Address.OptionsColumn.AllowEdit = false;
                // Custom sort mode sends comparisons for this column to
                // grdActionsView_CustomColumnSort instead of the grid's default text comparison.
                this.grdActions_Col_Address.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // this.grdActions_Col_Description
                // 
                this.grdActions_Col_Description.Caption = ml.ml_string(559, "Descrizione");
                this.grdActions_Col_Description.FieldName = "Description";
                this.grdActions_Col_Description.Name = "grdActions_Col_Description";
                this.grdActions_Col_Description.Visible = true;
                this.grdActions_Col_Description.VisibleIndex = 2;
                this.grdActions_Col_Description.Width = 90;
                this.grdActions_Col_Description.OptionsColumn.AllowEdit = false;
                // 
                // this.grdActions_Col_Type
                // 
                this.grdActions_Col_Type.Caption = ml.ml_string(55, "Tipo");
                this.grdActions_Col_Type.FieldName = "Type";
                this.grdActions_Col_Type.Name = "grdActions_Col_Type";
                this.grdActions_Col_Type.Visible = true;
                this.grdActions_Col_Type.VisibleIndex = 3;
                this.grdActions_Col_Type.Width = 40;
                this.grdActions_Col_Type.OptionsColumn.AllowEdit = false;
                // 
                // this.grdActions_Col_ValueState
                // 
                this.grdActions_Col_ValueState.Caption = ml.ml_string(231, "Valore");
                this.grdActions_Col_ValueState.FieldName = "ValueState";
                this.grdActions_Col_ValueState.Name = "grdActions_Col_ValueState";
                this.grdActions_Col_ValueState.Visible = true;
                this.grdActions_Col_ValueState.VisibleIndex = 4;
                this.grdActions_Col_ValueState.Width = 50;
                this.grdActions_Col_ValueState.OptionsColumn.AllowEdit = false;
                // 
                // this.grdActions_Col_Timestamp
                // 
                this.grdActions_Col_Timestamp.Caption = ml.ml_string(560, "Data/Ora");
                this.grdActions_Col_Timestamp.FieldName = "Timestamp";
                this.grdActions_Col_Timestamp.Name = "grdActions_Col_ValueState";
                this.grdActions_Col_Timestamp.Visible = true;
                this.grdActions_Col_Timestamp.VisibleIndex = 5;
                this.grdActions_Col_Timestamp.Width = 60;
                this.grdActions_Col_Timestamp.OptionsColumn.AllowEdit = false;
                // Timestamp cells are strings, so a custom sort is needed to order them as dates
                // rather than as text.
                this.grdActions_Col_Timestamp.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
                // 
                // this.grdActions_Col_ValueToWrite
                // 
                this.grdActions_Col_ValueToWrite.Caption = ml.ml_string(561, "Valore da Scrivere");
                this.grdActions_Col_ValueToWrite.FieldName = "ValueToWrite";
                this.grdActions_Col_ValueToWrite.Name = "grdActions_Col_ValueToWrite";
                this.grdActions_Col_ValueToWrite.Visible = true;
                this.grdActions_Col_ValueToWrite.VisibleIndex = 6;
                // This is the only data column left editable; the user types here the value that
                // the Write button sends.
                this.grdActions_Col_ValueToWrite.Width = 50;
                // 
                // this.grdActions_Col_btnWrite
                // 
                this.grdActions_Col_btnWrite.Caption = ml.ml_string(562, "Scrivi");
                this.grdActions_Col_btnWrite.FieldName = "btnWrite";
                this.grdActions_Col_btnWrite.Name = "grdActions_Col_btnWrite";
                this.grdActions_Col_btnWrite.Visible = true;
                this.grdActions_Col_btnWrite.VisibleIndex = 7;
                this.grdActions_Col_btnWrite.Width = 20;
                //
                // this.grdActions_Col_btnRead
                //
                this.grdActions_Col_btnRead.Caption = ml.ml_string(563, "Leggi");
                this.grdActions_Col_btnRead.FieldName = "btnRead";
                this.grdActions_Col_btnRead.Name = "grdActions_Col_btnRead";
                this.grdActions_Col_btnRead.Visible = true;
                this.grdActions_Col_btnRead.VisibleIndex = 8;
                this.grdActions_Col_btnRead.Width = 20;
                //
                //grdActionsView.Columns
                // 
                this.grdActionsView.Columns.Add(this.grdActions_Col_Guid);
                this.grdActionsView.Columns.Add(this.grdActions_Col_Address);
                this.grdActionsView.Columns.Add(this.grdActions_Col_Description);
                this.grdActionsView.Columns.Add(this.grdActions_Col_Type);
                this.grdActionsView.Columns.Add(this.grdActions_Col_ValueState);
                this.grdActionsView.Columns.Add(this.grdActions_Col_Timestamp);
                this.grdActionsView.Columns.Add(this.grdActions_Col_ValueToWrite);
                this.grdActionsView.Columns.Add(this.grdActions_Col_btnWrite);
                this.grdActionsView.Columns.Add(this.grdActions_Col_btnRead);

                // The columns are looked up by the index constants, so each constant must match
                // the position at which its column was added above.
                this.grdActionsView.Columns[Actions.grdActions_Col_Guid_Index].Visible = false;
                this.grdActionsView.Columns[Actions.grdActions_Col_btnWrite_Index].ColumnEdit = grdActions_BtnWrite;
                this.grdActions_BtnWrite.Buttons[0].Appearance.Font = new System.Drawing.Font("Calibri", 10f);
                this.grdActions_BtnWrite.Buttons[0].Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
                this.grdActions_BtnWrite.Buttons[0].Caption = string.Empty;
                this.grdActions_BtnWrite.Buttons[0].Image = this.ImgGrid.Images[0];
                // DisableTextEditor makes the cell act as a button only; no text can be typed into
                // it.
                this.grdActions_BtnWrite.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                this.grdActions_BtnWrite.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                // Both button handlers act on the grid's focused row, so they rely on the clicked
                // cell's row being focused.
                this.grdActions_BtnWrite.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(grdActions_BtnWrite_ButtonClick);
                this.grdActionsView.Columns[Actions.grdActions_Col_btnRead_Index].ColumnEdit = grdActions_BtnRead;
                this.grdActions_BtnRead.Buttons[0].Appearance.Font = new System.Drawing.Font("Calibri", 10f);
                this.grdActions_BtnRead.Buttons[0].Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
                this.grdActions_BtnRead.Buttons[0].Caption = string.Empty;
                this.grdActions_BtnRead.Buttons[0].Image = this.ImgGrid.Images[1];
                this.grdActions_BtnRead.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
                this.grdActions_BtnRead.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph;
                this.grdActions_BtnRead.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(grdActions_BtnRead_ButtonClick);

                // Handles both custom-sorted columns, Timestamp and Address.
                this.grdActionsView.CustomColumnSort += new DevExpress.XtraGrid.Views.Base.CustomColumnSortEventHandler(grdActionsView_CustomColumnSort);

                #region AddLine
                // The Contains check keeps the table and its columns from being added twice if
                // this method runs again on the same form.
                if (!mDataSet.Tables.Contains(Globals.NameDataSetActions))
                {
                    mDataSet.Tables.Add(Globals.NameDataSetActions);

                    // Column order here follows the index constants (0 to 8) and the grid columns'
                    // FieldName values. The btnWrite and btnRead columns carry no data; they exist
                    // only so the button columns have a field to bind to.
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("Guid"); //0
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("Address");//1
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("Description");//2
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("Type");//3
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("ValueState");//4
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("Timestamp");//5
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("ValueToWrite");//6
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("btnWrite");//7
                    mDataSet.Tables[Globals.NameDataSetActions].Columns.Add("btnRead");//8
                }
                #endregion

                // The same DataTable instance stays bound for the form's lifetime, and rows are
                // added to it directly by the drop handler.
                grdActionsControl.DataSource = mDataSet.Tables[Globals.NameDataSetActions];
            }

            catch (Exception ex)
            {
                // The null-conditional call means a missing logger does not cause a second
                // exception inside the catch block.
                Globals.BigLogger?.Log(10, this.GetType().Name, "LoadSettingsgrdActions", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: "+ this.GetType().Name);
            }
        }
   

        /// <summary>
        /// Called by the grid for each pair of values in a column with custom sort mode. Timestamp
        /// goes to SortDatetime. Address is compared by the KNX group address comparer. Any other
        /// column leaves Handled false, so the grid applies its default order.
        /// </summary>
        void grdActionsView_CustomColumnSort(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            try
            {
                if (e.Column == grdActions_Col_Timestamp)
                    SortDatetime(ref e);
                else if (e.Column == grdActions_Col_Address)
                {
                    string Address1 = e.Value1.ToString();
                    string Address2 = e.Value2.ToString();

                    // Setting Handled tells the grid to use Result instead of its own comparison.
                    // It is set before the comparer runs, so if the comparer throws, the catch
                    // only logs and Result keeps whatever value it had.
                    e.Handled = true;
                    // Address cells hold text, and this comparer decides their order in place of
                    // an ordinal string comparison.
                    e.Result = BIG.Static.Gateways.KNX.GroupAddressCompare(Address1, Address2);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.Log(10, this.GetType().Name, "grdActionsView_CustomColumnSort", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }

        

        /// <summary>
        /// Sends a low-priority read of the focused row's address, requested from the device. The
        /// transaction ID that comes back is discarded, and the returned value is not put into the
        /// grid here; the row changes only when Refresh runs for that address.
        /// </summary>
        void grdActions_BtnRead_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                // Rows with no entry in ObjectgrdActions are ignored, so a click on a row with no
                // mapped address does nothing.
                if (ObjectgrdActions[grdActionsView.GetFocusedRowCellValue(grdActions_Col_Guid)] != null)
                {
                    BIGAddressDB localBigAddress = (BIGAddressDB)ObjectgrdActions[grdActionsView.GetFocusedRowCellValue(grdActions_Col_Guid)];
                    // Resolves the stored address and instance into the interface address used by
                    // the server calls; if nothing is found, no read is sent.
                    BIGCustomInterfaceAddress customInterfaceAddress = Globals.BigQuery.Address2Address(localBigAddress.InstanceGUID, localBigAddress.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    if (customInterfaceAddress != null)
                    {
                        long TrcID;
                        // The third argument is 0 and ReadFrom.rfDevice selects the device as the
                        // source of the read.
                        Globals.BIGSrv3.Read(customInterfaceAddress.InstanceGUID, customInterfaceAddress.Address, 0, BIGServer3.ReadFrom.rfDevice, out TrcID, BIGServer3.Priority.prLow);
                    }

                    customInterfaceAddress = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "grdActions_BtnRead_ButtonClick", ex.Message);
            }
        }

        /// <summary>
        /// Sends the focused row's ValueToWrite text to its address as a low-priority write,
        /// discarding the transaction ID. The empty-string and true arguments are passed as they
        /// stand to BIGSrv3.Write.
        /// </summary>
        void grdActions_BtnWrite_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            try
            {
                long TrcID;
                BIGAddressDB localBigAddress = (BIGAddressDB)ObjectgrdActions[grdActionsView.GetFocusedRowCellValue(grdActions_Col_Guid)];
                BIGCustomInterfaceAddress customInterfaceAddress = Globals.BigQuery.Address2Address(localBigAddress.InstanceGUID, localBigAddress.Address, Globals.CurrentUserLogged.DefaultLanguage);
                // CHAR and STRING addresses are written even when the text is empty, so an empty
                // string can be sent. Every other data format is written only when the cell holds
                // non-empty text. For example, an empty cell on a numeric address sends nothing.
                if (customInterfaceAddress != null)
                    if (customInterfaceAddress.HiLevelDataFormat == "CHAR" || customInterfaceAddress.HiLevelDataFormat == "STRING" || grdActionsView.GetFocusedRowCellValue(grdActions_Col_ValueToWrite).ToString() != "")
                        Globals.BIGSrv3.Write(customInterfaceAddress.InstanceGUID, customInterfaceAddress.Address, grdActionsView.GetFocusedRowCellValue(grdActions_Col_ValueToWrite).ToString(), 0, out TrcID, "", "", "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);


                customInterfaceAddress = null;
                
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "grdActions_BtnWrite_ButtonClick", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }

        /// <summary>
        /// Compares two Timestamp cell strings as dates. Two parsable values compare by time,
        /// giving -1, 0 or 1. When exactly one side parses, the result sign depends on e.SortOrder.
        /// When neither parses, for example two ??? placeholders, the result is 0.
        /// </summary>
        private void SortDatetime(ref DevExpress.XtraGrid.Views.Base.CustomColumnSortEventArgs e)
        {
            try
            {
                DateTime tmp1;
                DateTime tmp2;

                // Handled is set before any parsing, so the grid uses Result on every path below,
                // including the both-unparsable case that returns 0.
                e.Handled = true;

                // Example: Value1 is a parsable timestamp and Value2 is ???. In ascending order,
                // Result is -1; in descending order it is 1. The mirrored case, where only Value2
                // parses, gives the opposite signs in the else-if branch below.
                if (DateTime.TryParse(e.Value1.ToString(), out tmp1))
                {
                    if (DateTime.TryParse(e.Value2.ToString(), out tmp2))
                    {
                        // Compare is called again in the next branch, so the three outcomes map
                        // directly to 0, -1 and 1.
                        if (DateTime.Compare(tmp1, tmp2) == 0)
                            e.Result = 0;
                        else if (DateTime.Compare(tmp1, tmp2) < 0)
                            e.Result = -1;
                        else
                            e.Result = 1;
                    }
                    else
                        e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? -1 : 1;
                }
                else if (DateTime.TryParse(e.Value2.ToString(), out tmp2))
                    e.Result = e.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? 1 : -1;
                else
                    e.Result = 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "SordDatetime", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }
        #endregion

        #region Buttons/Drag&Drop

        /// <summary>
        /// btnEsc is also the form's CancelButton, so pressing Esc triggers this same Close.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The tree never accepts drops; the grid is the only drop target on this form.
        /// </summary>
        private void trlAddresses_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
            return;
        }

        /// <summary>
        /// Adds the tree's focused address as a new grid row, filling in the last value and
        /// timestamp. It then records the row in both lookups and registers Refresh in the global
        /// dispatcher for the address key. The dragged data is not read; the focused tree node is
        /// what gets added. Nodes whose Tag is not a BIGAddressDB (for example, branch nodes tagged
        /// with an Int32) are ignored.
        /// </summary>
        private void grdActionsControl_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // The same three checks as in DragEnter. DragEnter has already refused addresses
                // that are in the grid, so a drop normally carries a new address key.
                if (trlAddresses.FocusedNode != null)
                    if (trlAddresses.FocusedNode.Tag != null)
                        if (trlAddresses.FocusedNode.Tag.GetType() == typeof(BIGAddressDB))
                        {
                            // NewRow only creates the row; it joins the table when Rows.Add runs
                            // below, after all its cells are set.
                            DataRow row = mDataSet.Tables[Globals.NameDataSetActions].NewRow();
                            BIGAddressDB localBigAddress = (BIGAddressDB)trlAddresses.FocusedNode.Tag;
                            {

                                row["Guid"] = localBigAddress.ID;
                                row["Address"] = localBigAddress.Address;
                                row["Description"] = localBigAddress.Name;
                                // The Type cell comes from the device kind's gateway data format,
                                // looked up by the address's device kind ID.
                                row["Type"] = Globals.BigQuery.GetDeviceKindGatewayDataFormatByID(localBigAddress.IDDeviceKind);
                                
                                // If the interface address cannot be resolved, ValueState and
                                // Timestamp stay empty rather than being set to ???.
                                BIGCustomInterfaceAddress customInterfaceAddress = Globals.BigQuery.Address2Address(localBigAddress.InstanceGUID, localBigAddress.Address, Globals.CurrentUserLogged.DefaultLanguage);
                                if (customInterfaceAddress != null)
                                {
                                    try
                                    {
                                        // A separate try block around each cell means a failure
                                        // reading one property still fills that cell with ??? and
                                        // lets the other cell and the rest of the drop go ahead.
                                        if (customInterfaceAddress.LastValue != null)
                                            row["ValueState"] = customInterfaceAddress.LastValue;
                                        else
                                            row["ValueState"] = unknownValue;
                                    }
                                    catch
                                    {
                                        row["ValueState"] = unknownValue;
                                    }

                                    try
                                    {
                                        if (customInterfaceAddress.LastValueTimestamp != null)
                                            row["Timestamp"] = customInterfaceAddress.LastValueTimestamp.ToString();
                                        else
                                            row["Timestamp"] = unknownValue;
                                    }
                                    catch
                                    {
                                        row["Timestamp"] = unknownValue;
                                    }

                                }
                                customInterfaceAddress = null;
                                
                                // The row enters the table before the lookups are updated, so if
                                // an Add below throws, the row stays in the grid without its map
                                // entries.
                                mDataSet.Tables[Globals.NameDataSetActions].Rows.Add(row);

                                // Reassigning the same table as DataSource re-binds the grid after
                                // the new row is added.
                                grdActionsControl.DataSource = mDataSet.Tables[Globals.NameDataSetActions];

                                // Hashtable.Add throws if the Guid is already a key, and that
                                // exception is logged by the catch below.
                                ObjectgrdActions.Add(row["Guid"], localBigAddress);

                                // AddressJoin builds the key that links this row to value updates.
                                // Refresh splits the same kind of key back into address and
                                // instance GUID with AddressSplit.
                                string addressKey = BIG.Static.BIG.AddressJoin(localBigAddress.Address, localBigAddress.InstanceGUID);
                                if (!ObjectAddressgrdActions.ContainsKey(addressKey))
                                    ObjectAddressgrdActions.Add(addressKey, row);

                                // The delegate is stored in the shared global dispatcher under the
                                // address key. If another entry already holds that key, it is kept
                                // and this form's Refresh is not registered for that address.
                                dRefresh = this.Refresh;
                                if (!Globals.DataChangeActionsEventsDispatcher.ContainsKey(addressKey))
                                    Globals.DataChangeActionsEventsDispatcher.Add(addressKey, dRefresh);

                            }
                        }
                
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "grdActionsControl_DragDrop", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }

        /// <summary>
        /// Updates one row from the latest value of the address named in
        /// Globals.ActionAddressUpdated. That global must hold the joined key before the registered
        /// delegate is invoked, and an empty value or a key this grid does not show causes no
        /// change.
        /// </summary>
        public override void Refresh()
        {
            try
            {
                if (this != null)
                {
                    // A call from another thread is re-issued on the UI thread through a
                    // synchronous Invoke, so the DataRow and grid are only changed on the thread
                    // that owns them.
                    if (this.InvokeRequired)
                    {
                        RefreshGridDelegate d = new RefreshGridDelegate(this.Refresh);
                        this.Invoke(d, new object[] { });
                    }
                    else
                    {
                        // Length is read without a null check, so ActionAddressUpdated must not be
                        // null; if it is, the catch below logs the exception.
                        if (Globals.ActionAddressUpdated.Length > 0 && ObjectAddressgrdActions.ContainsKey(Globals.ActionAddressUpdated))
                        {
                            DataRow ra = (DataRow)ObjectAddressgrdActions[Globals.ActionAddressUpdated];

                            string ma_address;
                            string ma_instanceguid;
                            // AddressSplit turns the joined key back into the address and instance
                            // GUID that Address2Address expects.
                            BIG.Static.BIG.AddressSplit(Globals.ActionAddressUpdated, out ma_address, out ma_instanceguid);

                            // The value is fetched again by address rather than taken from the
                            // caller, so the row shows whatever Address2Address returns at this
                            // moment.
                            BIGCustomInterfaceAddress customInterfaceAddress = Globals.BigQuery.Address2Address(ma_instanceguid, ma_address, Globals.CurrentUserLogged.DefaultLanguage);
                            if (customInterfaceAddress != null)
                            {
                                if (customInterfaceAddress.LastValue != null)
                                    ra["ValueState"] = customInterfaceAddress.LastValue;
                                else
                                    ra["ValueState"] = unknownValue;

                                if (customInterfaceAddress.LastValueTimestamp != null)
                                    ra["Timestamp"] = customInterfaceAddress.LastValueTimestamp.ToString();
                                else
                                    ra["Timestamp"] = unknownValue;

                            }
                            else
                                Globals.BigLogger.Log(1, "TempDevice value not assigned");

                            customInterfaceAddress = null;

                            
                            // RefreshData redraws the grid from its DataTable so the changed
                            // ValueState and Timestamp cells show at once.
                            grdActionsView.RefreshData();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "Refresh", ex.Message);
            }
        }

        /// <summary>
        /// Allows a copy drop only when the focused tree node holds a BIGAddressDB whose joined
        /// address key is not already in the grid. Branch nodes, nodes with no tag, and duplicate
        /// addresses all get DragDropEffects.None, which keeps each key unique in
        /// ObjectAddressgrdActions.
        /// </summary>
        private void grdActionsControl_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (trlAddresses.FocusedNode != null)
                    if (trlAddresses.FocusedNode.Tag != null)
                        if (trlAddresses.FocusedNode.Tag.GetType() == typeof(BIGAddressDB))
                        {
                            BIGAddressDB localBigAddress = (BIGAddressDB)trlAddresses.FocusedNode.Tag;
                            // The key is built with the same AddressJoin call that DragDrop uses,
                            // so a duplicate check here matches what DragDrop stores.
                            if (!ObjectAddressgrdActions.ContainsKey(BIG.Static.BIG.AddressJoin(localBigAddress.Address,localBigAddress.InstanceGUID)))
                                e.Effect = DragDropEffects.Copy;
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else e.Effect = DragDropEffects.None;
                    else e.Effect = DragDropEffects.None;
                else e.Effect = DragDropEffects.None;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "grdScenariControl_DragEnter", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }

        /// <summary>
        /// Removes the focused row and every reference to it: the Guid entry, the address-key
        /// entry, the global dispatcher entry, and finally the DataRow itself.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                // A negative handle means no data row is focused, so nothing is deleted.
                if (grdActionsView.FocusedRowHandle >= 0)
                {
                    // The address object is read before its map entry is removed, because its
                    // Address and InstanceGUID are needed to build the key for the other two
                    // removals.
                    BIGAddressDB localBigAddress = (BIGAddressDB)ObjectgrdActions[grdActionsView.GetFocusedRowCellValue(grdActions_Col_Guid)];
                    ObjectgrdActions.Remove(grdActionsView.GetFocusedRowCellValue(grdActions_Col_Guid));
                    ObjectAddressgrdActions.Remove(BIG.Static.BIG.AddressJoin(localBigAddress.Address, localBigAddress.InstanceGUID));
                    Globals.DataChangeActionsEventsDispatcher.Remove(BIG.Static.BIG.AddressJoin(localBigAddress.Address, localBigAddress.InstanceGUID));
                    // The row is deleted last, after the lookups are cleared, while the Guid cell
                    // can still be read from it.
                    grdActionsView.DeleteRow(grdActionsView.FocusedRowHandle);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(10, this.GetType().Name, "btnDelete_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message, "ERROR: " + this.GetType().Name);
            }
        }

        #endregion

        #region Controlli
        /// <summary>
        /// Carica le etichette in lingua
        /// </summary>
        protected virtual void ml_UpdateControls()
        {

            // Called when the language changes and reloads the form's translated texts.
            this.Text = ml.ml_string(395, "Azioni sugli Indirizzi/Oggetti");

            
            btnEsc.Text = ml.ml_string(37, "Esci");
            //grdActions
            grdActionsControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            // The placeholders in these format strings are filled by the grid. The number argument
            // in each ml_string call selects the translated entry, and the second argument is used
            // as the default text.
            grdActionsView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
        }

        /// <summary>
        /// Removes the dispatcher entry for each address key this form registered, so the shared
        /// dispatcher no longer calls Refresh on a disposed form. It then detaches the language
        /// handler.
        /// </summary>
        public void Actions_Disposed(object sender, EventArgs e)
        {
            // Only keys still in ObjectAddressgrdActions are removed; addresses already deleted
            // with btnDelete were unregistered at that point.
            foreach (object address in ObjectAddressgrdActions.Keys)
                if (Globals.DataChangeActionsEventsDispatcher.ContainsKey(address))
                    Globals.DataChangeActionsEventsDispatcher.Remove(address);

            // A new delegate for the same target and method is equal to the one that was added, so
            // this removes the handler that the constructor attached.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }
        #endregion

        #region Treelist
        /// <summary>
        /// Loads child nodes on demand. A node whose Tag is an Int32 has not been loaded yet, and
        /// that integer is passed as the parent to LoadTreeAddressesObject.
        /// </summary>
        private void trlAddresses_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            //controllo se il nodo che sto espandendo devo popolarlo
            if (e.Node.Tag != null)
                if (e.Node.Tag.GetType() == typeof(Int32))
                {
                    List<BIGAddressDB> lstAddresses = new List<BIGAddressDB>();
                    ConfigurationUtilities.LoadTreeAddressesObject(trlAddresses, e.Node, Convert.ToInt32(e.Node.Tag), ref lstAddresses, false);
                    // Clearing the Tag marks the node as loaded, so expanding it again does not
                    // add its children a second time.
                    e.Node.Tag = null;
                    lstAddresses.Clear(); lstAddresses = null;
                }
        }
        #endregion

        /// <summary>
        /// Gives every data row the same 30-pixel height as RowHeight in LoadSettingsgrdActions;
        /// group rows keep the height the grid computes.
        /// </summary>
        private void grdActionsView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            
            if (!(sender as GridView).IsGroupRow(e.RowHandle))
                e.RowHeight = 30;
        }

        /// <summary>
        /// Disposes the designer's component container, which owns ImgGrid, then lets the base form
        /// dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer-built layout. The tree sits in the split container's left panel, the grid and
        /// the Delete button panel in the right one, and the Esc button below. It wires the drag,
        /// expand, row height, click and Load events used above. The grid gets AllowDrop so it can
        /// receive drops, and btnEsc is set as the form's CancelButton. ImgGrid holds the two
        /// images, at positions 0 and 1, that LoadSettingsgrdActions gives the Write and Read
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Actions));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            this.trlAddresses = new DevExpress.XtraTreeList.TreeList();
            this.grdActionsControl = new DevExpress.XtraGrid.GridControl();
            this.grdActionsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnDelete = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.ImgGrid = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
            this.splitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
            this.splitContainerControl1.Panel2.SuspendLayout();
            this.splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trlAddresses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdActionsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdActionsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(13, 14, 13, 14);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 147;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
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
            this.clientPanel.Controls.Add(this.panelControl2);
            this.clientPanel.Controls.Add(this.pnButtons);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.splitContainerControl1);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // splitContainerControl1
            // 
            resources.ApplyResources(this.splitContainerControl1, "splitContainerControl1");
            this.splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            this.splitContainerControl1.Panel1.Controls.Add(this.trlAddresses);
            this.splitContainerControl1.Panel1.MinSize = 150;
            // 
            // splitContainerControl1.Panel2
            // 
            this.splitContainerControl1.Panel2.Controls.Add(this.grdActionsControl);
            this.splitContainerControl1.Panel2.Controls.Add(this.panelControl1);
            this.splitContainerControl1.Panel2.MinSize = 150;
            this.splitContainerControl1.SplitterPosition = 187;
            // 
            // trlAddresses
            // 
            resources.ApplyResources(this.trlAddresses, "trlAddresses");
            this.trlAddresses.FixedLineWidth = 1;
            this.trlAddresses.HorzScrollStep = 1;
            this.trlAddresses.MinWidth = 16;
            this.trlAddresses.Name = "trlAddresses";
            this.trlAddresses.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlAddresses.TreeLevelWidth = 8;
            this.trlAddresses.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.trlAddresses_BeforeExpand);
            this.trlAddresses.DragOver += new System.Windows.Forms.DragEventHandler(this.trlAddresses_DragOver);
            // 
            // grdActionsControl
            // 
            this.grdActionsControl.AllowDrop = true;
            resources.ApplyResources(this.grdActionsControl, "grdActionsControl");
            this.grdActionsControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdActionsControl.EmbeddedNavigator.Margin")));
            this.grdActionsControl.MainView = this.grdActionsView;
            this.grdActionsControl.MenuManager = this.ribbon;
            this.grdActionsControl.Name = "grdActionsControl";
            this.grdActionsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdActionsView});
            this.grdActionsControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.grdActionsControl_DragDrop);
            this.grdActionsControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.grdActionsControl_DragEnter);
            // 
            // grdActionsView
            // 
            this.grdActionsView.DetailHeight = 164;
            this.grdActionsView.GridControl = this.grdActionsControl;
            this.grdActionsView.Name = "grdActionsView";
            this.grdActionsView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdActionsView_CalcRowHeight);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnDelete);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnDelete
            // 
            this.btnDelete.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.ImageOptions.Image")));
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // pnButtons
            // 
            this.pnButtons.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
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
            // ImgGrid
            // 
            resources.ApplyResources(this.ImgGrid, "ImgGrid");
            this.ImgGrid.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("ImgGrid.ImageStream")));
            this.ImgGrid.Images.SetKeyName(0, "RM_Sendto_Objectaddress.png");
            this.ImgGrid.Images.SetKeyName(1, "RM_Readfrom_Objectaddress.png");
            // 
            // Actions
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Actions";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.Actions_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
            this.splitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
            this.splitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trlAddresses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdActionsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdActionsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ImgGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

}
