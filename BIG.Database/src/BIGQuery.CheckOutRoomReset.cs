/*
 * Resets a room environment and its thermostats when a customer checks out, and provides a few
 * workstation lookups built on raw SQL text. There are two checkout entry points. One marks the
 * room dirty and the minibar not OK, and can mirror each state to a bus address. The other walks
 * the room's devices and, for each thermostat, runs the force-speed, disabling and setpoint steps
 * in that order. Each checkout write is queued on the BIGServer with a delay, and each checkout
 * method returns how many writes succeeded, so callers can space later writes by that count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIGServer = BIGServer3.BIGServer;

namespace BIG.Database
{
	public partial class BIGQuery
	{
        #region Environment methods

        /// <summary>
        /// Clears the clean and minibar states of one environment on checkout, as the CleanCheckout
        /// and FrigoCheckout settings allow, and returns how many bus writes succeeded. If
        /// GetEnvironmentByID fails, nothing is changed, SaveChanges is not called and 0 is
        /// returned.
        /// </summary>
        public int UpdateCleanFrigobarStateOnCheckout(ref BIGServer BigSrv3, int IDEnvironment, string UserName, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            // Both delays are scaled by DEFAULT_REFRESH_DELAY, so callers pass them in refresh
            // units. For example, StartDelay 2 and CommandInterval 1 place the first write at
            // 2×DEFAULT_REFRESH_DELAY and a following one at 3×DEFAULT_REFRESH_DELAY.
            int MessageDelay = StartDelay * DEFAULT_REFRESH_DELAY;
            CommandInterval *= DEFAULT_REFRESH_DELAY;
            try
            {
                // Stays null unless the environment's bus action maps to a value; a null value
                // means no write is sent.
                string WriteValue = null;
				BIGEnvironmentDB CheckEnv;
                if (GetEnvironmentByID(IDEnvironment, out CheckEnv))
                {
					//Get parameter from database
					bool UpdateCleanCheckout = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanCheckout", "Value", false, true);
					bool UpdateFrigoCheckout = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoCheckout", "Value", false, true);

					//Clean status reset
					if (UpdateCleanCheckout)
					{
						// Logged as soon as the setting is on and before any bus write, so the log
						// records the reset even when no command is sent or the write fails.
						this._bigLogger?.LogAlways($"ENVIRONMENT '{CheckEnv.NRoom} ({CheckEnv.CustomDescription})' CLEAN STATUS SET DIRTY (on customer checkout).");
                        // The flag is cleared whether or not the bus step below runs; only the
                        // in-memory environment is changed until SaveChanges is called at the end.
                        CheckEnv.IsClean = false;
						// The bus mirror has its own switch, so a room can be marked dirty in the
						// data without any command going to the field.
						bool CleanBusEnabled = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanBus", "Value", false, true);
						if (CleanBusEnabled)
						{
                            //Write bus command
                            if (CheckEnv.CleaningBusAction == BIG.Static.Enum.CleanBusAction.AssignAddressOn)
                            {
                                WriteValue = "1";
                            }
                            else if (CheckEnv.CleaningBusAction == BIG.Static.Enum.CleanBusAction.AssignAddressOff)
                            {
                                WriteValue = "0";
                            }
                            if (WriteValue != null)
                            {
                                // The delay only advances after a successful write, so a failed or
                                // skipped cleaning write leaves the minibar write at the first
                                // slot; with StartDelay 2 and a successful cleaning write, the
                                // minibar write goes at 3×DEFAULT_REFRESH_DELAY.
                                if (BigSrv3.Write(CheckEnv.InstanceGUIDCleaning, CheckEnv.AddressCleaning, WriteValue, MessageDelay, out long _))
                                {
                                    Result++;
                                    MessageDelay += CommandInterval;
                                }
                            }
                        }
					}

					//Minibar status reset
					if (UpdateFrigoCheckout)
                    {
						// Same steps as the cleaning block, using the minibar's own bus action,
						// instance GUID and address, and whatever delay the cleaning block left.
						this._bigLogger?.LogAlways($"ENVIRONMENT '{CheckEnv.NRoom} ({CheckEnv.CustomDescription})' FRIGOBAR STATUS SET NOT OK (on customer checkout).");
                        CheckEnv.IsMinibarOK = false;
						bool FrigoBusEnabled = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoBus", "Value", false, true);
						if (FrigoBusEnabled)
						{
                            //Write bus command
                            WriteValue = null;
                            if (CheckEnv.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.AssignAddressOn)
                            {
                                WriteValue = "1";
                            }
                            else if (CheckEnv.MinibarBusAction == BIG.Static.Enum.CleanFrigobarBusAction.AssignAddressOff)
                            {
                                WriteValue = "0";
                            }
                            if (WriteValue != null)
                            {
                                if (BigSrv3.Write(CheckEnv.InstanceGUIDMinibar, CheckEnv.AddressMinibar, WriteValue, MessageDelay, out long _))
                                {
                                    Result++;
                                    MessageDelay += CommandInterval;
                                }
                            }
						}
					}

					//Save environment state
                    CheckEnv.SaveChanges(UserName);

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and the count of writes already sent is returned; if it
                // occurs before SaveChanges, that call is skipped and the cleared flags are not
                // saved.
                this._bigLogger?.LogException(ex);
            }
            // Result is 0, 1 or 2: one for each successful cleaning or minibar bus write.
            return Result;
        }

		/// <summary>
		/// Applies the checkout thermostat resets to each thermostat in the environment and returns
		/// the total number of successful writes. Each step receives StartDelay + Result ×
		/// CommandInterval, with Result running across all devices, so writes are spaced by the
		/// running total. With StartDelay 0 and interval 1, a thermostat that follows one that sent
		/// 5 writes starts at delay 5. Delays are passed on as given, without the
		/// DEFAULT_REFRESH_DELAY scaling used for the clean and minibar writes.
		/// </summary>
		public int ExecuteThermostatMasterOnCheckOut(ref BIGServer BigSrv3, int IDEnvironment, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            BIGMasterFunctionObjectDB EnvMasterFunction = null;
            List<BIGMasterFunctionDefaultDB> MasterFunctionValuesDefault = null;
            try
            {
                // When the device list cannot be read, nothing is written and 0 is returned.
                if (GetDevicesByIDEnvironment(IDEnvironment, out List<BIGDeviceDB> CheckEnvDevices))
                {
                    // Devices that the recognizer does not report as thermostats are passed over
                    // without any write.
                    foreach (BIGDeviceDB device in CheckEnvDevices)
                    {
                        // Cleared for each device so that a thermostat without its own master
                        // function object or defaults does not reuse the previous device's.
                        EnvMasterFunction = null;
                        // A null default list is replaced below by an empty one, so the helpers'
                        // FindIndex calls find nothing and fall back to MelvetoWCS constants
                        // instead of throwing.
                        MasterFunctionValuesDefault = null;
					//Check thermostat
						if (_deviceRecognizer.IsThermostat(device.IDMelvetoDevice))
					{
							//Check double thermostat
						bool IsDoubleThermo = _deviceRecognizer.IsDoubleThermostat(device.IDMelvetoDevice);

						//Get master function
                        if (GetMasterFunctionsByID(device.IDMasterFunctionDefault, out BIGMasterFunctionDB currentMasterFunction))
						{
							//Get master function device
							if (GetMasterFunctionObjectsByIDMasterFunction(currentMasterFunction.ID, out List<BIGMasterFunctionObjectDB> CurrentMasterFunctionObject)
								&& CurrentMasterFunctionObject != null
								&& CurrentMasterFunctionObject.Count > 0)
							{
								// Picks the master function object bound to this device; Find
								// yields null when none matches, and then the later steps skip
								// their mode-2 branches and double thermostats get no
								// master-function writes.
								EnvMasterFunction = CurrentMasterFunctionObject.Find(def => def.IDDevice == device.ID);
							}

							//Get master function default
							GetMasterFunctionDefaultsByIDMasterFunction(currentMasterFunction.ID, out MasterFunctionValuesDefault);
						}

						//Default value is not null
                        MasterFunctionValuesDefault = MasterFunctionValuesDefault ?? new List<BIGMasterFunctionDefaultDB>();

						//Force speed
							Result += UpdateThermostatForceSpeedOnCheckOut(ref BigSrv3, device, IsDoubleThermo, EnvMasterFunction, MasterFunctionValuesDefault, StartDelay + Result * CommandInterval, CommandInterval);

						//Disable speed and local acting
							Result += this.UpdateThermostatDisablingOnCheckOut(ref BigSrv3, device, IsDoubleThermo, EnvMasterFunction, MasterFunctionValuesDefault, StartDelay + Result * CommandInterval, CommandInterval);

						//Setpoint and general setting
							Result += this.UpdateThermostatSetpointOnCheckOut(ref BigSrv3, device, IsDoubleThermo, EnvMasterFunction, MasterFunctionValuesDefault, StartDelay + Result * CommandInterval, CommandInterval);
                    }
                }
                }
            }
            catch (Exception ex)
            {
                // The catch sits outside the device loop, so an exception on one device stops all
                // remaining devices and the running count is returned.
                this._bigLogger?.LogException(ex);
            }
            return Result;
        }

		/// <summary>
		/// Writes one value to thermostat side A, side B or both, as selected by the master
		/// function's DoubleThermostat field: 0 writes A, 1 writes B, 2 writes both, and any other
		/// value writes neither. A single thermostat gets PropertyA whether or not a master
		/// function is given. Returns the number of successful writes, 0 to 2.
		/// </summary>
		private int WriteThermostatPropertyByMasterFunction(ref BIGServer BigSrv3, BIGDeviceDB Thermostat, bool IsDoubleThermo, BIGMasterFunctionObjectDB MasterFunction,
															string PropertyA, string PropertyB, string Value, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            // WriteDelay moves on by CommandInterval only after a successful write, so if the A
            // write fails, B takes its slot.
            int WriteDelay = StartDelay;
            try
            {
                //Write command
                if (IsDoubleThermo)
                {
                    // A double thermostat with no master function object gets no write at all,
                    // because there is no side selection to follow.
                    if (MasterFunction != null)
                    {
                        // Values 0 and 2 both select side A.
                        if (MasterFunction.DoubleThermostat == 0 || MasterFunction.DoubleThermostat == 2)
                        {
							//Thermostat A
							if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, PropertyA, Value, WriteDelay))
                            {
                                Result++;
                                WriteDelay += CommandInterval;
                            }
                        }
                        // Not an else: value 2 passes both tests, so A is written first and then
                        // B, with B at StartDelay + CommandInterval when A succeeded.
                        if (MasterFunction.DoubleThermostat == 1 || MasterFunction.DoubleThermostat == 2)
                        {
							//Thermostat B
							if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, PropertyB, Value, WriteDelay))
                            {
                                Result++;
                                WriteDelay += CommandInterval;
                            }
                        }
                    }
                }
				else if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, PropertyA, Value, WriteDelay))
                {
                    // A single thermostat has only side A, so PropertyB is ignored.
                    Result++;
                    WriteDelay += CommandInterval;
                }
            }
            catch (Exception ex)
            {
                this._bigLogger?.LogException(ex);
            }
            return Result;
        }

		/// <summary>
		/// Applies the thermostat's CheckoutForceSpeed mode. Mode 1 forces automatic fan speed on A
		/// and, for double thermostats, on B, ignoring any master function. Mode 2 takes the forced
		/// speed from the master function defaults and needs a master function object. Any other
		/// mode writes nothing. Returns the number of successful writes.
		/// </summary>
		private int UpdateThermostatForceSpeedOnCheckOut(ref BIGServer BigSrv3, BIGDeviceDB Thermostat, bool IsDoubleThermo, BIGMasterFunctionObjectDB MasterFunction,
														 List<BIGMasterFunctionDefaultDB> DefaultMasterValue, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            try
            {
                //Force speed
                if (Thermostat.CheckoutForceSpeed == 1)
                {
                //FORCE AUTO
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_FanInputForceSpeedAuto", "1", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					// The B write depends only on IsDoubleThermo, not on the master function's
					// side selection, and its delay moves on by one interval only if the A write
					// succeeded.
					if (IsDoubleThermo && WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_FanInputForceSpeedAuto", "1", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
                }
                else if (Thermostat.CheckoutForceSpeed == 2 && MasterFunction != null)
                {
					//FORCE AUTO
					int IndexDefault = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultAutomaticForceSpeed);
					// When DefaultAutomaticForceSpeed is present, its value picks the forced
					// speed: 0 auto, 1 off, 2 to 4 for speeds 1 to 3. Any other number writes
					// nothing, and a value Convert.ToInt32 cannot parse throws into the catch
					// below, so 0 is returned.
					if (IndexDefault > -1)
                    {
                        switch (Convert.ToInt32(DefaultMasterValue[IndexDefault].DefaultValue))
                        {
							//FORCE AUTO
							case 0:
								// Value 0 forces automatic speed through the master function's
								// side selection, unlike mode 1 above, which writes B for any
								// double thermostat.
								Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeedAuto", "ThermostatPID_B_FanInputForceSpeedAuto",
                                                                 "1", StartDelay + (Result * CommandInterval), CommandInterval);
                                break;
							//FORCE OFF
							case 1:
								Result += WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeedOff", "ThermostatPID_B_FanInputForceSpeedOff",
                                                                 "1", StartDelay + (Result * CommandInterval), CommandInterval);
                                break;
							//FORCE SPEED 1
							case 2:
								Result += WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeed1", "ThermostatPID_B_FanInputForceSpeed1",
                                                                 "1", StartDelay + (Result * CommandInterval), CommandInterval);
                                break;
							//FORCE SPEED 2
							case 3:
								Result += WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeed2", "ThermostatPID_B_FanInputForceSpeed2",
                                                                 "1", StartDelay + (Result * CommandInterval), CommandInterval);
                                break;
							//FORCE SPEED 3
							case 4:
								Result += WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeed3", "ThermostatPID_B_FanInputForceSpeed3",
                                                                 "1", StartDelay + (Result * CommandInterval), CommandInterval);
                                break;
                        }
                    }
                    else
                    {
						//FORCE AUTO PROPORTIONAL MAX SPEED
						IndexDefault = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultAutomaticProportionalForceSpeed);
                        // Without the forced-speed default, the proportional max speed default is
                        // written if present; if neither default exists, the fan is forced to
                        // automatic.
                        if (IndexDefault > -1)
                        {
                            // The stored default text is sent unchanged, with no numeric
                            // conversion.
                            Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceMaxProportionalSpeed", "ThermostatPID_B_FanInputForceMaxProportionalSpeed",
														   DefaultMasterValue[IndexDefault].DefaultValue, StartDelay + (Result * CommandInterval), CommandInterval);
                        }
                        else
                        {
                            Result += WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanInputForceSpeedAuto", "ThermostatPID_B_FanInputForceSpeedAuto",
                                                        "1", StartDelay + (Result * CommandInterval), CommandInterval);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the writes counted so far are returned, so the caller's
                // delay spacing still reflects what was actually sent.
                this._bigLogger?.LogException(ex);
            }
            return Result;
        }

        /// <summary>
        /// Applies the CheckoutDisabling mode. Mode 1 writes 0 to the three fan-speed disables and
        /// the two local-operation disables, plus their B copies for double thermostats. Mode 2
        /// writes per-property values taken from the master function defaults. Any other mode
        /// writes nothing. Each write goes at StartDelay + Result × CommandInterval, so a failed
        /// write gives its slot to the next one: with StartDelay 10 and interval 1, if the second
        /// write fails, the third also goes at 11.
        /// </summary>
        private int UpdateThermostatDisablingOnCheckOut(ref BIGServer BigSrv3, BIGDeviceDB Thermostat, bool IsDoubleThermo, BIGMasterFunctionObjectDB MasterFunction, List<BIGMasterFunctionDefaultDB> DefaultMasterValue, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            try
            {
                //Disable speed and manual setting
                if (Thermostat.CheckoutDisabling == 1)
                {
					//Disable
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_FanDisableSpeed1", "0", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_FanDisableSpeed2", "0", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_FanDisableSpeed3", "0", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_TemperatureDisableLocalOperation", "0", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_FancoilDisableLocalOperation", "0", StartDelay + (Result * CommandInterval)))
                    {
                        Result++;
                    }
					// In mode 1, all five B properties are written whenever the thermostat is
					// double, without any master function side selection.
					if (IsDoubleThermo)
                    {
						//Disable
						if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_FanDisableSpeed1", "0", StartDelay + (Result * CommandInterval)))
                        {
                            Result++;
                        }
						if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_FanDisableSpeed2", "0", StartDelay + (Result * CommandInterval)))
                        {
                            Result++;
                        }
						if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_FanDisableSpeed3", "0", StartDelay + (Result * CommandInterval)))
                        {
                            Result++;
                        }
						if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_TemperatureDisableLocalOperation", "0", StartDelay + (Result * CommandInterval)))
                        {
                            Result++;
                        }
						if (WriteDeviceAddressOnBus(ref BigSrv3, Thermostat.ID, "ThermostatPID_B_FancoilDisableLocalOperation", "0", StartDelay + (Result * CommandInterval)))
                        {
                            Result++;
                        }
                    }
                }
                else if (Thermostat.CheckoutDisabling == 2 && MasterFunction != null)
                {
					// Each property starts from its MelvetoWCS default turned into a 0/1 bit. It
					// is replaced by the master default with the matching name when one exists,
					// and that stored value is read as a boolean.
					string ValueToWrite = Conversion.GetBitFromBoolean(MelvetoWCS.DefaultValueDisableSpeed1).ToString();
					//Disable
					int DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed1);
					if (DefaultIndex > -1)
                    {
                        // Convert.ToInt32 of the boolean result gives 1 or 0, so the value written
                        // is a single digit.
                        ValueToWrite = Convert.ToInt32(Conversion.GetBoolFromObjectValue(DefaultMasterValue[DefaultIndex].DefaultValue)).ToString();
                    }
                    // The running Result offsets each property's delay, so the five properties go
                    // out in this order, each after the successful writes of the one before.
                    Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanDisableSpeed1", "ThermostatPID_B_FanDisableSpeed1",
                                                   ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = Conversion.GetBitFromBoolean(MelvetoWCS.DefaultValueDisableSpeed2).ToString();
					//Disable
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed2);
					if (DefaultIndex > -1)
                    {
                        ValueToWrite = Convert.ToInt32(Conversion.GetBoolFromObjectValue(DefaultMasterValue[DefaultIndex].DefaultValue)).ToString();
                    }
                    Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanDisableSpeed2", "ThermostatPID_B_FanDisableSpeed2",
                                                   ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = Conversion.GetBitFromBoolean(MelvetoWCS.DefaultValueDisableSpeed3).ToString();
					//Disable
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableSpeed3);
					if (DefaultIndex > -1)
                    {
                        ValueToWrite = Convert.ToInt32(Conversion.GetBoolFromObjectValue(DefaultMasterValue[DefaultIndex].DefaultValue)).ToString();
                    }
                    Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FanDisableSpeed3", "ThermostatPID_B_FanDisableSpeed3",
                                                   ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					// The manual-temperature default drives the temperature local-operation
					// disable, and the manual-speed default below drives the fancoil one.
					ValueToWrite = Conversion.GetBitFromBoolean(MelvetoWCS.DefaultValueDisableManualTemperature).ToString();
                    DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableManualTemperature);
                    if (DefaultIndex > -1)
                    {
                        ValueToWrite = Convert.ToInt32(Conversion.GetBoolFromObjectValue(DefaultMasterValue[DefaultIndex].DefaultValue)).ToString();
                    }
                    Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_TemperatureDisableLocalOperation", "ThermostatPID_B_TemperatureDisableLocalOperation",
                                                   ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = Conversion.GetBitFromBoolean(MelvetoWCS.DefaultValueDisableManualSpeed).ToString();
                    DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultDisableManualSpeed);
                    if (DefaultIndex > -1)
                    {
                        ValueToWrite = Convert.ToInt32(Conversion.GetBoolFromObjectValue(DefaultMasterValue[DefaultIndex].DefaultValue)).ToString();
                    }
                    Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_FancoilDisableLocalOperation", "ThermostatPID_B_FancoilDisableLocalOperation",
                                                   ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
                }
            }
            catch (Exception ex)
            {
                this._bigLogger?.LogException(ex);
            }
            return Result;
        }

		/// <summary>
		/// Restores the thermostat mode and summer/winter season when CheckoutRestoreMasterMode is
		/// set. It restores four winter and then four summer setpoints when
		/// CheckoutRestoreMasterSetpoint is set, which makes up to ten properties per side. Unlike
		/// the other two steps, it runs even when the master function is null: a single thermostat
		/// is still written, while a double thermostat then gets nothing.
		/// </summary>
		private int UpdateThermostatSetpointOnCheckOut(ref BIGServer BigSrv3, BIGDeviceDB Thermostat, bool IsDoubleThermo, BIGMasterFunctionObjectDB MasterFunction, List<BIGMasterFunctionDefaultDB> DefaultMasterValue, int StartDelay = 0, int CommandInterval = 1)
        {
            int Result = 0;
            try
            {
				//Setpoint generic setting ---------------------------------------------------
				string ValueToWrite;
				int DefaultIndex;
				// Here a master default is written as stored text, without the boolean conversion
				// used in the disabling step.
				if (Thermostat.CheckoutRestoreMasterMode)
				{
					//Mode
					ValueToWrite = MelvetoWCS.DefaultValueThermostatMode.ToString();
					// FindIndex returns -1 when no default has this name, and the MelvetoWCS value
					// is kept.
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultThermostatMode);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_ThermostatMode", "ThermostatPID_B_ThermostatMode",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					//Summer-Winter season
					ValueToWrite = MelvetoWCS.DefaultValueSummerWinter.ToString();
					// The season write follows the mode write and uses the same side selection and
					// delay spacing.
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSummerWinter);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SummerWinter", "ThermostatPID_B_SummerWinter",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
				}
				//Winter setpoint
				if (Thermostat.CheckoutRestoreMasterSetpoint)
				{
					//Default setpoint
					ValueToWrite = MelvetoWCS.DefaultValueSetpointComfortWinter;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortWinter);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointConfortWinter", "ThermostatPID_B_SetpointComfortWinter",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					//Default standby
					ValueToWrite = MelvetoWCS.DefaultValueSetpointStandbyWinter;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointStandbyWinter);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointStandbyWinter", "ThermostatPID_B_SetpointStandbyWinter",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					//Default economy
					ValueToWrite = MelvetoWCS.DefaultValueSetpointEconomyWinter;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointEconomyWinter);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointEconomyWinter", "ThermostatPID_B_SetpointEconomyWinter",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					//Default protection
					ValueToWrite = MelvetoWCS.DefaultValueSetpointProtectionWinter;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointProtectionWinter);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointProtectWinter", "ThermostatPID_B_SetpointProtectWinter",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
				}
				//Summer setpoint
				if (Thermostat.CheckoutRestoreMasterSetpoint)
				{
					// The summer setpoints use the same CheckoutRestoreMasterSetpoint flag as the
					// winter ones, so both seasons are restored together, with winter first.
					ValueToWrite = MelvetoWCS.DefaultValueSetpointComfortSummer;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointComfortSummer);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointConfortSummer", "ThermostatPID_B_SetpointComfortSummer",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = MelvetoWCS.DefaultValueSetpointStandbySummer;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointStandbySummer);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointStandbySummer", "ThermostatPID_B_SetpointStandbySummer",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = MelvetoWCS.DefaultValueSetpointEconomySummer;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointEconomySummer);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointEconomySummer", "ThermostatPID_B_SetpointEconomySummer",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
					ValueToWrite = MelvetoWCS.DefaultValueSetpointProtectionSummer;
					DefaultIndex = DefaultMasterValue.FindIndex(def => def.Name == MelvetoWCS.DefaultSetpointProtectionSummer);
					if (DefaultIndex > -1)
					{
						ValueToWrite = DefaultMasterValue[DefaultIndex].DefaultValue;
					}
					Result += this.WriteThermostatPropertyByMasterFunction(ref BigSrv3, Thermostat, IsDoubleThermo, MasterFunction, "ThermostatPID_SetpointProtectSummer", "ThermostatPID_B_SetpointProtectSummer",
													ValueToWrite, StartDelay + (Result * CommandInterval), CommandInterval);
				}
			}
            catch (Exception ex)
            {
                this._bigLogger?.LogException(ex);
            }
            return Result;
        }
        #endregion

        #region General query methods

        /// <summary>
        /// Runs the given SQL text and builds one BIGWorkstationGatewayDB per row through
        /// WorkstationGatewayData. Returns true only when the query yields at least one row. An
        /// empty result or an error returns false, with the out list empty or holding the rows read
        /// before the error. The out list is created before the query runs, so a caller never gets
        /// null back.
        /// </summary>
        public bool GetWorkstationGatewayByQuery(string Query, out List<BIGWorkstationGatewayDB> WorkstationsGateways)
        {
            bool Result = false;
			SqlConnection SqlConn = new SqlConnection();
			SqlConn.ConnectionString = this._connectionString;
			SqlCommand SqlCmd = new SqlCommand();
			SqlCmd.Connection = SqlConn;
			SqlCmd.CommandType = CommandType.Text;
			WorkstationsGateways = new List<BIGWorkstationGatewayDB>();
            SqlDataReader Reader = null;
            try
            {
				//DataBase connection open
				SqlConn.Open();
				SqlCmd.CommandText = Query;
				Reader = SqlCmd.ExecuteReader();
                //Load all rows
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        // Each Read call moves to the next row before WorkstationGatewayData maps
                        // it from the shared reader.
                        WorkstationsGateways.Add(WorkstationGatewayData(ref Reader));
                    }
                    Result = true;
                }
                else
                {
                    Result = false;
                }
                //Release resources
                Reader.Close();
                //Chiudo la connessione al Database
                SqlConn.Close();
            }
            catch (Exception ex)
            {
                if (this._bigLogger != null)
                {
                    // The failing query text is written into the log line together with the
                    // exception message.
                    this._bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, $"GetWorkstationGatewayByQuery QUERY='{Query}', exception: ", ex.Message);
                }
                // The list is not cleared here, so rows mapped before the error stay in it.
                Result = false;
            }
            finally
            {
                // Closes the reader and connection if an exception left them open; after a normal
                // run they are already closed and these checks do nothing.
                if(Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (SqlConn != null && SqlConn.State != ConnectionState.Closed)
                {
                    SqlConn.Close();
                }
            }
            return Result;
        }

        /// <summary>
        /// Looks up the gateway rows linked to a workstation by name through the WORKSTATIONS join.
        /// Single quotes in the name are doubled so they stay inside the SQL literal. A null name
        /// becomes an empty literal, since concatenating null gives an empty string. Only the ID
        /// column is selected, so WorkstationGatewayData receives rows with just that column.
        /// </summary>
        public bool GetWorkstationGatewayByWorkstationName(string WorkstationName, out List<BIGWorkstationGatewayDB> WorkstationsGateways)
        {
            return this.GetWorkstationGatewayByQuery(@"SELECT WORKSTATIONS_GATEWAYS.ID FROM WORKSTATIONS_GATEWAYS " +
                                                       @" INNER JOIN WORKSTATIONS ON WORKSTATIONS_GATEWAYS.ID_BIG_WORKSTATION = WORKSTATIONS.ID" +
                                                       @" WHERE WORKSTATIONS.BIG_WORKSTATION = '" + WorkstationName?.Replace("'", "''") + "'", out WorkstationsGateways);
        }

        /// <summary>
        /// Counts WORKSTATIONS rows with the given BIG_WORKSTATION name and returns true when the
        /// count is above zero. When IgnoreWorkstationID is positive, the row with that ID is left
        /// out, which lets an existing workstation keep its own name. An ID of 0 or less checks
        /// every row.
        /// </summary>
        public bool WorkstationNameAlreadyPresent(string WorkstationName, int IgnoreWorkstationID)
        {
            string Rows = "";
            if (IgnoreWorkstationID > 0)
            {
                Rows = this.GetScalarRequestValue("SELECT COUNT(ID) FROM WORKSTATIONS WHERE ID<>" + IgnoreWorkstationID.ToString() + " AND BIG_WORKSTATION='" + Conversion.StrToSQL(WorkstationName) + "';");
            }
            else
            {
                Rows = this.GetScalarRequestValue("SELECT COUNT(ID) FROM WORKSTATIONS WHERE BIG_WORKSTATION='" + Conversion.StrToSQL(WorkstationName) + "';");
            }
            // A null scalar converts to 0 and counts as not present, while text that is not a
            // number makes Convert.ToInt32 throw, because this method has no catch.
            return Convert.ToInt32(Rows) > 0;
        }
        #endregion
    }
}
