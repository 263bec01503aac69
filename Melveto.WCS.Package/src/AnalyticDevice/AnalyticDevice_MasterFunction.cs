/*
 * Shows one master function as a clickable box in a scrollable panel and tracks whether it is
 * running. The constructor builds the box and sets its bottom text from the record's Running flag.
 * It then registers the tile in Globals.MasterFunctionRunningEventsDispatcher under the function
 * ID, through which later UpdateRunningState calls can arrive. Clicks on the box are raised again
 * as this tile's Click event, with the tile as sender.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;
using System.Drawing;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_MasterFunction : GenericAnalyticDevice
    {
        public event EventHandler Click;
        /// <summary>
        /// The record this tile was built from; its ID is the dispatcher key.
        /// </summary>
        public BIG.Database.Classes.BIGMasterFunctionDB masterFunction;
        private BWS.MasterScenarioBox masterFunctionBox;
        private ToolTip toolTipWidget;

        private Object _masterFunctionLock = new object();

        #region Constructor

        public AnalyticDevice_MasterFunction(BIG.Database.Classes.BIGMasterFunctionDB BIGMasterFunctionDB, ScrollableControl ParentControl, System.Drawing.Point Location)
        {
            try
            {
                #region Master function UI Property
                masterFunction = BIGMasterFunctionDB;

                masterFunctionBox = new BWS.MasterScenarioBox(false);
                masterFunctionBox.Click += new EventHandler(this.MasterFunctionBox_Click);
                masterFunctionBox.PathNameIconState = System.IO.Path.Combine(Application.StartupPath, "Icons\\CCP_Master_Function.png");
                masterFunctionBox.BoxColor = Color.Gray;
                // The control name is the prefix plus the function name, for example
                // "masterfunctionLights" for a function named Lights.
                masterFunctionBox.Name = "masterfunction" + BIGMasterFunctionDB.Name;
                masterFunctionBox.Location = Location;
                masterFunctionBox.TopLeftHeaderText = BIGMasterFunctionDB.Name;
                masterFunctionBox.BoxBorderColor = Color.FromArgb(0, 18, 96);
                masterFunctionBox.WriteForeColor = Color.FromArgb(0, 18, 96);
                toolTipWidget = new ToolTip();
                toolTipWidget.SetToolTip(masterFunctionBox, BIGMasterFunctionDB.Name);
                masterFunctionBox.Tag = this;
                ParentControl.Controls.Add(masterFunctionBox);
                #endregion

                // Runs before dispatcher registration, so the initial text comes from the record
                // passed in.
                UpdateRunningState(masterFunction.Running);

                Globals.MasterFunctionRunningEventsDispatcher.Add(masterFunction.ID, this);
            }
            catch (Exception ex)
            {
                // Errors are logged with level 99, and shown in a message box only when
                // Globals.DEBUG is set. A tile that failed partway may have no dispatcher entry.
                Globals.BigLogger.Log(99, GetType().Name, "AnalyticDevice_MasterFunction", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Swaps the box for this tile as sender, so subscribers get the tile and can read its
        /// masterFunction record.
        /// </summary>
        public void MasterFunctionBox_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
                Click(this, e);
        }

        public void UpdateRunningState(Boolean Running)
        {
            // The lock keeps concurrent running-state updates from interleaving their writes to
            // the bottom text.
            lock(_masterFunctionLock)
            {
                // Any language string that contains "it" after lower-casing, for example "it-IT",
                // gets the Italian text; all other languages get "Running". When the function is
                // not running, the bottom line is empty.
                if (Running)
                    if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("it"))
                        masterFunctionBox.BottomHeaderText = "In esecuzione";
                    else
                        masterFunctionBox.BottomHeaderText = "Running";
                else
                    masterFunctionBox.BottomHeaderText = "";
            }
        }

        #endregion

    }
}
