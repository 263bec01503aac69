using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace Melveto.WCS.Package
{
    partial class AddRoomArea
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRoomArea));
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
            this.ribbon.StatusBar = this.ribbonStatusBar;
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
            this.trlRoomArea.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.trlRoomArea_BeforeCheckNode);
            this.trlRoomArea.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.trlRoomArea_AfterCheckNode);
            this.trlRoomArea.MouseClick += new System.Windows.Forms.MouseEventHandler(this.trlRoomArea_MouseClick);
            // 
            // imgColAddRoomArea
            // 
            this.imgColAddRoomArea.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imgColAddRoomArea.ImageStream")));
            this.imgColAddRoomArea.Images.SetKeyName(0, "ETS_Area.png");
            this.imgColAddRoomArea.Images.SetKeyName(1, "ETS_Environment.png");
            this.imgColAddRoomArea.Images.SetKeyName(2, "ETS_Environment_CommonArea.png");
            this.imgColAddRoomArea.Images.SetKeyName(3, "ETS_Environment_Suite.png");
            this.imgColAddRoomArea.Images.SetKeyName(4, "ETS_Control_Cabinet.png");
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
            this.btnOk.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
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
            this.btnEsc.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(18)))), ((int)(((byte)(96)))));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // AddRoomArea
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
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("AddRoomArea.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddRoomArea";
            this.Ribbon = this.ribbon;
            this.RibbonVisibility = DevExpress.XtraBars.Ribbon.RibbonVisibility.Hidden;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.AddRoomArea_Load);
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

        #endregion

        /// <summary>
        /// Checks if the given environment id is the environment of one of the available templates.
        /// </summary>
        private bool EnvironmentIsTemplate(int environmentID)
        {
            return _templates.FindIndex(template => template.IdEnvironment == environmentID) != -1;
        }

        #region Templates

        /// <summary>
        /// Checks if a given node is a Template.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool NodeIsTemplate(TreeListNode node)
        {
            return node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && (EnvironmentIsTemplate(((BIG.Database.Classes.BIGEnvironmentDB)node.Tag).ID));
        }

        /// <summary>
        /// Checks if a node (or any of its children) is a Template.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="evaluateChecked"></param>
        /// <param name="evaluateUnchecked"></param>
        /// <returns></returns>
        private bool NodeContainsTemplates(TreeListNode node, bool evaluateChecked = true, bool evaluateUnchecked = false)
        {
            bool nodeHasTemplate = false;
            if (node.HasChildren)
            {
                foreach (TreeListNode childNode in node.Nodes)
                {
                    if (evaluateChecked && childNode.CheckState == CheckState.Checked || evaluateUnchecked && childNode.CheckState != CheckState.Checked)
                    {
                        nodeHasTemplate = NodeContainsTemplates(childNode, evaluateChecked, evaluateUnchecked) ? true : nodeHasTemplate;
                    }
                    if (nodeHasTemplate) return nodeHasTemplate;
                }
            }
            else if (NodeIsTemplate(node))
            {
                if (evaluateChecked && node.CheckState == CheckState.Checked)
                {
                    nodeHasTemplate = true;
                }
                else if (evaluateUnchecked && node.CheckState != CheckState.Checked)
                {
                    nodeHasTemplate = true;
                }
            }
            return nodeHasTemplate;
        }

        /// <summary>
        /// Gets the template with the said environment ID.
        /// </summary>
        /// <param name="templateEnvironmentID"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private bool GetTemplateByEnvironment(int templateEnvironmentID, out BIG.Database.Classes.BIGCustomInterfaceDB template)
        {
            template =  _templates.Find(temp => temp.IdEnvironment == templateEnvironmentID);
            return template != null;
        }

        /// <summary>
        /// Gets the template that corresponds to the environment of the node.
        /// </summary>
        /// <param name="templateNode"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private bool GetTemplateByNode(TreeListNode templateNode, out BIG.Database.Classes.BIGCustomInterfaceDB template)
        {
            template = null;
            if (templateNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
            {
                GetTemplateByEnvironment(((BIG.Database.Classes.BIGEnvironmentDB)templateNode.Tag).ID, out template);
            }
            return template != null;
        }

        #endregion

        #region Associated environments

        /// <summary>
        /// Checks if the given environment id is part of one of the available templates associated environments.
        /// </summary>
        /// <param name="environmentID"></param>
        /// <returns></returns>
        private bool EnvironmentIsAssociatedEnvironment(int environmentID)
        {
            return _templates.FindIndex(t => Regex.IsMatch(t.AssociatedRooms, String.Format(@"(^|,){0}($|,)", environmentID))) != -1;
        }

        /// <summary>
        /// Checks if a node's environment is part of one of the available templates associated environments.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool NodeIsAssociatedEnvironment(TreeListNode node)
        {
            return node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && EnvironmentIsAssociatedEnvironment(((BIG.Database.Classes.BIGEnvironmentDB)node.Tag).ID);
        }

        /// <summary>
        /// Checks if a node (or any of its children) is/are part of the templates associated environments.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="evaluateChecked"></param>
        /// <param name="evaluateUnchecked"></param>
        /// <returns></returns>
        private bool NodeContainsAssociatedEnvironment(TreeListNode node, bool evaluateChecked = true, bool evaluateUnchecked = false)
        {
            bool nodeContainsAssociatedEnvironment = false;
            if (node.HasChildren)
            {
                foreach (TreeListNode childNode in node.Nodes)
                {
                    if (evaluateChecked && childNode.CheckState == CheckState.Checked || evaluateUnchecked && childNode.CheckState != CheckState.Checked)
                    {
                        nodeContainsAssociatedEnvironment = NodeContainsAssociatedEnvironment(childNode, evaluateChecked, evaluateUnchecked) ? true : nodeContainsAssociatedEnvironment;
                    }
                    if (nodeContainsAssociatedEnvironment)
                    {
                        return true;
                    }
                }
            }
            else if (node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
            {
                if (evaluateChecked && node.CheckState == CheckState.Checked || evaluateUnchecked && node.CheckState != CheckState.Checked)
                {
                    nodeContainsAssociatedEnvironment = NodeIsAssociatedEnvironment(node);
                }
            }
            return nodeContainsAssociatedEnvironment;
        }

        /// <summary>
        /// Gets the template that possesses the environment id in it's associated environments.
        /// </summary>
        /// <param name="environmentID"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private bool GetTemplateByAssociatedEnvironment(int environmentID, out BIG.Database.Classes.BIGCustomInterfaceDB template)
        {
            template = _templates.Find(t => Regex.IsMatch(t.AssociatedRooms, String.Format(@"(^|,){0}($|,)", environmentID)));
            return template != null;
        }


        /// <summary>
        /// Gets the template that has the environment of the node in it's associated environments.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="template"></param>
        /// <returns></returns>
        private bool GetTemplateByAssociatedEnvironmentNode(TreeListNode node, out BIG.Database.Classes.BIGCustomInterfaceDB template)
        {
            template = null;
            if (node.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
            {
                GetTemplateByAssociatedEnvironment(((BIG.Database.Classes.BIGEnvironmentDB)node.Tag).ID, out template);
            }
            return template != null;
        }

        /// <summary>
        /// Gets all tree nodes that correspond to the template's associated environments.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="associatedEnvironmentsNodes"></param>
        /// <returns></returns>
        private bool GetAssociatedEnvironmentsNodesByTemplateNode(TreeListNode node, out TreeListNode[] associatedEnvironmentsNodes)
        {
            associatedEnvironmentsNodes = null;
            BIG.Database.Classes.BIGCustomInterfaceDB template;
            if (GetTemplateByNode(node, out template))
            {
                BIG.Database.Classes.BIGCustomInterfaceDB nodeTemplate = template;
                associatedEnvironmentsNodes = trlRoomArea.FindNodes(n => n.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && Regex.IsMatch(nodeTemplate.AssociatedRooms, String.Format(@"(^|,){0}($|,)", ((BIG.Database.Classes.BIGEnvironmentDB)n.Tag).ID)));
            }
            return associatedEnvironmentsNodes != null;
        }

        /// <summary>
        /// Toggles the check state of a template's associated environment based on the template's check state.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="state"></param>
        private void SetTemplateAssociatedEnvironmentsCheckState(TreeListNode node, CheckState state)
        {
            try
            {
                TreeListNode[] associatedEnvironments;
                if (GetAssociatedEnvironmentsNodesByTemplateNode(node, out associatedEnvironments))
                {
                    foreach (TreeListNode associatedEnvironment in associatedEnvironments)
                    {
                        if (associatedEnvironment.CheckState != state)
                        {
                            associatedEnvironment.CheckState = state;
                            CheckStateChanged(associatedEnvironment);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Colors

        /// <summary>
        /// Gets an environment's associated color depending on check state, template or associated environment membership.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private Color GetCustomCellColor(TreeListNode node)
        {
            if (node.CheckState == CheckState.Indeterminate || node.CheckState == CheckState.Checked)
            {
                if (_isAssociatedAreaSelection)
                {
                    if (NodeContainsTemplates(node))
                        return Color.FromArgb(255, 60, 60);
                    if (NodeContainsAssociatedEnvironment(node))
                        return Color.Yellow;
                }
                return Color.LimeGreen;

            }
            else if (_isAssociatedAreaSelection)
            {
                if (!node.HasChildren)
                {
                    if (NodeContainsTemplates(node, false, true))
                        return Color.FromArgb(255, 189, 189);
                    if (NodeContainsAssociatedEnvironment(node, false, true))
                        return Color.FromArgb(242, 219, 120);
                }
            }
            return Color.White;
        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraTreeList.TreeList trlRoomArea;
        private DevExpress.Utils.ImageCollection imgColAddRoomArea;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        private DevExpress.XtraEditors.PanelControl panelControl1;
    }
}
