/*
 * Decides and records the outcome of a card read on a device that is tied to custom environments
 * as well as one ordinary environment. A card number is checked against card state, expiration and
 * each custom environment's card relation and time slot. The per-environment results are folded
 * into one result code. The code then triggers the matching scenarios and command strings and
 * writes access-history entries. Environment-device relations are cached in the shared list
 * multipleAccessControl_EnvDeviceList, which grows as lookups hit the database. The boolean result
 * reflects the last history registration, or false if anything throws.
 */
namespace BIG.Calrara.Managers
{
	public partial class CyriDor
	{
		/// <summary>
		/// Returns true unless an exception occurs or the last RegisterAccessHistory call reports
		/// failure; when no history is written (no environments, not exactly one real environment,
		/// or no custom environments) it stays true.
		/// </summary>
		private bool MultipleAccessDeviceMaintenance(BIG.Database.Classes.BIGDeviceDB CurrentDevice, ulong CardNumber, int EventOccurred, int AccessResult, System.DateTime AccessTimeStamp)
		{
			// Filled by reference from the device's environment lookup; both the real and custom
			// subsets are filtered out of it.
			System.Collections.Generic.List<BIG.Database.Classes.BIGEnvironmentDB> EnvList = null;
			string guidCode = null;
			string guidAddress;
			// Each customerStaff variable is handed by reference to a different
			// RegisterAccessHistory call, so the calls do not share that output.
			BIG.Database.Classes.BIGCustomerStaffDB customerStaff3 = null;
			BIG.Database.Classes.BIGCustomerStaffDB customerStaff1 = null;
			BIG.Database.Classes.BIGCardEnvironmentDB cardEnv = null;
			BIG.Database.Classes.BIGTimeSlotDB timeSlot = null;
			BIG.Database.Classes.BIGCustomerStaffDB customerStaff2 = null;
			BIG.Database.Classes.BIGCustomerStaffDB customerStaff = null;
			BIG.Database.Classes.BIGCustomerStaffDB cardCustomerStaff = null;
			// Overwritten by every history registration, so a failure in an early per-environment
			// call is hidden if a later call succeeds.
			bool success = true;

			try
			{
				BIG.Database.Classes.BIGCardDB card = null;

				bigLogger.Log(0x63, "CyriDor - MultipleAccessDeviceMaintenance enter...");

				// If the lookup fails only a log line is written, and the method moves on to
				// clearing EnvList.
				if(bigQuery.GetEnvironmentsByIDDevice(CurrentDevice.ID, ref EnvList))
				{
					System.Collections.Generic.List<BIG.Database.Classes.BIGEnvironmentDB> realEnvs, customEnvs;

					// Real environments are every type other than ENVIROMENT_CUSTOM; exactly one
					// is required for any further processing.
					realEnvs = EnvList.FindAll(delegate (BIG.Database.Classes.BIGEnvironmentDB env)
					{
						return (env.TypeEnvironment != BIG.Static.Enum.EnvironmentType.ENVIROMENT_CUSTOM);
					});

					if(realEnvs.Count == 1)
					{
						guidAddress = "";
						// The notification code and address are fetched once here and reused by
						// every history call below.
						BIG.Calrara.BIGPMSInterface.Static.AccessControl.GetNotificationInstanceGUIDAddress(CurrentDevice, ref guidCode, ref guidAddress);
						// An EL or APARTMENTS environment with an incoming AccessResult of 0 is
						// recorded as is, with environment id -1, and no custom evaluation runs;
						// any other type or result falls through to the custom-environment logic.
						if(((realEnvs[0].TypeEnvironment == BIG.Static.Enum.EnvironmentType.ENVIROMENT_EL) || (realEnvs[0].TypeEnvironment == BIG.Static.Enum.EnvironmentType.ENVIROMENT_APARTMENTS)) && (AccessResult == 0))
						{
							success = BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1, ""), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, AccessResult, EventOccurred, AccessTimeStamp, guidCode, guidAddress, ref card, ref customerStaff3, cryptCustomerStaffData, CurrentDevice.EntranceExit, true, "", BIG.Static.Enum.CardKind.CardKind_Key, -1);
						}
						else
						{
							customEnvs = EnvList.FindAll(delegate (BIG.Database.Classes.BIGEnvironmentDB env)
							{
								return (env.TypeEnvironment == BIG.Static.Enum.EnvironmentType.ENVIROMENT_CUSTOM);
							});
									
							// With no custom environments nothing is evaluated or registered
							// beyond this log branch.
							if(customEnvs.Count > 0)
							{
								bool sendResultBack;
								int updatedGrantOrDeniedAccess;
								
								// Outcomes that settle the result for the whole device set this
								// true, so device-level scenarios and commands run later; the
								// mixed allow/deny outcome leaves it false because it runs
								// per-environment actions instead.
								sendResultBack = false;
								
								// Starts as the incoming result; the default expiration case keeps
								// this value unchanged.
								updatedGrantOrDeniedAccess = AccessResult;
								
								#region _Check access and calculate environments allowed/refused_
								// Codes chosen below: 0 for unknown card or all environments
								// denied, 204 for stolen or lost, 200 for expired, 201 for not yet
								// valid, invalid, unwritten or other states, and 40 or 60 when at
								// least one environment grants access.
								if(bigQuery.GetCardByCardNumberWithoutManufacturer(CardNumber, ref card))
								{
									if(card.IsValid)
									{
										// Stolen or lost is tested before CARD_OK, so such cards
										// never reach the environment checks.
										if((card.State == BIG.Static.Enum.CardState.CARD_STOLEN) || (card.State == BIG.Static.Enum.CardState.CARD_LOST))
										{
											bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " State=" + card.State.ToString() + "! Access denied.");
											updatedGrantOrDeniedAccess = 204;
								
											sendResultBack = true;
										}
										else if(card.State == BIG.Static.Enum.CardState.CARD_OK)
										{
											// A card in CARD_OK state still needs BusWritten set;
											// otherwise it is denied with 201.
											if(card.BusWritten)
											{
												switch(card.ExpirationState)
												{
												case BIG.Static.Enum.CardExpirationState.ENABLED:
													System.Collections.Generic.List<int> customEnvsIndexAllowed, customEnvsIndexDenied;
													
													customEnvsIndexAllowed = new System.Collections.Generic.List<int>();
													customEnvsIndexDenied = new System.Collections.Generic.List<int>();
													
													// Every custom environment lands in exactly one of
													// the two index lists, so allowed plus denied always
													// equals customEnvs.Count.
													for(int indexEnv = 0; indexEnv < customEnvs.Count; indexEnv++)
													{
														bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: searching for card " + card.ID + " and environment " + customEnvs[indexEnv].ID);
														
														if(bigQuery.GetCardEnvironmentByCardIDAndEnvironmentID(card.ID, customEnvs[indexEnv].ID, ref cardEnv))
														{
															if(cardEnv.IsValid)
															{
																// A missing relation, an invalid relation or a
																// locked relation each put the environment on the
																// denied list.
																if(!cardEnv.Locked)
																{
																	//has to be checked the timeslot (if exists)
																	if(cardEnv.IDTimeSlot > 1)
																	{
																		// Only time slot ids above 1 are looked up; ids 0
																		// and 1 mean no time restriction and allow access at
																		// once.
																		if(bigQuery.GetTimeSlotByID(cardEnv.IDTimeSlot, ref timeSlot))
																		{
																			// Called before CurrentState is read, with its
																			// return value ignored; only an IS_ON state allows
																			// access.
																			timeSlot.IsCurrentStateChanged();
																			if(timeSlot.CurrentState == BIG.Static.Enum.TimeSlotState.IS_ON)
																			{
																				bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: timeslot ID=" + cardEnv.IDTimeSlot + " access allowed!");

																				customEnvsIndexAllowed.Add(indexEnv);
																			}
																			else
																			{
																				bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: timeslot ID=" + cardEnv.IDTimeSlot + " access denied!");

																				customEnvsIndexDenied.Add(indexEnv);
																			}
																		}
																		else
																		{
																			// A time slot id that cannot be loaded denies that
																			// environment rather than allowing it.
																			bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: unable to find timeslot ID=" + cardEnv.IDTimeSlot + ". Access denied!");

																			customEnvsIndexDenied.Add(indexEnv);
																		}
																	}
																	else
																	{
																		bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: timeslot ID<2. Access allowed!");

																		customEnvsIndexAllowed.Add(indexEnv);
																	}
																}
																else
																{
																	customEnvsIndexDenied.Add(indexEnv);
																}
															}
															else
															{
																customEnvsIndexDenied.Add(indexEnv);
															}
														}
														else
														{
															customEnvsIndexDenied.Add(indexEnv);
														}
													}

													// Because the lists partition the environments, this
													// means every environment was denied; e.g. 3 custom
													// environments with 0 allowed and 3 denied gives
													// result 0.
													if((customEnvsIndexAllowed.Count == 0) && (customEnvsIndexDenied.Count == customEnvs.Count))
													{
														bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " access denied to all custom envs!");
								
														updatedGrantOrDeniedAccess = 0;
														sendResultBack = true;
													}
													else if((customEnvsIndexDenied.Count == 0) && (customEnvsIndexAllowed.Count == customEnvs.Count))
													{
														bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " access allowed to all custom envs!");
														
														if(CurrentDevice.DeviceFamily == BIG.Static.Enum.DeviceFamily.DEVFAMILY_RW)
														{
															updatedGrantOrDeniedAccess = 60;
														}
														else
														{
															updatedGrantOrDeniedAccess = 40;
														}
														
														// One history entry per allowed environment, tagged
														// with that environment's id, on top of the
														// device-level entry written after the region.
														for(int i = 0; i < customEnvsIndexAllowed.Count; i++)
														{
															BIG.Database.Classes.BIGEnvironmentDeviceDB envDev;
															
															envDev = null;
															
															int index;
															
															// The cache is searched by environment and device id
															// first; on a miss the relation is read from the
															// database and appended, so later reads for the same
															// pair skip the query.
															index = multipleAccessControl_EnvDeviceList.FindIndex(delegate (BIG.Database.Classes.BIGEnvironmentDeviceDB envDevCurrent)
															{
																return ((envDevCurrent.IDEnvironment == customEnvs[customEnvsIndexAllowed[i]].ID) && (envDevCurrent.IDDevice == CurrentDevice.ID));
															});
															
															if(index > -1)
															{
																envDev = multipleAccessControl_EnvDeviceList[index];
															}
															else
															{
																if(bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexAllowed[i]].ID, CurrentDevice.ID, ref envDev))
																{
																	multipleAccessControl_EnvDeviceList.Add(envDev);
																}
																else
																{
																	// A missing relation is only logged; the history
																	// entry for that environment is still written.
																	bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexAllowed[i]].ID + ", DeviceID=" + CurrentDevice.ID + ").");
																}
															}
								
															success = BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1, ""), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, updatedGrantOrDeniedAccess, EventOccurred, AccessTimeStamp, guidCode, guidAddress, ref card, ref customerStaff2, cryptCustomerStaffData, CurrentDevice.EntranceExit, true, "", BIG.Static.Enum.CardKind.CardKind_Key, customEnvs[customEnvsIndexAllowed[i]].ID);
														}
							
														sendResultBack = true;
													}
													else
													{
														// Mixed case, e.g. 2 allowed and 1 denied out of 3:
														// access is granted with 40 or 60, but each
														// environment's own invalid or valid actions run
														// instead of the device's.
														sendResultBack = false;
														
														bigQuery.GetCustomerStaffByID(card.IDCustomer, ref cardCustomerStaff, true);
														
														if(CurrentDevice.DeviceFamily == BIG.Static.Enum.DeviceFamily.DEVFAMILY_RW)
														{
															updatedGrantOrDeniedAccess = 60;
														}
														else
														{
															updatedGrantOrDeniedAccess = 40;
														}
														
														int command;
														
														// One counter is passed by reference to every
														// ExecCommands call in both loops below, starting
														// from 0.
														command = 0;
														
														for(int i = 0; i < customEnvsIndexDenied.Count; i++)
														{
															BIG.Database.Classes.BIGEnvironmentDeviceDB envDev;
															
															envDev = null;
															
															int index;
															
															index = multipleAccessControl_EnvDeviceList.FindIndex(delegate (BIG.Database.Classes.BIGEnvironmentDeviceDB envDevCurrent)
															{
																return ((envDevCurrent.IDEnvironment == customEnvs[customEnvsIndexDenied[i]].ID) && (envDevCurrent.IDDevice == CurrentDevice.ID));
															});
															
															if(index > -1)
															{
																envDev = multipleAccessControl_EnvDeviceList[index];
															}
															else
															{
																if(bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexDenied[i]].ID, CurrentDevice.ID, ref envDev))
																{
																	multipleAccessControl_EnvDeviceList.Add(envDev);
																}
																else
																{
																	bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexDenied[i]].ID + ", DeviceID=" + CurrentDevice.ID + ").");
																}
															}
															
															// Actions run only when the relation was found; a
															// scenario also needs a positive id and a subscriber
															// on ScenarioExecutionRequest.
															if(envDev != null)
															{
																if((envDev.InvalidAccessIDScenario > 0) && (ScenarioExecutionRequest != null))
																{
																	ScenarioExecutionRequest(envDev.InvalidAccessIDScenario, bigSrv3.GUID());
																}
																
																if(envDev.InvalidAccessCommands.Trim().Length > 0)
																{
																	ExecCommands(envDev.InvalidAccessCommands, ref command);
																}
															}
														}
														
														// Allowed environments get their valid-access
														// actions and a history entry each, after all denied
														// environments have had their invalid-access
														// actions.
														for(int i = 0; i < customEnvsIndexAllowed.Count; i++)
														{
															BIG.Database.Classes.BIGEnvironmentDeviceDB envDev;
															
															envDev = null;
															
															int index;
															
															index = multipleAccessControl_EnvDeviceList.FindIndex(delegate (BIG.Database.Classes.BIGEnvironmentDeviceDB envDevCurrent)
															{
																return ((envDevCurrent.IDEnvironment == customEnvs[customEnvsIndexAllowed[i]].ID) && (envDevCurrent.IDDevice == CurrentDevice.ID));
															});
															
															if(index > -1)
															{
																envDev = multipleAccessControl_EnvDeviceList[index];
															}
															else
															{
																if(bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(customEnvs[customEnvsIndexAllowed[i]].ID, CurrentDevice.ID, ref envDev))
																{
																	multipleAccessControl_EnvDeviceList.Add(envDev);
																}
																else
																{
																	bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: unable to find EnvironmentDevice relation (EnvironmentID=" + customEnvs[customEnvsIndexAllowed[i]].ID + ", DeviceID=" + CurrentDevice.ID + ").");
																}
															}
															
															if(envDev != null)
															{
																if((envDev.ValidAccessIDScenario > 0) && (ScenarioExecutionRequest != null))
																{
																	ScenarioExecutionRequest(envDev.ValidAccessIDScenario, bigSrv3.GUID());
																}
																
																if(envDev.ValidAccessCommands.Trim().Length > 0)
																{
																	ExecCommands(envDev.ValidAccessCommands, ref command);
																}
															}
								
															success = BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1, ""), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, updatedGrantOrDeniedAccess, EventOccurred, AccessTimeStamp, guidCode, guidAddress, ref card, ref customerStaff1, cryptCustomerStaffData, CurrentDevice.EntranceExit, true, "", BIG.Static.Enum.CardKind.CardKind_Key, customEnvs[customEnvsIndexAllowed[i]].ID);
														}
													}
													break;
												case BIG.Static.Enum.CardExpirationState.DEADLINE_EXPIRED:
													// Expired cards are denied with 200 and handled by
													// the device-level invalid actions below.
													bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " expired (ExpirationDate=" + card.ExpirationState.ToString() + ")! Access denied.");
						
													updatedGrantOrDeniedAccess = 200;
													
													sendResultBack = true;
													break;
												case BIG.Static.Enum.CardExpirationState.NOT_YET_VALID:
													bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " access not yet allowed (ValidFromDate=" + card.ValidFromDate.ToString() + ")! Access denied.");
							
													updatedGrantOrDeniedAccess = 201;
													
													sendResultBack = true;
													break;
												// Any other expiration state keeps the incoming
												// AccessResult and still applies device-level
												// actions based on it.
												default:
													sendResultBack = true;
													break;
												}
											}
											else
											{
												bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " BusWritten=FALSE! Access denied.");

												updatedGrantOrDeniedAccess = 201;
								
												sendResultBack = true;
											}
										}
										else
										{
											bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " State=" + card.State.ToString() + "! Access denied.");
						
											updatedGrantOrDeniedAccess = 201;
								
											sendResultBack = true;
										}
									}
									else
									{
										bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " IsValid=FALSE! Access denied.");
						
										updatedGrantOrDeniedAccess = 201;
								
										sendResultBack = true;
									}
								}
								else
								{
									bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: card number " + CardNumber + " not exist!");
						
									// An unknown card number is treated like a plain denial (0),
									// not like the 2xx codes.
									updatedGrantOrDeniedAccess = 0;
								
									sendResultBack = true;
								}
								#endregion
							
								// Skipped only in the mixed case, where per-environment actions
								// have already run.
								if(sendResultBack)
								{
									int command = 0;

									// 0 and every code of 200 or more count as denied here; 40 and
									// 60 take the valid branch. An unchanged incoming AccessResult
									// from the default case is sorted by the same rule.
									if((updatedGrantOrDeniedAccess == 0) || (updatedGrantOrDeniedAccess >= 200))
									{
										if((CurrentDevice.InvalidAccessIDScenario > 0) && (ScenarioExecutionRequest != null))
										{
											ScenarioExecutionRequest(CurrentDevice.InvalidAccessIDScenario, bigSrv3.GUID());
										}
										
										if(CurrentDevice.InvalidAccessCommands.Trim().Length > 0)
										{
											ExecCommands(CurrentDevice.InvalidAccessCommands, ref command);
										}
									}
									else
									{
										if((CurrentDevice.ValidAccessIDScenario > 0) && (ScenarioExecutionRequest != null))
										{
											ScenarioExecutionRequest(CurrentDevice.ValidAccessIDScenario, bigSrv3.GUID());
										}
										
										if(CurrentDevice.ValidAccessCommands.Trim().Length > 0)
										{
											ExecCommands(CurrentDevice.ValidAccessCommands, ref command);
										}
									}
								}
							
								// Always written for the custom path with environment id -1, so
								// the device-level entry follows any per-environment entries and
								// decides the final value of success.
								success = BIG.Calrara.BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery, ref bigLogger, CurrentDevice.ID, CurrentDevice.GetCustomDescription(1, ""), CurrentDevice.ManufacturerSystem, CurrentDevice.DeviceFamily, CardNumber, updatedGrantOrDeniedAccess, EventOccurred, AccessTimeStamp, guidCode, guidAddress, ref card, ref customerStaff, cryptCustomerStaffData, CurrentDevice.EntranceExit, true, "", BIG.Static.Enum.CardKind.CardKind_Key, -1);
								
								// Receives the same customerStaff variable that the preceding
								// history call got by reference, along with the final result code.
								SendResultOnScanQRCode(ref CurrentDevice, ref customerStaff, updatedGrantOrDeniedAccess);
							}
							else
							{
								bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID + " not related with 'CUSTOM' environments!");
							}
						}
					}
					else
					{
						// Zero or more than one real environment stops processing; only a log line
						// is written.
						bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID + " related with " + realEnvs.Count + " 'REAL' environments!");
					}
					
					realEnvs.Clear();
					realEnvs = null;
				}
				else
				{
					bigLogger.Log(0x63, "CyriDor - MultipleAccessDevice maintenance: device ID " + CurrentDevice.ID + " not related with environments!");
				}
				
				// Reached on both outcomes of the environment lookup, so EnvList is expected to be
				// filled by then.
				EnvList.Clear();
				EnvList = null;
			}
			catch(System.Exception)
			{
				// Any exception, from a lookup, a callback or a history call, ends processing and
				// makes the method report failure.
				success = false;
			}
			
			// Callers see a single flag; the chosen result code itself leaves this method only
			// through the history and QR-code calls.
			return success;
		}
	}
}
