/*
 * Brings the thermostat popup's controls in line with the latest values cached on its monitored
 * data points, and asks BIGServer3 to read any point that has no value yet. Each public refresh
 * method first checks whether it is on the form's UI thread, runs itself there through Invoke if
 * not, and then updates the controls while holding _popupLock. RefreshSetpoint formats the
 * comfort, standby, economy and protection setpoints as Celsius or Fahrenheit text, or as
 * neutral-zone centre and half-band pairs. RefreshSummerWinterState sets the season first and then
 * calls RefreshSetpoint, so the setpoint boxes follow the current season. The fan-speed and
 * disable refreshes copy "1"/other point values into radio groups and check boxes.
 */
using System;
using BIGServer3;
using DevExpress.XtraEditors;
using DevExpress.XtraBars.Ribbon;
using MultiLang;
using System.Globalization;
using System.Linq;
using System.Threading;
using BIG.Static;

namespace Melveto.WCS.Package
{
	public partial class ThermostatPopup : DevExpress.XtraBars.Ribbon.RibbonForm
	{

		/// <summary>
		/// Fills the setpoint text boxes from the cached LastValue strings. In neutral-zone mode it
		/// fills the four neutral-zone pairs. Otherwise it uses the Winter monitors when
		/// currentSeasonSettings_Heating is true and the Summer monitors when it is false. Any
		/// monitor with an empty LastValue gets a low-priority device read and is skipped on this
		/// pass, so its box keeps its previous text.
		/// </summary>
		public void RefreshSetpoint()
		{
			try
			{

				if ((this != null))
				{
					// Controls may only be touched on the thread that created the form. A call
					// from another thread is re-issued through Invoke, which blocks until the UI
					// thread has run this same method, and then returns without doing anything
					// more here.
					if (InvokeRequired)
					{
						RefreshThermostatDataDelegate objI = new RefreshThermostatDataDelegate(RefreshSetpoint);
						Invoke(objI);
						return;
					}

					// Serializes this refresh with the other methods that lock _popupLock, so two
					// refreshes never update the popup's controls at the same time.
					lock (_popupLock)
					{
						long TimeToPause;

						// Locale IDs 1033, 1040, 1036, 1034 and 1031 are the Windows cultures for
						// US English, Italian, French, Spanish and German. English is the default
						// for a logged user whose language matches none of these, and Italian is
						// used when no user is logged.
						CultureInfo ci = new CultureInfo(1033);
						if (Globals.CurrentUserLogged != null)
						{
							// The checks run in order and the first match wins, so a language
							// string that contains both "it" and "en" gets Italian.
							if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
								ci = new CultureInfo(1040);
							else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("en"))
								ci = new CultureInfo(1033);
							else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("fr"))
								ci = new CultureInfo(1036);
							else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("es"))
								ci = new CultureInfo(1034);
							else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("de"))
								ci = new CultureInfo(1031);
						}
						else
							ci = new CultureInfo(1040);

						// Setting both cultures on the UI thread changes the decimal separator
						// that the parsing and ToString calls below use, so the numbers follow the
						// user's language.
						Thread.CurrentThread.CurrentCulture = ci;
						Thread.CurrentThread.CurrentUICulture = ci;
						// In neutral-zone mode each setpoint kind is shown as a winter/summer
						// pair: a centre value and a half-band. The per-season txtSetpoint boxes
						// are not touched in this branch.
						if (neutralZone)
						{
							double ValoreStandby = 0;
							double ValoreComfort = 0;
							double DiffValoreNeutro = 0;
							// A pair is handled only when both its winter and its summer monitors
							// exist. If either one is null, its two neutral-zone boxes are left
							// unchanged.
							if (mSetpointComfortWinter != null && mSetpointComfortSummer != null)
							{
								if (mSetpointComfortWinter.LastValue == "")
								{
									// The TimeToPause out value is not used. Time goes up by 10
									// after every queued read, so each request in one pass gets
									// its own Time value.
									Globals.BIGSrv3.Read(mSetpointComfortWinter.InstanceGUID, mSetpointComfortWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointComfortSummer.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointComfortSummer.InstanceGUID, mSetpointComfortSummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								// Cached values use "." as the decimal point. The Replace call
								// swaps it for the culture's separator before parsing, so "21.5"
								// becomes "21,5" under Italian and parses as 21.5. The display
								// step needs both strings to be filled and to parse. If the reads
								// just requested have not yet filled LastValue, this pair waits
								// for a later call.
								if (mSetpointComfortWinter.LastValue != "" && mSetpointComfortSummer.LastValue != "" && double.TryParse(mSetpointComfortWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreComfort) &&
								   double.TryParse(mSetpointComfortSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreStandby))
								{
									// Half the winter/summer gap, rounded to one decimal. For
									// example, winter 20 and summer 26 give |20 - 26| / 2 = 3.0,
									// and the centre shown below is 20 + 3.0 = 23. The centre is
									// winter plus the half-gap, which lands on the midpoint when
									// the winter value is the lower one.
									DiffValoreNeutro = Math.Round(Math.Abs(ValoreComfort - ValoreStandby) / 2, 1);
									//preparo la Diff. da mostrare
									if (Unit == Globals.CelsiusUnit)
									{
										txtNeutralZoneComfortDiff.Text = DiffValoreNeutro.ToString();
										txtNeutralZoneComfort.Text = (ValoreComfort + DiffValoreNeutro).ToString();
									}
									else
									{
										// The half-band is a temperature difference, so it is only
										// scaled by 9/5, with no offset: a 3.0 °C half-band shows
										// as 5.4. The centre is an absolute temperature and goes
										// through GetFahrenheitTemperature instead.
										txtNeutralZoneComfortDiff.Text = (DiffValoreNeutro * 9 / 5).ToString();
										txtNeutralZoneComfort.Text = BIG.Static.BIG.GetFahrenheitTemperature(ValoreComfort + DiffValoreNeutro).ToString();
									}
								}
							}
							// The standby pair follows the same read, parse, half-gap and unit
							// steps as the comfort pair.
							if (mSetpointStandbyWinter != null && mSetpointStandbySummer != null)
							{
								if (mSetpointStandbyWinter.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointStandbyWinter.InstanceGUID, mSetpointStandbyWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointStandbySummer.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointStandbySummer.InstanceGUID, mSetpointStandbySummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointStandbyWinter.LastValue != "" && mSetpointStandbySummer.LastValue != "" && double.TryParse(mSetpointStandbyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreComfort) &&
								double.TryParse(mSetpointStandbySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreStandby))
								{
									DiffValoreNeutro = Math.Round(Math.Abs(ValoreComfort - ValoreStandby) / 2, 1);
									//preparo la Diff. da mostrare
									if (Unit == Globals.CelsiusUnit)
									{
										txtNeutralZoneStandbyDiff.Text = DiffValoreNeutro.ToString();
										txtNeutralZoneStandby.Text = (ValoreComfort + DiffValoreNeutro).ToString();
									}
									else
									{
										txtNeutralZoneStandbyDiff.Text = (DiffValoreNeutro * 9 / 5).ToString();
										txtNeutralZoneStandby.Text = BIG.Static.BIG.GetFahrenheitTemperature(ValoreComfort + DiffValoreNeutro).ToString();
									}
								}
							}
							// The economy pair follows the same read, parse, half-gap and unit
							// steps as the comfort pair.
							if (mSetpointEconomyWinter != null && mSetpointEconomySummer != null)
							{
								if (mSetpointEconomyWinter.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointEconomyWinter.InstanceGUID, mSetpointEconomyWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointEconomySummer.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointEconomySummer.InstanceGUID, mSetpointEconomySummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointEconomyWinter.LastValue != "" && mSetpointEconomySummer.LastValue != "" && double.TryParse(mSetpointEconomyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreComfort) &&
								double.TryParse(mSetpointEconomySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreStandby))
								{
									DiffValoreNeutro = Math.Round(Math.Abs(ValoreComfort - ValoreStandby) / 2, 1);
									//preparo la Diff. da mostrare
									if (Unit == Globals.CelsiusUnit)
									{
										txtNeutralZoneEconomyDiff.Text = DiffValoreNeutro.ToString();
										txtNeutralZoneEconomy.Text = (ValoreComfort + DiffValoreNeutro).ToString();
									}
									else
									{
										txtNeutralZoneEconomyDiff.Text = (DiffValoreNeutro * 9 / 5).ToString();
										txtNeutralZoneEconomy.Text = BIG.Static.BIG.GetFahrenheitTemperature(ValoreComfort + DiffValoreNeutro).ToString();
									}
								}
							}
							// The protection pair follows the same steps. These values fill the
							// protection boxes of the neutral zone.
							if (mSetpointProtectWinter != null && mSetpointProtectSummer != null)
							{
								if (mSetpointProtectWinter.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointProtectWinter.InstanceGUID, mSetpointProtectWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointProtectSummer.LastValue == "")
								{
									Globals.BIGSrv3.Read(mSetpointProtectSummer.InstanceGUID, mSetpointProtectSummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
								if (mSetpointProtectWinter.LastValue != "" && mSetpointProtectSummer.LastValue != "" && double.TryParse(mSetpointProtectWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreComfort) &&
								double.TryParse(mSetpointProtectSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator), out ValoreStandby))
								{
									DiffValoreNeutro = Math.Round(Math.Abs(ValoreComfort - ValoreStandby) / 2, 1);
									//preparo la Diff. da mostrare
									if (Unit == Globals.CelsiusUnit)
									{
										txtNeutralZoneProtectionDiff.Text = DiffValoreNeutro.ToString();
										txtNeutralZoneProtection.Text = (ValoreComfort + DiffValoreNeutro).ToString();
									}
									else
									{
										txtNeutralZoneProtectionDiff.Text = (DiffValoreNeutro * 9 / 5).ToString();
										txtNeutralZoneProtection.Text = BIG.Static.BIG.GetFahrenheitTemperature(ValoreComfort + DiffValoreNeutro).ToString();
									}
								}
							}
						}
						else if (currentSeasonSettings_Heating)
						{
							// Heating season. Each setpoint box is enabled only if its Winter
							// monitor exists. A null monitor disables the box and clears it, so a
							// setpoint with no data point never shows a stale value from the other
							// season.
							if (mSetpointComfortWinter != null)
							{
								txtSetpointComfort.Enabled = true;
								if (mSetpointComfortWinter.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointComfort.Text = Convert.ToDouble(mSetpointComfortWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointComfort.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointComfortWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									// No value is cached yet, so a read is queued and the box
									// keeps its current text until a later refresh.
									Globals.BIGSrv3.Read(mSetpointComfortWinter.InstanceGUID, mSetpointComfortWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								// The box is disabled because there is no Winter monitor for this
								// setpoint.
								txtSetpointComfort.Enabled = false;
								txtSetpointComfort.Text = string.Empty;
							}
							if (mSetpointStandbyWinter != null)
							{
								txtSetpointStandby.Enabled = true;
								if (mSetpointStandbyWinter.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointStandby.Text = Convert.ToDouble(mSetpointStandbyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointStandby.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointStandbyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointStandbyWinter.InstanceGUID, mSetpointStandbyWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointStandby.Text = string.Empty;
								txtSetpointStandby.Enabled = false;
							}
							if (mSetpointEconomyWinter != null)
							{
								txtSetpointEconomy.Enabled = true;
								if (mSetpointEconomyWinter.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointEconomy.Text = Convert.ToDouble(mSetpointEconomyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointEconomy.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointEconomyWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointEconomyWinter.InstanceGUID, mSetpointEconomyWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointEconomy.Text = string.Empty;
								txtSetpointEconomy.Enabled = false;
							}
							if (mSetpointProtectWinter != null)
							{
								txtSetpointProtection.Enabled = true;
								if (mSetpointProtectWinter.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointProtection.Text = Convert.ToDouble(mSetpointProtectWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointProtection.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointProtectWinter.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointProtectWinter.InstanceGUID, mSetpointProtectWinter.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointProtection.Text = string.Empty;
								txtSetpointProtection.Enabled = false;
							}
						}
						else
						{
							// Cooling season. This branch mirrors the heating branch but reads the
							// Summer monitors into the same four text boxes.
							if (mSetpointComfortSummer != null)
							{
								txtSetpointComfort.Enabled = true;
								if (mSetpointComfortSummer.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointComfort.Text = Convert.ToDouble(mSetpointComfortSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointComfort.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointComfortSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointComfortSummer.InstanceGUID, mSetpointComfortSummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointComfort.Text = string.Empty;
								txtSetpointComfort.Enabled = false;
							}
							if (mSetpointStandbySummer != null)
							{
								txtSetpointStandby.Enabled = true;
								if (mSetpointStandbySummer.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointStandby.Text = Convert.ToDouble(mSetpointStandbySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointStandby.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointStandbySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointStandbySummer.InstanceGUID, mSetpointStandbySummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointStandby.Text = string.Empty;
								txtSetpointStandby.Enabled = false;
							}
							if (mSetpointEconomySummer != null)
							{
								txtSetpointEconomy.Enabled = true;
								if (mSetpointEconomySummer.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointEconomy.Text = Convert.ToDouble(mSetpointEconomySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointEconomy.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointEconomySummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointEconomySummer.InstanceGUID, mSetpointEconomySummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointEconomy.Text = string.Empty;
								txtSetpointEconomy.Enabled = false;
							}
							if (mSetpointProtectSummer != null)
							{
								txtSetpointProtection.Enabled = true;
								if (mSetpointProtectSummer.LastValue != "")
								{
									if (Unit == Globals.CelsiusUnit)
										txtSetpointProtection.Text = Convert.ToDouble(mSetpointProtectSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
									else
										txtSetpointProtection.Text = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mSetpointProtectSummer.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
								}
								else
								{
									Globals.BIGSrv3.Read(mSetpointProtectSummer.InstanceGUID, mSetpointProtectSummer.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
									Time = Time + 10;
								}
							}
							else
							{
								txtSetpointProtection.Text = string.Empty;
								txtSetpointProtection.Enabled = false;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// An exception is logged only when a logger exists, and it is never passed on to
				// the caller. Controls updated before the failure keep their new values.
				if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
			}
		}
        /// <summary>
        /// Shows the current season from mSummerWinterState, where "1" means winter/heating and any
        /// other non-empty value means summer. It stores the result in
        /// currentSeasonSettings_Heating and then refreshes the setpoints for that season. The
        /// finally block clears AnotherFunctionIsRun on every exit, including the early return
        /// after Invoke.
        /// </summary>
        public void RefreshSummerWinterState()
        {
            try
            {
                if ((this != null))
                {
                    if (InvokeRequired)
                    {
                        RefreshThermostatDataDelegate objI = new RefreshThermostatDataDelegate(RefreshSummerWinterState);
                        Invoke(objI);
                        return;
                    }

                    lock (_popupLock)
                    {
                        // AnotherFunctionIsRun stays true while this code sets the combo box and
                        // text, and the finally block resets it.
                        AnotherFunctionIsRun = true;
                        //ottengo la stagione corrente'
                        cboSummerWinter.Enabled = mSummerWinter != null;
                        if (mSummerWinterState != null)
                        {
                            long TimeToPause;

                            if (mSummerWinterState.LastValue != "")
                            {
                                // Any non-empty value other than exactly "1", such as "0" or
                                // "true", selects index 0 and summer.
                                if (mSummerWinterState.LastValue == "1")
                                {
                                    cboSummerWinter.SelectedIndex = 1;
                                    currentSeasonSettings_Heating = true;
                                }
                                else
                                {
                                    cboSummerWinter.SelectedIndex = 0;
                                    currentSeasonSettings_Heating = false;
                                }
                                if (currentSeasonSettings_Heating)
                                {
                                    txtCurrentSummerWinterState.Text = ConstantsTranslatable.ThermostatSeasonWinter;
                                }
                                else
                                {
                                    txtCurrentSummerWinterState.Text = ConstantsTranslatable.ThermostatSeasonSummer;
                                }
                                //Modifico la caption del box settings per acnhe indicare la stagione corrente
                                if (neutralZone)
                                {
                                    // The caption is built as the translated settings label
                                    // followed by a bracketed suffix: the neutral-zone label in
                                    // neutral-zone mode, otherwise the season text just set above.
                                    nvgSettings.Caption = ml.ml_string(975, "Impostazioni [") + ml.ml_string(1510, "zona neutra") + "]";
                                }
                                else
                                {
                                    nvgSettings.Caption = ml.ml_string(975, "Impostazioni [") + txtCurrentSummerWinterState.Text + "]";
                                }
                                // This runs after currentSeasonSettings_Heating has been set, so
                                // RefreshSetpoint picks the matching Winter or Summer branch. The
                                // thread already holds _popupLock and C# locks can be re-entered
                                // by the same thread, so the nested lock in RefreshSetpoint does
                                // not block.
                                RefreshSetpoint();
                            }
                            else
                            {
                                // No season value is cached yet, so a read is queued. The combo
                                // box, caption and setpoints stay as they are until a later call
                                // finds a value.
                                Globals.BIGSrv3.Read(mSummerWinterState.InstanceGUID, mSummerWinterState.Address, Time, ReadFrom.rfDevice, out TimeToPause, BIGServer3.Priority.prLow);
                                Time = Time + 10;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
            }
            finally { AnotherFunctionIsRun = false; }
        }
        /// <summary>
        /// Shows the fan mode. A three-speed fan coil uses rdgThreeSpeedFancoil, and a proportional
        /// one (pnFancoilProportional visible) uses rdgProportionalFancoil with a maximum-speed
        /// text box. Only values equal to "1" change the selection, and no read is requested for
        /// empty values.
        /// </summary>
        public void RefreshForcedSpeed()
        {
            try
            {
                if ((this != null))
                {
                    if (InvokeRequired)
                    {
                        RefreshThermostatDataDelegate objI = new RefreshThermostatDataDelegate(RefreshForcedSpeed);
                        Invoke(objI);
                        return;
                    }

                    lock (_popupLock)
                    {

                        AnotherFunctionIsRun = true;
                        // The three-speed path is taken whenever the proportional panel is hidden.
                        if (pnFancoilProportional.Visible == false)
                        {
                            // The checks run in order: automatic, then speed 0, 1, 2 and 3, at
                            // indexes 0 to 4. The last one reading "1" wins: if automatic and
                            // speed 2 are both "1", index 3 ends up selected. If none is "1", the
                            // previous selection stays.
                            if (mAutomatic != null)
                            {
                                if (mAutomatic.LastValue != "")
                                {
                                    if (mAutomatic.LastValue != null && mAutomatic.LastValue.ToString() == "1")
                                    {
                                        rdgThreeSpeedFancoil.SelectedIndex = 0;
                                    }
                                }
                            }
                            if (mSpeed0 != null)
                            {
                                // Radio item 1 is enabled only if the speed-0 point exists. The
                                // other speed items are not enabled or disabled here.
                                rdgThreeSpeedFancoil.Properties.Items[1].Enabled = true;
                                if (mSpeed0.LastValue != "")
                                {
                                    if (mSpeed0.LastValue != null && mSpeed0.LastValue.ToString() == "1")
                                    {
                                        rdgThreeSpeedFancoil.SelectedIndex = 1;
                                    }
                                }
                            }
                            else
                            {
                                rdgThreeSpeedFancoil.Properties.Items[1].Enabled = false;
                            }
                            if (mSpeed1 != null)
                            {
                                if (mSpeed1.LastValue != "")
                                {
                                    if (mSpeed1.LastValue != null && mSpeed1.LastValue.ToString() == "1")
                                    {
                                        rdgThreeSpeedFancoil.SelectedIndex = 2;
                                    }
                                }
                            }
                            if (mSpeed2 != null)
                            {
                                if (mSpeed2.LastValue != "")
                                {
                                    if (mSpeed2.LastValue != null && mSpeed2.LastValue.ToString() == "1")
                                    {
                                        rdgThreeSpeedFancoil.SelectedIndex = 3;
                                    }
                                }
                            }
                            if (mSpeed3 != null)
                            {
                                if (mSpeed3.LastValue != "")
                                {
                                    if (mSpeed3.LastValue != null && mSpeed3.LastValue.ToString() == "1")
                                    {
                                        rdgThreeSpeedFancoil.SelectedIndex = 4;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Proportional mode. Automatic "1" selects index 0 and locks the
                            // maximum-speed box. In every other case (automatic missing, empty or
                            // not "1") a non-empty proportional value selects index 1, enables the
                            // box and copies the raw value into it.
                            if (mAutomatic != null)
                            {
                                if (mAutomatic.LastValue != "")
                                {
                                    if (mAutomatic.LastValue != null && mAutomatic.LastValue.ToString() == "1")
                                    {
                                        rdgProportionalFancoil.SelectedIndex = 0;
                                        txtProporzionaMaxSpeed.Enabled = false;
                                    }
                                    else if (mProportional != null && mProportional.LastValue != "" && mProportional.LastValue != null)
                                    {
                                        // The proportional value is copied as-is, with no unit
                                        // conversion or decimal reformatting.
                                        rdgProportionalFancoil.SelectedIndex = 1;
                                        txtProporzionaMaxSpeed.Enabled = true;
                                        txtProporzionaMaxSpeed.Text = mProportional.LastValue;
                                    }
                                }
                                else if (mProportional != null && mProportional.LastValue != "" && mProportional.LastValue != null)
                                {
                                    rdgProportionalFancoil.SelectedIndex = 1;
                                    txtProporzionaMaxSpeed.Enabled = true;
                                    txtProporzionaMaxSpeed.Text = mProportional.LastValue;
                                }
                            }
                            else if (mProportional != null && mProportional.LastValue != "" && mProportional.LastValue != null)
                            {
                                rdgProportionalFancoil.SelectedIndex = 1;
                                txtProporzionaMaxSpeed.Enabled = true;
                                txtProporzionaMaxSpeed.Text = mProportional.LastValue;
                            }
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other refreshes, the exception is logged when a logger exists and is
                // otherwise dropped, and the finally block clears AnotherFunctionIsRun.
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
            }
            finally { AnotherFunctionIsRun = false; }
        }
        /// <summary>
        /// Copies the manual-temperature and manual-speed disable points into their check boxes:
        /// "1" checks the box and any other non-empty value unchecks it.
        /// </summary>
        public void RefreshDisableManualOperation()
        {

            try
            {
                if ((this != null))
                {
                    if (InvokeRequired)
                    {
                        RefreshThermostatDataDelegate objI = new RefreshThermostatDataDelegate(RefreshDisableManualOperation);
                        Invoke(objI);
                        return;
                    }

                    lock (_popupLock)
                    {
                        AnotherFunctionIsRun = true;
                        // A missing monitor disables its check box but leaves its Checked state
                        // alone. An empty LastValue also leaves Checked as it was, unlike
                        // RefreshDisableSpeed, which clears its boxes first.
                        if (mManualTemperatureDisable != null)
                        {
                            ckDisableManualTemperature.Enabled = true;
                            if (mManualTemperatureDisable.LastValue != "")
                            {
                                if (mManualTemperatureDisable.LastValue.ToString() == "1")
                                {
                                    ckDisableManualTemperature.Checked = true;
                                }
                                else
                                {
                                    ckDisableManualTemperature.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            ckDisableManualTemperature.Enabled = false;
                        }
                        if (mManualSpeedDisable != null)
                        {
                            ckDisableManualFancoil.Enabled = true;
                            if (mManualSpeedDisable.LastValue != "")
                            {
                                if (mManualSpeedDisable.LastValue.ToString() == "1")
                                {
                                    ckDisableManualFancoil.Checked = true;
                                }
                                else
                                {
                                    ckDisableManualFancoil.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            ckDisableManualFancoil.Enabled = false;
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
            }
            finally { AnotherFunctionIsRun = false; }

        }
        /// <summary>
        /// Copies the three per-speed disable points into check boxes, where only "1" means
        /// disabled. A missing monitor disables its box.
        /// </summary>
        public void RefreshDisableSpeed()
        {

            try
            {
                if ((this != null))
                {
                    if (InvokeRequired)
                    {
                        RefreshThermostatDataDelegate objI = new RefreshThermostatDataDelegate(RefreshDisableSpeed);
                        Invoke(objI);
                        return;
                    }

                    lock (_popupLock)
                    {
                        AnotherFunctionIsRun = true;
                        // All three boxes are cleared first, so a null monitor or an empty value
                        // always ends up unchecked instead of keeping an earlier state.
                        ckDisableFancoil1.Checked = false;
                        ckDisableFancoil2.Checked = false;
                        ckDisableFancoil3.Checked = false;
                        if (mSpeed1Disable != null)
                        {
                            ckDisableFancoil1.Enabled = true;
                            if (mSpeed1Disable.LastValue != "")
                            {
                                // Only the exact string "1" checks the box; "0", "true" or any
                                // other text unchecks it.
                                if (mSpeed1Disable.LastValue != null && mSpeed1Disable.LastValue.ToString() == "1")
                                {
                                    ckDisableFancoil1.Checked = true;
                                }
                                else
                                {
                                    ckDisableFancoil1.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            ckDisableFancoil1.Enabled = false;
                        }
                        if (mSpeed2Disable != null)
                        {
                            ckDisableFancoil2.Enabled = true;
                            // Speeds 2 and 3 test null and empty together before comparing with
                            // "1", and end up in the same states as speed 1.
                            if (mSpeed2Disable.LastValue != null && mSpeed2Disable.LastValue != "")
                            {
                                if (mSpeed2Disable.LastValue.ToString() == "1")
                                {
                                    ckDisableFancoil2.Checked = true;
                                }
                                else
                                {
                                    ckDisableFancoil2.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            ckDisableFancoil2.Enabled = false;
                        }
                        if (mSpeed3Disable != null)
                        {
                            ckDisableFancoil3.Enabled = true;
                            if (mSpeed3Disable.LastValue != null && mSpeed3Disable.LastValue != "")
                            {
                                if (mSpeed3Disable.LastValue.ToString() == "1")
                                {
                                    ckDisableFancoil3.Checked = true;
                                }
                                else
                                {
                                    ckDisableFancoil3.Checked = false;
                                }
                            }
                        }
                        else
                        {
                            ckDisableFancoil3.Enabled = false;
                        } 
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged when a logger exists. Boxes already cleared or set before
                // the failure keep those values.
                if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
            }
            finally { AnotherFunctionIsRun = false; }
        }
	}
}
