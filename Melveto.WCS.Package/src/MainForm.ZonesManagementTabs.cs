/*
 * Event handlers for the zone management screen: toggle buttons for the top-level section, the
 * zone tab, the view, the sort order and the extended mode. Each Checked handler unchecks its
 * siblings and re-checks itself when nothing else in its group is left checked, so each group
 * behaves like a radio group. Room and common-area tabs open their views through
 * OpenZonesManagement. The master-zone, master-function and scenario tabs clear scrlcGestioneZone
 * and fill it themselves, wrapped in a waiting form with the ribbon disabled. Sort and extended
 * toggles reload the current view and store the user's choice in the SETTINGS table. Nav bar
 * expand and collapse states are saved per view, except while Globals.LoadCaselline is set during
 * a refresh.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;

using DevExpress.XtraNavBar;

using Melveto.Classes;

using BIG.Database.Classes;
using BIG.Static.Models.BIG;

using Melveto.WCS.Package.AnalyticDevice;
using BIG.Static.Enum;

namespace Melveto.WCS.Package
{
    public partial class MainForm
    {
        #region Eventi

        /// <summary>
        /// Reloads whichever zone view the checked tab and view buttons describe, then saves the
        /// sort preference. The master-zone, master-function and scenario tabs read
        /// btnSortDescending when they run, so re-running their tab handler is what applies the new
        /// order to them. Any exception is logged and dropped, so a failed reload also skips saving
        /// the preference.
        /// </summary>
        private void SortZoneManagementView(object sender, EventArgs e)
        {
            try
            {
                string sortPreference = null;

                // Rooms and common areas share one set of view buttons, so one if/else chain
                // covers both tabs. If no view button is checked, nothing reloads, but the
                // preference is still saved.
                if (btnTabCamere.Checked || btnTabAreeComuni.Checked)
                {
                    if (btnPresenzaCamere.Checked)
                    {
                        OpenZonesManagement(ZonesManagementView.Presence);
                    }
                    else if (btnFinestra.Checked)
                    {
                        // The tab decides the variant of the view. With btnTabCamere checked this
                        // opens WindowRoom. With btnTabAreeComuni checked it opens
                        // WindowCommonArea.
                        OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.WindowRoom : ZonesManagementView.WindowCommonArea);
                    }
                    #region Pulizia
                    else if (btnPulizia.Checked)
                    {
                        OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.CleanRoom : ZonesManagementView.CleanCommonArea);
                    }
                    #endregion
                    else if (btnRiepilogativaCamera.Checked)
                    {
                        OpenZonesManagement(ZonesManagementView.All);
                    }

                    else if (btnTemperature.Checked)
                    {
                        OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.TemperatureRoom : ZonesManagementView.TemperatureCommonArea);
                    }
                }
                else if (btnTabAreeTecniche.Checked)
                {
                    // The other tabs have no view buttons, so their own CheckedChanged handler is
                    // called directly to rebuild the view. The sender and event args are passed
                    // through unchanged.
                    btnTabAreeTecniche_CheckedChanged(sender, e);
                }
                else if (btnTabCustomEnvironment.Checked)
                {
                    btnTabCustomEnvironment_CheckedChanged(sender, e);
                }
                else if (btnTabMasterZone.Checked)
                {
                    btnTabMasterZone_CheckedChanged(sender, e);
                }
                else if (btnTabMasterFunction.Checked)
                {
                    btnTabMasterFunction_CheckedChanged(sender, e);
                }
                else if (btnTabScenari.Checked)
                {
                    btnTabScenari_CheckedChanged(sender, e);
                }

                // The stored value is one of the two Globals constants, chosen from
                // btnSortAscending. The sort handlers keep exactly one sort button checked, so
                // checking only one of them is enough.
                if (btnSortAscending.Checked)
                {
                    sortPreference = Globals.SortAscending;
                }
                else
                {
                    sortPreference = Globals.SortDescending;
                }

                // Writes the preference to the SETTINGS table under the name
                // SortPreferenceInZoneManagement, keyed by the logged-in user's ID. This needs
                // Globals.CurrentUserLogged to be set; if it is null, the exception is logged and
                // nothing is saved.
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                        "SETTINGS",
                                        new string[] { "ID_USER" },
                                        new string[] { Globals.CurrentUserLogged.ID.ToString() },
                                        "NAME", "SortPreferenceInZoneManagement",
                                        "VALUE", sortPreference);
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Opens the temperature view for rooms or for common areas, depending on btnTabCamere. The
        /// tab handlers and btnExtended_CheckedChanged also call this directly, so it reads the tab
        /// state at the moment of the call.
        /// </summary>
        private void btnTemperature_Click(object sender, EventArgs e)
        {
            OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.TemperatureRoom : ZonesManagementView.TemperatureCommonArea);
        }

        private void btnFinestra_Click(object sender, EventArgs e)
        {
            OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.WindowRoom : ZonesManagementView.WindowCommonArea);
        }

        private void btnPulizia_Click(object sender, EventArgs e)
        {
            OpenZonesManagement(btnTabCamere.Checked ? ZonesManagementView.CleanRoom : ZonesManagementView.CleanCommonArea);
        }

        /// <summary>
        /// Presence and the summary view have no common-area variant. They ignore the tab and
        /// always open the same ZonesManagementView.
        /// </summary>
        private void btnPresenzaCamere_Click(object sender, EventArgs e)
        {
            OpenZonesManagement(ZonesManagementView.Presence);
        }

        private void btnRiepilogativaCamera_Click(object sender, EventArgs e)
        {
            OpenZonesManagement(ZonesManagementView.All);
        }

        /// <summary>
        /// Keeps exactly one of btnGestioneZone, btnListaEventi and btnDettaglioZona checked.
        /// Checking this button also hides btnDettaglioZona. This handler never shows it again;
        /// btnDettaglioZona_CheckedChanged does not change visibility either.
        /// </summary>
        private void btnGestioneZone_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnGestioneZone.Checked)
                {
                    btnListaEventi.Checked = false;
                    btnDettaglioZona.Checked = false;
                    btnDettaglioZona.Visible = false;
                }
                else
                {
                    // Reached when this button was unchecked. If the user unchecked the only
                    // checked button, it is checked again, so the group is never left empty. If
                    // another button took over, this button stays off.
                    if (!btnListaEventi.Checked && !btnDettaglioZona.Checked)
                        btnGestioneZone.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// One of five mutually exclusive view buttons, together with btnFinestra, btnPulizia,
        /// btnPresenzaCamere and btnRiepilogativaCamera. The checked button clears the other four.
        /// When each of those handlers runs on its own uncheck, it finds this button checked and so
        /// leaves itself off. That is what keeps the unchecks from bouncing back.
        /// </summary>
        private void btnTemperature_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnTemperature.Checked)
                {
                    btnFinestra.Checked = false;
                    btnPulizia.Checked = false;
                    btnPresenzaCamere.Checked = false;
                    btnRiepilogativaCamera.Checked = false;
                }
                else
                {
                    // Example: Temperature is checked and the user clicks it again. All five would
                    // then be off, so Temperature is re-checked and the selection does not change.
                    // This handler does not open any view; the _Click handlers do that.
                    if (!btnFinestra.Checked && !btnPulizia.Checked && !btnPresenzaCamere.Checked && !btnRiepilogativaCamera.Checked)
                        btnTemperature.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Same radio rule as btnTemperature_CheckedChanged, with btnFinestra as the checked
        /// member.
        /// </summary>
        private void btnFinestra_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnFinestra.Checked)
                {
                    btnTemperature.Checked = false;
                    btnPulizia.Checked = false;
                    btnPresenzaCamere.Checked = false;
                    btnRiepilogativaCamera.Checked = false;
                }
                else
                {
                    if (!btnTemperature.Checked && !btnPulizia.Checked && !btnPresenzaCamere.Checked && !btnRiepilogativaCamera.Checked)
                        btnFinestra.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Same radio rule, with btnPulizia as the checked member. btnTabAreeComuni_CheckedChanged
        /// may hide and disable this button, depending on the licence type.
        /// </summary>
        private void btnPulizia_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnPulizia.Checked)
                {
                    btnFinestra.Checked = false;
                    btnTemperature.Checked = false;
                    btnPresenzaCamere.Checked = false;
                    btnRiepilogativaCamera.Checked = false;
                }
                else
                {
                    if (!btnFinestra.Checked && !btnTemperature.Checked && !btnPresenzaCamere.Checked && !btnRiepilogativaCamera.Checked)
                        btnPulizia.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Same radio rule, with btnPresenzaCamere as the checked member. This button is disabled
        /// on the common-area tab and enabled again on the rooms tab.
        /// </summary>
        private void btnPresenzaCamere_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnPresenzaCamere.Checked)
                {
                    btnFinestra.Checked = false;
                    btnPulizia.Checked = false;
                    btnTemperature.Checked = false;
                    btnRiepilogativaCamera.Checked = false;
                }
                else
                {
                    if (!btnFinestra.Checked && !btnPulizia.Checked && !btnTemperature.Checked && !btnRiepilogativaCamera.Checked)
                        btnPresenzaCamere.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Third member of the section group with btnGestioneZone and btnListaEventi. Checking it
        /// unchecks the other two. Unchecking it leaves it checked again if neither of the others
        /// is on.
        /// </summary>
        private void btnDettaglioZona_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnDettaglioZona.Checked)
                {
                    btnGestioneZone.Checked = false;
                    btnListaEventi.Checked = false;
                }
                else
                {
                    if (!btnGestioneZone.Checked && !btnListaEventi.Checked)
                        btnDettaglioZona.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Same radio rule, with btnRiepilogativaCamera as the checked member. Like the presence
        /// button, it is only enabled on the rooms tab.
        /// </summary>
        private void btnRiepilogativaCamera_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnRiepilogativaCamera.Checked)
                {
                    btnFinestra.Checked = false;
                    btnPulizia.Checked = false;
                    btnPresenzaCamere.Checked = false;
                    btnTemperature.Checked = false;
                }
                else
                {
                    if (!btnFinestra.Checked && !btnPulizia.Checked && !btnPresenzaCamere.Checked && !btnTemperature.Checked)
                        btnRiepilogativaCamera.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// One of seven mutually exclusive tab buttons. Checking it clears the other six. It then
        /// enables the view buttons that only apply to rooms and opens the All view. Unchecking it
        /// keeps it checked if no other tab is on.
        /// </summary>
        private void btnTabCamere_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnTabCamere.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabCustomEnvironment.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabAreeComuni.Checked = false;
                    btnTabScenari.Checked = false;

                    // Enables the view group, extended mode and the two room-only buttons that the
                    // common-area tab disables. Other tabs disable grpbtnGestioneZone, so this
                    // must run before the user can pick a room view.
                    grpbtnGestioneZone.Enabled = true;
                    btnExtended.Enabled = true;
                    btnPresenzaCamere.Enabled = true;
                    btnRiepilogativaCamera.Enabled = true;
                    // Sizes the view group to the section button's height plus two rows of view
                    // buttons plus 15 pixels. Example: a section button 30 high and view buttons
                    // 25 high give 30 + 50 + 15 = 95.
                    grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height + (btnTemperature.Height * 2) + 15);
                    // When CancelCheckTab is true, the tab state changes but no view is loaded.
                    // The All view is opened only when CancelCheckTab is false.
                    if (!CancelCheckTab)
                        OpenZonesManagement(ZonesManagementView.All);
                }
                else
                {
                    // The six other tab buttons are listed here. Missing one would let two tabs
                    // stay checked, or let a tab be re-checked while another is active.
                    if (!btnTabAreeComuni.Checked && !btnTabScenari.Checked && !btnTabAreeTecniche.Checked && !btnTabCustomEnvironment.Checked && !btnTabMasterZone.Checked && !btnTabMasterFunction.Checked)
                        btnTabCamere.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Common-area tab. It has the same exclusivity as the rooms tab, but disables presence and
        /// summary, which only apply to rooms. It opens the temperature view instead of the All
        /// view.
        /// </summary>
        private void btnTabAreeComuni_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnTabAreeComuni.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabCustomEnvironment.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabScenari.Checked = false;
                    grpbtnGestioneZone.Enabled = true;
                    btnExtended.Enabled = true;
                    // These two stay disabled until btnTabCamere_CheckedChanged enables them
                    // again.
                    btnPresenzaCamere.Enabled = false;
                    btnRiepilogativaCamera.Enabled = false;

                    Globals.BigLogger.LogInfo("btnTabAreeComuni_CheckedChanged pre grpbtnGestioneZone.Size");

                    grpbtnGestioneZone.Size = new Size(grpbtnGestioneZone.Width, btnGestioneZone.Height + (btnTemperature.Height * 2) + 15);
                    // With an Unknown licence type, the cleaning view button is disabled and
                    // hidden on this tab.
                    if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                    {
                        btnPulizia.Enabled = false;
                        btnPulizia.Visible = false;
                    }
                    // btnTabCamere was set to false above, so btnTemperature_Click picks
                    // TemperatureCommonArea. Calling it before unchecking btnTabCamere would open
                    // the room temperature view instead.
                    if (!CancelCheckTab)
                        btnTemperature_Click(sender, e);
                }
                else
                {
                    if (!btnTabCamere.Checked && !btnTabScenari.Checked && !btnTabAreeTecniche.Checked && !btnTabCustomEnvironment.Checked && !btnTabMasterZone.Checked && !btnTabMasterFunction.Checked)
                        btnTabAreeComuni.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Technical-area tab. It enforces tab exclusivity and opens the TechnicalArea view. It
        /// disables the view-button group, since this tab has no view choices. The client panel is
        /// shown from the finally block.
        /// </summary>
        private void btnTabAreeTecniche_CheckedChanged(object sender, EventArgs e)
        {
            // Stays true when this tab ends up checked, including when it re-checks itself. It
            // becomes false only when another tab took over. In that case this handler neither
            // opens a view nor shows the client panel.
            bool checkshowpanel = true;
            try
            {
                if (btnTabAreeTecniche.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabScenari.Checked = false;
                    btnTabCustomEnvironment.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabAreeComuni.Checked = false;
                }
                else
                {
                    // If this tab was the only one checked, setting Checked back to true leaves
                    // checkshowpanel true. The TechnicalArea view is then reopened.
                    if (!btnTabCamere.Checked && !btnTabAreeComuni.Checked && !btnTabCustomEnvironment.Checked && !btnTabScenari.Checked && !btnTabMasterZone.Checked && !btnTabMasterFunction.Checked)
                        btnTabAreeTecniche.Checked = true;
                    else
                        checkshowpanel = false;
                }

                if (checkshowpanel)
                    OpenZonesManagement(ZonesManagementView.TechnicalArea);

                // Runs in every path that reaches it, including when another tab took over. That
                // tab's handler then also disables or re-enables the group, depending on which tab
                // it is.
                grpbtnGestioneZone.Enabled = false;

                return;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
                return;
            }
            finally
            {
                // Runs after both the normal return and the logged exception, so ShowClientPanel
                // is called even if OpenZonesManagement failed.
                if (checkshowpanel)
                    ShowClientPanel();
            }
        }

        /// <summary>
        /// Custom-environment tab. It uses the same exclusivity and checkshowpanel rule as the
        /// technical-area tab and opens the CustomEnvironment view. It does not call
        /// ShowClientPanel.
        /// </summary>
        private void btnTabCustomEnvironment_CheckedChanged(object sender, EventArgs e)
        {
            bool checkshowpanel = true;
            try
            {
                if (btnTabCustomEnvironment.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabScenari.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabAreeComuni.Checked = false;
                }
                else
                {
                    // Example: the user clicks btnTabCamere while this tab is on. This handler
                    // runs with Checked false and sees btnTabCamere checked. checkshowpanel
                    // becomes false, and no custom-environment view is opened.
                    if (!btnTabCamere.Checked && !btnTabAreeComuni.Checked && !btnTabAreeTecniche.Checked && !btnTabScenari.Checked && !btnTabMasterZone.Checked && !btnTabMasterFunction.Checked)
                        btnTabCustomEnvironment.Checked = true;
                    else
                        checkshowpanel = false;
                }

                if (checkshowpanel)
                    OpenZonesManagement(ZonesManagementView.CustomEnvironment);

                grpbtnGestioneZone.Enabled = false;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Master-zone tab. When this tab stays selected, it resets the running-events dispatcher
        /// and the list of shown IDs. It queries master zones with a running count and lays them
        /// out as 220×71 tiles in scrlcGestioneZone, with the ribbon disabled and a waiting form
        /// shown during the load.
        /// </summary>
        private void btnTabMasterZone_CheckedChanged(object sender, EventArgs e)
        {
            bool checkshowpanel = true;
            try
            {
                if (btnTabMasterZone.Checked)
                {
                    btnTabCustomEnvironment.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabScenari.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabAreeComuni.Checked = false;
                }
                else
                {
                    if (!btnTabCamere.Checked && !btnTabAreeComuni.Checked && !btnTabAreeTecniche.Checked && !btnTabScenari.Checked && !btnTabCustomEnvironment.Checked && !btnTabMasterFunction.Checked)
                        btnTabMasterZone.Checked = true;
                    else
                        checkshowpanel = false;
                }

                grpbtnGestioneZone.Enabled = false;

                if (checkshowpanel)
                {
                    ShowMelvetoPanel();
                    // The old dispatcher is cleared and a new empty BIGHashTable is assigned.
                    // Nothing dispatched before this reload stays in the new table.
                    Globals.MasterZoneRunningEventsDispatcher?.Clear();
                    Globals.MasterZoneRunningEventsDispatcher = null;
                    Globals.MasterZoneRunningEventsDispatcher = new BIGHashTable();
                    // Refilled below with the master-zone IDs in display order.
                    // GenericAnalyticDeviceRoom_Click looks up clicked items in this same list.
                    _listIndexSupervisioni.Clear();

                    btnExtended.Enabled = false;
                    int width;
                    string orderByString;
                    List<BIGMasterZoneDB> masterZoneList = null;

                    // Loaded from the Icons folder under the application start path. If the file
                    // is missing, the exception is logged and the remaining steps are skipped.
                    grpCaselline.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
                    grpCaselline.Text = MultiLang.ml.ml_string(971, "Gestione Zone - Master di Zone");
                    // The waiting form is closed by CloseFormWaiting at the end of the success
                    // path. After an exception, the ribbon is not re-enabled here.
                    Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"),
                        ConstantsTranslatable.MessagePleaseWait);
                    ribbon.Enabled = false;
                    grpbtnGestioneZone.Enabled = false;
                    // The nav bar is hidden inside a BeginUpdate/EndUpdate pair. Tiles are added
                    // directly to scrlcGestioneZone instead, after its old controls are removed.
                    navBarGestioneZone.BeginUpdate();
                    grpGestioneZone.Visible = true;
                    grpVistaDettaglioCamera.Visible = false;
                    scrlcGestioneZone.Controls.Clear();
                    navBarGestioneZone.Visible = false;
                    navBarGestioneZone.EndUpdate();
                    // Usable width for tiles: the scroll control's width minus 30 pixels.
                    width = scrlcGestioneZone.Width - 30;

                    orderByString = string.Empty;

                    // An empty string keeps SQL's default ascending order. "DESC" is appended
                    // right after ORDER BY NAME.
                    if (btnSortDescending.Checked)
                        orderByString = "DESC";

                    // The LEFT OUTER JOINs keep master zones that have no linked functions. ISNULL
                    // turns their missing Running into 0. The SUM counts how many linked master
                    // functions are running. Grouping by all four MASTER_ZONE columns makes the
                    // SELECT of MASTER_ZONE.* valid next to the aggregate. Tiles are built only
                    // when the query call returns true.
                    if (Globals.BigQuery.GetMasterZonesByQuery("SELECT MASTER_ZONE.*, SUM(CAST(ISNULL([MASTER_FUNCTIONS].Running, 0) AS INT)) AS Running FROM MASTER_ZONE " +
                                                                "LEFT OUTER JOIN[MASTERZONE_FUNCTION] ON[MASTERZONE_FUNCTION].ID_MASTERZONE = MASTER_ZONE.ID " +
                                                                "LEFT OUTER JOIN[MASTER_FUNCTIONS] ON[MASTER_FUNCTIONS].ID =[MASTERZONE_FUNCTION].ID_MASTERFUNCTION " +
                                                                "GROUP BY MASTER_ZONE.ID, MASTER_ZONE.NAME, MASTER_ZONE.TIMESTAMP, MASTER_ZONE.USERNAME " +
                                                                "ORDER BY NAME " + orderByString, out masterZoneList))
                    {
                        grpbtnGestioneZone.Enabled = false;
                        grpGestioneZone.Visible = true;
                        grpVistaDettaglioCamera.Visible = false;
                        int row = 0;
                        int column = 0;

                        // Places tiles left to right and wraps to a new row 71 pixels lower. Each
                        // tile gets MasterZone_Click, and its ID is recorded in
                        // _listIndexSupervisioni in the same order.
                        for (int index = 0; index < masterZoneList.Count; index++)
                        {
                            _listIndexSupervisioni.Add(masterZoneList[index].ID);
                            // Wrap rule with width 670: tiles go at columns 0, 220 and 440, since
                            // 440 + 220 = 660 < 670. The fourth tile tests 660 + 220 = 880, wraps,
                            // and goes to (0, 71). If width is 220 or less, even the first tile
                            // wraps, so the first row at 0 stays empty.
                            if (column + 220 < width)
                            {
                                var analyticMasterZone = new AnalyticDevice.AnalyticDevice_MasterZone(masterZoneList[index], scrlcGestioneZone, new Point(column, row));
                                analyticMasterZone.Click += MasterZone_Click;
                            }
                            else
                            {
                                column = 0;
                                row += 71;
                                var analyticMasterZone = new AnalyticDevice.AnalyticDevice_MasterZone(masterZoneList[index], scrlcGestioneZone, new Point(column, row));
                                analyticMasterZone.Click += MasterZone_Click;
                            }
                            column += 220;
                        }
                    }

                    // These are reached only if nothing above threw. On success they restore the
                    // ribbon, the scroll area and the filter/sort panel.
                    CloseFormWaiting();
                    ribbon.Enabled = true;

                    scrlcGestioneZone.Visible = true;
                    scrlButtomTab.Enabled = true;
                    pnButtonFilterSort.Enabled = true;
                }
                return;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
                return;
            }
            finally
            {
                if (checkshowpanel)
                    ShowClientPanel();
            }
        }

        /// <summary>
        /// Master-function tab. It works like the master-zone tab: it resets its own dispatcher,
        /// loads master functions of kind All sorted by name, and lays them out as 220×71 tiles
        /// wired to MasterFunction_Click.
        /// </summary>
        private void btnTabMasterFunction_CheckedChanged(object sender, EventArgs e)
        {
            bool checkshowpanel = true;
            try
            {
                if (btnTabMasterFunction.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabCustomEnvironment.Checked = false;
                    btnTabScenari.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabAreeComuni.Checked = false;
                }
                else
                {
                    if (!btnTabCamere.Checked && !btnTabAreeComuni.Checked && !btnTabAreeTecniche.Checked && !btnTabScenari.Checked && !btnTabMasterZone.Checked && !btnTabCustomEnvironment.Checked)
                        btnTabMasterFunction.Checked = true;
                    else
                        checkshowpanel = false;
                }
                if (checkshowpanel)
                {
                    // Clears the old table and replaces it with a new Hashtable before any tiles
                    // are created.
                    Globals.MasterFunctionRunningEventsDispatcher?.Clear();
                    Globals.MasterFunctionRunningEventsDispatcher = null;
                    Globals.MasterFunctionRunningEventsDispatcher = new Hashtable();
                    ShowMelvetoPanel();
                    btnExtended.Enabled = false;
                    grpCaselline.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
                    grpCaselline.Text = MultiLang.ml.ml_string(972, "Gestione Zone - Master di Funzioni");
                    pnButtonFilterSort.Enabled = false;
                    scrlButtomTab.Enabled = false;
                    grpbtnGestioneZone.Enabled = false;
                    scrlcGestioneZone.Visible = false;
                    Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                    ribbon.Enabled = false;
                    grpbtnGestioneZone.Enabled = false;
                    int width;
                    int row = 0;
                    navBarGestioneZone.BeginUpdate();
                    grpGestioneZone.Visible = true;
                    grpVistaDettaglioCamera.Visible = false;
                    scrlcGestioneZone.Controls.Clear();
                    navBarGestioneZone.Visible = false;
                    // The width is read after the nav bar is hidden, inside the update block. The
                    // tile rule matches the master-zone tab: width minus 30 and 220-pixel columns.
                    width = scrlcGestioneZone.Width - 30;
                    navBarGestioneZone.EndUpdate();

                    var orderByString = string.Empty;

                    if (btnSortDescending.Checked)
                        orderByString = "DESC";

                    List<BIGMasterFunctionDB> masterFunctionList = new List<BIGMasterFunctionDB>();
                    // The WHERE text filters KIND to the integer value of MasterFunctionKind.All
                    // and sorts by NAME, descending when btnSortDescending is checked. The call's
                    // return value is not checked, and the loop uses whatever list comes back.
                    Globals.BigQuery.GetMasterFunctionsByWhereClause(
                          "KIND=" + (int)MasterFunctionKind.All +
                          " ORDER BY NAME " + orderByString,
                          out masterFunctionList);

                    grpbtnGestioneZone.Enabled = false;
                    grpGestioneZone.Visible = true;
                    grpVistaDettaglioCamera.Visible = false;
                    int column = 0;
                    var index = 0;
                    scrlcGestioneZone.Controls.Clear();

                    // Same layout as master zones: a tile is placed at the current column while
                    // column + 220 < width. Otherwise it moves to column 0 of the next row, 71
                    // pixels down. Each tile advances the column by 220.
                    for (; index < masterFunctionList.Count; index++)
                    {
                        if (column + 220 < width)
                        {
                            var analyticMasterFunction = new AnalyticDevice.AnalyticDevice_MasterFunction(masterFunctionList[index], scrlcGestioneZone, new Point(column, row));
                            analyticMasterFunction.Click += MasterFunction_Click;
                        }
                        else
                        {
                            column = 0;
                            row += 71;
                            var analyticMasterFunction = new AnalyticDevice.AnalyticDevice_MasterFunction(masterFunctionList[index], scrlcGestioneZone, new Point(column, row));
                            analyticMasterFunction.Click += MasterFunction_Click;
                        }

                        column += 220;
                    }

                    CloseFormWaiting();
                    ribbon.Enabled = true;

                    scrlcGestioneZone.Visible = true;
                    scrlButtomTab.Enabled = true;
                    pnButtonFilterSort.Enabled = true;
                }
                return;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
                return;
            }
            finally
            {
                if (checkshowpanel)
                    ShowClientPanel();
            }
        }

        /// <summary>
        /// Scenario tab. It uses the same exclusivity and checkshowpanel rule, shows the waiting
        /// form and disables the ribbon. It delegates the tile building to LoadScenarios with the
        /// available width.
        /// </summary>
        private void btnTabScenari_CheckedChanged(object sender, EventArgs e)
        {
            bool checkshowpanel = true;
            try
            {
                if (btnTabScenari.Checked)
                {
                    btnTabMasterZone.Checked = false;
                    btnTabMasterFunction.Checked = false;
                    btnTabCustomEnvironment.Checked = false;
                    btnTabAreeTecniche.Checked = false;
                    btnTabCamere.Checked = false;
                    btnTabAreeComuni.Checked = false;
                }
                else
                {
                    if (!btnTabCamere.Checked && !btnTabAreeComuni.Checked && !btnTabAreeTecniche.Checked && !btnTabCustomEnvironment.Checked && !btnTabMasterZone.Checked && !btnTabMasterFunction.Checked)
                        btnTabScenari.Checked = true;
                    else
                        checkshowpanel = false;
                }
                if (checkshowpanel)
                {
                    ShowMelvetoPanel();
                    btnExtended.Enabled = false;
                    grpCaselline.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\TP_Zonelist_All.png"));
                    grpCaselline.Text = MultiLang.ml.ml_string(966, "Gestione Zone - Scenari");
                    pnButtonFilterSort.Enabled = false;
                    scrlButtomTab.Enabled = false;
                    grpbtnGestioneZone.Enabled = false;
                    scrlcGestioneZone.Visible = false;
                    Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
                    ribbon.Enabled = false;
                    grpbtnGestioneZone.Enabled = false;
                    grpGestioneZone.Visible = true;
                    grpVistaDettaglioCamera.Visible = false;
                    navBarGestioneZone.BeginUpdate();
                    scrlcGestioneZone.Controls.Clear();
                    navBarGestioneZone.Visible = false;
                    int width = scrlcGestioneZone.Width - 30;
                    // Gets the scroll control's width minus 30, the same usable width the master
                    // tabs use for their tile layout. It runs inside the nav bar's
                    // BeginUpdate/EndUpdate pair.
                    LoadScenarios(width);
                    navBarGestioneZone.EndUpdate();
                    CloseFormWaiting();
                    ribbon.Enabled = true;
                    scrlcGestioneZone.Visible = true;
                    scrlButtomTab.Enabled = true;
                    pnButtonFilterSort.Enabled = true;
                }
                return;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
                return;
            }
            finally
            {
                if (checkshowpanel)
                    ShowClientPanel();
            }
        }

        /// <summary>
        /// Toggles extended mode. It reloads the current view through the same handlers a user
        /// click would use, then saves the choice for the logged-in user.
        /// </summary>
        private void btnExtended_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                string extendedPreference = null;

                // For rooms and common areas, the checked view button's click handler is re-run so
                // the view is rebuilt with the new extended setting. If no view button is checked,
                // no reload happens.
                if (btnTabCamere.Checked || btnTabAreeComuni.Checked)
                {
                    if (btnPresenzaCamere.Checked)
                    {
                        btnPresenzaCamere_Click(sender, e);
                    }
                    else if (btnFinestra.Checked)
                    {
                        btnFinestra_Click(sender, e);
                    }
                    else if (btnPulizia.Checked)
                    {
                        btnPulizia_Click(sender, e);
                    }
                    else if (btnRiepilogativaCamera.Checked)
                    {
                        btnRiepilogativaCamera_Click(sender, e);
                    }
                    else if (btnTemperature.Checked)
                    {
                        btnTemperature_Click(sender, e);
                    }
                }
                else if (btnTabAreeTecniche.Checked)
                {
                    btnTabAreeTecniche_CheckedChanged(sender, e);
                }
                else if (btnTabCustomEnvironment.Checked)
                {
                    btnTabCustomEnvironment_CheckedChanged(sender, e);
                }

                // Only the technical-area and custom-environment tabs are re-run above. The master
                // and scenario tabs disable btnExtended, so they are not reloaded here.
                if (btnExtended.Checked)
                {
                    extendedPreference = Globals.ShowExtended;
                }
                else
                {
                    extendedPreference = Globals.HideExtended;
                }

                // Saved as ShowExtendedInZoneManagement in SETTINGS, keyed by the current user's
                // ID, with the same parameters as the sort preference.
                BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString,
                                        "SETTINGS",
                                        new string[] { "ID_USER" },
                                        new string[] { Globals.CurrentUserLogged.ID.ToString() },
                                        "NAME", "ShowExtendedInZoneManagement",
                                        "VALUE", extendedPreference);
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// btnSortAscending and btnSortDescending form a two-button radio pair. Checking one clears
        /// the other and reloads and saves through SortZoneManagementView.
        /// </summary>
        private void btnSortAscending_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnSortAscending.Checked)
                {
                    btnSortDescending.Checked = false;
                    // When grpGestioneZone is hidden, the button state changes but no reload
                    // happens and no preference is saved, since SortZoneManagementView does both.
                    if (grpGestioneZone.Visible)
                        SortZoneManagementView(sender, e);
                }
                else
                {
                    // Clicking the already checked ascending button again re-checks it, so one
                    // sort order always stays selected.
                    if (!btnSortDescending.Checked)
                        btnSortAscending.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Mirror of btnSortAscending_CheckedChanged. It also calls SortZoneManagementView, which
        /// saves SortDescending because btnSortAscending is now off.
        /// </summary>
        private void btnSortDescending_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (btnSortDescending.Checked)
                {
                    btnSortAscending.Checked = false;
                    if (grpGestioneZone.Visible)
                        SortZoneManagementView(sender, e);
                }
                else
                {
                    if (!btnSortAscending.Checked)
                        btnSortDescending.Checked = true;
                }
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Saves a group's collapsed state for the current view under the group's name.
        /// GetCurrentZonesManagementView returns -1 when no view applies, and then nothing is
        /// saved.
        /// </summary>
        private void navBarGestioneZone_GroupCollapsed(object sender, NavBarGroupEventArgs e)
        {
            // While Globals.LoadCaselline is true, RefreshNavBarGroup is changing groups itself.
            // Skipping the save keeps its temporary collapse/expand steps from overwriting the
            // stored states.
            if (!Globals.LoadCaselline)
            {
                var currentView = (int)GetCurrentZonesManagementView();
                if (currentView != -1)
                    UpdateGroupAreaState(currentView, e.Group.Name, false);
            }
        }

        /// <summary>
        /// Counterpart of the collapsed handler. It saves true for the group in the current view,
        /// under the same LoadCaselline and -1 guards.
        /// </summary>
        private void navBarGestioneZone_GroupExpanded(object sender, NavBarGroupEventArgs e)
        {
            if (!Globals.LoadCaselline)
            {
                var currentView = (int)GetCurrentZonesManagementView();
                if (currentView != -1)
                    UpdateGroupAreaState(currentView, e.Group.Name, true);
            }
        }

        /// <summary>
        /// Opens the supervision view and points it at the clicked item's environment. The sender
        /// must be a GenericAnalyticDevice, or the cast throws and the exception is logged.
        /// </summary>
        private void GenericAnalyticDeviceRoom_Click(object sender, EventArgs e)
        {
            try
            {
                OpenSupervisionView();
                // Finds the environment's ID in _listIndexSupervisioni. FindIndex returns -1 when
                // the ID is absent, and LoadSupervisionAtCurrentIndex then runs with -1.
                _currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex(id => id == ((GenericAnalyticDevice)sender).RelatedEnvironment.ID);

                LoadSupervisionAtCurrentIndex();
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }

        /// <summary>
        /// Resets every nav bar group after its contents change. Empty groups are collapsed to zero
        /// height. Non-empty ones are redrawn and given the expanded state stored for the current
        /// view.
        /// </summary>
        private void RefreshNavBarGroup()
        {
            try
            {
                // Set so the GroupCollapsed and GroupExpanded handlers ignore the programmatic
                // changes below. It is cleared at the end of the try block.
                Globals.LoadCaselline = true;
                navBarGestioneZone?.BeginUpdate();
                foreach (NavBarGroup group in navBarGestioneZone.Groups)
                {
                    // A group with no container, or an empty one, gets height 0, loses its
                    // container and is collapsed. The ControlContainer check below then skips it.
                    if (group.ControlContainer == null || group.ControlContainer.Controls.Count == 0)
                    {
                        group.GroupClientHeight = 0;
                        group.ControlContainer = null;
                        group.Expanded = false;
                    }
                    else
                    {
                        // Pumps pending window messages before redrawing the group's container.
                        // Any queued UI events, including clicks, can run at this point.
                        Application.DoEvents();
                        group.ControlContainer.Refresh();
                    }
                    if (group.ControlContainer != null)
                    {
                        // The group is collapsed and expanded again first. If a current view
                        // exists, the state stored by GetGroupAreaExpanded then replaces this.
                        // With no view (-1), the group stays expanded.
                        group.Expanded = false;
                        group.Expanded = true;
                        var currentView = (int)GetCurrentZonesManagementView();
                        if (currentView != -1)
                            group.Expanded = GetGroupAreaExpanded(currentView, group.Name);

                    }
                }
                navBarGestioneZone?.EndUpdate();
                // Clearing the flag after EndUpdate lets later user expands and collapses be saved
                // again.
                Globals.LoadCaselline = false;
            }
            catch (Exception exc)
            {
                if (Globals.BigLogger != null)
                    Globals.BigLogger.LogException(exc);
            }
        }
        #endregion
    }
}
