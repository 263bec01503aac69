/*
 * Keeps the active control groups read from the database, each held as a state object, and passes
 * traffic between them and the outside. On construction the groups are loaded in parallel, each
 * starting from the P2, P1 or P0 threshold. Start then forces each group's on/off controls and
 * starts it. An incoming address either changes a group's Active flag in the database, which
 * triggers a full Reload, or is passed to every group to check. Write requests go out unchanged
 * through OnExecuteCommandRequest, and ChangeStateToControlGroup swaps one group for a Standard,
 * Off or On object over the same controls.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace BIG.Calrara.Managers
{
    public partial class BIGLoadControlHandler
    {
        private Logger _bigLogger;
        /// <summary>
        /// Live list shared by every method. It is filled from parallel workers under a lock on
        /// itself and replaced slot by slot in ChangeStateToControlGroup, and the ControlGroups
        /// property hands out this same instance.
        /// </summary>
        private List<BIGControlGroup> _controlGroups;
        public event OnNeedToWriteDelegate OnExecuteCommandRequest;
        private CultureInfo _welbeRiaCultureInfo;
        public Logger BigLogger
        {
            get
            {
                return _bigLogger;
            }
        }
        public BIGQuery BIGQuery
        {
            get
            {
                return _bigQuery;
            }
        }
        public CultureInfo WelbeRiaCultureInfo
        {
            get
            {
                return _welbeRiaCultureInfo;
            }
        }
        public List<BIGControlGroup> ControlGroups
        {
            get
            {
                return _controlGroups;
            }
        }

        private bool _continueWork;
        private const string ACTIVE = "Active";
        public BIGLoadControlHandler(ref Logger BIGLogger, ref BIGQuery BIGQuery)
        {
            _controlGroups = new List<BIGControlGroup>();
            _continueWork = true;

            _bigLogger = BIGLogger;

            try
            {
                _bigQuery = BIGQuery;
                // The culture is built from a fixed identifier with user overrides turned off, so
                // its formatting does not follow the machine's user settings.
                _welbeRiaCultureInfo = new CultureInfo(1033, false);
                LoadControlGroups();

            }
            catch (Exception ex)
            {
                // A failure here is only logged, so the object is still created and may hold no
                // groups.
                _bigLogger.Log(99, "BIGLoadControlHandler " + ex.Message);
            }
        }

        private void LoadControlGroups()
        {
            // Clearing first keeps a Reload from stacking new groups on top of the previous ones.
            _controlGroups.Clear();
            List<BIGControlGroupDB> temp;
            Exception ex;
            try
            {
                _bigLogger.Log(1, "BIGLoadControlHandler: Loading Controls Groups...");

                // Only records flagged active are loaded. When the query reports false, the list
                // stays empty and this is logged.
                if (_bigQuery.LoadControlGroupByWhere(" CONTROL_GROUP.ACTIVE = 1", out temp, out ex))
                {
                    BIGLoadControlHandler handler = this;
                    // Groups are built in parallel, so their order in the list need not match the
                    // query results. The lock is needed because List does not support concurrent
                    // Add.
                    Parallel.ForEach<BIGControlGroupDB>(temp, (BIGControlGroupDB controlGroup) =>
                    {
                        // Every loaded group starts as a Standard group, which the cast in Start
                        // relies on.
                        BIGControlGroup toAdd = new BIGControlGroupStandard(GetCurrentThreshold(controlGroup), ref handler, ref controlGroup);
                        lock (_controlGroups)
                        {
                            _controlGroups.Add(toAdd);
                        }
                    });
                }
                else
                {
                    _bigLogger.Log(99, "BIGLoadControl: LoadControlGroups no group to load");
                }
            }
            catch (Exception ex2)
            {
                _bigLogger.Log(99, "BIGLoadControl: LoadControlGroups " + ex2.Message);
            }
        }

        /// <summary>
        /// Raises the event with the caller's values, and does nothing when there is no subscriber.
        /// Unlike LoadControl_OnExecuteCommandRequest, it does not catch an exception from a
        /// subscriber, so the exception reaches the caller.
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
                // Groups start in parallel. A failure in one surfaces after the loop as an
                // aggregate exception and is logged, while other groups may already have started.
                // The cast assumes every group is still Standard, which holds right after loading
                // but not once ChangeStateToControlGroup has installed an Off or On group.
                Parallel.ForEach<BIGControlGroup>(_controlGroups, controlGroup =>
                {
                    ((BIGControlGroupStandard)controlGroup).ForceOnOffControls();
                    controlGroup.Start();
                });

            }
            catch (Exception ex)
            {

                _bigLogger.Log(99, "BIGLoadControl: Start " + ex.Message);
            }
        }

        public void LoadControl_OnExecuteCommandRequest(string InstanceGUID, string Address, string Value)
        {
            try
            {
                OnExecuteCommandRequest?.Invoke(InstanceGUID, Address, Value);
            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, "BIGControlGroup: LoadControl_OnExecuteCommandRequest " + ex.Message);
            }
        }

        /// <summary>
        /// Picks the first threshold whose flag is set, checking P2, then P1, then P0. With UseP2
        /// false, UseP1 true and P1 = 50 the result is 50, and with neither flag set P0 is
        /// returned. Zero comes back only when reading the record throws.
        /// </summary>
        private double GetCurrentThreshold(BIGControlGroupDB ControlGroup)
        {
            try
            {
                if (ControlGroup.UseP2)
                {
                    return ControlGroup.P2;
                }
                if (ControlGroup.UseP1)
                {
                    return ControlGroup.P1;
                }
                return ControlGroup.P0;
            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: GetThreshold " + ex.Message);
            }
            return 0;
        }
        /// <summary>
        /// Called to receive a notification if a state has changed; if the address refers to a BIGControlGroup state (through the identifiers) then it will call the method that reset each Control's path
        /// </summary>
        public void OnAddressReceived(string InstanceGuid, string Address, string Value)
        {
            List<BIGControlGroupDB> temp;
            Exception ex;
            try
            {
                string[] _addressSplit;
                _addressSplit = Address.Split('/');
                // The address is read as segments split on '/': segment 1 is the group ID and
                // segment 2 the property name. An address with fewer than three segments goes
                // straight to the state-address loop below.
                if (_addressSplit.Length > 2 && _addressSplit[2] == ACTIVE)
                {
                    // For an address like x/12/Active this looks for the loaded group with ID 12.
                    // A non-numeric segment throws and is logged, and the forwarding loop below is
                    // then skipped as well.
                    int index = _controlGroups.FindIndex(c => c.ControlGroupDB.ID == Convert.ToInt32(_addressSplit[1]));
                    if (index >= 0)
                    {
                        _controlGroups[index].ControlGroupDB.Active = Conversion.GetBoolFromObjectValue(Value);
                        _controlGroups[index].ControlGroupDB.SaveChanges("CoreManager");
                        // Saving before Reload matters because Reload rebuilds the list from the
                        // database, so the new flag decides whether the group is loaded again.
                        Reload();
                    }
                    else
                    {
                        // A group that is not loaded, such as an inactive one, is fetched by ID so
                        // its flag can still be changed. The first returned row is taken as the
                        // match.
                        if (_bigQuery.LoadControlGroupByWhere("ID = " + Convert.ToInt32(_addressSplit[1]), out temp, out ex))
                        {
                            temp[0].Active = Conversion.GetBoolFromObjectValue(Value);
                            temp[0].SaveChanges("CoreManager");
                            Reload();
                        }
                    }
                }
                // The loop runs over a copy, so a Reload or state swap that changes _controlGroups
                // does not break the enumeration. Every current group sees the address, including
                // groups just rebuilt.
                foreach (BIGControlGroup ctrlGroup in _controlGroups.ToList<BIGControlGroup>())
                {
                    ctrlGroup.ContainsStateAddress(InstanceGuid, Address, Value);
                }
            }
            catch (Exception ex1)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: OnAddressReceived " + ex1.Message);
            }
        }

        /// <summary>
        /// Destroy all the ControlGroup active inside the BIGLoadControlHandler and clear the variable
        /// </summary>
        public void Destroy()
        {
            try
            {
                // If one group's Destroy throws, the remaining groups are skipped and the list is
                // not cleared.
                foreach (BIGControlGroup ctrlGroup in _controlGroups)
                    ctrlGroup.Destroy(true);
                _controlGroups.Clear();
            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: Destroy " + e.Message);
            }
        }

        /// <summary>
        /// Destroy all the ControlGroup and Controls currently active then it will load all the ControlGroup stored inside the Database
        /// </summary>
        public void Reload()
        {
            try
            {
                // Both steps log their own failures. A failed Destroy therefore still lets
                // LoadControlGroups run, and it clears the list before loading.
                Destroy();
                LoadControlGroups();


            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: Reload " + e.Message);
            }
        }

        /// <summary>
        /// Change the state of the Control Group passed as parameter attach to it all the Controls so save resource and continue to work with the controls. The state is passed as parameter.
        /// </summary>
        /// <param name="IndexOfControlGroupToChange">The index of the ControlGroup inside the _controlGroup list.</param>
        /// <param name="NewState">The new State that then controlGroup will be.</param>
        public void ChangeStateToControlGroup(int IndexOfControlGroupToChange, ControlGroupState NewState)
        {
            BIGControlGroup _outControlGroup = null;
            try
            {
                // An out-of-range index throws here, before anything is built, so the list is left
                // unchanged.
                _bigLogger.Log(1, "BIGLoadControlHandler: Changing State To Control Group " + _controlGroups[IndexOfControlGroupToChange].ControlGroupDB.Name + " to " + NewState);
                BIGLoadControlHandler handler = this;
                List<BIGControl> controls = _controlGroups[IndexOfControlGroupToChange].Controls;
                BIGControlGroupDB controlGroupDB = _controlGroups[IndexOfControlGroupToChange].ControlGroupDB;
                // The new object receives the old group's controls list, record, threshold, on/off
                // and group indices, and total power used. The switch therefore keeps the running
                // values and does not reload from the database.
                switch (NewState)
                {
                    case ControlGroupState.Standard:
                        _outControlGroup = (new BIGControlGroupStandard(ref handler, _controlGroups[IndexOfControlGroupToChange].Threshold, ref controls, _controlGroups[IndexOfControlGroupToChange].IndexOnOff, _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup, ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed));
                        break;
                    case ControlGroupState.Off:
                        _outControlGroup = (new BIGControlGroupOff(ref handler, _controlGroups[IndexOfControlGroupToChange].Threshold, ref controls, _controlGroups[IndexOfControlGroupToChange].IndexOnOff, _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup, ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed));
                        break;
                    case ControlGroupState.On:
                        _outControlGroup = (new BIGControlGroupOn(ref handler, _controlGroups[IndexOfControlGroupToChange].Threshold, ref controls, _controlGroups[IndexOfControlGroupToChange].IndexOnOff, _controlGroups[IndexOfControlGroupToChange].IndexCtrlGroup, ref controlGroupDB, _controlGroups[IndexOfControlGroupToChange].TotPowerUsed));
                        break;
                }
                // The replacement is built before the old group is destroyed, here with false
                // where Destroy passes true. It then takes over the same slot in the list.
                _controlGroups[IndexOfControlGroupToChange].Destroy(false);
                _controlGroups[IndexOfControlGroupToChange] = _outControlGroup;

            }
            catch (Exception e)
            {
                _bigLogger.Log(99, "BIGLoadControlHandler: ChangeStateToControlGroup " + e.Message);
            }
        }

    }
}
