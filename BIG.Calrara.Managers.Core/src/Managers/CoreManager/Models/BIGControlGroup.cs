/*
 * Drives a group of BIGControl loads in two phases built on an abstract base holding the
 * threshold, last power reading, handler, group record, control list and a cursor into it.
 * BIGControlGroupOff walks the list forward, switching one load off every OffDelayTime seconds
 * until power falls below MinPower or no load is left. BIGControlGroupOn walks it backward,
 * switching loads on every OnDelayTime seconds until power reaches the threshold, stays between P1
 * and P2 for P1P2Time seconds, or the list runs out. Power readings arrive through
 * ContainsStateAddress, outcomes go to the handler by group index, and each constructor starts its
 * phase at once.
 */
using BIG.Database.Classes;
using System.Collections.Generic;
using BIG.Database;
using System;
using Timer = System.Timers.Timer;
using ElapsedEventArgs = System.Timers.ElapsedEventArgs;
using BIG.Static.Enum;
using BIG.Shared.Classes;
using static BIG.Shared.Classes.Logger;

namespace BIG.Calrara.Managers.CoreManager.Models
{
	/// <summary>
	/// Subclasses fill every protected field before calling Start, because Start and the scans read
	/// them; the copy constructors of either phase read them back through the getters below.
	/// </summary>
	public abstract class BIGControlGroup
	{
		#region Variabili

		/// <summary>
		/// Power level at or above which the ON phase ends with STATE_END_ReachedP1; the OFF phase
		/// only passes it on.
		/// </summary>
		protected double _currentThreshold;
		/// <summary>
		/// Last parsed total power reading; a reading that fails to parse leaves it unchanged.
		/// </summary>
		protected double _currentPowerUsed;

		/// <summary>
		/// Supplies the logger, culture, address writes and state reports; Destroy sets it to null.
		/// </summary>
		protected BIGLoadControlHandler _handler;
		protected BIGControlGroupDB _controlGroupDB;
		/// <summary>
		/// Passed by reference from phase to phase, so an index means the same control in both.
		/// </summary>
		protected List<BIGControl> _controls;

		/// <summary>
		/// OFF moves this cursor up from 0 and parks it at Count when done; ON moves it down from
		/// Count-1 and parks it at -1. The copy constructors reuse it only while it is in range.
		/// </summary>
		protected int _indexCurrentOnOffControl;
		protected int _indexControlGroup;

		#endregion

		#region Abstract & Virtual Methods

		
		/// <summary>
		/// Called by every constructor; writes the group's State flag and begins the first step.
		/// </summary>
		public abstract void Start();

		public abstract void OnTotalPowerUsedChanged(string Value);

		/// <summary>
		/// Decides from the current power and the cursor whether the phase ends, with a report to
		/// the handler, or moves on to the next control.
		/// </summary>
		public abstract void CheckStateChange();

		/// <summary>
		/// AlsoControls also detaches and destroys each control and clears the shared list.
		/// </summary>
		public abstract void Destroy(bool AlsoControls);

		/// <summary>
		/// Receives every incoming address value; implementations react only to the group's
		/// total-power address.
		/// </summary>
		public abstract void ContainsStateAddress(string InstanceGUID, string Address, string Value);
		/// <summary>
		/// Moves the cursor to the next qualifying control and reports whether one was found.
		/// </summary>
		public abstract bool ExistsControl();
		#endregion

		#region Public Methods

		/// <summary>
		/// The threshold to change State
		/// </summary>
		public double Threshold
		{
			get
			{
				return _currentThreshold;
			}
		}

		/// <summary>
		/// Return the Reference to the Handler
		/// </summary>
		public BIGLoadControlHandler Handler
		{
			get
			{
				return _handler;
			}
		}
	
		/// <summary>
		/// Return the Reference to the ControlGroup Attached to this instance
		/// </summary>
		public BIGControlGroupDB ControlGroupDB
		{
			get
			{
				return _controlGroupDB;
			}
		}

		/// <summary>
		/// Return the List of the Controls Inside the Control Group
		/// </summary>
		public List<BIGControl> Controls
		{
			get
			{
				return _controls;
			}
		}

		/// <summary>
		/// Return the Index of the Control Group
		/// </summary>
		public int IndexCtrlGroup
		{
			get
			{
				return _indexControlGroup;
			}
		}

		/// <summary>
		/// Return the Index of the Current Control
		/// </summary>
		public int IndexOnOff
		{
			get
			{
				return _indexCurrentOnOffControl;
			}
		}

		/// <summary>
		/// Return the Current  Power Used
		/// </summary>
		public double TotPowerUsed
		{
			get
			{
				return _currentPowerUsed;
			}
		}



		#endregion

	}
	#region Control Group OFF

	public class BIGControlGroupOff : BIGControlGroup
	{

		#region Timer

		private Timer offTimer;

		#endregion

		#region Public Methods

		/// <summary>
		/// Constructor used on configuration file read
		/// </summary>
		/// <param name="Handler">The reference to the Load Control Handler</param>
		/// <param name="Threshold">The threshold to change State</param>
		/// <param name="Controls">The List of the Controls</param>
		/// <param name="IndexCurrentOnOffControl">The index of the Current Control</param>
		/// <param name="IndexControlGroup">The Current Control Group Index</param>
		/// <param name="ControlGroupDB">The Control Group Information</param>
		/// <param name="TotalPowerUsed">Power Used</param>
		public BIGControlGroupOff(ref BIGLoadControlHandler Handler
									, double Threshold
									, ref List<BIGControl> Controls
									, int IndexCurrentOnOffControl
									, int IndexControlGroup
									, ref BIGControlGroupDB ControlGroupDB
									, double TotalPowerUsed)
		{

			_handler = Handler;

			try
			{

				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroup " + ControlGroupDB.Name + " Off state...");

				_currentThreshold = Threshold;
				_controls = Controls;

				// An index of -1 or past the end restarts from the first control; e.g. with 3
				// controls an index of 5 becomes 0.
				if ((IndexCurrentOnOffControl == -1) || (IndexCurrentOnOffControl > _controls.Count - 1))
					_indexCurrentOnOffControl = 0;
				else _indexCurrentOnOffControl = IndexCurrentOnOffControl;

				_indexControlGroup = IndexControlGroup;

				_controlGroupDB = ControlGroupDB;

				_currentPowerUsed = TotalPowerUsed;


				// Constructing the object therefore already writes the group state and may arm the
				// off timer.
				Start();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: " + ex.Message);
			}

		}

		/// <summary>
		/// Constructor used when create a control group on NB time change
		/// </summary>
		/// <param name="CtrlGroup"></param>
		public BIGControlGroupOff(BIGControlGroup CtrlGroup)
		{
			_handler = CtrlGroup.Handler;
		
			try
			{

				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOff: " + CtrlGroup.ControlGroupDB.Name +" Creation");

				_currentThreshold = CtrlGroup.Threshold;
				_controls = new List<BIGControl>();
				// Takes the previous phase's list object itself in place of the empty one just
				// created, so Destroy(true) on either instance empties it for both.
				_controls = CtrlGroup.Controls;


				// An ON phase that ran down to -1 hands over a cursor that restarts here at 0.
				if ((CtrlGroup.IndexOnOff == -1) || (CtrlGroup.IndexOnOff > _controls.Count - 1))
					_indexCurrentOnOffControl = 0;
				else _indexCurrentOnOffControl = CtrlGroup.IndexOnOff;
				
				_indexControlGroup = CtrlGroup.IndexCtrlGroup;
				
				_controlGroupDB = CtrlGroup.ControlGroupDB;
				
				_currentPowerUsed = CtrlGroup.TotPowerUsed;


				Start();
			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: " + ex.Message);
			}
		}

		/// <summary>
		/// Starts the part of Off Control
		/// </summary>
		public override void Start()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOff:  " + ControlGroupDB.Name + " Starting... " + _indexCurrentOnOffControl.ToString());

				// Writes 0 to ControlGroup/<group ID>/State through the handler; the ON phase
				// writes 1 to the same entry.
				_handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", @"ControlGroup/" + this._controlGroupDB.ID.ToString() + @"/State", ((int)0).ToString());

				// Begins the off loop: a one-shot timer switches off a control and re-enters
				// CheckStateChange, which re-arms the timer.
				KeepTurningOff();

			}
			catch (Exception ex)
			{
                _handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: Start " + ex.Message);
                
            }
		}
			
		public override void ContainsStateAddress(string InstanceGUID, string Address, string Value)
		{
			try
			{
				// Only the configured GUID is trimmed; both comparisons are case-sensitive ordinal
				// equality.
				if ((_controlGroupDB.InstanceGUIDTotalPowerUsed.Trim() == InstanceGUID) && (_controlGroupDB.TotalPowerUsedAddress == Address))
				{
					OnTotalPowerUsedChanged(Value);
				}

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroup: ContainsStateAddress " + ex.Message);
			}
		}

		/// <summary>
		/// Keep trurning off controls until reaches minimus or no more controls
		/// </summary>
		public override void OnTotalPowerUsedChanged(string Value)
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOff:  " + ControlGroupDB.Name + " OnTotalPowerUsedChanged " + Value);
				double ValueDouble;
				// A reading that does not parse still triggers CheckStateChange with the previous
				// power value.
				if (double.TryParse(Value, System.Globalization.NumberStyles.Float, _handler.WelbeRiaCultureInfo, out ValueDouble))
				{
					_currentPowerUsed = ValueDouble;
				}

				CheckStateChange();
			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: OnAddressReceived " + ex.Message);
			}
		}

		public override void CheckStateChange()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOff:  " + ControlGroupDB.Name + " CheckStateChange with _currentPowerUsed " + _currentPowerUsed + " and _controlGroupDB.MinPower: "+ _controlGroupDB.MinPower);
				// Checked before the cursor, so reaching the minimum wins even right after the
				// last switch-off; e.g. MinPower 500 and a reading of 480 end the group with
				// STATE_END_MIN_NO_ACTIVITY.
				if (_currentPowerUsed < _controlGroupDB.MinPower)
				{

					StopTurningOff();
					_handler.ChangeStateToControlGroup(_indexControlGroup, BIG.Static.Enum.ControlGroupState.STATE_END_MIN_NO_ACTIVITY);

				}
				else
				if (_indexCurrentOnOffControl > _controls.Count - 1)
				{

					StopTurningOff();
					_handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.NOTHING);
				}
				else KeepTurningOff();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: StateChangeCheck " + ex.Message);
			}
		}

		/// <summary>
		/// Deactivate the control and increment index control then Keep Turning Off
		/// </summary>
		public void SwitchOffControl()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOn: " + ControlGroupDB.Name + " deactivating " + _controls[_indexCurrentOnOffControl].CurrentControl.Name);

				_controls[_indexCurrentOnOffControl].Deactivate();

				// Steps past the control just switched off so the next scan starts after it.
				_indexCurrentOnOffControl++;

				
				CheckStateChange();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: SwitchOffControl " + ex.Message);
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Turn off the controls one by one if needs else checks the state change
		/// </summary>
		private void KeepTurningOff()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: KeepTurningOff " + Controls[_indexCurrentOnOffControl].CurrentControl.Name);

				// ExistsControl may first move the cursor past controls already at their off
				// value.
				if (ExistsControl())
				{

					if (offTimer == null)
					{
						offTimer = new Timer();
						// OffDelayTime is in seconds, so 30 gives 30000 ms between switch-offs;
						// AutoReset false makes each arming fire once, and Elapsed is raised on a
						// thread-pool thread because no SynchronizingObject is set.
						offTimer.Interval = _controlGroupDB.OffDelayTime * 1000;
						offTimer.Elapsed += (sender, e) => Deactivate(sender, e);
						offTimer.AutoReset = false;
						offTimer.Enabled = true;
					}
					else
					{
						// Later steps reuse the same timer and only re-enable it.
						offTimer.Start();
					}
				}
				else
				{
					// The cursor is now Count, so CheckStateChange ends the group with NOTHING
					// unless power is already below MinPower.
					CheckStateChange();
				}

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: KeepTurningOff " + ex.Message);
			}
		}

		private void Deactivate(object sender, ElapsedEventArgs e)
		{
			try
			{

				if (offTimer != null)
				{
					offTimer.Stop();
				}

				//Deactivate this Control 
				SwitchOffControl();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: Deactivate " + ex.Message);
			}
		}

		/// <summary>
		/// Stop and destroy the Timer to Turn Off the Loads
		/// </summary>
		private void StopTurningOff()
		{
			try
			{

				// A null timer means no off step was ever armed.
				if (offTimer != null)
				{
					offTimer.Stop();
					offTimer.Dispose();
				}

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: StopTurningOff " + ex.Message);
			}
		}

		/// <summary>
		/// Check if a control to turn off exists and move the current index to it
		/// </summary>
		/// <returns></returns>
		public override bool ExistsControl()
		{
			try
			{

				// Cerco un controllo da spegnere 
				for (int i = IndexOnOff; i < _controls.Count; i++)
				{
					// Skips controls with no off command or in UNKNOWN state; OffCommand has the
					// "<id>_<address> <value>" layout, so token 1 is the off value.
					if ((_controls[i].CurrentControl.OffCommand != "") && (_controls[i].CurrentControl.State != StateControl.UNKNOWN))
					{
						string[] Off_Address_Value = _controls[i].CurrentControl.OffCommand.Split(new char[] { ' ' });

						// The reading is fetched fresh, and a control already at its off value is
						// skipped, e.g. reading 0 with OffCommand "X_Y 0"; the off value is parsed
						// with the thread's current culture.
						if (_controls[i].CurrentStateForCycle != double.Parse(Off_Address_Value[1]))
						{
							_indexCurrentOnOffControl = i;
							return true;
						}
					}
				}

				// Parking at Count is what CheckStateChange reads as no more controls.
				_indexCurrentOnOffControl = _controls.Count;
				return false;

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(BIG.Shared.Classes.Logger.TypeLog.ERR, "BIGControlGroupOff: ExistControl " + ex.Message);
				// Any exception, such as an OffCommand without a value token, ends the scan as if
				// no control were left.
				_indexCurrentOnOffControl = _controls.Count;
				return false;
			}
		}

        public override void Destroy(bool AlsoControls)
        {
            try
            {
                _handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOff: " + _controlGroupDB.Name +" Destroying...");

                // The timer stops before the record and handler are cleared, since its callback
                // reads those fields.
                StopTurningOff();

                _controlGroupDB = null;

                if (AlsoControls)
                {

                    foreach (var item in _controls)
                    {
                        // Removing a newly built delegate works because delegates compare equal by
                        // target and method.
                        item.OnExecuteCommandRequest -= new OnNeedToExecCommandDelegate(_handler.LoadControl_OnExecuteCommandRequest);
                        item.Destroy();
                    }

                    // Empties the list object shared with any group built from or into this one.
                    _controls.Clear();
                }

                _handler = null;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOff: Destroy " + ex.Message);
            }
        }


        #endregion


    }


	#endregion

	#region Control Group ON

	public class BIGControlGroupOn: BIGControlGroup
	{

		#region Timer

		/// <summary>
		/// One-shot timer that spaces successive switch-ons by OnDelayTime seconds.
		/// </summary>
		private Timer onDelayTimer;
		/// <summary>
		/// One-shot timer that ends the phase once power has stayed between P1 and P2 for P1P2Time
		/// seconds; null whenever no wait is running.
		/// </summary>
		private Timer waitP1P2Timer;


		#endregion

		#region Public Methods

		/// <summary>
		/// Construc on State Change ON, see below!!
		/// </summary>
		/// <param name="ControlGroup">The Control Group </param>
		public BIGControlGroupOn( BIGControlGroup ControlGroup)
		{

			_handler = ControlGroup.Handler;

			try
			{

				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroup " + ControlGroup.ControlGroupDB.Name + " starting activating...");
				
				_currentThreshold = ControlGroup.Threshold;
				
				_controls = new List<BIGControl>();
				// The previous phase's list replaces the empty one just created, so both phases
				// work on one list.
				_controls = ControlGroup.Controls;

				// ON walks backward, so a -1 or out-of-range cursor restarts from the last
				// control; an OFF phase parked at Count 3 hands over 2.
				if ((ControlGroup.IndexOnOff == -1) || (ControlGroup.IndexOnOff > _controls.Count - 1))
					_indexCurrentOnOffControl = _controls.Count - 1;
				else _indexCurrentOnOffControl = ControlGroup.IndexOnOff;

				
				_indexControlGroup = ControlGroup.IndexCtrlGroup;
				
				_controlGroupDB = ControlGroup.ControlGroupDB;
				
				_currentPowerUsed = ControlGroup.TotPowerUsed;

				Start();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: " + ex.Message);
			}
		}

		
		/// <summary>
		/// Construct to call when read config file
		/// </summary>
		/// <param name="Handler">The reference of LoadControlHandler</param>
		/// <param name="Threshold">The threshold to charge a state</param>
		/// <param name="Controls">The list of controls</param>
		/// <param name="IndexCurrentOnOffControl">The index of the current control running</param>
		/// <param name="IndexControlGroup">The index of the current controlGroup running</param>
		/// <param name="ControlGroupDB">The control Group's informations</param>
		/// <param name="TotalPowerUsed">The Total power used</param>
		public BIGControlGroupOn(ref BIGLoadControlHandler Handler
									, double Threshold
									, ref List<BIGControl> Controls
									, int IndexCurrentOnOffControl
									, int IndexControlGroup
									, ref BIGControlGroupDB ControlGroupDB
									, double TotalPowerUsed)
		{
			
			_handler = Handler;

			try
			{

				_currentThreshold = Threshold;
				_controls = Controls;
				
				// With an empty list the cursor becomes -1, and ExistsControl finds nothing.
				if ((IndexCurrentOnOffControl == -1) || (IndexCurrentOnOffControl > _controls.Count - 1))
					_indexCurrentOnOffControl = _controls.Count - 1;
				else _indexCurrentOnOffControl = IndexCurrentOnOffControl;

				_indexControlGroup = IndexControlGroup;

				_controlGroupDB = ControlGroupDB;

				_currentPowerUsed = TotalPowerUsed;


				Start();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: "+ ex.Message);
			}
		}

		/// <summary>
		/// Start to turn on the control group
		/// </summary>
		public override void Start()
		{
			try
			{

				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupON " + ControlGroupDB.Name + "  starting activating... "+ _indexCurrentOnOffControl.ToString());

				// Writes 1 to the group's State entry, which the OFF phase sets to 0.
				_handler.CurrentCtrl_WriteAddress("22222222-2222-2222-2222-222222222222", @"ControlGroup/" + this._controlGroupDB.ID.ToString() + @"/State", ((int)1).ToString());

				KeepTurningOn();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: Start " + ex.Message);
			}
		}
				
		public override void ContainsStateAddress(string InstanceGUID, string Address, string Value)
		{
			try
			{
				if ((_controlGroupDB.InstanceGUIDTotalPowerUsed.Trim() == InstanceGUID) && (_controlGroupDB.TotalPowerUsedAddress == Address))
				{
					OnTotalPowerUsedChanged(Value);
				}
				
			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroup: ContainsStateAddress " + ex.Message);
			}
		}

		/// <summary>
		/// Keep trurning on controls until reaches the threshold or no more controls
		/// </summary>
		public override void OnTotalPowerUsedChanged(string Value)
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOn: "+ ControlGroupDB.Name + " TotalPowerUsedChanged " + Value);
                
				double ValueDouble;
				if (double.TryParse(Value, System.Globalization.NumberStyles.Float, _handler.WelbeRiaCultureInfo, out ValueDouble))
				{
					_currentPowerUsed = ValueDouble;
				}

				CheckStateChange();
			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: OnAddressReceived " + ex.Message);
			}
		}

		public override void CheckStateChange()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOn: " + ControlGroupDB.Name + " StateChangeCheck with _currentPowerUsed:'" + _currentPowerUsed + "' and _currentThreshold:'"+ _currentThreshold + "'");

				// Reaching the threshold ends the phase at once, e.g. threshold 3000 and a reading
				// of 3100, with both timers stopped before STATE_END_ReachedP1 is reported.
				if (_currentPowerUsed >= _currentThreshold)
				{
					
                    StopTurningOn();
					
                    StopWaiting();

                    _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.STATE_END_ReachedP1);

				}
				else if ((ControlGroupDB.UseP2) && (_currentPowerUsed> ControlGroupDB.P1) && (_currentPowerUsed < ControlGroupDB.P2))
				{
                    StartWaiting();
                    KeepTurningOn();

				}
				else
				{
                    // Leaving the band disposes the wait timer and clears the field, so
                    // StartWaiting creates a new one later.
                    StopWaiting();

                    // A cursor of -1 means ExistsControl found nothing to switch on, so the phase
                    // ends with NOTHING.
                    if (_indexCurrentOnOffControl < 0)
                    {
                        StopTurningOn();
                        _handler.ChangeStateToControlGroup(_indexControlGroup, ControlGroupState.NOTHING);
                    }
                    else KeepTurningOn();
                }

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: StateChangeCheck "+ ex.Message);
			}
		}

		/// <summary>
		/// Starts the wait timer, used to wait some seconds for stability between P1-P2
		/// </summary>
		private void StartWaiting()
		{
			try
			{
				// Only the first call inside the band creates the timer, so later readings in the
				// band do not restart the P1P2Time countdown.
				if (waitP1P2Timer==null)
				{
					waitP1P2Timer = new Timer();
					// P1P2Time is in seconds, so 60 gives 60000 ms.
					waitP1P2Timer.Interval = _controlGroupDB.P1P2Time * 1000;
					// On expiry the phase ends as if the threshold had been reached; this runs on
					// a thread-pool thread.
					waitP1P2Timer.Elapsed += (sender, e) =>
					{
						StopTurningOn();
						StopWaiting(); 
						_handler.ChangeStateToControlGroup(_indexControlGroup, BIG.Static.Enum.ControlGroupState.STATE_END_ReachedP1);
                        
                    };
					waitP1P2Timer.AutoReset = false;
					waitP1P2Timer.Enabled = true;
				}

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: StartWaiting " + ex.Message);
			}
		}

		/// <summary>
		/// Stop the wait it is used between P1-P2
		/// </summary>
		private void StopWaiting()
		{
			try
			{
				
				if (waitP1P2Timer != null)
				{
					waitP1P2Timer.Stop();
					waitP1P2Timer.Dispose();
					waitP1P2Timer = null;
				}
			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: StopWaiting " + ex.Message);
			}
		}

		/// <summary>
		/// Activate the control with index and Keep Turning On
		/// </summary>
		public void SwitchOnControl()
		{
			try
			{
				_handler.BigLogger.Log(Logger.TypeLog.INFO, "BIGControlGroupOn: "+ ControlGroupDB.Name + " Activating " + _controls[_indexCurrentOnOffControl].CurrentControl.Name);

				_controls[_indexCurrentOnOffControl].Activate();


				// Moves toward the front of the list, since ON runs from the last control to the
				// first.
				_indexCurrentOnOffControl--;
              
				CheckStateChange();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: SwitchOnControl "+ ex.Message);
			}
		}
		
		#endregion

		#region Private Methods

		/// <summary>
		/// Turn On the controls one by one if needs
		/// </summary>
		private void KeepTurningOn()
		{
			try
			{

				// When no control qualifies, the cursor becomes -1 and no timer is armed. The
				// phase then ends with NOTHING on the next CheckStateChange that is neither at the
				// threshold nor inside the band.
				if (ExistsControl())
				{

					if (onDelayTimer == null)
					{
						onDelayTimer = new Timer();
						// OnDelayTime is in seconds, as with the OFF delay.
						onDelayTimer.Interval = _controlGroupDB.OnDelayTime * 1000;
						onDelayTimer.Elapsed += (sender,e)=> Activate(sender,e);
						onDelayTimer.AutoReset = false;
						onDelayTimer.Enabled = true;
					}
					else
					{
						onDelayTimer.Start();
					}
				}

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: KeepTurningOn "+ ex.Message);
			}
		}

		private void Activate(object sender, ElapsedEventArgs e)
		{
			try
			{
                onDelayTimer.Stop();
                //Activate this Control
                SwitchOnControl();

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: Activate "+ ex.Message);
			}
		}

		/// <summary>
		/// Stop and destroy the Timer to Turn On the Loads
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
				_handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: StopTurningOn "+ ex.Message);
			}
		}

		/// <summary>
		/// Check if a control to turn on exists and move the current index to it
		/// </summary>
		/// <returns></returns>
		public override bool ExistsControl()
		{
			try
			{
				
				//Cerco un controllo da accendere 
				for (int i = _indexCurrentOnOffControl; i >= 0; i--)
				{
					// Skips controls in STATE_OFF or with no on command; token 1 of OnCommand is
					// the on value.
					if ((_controls[i].CurrentControl.State != StateControl.STATE_OFF) && (_controls[i].CurrentControl.OnCommand != ""))
					{

						string[] On_Address_Value = _controls[i].CurrentControl.OnCommand.Split(new char[] { ' ' });

						// A control already reading its on value is skipped.
						if (_controls[i].CurrentStateForCycle != double.Parse(On_Address_Value[1]))
						{

							// && binds tighter than ||, so a non-COOLING control qualifies here
							// outright. A COOLING one qualifies only if its last command was
							// Deactivate.
							if ((_controls[i].CurrentControl.State == StateControl.COOLING)&&(_controls[i].TurnedOffBefore) || (_controls[i].CurrentControl.State != StateControl.COOLING))
							{
								_indexCurrentOnOffControl = i;
								return true;
							}
						}
					}
				}

				// Parked at -1, which CheckStateChange reads as no control left.
				_indexCurrentOnOffControl = -1;
				return false;

			}
			catch (Exception ex)
			{
				_handler.BigLogger.Log(BIG.Shared.Classes.Logger.TypeLog.ERR, "BIGControlGroupOn: ExistsControl "+ ex.Message);
				_indexCurrentOnOffControl = -1;
				return false;
			}
		}

        public override void Destroy(bool AlsoControls)
        {
            try
            {
                // Both timers stop before the record and handler are cleared, since their
                // callbacks read those fields.
                StopTurningOn();
                StopWaiting();

                _controlGroupDB = null;

                if (AlsoControls)
                {
                    
                    foreach (var item in _controls)
                    {
                        item.OnExecuteCommandRequest -= new OnNeedToExecCommandDelegate(_handler.LoadControl_OnExecuteCommandRequest);
                        item.Destroy();
                    }

                    // This list may be the one the OFF phase used, so it empties for both.
                    _controls.Clear();
                }

                _handler = null;
            }
            catch (Exception ex)
            {
                _handler.BigLogger.Log(Logger.TypeLog.ERR, "BIGControlGroupOn: StateChangeCheck " + ex.Message);
            }
        }




        #endregion

    }

	#endregion
}
