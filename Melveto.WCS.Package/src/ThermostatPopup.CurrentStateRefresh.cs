/*
 * Updates the thermostat popup's controls from the last values of its device data points: mid
 * season, current temperature, humidity, setpoint and shift, mode, the manual indicator and
 * fancoil speed. Each public refresh method uses a synchronous Invoke to run itself on the UI
 * thread. It then updates controls while holding _popupLock, so refreshes started from different
 * threads run one at a time. When a data point has no last value yet, most methods ask
 * Globals.BIGSrv3 to read it from the device at low priority and advance the shared Time counter
 * by 10, leaving the control unchanged. Exceptions are logged and not rethrown.
 */
namespace Melveto.WCS.Package
{
  using System;
  using System.Drawing;
  using System.Globalization;
  using System.Threading;
  using System.Windows.Forms;
  using BIG.Database.Classes.Web;
  using BIG.Database.Web;
  using BIG.Static;
  using BIGServer3;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;

  /// <summary>
  /// Thermostat popup form.
  /// </summary>
  public partial class ThermostatPopup
  {
    /// <summary>
    /// Refresh mid season state for thermostat.
    /// </summary>
    public void RefreshThermostatMidSeasonState()
    {
      try
      {
        #region 05/07/2024 - Lock
        if (this != null)
        {
          // Called from a non-UI thread, the method calls itself again through Invoke, which
          // blocks the caller until the UI thread has run it. On the UI thread InvokeRequired is
          // false, so that second pass goes straight to the locked branch.
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshThermostatMidSeasonState);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            // Serializes this refresh with the other refreshers that take _popupLock, so one
            // method's control updates and Time increments never interleave with another's.
            lock (_popupLock)
            {
              Globals.BigLogger?.LogInfo("UpdateInterfaceLock: RefreshThermostatMidSeasonState");

              // AnotherFunctionIsRun stays true while the radio group selection is changed from
              // the device value. The finally block resets it even when the update throws. After
              // an Invoke round trip it also resets it again, although the UI-thread pass has
              // already done so.
              AnotherFunctionIsRun = true;

              if (mMidSeasonState != null)
              {
                if (mMidSeasonState.LastValue != string.Empty)
                {
                  // The value "0" selects index 1, and any other non-empty value selects index 0.
                  // Example: "1" or "2" both select index 0.
                  if (mMidSeasonState.LastValue.ToString() == "0")
                  {
                    this.rdgMidSeason.SelectedIndex = 1;
                  }
                  else
                  {
                    this.rdgMidSeason.SelectedIndex = 0;
                  }
                }
                else
                {
                  // No value received yet: a device read is requested with the current Time, its
                  // result code is discarded, and the selection stays as it was until a later
                  // refresh finds a value.
                  Globals.BIGSrv3.Read(mMidSeasonState.InstanceGUID, mMidSeasonState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  // Time grows by 10 after each requested read, so several reads issued in one
                  // pass (up to three in RefreshThermostatFancoilSpeed) each get a different Time
                  // value.
                  Time = Time + 10;
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        // Only logged; the finally block still clears AnotherFunctionIsRun.
        Globals.BigLogger?.LogException(exception);
      }
      finally
      {
        AnotherFunctionIsRun = false;
      }
    }

    /// <summary>
    /// Refresh the temperature for the thermostat.
    /// </summary>
    public void RefreshCurrentTemperature()
    {
      try
      {
        // Starts from the same culture as the "en" branch, and keeps it when the user's language
        // matches none of the checked codes.
        System.Globalization.CultureInfo lCultureInfo = new CultureInfo(0x0409);

        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshCurrentTemperature);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              Globals.BigLogger?.LogInfo("UpdateInterfaceLock: RefreshCurrentTemperature");

              if (Globals.CurrentUserLogged != null)
              {
                // Codes are tested with Contains in this order, so a language string holding
                // several codes takes the first match. With no logged user, the same culture as
                // the "it" branch is used.
                if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
                {
                  lCultureInfo = new CultureInfo(0x0410);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("en"))
                {
                  lCultureInfo = new CultureInfo(0x0409);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("fr"))
                {
                  lCultureInfo = new CultureInfo(0x040c);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("es"))
                {
                  lCultureInfo = new CultureInfo(0x040a);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("de"))
                {
                  lCultureInfo = new CultureInfo(0x0407);
                }
              }
              else
              {
                lCultureInfo = new CultureInfo(0x0410);
              }

              Thread.CurrentThread.CurrentCulture = lCultureInfo;
              Thread.CurrentThread.CurrentUICulture = lCultureInfo;

              if (mCurrentTemperature != null)
              {
                if (mCurrentTemperature.LastValue != string.Empty)
                {
                  if (Unit == Globals.CelsiusUnit)
                  {
                    // The stored value uses "." as its decimal point, which is swapped for the
                    // culture's separator so parsing succeeds. Example: "21.5" under a culture
                    // using "," becomes "21,5", parses to 21.5 and shows as "21,5". "21" shows
                    // "21,0", and 0.5 shows ",5" because "#" drops a leading zero.
                    txtCurrentTemperature.Text = Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
                  }
                  else
                  {
                    // Any unit other than Globals.CelsiusUnit passes the parsed value through the
                    // Fahrenheit helper before the same "##.0" formatting.
                    txtCurrentTemperature.Text = global::BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mCurrentTemperature.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                  }
                }
                else
                {
                  // Missing value: a device read is requested instead, and the text box keeps its
                  // previous text.
                  Globals.BIGSrv3.Read(mCurrentTemperature.InstanceGUID, mCurrentTemperature.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  Time = Time + 10;
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
    }

    /// <summary>
    /// Refresh the humidity for the thermostat.
    /// </summary>
    public void RefreshHumidity()
    {
      try
      {
        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshHumidity);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              Globals.BigLogger?.LogInfo("UpdateInterfaceLock: RefreshHumidity");

              // A null humidity data point leaves the text box untouched and requests no read.
              if (humidity != null)
              {
                if (humidity.LastValue != string.Empty)
                {
                  // Emptiness is tested on LastValue, but the text box shows LastState as is, with
                  // no parsing, unit conversion or culture handling.
                  txtHumidity.Text = humidity.LastState;
                }
                else
                {
                  Globals.BIGSrv3.Read(humidity.InstanceGUID, humidity.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  Time = Time + 10;
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
    }

    /// <summary>
    /// Refresh the setpoint for the thermostat.
    /// </summary>
    public void RefreshCurrentSetpoint()
    {
      try
      {
        // Culture selection here matches RefreshCurrentTemperature, including the fallback for no
        // logged user and for an unmatched language.
        System.Globalization.CultureInfo lCultureInfo = new CultureInfo(0x0409);

        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshCurrentSetpoint);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              Globals.BigLogger?.LogInfo("UpdateInterfaceLock: RefreshCurrentSetpoint");

              if (Globals.CurrentUserLogged != null)
              {
                if (Globals.CurrentUserLogged.DefaultLanguage.Contains("it"))
                {
                  lCultureInfo = new CultureInfo(0x0410);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("en"))
                {
                  lCultureInfo = new CultureInfo(0x0409);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("fr"))
                {
                  lCultureInfo = new CultureInfo(0x040c);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("es"))
                {
                  lCultureInfo = new CultureInfo(0x040a);
                }
                else if (Globals.CurrentUserLogged.DefaultLanguage.Contains("de"))
                {
                  lCultureInfo = new CultureInfo(0x0407);
                }
              }
              else
              {
                lCultureInfo = new CultureInfo(0x0410);
              }

              Thread.CurrentThread.CurrentCulture = lCultureInfo;
              Thread.CurrentThread.CurrentUICulture = lCultureInfo;

              if (mCurrentSetpoint != null)
              {
                if (mCurrentSetpoint.LastValue != string.Empty)
                {
                  if (Unit == Globals.CelsiusUnit)
                  {
                    // Same "." to separator swap and "##.0" formatting as the current temperature.
                    // Example: "19.0" shows "19.0" or "19,0" depending on the chosen culture.
                    txtCurrentSetpoint.Text = Convert.ToDouble(mCurrentSetpoint.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
                  }
                  else
                  {
                    txtCurrentSetpoint.Text = global::BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(mCurrentSetpoint.LastValue.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                  }
                }
                else
                {
                  // Missing setpoint value: a read is requested and Time advances, before the
                  // shift below is checked.
                  Globals.BIGSrv3.Read(mCurrentSetpoint.InstanceGUID, mCurrentSetpoint.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  Time = Time + 10;
                }
              }

              // The shift is handled independently of the setpoint. A missing setpoint data point
              // does not stop the shift refresh, and if both lack values, two reads are requested
              // with Time values 10 apart.
              if (mCurrentSetpointShift != null)
              {
                if (mCurrentSetpointShift.LastValue != string.Empty)
                {
                  // The shift text is LastState as is, without the Celsius or Fahrenheit handling
                  // applied to the setpoint.
                  txtCurrentSetpointShift.Text = mCurrentSetpointShift.LastState;
                }
                else
                {
                  Globals.BIGSrv3.Read(mCurrentSetpointShift.InstanceGUID, mCurrentSetpointShift.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  Time = Time + 10;
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
    }

    /// <summary>
    /// Refresh the thermostat mode state.
    /// </summary>
    public void RefreshThermostatModeState()
    {
      try
      {
        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshThermostatModeState);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              Globals.BigLogger?.LogInfo("UpdateInterfaceLock: RefreshThermostatModeState");

              // The flag is held while both the mode text and the mode combo are overwritten from
              // the device value, and is cleared in finally.
              AnotherFunctionIsRun = true;

              if (mThermostatModeState != null)
              {
                if (mThermostatModeState.LastValue != string.Empty)
                {
                  var lValue = string.Empty;
                  var lModeValue = -1;

                  // Convert.ToInt32 throws on a non-numeric value. The catch then logs it and both
                  // controls keep their previous text.
                  lModeValue = Convert.ToInt32(mThermostatModeState.LastValue);

                  // Values outside 1 to 4 match no case and leave lValue empty, so both controls
                  // are cleared. Example: "2" shows "Standby" in both controls, and "7" shows
                  // nothing.
                  switch (lModeValue)
                  {
                    case 1:
                      {
                        lValue = "Comfort";
                        break;
                      }

                    case 2:
                      {
                        lValue = "Standby";
                        break;
                      }

                    case 3:
                      {
                        lValue = "Economy";
                        break;
                      }

                    case 4:
                      {
                        lValue = "OFF / Protection";
                        break;
                      }
                  }

                  txtCurrentModeState.Text = lValue;
                  // Setting the combo's Text mirrors the device mode into the selector, so both
                  // controls always show the same string after a successful refresh.
                  cboThermostatMode.Text = lValue;
                }
                else
                {
                  Globals.BIGSrv3.Read(mThermostatModeState.InstanceGUID, mThermostatModeState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                  Time = Time + 10;
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
      finally
      {
        AnotherFunctionIsRun = false;
      }
    }

    /// <summary>
    /// Refresh thermostat mode and automatic manual mode state.
    /// </summary>
    public void RefreshThermostatMode()
    {
      try
      {
        #region 05/07/2024 - Lock
        // After marshalling, this method takes _popupLock and the nested call takes it again on
        // the same thread. This works because a C# lock is reentrant for the thread that already
        // holds it.
        if (this.InvokeRequired)
        {
          RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshThermostatMode);
          this.Invoke(refreshThermostatDataDelegate);
        }
        else
        {
          lock (_popupLock)
          {
            // Only the manual indicator image is refreshed through this path; no mode text or
            // combo is touched.
            this.RefreshThermostatAutomaticManualModeState();
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
    }

    /// <summary>
    /// Refresh automatic manual mode state.
    /// </summary>
    public void RefreshThermostatAutomaticManualModeState()
    {
      try
      {
        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshThermostatAutomaticManualModeState);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              // The manual icon shows only when a manual flag is "1" and either mThermostatMode or
              // mComfortStandby reads "1". The temperature flag is tested first, and when it is
              // "1" the speed flag is ignored. Otherwise, including when that data point is
              // missing or empty, the speed flag decides. Every other path clears the image, and
              // no device reads are requested here.
              if (mAutomaticManualTemperature != null)
              {
                if (mAutomaticManualTemperature.LastValue != string.Empty)
                {
                  if (mAutomaticManualTemperature.LastValue.ToString() == "1")
                  {
                    // Example: temperature flag "1", thermostat mode "0" and comfort/standby "1"
                    // shows the icon. With both of those at "0" the image is cleared, even if the
                    // speed flag is "1".
                    if ((mThermostatMode != null && mThermostatMode.LastValue != string.Empty && mThermostatMode.LastValue.ToString() == "1") || (mComfortStandby != null && mComfortStandby.LastValue != string.Empty && mComfortStandby.LastValue.ToString() == "1"))
                    {
                      // The icon is loaded from the Icons folder under the application's startup
                      // directory on every refresh that shows it. If the file is missing,
                      // Image.FromFile throws, the exception is logged, and the previous image
                      // stays.
                      Image lImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCF2_Manual.png"));
                      pctManual.Image = lImage;
                    }
                    else
                    {
                      pctManual.Image = null;
                    }
                  }
                  else if (mAutomaticManualSpeed != null)
                  {
                    // The temperature flag has a value other than "1", so the speed flag decides,
                    // using the same thermostat mode or comfort/standby condition.
                    if (mAutomaticManualSpeed.LastValue != string.Empty)
                    {
                      if (mAutomaticManualSpeed.LastValue.ToString() == "1")
                      {
                        if ((mThermostatMode != null && mThermostatMode.LastValue != string.Empty && mThermostatMode.LastValue.ToString() == "1") || (mComfortStandby != null && mComfortStandby.LastValue != string.Empty && mComfortStandby.LastValue.ToString() == "1"))
                        {
                          Image lImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCF2_Manual.png"));
                          pctManual.Image = lImage;
                        }
                        else
                        {
                          pctManual.Image = null;
                        }
                      }
                      else
                      {
                        pctManual.Image = null;
                      }
                    }
                    else
                    {
                      pctManual.Image = null;
                    }
                  }
                  else
                  {
                    pctManual.Image = null;
                  }
                }
                else if (mAutomaticManualSpeed != null)
                {
                  // The temperature flag has no value yet, so the speed flag decides with the same
                  // rule.
                  if (mAutomaticManualSpeed.LastValue != string.Empty)
                  {
                    if (mAutomaticManualSpeed.LastValue.ToString() == "1")
                    {
                      if ((mThermostatMode != null && mThermostatMode.LastValue != string.Empty && mThermostatMode.LastValue.ToString() == "1") || (mComfortStandby != null && mComfortStandby.LastValue != string.Empty && mComfortStandby.LastValue.ToString() == "1"))
                      {
                        Image lImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCF2_Manual.png"));
                        pctManual.Image = lImage;
                      }
                      else
                      {
                        pctManual.Image = null;
                      }
                    }
                    else
                    {
                      pctManual.Image = null;
                    }
                  }
                  else
                  {
                    pctManual.Image = null;
                  }
                }
                else
                {
                  pctManual.Image = null;
                }
              }
              else if (mAutomaticManualSpeed != null)
              {
                // With no temperature flag data point at all, the speed flag alone decides, again
                // requiring the mode condition.
                if (mAutomaticManualSpeed.LastValue != string.Empty)
                {
                  if (mAutomaticManualSpeed.LastValue.ToString() == "1")
                  {
                    if ((mThermostatMode != null && mThermostatMode.LastValue != string.Empty && mThermostatMode.LastValue.ToString() == "1") || (mComfortStandby != null && mComfortStandby.LastValue != string.Empty && mComfortStandby.LastValue.ToString() == "1"))
                    {
                      Image lImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCF2_Manual.png"));
                      pctManual.Image = lImage;
                    }
                    else
                    {
                      pctManual.Image = null;
                    }
                  }
                  else
                  {
                    pctManual.Image = null;
                  }
                }
                else
                {
                  pctManual.Image = null;
                }
              }
              else
              {
                // Neither manual flag data point exists, so the indicator is always cleared.
                pctManual.Image = null;
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        Globals.BigLogger?.LogException(exception);
      }
    }

    /// <summary>
    /// Refresh the fancoil speed for the thermostat.
    /// </summary>
    public void RefreshThermostatFancoilSpeed()
    {
      try
      {
        #region 05/07/2024 - Lock
        if (this != null)
        {
          if (this.InvokeRequired)
          {
            RefreshThermostatDataDelegate refreshThermostatDataDelegate = new RefreshThermostatDataDelegate(RefreshThermostatFancoilSpeed);
            this.Invoke(refreshThermostatDataDelegate);
          }
          else
          {
            lock (_popupLock)
            {
              // Resetting to "0" first means the text reads "0" when no speed state is "1" or when
              // none has a value yet.
              txtCurrentSpeed.Text = "0";

              // In three-speed mode the speeds are checked in order, and a later "1" overwrites an
              // earlier one. Example: speed 1 and speed 3 both "1" shows "3"; only speed 2 at "1"
              // shows "2".
              if (Fancoil == ThermostatFancoilHandlingMode.ThreeSpeeds)
              {
                if (mSpeed1State != null)
                {
                  if (mSpeed1State.LastValue != string.Empty)
                  {
                    if (mSpeed1State.LastValue.ToString() == "1")
                    {
                      txtCurrentSpeed.Text = "1";
                    }
                  }
                  else
                  {
                    // Each speed lacking a value gets its own read request, so one pass can issue
                    // up to three reads, with Time advancing by 10 for each.
                    Globals.BIGSrv3.Read(mSpeed1State.InstanceGUID, mSpeed1State.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                    Time = Time + 10;
                  }
                }

                if (mSpeed2State != null)
                {
                  if (mSpeed2State.LastValue != string.Empty)
                  {
                    if (mSpeed2State.LastValue.ToString() == "1")
                    {
                      // Overwrites a "1" set by speed 1, so the highest active speed wins.
                      txtCurrentSpeed.Text = "2";
                    }
                  }
                  else
                  {
                    Globals.BIGSrv3.Read(mSpeed2State.InstanceGUID, mSpeed2State.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                    Time = Time + 10;
                  }
                }

                if (mSpeed3State != null)
                {
                  if (mSpeed3State.LastValue != string.Empty)
                  {
                    if (mSpeed3State.LastValue.ToString() == "1")
                    {
                      txtCurrentSpeed.Text = "3";
                    }
                  }
                  else
                  {
                    Globals.BIGSrv3.Read(mSpeed3State.InstanceGUID, mSpeed3State.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                    Time = Time + 10;
                  }
                }
              }
              else
              {
                // Any other fancoil handling mode shows the proportional state's raw LastValue,
                // without formatting or conversion.
                if (mProportionalState != null)
                {
                  if (mProportionalState.LastValue != string.Empty)
                  {
                    txtCurrentSpeed.Text = mProportionalState.LastValue;
                  }
                  else
                  {
                    // Proportional value missing: a read is requested and the text stays at the
                    // "0" set above.
                    Globals.BIGSrv3.Read(mProportionalState.InstanceGUID, mProportionalState.Address, Time, BIGServer3.ReadFrom.rfDevice, out long result, BIGServer3.Priority.prLow);
                    Time = Time + 10;
                  }
                }
              }
            }
          }
        }
        #endregion 05/07/2024 - Lock
      }
      catch (Exception exception)
      {
        // A failure partway through can leave txtCurrentSpeed at "0" or at a lower speed than a
        // later check would have set.
        Globals.BigLogger?.LogException(exception);
      }
    }
  }
}
