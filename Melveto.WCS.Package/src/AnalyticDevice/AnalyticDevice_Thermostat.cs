/*
 * Shows one environment's thermostat summary as a ThermostatBox inside a nav-bar group and keeps
 * it updated. The constructor reads the temperature unit from the SETTINGS table and builds the
 * box. It then loads scenarios, do-not-disturb and window addresses, access addresses and
 * thermostat devices, registers the instance with the data-change dispatcher under the environment
 * ID, and adds the box to the group. Finally it runs Refresh and ChangeByDB once. Refresh sets the
 * presence icon and redraws do-not-disturb and thermostat values under a lock. ChangeByDB applies
 * the preconditioning, colour and header values returned by the six-output overload. Errors are
 * logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIGServer3;
using DevExpress.XtraTreeList.Nodes;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    /// <summary>
    /// Termostato
    /// </summary>
    public class AnalyticDevice_Thermostat : GenericAnalyticDevice
    {
        // ThermostatBox
        private ThermostatBox ThermosBox;

        /// <summary>
        /// Filled by LoadThermostat and passed by ref to RefreshThermostat on every Refresh. It is
        /// null after Dispose.
        /// </summary>
        private List<ThermostatDeviceClass> ThermostatDevCl;

        /// <summary>
        /// Chosen once in the constructor and handed to RefreshThermostat for display.
        /// </summary>
        private string Unit;

        /// <summary>
        /// Serialises Refresh calls. ChangeByDB does not take this lock.
        /// </summary>
        private object _thermostatLock;

        /// <summary>
        /// Runs OnDispose first, then empties and releases the device list.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();

            if (ThermostatDevCl != null)
            {
                ThermostatDevCl.Clear();
            }

            ThermostatDevCl = null;
        }

        public AnalyticDevice_Thermostat(BIGEnvironmentDB Environment, DevExpress.XtraNavBar.NavBarGroup ParentControl,
                                         Point Location, List<BIG.Database.WCS.Models.ThermostatDevice> VisibleThermostatsList,
                                         int NumberOfThermostat, bool Extended, int CustomBoxWidth = 76)
        {
            // Created before the try block, so the lock exists even if the rest of construction
            // fails.
            _thermostatLock = new object();

            RelatedEnvironment = null;

            // This line is outside the try block, so a null Environment makes the constructor
            // throw instead of logging.
            isSuite = (Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite);

            try
            {
                Unit = string.Empty;

                // A stored value of 0 selects Celsius, and any other value selects Fahrenheit.
                if (BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ThermostatUnit", "VALUE", 0, true) == 0)
                {
                    Unit = Globals.CelsiusUnit;
                }
                else
                {
                    Unit = Globals.FahrenheitUnit;
                }

                ThermostatDevCl = new List<ThermostatDeviceClass>();

                // With no visible thermostats, the box is sized for one thermostat whatever
                // NumberOfThermostat says.
                if (VisibleThermostatsList.Count > 0)
                {
                    ThermosBox = new ThermostatBox(NumberOfThermostat, Extended);
                }
                else
                {
                    ThermosBox = new ThermostatBox(1, Extended);
                }

                ThermosBox.CustomBoxWidth = CustomBoxWidth;

                ThermosBox.Click += OnBox_Click;

                ThermosBox.Location = Location;

                ThermosBox.TopLeftHeaderText = Environment.NRoom;
                ThermosBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;

                ThermosBox.BoxBorderColor = global::WCS.Globals.WCSStyle.GeneralForeColor;
                ThermosBox.WriteForeColor = global::WCS.Globals.WCSStyle.GeneralForeColor;

                lv = new ToolTip();

                string sConcat = Environment.NRoom;

                // Appends the custom description to the tooltip only when it is non-empty. For
                // example, room "101" with description "Suite" gives "101 - Suite".
                if(Environment.CustomDescription.Length > 0)
                {
                    sConcat = sConcat + " - " + Environment.CustomDescription;
                }

                lv.SetToolTip(ThermosBox, sConcat);

                // The back-reference lets code that only holds the box reach this device object.
                ThermosBox.Tag = this;

                LoadScenarios(Environment);

                LoadDoNotDisturbAndWindowAddresses(Environment);

                LoadHolderNFCRFIDAccessAddresses(Environment);

                // A ref argument must match the parameter type exactly, so the field goes through
                // a base-typed local and is cast back. The cast throws if the loader put a
                // different summary-box type there.
                ThermostatSummaryBox TempThermosBox = ThermosBox;
                LoadThermostat(Environment, VisibleThermostatsList, ref TempThermosBox, ref ThermostatDevCl);
                ThermosBox = (ThermostatBox)TempThermosBox;

                // Registers under the same ID that names the box below.
                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);

                ThermosBox.Name = Environment.ID.ToString();

                ParentControl.ControlContainer.Controls.Add(ThermosBox);

                Refresh();

                ChangeByDB(Environment);

                // Lets pending window messages run so the new box can paint before the caller
                // continues.
                Application.DoEvents();

            }


            catch (Exception exc) { if (Globals.BigLogger != null) { Globals.BigLogger.LogException(exc); } }
        }

        public override void Refresh()
        {
            try
            {
                lock(_thermostatLock)
                {
                    // Cleared first, so no icon remains when neither presence condition holds.
                    ThermosBox.ImageBottomHeaderIcon = null;

                    // The customer check wins over the staff check, and the staff icon is never
                    // shown for suites.
                    if (CustomerRoom(null))
                    {
                        Image NewImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCN_Client_in.png"));

                        if (NewImage != null)
                        {
                            ThermosBox.ImageBottomHeaderIcon = NewImage;
                        }
                        else
                        {
                            Globals.BigLogger.LogAlways(@"AnalyticDevice_Thermostat.Refresh: Icons\CCN_Client_in.png NULL");
                        }
                    }
                    else if (StaffRoom(null) && !isSuite)
                    {
                        Image NewImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCN_Staff_In.png"));

                        if (NewImage != null)
                        {
                            ThermosBox.ImageBottomHeaderIcon = NewImage;
                        }
                        else
                        {
                            Globals.BigLogger?.LogAlways(@"AnalyticDevice_Thermostat.Refresh: Icons\CCN_Staff_In.png NULL");
                        }
                    }

                    ThermostatSummaryBox TempThermosBox = ThermosBox;
                    RefreshDoNotDisturb(ref TempThermosBox);

                    // RefreshDoNotDisturb may replace the local but not the field. Resetting the
                    // local means RefreshThermostat gets the field's box again.
                    TempThermosBox = ThermosBox;
                    RefreshThermostat(ref TempThermosBox, ref ThermostatDevCl, Unit);
                }
            }
            catch (Exception exc) { if (Globals.BigLogger != null) { Globals.BigLogger.LogException(exc); } }
        }

        public override void ChangeByDB(BIGEnvironmentDB Environment)
        {
            try
            {
                bool PreconditioningActive = false;
                bool TurboActive = false;
                Color CustomColor = Color.Transparent;
                Color ThermostatHeaderColor = Color.Transparent;
                string PreconditionText = "";
                Image PreconditionImage = null;

                // The overload supplies every output, so the initial values above only satisfy
                // definite assignment.
                ChangeByDB(Environment, out PreconditioningActive, out TurboActive, out CustomColor, out ThermostatHeaderColor, out PreconditionText, out PreconditionImage);

                // The left header icon marks preconditioning. The right icon comes separately from
                // PreconditionImage.
                if (PreconditioningActive == true)
                {
                    Image NewImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\Icona-precond-21x15.png"));

                    ThermosBox.ImageTopHeaderIconSX = NewImage;
                }
                else
                {
                    ThermosBox.ImageTopHeaderIconSX = null;
                }

                // Copies the remaining outputs straight onto the box, including Transparent or
                // empty values when nothing is active.
                ThermosBox.BoxColor = CustomColor;
                ThermosBox.ThermostatHeaderColor = ThermostatHeaderColor;
                ThermosBox.BottomHeaderText = PreconditionText;
                ThermosBox.ImageTopHeaderIconDX = PreconditionImage;
            }
            catch (Exception exc) { if (Globals.BigLogger != null) { Globals.BigLogger.LogException(exc); } }
        }

        /// <summary>
        /// Returns true when either address has an assigned value whose text is "1". For example,
        /// temperature unassigned and speed "1" gives true, while temperature "0" and speed null
        /// gives false. A null or unassigned address counts as not set, and any exception yields
        /// false.
        /// </summary>
        private bool AutomaticManualState(BIGServer3.Address AutomaticManualTemperature, BIGServer3.Address AutomaticManualSpeed)
        {
            try
            {
                if (AutomaticManualTemperature != null)
                {
                    if (AutomaticManualTemperature.ValueAssigned)
                    {
                        if (AutomaticManualTemperature.Value.ToString() == "1")
                        {
                            return true;
                        }

                        if (AutomaticManualSpeed != null && AutomaticManualSpeed.ValueAssigned && AutomaticManualSpeed.Value.ToString() == "1")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (AutomaticManualSpeed != null && AutomaticManualSpeed.ValueAssigned && AutomaticManualSpeed.Value.ToString() == "1")
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (AutomaticManualSpeed != null && AutomaticManualSpeed.ValueAssigned && AutomaticManualSpeed.Value.ToString() == "1")
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception exc) { if (Globals.BigLogger != null) { Globals.BigLogger.LogException(exc); } return false; }
        }
    }
}
