/*
 * Implements the control-group state that sheds load. Starting from the current index, it walks
 * the control list upward and switches off one control that has an off command every OffDelayTime
 * seconds. Either constructor copies the threshold, control list, index, group record and last
 * power reading, then calls Start, which publishes OffState and arms the delay timer. Each timer
 * tick runs SwitchOffControl, which deactivates the selected control, advances the index and
 * re-runs CheckStateChange; power updates arriving through ContainsStateAddress feed the same
 * check. The sweep ends with the timer stopped and the handler asked for ActiveState when power
 * falls below MinPower, or for UndetermState when the index passes the last control.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using System.Globalization;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers
{
    public class BIGControlGroupOff : BIGControlGroup
    {
        /// <summary>
        /// Create a new instance of BIGControlOff
        /// </summary>
        /// <param name="CtrlGroup">CtrlGroup in ON state</param>
        public BIGControlGroupOff(BIGControlGroup CtrlGroup)
        {
            // Assigned outside the try so the catch below can log through it; a null CtrlGroup
            // therefore throws to the caller instead of being logged.
            _handler = CtrlGroup.Handler;
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOff: " + CtrlGroup.ControlGroupDB.Name + " Creation");

                _currentThreshold = CtrlGroup.Threshold;
                _controls = new List<BIGControl>();
                // The previous state's list object is reused, not copied, so both objects see the
                // same controls, and a later Destroy(true) on either one empties it for both.
                _controls = CtrlGroup.Controls;
                // -1 means no control has been chosen yet, and the off sweep then begins at the
                // first control; any other value, even one past the end, is kept and resolved by
                // ExistsControl and CheckStateChange.
                _indexCurrentOnOffControl = CtrlGroup.IndexOnOff == -1 ? 0 : CtrlGroup.IndexOnOff;
                _indexControlGroup = CtrlGroup.IndexCtrlGroup;
                _controlGroupDB = CtrlGroup.ControlGroupDB;
                _currentPowerUsed = CtrlGroup.TotPowerUsed;
                // Start publishes the state and arms the first delay, and it logs its own
                // exceptions.
                Start();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: " + ex.Message);
            }
        }

        /// <summary>
        /// Create a new instance of BIGControlOff
        /// </summary>
        public BIGControlGroupOff(ref BIGLoadControlHandler Handler, double Threshold, ref List<BIGControl> Controls, 
                                    int IndexCurrentOnOffControl, int IndexControlGroup, ref BIGControlGroupDB ControlGroupDB, double TotalPowerUsed)
        {
            _handler = Handler;
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroup " + ControlGroupDB.Name + " Off state...");

                _currentThreshold = Threshold;
                _controls = Controls;
                // Same rule as the other constructor: a group arriving with index -1 (the value
                // the standard state starts with) begins its off sweep at control 0.
                _indexCurrentOnOffControl = IndexCurrentOnOffControl == -1 ? 0 : IndexCurrentOnOffControl;
                _indexControlGroup = IndexControlGroup;
                _controlGroupDB = ControlGroupDB;
                _currentPowerUsed = TotalPowerUsed;
                Start();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: " + ex.Message);
            }
        }

        #region Public interface
        /// <summary>
        /// Start turn off
        /// </summary>
        public override void Start()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOff:  " + ControlGroupDB.Name + " Starting...");
                // Publishes OffState as its integer text on ControlGroup/<ID>/State, using the
                // same fixed instance string as every state write in these classes; for example,
                // ID 7 writes to ControlGroup/7/State.
                _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID + "/State", ((int)ControlGroupState.OffState).ToString());
                // No control is switched at once: KeepTurningOff only arms the timer, so the first
                // deactivation happens OffDelayTime seconds after Start.
                KeepTurningOff();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: Start " + ex.Message);
            }
        }

        /// <summary>
        /// Notification of Totalpowerused state
        /// </summary>
        /// <param name="InstanceGUID">Instance guid of the address</param>
        /// <param name="Address">Address changed</param>
        /// <param name="Value">Value of the address</param>
        public override void ContainsStateAddress(string InstanceGUID, string Address, string Value)
        {
            try
            {
                // Only the group's own power address is acted on; the configured GUID is trimmed
                // before comparing, while the incoming GUID and the address are compared exactly.
                if (_controlGroupDB.InstanceGUIDTotalPowerUsed.Trim() == InstanceGUID && _controlGroupDB.TotalPowerUsedAddress == Address)
                    OnTotalPowerUsedChanged(Value);
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroup: ContainsStateAddress " + ex.Message);
            }
        }

        /// <summary>
        /// Update with the current power used
        /// </summary>
        /// <param name="Value"></param>
        public override void OnTotalPowerUsedChanged(string Value)
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOff:  " + ControlGroupDB.Name + " OnTotalPowerUsedChanged " + Value);

                double f;
                // Parsed with the handler's culture rather than the machine culture; if parsing
                // fails, the last good reading is kept and the check below still runs with it.
                if (double.TryParse(Value, NumberStyles.Float, _handler.WelbeRiaCultureInfo, out f))
                {
                    _currentPowerUsed = f;
                } 

                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: OnAddressReceived " + ex.Message);
            }
        }

        /// <summary>
        /// This function loops inside the list of controls. If decide to change state it is going to send an event to my parent
        /// </summary>
        public override void CheckStateChange()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOff:  " + ControlGroupDB.Name + 
                    " CheckStateChange with _currentPowerUsed " + _currentPowerUsed + " and _controlGroupDB.MinPower: " + _controlGroupDB.MinPower);
                // Only a reading strictly below MinPower ends the sweep; with MinPower 1000, a
                // reading of 1000 keeps switching off.
                if (_currentPowerUsed < _controlGroupDB.MinPower)
                {
                    // The timer is stopped before the handler is asked to change state, so the
                    // pending delay does not fire from this object.
                    StopTurningOff();
                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.ActiveState);
                }
                else
                {
                    //_indexCurrentOnOffControl == _controls.Count => no more controls with off command
                    if (_indexCurrentOnOffControl > _controls.Count - 1)
                    {
                        StopTurningOff();
                        _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.UndetermState);
                    }
                    else
                    {
                        // A control is still pending, so the timer cycle continues.
                        KeepTurningOff();
                    }
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: StateChangeCheck " + ex.Message);
            }
        }

        /// <summary>
        /// Activation of the off command of index control
        /// </summary>
        public void SwitchOffControl()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOn: " + ControlGroupDB.Name + " deactivating " + _controls[_indexCurrentOnOffControl].CurrentControl.Name);
                // Deactivates the selected control and moves the index one step up;
                // CheckStateChange then either ends the sweep or calls KeepTurningOff, whose
                // search continues onward from the new index.
                _controls[_indexCurrentOnOffControl].Deactivate();
                ++_indexCurrentOnOffControl;

                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: SwitchOffControl " + ex.Message);
            }
        }

        /// <summary>
        /// Executed when required to stop timers and destroy objects
        /// </summary>
        public override void Destroy(bool AlsoControls)
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOff: " + _controlGroupDB.Name + " Destroying...");
                // The timer is stopped first so that no Deactivate callback runs against the
                // fields nulled below.
                StopTurningOff();
                _controlGroupDB = null;

                if (AlsoControls)
                {
                    // Each control is unsubscribed from the handler's command handler before it is
                    // destroyed, and then the shared list is emptied.
                    foreach (BIGControl mCtrl in _controls)
                    {
                        mCtrl.OnExecuteCommandRequest -= _handler.LoadControl_OnExecuteCommandRequest;
                        mCtrl.Destroy();
                    }
                    _controls.Clear();
                }

                // After this the object has no handler to log or write through.
                _handler = null;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: Destroy " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Timer used to delay the sobsequent control to be switched off
        /// </summary>
        private Timer offTimer = null;

        /// <summary>
        /// Depending of off deley time keep turning off
        /// </summary>
        private void KeepTurningOff()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: KeepTurningOff " + Controls[_indexCurrentOnOffControl].CurrentControl.Name);
                //Search And Assign index of the next switch off control 
                if (ExistsControl())
                {
                    if (offTimer == null)
                    {
                        offTimer = new Timer();
                        // OffDelayTime is in seconds and Interval in milliseconds, so 5 becomes
                        // 5000; the interval is fixed when the timer is created.
                        offTimer.Interval = _controlGroupDB.OffDelayTime * 1000;
                        // Elapsed runs on a thread-pool thread, so the deactivate-and-check step
                        // runs off the caller's thread.
                        offTimer.Elapsed += (object sender, ElapsedEventArgs e) => Deactivate(sender, e);
                        offTimer.AutoReset = false;
                        offTimer.Enabled = true;
                    }
                    else
                    {
                        // Later controls reuse the same one-shot timer, which leaves one
                        // OffDelayTime pause between successive deactivations.
                        offTimer.Start();
                    }
                }
                else
                {
                    // ExistsControl has already set the index to Count, so this check ends in
                    // UndetermState (or ActiveState if power is below MinPower) instead of looping
                    // back here.
                    CheckStateChange();
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: KeepTurningOff " + ex.Message);
            }
        }

        /// <summary>
        /// Event fired after off delay time
        /// </summary>
        private void Deactivate(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The one-shot timer has already stopped; stopping it again keeps it idle until
                // KeepTurningOff restarts it for the next control.
                if (offTimer != null)
                    offTimer.Stop();
                SwitchOffControl();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: Deactivate " + ex.Message);
            }
        }

        /// <summary>
        /// Stop the current timer and it destroy it
        /// </summary>
        private void StopTurningOff()
        {
            try
            {
                if (offTimer != null)
                {
                    offTimer.Stop();
                    offTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: StopTurningOff " + ex.Message);
            }
        }

        /// <summary>
        /// Finds if the control group has some controls with off command
        /// </summary>
        /// <returns>Exists a control of control group with off command</returns>
        public override bool ExistsControl()
        {
            try
            {
                // Forward scan from IndexOnOff that skips controls with an empty OffCommand; for
                // example, off commands "" and "X" at indexes 0 and 1 select index 1.
                for (Int32 i = IndexOnOff; i < _controls.Count; ++i)
                {
                    if (_controls[i].CurrentControl.OffCommand != "")
                    {
                        _indexCurrentOnOffControl = i;
                        return true;
                    }
                }
                //Found not control to switch off
                _indexCurrentOnOffControl = _controls.Count;
                return false;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOff: ExistControl " + ex.Message);
                // On any exception the index is set past the end, so callers treat the sweep as
                // finished.
                _indexCurrentOnOffControl = _controls.Count;
                return false;
            }
        }
    }
}
