/*
 * Implements the starting state of a control group, which switches nothing itself and only decides
 * which active state to enter. The first constructor builds the group from its database record: it
 * loads the group's controls ordered by priority, keeps only those with an on or off command,
 * wires each one to the handler's command handler, and seeds the power reading from the last
 * stored value of the power address. The second constructor rebuilds the state from an existing
 * list and reading and publishes UndetermState. Start and each power update run CheckStateChange,
 * which requests ActiveState or OffState from MinPower, the threshold and the P1–P2 band.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Static.Enum;
using System.Globalization;


namespace BIG.Calrara.Managers
{
    public class BIGControlGroupStandard : BIGControlGroup
    {
        #region Constructor and public interface

        /// <summary>
        /// Standard automatic BIGControlGroup
        /// </summary>
        /// <param name="Threshold">Checked with ControlGroupDB</param> 
        /// <param name="Handler">Current handler</param>
        /// <param name="ControlGroupDB"></param>
        public BIGControlGroupStandard(double Threshold, ref BIGLoadControlHandler Handler, ref BIGControlGroupDB ControlGroupDB)
        {
            // Assigned outside the try so the catch can log through it.
            _handler = Handler;
            try
            {
                // _indexControlGroup is left at its default of 0 here; CheckStateChange later
                // looks up the real position in the handler's group list.
                _currentThreshold = Threshold;
                _controlGroupDB = ControlGroupDB;
                // -1 means no control has been chosen yet; the on state maps it to the last
                // control and the off state maps it to the first.
                _indexCurrentOnOffControl = -1;

                // Controls are loaded before the power reading is seeded; neither call publishes
                // anything, so nothing is sent until Start runs.
                LoadControls();
                SetLastValueTotPowerUsed();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart " + ex.Message);
            }
        }

        /// <summary>
        /// Create a new instance
        /// </summary>
        public BIGControlGroupStandard(ref BIGLoadControlHandler Handler, double Threshold, ref List<BIGControl> Controls, 
            int IndexCurrentOnOffControl, int IndexControlGroup, ref BIGControlGroupDB ControlGroupDB, double TotalPowerUsed)
        {
            _handler = Handler;
            try
            {
                _currentThreshold = Threshold;
                _controls = Controls;
                // The index is kept as given, without the clamping the on and off states apply.
                _indexCurrentOnOffControl = IndexCurrentOnOffControl;
                _indexControlGroup = IndexControlGroup;
                _controlGroupDB = ControlGroupDB;
                _currentPowerUsed = TotalPowerUsed;

                // Only publishes; the state decision waits for Start or for a power update.
                SendInfo();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupOn: " + ex.Message);
            }
        }
        /// <summary>
        /// Get the value of the power used address and puts it into the current _currentPowerUsed
        /// </summary>
        private void SetLastValueTotPowerUsed()
        {
            try
            {
                BIGAddressDB ControlGroupTotPowerUsed;
                // Looks up the stored record of the group's power address; if the address is
                // unknown, the reading stays at its current value and an error is logged.
                if (_handler.BIGQuery.GetAddressByInstanceGUIDAndAddress(_controlGroupDB.TotalPowerUsedAddress, _controlGroupDB.InstanceGUIDTotalPowerUsed, out ControlGroupTotPowerUsed))
                {
                    double founded;
                    // Parsed with the handler's culture under NumberStyles.Float, which has no
                    // thousands separator; for example, "1,5" under a culture that uses '.' fails
                    // and leaves the reading unchanged.
                    if (double.TryParse(ControlGroupTotPowerUsed.LastValue, NumberStyles.Float, _handler.WelbeRiaCultureInfo, out founded))
                    {
                        _currentPowerUsed = founded;
                    } 
                    else
                    {
                        _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Warning, "BIGControlGroupStart: SetLastValueTotPowUsed received from totalpowerused address " + founded
                            + " but culture is " + _handler.WelbeRiaCultureInfo.Name + ", if wrong check web interface general parameters");
                    }
                }
                else
                {
                    _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorExternal, "BIGControlGroupStart:" + _controlGroupDB.Name + " SetLastValueTotPowUsed UNKNOWN TOTALE POWER ADDRESS " + _controlGroupDB.InstanceGUIDTotalPowerUsed + "_" + _controlGroupDB.TotalPowerUsedAddress);
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: SetLastValueTotPowUsed " + ex.Message);
            }
        }
        #endregion

        /// <summary>
        /// Load the control belonging to this control groups
        /// </summary>
        private void LoadControls()
        {
            // An existing list is reused and cleared, so a reload does not duplicate controls.
            if (_controls == null)
            {
                _controls = new List<BIGControl>();
            } 
            else
            {
                _controls.Clear();
            }

            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.VerboseInternalState, "BIGControlGroupStart: Loading controls for control group " + _controlGroupDB.Name + " ...");

                // The filter is built from the group ID and sorted by PRIORITY, so index 0 holds
                // the lowest PRIORITY value; the off state walks this order upward and the on
                // state walks it downward.
                string SQLWhere = " CONTROL.ID_CONTROL_GROUP = " + _controlGroupDB.ID + " ORDER BY CONTROL.PRIORITY";
                List<BIGControlDB> LControlsDB;
                Exception SQLException;
                // If the query reports failure, the list stays empty.
                if (_handler.BIGQuery.LoadControlByWhere(SQLWhere, out LControlsDB, out SQLException))
                {
                    // Copied to locals because the BIGControl constructor takes these by ref, and
                    // C# cannot pass a property by ref.
                    var logger = _handler.BigLogger;
                    var query = _handler.BIGQuery;
                    var cultureInfo = _handler.WelbeRiaCultureInfo;
                    foreach (BIGControlDB mCtrl in LControlsDB)
                    {
                        BIGControl mControl = new BIGControl(ref logger, mCtrl, ref query, ref cultureInfo);
                        // Controls with neither command are not added, so no state ever switches
                        // them; a control whose OnCommand and OffCommand are both "" is dropped.
                        if (mControl.CurrentControl.OnCommand != "" || mControl.CurrentControl.OffCommand != "")
                        { 
                            // Subscribing routes the control's command requests to the handler.
                            mControl.OnExecuteCommandRequest += _handler.LoadControl_OnExecuteCommandRequest;
                            _controls.Add(mControl);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: LoadControls " + ex.Message);
            }
        }

        /// <summary>
        /// Make sure to turn on/off activated ForceOnOf control  
        /// </summary>
        public void ForceOnOffControls()
        {
            try
            {
                // The loop runs over a copy because matching controls are removed from _controls
                // inside it; removing from a List<T> while enumerating it with foreach throws.
                List<BIGControl> Controls = new List<BIGControl>();
                Controls.AddRange(_controls);

                foreach (BIGControl LControls in Controls)
                {
                    // A forced control gets its command once, and only if that command is
                    // non-empty; in both branches it is then reported through the handler with
                    // StateControl.Off, removed from the group and destroyed, so later sweeps
                    // never reach it.
                    if (LControls.CurrentControl.State == Static.Enum.StateControl.ForceOn)
                    {
                        if (LControls.CurrentControl.OnCommand != "")
                        {
                            LControls.Activate();
                        }
                        _handler.LoadControl_OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "Control/" + LControls.CurrentControl.ID + "/State", ((int)StateControl.Off).ToString());
                        _controls.Remove(LControls);
                        LControls.Destroy();
                    }
                    else if (LControls.CurrentControl.State == Static.Enum.StateControl.ForceOff)
                    {
                        if (LControls.CurrentControl.OffCommand != "")
                        {
                            LControls.Deactivate();
                        }
                        _handler.LoadControl_OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "Control/" + LControls.CurrentControl.ID + "/State", ((int)StateControl.Off).ToString());
                        _controls.Remove(LControls);
                        LControls.Destroy();
                    }
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: TurnOnOffControlsForce " + ex.Message);
            }
        }



        /// <summary>
        /// SEnd to web server and other interface info on this control group
        /// </summary>
        public void SendInfo()
        {
            // Writes UndetermState and the current threshold. This method has no try/catch, so a
            // failure propagates to its caller; both Start and the second constructor catch it.
            _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID + "/State", ((int)ControlGroupState.UndetermState).ToString());
            _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID + "/ActualThreshold", _currentThreshold.ToString());
        }



        /// <summary>
        /// Starting check
        /// </summary>
        public override void Start()
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupStart: Starting " + _controlGroupDB.Name);
                // The state is published before the decision, so any state change requested by the
                // check follows the UndetermState write.
                SendInfo();
                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: Start " + ex.Message);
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
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.Verbose, "BIGControlGroupStart " + _controlGroupDB.Name + ": power address received with value " + Value);

                double f;
                if (double.TryParse(Value, NumberStyles.Float, _handler.WelbeRiaCultureInfo, out f))
                {
                    _currentPowerUsed = f;
                } 

                CheckStateChange();
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: OnAddressReceived " + ex.Message);
            }
        }

        /// <summary>
        /// This function loops inside the list of controls. If decide to change state it is going to send an event to my parent
        /// </summary>
        public override void CheckStateChange()
        {
            try
            {
                // 0 is the default left by the first constructor, so the position is found by
                // matching ID in the handler's list; a group that really is at position 0 finds
                // itself again, and FindIndex returns -1 if the group is absent.
                if (_indexControlGroup == 0)
                {
                    _indexControlGroup = _handler.ControlGroups.FindIndex((BIGControlGroup x) => { return x.ControlGroupDB.ID == ControlGroupDB.ID; });
                }
                //Is below from minimum threshold
                if (_currentPowerUsed <= ControlGroupDB.MinPower)
                {
                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.ActiveState);
                }
                //Is above upper threshold
                else if (_currentPowerUsed >= _currentThreshold)
                {
                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.OffState);
                }
                //Is between absorbation
                else if (ControlGroupDB.UseP2 && _currentPowerUsed > ControlGroupDB.P1 && _currentPowerUsed < ControlGroupDB.P2)
                { //When the timer is over the state is sent to off. Check happen before now switching off to active state
                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.ActiveState);
                }
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: StateChangeCheck " + ex.Message);
            }
        }

        /// <summary>
        /// Find if exists a control with on off command and true state
        /// </summary>
        /// <returns></returns>
        public override bool ExistsControl()
        {
            // Always returns false, so this state never selects a control to switch.
            try
            {
                //Deactivated
                return false;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: ExistControl " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Used to destroy objects
        /// </summary>
        /// <param name="AlsoControls"></param>
        public override void Destroy(bool AlsoControls)
        {
            try
            {
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: Destroying " + _controlGroupDB.Name);

                // No timer exists in this state, so the teardown only clears references. With
                // AlsoControls, each control is unsubscribed and destroyed, and the list, which a
                // later state may share, is emptied.
                _controlGroupDB = null;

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
                _handler.BigLogger.Log(Shared.Classes.Logger.LogLevel.ErrorSQL, "BIGControlGroupStart: Destroy " + ex.Message);
            }
        }
    }
}
