/*
 * Lets the user load or clear the background image of a picture box, switches the form between
 * normal and template mode, and adapts one shared pair of toolbar buttons to the selected tab.
 * Template mode shows the associated-environments tab and a description field, filled from the
 * loaded interface or the environment description. The add and delete buttons are relabeled and
 * shown or hidden on each tab change, using the form's _isSuite flag. Every handler catches its
 * own exceptions and logs them instead of letting them reach the UI.
 */
using System;
using System.Drawing;
using System.Data.SqlClient;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using BIG.Database.Classes;
using DevExpress.XtraTab;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;


namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void btnLoadChangeBackGround_Click(object sender, EventArgs e)
        {
            try
            {
                BackGroundDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // The filter text comes from the language table, with the Italian image-file
                // filter as its default. FilterIndex is 1-based, so 1 selects the image-only entry
                // rather than "All files".
                BackGroundDialog.Filter = MultiLang.ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                BackGroundDialog.FilterIndex = 1;
                // Puts the process's current directory back after the dialog closes, so picking a
                // file does not change relative paths used elsewhere.
                BackGroundDialog.RestoreDirectory = true;
                if (BackGroundDialog.ShowDialog() == DialogResult.OK)
                {
                    // Clearing first means that if Image.FromFile throws on an unreadable file,
                    // the box stays empty and the error is logged.
                    pctBackGround.Image = null;
                    pctBackGround.Image = Image.FromFile(BackGroundDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void btnDeleteBackGround_Click(object sender, EventArgs e)
        {
            try
            {
                pctBackGround.Image = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.LogException(ex, GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        private void chkIsTemplate_Click(object sender, EventArgs e)
        {
            // Runs on every click, reading the checkbox state at that moment.
            ShowTemplateControls(chkIsTemplate.Checked);
        }

        private void ShowTemplateControls(bool isTemplate)
        {
            try
            {
                if (isTemplate)
                {
                    tabAssociatedEnvironments.PageVisible = true;
                    lblTemplateDescription.Visible = true;
                    txtTemplateDescription.Visible = true;
                    // Fills the description only when it is empty, so text the user already typed
                    // survives repeated toggling.
                    if (string.IsNullOrEmpty(txtTemplateDescription.Text))
                    {
                        if (!string.IsNullOrEmpty(_thisCustomInterface.TemplateDescription))
                        {
                            txtTemplateDescription.Text = _thisCustomInterface.TemplateDescription;
                        }
                        else
                        {
                            // With no stored template description and an environment called
                            // "Kitchen", the field gets "T_Kitchen".
                            txtTemplateDescription.Text = "T_" + _environmentDescription;
                        }
                    }
                }
                else
                {
                    tabAssociatedEnvironments.PageVisible = false;
                    lblTemplateDescription.Visible = false;
                    txtTemplateDescription.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void xtraTabControl1_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
        {
            try
            {
                // These tabs share one add/delete button pair, which is relabeled here rather than
                // each tab having its own buttons.
                if (e.Page == tabDatapoint || e.Page == tabThermostat || e.Page == tabDALIGateway || e.Page == tabBlindShutterActuator || e.Page == tabAssociatedEnvironments)
                {
                    btnNewGenericAnalyticDevice.Visible = !_isSuite;
                    btnDeleteGenericAnalyticDevice.Visible = !_isSuite;
                    if (e.Page == tabAssociatedEnvironments)
                    {
                        btnNewGenericAnalyticDevice.Text = MultiLang.ml.ml_string(10459, "Associa Ambienti");
                        btnDeleteGenericAnalyticDevice.Text = MultiLang.ml.ml_string(10460, "Rimuovi Ambiente");
                        // This overrides the _isSuite check above: environment association stays
                        // available even in suite mode.
                        btnNewGenericAnalyticDevice.Visible = true;
                        btnDeleteGenericAnalyticDevice.Visible = true;
                    }
                    else
                    {
                        btnNewGenericAnalyticDevice.Text = MultiLang.ml.ml_string(217, "Nuovo Oggetto");
                        btnDeleteGenericAnalyticDevice.Text = MultiLang.ml.ml_string(216, "Cancella Oggetto");
                    }
                }
                else
                {
                    // Any other tab hides both buttons, so they never act on a tab they were not
                    // labeled for.
                    btnNewGenericAnalyticDevice.Visible = false;
                    btnDeleteGenericAnalyticDevice.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
