/*
 * Builds and updates one room tile summarising presence, do-not-disturb, windows and thermostats.
 * The constructor reads the temperature unit from the SETTINGS parameter table and sizes the box
 * for the visible thermostats. It loads the room's addresses and thermostats into ThermostatDevCl,
 * registers with Globals.DataChangeDBDispatcher and adds the control. It raises
 * Globals.WaitingRefresh once before its first Refresh, and each Refresh lowers the counter while
 * it is above zero. Refresh and ChangeByDB use ThermostatDevCl and Unit, which are set in the
 * constructor; Dispose clears ThermostatDevCl.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;
using System.Collections.Generic;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_Summary : GenericAnalyticDevice
    {
        private BWS.SummaryBox SumBox;
        /// <summary>
        /// Thermostat entries filled by LoadThermostat and read by RefreshThermostat; null after
        /// Dispose.
        /// </summary>
        private List<ThermostatDeviceClass> ThermostatDevCl;
        /// <summary>
        /// The temperature unit text handed to RefreshThermostat.
        /// </summary>
        private string Unit;

        private Object _summaryLock = new object();

        #region Constructor

        /// <summary>
        /// Base cleanup runs first, then the thermostat list is emptied and dropped.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();

            ThermostatDevCl?.Clear();
            ThermostatDevCl = null;

        }
                
        public AnalyticDevice_Summary(BIG.Database.Classes.BIGEnvironmentDB Environment, DevExpress.XtraNavBar.NavBarGroup ParentControl, System.Drawing.Point Location, List<BIG.Database.WCS.Models.ThermostatDevice> VisibleThermostatsList, int NumberOfThermostat,Boolean Extended)
        {
            try
            {

                RelatedEnvironment = null;

                isSuite = Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite;

                Unit = string.Empty;

                // Reads parameter ThermostatUnit with default 0. A value of 0 selects
                // Globals.CelsiusUnit and any other value selects Globals.FahrenheitUnit, so 1
                // gives Fahrenheit.
                if (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", Array.Empty<string>(), Array.Empty<string>(), "NAME", "ThermostatUnit", "VALUE", 0, true) == 0)
                    Unit = Globals.CelsiusUnit;
                else
                    Unit = Globals.FahrenheitUnit;
                    
                ThermostatDevCl = new List<ThermostatDeviceClass>();

                // With no visible thermostats, the box is still built with one slot. Otherwise it
                // takes NumberOfThermostat slots, which is a separate argument from the list's
                // count.
                if (VisibleThermostatsList.Count > 0)
                {
                    SumBox = new BWS.SummaryBox(NumberOfThermostat, Extended);

                }
                else
                {
                    SumBox = new BWS.SummaryBox(1, Extended);
                }

                SumBox.Tag = this;

                SumBox.Click += new EventHandler(this.OnBox_Click);
                SumBox.Location = Location;
                SumBox.TopLeftHeaderText = Environment.NRoom;
                SumBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;
                SumBox.BoxBorderColor = System.Drawing.Color.FromArgb(0, 18, 96);
                SumBox.WriteForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

                lv = new ToolTip();
                String txtToolTip = Environment.NRoom;
                if (Environment.CustomDescription.Length > 0)
                    txtToolTip = txtToolTip + " - " + Environment.CustomDescription;
                lv.SetToolTip(SumBox, txtToolTip);

                LoadScenarios(Environment);
                LoadDoNotDisturbAndWindowAddresses(Environment);
                LoadHolderNFCRFIDAccessAddresses(Environment);

                // A ref argument must be a variable of the parameter's exact type, so the box goes
                // through a local typed as ThermostatSummaryBox. A new reference that the callee
                // assigns to it does not reach SumBox.
                BWS.ThermostatSummaryBox mBox = SumBox;
                LoadThermostat(Environment, VisibleThermostatsList, ref mBox, ref ThermostatDevCl);

                // The room-to-clean icon is shown unless the room is both clean and minibar OK.
                if (!Environment.IsClean || !Environment.IsMinibarOK)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCD_Roomtoclean.png"));
                    SumBox.ImageBottomLateralIcon = mImage;
                }

                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);
               
                SumBox.Name = Environment.ID.ToString();
                ParentControl.ControlContainer.Controls.Add(SumBox);

                // Raised here and lowered in Refresh, so the constructor's own Refresh call
                // balances it.
                Globals.WaitingRefresh++;

                // Refresh sets control properties, so it runs here on the UI thread, as in the
                // other tiles.
                this.Refresh();

                // Runs after Refresh has finished.
                ChangeByDB(Environment);

                Application.DoEvents();
                
            }


            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Everything runs under the lock, so two Refresh calls never interleave.
        /// </summary>
        public override void Refresh()
        {
            try
            {
                lock (_summaryLock)
                {
                    System.Drawing.Image img = null;

                    // CheckPersonInRoom chooses the header icon, possibly null, and that value
                    // replaces the previous icon.
                    CheckPersonInRoom(out img);

                    SumBox.ImageBottomHeaderIcon = img;

                    BWS.ThermostatSummaryBox mBoxBW = SumBox;
                    RefreshDoNotDisturb(ref mBoxBW);

                    // Here SumBox is passed by ref directly, so any reassignment inside
                    // RefreshWindows does change the field.
                    RefreshWindows(ref SumBox);

                    // mBoxBW is reloaded from SumBox, so RefreshThermostat sees the field even if
                    // RefreshWindows replaced it.
                    mBoxBW = SumBox;
                    RefreshThermostat(ref mBoxBW, ref ThermostatDevCl, Unit);

                    // The guard keeps the counter from going below zero on refreshes after the
                    // first. If a step above throws, this decrement is skipped.
                    if (Globals.WaitingRefresh > 0)
                        Globals.WaitingRefresh--;
                }

            }

            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        public override void ChangeByDB(BIG.Database.Classes.BIGEnvironmentDB Environment)
        {
            try
            {

                Boolean isPre;
                Boolean isClean;
                System.Drawing.Color roomColor;
                System.Drawing.Color headerColor;
                String sBottom;
                System.Drawing.Image imageTopRight;

                // The base overload supplies all six values; this tile applies every one except
                // isPre's raw flag, which it turns into an icon.
                ChangeByDB(Environment, out isPre, out isClean, out roomColor, out headerColor, out sBottom, out imageTopRight);

                if (isPre)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\Icona-precond-21x15.png"));
                    SumBox.ImageTopHeaderIconSX = mImage;
                }
                else
                    SumBox.ImageTopHeaderIconSX = null;

                // The room-to-clean icon follows the isClean value reported by the base overload:
                // it is shown when true and cleared when false.
                if (isClean)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCD_Roomtoclean.png"));
                    SumBox.ImageBottomLateralIcon = mImage;
                }
                else
                    SumBox.ImageBottomLateralIcon = null;


                SumBox.BoxColor = roomColor;
                // headerColor colors the thermostat header part of the box.
                SumBox.ThermostatHeaderColor = headerColor;
                SumBox.BottomHeaderText = sBottom;
                SumBox.ImageTopHeaderIconDX = imageTopRight;

            }

            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
