/*
 * Keeps the cleaning and minibar status of room and area environments in step with bus values and
 * daily schedules, and writes time, date, clock and plant-code values to a gateway. Bus values
 * reach RefreshCleaning and RefreshFrigobar, which map each value through the environment's
 * configured bus action, can veto the change by checking occupancy addresses, and then persist the
 * result. A 10-second timer acts at most once per clock minute: at the configured daily time it
 * marks environments dirty or minibar not OK, and can write the matching alarm value back to the
 * bus. Other timers re-arm themselves from SETTINGS or retry failed bus operations, and their main
 * work catches and logs exceptions instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using BIG.Shared.Classes;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIGServer3;
using PhoneNumbers;
using System.Data.SqlClient;
using Enum = BIG.Static.Enum;

namespace BIG.Calrara.Managers
{
	public partial class DalsaLix
	{
		private partial class GatewayUtility
		{
			/// <summary>
			/// Turns one bus value for an environment's cleaning address into a clean or dirty
			/// state. The environment's CleaningBusAction decides whether the value changes
			/// anything and in which direction. The occupancy option can then cancel the change.
			/// Only a change that survives both steps is logged and saved with SaveRoomState.
			/// </summary>
			private void RefreshCleaning(int IDEnvironment, string Value)
			{
				BIGEnvironmentDB environment = null;
				bool setVariable = false;
				bool isClean = false;

				try
				{
					// If the environment cannot be loaded, nothing is changed or logged.
					if (bigQuery.GetEnvironmentByID(IDEnvironment, out environment))
					{
                        // Values are compared as exact strings, so only "0" and "1" ever count;
                        // anything else, such as "2" or " 1", leaves setVariable false except
                        // under Both. Any action value not listed here also leaves the state
                        // untouched.
                        switch (environment.CleaningBusAction)
						{
							// Only "0" marks the room clean; a "1" is ignored under this action.
							case Enum.CleanBusAction.AlwaysClean01:
								if (Value == "0")
								{
									setVariable = true;
									isClean = true;
								}
								break;
							// Here only "1" matters, and it sets isClean to true just like "0"
							// does above; "0" is ignored.
							case Enum.CleanBusAction.AlwaysDirty0:
								if (Value == "1")
								{
									setVariable = true;
									isClean = true;
								}
								break;
							// Two-way action: "1" means dirty and "0" means clean.
							case Enum.CleanBusAction.AlarmDirty1ClearAfterTS:
								if (Value == "1") { setVariable = true; isClean = false; }
								else if (Value == "0") { setVariable = true; isClean = true; }
								break;
							// The inverse two-way action: "1" means clean and "0" means dirty.
							case Enum.CleanBusAction.AlarmClearDirty01:
								if (Value == "1") { setVariable = true; isClean = true; }
								else if (Value == "0") { setVariable = true; isClean = false; }
								break;
							// Any value at all, even an unexpected string, marks the environment
							// clean.
							case Enum.CleanBusAction.Both:
								setVariable = true;
								isClean = true;
								break;
							case Enum.CleanBusAction.None:
								break;
						}
						
						// Occupancy veto: with this option, the change found above is dropped when
						// any of the environment's interface-family addresses for the
						// HolderPID_AccessType2 property currently reads "0".
						if (environment.OptionCleaning == Enum.CleanOption.OnlyIfRoomIsNotOccupied)
						{
							List<BIGAddressDB> listOfDBAddresses = null;
							if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(IDEnvironment, "HolderPID_AccessType2", Enum.DeviceFamily.Interface, out listOfDBAddresses, true))
							{
								
								for (int i = 0; i < listOfDBAddresses.Count; i++)
								{
									Address address = bigSrv3.UserLoggedTree.Address2Address(listOfDBAddresses[i].InstanceGUID, listOfDBAddresses[i].Address);
									// An address missing from the live tree, or one with no value
									// assigned yet, does not block the change. The first "0" found
									// cancels it, and the loop stops there.
									if (address != null && address.ValueAssigned && address.Value.ToString() == "0")
									{
										setVariable = false;
										break;
									}
								}

							}
						}
						
						// The state is saved even when it matches the stored one, so a repeated
						// value is logged and saved again.
						if (setVariable)
						{
							if (isClean)
							{
                                bigLogger.Log(99, "ENVIRONMENT '" + environment.NRoom + " (" + environment.CustomDescription + ")' CLEAN STATUS SET CLEAR.");
                            }
							else
							{
                                bigLogger.Log(99, "ENVIRONMENT '" + environment.NRoom + " (" + environment.CustomDescription + ")' CLEAN STATUS SET DIRTY.");
                            }
							environment.IsClean = isClean;
                            environment.SaveRoomState("System");
                        }
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "RefreshCleaning", ex.Message);
				}
			}

			/// <summary>
			/// Mirrors RefreshCleaning for the minibar. The value is mapped through
			/// MinibarBusAction and is subject to the same HolderPID_AccessType2 occupancy veto
			/// when OptionMinibar requests it. A surviving result is written to IsMinibarOK and
			/// saved with SaveRoomState.
			/// </summary>
			private void RefreshFrigobar(int IDEnvironment, string Value)
			{
				BIGEnvironmentDB environment = null;
				bool setVariable = false;
				bool isMinibarOK = false;

				try
				{
                    if (bigQuery.GetEnvironmentByID(IDEnvironment, out environment))
					{
						// Same value table as the cleaning switch. For example, under
						// AlarmDataEqualValueThenDataNotEqualValueAfterTS a "1" sets the minibar
						// not OK and a "0" sets it OK. Under Both any value sets it OK.
						switch (environment.MinibarBusAction)
						{
							case Enum.CleanFrigobarBusAction.AlwaysDataEqualValue01:
								if (Value == "0")
								{
									setVariable = true;
									isMinibarOK = true;
								}
								break;
							case Enum.CleanFrigobarBusAction.AlwaysDataNotEqualValue0:
								if (Value == "1")
								{
									setVariable = true;
									isMinibarOK = true;
								}
								break;
							case Enum.CleanFrigobarBusAction.AlarmDataEqualValueThenDataNotEqualValueAfterTS:
								if (Value == "1") { setVariable = true; isMinibarOK = false; }
								else if (Value == "0") { setVariable = true; isMinibarOK = true; }
								break;
							case Enum.CleanFrigobarBusAction.AlarmDataNotEqualValueThenDataEqualValueAfterTS:
								if (Value == "1") { setVariable = true; isMinibarOK = true; }
								else if (Value == "0") { setVariable = true; isMinibarOK = false; }
								break;
							case Enum.CleanFrigobarBusAction.Both:
								setVariable = true;
								isMinibarOK = true;
								break;
							case Enum.CleanFrigobarBusAction.None:
								break;
						}

						// The same rule as the cleaning veto: any live "0" on an occupancy address
						// keeps the minibar state unchanged.
						if (environment.OptionMinibar == Enum.CleanFrigobarOption.OnlyIfRoomIsNotOccupied)
						{
							List<BIGAddressDB> listOfDBAddresses = null;

                            if (bigQuery.GetAddressByIDEnvironmentAndPropertyAndDeviceFamily(IDEnvironment, "HolderPID_AccessType2", Enum.DeviceFamily.Interface, out listOfDBAddresses, true))
							{
								for (int i = 0; i < listOfDBAddresses.Count; i++)
								{
									Address address = bigSrv3.UserLoggedTree.Address2Address(listOfDBAddresses[i].InstanceGUID, listOfDBAddresses[i].Address);
									if (address != null && address.ValueAssigned && address.Value.ToString() == "0")
									{
										setVariable = false;
										break;
									}
								}
							}
                        }

						if (setVariable)
						{
							if (isMinibarOK)
							{
                                bigLogger.Log(99, "ENVIRONMENT '" + environment.NRoom + " (" + environment.CustomDescription + ")' FRIGOBAR STATUS SET OK.");
							}
                            else
							{
                                bigLogger.Log(99, "ENVIRONMENT '" + environment.NRoom + " (" + environment.CustomDescription + ")' FRIGOBAR STATUS SET NOT OK.");
							}
							environment.IsMinibarOK = isMinibarOK;
                            environment.SaveRoomState("System");
                        }
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "RefreshFrigobar", ex.Message);
				}
			}

			/// <summary>
			/// Sends the current weekday and time to the address stored in the
			/// "&lt;instanceGUID&gt;_TimeAddress" setting. An empty setting means this gateway has
			/// no time address, and nothing is written or logged.
			/// </summary>
			private void WriteTimeOnBus(int Delay)
			{
				try
				{
					string address = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_TimeAddress", "VALUE", "", true);
					if (address != "")
					{
						// DayOfWeek.ToString gives the English enum name, so the payload looks
						// like "Monday " followed by the time as GetTimeWelbeRiaFormat renders it.
						string strDayOfWeek = System.DateTime.Now.DayOfWeek.ToString() + " ";
						string time = strDayOfWeek + BIG.Static.BIG.GetTimeWelbeRiaFormat(System.DateTime.Now);

						string addressToParse = address;
						string gatewayGUID = "";
						string addressWithoutGUID = "";
						bigLogger.Log(99, "DalsaLix - Writing time on gateway " + instanceGUID + ": " + time);
						// The stored address carries the gateway GUID. AddressSplit separates it
						// from the device address that bigSrv3.Write expects, and a failed split
						// is only logged.
						if (BIG.Static.BIG.AddressSplit(addressToParse, out gatewayGUID, out addressWithoutGUID))
						{
							long idMasterFunction;
							// A low-priority plain write with the caller's Delay. A false return
							// is logged as an error and is not retried here.
							if (!bigSrv3.Write(addressWithoutGUID, gatewayGUID, time, Delay, out idMasterFunction, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
							{
								bigLogger.Log(99, "DalsaLix - Updating time error on device " + address + "!");
							}
							else
							{
                                bigLogger.Log(99, "DalsaLix - Time updated on device " + address + "!");
                            }
						}
						else
						{
                            bigLogger.Log(99, "DalsaLix - Writing time on gateway " + instanceGUID + " error on AddressSplit.");
                        }
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "WriteTimeOnBus", ex.Message);
				}
			}

			/// <summary>
			/// Writes the plant code to the address in "&lt;instanceGUID&gt;_PlantCodeAddress". It
			/// does nothing when that setting is empty or when "&lt;instanceGUID&gt;_PlantCode" is
			/// missing, zero or negative, because the default is 0.
			/// </summary>
			private void WritePlantCodeOnBus(int Delay)
			{
				try
				{
					string path = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_PlantCodeAddress", "VALUE", "", true);
					if (path != "")
					{
						int plantCode = DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_PlantCode", "VALUE", 0, true);
						if (plantCode > 0)
						{
							string addressToParse = path;
							string gatewayGUID = "";
							string addressWithoutGUID = "";
							if (BIG.Static.BIG.AddressSplit(addressToParse, out gatewayGUID, out addressWithoutGUID))
							{
								// The address is looked up only to read its GatewayDataFormat. If
								// it is not in the tree, an empty format is passed to the hex
								// conversion.
								Address address = bigSrv3.UserLoggedTree.Address2Address(gatewayGUID, addressWithoutGUID);

								string gatewayFormat = "";
								if (address != null)
								{
									gatewayFormat = address.GatewayDataFormat;
								}

								// The hex encoding depends on the access manufacturer system
								// configured for this instance and on the gateway format. When not
								// runningAsBIG it is replaced by the plain decimal code, so plant
								// code 42 is written as "42".
								string valueToSend = AccessControl.GetHexStringForPlantCode(plantCode, bigQuery.GetAccessManufacturerSystemByInstanceGUID(instanceGUID), gatewayFormat);
								if (!runningAsBIG)
								{
									valueToSend = plantCode.ToString();
								}

                                bigLogger.Log(99, "DalsaLix - Writing plant code on gateway " + instanceGUID + ": " + plantCode.ToString() + " (value to write '" + valueToSend + "')");
								
								long idMasterFunction;
								if (!bigSrv3.Write(addressWithoutGUID, gatewayGUID, valueToSend, Delay, out idMasterFunction, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
								{
                                    bigLogger.Log(99, "DalsaLix - Updating plant code error on device " + path + "!");
								}
								else
								{
                                    bigLogger.Log(99, "DalsaLix - Plant code updated on device " + path + "!");
                                }
							}
							else
							{
                                bigLogger.Log(99, "DalsaLix - Writing plant code on gateway " + instanceGUID + " error on AddressSplit.");
                            }
						}
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "WritePlantCodeOnBus", ex.Message);
				}
			}


			/// <summary>
			/// Writes today's date, as formatted by GetDateWelbeRiaFormat, to the
			/// "&lt;instanceGUID&gt;_DateAddress" setting. The same skip-on-empty, split and write
			/// steps apply as for the time.
			/// </summary>
			private void WriteDateOnBus(int Delay)
			{
				try
				{
                    string address = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateAddress", "VALUE", "", true);
					if (address != "")
					{
						string date = BIG.Static.BIG.GetDateWelbeRiaFormat(System.DateTime.Now);
                        bigLogger.Log(99, "DalsaLix - Writing date on gateway " + instanceGUID + ": " + date);
						string addressToParse = address;
						string gatewayGUID = "";
						string addressWithoutGUID = "";
						if (BIG.Static.BIG.AddressSplit(addressToParse, out gatewayGUID, out addressWithoutGUID))
						{
							long idMasterFunction;
							if (!bigSrv3.Write(addressWithoutGUID, gatewayGUID, date, Delay, out idMasterFunction, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
							{
                                bigLogger.Log(99, "DalsaLix - Updating date error on device " + address + "!");
                            }
							else
							{
                                bigLogger.Log(99, "DalsaLix - Date updated on device " + address + "!");
                            }
						}
						else
						{
                            bigLogger.Log(99, "DalsaLix - Writing date on gateway " + instanceGUID + " error on AddressSplit.");
                        }
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "WriteDateOnBus", ex.Message);
				}
			}


			/// <summary>
			/// Writes date and time together to "&lt;instanceGUID&gt;_ClockAddress" as one value:
			/// the date, a "|", the weekday name, a space and the time.
			/// </summary>
			private void WriteClockOnBus(int Delay)
			{
				try
				{
                    string address = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_ClockAddress", "VALUE", "", true);
					if (address != "")
					{
						string strDayOfWeek = System.DateTime.Now.DayOfWeek.ToString() + " ";
						// DateTime.Now is read separately for the weekday, the date and the time
						// parts.
						string clock = BIG.Static.BIG.GetDateWelbeRiaFormat(System.DateTime.Now) + "|" + strDayOfWeek + BIG.Static.BIG.GetTimeWelbeRiaFormat(System.DateTime.Now);
                        bigLogger.Log(99, "DalsaLix - Writing clock on gateway " + instanceGUID + ": " + clock);
						string addressToParse = address;
						string gatewayGUID = "";
						string addressWithoutGUID = "";
						if (BIG.Static.BIG.AddressSplit(addressToParse, out gatewayGUID, out addressWithoutGUID))
						{
							long idMasterFunction;
							if (!bigSrv3.Write(addressWithoutGUID, gatewayGUID, clock, Delay, out idMasterFunction, "", "", "", false, Priority.prLow, WriteCase.wcWrite))
							{
                                bigLogger.Log(99, "DalsaLix - Updating clock error on device " + address + "!");
                            }
							else
							{
                                bigLogger.Log(99, "DalsaLix - Clock updated on device " + address + "!");
                            }
						}
						else
						{
                            bigLogger.Log(99, "DalsaLix - Writing clock on gateway " + instanceGUID + " error on AddressSplit.");
                        }
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "WriteClockOnBus", ex.Message);
				}
			}

			/// <summary>
			/// Fires when the access-control retry timer elapses. The timer is stopped first so it
			/// cannot fire again while this runs.
			/// </summary>
			private void timerAccessControlFailedBusOperation_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
			{
				try
				{
					this.timerAccessControlFailedBusOperation.Stop();

					// The pending operation is dropped only when the timer was running with the
					// response-wait interval in milliseconds and the attempt count has reached the
					// maximum. For example, a 5-second wait matches an Interval of 5000. In every
					// case SendAccessControlFailedOperationOnBus is called next, with the
					// operation cleared or still pending.
					if (timerAccessControlFailedBusOperation.Interval == ( WaitAccessControlFailedOperationResponse * 1000)
						&& accessControlFailedBusOperation != null
						&& accessControlFailedBusOperation.Attempts == MaxSendAccessControlFailedOperationAttempts)
					{
						accessControlFailedBusOperation.Delete("System");
						accessControlFailedBusOperation = null;
					}

					SendAccessControlFailedOperationOnBus();

				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "timerAccessControlFailedBusOperation_Elapsed", ex.Message);
				}
			}

			/// <summary>
			/// Same retry flow as the access-control timer, but for other failed bus operations.
			/// Before an exhausted operation is deleted, it may also release the master function it
			/// belonged to.
			/// </summary>
			private void timerOtherFailedBusOperation_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
			{
				try
				{
					this.timerOtherFailedBusOperation.Stop();

					if (timerOtherFailedBusOperation.Interval == (WaitOtherFailedOperationResponse * 1000)
						&& otherFailedBusOperation != null
						&& otherFailedBusOperation.Attempts == MaxSendOtherFailedOperationAttempts)
					{

						// An IDMasterFunction of zero or less means no master function is tied to
						// the operation, so only the row is deleted.
						if (otherFailedBusOperation.IDMasterFunction > 0)
						{
							long idMasterFunction;

							// Counts other KIND=0 rows that share this master function and
							// RequestGUID. The ID<> condition keeps the row being discarded out of
							// the count.
							int mastersInProgressWithSameGUID = Convert.ToInt32(bigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM FAILED_BUS_OPERATION WHERE ID<>" + otherFailedBusOperation.ID.ToString() + " AND ID_MasterFunction=" + otherFailedBusOperation.IDMasterFunction.ToString() + " AND KIND=0 AND RequestGUID='" + EscapeSqlValue(otherFailedBusOperation.RequestGUID) + "';"));
							// Only the last pending operation of a request clears Running. It then
							// publishes "<id>|0" on the reserved variable so the change is visible
							// outside the database.
							if(mastersInProgressWithSameGUID == 0)
							{
								bigQuery.ExecuteNonQueryRequest("UPDATE MASTER_FUNCTIONS SET Running=0 WHERE ID=" + otherFailedBusOperation.IDMasterFunction, 30);
								bigSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_WCS_MASTERFUNCTION_RUNNING", otherFailedBusOperation.IDMasterFunction.ToString() + "|0", 0, "STRING", out idMasterFunction, Priority.prLow, "");
							}
						}
						
						otherFailedBusOperation.Delete("System");
						otherFailedBusOperation = null;
					}

					SendOtherFailedOperationOnBus();

				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "timerOtherFailedBusOperation_Elapsed", ex.Message);
				}
			}

			/// <summary>
			/// One-shot timer: it clears the ExecutingAccessControlOptimization flag and then
			/// retries sending pending access-control operations.
			/// </summary>
			private void timerOptimizationAlreadyRunning_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
			{
				try
				{
					this.timerOptimizationAlreadyRunning.Stop();

					ExecutingAccessControlOptimization = false;

					SendAccessControlFailedOperationOnBus();

				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "timerOptimizationAlreadyRunning_Elapsed", ex.Message);
				}
			}

			/// <summary>
			/// Periodic date/time push. The send runs only while
			/// "&lt;instanceGUID&gt;_DateTimeUpdate" is true. The finally block re-arms the timer
			/// even after an exception, so a failed send does not stop later ones.
			/// </summary>
			private void timerDateTime_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
			{
				try
				{
					this.timerDateTime.Stop();
					bool dateTimeUpdate = DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateTimeUpdate", "VALUE", false, true);
					if (dateTimeUpdate)
					{
						bigLogger.Log(99, instanceGUID + " - timerMasterDateTime_Elapsed: SendDateTimeOnBus");
						SendDateTimePlantCodeOnBus();
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "timerMasterDateTime_Elapsed", ex.Message);
				}
				finally
				{
					// The frequency setting is in seconds and defaults to 3600. A stored 900 gives
					// a 900000 ms interval, so a push every 15 minutes.
					double interval = 1000.0 * DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", 3600, true);
					// A stored 0 would give a zero interval. It is replaced by one hour, and
					// "3600" is written back so the setting holds a usable value next time.
					if (interval == 0.0)
					{
						interval = 3600000.0;
                        DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", "3600");
                    }
					this.timerDateTime.Interval = interval;
					this.timerDateTime.Start();
				}
			}

			/// <summary>
			/// Runs every 10 seconds, but the work below runs at most once per clock minute. It
			/// checks the daily cleaning schedule and then the daily minibar schedule against the
			/// current hour and minute.
			/// </summary>
			private void timerCleanMiniBar_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
			{
				long idMasterFunction = 0;
				try
				{
					// Only the minute number is compared, so with a 10-second tick each minute
					// passes this check once. The finally block restarts the timer whether the
					// check passed or not.
					if (lastMinuteCleanMiniBar != DateTime.Now.Minute)
					{
						// Stopped while the environments are processed so a slow pass does not
						// overlap the next tick.
						this.timerCleanMiniBar.Stop();

						string hourAndMinute;

                        // The daily cleaning reset runs only when CleanDaily is true. CleanTime is
                        // read as "H:MM" and defaults to "0:00".
                        if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanDaily", "VALUE", false, true))
						{
                            hourAndMinute = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanTime", "VALUE", "0:00", true);
							int hourCleanDaily = -1;
							// int.TryParse sets the result to 0 when parsing fails, so a part that
							// is not numeric behaves as 0. For example, "7:30" gives hour 7 and
							// minute 30, and matches at 07:30. A value with no ':' makes Substring
							// throw, and the catch logs it without updating
							// lastMinuteCleanMiniBar.
							int.TryParse(hourAndMinute.Substring(0, hourAndMinute.IndexOf(':')), out hourCleanDaily);
							int minutesCleanDaily = -1;
							int.TryParse(hourAndMinute.Substring(hourAndMinute.IndexOf(':') + 1), out minutesCleanDaily);

							if (hourCleanDaily == System.DateTime.Now.Hour)
							{
								if (minutesCleanDaily == System.DateTime.Now.Minute)
								{
									// CleanActivation picks which environments are reset, with 1
									// as the default. A value other than Daily or
									// DailyCustomerActive leaves the list unloaded, so nothing
									// happens.
									Enum.CleanFrigobarKind activation = (Enum.CleanFrigobarKind)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanActivation", "VALUE", 1, true);

									List<BIGEnvironmentDB> listOfClean = null;
									bool gettedListOfClean = false;
									if (activation == Enum.CleanFrigobarKind.Daily)
									{
										// Daily: every room and area of this instance.
										gettedListOfClean = bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + ")", out listOfClean);
									}
									else if (activation == Enum.CleanFrigobarKind.DailyCustomerActive)
									{
										// Rooms with a CheckedIn customer record plus every area
										// of this instance. UNION drops duplicate rows, so a room
										// with several checked-in records appears once. The ORDER
										// BY left-pads N_ROOM with zeros to four characters, so
										// room "7" sorts as "0007" before "0105".
										string query = "SELECT * FROM (SELECT ENVIRONMENT.* FROM ENVIRONMENT_CUSTOMERS INNER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE (ENVIRONMENT.INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + ") AND (ENVIRONMENT_CUSTOMERS.STATE='" + Static.EnumToString.ReservationStateAsString(Enum.ReservationState.CheckedIn) + "') UNION SELECT * FROM Environment WHERE INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + ") AS T1 ORDER BY LEFT('0000', CASE WHEN LEN(N_ROOM) < 4 THEN 4-LEN(N_ROOM) ELSE 0 END)+N_ROOM;";
										gettedListOfClean = bigQuery.GetEnvironmentsByQuery(query, out listOfClean);
									}

									if ( gettedListOfClean)
									{
										for (int i = 0; i < listOfClean.Count; i++)
										{
											// Each selected environment is marked dirty and saved
											// unconditionally; occupancy is not checked on this
											// path.
											bigLogger.Log(99, "ENVIRONMENT '" + listOfClean[i].NRoom + " (" + listOfClean[i].CustomDescription + ")' CLEAN STATUS SET DIRTY.");
											listOfClean[i].IsClean = false;
                                            listOfClean[i].SaveChanges("System");

											// CleanBus is read again for every environment and
											// controls only the bus write, not the status change
											// above.
											if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CleanBus", "VALUE", false, true))
											{
                                                
												// Only the two alarm actions get a write. The value
												// written is the one RefreshCleaning reads as dirty
												// for that action: "1" under AlarmDirty1ClearAfterTS
												// and "0" under AlarmClearDirty01.
												if (listOfClean[i].CleaningBusAction == Enum.CleanBusAction.AlarmDirty1ClearAfterTS || listOfClean[i].CleaningBusAction == Enum.CleanBusAction.AlarmClearDirty01)
												{
													Address address = bigSrv3.UserLoggedTree.Address2Address(listOfClean[i].InstanceGUIDCleaning, listOfClean[i].AddressCleaning);
													if (address != null)
													{
														if (Enum.CleanBusAction.AlarmDirty1ClearAfterTS == listOfClean[i].CleaningBusAction)
														{
															address.Write("1", 0, out idMasterFunction, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
														}
														else if (Enum.CleanBusAction.AlarmClearDirty01 == listOfClean[i].CleaningBusAction)
														{
															address.Write("0", 0, out idMasterFunction, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
														}
													}
												}
											}
										}
									}
								}
							}
						}

                        // The same schedule logic, driven by FrigoDaily, FrigoTime and
                        // FrigoActivation. Selected environments are set to minibar not OK.
                        if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoDaily", "VALUE", false, true))
						{
                            hourAndMinute = DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoTime", "VALUE", "0:00", true);
							int hourFrigoDaily = -1;
							int.TryParse(hourAndMinute.Substring(0, hourAndMinute.IndexOf(':')), out hourFrigoDaily);
							int minutesFrigoDaily = -1;
							int.TryParse(hourAndMinute.Substring(hourAndMinute.IndexOf(':') + 1), out minutesFrigoDaily);

							if (hourFrigoDaily == System.DateTime.Now.Hour)
							{
								if (minutesFrigoDaily == System.DateTime.Now.Minute)
								{
                                    Enum.CleanFrigobarKind activation = (Enum.CleanFrigobarKind)DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoActivation", "VALUE", 1, true);

									List<BIGEnvironmentDB> listOfFrigoSet = null;
									bool gettedListOfFrigoSet = false;
									if (activation == Enum.CleanFrigobarKind.Daily)
									{
										gettedListOfFrigoSet = bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + ")", out listOfFrigoSet);
									}
									else if (activation == Enum.CleanFrigobarKind.DailyCustomerActive)
									{
										string query = "SELECT * FROM (SELECT ENVIRONMENT.* FROM ENVIRONMENT_CUSTOMERS INNER JOIN ENVIRONMENT ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT = ENVIRONMENT.ID WHERE (ENVIRONMENT.INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND ENVIRONMENT.TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + ") AND (ENVIRONMENT_CUSTOMERS.STATE='" + Static.EnumToString.ReservationStateAsString(Enum.ReservationState.CheckedIn) + "') UNION SELECT * FROM Environment WHERE INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + ") AS T1 ORDER BY LEFT('0000', CASE WHEN LEN(N_ROOM) < 4 THEN 4-LEN(N_ROOM) ELSE 0 END)+N_ROOM;";
										gettedListOfFrigoSet = bigQuery.GetEnvironmentsByQuery(query, out listOfFrigoSet);
									}

									if (gettedListOfFrigoSet)
									{
										for (int i = 0; i < listOfFrigoSet.Count; i++)
										{
											bigLogger.Log(99, "ENVIRONMENT '" + listOfFrigoSet[i].NRoom + " (" + listOfFrigoSet[i].CustomDescription + ")' FRIGOBAR STATUS SET NOT OK.");
											listOfFrigoSet[i].IsMinibarOK = false;
                                            listOfFrigoSet[i].SaveChanges("System");

                                            if (DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "FrigoBus", "VALUE", false, true))
											{
                                                
												// As with cleaning, the value written is the one
												// RefreshFrigobar maps to not OK for that action:
												// "1" for the first alarm action and "0" for the
												// second.
												if (listOfFrigoSet[i].MinibarBusAction == Enum.CleanFrigobarBusAction.AlarmDataEqualValueThenDataNotEqualValueAfterTS || listOfFrigoSet[i].MinibarBusAction == Enum.CleanFrigobarBusAction.AlarmDataNotEqualValueThenDataEqualValueAfterTS)
												{
													Address address = bigSrv3.UserLoggedTree.Address2Address(listOfFrigoSet[i].InstanceGUIDMinibar, listOfFrigoSet[i].AddressMinibar);
													if (address != null)
													{
														if (Enum.CleanFrigobarBusAction.AlarmDataEqualValueThenDataNotEqualValueAfterTS == listOfFrigoSet[i].MinibarBusAction)
														{
															address.Write("1", 0, out idMasterFunction, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
														}
														else if (Enum.CleanFrigobarBusAction.AlarmDataNotEqualValueThenDataEqualValueAfterTS == listOfFrigoSet[i].MinibarBusAction)
														{
															address.Write("0", 0, out idMasterFunction, false, "", "", "", true, Priority.prLow, WriteCase.wcWrite);
														}
													}
												}
											}
										}
									}
								}
							}
						}

						// Recorded only after both schedules were checked, which blocks a second
						// pass within the same minute.
						this.lastMinuteCleanMiniBar = System.DateTime.Now.Minute;
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "timerCleanMiniBar_Elapsed", ex.Message);
				}
				finally
				{
					this.timerCleanMiniBar.Start();
				}
			}

			/// <summary>
			/// Re-reads the update frequency and restarts timerDateTime with it, so a changed
			/// frequency takes effect now instead of after the current interval. It uses the same
			/// zero-to-one-hour fallback as the elapsed handler.
			/// </summary>
			public void RefreshSendDateTimeOnBusTimer()
			{
				try
				{
					this.timerDateTime.Stop();
					double interval = 1000.0 * DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", 3600, true);
					if (interval == 0.0)
					{
						interval = 3600000.0;
                        DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", instanceGUID + "_DateTimeUpdateFreq", "VALUE", "3600");
                    }
					this.timerDateTime.Interval = interval;
					this.timerDateTime.Start();
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "RefreshSendDateTimeOnBusTimer", ex.Message);
				}
			}


			/// <summary>
			/// Rebuilds cleaningFrigobarAddresses from every room and area of this instance. Each
			/// environment adds a cleaning entry, a minibar entry, both or neither. The schedule
			/// timer is stopped during the rebuild, and it is created on first use and restarted in
			/// the finally block.
			/// </summary>
			public void LoadCleaningFrigobarAddresses()
			{
				List<BIGEnvironmentDB> listOfEnvironments = null;
				try
				{
					if (timerCleanMiniBar != null)
					{
						timerCleanMiniBar.Stop();
					}
					if (cleaningFrigobarAddresses != null)
					{
						cleaningFrigobarAddresses.Clear();
						cleaningFrigobarAddresses = null;
					}

					// The list is replaced before the query, so a failed query leaves it empty
					// rather than holding stale entries.
					cleaningFrigobarAddresses = new List<CleanFrigobarAddress>();

					if (bigQuery.GetEnvironmentsByWhereClause("INSTANCEGUID='" + EscapeSqlValue(instanceGUID) + "' AND (TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)Enum.EnvironmentType.Area).ToString() + ")", out listOfEnvironments))
					{
						for (int i = 0; i < listOfEnvironments.Count; i++)
						{
							// An entry needs both a non-empty address and an action other than
							// None; an address with action None is not listed.
							if (listOfEnvironments[i].AddressCleaning != "" && listOfEnvironments[i].CleaningBusAction != Enum.CleanBusAction.None)
							{
                                cleaningFrigobarAddresses.Add(new CleanFrigobarAddress(listOfEnvironments[i].AddressCleaning, listOfEnvironments[i].ID, CleanFrigobarKind.Cleaning));
							}

							if (listOfEnvironments[i].AddressMinibar != "" && listOfEnvironments[i].MinibarBusAction != Enum.CleanFrigobarBusAction.None)
							{
                                cleaningFrigobarAddresses.Add(new CleanFrigobarAddress(listOfEnvironments[i].AddressMinibar, listOfEnvironments[i].ID, CleanFrigobarKind.Frigobar));
							}
						}

						listOfEnvironments.Clear();
					}

                    listOfEnvironments = null;

				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "LoadCleaningFrigobarAddresses", ex.Message);
				}
				finally
				{
					// The first call creates the timer with a 10-second interval and attaches the
					// handler once. Later calls only restart it, so the handler is never attached
					// twice.
					if (this.timerCleanMiniBar == null)
					{
                        this.timerCleanMiniBar = new System.Timers.Timer();
                        this.timerCleanMiniBar.Interval = 10000;
                        this.timerCleanMiniBar.Elapsed += new System.Timers.ElapsedEventHandler(this.timerCleanMiniBar_Elapsed);
					}
                    this.timerCleanMiniBar.Start();
				}
			}

			/// <summary>
			/// Makes a value usable inside a single-quoted SQL literal by doubling every quote, so
			/// "a'b" becomes "a''b". A null value becomes an empty string.
			/// </summary>
			private static string EscapeSqlValue(string Value)
			{
				return Value == null ? "" : Value.Replace("'", "''");
			}

			/// <summary>
			/// Stores the shared logger, query, server and instance references used by every method
			/// here. It creates the three retry timers stopped, with handlers attached and no
			/// interval set here. It then loads the cleaning and minibar addresses, which also
			/// starts the schedule timer. Exceptions are logged instead of thrown, so a partly
			/// built instance can be returned.
			/// </summary>
			public GatewayUtility(bool RunningAsBIG, string InstanceGUID, ref Logger BigLogger, ref BIGQuery BigQuery, ref BIGServer BIGServer3)
			{
				try
				{
					runningAsBIG = RunningAsBIG;
					instanceGUID = InstanceGUID;
					bigLogger = BigLogger;
					bigQuery = BigQuery;
					bigSrv3 = BIGServer3;

					bigLogger.Log(99, "DalsaLix.GatewayTimer - Create new instance for instanceGUID " + instanceGUID);

					this.timerAccessControlFailedBusOperation = new System.Timers.Timer();
					this.timerAccessControlFailedBusOperation.Elapsed += new System.Timers.ElapsedEventHandler(this.timerAccessControlFailedBusOperation_Elapsed);
					this.timerAccessControlFailedBusOperation.Stop();

					this.timerOtherFailedBusOperation = new System.Timers.Timer();
					this.timerOtherFailedBusOperation.Elapsed += new System.Timers.ElapsedEventHandler(this.timerOtherFailedBusOperation_Elapsed);
					this.timerOtherFailedBusOperation.Stop();

					this.timerOptimizationAlreadyRunning = new System.Timers.Timer();
					this.timerOptimizationAlreadyRunning.Elapsed += new System.Timers.ElapsedEventHandler(this.timerOptimizationAlreadyRunning_Elapsed);
					this.timerOptimizationAlreadyRunning.Stop();

					// Called last because it needs bigQuery, instanceGUID and bigLogger, which are
					// assigned above.
					LoadCleaningFrigobarAddresses();
				}
				catch (Exception ex)
				{
					bigLogger.Log(99, this.GetType().Name, "Constructor", ex.Message);
				}
			}
		}
	}
}
