/*
 * Implements the normal state of a control group: it watches the group's total power reading and
 * asks the handler to swap it for an ON or OFF state object when the reading crosses configured
 * limits. The first constructor seeds the power from the stored last value of the total-power
 * address. The second constructor is used by the handler to carry threshold, controls, indexes and
 * power across a state change. Start publishes the state and threshold, then evaluates the power
 * once; later readings reach ContainsStateAddress, which passes matching ones to
 * OnTotalPowerUsedChanged and from there to CheckStateChange. The handler calls ForceOnOffControls
 * before Start.
 */
using System;
using System.Collections.Generic;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    public class BIGControlGroupStandard : BIGControlGroup
    {
        /// <summary>
        /// Builds the group from configuration: no control list is passed and the group index is
        /// not set here, so CheckStateChange looks it up on first use. The handler is stored before
        /// the try so that the catch can log through it.
        /// </summary>
        public BIGControlGroupStandard(double Threshold, ref BIGLoadControlHandler Handler, ref BIGControlGroupDB ControlGroupDB)
        {
            _handler = Handler;
            try
            {
                _currentThreshold = Threshold;
                _controlGroupDB = ControlGroupDB;
                _indexCurrentOnOffControl = -1;
                SetLastValueTotPowerUsed();

            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart " + e.Message);
            }
        }

        /// <summary>
        /// Used by the handler's ChangeStateToControlGroup to rebuild the NORMAL state from the
        /// outgoing state object's threshold, controls, indexes, DB record and power value.
        /// </summary>
        public BIGControlGroupStandard(ref BIGLoadControlHandler Handler, double Threshold, ref List<BIGControl> Controls, int IndexCurrentOnOffControl, int IndexControlGroup, ref BIGControlGroupDB ControlGroupDB, Double TotalPowerUsed)
        {
            _handler = Handler;
            try
            {
                _currentThreshold = Threshold;
                _controls = Controls;
                _indexCurrentOnOffControl = IndexCurrentOnOffControl;
                _indexControlGroup = IndexControlGroup;
                _controlGroupDB = ControlGroupDB;
                _currentPowerUsed = TotalPowerUsed;

                // Only announces NORMAL and the threshold; the power is not re-evaluated until
                // Start or a new reading.
                SendInfo();
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupOn: " + e.Message);
            }
        }

        /// <summary>
        /// Seeds _currentPowerUsed so that the CheckStateChange in Start has a value to compare
        /// before any live reading arrives. A missing address is logged with the GUID and address
        /// joined by an underscore, and an unparsable value leaves the power unchanged.
        /// </summary>
        private void SetLastValueTotPowerUsed()
        {
            BIGAddressDB TotPowAddress;
            try
            {
                if (_handler.BIGQuery.GetAddressByInstanceGUIDAndAddress(_controlGroupDB.TotalPowerUsedAddress, _controlGroupDB.InstanceGUIDTotalPowerUsed, out TotPowAddress))
                {
                    Double tempPower;
                    // NumberStyles.Float accepts signs, a decimal point and an exponent but no
                    // thousands separators, and the handler's culture decides the decimal
                    // separator.
                    if (Double.TryParse(TotPowAddress.LastValue, System.Globalization.NumberStyles.Float, _handler.WelbeRiaCultureInfo, out tempPower))
                    {
                        _currentPowerUsed = tempPower;
                    }
                }
                else
                {
                    _handler.BigLogger.Log(99, "BIGControlGroupStart:" + _controlGroupDB.Name + " SetLastValueTotPowUsed UNKNOWN TOTALE POWER ADDRESS " + _controlGroupDB.InstanceGUIDTotalPowerUsed + "_" + _controlGroupDB.TotalPowerUsedAddress);
                }
            } catch(Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: SetLastValueTotPowUsed " + e.Message);
            }
        }

        //force the On Off , check the control and force the status accordin
        public void ForceOnOffControls()
        {
            try
            {
                // Loops over a copy because matched controls are removed from _controls inside the
                // loop, and removing from the list being enumerated would throw
                // InvalidOperationException.
                List<BIGControl> onOffControls = new List<BIGControl>();
                onOffControls.AddRange(_controls);
                foreach (BIGControl iteratorCtrl in onOffControls)
                {
                    // A forced-on control is activated only when it has an on command. In every
                    // forced-on case its state address is written with 2, and the control is taken
                    // out of the group list and destroyed.
                    if (iteratorCtrl.CurrentControl.State == StateControl.FORCEON)
                    {
                        if (iteratorCtrl.CurrentControl.OnCommand != "")
                        {
                            iteratorCtrl.Activate();
                        }
                        _handler.LoadControl_OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "ControlGroup/" + iteratorCtrl.CurrentControl.ID.ToString() + "/State", "2");
                        _controls.Remove(iteratorCtrl);
                        iteratorCtrl.Destroy();
                    }
                    else if (iteratorCtrl.CurrentControl.State == StateControl.FORCEOFF)
                    {
                        if (iteratorCtrl.CurrentControl.OffCommand != "")
                        {
                            iteratorCtrl.Deactivate();
                        }
                        _handler.LoadControl_OnExecuteCommandRequest("22222222-2222-2222-2222-222222222222", "ControlGroup/" + iteratorCtrl.CurrentControl.ID.ToString() + "/State", "3");
                        _controls.Remove(iteratorCtrl);
                        iteratorCtrl.Destroy();
                    }
                }
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: TurnOnOffControlsForce " + e.Message);
            }
        }

        /// <summary>
        /// Raises two writes through the handler's event under the fixed instance GUID, with
        /// addresses built from the group ID. For ID 7 they are ControlGroup/7/State, set to the
        /// numeric value of NORMAL, and ControlGroup/7/ActualThreshold.
        /// </summary>
        public void SendInfo()
        {
            _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID.ToString() + "/State", ((int)ControlGroupState.NORMAL).ToString());
            _handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", "ControlGroup/" + _controlGroupDB.ID.ToString() + "/ActualThreshold", _currentThreshold.ToString());
        }

        public override void Start()
        {
            try
            {
                _handler.BigLogger.Log(1, "BIGControlGroupStart: Starting " + _controlGroupDB.Name);

                SendInfo();
                // A group whose stored reading is already out of range changes state at startup
                // without waiting for a new reading.
                CheckStateChange();
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: Start " + e.Message);
            }
        }

        /// <summary>
        /// Only the configured total-power address triggers a re-evaluation; the stored GUID is
        /// trimmed, the incoming one is not, and the address text must match exactly.
        /// </summary>
        public override void ContainsStateAddress(string InstanceGUID, string Address, string Value)
        {
            try
            {
                if (_controlGroupDB.InstanceGUIDTotalPowerUsed.Trim() == InstanceGUID &&
                    _controlGroupDB.TotalPowerUsedAddress == Address)
                {
                    OnTotalPowerUsedChanged(Value);
                }
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroup: ContainsStateAddress " + e.Message);
            }
        }

        public override void OnTotalPowerUsedChanged(string Value)
        {
            try
            {
                _handler.BigLogger.Log(1, "BIGControlGroupStart " + _controlGroupDB.Name + ": power address received with value " + Value);

                double tempPower;
                if (Double.TryParse(Value, System.Globalization.NumberStyles.Float, _handler.WelbeRiaCultureInfo, out tempPower))
                {
                    _currentPowerUsed = tempPower;
                }

                CheckStateChange();
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: OnAddressReceived " + e.Message);
            }
        }

        /// <summary>
        /// The tests run in order and the first match wins. With MinPower 2, threshold 10, UseP2
        /// set, P1 5 and P2 8: 1.5 goes to ON, 12 to OFF and 6 to ON, while 3 or 9 change nothing.
        /// A reading that meets both of the first two tests goes to ON.
        /// </summary>
        public override void CheckStateChange()
        {
            try
            {
                // While the index is 0, it is looked up by DB ID. If no group matches, FindIndex
                // gives -1 and the handler's indexer throws; the handler catches and logs this, so
                // no state changes.
                if (_indexControlGroup == 0)
                {
                    _indexControlGroup = _handler.ControlGroups.FindIndex(x => x.ControlGroupDB.ID == this.ControlGroupDB.ID);
                }

                if (_currentPowerUsed <= ControlGroupDB.MinPower)
                {
                    // The handler destroys this instance and puts a new state object in its slot,
                    // so nothing after this call may read _handler or _controlGroupDB; each branch
                    // ends the method.
                    _handler.ChangeStateToControlGroup(_indexControlGroup, BIG.Static.Enum.ControlGroupState.ON);
                }
                else if (_currentPowerUsed >= _currentThreshold)
                {
                    _handler.ChangeStateToControlGroup(_indexControlGroup, BIG.Static.Enum.ControlGroupState.OFF);
                }
                else if (ControlGroupDB.UseP2 && _currentPowerUsed > ControlGroupDB.P1 &&
                         _currentPowerUsed < ControlGroupDB.P2)
                {
                    _handler.ChangeStateToControlGroup(_indexControlGroup, BIG.Static.Enum.ControlGroupState.ON);
                }
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: StateChangeCheck " + e.Message);
            }
        }

        public override bool ExistsControl()
        {
            try
            {
                return false;
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: ExistControl " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// With AlsoControls false, as on a state change, the control list is left intact for the
        /// next state object. With true, as on handler shutdown, each control is also unsubscribed
        /// from the handler and destroyed.
        /// </summary>
        public override void Destroy(bool AlsoControls)
        {
            try
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: Destroying " + _controlGroupDB.Name);
                _controlGroupDB = null;

                if (AlsoControls)
                {
                    foreach (var control in _controls)
                    {
                        control.OnExecuteCommandRequest -= _handler.LoadControl_OnExecuteCommandRequest;
                        control.Destroy();
                    }
                    _controls.Clear();
                }
                _handler = null;
            }
            catch (Exception e)
            {
                _handler.BigLogger.Log(99, "BIGControlGroupStart: Destroy " + e.Message);
            }
        }

    }

}
