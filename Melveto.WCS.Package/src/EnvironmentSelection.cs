/*
 * A modal ribbon dialog that lets the user pick one environment, such as a room, suite, reception
 * or control panel, from a tree of areas. On Load, LoadSettingsTree builds two columns and the
 * green-row rule. LoadTree then adds the top-level areas, fills each one through the recursive
 * LoadTreeChilds, and appends a group of environments that have no area. A click first clears
 * every highlight through SetNodeActive. When the clicked node's icon index is above 0, it marks
 * that node and copies the environment's ID and NRoom into the public fields, which hold the
 * result once the dialog closes. The language-change subscription is taken in the constructor and
 * dropped when the form is disposed.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraGrid.Columns;
using System.Data;
using System.Xml.Linq;
using WCS;
using DevExpress.XtraTreeList.StyleFormatConditions;
using WCS.Globals;


namespace Melveto.WCS.Package
{
    /// <summary>
    /// Each node's Tag holds the BIGAreaDB or BIGEnvironmentDB it shows, or null for the group of
    /// unassigned environments. The two public result fields are written only by
    /// trlRoomArea_MouseClick.
    /// </summary>
    public class EnvironmentSelection : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// 0 means no room is chosen. It is set only by the click handler and is not reset on
        /// cancel, so read it only after an OK result.
        /// </summary>
        public int IDSelectedEnvironment;
        /// <summary>
        /// Owns imgColAddRoomArea, which InitializeComponent creates with this container, so
        /// Dispose releases it together with the container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraTreeList.TreeList trlRoomArea;
        /// <summary>
        /// StateImageIndex values on the nodes are positions in this collection, fixed by the
        /// SetKeyName order in InitializeComponent. The loaders use 0 for areas and 1, 5, 6 and 7
        /// for the environment types they recognise.
        /// </summary>
        private DevExpress.Utils.ImageCollection imgColAddRoomArea;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// Created with the form but configured and registered only in LoadSettingsTree. It colours
        /// whole rows, while trlRoomArea_CustomDrawNodeCell paints the cells individually from the
        /// same ACTIVE value.
        /// </summary>
        StyleFormatCondition StyleActive = new StyleFormatCondition();
        /// <summary>
        /// Empty means no room is chosen. Like the ID, it keeps the last click whatever the dialog
        /// result.
        /// </summary>
        public string NRoomSelectedEnvironment = "";
        /// <summary>
        /// If InitializeComponent or the icon loading throws, the exception is logged and
        /// construction goes on, so the event subscriptions below are still made.
        /// </summary>
        public EnvironmentSelection()
        {
            try
            {
                InitializeComponent();
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "EnvironmentCardCodeDownload", ex.Message);
            }

            // LanguageChanged is reached through the type, so the form unsubscribes in its
            // Disposed handler to avoid being kept alive by the subscription.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            Disposed += EnvironmentSelection_Disposed;
        }

        /// <summary>
        /// Each loader catches and logs its own exceptions, so a failure in LoadSettingsTree does
        /// not stop LoadTree from running.
        /// </summary>
        private void EnvironmentSelection_Load(object sender, EventArgs e)
        {
            try
            {
                // The columns must exist before LoadTree stores values under their captions.
                LoadSettingsTree();
                LoadTree();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "EnvironmentVisibility_Load", ex.Message);
            }
        }
        /// <summary>
        /// Columns[0] and Columns[1] address the two columns added here, which assumes the tree
        /// starts with no columns; InitializeComponent defines none.
        /// </summary>
        private void LoadSettingsTree()
        {
            try
            {
                trlRoomArea.OptionsMenu.EnableColumnMenu = false;
                trlRoomArea.OptionsMenu.EnableFooterMenu = false;
                trlRoomArea.OptionsBehavior.EnableFiltering = false;
                trlRoomArea.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;

                trlRoomArea.Columns.Add();
                // SetValue and GetValue elsewhere address this column by the same localized text,
                // so the caption and those lookups must stay in step.
                trlRoomArea.Columns[0].Caption = MultiLang.ml.ml_string(567, "AREE-CAMERE");
                trlRoomArea.Columns[0].VisibleIndex = 0;
                trlRoomArea.Columns[0].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSort = false;

                trlRoomArea.Columns.Add();
                // Hidden column holding "1" for the selected branch and "0" otherwise. It is
                // addressed by this caption in SetValue and GetValue.
                trlRoomArea.Columns[1].Caption = "ACTIVE";
                trlRoomArea.Columns[1].Visible = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSort = false;

                // With the headers hidden and the second column invisible, the tree shows as a
                // single list of captions with state icons.
                trlRoomArea.OptionsView.ShowColumns = false;
                trlRoomArea.OptionsView.ShowCheckBoxes = false;
                trlRoomArea.AllowDrop = false;

                trlRoomArea.OptionsBehavior.Editable = false;
                // Row height is fixed so that the state icons and the general font fit without
                // depending on the skin defaults.
                trlRoomArea.RowHeight = 30;

                trlRoomArea.OptionsView.ShowIndicator = false;

                // Attivo
                StyleActive.Appearance.BackColor = Color.FromArgb(111, 223, 114);

                StyleActive.Appearance.Options.UseBackColor = true;
                // Colours the whole row when the hidden ACTIVE column equals the string "1", not
                // the number 1.
                StyleActive.Column = trlRoomArea.Columns[1];
                StyleActive.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                StyleActive.Value1 = "1";
                StyleActive.ApplyToRow = true;

                trlRoomArea.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                // Registering the condition here turns on whole-row colouring for rows whose
                // ACTIVE value is "1".
                trlRoomArea.FormatConditions.AddRange(new StyleFormatCondition[] { StyleActive });
                //Disegno del colore di sfondo della Row
                trlRoomArea.CustomDrawNodeCell += trlRoomArea_CustomDrawNodeCell;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingsTree", ex.Message);
            }

        }
        /// <summary>
        /// ParentArea is a newly constructed BIGAreaDB whose ID serves only as the root for the
        /// first child-area query. n tracks the index of the root being filled, which is correct
        /// only because the tree is empty when LoadTree starts.
        /// </summary>
        private void LoadTree()
        {
            int n;
            List<BIGAreaDB> AreaList = null;
            BIGAreaDB ParentArea;
            List<BIGEnvironmentDB> EnvironmentsWithoutArea = null;

            try
            {
                n = 0;
                ParentArea = new BIGAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                Globals.BigQuery.GetChildAreasByIDArea(ParentArea.ID, out AreaList, false);

                // Any exception, including a null list from the query, aborts the rest of the load
                // and leaves the nodes added so far.
                for (int i = 0; i < AreaList.Count; i++)
                {
                    // A parent of -1 makes the node a root, and Nodes[n] reaches it because n
                    // equals the number of roots added before it.
                    trlRoomArea.AppendNode("", -1);
                    trlRoomArea.Nodes[n].Tag = AreaList[i];
                    trlRoomArea.Nodes[n].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), AreaList[i].CustomAreaDescription);
                    trlRoomArea.Nodes[n].StateImageIndex = 0;
                    trlRoomArea.Nodes[n].SetValue("ACTIVE", "0");
                    // Recursion fills this area's sub-areas and environments. Unlike sub-areas, a
                    // top-level area stays in the tree even if the recursion adds nothing to it.
                    LoadTreeChilds(trlRoomArea.Nodes[n]);
                    n += 1;
                }

                // The group node is added whenever the query returns true, even if the list is
                // empty, in which case the group has no children.
                if (Globals.BigQuery.GetEnvironmentsWithoutArea(false, out EnvironmentsWithoutArea))
                {
                    trlRoomArea.AppendNode("", -1);
                    // The group node has a null Tag and icon 0, so a click on it never reaches the
                    // environment cast. It is also never given an ACTIVE value.
                    trlRoomArea.Nodes[n].Tag = null;
                    trlRoomArea.Nodes[n].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), MultiLang.ml.ml_string(1225, "Ambienti non associati ad aree"));
                    trlRoomArea.Nodes[n].StateImageIndex = 0;
                    // cnt counts only the children actually appended, since skipped types add no
                    // node.
                    int cnt = 0;
                    // Example: for types [Room, CommonArea, Suite], Room becomes child 0 with icon
                    // 1, CommonArea is skipped, and Suite becomes child 1 (cnt = 1) with icon 6.
                    for (int i = 0; i < EnvironmentsWithoutArea.Count; i++)
                    {
                        //Controlli Sulle tipologie di Ambiente che non sono selezionabili 
                        if (EnvironmentsWithoutArea[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.CommonArea &&
                            EnvironmentsWithoutArea[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.AreaSoggiorno &&
                            EnvironmentsWithoutArea[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.GroupCondominiale &&
                            EnvironmentsWithoutArea[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.GroupAppartamenti)
                        {
                            // AppendNode with a parent node adds the new node as that parent's
                            // last child, so Nodes[n].Nodes[cnt] is the node just appended.
                            trlRoomArea.AppendNode("", trlRoomArea.Nodes[n], -1);
                            trlRoomArea.Nodes[n].Nodes[cnt].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), EnvironmentsWithoutArea[i].EnvironmentDescription);
                            trlRoomArea.Nodes[n].Nodes[cnt].Tag = EnvironmentsWithoutArea[i];
                            // A type that matches none of these branches keeps the StateImageIndex
                            // that AppendNode gave it. The click handler treats such a node as
                            // selectable only if that value is above 0.
                            if ((EnvironmentsWithoutArea[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Hotel) ||
                            (EnvironmentsWithoutArea[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room))
                            {
                                trlRoomArea.Nodes[n].Nodes[cnt].StateImageIndex = 1;
                            }
                            else if (EnvironmentsWithoutArea[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Reception)
                            {
                                trlRoomArea.Nodes[n].Nodes[cnt].StateImageIndex = 5;
                            }
                            else if (EnvironmentsWithoutArea[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.ControlPanel)
                            {
                                trlRoomArea.Nodes[n].Nodes[cnt].StateImageIndex = 7;
                            }
                            else if (EnvironmentsWithoutArea[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                            {
                                trlRoomArea.Nodes[n].Nodes[cnt].StateImageIndex = 6;
                            }
                            trlRoomArea.Nodes[n].Nodes[cnt].SetValue("ACTIVE", "0");
                            cnt += 1;

                        }

                    }
                }
                // Focused-cell colour follows Checked, although checkboxes are hidden and click
                // selection uses ACTIVE instead.
                if (trlRoomArea.FocusedNode != null)
                {
                    if (trlRoomArea.FocusedNode.Checked)
                    {
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                    }
                    else
                    {
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.White;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadTree", ex.Message);
            }

        }
        /// <summary>
        /// Each level runs two queries, one for child areas and one for environments. Recursion
        /// depth follows the nesting of the areas. A sub-area survives only if, after its own
        /// recursion, it holds at least one kept sub-area or one environment.
        /// </summary>
        private void LoadTreeChilds(DevExpress.XtraTreeList.Nodes.TreeListNode ParentNode)
        {
            int n;
            BIGAreaDB ParentArea;
            List<BIGAreaDB> AreaList = null;
            List<BIGEnvironmentDB> Environments = null;
            try
            {
                n = 0;
                // Only area nodes are passed in, so the Tag is a BIGAreaDB.
                ParentArea = (BIGAreaDB)ParentNode.Tag;
                Globals.BigQuery.GetChildAreasByIDArea(ParentArea.ID, out AreaList, false);
                // Example: a parent has sub-areas A (empty) and B (with one room). At i=0, A is
                // appended at index 0, gains no children and is removed, so n stays 0. At i=1, B
                // lands at index 0, is kept, and n becomes 1.
                for (int i = 0; i < AreaList.Count; i++)
                {
                    trlRoomArea.AppendNode("", ParentNode, AreaList[i]);
                    ParentNode.Nodes[n].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), AreaList[i].CustomAreaDescription);
                    ParentNode.Nodes[n].Tag = AreaList[i];
                    ParentNode.Nodes[n].StateImageIndex = 0;
                    ParentNode.Nodes[n].SetValue("ACTIVE", "0");
                    // A failure deeper down is logged by that level's own catch. The pruning check
                    // below then still runs on the partly filled node.
                    LoadTreeChilds(ParentNode.Nodes[n]);
                    // Empty sub-areas are pruned bottom-up after their own recursion. n advances
                    // only when a node is kept, so the next sibling lands at the same index.
                    // Top-level areas in LoadTree are never pruned.
                    if (ParentNode.Nodes[n].HasChildren == false)
                    {
                        ParentNode.Nodes.Remove(ParentNode.Nodes[n]);
                    }
                    else
                    {
                        n += 1;
                    }
                }
                // Environments are appended after the sub-area loop, so index n above still
                // addresses the area just added.
                Globals.BigQuery.GetEnvironmentsByIDArea(ParentArea.ID, out Environments);

                for (int i = 0; i < Environments.Count; i++)
                {
                    //Controlli Sulle tipologie di Ambiente che non sono selezionabili 
                    if (Environments[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.CommonArea && Environments[i].TypeEnvironment != BIG.Static.Enum.EnvironmentType.AreaSoggiorno)
                    {
                        trlRoomArea.AppendNode("", ParentNode, Environments[i]);
                        // LastNode is used because kept sub-areas come before the environments, so
                        // the loop counter is not the child index.
                        ParentNode.LastNode.SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), Environments[i].EnvironmentDescription);
                        ParentNode.LastNode.Tag = Environments[i];
                        if ((Environments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Hotel) ||
                        (Environments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room))
                        {
                            ParentNode.LastNode.StateImageIndex = 1;
                        }
                        else if (Environments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Reception)
                        {
                            ParentNode.LastNode.StateImageIndex = 5;
                        }
                        else if (Environments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.ControlPanel)
                        {
                            ParentNode.LastNode.StateImageIndex = 7;
                        }
                        else if (Environments[i].TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                        {
                            ParentNode.LastNode.StateImageIndex = 6;
                        }
                        ParentNode.LastNode.SetValue("ACTIVE", "0");
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadTreeChilds", ex.Message);
            }
        }
        /// <summary>
        /// Recurses into all descendants, so marking a node colours its whole subtree.
        /// </summary>
        private void SetNodeActive(DevExpress.XtraTreeList.Nodes.TreeListNode Node, string Value)
        {
            // The node is written before its children. This includes the null-Tag group node,
            // which gets its first ACTIVE value the first time a click resets the tree.
            Node.SetValue("ACTIVE", Value);
            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode LocalNode in Node.Nodes)
            {
                SetNodeActive(LocalNode, Value);
            }
        }
        /// <summary>
        /// Paints every cell from the ACTIVE value: "1" is green and anything else is white.
        /// </summary>
        private void trlRoomArea_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            // Nodes never given an ACTIVE value return null here and are painted white like
            // unselected ones.
            if (e.Node.GetValue("ACTIVE") != null)
            {
                // ToString makes the test textual, so it matches the "1" and "0" strings that
                // SetNodeActive and the loaders store.
                if (e.Node.GetValue("ACTIVE").ToString() == "1")
                {
                    e.Appearance.BackColor = Color.LimeGreen;
                }
                else
                {
                    e.Appearance.BackColor = Color.White;
                }
            }
            else
            {
                e.Appearance.BackColor = Color.White;
            }
        }
        private void trlRoomArea_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // The event coordinates are relative to the tree control, which is the space
                // CalcHitInfo expects.
                DevExpress.XtraTreeList.TreeListHitInfo HI = trlRoomArea.CalcHitInfo(new Point(e.X, e.Y));

                // Every root and its whole subtree is reset first, so at most one branch is green
                // at a time. A click outside a cell clears the highlight but keeps the previous
                // ID, room number and OK state.
                foreach (DevExpress.XtraTreeList.Nodes.TreeListNode n in trlRoomArea.Nodes)
                {
                    // Only the roots are enumerated here; SetNodeActive carries the reset down
                    // through every level below them.
                    SetNodeActive(n, "0");
                }

                if (HI.HitInfoType == DevExpress.XtraTreeList.HitInfoType.Cell)
                {
                    // The clicked node's subtree is expanded whether or not the node is
                    // selectable, so clicking an area or the group opens it.
                    HI.Node.ExpandAll();
                    // Selectability rests on the icon index. Area and group nodes always get 0,
                    // and the cast below assumes that any node above 0 carries a BIGEnvironmentDB
                    // tag. A new icon for a non-room node must therefore stay at 0.
                    if (HI.Node.StateImageIndex > 0)
                    {
                        // Example: clicking a Suite node (icon 6) sets its ACTIVE value to "1", so
                        // it turns green. Every other node was already reset to "0" above. Its ID
                        // and NRoom then become the result.
                        SetNodeActive(HI.Node, "1");
                        // Environment nodes from both the area branches and the unassigned group
                        // carry a BIGEnvironmentDB in Tag, so the cast holds for every node that
                        // receives an icon above 0.
                        IDSelectedEnvironment = ((BIGEnvironmentDB)HI.Node.Tag).ID;
                        NRoomSelectedEnvironment = ((BIGEnvironmentDB)HI.Node.Tag).NRoom;
                        btnOk.Enabled = true;
                    }
                    else
                    {
                        // A click on an area or group clears the result, so OK cannot return an
                        // area.
                        IDSelectedEnvironment = 0;
                        NRoomSelectedEnvironment = "";
                        btnOk.Enabled = false;
                    }
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "trlRoomArea_MouseClick", ex.Message);
            }

        }

        /// <summary>
        /// The designer gives this button DialogResult.Cancel and makes it the form's CancelButton,
        /// so pressing Escape also ends here and the caller sees Cancel.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The designer gives this button DialogResult.OK, so closing here returns OK to the
        /// caller.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // btnOk is also the form's AcceptButton, so pressing Enter reaches this handler as
                // well.
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnOk_Click", ex.Message);
                this.Enabled = true;
            }
            finally
            {
                // This runs in finally, so the waiting form is closed even if Close throws.
                MainForm.WCSMainForm.CloseFormWaiting();
            }
        }

        /// <summary>
        /// A delegate built from a virtual method calls the most derived override, so a derived
        /// form can react to language changes. Here it does nothing, so the captions set in
        /// LoadSettingsTree keep the language they had at Load.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// The handler removes the same method group that the constructor added, which is what
        /// detaches the form from the LanguageChanged event.
        /// </summary>
        public void EnvironmentSelection_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>
        /// Disposing the container releases the image collection. base.Dispose disposes the child
        /// controls and raises Disposed, which runs EnvironmentSelection_Disposed.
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
        /// Designer layout. Beyond placing the controls, it wires Load, MouseClick and both button
        /// Click handlers, and gives OK and Cancel their DialogResult values. It also fixes the
        /// image order that StateImageIndex relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentSelection));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.trlRoomArea = new DevExpress.XtraTreeList.TreeList();
            this.imgColAddRoomArea = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trlRoomArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgColAddRoomArea)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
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
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowExpandCollapseButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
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
            this.clientPanel.Controls.Add(this.trlRoomArea);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // trlRoomArea
            // 
            resources.ApplyResources(this.trlRoomArea, "trlRoomArea");
            this.trlRoomArea.FixedLineWidth = 1;
            this.trlRoomArea.HorzScrollStep = 2;
            this.trlRoomArea.MinWidth = 16;
            this.trlRoomArea.Name = "trlRoomArea";
            this.trlRoomArea.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlRoomArea.StateImageList = this.imgColAddRoomArea;
            this.trlRoomArea.TreeLevelWidth = 12;
            this.trlRoomArea.MouseClick += new System.Windows.Forms.MouseEventHandler(this.trlRoomArea_MouseClick);
            // 
            // imgColAddRoomArea
            // 
            this.imgColAddRoomArea.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgColAddRoomArea.ImageStream")));
            this.imgColAddRoomArea.Images.SetKeyName(0, "ETS_Area.png");
            this.imgColAddRoomArea.Images.SetKeyName(1, "ETS_Environment.png");
            this.imgColAddRoomArea.Images.SetKeyName(2, "ETS_Transponder.png");
            this.imgColAddRoomArea.Images.SetKeyName(3, "ETS_Cardreader_Internal.png");
            this.imgColAddRoomArea.Images.SetKeyName(4, "ETS_transponderTouch.png");
            this.imgColAddRoomArea.Images.SetKeyName(5, "ETS_Environment_CommonArea.png");
            this.imgColAddRoomArea.Images.SetKeyName(6, "ETS_Environment_Suite.png");
            this.imgColAddRoomArea.Images.SetKeyName(7, "ETS_Control_Cabinet.png");
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnOk);
            this.panelControl1.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnOk
            // 
            this.btnOk.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnOk.Appearance.Font")));
            this.btnOk.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnOk.Appearance.Options.UseFont = true;
            this.btnOk.Appearance.Options.UseForeColor = true;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnOk.ImageOptions.Image")));
            this.btnOk.Name = "btnOk";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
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
            // EnvironmentSelection
            // 
            this.AcceptButton = this.btnOk;
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("EnvironmentSelection.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnvironmentSelection";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.EnvironmentSelection_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trlRoomArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgColAddRoomArea)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
