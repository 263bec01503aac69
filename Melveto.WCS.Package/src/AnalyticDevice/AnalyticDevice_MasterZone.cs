/*
 * Shows one master zone as a clickable box and keeps its running text current. The constructor
 * builds the box and sets its running text from the record. It then asks Globals.BigQuery for the
 * master function IDs of the zone and adds this tile to Globals.MasterZoneRunningEventsDispatcher
 * once under each of those IDs. UpdateRunningState rewrites the bottom text under _masterZoneLock.
 * Clicks on the box are raised again as this tile's Click event.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;
using System.Drawing;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_MasterZone : GenericAnalyticDevice
    {
        public event EventHandler Click;
        /// <summary>
        /// The zone record; its ID selects the related master functions.
        /// </summary>
        public BIG.Database.Classes.BIGMasterZoneDB mMasterZone;
        private BWS.MasterScenarioBox MasterZoneBox;
        private ToolTip toolTipWidget;

        private Object _masterZoneLock = new object();

        #region Constructor

        public AnalyticDevice_MasterZone(BIG.Database.Classes.BIGMasterZoneDB BIGMasterZoneDB, ScrollableControl ParentControl, System.Drawing.Point Location)
        {
            

            try
            {
                #region Master zone UI Property
                mMasterZone = BIGMasterZoneDB;

                MasterZoneBox = new BWS.MasterScenarioBox(false);
                MasterZoneBox.Click += new EventHandler(MasterZoneBox_Click);
                MasterZoneBox.PathNameIconState = System.IO.Path.Combine(Application.StartupPath, "Icons\\CCP_Master_Zone.png");
                // Tag points back to this tile, so code that holds only the control can reach it.
                MasterZoneBox.Tag = this;
                MasterZoneBox.BoxColor = Color.Gray;
                MasterZoneBox.Name = "masterzone" + BIGMasterZoneDB.Name;
                MasterZoneBox.Location = Location;
                MasterZoneBox.TopLeftHeaderText = BIGMasterZoneDB.Name;
                MasterZoneBox.BoxBorderColor = Color.FromArgb(0, 18, 96);
                MasterZoneBox.WriteForeColor = Color.FromArgb(0, 18, 96);

                toolTipWidget = new ToolTip();
                toolTipWidget.SetToolTip(MasterZoneBox, BIGMasterZoneDB.Name);

                ParentControl.Controls.Add(MasterZoneBox);

                // Runs inside the try and before dispatcher registration, so an error here leaves
                // the tile unregistered.
                UpdateRunningState(BIGMasterZoneDB.Running);

                #endregion

                #region Related Master Function


                System.Collections.Generic.List<int> mfIDs = null;

                // If the query reports failure, no registration happens. A zone with three
                // functions is registered three times, once per function ID.
                if (Globals.BigQuery.GetMasterFunctionIDsByIDMasterZone(mMasterZone.ID, out mfIDs))
                { 
                   for (int z = 0; z < mfIDs.Count; z++)
                   {
                      Globals.MasterZoneRunningEventsDispatcher.Add(mfIDs[z], this);
                   }

                   // Empties the list the query returned, after all its IDs have been registered.
                   mfIDs.Clear();
                }



                mfIDs = null;
                #endregion
            }
            catch (Exception ex)
            {
                // Errors are logged with level 99, and shown in a message box only when
                // Globals.DEBUG is set.
                Globals.BigLogger.Log(99, GetType().Name, "AnalyticDevice_MasterZone", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Passes this tile, not the box, as the sender.
        /// </summary>
        public void MasterZoneBox_Click(object sender, EventArgs e)
        {
            if (this.Click != null)
                this.Click(this, e);
        }

        public void UpdateRunningState(Boolean Running)
        {
            lock(_masterZoneLock)
            {
                // Uses the same text rule as master functions: a language that contains "it" gives
                // "In esecuzione", and not running gives an empty line.
                if (Running)
                    if (Globals.CurrentUserLogged.DefaultLanguage.ToLower().Contains("it"))
                        MasterZoneBox.BottomHeaderText = "In esecuzione";
                    else
                        MasterZoneBox.BottomHeaderText = "Running";
                else
                    MasterZoneBox.BottomHeaderText = "";
            }


        }

        #endregion
    }
}
