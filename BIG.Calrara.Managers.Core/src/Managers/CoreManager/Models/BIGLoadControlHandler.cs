/*
 * Owns the list of control-group state objects and raises the writes they and their controls
 * request as the OnExecuteCommandRequest event. Start forces fixed controls and starts every group
 * in parallel. A group that detects a power change calls ChangeStateToControlGroup, which builds
 * the replacement state object from the old one's data and swaps it into the same list slot.
 * Destroy and Reload tear down every group together with its controls.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    public partial class BIGLoadControlHandler
    {
        /// <summary>
        /// Each slot holds the current state object of one control group, and a state change
        /// replaces the slot in place, so a group's index stays the same.
        /// </summary>
        private List<BIGControlGroup> _controlGroups;
        private bool _continueWork;

        private Logger _bigLogger;
        private CultureInfo _welbeRiaCultureInfo;
        private const string ACTIVE = "Active";
        public event OnNeedToWriteDelegate OnExecuteCommandRequest;

        public Logger BigLogger
        {
            get { return _bigLogger; }
        }

        public BIGQuery BIGQuery
        {
            get { return _bigQuery; }
        }


        public CultureInfo WelbeRiaCultureInfo
        {
            get { return _welbeRiaCultureInfo; }
        }

        public List<BIGControlGroup> ControlGroups
        {
            get { return _controlGroups; }
        }

        public BIGLoadControlHandler(ref BIG.Shared.Classes.Logger BIGLogger, ref BIGQuery BIGQuery)
        {
            _bigLogger = BIGLogger;
            _bigQuery = BIGQuery;
            _controlGroups = new List<BIGControlGroup>();
            _continueWork = true;
        }

        /// <summary>
        /// Used by groups for their own status addresses; unlike
        /// LoadControl_OnExecuteCommandRequest, it does not catch an exception thrown by a
        /// subscriber.
        /// </summary>
        public void CurrentCtrl_WriteAddress(string InstanceGUID, string Address, string Value)
        {
            OnExecuteCommandRequest?.Invoke(InstanceGUID, Address, Value);
        }


        public void Start()
        {
            try
            {
                _bigLogger.Log(1, "BIGLoadControlHandler: Start");

                // Groups run concurrently, and each group drops its forced controls before its
                // first evaluation. The cast needs every group to be a BIGControlGroupStandard
                // here; otherwise Parallel.ForEach wraps the InvalidCastException in an
                // AggregateException, which the catch below logs.
                Parallel.ForEach(source: _controlGroups, controlGroup =>
                {
                    ((BIGControlGroupStandard)controlGroup).ForceOnOffControls();
                    controlGroup.Start();
                });
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControl: Start " + e.Message);
            }
        }

        /// <summary>
        /// The handler that Destroy(true) of a group unsubscribes from each control; exceptions
        /// from subscribers are logged here instead of reaching the control.
        /// </summary>
        public void LoadControl_OnExecuteCommandRequest(string InstanceGUID, string Address, string Value)
        {
            try
            {
                OnExecuteCommandRequest?.Invoke(InstanceGUID, Address, Value);

            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGControlGroup: LoadControl_OnExecuteCommandRequest " + e.Message);
            }
        }



        /// <summary>
        /// Chooses the threshold by priority P2, then P1, then P0. With UseP2 false and UseP1 true
        /// it returns P1 whatever P0 holds. A null record throws inside the try and yields 0 after
        /// logging.
        /// </summary>
        private double GetCurrentThreshold(BIGControlGroupDB ControlGroup)
        {
            try
            {
                if (ControlGroup.UseP2)
                {
                    return ControlGroup.P2;
                }
                else if (ControlGroup.UseP1)
                {
                    return ControlGroup.P1;
                }
                else
                {
                    return ControlGroup.P0;
                }
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: GetThreshold " + e.Message);
                return 0;
            }
        }

        public void OnAddressReceived(string InstanceGuid, string Address, string Value)
        {
        }

        public void Destroy()
        {
            try
            {
                foreach (var controlGroup in _controlGroups)
                {
                    controlGroup.Destroy(true);
                }
                _controlGroups.Clear();
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: Destroy " + e.Message);

            }
        }

        public void Reload()
        {
            try
            {
                Destroy();
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: Reload " + e.Message);

            }
        }



        /// <summary>
        /// The locals exist because properties and this cannot be passed by ref. Values are read
        /// from the old object before its Destroy(false) clears its DB record. An index outside the
        /// list throws at the log line and is caught, leaving the list unchanged.
        /// </summary>
        public void ChangeStateToControlGroup(int IndexOfControlGroupToChange, BIG.Static.Enum.ControlGroupState NewState)
        {
            try
            {
                _bigLogger.Log(1, "BIGLoadControlHandler: Changing State To Control Group " +
                    _controlGroups[IndexOfControlGroupToChange].ControlGroupDB.Name + " to " + NewState.ToString());

                BIG.Calrara.Managers.CoreManager.Models.BIGControlGroup tempControlGroup = null;
                BIGLoadControlHandler handler = this;
                List<BIGControl> controls = _controlGroups[IndexOfControlGroupToChange].Controls;
                BIGControlGroupDB controlGroupDB = _controlGroups[IndexOfControlGroupToChange].ControlGroupDB;
                switch (NewState)
                {
                    case BIG.Static.Enum.ControlGroupState.NORMAL:
                        tempControlGroup = new BIGControlGroupStandard(ref handler,
                            _controlGroups[IndexOfControlGroupToChange].Threshold,
                            ref controls,
                            _controlGroups[IndexOfControlGroupToChange].IndexOnOff,
                            _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup,
                            ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed);
                        break;
                    case BIG.Static.Enum.ControlGroupState.OFF:
                        tempControlGroup = new BIGControlGroupOff(ref handler,
                            _controlGroups[IndexOfControlGroupToChange].Threshold,
                            ref controls,
                            _controlGroups[IndexOfControlGroupToChange].IndexOnOff,
                            _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup,
                            ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed);
                        break;
                    case BIG.Static.Enum.ControlGroupState.ON:
                        tempControlGroup = new BIGControlGroupOn(ref handler,
                            _controlGroups[IndexOfControlGroupToChange].Threshold,
                            ref controls,
                            _controlGroups[IndexOfControlGroupToChange].IndexOnOff,
                            _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup,
                            ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed);
                        break;
                }

                // Destroy(false) keeps the controls alive, since the new state object was given
                // the same list.
                _controlGroups[IndexOfControlGroupToChange].Destroy(false);
                _controlGroups[IndexOfControlGroupToChange] = tempControlGroup;
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: ChangeStateToControlGroup " + e.Message);
            }
        }
    }
}
