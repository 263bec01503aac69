/*
 * Edits the CISA access-control settings kept in three places: the SETTINGS table, the gateway's
 * XML settings file, and the shared zone and category lists in Globals. Load reads the block bases
 * and the sector from the XML file and the keys and defaults from SETTINGS. It then checks whether
 * the gateway host is this machine, builds the two grids and binds them to Globals.CISA_Zones and
 * Globals.CISA_Categories. The detail editors write back to the focused list item, and
 * AnotherFunctionIsRun mutes them while code fills them. FormClosing uses runningOnWCPServer and
 * the sector Tag set in Load to choose between rewriting the file with a service restart and
 * sending a gateway message.
 */
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using MLRuntime;
using MultiLang;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using WCS.Globals;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// This is the CISA access-control settings window. General settings save to SETTINGS as they
    /// change, keys save and go to the programmer on demand, and the active flag and sector reach
    /// the gateway on close.
    /// </summary>
    public class AccessControlConfiguration_CISA : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// These are base block addresses; each reserves four blocks. The defaults 4 and 8 are
        /// replaced by Data1 and Data2 from the gateway settings file at load, and the sector
        /// editor must avoid both ranges.
        /// </summary>
        private short baseBlockAC = 4;
        /// <summary>
        /// Only the sector check reads these two values. Convert.ToInt16 at load throws for file
        /// values outside -32768 to 32767, and the empty catch then keeps the class default.
        /// </summary>
        private short baseBlockEC = 8;

        /// <summary>
        /// This is true while code fills editors, so the zone and category text handlers skip
        /// saving.
        /// </summary>
        private bool AnotherFunctionIsRun = false;
        /// <summary>
        /// This is decided at load. It chooses whether closing edits the gateway settings file
        /// locally and restarts the service, or sends the active flag through the gateway.
        /// </summary>
        private bool runningOnWCPServer = false;
        /// <summary>
        /// The hidden ID column is added first (index 0) and the name column second (index 1).
        /// </summary>
        private const int grdZoneCategory_Col_Guid_Index = 0;
        private const int grdZoneCategory_Col_Name_Index = 1;

        /// <summary>
        /// This is set by BtnExit_Click for the caller to read after the form closes.
        /// </summary>
        public bool ShowCISAInfo4Profile1 = false;

        /// <summary>
        /// InitializeComponent here never assigns this container, so it stays null and Dispose
        /// skips the components.Dispose call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraTab.XtraTabControl grptabsConfiguration;
        private DevExpress.XtraTab.XtraTabPage tabZone;
        private System.Windows.Forms.FolderBrowserDialog PathnameLogSelection;
        private DevExpress.XtraTab.XtraTabPage tabCategory;
        private DevExpress.XtraTab.XtraTabPage tabGeneral;
        private System.Windows.Forms.OpenFileDialog BackGroundDialog;
        private System.Windows.Forms.FolderBrowserDialog BackupPathnameDialog;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnUpdateKeyCISA;
        private DevExpress.XtraEditors.CheckEdit chkCISAOfficeDefault;
        private DevExpress.XtraEditors.LabelControl lblCISADefaultValue;
        private DevExpress.XtraEditors.CheckEdit chkCISAOverridePrivacyDefault;
        private DevExpress.XtraEditors.TextEdit editCISALowerKeyB;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyBInf;
        private DevExpress.XtraEditors.TextEdit editCISAMiddleKeyB;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyBmid;
        private DevExpress.XtraEditors.TextEdit editCISAUpperKeyB;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyBSup;
        private DevExpress.XtraEditors.LabelControl lblCISADataTitle;
        private DevExpress.XtraEditors.TextEdit editCISALowerKeyA;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyAInf;
        private DevExpress.XtraEditors.TextEdit editCISAMiddleKeyA;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyAMid;
        private DevExpress.XtraEditors.LabelControl lblCISADataPlantTitle;
        private DevExpress.XtraEditors.TextEdit editCISAUpperKeyA;
        private DevExpress.XtraEditors.LabelControl lblCISAKeyASup;
        private DevExpress.XtraEditors.LabelControl lblCISADataSectorBlock;
        /// <summary>
        /// The sector spin editor has a range of 4 to 60 and a 1000 ms EditValueChangedDelay. Its
        /// text box is hidden, so values change only through the spin buttons. Its Tag keeps the
        /// value read from the gateway file at load.
        /// </summary>
        private DevExpress.XtraEditors.SpinEdit editCISASector;
        private DevExpress.XtraEditors.SimpleButton btnExit;
        /// <summary>
        /// Load may disable this checkbox while CISA zones, categories or a device exist. After
        /// that, the New and Delete handlers enable or disable it from Globals.ExistCISADevice
        /// alone.
        /// </summary>
        private DevExpress.XtraEditors.CheckEdit chkActive;
        private DevExpress.XtraEditors.PanelControl pnGeneral;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.GroupControl grpZoneDetail;
        private DevExpress.XtraEditors.LabelControl lblZoneNotes;
        /// <summary>
        /// The zone notes text is kept in the Tenant field of the zone's BIGEnvironmentDB object.
        /// </summary>
        private DevExpress.XtraEditors.MemoEdit txtZoneNotes;
        private DevExpress.XtraEditors.TextEdit txtZoneName;
        private DevExpress.XtraEditors.LabelControl lblZoneName;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        /// <summary>
        /// LoadGridsData points this grid at Globals.CISA_Zones, and LoadSettingsGrids adds its two
        /// columns.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdZoneControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdZoneView;
        private DevExpress.XtraEditors.PanelControl panelControl4;
        private DevExpress.XtraEditors.SimpleButton btnDeleteZone;
        private DevExpress.XtraEditors.SimpleButton btnNewZone;
        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraEditors.GroupControl grpCategoryDetail;
        private DevExpress.XtraEditors.LabelControl lblCategoryNotes;
        private DevExpress.XtraEditors.MemoEdit txtCategoryNotes;
        private DevExpress.XtraEditors.TextEdit txtCategoryName;
        private DevExpress.XtraEditors.LabelControl lblCategoryName;
        private DevExpress.XtraEditors.PanelControl panelControl6;
        /// <summary>
        /// LoadGridsData points this grid at Globals.CISA_Categories, and LoadSettingsGrids adds
        /// its two columns.
        /// </summary>
        private DevExpress.XtraGrid.GridControl grdCategoryControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdCategoryView;
        private DevExpress.XtraEditors.PanelControl panelControl7;
        private DevExpress.XtraEditors.SimpleButton btnDeleteCategory;
        private DevExpress.XtraEditors.SimpleButton btnNewCategory;
        private DevExpress.XtraEditors.SpinEdit editCISAProfile;
        private DevExpress.XtraEditors.LabelControl lblCISAProfile;

        /// <summary>
        /// Field initializers create these column objects before the constructor body runs. They
        /// already exist, still unconfigured, when Load calls LoadSettingsGrids.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn grdZone_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdZone_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdCategory_Col_Name = new DevExpress.XtraGrid.Columns.GridColumn();
        private DevExpress.XtraGrid.Columns.GridColumn grdCategory_Col_Guid = new DevExpress.XtraGrid.Columns.GridColumn();

        /// <summary>
        /// Builds the controls, applies the window icons and subscribes to language changes. No
        /// data is read here; that waits for the Load handler.
        /// </summary>
        public AccessControlConfiguration_CISA()
        {
            // This must come first, because it creates every control field that the following
            // calls and all later handlers use.
            InitializeComponent();

            // A shared helper picks the icons from the licence type, the hotel licence and the
            // client flag held in Globals.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

            // The static LanguageChanged event would keep the form alive, so it is detached again
            // in the Disposed handler.
            MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
            this.Disposed += AccessControlConfiguration_CISA_Disposed;
        }

        /// <summary>
        /// Reads the settings in a fixed order: gateway file, local-host test, SETTINGS values,
        /// grids, then panel enabling. A failure inside the nested file block is silent. Any other
        /// exception skips every later step and is only logged.
        /// </summary>
        private void AccessControlConfiguration_CISA_Load(object sender, EventArgs e)
        {
            try
            {
                // This stays raised for the whole of Load, so the zone and category text handlers
                // ignore the fills. The finally block resets it even when a step throws.
                AnotherFunctionIsRun = true;
                // Setting Checked here raises chkActive_CheckedChanged, which writes CISAActive
                // back to SETTINGS. AnotherFunctionIsRun does not guard that handler.
                chkActive.Checked = Globals.CISA_AccessControlInterfaceActive;
                // The interface can only be switched on or off while no CISA device exists and no
                // CISA zone or category is defined.
                chkActive.Enabled = !Globals.ExistCISADevice && (Globals.CISA_Categories == null || Globals.CISA_Categories.Count == 0) && (Globals.CISA_Zones == null || Globals.CISA_Zones.Count == 0);
                #region Lettura Indirizzo blocco base EC e AC di Default
                // The nested try keeps a missing registry entry, an unreadable file or a
                // non-numeric value from ending Load. Only the rest of this region is skipped.
                try
                {
                    // If the registry value is absent, the relative fallback path is resolved
                    // against the process's current directory.
                    string gatewaysettingspath = System.IO.Path.Combine(BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2\\BIGGateways", "SettingsPath", "..\\Services", false, "HKEY_LOCAL_MACHINE"), "SelviRel_settings.xml");

                    XmlDocument myDoc = new XmlDocument();
                    // Without the file, none of the values below is read, and the class defaults
                    // for the two block bases stay in force.
                    if (File.Exists(gatewaysettingspath))
                    {
                        // XmlDocument.Load throws on malformed XML, and the empty catch below
                        // absorbs that too.
                        myDoc.Load(gatewaysettingspath);

                        // Each Select below runs from this root navigator, so the three lookups do
                        // not depend on each other.
                        XPathNavigator nav = myDoc.CreateNavigator();
                        XPathNodeIterator iterator;
                        string path;
                        // The '//' steps let Data1 sit at any depth under Gateway and Parameters.
                        // MoveNext takes only the first match when several Gateway nodes exist.
                        path = "Settings//Gateway//Parameters//Data1";
                        iterator = nav.Select(path);
                        if (iterator.MoveNext())
                        {
                            // A non-numeric value throws. The empty catch then skips the remaining
                            // reads and leaves the defaults 4 and 8 in place.
                            baseBlockAC = Convert.ToInt16(iterator.Current.Value);
                        }

                        // Data2 is read the same way and gives the base of the second reserved
                        // range.
                        path = "Settings//Gateway//Parameters//Data2";
                        iterator = nav.Select(path);
                        if (iterator.MoveNext())
                        {
                            baseBlockEC = Convert.ToInt16(iterator.Current.Value);
                        }

                        // CISAData1 holds the sector that FormClosing writes back into each
                        // Parameters node of the same file.
                        path = "Settings//Gateway//Parameters//CISAData1";
                        iterator = nav.Select(path);
                        if (iterator.MoveNext())
                        {
                            // Text such as "12" becomes 12. Assigning Value can start
                            // editCISASector_EditValueChanged, which runs the collision check and
                            // may store the value in SETTINGS.
                            editCISASector.Value = Convert.ToInt32(iterator.Current.Value);
                        }
                        else
                        {
                            // The database value is used only when the file exists but lacks
                            // CISAData1. If the file is missing, the sector keeps the editor's
                            // value.
                            editCISASector.Value = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaSectorBlock", "VALUE", 12, true);
                        }

                        // The loaded sector is kept in Tag so FormClosing can tell whether it
                        // changed.
                        editCISASector.Tag = editCISASector.Value;
                    }
                }
                catch { } 
                #endregion
                
                #region Determininazione Servizio in esecuzione su server
                // Only the first card programmer of the current plant is checked. An exception
                // here is caught by the outer catch, which ends the whole Load, so keys and grids
                // stay unloaded.
                string gatewayhost = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
                // The host name stays empty when the DNS lookup fails. Then only the machine-name,
                // loopback and address tests can mark the gateway as local, and an empty gateway
                // host would also equal it.
                string hostname = "";
                List<string> IPList = new List<string>();
                // Name resolution can throw. The empty catch keeps whatever was gathered before
                // the failure and lets Load go on.
                try
                {
                    // Resolves this machine's own name to get its DNS host name and its address
                    // list.
                    IPHostEntry ip = Dns.GetHostEntry(Dns.GetHostName());
                    hostname = ip.HostName;
                    foreach (IPAddress address in ip.AddressList)
                    {
                        // IPv6 entries are skipped, so a gateway host written as an IPv6 address
                        // never matches the list.
                        if (address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            IPList.Add(address.ToString());
                        }
                    }
                }
                catch { }

                // The gateway counts as local when its host matches this machine's DNS name or
                // machine name (in any case), loopback, or one of the local IPv4 addresses. Only
                // IPv4 addresses are collected.
                runningOnWCPServer = (gatewayhost.ToUpper() == hostname.ToUpper()) || (gatewayhost.ToUpper() == Environment.MachineName.ToUpper())
                    || gatewayhost == "127.0.0.1" || gatewayhost.ToUpper() == "LOCALHOST" || IPList.Contains(gatewayhost); 
                #endregion

                #region Lettura Parametri CISA - CardAccessControl
                // Each key is read as raw text, with "65535" when its row is missing. It is not
                // checked here, only when its editor loses focus.
                editCISALowerKeyA.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyA", "VALUE", "65535", true);
                editCISAMiddleKeyA.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMidKeyA", "VALUE", "65535", true);
                editCISAUpperKeyA.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyA", "VALUE", "65535", true);
                editCISALowerKeyB.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyB", "VALUE", "65535", true);
                editCISAMiddleKeyB.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMiddleKeyB", "VALUE", "65535", true);
                editCISAUpperKeyB.Text = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyB", "VALUE", "65535", true);

                // As with chkActive, assigning Checked raises the CheckedChanged handler whenever
                // the value differs from the current one. That handler writes the value straight
                // back to SETTINGS.
                chkCISAOverridePrivacyDefault.Checked = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOverridePrivacy", "VALUE", true, true);
                // The office default falls back to false, and the override-privacy default above
                // falls back to true.
                chkCISAOfficeDefault.Checked = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOffice", "VALUE", false, true);
                // The profile falls back to 2 when SETTINGS has no CisaProfile row. The assignment
                // can start editCISAProfile_EditValueChanged, which stores the value again.
                editCISAProfile.Value = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaProfile", "VALUE", 2, true);
                editCISAProfile.Tag = editCISAProfile.Value;
                // This applies the same rule as editCISAProfile_EditValueChanged. That handler
                // runs only after the 1000 ms edit delay.
                if (editCISAProfile.Value == 1)
                {
                    chkCISAOverridePrivacyDefault.Checked = true;
                }
                // The checkbox is locked while profile 1 is chosen, so the forced check cannot be
                // removed.
                chkCISAOverridePrivacyDefault.Enabled = (editCISAProfile.Value != 1);
                #endregion

                // Columns are added before the data source is bound. Binding a view that has no
                // columns makes the grid create a column for every public property.
                LoadSettingsGrids();
                // If binding focuses a row, FillZoneDetailsData or FillCategoryDetailsData clears
                // AnotherFunctionIsRun itself, before the finally block does.
                LoadGridsData();

                // These are set here too because chkActive_CheckedChanged fires only if Checked
                // differs from the designer default.
                pnGeneral.Enabled = chkActive.Checked;
                tabZone.PageEnabled = chkActive.Checked;
                tabCategory.PageEnabled = chkActive.Checked;
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the log, under this class and method name.
                // The message box appears only when Globals.DEBUG is set. Every catch below in
                // this form follows the same pattern.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "AccessControlConfiguration_CISA_Load", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            finally
            {
                AnotherFunctionIsRun = false;
            }
        }

        /// <summary>
        /// Runs on every close, including the one started by BtnExit_Click. It recomputes and
        /// broadcasts the CISA existence flag, then hands the active flag and the sector to the
        /// gateway in one of two ways, chosen by runningOnWCPServer.
        /// </summary>
        private void AccessControlConfiguration_CISA_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Moving focus away from the editors raises Leave on the one being edited, so its
                // key validation runs before the values are compared.
                clientPanel.Focus();
                Globals.CheckExistCISAObjects();
                long rWriteTicks;
                // The existence flag is recomputed first, so the value broadcast here reflects the
                // zones and categories as they are on close.
                Globals.BIGSrv3?.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_CISA_REFRESH", (Globals.ExistCISADevice).ToString(), 0, "STRING", out rWriteTicks);
                // runningOnWCPServer stays false when Load failed before the host test. In that
                // case the gateway-message branch below runs.
                if (runningOnWCPServer)
                {
                    // Tag holds the sector value loaded from the gateway file. If that file was
                    // missing at load, Tag is null and Convert.ToInt32 gives 0, so the sector
                    // counts as changed.
                    if (editCISASector.Value != Convert.ToInt32(editCISASector.Tag) || Globals.CISA_AccessControlInterfaceActive != chkActive.Checked)
                    {
                        // The global is updated before the file is written. If the write throws,
                        // the global already holds the new state.
                        Globals.CISA_AccessControlInterfaceActive = chkActive.Checked;
                        // This uses the same registry lookup and file name as Load, so the file
                        // read there is the one rewritten here.
                        string gatewaysettingspath = System.IO.Path.Combine(BIG.Static.Registry.GetKeyFromReg("SOFTWARE\\BIG\\WelbeRia2\\BIGGateways", "SettingsPath", "..\\Services", false, "HKEY_LOCAL_MACHINE"), "SelviRel_settings.xml");

                        XmlDocument myDoc = new XmlDocument();
                        // If the file is missing, nothing is written, but the restart request
                        // below is still sent.
                        if (File.Exists(gatewaysettingspath))
                        {
                            myDoc.Load(gatewaysettingspath);

                            XPathNavigator nav = myDoc.CreateNavigator();
                            // The '//' step picks every Gateway element below Settings at any
                            // depth, and each one gets its own Parameters entries.
                            string path = "Settings//Gateway";
                            XPathNodeIterator iterator = nav.Select(path);
                            while (iterator.MoveNext())
                            {
                                // SelectChildren counts the existing Parameters children. A
                                // Gateway node without one gets an empty element first.
                                if (iterator.Current.SelectChildren("Parameters", "").Count == 0)
                                {
                                    // AppendChild parses the XML text and adds it as the last
                                    // child, leaving the navigator on the Gateway node so
                                    // MoveToChild can find it.
                                    iterator.Current.AppendChild("<Parameters></Parameters>");
                                }
                                // The navigator is now on Parameters. Both CISAActive and
                                // CISAData1 are created as children of it, the same place Load
                                // reads CISAData1 from.
                                iterator.Current.MoveToChild("Parameters", "");
                                // A missing CISAActive is created and an existing one is reused,
                                // so repeated closes do not duplicate it.
                                if (iterator.Current.SelectChildren("CISAActive", "").Count == 0)
                                {
                                    iterator.Current.AppendChild("<CISAActive></CISAActive>");
                                }
                                iterator.Current.MoveToChild("CISAActive", "");
                                // SetValue replaces the element text with "True" or "False", the
                                // form bool.ToString produces.
                                iterator.Current.SetValue(chkActive.Checked.ToString());
                                // This returns to Parameters so CISAData1 becomes a sibling of
                                // CISAActive and not its child.
                                iterator.Current.MoveToParent();
                                // CISAData1 follows the same create-if-missing pattern as
                                // CISAActive.
                                if (iterator.Current.SelectChildren("CISAData1", "").Count == 0)
                                {
                                    iterator.Current.AppendChild("<CISAData1></CISAData1>");
                                }
                                iterator.Current.MoveToChild("CISAData1", "");
                                // The sector is written from the spin editor's Value as text, for
                                // example "12", which Load later reads back with Convert.ToInt32.
                                iterator.Current.SetValue(editCISASector.Value.ToString());
                            }

                            // The file is saved once, after every Gateway node has been updated.
                            myDoc.Save(gatewaysettingspath);
                        }

                        // The service restart comes after the file is saved, so the gateway starts
                        // with the new active flag and sector.
                        Globals.CardProgrammerGateway?.Write(out rWriteTicks, "", "RESERVED_RESTART_SERVICE", "", BIG.Static.Enum.Priority.PriorityHigh, BIG.Static.Enum.WriteCase.Write, 0, "");
                    }
                }
                else
                {
                    // Off the server, only the active flag is sent through the gateway. A sector
                    // change is never forwarded from here.
                    if (Globals.CISA_AccessControlInterfaceActive != chkActive.Checked)
                    {
                        // The global changes before the gateway call, so later code sees the new
                        // state even if the write throws.
                        Globals.CISA_AccessControlInterfaceActive = chkActive.Checked;
                        // The flag is sent as "True" or "False" under AC_CISA_ACTIVE. When no
                        // gateway object exists, the null-conditional call sends nothing and
                        // raises no error.
                        Globals.CardProgrammerGateway?.Write(out rWriteTicks, "", "AC_CISA_ACTIVE", chkActive.Checked.ToString(), BIG.Static.Enum.Priority.PriorityHigh, BIG.Static.Enum.WriteCase.Write, 0, "");
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged only. e.Cancel is left alone, so the form still closes.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// This removes the handler added in the constructor, so a disposed form no longer receives
        /// language changes.
        /// </summary>
        public void AccessControlConfiguration_CISA_Disposed(object sender, EventArgs e)
        {
            // A new delegate instance still removes the earlier subscription, because delegates
            // with the same target and method compare equal.
            MLRuntime.MLRuntime.LanguageChanged -= new MLRuntime.MLRuntime.LanguageChangedDelegate(this.ml_UpdateControls);
        }

        /// <summary>
        /// This re-applies captions after a language change. Each string has a numeric ID and
        /// Italian fallback text.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            // Neither the constructor nor Load calls this method. The first captions come from the
            // resource file applied in InitializeComponent.
            this.Text = ml.ml_string(10576, "Configurazione Interfaccia Controllo Accessi CISA");
            this.btnDeleteCategory.Text = ml.ml_string(57, "Elimina");
            this.btnDeleteZone.Text = ml.ml_string(57, "Elimina");
            this.btnExit.Text = ml.ml_string(37, "Esci");
            this.btnNewCategory.Text = ml.ml_string(58, "Nuovo");
            this.btnNewZone.Text = ml.ml_string(58, "Nuovo");
            this.btnUpdateKeyCISA.Text = ml.ml_string(425, "Applica modifiche al Programmatore");
            // Each checkbox caption is set through both Properties.Caption and Text. The other two
            // checkboxes below are handled the same way.
            this.chkActive.Properties.Caption = ml.ml_string(185, "Attiva");
            this.chkActive.Text = ml.ml_string(185, "Attiva");
            this.chkCISAOfficeDefault.Properties.Caption = ml.ml_string(10331, "Office per tessere personale");
            this.chkCISAOfficeDefault.Text = ml.ml_string(10331, "Office per tessere personale");
            this.chkCISAOverridePrivacyDefault.Properties.Caption = ml.ml_string(10293, "Override Privacy per tessere cliente");
            this.chkCISAOverridePrivacyDefault.Text = ml.ml_string(10293, "Override Privacy per tessere cliente");
            // Format strings are translated too, so each translation must keep the {0}, {1} and
            // {2} placeholders that the grid fills in.
            this.grdCategoryControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdCategoryView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grdZoneControl.EmbeddedNavigator.TextStringFormat = ml.ml_string(10161, "Record {0} of {1}");
            this.grdZoneView.GroupFormat = ml.ml_string(10162, "{0}: [#image]{1} {2}");
            this.grpCategoryDetail.Text = ml.ml_string(10575, "Dettaglio Categoria");
            this.grpZoneDetail.Text = ml.ml_string(364, "Dettaglio Zona");
            this.lblCategoryName.Text = ml.ml_string(56, "Nome");
            this.lblCategoryNotes.Text = ml.ml_string(38, "Note");
            this.lblCISADataPlantTitle.Text = ml.ml_string(1495, "Dati1 - ID Impianto e PWD Accesso");
            this.lblCISADataSectorBlock.Text = ml.ml_string(1563, "Indirizzo blocco base");
            this.lblCISAProfile.Text = ml.ml_string(10599, "Profilo Encoder");
            this.lblCISADataTitle.Text = ml.ml_string(1059, "Informazioni Tessera");
            this.lblCISADefaultValue.Text = ml.ml_string(10292, "Configurazioni di default tessera");
            this.lblCISAKeyAInf.Text = ml.ml_string(1493, "Key A inferiore");
            this.lblCISAKeyAMid.Text = ml.ml_string(1494, "Key A medio");
            this.lblCISAKeyASup.Text = ml.ml_string(1496, "Key A superiore");
            this.lblCISAKeyBInf.Text = ml.ml_string(10296, "Key B inferiore");
            this.lblCISAKeyBmid.Text = ml.ml_string(10297, "Key B medio");
            this.lblCISAKeyBSup.Text = ml.ml_string(10298, "Key B superiore");
            this.lblZoneName.Text = ml.ml_string(56, "Nome");
            this.lblZoneNotes.Text = ml.ml_string(38, "Note");
            this.tabCategory.Text = ml.ml_string(10583, "Categorie");
            this.tabGeneral.Text = ml.ml_string(1, "Generale");
            this.tabZone.Text = ml.ml_string(10574, "Zone");
        }

        /// <summary>
        /// Decides ShowCISAInfo4Profile1 and then closes the form. Pushing the settings to the
        /// gateway is left to FormClosing, which Close raises.
        /// </summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            // This is reset on every exit. It is set only when the profile was switched to 1
            // during this session; the caller can read the public field after the form closes.
            ShowCISAInfo4Profile1 = false;
            // Tag holds the profile loaded from SETTINGS, so a profile that was already 1 does not
            // trigger the check.
            if (editCISAProfile.Value == 1 && Convert.ToInt32(editCISAProfile.Tag) != 1)
            {
                // This receives the card count and stays 0 when the query result is not an
                // integer.
                int Card01Inserted = 0;
                // If the query result does not parse, the flag stays false. Only valid customer
                // cards whose CISAOPTIONS lacks '1' are counted.
                if (int.TryParse(Globals.BigQuery.GetScalarRequestValue($"SELECT COUNT([ID]) FROM [CARDS] WHERE [CARD_TYPE]={((int)CardType.ctCUSTOMER).ToString()} AND [CISAOPTIONS] NOT LIKE '%1%' AND [VALID]=1"), out Card01Inserted) && Card01Inserted > 0)
                {
                    ShowCISAInfo4Profile1 = true;
                }
            }

            // Close raises FormClosing. Pressing Esc also reaches this handler, because btnExit is
            // the form's CancelButton.
            Close();
        }

        #region Settings Grids
        /// <summary>
        /// Grid columns are built here in code, not in InitializeComponent.
        /// </summary>
        private void LoadSettingsGrids()
        {
            // Only configures views, columns and focus handlers. Data arrives afterwards from
            // LoadGridsData, which Load calls next.
            try
            {
                #region Settings Zones Grid
                // A row height of 30 matches the value grdZonesCategoriesView_CalcRowHeight forces
                // for data rows.
                this.grdZoneView.RowHeight = 30;
                this.grdZoneView.Appearance.VertLine.BackColor = Color.Black;
                this.grdZoneView.Appearance.HorzLine.BackColor = Color.Black;
                // Column, footer and group-panel menus are off, and moving, filtering, grouping
                // and quick hiding are forbidden. This keeps the two columns in the layout set
                // here.
                this.grdZoneView.OptionsMenu.EnableColumnMenu = false;
                this.grdZoneView.OptionsMenu.EnableFooterMenu = false;
                this.grdZoneView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdZoneView.OptionsCustomization.AllowColumnMoving = false;
                this.grdZoneView.OptionsCustomization.AllowFilter = false;
                this.grdZoneView.OptionsCustomization.AllowGroup = false;
                this.grdZoneView.OptionsCustomization.AllowQuickHideColumns = false;
                this.grdZoneControl.EmbeddedNavigator.Name = string.Empty;
                this.grdZoneControl.MainView = this.grdZoneView;
                this.grdZoneView.OptionsView.ShowIndicator = false;
                this.grdZoneView.OptionsView.ShowGroupPanel = false;
                this.grdZoneView.OptionsSelection.EnableAppearanceHideSelection = false;
                this.grdZoneView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                this.grdZoneControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.grdZoneView });
                this.grdZoneView.GridControl = this.grdZoneControl;
                this.grdZoneView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                this.grdZoneView.Name = "grdZoneView";
                // FieldName must match the BIGEnvironmentDB property names, because the view binds
                // straight to the global list.
                this.grdZone_Col_Guid.FieldName = "ID";
                this.grdZone_Col_Guid.Name = "grdZone_Col_Guid";
                this.grdZone_Col_Guid.Visible = false;
                this.grdZone_Col_Guid.VisibleIndex = 0;
                this.grdZone_Col_Guid.Width = 10;
                this.grdZone_Col_Guid.OptionsColumn.AllowEdit = false;
                this.grdZone_Col_Guid.OptionsFilter.AllowFilter = false;
                // The caption is translated once, here. ml_UpdateControls does not refresh it
                // after a later language change.
                this.grdZone_Col_Name.Caption = ml.ml_string(56, "Nome");
                this.grdZone_Col_Name.FieldName = "EnvironmentDescription";
                this.grdZone_Col_Name.Name = "grdZone_Col_Name";
                this.grdZone_Col_Name.Visible = true;
                this.grdZone_Col_Name.VisibleIndex = 1;
                this.grdZone_Col_Name.Width = 90;
                // Cells are read-only. A name changes only through txtZoneName, whose handler
                // updates both the list item and the cell.
                this.grdZone_Col_Name.OptionsColumn.AllowEdit = false;
                this.grdZone_Col_Name.OptionsFilter.AllowFilter = false;
                this.grdZone_Col_Name.OptionsColumn.AllowFocus = false;
                // The ID column is added first and the name column second, matching the index
                // constants at the top of the class.
                this.grdZoneView.Columns.Add(this.grdZone_Col_Guid);
                this.grdZoneView.Columns.Add(this.grdZone_Col_Name);
                // This hides the ID column again after it is added. It is needed only for lookups.
                this.grdZoneView.Columns[0].Visible = false;

                // Fonts and text colours come from WCSStyle, while the focused row and cell
                // backgrounds use one fixed RGB colour.
                this.grdZoneView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                this.grdZoneView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                this.grdZoneView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                this.grdZoneView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                this.grdZoneView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                this.grdZoneView.Appearance.Row.Font = WCSStyle.GeneralFont;
                this.grdZoneView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                this.grdZoneView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                this.grdZoneView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                this.grdZoneView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
                this.grdZoneView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                this.grdZoneView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                #endregion

                // Detaching before attaching keeps a repeated call from subscribing the handler
                // twice.
                this.grdZoneView.FocusedRowChanged -= this.GrdZoneView_FocusedRowChanged;
                this.grdZoneView.FocusedRowChanged += this.GrdZoneView_FocusedRowChanged;

                #region Settings Categories Grid
                // The category grid gets the same settings as the zone grid, step for step. Only
                // the controls and column objects differ.
                this.grdCategoryView.RowHeight = 30;
                this.grdCategoryView.Appearance.VertLine.BackColor = Color.Black;
                this.grdCategoryView.Appearance.HorzLine.BackColor = Color.Black;
                this.grdCategoryView.OptionsMenu.EnableColumnMenu = false;
                this.grdCategoryView.OptionsMenu.EnableFooterMenu = false;
                this.grdCategoryView.OptionsMenu.EnableGroupPanelMenu = false;
                this.grdCategoryView.OptionsCustomization.AllowColumnMoving = false;
                this.grdCategoryView.OptionsCustomization.AllowFilter = false;
                this.grdCategoryView.OptionsCustomization.AllowGroup = false;
                this.grdCategoryView.OptionsCustomization.AllowQuickHideColumns = false;
                this.grdCategoryControl.EmbeddedNavigator.Name = string.Empty;
                this.grdCategoryControl.MainView = this.grdCategoryView;
                this.grdCategoryView.OptionsView.ShowIndicator = false;
                this.grdCategoryView.OptionsView.ShowGroupPanel = false;
                this.grdCategoryView.OptionsSelection.EnableAppearanceHideSelection = false;
                this.grdCategoryView.OptionsBehavior.KeepFocusedRowOnUpdate = false;
                this.grdCategoryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.grdCategoryView });
                this.grdCategoryView.GridControl = this.grdCategoryControl;
                this.grdCategoryView.GroupSummary.AddRange(new DevExpress.XtraGrid.GridSummaryItem[] { new DevExpress.XtraGrid.GridGroupSummaryItem(DevExpress.Data.SummaryItemType.Count, "OrderID", null, "") });
                this.grdCategoryView.Name = "grdCategoryView";
                // Category columns bind to the same property names, ID and EnvironmentDescription,
                // because categories are also BIGEnvironmentDB objects.
                this.grdCategory_Col_Guid.FieldName = "ID";
                this.grdCategory_Col_Guid.Name = "grdCategory_Col_Guid";
                this.grdCategory_Col_Guid.Visible = false;
                this.grdCategory_Col_Guid.VisibleIndex = 0;
                this.grdCategory_Col_Guid.Width = 10;
                this.grdCategory_Col_Guid.OptionsColumn.AllowEdit = false;
                this.grdCategory_Col_Guid.OptionsFilter.AllowFilter = false;
                this.grdCategory_Col_Name.Caption = ml.ml_string(56, "Nome");
                this.grdCategory_Col_Name.FieldName = "EnvironmentDescription";
                this.grdCategory_Col_Name.Name = "grdCategory_Col_Name";
                this.grdCategory_Col_Name.Visible = true;
                this.grdCategory_Col_Name.VisibleIndex = 1;
                this.grdCategory_Col_Name.Width = 90;
                this.grdCategory_Col_Name.OptionsColumn.AllowEdit = false;
                this.grdCategory_Col_Name.OptionsFilter.AllowFilter = false;
                this.grdCategory_Col_Name.OptionsColumn.AllowFocus = false;
                this.grdCategoryView.Columns.Add(this.grdCategory_Col_Guid);
                this.grdCategoryView.Columns.Add(this.grdCategory_Col_Name);
                this.grdCategoryView.Columns[0].Visible = false;

                this.grdCategoryView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                this.grdCategoryView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                this.grdCategoryView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                this.grdCategoryView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                this.grdCategoryView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                this.grdCategoryView.Appearance.Row.Font = WCSStyle.GeneralFont;
                this.grdCategoryView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                this.grdCategoryView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                this.grdCategoryView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                this.grdCategoryView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;
                this.grdCategoryView.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                this.grdCategoryView.Appearance.FocusedCell.BackColor = System.Drawing.Color.FromArgb(182, 196, 226);
                #endregion

                // This uses the same detach-then-attach pattern as the zone view, so a second call
                // leaves one subscription.
                this.grdCategoryView.FocusedRowChanged -= this.GrdCategoryView_FocusedRowChanged;
                this.grdCategoryView.FocusedRowChanged += this.GrdCategoryView_FocusedRowChanged;

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadSettingsGrids", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region Data Grids
        /// <summary>
        /// The grids bind directly to the global lists, so edits here change the shared objects.
        /// </summary>
        private void LoadGridsData()
        {
            try
            {
                if (Globals.CISA_Zones == null)
                {
                    // An empty list replaces null so later Add and FindIndex calls have a list to
                    // work on.
                    Globals.CISA_Zones = new List<BIG.Database.Classes.BIGEnvironmentDB>();
                }
                this.grdZoneControl.DataSource = Globals.CISA_Zones;
                // The detail group stays disabled while there is nothing to edit.
                this.grpZoneDetail.Enabled = Globals.CISA_Zones.Count > 0; 

                if (Globals.CISA_Categories == null)
                {
                    Globals.CISA_Categories = new List<BIG.Database.Classes.BIGEnvironmentDB>();
                }
                this.grdCategoryControl.DataSource = Globals.CISA_Categories;
                this.grpCategoryDetail.Enabled = Globals.CISA_Categories.Count > 0;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "LoadGridsData", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Data rows get a fixed height of 30, matching RowHeight. Group rows keep the default
        /// height.
        /// </summary>
        private void grdZonesCategoriesView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            // One handler serves both views, and the sender tells which view is asking.
            GridView View = (sender as GridView);
            if (!View.IsGroupRow(e.RowHandle))
                e.RowHeight = 30;
        }
        #endregion

        #region Manage Categories

        /// <summary>
        /// Copies the focused category's name and notes into the detail editors, or clears them
        /// when no row is focused. Focus changes and the delete handler call it.
        /// </summary>
        private void FillCategoryDetailsData()
        {
            try
            {
                // Negative handles mean no data row is focused. In that case the fields are
                // cleared and the flag is not set.
                if (grdCategoryView.FocusedRowHandle > -1)
                {
                    // Rows are matched by the hidden ID column, not by position, so sorting the
                    // grid does not break the lookup.
                    int index = Globals.CISA_Categories.FindIndex(type => type.ID == Convert.ToInt32(grdCategoryView.GetFocusedRowCellValue(grdCategory_Col_Guid)));
                    // When no list item has the focused ID, the editors keep their previous text
                    // and the group keeps its enabled state.
                    if (index > -1)
                    {
                        // The flag stops the Text assignments below from reaching the
                        // EditValueChanged handlers, which would otherwise save them straight
                        // back.
                        AnotherFunctionIsRun = true;
                        // The group is enabled because a matching item now supplies the editors.
                        this.grpCategoryDetail.Enabled = true;
                        this.txtCategoryName.Text = Globals.CISA_Categories[index].EnvironmentDescription;
                        this.txtCategoryNotes.Text = Globals.CISA_Categories[index].Tenant;
                        AnotherFunctionIsRun = false;
                    }
                }
                else
                {
                    // This branch assigns Text without raising AnotherFunctionIsRun, so the name
                    // and notes handlers run. They save only if an item with the focused ID is
                    // found.
                    this.grpCategoryDetail.Enabled = Globals.CISA_Categories.Count > 0;
                    this.txtCategoryName.Text = "";
                    this.txtCategoryNotes.Text = "";
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "FillCategoryDetailsData", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Keeps the detail editors in step with whichever category row has focus.
        /// </summary>
        private void GrdCategoryView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            FillCategoryDetailsData();
        }

        /// <summary>
        /// Every keystroke saves the category, because EditValueChanged fires on each change.
        /// </summary>
        private void txtCategoryName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    // The item is found by the hidden ID of the focused row. If none matches, the
                    // keystroke changes nothing and nothing is saved.
                    int index = Globals.CISA_Categories.FindIndex(type => type.ID == Convert.ToInt32(grdCategoryView.GetFocusedRowCellValue(grdCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // The name is written to EnvironmentDescription, CustomDescription and
                        // NRoom together, so the three stay equal.
                        Globals.CISA_Categories[index].EnvironmentDescription = this.txtCategoryName.Text;
                        Globals.CISA_Categories[index].CustomDescription = this.txtCategoryName.Text;
                        Globals.CISA_Categories[index].NRoom = this.txtCategoryName.Text;
                        Globals.CISA_Categories[index].SaveChanges(Globals.CurrentUserLogged.Username);
                        // The grid cell is set by hand because the bound List<T> raises no change
                        // notification.
                        grdCategoryView.SetFocusedRowCellValue(grdCategory_Col_Name, this.txtCategoryName.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtCategoryName_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void txtCategoryNotes_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int index = Globals.CISA_Categories.FindIndex(type => type.ID == Convert.ToInt32(grdCategoryView.GetFocusedRowCellValue(grdCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // Notes are stored in the Tenant field.
                        Globals.CISA_Categories[index].Tenant = this.txtCategoryNotes.Text;
                        // Notes are saved on every change, just as the name is, under the
                        // logged-in user's name.
                        Globals.CISA_Categories[index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtCategoryNotes_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates a category record in the database, links it to the cards and appends it to the
        /// shared list. It then focuses the new row and updates the active checkbox.
        /// </summary>
        private void btnNewCategory_Click(object sender, EventArgs e)
        {
            try
            {
                // The new object shares the global logger and connection string, and its tracing
                // follows Globals.TraceActive.
                BIGEnvironmentDB env = new BIGEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // The name is the localized prefix plus the current row count, e.g. "Nuovo 2" when
                // two rows exist. After a deletion the count can repeat an existing name;
                // uniqueness is not checked.
                env.EnvironmentDescription = ml.ml_string(586, "Nuovo ") + this.grdCategoryView.RowCount.ToString();
                // This type is the only difference from btnNewZone_Click, which uses
                // CustomerTypeCISAPrivate.
                env.TypeEnvironment = BIG.Static.Enum.EnvironmentType.CustomerTypeCISA;
                // NRoom and CustomDescription start equal to the generated name, and the name
                // editor keeps them equal later.
                env.NRoom = env.EnvironmentDescription;
                env.CustomDescription = env.EnvironmentDescription;
                // These two fixed values are used for new zones as well.
                env.IDTimeSlotDefault = 1;
                env.IDRelatedEnvironment = -1;
                env.SaveChanges(Globals.CurrentUserLogged.Username);
                string ErrorDescr = "";
                // env.ID is passed here, so this call must follow SaveChanges. A failure is logged
                // only, and the item is still added to the list.
                if (!Globals.BigQuery.AddCISAEnvironmentToCards(env.ID, Globals.CurrentUserLogged.Username, out ErrorDescr))
                {
                    Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "BigQuery.AddCISAEnvironmentToCards", ErrorDescr);
                }
                Globals.CISA_Categories.Add(env);
                // RefreshData is needed because List<T>.Add does not notify the grid.
                this.grdCategoryView.RefreshData();
                // Focusing the new last row raises FocusedRowChanged, which fills the detail
                // fields.
                this.grdCategoryView.FocusedRowHandle = this.grdCategoryView.RowCount - 1;
                // Recomputes ExistCISADevice now that the new category exists, before the checkbox
                // reads it.
                Globals.CheckExistCISAObjects();
                // After adding, only ExistCISADevice controls the checkbox, so it is disabled
                // while a device exists.
                chkActive.Enabled = !Globals.ExistCISADevice;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnNewCategory_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void btnDeleteCategory_Click(object sender, EventArgs e)
        {
            try
            {
                // With an empty grid the button does nothing.
                if (this.grdCategoryView.RowCount > 0)
                {
                    int index = Globals.CISA_Categories.FindIndex(env => env.ID == Convert.ToInt32(grdCategoryView.GetFocusedRowCellValue(grdCategory_Col_Guid)));
                    if (index > -1)
                    {
                        // The delete happens only after the user confirms in the modal dialog.
                        CheckInOut myConfirm = new CheckInOut(CheckInOutDefaultFormType.RequestDeleteElement);
                        // ShowDialog blocks until the user answers, and ConfirmationResult is read
                        // afterwards.
                        myConfirm.ShowDialog();
                        if (myConfirm.ConfirmationResult)
                        {
                            // The database record is deleted first, using the index found before
                            // the dialog, and then the grid row is removed.
                            Globals.CISA_Categories[index].Delete(Globals.CurrentUserLogged.Username);
                            // DeleteRow removes the focused item from the bound list too, so
                            // Globals.CISA_Categories loses the entry.
                            this.grdCategoryView.DeleteRow(this.grdCategoryView.FocusedRowHandle);
                            // This reloads the detail fields for whichever row now has focus, or
                            // clears them when none is left.
                            FillCategoryDetailsData();
                            Globals.CheckExistCISAObjects();
                            chkActive.Enabled = !Globals.ExistCISADevice;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnDeleteCategory_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region Manage Zone
        /// <summary>
        /// This works the same way as FillCategoryDetailsData, for Globals.CISA_Zones.
        /// </summary>
        private void FillZoneDetailsData()
        {
            try
            {
                if (grdZoneView.FocusedRowHandle > -1)
                {
                    int index = Globals.CISA_Zones.FindIndex(type => type.ID == Convert.ToInt32(grdZoneView.GetFocusedRowCellValue(grdZone_Col_Guid)));
                    if (index > -1)
                    {
                        AnotherFunctionIsRun = true;
                        this.grpZoneDetail.Enabled = true;
                        this.txtZoneName.Text = Globals.CISA_Zones[index].EnvironmentDescription;
                        this.txtZoneNotes.Text = Globals.CISA_Zones[index].Tenant;
                        AnotherFunctionIsRun = false;
                    }
                }
                else
                {
                    this.grpZoneDetail.Enabled = Globals.CISA_Zones.Count > 0;
                    this.txtZoneName.Text = "";
                    this.txtZoneNotes.Text = "";
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "FillZoneDetailsData", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Refreshes the zone detail editors whenever the focused zone row changes.
        /// </summary>
        private void GrdZoneView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            FillZoneDetailsData();
        }

        /// <summary>
        /// Saves the zone name on every change, under the logged-in user, unless code is filling
        /// the editors.
        /// </summary>
        private void txtZoneName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int index = Globals.CISA_Zones.FindIndex(type => type.ID == Convert.ToInt32(grdZoneView.GetFocusedRowCellValue(grdZone_Col_Guid)));
                    if (index > -1)
                    {
                        // This keeps the same three name fields equal as the category name editor
                        // does.
                        Globals.CISA_Zones[index].EnvironmentDescription = this.txtZoneName.Text;
                        Globals.CISA_Zones[index].CustomDescription = this.txtZoneName.Text;
                        Globals.CISA_Zones[index].NRoom = this.txtZoneName.Text;
                        Globals.CISA_Zones[index].SaveChanges(Globals.CurrentUserLogged.Username);
                        // The visible cell is updated by hand, as for categories, because the
                        // bound list does not notify the grid.
                        grdZoneView.SetFocusedRowCellValue(grdZone_Col_Name, this.txtZoneName.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtZoneName_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves zone notes into Tenant on every change, using the same guard and ID lookup as the
        /// name handler.
        /// </summary>
        private void txtZoneNotes_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (!AnotherFunctionIsRun)
                {
                    int index = Globals.CISA_Zones.FindIndex(type => type.ID == Convert.ToInt32(grdZoneView.GetFocusedRowCellValue(grdZone_Col_Guid)));
                    if (index > -1)
                    {
                        Globals.CISA_Zones[index].Tenant = this.txtZoneNotes.Text;
                        Globals.CISA_Zones[index].SaveChanges(Globals.CurrentUserLogged.Username);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "txtZoneNotes_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates, saves, links and focuses a new zone, in the same steps as a new category.
        /// </summary>
        private void btnNewZone_Click(object sender, EventArgs e)
        {
            try
            {
                BIGEnvironmentDB env = new BIGEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // For example, with three zones listed, the new one is named "Nuovo 3" in the
                // fallback language. A name left by an earlier zone can recur.
                env.EnvironmentDescription = ml.ml_string(586, "Nuovo ") + this.grdZoneView.RowCount.ToString();
                // Zones use CustomerTypeCISAPrivate; everything else matches btnNewCategory_Click.
                env.TypeEnvironment = BIG.Static.Enum.EnvironmentType.CustomerTypeCISAPrivate;
                env.NRoom = env.EnvironmentDescription;
                env.CustomDescription = env.EnvironmentDescription;
                env.IDTimeSlotDefault = 1;
                env.IDRelatedEnvironment = -1;
                env.SaveChanges(Globals.CurrentUserLogged.Username);
                string ErrorDescr = "";
                if (!Globals.BigQuery.AddCISAEnvironmentToCards(env.ID, Globals.CurrentUserLogged.Username, out ErrorDescr))
                {
                    Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "BigQuery.AddCISAEnvironmentToCards", ErrorDescr);
                }
                Globals.CISA_Zones.Add(env);
                this.grdZoneView.RefreshData();
                // This focuses the new row, which raises FocusedRowChanged and fills the zone
                // detail fields.
                this.grdZoneView.FocusedRowHandle = this.grdZoneView.RowCount - 1;
                Globals.CheckExistCISAObjects();
                chkActive.Enabled = !Globals.ExistCISADevice;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnNewZone_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes the focused zone after confirmation, in the same order as the category delete.
        /// </summary>
        private void btnDeleteZone_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.grdZoneView.RowCount > 0)
                {
                    int index = Globals.CISA_Zones.FindIndex(env => env.ID == Convert.ToInt32(grdZoneView.GetFocusedRowCellValue(grdZone_Col_Guid)));
                    if (index > -1)
                    {
                        CheckInOut myConfirm = new CheckInOut(CheckInOutDefaultFormType.RequestDeleteElement);
                        myConfirm.ShowDialog();
                        if (myConfirm.ConfirmationResult)
                        {
                            // The database record is deleted before the grid row is removed.
                            Globals.CISA_Zones[index].Delete(Globals.CurrentUserLogged.Username);
                            // DeleteRow also removes the item from Globals.CISA_Zones, the bound
                            // list.
                            this.grdZoneView.DeleteRow(this.grdZoneView.FocusedRowHandle);
                            // Reloads the zone detail editors for the row that now has focus, or
                            // clears them if none is left.
                            FillZoneDetailsData();
                            Globals.CheckExistCISAObjects();
                            chkActive.Enabled = !Globals.ExistCISADevice;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnDeleteZone_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        #region GeneralTabInfo

        /// <summary>
        /// Checks a new sector against both reserved block ranges and stores it only when it
        /// collides with neither.
        /// </summary>
        private void editCISASector_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                // With the defaults baseBlockAC = 4 and baseBlockEC = 8, every value from 4 to 11
                // is rejected. The spin editor's range is 4 to 60, so the lowest accepted value is
                // then 12, which is also the database default at load. Each base block reserves
                // itself plus the next three.
                if ((editCISASector.Value >= baseBlockAC && editCISASector.Value <= (baseBlockAC+3)) || 
                    (editCISASector.Value >= baseBlockEC && editCISASector.Value <= (baseBlockEC+3)))
                {
                    // The form type selects the colliding-sectors error text shown to the user.
                    CheckInOut ErrorMessage = new CheckInOut(CheckInOutDefaultFormType.ErrorCollidingSectorsWCSCisa);
                    // The dialog is modeless. A rejected value is not written to SETTINGS, but it
                    // stays in the editor.
                    ErrorMessage.Show();
                }
                else
                {
                    // The sector is saved as soon as the 1000 ms edit delay elapses. The gateway
                    // file is updated only on close.
                    DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaSectorBlock", "VALUE", editCISASector.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "editCISASector_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// This handler also runs when Load or editCISAProfile_EditValueChanged sets Checked, so
        /// those changes are stored here too.
        /// </summary>
        private void chkCISAOverridePrivacyDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // This is saved immediately. No Apply button is involved.
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOverridePrivacy", "VALUE", chkCISAOverridePrivacyDefault.Checked.ToString());
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "chkCISAOverridePrivacyDefault_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Stores the office default as "True" or "False". As with the other checkboxes, the
        /// assignment in Load also reaches this handler.
        /// </summary>
        private void chkCISAOfficeDefault_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaDefaultOffice", "VALUE", chkCISAOfficeDefault.Checked.ToString());
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "chkCISAOfficeDefault_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Each Leave handler passes its own editor, and CheckKeyTextBoxValue picks the message
        /// from that editor's Name.
        /// </summary>
        private void editCISAUpperKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISAUpperKeyA);
        }

        private void editCISAMiddleKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISAMiddleKeyA);
        }

        private void editCISALowerKeyA_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISALowerKeyA);
        }

        private void editCISAUpperKeyB_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISAUpperKeyB);
        }

        private void editCISAMiddleKeyB_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISAMiddleKeyB);
        }

        private void editCISALowerKeyB_Leave(object sender, EventArgs e)
        {
            CheckKeyTextBoxValue(editCISALowerKeyB);
        }

        /// <summary>
        /// This validates one key editor when it loses focus and picks the message from the
        /// editor's Name.
        /// </summary>
        private void CheckKeyTextBoxValue(TextEdit KeyTextEditor)
        {
            try
            {
                string MessageDescr = "";
                // The cases must match the designer Name values. An unknown name leaves the
                // message empty.
                switch (KeyTextEditor.Name)
                {
                    case "editCISAUpperKeyA": MessageDescr = ml.ml_string(1089, "Valore dell'Upper Key A NON VALIDO!!!");
                        break;
                    case "editCISAMiddleKeyA": MessageDescr = ml.ml_string(1088, "Valore del Mid Key A NON VALIDO!!!");
                        break;
                    case "editCISALowerKeyA": MessageDescr = ml.ml_string(1087, "Valore del Lower Key A NON VALIDO!!!");
                        break;
                    case "editCISAUpperKeyB": MessageDescr = ml.ml_string(10580, "Valore dell'Upper Key B NON VALIDO!!!");
                        break;
                    case "editCISAMiddleKeyB": MessageDescr = ml.ml_string(10581, "Valore del Mid Key B NON VALIDO!!!");
                        break;
                    case "editCISALowerKeyB": MessageDescr = ml.ml_string(10582, "Valore del Lower Key B NON VALIDO!!!");
                        break;
                }

                // For example, "70000" and " 12 " are accepted, while "-5", "abc" and an empty box
                // are rejected.
                int TestValue = 0;
                // Only non-integers and negative numbers are rejected. There is no upper bound
                // here, and int.TryParse accepts surrounding whitespace and a leading sign.
                if (int.TryParse(KeyTextEditor.Text, out TestValue))
                {
                    if (TestValue < 0)
                    {
                        // Negative numbers get the editor's message and then the reset to "0".
                        MessageBox.Show(MessageDescr);
                        // An invalid key is reset to "0", not to the load default 65535, and focus
                        // returns to it. Nothing is saved until btnUpdateKeyCISA is clicked.
                        KeyTextEditor.Text = "0";
                        KeyTextEditor.Focus();
                    }
                }
                else
                {
                    // Non-numeric text, including an empty box, gets the same message and reset as
                    // a negative value.
                    MessageBox.Show(MessageDescr);
                    KeyTextEditor.Text = "0";
                    KeyTextEditor.Focus();
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "CheckKeyTextBoxValue", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves all six key texts to SETTINGS, reads them back as integers and joins them into one
        /// hex command. It then sends the command to the programmer and waits for the reply.
        /// </summary>
        private void btnUpdateKeyCISA_Click(object sender, EventArgs e)
        {
            try
            {
                //Write Key
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyA", "VALUE", editCISAUpperKeyA.Text);
                // The setting names differ in form ("MidKeyA" but "MiddleKeyB"). They must match
                // the names read in Load and below exactly, or values fall back to defaults.
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMidKeyA", "VALUE", this.editCISAMiddleKeyA.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyA", "VALUE", this.editCISALowerKeyA.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyB", "VALUE", this.editCISAUpperKeyB.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMiddleKeyB", "VALUE", this.editCISAMiddleKeyB.Text);
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyB", "VALUE", this.editCISALowerKeyB.Text);

                long rWriteTicks;
                string cmd = string.Empty;
                // The hex string is built in the order Upper A, Mid A, Lower A, Upper B, Middle B,
                // Lower B, with width 4 requested for each field. This differs from the Lower,
                // Mid, Upper order used at load. Each value is read back from SETTINGS, with 65535
                // when a setting is absent.
                cmd = Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyA", "VALUE", 65535, true), 4);
                cmd += Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMidKeyA", "VALUE", 65535, true), 4);
                cmd += Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyA", "VALUE", 65535, true), 4);
                cmd += Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlUpperKeyB", "VALUE", 65535, true), 4);
                cmd += Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlMiddleKeyB", "VALUE", 65535, true), 4);
                cmd += Conversion.IntToHexString(DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISACardAccessControlLowerKeyB", "VALUE", 65535, true), 4);

                // The result is checked right after the call. The SETTINGS rows above are already
                // saved, so the database holds the new keys even when the programmer write fails.
                BIG.Gateways.Classes.DataReceivedMessage WriteResult = Globals.CardProgrammerGateway.WriteWaiting(out rWriteTicks, "", "AC_CISA_KEYS_AB", cmd, BIG.Static.Enum.Priority.PriorityHigh, BIG.Static.Enum.WriteCase.Write, "");
                if (!WriteResult.Result)
                {
                    // The dialog text is the gateway error code followed by a space and the
                    // gateway's error description.
                    CheckInOut myError = new CheckInOut(CheckInOutDefaultFormType.CardWriteErrorsWithDetails, WriteResult.GatewayErrorCode.ToString() + " " + WriteResult.GatewayErrorDescription);
                    myError.ShowDialog();
                    // Close and Dispose release the modal error dialog after it returns.
                    myError.Close();
                    myError.Dispose();
                }
                else
                {
                    // The success message appears only when the gateway reports Result true.
                    MessageBox.Show(ml.ml_string(719, "Dati Aggiornati CORRETTAMENTE!!!"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "btnUpdateKeyCISA_Click", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Mirrors the checkbox into the enabled state of pnGeneral and both tabs, then stores the
        /// flag.
        /// </summary>
        private void chkActive_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                pnGeneral.Enabled = chkActive.Checked;
                tabZone.PageEnabled = chkActive.Checked;
                tabCategory.PageEnabled = chkActive.Checked;
                // Only the SETTINGS row changes here. Globals.CISA_AccessControlInterfaceActive
                // and the gateway are updated in FormClosing.
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CISAActive", "VALUE", chkActive.Checked.ToString());
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "chkActive_CheckedChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Applies the profile-1 rule to the override-privacy checkbox and then stores the profile.
        /// </summary>
        private void editCISAProfile_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (editCISAProfile.Value == 1)
                {
                    // Checking the box raises chkCISAOverridePrivacyDefault_CheckedChanged, which
                    // also stores CisaDefaultOverridePrivacy = True.
                    chkCISAOverridePrivacyDefault.Checked = true;
                }
                // Switching back to profile 2 re-enables the checkbox but leaves it checked.
                chkCISAOverridePrivacyDefault.Enabled = (editCISAProfile.Value != 1);
                // The designer limits the profile to 1 or 2. EditValueChangedDelay (1000 ms) means
                // repeated spin clicks produce a single save.
                DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CisaProfile", "VALUE", editCISAProfile.Value.ToString());
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "editCISAProfile_EditValueChanged", ex.Message);
                if (Globals.DEBUG)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
        #endregion

        /// <summary>
        /// Releases the designer container when disposing. base.Dispose then raises Disposed, which
        /// detaches the language handler.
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
        /// Designer code. Grid columns and grid behaviour are set later, in LoadSettingsGrids.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessControlConfiguration_CISA));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.grptabsConfiguration = new DevExpress.XtraTab.XtraTabControl();
            this.tabGeneral = new DevExpress.XtraTab.XtraTabPage();
            this.chkActive = new DevExpress.XtraEditors.CheckEdit();
            this.pnGeneral = new DevExpress.XtraEditors.PanelControl();
            this.editCISAProfile = new DevExpress.XtraEditors.SpinEdit();
            this.lblCISAProfile = new DevExpress.XtraEditors.LabelControl();
            this.lblCISADataTitle = new DevExpress.XtraEditors.LabelControl();
            this.btnUpdateKeyCISA = new DevExpress.XtraEditors.SimpleButton();
            this.editCISASector = new DevExpress.XtraEditors.SpinEdit();
            this.chkCISAOfficeDefault = new DevExpress.XtraEditors.CheckEdit();
            this.lblCISADataSectorBlock = new DevExpress.XtraEditors.LabelControl();
            this.lblCISADefaultValue = new DevExpress.XtraEditors.LabelControl();
            this.lblCISAKeyASup = new DevExpress.XtraEditors.LabelControl();
            this.chkCISAOverridePrivacyDefault = new DevExpress.XtraEditors.CheckEdit();
            this.editCISAUpperKeyA = new DevExpress.XtraEditors.TextEdit();
            this.editCISALowerKeyB = new DevExpress.XtraEditors.TextEdit();
            this.lblCISADataPlantTitle = new DevExpress.XtraEditors.LabelControl();
            this.lblCISAKeyBInf = new DevExpress.XtraEditors.LabelControl();
            this.lblCISAKeyAMid = new DevExpress.XtraEditors.LabelControl();
            this.editCISAMiddleKeyB = new DevExpress.XtraEditors.TextEdit();
            this.editCISAMiddleKeyA = new DevExpress.XtraEditors.TextEdit();
            this.lblCISAKeyBmid = new DevExpress.XtraEditors.LabelControl();
            this.lblCISAKeyAInf = new DevExpress.XtraEditors.LabelControl();
            this.editCISAUpperKeyB = new DevExpress.XtraEditors.TextEdit();
            this.editCISALowerKeyA = new DevExpress.XtraEditors.TextEdit();
            this.lblCISAKeyBSup = new DevExpress.XtraEditors.LabelControl();
            this.tabZone = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.grpZoneDetail = new DevExpress.XtraEditors.GroupControl();
            this.lblZoneNotes = new DevExpress.XtraEditors.LabelControl();
            this.txtZoneNotes = new DevExpress.XtraEditors.MemoEdit();
            this.txtZoneName = new DevExpress.XtraEditors.TextEdit();
            this.lblZoneName = new DevExpress.XtraEditors.LabelControl();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.grdZoneControl = new DevExpress.XtraGrid.GridControl();
            this.grdZoneView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl4 = new DevExpress.XtraEditors.PanelControl();
            this.btnDeleteZone = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewZone = new DevExpress.XtraEditors.SimpleButton();
            this.tabCategory = new DevExpress.XtraTab.XtraTabPage();
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.grpCategoryDetail = new DevExpress.XtraEditors.GroupControl();
            this.lblCategoryNotes = new DevExpress.XtraEditors.LabelControl();
            this.txtCategoryNotes = new DevExpress.XtraEditors.MemoEdit();
            this.txtCategoryName = new DevExpress.XtraEditors.TextEdit();
            this.lblCategoryName = new DevExpress.XtraEditors.LabelControl();
            this.panelControl6 = new DevExpress.XtraEditors.PanelControl();
            this.grdCategoryControl = new DevExpress.XtraGrid.GridControl();
            this.grdCategoryView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl7 = new DevExpress.XtraEditors.PanelControl();
            this.btnDeleteCategory = new DevExpress.XtraEditors.SimpleButton();
            this.btnNewCategory = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            this.PathnameLogSelection = new System.Windows.Forms.FolderBrowserDialog();
            this.BackGroundDialog = new System.Windows.Forms.OpenFileDialog();
            this.BackupPathnameDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grptabsConfiguration)).BeginInit();
            this.grptabsConfiguration.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkActive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnGeneral)).BeginInit();
            this.pnGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAProfile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISASector.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCISAOfficeDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCISAOverridePrivacyDefault.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAUpperKeyA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISALowerKeyB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAMiddleKeyB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAMiddleKeyA.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAUpperKeyB.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISALowerKeyA.Properties)).BeginInit();
            this.tabZone.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpZoneDetail)).BeginInit();
            this.grpZoneDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtZoneNotes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtZoneName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).BeginInit();
            this.panelControl4.SuspendLayout();
            this.tabCategory.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grpCategoryDetail)).BeginInit();
            this.grpCategoryDetail.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCategoryNotes.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCategoryName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).BeginInit();
            this.panelControl6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdCategoryControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCategoryView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl7)).BeginInit();
            this.panelControl7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(35, 37, 35, 37);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 385;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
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
            this.clientPanel.Controls.Add(this.grptabsConfiguration);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // grptabsConfiguration
            // 
            this.grptabsConfiguration.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("grptabsConfiguration.Appearance.Font")));
            this.grptabsConfiguration.Appearance.Options.UseFont = true;
            this.grptabsConfiguration.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("grptabsConfiguration.AppearancePage.Header.Font")));
            this.grptabsConfiguration.AppearancePage.Header.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.grptabsConfiguration.AppearancePage.Header.Options.UseFont = true;
            this.grptabsConfiguration.AppearancePage.Header.Options.UseForeColor = true;
            resources.ApplyResources(this.grptabsConfiguration, "grptabsConfiguration");
            this.grptabsConfiguration.Name = "grptabsConfiguration";
            this.grptabsConfiguration.SelectedTabPage = this.tabGeneral;
            this.grptabsConfiguration.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabGeneral,
            this.tabZone,
            this.tabCategory});
            // 
            // tabGeneral
            // 
            this.tabGeneral.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabGeneral.Appearance.Header.Font")));
            this.tabGeneral.Appearance.Header.Options.UseFont = true;
            this.tabGeneral.Controls.Add(this.chkActive);
            this.tabGeneral.Controls.Add(this.pnGeneral);
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            this.tabGeneral.Name = "tabGeneral";
            // 
            // chkActive
            // 
            resources.ApplyResources(this.chkActive, "chkActive");
            this.chkActive.MenuManager = this.ribbon;
            this.chkActive.Name = "chkActive";
            this.chkActive.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.Appearance.Font")));
            this.chkActive.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.Appearance.Options.UseFont = true;
            this.chkActive.Properties.Appearance.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceDisabled.Font")));
            this.chkActive.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkActive.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceFocused.Font")));
            this.chkActive.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkActive.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceReadOnly.Font")));
            this.chkActive.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkActive.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkActive.Properties.Caption = resources.GetString("chkActive.Properties.Caption");
            this.chkActive.CheckedChanged += new System.EventHandler(this.chkActive_CheckedChanged);
            // 
            // pnGeneral
            // 
            resources.ApplyResources(this.pnGeneral, "pnGeneral");
            this.pnGeneral.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pnGeneral.Appearance.Options.UseBackColor = true;
            this.pnGeneral.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnGeneral.Controls.Add(this.editCISAProfile);
            this.pnGeneral.Controls.Add(this.lblCISAProfile);
            this.pnGeneral.Controls.Add(this.lblCISADataTitle);
            this.pnGeneral.Controls.Add(this.btnUpdateKeyCISA);
            this.pnGeneral.Controls.Add(this.editCISASector);
            this.pnGeneral.Controls.Add(this.chkCISAOfficeDefault);
            this.pnGeneral.Controls.Add(this.lblCISADataSectorBlock);
            this.pnGeneral.Controls.Add(this.lblCISADefaultValue);
            this.pnGeneral.Controls.Add(this.lblCISAKeyASup);
            this.pnGeneral.Controls.Add(this.chkCISAOverridePrivacyDefault);
            this.pnGeneral.Controls.Add(this.editCISAUpperKeyA);
            this.pnGeneral.Controls.Add(this.editCISALowerKeyB);
            this.pnGeneral.Controls.Add(this.lblCISADataPlantTitle);
            this.pnGeneral.Controls.Add(this.lblCISAKeyBInf);
            this.pnGeneral.Controls.Add(this.lblCISAKeyAMid);
            this.pnGeneral.Controls.Add(this.editCISAMiddleKeyB);
            this.pnGeneral.Controls.Add(this.editCISAMiddleKeyA);
            this.pnGeneral.Controls.Add(this.lblCISAKeyBmid);
            this.pnGeneral.Controls.Add(this.lblCISAKeyAInf);
            this.pnGeneral.Controls.Add(this.editCISAUpperKeyB);
            this.pnGeneral.Controls.Add(this.editCISALowerKeyA);
            this.pnGeneral.Controls.Add(this.lblCISAKeyBSup);
            this.pnGeneral.Name = "pnGeneral";
            // 
            // editCISAProfile
            // 
            resources.ApplyResources(this.editCISAProfile, "editCISAProfile");
            this.editCISAProfile.MenuManager = this.ribbon;
            this.editCISAProfile.Name = "editCISAProfile";
            this.editCISAProfile.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISAProfile.Properties.Appearance.Font")));
            this.editCISAProfile.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISAProfile.Properties.Appearance.Options.UseFont = true;
            this.editCISAProfile.Properties.Appearance.Options.UseForeColor = true;
            this.editCISAProfile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editCISAProfile.Properties.EditValueChangedDelay = 1000;
            this.editCISAProfile.Properties.MaskSettings.Set("mask", "n0");
            this.editCISAProfile.Properties.MaxValue = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.editCISAProfile.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.editCISAProfile.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.editCISAProfile.EditValueChanged += new System.EventHandler(this.editCISAProfile_EditValueChanged);
            // 
            // lblCISAProfile
            // 
            this.lblCISAProfile.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAProfile.Appearance.Options.UseFont = true;
            this.lblCISAProfile.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAProfile, "lblCISAProfile");
            this.lblCISAProfile.Name = "lblCISAProfile";
            // 
            // lblCISADataTitle
            // 
            this.lblCISADataTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISADataTitle.Appearance.Font")));
            this.lblCISADataTitle.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISADataTitle.Appearance.Options.UseFont = true;
            this.lblCISADataTitle.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISADataTitle, "lblCISADataTitle");
            this.lblCISADataTitle.Name = "lblCISADataTitle";
            // 
            // btnUpdateKeyCISA
            // 
            this.btnUpdateKeyCISA.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnUpdateKeyCISA.Appearance.Font")));
            this.btnUpdateKeyCISA.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnUpdateKeyCISA.Appearance.Options.UseFont = true;
            this.btnUpdateKeyCISA.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnUpdateKeyCISA, "btnUpdateKeyCISA");
            this.btnUpdateKeyCISA.Name = "btnUpdateKeyCISA";
            this.btnUpdateKeyCISA.Click += new System.EventHandler(this.btnUpdateKeyCISA_Click);
            // 
            // editCISASector
            // 
            resources.ApplyResources(this.editCISASector, "editCISASector");
            this.editCISASector.MenuManager = this.ribbon;
            this.editCISASector.Name = "editCISASector";
            this.editCISASector.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISASector.Properties.Appearance.Font")));
            this.editCISASector.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISASector.Properties.Appearance.Options.UseFont = true;
            this.editCISASector.Properties.Appearance.Options.UseForeColor = true;
            this.editCISASector.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.editCISASector.Properties.EditValueChangedDelay = 1000;
            this.editCISASector.Properties.MaskSettings.Set("mask", "n0");
            this.editCISASector.Properties.MaxValue = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.editCISASector.Properties.MinValue = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.editCISASector.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.editCISASector.EditValueChanged += new System.EventHandler(this.editCISASector_EditValueChanged);
            // 
            // chkCISAOfficeDefault
            // 
            resources.ApplyResources(this.chkCISAOfficeDefault, "chkCISAOfficeDefault");
            this.chkCISAOfficeDefault.MenuManager = this.ribbon;
            this.chkCISAOfficeDefault.Name = "chkCISAOfficeDefault";
            this.chkCISAOfficeDefault.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOfficeDefault.Properties.Appearance.Font")));
            this.chkCISAOfficeDefault.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOfficeDefault.Properties.Appearance.Options.UseFont = true;
            this.chkCISAOfficeDefault.Properties.Appearance.Options.UseForeColor = true;
            this.chkCISAOfficeDefault.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOfficeDefault.Properties.AppearanceDisabled.Font")));
            this.chkCISAOfficeDefault.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOfficeDefault.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkCISAOfficeDefault.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkCISAOfficeDefault.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOfficeDefault.Properties.AppearanceFocused.Font")));
            this.chkCISAOfficeDefault.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOfficeDefault.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkCISAOfficeDefault.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkCISAOfficeDefault.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOfficeDefault.Properties.AppearanceReadOnly.Font")));
            this.chkCISAOfficeDefault.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOfficeDefault.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkCISAOfficeDefault.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkCISAOfficeDefault.Properties.Caption = resources.GetString("chkCISAOfficeDefault.Properties.Caption");
            this.chkCISAOfficeDefault.CheckedChanged += new System.EventHandler(this.chkCISAOfficeDefault_CheckedChanged);
            // 
            // lblCISADataSectorBlock
            // 
            this.lblCISADataSectorBlock.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISADataSectorBlock.Appearance.Font")));
            this.lblCISADataSectorBlock.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISADataSectorBlock.Appearance.Options.UseFont = true;
            this.lblCISADataSectorBlock.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISADataSectorBlock, "lblCISADataSectorBlock");
            this.lblCISADataSectorBlock.Name = "lblCISADataSectorBlock";
            // 
            // lblCISADefaultValue
            // 
            this.lblCISADefaultValue.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISADefaultValue.Appearance.Font")));
            this.lblCISADefaultValue.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISADefaultValue.Appearance.Options.UseFont = true;
            this.lblCISADefaultValue.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISADefaultValue, "lblCISADefaultValue");
            this.lblCISADefaultValue.Name = "lblCISADefaultValue";
            // 
            // lblCISAKeyASup
            // 
            this.lblCISAKeyASup.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyASup.Appearance.Font")));
            this.lblCISAKeyASup.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyASup.Appearance.Options.UseFont = true;
            this.lblCISAKeyASup.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyASup, "lblCISAKeyASup");
            this.lblCISAKeyASup.Name = "lblCISAKeyASup";
            // 
            // chkCISAOverridePrivacyDefault
            // 
            resources.ApplyResources(this.chkCISAOverridePrivacyDefault, "chkCISAOverridePrivacyDefault");
            this.chkCISAOverridePrivacyDefault.MenuManager = this.ribbon;
            this.chkCISAOverridePrivacyDefault.Name = "chkCISAOverridePrivacyDefault";
            this.chkCISAOverridePrivacyDefault.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOverridePrivacyDefault.Properties.Appearance.Font")));
            this.chkCISAOverridePrivacyDefault.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOverridePrivacyDefault.Properties.Appearance.Options.UseFont = true;
            this.chkCISAOverridePrivacyDefault.Properties.Appearance.Options.UseForeColor = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOverridePrivacyDefault.Properties.AppearanceDisabled.Font")));
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOverridePrivacyDefault.Properties.AppearanceFocused.Font")));
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkCISAOverridePrivacyDefault.Properties.AppearanceReadOnly.Font")));
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkCISAOverridePrivacyDefault.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkCISAOverridePrivacyDefault.Properties.Caption = resources.GetString("chkCISAOverridePrivacyDefault.Properties.Caption");
            this.chkCISAOverridePrivacyDefault.CheckedChanged += new System.EventHandler(this.chkCISAOverridePrivacyDefault_CheckedChanged);
            // 
            // editCISAUpperKeyA
            // 
            resources.ApplyResources(this.editCISAUpperKeyA, "editCISAUpperKeyA");
            this.editCISAUpperKeyA.MenuManager = this.ribbon;
            this.editCISAUpperKeyA.Name = "editCISAUpperKeyA";
            this.editCISAUpperKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISAUpperKeyA.Properties.Appearance.Font")));
            this.editCISAUpperKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISAUpperKeyA.Properties.Appearance.Options.UseFont = true;
            this.editCISAUpperKeyA.Properties.Appearance.Options.UseForeColor = true;
            this.editCISAUpperKeyA.Properties.MaxLength = 200;
            this.editCISAUpperKeyA.Leave += new System.EventHandler(this.editCISAUpperKeyA_Leave);
            // 
            // editCISALowerKeyB
            // 
            resources.ApplyResources(this.editCISALowerKeyB, "editCISALowerKeyB");
            this.editCISALowerKeyB.MenuManager = this.ribbon;
            this.editCISALowerKeyB.Name = "editCISALowerKeyB";
            this.editCISALowerKeyB.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISALowerKeyB.Properties.Appearance.Font")));
            this.editCISALowerKeyB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISALowerKeyB.Properties.Appearance.Options.UseFont = true;
            this.editCISALowerKeyB.Properties.Appearance.Options.UseForeColor = true;
            this.editCISALowerKeyB.Properties.MaxLength = 200;
            this.editCISALowerKeyB.Leave += new System.EventHandler(this.editCISALowerKeyB_Leave);
            // 
            // lblCISADataPlantTitle
            // 
            this.lblCISADataPlantTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISADataPlantTitle.Appearance.Font")));
            this.lblCISADataPlantTitle.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISADataPlantTitle.Appearance.Options.UseFont = true;
            this.lblCISADataPlantTitle.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISADataPlantTitle, "lblCISADataPlantTitle");
            this.lblCISADataPlantTitle.Name = "lblCISADataPlantTitle";
            // 
            // lblCISAKeyBInf
            // 
            this.lblCISAKeyBInf.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyBInf.Appearance.Font")));
            this.lblCISAKeyBInf.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyBInf.Appearance.Options.UseFont = true;
            this.lblCISAKeyBInf.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyBInf, "lblCISAKeyBInf");
            this.lblCISAKeyBInf.Name = "lblCISAKeyBInf";
            // 
            // lblCISAKeyAMid
            // 
            this.lblCISAKeyAMid.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyAMid.Appearance.Font")));
            this.lblCISAKeyAMid.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyAMid.Appearance.Options.UseFont = true;
            this.lblCISAKeyAMid.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyAMid, "lblCISAKeyAMid");
            this.lblCISAKeyAMid.Name = "lblCISAKeyAMid";
            // 
            // editCISAMiddleKeyB
            // 
            resources.ApplyResources(this.editCISAMiddleKeyB, "editCISAMiddleKeyB");
            this.editCISAMiddleKeyB.MenuManager = this.ribbon;
            this.editCISAMiddleKeyB.Name = "editCISAMiddleKeyB";
            this.editCISAMiddleKeyB.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISAMiddleKeyB.Properties.Appearance.Font")));
            this.editCISAMiddleKeyB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISAMiddleKeyB.Properties.Appearance.Options.UseFont = true;
            this.editCISAMiddleKeyB.Properties.Appearance.Options.UseForeColor = true;
            this.editCISAMiddleKeyB.Properties.MaxLength = 200;
            this.editCISAMiddleKeyB.Leave += new System.EventHandler(this.editCISAMiddleKeyB_Leave);
            // 
            // editCISAMiddleKeyA
            // 
            resources.ApplyResources(this.editCISAMiddleKeyA, "editCISAMiddleKeyA");
            this.editCISAMiddleKeyA.MenuManager = this.ribbon;
            this.editCISAMiddleKeyA.Name = "editCISAMiddleKeyA";
            this.editCISAMiddleKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISAMiddleKeyA.Properties.Appearance.Font")));
            this.editCISAMiddleKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISAMiddleKeyA.Properties.Appearance.Options.UseFont = true;
            this.editCISAMiddleKeyA.Properties.Appearance.Options.UseForeColor = true;
            this.editCISAMiddleKeyA.Properties.MaxLength = 200;
            this.editCISAMiddleKeyA.Leave += new System.EventHandler(this.editCISAMiddleKeyA_Leave);
            // 
            // lblCISAKeyBmid
            // 
            this.lblCISAKeyBmid.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyBmid.Appearance.Font")));
            this.lblCISAKeyBmid.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyBmid.Appearance.Options.UseFont = true;
            this.lblCISAKeyBmid.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyBmid, "lblCISAKeyBmid");
            this.lblCISAKeyBmid.Name = "lblCISAKeyBmid";
            // 
            // lblCISAKeyAInf
            // 
            this.lblCISAKeyAInf.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyAInf.Appearance.Font")));
            this.lblCISAKeyAInf.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyAInf.Appearance.Options.UseFont = true;
            this.lblCISAKeyAInf.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyAInf, "lblCISAKeyAInf");
            this.lblCISAKeyAInf.Name = "lblCISAKeyAInf";
            // 
            // editCISAUpperKeyB
            // 
            resources.ApplyResources(this.editCISAUpperKeyB, "editCISAUpperKeyB");
            this.editCISAUpperKeyB.MenuManager = this.ribbon;
            this.editCISAUpperKeyB.Name = "editCISAUpperKeyB";
            this.editCISAUpperKeyB.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISAUpperKeyB.Properties.Appearance.Font")));
            this.editCISAUpperKeyB.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISAUpperKeyB.Properties.Appearance.Options.UseFont = true;
            this.editCISAUpperKeyB.Properties.Appearance.Options.UseForeColor = true;
            this.editCISAUpperKeyB.Properties.MaxLength = 200;
            this.editCISAUpperKeyB.Leave += new System.EventHandler(this.editCISAUpperKeyB_Leave);
            // 
            // editCISALowerKeyA
            // 
            resources.ApplyResources(this.editCISALowerKeyA, "editCISALowerKeyA");
            this.editCISALowerKeyA.MenuManager = this.ribbon;
            this.editCISALowerKeyA.Name = "editCISALowerKeyA";
            this.editCISALowerKeyA.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("editCISALowerKeyA.Properties.Appearance.Font")));
            this.editCISALowerKeyA.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.editCISALowerKeyA.Properties.Appearance.Options.UseFont = true;
            this.editCISALowerKeyA.Properties.Appearance.Options.UseForeColor = true;
            this.editCISALowerKeyA.Properties.MaxLength = 200;
            this.editCISALowerKeyA.Leave += new System.EventHandler(this.editCISALowerKeyA_Leave);
            // 
            // lblCISAKeyBSup
            // 
            this.lblCISAKeyBSup.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCISAKeyBSup.Appearance.Font")));
            this.lblCISAKeyBSup.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCISAKeyBSup.Appearance.Options.UseFont = true;
            this.lblCISAKeyBSup.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCISAKeyBSup, "lblCISAKeyBSup");
            this.lblCISAKeyBSup.Name = "lblCISAKeyBSup";
            // 
            // tabZone
            // 
            this.tabZone.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabZone.Appearance.Header.Font")));
            this.tabZone.Appearance.Header.Options.UseFont = true;
            this.tabZone.Controls.Add(this.panelControl2);
            resources.ApplyResources(this.tabZone, "tabZone");
            this.tabZone.Name = "tabZone";
            // 
            // panelControl2
            // 
            this.panelControl2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl2.Controls.Add(this.grpZoneDetail);
            this.panelControl2.Controls.Add(this.panelControl3);
            resources.ApplyResources(this.panelControl2, "panelControl2");
            this.panelControl2.Name = "panelControl2";
            // 
            // grpZoneDetail
            // 
            this.grpZoneDetail.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpZoneDetail.AppearanceCaption.Font")));
            this.grpZoneDetail.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.grpZoneDetail.AppearanceCaption.Options.UseFont = true;
            this.grpZoneDetail.AppearanceCaption.Options.UseForeColor = true;
            this.grpZoneDetail.Controls.Add(this.lblZoneNotes);
            this.grpZoneDetail.Controls.Add(this.txtZoneNotes);
            this.grpZoneDetail.Controls.Add(this.txtZoneName);
            this.grpZoneDetail.Controls.Add(this.lblZoneName);
            resources.ApplyResources(this.grpZoneDetail, "grpZoneDetail");
            this.grpZoneDetail.Name = "grpZoneDetail";
            // 
            // lblZoneNotes
            // 
            this.lblZoneNotes.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblZoneNotes.Appearance.Font")));
            this.lblZoneNotes.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblZoneNotes.Appearance.Options.UseFont = true;
            this.lblZoneNotes.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblZoneNotes, "lblZoneNotes");
            this.lblZoneNotes.Name = "lblZoneNotes";
            // 
            // txtZoneNotes
            // 
            resources.ApplyResources(this.txtZoneNotes, "txtZoneNotes");
            this.txtZoneNotes.MenuManager = this.ribbon;
            this.txtZoneNotes.Name = "txtZoneNotes";
            this.txtZoneNotes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtZoneNotes.Properties.Appearance.Font")));
            this.txtZoneNotes.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtZoneNotes.Properties.Appearance.Options.UseFont = true;
            this.txtZoneNotes.Properties.Appearance.Options.UseForeColor = true;
            this.txtZoneNotes.EditValueChanged += new System.EventHandler(this.txtZoneNotes_EditValueChanged);
            // 
            // txtZoneName
            // 
            resources.ApplyResources(this.txtZoneName, "txtZoneName");
            this.txtZoneName.MenuManager = this.ribbon;
            this.txtZoneName.Name = "txtZoneName";
            this.txtZoneName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtZoneName.Properties.Appearance.Font")));
            this.txtZoneName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtZoneName.Properties.Appearance.Options.UseFont = true;
            this.txtZoneName.Properties.Appearance.Options.UseForeColor = true;
            this.txtZoneName.EditValueChanged += new System.EventHandler(this.txtZoneName_EditValueChanged);
            // 
            // lblZoneName
            // 
            this.lblZoneName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblZoneName.Appearance.Font")));
            this.lblZoneName.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblZoneName.Appearance.Options.UseFont = true;
            this.lblZoneName.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblZoneName, "lblZoneName");
            this.lblZoneName.Name = "lblZoneName";
            // 
            // panelControl3
            // 
            this.panelControl3.Controls.Add(this.grdZoneControl);
            this.panelControl3.Controls.Add(this.panelControl4);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // grdZoneControl
            // 
            resources.ApplyResources(this.grdZoneControl, "grdZoneControl");
            this.grdZoneControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdZoneControl.EmbeddedNavigator.Margin")));
            this.grdZoneControl.MainView = this.grdZoneView;
            this.grdZoneControl.MenuManager = this.ribbon;
            this.grdZoneControl.Name = "grdZoneControl";
            this.grdZoneControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdZoneView});
            // 
            // grdZoneView
            // 
            this.grdZoneView.DetailHeight = 431;
            this.grdZoneView.GridControl = this.grdZoneControl;
            this.grdZoneView.Name = "grdZoneView";
            this.grdZoneView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdZonesCategoriesView_CalcRowHeight);
            // 
            // panelControl4
            // 
            this.panelControl4.Controls.Add(this.btnDeleteZone);
            this.panelControl4.Controls.Add(this.btnNewZone);
            resources.ApplyResources(this.panelControl4, "panelControl4");
            this.panelControl4.Name = "panelControl4";
            // 
            // btnDeleteZone
            // 
            this.btnDeleteZone.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteZone.Appearance.Font")));
            this.btnDeleteZone.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnDeleteZone.Appearance.Options.UseFont = true;
            this.btnDeleteZone.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteZone, "btnDeleteZone");
            this.btnDeleteZone.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteZone.ImageOptions.Image")));
            this.btnDeleteZone.Name = "btnDeleteZone";
            this.btnDeleteZone.Click += new System.EventHandler(this.btnDeleteZone_Click);
            // 
            // btnNewZone
            // 
            this.btnNewZone.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNewZone.Appearance.Font")));
            this.btnNewZone.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnNewZone.Appearance.Options.UseFont = true;
            this.btnNewZone.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnNewZone, "btnNewZone");
            this.btnNewZone.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNewZone.ImageOptions.Image")));
            this.btnNewZone.Name = "btnNewZone";
            this.btnNewZone.Click += new System.EventHandler(this.btnNewZone_Click);
            // 
            // tabCategory
            // 
            this.tabCategory.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabCategory.Appearance.Header.Font")));
            this.tabCategory.Appearance.Header.Options.UseFont = true;
            this.tabCategory.Controls.Add(this.panelControl5);
            resources.ApplyResources(this.tabCategory, "tabCategory");
            this.tabCategory.Name = "tabCategory";
            // 
            // panelControl5
            // 
            this.panelControl5.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl5.Controls.Add(this.grpCategoryDetail);
            this.panelControl5.Controls.Add(this.panelControl6);
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // grpCategoryDetail
            // 
            this.grpCategoryDetail.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("grpCategoryDetail.AppearanceCaption.Font")));
            this.grpCategoryDetail.AppearanceCaption.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.grpCategoryDetail.AppearanceCaption.Options.UseFont = true;
            this.grpCategoryDetail.AppearanceCaption.Options.UseForeColor = true;
            this.grpCategoryDetail.Controls.Add(this.lblCategoryNotes);
            this.grpCategoryDetail.Controls.Add(this.txtCategoryNotes);
            this.grpCategoryDetail.Controls.Add(this.txtCategoryName);
            this.grpCategoryDetail.Controls.Add(this.lblCategoryName);
            resources.ApplyResources(this.grpCategoryDetail, "grpCategoryDetail");
            this.grpCategoryDetail.Name = "grpCategoryDetail";
            // 
            // lblCategoryNotes
            // 
            this.lblCategoryNotes.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCategoryNotes.Appearance.Font")));
            this.lblCategoryNotes.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCategoryNotes.Appearance.Options.UseFont = true;
            this.lblCategoryNotes.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCategoryNotes, "lblCategoryNotes");
            this.lblCategoryNotes.Name = "lblCategoryNotes";
            // 
            // txtCategoryNotes
            // 
            resources.ApplyResources(this.txtCategoryNotes, "txtCategoryNotes");
            this.txtCategoryNotes.MenuManager = this.ribbon;
            this.txtCategoryNotes.Name = "txtCategoryNotes";
            this.txtCategoryNotes.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCategoryNotes.Properties.Appearance.Font")));
            this.txtCategoryNotes.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtCategoryNotes.Properties.Appearance.Options.UseFont = true;
            this.txtCategoryNotes.Properties.Appearance.Options.UseForeColor = true;
            this.txtCategoryNotes.EditValueChanged += new System.EventHandler(this.txtCategoryNotes_EditValueChanged);
            // 
            // txtCategoryName
            // 
            resources.ApplyResources(this.txtCategoryName, "txtCategoryName");
            this.txtCategoryName.MenuManager = this.ribbon;
            this.txtCategoryName.Name = "txtCategoryName";
            this.txtCategoryName.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtCategoryName.Properties.Appearance.Font")));
            this.txtCategoryName.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtCategoryName.Properties.Appearance.Options.UseFont = true;
            this.txtCategoryName.Properties.Appearance.Options.UseForeColor = true;
            this.txtCategoryName.EditValueChanged += new System.EventHandler(this.txtCategoryName_EditValueChanged);
            // 
            // lblCategoryName
            // 
            this.lblCategoryName.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCategoryName.Appearance.Font")));
            this.lblCategoryName.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCategoryName.Appearance.Options.UseFont = true;
            this.lblCategoryName.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCategoryName, "lblCategoryName");
            this.lblCategoryName.Name = "lblCategoryName";
            // 
            // panelControl6
            // 
            this.panelControl6.Controls.Add(this.grdCategoryControl);
            this.panelControl6.Controls.Add(this.panelControl7);
            resources.ApplyResources(this.panelControl6, "panelControl6");
            this.panelControl6.Name = "panelControl6";
            // 
            // grdCategoryControl
            // 
            resources.ApplyResources(this.grdCategoryControl, "grdCategoryControl");
            this.grdCategoryControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdCategoryControl.EmbeddedNavigator.Margin")));
            this.grdCategoryControl.MainView = this.grdCategoryView;
            this.grdCategoryControl.MenuManager = this.ribbon;
            this.grdCategoryControl.Name = "grdCategoryControl";
            this.grdCategoryControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdCategoryView});
            // 
            // grdCategoryView
            // 
            this.grdCategoryView.DetailHeight = 431;
            this.grdCategoryView.GridControl = this.grdCategoryControl;
            this.grdCategoryView.Name = "grdCategoryView";
            this.grdCategoryView.CalcRowHeight += new DevExpress.XtraGrid.Views.Grid.RowHeightEventHandler(this.grdZonesCategoriesView_CalcRowHeight);
            // 
            // panelControl7
            // 
            this.panelControl7.Controls.Add(this.btnDeleteCategory);
            this.panelControl7.Controls.Add(this.btnNewCategory);
            resources.ApplyResources(this.panelControl7, "panelControl7");
            this.panelControl7.Name = "panelControl7";
            // 
            // btnDeleteCategory
            // 
            this.btnDeleteCategory.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDeleteCategory.Appearance.Font")));
            this.btnDeleteCategory.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnDeleteCategory.Appearance.Options.UseFont = true;
            this.btnDeleteCategory.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnDeleteCategory, "btnDeleteCategory");
            this.btnDeleteCategory.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDeleteCategory.ImageOptions.Image")));
            this.btnDeleteCategory.Name = "btnDeleteCategory";
            this.btnDeleteCategory.Click += new System.EventHandler(this.btnDeleteCategory_Click);
            // 
            // btnNewCategory
            // 
            this.btnNewCategory.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnNewCategory.Appearance.Font")));
            this.btnNewCategory.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnNewCategory.Appearance.Options.UseFont = true;
            this.btnNewCategory.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnNewCategory, "btnNewCategory");
            this.btnNewCategory.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnNewCategory.ImageOptions.Image")));
            this.btnNewCategory.Name = "btnNewCategory";
            this.btnNewCategory.Click += new System.EventHandler(this.btnNewCategory_Click);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnExit);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnExit
            // 
            this.btnExit.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnExit.Appearance.Font")));
            this.btnExit.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnExit.Appearance.Options.UseFont = true;
            this.btnExit.Appearance.Options.UseForeColor = true;
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExit.ImageOptions.Image")));
            this.btnExit.Name = "btnExit";
            this.btnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // AccessControlConfiguration_CISA
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnExit;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessControlConfiguration_CISA";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AccessControlConfiguration_CISA_FormClosing);
            this.Load += new System.EventHandler(this.AccessControlConfiguration_CISA_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grptabsConfiguration)).EndInit();
            this.grptabsConfiguration.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkActive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnGeneral)).EndInit();
            this.pnGeneral.ResumeLayout(false);
            this.pnGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAProfile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISASector.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCISAOfficeDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkCISAOverridePrivacyDefault.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAUpperKeyA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISALowerKeyB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAMiddleKeyB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAMiddleKeyA.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISAUpperKeyB.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editCISALowerKeyA.Properties)).EndInit();
            this.tabZone.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpZoneDetail)).EndInit();
            this.grpZoneDetail.ResumeLayout(false);
            this.grpZoneDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtZoneNotes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtZoneName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdZoneView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl4)).EndInit();
            this.panelControl4.ResumeLayout(false);
            this.tabCategory.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grpCategoryDetail)).EndInit();
            this.grpCategoryDetail.ResumeLayout(false);
            this.grpCategoryDetail.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCategoryNotes.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtCategoryName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl6)).EndInit();
            this.panelControl6.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdCategoryControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdCategoryView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl7)).EndInit();
            this.panelControl7.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
