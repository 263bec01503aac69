/*
 * Builds two kinds of clickable box widgets on a scrollable parent: one for a scenario and one for
 * an environment. Each constructor creates its box, styles it, tags it with the owning device,
 * adds it to the parent control and registers the device with a global dispatcher under its ID, so
 * later updates come back through UpdateRunningState or ChangeByDB. A click on a box is raised
 * again as the device's own Click event. The environment device keeps the last environment it
 * painted, and compares new data against it to decide how much to repaint.
 */
using System;
using System.IO;

using System.Drawing;
using System.Windows.Forms;

using MultiLang;
using BIG.Static.Enum;
using BIG.Database.Classes;
using DevExpress.XtraBars;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    //--------------------------------- AnalyticDevice_Scenario  ---------------------------------

    public class AnalyticDevice_Scenario : GenericAnalyticDevice 
    {
        /// <summary>
        /// Key under which the device is registered with the scenario dispatcher, and the suffix of
        /// the box's control name: ID 7 gives the name "scenario7".
        /// </summary>
        public int ScenarioID;
        public string ScenarioName;
        private MasterScenarioBox ScenarioBox;
        private ToolTip toolTipWidget;

        /// <summary>
        /// Raised from ScenarioBox_Click with this device as sender, not the inner box, so
        /// subscribers get the scenario ID and name directly.
        /// </summary>
        public event EventHandler Click;

        // ---------------- SCENARI ------------------

        public AnalyticDevice_Scenario(int IDScenario, string Name, ScrollableControl ParentControl, Point Location, bool Running)
        {
            // Any failure below is logged, and shown when Globals.DEBUG is set, and the remaining
            // steps are skipped, so the box may end up neither added to the parent nor registered.
            try
            {
                this.ScenarioID = IDScenario;
                this.ScenarioName = Name;
                this.ScenarioBox = new MasterScenarioBox(false);
                this.ScenarioBox.Click += new EventHandler(this.ScenarioBox_Click);
                this.ScenarioBox.PathNameIconState = Path.Combine(Application.StartupPath, @"Icons\CCP_Scenario_univ.png");
                this.ScenarioBox.BoxColor = Color.Gray;

                this.ScenarioBox.Name = "scenario" + ScenarioID.ToString();
                this.ScenarioBox.Location = Location;
                // A null Name throws here, which lands in the catch before the box is added or
                // registered.
                this.ScenarioBox.TopLeftHeaderText = this.ScenarioName.ToString();

                this.ScenarioBox.BoxBorderColor = Color.FromArgb(0, 18, 96);
                this.ScenarioBox.WriteForeColor = Color.FromArgb(0, 18, 96);

                this.toolTipWidget = new ToolTip();
                this.toolTipWidget.SetToolTip(this.ScenarioBox, ScenarioName.ToString());

                // Tag points back to this device, so code that holds only the box control can
                // reach its owner.
                this.ScenarioBox.Tag = this;

                ParentControl.Controls.Add(this.ScenarioBox);

                // Sets the initial bottom caption from the constructor argument before
                // registering, so the box shows a state even if no dispatcher call ever follows.
                this.UpdateRunningState(Running);

                // Register the Widget for dispatch the ScenarioRunningEventsDispatcher
                Globals.ScenarioRunningEventsDispatcher.Add(this.ScenarioID, this);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "AnalyticDevice_Scenario", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the ScenarioBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void ScenarioBox_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(this, e);
            }
        }


        // syyncronize locker object
        private Object _scenarioLock = new Object();

        /// <summary>
        /// Rewrites the bottom caption under _scenarioLock, so concurrent calls do not interleave.
        /// When Running is true, the caption language is chosen by a substring test: any
        /// DefaultLanguage whose lowercase form contains "it" gets the Italian text, and every
        /// other value gets the English one. When Running is false, the caption is cleared to an
        /// empty string.
        /// </summary>
        public void UpdateRunningState(bool Running)
        {
            lock (_scenarioLock)
            {
                if (Running)
                {
                    if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("it"))
                        this.ScenarioBox.BottomHeaderText = "In esecuzione";
                    else
                        this.ScenarioBox.BottomHeaderText = "Running";
                }
                else
                    this.ScenarioBox.BottomHeaderText = "";
            }
        }
    }

    //--------------------------------- AnalyticDevice_Simple  ---------------------------------

    public class AnalyticDevice_Simple : GenericAnalyticDevice
    {
        /// <summary>
        /// Box widget for one environment. It is created in the constructor and repainted by
        /// ChangeByDB.
        /// </summary>
        private PresenceCleaningWindowBox SimpleBox;
        private ToolTip toolTipWidget;

        public event EventHandler Click;

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticDevice_Simple"/> class.
        /// </summary>
        /// <param name="Environment">The environment.</param>
        /// <param name="ParentControl">The parent control.</param>
        /// <param name="Location">The location.</param>
        /// <param name="Extended">if set to <c>true</c> [extended].</param>
        /// <param name="CustomBoxWidth">Width of the custom box.</param>
        public AnalyticDevice_Simple(BIGEnvironmentDB Environment, ScrollableControl ParentControl, Point Location, bool Extended, int CustomBoxWidth = 76)
        {
            try
            {
                // Cleared so that the first ChangeByDB has no previous environment to compare
                // against and takes the full-paint branch.
                this.RelatedEnvironment = null;
                this.SimpleBox = new PresenceCleaningWindowBox(Extended);
                this.SimpleBox.CustomBoxWidth = CustomBoxWidth;
                this.SimpleBox.TopLeftHeaderText = Environment.NRoom;
                this.SimpleBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;
                this.SimpleBox.Click += new EventHandler(this.SimpleBox_Click);
                this.SimpleBox.Location = Location;
                this.SimpleBox.Name = Environment.ID.ToString();
                // Starting colour matches the NoBooking state; ChangeByDB then sets the real
                // colour.
                this.SimpleBox.BoxColor = Globals.BackGroundColorNoBooking;
                this.SimpleBox.BoxBorderColor = Color.FromArgb(0, 18, 96);
                this.SimpleBox.WriteForeColor = Color.FromArgb(0, 18, 96);
                this.SimpleBox.Tag = this;

                ParentControl.Controls.Add(this.SimpleBox);

                // Salvo per visualizzare il tooltip
                this.toolTipWidget = new ToolTip();

                // The tooltip is the room number alone, or the room number and the description
                // joined by " - " when the description is non-empty: NRoom "101" and description
                // "Suite" give "101 - Suite". A null CustomDescription throws here, so the catch
                // skips the dispatcher registration and the first paint.
                string ttTEXT = Environment.NRoom;
                if (Environment.CustomDescription.Length > 0)
                    ttTEXT = ttTEXT + " - " + Environment.CustomDescription;

                this.toolTipWidget.SetToolTip(this.SimpleBox, ttTEXT);

                // Register the Widget for dispatch the DataChangeDBDispatcher
                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);

                // Performs the initial paint from the same environment object, which also sets
                // RelatedEnvironment for the next comparison.
                this.ChangeByDB(Environment);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "AnalyticDevice_Simple", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Handles the Click event of the SimpleBox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        public void SimpleBox_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
            {
                this.Click(this, e);
            }
        }

        /// <summary>
        /// Environment Refresh
        /// </summary>
        /// <param name="Environment"></param>
        public override void ChangeByDB(BIGEnvironmentDB Environment)
        {
            try
            {

                // Reloads the environment's status through the shared query object before any
                // field below is read, so colours and icons follow the current database state.
                Environment.RefreshEnvironmentStatus(ref Globals.BigQuery);

                // The left header icon follows pre-conditioning on every call, independent of the
                // background-state comparison below. The PNG is read from disk each time it is
                // shown.
                if (Environment.PreConditioningInProgress)
                {
                    var precond = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\Icona-precond-21x15.png"));

                    this.SimpleBox.ImageTopHeaderIconSX = precond;
                }
                else this.SimpleBox.ImageTopHeaderIconSX = null;



                // With a previous environment, repainting is incremental. A changed
                // BackGroundState repaints from scratch. An unchanged Alarm state repaints only
                // the colour or icon that differs. Any other unchanged state leaves the box as it
                // is.
                if (RelatedEnvironment != null)
                {
                    if (this.RelatedEnvironment.BackGroundState != Environment.BackGroundState)
                    {
                        // Only NoBooking and Alarm are handled. Any other state keeps the colour
                        // and right icon from the previous paint.
                        switch (Environment.BackGroundState)
                        {
                            case EnvironmentBackGroundState.NoBooking:
                                SimpleBox.BoxColor = Globals.BackGroundColorNoBooking;
                                SimpleBox.ImageTopHeaderIconDX = null;
                                break;
                            case EnvironmentBackGroundState.Alarm:
                                // Priority 2 or lower selects the max-level colour, and a higher
                                // value or a missing alarm type selects the min-level colour. For
                                // example, priority 1 gives ColorAlarmLevelMax and priority 3
                                // gives ColorAlarmLevelMin.
                                if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
                                {
                                    this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMax;
                                }
                                else
                                {
                                    this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMin;
                                }

                                BIGImageDB alarmImg = null;
                                // The right icon is replaced only when the alarm type exists and
                                // its image lookup succeeds; otherwise the previous icon stays.
                                if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out alarmImg))
                                {
                                    this.SimpleBox.ImageTopHeaderIconDX = alarmImg.Image;
                                }

                                alarmImg = null;

                                break;
                        }
                    }
                    else if (Environment.BackGroundState == EnvironmentBackGroundState.Alarm)
                    {
                        // Still in alarm: only priority or image changes are repainted. A missing
                        // alarm type on either side is treated as a change.
                        if (this.RelatedEnvironment.TypeAlarm == null || Environment.TypeAlarm == null || this.RelatedEnvironment.TypeAlarm.Priority != Environment.TypeAlarm.Priority)
                        {
                            if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
                            {
                                this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMax;
                            }
                            else
                            {
                                this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMin;
                            }
                        }

                        // Icons are compared by IDImageOn only, so a different alarm type with the
                        // same image ID does not reload the image.
                        if (this.RelatedEnvironment.TypeAlarm == null || Environment.TypeAlarm == null || this.RelatedEnvironment.TypeAlarm.IDImageOn != Environment.TypeAlarm.IDImageOn)
                        {
                            BIGImageDB alarmImg = null;
                            // Update CornerIcon:
                            if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out alarmImg))
                            {
                                this.SimpleBox.ImageTopHeaderIconDX = alarmImg.Image;
                            }

                            alarmImg = null;
                        }
                    }
                }
                else
                {
                    // First paint, with no previous environment: the same rules as a state change
                    // above.
                    switch (Environment.BackGroundState)
                    {
                        case EnvironmentBackGroundState.NoBooking:
                            SimpleBox.BoxColor = Globals.BackGroundColorNoBooking;
                            SimpleBox.ImageTopHeaderIconDX = null;
                            break;
                        case EnvironmentBackGroundState.Alarm:
                            if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
                            {
                                this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMax;
                            }
                            else
                            {
                                this.SimpleBox.BoxColor = Globals.ColorAlarmLevelMin;
                            }

                            BIGImageDB alarmImg = null;
                            if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out alarmImg))
                            {
                                this.SimpleBox.ImageTopHeaderIconDX = alarmImg.Image;
                            }

                            alarmImg = null;
                            break;
                    }
                }

                // Stored as the baseline for the next call. It is reached only when nothing above
                // threw, so after a failure the next call compares against the older environment.
                this.RelatedEnvironment = Environment;
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "ChangeByDB", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
    }
}
