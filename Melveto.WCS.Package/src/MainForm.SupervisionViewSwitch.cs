/*
 * Switches the supervision area of the main form between three modes (normal browsing, dragging
 * stateboxes with the form designer, and picking template functions) by toggling button panels,
 * enabling or disabling buttons and setting the group caption. The one method reads both the view
 * being left (_currentView) and the view being entered, so it can undo what the previous mode set
 * up. Any exception is logged rather than propagated.
 */
using BIG.Database.Classes;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Greatis.FormDesigner;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraTab;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using DevExpress.Skins;
using DevExpress.LookAndFeel;
using static System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
	{
        #region Private members

        /// <summary>
        /// _currentView still holds the previous view until the end of the try block, which lets
        /// the Base case tear down that view's state before the new view is recorded.
        /// </summary>
        private void ChangeSupervisionView(SupervisionView nextView)
        {
            try
            {
                switch(nextView)
                {
                    case SupervisionView.Base:
                        {
                            // The caption falls back from the environment's custom description, to
                            // the interface name, to "Undefined".
                            grpVistaDettaglioCamera.Text = _currentEnvironment?.CustomDescription ?? _currentCustomInterface?.Name ?? "Undefined";

                            pnButtonsSupervision.Visible = true;
                            pnButtonsAssociatedEnvironment.Visible = false;
                            pnButtonsSaveCancel.Visible = false;

                            btnMoveStateboxes.Enabled = true;
                            btnDatapointConfiguration.Enabled = true;
                            btnReloadFromETSConfiguration.Enabled = true;

                            // Function selection starts disabled with a tooltip; the block below
                            // re-enables it only for a virtual custom interface.
                            btnSelectFunctions.Enabled = false;
                            btnSelectFunctions.ToolTip = "This environment is not a _template";

                            btnNextView.Enabled = true;
                            btnPrevView.Enabled = true;
                            btnRoomList.Enabled = true;

                            if (_currentCustomInterface != null)
                            {
                                if (_currentCustomInterface.Virtual)
                                {
                                    btnSelectFunctions.Enabled = true;
                                    btnSelectFunctions.ToolTip = "";
                                }
                                else if (!_currentCustomInterface.Virtual && (_template != null))
                                {
                                    // A non-virtual interface with a _template set swaps the
                                    // supervision buttons for the associated-environment buttons.
                                    pnButtonsSupervision.Visible = false;
                                    pnButtonsAssociatedEnvironment.Visible = true;
                                }
                            }

                            // Leaving DefineTemplateFunctions disposes the labels that
                            // CreateFunctionLabels added, and leaving MoveStateboxes turns the
                            // designer back off.
                            if (_currentView == SupervisionView.DefineTemplateFunctions)
                            {
                                DisposeFunctionLabels();
                            }
                            else if (_currentView == SupervisionView.MoveStateboxes &&
                                designer1.Active)
                            {
                                designer1.Active = false;
                            }
                        }
                        break;
                    case SupervisionView.MoveStateboxes:
                        {
                            // Activating the designer makes the stateboxes draggable; only the
                            // Base case deactivates it.
                            designer1.Active = true;

                            btnSaveSupervisionChanges.Text = ConstantsTranslatable.BtnMoveSaveTextSave;
                            // The icon is loaded from an Icons folder under the startup path, and
                            // a load error is caught by the handler below.
                            btnSaveSupervisionChanges.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Save_Device.png"));

                            pnButtonsSupervision.Visible = false;
                            pnButtonsSaveCancel.Visible = true;
                            pnButtonsAssociatedEnvironment.Visible = false;

                            btnNextView.Enabled = false;
                            btnPrevView.Enabled = false;
                            btnRoomList.Enabled = false;
                        }
                        break;
                    case SupervisionView.DefineTemplateFunctions:
                        {
                            string temp = _currentEnvironment?.CustomDescription ?? _currentCustomInterface?.Name ?? "Undefined";

                            // For example, description "Room 1" and template description
                            // "Standard" give the caption "Room 1 (Standard)".
                            grpVistaDettaglioCamera.Text = temp + " (" + _currentCustomInterface.TemplateDescription + ")";

                            btnSaveSupervisionChanges.Text = ConstantsTranslatable.BtnSelectFunctionTextSave;
                            btnSaveSupervisionChanges.Image = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Save_Template_Funtion_Definition.png"));

                            pnButtonsSupervision.Visible = false;
                            pnButtonsSaveCancel.Visible = true;
                            pnButtonsAssociatedEnvironment.Visible = false;

                            // Navigation stays disabled so the user must save or cancel before
                            // moving to another view.
                            btnPrevView.Enabled = false;
                            btnNextView.Enabled = false;
                            btnRoomList.Enabled = false;

                            // The labels created here remain until the view changes back to Base.
                            CreateFunctionLabels();
                        }
                        break;
                }

                // This is reached only if the case finished without throwing. On an exception,
                // controls already changed stay changed, but _currentView keeps the old value.
                _currentView = nextView;
            }
            catch (Exception ex)
            {
                // The null-conditional call skips logging when no logger is set, and the exception
                // is not rethrown.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        #endregion
    }
}
