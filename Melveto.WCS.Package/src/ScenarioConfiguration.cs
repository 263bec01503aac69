/*
 * Lets a user build and edit scenarios, each an ordered list of commands sent to addresses. A
 * combo picks the scenario, a lazily loaded address tree supplies new commands by drag and drop,
 * and a grid edits each command's method, value and timing. The grid is bound to a DataTable that
 * LoadCommands rebuilds from CurrentScenario, and each row gets a fresh Guid that keys
 * ObjectgrdScenari back to its ScenarioCommand, so edits land on the command objects rather than
 * on the rows. Every change is saved at once through SaveCurrentScenario. Load must run
 * LoadSettingsgrdScenari before any scenario is shown, because that call creates the table and
 * attaches the grid events.
 */
using MLRuntime;
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// A ribbon form with a combo of scenarios, an address tree on the left, and a command grid
    /// below; the grid's panel stays disabled until a scenario is selected.
    /// </summary>
    public class ScenarioConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region "Editor Visuale"
        /// <summary>
        /// Designer container for components; Dispose releases it when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbonControl1;
        private DevExpress.XtraGrid.GridControl grdScenariControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdScenariView;
        private DevExpress.XtraEditors.SimpleButton btnMoveUp;
        private DevExpress.XtraEditors.SimpleButton btnMoveDown;

        /// <summary>
        /// Holds the single command table that LoadSettingsgrdScenari adds once and LoadCommands
        /// refills; the grid binds to that table, not to the scenario objects.
        /// </summary>
        private DataSet mDataSet = new DataSet();
        private DevExpress.XtraEditors.ComboBoxEdit cboScenari;
        private DevExpress.XtraTreeList.TreeList trlAddresses;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.SimpleButton btnDeleteScenario;
        private DevExpress.XtraEditors.SimpleButton btnSetSchedulation;
        private DevExpress.XtraEditors.SimpleButton btnNewScenario;
        private DevExpress.XtraEditors.PanelControl panelBottom;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar1;
        private DevExpress.XtraEditors.SimpleButton btnDeleteCommand;
        private DevExpress.XtraEditors.SimpleButton btnRenameScenario;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.PanelControl panelLeft;
        private DevExpress.XtraEditors.PanelControl panelTop;
        private DevExpress.XtraEditors.PanelControl panelRight;

        /// <summary>
        /// Grid columns are created here at field initialisation rather than in
        /// InitializeComponent; LoadSettingsgrdScenari gives them captions and field names and adds
        /// them to the view, so they exist but are unconfigured until the form loads.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdScenari_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdScenari_Col_Device = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdScenari_Col_Command = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdScenari_Col_Value = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdScenari_Col_Timing = new DevExpress.XtraGrid.Columns.GridColumn();
        /// <summary>
        /// One repository combo serves the Command cell of every row, so its item list holds only
        /// one address's methods at a time and LoadcboCommands must refill it whenever the focused
        /// row changes.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox grdScenari_cboCommands = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        /// <summary>
        /// Spin editor for the Timing cell, limited by LoadSettingsgrdScenari to whole numbers from
        /// zero up.
        /// </summary>
        private DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit grdScenari_spnTiming = new DevExpress.XtraEditors.Repository.RepositoryItemSpinEdit();
        #endregion

        /// <summary>
        /// Builds the controls, loads the window icons, applies the user's scheduling right, and
        /// subscribes to language changes; the subscription is removed in
        /// ScenarioConfiguration_Disposed.
        /// </summary>
        public ScenarioConfiguration()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the icons are applied to controls that it
            // creates.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // ************************ //
            // ** VERIFICA DEI DIRITTI ** //
            // ************************ //
            if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.SchedulingConfiguration))
            {
                // Only the initial state is set here; cboScenari_SelectedIndexChanged checks the
                // same right again each time a scenario is picked.
                btnSetSchedulation.Enabled = false;
            }
            // LanguageChanged is reached through the type, so it outlives this form; the matching
            // unsubscribe in the Disposed handler keeps a closed form from being called back.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
            this.Disposed += new System.EventHandler(this.ScenarioConfiguration_Disposed);
        }
        #region Metodi

        /// <summary>
        /// Variabile che tiene memoria dell' ultimo scenario selezionato
        /// </summary>
        private BIGServer3.Scenario CurrentScenario;
        /// <summary>
        /// Questa variabile mi serve per non richiamare la funzione in caso entri nella procedura: grdScenariView_FocusedRowChanged
        /// </summary>
        private bool AnotherFunctionIsRun;

        /// <summary>
        /// Starts false on Load and becomes true after any save attempt, scenario creation, rename
        /// or deletion; nothing in this form sets it back to false after that.
        /// </summary>
        private bool _isModified;
        /// <summary>
        /// Read-only to callers, so the opener of the form can tell after closing whether anything
        /// was written.
        /// </summary>
        public bool IsModified
        {
            get
            {
                return _isModified;
            }
        }

        /// <summary>
        /// Fornisce la lista degli scenari
        /// </summary>
        private Hashtable cboScenariObj = new Hashtable();

        /// <summary>
        /// GRIGLIA GRDSCENARI
        /// </summary>
        public const int grdScenari_Col_Guid_Index = 0;
        /// <summary>
        /// These indexes match the order in which LoadSettingsgrdScenari adds the columns (Guid,
        /// Device, Command, Value, Timing); changing that order without updating them would attach
        /// the combo and spin editors to the wrong columns.
        /// </summary>
        public const int grdScenari_Col_Device_Index = 1;
        public const int grdScenari_Col_Command_Index = 2;
        public const int grdScenari_Col_Value_Index = 3;
        public const int grdScenari_Col_Timing_Index = 4;
        /// <summary>
        /// Maps each row's Guid string to its ScenarioCommand. It is cleared and refilled on every
        /// LoadCommands with new Guids, so a Guid read before a reload no longer finds its command
        /// afterwards.
        /// </summary>
        private Hashtable ObjectgrdScenari = new Hashtable();

        /// <summary>
        /// Load Form ScenarioConfiguration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScenarioConfiguration_Load(object sender, EventArgs e)
        {
            // The order matters: the server list is refreshed before the combo reads it, and the
            // combo is reset before the table exists. This is harmless because the -1 selection
            // path never touches the table.
            try
            {
                // Fills the scenario list that LoadcboScenari then reads through ScenarioCount and
                // Scenarios(index).
                Globals.BIGSrv3.PopulateScenarios();
                LoadcboScenari();
                LoadSettingsgrdScenari();
                // Resets the flag after setup, so opening the form and closing it without changes
                // reports no modification.
                this._isModified = false;
                //Load treeAddress
                ConfigurationUtilities.LoadSettingsTreeAddressessObject(this.trlAddresses);
                System.Collections.Generic.List<BIG.Database.Classes.BIGAddressDB> searchedObjects = new System.Collections.Generic.List<BIG.Database.Classes.BIGAddressDB>();
                // Passing the tree's root and -1 loads only the top level; deeper nodes are filled
                // later by trlAddresses_BeforeExpand.
                ConfigurationUtilities.LoadTreeAddressesObject(this.trlAddresses, this.trlAddresses.Nodes.ParentNode, -1, ref searchedObjects, false);
                // The search list is only an out value of the loader and is not used by this form.
                searchedObjects.Clear();
                searchedObjects = null;
                //nel momento in cui apro il form disattivo lo scenario
                panelBottom.Enabled = false;
            }
            catch (Exception ex)
            {
                // Every handler in the form follows this pattern: it logs with code 99 and the
                // method's name, and shows the message only in debug builds, so a failure in
                // normal runs leaves the form open with whatever state it reached.
                Globals.BigLogger.Log(99, this.GetType().Name, "ScenarioConfiguration_Load", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        /// <summary>
        /// Carico i valori del cboScenari (creando un array con gli elementi del databaseASSOCIATI a quel server)
        /// </summary>
        private void LoadcboScenari()
        {
            // Rebuilds the combo and cboScenariObj in the same loop, so combo index i and
            // hashtable key i always refer to the same scenario; cboScenari_SelectedIndexChanged
            // depends on that match.
            try
            {
                //Inizializzo la variabile indice = 0
                int Index = 0;

                //Svuoto la combo
                cboScenari.Properties.Items.Clear();
                // Clears the hashtable as well as the combo items; otherwise Add would throw on
                // key 0 when the list is rebuilt after a rename or delete.
                this.cboScenariObj.Clear();
                //Scorro gli scenari e riporto nella combo
                for (Index = 0; Index < Globals.BIGSrv3.ScenarioCount(); Index++)
                {
                    // Scenarios(Index) is called twice per step, once for the name and once for
                    // the object, so both must return the same item for the display and the map to
                    // stay aligned.
                    cboScenari.Properties.Items.Add(Globals.BIGSrv3.Scenarios(Index).Name);
                    this.cboScenariObj.Add(Index, Globals.BIGSrv3.Scenarios(Index));
                }

                // Leaves nothing selected after every rebuild. Callers that want a selection, such
                // as the rename handler, set it again afterwards; the change handler clears
                // CurrentScenario in between.
                cboScenari.SelectedIndex = -1;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboScenari", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        /// <summary>
        /// Carico i valori comando/valore/timing nella grdScenari
        /// </summary>
        private void LoadCommands()
        {
            // Rebuilds the grid from CurrentScenario. It unbinds the grid, clears the table and
            // map, adds one row per command whose address resolves, rebinds the grid, and primes
            // the command combo. The move, drop and delete handlers call it after changing the
            // scenario's command list.
            try
            {
                //Inizializzo la variabile indice = 0
                int Index = 0;

                //Annullo l'assegnazione della griglia
                grdScenariControl.DataSource = null;

                //handle the event
                this.AnotherFunctionIsRun = true;

                //Svuoto la griglia
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Rows.Clear();
                // Row Guids are regenerated below, so the old map entries are dropped along with
                // the rows.
                this.ObjectgrdScenari.Clear();

                //Scorro i comandi dello scenario e riporto nella griglia
                for (Index = 0; Index < CurrentScenario.CommandsCount; Index++)
                {
                    // Commands whose address cannot be resolved are left out of the grid. In that
                    // case grid row n is not command n, and the move handlers only work on the
                    // focused row's own object.
                    BIG.Database.Classes.Web.BIGCustomInterfaceAddress FoundAddress = Globals.BigQuery.Address2Address(CurrentScenario.Commands(Index).InstanceGUID, CurrentScenario.Commands(Index).Address, Globals.CurrentUserLogged.DefaultLanguage);
                    if (FoundAddress != null)
                    {
                        //devo aggiungere una linea di Datagrid
                        DataRow dataRow = mDataSet.Tables[Globals.NameDataSetCommandScenariList].NewRow();
                        // DataTable column lookup falls back to a case-insensitive match, so
                        // "DEVICE" here writes the column added as "Device"; the same holds for
                        // COMMAND, VALUE and TIMING.
                        dataRow["DEVICE"] = FoundAddress.Address + " " + FoundAddress.Name;
                        try
                        {
                            // Picks the method whose value matches the command's stored value. If
                            // that lookup throws, the fallback below shows the address's first
                            // method, or leaves the cell empty when it has none.
                            dataRow["COMMAND"] = FoundAddress.GetMethodByValue(Convert.ToString(CurrentScenario.Commands(Index).Value)).Name.ToString();
                        }
                        catch
                        {
                            //provo a caricarmi senza getMethodByValue il valore switch
                            if (FoundAddress.MethodsCount > 0)
                            {
                                dataRow["COMMAND"] = FoundAddress.Method(0).Name.ToString();
                            }
                        }

                        try
                        {
                            // A command with a null Value throws on ToString and keeps an empty
                            // Value cell instead of stopping the reload.
                            dataRow["VALUE"] = CurrentScenario.Commands(Index).Value.ToString();
                        }
                        catch
                        {

                        }
                        // The grid shows Timing divided by 10 under a caption in seconds, and
                        // grdScenariView_CellValueChanged multiplies by 10 when writing back; for
                        // example a stored 50 shows as 5, and typing 3 stores 30.
                        dataRow["TIMING"] = CurrentScenario.Commands(Index).Timing / 10;
                        // The "D" format gives the hyphenated 36-character form; the string is
                        // used only as the map key and is never shown because the column is
                        // hidden.
                        dataRow["Guid"] = Guid.NewGuid().ToString("D");
                        mDataSet.Tables[Globals.NameDataSetCommandScenariList].Rows.Add(dataRow);

                        // The key is read back from the row, so the map key and the hidden cell
                        // hold the same string that the handlers later fetch with
                        // GetFocusedRowCellValue.
                        this.ObjectgrdScenari.Add(dataRow["Guid"], CurrentScenario.Commands(Index));
                    }
                }
                //Aggiungo a view la ds principale
                grdScenariControl.DataSource = mDataSet.Tables[Globals.NameDataSetCommandScenariList];
                // Clears the flag only after rebinding, so the focus changes caused by binding do
                // not reach LoadcboCommands with a half-built map.
                this.AnotherFunctionIsRun = false;
                // Because FocusedRowChanged was suppressed during the rebuild, the shared command
                // combo is filled here from the scenario's first command.
                if (CurrentScenario.Commands(0) != null)
                {
                    LoadcboCommands(CurrentScenario.Commands(0));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadCommands", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Load Layout/Settings of grdScenari
        /// </summary>
        private void LoadSettingsgrdScenari()
        {
            // Sets up the grid view, its columns, editors and event handlers, then creates the
            // command table and binds it. The table is added by name, so a second call would fail
            // on the duplicate table and log it.
            try
            {
                //Voci di menu nascoste
                grdScenariView.OptionsMenu.EnableColumnMenu = false;
                grdScenariView.OptionsMenu.EnableFooterMenu = false;
                grdScenariView.OptionsMenu.EnableGroupPanelMenu = false;
                //Funzioni nascoste
                grdScenariView.OptionsCustomization.AllowColumnMoving = false;
                grdScenariView.OptionsCustomization.AllowFilter = false;
                grdScenariView.OptionsCustomization.AllowGroup = false;
                grdScenariView.OptionsCustomization.AllowQuickHideColumns = false;

                //Set font and colors
                this.grdScenariView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdScenariView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdScenariView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdScenariView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdScenariView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdScenariView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdScenariView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdScenariView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdScenariView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdScenariView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                this.grdScenariControl.EmbeddedNavigator.Name = string.Empty;
                // Configurazione grdScenariView
                grdScenariControl.MainView = this.grdScenariView;
                //Nascondo su view gli indicatori
                grdScenariView.OptionsView.ShowIndicator = false;//<-- serve per nascondere gli indicatori di riga
                grdScenariView.OptionsView.ShowGroupPanel = false;//<-- serve per nascondere la barra del raggruppamento
                grdScenariView.OptionsView.RowAutoHeight = false;
                // Matches the fixed height that grdScenariView_CalcRowHeight returns for data
                // rows.
                grdScenariView.RowHeight = 20;
                this.grdScenariControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdScenariView});
                // 
                // grdScenariView
                // 
                this.grdScenariView.GridControl = this.grdScenariControl;
                //Add the summary item to display summary for each group
                this.grdScenariView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});
                this.grdScenariView.Name = "grdScenari";
                // The four view events are attached here rather than in InitializeComponent, so
                // they only fire after this method has run during Load.
                this.grdScenariView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdScenariView_ShowingEditor);
                this.grdScenariView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdScenariView_CellValueChanged);
                this.grdScenariView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdScenariView_FocusedRowChanged);
                this.grdScenariView.CellValueChanging += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdScenariView_CellValueChanging);
                // 
                // grdScenari_Col_Guid
                // 
                this.grdScenari_Col_Guid.FieldName = "Guid";
                this.grdScenari_Col_Guid.Name = "grdScenari_Col_Guid";
                this.grdScenari_Col_Guid.Visible = false;
                // Visible is false, so this VisibleIndex has no effect; the Guid column only
                // carries the row key.
                this.grdScenari_Col_Guid.VisibleIndex = 0;
                // 
                // grdScenari_Col_Device
                // 
                this.grdScenari_Col_Device.Caption = MultiLang.ml.ml_string(1085, "Indirizzo di gruppo");
                this.grdScenari_Col_Device.FieldName = "Device";
                this.grdScenari_Col_Device.Name = "grdScenari_Col_Device";
                this.grdScenari_Col_Device.Visible = true;
                this.grdScenari_Col_Device.VisibleIndex = 1;
                this.grdScenari_Col_Device.Width = 80;
                // Device text is built from the address and its name during LoadCommands and
                // cannot be edited; a different device means dropping a new command from the tree.
                this.grdScenari_Col_Device.OptionsColumn.AllowEdit = false;//<-- non posso editare
                this.grdScenari_Col_Device.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;//<-- posso farlo impostando su true
                this.grdScenari_Col_Command.Caption = MultiLang.ml.ml_string(941, "Comando");
                this.grdScenari_Col_Command.FieldName = "Command";
                this.grdScenari_Col_Command.Name = "grdScenari_Col_Command";
                this.grdScenari_Col_Command.Visible = true;
                this.grdScenari_Col_Command.VisibleIndex = 2;
                this.grdScenari_Col_Command.Width = 25;
                this.grdScenari_Col_Command.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;//<-- posso farlo impostando su true
                this.grdScenari_Col_Value.Caption = MultiLang.ml.ml_string(231, "Valore");
                this.grdScenari_Col_Value.FieldName = "Value";
                this.grdScenari_Col_Value.Name = "grdScenari_Col_Value";
                this.grdScenari_Col_Value.Visible = true;
                this.grdScenari_Col_Value.VisibleIndex = 3;
                this.grdScenari_Col_Value.Width = 15;
                this.grdScenari_Col_Value.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;//<-- posso farlo impostando su true
                this.grdScenari_Col_Timing.Caption = MultiLang.ml.ml_string(942, "Timing [s]");
                this.grdScenari_Col_Timing.FieldName = "Timing";
                this.grdScenari_Col_Timing.Name = "grdScenari_Col_Timing";
                this.grdScenari_Col_Timing.Visible = true;
                this.grdScenari_Col_Timing.VisibleIndex = 4;
                this.grdScenari_Col_Timing.Width = 20;
                this.grdScenari_Col_Timing.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;//<-- posso farlo impostando su true


                //Aggiungo le colonne a view
                grdScenariView.Columns.Add(grdScenari_Col_Guid);
                grdScenariView.Columns.Add(grdScenari_Col_Device);
                grdScenariView.Columns.Add(grdScenari_Col_Command);
                grdScenariView.Columns.Add(grdScenari_Col_Value);
                grdScenariView.Columns.Add(grdScenari_Col_Timing);

                //Imposto alcune colonne
                grdScenariView.Columns[grdScenari_Col_Guid_Index].Visible = false;

                //Imposto i campi per l'uso di controlli particolari in grdScenariView
                //-- combocomandi
                this.grdScenari_cboCommands.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
                // Each pick in the combo closes the editor straight away, so the new command is
                // committed and grdScenariView_CellValueChanged runs without the user leaving the
                // cell.
                this.grdScenari_cboCommands.EditValueChanged += new System.EventHandler(this.grdScenari_cboCommands_EditValueChanged);
                grdScenariView.Columns[grdScenari_Col_Command_Index].ColumnEdit = this.grdScenari_cboCommands;
                //-- editing timing
                this.grdScenari_spnTiming.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.Numeric;
                // The "n0" numeric mask accepts whole numbers only, which agrees with IsFloatValue
                // being false and with the integer conversion in the change handlers.
                this.grdScenari_spnTiming.EditMask = "n0";
                this.grdScenari_spnTiming.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

                this.grdScenari_spnTiming.IsFloatValue = false;
                this.grdScenari_spnTiming.MinValue = 0;
                this.grdScenari_spnTiming.MaxValue = long.MaxValue;
                grdScenariView.Columns[grdScenari_Col_Timing_Index].ColumnEdit = this.grdScenari_spnTiming;

                //Aggiungo la tabella a dataset
                mDataSet.Tables.Add(Globals.NameDataSetCommandScenariList);

                //Aggiungo le colonne a dataTable
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Columns.Add("Guid");
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Columns.Add("Device");
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Columns.Add("Command");
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Columns.Add("Value");
                // All five columns are added without a type, so they hold values as objects, and
                // the handlers convert Timing with Convert.ToInt32 when reading it back.
                mDataSet.Tables[Globals.NameDataSetCommandScenariList].Columns.Add("Timing");
                
                //Aggiungo a view la ds principale
                grdScenariControl.DataSource = mDataSet.Tables[Globals.NameDataSetCommandScenariList];
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingsgrdScenari", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs while the Timing editor is being typed in. A negative number is replaced with "0"
        /// in the editor text; an empty entry is skipped so that clearing the field does not throw
        /// on conversion.
        /// </summary>
        private void grdScenariView_CellValueChanging(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == grdScenari_Col_Timing)
                {
                    if (e.Value.ToString().Length > 0)
                    {
                        // Text that is not a number throws here and is only logged;
                        // grdScenariView_CellValueChanged checks the value again when it is
                        // committed.
                        if (Convert.ToInt32(e.Value) < 0)
                        {
                            grdScenariView.ActiveEditor.Text = Convert.ToString("0");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariView_CellValueChanging", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// la griglia della combobox quando cambia il valore, chiude l'editor della cella
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdScenari_cboCommands_EditValueChanged(object sender, EventArgs e)
        {
            // Committing here makes a combo pick behave like an immediate edit of the Command
            // cell.
            grdScenariView.CloseEditor();
        }

        /// <summary>
        /// cancella l'evento Editor aperto su grdScenariView
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdScenariView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Decides whether the focused cell may open an editor. The Value cell is blocked when
            // the row's chosen method has AskForValue false, so fixed-value commands cannot be
            // given a custom value.
            try
            {
                //Prendo l'oggetto assegnato a quella riga
                BIGServer3.ScenarioCommand FoundscenariocommandR = (BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)];
                BIG.Database.Classes.Web.BIGCustomInterfaceAddress FoundAddress = Globals.BigQuery.Address2Address(FoundscenariocommandR.InstanceGUID, FoundscenariocommandR.Address, Globals.CurrentUserLogged.DefaultLanguage);
                try
                {
                    // Scans every method; if the address did not resolve, this line throws inside
                    // the inner try and the editor is cancelled for every column of that row.
                    for (int x = 0; x < FoundAddress.MethodsCount; x++)
                    {
                        if (FoundAddress.Method(x).Name == (string)grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Command) &&
                            FoundAddress.Method(x).AskForValue == false)
                        {
                            // Only the Value column is blocked; Command and Timing stay editable
                            // for fixed-value methods.
                            if (grdScenariView.FocusedColumn == grdScenari_Col_Value)
                            {
                                e.Cancel = true;
                            }
                        }

                    }

                }
                catch
                {
                    // Any failure while resolving the methods refuses the edit instead of opening
                    // an editor on a row that cannot be checked.
                    e.Cancel = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariView_ShowingEditor", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }


        /// <summary>
        /// Writes each committed grid edit back to the row's ScenarioCommand and saves it. Value is
        /// copied as is, Timing is multiplied by 10, and a Command change replaces the Value cell
        /// with that method's default value.
        /// </summary>
        private void grdScenariView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                if (e.Column == grdScenari_Col_Value)
                {
                    ((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]).Value = e.Value;
                    SaveCurrentScenario();
                }
                if (e.Column == grdScenari_Col_Timing)
                {
                    // A negative timing shows a message and puts 0 in the cell; nothing is saved
                    // in this branch.
                    if (Convert.ToInt32(e.Value) < 0)
                    {
                        System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(943, "Valore non Valido!!!"));
                        grdScenariView.SetFocusedRowCellValue(e.Column, 0);
                    }
                    else
                    {
                        ((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]).Timing = Convert.ToInt32(e.Value) * 10;
                        SaveCurrentScenario();
                    }
                }
                if (e.Column == grdScenari_Col_Command)
                {
                    //a seconda del valore selezionato nella grdScenari_Col_Command vado a modificare la cella Value
                    BIGServer3.ScenarioCommand FoundscenariocommandR = (BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)];
                    BIG.Database.Classes.Web.BIGCustomInterfaceAddress FoundAddress = Globals.BigQuery.Address2Address(FoundscenariocommandR.InstanceGUID, FoundscenariocommandR.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    bool FoundValue = false;
                    // If several methods share the chosen name, the last one found sets the Value
                    // cell, because the loop does not stop at the first match.
                    for (int x = 0; x < FoundAddress.MethodsCount; x++)
                    {
                        if (FoundAddress.Method(x).Name ==
                            (string)grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Command))
                        {
                            // Setting the cell raises CellValueChanged for the Value column, and
                            // the Value branch of this handler copies the new value onto the
                            // command and saves it.
                            grdScenariView.SetFocusedRowCellValue(grdScenari_Col_Value, FoundAddress.Method(x).Value);
                            FoundValue = true;
                        }
                    }
                    if (!FoundValue)
                    {
                        // With no matching method the value falls back to the string "0", which
                        // also goes to the command through the Value branch.
                        grdScenariView.SetFocusedRowCellValue(grdScenari_Col_Value, "0");
                    }
                    SaveCurrentScenario();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariView_CellValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void grdScenariView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // Skipped while LoadCommands is rebuilding the table, and when the focused row has
                // no Guid, such as when the grid is empty.
                if (this.AnotherFunctionIsRun == false && grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid) != null)
                {
                    // Refills the shared command combo with the methods of the newly focused row's
                    // address, so the dropdown always lists what that device supports.
                    LoadcboCommands((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariView_FocusedRowChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Carico la combo grdScenari_cboCommands secondo il dispositivo che ho selezionato
        /// </summary>
        /// <param name="SelectedCommand">Comando Selezionato</param>
        private void LoadcboCommands(BIGServer3.ScenarioCommand SelectedCommand)
        {
            // Clears the combo first, so an address that cannot be resolved leaves an empty
            // dropdown rather than the previous row's methods.
            try
            {
                //Inizializzo la variabile indice = 0
                int Index = 0;

                //Svuoto la combo
                grdScenari_cboCommands.Items.Clear();

                //Carico il gruppo selezionato
                BIG.Database.Classes.Web.BIGCustomInterfaceAddress FoundAddress = Globals.BigQuery.Address2Address(SelectedCommand.InstanceGUID, SelectedCommand.Address, Globals.CurrentUserLogged.DefaultLanguage);
                if (FoundAddress != null)
                {
                    //Scorro i metodi dell'indirizzo e riporto nella combo
                    for (Index = 0; Index < FoundAddress.MethodsCount; Index++)
                    {
                        // Only methods flagged ReadedFromDB are offered.
                        // grdScenariControl_DragDrop uses the same flag to choose a new command's
                        // default value.
                        if (FoundAddress.Method(Index).ReadedFromDB == true)
                        {
                            grdScenari_cboCommands.Items.Add(FoundAddress.Method(Index).Name.ToString());
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadcboCommands", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }

        }

        /// <summary>
        /// Richiamo il savetoServer
        /// </summary>
        private void SaveCurrentScenario()
        {
            // Every edit handler calls this right after changing a command, so the scenario is
            // written on each change rather than when the form closes.
            int errorCode;
            // Every edit in this form saves at once. IsModified is set after each call whatever
            // errorCode holds; a save the server refuses gets the form's message.
            if (!CurrentScenario.Save(out errorCode))
            {
                MessageBox.Show(MultiLang.ml.ml_string(10626, "Errore nel salvataggio dello scenario!!!"));
            }
            // Set even when Save returns false, so IsModified means an attempt was made, not that
            // it succeeded.
            this._isModified = true;
        }

        /// <summary>
        /// Sposto l'elemento della griglia di una posizione verso l'alto
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            // Moves the focused command up one place in the scenario, reloads the grid and puts
            // the focus back on the moved row. Row handles below zero (none focused or group rows)
            // do nothing.
            try
            {
                int Position = 0;
                if (grdScenariView.FocusedRowHandle >= 0)
                {
                    Position = grdScenariView.FocusedRowHandle;

                    //Applico alla collection
                    ((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]).MoveUp();

                    // Reloading creates new Guids, so the command must be moved before this call,
                    // while the old Guid still finds it.
                    LoadCommands();
                    // Follows the row to its new place: moving from row 2 puts the focus on row 1,
                    // while the top row (0) keeps the focus on 0.
                    if ((Position - 1) != -1)
                    {
                        grdScenariView.FocusedRowHandle = (Position - 1);

                    }
                    else
                    {
                        grdScenariView.FocusedRowHandle = Position;
                    }
                    // Saved after the reload; the order is already held in memory, so the save
                    // writes the reordered list.
                    SaveCurrentScenario();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnMoveUp_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sposto l'elemento della griglia di una posizione verso il basso
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                int Position = 0;
                // Same flow as btnMoveUp_Click but moving the command one place down.
                if (grdScenariView.FocusedRowHandle >= 0)
                {
                    Position = grdScenariView.FocusedRowHandle;

                    //Applico alla collection
                    ((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]).MoveDown();

                    LoadCommands();
                    // Moving from row 2 of 5 focuses row 3; from the last row (handle 4, RowCount
                    // 5) the focus stays on 4.
                    if ((Position + 1) != grdScenariView.RowCount)
                    {
                        grdScenariView.FocusedRowHandle = (Position + 1);

                    }
                    else
                    {
                        grdScenariView.FocusedRowHandle = Position;
                    }
                    SaveCurrentScenario();

                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnMoveDown_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Gestione scenario (caricamento scenario)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboScenari_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index -1 is how LoadcboScenari and the delete handler clear the selection; any
                // other index selects a scenario and enables editing.
                if (cboScenari.SelectedIndex != -1)
                {
                    //attivo il panel
                    panelBottom.Enabled = true;
                    // Uses the combo index as the hashtable key, which holds because
                    // LoadcboScenari and btnNewScenario_Click both add keys in the same order as
                    // the combo items.
                    CurrentScenario = (BIGServer3.Scenario)cboScenariObj[cboScenari.SelectedIndex];
                    this.LoadCommands();
                    btnRenameScenario.Enabled = true;
                    btnDeleteScenario.Enabled = true;
                    // Scheduling follows the user's right rather than simply being enabled,
                    // matching the check made in the constructor.
                    btnSetSchedulation.Enabled = Globals.CurrentUserLogged.IsFunctionAllowed(Globals.SchedulingConfiguration);
                }
                else
                {
                    btnRenameScenario.Enabled = false;
                    btnDeleteScenario.Enabled = false;
                    btnSetSchedulation.Enabled = false;
                    // Unbinds the grid without clearing the table, so the previous scenario's rows
                    // stay in mDataSet until the next LoadCommands.
                    grdScenariControl.DataSource = null;
                    panelBottom.Enabled = false;
                    this.CurrentScenario = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "cboScenari_SelectedIndexChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Disabilita il drag&drop sulla treelist per evitare l'aggiunta di indirizzi al clic che si scollega
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trlAddresses_DragOver(object sender, DragEventArgs e)
        {
            // Refusing every drop onto the tree keeps items dragged out of it from landing back on
            // it.
            e.Effect = DragDropEffects.None;
        }

        private void grdScenariControl_DragEnter(object sender, DragEventArgs e)
        {

            try
            {
                // The drop is judged from the tree's focused node, not from the drag data; only a
                // node whose Tag is exactly a BIGAddressDB counts, so group and not-yet-loaded
                // nodes are refused.
                if (trlAddresses.FocusedNode != null && trlAddresses.FocusedNode.Tag != null && trlAddresses.FocusedNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGAddressDB))
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariControl_DragEnter", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Appends a command for the address on the tree's focused node, fills in its value, saves
        /// the scenario and rebuilds the grid so the new row appears with its own Guid.
        /// </summary>
        private void grdScenariControl_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                if (trlAddresses.FocusedNode != null && trlAddresses.FocusedNode.Tag != null && trlAddresses.FocusedNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGAddressDB))
                {
                    //qui verrà inserito l' indirizzo a scenario
                    BIG.Database.Classes.BIGAddressDB Address = (BIG.Database.Classes.BIGAddressDB)trlAddresses.FocusedNode.Tag;
                    // NewCommand comes from CurrentScenario, which is set because the grid's panel
                    // is only enabled while a scenario is selected.
                    BIGServer3.ScenarioCommand NewCommand = CurrentScenario.NewCommand();
                    NewCommand.Address = Address.Address;
                    NewCommand.AddressName = Address.Name;
                    NewCommand.InstanceGUID = Address.InstanceGUID;
                    // New commands start at timing 0, meaning no delay in the grid's seconds.
                    NewCommand.Timing = 0;
                    BIG.Database.Classes.Web.BIGCustomInterfaceAddress MyCustomAddress = Globals.BigQuery.Address2Address(NewCommand.InstanceGUID, NewCommand.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    // Uses the address's last known value when there is one. Otherwise it takes
                    // the value of the first method flagged ReadedFromDB, and leaves the value
                    // null when no method has that flag.
                    if (MyCustomAddress.LastValue != "")
                    {
                        NewCommand.Value = MyCustomAddress.LastValue;
                    }
                    else
                    {
                        object DefaultValue = null;

                        for (int indexCommands = 0; indexCommands < MyCustomAddress.MethodsCount; indexCommands++)
                        {
                            if (MyCustomAddress.Method(indexCommands).ReadedFromDB)
                            {
                                DefaultValue = MyCustomAddress.Method(indexCommands).Value;
                                break;
                            }
                        }
                        NewCommand.Value = DefaultValue;
                    }
                    NewCommand.OperationKind = BIGServer3.OperationKind.okUndefined;
                    // Saved before the reload, so the grid is rebuilt from the scenario as stored.
                    SaveCurrentScenario();
                    LoadCommands();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "grdScenariControl_DragDrop", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Delete command on the current scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDeleteCommand_Click(object sender, EventArgs e)
        {
            try
            {
                // Removes the focused row's command from the scenario, saves it, and reloads; a
                // row handle below zero means no data row is focused and nothing happens.
                if (grdScenariView.FocusedRowHandle >= 0)
                {
                    CurrentScenario.RemoveCommand((BIGServer3.ScenarioCommand)ObjectgrdScenari[grdScenariView.GetFocusedRowCellValue(grdScenari_Col_Guid)]);
                    SaveCurrentScenario();
                    LoadCommands();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteCommand_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void ScenarioConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
        }

        private void btnSetSchedulation_Click(object sender, EventArgs e)
        {
            SchedulingConfiguration SchedulingConfig = new SchedulingConfiguration();
            SchedulingConfig.ShowDialog();
            // A form shown with ShowDialog is not disposed when it closes, so it is released
            // explicitly here.
            SchedulingConfig.Close();
            SchedulingConfig.Dispose();
        }

        /// <summary>
        /// Crea un nuovo scenario
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNewScenario_Click(object sender, EventArgs e)
        {
            // Asks for a name, creates and saves a scenario with it, appends it to the combo and
            // the map, and selects it. A name that already exists shows a message and opens the
            // dialog again; cancelling leaves the loop without creating anything.
            try
            {
                int ErrorCode;
                bool ExecuteLoop = true;
                do
                {


                    InputBox dlg = new InputBox(MultiLang.ml.ml_string(946, "Nuovo scenario"), MultiLang.ml.ml_string(947, "Inserisci il nome del nuovo scenario..."));
                    dlg.ShowDialog();
                    if (dlg.Confirmation)
                    {
                        if (IsNewNameScenario(dlg.Value))
                        {
                            // In this loop ExecuteLoop true means stop; only the duplicate-name
                            // branch sets it to false and asks again.
                            ExecuteLoop = true;
                            //Nuovo scenario
                            BIGServer3.Scenario NewScenarioToCreate = Globals.BIGSrv3.NewScenario();
                            NewScenarioToCreate.Name = dlg.Value;
                            if (!NewScenarioToCreate.Save(out ErrorCode))
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(10626, "Errore nel salvataggio dello scenario!!!"));
                            }
                            this._isModified = true;
                            cboScenari.Properties.Items.Add(NewScenarioToCreate.Name);
                            // The new key equals the current count, which is also the index the
                            // item just took in the combo, keeping the two aligned.
                            cboScenariObj.Add(cboScenariObj.Count, NewScenarioToCreate);

                            //Seleziono l'ultimo indice della combobox
                            cboScenari.SelectedIndex = cboScenari.Properties.Items.Count - 1;
                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(948, "Esiste già uno scenario con questo nome!"));
                            ExecuteLoop = false;
                        }
                    }
                    else
                    {
                        ExecuteLoop = true;
                    }
                    dlg.Close();
                    dlg.Dispose();
                    dlg = null;
                } while (!ExecuteLoop);

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnNewScenario_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Checks the name against the combo's items, not the server, ignoring case with ToUpper;
        /// the loop stops at the first match. For example "Night" against an existing "NIGHT"
        /// returns false, and an empty combo returns true.
        /// </summary>
        private bool IsNewNameScenario(string Name)
        {
            int index = 0;
            bool NewScenarioIsOk = true;
            while (index < cboScenari.Properties.Items.Count && NewScenarioIsOk != false)
            {
                if (cboScenari.Properties.Items[index].ToString().ToUpper() == Name.ToUpper())
                {
                    NewScenarioIsOk = false;
                }
                index++;
            }
            return NewScenarioIsOk;
        }

        /// <summary>
        /// Rinomina lo scenario corrente
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRenameScenario_Click(object sender, EventArgs e)
        {
            try
            {
                // Prefills the dialog with the current name; on confirmation it renames and saves,
                // rebuilds the combo from the server list, then selects the new name again so the
                // grid reloads.
                if (CurrentScenario != null)
                {
                    int ErrorCode;
                    InputBox dlg = new InputBox(MultiLang.ml.ml_string(949, "Rinomina scenario"), MultiLang.ml.ml_string(950, "Inserisci il nome dello scenario..."));
                    dlg.TextBoxValue = CurrentScenario.Name.ToString();
                    dlg.ShowDialog();
                    if (dlg.Confirmation)
                    {
                        CurrentScenario.Name = dlg.Value;
                        if (!CurrentScenario.Save(out ErrorCode))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(10626, "Errore nel salvataggio dello scenario!!!"));
                        }
                        this._isModified = true;
                        cboScenari.Properties.Items[cboScenari.SelectedIndex] = dlg.Value;
                        cboScenariObj[cboScenari.SelectedIndex] = CurrentScenario;
                        // Rebuilding sets the selection to -1, which clears CurrentScenario and
                        // disables the panel until the next line selects the item again.
                        LoadcboScenari();
                        // Selects by text, so when several items share the new name the combo's
                        // own lookup decides which one is chosen.
                        cboScenari.SelectedItem = dlg.Value;
                    }
                    dlg.Close();
                    dlg.Dispose();
                    dlg = null;
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(951, "Seleziona prima lo scenario da rinominare!!!"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnRenameScenario_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btnDeleteScenario_Click(object sender, EventArgs e)
        {
            try
            {
                // Removes the current scenario, rebuilds the combo with nothing selected, and runs
                // the change handler directly so the buttons, grid and panel are reset whether or
                // not the combo raised the event itself.
                if (CurrentScenario != null)
                {
                    Globals.BIGSrv3.RemoveScenario(CurrentScenario);
                    LoadcboScenari();
                    cboScenari_SelectedIndexChanged(sender, e);
                    this._isModified = true;
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(952, "Seleziona prima lo scenario da eliminare!!!"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnDeleteScenario_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Chiudo la maschera
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // simpleButton1 is also the form's CancelButton, so Esc reaches this handler too.
            this.Close();
        }

        #endregion //metodi
        #region MultiLanguage
        /// <summary>
        /// Called from the static LanguageChanged event to reapply the captions in the active
        /// language. Grid column captions are set only in LoadSettingsgrdScenari and are not
        /// refreshed here.
        /// </summary>
        protected virtual void ml_UpdateControls()
        { //updates controls UI string with language currently actived
            this.Text = MultiLang.ml.ml_string(73, "Configurazione degli Scenari");
            btnDeleteScenario.Text = MultiLang.ml.ml_string(69, "Elimina");
            btnMoveUp.Text = MultiLang.ml.ml_string(66, "");
            btnNewScenario.Text = MultiLang.ml.ml_string(71, "Nuovo");
            btnRenameScenario.Text = MultiLang.ml.ml_string(435, "Rinomina");
            btnSetSchedulation.Text = MultiLang.ml.ml_string(70, "Imposta Schedulazioni");
            grdScenariControl.EmbeddedNavigator.TextStringFormat = MultiLang.ml.ml_string(10161, "Record {0} of {1}");
            grdScenariView.GroupFormat = MultiLang.ml.ml_string(10162, "{0}: [#image]{1} {2}");
            labelControl1.Text = MultiLang.ml.ml_string(68, "Scenario");
            simpleButton1.Text = MultiLang.ml.ml_string(37, "Esci");
        }

        public void ScenarioConfiguration_Disposed(object sender, EventArgs e)
        {
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in the constructor.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }

        
        #endregion

        /// <summary>
        /// Load antenate for treeAddress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void trlAddresses_BeforeExpand(object sender, DevExpress.XtraTreeList.BeforeExpandEventArgs e)
        {
            // Lazy loading: a node whose Tag is an int has children that are not yet loaded, and
            // the int is passed as their parent id. Setting Tag to null afterwards makes later
            // expansions skip the load, and non-int tags such as BIGAddressDB leaves are never
            // treated as unloaded.
            if (e.Node.Tag != null &&
                e.Node.Tag.GetType() == typeof(int))
            {   //load antenate
                System.Collections.Generic.List<BIG.Database.Classes.BIGAddressDB> searchedObjects = new System.Collections.Generic.List<BIG.Database.Classes.BIGAddressDB>();
                ConfigurationUtilities.LoadTreeAddressesObject(this.trlAddresses, e.Node, Convert.ToInt32(e.Node.Tag), ref searchedObjects, false);
                e.Node.Tag = null;
                searchedObjects.Clear();
                searchedObjects = null;
            }
        }


        private void grdScenariView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            //Ignore group rows
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
            {
                // Group rows keep the view's own height; every data row gets the same 20 pixels
                // set as RowHeight in LoadSettingsgrdScenari.
                e.RowHeight = 20;
            }
        }

        private void pnCommands_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: the components container is released only on explicit
            // disposal, and the base form then disposes its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form

        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioConfiguration));
            this.ribbonControl1 = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar1 = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.grdScenariControl = new DevExpress.XtraGrid.GridControl();
            this.grdScenariView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.btnMoveUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnMoveDown = new DevExpress.XtraEditors.SimpleButton();
            this.cboScenari = new DevExpress.XtraEditors.ComboBoxEdit();
            this.trlAddresses = new DevExpress.XtraTreeList.TreeList();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.btnDeleteScenario = new DevExpress.XtraEditors.SimpleButton();
            this.btnSetSchedulation = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewScenario = new DevExpress.XtraEditors.SimpleButton();
            this.panelBottom = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnDeleteCommand = new DevExpress.XtraEditors.SimpleButton();
            this.btnRenameScenario = new DevExpress.XtraEditors.SimpleButton();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.panelLeft = new DevExpress.XtraEditors.PanelControl();
            this.panelTop = new DevExpress.XtraEditors.PanelControl();
            this.panelRight = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdScenariControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdScenariView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboScenari.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAddresses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).BeginInit();
            this.panelBottom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).BeginInit();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelRight)).BeginInit();
            this.panelRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbonControl1
            // 
            this.ribbonControl1.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbonControl1.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbonControl1, "ribbonControl1");
            this.ribbonControl1.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(20, 21, 20, 21);
            this.ribbonControl1.ExpandCollapseItem.Id = 0;
            this.ribbonControl1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbonControl1.ExpandCollapseItem,
            this.ribbonControl1.SearchEditItem});
            this.ribbonControl1.MaxItemId = 1;
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.OptionsMenuMinWidth = 220;
            this.ribbonControl1.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbonControl1.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Hide;
            this.ribbonControl1.ShowToolbarCustomizeItem = false;
            this.ribbonControl1.StatusBar = this.ribbonStatusBar1;
            this.ribbonControl1.Toolbar.ShowCustomizeItem = false;
            this.ribbonControl1.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar1
            // 
            resources.ApplyResources(this.ribbonStatusBar1, "ribbonStatusBar1");
            this.ribbonStatusBar1.Name = "ribbonStatusBar1";
            this.ribbonStatusBar1.Ribbon = this.ribbonControl1;
            // 
            // grdScenariControl
            // 
            this.grdScenariControl.AllowDrop = true;
            resources.ApplyResources(this.grdScenariControl, "grdScenariControl");
            this.grdScenariControl.MainView = this.grdScenariView;
            this.grdScenariControl.Name = "grdScenariControl";
            this.grdScenariControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdScenariView});
            this.grdScenariControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.grdScenariControl_DragDrop);
            this.grdScenariControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.grdScenariControl_DragEnter);
            // 
            // grdScenariView
            // 
            this.grdScenariView.DetailHeight = 239;
            this.grdScenariView.GridControl = this.grdScenariControl;
            this.grdScenariView.Name = "grdScenariView";
            this.grdScenariView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdScenariView_CalcRowHeight);
            // 
            // btnMoveUp
            // 
            resources.ApplyResources(this.btnMoveUp, "btnMoveUp");
            this.btnMoveUp.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveUp.ImageOptions.Image")));
            this.btnMoveUp.Name = "btnMoveUp";
            this.btnMoveUp.Click += new System.EventHandler(this.btnMoveUp_Click);
            // 
            // btnMoveDown
            // 
            resources.ApplyResources(this.btnMoveDown, "btnMoveDown");
            this.btnMoveDown.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnMoveDown.ImageOptions.Image")));
            this.btnMoveDown.Name = "btnMoveDown";
            this.btnMoveDown.Click += new System.EventHandler(this.btnMoveDown_Click);
            // 
            // cboScenari
            // 
            resources.ApplyResources(this.cboScenari, "cboScenari");
            this.cboScenari.Name = "cboScenari";
            this.cboScenari.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("cboScenari.Properties.Appearance.Font")));
            this.cboScenari.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboScenari.Properties.Appearance.Options.UseFont = true;
            this.cboScenari.Properties.Appearance.Options.UseForeColor = true;
            this.cboScenari.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("cboScenari.Properties.AppearanceDisabled.Font")));
            this.cboScenari.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboScenari.Properties.AppearanceDisabled.Options.UseFont = true;
            this.cboScenari.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.cboScenari.Properties.AppearanceDropDown.Font = ((System.Drawing.Font)(resources.GetObject("cboScenari.Properties.AppearanceDropDown.Font")));
            this.cboScenari.Properties.AppearanceDropDown.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboScenari.Properties.AppearanceDropDown.Options.UseFont = true;
            this.cboScenari.Properties.AppearanceDropDown.Options.UseForeColor = true;
            this.cboScenari.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("cboScenari.Properties.AppearanceFocused.Font")));
            this.cboScenari.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboScenari.Properties.AppearanceFocused.Options.UseFont = true;
            this.cboScenari.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.cboScenari.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("cboScenari.Properties.AppearanceReadOnly.Font")));
            this.cboScenari.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.cboScenari.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.cboScenari.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.cboScenari.Properties.AutoComplete = false;
            this.cboScenari.Properties.AutoHeight = ((bool)(resources.GetObject("cboScenari.Properties.AutoHeight")));
            this.cboScenari.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("cboScenari.Properties.Buttons"))))});
            this.cboScenari.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.cboScenari.SelectedIndexChanged += new System.EventHandler(this.cboScenari_SelectedIndexChanged);
            // 
            // trlAddresses
            // 
            resources.ApplyResources(this.trlAddresses, "trlAddresses");
            this.trlAddresses.FixedLineWidth = 1;
            this.trlAddresses.HorzScrollStep = 2;
            this.trlAddresses.MinWidth = 16;
            this.trlAddresses.Name = "trlAddresses";
            this.trlAddresses.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlAddresses.TreeLevelWidth = 12;
            this.trlAddresses.BeforeExpand += new DevExpress.XtraTreeList.BeforeExpandEventHandler(this.trlAddresses_BeforeExpand);
            this.trlAddresses.DragOver += new System.Windows.Forms.DragEventHandler(this.trlAddresses_DragOver);
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // btnDeleteScenario
            // 
            this.btnDeleteScenario.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteScenario.Appearance.Font")));
            this.btnDeleteScenario.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnDeleteScenario.Appearance.Options.UseFont = true;
            this.btnDeleteScenario.Appearance.Options.UseForeColor = true;
            this.btnDeleteScenario.Appearance.Options.UseTextOptions = true;
            this.btnDeleteScenario.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.btnDeleteScenario, "btnDeleteScenario");
            this.btnDeleteScenario.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteScenario.ImageOptions.Image")));
            this.btnDeleteScenario.Name = "btnDeleteScenario";
            this.btnDeleteScenario.Click += new System.EventHandler(this.btnDeleteScenario_Click);
            // 
            // btnSetSchedulation
            // 
            resources.ApplyResources(this.btnSetSchedulation, "btnSetSchedulation");
            this.btnSetSchedulation.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSetSchedulation.Appearance.Font")));
            this.btnSetSchedulation.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnSetSchedulation.Appearance.Options.UseFont = true;
            this.btnSetSchedulation.Appearance.Options.UseForeColor = true;
            this.btnSetSchedulation.Appearance.Options.UseTextOptions = true;
            this.btnSetSchedulation.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.btnSetSchedulation.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSetSchedulation.ImageOptions.Image")));
            this.btnSetSchedulation.Name = "btnSetSchedulation";
            this.btnSetSchedulation.Click += new System.EventHandler(this.btnSetSchedulation_Click);
            // 
            // btnNewScenario
            // 
            this.btnNewScenario.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNewScenario.Appearance.Font")));
            this.btnNewScenario.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnNewScenario.Appearance.Options.UseFont = true;
            this.btnNewScenario.Appearance.Options.UseForeColor = true;
            this.btnNewScenario.Appearance.Options.UseTextOptions = true;
            this.btnNewScenario.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.btnNewScenario.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNewScenario.ImageOptions.Image")));
            resources.ApplyResources(this.btnNewScenario, "btnNewScenario");
            this.btnNewScenario.Name = "btnNewScenario";
            this.btnNewScenario.Click += new System.EventHandler(this.btnNewScenario_Click);
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.grdScenariControl);
            this.panelBottom.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.pnCommands_Paint);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnMoveUp);
            this.panelControl1.Controls.Add(this.btnMoveDown);
            this.panelControl1.Controls.Add(this.btnDeleteCommand);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnDeleteCommand
            // 
            resources.ApplyResources(this.btnDeleteCommand, "btnDeleteCommand");
            this.btnDeleteCommand.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteCommand.ImageOptions.Image")));
            this.btnDeleteCommand.Name = "btnDeleteCommand";
            this.btnDeleteCommand.Click += new System.EventHandler(this.btnDeleteCommand_Click);
            // 
            // btnRenameScenario
            // 
            this.btnRenameScenario.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnRenameScenario.Appearance.Font")));
            this.btnRenameScenario.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnRenameScenario.Appearance.Options.UseFont = true;
            this.btnRenameScenario.Appearance.Options.UseForeColor = true;
            this.btnRenameScenario.Appearance.Options.UseTextOptions = true;
            this.btnRenameScenario.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            resources.ApplyResources(this.btnRenameScenario, "btnRenameScenario");
            this.btnRenameScenario.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnRenameScenario.ImageOptions.Image")));
            this.btnRenameScenario.Name = "btnRenameScenario";
            this.btnRenameScenario.Click += new System.EventHandler(this.btnRenameScenario_Click);
            // 
            // pnButtons
            // 
            this.pnButtons.Controls.Add(this.simpleButton1);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton1.Appearance.Font")));
            this.simpleButton1.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.Appearance.Options.UseForeColor = true;
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.trlAddresses);
            resources.ApplyResources(this.panelLeft, "panelLeft");
            this.panelLeft.Name = "panelLeft";
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.btnDeleteScenario);
            this.panelTop.Controls.Add(this.cboScenari);
            this.panelTop.Controls.Add(this.btnRenameScenario);
            this.panelTop.Controls.Add(this.labelControl1);
            this.panelTop.Controls.Add(this.btnNewScenario);
            this.panelTop.Controls.Add(this.btnSetSchedulation);
            resources.ApplyResources(this.panelTop, "panelTop");
            this.panelTop.Name = "panelTop";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.panelBottom);
            this.panelRight.Controls.Add(this.panelTop);
            resources.ApplyResources(this.panelRight, "panelRight");
            this.panelRight.Name = "panelRight";
            // 
            // ScenarioConfiguration
            // 
            this.AllowDrop = true;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton1;
            this.ControlBox = false;
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.pnButtons);
            this.Controls.Add(this.ribbonStatusBar1);
            this.Controls.Add(this.ribbonControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScenarioConfiguration";
            this.Ribbon = this.ribbonControl1;
            this.StatusBar = this.ribbonStatusBar1;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ScenarioConfiguration_FormClosing);
            this.Load += new System.EventHandler(this.ScenarioConfiguration_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbonControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdScenariControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdScenariView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cboScenari.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trlAddresses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelBottom)).EndInit();
            this.panelBottom.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelLeft)).EndInit();
            this.panelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelTop)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelRight)).EndInit();
            this.panelRight.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
