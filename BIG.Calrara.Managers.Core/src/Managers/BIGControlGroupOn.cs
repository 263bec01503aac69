/*
 * Implements the control-group state that restores load. It walks the control list backwards from
 * the current index and switches on one control every OnDelayTime seconds. Only controls whose
 * State is Standard and that have an on command are chosen. Constructors copy the group's
 * threshold, list, index, record and last power reading, clamp the index to the last control, and
 * call Start, which publishes ActiveState and arms the first delay. Each switch-on and each power
 * update runs CheckStateChange, which can move the group to OffState at the threshold or to
 * UndetermState when no control is left, or can start a P1–P2 countdown that also ends in
 * OffState.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Static.Enum;
using System.Timers;
using System.Globalization;

namespace BIG.Calrara.Managers
{
    public class BIGControlGroupOn : BIGControlGroup
    {
        #region Constructor
        /// <summary>
        /// Create a new instance
        /// </summary>
        /// <param name="ControlGroup">Control group in outoff state</param>
        public BIGControlGroupOn(BIGControlGroup ControlGroup)
        {
            // Assigned outside the try so the catch can log; a null ControlGroup throws to the
            // caller instead.
            _handler = ControlGroup.Handler;
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroup " + ControlGroup.ControlGroupDB.Name + " starting activating...");

                _currentThreshold = ControlGroup.Threshold;
                _controls = new List<BIGControl>();
                // The previous state's list object is shared, not copied, so a Destroy(true) on
                // either object empties it for both.
                _controls = ControlGroup.Controls;
                // Both -1 and an index past the end start from the last control: with 4 controls
                // and IndexOnOff -1 the result is 3. With an empty list the result is -1, which
                // CheckStateChange treats as nothing left to switch on.
                _indexCurrentOnOffControl = ControlGroup.IndexOnOff == -1 || ControlGroup.IndexOnOff > _controls.Count - 1 ? _controls.Count - 1 : ControlGroup.IndexOnOff;
                _indexControlGroup = ControlGroup.IndexCtrlGroup;
                _controlGroupDB = ControlGroup.ControlGroupDB;
                _currentPowerUsed = ControlGroup.TotPowerUsed;
                Start();

            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: " + ex.Message);
            }
        }

        /// <summary>
        /// Create a new instance
        /// </summary>
        public BIGControlGroupOn(ref BIGLoadControlHandler Handler, double Threshold, ref List<BIGControl> Controls, 
            int IndexCurrentOnOffControl, int IndexControlGroup, ref BIGControlGroupDB ControlGroupDB, double TotalPowerUsed)
        {
            _handler = Handler;

            try
            {
                _currentThreshold = Threshold;
                _controls = Controls;
                // Same clamp as the other constructor: with 4 controls, an index of 9 also gives
                // 3.
                _indexCurrentOnOffControl = IndexCurrentOnOffControl == -1 || IndexCurrentOnOffControl > _controls.Count - 1 ? _controls.Count - 1 : IndexCurrentOnOffControl;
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
        #endregion

        #region Public interface

        public override void Start()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupON " + ControlGroupDB.Name + "  starting activating...");

                // Publishes ActiveState as its integer text on the group's State address, with the
                // same fixed instance string the other states use.
                _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID + "/State", ((int)ControlGroupState.ActiveState).ToString());
                // The first activation waits OnDelayTime seconds. CheckStateChange is not called
                // here, so a group with no candidate reaches UndetermState only on the next power
                // reading.
                KeepTurningOn();

            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: Start " + ex.Message);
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
                // Only the group's own power address is handled; the configured GUID is trimmed,
                // and the incoming values are compared exactly.
                if (_controlGroupDB.InstanceGUIDTotalPowerUsed.Trim() == InstanceGUID && _controlGroupDB.TotalPowerUsedAddress == Address)
                    OnTotalPowerUsedChanged(Value);
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroup: ContainsStateAddress " + ex.Message);
            }
        }

        public override void OnTotalPowerUsedChanged(string Value)
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOn: " + ControlGroupDB.Name + " TotalPowerUsedChanged " + Value);

                double f;
                // On a parse failure the previous reading is kept, and CheckStateChange still
                // runs.
                if (double.TryParse(Value, NumberStyles.Float, _handler.WelbeRiaCultureInfo, out f))
                {
                    _currentPowerUsed = f;
                } 

                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: OnAddressReceived " + ex.Message);
            }
        }

        public override void CheckStateChange()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOn: " + ControlGroupDB.Name + " StateChangeCheck with _currentPowerUsed:'" + _currentPowerUsed + "' and _currentThreshold:'" + _currentThreshold + "'");

                // Reaching the threshold while switching on moves the group straight to OffState
                // and cancels both the on delay and any P1–P2 countdown; with a threshold of 3000,
                // a reading of 3000 switches.
                if (_currentPowerUsed >= _currentThreshold)
                {
                    StopTurningOn();
                    StopWaiting();
                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.OffState);
                }
                else if (ControlGroupDB.UseP2 &&
                    _currentPowerUsed > ControlGroupDB.P1 && _currentPowerUsed < ControlGroupDB.P2)
                {
                    StartWaiting();
                    KeepTurningOn();
                }
                else
                {
                    // Outside the band the countdown is cancelled and its timer nulled, so
                    // entering the band again later starts a full P1P2Time wait.
                    StopWaiting();
                    // -1 means ExistsControl found no Standard control with an on command at or
                    // below the index; after control 0 has been switched on, the index also
                    // becomes -1.
                    if (_indexCurrentOnOffControl < 0)
                    {
                        StopTurningOn();
                        _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.UndetermState);
                    }
                    else
                    {
                        KeepTurningOn();
                    }
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: StateChangeCheck " + ex.Message);
            }
        }

        /// <summary>
        /// On and off using absorbation
        /// </summary>
        private void StartWaiting()
        {
            try
            {
                // The timer is created only when absent, so repeated readings inside the band do
                // not restart it, and the countdown runs from the first reading in the band.
                if (waitP1P2Timer == null)
                {
                    waitP1P2Timer = new System.Timers.Timer();
                    // P1P2Time is in seconds, so 60 gives an interval of 60000 ms.
                    waitP1P2Timer.Interval = _controlGroupDB.P1P2Time * 1000;
                    // Reached only if no reading outside the band, and none at or above the
                    // threshold, arrived during the wait, since such a reading calls StopWaiting;
                    // this runs on a thread-pool thread.
                    waitP1P2Timer.Elapsed += (sender, e) =>
                    {
                        StopTurningOn();
                        StopWaiting();
                        _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.OffState);
                    };
                    waitP1P2Timer.AutoReset = false;
                    waitP1P2Timer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: StartWaiting " + ex.Message);
            }
        }

        private void StopWaiting()
        {
            try
            {
                if (waitP1P2Timer != null)
                {
                    waitP1P2Timer.Stop();
                    waitP1P2Timer.Dispose();
                    // Nulling the field lets StartWaiting build a fresh timer next time.
                    waitP1P2Timer = null;
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: StopWaiting " + ex.Message);
            }
        }

        /// <summary>
        /// Activation of the on command of index control
        /// </summary>
        public void SwitchOnControl()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupOn: " + ControlGroupDB.Name + " Activating " + _controls[_indexCurrentOnOffControl].CurrentControl.Name);
                // Activates the selected control and moves the index one step down;
                // CheckStateChange then either changes state or calls KeepTurningOn, whose search
                // continues downward from the new index.
                _controls[_indexCurrentOnOffControl].Activate();
                --_indexCurrentOnOffControl;

                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: SwitchOnControl " + ex.Message);
            }
        }

        /// <summary>
        /// Destroy all timers and objects
        /// </summary>
        /// <param name="AlsoControls"></param>
        public override void Destroy(bool AlsoControls)
        {
            try
            {
                // Both timers are stopped before the fields are nulled, so neither callback runs
                // against cleared state.
                StopTurningOn();
                StopWaiting();
                _controlGroupDB = null;

                // With AlsoControls, each control is unsubscribed from the handler and destroyed,
                // and then the shared list is emptied.
                if (AlsoControls)
                {
                    foreach (BIGControl mCtrl in _controls)
                    {
                        mCtrl.OnExecuteCommandRequest -= _handler.LoadControl_OnExecuteCommandRequest;
                        mCtrl.Destroy();
                    }
                    _controls.Clear();
                }

                _handler = null;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: StateChangeCheck " + ex.Message);
            }
        }

        #endregion

        #region Private
        /// <summary>
        /// Used to attend that onDelay time elapse
        /// </summary>
        private Timer onDelayTimer = null;

        /// <summary>
        /// Attend absorbation by trying to work on MinTime and expecting at MaxTime
        /// </summary>
        private Timer waitP1P2Timer = null;

        /// <summary>
        /// Depending of on delay time check to state
        /// </summary>
        private void KeepTurningOn()
        {
            try
            {
                //Search And Assign index of the next switch on control 
                if (ExistsControl())
                {
                    if (onDelayTimer == null)
                    {
                        onDelayTimer = new Timer();
                        // OnDelayTime is in seconds, so 10 gives 10000 ms.
                        onDelayTimer.Interval = _controlGroupDB.OnDelayTime * 1000;
                        onDelayTimer.Elapsed += (object sender, ElapsedEventArgs e) => Activate(sender, e);
                        onDelayTimer.AutoReset = false;
                        onDelayTimer.Enabled = true;
                    }
                    else
                    {
                        // Later controls reuse the same timer, which gives one OnDelayTime pause
                        // between activations.
                        onDelayTimer.Start();
                    }
                }
               
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: KeepTurningOn " + ex.Message);
            }
        }

        /// <summary>
        /// Step needed to activate controls.
        /// </summary>
        private void Activate(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Keeps the one-shot timer idle until KeepTurningOn restarts it.
                onDelayTimer.Stop();
                SwitchOnControl();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: Activate " + ex.Message);
            }
        }

        /// <summary>
        /// Destroy the current timers
        /// </summary>
        private void StopTurningOn()
        {
            try
            {
                if (onDelayTimer != null)
                {
                    onDelayTimer.Stop();
                    onDelayTimer.Dispose();
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: StopTurningOn " + ex.Message);
            }
        }

        /// <summary>
        /// Checks if exists a control which have to start
        /// </summary>
        /// <returns></returns>
        public override bool ExistsControl()
        {
            try
            {
                // Backward scan that skips controls not in Standard state or with an empty
                // OnCommand; starting from index 3, with control 3 not Standard and control 2
                // eligible, it selects 2.
                for (Int32 i = _indexCurrentOnOffControl; i >= 0; --i)
                {
                    if (_controls[i].CurrentControl.State == StateControl.Standard && _controls[i].CurrentControl.OnCommand != "")
                    {
                        _indexCurrentOnOffControl = i;
                        return true;
                    }
                }
                //Found not control to switch on
                _indexCurrentOnOffControl = -1;
                return false;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: ExistsControl " + ex.Message);
                // On any exception the index becomes -1, so callers treat nothing as left to
                // switch on.
                _indexCurrentOnOffControl = -1;
                return false;
            }
        }
        #endregion

    }

}
