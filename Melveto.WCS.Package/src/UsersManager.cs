/*
 * Manages application users and the permission matrix that links protection levels to functions,
 * reading and writing the database through Globals.BigQuery. On load it sizes the layout,
 * configures the users grid, fills the level lookup, loads the users and then builds the
 * level-function grid, in that order because later steps use columns and editors that earlier
 * steps create. The users grid is bound to allUsers, and each edit, password change, deletion or
 * new user is written back at once through the record's SaveChanges or Delete; a false save result
 * triggers a full reload. The permissions tab is bound to allFunctions, with one Function row per
 * function and one checkbox column per level, and every checkbox toggle inserts or deletes a
 * level-function link row immediately. Several methods repeat a licence check that yields a
 * Version value, and that value filters which protection levels and users appear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using BIG;
using System.Linq;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Holds three in-memory lists that the grids bind to directly, so a reload clears and refills
    /// a list and then reassigns the grid's DataSource rather than patching single rows.
    /// </summary>
    public class UsersManager : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region "Members"

        /// <summary>
        /// Dispose releases this container only when it is non-null, and InitializeComponent never
        /// assigns it, so it stays null for the life of the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        /// <summary>
        /// Holds the pages in the order tabUser, tabLevel; UsersManager_Load reaches the level page
        /// as TabPages[1], so that order must be kept.
        /// </summary>
        private DevExpress.XtraTab.XtraTabControl tabUserManagerControl;
        private DevExpress.XtraTab.XtraTabPage tabUser;
        private DevExpress.XtraTab.XtraTabPage tabLevel;
        private DevExpress.XtraGrid.GridControl grdUsersLevelControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdUsersLevelView;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.GridControl grdUsersControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdUsersView;
        private DevExpress.XtraEditors.SimpleButton btnDeleteUser;
        private DevExpress.XtraEditors.GroupControl grpUserDetails;
        private DevExpress.XtraEditors.SimpleButton btnChangePassword;
        private DevExpress.XtraEditors.LabelControl lblNewPassword;
        private DevExpress.XtraEditors.TextEdit txtNewPassword;
        private DevExpress.XtraEditors.TextEdit txtConfermNewPassword;
        private DevExpress.XtraEditors.LabelControl lblConfirmNewPassword;
        private DevExpress.XtraEditors.SimpleButton btnNewUser;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton btnEnvironmentVisibility;

        /// <summary>
        /// Raw function records from the Functions table with Kind=0, refilled by each
        /// LoadUsersLevels call and used only as the source for the allFunctions rows.
        /// </summary>
        private List<BIG.Database.Classes.BIGFunctionDB> functionDB = new List<BIG.Database.Classes.BIGFunctionDB>();
        /// <summary>
        /// Rows of the permissions grid, one per function that passes the licence filter;
        /// ckAllowFunction_EditValueChanging finds the row being edited by matching its ID here.
        /// </summary>
        private List<Function> allFunctions = new List<Function>();
        /// <summary>
        /// Data source of the users grid; every handler finds the record behind a grid row by
        /// comparing the hidden ID column with this list, so the grid and the list must come from
        /// the same LoadUsers call.
        /// </summary>
        private List<BIG.Database.Classes.BIGUserDB> allUsers = new List<BIG.Database.Classes.BIGUserDB>();

        //#########   LISTA GRDUSERSLEVEL #############################
        private const int grdUsersLevel_Col_Guid_Index = 0;
        /// <summary>
        /// Column positions in the permissions grid; they must match the order passed to
        /// Columns.AddRange in LoadSettingsgrdUsersLevel, and LoadUsersLevels starts labelling
        /// level columns at the Level1 position, 2.
        /// </summary>
        private const int grdUsersLevel_Col_Function_Index = 1;
        private const int grdUsersLevel_Col_Level1_Index = 2;
        private const int grdUsersLevel_Col_Level2_Index = 3;
        private const int grdUsersLevel_Col_Level3_Index = 4;
        private const int grdUsersLevel_Col_Level4_Index = 5;
        private const int grdUsersLevel_Col_Level5_Index = 6;
        private const int grdUsersLevel_Col_Level6_Index = 7;
        private const int grdUsersLevel_Col_Level7_Index = 8;
        /// <summary>
        /// The column objects are created once with the form and filled in by
        /// LoadSettingsgrdUsersLevel; the check for the Level1 column in
        /// ckAllowFunction_EditValueChanging compares against these same instances.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Function = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level1 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level2 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level3 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level4 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level5 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level6 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsersLevel_Col_Level7 = new DevExpress.XtraGrid.Columns.GridColumn();

        //#########   LISTA GRDUSERS #############################
        private const int grdUsers_Col_Guid_Index = 0;
        /// <summary>
        /// Column positions in the users grid; they must match the AddRange order in
        /// LoadSettingsgrdUsers, where the Guid and Level positions are used to hide the ID column
        /// and attach the level lookup.
        /// </summary>
        private const int grdUsers_Col_Username_Index = 1;
        private const int grdUsers_Col_Surname_Index = 2;
        private const int grdUsers_Col_Name_Index = 3;
        private const int grdUsers_Col_Tel1_Index = 4;
        private const int grdUsers_Col_Tel2_Index = 5;
        private const int grdUsers_Col_Email_Index = 6;
        private const int grdUsers_Col_Level_Index = 7;
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Username = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Surname = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Tel1 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Tel2 = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Email = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdUsers_Col_Level = new DevExpress.XtraGrid.Columns.GridColumn();

        //#########   COMBOS GRIDCONTROLS #############################
        private DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit grdUsers_cboLevel = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();

        //variabili di comodo per i gridview
        private string UsernameOnEdit = string.Empty;

        #endregion

        #region"Constructor"
        /// <summary>
        /// Pairs the subscription to the static LanguageChanged event with a Disposed handler that
        /// removes it, because a static event holding this instance's method would keep the form
        /// reachable after it closes.
        /// </summary>
        public UsersManager()
        {
            // Must run first, since the icon loading and the event wiring below use the form and
            // controls this call creates.
            InitializeComponent();
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
            this.Disposed += new System.EventHandler(this.UsersManager_Disposed);
        }
        #endregion

        #region"Private Methods"
        /// <summary>
        /// Runs the setup steps in a fixed order: LoadSettingsgrdUsersLevel must precede
        /// LoadUsersLevels, which addresses columns by position and would fail on an empty column
        /// collection. An exception in any step skips the remaining steps and is only logged, or
        /// also shown when Globals.DEBUG is set.
        /// </summary>
        private void UsersManager_Load(object sender, EventArgs e)
        {
            try
            {
                // Gives the users grid 60% of the tab and places the details group and the
                // new-user button 10 pixels below it. For example, with a tab 500 high the grid
                // gets 300 and the group starts at 310; if the group is taller than 190 it would
                // overflow, so the grid shrinks to 250 and the group moves to 260.
                this.grdUsersControl.Height = Convert.ToInt32(Math.Round((this.tabUser.Height * 0.6)));
                this.grpUserDetails.Top = this.grdUsersControl.Height + 10;
                this.btnNewUser.Top = this.grdUsersControl.Height + 10;
                if ((this.grdUsersControl.Height + 10 + this.grpUserDetails.Height) > this.tabUser.Height)
                {
                    this.grdUsersControl.Height = Convert.ToInt32(Math.Round((this.tabUser.Height * 0.5)));
                    this.grpUserDetails.Top = this.grdUsersControl.Height + 10;
                    this.btnNewUser.Top = this.grdUsersControl.Height + 10;
                }
                // Only a user whose IDLevelProtection is 1 sees the level-permission page; for
                // every other value the page is hidden, so the checkbox handlers cannot be reached
                // from the UI.
                if (Globals.CurrentUserLogged.IDLevelProtection == 1) //se l'utente non è il system
                    this.tabUserManagerControl.TabPages[1].PageVisible = true;
                else
                    this.tabUserManagerControl.TabPages[1].PageVisible = false;

                LoadSettingsgrdUsers();
                LoadcboLevel();
                LoadUsers();
                LoadSettingsgrdUsersLevel();
                LoadUsersLevels();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "UsersManager_Load", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Replaces allUsers with the users the logged-in user is allowed to see and rebinds the
        /// grid; callers use it as the fallback after a failed save, so any edits not yet saved are
        /// dropped.
        /// </summary>
        private void LoadUsers()
        {
            try
            {
                this.allUsers.Clear();
                // Version is derived from the licence: an Office type gives 2, a Hotel type with
                // the Top or Basic hotel version gives 1, a Hotel type with any other hotel
                // version gives 2, and any other type keeps 0. With 0 the query below reduces to
                // VERSION = 0, so only users on levels common to all licences are listed.
                int Version = 0; //1=CatturaAlberghi; 2=Domotica
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                {
                    Version = 2;
                }
                else if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Basic || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top)
                    {
                        Version = 1; //Solo Cattura Alberghi
                    }
                    else
                    {
                        Version = 2; //Cattura Alberghi e Domotica
                    }
                }
                // Excludes the account named System and deleted users, and keeps only users whose
                // level has a LEVEL_PROTECTION number at or above that of the current user's
                // level. For example, if the current user's level row has LEVEL_PROTECTION 3,
                // users on levels 3 to 7 are listed and users on levels 1 and 2 are not.
                Globals.BigQuery.GetBIGUsersByQuery("SELECT * FROM USERS INNER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID WHERE USERS.USERNAME!='System' AND (LEVELS_PROTECTION.LEVEL_PROTECTION >= (SELECT LEVEL_PROTECTION FROM LEVELS_PROTECTION WHERE ID=" + Globals.CurrentUserLogged.IDLevelProtection.ToString() + ")) AND (LEVELS_PROTECTION.VERSION = 0 OR LEVELS_PROTECTION.VERSION = " + Version.ToString() + ") AND USERS.DELETED = 0;", out this.allUsers);
                // Rebinding after the query makes the grid show the new list object returned
                // through the out parameter.
                this.grdUsersControl.DataSource = this.allUsers;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadUsers", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Configures the users grid, defines its columns and attaches the three handlers that
        /// implement editing; it is meant to run once per form, since a second call would attach
        /// the handlers again.
        /// </summary>
        private void LoadSettingsgrdUsers()
        {
            try
            {
                this.grdUsersView.OptionsMenu.EnableColumnMenu = false;
                this.grdUsersView.OptionsMenu.EnableFooterMenu = false;
                this.grdUsersView.OptionsMenu.EnableGroupPanelMenu = false;

                this.grdUsersView.OptionsCustomization.AllowColumnMoving = false;
                this.grdUsersView.OptionsCustomization.AllowFilter = false;
                this.grdUsersView.OptionsCustomization.AllowGroup = false;
                this.grdUsersView.OptionsCustomization.AllowQuickHideColumns = false;

                this.grdUsersControl.EmbeddedNavigator.Name = string.Empty;
                this.grdUsersControl.MainView = grdUsersView;

                this.grdUsersView.OptionsView.ShowIndicator = false; //disabilita il pulsantino in alto a sinistra
                this.grdUsersView.OptionsView.ShowGroupPanel = false; //disabilita il pannello per raggruppare le colonne

                this.grdUsersView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                    this.grdUsersView});
                this.grdUsersView.GridControl = this.grdUsersControl;
                this.grdUsersView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                    new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});

                this.grdUsersView.Name = "grdRoomBooked";
                // ShowingEditor fires before a cell enters edit mode, so UsernameOnEdit already
                // holds the pre-edit username when CellValueChanged later needs a value to
                // restore.
                this.grdUsersView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdUsersView_ShowingEditor);
                this.grdUsersView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.grdUsersView_CellValueChanged);
                this.grdUsersView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.grdUsersView_FocusedRowChanged);

                //----Definizione colonne

                this.grdUsers_Col_Guid.FieldName = "ID";
                this.grdUsers_Col_Guid.Name = "grdUsers_Col_Guid";
                this.grdUsers_Col_Guid.Visible = false; //colonna nascosta
                this.grdUsers_Col_Guid.VisibleIndex = 0;
                this.grdUsers_Col_Guid.Width = 20;

                this.grdUsers_Col_Username.Caption = MultiLang.ml.ml_string(879, "Username");
                this.grdUsers_Col_Username.FieldName = "Username";
                this.grdUsers_Col_Username.Name = "grdUsers_Col_Username";
                this.grdUsers_Col_Username.Visible = true;
                this.grdUsers_Col_Username.VisibleIndex = 1;
                this.grdUsers_Col_Username.Width = 40;

                this.grdUsers_Col_Surname.Caption = MultiLang.ml.ml_string(341, "Cognome");
                this.grdUsers_Col_Surname.FieldName = "Surname";
                this.grdUsers_Col_Surname.Name = "grdUsers_Col_Surname";
                this.grdUsers_Col_Surname.Visible = true;
                this.grdUsers_Col_Surname.VisibleIndex = 2;
                this.grdUsers_Col_Surname.Width = 40;

                this.grdUsers_Col_Name.Caption = MultiLang.ml.ml_string(56, "Nome");
                this.grdUsers_Col_Name.FieldName = "Name";
                this.grdUsers_Col_Name.Name = "grdUsers_Col_Name";
                this.grdUsers_Col_Name.Visible = true;
                this.grdUsers_Col_Name.VisibleIndex = 3;
                this.grdUsers_Col_Name.Width = 40;

                this.grdUsers_Col_Tel1.Caption = MultiLang.ml.ml_string(984, "Tel1");
                this.grdUsers_Col_Tel1.FieldName = "Telephone1";
                this.grdUsers_Col_Tel1.Name = "grdUsers_Col_Tel1";
                this.grdUsers_Col_Tel1.Visible = true;
                this.grdUsers_Col_Tel1.VisibleIndex = 4;
                this.grdUsers_Col_Tel1.Width = 35;

                this.grdUsers_Col_Tel2.Caption = MultiLang.ml.ml_string(985, "Tel2");
                this.grdUsers_Col_Tel2.FieldName = "Telephone2";
                this.grdUsers_Col_Tel2.Name = "grdUsers_Col_Tel2";
                this.grdUsers_Col_Tel2.Visible = true;
                this.grdUsers_Col_Tel2.VisibleIndex = 5;
                this.grdUsers_Col_Tel2.Width = 35;

                this.grdUsers_Col_Email.Caption = MultiLang.ml.ml_string(986, "Email");
                this.grdUsers_Col_Email.FieldName = "Email";
                this.grdUsers_Col_Email.Name = "grdUsers_Col_Email";
                this.grdUsers_Col_Email.Visible = true;
                this.grdUsers_Col_Email.VisibleIndex = 6;
                this.grdUsers_Col_Email.Width = 40;

                this.grdUsers_Col_Level.Caption = MultiLang.ml.ml_string(199, "Livello");
                // The Level column is bound to the numeric level ID; the lookup attached at the
                // end of this method turns that ID into the level's description for display and
                // editing.
                this.grdUsers_Col_Level.FieldName = "IDLevelProtection";
                this.grdUsers_Col_Level.Name = "grdUsers_Col_Level";
                this.grdUsers_Col_Level.Visible = true;
                this.grdUsers_Col_Level.VisibleIndex = 7;
                this.grdUsers_Col_Level.Width = 40;


                // The order in this array fixes the column positions that the grdUsers_Col_*_Index
                // constants refer to.
                this.grdUsersView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { this.grdUsers_Col_Guid, this.grdUsers_Col_Username, this.grdUsers_Col_Surname, this.grdUsers_Col_Name, this.grdUsers_Col_Tel1, this.grdUsers_Col_Tel2, this.grdUsers_Col_Email, this.grdUsers_Col_Level });

                this.grdUsersView.Columns[grdUsers_Col_Guid_Index].Visible = false;
                // Attaches the lookup that LoadcboLevel fills, so the level cell only offers
                // levels at or above the current user's own level.
                this.grdUsersView.Columns[grdUsers_Col_Level_Index].ColumnEdit = this.grdUsers_cboLevel;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }


        /// <summary>
        /// Refreshes the details group for the newly focused user: it shows the username, clears
        /// both password boxes and enables or disables the buttons that depend on that user.
        /// </summary>
        private void grdUsersView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
        {
            try
            {
                // A negative handle means no data row is focused; the caption and buttons then
                // keep whatever state they had before.
                if (this.grdUsersView.FocusedRowHandle >= 0)
                {
                    this.grpUserDetails.Text = MultiLang.ml.ml_string(987, "Username: ") + this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Username)?.ToString();
                    this.txtConfermNewPassword.Text = string.Empty;
                    this.txtNewPassword.Text = string.Empty;
                    // Convert.ToInt32 of a null cell gives 0, so an empty ID cell matches no user
                    // unless a record has ID 0, and the buttons keep their previous state.
                    int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Guid)));
                    if (index > -1)
                    {
                        this.btnEnvironmentVisibility.Enabled = (this.allUsers[index].IDLevelProtection == 1 ? false : true); //non è possibile modificare gli administrator
                        // The logged-in user cannot delete their own account; this enabled state
                        // is the only guard, since btnDeleteUser_Click itself checks only for the
                        // Administrator name.
                        if (this.allUsers[index].ID == Globals.CurrentUserLogged.ID)
                        {
                            this.btnDeleteUser.Enabled = false;
                        }
                        else this.btnDeleteUser.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "grdUsersView_FocusedRowChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Saves an edited cell straight to the database, going one of three ways: an empty
        /// Username or Password is rejected, a changed Username is checked for uniqueness and saved
        /// alone, and any other change copies every field of the focused row into the record and
        /// saves it.
        /// </summary>
        private void grdUsersView_CellValueChanged(object sender, DevExpress.XtraGrid.Views.Base.CellValueChangedEventArgs e)
        {
            try
            {
                // On rejection the cell gets back the username captured by
                // grdUsersView_ShowingEditor.
                if ((e.Column.FieldName == "Username" && System.Convert.ToString(e.Value) == "") || (e.Column.FieldName == "Password" && System.Convert.ToString(e.Value) == ""))
                {
                    MessageBox.Show(MultiLang.ml.ml_string(988, "I campi Username e Password non possono essere vuoti!!!"));
                    this.grdUsersView.SetRowCellValue(e.RowHandle, e.Column, this.UsernameOnEdit);
                }
                else if (e.Column.FieldName == "Username" && System.Convert.ToString(e.Value) != UsernameOnEdit)
                {
                    // Counts every USERS row with the new name, whatever its DELETED flag, because
                    // the filter uses USERNAME only. For example, renaming a user to a name held
                    // by a deleted account is refused and the old name is put back.
                    if (System.Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "USERS", "USERNAME='" + BIG.Static.Conversion.StrToSQL(e.Value?.ToString()) + "'")) > 0)
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(990, "Esiste già un altro utente con lo stesso Username"));
                        this.grdUsersView.SetRowCellValue(e.RowHandle, e.Column, this.UsernameOnEdit);
                    }
                    else
                    {
                        // This branch finds the record through e.RowHandle, the row that was
                        // edited, while the other branch reads the focused row.
                        int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetRowCellValue(e.RowHandle, this.grdUsers_Col_Guid)));
                        if (index > -1)
                        {
                            this.allUsers[index].Username = System.Convert.ToString(e.Value);
                            // A false result from SaveChanges is treated as a change made
                            // elsewhere: the user is told, and a full reload replaces the local
                            // list with the database state.
                            if (!(this.allUsers[index].SaveChanges(Globals.CurrentUserLogged.Username)))
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(989, "Un altro utente ha modificato lo stesso account...verrà effettuato un aggiornamento dell'elenco"));
                                this.LoadUsers();
                            }
                            else this.grpUserDetails.Text = MultiLang.ml.ml_string(987, "Username: ") + this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Username)?.ToString();
                        }
                    }
                }
                else
                {
                    // A null value in any of these cells makes ToString throw, so nothing is saved
                    // and the catch only logs the exception.
                    int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Guid)));
                    if (index > -1)
                    {
                        this.allUsers[index].Email = this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Email).ToString();
                        this.allUsers[index].Name = this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Name).ToString();
                        this.allUsers[index].Surname = this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Surname).ToString();
                        this.allUsers[index].Telephone1 = this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Tel1).ToString();
                        this.allUsers[index].Telephone2 = this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Tel2).ToString();
                        this.allUsers[index].IDLevelProtection = System.Convert.ToInt32(this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Level));
                        // The level may just have changed, so the environment button is
                        // re-evaluated with the same rule used in grdUsersView_FocusedRowChanged.
                        this.btnEnvironmentVisibility.Enabled = (this.allUsers[index].IDLevelProtection == 1 ? false : true); //non è possibile modificare gli administrator
                        if (!(this.allUsers[index].SaveChanges(Globals.CurrentUserLogged.Username)))
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(989, "Un altro utente ha modificato lo stesso account...verrà effettuato un aggiornamento dell'elenco"));
                            this.LoadUsers();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Captures the focused row's username before any cell edit starts and cancels editing of
        /// any cell on the row named Administrator.
        /// </summary>
        private void grdUsersView_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                this.UsernameOnEdit = System.Convert.ToString(this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Username));

                if (this.UsernameOnEdit == "Administrator")
                {
                    MessageBox.Show(MultiLang.ml.ml_string(991, "L'utente Administrator non può essere modificato poichè è un utente definito dal sistema"));
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "grdUsersView_ShowingEditor", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds the permissions matrix: the protection levels label the checkbox columns, then
        /// one Function row per function records which levels already have a link row in
        /// Levels_Functions.
        /// </summary>
        private void LoadUsersLevels()
        {
            try
            {
                this.allFunctions.Clear();
                this.functionDB.Clear();

                // This derivation differs from the one in LoadUsers: a Top or Basic hotel version
                // gives 1 with a Hotel type and 2 with any other type, and every other hotel
                // version gives 2, so here Version is never 0.
                int Version = 0; //1=CatturaAlberghi; 2=Domotica
                if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Basic || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top)
                {
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                    {
                        Version = 1; //Solo Cattura Alberghi
                    }
                    else
                    {
                        Version = 2; //Sia Cattura Alberghi sia Domotica
                    }
                }
                else
                {
                    Version = 2; //Licenza domotica
                }

                List<BIG.Database.Classes.BIGLevelsProtectionDB> protectionsList = null;

                // The levels come sorted by LEVEL_PROTECTION, so the column captions follow that
                // order from left to right.
                if (Globals.BigQuery.GetLevelsProtectionByQuery("SELECT * FROM Levels_Protection WHERE VERSION=0 OR VERSION=" + Version.ToString() + " ORDER BY LEVEL_PROTECTION", out protectionsList))
                {
                    // Starts at 2, the Level1 position. Protection row i labels column 2+i and
                    // stores its ID in Tag, so with five rows columns 2 to 6 are labelled. More
                    // rows than existing level columns (five, or seven when Level6 and Level7 were
                    // added) would index past the collection, and the catch would stop the load
                    // before the grid is bound.
                    int grdUserLevelColIndex = 2;
                    for (int i = 0; i < protectionsList.Count; i++)
                    {
                        string Description = protectionsList[i].Description;

                        // Chooses the description by matching the user's language code: for
                        // example "de-DE" gives Description1031 and "fr-FR" gives Description1036,
                        // while "it-IT" matches none and keeps the plain Description.
                        if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("de"))
                            Description = protectionsList[i].Description1031;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("en"))
                            Description = protectionsList[i].Description1033;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("es"))
                            Description = protectionsList[i].Description1034;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("fr"))
                            Description = protectionsList[i].Description1036;

                        this.grdUsersLevelView.Columns[grdUserLevelColIndex].Caption = Description;
                        this.grdUsersLevelView.Columns[grdUserLevelColIndex].Tag = protectionsList[i].ID; //valore della colonna

                        // Each level column gets its own check editor, but all of them raise the
                        // same handler, which tells them apart by the focused column's Tag.
                        DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit cbLevel = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
                        cbLevel.AutoHeight = false;
                        cbLevel.Name = "ckAllowFunction";
                        cbLevel.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.ckAllowFunction_EditValueChanging);

                        this.grdUsersLevelView.Columns[grdUserLevelColIndex].ColumnEdit = cbLevel;

                        grdUserLevelColIndex++;
                    }
                }

                // Only functions with Kind=0 appear in the matrix.
                if (Globals.BigQuery.GetFunctionByQuery("SELECT * FROM Functions WHERE Kind=0", out this.functionDB))
                {
                    for (int i = 0; i < this.functionDB.Count; i++)
                    {
                        bool AddFunction = false;
                        // AddFunction set to true means the function is left out, so under an
                        // Office licence the function with ID 7 does not appear in the grid.
                        if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office && System.Convert.ToInt32(this.functionDB[i].ID) == 7)
                            AddFunction = true;

                        if (AddFunction == false)
                        {
                            string Description = this.functionDB[i].Description;

                            if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("de"))
                                Description = this.functionDB[i].Description1031;
                            else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("en"))
                                Description = this.functionDB[i].Description1033;
                            else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("es"))
                                Description = this.functionDB[i].Description1034;
                            else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("fr"))
                                Description = this.functionDB[i].Description1036;

                            Function f = new Function(this.functionDB[i].ID, Description);
                            // Level1 starts checked whatever the database holds, and
                            // ckAllowFunction_EditValueChanging cancels edits in that column, so
                            // it always shows as allowed.
                            f.Level1 = true; // -- Setto come default che il primo livello .... deve poter fare di tutto
                            f.Level2 = false;
                            f.Level3 = false;
                            f.Level4 = false;
                            f.Level5 = false;

                            // Level6 and Level7 already start false from the field defaults; this
                            // condition is the same one under which LoadSettingsgrdUsersLevel adds
                            // their columns.
                            if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown || Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                            {
                                f.Level6 = false;
                                f.Level7 = false;
                            }

                            List<BIG.Database.Classes.BIGLevelsProtectionDB> levelsDB = null;
                            // Only level rows whose VERSION equals Version count here, while the
                            // column query also takes VERSION 0. Each linked level's
                            // LevelProtection number turns on the matching LevelN flag. Captions
                            // follow the sort position but flags follow that number, so the two
                            // line up only when levels are numbered 1, 2, 3 and so on in that
                            // order.
                            if (Globals.BigQuery.GetLevelsProtectionByQuery("SELECT Levels_Protection.* FROM Levels_Functions,Levels_Protection WHERE ID_FUNCTION=" + this.functionDB[i].ID.ToString() + " AND ID_LEVEL=LEVELS_PROTECTION.ID AND VERSION=" + Version.ToString() + ";", out levelsDB))
                            {
                                for (int j = 0; j < levelsDB.Count; j++)
                                {
                                    f.SetLevel(levelsDB[j].LevelProtection, true);
                                }
                            }
                            this.allFunctions.Add(f);
                        }
                    }
                }


                // Binding happens after the list is complete, and the check columns read the
                // Level1 to Level7 properties by field name.
                this.grdUsersLevelControl.DataSource = this.allFunctions;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadUsersLevels", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Runs before a permission checkbox commits its new value and writes the change straight
        /// to Levels_Functions, using the focused row's function ID and the level ID held in the
        /// focused column's Tag.
        /// </summary>
        private void ckAllowFunction_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {

            try
            {
                // Changes in the Level1 column are always cancelled, which keeps that column
                // checked for every function.
                if (this.grdUsersLevelView.FocusedColumn != this.grdUsersLevel_Col_Level1)
                {
                    int indexFunction = this.allFunctions.FindIndex(function => function.ID == System.Convert.ToInt32(this.grdUsersLevelView.GetFocusedRowCellValue(this.grdUsersLevel_Col_Guid)));
                    if (indexFunction > -1)
                    {
                        // Convert.ToBoolean of a null old value gives false, so a null cell is
                        // treated as unchecked and the click is handled as adding a permission.
                        if (!System.Convert.ToBoolean(e.OldValue))
                        {
                            BIG.Database.Classes.BIGLevelFunctionDB lfDB = null;
                            // Looks for an existing link before inserting; finding one means
                            // another session already added it, so only a message is shown and
                            // nothing is written.
                            if (Globals.BigQuery.GetLevelFunctionByIDLevelAndIDFunction(System.Convert.ToInt32(this.grdUsersLevelView.FocusedColumn.Tag), this.allFunctions[indexFunction].ID, out lfDB))
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(992, "Il permesso era già stato aggiunto da un altro utente"));
                                return;
                            }
                            else
                            {
                                // A new link record is created with the focused column's level ID
                                // and the function ID and then saved under the current user's
                                // name.
                                lfDB = new BIG.Database.Classes.BIGLevelFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                lfDB.IDLevel = System.Convert.ToInt32(this.grdUsersLevelView.FocusedColumn.Tag);
                                lfDB.IDFunction = this.allFunctions[indexFunction].ID;
                                lfDB.SaveChanges(Globals.CurrentUserLogged.Username);
                            }
                        }
                        else
                        {
                            BIG.Database.Classes.BIGLevelFunctionDB lfDB = null;
                            // Unchecking deletes the existing link; when none is found, another
                            // session already removed it and only a message is shown.
                            if (Globals.BigQuery.GetLevelFunctionByIDLevelAndIDFunction(System.Convert.ToInt32(this.grdUsersLevelView.FocusedColumn.Tag), this.allFunctions[indexFunction].ID, out lfDB))
                            {
                                lfDB.Delete(Globals.CurrentUserLogged.Username);
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(993, "Il permesso era già stato eliminato da un altro utente"));
                                return;
                            }
                        }
                    }
                }
                else
                {
                    e.Cancel = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ckAllowFunction_EditValueChanging", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Configures the permissions grid and defines its columns in the positions that the
        /// grdUsersLevel_Col_*_Index constants and LoadUsersLevels rely on; the level captions stay
        /// empty here and are filled in by LoadUsersLevels.
        /// </summary>
        private void LoadSettingsgrdUsersLevel()
        {
            try
            {
                this.grdUsersLevelView.OptionsMenu.EnableColumnMenu = false;
                this.grdUsersLevelView.OptionsMenu.EnableFooterMenu = false;
                this.grdUsersLevelView.OptionsMenu.EnableGroupPanelMenu = false;

                this.grdUsersLevelView.OptionsCustomization.AllowColumnMoving = false;
                this.grdUsersLevelView.OptionsCustomization.AllowFilter = false;
                this.grdUsersLevelView.OptionsCustomization.AllowGroup = false;
                this.grdUsersLevelView.OptionsCustomization.AllowQuickHideColumns = false;

                this.grdUsersLevelControl.EmbeddedNavigator.Name = string.Empty;
                this.grdUsersLevelControl.MainView = grdUsersLevelView;

                this.grdUsersLevelView.OptionsView.ShowIndicator = false; //disabilita il pulsantino in alto a sinistra
                this.grdUsersLevelView.OptionsView.ShowGroupPanel = false; //disabilita il pannello per raggruppare le colonne

                this.grdUsersLevelView.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersLevelView.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersLevelView.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersLevelView.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersLevelView.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersLevelView.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersLevelView.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersLevelView.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersLevelView.Appearance.ViewCaption.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                this.grdUsersLevelView.Appearance.ViewCaption.Font = global::WCS.Globals.WCSStyle.GeneralFont;

                this.grdUsersLevelControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
                    this.grdUsersLevelView});
                this.grdUsersLevelView.GridControl = this.grdUsersLevelControl;
                this.grdUsersLevelView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] {
                    new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "")});

                this.grdUsersLevelView.Name = "grdUsersLevels";

                //----Definizione colonne

                //colonna Guid della funzione
                this.grdUsersLevel_Col_Guid.FieldName = "ID";
                this.grdUsersLevel_Col_Guid.Name = "grdUsersLevel_Col_Guid";
                this.grdUsersLevel_Col_Guid.Visible = false; //colonna nascosta
                this.grdUsersLevel_Col_Guid.VisibleIndex = 0;
                this.grdUsersLevel_Col_Guid.Width = 20;

                //colonna descrizione
                this.grdUsersLevel_Col_Function.Caption = MultiLang.ml.ml_string(303, "Funzione");
                // The Description column shows the language-specific text that LoadUsersLevels
                // chose when it built each Function.
                this.grdUsersLevel_Col_Function.FieldName = "Description";
                this.grdUsersLevel_Col_Function.Name = "grdUsersLevel_Col_Function";
                this.grdUsersLevel_Col_Function.Visible = true;
                this.grdUsersLevel_Col_Function.VisibleIndex = 1;
                this.grdUsersLevel_Col_Function.Width = 60;
                this.grdUsersLevel_Col_Function.OptionsFilter.AllowFilter = false;
                // Function names are read-only, so only the level checkboxes can be changed in
                // this grid.
                this.grdUsersLevel_Col_Function.OptionsColumn.AllowEdit = false;


                //colonna livello 1 permesso
                this.grdUsersLevel_Col_Level1.Caption = string.Empty;
                this.grdUsersLevel_Col_Level1.FieldName = "Level1";
                this.grdUsersLevel_Col_Level1.Name = "grdUsersLevel1_Col_Level";
                this.grdUsersLevel_Col_Level1.Visible = true;
                this.grdUsersLevel_Col_Level1.VisibleIndex = 2;
                this.grdUsersLevel_Col_Level1.Width = 25;
                this.grdUsersLevel_Col_Level1.OptionsFilter.AllowFilter = false;
                this.grdUsersLevel_Col_Function.OptionsColumn.AllowEdit = false;

                //colonna livello 2 permesso
                this.grdUsersLevel_Col_Level2.Caption = string.Empty;
                this.grdUsersLevel_Col_Level2.FieldName = "Level2";
                this.grdUsersLevel_Col_Level2.Name = "grdUsersLevel2_Col_Level";
                this.grdUsersLevel_Col_Level2.Visible = true;
                this.grdUsersLevel_Col_Level2.VisibleIndex = 3;
                this.grdUsersLevel_Col_Level2.Width = 8;
                this.grdUsersLevel_Col_Level2.OptionsFilter.AllowFilter = false;

                //colonna livello 3 permesso
                this.grdUsersLevel_Col_Level3.Caption = string.Empty;
                this.grdUsersLevel_Col_Level3.FieldName = "Level3";
                this.grdUsersLevel_Col_Level3.Name = "grdUsersLevel3_Col_Level";
                this.grdUsersLevel_Col_Level3.Visible = true;
                this.grdUsersLevel_Col_Level3.VisibleIndex = 4;
                this.grdUsersLevel_Col_Level3.Width = 20;
                this.grdUsersLevel_Col_Level3.OptionsFilter.AllowFilter = false;

                //colonna livello 4 permesso
                this.grdUsersLevel_Col_Level4.Caption = string.Empty;
                this.grdUsersLevel_Col_Level4.FieldName = "Level4";
                this.grdUsersLevel_Col_Level4.Name = "grdUsersLevel_Col_Level4";
                this.grdUsersLevel_Col_Level4.Visible = true;
                this.grdUsersLevel_Col_Level4.VisibleIndex = 5;
                this.grdUsersLevel_Col_Level4.Width = 15;
                this.grdUsersLevel_Col_Level4.OptionsFilter.AllowFilter = false;

                //colonna livello 4 permesso
                this.grdUsersLevel_Col_Level4.Caption = string.Empty;
                this.grdUsersLevel_Col_Level4.FieldName = "Level4";
                this.grdUsersLevel_Col_Level4.Name = "grdUsersLevel_Col_Level4";
                this.grdUsersLevel_Col_Level4.Visible = true;
                this.grdUsersLevel_Col_Level4.VisibleIndex = 5;
                this.grdUsersLevel_Col_Level4.Width = 20;
                this.grdUsersLevel_Col_Level4.OptionsFilter.AllowFilter = false;

                //colonna livello 5 permesso
                this.grdUsersLevel_Col_Level5.Caption = string.Empty;
                this.grdUsersLevel_Col_Level5.FieldName = "Level5";
                this.grdUsersLevel_Col_Level5.Name = "grdUsersLevel_Col_Level5";
                this.grdUsersLevel_Col_Level5.Visible = true;
                this.grdUsersLevel_Col_Level5.VisibleIndex = 6;
                this.grdUsersLevel_Col_Level5.Width = 20;
                this.grdUsersLevel_Col_Level5.OptionsFilter.AllowFilter = false;

                // Adds positions 0 to 6: hidden ID, function name and Level1 to Level5.
                this.grdUsersLevelView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { this.grdUsersLevel_Col_Guid, this.grdUsersLevel_Col_Function, this.grdUsersLevel_Col_Level1, this.grdUsersLevel_Col_Level2, this.grdUsersLevel_Col_Level3, this.grdUsersLevel_Col_Level4, this.grdUsersLevel_Col_Level5 });

                // Level6 and Level7 are added at positions 7 and 8 only with an Unknown hotel
                // version or an Office licence type; otherwise the grid has five level columns,
                // which limits how many protection rows LoadUsersLevels can label.
                if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown || Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                {
                    //colonna livello 6 permesso
                    this.grdUsersLevel_Col_Level6.Caption = string.Empty;
                    this.grdUsersLevel_Col_Level6.FieldName = "Level6";
                    this.grdUsersLevel_Col_Level6.Name = "grdUsersLevel_Col_Level6";
                    this.grdUsersLevel_Col_Level6.Visible = true;
                    this.grdUsersLevel_Col_Level6.VisibleIndex = 7;
                    this.grdUsersLevel_Col_Level6.Width = 20;
                    this.grdUsersLevel_Col_Level6.OptionsFilter.AllowFilter = false;

                    //colonna livello 7 permesso
                    this.grdUsersLevel_Col_Level7.Caption = string.Empty;
                    this.grdUsersLevel_Col_Level7.FieldName = "Level7";
                    this.grdUsersLevel_Col_Level7.Name = "grdUsersLevel_Col_Level7";
                    this.grdUsersLevel_Col_Level7.Visible = true;
                    this.grdUsersLevel_Col_Level7.VisibleIndex = 8;
                    this.grdUsersLevel_Col_Level7.Width = 10;
                    this.grdUsersLevel_Col_Level7.OptionsFilter.AllowFilter = false;

                    this.grdUsersLevelView.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] { this.grdUsersLevel_Col_Level6, this.grdUsersLevel_Col_Level7 });
                }

                // Hides the ID column by position, so the hidden column must stay first in the
                // AddRange call above.
                this.grdUsersLevelView.Columns[grdUsersLevel_Col_Guid_Index].Visible = false;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadSettingsgrdUsersLevel", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Fills the lookup used by the users grid's Level column with the levels the current user
        /// may assign, using the same Version derivation as LoadUsersLevels.
        /// </summary>
        private void LoadcboLevel()
        {
            try
            {
                List<WCSComboItem<int>> dataCbo = new List<WCSComboItem<int>>();
                int Version = 0; //1=CatturaAlberghi; 2=Domotica
                if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Basic || Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Top)
                {
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                    {
                        Version = 1; //Solo Cattura Alberghi
                    }
                    else
                    {
                        Version = 2; //Sia Cattura Alberghi sia Domotica
                    }
                }
                else
                {
                    Version = 2; //Licenza domotica
                }
                List<BIG.Database.Classes.BIGLevelsProtectionDB> protectionsList = null;
                // Keeps only levels at or above the current user's own LEVEL_PROTECTION, so a user
                // cannot assign a level numbered below theirs; for example, a user on level 3 is
                // offered levels 3 and up.
                if (Globals.BigQuery.GetLevelsProtectionByQuery("SELECT * FROM Levels_Protection WHERE (VERSION=0 OR VERSION=" + Version.ToString()
                    + ") AND LEVEL_PROTECTION>=(SELECT LEVEL_PROTECTION FROM Levels_Protection WHERE ID=" + Globals.CurrentUserLogged.IDLevelProtection.ToString()
                    + ") ORDER BY LEVEL_PROTECTION", out protectionsList))
                {
                    for (int i = 0; i < protectionsList.Count; i++)
                    {
                        string Description = protectionsList[i].Description;
                        if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("de"))
                            Description = protectionsList[i].Description1031;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("en"))
                            Description = protectionsList[i].Description1033;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("es"))
                            Description = protectionsList[i].Description1034;
                        else if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("fr"))
                            Description = protectionsList[i].Description1036;

                        // Stores the level ID as the item value, because the grid column it edits
                        // is bound to IDLevelProtection.
                        dataCbo.Add(new WCSComboItem<int>(protectionsList[i].ID, Description));
                    }
                }

                this.grdUsers_cboLevel.ShowFooter = false;
                this.grdUsers_cboLevel.DataSource = dataCbo;
                this.grdUsers_cboLevel.DisplayMember = "Description";
                // Value is the lookup key matched against the cell's level ID, and Description is
                // both the text shown in the cell and the one dropdown column added below.
                this.grdUsers_cboLevel.ValueMember = "Value";
                // Adds a dropdown column on every call, so the method is meant to run once per
                // form, as UsersManager_Load does.
                this.grdUsers_cboLevel.Columns.Add(new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Description"));
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadcboLevel", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }



        /// <summary>
        /// Moves focus off every row as the form closes.
        /// </summary>
        private void UsersManager_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.grdUsersView.FocusedRowHandle = -1;
        }

        /// <summary>
        /// Creates a user from a name typed into an input dialog, gives it a default level and a
        /// random initial password, adds it to user group 1, sets its default language, reloads the
        /// list and shows the password once.
        /// </summary>
        private void btnNewUser_Click(object sender, EventArgs e)
        {
            try
            {
                string filterLevel = string.Empty;
                //Se la licenza è 7 Domotic KNX aggiunge il filtro per inserire gli utenti con livello 7
                if (Globals.KeyLicence_Hotel == Melveto.Classes.SentinelHardwarekey.Licence_HotelVersion.Unknown || Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Office)
                    filterLevel = "LEVEL_PROTECTION=7 AND Version=2";
                else
                    filterLevel = "LEVEL_PROTECTION=5 AND Version=1";
                // The default level is read before the dialog opens, so this query runs even when
                // the dialog is cancelled. Under an Unknown hotel version or an Office licence
                // type it is the level numbered 7 with Version 2; otherwise it is the level
                // numbered 5 with Version 1.
                int IDProtectionDefault = System.Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("ID", "LEVELS_PROTECTION", filterLevel));
                // The record is built up front but saved only when the name is confirmed and
                // unused.
                BIG.Database.Classes.BIGUserDB newUserDB = new BIG.Database.Classes.BIGUserDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive, false);
                InputBox iBox = new InputBox(MultiLang.ml.ml_string(379, "Nuovo Utente"), MultiLang.ml.ml_string(994, "Inserisci lo Username per il Nuovo Utente"));
                iBox.ShowDialog();
                if (iBox.Confirmation)
                {
                    // Applies the same uniqueness rule as renaming: any existing USERS row with
                    // this name blocks creation, deleted rows included.
                    if (System.Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "USERS", "USERNAME='" + BIG.Static.Conversion.StrToSQL(iBox.Value) + "'")) == 0)
                    {
                        newUserDB.Username = iBox.Value;
                        newUserDB.IDLevelProtection = IDProtectionDefault;
                        string initialPassword = GenerateInitialPassword();
                        // Only the hash is stored; the plain password leaves this method only in
                        // the message shown below.
                        newUserDB.Password = BIG.Static.BIG.GetMd5Hash(initialPassword);
                        // The save has to come before the group insert, because that insert reads
                        // newUserDB.ID.
                        newUserDB.SaveChanges(Globals.CurrentUserLogged.Username);
                        Globals.BigQuery.ExecuteNonQueryRequest("INSERT INTO USERS_USERGROUPS (ID_USER,ID_USERGROUP) VALUES (" + newUserDB.ID.ToString() + ",1);", 30);
                        // Writes a DefaultLanguage row of "it-IT" to SETTINGS for the new user's
                        // ID.
                        BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { newUserDB.ID.ToString() }, "NAME", "DefaultLanguage", "Value", "it-IT");
                        this.LoadUsers();
                        // The translated message must contain the text "1234", which is replaced
                        // with the generated password; a translation without it would show no
                        // password.
                        MessageBox.Show(MultiLang.ml.ml_string(995, "Il nuovo utente è stato creato con password inziale: 1234").Replace("1234", initialPassword));
                    }
                    else
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(990, "Esiste già un altro utente con lo stesso Username"));
                    }
                }
                // The dialog is closed and disposed whether or not the user confirmed.
                iBox.Close();
                iBox.Dispose();
                iBox = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnNewUser_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Builds a 10-character password by mapping 10 random bytes onto a 57-character alphabet
        /// that omits look-alike characters such as I, O, l, 0 and 1.
        /// </summary>
        private static string GenerateInitialPassword()
        {
            const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789";
            byte[] data = new byte[10];
            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                // Random bytes come from the cryptographic generator, which is disposed as soon as
                // the bytes are filled.
                rng.GetBytes(data);
            }
            char[] result = new char[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = chars[data[i] % chars.Length];
            return new string(result);
        }

        /// <summary>
        /// Deletes the focused user unless its username is Administrator; deleting oneself is
        /// prevented only by the button being disabled in grdUsersView_FocusedRowChanged.
        /// </summary>
        private void btnDeleteUser_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.grdUsersView.FocusedRowHandle >= 0)
                {
                    if (System.Convert.ToString(this.grdUsersView.GetFocusedRowCellValue(this.grdUsers_Col_Username)) != "Administrator")
                    {
                        int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetRowCellValue(this.grdUsersView.FocusedRowHandle, this.grdUsers_Col_Guid)));
                        if (index > -1)
                        {
                            // The record is deleted in the database first, then dropped from the
                            // list, and the reload rebuilds the list from the database, so the
                            // grid matches what the query now returns.
                            this.allUsers[index].Delete(Globals.CurrentUserLogged.Username);
                            this.allUsers.RemoveAt(index);
                            this.LoadUsers();
                        }
                    }
                    else MessageBox.Show(MultiLang.ml.ml_string(997, "Impossibile eliminare l'utente Administrator"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnDeleteUser_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Checks in order that both boxes are filled, that a user row is found, that the two
        /// entries match and that the length is in range, and only then stores the hashed password
        /// through SaveChanges.
        /// </summary>
        private void btnChangePassword_Click(object sender, EventArgs e)
        {
            try
            {
                if (txtConfermNewPassword.Text != "" && txtNewPassword.Text != "")
                {
                    // Finds the user through the focused row's hidden ID; when no user is found
                    // nothing happens and no message is shown.
                    int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetRowCellValue(this.grdUsersView.FocusedRowHandle, this.grdUsers_Col_Guid)));
                    if (index > -1)
                    {
                        if (this.txtNewPassword.Text == this.txtConfermNewPassword.Text)
                        {
                            // The length limits are inclusive: "abc" is refused, while "abcd" and
                            // a 20-character password are accepted.
                            if (this.txtNewPassword.Text.Length >= 4 && this.txtNewPassword.Text.Length <= 20)
                            {
                                this.allUsers[index].Password = BIG.Static.BIG.GetMd5Hash(this.txtNewPassword.Text);
                                if (!(this.allUsers[index].SaveChanges(Globals.CurrentUserLogged.Username)))
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(989, "Un altro utente ha modificato lo stesso account...verrà effettuato un aggiornamento dell'elenco"));
                                    // A failed save reloads the list and leaves both password
                                    // boxes filled, so the user can try again.
                                    this.LoadUsers();
                                }
                                else
                                {
                                    MessageBox.Show(MultiLang.ml.ml_string(998, "Password modificata"));
                                    this.txtNewPassword.Text = string.Empty;
                                    // Both boxes are cleared only after a successful save,
                                    // matching the clearing done when the focused row changes.
                                    this.txtConfermNewPassword.Text = string.Empty;
                                }
                            }
                            else
                            {
                                MessageBox.Show(MultiLang.ml.ml_string(999, "La Nuova Password deve avere un minimo di 4 caratteri e un massimo di 20 caratteri"));
                            }

                        }
                        else
                        {
                            MessageBox.Show(MultiLang.ml.ml_string(1000, "La Nuova Password è diversa da quella di conferma"));
                        }
                    }
                }
                else
                {
                    MessageBox.Show(MultiLang.ml.ml_string(1001, "E' necessario compilare tutti e due i campi"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnChangePassword_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The button is also the form's CancelButton, so pressing Escape clicks it and reaches
        /// this handler.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region "Multilanguage"

        /// <summary>
        /// Called on every language change while the form exists; it does nothing here, so captions
        /// set by the Load methods keep the language they had when the form opened.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// Removing the handler with a new delegate instance works because delegates compare equal
        /// when their target and method match.
        /// </summary>
        public void UsersManager_Disposed(object sender, System.EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);
        }
        #endregion

        /// <summary>
        /// Reads the focused user's list of invisible environments from SETTINGS, defaulting to an
        /// empty string, passes it to the EnvironmentVisibility dialog and writes back the dialog's
        /// InvisibleIDEnvironment only when it reports a positive Result.
        /// </summary>
        private void btnEnvironmentVisibility_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.grdUsersView.FocusedRowHandle >= 0)
                {
                    int index = this.allUsers.FindIndex(user => user.ID == System.Convert.ToInt32(this.grdUsersView.GetRowCellValue(this.grdUsersView.FocusedRowHandle, this.grdUsers_Col_Guid)));
                    if (index > -1)
                    {
                        // The SETTINGS row is chosen by the user's ID in ID_USER and by the name
                        // Globals.Settings_InvisibleEnvironments in NAME.
                        Package.EnvironmentVisibility ev = new Package.EnvironmentVisibility(BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[]{ "ID_USER" }, new string[]{this.allUsers[index].ID.ToString() }, "NAME", Globals.Settings_InvisibleEnvironments, "VALUE", "", true));
                        ev.ShowDialog();
                        if (ev.Result)
                        {
                            BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { "ID_USER" }, new string[] { this.allUsers[index].ID.ToString() }, "NAME", Globals.Settings_InvisibleEnvironments, "VALUE", ev.InvisibleIDEnvironment);
                        }
                        ev.Close();
                        ev.Dispose();
                        ev = null;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnDeleteUser_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        ///RIPRISTINO ALTEZZA DELLE RIGHE DELLE GRIGLIE
        private void grdUsersLevelView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            // Every data row gets a fixed height of 20 pixels, while group rows keep the height
            // the grid computes.
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
                e.RowHeight = 20;
        }

        /// <summary>
        /// Same fixed 20-pixel height for the users grid, so both tabs have the same row spacing.
        /// </summary>
        private void grdUsersView_CalcRowHeight(object sender, DevExpress.XtraGrid.Views.Grid.RowHeightEventArgs e)
        {
            if (!(sender as DevExpress.XtraGrid.Views.Grid.GridView).IsGroupRow(e.RowHandle))
                e.RowHeight = 20;
        }

        #region "Designer"
        /// <summary>
        /// Disposes the components container when it exists, then lets the base form dispose its
        /// controls.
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
        /// Creates the controls, applies the localized resources and wires the form's Load and
        /// FormClosing events, the button clicks and the row-height handlers; grid columns and the
        /// users grid's editing handlers are added later, in UsersManager_Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersManager));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.tabUserManagerControl = new DevExpress.XtraTab.XtraTabControl();
            this.tabUser = new DevExpress.XtraTab.XtraTabPage();
            this.btnNewUser = new DevExpress.XtraEditors.SimpleButton();
            this.grpUserDetails = new DevExpress.XtraEditors.GroupControl();
            this.btnEnvironmentVisibility = new DevExpress.XtraEditors.SimpleButton();
            this.txtConfermNewPassword = new DevExpress.XtraEditors.TextEdit();
            this.lblConfirmNewPassword = new DevExpress.XtraEditors.LabelControl();
            this.txtNewPassword = new DevExpress.XtraEditors.TextEdit();
            this.btnChangePassword = new DevExpress.XtraEditors.SimpleButton();
            this.lblNewPassword = new DevExpress.XtraEditors.LabelControl();
            this.btnDeleteUser = new DevExpress.XtraEditors.SimpleButton();
            this.grdUsersControl = new DevExpress.XtraGrid.GridControl();
            this.grdUsersView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.tabLevel = new DevExpress.XtraTab.XtraTabPage();
            this.grdUsersLevelControl = new DevExpress.XtraGrid.GridControl();
            this.grdUsersLevelView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tabUserManagerControl)).BeginInit();
            this.tabUserManagerControl.SuspendLayout();
            this.tabUser.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpUserDetails)).BeginInit();
            this.grpUserDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfermNewPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersView)).BeginInit();
            this.tabLevel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersLevelControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersLevelView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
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
            this.ribbon.StatusBar = this.ribbonStatusBar;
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
            this.clientPanel.Controls.Add(this.tabUserManagerControl);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // tabUserManagerControl
            // 
            this.tabUserManagerControl.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("tabUserManagerControl.Appearance.Font")));
            this.tabUserManagerControl.Appearance.Options.UseFont = true;
            resources.ApplyResources(this.tabUserManagerControl, "tabUserManagerControl");
            this.tabUserManagerControl.Name = "tabUserManagerControl";
            this.tabUserManagerControl.SelectedTabPage = this.tabUser;
            this.tabUserManagerControl.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabUser,
            this.tabLevel});
            // 
            // tabUser
            // 
            this.tabUser.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabUser.Appearance.Header.Font")));
            this.tabUser.Appearance.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabUser.Appearance.Header.ForeColor")));
            this.tabUser.Appearance.Header.Options.UseFont = true;
            this.tabUser.Appearance.Header.Options.UseForeColor = true;
            this.tabUser.Appearance.HeaderActive.Font = ((System.Drawing.Font)(resources.GetObject("tabUser.Appearance.HeaderActive.Font")));
            this.tabUser.Appearance.HeaderActive.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabUser.Appearance.HeaderActive.ForeColor")));
            this.tabUser.Appearance.HeaderActive.Options.UseFont = true;
            this.tabUser.Appearance.HeaderActive.Options.UseForeColor = true;
            this.tabUser.Appearance.HeaderDisabled.Font = ((System.Drawing.Font)(resources.GetObject("tabUser.Appearance.HeaderDisabled.Font")));
            this.tabUser.Appearance.HeaderDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabUser.Appearance.HeaderDisabled.ForeColor")));
            this.tabUser.Appearance.HeaderDisabled.Options.UseFont = true;
            this.tabUser.Appearance.HeaderDisabled.Options.UseForeColor = true;
            this.tabUser.Appearance.HeaderHotTracked.Font = ((System.Drawing.Font)(resources.GetObject("tabUser.Appearance.HeaderHotTracked.Font")));
            this.tabUser.Appearance.HeaderHotTracked.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabUser.Appearance.HeaderHotTracked.ForeColor")));
            this.tabUser.Appearance.HeaderHotTracked.Options.UseFont = true;
            this.tabUser.Appearance.HeaderHotTracked.Options.UseForeColor = true;
            this.tabUser.Controls.Add(this.btnNewUser);
            this.tabUser.Controls.Add(this.grpUserDetails);
            this.tabUser.Controls.Add(this.grdUsersControl);
            this.tabUser.Name = "tabUser";
            resources.ApplyResources(this.tabUser, "tabUser");
            // 
            // btnNewUser
            // 
            this.btnNewUser.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNewUser.Appearance.Font")));
            this.btnNewUser.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnNewUser.Appearance.ForeColor")));
            this.btnNewUser.Appearance.Options.UseFont = true;
            this.btnNewUser.Appearance.Options.UseForeColor = true;
            this.btnNewUser.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNewUser.ImageOptions.Image")));
            resources.ApplyResources(this.btnNewUser, "btnNewUser");
            this.btnNewUser.Name = "btnNewUser";
            this.btnNewUser.Click += new System.EventHandler(this.btnNewUser_Click);
            // 
            // grpUserDetails
            // 
            this.grpUserDetails.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpUserDetails.AppearanceCaption.Font")));
            this.grpUserDetails.AppearanceCaption.Options.UseFont = true;
            this.grpUserDetails.Controls.Add(this.btnEnvironmentVisibility);
            this.grpUserDetails.Controls.Add(this.txtConfermNewPassword);
            this.grpUserDetails.Controls.Add(this.lblConfirmNewPassword);
            this.grpUserDetails.Controls.Add(this.txtNewPassword);
            this.grpUserDetails.Controls.Add(this.btnChangePassword);
            this.grpUserDetails.Controls.Add(this.lblNewPassword);
            this.grpUserDetails.Controls.Add(this.btnDeleteUser);
            resources.ApplyResources(this.grpUserDetails, "grpUserDetails");
            this.grpUserDetails.Name = "grpUserDetails";
            // 
            // btnEnvironmentVisibility
            // 
            this.btnEnvironmentVisibility.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEnvironmentVisibility.Appearance.Font")));
            this.btnEnvironmentVisibility.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEnvironmentVisibility.Appearance.ForeColor")));
            this.btnEnvironmentVisibility.Appearance.Options.UseFont = true;
            this.btnEnvironmentVisibility.Appearance.Options.UseForeColor = true;
            this.btnEnvironmentVisibility.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEnvironmentVisibility.ImageOptions.Image")));
            resources.ApplyResources(this.btnEnvironmentVisibility, "btnEnvironmentVisibility");
            this.btnEnvironmentVisibility.Name = "btnEnvironmentVisibility";
            this.btnEnvironmentVisibility.Click += new System.EventHandler(this.btnEnvironmentVisibility_Click);
            // 
            // txtConfermNewPassword
            // 
            resources.ApplyResources(this.txtConfermNewPassword, "txtConfermNewPassword");
            this.txtConfermNewPassword.Name = "txtConfermNewPassword";
            this.txtConfermNewPassword.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtConfermNewPassword.Properties.Appearance.Font")));
            this.txtConfermNewPassword.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtConfermNewPassword.Properties.Appearance.ForeColor")));
            this.txtConfermNewPassword.Properties.Appearance.Options.UseFont = true;
            this.txtConfermNewPassword.Properties.Appearance.Options.UseForeColor = true;
            this.txtConfermNewPassword.Properties.PasswordChar = '•';
            // 
            // lblConfirmNewPassword
            // 
            this.lblConfirmNewPassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblConfirmNewPassword.Appearance.Font")));
            this.lblConfirmNewPassword.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblConfirmNewPassword.Appearance.ForeColor")));
            this.lblConfirmNewPassword.Appearance.Options.UseFont = true;
            this.lblConfirmNewPassword.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblConfirmNewPassword, "lblConfirmNewPassword");
            this.lblConfirmNewPassword.Name = "lblConfirmNewPassword";
            // 
            // txtNewPassword
            // 
            resources.ApplyResources(this.txtNewPassword, "txtNewPassword");
            this.txtNewPassword.Name = "txtNewPassword";
            this.txtNewPassword.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtNewPassword.Properties.Appearance.Font")));
            this.txtNewPassword.Properties.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("txtNewPassword.Properties.Appearance.ForeColor")));
            this.txtNewPassword.Properties.Appearance.Options.UseFont = true;
            this.txtNewPassword.Properties.Appearance.Options.UseForeColor = true;
            this.txtNewPassword.Properties.PasswordChar = '•';
            // 
            // btnChangePassword
            // 
            this.btnChangePassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnChangePassword.Appearance.Font")));
            this.btnChangePassword.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnChangePassword.Appearance.ForeColor")));
            this.btnChangePassword.Appearance.Options.UseFont = true;
            this.btnChangePassword.Appearance.Options.UseForeColor = true;
            this.btnChangePassword.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnChangePassword.ImageOptions.Image")));
            resources.ApplyResources(this.btnChangePassword, "btnChangePassword");
            this.btnChangePassword.Name = "btnChangePassword";
            this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
            // 
            // lblNewPassword
            // 
            this.lblNewPassword.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblNewPassword.Appearance.Font")));
            this.lblNewPassword.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblNewPassword.Appearance.ForeColor")));
            this.lblNewPassword.Appearance.Options.UseFont = true;
            this.lblNewPassword.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblNewPassword, "lblNewPassword");
            this.lblNewPassword.Name = "lblNewPassword";
            // 
            // btnDeleteUser
            // 
            this.btnDeleteUser.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteUser.Appearance.Font")));
            this.btnDeleteUser.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDeleteUser.Appearance.ForeColor")));
            this.btnDeleteUser.Appearance.Options.UseFont = true;
            this.btnDeleteUser.Appearance.Options.UseForeColor = true;
            this.btnDeleteUser.Appearance.Options.UseTextOptions = true;
            this.btnDeleteUser.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
            this.btnDeleteUser.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteUser.ImageOptions.Image")));
            resources.ApplyResources(this.btnDeleteUser, "btnDeleteUser");
            this.btnDeleteUser.Name = "btnDeleteUser";
            this.btnDeleteUser.Click += new System.EventHandler(this.btnDeleteUser_Click);
            // 
            // grdUsersControl
            // 
            resources.ApplyResources(this.grdUsersControl, "grdUsersControl");
            this.grdUsersControl.MainView = this.grdUsersView;
            this.grdUsersControl.Name = "grdUsersControl";
            this.grdUsersControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdUsersView});
            // 
            // grdUsersView
            // 
            this.grdUsersView.GridControl = this.grdUsersControl;
            this.grdUsersView.Name = "grdUsersView";
            this.grdUsersView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdUsersView_CalcRowHeight);
            // 
            // tabLevel
            // 
            this.tabLevel.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabLevel.Appearance.Header.Font")));
            this.tabLevel.Appearance.Header.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabLevel.Appearance.Header.ForeColor")));
            this.tabLevel.Appearance.Header.Options.UseFont = true;
            this.tabLevel.Appearance.Header.Options.UseForeColor = true;
            this.tabLevel.Appearance.HeaderActive.Font = ((System.Drawing.Font)(resources.GetObject("tabLevel.Appearance.HeaderActive.Font")));
            this.tabLevel.Appearance.HeaderActive.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabLevel.Appearance.HeaderActive.ForeColor")));
            this.tabLevel.Appearance.HeaderActive.Options.UseFont = true;
            this.tabLevel.Appearance.HeaderActive.Options.UseForeColor = true;
            this.tabLevel.Appearance.HeaderDisabled.Font = ((System.Drawing.Font)(resources.GetObject("tabLevel.Appearance.HeaderDisabled.Font")));
            this.tabLevel.Appearance.HeaderDisabled.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabLevel.Appearance.HeaderDisabled.ForeColor")));
            this.tabLevel.Appearance.HeaderDisabled.Options.UseFont = true;
            this.tabLevel.Appearance.HeaderDisabled.Options.UseForeColor = true;
            this.tabLevel.Appearance.HeaderHotTracked.Font = ((System.Drawing.Font)(resources.GetObject("tabLevel.Appearance.HeaderHotTracked.Font")));
            this.tabLevel.Appearance.HeaderHotTracked.ForeColor = ((System.Drawing.Color)(resources.GetObject("tabLevel.Appearance.HeaderHotTracked.ForeColor")));
            this.tabLevel.Appearance.HeaderHotTracked.Options.UseFont = true;
            this.tabLevel.Appearance.HeaderHotTracked.Options.UseForeColor = true;
            this.tabLevel.Controls.Add(this.grdUsersLevelControl);
            this.tabLevel.Name = "tabLevel";
            resources.ApplyResources(this.tabLevel, "tabLevel");
            // 
            // grdUsersLevelControl
            // 
            resources.ApplyResources(this.grdUsersLevelControl, "grdUsersLevelControl");
            this.grdUsersLevelControl.MainView = this.grdUsersLevelView;
            this.grdUsersLevelControl.Name = "grdUsersLevelControl";
            this.grdUsersLevelControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdUsersLevelView});
            // 
            // grdUsersLevelView
            // 
            this.grdUsersLevelView.GridControl = this.grdUsersLevelControl;
            this.grdUsersLevelView.Name = "grdUsersLevelView";
            this.grdUsersLevelView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdUsersLevelView_CalcRowHeight);
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.simpleButton1);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // simpleButton1
            // 
            this.simpleButton1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("simpleButton1.Appearance.Font")));
            this.simpleButton1.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("simpleButton1.Appearance.ForeColor")));
            this.simpleButton1.Appearance.Options.UseFont = true;
            this.simpleButton1.Appearance.Options.UseForeColor = true;
            this.simpleButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton1, "simpleButton1");
            this.simpleButton1.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("simpleButton1.ImageOptions.Image")));
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // gridView1
            // 
            this.gridView1.Name = "gridView1";
            // 
            // UsersManager
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton1;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IsMdiContainer = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UsersManager";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.UsersManager_FormClosing);
            this.Load += new System.EventHandler(this.UsersManager_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tabUserManagerControl)).EndInit();
            this.tabUserManagerControl.ResumeLayout(false);
            this.tabUser.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpUserDetails)).EndInit();
            this.grpUserDetails.ResumeLayout(false);
            this.grpUserDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtConfermNewPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtNewPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersView)).EndInit();
            this.tabLevel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersLevelControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdUsersLevelView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region"class"
        /// <summary>
        /// One row of the permissions grid: a function ID and description plus seven flags that the
        /// Level1 to Level7 columns bind to by property name.
        /// </summary>
        private class Function
        {
            #region "Local variables definition"
            /// <summary>
            /// Function ID, matched by ckAllowFunction_EditValueChanging against the grid's hidden
            /// ID column.
            /// </summary>
            private int id = 0;
            private string description = string.Empty;
            /// <summary>
            /// All flags start false; LoadUsersLevels sets Level1 true and then turns on each level
            /// linked to the function.
            /// </summary>
            private bool level1 = false;
            private bool level2 = false;
            private bool level3 = false;
            private bool level4 = false;
            private bool level5 = false;
            private bool level6 = false;
            private bool level7 = false;
            #endregion

            #region"Public Property"
            public int ID
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public string Description
            {
                get { return this.description; }
                set { this.description = value; }
            }

            public bool Level1
            {
                get { return this.level1; }
                set { this.level1 = value; }
            }

            public bool Level2
            {
                get { return this.level2; }
                set { this.level2 = value; }
            }

            public bool Level3
            {
                get { return this.level3; }
                set { this.level3 = value; }
            }

            public bool Level4
            {
                get { return this.level4; }
                set { this.level4 = value; }
            }

            public bool Level5
            {
                get { return this.level5; }
                set { this.level5 = value; }
            }

            public bool Level6
            {
                get { return this.level6; }
                set { this.level6 = value; }
            }

            public bool Level7
            {
                get { return this.level7; }
                set { this.level7 = value; }
            }
            #endregion
            #region "Constructors"
            /// <summary>
            /// Sets only the ID and description, so every level flag starts false until the caller
            /// sets it.
            /// </summary>
            public Function(int ID, string Description)
            {
                this.id = ID;
                this.description = Description;
            }
            #endregion

            #region "Public Functions"
            /// <summary>
            /// Maps a LEVEL_PROTECTION number to its flag; numbers outside 1 to 7 change nothing.
            /// LoadUsersLevels only ever passes true, so there this method can turn flags on but
            /// never off.
            /// </summary>
            public void SetLevel(int Level, bool Value)
            {
                switch (Level)
                {
                    case 1:
                        this.level1 = Value;
                        break;
                    case 2:
                        this.level2 = Value;
                        break;
                    case 3:
                        this.level3 = Value;
                        break;
                    case 4:
                        this.level4 = Value;
                        break;
                    case 5:
                        this.level5 = Value;
                        break;
                    case 6:
                        this.level6 = Value;
                        break;
                    case 7:
                        this.level7 = Value;
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }

        #endregion
    }
}
