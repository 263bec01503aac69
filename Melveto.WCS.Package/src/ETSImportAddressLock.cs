/*
 * Shows a DevExpress dialog where the user marks addresses of the current gateway instance as
 * locked, then saves those marks to the ADDRESSES table. On Load, LoadSettingsTree builds two
 * unbound columns and the green-row rule. LoadTree then walks the stored node hierarchy
 * recursively from the top, creating one tree node per record with its IDAddress in Tag, its
 * checkbox from the address's lock flag and a state icon from its confirmation value. Ticking a
 * checkbox and clicking a node's text both run the same pair of helpers, which push the new state
 * down to every descendant and recompute each ancestor, keeping the hidden USER_LOCKED cell in
 * step for the highlight. OK walks the finished tree by Tag and writes each address from its
 * Checked flag, while Cancel or Escape just close the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using BIG;
using BIG.Database.Classes;
using MLRuntime;

using WCS;
using WCS.Globals;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using BIG.Static;

using DevExpress.XtraNavBar;
using Greatis.FormDesigner;
using System.Data.OleDb;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;
using System.Security.Cryptography;
using System.Diagnostics.Eventing.Reader;
using System.Net.NetworkInformation;
using System.Runtime.Remoting;

namespace Melveto.WCS.Package
{
	/// <summary>
	/// Dialog that lists the tree nodes of the current gateway instance with a checkbox per
	/// address. Checked addresses are written as USER_LOCKED=1 on OK, and nothing is written on
	/// Cancel.
	/// </summary>
	public class ETSImportAddressLock : DevExpress.XtraBars.Ribbon.RibbonForm
	{
        /// <summary>
        /// Owns imgcolConfiguration and behaviorManager1, which are created with it in
        /// InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        /// <summary>
        /// Starts with no columns; LoadSettingsTree adds exactly two at runtime, so Columns[0] and
        /// Columns[1] there are always the ones it just created.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList trlTreeNodes;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        /// <summary>
        /// State-image list for trlTreeNodes; its three entries are the indices LoadTree assigns to
        /// StateImageIndex.
        /// </summary>
        private DevExpress.Utils.ImageCollection imgcolConfiguration;
        private DevExpress.Utils.Behaviors.BehaviorManager behaviorManager1;

        /// <summary>
        /// Row highlight rule: any row whose hidden USER_LOCKED cell equals the string "1" gets a
        /// green background. It is configured and registered in LoadSettingsTree.
        /// </summary>
        DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition StyleActive = new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition();
		/// <summary>
		/// An exception from InitializeComponent is only logged, so construction still finishes and
		/// the language handler is still subscribed.
		/// </summary>
		public ETSImportAddressLock()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
			
			// LanguageChanged is a static event, so it keeps this form referenced until
			// ETSImportAddressLock_Disposed removes the handler.
			MLRuntime.MLRuntime.LanguageChanged += new MLRuntime.MLRuntime.LanguageChangedDelegate(ml_UpdateControls);

			this.Disposed += ETSImportAddressLock_Disposed;
		}


		/// <summary>
		/// Wired to Load in InitializeComponent, so it runs once, after the controls exist and
		/// before the user can interact.
		/// </summary>
		private void ImportETSAddressLock_Load(object sender, EventArgs e)
		{
			try
			{
                // Must run before LoadTree, because SetValue("TREE_NODE") and
                // SetValue("USER_LOCKED") find their columns by the captions added here.
                LoadSettingsTree();
				
                // The form stays disabled while LoadTree pumps messages through
                // Application.DoEvents, so clicks and checks cannot reach a half-built tree.
                this.Enabled = false;
                // Paired with CloseFormWaiting below; LoadSettingsTree and LoadTree catch their
                // own exceptions, so an aborted load still reaches the re-enable and close steps.
                Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
                // The root collection has no owning node, so this passes null and LoadTree takes
                // its top-level branch, asking for the children of ID -1.
                LoadTree(trlTreeNodes.Nodes.ParentNode, -1);
                this.Enabled = true;
                MainForm.WCSMainForm.CloseFormWaiting();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}


        /// <summary>
        /// Turns off the column menu, footer menu, filtering, drag and drop and in-place editing,
        /// so the only ways to change the tree are the checkbox and the text click.
        /// </summary>
        private void LoadSettingsTree()
        {
            try
            {
                trlTreeNodes.OptionsMenu.EnableColumnMenu = false;
                trlTreeNodes.OptionsMenu.EnableFooterMenu = false;
                trlTreeNodes.OptionsBehavior.EnableFiltering = false;
                trlTreeNodes.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;

                // Column 0 carries the visible "address name" or "handle - name" text that
                // LoadTree writes into each node.
                trlTreeNodes.Columns.Add();
                trlTreeNodes.Columns[0].Caption = "TREE_NODE";
                trlTreeNodes.Columns[0].VisibleIndex = 0;
                trlTreeNodes.Columns[0].OptionsColumn.AllowEdit = false;
                trlTreeNodes.Columns[0].OptionsColumn.AllowMove = false;
                trlTreeNodes.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlTreeNodes.Columns[0].OptionsColumn.AllowSize = false;
                trlTreeNodes.Columns[0].OptionsColumn.AllowSort = false;

                trlTreeNodes.Columns.Add();
                // Hidden column holding "1" or "0" as strings. StyleActive compares against "1",
                // so writing any other value, such as a bool, would not trigger the highlight.
                trlTreeNodes.Columns[1].Caption = "USER_LOCKED";
                trlTreeNodes.Columns[1].Visible = false;
                trlTreeNodes.Columns[1].OptionsColumn.AllowEdit = false;
                trlTreeNodes.Columns[1].OptionsColumn.AllowMove = false;
                trlTreeNodes.Columns[1].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlTreeNodes.Columns[1].OptionsColumn.AllowSize = false;
                trlTreeNodes.Columns[1].OptionsColumn.AllowSort = false;

                // Without headers and with checkboxes on, the tree shows only the text and the
                // lock checkbox; toggling a checkbox raises AfterCheckNode.
                trlTreeNodes.OptionsView.ShowColumns = false;
                trlTreeNodes.OptionsView.ShowCheckBoxes = true;
                trlTreeNodes.AllowDrop = false;

                trlTreeNodes.OptionsBehavior.Editable = false;
                trlTreeNodes.OptionsView.ShowIndicator = false;
                         
                // This row colour reflects the stored USER_LOCKED value, separate from the
                // LimeGreen focused-cell colour the click and check handlers set.
                StyleActive.Appearance.BackColor = Color.FromArgb(111, 223, 114);
                StyleActive.Appearance.Options.UseBackColor = true;
                StyleActive.Column = trlTreeNodes.Columns[1];
                StyleActive.Condition = FormatConditionEnum.Equal;
                StyleActive.Value1 = "1";
                StyleActive.ApplyToRow = true;

                trlTreeNodes.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                trlTreeNodes.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                trlTreeNodes.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                trlTreeNodes.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                trlTreeNodes.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                trlTreeNodes.Appearance.Row.Font = WCSStyle.GeneralFont;
                trlTreeNodes.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                trlTreeNodes.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                // The rule only takes effect once added here; before that, USER_LOCKED values
                // change nothing visible.
                trlTreeNodes.FormatConditions.AddRange(new DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatCondition[] { StyleActive });
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }


        /// <summary>
        /// Recursively appends the children of IDParentNode under ParentNode; -1 with a null
        /// ParentNode loads the top level. Each node's Tag holds its IDAddress. A negative value
        /// marks a grouping node, which is expanded by recursing with its own ID; any other value
        /// is looked up as an address.
        /// </summary>
        private void LoadTree(TreeListNode ParentNode, int IDParentNode)
        {
            int idx;
            List<BIGTreeNodeDB> TreeNodes = null;
            BIGAddressDB address = null;
            try
            {
                idx = 0;
                // Fills TreeNodes with the child records of IDParentNode, limited to the current
                // gateway instance GUID.
                Globals.BigQuery.GetChildTreeNodesByIDTreeNode(IDParentNode, Globals.CurrentFalconGatewayInstanceGuid, true, false, out TreeNodes);
                idx = 0;
                for (idx = 0; idx < TreeNodes.Count; idx++)
                {
                    // Root and child nodes are handled in two near-parallel branches. Only the
                    // root branch drops "Function Properties", and only the child branch updates
                    // ancestor check state and the parent and grandparent icons.
                    if (ParentNode == null)
                    {
                        // Creates a top-level node with no text yet; its text, tag and icon are
                        // then set through Nodes.LastNode, which is the node just appended.
                        trlTreeNodes.AppendNode("", -1); 
                        // Icon 1 is the default, so grouping nodes show it unless a nested address
                        // later overrides it.
                        trlTreeNodes.Nodes.LastNode.StateImageIndex = 1;
                        // SaveAddressLocked reads this back with ToString and int.TryParse to
                        // decide between an UPDATE and recursion.
                        trlTreeNodes.Nodes.LastNode.Tag = TreeNodes[idx].IDAddress;

                        if (TreeNodes[idx].IDAddress < 0)
                        {
                            // Top-level "Function Properties" groups are appended and then removed
                            // again, so neither they nor their children appear.
                            if (TreeNodes[idx].NodeName != "Function Properties")
                            {
                                trlTreeNodes.Nodes.LastNode.SetValue("TREE_NODE", TreeNodes[idx].Handle.ToString() + " - " + TreeNodes[idx].NodeName);
                                LoadTree(trlTreeNodes.Nodes.LastNode, TreeNodes[idx].ID);
                            }
                            else
                            {
                                trlTreeNodes.DeleteNode(trlTreeNodes.Nodes.LastNode);
                            }
                        }
                        else if (Globals.BigQuery.GetAddressByID(TreeNodes[idx].IDAddress, out address))
                        {
                            trlTreeNodes.Nodes.LastNode.SetValue("TREE_NODE", address.Address + " " + address.Name);

                            if (address.UserLocked)
                            {
                                trlTreeNodes.Nodes.LastNode.Checked = true;
                                trlTreeNodes.Nodes.LastNode.SetValue("USER_LOCKED", "1");
                            }

                            // Icon indices follow imgcolConfiguration: 0 incomplete, 1 ok, 2
                            // warning. A nonzero RequireConfirmation marks the address, and a
                            // nested one (branch below) also its parent and any grandparent. A later
                            // sibling with 0 does not reset them, and among nonzero siblings the
                            // last one loaded decides.
                            if (address.RequireConfirmation > 0)
                            {
                                trlTreeNodes.Nodes.LastNode.StateImageIndex = 0;
                            }
                            else if (address.RequireConfirmation < 0)
                            {
                                trlTreeNodes.Nodes.LastNode.StateImageIndex = 2;
                            }
                            else
                            {
                                trlTreeNodes.Nodes.LastNode.StateImageIndex = 1;
                            }
                        }
                    }
                    else
                    {
                        // Same steps as the root branch, but the new node is reached through
                        // ParentNode.LastNode.
                        trlTreeNodes.AppendNode("", ParentNode);
                        ParentNode.LastNode.StateImageIndex = 1;
                        ParentNode.LastNode.Tag = TreeNodes[idx].IDAddress;

                        if (TreeNodes[idx].IDAddress < 0)
                        {
                            ParentNode.LastNode.SetValue("TREE_NODE", TreeNodes[idx].Handle.ToString() + " - " + TreeNodes[idx].NodeName);
                            LoadTree(ParentNode.LastNode, TreeNodes[idx].ID);
                        }
                        else if (Globals.BigQuery.GetAddressByID(TreeNodes[idx].IDAddress, out address))
                        {
                            ParentNode.LastNode.SetValue("TREE_NODE", address.Address + " " + address.Name);

                            if (address.UserLocked)
                            {
                                ParentNode.LastNode.Checked = true;
                                ParentNode.LastNode.SetValue("USER_LOCKED", "1");
                            }
                            // Keeps the ancestors' check state consistent as each locked or
                            // unlocked address is added, so groups load as checked, unchecked or
                            // indeterminate.
                            SetCheckedParentNodes(ParentNode.LastNode, ParentNode.LastNode.CheckState);
                            if (address.RequireConfirmation > 0)
                            {
                                ParentNode.LastNode.StateImageIndex = 0;
                                ParentNode.StateImageIndex = 0;
                                if (ParentNode.ParentNode != null)
                                    ParentNode.ParentNode.StateImageIndex = 0;
                            }
                            else if (address.RequireConfirmation < 0)
                            {
                                ParentNode.LastNode.StateImageIndex = 2;
                                ParentNode.StateImageIndex = 2;
                                if (ParentNode.ParentNode != null)
                                    ParentNode.ParentNode.StateImageIndex = 2;
                            }
                            else
                            {
                                ParentNode.LastNode.StateImageIndex = 1;
                            }
                        }
                    }
                    // Lets the wait message repaint during long loads.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // Each recursion level has its own catch, so a failure inside one group stops
                // loading only that group; the caller logs nothing and moves on to the next
                // sibling.
                Globals.BigLogger.Log(99, GetType().Name, "LoadTree", ex.Message); 
            }
        }


        /// <summary>
        /// Copies the check state and the matching USER_LOCKED value to every descendant, depth
        /// first.
        /// </summary>
        private void SetCheckedChildNodes(TreeListNode node, CheckState check)
        {
            try
            {
                // Example: checking a group with children A and B, where A has children A1 and A2,
                // sets A, A1, A2 and B to Checked with "1". Any state other than Unchecked,
                // Indeterminate included, writes "1".
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    node.Nodes[i].CheckState = check;
                    if (check == CheckState.Unchecked)
                    {
                        node.Nodes[i].SetValue("USER_LOCKED", "0");
                    }
                    else
                    {
                        node.Nodes[i].SetValue("USER_LOCKED", "1");

                    }
                    SetCheckedChildNodes(node.Nodes[i], check);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "SetCheckedChildNodes", ex.Message); 
            }
        }


        /// <summary>
        /// The parent becomes Indeterminate as soon as one sibling differs from check; otherwise it
        /// takes check itself. The recursion then compares the grandparent's children against the
        /// same check. For example, checking the last unchecked of three siblings makes the parent
        /// Checked with USER_LOCKED "1", while unchecking one of them makes it Indeterminate with
        /// USER_LOCKED "0".
        /// </summary>
        private void SetCheckedParentNodes(TreeListNode node, CheckState check)
        {
            try
            {
                // A top-level node has no parent, which ends the upward recursion.
                if (node.ParentNode != null)
                {
                    bool b = false;
                    CheckState state;
                    for (int i = 0; i < node.ParentNode.Nodes.Count; i++)
                    {
                        state = node.ParentNode.Nodes[i].CheckState;
                        if (!check.Equals(state))
                        {
                            // b starts false and the loop breaks right away, so this only ever
                            // sets b to true.
                            b = !b;
                            break;
                        }
                    }
                    node.ParentNode.CheckState = b ? CheckState.Indeterminate : check;
                    // The recursion compares each higher level against the same check value, not
                    // against the parent's new state, so an Indeterminate parent makes every
                    // ancestor above it Indeterminate too.
                    SetCheckedParentNodes(node.ParentNode, check);
                    // Indeterminate maps to "0", so a partly locked group does not get the green
                    // row highlight.
                    if (node.ParentNode.CheckState == CheckState.Checked)
                    {
                        node.ParentNode.SetValue("USER_LOCKED", "1");
                    }
                    else
                    {
                        node.ParentNode.SetValue("USER_LOCKED", "0");
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "SetCheckedParentNodes", ex.Message); 
            }
        }


        /// <summary>
        /// Raised for a checkbox toggle and wired in InitializeComponent; the text-click path in
        /// trlTreeNodes_MouseClick repeats the same steps itself.
        /// </summary>
        private void trlTreeNodes_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            try
            {
                // Focus moves to the node first so that the FocusedCell colour set below shows on
                // the node just changed.
                trlTreeNodes.FocusedNode = e.Node;

                if (e.Node.Checked)
                {
                    e.Node.SetValue("USER_LOCKED", "1");
                    // FocusedCell is a tree-wide appearance, so this colour stays on whichever
                    // cell is focused until the next toggle changes it.
                    trlTreeNodes.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                }
                else
                {
                    e.Node.SetValue("USER_LOCKED", "0");
                    trlTreeNodes.Appearance.FocusedCell.BackColor = Color.White;
                }

                // Children are updated before the upward pass. Example: checking group G whose
                // children are unchecked makes them Checked, then G's parent is recomputed from
                // G's siblings.
                SetCheckedChildNodes(e.Node, e.Node.CheckState);
                SetCheckedParentNodes(e.Node, e.Node.CheckState);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "trlTreeNodes_AfterCheckNode", ex.Message);
            }
        }


        /// <summary>
        /// Wired to MouseClick in InitializeComponent; clicks on the checkbox, indent or empty
        /// space fall outside the Cell test below and are ignored here.
        /// </summary>
        private void trlTreeNodes_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // MouseEventArgs coordinates are already relative to the tree, so they go straight
                // to the hit test.
                TreeListHitInfo hitInfoStart = trlTreeNodes.CalcHitInfo(new Point(e.X, e.Y));

                // Clicking the text cell, not only the checkbox, toggles the lock and expands the
                // node's whole subtree.
                if (hitInfoStart.HitInfoType == HitInfoType.Cell)
                {
                    // Expanding the whole subtree first lets the user see every descendant that
                    // the cascade below changes.
                    hitInfoStart.Node.ExpandAll();
                    if (hitInfoStart.Node.Checked == true)
                    {
                        hitInfoStart.Node.Checked = false;
                        hitInfoStart.Node.SetValue("USER_LOCKED", "0");
                        trlTreeNodes.Appearance.FocusedCell.BackColor = Color.White;
                    }
                    else
                    {
                        hitInfoStart.Node.Checked = true;
                        hitInfoStart.Node.SetValue("USER_LOCKED", "1");
                        trlTreeNodes.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                    }

                    SetCheckedChildNodes(hitInfoStart.Node, hitInfoStart.Node.CheckState);
                    SetCheckedParentNodes(hitInfoStart.Node, hitInfoStart.Node.CheckState);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "trlTreeNodes_MouseClick", ex.Message);
                // In debug mode the error is also shown to the user, in addition to the log entry.
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Nothing is written, so locks changed in the tree are discarded; the same button is the
        /// form's CancelButton, so Escape takes this path too.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Tag holds the IDAddress stored by LoadTree. A positive ID is one address row and gets
        /// USER_LOCKED 1 or 0 from Checked. Zero or negative marks a grouping node whose own state
        /// is not stored, only its children's.
        /// </summary>
        private void SaveAddressLocked(TreeListNode Node)
        {
            int ID;
            // LoadTree stores an int in every Tag, so TryParse normally succeeds; a node whose Tag
            // does not parse is skipped together with its subtree.
            if (int.TryParse(Node.Tag.ToString(), out ID))
            {
                if (ID > 0)
                {
                    // Issues one statement per address, built by concatenating the integer ID and
                    // the bit from GetBitFromBoolean, and passes 30 as the second argument. Only
                    // the Checked flag is read; the hidden USER_LOCKED cell is not.
                    Globals.BigQuery.ExecuteNonQueryRequest("UPDATE ADDRESSES SET USER_LOCKED=" + Conversion.GetBitFromBoolean(Node.Checked).ToString() + " WHERE ID=" + ID.ToString(), 30);
                }
                else
                {
                    for (int i = 0; i < Node.Nodes.Count; i++)
                    {
                        SaveAddressLocked(Node.Nodes[i]);
                    }
                }
            }
        }


        /// <summary>
        /// Writes the state of every address, changed or not, with one UPDATE per address, then
        /// closes.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // Only top-level nodes are visited here; grouping nodes reach their descendants
            // through SaveAddressLocked's recursion.
            for (int i = 0; i < trlTreeNodes.Nodes.Count; i++)
            {
                SaveAddressLocked(trlTreeNodes.Nodes[i]);
            }
            // The form closes after the loop without any check of the update results.
            this.Close();
        }


        /// <summary>
        /// Empty hook for derived forms, called on every language change while the form is alive.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }


        /// <summary>
        /// Public and attached in the constructor, so it also runs when the form is disposed after
        /// Close, removing the static-event reference.
        /// </summary>
        public void ETSImportAddressLock_Disposed(object sender, EventArgs e) {
			MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
		}


        /// <summary>
        /// Releases the components container, then lets the base form dispose its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Builds the controls from resources and wires the event handlers. The state-image list
        /// given to trlTreeNodes holds incomplete, ok and warning images in keys 0 to 2, matching
        /// the indices LoadTree uses.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ETSImportAddressLock));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.trlTreeNodes = new DevExpress.XtraTreeList.TreeList();
            this.imgcolConfiguration = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            this.behaviorManager1 = new DevExpress.Utils.Behaviors.BehaviorManager(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trlTreeNodes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgcolConfiguration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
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
            this.clientPanel.Controls.Add(this.trlTreeNodes);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // trlTreeNodes
            // 
            resources.ApplyResources(this.trlTreeNodes, "trlTreeNodes");
            this.trlTreeNodes.Name = "trlTreeNodes";
            this.trlTreeNodes.OptionsMenu.ShowExpandCollapseItems = false;
            this.trlTreeNodes.StateImageList = this.imgcolConfiguration;
            this.trlTreeNodes.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.trlTreeNodes_AfterCheckNode);
            this.trlTreeNodes.MouseClick += new System.Windows.Forms.MouseEventHandler(this.trlTreeNodes_MouseClick);
            // 
            // imgcolConfiguration
            // 
            this.imgcolConfiguration.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgcolConfiguration.ImageStream")));
            this.imgcolConfiguration.Images.SetKeyName(0, "ETS_Address_incomplete.png");
            this.imgcolConfiguration.Images.SetKeyName(1, "ETS_Address_ok.png");
            this.imgcolConfiguration.Images.SetKeyName(2, "ETS_Address_warning.png");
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
            // ETSImportAddressLock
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
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("ETSImportAddressLock.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ETSImportAddressLock";
            this.Ribbon = this.ribbon;
            this.RibbonVisibility = DevExpress.XtraBars.Ribbon.RibbonVisibility.Hidden;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.ImportETSAddressLock_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trlTreeNodes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgcolConfiguration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.behaviorManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}
}
