/*
 * A dialog that lists areas and environments as a checkable tree and returns the checked
 * environments in SelectedRoomAccesses, with Result telling an OK close from an Esc close. The
 * one-argument constructor gives a plain mode seeded from the caller's list. The three-argument
 * constructor adds a template mode: it loads templates, shows more environment types, hides the
 * current environment, labels templates and their associated rooms, asks before checking them, and
 * colours cells by membership. On Load the columns are set up first and the tree is then built
 * depth-first. User checks go through ToggleCheckState, which pushes the new state down with
 * SetCheckedChildNodes and recomputes ancestors with SetCheckedParentNodes, while
 * CheckStateChanged keeps the hidden ACTIVE value and the selected list in step and, in template
 * mode, carries the state to a template's associated environments.
 */
using System;
using System.Collections.Generic;
using BIG.Static.Enum;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using DevExpress.XtraBars.Ribbon;
using MultiLang;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.StyleFormatConditions;

namespace Melveto.WCS.Package
{
    public partial class AddRoomArea : RibbonForm
    {
        /// <summary>
        /// Set to true only by the OK button and to false by Esc; it stays false if the form is
        /// closed any other way.
        /// </summary>
        public bool Result;
        /// <summary>
        /// Only the three-argument constructor sets this, which switches on template labels,
        /// prompts, colouring and the extra environment types.
        /// </summary>
        private bool _isAssociatedAreaSelection;
        /// <summary>
        /// Copy of the caller's list, used to decide which nodes start checked; the constructor
        /// then makes SelectedRoomAccesses point at this same instance, so edits to one are edits
        /// to the other.
        /// </summary>
        List<BIG.Database.Classes.BIGEnvironmentDB> _roomAccess = new List<BIG.Database.Classes.BIGEnvironmentDB>();
        /// <summary>
        /// Filled only in template mode; every template and associated-environment helper searches
        /// this list.
        /// </summary>
        private List<BIG.Database.Classes.BIGCustomInterfaceDB> _templates;
        /// <summary>
        /// Row style used only in plain mode, painting rows whose hidden ACTIVE value equals "1".
        /// </summary>
        StyleFormatCondition StyleActive = new StyleFormatCondition();
        /// <summary>
        /// The dialog's result list: CheckStateChanged adds and removes environments here as nodes
        /// change state, and OK sorts it before closing.
        /// </summary>
        public List<BIG.Database.Classes.BIGEnvironmentDB> SelectedRoomAccesses = new List<BIG.Database.Classes.BIGEnvironmentDB>();
        /// <summary>
        /// Holds environment ids as strings, so membership tests in AddEnvironmentToTree compare
        /// Environment.ID.ToString() against them.
        /// </summary>
        List<string> idEnvsInvisible = new List<string>();
        /// <summary>
        /// -1 means "not given"; LoadSettingsTree tests both ids against -1 to choose between the
        /// format-condition style and custom cell drawing.
        /// </summary>
        private int _idCustomInterface = -1;
        private int _idEnvironment = -1;

        /// <summary>
        /// Builds the form and seeds the starting selection; any exception is logged rather than
        /// thrown, so the form can still open with a partial state.
        /// </summary>
        public AddRoomArea(List<BIG.Database.Classes.BIGEnvironmentDB> RoomAccess)
        {
            try
            {
                InitializeComponent();
                //set window icon
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
                // Copies the element references into a new list, so adding or removing entries
                // here never changes the list the caller passed in.
                for (int i = 0; i < RoomAccess.Count; i++)
                {
                    _roomAccess.Add(RoomAccess[i]);
                }
                // After this assignment the field initializer's empty list is dropped and the
                // starting selection becomes the result list itself.
                SelectedRoomAccesses = _roomAccess;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            // The static LanguageChanged event would keep a reference to this form; the Disposed
            // handler added on the next line removes the subscription again.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            Disposed += AddRoomArea_Disposed;
        }

        /// <summary>
        /// Template-mode constructor: the chained constructor runs first, so the window already
        /// exists when it is enlarged here and before Load builds the tree with template
        /// information.
        /// </summary>
        public AddRoomArea(List<BIG.Database.Classes.BIGEnvironmentDB> RoomAccess, int idCustomInterface, int idEnvironment) : this(RoomAccess)
        {
            try
            {
                // Floor of 1.5 times the designer size, e.g. a width of 333 becomes floor(499.5) =
                // 499 and a height of 400 becomes 600.
                Width = (int)Math.Floor(Width * 1.5);
                Height = (int)Math.Floor(Height * 1.5);
                _isAssociatedAreaSelection = true;
                _idCustomInterface = idCustomInterface;
                _idEnvironment = idEnvironment;
                // Templates are the virtual custom interfaces other than the one being edited, so
                // the current interface never appears as its own template.
                Globals.BigQuery.GetCustomInterfacesDBByWhereClause(string.Format("CUSTOM_INTERFACE.ID != {0} AND CUSTOM_INTERFACE.VIRTUAL = 1", idCustomInterface), out _templates);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// LoadSettingsTree must run before LoadTree because nodes write their text and ACTIVE
        /// values into the two columns it creates.
        /// </summary>
        private void AddRoomArea_Load(object sender, EventArgs e)
        {
            try
            {
                LoadSettingsTree();
                LoadTree();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Builds two columns, a visible one for the description and a hidden ACTIVE one holding
        /// "1" or "0", makes the tree read-only with checkboxes, and picks how checked rows are
        /// coloured.
        /// </summary>
        private void LoadSettingsTree()
        {
            try
            {
                trlRoomArea.OptionsMenu.EnableColumnMenu = false;
                trlRoomArea.OptionsMenu.EnableFooterMenu = false;
                trlRoomArea.OptionsBehavior.EnableFiltering = false;
                trlRoomArea.OptionsDragAndDrop.DragNodesMode = DevExpress.XtraTreeList.DragNodesMode.Single;
                // The node text in AddAreaToTree and AddEnvironmentToTree is stored under this
                // same localized caption string.
                trlRoomArea.Columns.Add();
                trlRoomArea.Columns[0].Caption = ml.ml_string(567, "AREE-CAMERE");
                trlRoomArea.Columns[0].VisibleIndex = 0;
                trlRoomArea.Columns[0].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[0].OptionsColumn.AllowSort = false;
                // The hidden ACTIVE column exists only to carry "1"/"0" per node, which the
                // plain-mode format condition reads.
                trlRoomArea.Columns.Add();
                trlRoomArea.Columns[1].Caption = "ACTIVE";
                trlRoomArea.Columns[1].Visible = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowEdit = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMove = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowMoveToCustomizationForm = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSize = false;
                trlRoomArea.Columns[1].OptionsColumn.AllowSort = false;
                trlRoomArea.OptionsView.ShowColumns = false;
                trlRoomArea.OptionsView.ShowCheckBoxes = true;
                trlRoomArea.AllowDrop = false;
                trlRoomArea.OptionsBehavior.Editable = false;
                trlRoomArea.RowHeight = 30;
                trlRoomArea.OptionsView.ShowIndicator = false;
                //set appearance from WCSStyle
                trlRoomArea.Appearance.FocusedCell.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.FocusedCell.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.FocusedRow.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.FocusedRow.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.Row.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.Row.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                trlRoomArea.Appearance.HeaderPanel.ForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                trlRoomArea.Appearance.HeaderPanel.Font = global::WCS.Globals.WCSStyle.GeneralFont;
                // The choice rests on the ids rather than on _isAssociatedAreaSelection, so plain
                // mode gets a static row rule comparing ACTIVE with "1".
                if (_idCustomInterface == -1 && _idEnvironment == -1)
                {
                    StyleActive.Appearance.BackColor = Color.FromArgb(111, 223, 114);
                    StyleActive.Appearance.Options.UseBackColor = true;
                    StyleActive.Column = trlRoomArea.Columns[1];
                    StyleActive.Condition = DevExpress.XtraGrid.FormatConditionEnum.Equal;
                    StyleActive.Value1 = "1";
                    StyleActive.ApplyToRow = true;
                    trlRoomArea.FormatConditions.AddRange(new StyleFormatCondition[] { StyleActive });
                }
                else
                {
                    // Template mode repaints every cell through GetCustomCellColor, since its
                    // colours depend on template membership and not only on the check state.
                    trlRoomArea.CustomDrawNodeCell += trlRoomArea_CustomDrawNodeCell;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Builds the whole tree: root areas with their subtrees first, then environments with no
        /// area as root nodes, skipping ids in idEnvsInvisible; exceptions are logged and leave the
        /// tree partly filled.
        /// </summary>
        private void LoadTree()
        {
            try
            {
                //idEnvsInvisible is initialized to avoid a null exception right away (virtual rooms that are not visible in the compatible GUIs)
                if (Globals.InvisibleIdEnvs.Length > 0)
                {
                    // A comma-separated setting such as "12,15" becomes the list ["12", "15"].
                    idEnvsInvisible = new List<string>(Globals.InvisibleIdEnvs.Split(','));
                }
                else
                {
                    idEnvsInvisible = new List<string>();
                }
                // Hiding the environment being edited keeps it from being offered as an associated
                // area of itself.
                if (_isAssociatedAreaSelection)
                {
                    //Current environment is set as invisible
                    idEnvsInvisible.Add(_idEnvironment.ToString());
                }

                List<BIG.Database.Classes.BIGAreaDB> areas = null;
                // Parent id -1 asks for top-level areas; each AddAreaToTree call recursively fills
                // and prunes its own subtree.
                if (Globals.BigQuery.GetChildAreasByIDArea(-1, out areas, false))
                {
                    foreach (BIG.Database.Classes.BIGAreaDB area in areas)
                    {
                        AddAreaToTree(area);
                    }
                }

                List<BIG.Database.Classes.BIGEnvironmentDB> masterEnvironments = null;
                // Environments without an area are appended at the root with no parent, so no
                // parent check state has to be recomputed for them.
                if (Globals.BigQuery.GetEnvironmentsWithoutArea(false, out masterEnvironments))
                {
                    foreach (BIG.Database.Classes.BIGEnvironmentDB environment in masterEnvironments)
                    {
                        AddEnvironmentToTree(environment);
                    }
                }
                // Gives the focused cell the same green or white that ToggleCheckState later uses,
                // so the focused row looks right before the first click.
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
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Expects ParentNode.Tag to be the area; child areas are added before that area's own
        /// environments, and each child area recurses through AddAreaToTree, making the build
        /// depth-first.
        /// </summary>
        private void LoadTreeChilds(TreeListNode ParentNode)
        {
            try
            {
                BIG.Database.Classes.BIGAreaDB Area = (BIG.Database.Classes.BIGAreaDB)ParentNode.Tag;
                List<BIG.Database.Classes.BIGAreaDB> childAreas = null;
                if (Globals.BigQuery.GetChildAreasByIDArea(Area.ID, out childAreas, false))
                {
                    foreach (BIG.Database.Classes.BIGAreaDB area in childAreas)
                    {
                        AddAreaToTree(area, ParentNode);
                    }
                }

                List<BIG.Database.Classes.BIGEnvironmentDB> environments = null;
                if (Globals.BigQuery.GetEnvironmentsByIDArea(Area.ID, out environments))
                {
                    foreach (BIG.Database.Classes.BIGEnvironmentDB environment in environments)
                    {
                        AddEnvironmentToTree(environment, ParentNode);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Appends the area node, fills it through LoadTreeChilds, and removes it again when
        /// nothing was added beneath it; it returns true only in that removed case, and the shown
        /// callers ignore the value.
        /// </summary>
        private bool AddAreaToTree(BIG.Database.Classes.BIGAreaDB Area, TreeListNode ParentNode = null)
        {
            TreeListNode NewNode = null;
            try
            {
                if (ParentNode == null)
                {
                    // A root node is appended with parent -1, while a child is appended under
                    // ParentNode with the area as its tag object.
                    NewNode = trlRoomArea.AppendNode("", -1);
                }
                else
                {
                    NewNode = trlRoomArea.AppendNode("", ParentNode, Area);
                }
                NewNode.Tag = Area;
                NewNode.SetValue(ml.ml_string(567, "AREE-CAMERE"), Area.CustomAreaDescription);
                NewNode.StateImageIndex = 0;
                // Children are loaded after Tag is set because LoadTreeChilds reads the area back
                // from the node's Tag.
                LoadTreeChilds(NewNode);
                // An area with no visible environments or surviving sub-areas would only add an
                // empty, checkable branch.
                if (!NewNode.HasChildren)
                {
                    trlRoomArea.Nodes.Remove(NewNode);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Adds one environment node if its id is not hidden and its type is allowed, labels it,
        /// picks its icon, sets its starting check from _roomAccess and recomputes the parent's
        /// state; it returns true only when a node was added.
        /// </summary>
        private bool AddEnvironmentToTree(BIG.Database.Classes.BIGEnvironmentDB Environment, TreeListNode ParentNode = null)
        {
            TreeListNode NewNode = null;
            try
            {
                // Exclude the current environment, shared area and invisible environments
                if (!idEnvsInvisible.Contains(Environment.ID.ToString()))
                {
                    // Rooms and common areas are shown in both modes; technical areas and suites
                    // only in template mode.
                    if (Environment.TypeEnvironment == EnvironmentType.CommonArea || Environment.TypeEnvironment == EnvironmentType.Room
                        || (_isAssociatedAreaSelection && (Environment.TypeEnvironment == EnvironmentType.TechnicalArea || Environment.TypeEnvironment == EnvironmentType.Suite)))
                    {
                        bool HasDevice = true;
                        string SearchFilter = string.Format(@"
                            [DEVICES].[ID] IN (
                                SELECT ID_DEVICE 
                                FROM ENVIRONMENT_DEVICES WHERE 
                                ID_ENVIRONMENT = {0}
                            )", Environment.ID);
                        //KNX Check
                        List<BIG.Database.Classes.BIGDeviceDB> AllDevice = null;
                        if (Globals.BigQuery.GetDevicesByManufacturerSystemAndWhere(BIG.Static.Enum.ManufacturerSystem.KNX, SearchFilter, out AllDevice))
                        {
                            HasDevice = true;
                        }
                        //END KNX Check

                        if (HasDevice)
                        {
                            if (ParentNode == null)
                            {
                                NewNode = trlRoomArea.AppendNode("", -1);
                            }
                            else
                            {
                                NewNode = trlRoomArea.AppendNode("", ParentNode, Environment);
                            }
                            // In template mode the label names the template this environment is,
                            // or else the template it is associated with; the template test comes
                            // first, so an environment that is both shows only the first note.
                            string environmentDescription = Environment.EnvironmentDescription;
                            if (_isAssociatedAreaSelection)
                            {
                                BIG.Database.Classes.BIGCustomInterfaceDB Template;
                                if (GetTemplateByEnvironment(Environment.ID, out Template))
                                {
                                    environmentDescription += " (" + ml.ml_string(10455, "È il Template") + " " + Template.TemplateDescription + ")";
                                }
                                else if (GetTemplateByAssociatedEnvironment(Environment.ID, out Template))
                                {
                                    // AssociatedRooms is matched as a comma-separated id list with
                                    // the pattern (^|,)id($|,), so id 5 matches "3,5,8" and "5"
                                    // but not "15" or "3,51".
                                    environmentDescription += " (" + ml.ml_string(10456, "È associato al template") + " " + Template.TemplateDescription + ")";
                                }
                            }
                            NewNode.SetValue(ml.ml_string(567, "AREE-CAMERE"), environmentDescription);
                            NewNode.Tag = Environment;

                            // These indexes select the icons in the designer's image collection: 1
                            // environment, 2 common area, 3 suite and 4 control cabinet for
                            // technical areas; areas use 0.
                            if (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Room)
                            {
                                NewNode.StateImageIndex = 1;
                            }
                            else if (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.CommonArea)
                            {
                                NewNode.StateImageIndex = 2;
                            }
                            else if (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.TechnicalArea)
                            {
                                NewNode.StateImageIndex = 4;
                            }
                            else if (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite)
                            {
                                NewNode.StateImageIndex = 3;
                            }

                            // The starting check comes from matching ids in the caller's list; the
                            // environment is already in SelectedRoomAccesses, so this path sets
                            // ACTIVE directly instead of going through CheckStateChanged.
                            if (_roomAccess.FindIndex(env => env.ID == Environment.ID) > -1)
                            {
                                NewNode.Checked = true;
                                NewNode.SetValue("ACTIVE", "1");
                            }
                            else
                            {
                                NewNode.Checked = false;
                                NewNode.SetValue("ACTIVE", "0");
                            }

                            // As each environment arrives its parent area is recounted, so an area
                            // ends up Checked, Indeterminate or Unchecked to match its children
                            // once loading ends.
                            SetCheckedChildNodes(NewNode, true, true);
                            if (ParentNode != null)
                            {
                                SetCheckedParentNodes(NewNode);
                            }
                            return true;
                        }
                    }
                }
            }
            
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
            return false;
        }

        /// <summary>
        /// Pairs with the subscription in the first constructor so the static language event no
        /// longer reaches a disposed form.
        /// </summary>
        public void AddRoomArea_Disposed(object sender, EventArgs e)
        {
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>
        /// ToggleCheckState performs the whole transition, prompts included, and the resulting
        /// state is handed back to the tree list so that its own toggle does not override it.
        /// </summary>
        private void trlRoomArea_BeforeCheckNode(object sender, DevExpress.XtraTreeList.CheckNodeEventArgs e)
        {
            ToggleCheckState(e.Node);
            e.State = e.Node.CheckState;
        }

        /// <summary>
        /// Focusing the node just changed makes the focused-cell colour set in ToggleCheckState
        /// apply to that row.
        /// </summary>
        private void trlRoomArea_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            try         
            {
                trlRoomArea.FocusedNode = e.Node;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// A click on a row indicator expands the whole subtree and toggles the node through the
        /// same path as a checkbox click.
        /// </summary>
        private void trlRoomArea_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                DevExpress.XtraTreeList.TreeListHitInfo hitInfo = trlRoomArea.CalcHitInfo(new System.Drawing.Point(e.X, e.Y));
                if (hitInfo.Node != null)
                {
                    if (hitInfo.HitInfoType == DevExpress.XtraTreeList.HitInfoType.RowIndicator)
                    {
                        hitInfo.Node.ExpandAll();
                        ToggleCheckState(hitInfo.Node);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        
        /// <summary>
        /// Clearing SelectedRoomAccesses also clears _roomAccess, since both fields hold the same
        /// list, so the caller reads an empty selection after Esc.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            SelectedRoomAccesses.Clear();
            Result = false;
            Close();
        }

        /// <summary>
        /// The list is sorted in place by NRoom in ascending order before the caller reads it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            Result = true;
            SelectedRoomAccesses.Sort((envA, envB) => { return envA.NRoom.CompareTo(envB.NRoom); });
            Close();
        }

        /// <summary>
        /// Checked becomes Unchecked; Unchecked and Indeterminate both become Checked. In template
        /// mode checking may first ask whether to include templates and environments already
        /// associated with other templates. Cancel, or No on a single template node, sets the node
        /// back to Unchecked and returns before anything is propagated to children or parents. A
        /// Cancel to the second question also unchecks the children, which a Yes to the first one
        /// may have checked, and recounts the parents.
        /// </summary>
        private void ToggleCheckState(TreeListNode node)
        {
            try
            {
                // Both flags start true, so in plain mode, or when no prompt is shown, the final
                // propagation copies the state to every child.
                bool checkTemplates = true;
                bool checkAssociatedEnvironments = true;

                switch (node.CheckState)
                {
                    case CheckState.Checked:
                        // Unchecking never prompts; the state is pushed down and up by the common
                        // steps after the switch.
                        node.CheckState = CheckState.Unchecked;
                        break;
                    case CheckState.Unchecked:
                        node.CheckState = CheckState.Checked;
                        if (_isAssociatedAreaSelection)
                        {
                            if (node.HasChildren)
                            {
                                // Looks only through children that are not Checked, reporting true
                                // when one of those leaves is a template; e.g. an area with
                                // unchecked template env 5 and checked env 7 asks the question.
                                if (NodeContainsTemplates(node, false, true))
                                {
                                    DialogResult result = MessageBox.Show(ml.ml_string(10508, "L'area selezionata contiene uno o più Template, associare loro e tutti i loro ambienti associati a questo Template?"), ml.ml_string(10509, "Associazione Template"), MessageBoxButtons.YesNoCancel);
                                    switch (result)
                                    {
                                        case DialogResult.Yes:
                                            checkTemplates = true;
                                            // On Yes, templates below are checked right away while
                                            // associated environments are skipped, so the next
                                            // question can still find unchecked associated
                                            // environments.
                                            SetCheckedChildNodes(node, checkTemplates, false);
                                            break;
                                        case DialogResult.No: 
                                            checkTemplates = false;
                                            break;
                                        // Children are untouched at this point, so restoring the
                                        // node itself is enough.
                                        case DialogResult.Cancel:
                                            node.CheckState = CheckState.Unchecked;
                                            return;
                                    }
                                }
                                //Ask if associated environments should also be checked
                                if (NodeContainsAssociatedEnvironment(node, false, true))
                                {
                                    // Evaluated after any Yes above, so it only asks about
                                    // associated environments that are still unchecked.
                                    DialogResult result = MessageBox.Show(ml.ml_string(10510, "L'area associata contiene uno o più ambienti associati ad altri Template. \nVuoi associare tutti gli ambienti selezionati al Template corrente?"), ml.ml_string(10511, "Associazione ambienti già associati"), MessageBoxButtons.YesNoCancel);
                                    switch (result)
                                    {
                                        case DialogResult.Yes:
                                            checkAssociatedEnvironments = true;
                                            break;
                                        case DialogResult.No:
                                            checkAssociatedEnvironments = false;
                                            break;
                                        // A Yes to the first question may already have checked
                                        // children, so they are unchecked again and the ancestors
                                        // recounted.
                                        case DialogResult.Cancel:
                                            node.CheckState = CheckState.Unchecked;
                                            SetCheckedChildNodes(node);
                                            SetCheckedParentNodes(node);
                                            return;
                                    }
                                }
                            }
                            else
                            {
                                //If Template is represented by a single unchecked node, ask if it should me checked along with all of it's associated environments
                                if (NodeContainsTemplates(node, true, false))
                                {
                                    // For a leaf, the just-set Checked state makes this test true
                                    // exactly when the node is a template; on Yes,
                                    // CheckStateChanged later checks its associated environments.
                                    DialogResult result = MessageBox.Show(ml.ml_string(10512, "L'ambiente selezionato è un Template. \r\nVuoi associare lui e tutti gli ambienti ad esso associati al Template corrente?"), ml.ml_string(10509, "Associazione Template"), MessageBoxButtons.YesNo);
                                    if (result == DialogResult.No)
                                    {
                                        node.CheckState = CheckState.Unchecked;
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    // Indeterminate is treated the same as Unchecked: the node becomes Checked and
                    // the same template prompts apply.
                    case CheckState.Indeterminate:
                        node.CheckState = CheckState.Checked;
                        if (_isAssociatedAreaSelection)
                        {
                            if (node.HasChildren)
                            {
                                if (NodeContainsTemplates(node, false, true))
                                {
                                    DialogResult result = MessageBox.Show(ml.ml_string(10508, "L'area selezionata contiene uno o più Template, associare loro e tutti i loro ambienti associati a questo Template?"), ml.ml_string(10509, "Associazione Template"), MessageBoxButtons.YesNoCancel);
                                    switch (result)
                                    {
                                        case DialogResult.Yes:
                                            checkTemplates = true;
                                            SetCheckedChildNodes(node, checkTemplates, false);
                                            break;
                                        case DialogResult.No:
                                            checkTemplates = false;
                                            break;
                                        case DialogResult.Cancel:
                                            node.CheckState = CheckState.Unchecked;
                                            return;
                                    }
                                }
                                //Ask if associated environments should also be checked
                                if (NodeContainsAssociatedEnvironment(node, false, true))
                                {
                                    DialogResult result = MessageBox.Show(ml.ml_string(10510, "L'area associata contiene uno o più ambienti associati ad altri Template. \nVuoi associare tutti gli ambienti selezionati al Template corrente?"), ml.ml_string(10511, "Associazione ambienti già associati"), MessageBoxButtons.YesNoCancel);
                                    switch (result)
                                    {
                                        case DialogResult.Yes:
                                            checkAssociatedEnvironments = true;
                                            break;
                                        case DialogResult.No:
                                            checkAssociatedEnvironments = false;
                                            break;
                                        case DialogResult.Cancel:
                                            node.CheckState = CheckState.Unchecked;
                                            SetCheckedChildNodes(node);
                                            SetCheckedParentNodes(node);
                                            return;
                                    }
                                }
                            }
                            else
                            {
                                //If Template is represented by a single unchecked node, ask if it should me checked along with all of it's associated environments
                                if (NodeContainsTemplates(node, true, false))
                                {
                                    DialogResult result = MessageBox.Show(ml.ml_string(10512, "L'ambiente selezionato è un Template. \r\nVuoi associare lui e tutti gli ambienti ad esso associati al Template corrente?"), ml.ml_string(10509, "Associazione Template"), MessageBoxButtons.YesNo);
                                    if (result == DialogResult.No)
                                    {
                                        node.CheckState = CheckState.Unchecked;
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                }

                // The clicked node's own change goes through CheckStateChanged first, which
                // updates ACTIVE and the selection and, in template mode, its associated
                // environments.
                CheckStateChanged(node);
                if (node.Checked)
                {
                    // Gives the focused cell a colour matching its new state; AfterCheckNode then
                    // moves the focus to this node.
                    trlRoomArea.Appearance.FocusedCell.BackColor = Color.Lime;
                }

                else
                {
                    trlRoomArea.Appearance.FocusedCell.BackColor = Color.White;
                }
                // Children follow the node, skipping templates or associated environments the user
                // declined, and the ancestors are then recounted from the result.
                SetCheckedChildNodes(node, checkTemplates, checkAssociatedEnvironments);
                SetCheckedParentNodes(node);

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Syncs one node's side effects with its current check state: the ACTIVE value, membership
        /// of its environment in SelectedRoomAccesses, and in template mode the check state of the
        /// environments associated with it when the node is a template.
        /// </summary>
        private void CheckStateChanged(TreeListNode node)
        {
            try
            {
                if (node.Checked)
                {
                    if (_isAssociatedAreaSelection)
                    {
                        // Each associated node is changed only when its state differs, which ends
                        // cascades: if template A lists B and template B lists A, checking A
                        // checks B, and B's cascade finds A already Checked and stops.
                        SetTemplateAssociatedEnvironmentsCheckState(node, CheckState.Checked);
                    }
                    node.SetValue("ACTIVE", "1");
                    if (node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                    {
                        // Adding only when no entry with the same ID exists keeps repeated checks
                        // of a node from duplicating it in the result.
                        if (SelectedRoomAccesses.FindIndex(env => env.ID == ((BIG.Database.Classes.BIGEnvironmentDB)node.Tag).ID) == -1)
                        {
                            SelectedRoomAccesses.Add(((BIG.Database.Classes.BIGEnvironmentDB)node.Tag));
                        }
                    }
                }
                else
                {
                    if (_isAssociatedAreaSelection)
                    {
                        SetTemplateAssociatedEnvironmentsCheckState(node, CheckState.Unchecked);
                    }
                    node.SetValue("ACTIVE", "0");
                    if (node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                    {
                        // Because adding avoids duplicates by ID, removing the first entry with a
                        // matching ID removes it from the result.
                        int idxRemove = SelectedRoomAccesses.FindIndex(env => env.ID == ((BIG.Database.Classes.BIGEnvironmentDB)node.Tag).ID);
                        if (idxRemove > -1)
                        {
                            SelectedRoomAccesses.RemoveAt(idxRemove);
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
        /// Registered only in template mode; the colour is recomputed from the node's check state
        /// and its template membership each time a cell is painted.
        /// </summary>
        private void trlRoomArea_CustomDrawNodeCell(object sender, DevExpress.XtraTreeList.CustomDrawNodeCellEventArgs e)
        {
            e.Appearance.BackColor = GetCustomCellColor(e.Node);
        }

        /// <summary>
        /// Copies the node's state to each differing child and recurses into it; a skipped template
        /// or associated child keeps its state and its subtree is not visited.
        /// </summary>
        private void SetCheckedChildNodes(TreeListNode node, bool checkTemplates = true, bool checkAssociatedEnvironments = true)
        {
            try
            {
                CheckState check = node.CheckState;
                foreach (TreeListNode childNode in node.Nodes)
                {
                    if (childNode.CheckState != check)
                    {
                        // With checkTemplates false a template child is left alone; with
                        // checkAssociatedEnvironments false the same holds for an associated
                        // environment.
                        if (checkTemplates || !NodeIsTemplate(childNode))
                        {
                            if (checkAssociatedEnvironments || !NodeIsAssociatedEnvironment(childNode))
                            {
                                childNode.CheckState = check;
                                CheckStateChanged(childNode);
                                // Recursion happens only for children that changed, so a subtree
                                // already in the right state is not walked again.
                                SetCheckedChildNodes(childNode, checkTemplates, checkAssociatedEnvironments);
                            }
                        }
                    }
                }
                if (!checkTemplates || !checkAssociatedEnvironments)
                {
                    //If the child node structure contained a tempalte or an associated environment without calling SetCheckedChildNodes() (as in they weren't checked), 
                    //then the parent node was wrongly checked, so a check is needed to set the parent to indeterminate if necessary.
                    if (node.HasChildren)
                    {
                        // Recounting from the first child recomputes this node's own state; e.g. a
                        // Checked area whose template child was skipped and stayed Unchecked, next
                        // to a Checked sibling, becomes Indeterminate.
                        SetCheckedParentNodes(node.Nodes[0]);
                    }    
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Recomputes the parent's state from all of its children and walks upward, calling
        /// CheckStateChanged on each ancestor whose state actually changes.
        /// </summary>
        private void SetCheckedParentNodes(TreeListNode node)
        {
            try
            {
                if (node.ParentNode != null)
                {
                    Boolean checkedNodesExists = false;
                    Boolean uncheckedNodesExists = false;
                    CheckState check = node.ParentNode.CheckState;
                    foreach (TreeListNode childNode in node.ParentNode.Nodes)
                    {
                        // An Indeterminate child counts on the checked side; the loop stops early
                        // once both kinds have been seen.
                        if (childNode.CheckState != CheckState.Unchecked)
                        {
                            checkedNodesExists = true;
                        }
                        else
                        {
                            uncheckedNodesExists = true;
                        }
                        if (checkedNodesExists && uncheckedNodesExists)
                        {
                            break;
                        }
                    }
                    // Children [Unchecked, Unchecked] give Unchecked, [Checked, Unchecked] give
                    // Indeterminate, and any set with no Unchecked child gives Checked.
                    if (!checkedNodesExists && uncheckedNodesExists)
                    {
                        node.ParentNode.CheckState = CheckState.Unchecked;
                    }
                    else if (checkedNodesExists && uncheckedNodesExists)
                    {
                        node.ParentNode.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        node.ParentNode.CheckState = CheckState.Checked;
                    }

                    // The climb stops at the first ancestor whose state stays the same, since the
                    // levels above it cannot change either.
                    if (check != node.ParentNode.CheckState)
                    {
                        CheckStateChanged(node.ParentNode);
                        SetCheckedParentNodes(node.ParentNode);
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Runs on each language change while the form is alive; here it does nothing and is
        /// virtual so a derived form can refresh its texts.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }
    }
}
