/*
 * Shows a check-box tree of areas, environments and their card-reading devices, and on OK queues a
 * fresh write of every valid card code assigned to each checked device. On Load, LoadSettingsTree
 * builds the two columns and LoadTree fills the roots: LoadTreeChilds recurses through sub-areas
 * and rooms, LoadTreeChildDevices adds device leaves, and branches left empty are pruned. A check
 * change made through the check box or the state image spreads down through SetCheckedChildNodes
 * and up through SetCheckedParentNodes, and writes the hidden ACTIVE column that StyleActive uses
 * to highlight rows. btnOk_Click collects the checked device nodes with CalcCheckedNodesOperation,
 * calls RewriteCardCodesOnDevice for each one under a single request GUID, and then sends one
 * refresh notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.StyleFormatConditions;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIGServer3;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// A fixed dialog with one tree and OK/Cancel buttons. All work happens in the Load handler,
    /// the tree's check and mouse events, and the OK click.
    /// </summary>
    public class EnvironmentCardCodeDownload : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        /// <summary>
        /// Each node's Tag holds the object the node stands for: a BIGAreaDB, a BIGEnvironmentDB or
        /// a BIGDeviceDB. The group node for unassigned environments has a null Tag. Code that
        /// reads a Tag casts by the node's level, so a node must keep the right type.
        /// </summary>
        private DevExpress.XtraTreeList.TreeList trlRoomArea;
        /// <summary>
        /// State images indexed 0 to 7, in the order of the key names set in InitializeComponent.
        /// The index numbers used in LoadTree and its helpers refer to these positions.
        /// </summary>
        private DevExpress.Utils.ImageCollection imgColAddRoomArea;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.PanelControl panelControl1;

        /// <summary>
        /// Shared format condition: any row whose hidden ACTIVE value equals "1" gets the green
        /// back color, so every change of check state must also write ACTIVE.
        /// </summary>
        StyleFormatCondition StyleActive = new StyleFormatCondition();

        /// <summary>
        /// The constructor always subscribes to the language and Disposed events, even when
        /// designer setup throws, because that exception is logged and not rethrown.
        /// </summary>
        public EnvironmentCardCodeDownload()
        {
            try
            {
                this.InitializeComponent();
                // Loads the window icons from the global licence settings; a failure here is
                // logged like a designer failure.
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            }
            catch (Exception ex)
            {
                // Only the message is logged, so the form is still returned to the caller and may
                // be only partly built.
                Globals.BigLogger.Log(99, this.GetType().Name, "EnvironmentCardCodeDownload", ex.Message);
            }
            // Removed again in the Disposed handler so the language event does not keep calling
            // into a disposed form.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            this.Disposed += EnvironmentCardCodeDownload_Disposed;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent, so the tree is built each time the form is first
        /// shown, not in the constructor.
        /// </summary>
        private void EnvironmentCardCodeDownload_Load(object sender, EventArgs e)
        {
            try
            {
                // Columns must exist before LoadTree writes values into them by caption.
                LoadSettingsTree();
                LoadTree();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "EnvironmentVisibility_Load", ex.Message);
            }
        }

        /// <summary>
        /// Configures the tree as read-only apart from its check boxes, and prepares the shared
        /// highlight condition. This must run once, before any node is created.
        /// </summary>
        private void LoadSettingsTree()
        {
            try
            {
                trlRoomArea.OptionsMenu.EnableColumnMenu = false;
                trlRoomArea.OptionsMenu.EnableFooterMenu = false;
                trlRoomArea.OptionsBehavior.EnableFiltering = false;
                trlRoomArea.OptionsDragAndDrop.DragNodesMode = DragNodesMode.None;
                // The code assumes the tree starts with no columns, so the first Add is index 0
                // and the second is index 1.
                trlRoomArea.Columns.Add();
                // The caption is also the key that SetValue uses later, so it must match the text
                // produced in LoadTree and its helpers.
                trlRoomArea.Columns[0].Caption = MultiLang.ml.ml_string(567, "AREE-CAMERE");
                trlRoomArea.Columns[0].VisibleIndex = 0;
                trlRoomArea.Columns[0].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSort = false;
                trlRoomArea.Columns.Add();
                // The hidden column holds "0" or "1" as text; StyleActive.Value1 compares against
                // the string "1", so the values must stay strings.
                trlRoomArea.Columns[1].Caption = "ACTIVE";
                trlRoomArea.Columns[1].Visible = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSort = false;
                // Headers are hidden, so the caption matters only as the column key.
                trlRoomArea.OptionsView.ShowColumns = false;
                trlRoomArea.OptionsView.ShowCheckBoxes = true;
                trlRoomArea.AllowDrop = false;
                // With editing off, the check boxes and the state-image click in
                // trlRoomArea_MouseClick are the only ways a user can change the tree.
                trlRoomArea.OptionsBehavior.Editable = false;
                trlRoomArea.RowHeight = 30;
                trlRoomArea.OptionsView.ShowIndicator = false;
                StyleActive.Appearance.BackColor = Color.FromArgb(111, 223, 114);
                StyleActive.Appearance.Options.UseBackColor = true;
                // Binding to the hidden column lets the whole row be coloured while that column
                // stays invisible.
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
                // The condition is registered only after it is fully configured. It applies to
                // every row whose ACTIVE value is "1".
                trlRoomArea.FormatConditions.AddRange(new StyleFormatCondition[] { this.StyleActive });
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadSettingsTree", ex.Message);
            }
        }

        /// <summary>
        /// Builds the roots. First come areas under the default area ID, each kept only when
        /// LoadTreeChilds leaves it with children. Then comes one group node for environments
        /// without an area. Any exception ends the whole load through the catch at the end.
        /// </summary>
        private void LoadTree()
        {
            try
            {
                // Index of the next root slot. It grows only when a root is kept.
                int tNodeIndex = 0;
                List<BIGAreaDB> areaList = null;
                // The ID of a freshly constructed BIGAreaDB is what selects the areas shown as
                // root nodes.
                BIGAreaDB area = new BIGAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                // CARICAMENTO AREE (NODI-PADRE)
                Globals.BigQuery.GetChildAreasByIDArea(area.ID, out areaList, false);
                // If the lookup leaves areaList null, Count throws and the catch below ends the
                // load with an empty tree.
                for (int i = 0; i < areaList.Count; i++)
                {
                    // A parent of -1 appends a root at the end, so the new node is always at
                    // tNodeIndex.
                    trlRoomArea.AppendNode(string.Empty, -1);
                    trlRoomArea.Nodes[tNodeIndex].Tag = areaList[i];
                    // The visible column is addressed by the same translated caption used when it
                    // was created, so both places must keep the same text id and fallback.
                    trlRoomArea.Nodes[tNodeIndex].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), areaList[i].CustomAreaDescription);
                    // Image 0 is the area icon.
                    trlRoomArea.Nodes[tNodeIndex].StateImageIndex = 0;
                    trlRoomArea.Nodes[tNodeIndex].Checked = false;
                    trlRoomArea.Nodes[tNodeIndex].SetValue("ACTIVE", "0");
                    // Children are loaded before the HasChildren test, so an area is judged by
                    // what its whole subtree kept.
                    LoadTreeChilds(trlRoomArea.Nodes[tNodeIndex]);
                    // AppendNode adds at the end, so after an empty area is removed the next area
                    // lands at the same index. Example: area A kept at 0 (index becomes 1), area B
                    // removed, area C appended at 1.
                    if (!trlRoomArea.Nodes[tNodeIndex].HasChildren)
                        trlRoomArea.Nodes.Remove(trlRoomArea.Nodes[tNodeIndex]);
                    else
                        tNodeIndex += 1;
                }

                // CARICAMENTO DEGLI AMBIENTI SENZA AREA (NODI-PADRE)
                List<BIGEnvironmentDB> EnvironmentsWithoutArea = null;
                // The group node for environments without an area is added only when this lookup
                // returns true.
                if (Globals.BigQuery.GetEnvironmentsWithoutArea(false, out EnvironmentsWithoutArea))
                {
                    // The group node is not pruned: it stays even if every unassigned environment
                    // is filtered out or removed for having no devices.
                    trlRoomArea.AppendNode(string.Empty, -1);
                    // A null Tag means CalcCheckedNodesOperation skips this node and no area query
                    // runs for it.
                    trlRoomArea.Nodes[tNodeIndex].Tag = null;
                    trlRoomArea.Nodes[tNodeIndex].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), MultiLang.ml.ml_string(1225, "Ambienti non associati ad aree"));
                    trlRoomArea.Nodes[tNodeIndex].StateImageIndex = 0;
                    // Index of the next kept child under the group node.
                    int tNode2Index = 0;
                    for (int i = 0; i < EnvironmentsWithoutArea.Count; i++)
                    {
                        // Unassigned environments also exclude the virtual types, while
                        // environments inside areas skip only service departments and
                        // predispositions.
                        if ((EnvironmentsWithoutArea[i].TypeEnvironment != EnvironmentType.SERVICERDEPARTMENT) && (EnvironmentsWithoutArea[i].TypeEnvironment != EnvironmentType.PREDISPOSITION) && (EnvironmentsWithoutArea[i].TypeEnvironment != EnvironmentType.VIRTUALPREDISPOSITION) && (EnvironmentsWithoutArea[i].TypeEnvironment != EnvironmentType.VIRTUALSTANDARD))
                        {
                            // Appended at the end of the group's children, so the new node sits at
                            // tNode2Index.
                            trlRoomArea.AppendNode(string.Empty, trlRoomArea.Nodes[tNodeIndex]);
                            trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), EnvironmentsWithoutArea[i].EnvironmentDescription);
                            trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].Tag = EnvironmentsWithoutArea[i];
                            // Indices refer to imgColAddRoomArea: 1 environment, 5 common area, 7
                            // control cabinet. Other environment types keep the default state
                            // image.
                            if ((EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.Room) || (EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.SAFEBOX))
                                trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].StateImageIndex = 1;
                            else if (EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.GENERALSERVICES)
                                trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].StateImageIndex = 5;
                            else if (EnvironmentsWithoutArea[i].TypeEnvironment == EnvironmentType.etElevator)
                                trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].StateImageIndex = 7;
                            // Starts unchecked with ACTIVE "0", matching every other loaded node,
                            // so no row is highlighted on open.
                            trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].Checked = false;
                            trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].SetValue("ACTIVE", "0");
                            // Devices are added before the HasChildren test that follows.
                            LoadTreeChildDevices(trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index]);
                            // Rooms without a card reader or transponder are pruned; tNode2Index
                            // advances only for kept nodes, the same indexing rule as for the
                            // areas above.
                            if (!trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index].HasChildren)
                                trlRoomArea.Nodes[tNodeIndex].Nodes.Remove(trlRoomArea.Nodes[tNodeIndex].Nodes[tNode2Index]);
                            else
                                tNode2Index += 1;
                        }
                    }
                }
                // Every node loads unchecked, so this normally sets the focused cell to white.
                if (trlRoomArea.FocusedNode != null)
                {
                    // Sets the focused-cell color so it matches the focused node's current check
                    // state.
                    if (trlRoomArea.FocusedNode.Checked)
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                    else
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.White;
                }
            }
            catch (Exception ex)
            {
                // Nodes added before the failure stay in the tree.
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadTree", ex.Message);
            }
        }

        /// <summary>
        /// Adds only card readers and transponders, skipping the stand-alone holder device; each
        /// starts unchecked with ACTIVE "0". ParentNode.Tag must be a BIGEnvironmentDB. There is no
        /// catch here, so an exception ends the caller's try block and the remaining nodes are not
        /// loaded.
        /// </summary>
        private void LoadTreeChildDevices(TreeListNode ParentNode)
        {
            // Filled by the query. If it stays null, Count throws and the exception reaches the
            // caller's catch.
            List<BIGDeviceDB> Devices = null;
            // The cast assumes ParentNode holds an environment. Calling this on an area node or
            // the group node would throw.
            Globals.BigQuery.GetDevicesByIDEnvironment(((BIGEnvironmentDB)ParentNode.Tag).ID, out Devices);
            for (int i = 0; i < Devices.Count; i++)
            {
                // The stand-alone holder is excluded by its device ID, not by family.
                if (Devices[i].IDMelvetoDevice != Globals.IDMelvetoHolderStandAloneDevice) // Escludo holderstandalone
                {
                    if (Devices[i].DeviceFamily == DeviceFamily.CardReader || Devices[i].DeviceFamily == DeviceFamily.CardReader)
                    {
                        // AppendNode puts the device last, so LastNode is the node just added.
                        trlRoomArea.AppendNode(string.Empty, ParentNode);
                        // The text is the physical address, a space, and the custom description
                        // fetched with argument 1 and an empty fallback.
                        ParentNode.LastNode.SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), Devices[i].PhysicalAddress + " " + Devices[i].GetCustomDescription(1, string.Empty));
                        ParentNode.LastNode.Tag = Devices[i];
                        if (Devices[i].DeviceFamily == DeviceFamily.CardReader)
                        {
                            // Touch readers get image 4, other transponders 2, card readers 3.
                            if (Devices[i].IDMelvetoDevice == Globals.IDMelvetoReaderTouchDevice)
                                ParentNode.LastNode.StateImageIndex = 4;
                            else
                                ParentNode.LastNode.StateImageIndex = 2;
                        }
                        else
                            ParentNode.LastNode.StateImageIndex = 3;
                        // Written together with ACTIVE "0", so the highlight condition stays off
                        // for new device nodes.
                        ParentNode.LastNode.Checked = false;
                        ParentNode.LastNode.SetValue("ACTIVE", "0");
                    }
                }
            }
        }

        /// <summary>
        /// Recursive: sub-areas are appended before rooms, and an area survives in the tree only if
        /// some descendant room kept at least one device.
        /// </summary>
        private void LoadTreeChilds(TreeListNode ParentNode)
        {
            // A failure is logged here and is not rethrown, so the caller still runs its
            // HasChildren test on whatever was added.
            try
            {
                // Position of the next kept sub-area. Sub-areas are appended first, so indices
                // 0..n-1 are areas before any room is added.
                int tNodeIndex = 0;
                // The cast requires ParentNode.Tag to be an area; the group node for unassigned
                // environments must never reach here.
                BIGAreaDB area = (BIGAreaDB)ParentNode.Tag;
                List<BIGAreaDB> areaList = null;
                // Sub-areas come first, so they appear above the rooms of the same area.
                Globals.BigQuery.GetChildAreasByIDArea(area.ID, out areaList, false); //CARICAMENTO DEI FIGLI (NODI-AREA)
                for (int i = 0; i < areaList.Count; i++)
                {
                    // Appended at the end, and only kept areas precede it, so the new node is at
                    // tNodeIndex.
                    trlRoomArea.AppendNode(string.Empty, ParentNode);
                    ParentNode.Nodes[tNodeIndex].SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), areaList[i].CustomAreaDescription);
                    ParentNode.Nodes[tNodeIndex].Tag = areaList[i];
                    ParentNode.Nodes[tNodeIndex].StateImageIndex = 0;
                    ParentNode.Nodes[tNodeIndex].Checked = false;
                    ParentNode.Nodes[tNodeIndex].SetValue("ACTIVE", "0");
                    // Depth-first recursion: the whole subtree of the child area is built and
                    // pruned before its own emptiness is tested.
                    LoadTreeChilds(ParentNode.Nodes[tNodeIndex]);
                    // Removing the empty node frees its index for the next sibling area, so
                    // tNodeIndex stays put.
                    if (!ParentNode.Nodes[tNodeIndex].HasChildren)
                        ParentNode.Nodes.Remove(ParentNode.Nodes[tNodeIndex]);
                    else
                        tNodeIndex += 1;
                }
                // Filled by the query. A null result makes Count throw into the catch below.
                List<BIGEnvironmentDB> Environments = null;
                Globals.BigQuery.GetEnvironmentsByIDArea(area.ID, out Environments);    //CARICAMENTO AMBIENTI COLLEGATI AL PADRE (NODI-AREA)
                for (int i = 0; i < Environments.Count; i++)
                {
                    // Only service departments and predispositions are skipped here; virtual types
                    // are kept under areas.
                    if (Environments[i].TypeEnvironment != EnvironmentType.SERVICERDEPARTMENT && Environments[i].TypeEnvironment != EnvironmentType.PREDISPOSITION) //Escludo le stanze di servizi e le Predisposition

                    {
                        // Rooms are appended after all sub-areas, and LastNode always points at
                        // the room just added, so no index is needed.
                        trlRoomArea.AppendNode(string.Empty, ParentNode);
                        ParentNode.LastNode.SetValue(MultiLang.ml.ml_string(567, "AREE-CAMERE"), Environments[i].EnvironmentDescription);
                        ParentNode.LastNode.Tag = Environments[i];
                        // Rooms and safe boxes share image 1, general services use 5 and elevators
                        // 7; other types keep the node's default image.
                        if (Environments[i].TypeEnvironment == EnvironmentType.Room || Environments[i].TypeEnvironment == EnvironmentType.SAFEBOX)
                            ParentNode.LastNode.StateImageIndex = 1;
                        else if (Environments[i].TypeEnvironment == EnvironmentType.GENERALSERVICES)
                            ParentNode.LastNode.StateImageIndex = 5;
                        else if (Environments[i].TypeEnvironment == EnvironmentType.etElevator)
                            ParentNode.LastNode.StateImageIndex = 7;
                        ParentNode.LastNode.Checked = false;
                        ParentNode.LastNode.SetValue("ACTIVE", "0");
                        // Devices are loaded before the HasChildren test below.
                        LoadTreeChildDevices(ParentNode.LastNode);
                        // A room with no kept device is removed right away, so LastNode then
                        // points to the previous sibling, which is not used again.
                        if (!ParentNode.LastNode.HasChildren)
                            ParentNode.Nodes.Remove(ParentNode.LastNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the remaining children of this area are lost; siblings higher up continue
                // loading.
                Globals.BigLogger.Log(99, this.GetType().Name, "LoadTreeChilds", ex.Message);
            }
        }

        /// <summary>
        /// Depth-first, every descendant of node gets the given state. Any state other than
        /// Unchecked writes ACTIVE "1".
        /// </summary>
        private void SetCheckedChildNodes(TreeListNode node, CheckState check)
        {
            try
            {
                // A leaf has no children, so the loop ends at once.
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    // Set before recursing, so each level is updated top-down.
                    node.Nodes[i].CheckState = check;
                    if (check == CheckState.Unchecked)
                        node.Nodes[i].SetValue("ACTIVE", "0");
                    else
                        node.Nodes[i].SetValue("ACTIVE", "1");
                    // The recursion reaches every descendant, not just the direct children.
                    SetCheckedChildNodes(node.Nodes[i], check);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "SetCheckedChildNodes", ex.Message);
            }
        }

        /// <summary>
        /// Recomputes each ancestor from its children's states, walking from node's parent up to
        /// the root.
        /// </summary>
        private void SetCheckedParentNodes(TreeListNode node, CheckState check)
        {
            try
            {
                // Root nodes have no parent, which ends the recursion.
                if (node.ParentNode != null)
                {
                    // Set to true at the first sibling whose state differs from check.
                    bool b = false;
                    CheckState state;
                    // The siblings include node itself, whose state is already check, so only the
                    // other siblings can set the flag.
                    for (int i = 0; i < node.ParentNode.Nodes.Count; i++)
                    {
                        state = node.ParentNode.Nodes[i].CheckState;
                        if (!check.Equals(state))
                        {
                            b = !b;
                            break;
                        }
                    }
                    // A single sibling whose state differs from the new one makes the parent
                    // Indeterminate; otherwise the parent takes the new state. With three devices
                    // under a room and only one checked, the room becomes Indeterminate.
                    node.ParentNode.CheckState = b ? CheckState.Indeterminate : check;
                    // Recursion keeps passing the original state, so once a parent is
                    // Indeterminate it differs from that state and every ancestor above it also
                    // becomes Indeterminate.
                    SetCheckedParentNodes(node.ParentNode, check);
                    // ACTIVE is written after the ancestors are updated and is "1" only for a
                    // fully Checked parent, so Indeterminate rows are never highlighted.
                    if (node.ParentNode.CheckState == CheckState.Checked)
                        node.ParentNode.SetValue("ACTIVE", "1");
                    else
                        node.ParentNode.SetValue("ACTIVE", "0");
                }
            }
            catch (Exception ex)
            {
                // An exception stops the upward walk at the current level.
                Globals.BigLogger.Log(99, this.GetType().Name, "SetCheckedParentNodes", ex.Message);
            }
        }

        /// <summary>
        /// Raised for check-box changes; state-image clicks are handled in trlRoomArea_MouseClick,
        /// which repeats the same steps.
        /// </summary>
        private void trlRoomArea_AfterCheckNode(object sender, NodeEventArgs e)
        {
            try
            {
                // Focus follows the checked node so the FocusedCell color set below applies to it.
                trlRoomArea.FocusedNode = e.Node;
                // Checked is read after the toggle, so it holds the new state.
                if (e.Node.Checked)
                {
                    e.Node.SetValue("ACTIVE", "1");
                    trlRoomArea.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                }
                else
                {
                    e.Node.SetValue("ACTIVE", "0");
                    trlRoomArea.Appearance.FocusedCell.BackColor = Color.White;
                }
                // Descendants take the node's state first; ancestors are then recalculated from
                // sibling states.
                SetCheckedChildNodes(e.Node, e.Node.CheckState);
                SetCheckedParentNodes(e.Node, e.Node.CheckState);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "trlRoomArea_AfterCheckNode", ex.Message);
            }
        }

        /// <summary>
        /// Makes a click on a node's state image behave like a check-box toggle.
        /// </summary>
        private void trlRoomArea_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Mouse coordinates are already relative to the tree, so they go straight to the
                // hit test.
                TreeListHitInfo hitInfo = trlRoomArea.CalcHitInfo(new Point(e.X, e.Y));
                // A click on the icon toggles the node like its check box and expands its whole
                // subtree.
                if (hitInfo.HitInfoType == HitInfoType.StateImage)
                {
                    // Expanding first lets the user see the descendants that the propagation below
                    // is about to change.
                    hitInfo.Node.ExpandAll();
                    // Checked is true only for the Checked state, so an Indeterminate node is
                    // treated as unchecked and becomes Checked.
                    if (hitInfo.Node.Checked)
                    {
                        hitInfo.Node.Checked = false;
                        hitInfo.Node.SetValue("ACTIVE", "0");
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.White;
                    }
                    else
                    {
                        hitInfo.Node.Checked = true;
                        hitInfo.Node.SetValue("ACTIVE", "1");
                        trlRoomArea.Appearance.FocusedCell.BackColor = Color.LimeGreen;
                    }

                    // Propagation is called here directly, in the same order as in
                    // trlRoomArea_AfterCheckNode: children first, then parents.
                    SetCheckedChildNodes(hitInfo.Node, hitInfo.Node.CheckState);
                    SetCheckedParentNodes(hitInfo.Node, hitInfo.Node.CheckState);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "trlRoomArea_MouseClick", ex.Message);
            }
        }

        /// <summary>
        /// The same button is also the form's CancelButton, so Escape leads here too.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Queues one write per valid card assigned to any environment the device belongs to, all
        /// tagged with RequestGUID. Returns true even when no rows match; false only when an
        /// exception was logged.
        /// </summary>
        bool RewriteCardCodesOnDevice(BIGDeviceDB Device, string RequestGUID)
        {
            // Stays false unless every step up to the end of the try block completes.
            bool retVal = false;

            // Created before the try block so the finally block can close it on every path.
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader myDataReader = null;

            try
            {
                myCommand = new SqlCommand();
                myConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                // One connection is opened per device and is held until every row has been
                // written.
                myConnection.Open();

                // Only cards already written to the bus, with STATE=1 and both the card and its
                // room assignment valid, are sent again.
                myCommand.CommandText = "SELECT [ID_TIMESLOT],[CARD_NUMBER],[EXPIRATION_DATE],[ID_CUSTOMER],[CARD_ENVIRONMENT].[ID_ENVIRONMENT],[ID_CARD] " +
                                        "FROM [CARD_ENVIRONMENT] " +
                                        "INNER JOIN [CARDS] ON [CARDS].[ID]=[CARD_ENVIRONMENT].[ID_CARD] " +
                                        "INNER JOIN [ENVIRONMENT_DEVICES] ON [ENVIRONMENT_DEVICES].[ID_ENVIRONMENT]=[CARD_ENVIRONMENT].[ID_ENVIRONMENT] " +
                                        "WHERE [ID_DEVICE]=@IDDevice " +
                                        "AND [BUS_WRITTEN]=1 " +
                                        "AND [CARDS].[STATE]=1 " +
                                        "AND [CARDS].[VALID]=1 " +
                                        "AND [CARD_ENVIRONMENT].[VALID]=1;";
                // The device ID is passed as a parameter instead of being joined into the SQL
                // text.
                myCommand.Parameters.AddWithValue("@IDDevice", Device.ID);

                myDataReader = myCommand.ExecuteReader();
                // With no rows the loop is skipped and the method still returns true.
                if (myDataReader.HasRows)
                {
                    // One list, passed by ref, is shared by every write for this device.
                    List<string> FailedOperations = new List<string>();
                    while (myDataReader.Read())
                    {
                        // Defaults used when a column is null.
                        int TimeSlot = 0;
                        int IDCustomer = 0;
                        int IDCard = 0;
                        int IDEnvironment = 0;
                        UInt64 CardNumber = 0;
                        // Remains MinValue only if the departure lookup assigns it that way and
                        // EXPIRATION_DATE is null.
                        DateTime DepartureDate = DateTime.MinValue;

                        // A null column leaves its value at 0.
                        if (!DBNull.Value.Equals(myDataReader["ID_TIMESLOT"]))
                            TimeSlot = Convert.ToInt32(myDataReader["ID_TIMESLOT"]);
                        // CARD_NUMBER is read as unsigned 64-bit; a negative stored value would
                        // make Convert throw.
                        if (!DBNull.Value.Equals(myDataReader["CARD_NUMBER"]))
                            CardNumber = Convert.ToUInt64(myDataReader["CARD_NUMBER"]);
                        if (!DBNull.Value.Equals(myDataReader["ID_CUSTOMER"]))
                            IDCustomer = Convert.ToInt32(myDataReader["ID_CUSTOMER"]);
                        if (!DBNull.Value.Equals(myDataReader["ID_ENVIRONMENT"]))
                            IDEnvironment = Convert.ToInt32(myDataReader["ID_ENVIRONMENT"]);
                        if (!DBNull.Value.Equals(myDataReader["ID_ENVIRONMENT"]))
                            IDEnvironment = Convert.ToInt32(myDataReader["ID_ENVIRONMENT"]);
                        // A null ID_CARD leaves IDCard at 0, and that value is still passed to the
                        // departure lookup.
                        if (!DBNull.Value.Equals(myDataReader["ID_CARD"]))
                            IDCard = Convert.ToInt32(myDataReader["ID_CARD"]);
                        // The earliest departure for this customer, room and card is preferred. If
                        // that lookup fails or returns a date not later than the fixed threshold,
                        // a non-null EXPIRATION_DATE replaces it; otherwise the value stays as the
                        // lookup left it.
                        if (!Globals.BigQuery.GetMinDepartureDateByIDCustomerAndIDEnvironmentAndIDCard(IDCustomer, IDEnvironment, IDCard, out DepartureDate) || DepartureDate.CompareTo(new DateTime(2005, 1, 1, 12, 0, 0)) <= 0)
                        {
                            if (!DBNull.Value.Equals(myDataReader["EXPIRATION_DATE"]))
                                DepartureDate = Convert.ToDateTime(myDataReader["EXPIRATION_DATE"], BIG.Static.BIG.ITCultureInfo());
                        }

                        // DoEvents lets the window repaint during the send; the form is disabled
                        // by btnOk_Click, so queued clicks cannot start a second run.
                        Application.DoEvents();
                        // Each row queues one low-priority transponder write, tagged with the
                        // logged-in user's name and RequestGUID.
                        Globals.BigQuery.AccessControl_WriteCardToTransponder(Globals.CurrentUserLogged.Username, TimeSlot, CardNumber, DepartureDate, Device, FailedBusOperation_Priority.Low, ref FailedOperations, RequestGUID);
                        Application.DoEvents();
                    }
                }
                // Closed on the success path; the finally block repeats the close only if these
                // steps were skipped.
                myDataReader.Close();
                myConnection.Close();

                // Reached only when the query and every write complete without an exception.
                retVal = true;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "RewriteCardCodesOnDevice", ex.Message);
            }
            finally
            {
                // Closes the reader and connection also when the query or a write throws.
                if (myDataReader != null)
                    if (!myDataReader.IsClosed)
                        myDataReader.Close();
                // Always true for this local variable; the state test avoids closing a connection
                // twice.
                if (myConnection != null)
                    if (myConnection.State != ConnectionState.Closed)
                        myConnection.Close();
            }
            // btnOk_Click does not read this value, so a failure on one device does not stop the
            // others.
            return retVal;
        }

        /// <summary>
        /// Collects devices from fully Checked nodes only. The exact-type test skips area and
        /// environment nodes, and Indeterminate nodes never count.
        /// </summary>
        private class CalcCheckedNodesOperation : TreeListOperation
        {
            /// <summary>
            /// Filled during DoOperation and read afterwards, so each instance serves one
            /// collection pass.
            /// </summary>
            List<BIGDeviceDB> checkedDevices = new List<BIGDeviceDB>();
            public List<BIGDeviceDB> CheckedDevices
            {
                get
                {
                    return this.checkedDevices;
                }
            }
            /// <summary>
            /// Called by the tree's node iterator once for each node, at any depth.
            /// </summary>
            public override void Execute(TreeListNode node)
            {
                try
                {
                    // The exact type test means a subclass of BIGDeviceDB would not be collected;
                    // the null test covers the group node.
                    if (node.CheckState == CheckState.Checked && node.Tag != null && node.Tag.GetType() == typeof(BIGDeviceDB))
                        this.checkedDevices.Add((BIGDeviceDB)node.Tag);
                }
                catch (Exception ex)
                {
                    Globals.BigLogger.Log(99, this.GetType().Name, "Execute", ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends to every fully checked device. If nothing is checked, no rows are queued but the
        /// refresh is still sent.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // Shown before the tree is read, and hidden in the finally block whatever the
                // outcome.
                Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(1567, "Generazione telegrammi per invio codici tessera in corso..."), ConstantsTranslatable.MessagePleaseWait);
                // Disabled while the loops call DoEvents so no tree change or second OK click can
                // run in the middle of a send.
                this.Enabled = false;
                // A fresh operation object, so its list holds only this click's devices.
                CalcCheckedNodesOperation getCheckedNodes = new CalcCheckedNodesOperation();
                // Visits every node, including collapsed ones, so expansion state does not affect
                // which devices are sent.
                trlRoomArea.NodesIterator.DoOperation(getCheckedNodes);

                // One GUID for every device in this send ties their queued operations together.
                string RequestGUID = Guid.NewGuid().ToString();
                // Devices are handled in tree order, one at a time.
                for (int i = 0; i < getCheckedNodes.CheckedDevices.Count; i++)
                {
                    Application.DoEvents();
                    // Each device opens and closes its own database connection.
                    RewriteCardCodesOnDevice(getCheckedNodes.CheckedDevices[i], RequestGUID);
                    Application.DoEvents();
                }

                //Notifico gli altri WCS di dover rileggere la tabella FAILEDOPERATION per caricare eventuali nuove operazioni fallite
                long TimeStamp;
                // Sent once after all devices are processed, even when none were checked, so the
                // other WCS instances reload the failed-operation table including entries queued
                // here.
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_ACCESSCONTROL_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out TimeStamp, BIGServer3.Priority.prLow, "srvWCSService");

                // Re-enabled before closing so the form is not left disabled.
                this.Enabled = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "btnOk_Click", ex.Message);
                // Re-enables the form after a failure so the dialog stays usable; the finally
                // block hides the waiting message on every path.
                this.Enabled = true;
            }
            finally
            {
                // Runs on success and failure, after either Close or the logged error.
                MainForm.WCSMainForm.CloseFormWaiting();
            }
        }

        /// <summary>
        /// Empty here. It is the handler that stays attached to the language event until the form
        /// is disposed.
        /// </summary>
        protected virtual void ml_UpdateControls() { }

        /// <summary>
        /// Detaches the handler added in the constructor; it runs when the form's Disposed event
        /// fires.
        /// </summary>
        public void EnvironmentCardCodeDownload_Disposed(object sender, EventArgs e)
        { MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls; }

        /// <summary>
        /// Frees the designer components, including the image collection, then lets the base form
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

        /// <summary>
        /// Builds the controls, loads layout from resources, and wires the Load, AfterCheckNode,
        /// MouseClick and button handlers. It also attaches the image collection as the tree's
        /// state images and sets OK and Cancel as the Accept and Cancel buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnvironmentCardCodeDownload));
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
            this.trlRoomArea.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.trlRoomArea_AfterCheckNode);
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
            // EnvironmentCardCodeDownload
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
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("EnvironmentCardCodeDownload.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EnvironmentCardCodeDownload";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.EnvironmentCardCodeDownload_Load);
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
