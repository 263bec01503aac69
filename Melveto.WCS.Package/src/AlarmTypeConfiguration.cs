/*
 * Edits the alarm types stored in the database through a grid of names and a panel of detail
 * editors. On load the grid columns are set up, every type is read into allTypeAlarms and bound to
 * the grid. Focusing a row copies that record into the editors while AnotherFunctionIsRun is set,
 * so the editors' change handlers stay quiet. After that, each editor handler finds the focused
 * record by its hidden ID cell, writes the one changed field and saves at once, so there is no
 * separate save step. Sound and mail settings live on notification records linked to the type,
 * which each handler looks up again, creates when missing and deletes when both sound and mail are
 * off.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BIG;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using MLRuntime;
using MultiLang;
using WCS.Globals;

#endregion

namespace Melveto.WCS.Package
{
    /// <summary>
    /// A fixed-size dialog whose state is split across allTypeAlarms, the notification records in
    /// the database and the editors themselves.
    /// </summary>
    public class AlarmTypeConfiguration : RibbonForm
    {
        /// <summary>
        /// Visible positions of the grid columns. The ID column is also found as Columns[0].
        /// </summary>
        public const int grdTypeAlarm_Col_Guid_Index = 0;
        /// <summary>
        /// Visible index of the Description column, which sits right after the hidden ID column.
        /// </summary>
        public const int grdTypeAlarm_Col_Name_Index = 1;



        #region --- Variabili ---
        /// <summary>
        /// Set while FocusedRowChanged copies a record into the editors. Every change handler
        /// returns early while it is set, so loading a record never writes its values back or
        /// creates notifications. Clear it on every path that sets it.
        /// </summary>
        private bool AnotherFunctionIsRun;
        /// <summary>
        /// The grid's data source. Every handler searches this same list by ID. LoadgrdTypeAlarms
        /// reassigns it through an out argument before binding, so the grid is bound to the list
        /// the query returns.
        /// </summary>
        private List<BIGTypeAlarmDB> allTypeAlarms = new();
        /// <summary>
        /// Created with the form but configured in LoadSettingsgrdTypeAlarms. Handlers read the
        /// focused record's ID from grdTypeAlarm_Col_Guid, never from this column.
        /// </summary>
        private GridColumn grdTypeAlarm_Col_Name = new GridColumn();
        private GridColumn grdTypeAlarm_Col_Guid = new GridColumn();
        #endregion

        #region --- Controlli ---
        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components = null;
        private RibbonControl ribbon;
        private RibbonStatusBar ribbonStatusBar;
        private PanelControl clientPanel;
        private PanelControl panelControl1;
        private GridControl grdTypeAlarmControl;
        private GridView grdTypeAlarmView;
        private PanelControl panelControl2;
        private SimpleButton btnDeleteTypeAlarm;
        private SimpleButton btnNewTypeAlarm;
        private GroupControl grpTypeAlarmDetail;
        private LabelControl labelControl1;
        private PictureEdit pctImageOn;
        private LabelControl labelControl5;
        private ComboBoxEdit cboLevel;
        private LabelControl labelControl4;
        private MemoEdit txtMessageSolution;
        private LabelControl labelControl3;
        private MemoEdit txtMessage;
        private LabelControl labelControl2;
        private TextEdit txtName;
        private ColorEdit cboBackColor;
        private LabelControl labelControl7;
        private SimpleButton btnDetelImageOn;
        private SimpleButton btnChangeImageOn;
        /// <summary>
        /// One dialog serves both the picture choice and the sound choice, so each use sets its
        /// folder and filter again.
        /// </summary>
        private OpenFileDialog ImageDefinition;
        private PanelControl panelControl3;
        private SimpleButton simpleButton1;
        private CheckEdit chkAudioAlarm;
        private LabelControl lblAudioRepeatSeconds;
        private SpinEdit speAudioRepeatSeconds;
        private TextEdit txtAudioFile;
        private LabelControl lblAudioFile;
        private SimpleButton btnAudioFile;
        private LabelControl lblAudioRepeatTime;
        private SpinEdit speAudioRepeatTime;
        private LabelControl lblAudioRepeat;
        private LabelControl lblAudioRepeatEvery;
        private TextEdit txtMailReceivers;
        private LabelControl lblMailReceivers;
        private CheckEdit chkSendMail;
        #endregion

        #region --- Inizializzazione ---
        /// <summary>
        /// Only builds the controls and wires events. The database is first read in the Load event.
        /// </summary>
        public AlarmTypeConfiguration()
        {
            InitializeComponent();
            // Sets the window icons from the licence settings held in Globals.
            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
            // LanguageChanged is static, so this subscription would outlive the form. It is
            // removed again in AlarmTypeConfiguration_Disposed.
            MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
            this.Disposed += AlarmTypeConfiguration_Disposed;
        }
        #endregion

        #region --- Eventi Maschera ---
        /// <summary>
        /// Prepares the grid and fills it once each time the form opens. Exceptions are only
        /// logged, so a failed setup leaves the form open with the detail panel disabled.
        /// </summary>
        private void AlarmTypeConfiguration_Load(object sender, EventArgs e)
        {
            try
            {
                // Stays disabled until a row is focused.
                grpTypeAlarmDetail.Enabled = false;

                // Columns are defined before the data source is set, so the view uses them rather
                // than building columns from the item properties.
                LoadSettingsgrdTypeAlarms();
                LoadgrdTypeAlarms();
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
        #endregion

        #region --- Gestione Griglia dei tipi di allarme ---
        /// <summary>
        /// Reloads every alarm type and rebinds the grid. Errors are logged with the method name
        /// and shown in a message box only when Globals.DEBUG is set.
        /// </summary>
        private void LoadgrdTypeAlarms()
        {
            try
            {
                // Clears the list the grid is currently bound to, before the query assigns the
                // field anew through its out argument.
                allTypeAlarms.Clear();
                Globals.BigQuery.GetTypeAlarmsByWhereClause("", out allTypeAlarms);
                // Each record gets the logged-in user's default language before the grid reads it.
                for (var i = 0; i < allTypeAlarms.Count; i++)
                    allTypeAlarms[i].UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;
                // Binds the list object itself, so the later Add in btnNewTypeAlarm_Click and
                // DeleteRow in btnDeleteTypeAlarm_Click act on the same list the handlers search.
                grdTypeAlarmControl.DataSource = allTypeAlarms;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "LoadgrdTypeAlarms", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Sets the look and behaviour of the grid view, creates the hidden ID column and the name
        /// column, and attaches the focus and sort handlers.
        /// </summary>
        private void LoadSettingsgrdTypeAlarms()
        {
            try
            {
                // 30 matches the height grdTypeAlarmView_CalcRowHeight forces on data rows.
                grdTypeAlarmView.RowHeight = 30;
                grdTypeAlarmView.Appearance.VertLine.BackColor = Color.Black;
                grdTypeAlarmView.Appearance.HorzLine.BackColor = Color.Black;

                // Header, footer and group-panel menus are switched off. The options below also
                // stop users moving, filtering, grouping or hiding columns, so the two columns
                // stay where the code expects them.
                grdTypeAlarmView.OptionsMenu.EnableColumnMenu = false;
                grdTypeAlarmView.OptionsMenu.EnableFooterMenu = false;
                grdTypeAlarmView.OptionsMenu.EnableGroupPanelMenu = false;

                grdTypeAlarmView.OptionsCustomization.AllowColumnMoving = false;
                grdTypeAlarmView.OptionsCustomization.AllowFilter = false;
                grdTypeAlarmView.OptionsCustomization.AllowGroup = false;
                grdTypeAlarmView.OptionsCustomization.AllowQuickHideColumns = false;

                grdTypeAlarmControl.EmbeddedNavigator.Name = string.Empty;
                grdTypeAlarmControl.MainView = grdTypeAlarmView;
                grdTypeAlarmView.OptionsView.ShowIndicator = false;
                grdTypeAlarmView.OptionsView.ShowGroupPanel = false;
                // With this off, the focused row keeps its highlight while the user types in the
                // detail editors and the grid has lost focus.
                grdTypeAlarmView.OptionsSelection.EnableAppearanceHideSelection = false;
                grdTypeAlarmView.OptionsBehavior.KeepFocusedRowOnUpdate = false;

                grdTypeAlarmControl.ViewCollection.AddRange(new BaseView[] { grdTypeAlarmView });
                grdTypeAlarmView.GridControl = grdTypeAlarmControl;
                grdTypeAlarmView.GroupSummary.AddRange(new[] { new GridGroupSummaryItem(SummaryItemType.Count, "OrderID", null, "") });
                grdTypeAlarmView.Name = "grdTypeAlarmView";


                // The ID column stays hidden but must exist, because every handler finds the
                // record through its cell value.
                grdTypeAlarm_Col_Guid.FieldName = "ID";
                grdTypeAlarm_Col_Guid.Name = "grdTypeAlarm_Col_Guid";
                grdTypeAlarm_Col_Guid.Visible = false;
                grdTypeAlarm_Col_Guid.VisibleIndex = grdTypeAlarm_Col_Guid_Index;
                grdTypeAlarm_Col_Guid.Width = 10;
                grdTypeAlarm_Col_Guid.OptionsColumn.AllowEdit = false;
                grdTypeAlarm_Col_Guid.OptionsFilter.AllowFilter = false;

                grdTypeAlarm_Col_Name.Caption = ml.ml_string(56, "Nome");
                // Shows the record's Description, the same field txtName edits.
                grdTypeAlarm_Col_Name.FieldName = "Description";
                grdTypeAlarm_Col_Name.Name = "grdTypeAlarm_Col_Name";
                grdTypeAlarm_Col_Name.Visible = true;
                grdTypeAlarm_Col_Name.VisibleIndex = grdTypeAlarm_Col_Name_Index;
                grdTypeAlarm_Col_Name.Width = 90;
                // Neither column can be edited or filtered, so every change goes through the
                // detail editors and their save handlers.
                grdTypeAlarm_Col_Name.OptionsColumn.AllowEdit = false;
                grdTypeAlarm_Col_Name.OptionsFilter.AllowFilter = false;
                // The name column also cannot take cell focus, so a click moves only the focused
                // row.
                grdTypeAlarm_Col_Name.OptionsColumn.AllowFocus = false;

                grdTypeAlarmView.Columns.Add(grdTypeAlarm_Col_Guid);
                grdTypeAlarmView.Columns.Add(grdTypeAlarm_Col_Name);
                // Index 0 is the ID column, since it was added first.
                grdTypeAlarmView.Columns[0].Visible = false;

                // Text colour and font for rows, the focused row and cell, the header and the
                // caption all come from WCSStyle.
                grdTypeAlarmView.Appearance.FocusedCell.ForeColor = WCSStyle.GeneralForeColor;
                grdTypeAlarmView.Appearance.FocusedCell.Font = WCSStyle.GeneralFont;
                grdTypeAlarmView.Appearance.FocusedRow.ForeColor = WCSStyle.GeneralForeColor;
                grdTypeAlarmView.Appearance.FocusedRow.Font = WCSStyle.GeneralFont;
                grdTypeAlarmView.Appearance.Row.ForeColor = WCSStyle.GeneralForeColor;
                grdTypeAlarmView.Appearance.Row.Font = WCSStyle.GeneralFont;
                grdTypeAlarmView.Appearance.HeaderPanel.ForeColor = WCSStyle.GeneralForeColor;
                grdTypeAlarmView.Appearance.HeaderPanel.Font = WCSStyle.GeneralFont;
                grdTypeAlarmView.Appearance.ViewCaption.ForeColor = WCSStyle.GeneralForeColor;
                grdTypeAlarmView.Appearance.ViewCaption.Font = WCSStyle.GeneralFont;

                // The focused row and cell share one fixed back colour.
                grdTypeAlarmView.Appearance.FocusedRow.BackColor = Color.FromArgb(182, 196, 226);
                grdTypeAlarmView.Appearance.FocusedCell.BackColor = Color.FromArgb(182, 196, 226);
                // Remove first, so the handlers stay attached exactly once if this setup runs
                // again.
                grdTypeAlarmView.FocusedRowChanged -= grdTypeAlarmView_FocusedRowChanged;
                grdTypeAlarmView.EndSorting -= grdTypeAlarmView_EndSorting;
                grdTypeAlarmView.FocusedRowChanged += grdTypeAlarmView_FocusedRowChanged;
                grdTypeAlarmView.EndSorting += grdTypeAlarmView_EndSorting;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Reuses the focus handler as a full reload of the detail panel.
        /// </summary>
        private void grdTypeAlarmView_EndSorting(object sender, EventArgs e)
        {
            // After a sort the focused handle may point to another record, so the detail is
            // reloaded. The handler reads neither argument, so nulls are passed.
            grdTypeAlarmView_FocusedRowChanged(null, null);
        }

        /// <summary>
        /// Copies the focused alarm type and its on-notification into the detail editors. It is
        /// also called with null arguments from grdTypeAlarmView_EndSorting, so neither argument
        /// may be read. AnotherFunctionIsRun is held for the whole copy, because each editor's
        /// change handler would otherwise save the value being loaded.
        /// </summary>
        private void grdTypeAlarmView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            try
            {
                // A negative handle means no data row is focused, for example in an empty grid, so
                // the detail is disabled.
                if (grdTypeAlarmView.FocusedRowHandle <= -1)
                {
                    grpTypeAlarmDetail.Enabled = false;
                    return;
                }

                // Match on the hidden ID cell, not the row handle, because handles follow the
                // sorted view while allTypeAlarms keeps load order. The result is -1 when nothing
                // is focused or no item has that ID.
                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                // Returns before the flag is set, so this path cannot leave it set. The editors
                // keep whatever they showed before.
                if (idx <= -1) return;
                AnotherFunctionIsRun = true;
                // Enabled only once a matching record is found, so every later edit has a record
                // to write to.
                grpTypeAlarmDetail.Enabled = true;
                txtName.Text = allTypeAlarms[idx].Description;
                txtMessage.Text = allTypeAlarms[idx].Message;
                txtMessageSolution.Text = allTypeAlarms[idx].MessageSolution;
                // The level items are strings, so the integer priority is turned into text to find
                // the matching item.
                cboLevel.SelectedItem = allTypeAlarms[idx].Priority.ToString();
                // An empty BackColor string means no colour, so the editor is blanked rather than
                // parsed.
                if (allTypeAlarms[idx].BackColor != "")
                    cboBackColor.Color = Conversion.RGBStringToColor(allTypeAlarms[idx].BackColor);
                else
                    cboBackColor.Text = string.Empty;


                BIGImageDB? image = null;
                // When the lookup fails, the picture is cleared rather than left over from the
                // previously focused type.
                if (Globals.BigQuery.GetImageByID(allTypeAlarms[idx].IDImageOn, out image))
                {
                    pctImageOn.Image = image.Image;
                }
                else
                {
                    pctImageOn.Image = null;
                }

                BIGNotificationDB? alarmNotification = null;
                // The true argument selects the notification for the alarm turning on. Sound
                // settings live only on that one. Mail settings are kept on both it and the off
                // notification, whose name ends in " (false)".
                if (Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out alarmNotification))
                {
                    // The sound editors follow the check box. When sound is on, the three interval
                    // controls are narrowed further below.
                    chkAudioAlarm.Checked = alarmNotification.WithAudio;
                    lblAudioFile.Enabled = chkAudioAlarm.Checked;
                    txtAudioFile.Enabled = chkAudioAlarm.Checked;
                    btnAudioFile.Enabled = chkAudioAlarm.Checked;
                    lblAudioRepeat.Enabled = chkAudioAlarm.Checked;
                    speAudioRepeatTime.Enabled = chkAudioAlarm.Checked;
                    lblAudioRepeatTime.Enabled = chkAudioAlarm.Checked;
                    lblAudioRepeatEvery.Enabled = chkAudioAlarm.Checked;
                    speAudioRepeatSeconds.Enabled = chkAudioAlarm.Checked;
                    lblAudioRepeatSeconds.Enabled = chkAudioAlarm.Checked;
                    if (alarmNotification.WithAudio)
                    {
                        BIGSoundDB? sound = null;
                        // Only the sound record's name is shown. The repeat values come from the
                        // notification itself.
                        if (Globals.BigQuery.GetSoundByID(alarmNotification.AudioID, out sound))
                        {
                            txtAudioFile.Text = sound.Name;
                        }
                        // Both spin values are set while the flag is up, so their ValueChanged
                        // handlers do not write them back or save.
                        speAudioRepeatSeconds.Value = alarmNotification.AudioRepeatSecondsInterval;
                        speAudioRepeatTime.Value = alarmNotification.AudioRepeatTimes;
                        // Interval controls are enabled only when the sound repeats, since a
                        // single play has no interval. Example: 3 plays with 10 seconds gives
                        // three plays 10 seconds apart.
                        lblAudioRepeatEvery.Enabled = speAudioRepeatTime.Value > 1;
                        speAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
                        lblAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
                    }
                    else
                    {
                        txtAudioFile.Text = string.Empty;
                        // These defaults match the spin limits: at least 1 play and 0 seconds
                        // between plays.
                        speAudioRepeatTime.Value = 1;
                        speAudioRepeatSeconds.Value = 0;
                    }


                    // Mail state is read from the on-notification only, although the mail handlers
                    // write both notifications.
                    chkSendMail.Checked = alarmNotification.WithMail;
                    txtMailReceivers.Enabled = chkSendMail.Checked;
                    lblMailReceivers.Enabled = chkSendMail.Checked;
                    if (alarmNotification.WithMail)
                    {
                        txtMailReceivers.Text = alarmNotification.MailReceivers;
                    }
                    else
                    {
                        txtMailReceivers.Text = string.Empty;
                    }
                }
                else
                {
                    // No on-notification exists, so the editors show the same defaults that
                    // chkAudioAlarm_CheckedChanged writes when sound is turned off: 1 play, 0
                    // seconds, and sound and mail unchecked.
                    chkAudioAlarm.Checked = false;
                    lblAudioFile.Enabled = false;
                    txtAudioFile.Enabled = false;
                    btnAudioFile.Enabled = false;
                    lblAudioRepeat.Enabled = false;
                    speAudioRepeatTime.Enabled = false;
                    lblAudioRepeatTime.Enabled = false;
                    lblAudioRepeatEvery.Enabled = false;
                    speAudioRepeatSeconds.Enabled = false;
                    lblAudioRepeatSeconds.Enabled = false;
                    txtAudioFile.Text = string.Empty;
                    speAudioRepeatTime.Value = 1;
                    speAudioRepeatSeconds.Value = 0;

                    chkSendMail.Checked = false;
                    txtMailReceivers.Enabled = false;
                    lblMailReceivers.Enabled = false;
                    txtMailReceivers.Text = string.Empty;
                }

                // Also cleared in the catch below, so an exception cannot leave every change
                // handler muted.
                AnotherFunctionIsRun = false;
            }
            catch (Exception ex)
            {
                AnotherFunctionIsRun = false;
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Creates, saves and lists a new alarm type, then focuses it so its detail loads. It
        /// starts with priority 1 and the max-level colour, the same pair
        /// cboLevel_SelectedIndexChanged would set for priority 1.
        /// </summary>
        private void btnNewTypeAlarm_Click(object sender, EventArgs e)
        {
            try
            {
                var type = new BIGTypeAlarmDB(ref Globals.BigLogger, Globals.CurrentUserLogged.DefaultLanguage, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // The number is the row count before the new row is added. Example: 4 rows gives
                // the name suffix 4.
                type.Description = ml.ml_string(586, "Nuovo ") + grdTypeAlarmView.RowCount;
                // Types made here are never default types, so btnDeleteTypeAlarm_Click can delete
                // them.
                type.IsDefaultType = false;
                type.Priority = 1;
                type.BackColor = Globals.ColorAlarmLevelMaxValue;
                // The type is saved before it is listed. RefreshData is needed because a List
                // raises no change events for the grid. Focusing the new row raises
                // FocusedRowChanged, which loads its detail.
                type.SaveChanges(Globals.CurrentUserLogged.Username);
                allTypeAlarms.Add(type);

                grdTypeAlarmView.RefreshData();
                // RowCount - 1 is the handle of the last row, which is where the added item shows
                // when the grid is unsorted.
                grdTypeAlarmView.FocusedRowHandle = grdTypeAlarmView.RowCount - 1;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Lets the user pick a picture, shows it, stores it as an image record and links that
        /// record to the focused type through IDImageOn. Cancelling the dialog changes nothing.
        /// </summary>
        private void btnChangeImageOn_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts in Icons\Alarm_Types under the program's start-up folder.
                // RestoreDirectory puts the working directory back after the dialog closes.
                ImageDefinition.InitialDirectory = Path.Combine(Application.StartupPath, "Icons\\Alarm_Types");
                ImageDefinition.Filter = ml.ml_string(587, "File di Immagine (*.jpg;*.jpeg;*.bmp;*.png;*.gif)|*.jpg;*.jpeg;*.bmp;*.png;*.gif|All files (*.*)|*.*");
                ImageDefinition.FilterIndex = 1;
                ImageDefinition.RestoreDirectory = true;
                if (ImageDefinition.ShowDialog() != DialogResult.OK)
                    return;
                pctImageOn.Image = null;
                // Image.FromFile keeps the file open for as long as the image is alive.
                pctImageOn.Image = Image.FromFile(ImageDefinition.FileName);

                //Salvataggio dell'immagine
                var image = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                image.LoadFromFile(ImageDefinition.FileName);
                // Only the file name is stored, without its folder. For example, alarm.png picked
                // from any folder gives alarm.png.
                image.Name = Path.GetFileName(ImageDefinition.FileName);
                // The extension without its dot, for example "alarm.png" gives "png". A name with
                // no extension makes Remove throw into the catch below.
                image.Format = Path.GetExtension(ImageDefinition.FileName).Remove(0, 1);

                // The image record is saved first, so its ID exists to link to the alarm type.
                image.SaveChanges(Globals.CurrentUserLogged.Username);

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                // Set on the in-memory record and then saved, so the bound list and the database
                // agree without a reload.
                allTypeAlarms[idx].IDImageOn = image.ID;
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Unlinks the picture from the focused type and clears the picture box. When the focused
        /// ID has no record, it does nothing.
        /// </summary>
        private void btnDetelImageOn_Click(object sender, EventArgs e)
        {
            try
            {
                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1)
                    return;

                // 0 is the value this form writes to unlink the picture. The image record itself
                // is not deleted here.
                allTypeAlarms[idx].IDImageOn = 0;
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
                pctImageOn.Image = null;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Saves the chosen priority and derives the back colour from it. Example: an item reading
        /// 3 gives priority 3, which is above 2, so the colour editor takes
        /// Globals.ColorAlarmLevelMinValue and BackColor is written from that colour.
        /// </summary>
        private void cboLevel_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                    return;

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                // Convert.ToInt32 parses the item text, so each level item must be a whole number.
                // Any other text throws, and the exception is only logged.
                allTypeAlarms[idx].Priority = Convert.ToInt32(cboLevel.SelectedItem);

                // Choosing a priority overwrites any colour. Priorities 1 and 2 take the max-level
                // colour and every higher number takes the min-level colour.
                if (allTypeAlarms[idx].Priority <= 2)
                    cboBackColor.Color = Conversion.RGBStringToColor(Globals.ColorAlarmLevelMaxValue);
                else
                    cboBackColor.Color = Conversion.RGBStringToColor(Globals.ColorAlarmLevelMinValue);

                // Stored as "R,G,B", for example red 255, green 0, blue 0 gives "255,0,0". This is
                // the form RGBStringToColor reads back when a row is focused.
                allTypeAlarms[idx].BackColor = cboBackColor.Color.R + "," + cboBackColor.Color.G + "," + cboBackColor.Color.B;

                // Priority and colour reach the database together in one save.
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Writes the name to the focused record and saves it on every edit of the box, then
        /// mirrors it into the grid.
        /// </summary>
        private void txtName_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                    return;

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                allTypeAlarms[idx].Description = txtName.Text;
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
                // Keeps the grid's name cell in step with the editor without reloading the list.
                grdTypeAlarmView.SetFocusedRowCellValue(grdTypeAlarm_Col_Name, txtName.Text);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Saves the message on every edit. Errors are logged with the method name rather than
        /// through LogException.
        /// </summary>
        private void txtMessage_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                    return;

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                allTypeAlarms[idx].Message = txtMessage.Text;
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "txtMessage_EditValueChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as txtMessage_EditValueChanged, applied to the solution text.
        /// </summary>
        private void txtMessageSolution_EditValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (AnotherFunctionIsRun)
                    return;

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                allTypeAlarms[idx].MessageSolution = txtMessageSolution.Text;
                allTypeAlarms[idx].SaveChanges(Globals.CurrentUserLogged.Username);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "txtMessageSolution_EditValueChanged", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Deletes the focused type from the database and from the grid, unless it is a default
        /// type. Does nothing on an empty grid or when the focused ID has no record.
        /// </summary>
        private void btnDeleteTypeAlarm_Click(object sender, EventArgs e)
        {
            try
            {
                if (grdTypeAlarmView.RowCount <= 0)
                    return;
                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                // Built-in types are never deleted. Only the message is shown for them.
                if (!allTypeAlarms[idx].IsDefaultType)
                {
                    // The database delete runs first. If it throws, the catch skips DeleteRow and
                    // the row stays in the grid.
                    allTypeAlarms[idx].Delete(Globals.CurrentUserLogged.Username);
                    // Deleting the focused row also takes the item out of the grid's bound list.
                    grdTypeAlarmView.DeleteRow(grdTypeAlarmView.FocusedRowHandle);
                }
                else
                {
                    MessageBox.Show(ml.ml_string(588, "Impossibile eliminare questo tipo di allarme poichè è uno dei tipi di allarme di default del software!!!"));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnDeleteTypeAlarm_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Also the form's CancelButton, so Escape closes the window the same way.
        /// </summary>
        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Only closes the form, because every change has already been saved by the editor
            // handlers.
            Close();
        }
        #endregion

        #region --- Internazionalizzazione ---
        /// <summary>
        /// Runs on each LanguageChanged event. The body is empty here, and a derived form can
        /// override it to react to the change.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }

        /// <summary>
        /// Public, and attached to this form's own Disposed event in the constructor.
        /// </summary>
        public void AlarmTypeConfiguration_Disposed(object sender, EventArgs e)
        {
            // Without this the static event would keep a reference to a closed form.
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }
        #endregion

        /// <summary>
        /// Turns sound on or off on the focused type's on-notification. Turning it on saves the
        /// record and links it to the type. Turning it off resets the sound editors quietly, then
        /// either deletes the record when mail is also off or keeps it for mail with its audio
        /// fields reset.
        /// </summary>
        void chkAudioAlarm_CheckedChanged(object sender, EventArgs e)
        {
            // Receives the error output of each SaveNotificationRelation call below.
            Exception ex = null;
            if (AnotherFunctionIsRun) return;
            var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
            if (idx <= -1)
                return;
            BIGNotificationDB? notification = null;
            // The notification is read again on each change rather than kept in a field, so the
            // lookup sees the latest saved state. When no record is found, a new one is started.
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
            {
                notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            // Each handler rebuilds the name from the current description, so a rename reaches the
            // notification only on the next notification change.
            notification.Name = allTypeAlarms[idx].Description + " (true)";
            notification.WithAudio = chkAudioAlarm.Checked;
            if (notification.WithAudio)
            {
                // Save before writing the relation, because the relation is keyed on
                // notification.ID.
                notification.SaveChanges(Globals.CurrentUserLogged.Username);
                // Links the notification ID, as text, to the type with the TypeAlarmTrue relation
                // kind.
                Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
            }
            else
            {
                AnotherFunctionIsRun = true;
                // Reset under the flag because the spin handlers save at once, and
                // speAudioRepeatSeconds_ValueChanged sets WithAudio back to true, which would undo
                // this uncheck.
                speAudioRepeatTime.Value = 1;
                speAudioRepeatSeconds.Value = 0;
                txtAudioFile.Text = "";
                AnotherFunctionIsRun = false;
                // With mail also off, nothing is left for the notification to do, so it is
                // deleted. The delete runs only when its ID is above -1. Otherwise only the audio
                // fields are reset and the notification stays for mail.
                if (!chkSendMail.Checked && notification.ID > -1)
                {
                    notification.Delete(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    // Audio fields go back to a sound ID of -1, 0 masking seconds, a 0-second
                    // interval and 1 play; the last two match the spin defaults. The record is
                    // then saved and linked again for its mail part.
                    notification.AudioID = -1;
                    notification.AudioMaskingTimeSeconds = 0;
                    notification.AudioRepeatSecondsInterval = 0;
                    notification.AudioRepeatTimes = 1;
                    notification.SaveChanges(Globals.CurrentUserLogged.Username);
                    Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
                }
            }

            // The sound editors follow the box. The interval controls also need more than one
            // play, which is never the case right after an uncheck, because the spin was just
            // reset to 1.
            lblAudioFile.Enabled = chkAudioAlarm.Checked;
            txtAudioFile.Enabled = chkAudioAlarm.Checked;
            btnAudioFile.Enabled = chkAudioAlarm.Checked;
            lblAudioRepeat.Enabled = chkAudioAlarm.Checked;
            speAudioRepeatTime.Enabled = chkAudioAlarm.Checked;
            lblAudioRepeatTime.Enabled = chkAudioAlarm.Checked;
            lblAudioRepeatEvery.Enabled = speAudioRepeatTime.Value > 1;
            speAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
            lblAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
        }

        /// <summary>
        /// Saves the play count to the on-notification and creates the record if it is missing.
        /// Unlike the interval handler, it leaves WithAudio as it was. Example: raising the count
        /// from 1 to 2 enables the interval controls, and going back to 1 disables them.
        /// </summary>
        private void speAudioRepeatTime_ValueChanged(object sender, EventArgs e)
        {
            Exception ex = null;
            if (AnotherFunctionIsRun) return;

            // Updated before the record lookup, so the controls change even when no type matches.
            lblAudioRepeatEvery.Enabled = speAudioRepeatTime.Value > 1;
            speAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
            lblAudioRepeatSeconds.Enabled = speAudioRepeatTime.Value > 1;
            var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
            if (idx <= -1) return;
            BIGNotificationDB? notification = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
            {
                notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification.Name = allTypeAlarms[idx].Description + " (true)";
            // The spin holds a decimal in the range 1 to 300, so it converts to an int without
            // loss.
            notification.AudioRepeatTimes = Convert.ToInt32(speAudioRepeatTime.Value);
            notification.SaveChanges(Globals.CurrentUserLogged.Username);
            Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
        }

        /// <summary>
        /// Picks a .wav file and stores it as a sound record. It then points the on-notification at
        /// that record with audio on and shows the chosen path. Cancelling the dialog changes
        /// nothing.
        /// </summary>
        private void btnAudioFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The same dialog serves images and sounds, so every field is set again on each
                // use.
                ImageDefinition.InitialDirectory = Application.StartupPath;
                // Only .wav files are offered, and unlike the image filter, this text is not
                // passed through the translation lookup.
                ImageDefinition.Filter = "File wave (*.wav)|*.wav";
                ImageDefinition.FilterIndex = 1;
                ImageDefinition.RestoreDirectory = true;
                if (ImageDefinition.ShowDialog() != DialogResult.OK)
                    return;

                var sound = new BIGSoundDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                sound.LoadFromFile(ImageDefinition.FileName);
                sound.Name = Path.GetFileName(ImageDefinition.FileName);
                // Same rule as for images: "beep.wav" gives "wav".
                sound.Format = Path.GetExtension(ImageDefinition.FileName).Remove(0, 1);

                // Saved before use, so sound.ID is set by the time AudioID takes it.
                sound.SaveChanges(Globals.CurrentUserLogged.Username);

                var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
                if (idx <= -1) return;
                BIGNotificationDB? notification = null;
                if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
                {
                    notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                }
                notification.Name = allTypeAlarms[idx].Description + " (true)";
                // Picking a sound also turns audio on for the notification, whatever the check box
                // shows.
                notification.WithAudio = true;
                notification.AudioID = sound.ID;

                notification.SaveChanges(Globals.CurrentUserLogged.Username);
                Exception relationError = null;
                Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out relationError, false);
                // Shows the full path here. FocusedRowChanged later shows the stored sound name,
                // which is only the file name.
                txtAudioFile.Text = ImageDefinition.FileName;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnAudioFile_Click", ex.Message);
                if (Globals.DEBUG) MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Saves the interval between plays to the on-notification, creating the record if it is
        /// missing, and marks the notification as having audio.
        /// </summary>
        private void speAudioRepeatSeconds_ValueChanged(object sender, EventArgs e)
        {
            Exception ex = null;
            if (AnotherFunctionIsRun) return;
            var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
            if (idx <= -1) return;
            BIGNotificationDB? notification = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
            {
                notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification.Name = allTypeAlarms[idx].Description + " (true)";
            // Setting an interval also marks the notification as having audio.
            notification.WithAudio = true;
            // MaxValue is 300, so the conversion to int cannot overflow.
            notification.AudioRepeatSecondsInterval = Convert.ToInt32(speAudioRepeatSeconds.Value);

            notification.SaveChanges(Globals.CurrentUserLogged.Username);
            Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
        }

        /// <summary>
        /// Turns mail on or off for both notifications of the focused type. The on-notification
        /// follows the same rules as chkAudioAlarm_CheckedChanged, with mail in place of sound. The
        /// off-notification is saved and linked while mail is on.
        /// </summary>
        private void chkSendMail_CheckedChanged(object sender, EventArgs e)
        {
            Exception ex = null;
            if (AnotherFunctionIsRun) return;
            var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
            if (idx <= -1)
                return;
            BIGNotificationDB? notification = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
            {
                notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification.Name = allTypeAlarms[idx].Description + " (true)";
            notification.WithMail = chkSendMail.Checked;
            if (notification.WithMail)
            {
                notification.SaveChanges(Globals.CurrentUserLogged.Username);
                Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
            }
            else
            {
                AnotherFunctionIsRun = true;
                // Cleared under the flag because txtMailReceivers_EditValueChanged sets WithMail
                // back to true and saves both notifications, which would undo this uncheck.
                txtMailReceivers.Text = "";
                AnotherFunctionIsRun = false;
                // Deletes only when sound is also off. Otherwise the sound part must survive, so
                // only the mail fields are blanked and the record is saved.
                if (!chkAudioAlarm.Checked && notification.ID > -1)
                {
                    notification.Delete(Globals.CurrentUserLogged.Username);
                }
                else
                {
                    notification.MailReceivers = string.Empty;
                    notification.MailMaskingTimeSeconds = 0;
                    notification.MailCustomText = string.Empty;
                    notification.MailCustomTitle = string.Empty;
                    notification.SaveChanges(Globals.CurrentUserLogged.Username);
                    Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);
                }
            }

            // The off notification is linked as TypeAlarmOff and this form gives it only mail
            // fields, so turning mail off deletes it outright once its ID is above -1.
            BIGNotificationDB? notification1 = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, false, out notification1))
            {
                notification1 = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification1.Name = allTypeAlarms[idx].Description + " (false)";
            notification1.WithMail = chkSendMail.Checked;
            if (notification1.WithMail)
            {
                notification1.SaveChanges(Globals.CurrentUserLogged.Username);
                Globals.BigQuery.SaveNotificationRelation(notification1.ID.ToString(), NotificationObjectKind.TypeAlarmFalse, allTypeAlarms[idx].ID, out ex, false);
            }
            else if (notification1.ID > -1)
            {
                notification1.Delete(Globals.CurrentUserLogged.Username);
            }
            // Receivers can be typed only while mail is on.
            txtMailReceivers.Enabled = chkSendMail.Checked;
            lblMailReceivers.Enabled = chkSendMail.Checked;
        }

        /// <summary>
        /// Writes the typed receivers to both notifications of the focused type, creating either
        /// one when missing, and marks both as sending mail. Clears made by code run under
        /// AnotherFunctionIsRun and so never reach this point.
        /// </summary>
        private void txtMailReceivers_EditValueChanged(object sender, EventArgs e)
        {
            Exception ex = null;
            if (AnotherFunctionIsRun) return;
            var idx = allTypeAlarms.FindIndex(type => type.ID == Convert.ToInt32(grdTypeAlarmView.GetFocusedRowCellValue(grdTypeAlarm_Col_Guid)));
            if (idx <= -1)
                return;
            BIGNotificationDB? notification = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, true, out notification))
            {
                notification = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification.Name = allTypeAlarms[idx].Description + " (true)";
            // Typing receivers turns mail on for the notification even if it had none.
            notification.WithMail = true;
            // The text is stored exactly as typed; nothing here splits or checks it.
            notification.MailReceivers = txtMailReceivers.Text;
            notification.SaveChanges(Globals.CurrentUserLogged.Username);
            Globals.BigQuery.SaveNotificationRelation(notification.ID.ToString(), NotificationObjectKind.TypeAlarmTrue, allTypeAlarms[idx].ID, out ex, false);


            // The same receivers are written to the off notification as well, so on and off alerts
            // reach the same people. This runs, with two saves, on every edit of the field.
            BIGNotificationDB? notification1 = null;
            if (!Globals.BigQuery.GetFirstNotificationByIDTypeAlarm(allTypeAlarms[idx].ID, false, out notification1))
            {
                notification1 = new BIGNotificationDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            }
            notification1.Name = allTypeAlarms[idx].Description + " (false)";
            notification1.WithMail = true;
            notification1.MailReceivers = txtMailReceivers.Text;
            notification1.SaveChanges(Globals.CurrentUserLogged.Username);
            Globals.BigQuery.SaveNotificationRelation(notification1.ID.ToString(), NotificationObjectKind.TypeAlarmFalse, allTypeAlarms[idx].ID, out ex, false);
        }

        /// <summary>
        /// Attached in InitializeComponent. When sender is null or not a GridView, the row counts
        /// as a data row and gets height 30.
        /// </summary>
        private void grdTypeAlarmView_CalcRowHeight(object sender, RowHeightEventArgs e)
        {
            // Data rows get a fixed height of 30. Group rows keep the grid's own height.
            if (!((sender as GridView)?.IsGroupRow(e.RowHandle) ?? false))
                e.RowHeight = 30;
        }

        #region --- Designer ---
        /// <summary>
        /// Disposes the designer container when disposing. The LanguageChanged handler is removed
        /// separately in AlarmTypeConfiguration_Disposed.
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
        /// Creates every control, applies sizes and texts from the form's resources, and attaches
        /// the editor and button handlers. The grid's focus and sort handlers are attached later,
        /// in LoadSettingsgrdTypeAlarms. BeginInit and SuspendLayout hold back updates until the
        /// matching EndInit and ResumeLayout calls at the end.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AlarmTypeConfiguration));
            ribbon = new RibbonControl();
            ribbonStatusBar = new RibbonStatusBar();
            clientPanel = new PanelControl();
            grpTypeAlarmDetail = new GroupControl();
            txtMailReceivers = new TextEdit();
            lblMailReceivers = new LabelControl();
            chkSendMail = new CheckEdit();
            lblAudioRepeatEvery = new LabelControl();
            lblAudioRepeatTime = new LabelControl();
            speAudioRepeatTime = new SpinEdit();
            lblAudioRepeat = new LabelControl();
            lblAudioRepeatSeconds = new LabelControl();
            speAudioRepeatSeconds = new SpinEdit();
            txtAudioFile = new TextEdit();
            lblAudioFile = new LabelControl();
            btnAudioFile = new SimpleButton();
            chkAudioAlarm = new CheckEdit();
            btnChangeImageOn = new SimpleButton();
            cboBackColor = new ColorEdit();
            labelControl7 = new LabelControl();
            btnDetelImageOn = new SimpleButton();
            pctImageOn = new PictureEdit();
            labelControl5 = new LabelControl();
            cboLevel = new ComboBoxEdit();
            labelControl4 = new LabelControl();
            txtMessageSolution = new MemoEdit();
            labelControl3 = new LabelControl();
            txtMessage = new MemoEdit();
            labelControl2 = new LabelControl();
            txtName = new TextEdit();
            labelControl1 = new LabelControl();
            panelControl1 = new PanelControl();
            grdTypeAlarmControl = new GridControl();
            grdTypeAlarmView = new GridView();
            panelControl2 = new PanelControl();
            btnDeleteTypeAlarm = new SimpleButton();
            btnNewTypeAlarm = new SimpleButton();
            panelControl3 = new PanelControl();
            simpleButton1 = new SimpleButton();
            ImageDefinition = new OpenFileDialog();
            ((ISupportInitialize)ribbon).BeginInit();
            ((ISupportInitialize)clientPanel).BeginInit();
            clientPanel.SuspendLayout();
            ((ISupportInitialize)grpTypeAlarmDetail).BeginInit();
            grpTypeAlarmDetail.SuspendLayout();
            ((ISupportInitialize)txtMailReceivers.Properties).BeginInit();
            ((ISupportInitialize)chkSendMail.Properties).BeginInit();
            ((ISupportInitialize)speAudioRepeatTime.Properties).BeginInit();
            ((ISupportInitialize)speAudioRepeatSeconds.Properties).BeginInit();
            ((ISupportInitialize)txtAudioFile.Properties).BeginInit();
            ((ISupportInitialize)chkAudioAlarm.Properties).BeginInit();
            ((ISupportInitialize)cboBackColor.Properties).BeginInit();
            ((ISupportInitialize)pctImageOn.Properties).BeginInit();
            ((ISupportInitialize)cboLevel.Properties).BeginInit();
            ((ISupportInitialize)txtMessageSolution.Properties).BeginInit();
            ((ISupportInitialize)txtMessage.Properties).BeginInit();
            ((ISupportInitialize)txtName.Properties).BeginInit();
            ((ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((ISupportInitialize)grdTypeAlarmControl).BeginInit();
            ((ISupportInitialize)grdTypeAlarmView).BeginInit();
            ((ISupportInitialize)panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            ((ISupportInitialize)panelControl3).BeginInit();
            panelControl3.SuspendLayout();
            SuspendLayout();

            // ribbon
            resources.ApplyResources(ribbon, "ribbon");
            ribbon.ExpandCollapseItem.Id = 0;
            ribbon.Items.AddRange(new BarItem[] { ribbon.ExpandCollapseItem });
            ribbon.MaxItemId = 1;
            ribbon.Name = "ribbon";
            ribbon.RibbonStyle = RibbonControlStyle.Office2007;
            ribbon.ShowCategoryInCaption = false;
            ribbon.ShowPageHeadersMode = ShowPageHeadersMode.Show;
            ribbon.ShowToolbarCustomizeItem = false;
            ribbon.StatusBar = ribbonStatusBar;
            ribbon.Toolbar.ShowCustomizeItem = false;
            ribbon.ToolbarLocation = RibbonQuickAccessToolbarLocation.Hidden;

            // ribbonStatusBar
            resources.ApplyResources(ribbonStatusBar, "ribbonStatusBar");
            ribbonStatusBar.Name = "ribbonStatusBar";
            ribbonStatusBar.Ribbon = ribbon;

            // clientPanel
            clientPanel.BorderStyle = BorderStyles.NoBorder;
            clientPanel.Controls.Add(grpTypeAlarmDetail);
            clientPanel.Controls.Add(panelControl1);
            clientPanel.Controls.Add(panelControl3);
            resources.ApplyResources(clientPanel, "clientPanel");
            clientPanel.Name = "clientPanel";

            // grpTypeAlarmDetail
            grpTypeAlarmDetail.AppearanceCaption.Font = (Font)resources.GetObject("grpTypeAlarmDetail.AppearanceCaption.Font");
            grpTypeAlarmDetail.AppearanceCaption.ForeColor = (Color)resources.GetObject("grpTypeAlarmDetail.AppearanceCaption.ForeColor");
            grpTypeAlarmDetail.AppearanceCaption.Options.UseFont = true;
            grpTypeAlarmDetail.AppearanceCaption.Options.UseForeColor = true;
            grpTypeAlarmDetail.Controls.Add(txtMailReceivers);
            grpTypeAlarmDetail.Controls.Add(lblMailReceivers);
            grpTypeAlarmDetail.Controls.Add(chkSendMail);
            grpTypeAlarmDetail.Controls.Add(lblAudioRepeatEvery);
            grpTypeAlarmDetail.Controls.Add(lblAudioRepeatTime);
            grpTypeAlarmDetail.Controls.Add(speAudioRepeatTime);
            grpTypeAlarmDetail.Controls.Add(lblAudioRepeat);
            grpTypeAlarmDetail.Controls.Add(lblAudioRepeatSeconds);
            grpTypeAlarmDetail.Controls.Add(speAudioRepeatSeconds);
            grpTypeAlarmDetail.Controls.Add(txtAudioFile);
            grpTypeAlarmDetail.Controls.Add(lblAudioFile);
            grpTypeAlarmDetail.Controls.Add(btnAudioFile);
            grpTypeAlarmDetail.Controls.Add(chkAudioAlarm);
            grpTypeAlarmDetail.Controls.Add(btnChangeImageOn);
            grpTypeAlarmDetail.Controls.Add(cboBackColor);
            grpTypeAlarmDetail.Controls.Add(labelControl7);
            grpTypeAlarmDetail.Controls.Add(btnDetelImageOn);
            grpTypeAlarmDetail.Controls.Add(pctImageOn);
            grpTypeAlarmDetail.Controls.Add(labelControl5);
            grpTypeAlarmDetail.Controls.Add(cboLevel);
            grpTypeAlarmDetail.Controls.Add(labelControl4);
            grpTypeAlarmDetail.Controls.Add(txtMessageSolution);
            grpTypeAlarmDetail.Controls.Add(labelControl3);
            grpTypeAlarmDetail.Controls.Add(txtMessage);
            grpTypeAlarmDetail.Controls.Add(labelControl2);
            grpTypeAlarmDetail.Controls.Add(txtName);
            grpTypeAlarmDetail.Controls.Add(labelControl1);
            resources.ApplyResources(grpTypeAlarmDetail, "grpTypeAlarmDetail");
            grpTypeAlarmDetail.Name = "grpTypeAlarmDetail";

            // txtMailReceivers
            resources.ApplyResources(txtMailReceivers, "txtMailReceivers");
            txtMailReceivers.MenuManager = ribbon;
            txtMailReceivers.Name = "txtMailReceivers";
            txtMailReceivers.Properties.Appearance.Font = (Font)resources.GetObject("txtMailReceivers.Properties.Appearance.Font");
            txtMailReceivers.Properties.Appearance.ForeColor = (Color)resources.GetObject("txtMailReceivers.Properties.Appearance.ForeColor");
            txtMailReceivers.Properties.Appearance.Options.UseFont = true;
            txtMailReceivers.Properties.Appearance.Options.UseForeColor = true;
            txtMailReceivers.EditValueChanged += txtMailReceivers_EditValueChanged;

            // lblMailReceivers
            lblMailReceivers.Appearance.Font = (Font)resources.GetObject("lblMailReceivers.Appearance.Font");
            lblMailReceivers.Appearance.ForeColor = (Color)resources.GetObject("lblMailReceivers.Appearance.ForeColor");
            lblMailReceivers.Appearance.Options.UseFont = true;
            lblMailReceivers.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblMailReceivers, "lblMailReceivers");
            lblMailReceivers.Name = "lblMailReceivers";

            // chkSendMail
            resources.ApplyResources(chkSendMail, "chkSendMail");
            chkSendMail.MenuManager = ribbon;
            chkSendMail.Name = "chkSendMail";
            chkSendMail.Properties.Appearance.Font = (Font)resources.GetObject("chkSendMail.Properties.Appearance.Font");
            chkSendMail.Properties.Appearance.ForeColor = (Color)resources.GetObject("chkSendMail.Properties.Appearance.ForeColor");
            chkSendMail.Properties.Appearance.Options.UseFont = true;
            chkSendMail.Properties.Appearance.Options.UseForeColor = true;
            chkSendMail.Properties.Appearance.Options.UseTextOptions = true;
            chkSendMail.Properties.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            chkSendMail.Properties.Caption = resources.GetString("chkSendMail.Properties.Caption");
            chkSendMail.CheckedChanged += chkSendMail_CheckedChanged;

            // lblAudioRepeatEvery
            lblAudioRepeatEvery.Appearance.Font = (Font)resources.GetObject("lblAudioRepeatEvery.Appearance.Font");
            lblAudioRepeatEvery.Appearance.ForeColor = (Color)resources.GetObject("lblAudioRepeatEvery.Appearance.ForeColor");
            lblAudioRepeatEvery.Appearance.Options.UseFont = true;
            lblAudioRepeatEvery.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblAudioRepeatEvery, "lblAudioRepeatEvery");
            lblAudioRepeatEvery.Name = "lblAudioRepeatEvery";

            // lblAudioRepeatTime
            lblAudioRepeatTime.Appearance.Font = (Font)resources.GetObject("lblAudioRepeatTime.Appearance.Font");
            lblAudioRepeatTime.Appearance.ForeColor = (Color)resources.GetObject("lblAudioRepeatTime.Appearance.ForeColor");
            lblAudioRepeatTime.Appearance.Options.UseFont = true;
            lblAudioRepeatTime.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblAudioRepeatTime, "lblAudioRepeatTime");
            lblAudioRepeatTime.Name = "lblAudioRepeatTime";

            // speAudioRepeatTime
            resources.ApplyResources(speAudioRepeatTime, "speAudioRepeatTime");
            speAudioRepeatTime.MenuManager = ribbon;
            speAudioRepeatTime.Name = "speAudioRepeatTime";
            speAudioRepeatTime.Properties.Appearance.Font = (Font)resources.GetObject("speAudioRepeatTime.Properties.Appearance.Font");
            speAudioRepeatTime.Properties.Appearance.ForeColor = (Color)resources.GetObject("speAudioRepeatTime.Properties.Appearance.ForeColor");
            speAudioRepeatTime.Properties.Appearance.Options.UseFont = true;
            speAudioRepeatTime.Properties.Appearance.Options.UseForeColor = true;
            speAudioRepeatTime.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            speAudioRepeatTime.Properties.Mask.EditMask = resources.GetString("speAudioRepeatTime.Properties.Mask.EditMask");
            speAudioRepeatTime.Properties.MaxValue = new decimal(new int[] { 300, 0, 0, 0 });
            speAudioRepeatTime.Properties.MinValue = new decimal(new int[] { 1, 0, 0, 0 });
            speAudioRepeatTime.ValueChanged += speAudioRepeatTime_ValueChanged;

            // lblAudioRepeat
            lblAudioRepeat.Appearance.Font = (Font)resources.GetObject("lblAudioRepeat.Appearance.Font");
            lblAudioRepeat.Appearance.ForeColor = (Color)resources.GetObject("lblAudioRepeat.Appearance.ForeColor");
            lblAudioRepeat.Appearance.Options.UseFont = true;
            lblAudioRepeat.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblAudioRepeat, "lblAudioRepeat");
            lblAudioRepeat.Name = "lblAudioRepeat";

            // lblAudioRepeatSeconds
            lblAudioRepeatSeconds.Appearance.Font = (Font)resources.GetObject("lblAudioRepeatSeconds.Appearance.Font");
            lblAudioRepeatSeconds.Appearance.ForeColor = (Color)resources.GetObject("lblAudioRepeatSeconds.Appearance.ForeColor");
            lblAudioRepeatSeconds.Appearance.Options.UseFont = true;
            lblAudioRepeatSeconds.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblAudioRepeatSeconds, "lblAudioRepeatSeconds");
            lblAudioRepeatSeconds.Name = "lblAudioRepeatSeconds";

            // speAudioRepeatSeconds
            resources.ApplyResources(speAudioRepeatSeconds, "speAudioRepeatSeconds");
            speAudioRepeatSeconds.MenuManager = ribbon;
            speAudioRepeatSeconds.Name = "speAudioRepeatSeconds";
            speAudioRepeatSeconds.Properties.Appearance.Font = (Font)resources.GetObject("speAudioRepeatSeconds.Properties.Appearance.Font");
            speAudioRepeatSeconds.Properties.Appearance.ForeColor = (Color)resources.GetObject("speAudioRepeatSeconds.Properties.Appearance.ForeColor");
            speAudioRepeatSeconds.Properties.Appearance.Options.UseFont = true;
            speAudioRepeatSeconds.Properties.Appearance.Options.UseForeColor = true;
            speAudioRepeatSeconds.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
            speAudioRepeatSeconds.Properties.Mask.EditMask = resources.GetString("speAudioRepeatSeconds.Properties.Mask.EditMask");
            speAudioRepeatSeconds.Properties.MaxValue = new decimal(new int[] { 300, 0, 0, 0 });
            speAudioRepeatSeconds.ValueChanged += speAudioRepeatSeconds_ValueChanged;

            // txtAudioFile
            resources.ApplyResources(txtAudioFile, "txtAudioFile");
            txtAudioFile.MenuManager = ribbon;
            txtAudioFile.Name = "txtAudioFile";
            txtAudioFile.Properties.Appearance.Font = (Font)resources.GetObject("txtAudioFile.Properties.Appearance.Font");
            txtAudioFile.Properties.Appearance.ForeColor = (Color)resources.GetObject("txtAudioFile.Properties.Appearance.ForeColor");
            txtAudioFile.Properties.Appearance.Options.UseFont = true;
            txtAudioFile.Properties.Appearance.Options.UseForeColor = true;

            // lblAudioFile
            lblAudioFile.Appearance.Font = (Font)resources.GetObject("lblAudioFile.Appearance.Font");
            lblAudioFile.Appearance.ForeColor = (Color)resources.GetObject("lblAudioFile.Appearance.ForeColor");
            lblAudioFile.Appearance.Options.UseFont = true;
            lblAudioFile.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(lblAudioFile, "lblAudioFile");
            lblAudioFile.Name = "lblAudioFile";

            // btnAudioFile
            btnAudioFile.Appearance.Font = (Font)resources.GetObject("btnAudioFile.Appearance.Font");
            btnAudioFile.Appearance.ForeColor = (Color)resources.GetObject("btnAudioFile.Appearance.ForeColor");
            btnAudioFile.Appearance.Options.UseFont = true;
            btnAudioFile.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(btnAudioFile, "btnAudioFile");
            btnAudioFile.Name = "btnAudioFile";
            btnAudioFile.Click += btnAudioFile_Click;

            // chkAudioAlarm
            resources.ApplyResources(chkAudioAlarm, "chkAudioAlarm");
            chkAudioAlarm.MenuManager = ribbon;
            chkAudioAlarm.Name = "chkAudioAlarm";
            chkAudioAlarm.Properties.Appearance.Font = (Font)resources.GetObject("chkAudioAlarm.Properties.Appearance.Font");
            chkAudioAlarm.Properties.Appearance.ForeColor = (Color)resources.GetObject("chkAudioAlarm.Properties.Appearance.ForeColor");
            chkAudioAlarm.Properties.Appearance.Options.UseFont = true;
            chkAudioAlarm.Properties.Appearance.Options.UseForeColor = true;
            chkAudioAlarm.Properties.Appearance.Options.UseTextOptions = true;
            chkAudioAlarm.Properties.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            chkAudioAlarm.Properties.Caption = resources.GetString("chkAudioAlarm.Properties.Caption");
            chkAudioAlarm.CheckedChanged += chkAudioAlarm_CheckedChanged;

            // btnChangeImageOn
            btnChangeImageOn.Appearance.Font = (Font)resources.GetObject("btnChangeImageOn.Appearance.Font");
            btnChangeImageOn.Appearance.ForeColor = (Color)resources.GetObject("btnChangeImageOn.Appearance.ForeColor");
            btnChangeImageOn.Appearance.Options.UseFont = true;
            btnChangeImageOn.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(btnChangeImageOn, "btnChangeImageOn");
            btnChangeImageOn.Name = "btnChangeImageOn";
            btnChangeImageOn.Click += btnChangeImageOn_Click;

            // cboBackColor
            resources.ApplyResources(cboBackColor, "cboBackColor");
            cboBackColor.MenuManager = ribbon;
            cboBackColor.Name = "cboBackColor";
            cboBackColor.Properties.Appearance.Font = (Font)resources.GetObject("cboBackColor.Properties.Appearance.Font");
            cboBackColor.Properties.Appearance.ForeColor = (Color)resources.GetObject("cboBackColor.Properties.Appearance.ForeColor");
            cboBackColor.Properties.Appearance.Options.UseFont = true;
            cboBackColor.Properties.Appearance.Options.UseForeColor = true;
            cboBackColor.Properties.ShowColorDialog = false;
            cboBackColor.Properties.ShowCustomColors = false;
            cboBackColor.Properties.ShowDropDown = ShowDropDown.Never;
            cboBackColor.Properties.ShowPopupShadow = false;
            cboBackColor.Properties.ShowSystemColors = false;
            cboBackColor.Properties.ShowWebColors = false;

            // labelControl7
            labelControl7.Appearance.Font = (Font)resources.GetObject("labelControl7.Appearance.Font");
            labelControl7.Appearance.ForeColor = (Color)resources.GetObject("labelControl7.Appearance.ForeColor");
            labelControl7.Appearance.Options.UseFont = true;
            labelControl7.Appearance.Options.UseForeColor = true;
            labelControl7.Appearance.Options.UseTextOptions = true;
            labelControl7.Appearance.TextOptions.WordWrap = WordWrap.NoWrap;
            resources.ApplyResources(labelControl7, "labelControl7");
            labelControl7.Name = "labelControl7";

            // btnDetelImageOn
            btnDetelImageOn.Appearance.Font = (Font)resources.GetObject("btnDetelImageOn.Appearance.Font");
            btnDetelImageOn.Appearance.ForeColor = (Color)resources.GetObject("btnDetelImageOn.Appearance.ForeColor");
            btnDetelImageOn.Appearance.Options.UseFont = true;
            btnDetelImageOn.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(btnDetelImageOn, "btnDetelImageOn");
            btnDetelImageOn.Name = "btnDetelImageOn";
            btnDetelImageOn.Click += btnDetelImageOn_Click;

            // pctImageOn
            resources.ApplyResources(pctImageOn, "pctImageOn");
            pctImageOn.MenuManager = ribbon;
            pctImageOn.Name = "pctImageOn";
            pctImageOn.Properties.NullText = resources.GetString("pctImageOn.Properties.NullText");
            pctImageOn.Properties.ShowMenu = false;

            // labelControl5
            labelControl5.Appearance.Font = (Font)resources.GetObject("labelControl5.Appearance.Font");
            labelControl5.Appearance.ForeColor = (Color)resources.GetObject("labelControl5.Appearance.ForeColor");
            labelControl5.Appearance.Options.UseFont = true;
            labelControl5.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl5, "labelControl5");
            labelControl5.Name = "labelControl5";

            // cboLevel
            resources.ApplyResources(cboLevel, "cboLevel");
            cboLevel.MenuManager = ribbon;
            cboLevel.Name = "cboLevel";
            cboLevel.Properties.Appearance.Font = (Font)resources.GetObject("cboLevel.Properties.Appearance.Font");
            cboLevel.Properties.Appearance.ForeColor = (Color)resources.GetObject("cboLevel.Properties.Appearance.ForeColor");
            cboLevel.Properties.Appearance.Options.UseFont = true;
            cboLevel.Properties.Appearance.Options.UseForeColor = true;
            cboLevel.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton((ButtonPredefines)resources.GetObject("cboLevel.Properties.Buttons")) });
            cboLevel.Properties.Items.AddRange(new object[]
            {
                resources.GetString("cboLevel.Properties.Items"),
                resources.GetString("cboLevel.Properties.Items1"),
                resources.GetString("cboLevel.Properties.Items2"),
                resources.GetString("cboLevel.Properties.Items3")
            });
            cboLevel.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cboLevel.SelectedIndexChanged += cboLevel_SelectedIndexChanged;

            // labelControl4
            labelControl4.Appearance.Font = (Font)resources.GetObject("labelControl4.Appearance.Font");
            labelControl4.Appearance.ForeColor = (Color)resources.GetObject("labelControl4.Appearance.ForeColor");
            labelControl4.Appearance.Options.UseFont = true;
            labelControl4.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl4, "labelControl4");
            labelControl4.Name = "labelControl4";

            // txtMessageSolution
            resources.ApplyResources(txtMessageSolution, "txtMessageSolution");
            txtMessageSolution.MenuManager = ribbon;
            txtMessageSolution.Name = "txtMessageSolution";
            txtMessageSolution.Properties.Appearance.Font = (Font)resources.GetObject("txtMessageSolution.Properties.Appearance.Font");
            txtMessageSolution.Properties.Appearance.ForeColor = (Color)resources.GetObject("txtMessageSolution.Properties.Appearance.ForeColor");
            txtMessageSolution.Properties.Appearance.Options.UseFont = true;
            txtMessageSolution.Properties.Appearance.Options.UseForeColor = true;
            txtMessageSolution.EditValueChanged += txtMessageSolution_EditValueChanged;

            // labelControl3
            labelControl3.Appearance.Font = (Font)resources.GetObject("labelControl3.Appearance.Font");
            labelControl3.Appearance.ForeColor = (Color)resources.GetObject("labelControl3.Appearance.ForeColor");
            labelControl3.Appearance.Options.UseFont = true;
            labelControl3.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl3, "labelControl3");
            labelControl3.Name = "labelControl3";

            // txtMessage
            resources.ApplyResources(txtMessage, "txtMessage");
            txtMessage.MenuManager = ribbon;
            txtMessage.Name = "txtMessage";
            txtMessage.Properties.Appearance.Font = (Font)resources.GetObject("txtMessage.Properties.Appearance.Font");
            txtMessage.Properties.Appearance.ForeColor = (Color)resources.GetObject("txtMessage.Properties.Appearance.ForeColor");
            txtMessage.Properties.Appearance.Options.UseFont = true;
            txtMessage.Properties.Appearance.Options.UseForeColor = true;
            txtMessage.EditValueChanged += txtMessage_EditValueChanged;

            // labelControl2
            labelControl2.Appearance.Font = (Font)resources.GetObject("labelControl2.Appearance.Font");
            labelControl2.Appearance.ForeColor = (Color)resources.GetObject("labelControl2.Appearance.ForeColor");
            labelControl2.Appearance.Options.UseFont = true;
            labelControl2.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl2, "labelControl2");
            labelControl2.Name = "labelControl2";

            // txtName
            resources.ApplyResources(txtName, "txtName");
            txtName.MenuManager = ribbon;
            txtName.Name = "txtName";
            txtName.Properties.Appearance.Font = (Font)resources.GetObject("txtName.Properties.Appearance.Font");
            txtName.Properties.Appearance.ForeColor = (Color)resources.GetObject("txtName.Properties.Appearance.ForeColor");
            txtName.Properties.Appearance.Options.UseFont = true;
            txtName.Properties.Appearance.Options.UseForeColor = true;
            txtName.EditValueChanged += txtName_EditValueChanged;

            // labelControl1
            labelControl1.Appearance.Font = (Font)resources.GetObject("labelControl1.Appearance.Font");
            labelControl1.Appearance.ForeColor = (Color)resources.GetObject("labelControl1.Appearance.ForeColor");
            labelControl1.Appearance.Options.UseFont = true;
            labelControl1.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(labelControl1, "labelControl1");
            labelControl1.Name = "labelControl1";

            // panelControl1
            panelControl1.Controls.Add(grdTypeAlarmControl);
            panelControl1.Controls.Add(panelControl2);
            resources.ApplyResources(panelControl1, "panelControl1");
            panelControl1.Name = "panelControl1";

            // grdTypeAlarmControl
            resources.ApplyResources(grdTypeAlarmControl, "grdTypeAlarmControl");
            grdTypeAlarmControl.MainView = grdTypeAlarmView;
            grdTypeAlarmControl.MenuManager = ribbon;
            grdTypeAlarmControl.Name = "grdTypeAlarmControl";
            grdTypeAlarmControl.ViewCollection.AddRange(new BaseView[] { grdTypeAlarmView });

            // grdTypeAlarmView
            grdTypeAlarmView.GridControl = grdTypeAlarmControl;
            grdTypeAlarmView.Name = "grdTypeAlarmView";
            grdTypeAlarmView.CalcRowHeight += grdTypeAlarmView_CalcRowHeight;

            // panelControl2
            panelControl2.Controls.Add(btnDeleteTypeAlarm);
            panelControl2.Controls.Add(btnNewTypeAlarm);
            resources.ApplyResources(panelControl2, "panelControl2");
            panelControl2.Name = "panelControl2";

            // btnDeleteTypeAlarm
            btnDeleteTypeAlarm.Appearance.Font = (Font)resources.GetObject("btnDeleteTypeAlarm.Appearance.Font");
            btnDeleteTypeAlarm.Appearance.ForeColor = (Color)resources.GetObject("btnDeleteTypeAlarm.Appearance.ForeColor");
            btnDeleteTypeAlarm.Appearance.Options.UseFont = true;
            btnDeleteTypeAlarm.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(btnDeleteTypeAlarm, "btnDeleteTypeAlarm");
            btnDeleteTypeAlarm.ImageOptions.Image = (Image)resources.GetObject("btnDeleteTypeAlarm.ImageOptions.Image");
            btnDeleteTypeAlarm.Name = "btnDeleteTypeAlarm";
            btnDeleteTypeAlarm.Click += btnDeleteTypeAlarm_Click;

            // btnNewTypeAlarm
            btnNewTypeAlarm.Appearance.Font = (Font)resources.GetObject("btnNewTypeAlarm.Appearance.Font");
            btnNewTypeAlarm.Appearance.ForeColor = (Color)resources.GetObject("btnNewTypeAlarm.Appearance.ForeColor");
            btnNewTypeAlarm.Appearance.Options.UseFont = true;
            btnNewTypeAlarm.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(btnNewTypeAlarm, "btnNewTypeAlarm");
            btnNewTypeAlarm.ImageOptions.Image = (Image)resources.GetObject("btnNewTypeAlarm.ImageOptions.Image");
            btnNewTypeAlarm.Name = "btnNewTypeAlarm";
            btnNewTypeAlarm.Click += btnNewTypeAlarm_Click;

            // panelControl3
            panelControl3.Controls.Add(simpleButton1);
            resources.ApplyResources(panelControl3, "panelControl3");
            panelControl3.Name = "panelControl3";

            // simpleButton1
            simpleButton1.Appearance.Font = (Font)resources.GetObject("simpleButton1.Appearance.Font");
            simpleButton1.Appearance.ForeColor = (Color)resources.GetObject("simpleButton1.Appearance.ForeColor");
            simpleButton1.Appearance.Options.UseFont = true;
            simpleButton1.Appearance.Options.UseForeColor = true;
            simpleButton1.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(simpleButton1, "simpleButton1");
            simpleButton1.ImageOptions.Image = (Image)resources.GetObject("simpleButton1.ImageOptions.Image");
            simpleButton1.Name = "simpleButton1";
            simpleButton1.Click += simpleButton1_Click;

            // AlarmTypeConfiguration
            AllowFormGlass = DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = simpleButton1;
            ControlBox = false;
            Controls.Add(clientPanel);
            Controls.Add(ribbonStatusBar);
            Controls.Add(ribbon);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AlarmTypeConfiguration";
            Ribbon = ribbon;
            StatusBar = ribbonStatusBar;
            Load += AlarmTypeConfiguration_Load;

            ((ISupportInitialize)ribbon).EndInit();
            ((ISupportInitialize)clientPanel).EndInit();
            clientPanel.ResumeLayout(false);
            ((ISupportInitialize)grpTypeAlarmDetail).EndInit();
            grpTypeAlarmDetail.ResumeLayout(false);
            grpTypeAlarmDetail.PerformLayout();
            ((ISupportInitialize)txtMailReceivers.Properties).EndInit();
            ((ISupportInitialize)chkSendMail.Properties).EndInit();
            ((ISupportInitialize)speAudioRepeatTime.Properties).EndInit();
            ((ISupportInitialize)speAudioRepeatSeconds.Properties).EndInit();
            ((ISupportInitialize)txtAudioFile.Properties).EndInit();
            ((ISupportInitialize)chkAudioAlarm.Properties).EndInit();
            ((ISupportInitialize)cboBackColor.Properties).EndInit();
            ((ISupportInitialize)pctImageOn.Properties).EndInit();
            ((ISupportInitialize)cboLevel.Properties).EndInit();
            ((ISupportInitialize)txtMessageSolution.Properties).EndInit();
            ((ISupportInitialize)txtMessage.Properties).EndInit();
            ((ISupportInitialize)txtName.Properties).EndInit();
            ((ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            ((ISupportInitialize)grdTypeAlarmControl).EndInit();
            ((ISupportInitialize)grdTypeAlarmView).EndInit();
            ((ISupportInitialize)panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ((ISupportInitialize)panelControl3).EndInit();
            panelControl3.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
