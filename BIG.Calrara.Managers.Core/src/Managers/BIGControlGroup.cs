/*
 * Abstract base for a group of BIGControl instances handled together. It keeps the group's
 * threshold, total power used, owning handler, database row, control list and two indices in
 * protected fields and exposes them read-only. Starting, power updates, state checks, address
 * matching and teardown are left to subclasses.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using PhoneNumbers;

namespace BIG.Calrara.Managers
{
    public abstract class BIGControlGroup
    {
        #region Members
        protected double _currentThreshold;
        protected double _currentPowerUsed;
        protected BIGLoadControlHandler _handler;
        protected BIGControlGroupDB _controlGroupDB;
        protected List<BIGControl> _controls;
        protected Int32 _indexCurrentOnOffControl;
        protected int _indexControlGroup;
        #endregion

        #region GET Methods
        public double Threshold
        {
            get { return _currentThreshold; }
        }
        public BIGLoadControlHandler Handler
        {
            get { return _handler; }
        }
        public BIGControlGroupDB ControlGroupDB
        {
            get { return _controlGroupDB; }
        }
        public List<BIGControl> Controls
        {
            get { return _controls; }
        }
        public int IndexCtrlGroup
        {
            get { return _indexControlGroup; }
        }
        public Int32 IndexOnOff
        {
            get { return _indexCurrentOnOffControl; }
        }
        public double TotPowerUsed
        {
            get {return _currentPowerUsed; }
        }
        #endregion

        #region virtual Methods
        public abstract void Start();
        /// <summary>
        /// Receives the new total power as text; parsing it is up to each subclass.
        /// </summary>
        public abstract void OnTotalPowerUsedChanged(String Value);
        public abstract void CheckStateChange();
        public abstract void Destroy(Boolean AlsoControls);
        public abstract void ContainsStateAddress(String InstanceGUID, String Address, String Value);
        public abstract Boolean ExistsControl();
        #endregion
        #region CTOR
        /// <summary>
        /// Sets nothing, so until a subclass fills the fields, the list, handler and row properties
        /// return null and the numeric ones return 0.
        /// </summary>
        protected BIGControlGroup()
        {

        } 
        #endregion

    }
}
