/*
 * Wraps one stored control record and switches it on or off by raising OnExecuteCommandRequest.
 * Each request carries an instance ID, an address and a value parsed from the record's OnCommand
 * or OffCommand text, and a second request writes a flag under ControlGroup/<control ID>/State.
 * State values are read back through bigQuery by StateAddress and InstanceGUIDStateAddress and
 * parsed by OnStateAddressReceived into one of two cached numbers. One holds the latest value and
 * is refreshed whenever CurrentStateForCycle is read; the other is captured just before each
 * Deactivate and lets Activate restore a COOLING control.
 */
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using System;
using System.Globalization;

namespace BIG.Calrara.Managers.CoreManager.Models
{
    public partial class BIGControl
    {
        #region Eventi
        /// <summary>
        /// Raised with (instance ID, address, value) for each write this control needs; with no
        /// subscriber the null-conditional invoke simply sends nothing.
        /// </summary>
        public event OnNeedToExecCommandDelegate OnExecuteCommandRequest;
        #endregion

			#region Variabili
        private Logger bigLogger;

        private BIGControlDB currentControl;
        private CultureInfo welbeRiaCultureInfo;
      
        /// <summary>
        /// Reading captured just before the last Deactivate; -1 means nothing has been captured,
        /// and Activate then uses the value written in OnCommand.
        /// </summary>
        private double currentStateBeforeOff = -1;
        /// <summary>
        /// True after Deactivate and false after Activate; the ON group scan reactivates a COOLING
        /// control only while this is true.
        /// </summary>
        private bool turnedOffBefore=false;

        /// <summary>
        /// Latest parsed state reading, or -1 until a parsable value arrives.
        /// </summary>
        private double currentStateForCycle = -1;
			#endregion

			#region Public Methods
        public BIGControl(ref Logger BIGLogger, BIGControlDB CurrentControl, ref BIGQuery BIGQuery, ref CultureInfo CultureInfo)
        {

            bigLogger = BIGLogger;

            try
            {
                bigLogger.Log(Logger.TypeLog.INFO, "BIGControl: create control " + CurrentControl.Name + "[" + CurrentControl.ID.ToString() + "]");

                currentControl = CurrentControl;
                welbeRiaCultureInfo = CultureInfo;
                bigQuery = BIGQuery;

                // Seeds currentStateForCycle; if the lookup or the parse fails, the value stays at
                // -1.
                GetLastValueState((int)TypeLastValueState.CURRENT);

            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.TypeLog.ERR, "BIGControl " + ex.Message);
            }
        }

        /// <summary>
        /// type picks which cache OnStateAddressReceived fills; when the address lookup returns
        /// false, nothing changes and the previous value is kept.
        /// </summary>
        private void GetLastValueState(int type)
        {
           
            BIG.Database.Classes.BIGAddressDB controlAddress = new BIG.Database.Classes.BIGAddressDB();

            try
            {
                if (bigQuery.GetAddressByInstanceGUIDAndAddress(currentControl.StateAddress, currentControl.InstanceGUIDStateAddress, ref controlAddress))
                {
                    OnStateAddressReceived(controlAddress.LastValue, type);
                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: GetLastValueState " + ex.Message);
            }
        }

        /// <summary>
        /// Allow to execute the On Command, with the Value stored before going off if it is a cooling control.
        /// </summary>
        public void Activate()
        {
            try
            {

                bigLogger.Log(Logger.TypeLog.INFO, "BIGControl: Send command to activate " + currentControl.Name + "[" + CurrentControl.ID.ToString() + "]");

                // OnCommand is laid out as "<id>_<address> <value>", so "A_Lights 100" gives ID
                // "A", address "Lights" and value "100"; a missing space or underscore throws, the
                // error is logged and no command goes out.
                string[] OnCommand = currentControl.OnCommand.Split(new char[] { ' ' });
                string[] ID_Address = OnCommand[0].Split(new char[] { '_' });
                string Value = OnCommand[1];

                // A COOLING control gets its pre-off reading back, e.g. 21.5 captured at
                // Deactivate is sent instead of the configured value; ToString formats it with the
                // thread's current culture.
                if ((CurrentControl.State == StateControl.COOLING)&&(currentStateBeforeOff!=-1))
                    Value = currentStateBeforeOff.ToString();

                OnExecuteCommandRequest?.Invoke(ID_Address[0], ID_Address[1], Value);

                // The flag is keyed by this control's own ID and uses the fixed instance GUID, and
                // it is sent only after the on command.
                OnExecuteCommandRequest?.Invoke("22222222-2222-2222-2222-222222222222", @"ControlGroup/" + this.CurrentControl.ID.ToString() + @"/State", ((int)0).ToString());

                turnedOffBefore = false;
            }
            catch (Exception ex)
            {
           
                bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: Activate " + ex.Message);
                 
            }
        }


        /// <summary>
        /// Allow to execute the OFF command
        /// </summary>
        public void Deactivate()
        {
            try
            {

                bigLogger.Log(Logger.TypeLog.INFO, "BIGControl: send command to deactivate " + currentControl.Name + "[" + CurrentControl.ID.ToString() + "]");

                // Captured before the off command is sent, so Activate can later restore the value
                // the control had while it was on.
                GetLastValueState((int)TypeLastValueState.BEFORE_OFF);

                string[] OffCommand = currentControl.OffCommand.Split(new char[] { ' ' });
                string[] ID_Address = OffCommand[0].Split(new char[] { '_' });
                string Value = OffCommand[1];

                OnExecuteCommandRequest?.Invoke(ID_Address[0], ID_Address[1], Value);

                // This writes 1 to the same ".../State" entry that Activate sets to 0.
                OnExecuteCommandRequest?.Invoke("22222222-2222-2222-2222-222222222222", @"ControlGroup/" + this.CurrentControl.ID.ToString() + @"/State", ((int)1).ToString());

                turnedOffBefore = true;

            }
            catch (Exception ex)
            {
              bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: Deactivate " + ex.Message);
             
            }
        }

        public void OnStateAddressReceived(string Value, int Type)
        {
            try
            {
                double DoubleValue;
                // Parsed with the stored culture; a value that does not parse leaves both caches
                // unchanged, and any Type other than CURRENT fills currentStateBeforeOff.
                if (double.TryParse(Value, NumberStyles.Float, welbeRiaCultureInfo, out DoubleValue))
                {
                    if (Type ==(int)TypeLastValueState.CURRENT)
                    {
                        currentStateForCycle = DoubleValue;
                        bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: OnStateAddressReceived c: " + currentControl.Name + ", currentStateForCycle: " + currentStateForCycle.ToString()  +" nuovo valore salvato!!");
                    }
                    else currentStateBeforeOff = DoubleValue;

                }
            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: OnStateAddressReceived " + ex.Message);
            }
        }


        /// <summary>
        /// Return the reference to CurrentControl
        /// </summary>
        public BIG.Database.Classes.BIGControlDB CurrentControl
        {
            get
            {
                return currentControl;
            }
        }

        public bool TurnedOffBefore
        {
            get
            {
                return turnedOffBefore;
            }
        }

        public double CurrentStateForCycle
        {
            get
            {
                // Each read queries the state address again, so the group scans compare the newest
                // stored value, or the previous one if the lookup fails.
                GetLastValueState((int)TypeLastValueState.CURRENT);
                return currentStateForCycle;
            }
        }

        public void Destroy()
        {

            try
            {

                bigLogger.Log(Logger.TypeLog.INFO, "BIGControl: Destroy " + currentControl.Name + "[" + CurrentControl.ID.ToString() + "]");


                // After this, Activate and Deactivate throw on the null record and only log the
                // error.
                currentControl = null;
                
            }
            catch (Exception ex)
            {
                bigLogger.Log(Logger.TypeLog.ERR, "BIGControl: Destroy " + ex.Message);
            }
        }




        #endregion

    }
}
