/*
 * Keeps the loaded customer record in step with the contact editors and drives the planner and
 * event-list controls. Each field's Leave handler copies the editor text into CustomerLoaded and
 * saves it through SaveCustomerStaffDetails when the record has a positive ID. It then warns and
 * refocuses the surname editor if the visible one is empty. _anotherFunctionRun is raised only
 * around that refocus, so handlers fired by the focus move skip the warning, and the photo handler
 * skips its save. Other handlers rebuild the optional planner columns and persist their order,
 * keep groups of toggle buttons mutually exclusive, load event lists, and reload working hours
 * after room settings change.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIGServer3;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        private void txtMobilePhone_Leave(object sender, EventArgs e)
        {
            try
            {
                // The caption of ddbMobilePhone chooses which of the three mobile numbers receives
                // the text. A caption matching none of the constants stores nothing, yet the save
                // and the surname check below still run.
                if (ddbMobilePhone.Text == ConstantsTranslatable.BtnMobilePhone)
                    CustomerLoaded.Mobile = txtMobilePhone.Text;
                else if (ddbMobilePhone.Text == ConstantsTranslatable.BtnMobilePhonePersonal)
                    CustomerLoaded.MobilePersonal = txtMobilePhone.Text;
                else if (ddbMobilePhone.Text == ConstantsTranslatable.BtnMobilePhoneOffice)
                    CustomerLoaded.MobileWork = txtMobilePhone.Text;

                // A positive ID marks a customer that is already stored. For any other ID the
                // value stays only in CustomerLoaded here.
                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    // Only the visible surname editor counts: lueSurname when it is shown,
                    // txtSurname otherwise. If both are hidden, no warning appears.
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        // Raised before focus moves, so any Leave handler fired by this focus
                        // change finds the flag set and does not show the same warning again.
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            // Focus is taken first and the popup is closed afterwards, so the
                            // editor ends up focused with no list open.
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        // Lowered again once focus has moved, so the next field the user leaves is
                        // checked as usual.
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one inside SaveCustomerStaffDetails, is logged and
                // swallowed. The null-conditional call skips logging when no logger is set, and
                // the user sees nothing either way.
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Unlike the mobile and email handlers, the three captions are tested with separate ifs.
        /// At most one matches unless two captions share the same text, in which case each matching
        /// property receives the value.
        /// </summary>
        private void txtFax_Leave(object sender, EventArgs e)
        {
            try
            {
                if (ddbFax.Text == ConstantsTranslatable.BtnFax)
                    CustomerLoaded.Fax = txtFax.Text;

                if (ddbFax.Text == ConstantsTranslatable.BtnFaxPersonal)
                    CustomerLoaded.FaxPersonal = txtFax.Text;

                if (ddbFax.Text == ConstantsTranslatable.BtnFaxOffice)
                    CustomerLoaded.FaxWork = txtFax.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                // Same surname check and focus guard as in the mobile phone handler.
                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// The second email option, BtnEmail2, is stored as EmailPersonal. Any other caption leaves
        /// the customer's email properties unchanged.
        /// </summary>
        private void txtEmail_Leave(object sender, EventArgs e)
        {
            try
            {
                if (ddbEmail.Text == ConstantsTranslatable.BtnEmail)
                    CustomerLoaded.Email = txtEmail.Text;
                else if (ddbEmail.Text == ConstantsTranslatable.BtnEmail2)
                    CustomerLoaded.EmailPersonal = txtEmail.Text;
                else if (ddbEmail.Text == ConstantsTranslatable.BtnEmailOffice)
                    CustomerLoaded.EmailWork = txtEmail.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// One box holds either the fiscal code or the VAT number, depending on the ddbVatFiscal
        /// caption. Switching the caption does not copy the text between the two properties here.
        /// </summary>
        private void txtVatFiscal_Leave(object sender, EventArgs e)
        {
            try
            {
                if (ddbVatFiscal.Text == ConstantsTranslatable.BtnFiscal)
                    CustomerLoaded.Fiscal = txtVatFiscal.Text;
                else if (ddbVatFiscal.Text == ConstantsTranslatable.BtnVat)
                    CustomerLoaded.Vat = txtVatFiscal.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Notes has a single target property, so the text is copied without looking at any
        /// selector.
        /// </summary>
        private void txtNotes_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Notes = txtNotes.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same pattern as notes. An empty box stores the empty string, replacing any earlier
        /// title.
        /// </summary>
        private void txtTitle_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Title = txtTitle.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        private void btnPlannerColumnsSelection_Click(object sender, EventArgs e)
        {
            // Tracks whether BeginUpdate has run, so the catch block calls EndUpdate only when the
            // grid is actually locked.
            bool bUpdating = false;
            try
            {
                // Maps each optional column's caption to its current visibility for the chooser
                // dialog. Hashtable.Add throws on a duplicate caption, which lands in the catch
                // before the grid is touched.
                Hashtable objHashtableColumns = new Hashtable();
                objHashtableColumns.Add(grdPlanner_Col_C1.Caption, grdPlanner_Col_C1.Visible);
                objHashtableColumns.Add(grdPlanner_Col_C2.Caption, grdPlanner_Col_C2.Visible);
                objHashtableColumns.Add(grdPlanner_Col_C3.Caption, grdPlanner_Col_C3.Visible);
                objHashtableColumns.Add(grdPlanner_Col_C4.Caption, grdPlanner_Col_C4.Visible);
                objHashtableColumns.Add(grdPlanner_Col_Beds.Caption, grdPlanner_Col_Beds.Visible);

                ColumnsSelection f = new ColumnsSelection(objHashtableColumns, MRG.CONTROLS.GridControlElement.Planner);

                // Modal call: the code below runs only after the user closes the chooser, and it
                // reads the choices from f.ListColumns.
                f.ShowDialog();

                grdPlannerGrid.BeginUpdate();
                bUpdating = true;

                // Removes up to two columns found at position 2 and leaves the first two columns
                // in place. The count check before each RemoveAt keeps a grid with fewer columns
                // from throwing.
                if (grdPlannerView.Columns.Count > 2)
                    grdPlannerView.Columns.RemoveAt(2);
                if (grdPlannerView.Columns.Count > 2)
                    grdPlannerView.Columns.RemoveAt(2);

                // All optional columns are hidden first, so only those chosen in the dialog come
                // back.
                grdPlanner_Col_C1.Visible = false;
                grdPlanner_Col_C2.Visible = false;
                grdPlanner_Col_C3.Visible = false;
                grdPlanner_Col_C4.Visible = false;
                grdPlanner_Col_Beds.Visible = false;

                // Chosen columns get consecutive visible indexes starting at 1 and are saved as
                // PlannerGridCol1, PlannerGridCol2 and so on. The order is always Beds, C1, C2,
                // C3, C4. Example: choosing C3 and Beds gives Beds index 1, saved as
                // PlannerGridCol1=Beds, and C3 index 2, saved as PlannerGridCol2=C3.
                int iLayoutPosition = 1;

                // The cast unboxes the dialog's value for this caption. A missing key makes the
                // Hashtable indexer return null, the unboxing throws, and the catch logs it after
                // ending the update.
                if ((bool)f.ListColumns[grdPlanner_Col_Beds.Caption])
                {
                    grdPlanner_Col_Beds.Visible = true;
                    grdPlanner_Col_Beds.VisibleIndex = iLayoutPosition;
                    // Writes the column name into the SETTINGS row whose NAME is this position
                    // key, recording which column occupies the position.
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PlannerGridCol" + iLayoutPosition.ToString(), "Value", "Beds");
                    iLayoutPosition++;
                    grdPlannerView.Columns.Add(grdPlanner_Col_Beds);
                }

                if ((bool)f.ListColumns[grdPlanner_Col_C1.Caption])
                {
                    grdPlanner_Col_C1.Visible = true;
                    grdPlanner_Col_C1.VisibleIndex = iLayoutPosition;
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PlannerGridCol" + iLayoutPosition.ToString(), "Value", "C1");
                    iLayoutPosition++;
                    grdPlannerView.Columns.Add(grdPlanner_Col_C1);
                }

                if ((bool)f.ListColumns[grdPlanner_Col_C2.Caption])
                {
                    grdPlanner_Col_C2.Visible = true;
                    grdPlanner_Col_C2.VisibleIndex = iLayoutPosition;
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PlannerGridCol" + iLayoutPosition.ToString(), "Value", "C2");
                    iLayoutPosition++;
                    grdPlannerView.Columns.Add(grdPlanner_Col_C2);
                }

                if ((bool)f.ListColumns[grdPlanner_Col_C3.Caption])
                {
                    grdPlanner_Col_C3.Visible = true;
                    grdPlanner_Col_C3.VisibleIndex = iLayoutPosition;
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PlannerGridCol" + iLayoutPosition.ToString(), "Value", "C3");
                    iLayoutPosition++;
                    grdPlannerView.Columns.Add(grdPlanner_Col_C3);
                }

                if ((bool)f.ListColumns[grdPlanner_Col_C4.Caption])
                {
                    grdPlanner_Col_C4.Visible = true;
                    grdPlanner_Col_C4.VisibleIndex = iLayoutPosition;
                    BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "PlannerGridCol" + iLayoutPosition.ToString(), "Value", "C4");
                    iLayoutPosition++;
                    grdPlannerView.Columns.Add(grdPlanner_Col_C4);
                }

                f.Close();
                f.Dispose();
                f = null;

                // The two header labels take the captions of the columns now at positions 2 and 3,
                // the first two after the columns kept in place.
                lblPlannerColumnHeader.Text = grdPlannerView.Columns[2].Caption;
                lblPlannerColumnHeader2.Text = grdPlannerView.Columns[3].Caption;

                // Makes the view refetch and repaint with the new column set before the update
                // lock is released.
                grdPlannerView.RefreshData();
                grdPlannerView.Invalidate();

                // bUpdating is cleared right after EndUpdate, so a failure in ResumeLayout does
                // not make the catch end the update a second time.
                grdPlannerGrid.EndUpdate();
                bUpdating = false;
                grdPlannerGrid.ResumeLayout();
            }
            catch (Exception ex)
            {
                if (bUpdating)
                    grdPlannerGrid.EndUpdate();
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Keeps one of the two planner room toggles checked, with CancelClick deciding which one
        /// wins. Unchecking search while All is also unchecked re-checks search, or checks All when
        /// CancelClick is set. Checking search clears All, but with CancelClick set the check is
        /// undone and All is checked instead.
        /// </summary>
        private void btnPlannerSearchRoom_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnPlannerSearchRoom.Checked)
                {
                    if (!btnPlannerAllRoom.Checked)
                    {
                        if (!CancelClick)
                            btnPlannerSearchRoom.Checked = true;
                        else
                            btnPlannerAllRoom.Checked = true;
                    }
                }
                else
                {
                    if (!CancelClick)
                    {
                        // Setting All to false re-enters btnPlannerAllRoom_CheckedChanged, which
                        // sees search checked and leaves both toggles as they are.
                        btnPlannerAllRoom.Checked = false;
                    }
                    else
                    {
                        // Setting search to false re-enters this handler in its first branch. All
                        // is still unchecked at that moment, so with CancelClick set All is
                        // checked there. The assignment that follows then finds All already
                        // checked.
                        btnPlannerSearchRoom.Checked = false;
                        btnPlannerAllRoom.Checked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Clicking the All toggle runs the same handler as btnPrenotazioni, in addition to the
        /// toggle state handled in CheckedChanged.
        /// </summary>
        private void btnPlannerAllRoom_Click(object sender, EventArgs e)
        {
            btnPrenotazioni_Click(sender, e);
        }

        /// <summary>
        /// Mirror of the search toggle without the CancelClick case. All cannot be unchecked while
        /// search is also unchecked, and checking All clears search.
        /// </summary>
        private void btnPlannerAllRoom_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnPlannerAllRoom.Checked)
                {
                    if (!btnPlannerSearchRoom.Checked)
                        btnPlannerAllRoom.Checked = true;
                }
                else
                {
                    btnPlannerSearchRoom.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// One of five event-list toggles; together the five handlers keep exactly one of them
        /// checked. Checking this button clears the other four. Unchecking it while all four others
        /// are clear checks it again, so the last checked button cannot be turned off directly.
        /// </summary>
        private void btnAperturaPorta_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnAperturaPorta.Checked)
                {
                    if (!btnSearchEvent.Checked
                        && !btnPresenza.Checked
                        && !btnCommands.Checked
                        && !btnLogin.Checked)
                        btnAperturaPorta.Checked = true;
                }
                else
                {
                    // Each cleared button re-enters its own CheckedChanged handler, which finds
                    // this button checked and so does not re-check itself.
                    btnPresenza.Checked = false;
                    btnSearchEvent.Checked = false;
                    btnCommands.Checked = false;
                    btnLogin.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same rule for btnPresenza. Example: with btnPresenza checked, clicking it again fires
        /// this handler with it unchecked. The handler finds the other four clear and checks it
        /// back.
        /// </summary>
        private void btnPresenza_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnPresenza.Checked)
                {
                    if (!btnSearchEvent.Checked
                        && !btnAperturaPorta.Checked
                        && !btnCommands.Checked
                        && !btnLogin.Checked)
                        btnPresenza.Checked = true;
                }
                else
                {
                    btnAperturaPorta.Checked = false;
                    btnSearchEvent.Checked = false;
                    btnCommands.Checked = false;
                    btnLogin.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same one-of-five rule, here for btnLogin.
        /// </summary>
        private void btnLogin_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnLogin.Checked)
                {
                    if (!btnSearchEvent.Checked
                        && !btnPresenza.Checked
                        && !btnCommands.Checked
                        && !btnAperturaPorta.Checked)
                        btnLogin.Checked = true;
                }
                else
                {
                    btnPresenza.Checked = false;
                    btnSearchEvent.Checked = false;
                    btnCommands.Checked = false;
                    btnAperturaPorta.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same one-of-five rule, here for btnCommands.
        /// </summary>
        private void btnCommands_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnCommands.Checked)
                {
                    if (!btnSearchEvent.Checked
                        && !btnPresenza.Checked
                        && !btnAperturaPorta.Checked
                        && !btnLogin.Checked)
                        btnCommands.Checked = true;
                }
                else
                {
                    btnPresenza.Checked = false;
                    btnSearchEvent.Checked = false;
                    btnAperturaPorta.Checked = false;
                    btnLogin.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same one-of-five rule, here for btnSearchEvent.
        /// </summary>
        private void btnSearchEvent_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!btnSearchEvent.Checked)
                {
                    if (!btnAperturaPorta.Checked
                        && !btnPresenza.Checked
                        && !btnCommands.Checked
                        && !btnLogin.Checked)
                        btnSearchEvent.Checked = true;
                }
                else
                {
                    btnPresenza.Checked = false;
                    btnAperturaPorta.Checked = false;
                    btnCommands.Checked = false;
                    btnLogin.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// The caption image is loaded before the list. If the icon file is missing, Image.FromFile
        /// throws, the catch logs it, and the list is not loaded.
        /// </summary>
        private void btnAperturaPorta_Click(object sender, EventArgs e)
        {
            try
            {
                grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_Access.png"));
                grpGrid.Text = MultiLang.ml.ml_string(883, "Lista Eventi - Accessi");
                // Passes the unfiltered search form for door-access events together with an empty
                // second argument.
                LoadEventsListOpenDoor(frmSearchEventsNoFilter_OpenDoor, "");
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same sequence for login events: caption icon, translated title, then the list load.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_Login.png"));
                grpGrid.Text = MultiLang.ml.ml_string(887, "Lista Eventi - Login");
                LoadEventsListLogin(frmSearchEventsNoFilter_Login);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same sequence for command events. Each kind of list has its own no-filter search form.
        /// </summary>
        private void btnCommands_Click(object sender, EventArgs e)
        {
            try
            {
                grpGrid.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Eventlist_Commands.png"));
                grpGrid.Text = MultiLang.ml.ml_string(888, "Lista Eventi - Comandi");
                LoadEventsListCommands(frmSearchEventsNoFilter_Command);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Unlike the Leave handlers, the save is skipped while _anotherFunctionRun is set. An
        /// image change during that window updates only CustomerLoaded.
        /// </summary>
        private void pctPhoto_ImageChanged(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Photo = pctPhoto.Image;

                if (CustomerLoaded.ID > 0 && !_anotherFunctionRun)
                    SaveCustomerStaffDetails();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// City, postal code and province each go straight to their own property, followed by the
        /// usual save and surname check.
        /// </summary>
        private void txtCity_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.City = txtCity.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Same as the city handler, except that lueSurname's popup is not closed after it takes
        /// focus.
        /// </summary>
        private void txtCap_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Cap = txtCap.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        private void txtProvince_Leave(object sender, EventArgs e)
        {
            try
            {
                CustomerLoaded.Province = txtProvince.Text;

                if (CustomerLoaded.ID > 0)
                    SaveCustomerStaffDetails();

                if (!_anotherFunctionRun)
                {
                    if ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == ""))
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
                        _anotherFunctionRun = true;
                        if (lueSurname.Visible)
                        {
                            lueSurname.Focus();
                            lueSurname.ClosePopup();
                        }
                        else
                        {
                            txtSurname.Focus();
                        }
                        _anotherFunctionRun = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// _ignoreInsertingCard is raised while the room settings dialog is open and cleared once
        /// it closes. If anything throws before the last step, the catch below resets it.
        /// </summary>
        private void btnRoomSettings_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Declared outside the try so the catch can dispose a dialog created before the
            // failure. It is still null if the constructor threw.
            RoomSettings frm = null;
            try
            {
                _ignoreInsertingCard = true;

                frm = new RoomSettings();

                frm.ShowDialog();

                // The refresh runs only when the dialog reports changed data and the planner is
                // shown. Otherwise the dialog is just closed and disposed.
                if (frm.DataUpdated)
                {
                    if (grpPlanner.Visible)
                    {
                        long id;
                        // Sends a low-priority refresh through BIGSrv3, addressed to
                        // srvWCSService, with the RESERVED_CHANGE_WORKINGHOUR key. The returned id
                        // is not used.
                        Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_CHANGE_WORKINGHOUR", "1", 0, "STRING", out id, Priority.prLow, "srvWCSService");

                        // Working hours are reloaded before the planner is rebuilt by the
                        // btnPrenotazioni handler, so the rebuild sees the new hours.
                        ReloadWorkingHours();

                        btnPrenotazioni_Click(sender, e);
                    }
                }

                frm.Close();
                frm.Dispose();
                _ignoreInsertingCard = false;
            }
            catch (Exception ex)
            {
                _ignoreInsertingCard = false;
                frm?.Dispose();
                Globals.BigLogger?.LogException(ex, null);
            }
        }

        /// <summary>
        /// Hides the button when the licence type is Unknown; otherwise it shows the button with an
        /// ON or OFF icon chosen by CISA_AccessControlInterfaceActive. The empty catch swallows any
        /// failure, such as a missing icon file, which leaves the button's previous image.
        /// </summary>
        private void SetButtonCISASettingsImage()
        {
            try
            {
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                {
                    btnCISASettings.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
                }
                else
                {
                    btnCISASettings.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
                    if (Globals.CISA_AccessControlInterfaceActive)
                        btnCISASettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _CISA_ON_001.png"));
                    else
                        btnCISASettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _CISA_OFF_001.png"));
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Picks the ON or OFF icon from AssaAbloy_AccessControlInterfaceActive without touching
        /// visibility. There is no try here, so a missing icon file throws to the caller.
        /// </summary>
        private void SetButtonAssaAbloySettingsImage()
        {
            if (Globals.AssaAbloy_AccessControlInterfaceActive)
                btnAssaAbloySettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _VingCard_ON_001.png"));
            else
                btnAssaAbloySettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _VingCard_OFF_001.png"));
        }

        /// <summary>
        /// Same as the Assa Abloy button, driven by Salto_AccessControlInterfaceActive, with
        /// failures likewise passed to the caller.
        /// </summary>
        private void SetButtonSaltoSettingsImage()
        {
            if (Globals.Salto_AccessControlInterfaceActive)
                btnSaltoSettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _SALTO_ON_001.png"));
            else
                btnSaltoSettings.ImageOptions.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\RM_Objectaddress _SALTO_OFF_001.png"));
        }
    }
}
