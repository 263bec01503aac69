/*
 * Handles timer ticks and incoming gateway events for the core manager. The daily-history timer
 * exports each day not yet exported and stores the last exported day in the SETTINGS table. The
 * cleanup timer deletes old log, backup and export files and purges history tables. Each address
 * update from a gateway passes in turn through alarm logging, the gateway's GatewayUtility,
 * queuing of incoming telegram, call or SMS requests, data processes, energy period totals, weekly
 * planning and load control. Connection events create, resume or stop the per-gateway utilities in
 * gatewayUtilities, which resend failed access-control and other operations and receive their
 * operation results.
 */
using BIG.Database.Classes;
using BIG.Calrara.Libraries.Classes;
using PhoneNumbers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace BIG.Calrara.Managers
{
	public partial class DalsaLix
	{
		/// <summary>
		/// Does nothing while dailyHistory_ExportInProgress is set. Otherwise the timer is paused
		/// for the whole run and, in the finally block, re-enabled with a two-hour interval only
		/// when dailyHistory is true, so clearing that flag leaves the timer off.
		/// lastDayDailyHistoryRun limits the export logic to one pass per day of the month: with it
		/// at 5, every tick on the 5th skips, and the first tick on the 6th runs.
		/// </summary>
		private void TimerDailyHistory_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (!dailyHistory_ExportInProgress)
			{
				// System.Timers events fire on pool threads, so disabling first keeps a long
				// export from being overlapped by another Elapsed call.
				timerDailyHistory.Enabled = false;
				timerDailyHistory.Interval = 2 * 60 * 60 * 1000; // 2 Hours for avoid multiple events

				// Old export files are pruned on every tick that gets this far, before the
				// once-per-day check.
				DeleteOldExportFile();

				try
				{
					int day = DateTime.Now.Day;

					if (lastDayDailyHistoryRun != day)
					{
						DateTime dtYesterday = DateTime.Now.AddDays(-1).Date;
						// Reads the stored last-exported day from SETTINGS. When the row is
						// absent, the fallback is DateTime.MinValue in the same timestamp format,
						// so the unset marker shows up below as MinValue.
						DateTime dtLastExportDataRaw = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(BIG.Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DailyHistory_LastDayExported", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.MinValue, false), false));
						DateTime dtLastExportData = dtLastExportDataRaw.Date, dtNewLastExportData = DateTime.MinValue;

						// Nothing is exported when the stored day is already yesterday or later.
						if (dtLastExportData.CompareTo(dtYesterday) < 0)
						{
							// A MinValue marker means no export has been recorded, so only
							// yesterday is exported rather than back-filling from year one.
							if (dtLastExportDataRaw != DateTime.MinValue)
							{
								// Catch-up export: every day after the stored one up to yesterday.
								// Example: stored 3rd, today the 6th, so the 4th and 5th are
								// exported. The run stops at the first day that fails, and the
								// stored marker becomes the last day before it, so the failed day
								// is retried on a later run.
								for (DateTime curDate = dtLastExportData.AddDays(1); curDate.CompareTo(dtYesterday) <= 0; curDate = curDate.AddDays(1))
								{
									// ExportDailyHistory returns false on failure, which ends the
									// loop.
									if (ExportDailyHistory(curDate.Year, curDate.Month, curDate.Day))
									{
										dtNewLastExportData = curDate.Date;
									}
									else
									{
										break;
									}
								}
							}
							else
							{
								if (ExportDailyHistory(dtYesterday.Year, dtYesterday.Month, dtYesterday.Day))
								{
									dtNewLastExportData = dtYesterday.Date;
								}
							}

							// Still MinValue when the first attempted day failed, so the stored
							// marker is left unchanged.
							if (dtNewLastExportData.CompareTo(DateTime.MinValue) > 0)
							{
								BIG.Static.DB.SetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DailyHistory_LastDayExported", "VALUE", BIG.Static.BIG.GetTimeStampWelbeRiaFormat(dtNewLastExportData, false));
							}
						}

						// Reached even when an export returned false, so a failed day waits for
						// the next calendar day. An exception skips this line, so the next tick
						// retries.
						lastDayDailyHistoryRun = day;
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "TimerDailyHistory_Elapsed", ex.Message);
				}
				finally
				{
					// A disabled feature leaves the timer stopped, because it was disabled at the
					// top.
					if (dailyHistory)
					{
						timerDailyHistory.Interval = 2 * 60 * 60 * 1000; // 2 Hours for avoid multiple events
						timerDailyHistory.Enabled = true;
					}
				}
			}
		}

		#region Public Methods

		/// <summary>
		/// Every update passes through all sections in order; only the telegram, call and SMS
		/// branches exclude each other. A single outer catch means an exception in an early section
		/// skips every later one for that update.
		/// </summary>
		public void OnEventAddressUpdated(string InstanceGUID, string Address, string Value)
		{
			try
			{
				#region Alarms - SolveLater

				// Stays -1 when the alarm list is null, empty or has no match. The gateway section
				// below reuses it to decide whether to resend the date and time.
				int iIndex = -1;
				if (listReaderHolderDateTimeAlarmAddress != null && listReaderHolderDateTimeAlarmAddress.Count > 0)
				{
					iIndex = listReaderHolderDateTimeAlarmAddress.FindIndex(obj => (obj.InstanceGUID == InstanceGUID) && (obj.Address == Address));
					if (iIndex > -1)
					{
						bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "CO_ALARM1 - Device " + listReaderHolderDateTimeAlarmAddress[iIndex].DeviceDescription + ", address " + listReaderHolderDateTimeAlarmAddress[iIndex].Address);
					}
				}

				#endregion Alarms - SolveLater

				int iIndexGateway;
				if (gatewayUtilities != null)
				{
					iIndexGateway = gatewayUtilities.FindIndex(gat => gat.InstanceGUID == InstanceGUID);
					if (iIndexGateway > -1)
					{
						// Every update for a known gateway reaches its utility, alarm or not.
						gatewayUtilities[iIndexGateway].RefresCleaningAndFrigobar(Address, Value);

						DateTime dtNow = DateTime.Now;
						// Manda orario dopo un allarme!
						if (iIndex > -1)
						{
							// Throttles the date/time resend to once per 10 seconds per gateway.
							// Example: last send at 12:00:00 and an alarm at 12:00:07 gives
							// 12:00:10, which is later than now, so nothing is sent. An alarm at
							// 12:00:12 sends and moves the stamp.
							DateTime dtLastSendDateTime = gatewayUtilities[iIndexGateway].LastTimestapSendDateTimeAfterAlarm.AddSeconds(10);
							if (dtLastSendDateTime.CompareTo(dtNow) <= 0)   // OK
							{
								gatewayUtilities[iIndexGateway].LastTimestapSendDateTimeAfterAlarm = dtNow;
								gatewayUtilities[iIndexGateway].SendDateTimePlantCodeOnBus();
							}
						}
					}
				}

				#region Incoming Genesys telegram

				// The value must split on '|' into exactly four fields; any other count is
				// silently ignored. Fields 0, 2 and 3 are used, field 2 as an integer operation
				// kind; field 1 is not read.
				if (Address == ("TGM/" + 2))
				{
					string[] arrIncomingGenesysTelegram = Value.Split(new Char[] { '|' });
					if (arrIncomingGenesysTelegram.Length == 4)
					{
						try
						{
							// Convert.ToInt32 throws on a non-numeric field 2; the inner catch
							// logs it and the update continues.
							IncomingMessageRequestOperation incomingMessage = new IncomingMessageRequestOperation(BIG.Static.Enum.MediaKind.Telegram, arrIncomingGenesysTelegram[0], (BIG.Static.Enum.IncomingMessageRequestOperationKind)Convert.ToInt32(arrIncomingGenesysTelegram[2]), arrIncomingGenesysTelegram[3], InstanceGUID);
							// The queue is locked on the list object itself, so any other code
							// touching listIncomingMessageToHandle must lock the same object.
							lock (listIncomingMessageToHandle)
							{
								listIncomingMessageToHandle.Add(incomingMessage);
							}
						}
						catch (Exception exp)
						{
							bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
						}
					}
				}

				#endregion Incoming Genesys telegram

				#region Incoming Voice Call

				else if (Address == ("GSM/" + 11))
				{
					// One scenario request is queued per call-kind media row whose PROPERTY_1
					// equals the value, with that row's Property_2 as payload. No match queues
					// nothing.
					List<BIGMediaDB> mediaCallSupervisors;
					if (bigQuery.GetMediaByWhereClause("PROPERTY_1 = '" + EscapeSqlValue(Value) + "' AND KIND = " + (int)BIG.Static.Enum.MediaKind.Call, out mediaCallSupervisors))
					{
						for (int i = 0; i < mediaCallSupervisors.Count; i++)
						{
							try
							{
								IncomingMessageRequestOperation incomingMessage = new IncomingMessageRequestOperation(BIG.Static.Enum.MediaKind.Call, Value, BIG.Static.Enum.IncomingMessageRequestOperationKind.Scenario, mediaCallSupervisors[i].Property_2, InstanceGUID);
								lock (listIncomingMessageToHandle)
								{
									listIncomingMessageToHandle.Add(incomingMessage);
								}
							}
							catch (Exception exp)
							{
								bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
							}
						}
					}
				}

				#endregion Incoming Voice Call

				#region Incoming SMS

				else if (Address == ("GSM/" + 16))
				{
					// E' SMS Request radio ID_CARD
					string[] arrIncomingValue = Value.Split(new Char[] { '_' });

					// The value is split on '_': part 0 is looked up as a phone number, and the
					// remaining parts are rejoined with '_' as the message. Example:
					// "123_OPEN_DOOR" gives number "123" and message "OPEN_DOOR". An unknown
					// number ends handling here.
					BIGUserDB user = bigQuery.GetUserByPhoneNumber(arrIncomingValue[0]);
					if (user != null)
					{
						string messageToSend = string.Join("_", arrIncomingValue.Skip(1)).Trim();
						List<BIGScenarioDB> scenarios;
						Exception exp;
						// The message is matched, upper-cased and trimmed, against scenario NAME
						// or TXT. A successful query with zero rows queues nothing and sends no
						// reply; only a false result takes the fallback below.
						if (bigQuery.GetScenariosByWhereClause("NAME = '" + EscapeSqlValue(messageToSend.ToUpper().Trim()) + "' OR TXT = '" + EscapeSqlValue(messageToSend.ToUpper().Trim()) + "'", out scenarios, out exp))
						{
							for (int i = 0; i < scenarios.Count; i++)
							{
								try
								{
									IncomingMessageRequestOperation incomingMessage = new IncomingMessageRequestOperation(BIG.Static.Enum.MediaKind.Call, arrIncomingValue[0], BIG.Static.Enum.IncomingMessageRequestOperationKind.Scenario, scenarios[i].ID.ToString(), InstanceGUID);
									lock (listIncomingMessageToHandle)
									{
										listIncomingMessageToHandle.Add(incomingMessage);
									}
								}
								catch (Exception ex)
								{
									bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "OnEventAddressUpdated: message received on address " + Address + " NOT VALID with value:" + Value);
								}
							}
						}
						else
						{
							List<BIGEnvironmentDB> listEnvironments;
							// The fallback treats the whole original value as an ID card code. If
							// no environments are returned either, the sender gets an SMS with the
							// message text followed by the ScenarioNotFound text.
							if (!bigQuery.GetEnvironmentsToOpenOnIncomingCallByCardCode(Value, BIG.Static.Enum.CardKind.ID, InstanceGUID, Address, out listEnvironments))
							{
								string errorMessage = "";
								bigQuery.SendSMS(InstanceGUID, arrIncomingValue[0], messageToSend + GetStringOnNumber(arrIncomingValue[0], Messages.ScenarioNotFound), "", ref bigSrv3, out errorMessage);
							}
						}
					}
				}

				#endregion Incoming SMS

				#region BIG DataProcessID

				// Runs for every address, including the three kinds above. It triggers only data
				// processes bound to this exact gateway and address with the ExecuteMethodOnChange
				// kind.
				List<BIGDataProcess> dataprocess = listDataProcess.FindAll(dp => dp.InstanceGUID == InstanceGUID && dp.Address == Address && dp.Kind == BIG.Static.Enum.DataProcessKind.ExecuteMethodOnChange);
				if (dataprocess != null)
				{
					for (int i = 0; i < dataprocess.Count(); i++)
					{
						dataprocess[i].OnAddressChanged();
					}
				}

				#endregion BIG DataProcessID

				#region Energy Periods

				// Keys are "InstanceGUID_Address". A match recomputes the total of every address
				// in the same energy period folder, not just the one that changed.
				if (energyPeriodAddressToFolder.ContainsKey(InstanceGUID + "_" + Address))
				{
					float groupEnergyValue = 0;
					float periodEnergyValue = 0;

					string deviceName;
					string address;
					foreach (string singleAddress in energyPeriodFolderAddresses[energyPeriodAddressToFolder[InstanceGUID + "_" + Address]])
					{
						// Addresses that fail to split, or last values that don't parse in the
						// current culture, add nothing. Example: "1.5", "2" and "abc" total 3.5.
						if (BIG.Static.BIG.AddressSplit(singleAddress, out deviceName, out address))
						{
							if (float.TryParse(bigQuery.Address2Address(address, deviceName, "it").LastValue, out periodEnergyValue))
							{
								groupEnergyValue += periodEnergyValue;
							}
						}
					}

					// The sum is written as text in BIGCultureInfoShort format to the group
					// address derived from the folder id, under the fixed instance GUID shown, at
					// low priority.
					bigSrv3.Write("22222222-2222-2222-2222-222222222222", Static.BIG.GetPeriodEnergyGroupAddressFromIdFolder(energyPeriodAddressToFolder[InstanceGUID + "_" + Address]), Convert.ToString(groupEnergyValue, BIG.Static.BIG.BIGCultureInfoShort()), 0, out long writeServerValue, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
				}

				#endregion Energy Periods

				#region Weekly Planning

				if (_BIGWeeklyPlanningHandler != null)
				{
					// Updates with an empty instance or address are not forwarded. The
					// load-control section below applies the same rule.
					if (InstanceGUID != "" && Address != "")
					{
						_BIGWeeklyPlanningHandler.OnAddressReceived(InstanceGUID, Address, Value);
					}
				}

				#endregion Weekly Planning

				#region Lode Control

				if (_BIGLoadControlHandler != null)
				{
					if (InstanceGUID != "" && Address != "")
					{
						_BIGLoadControlHandler.OnAddressReceived(InstanceGUID, Address, Value);
					}
				}

				#endregion Lode Control
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "OnEventAddressUpdated", ex.Message);
			}
		}

		/// <summary>
		/// Only the solve-later alarm address is handled. Its value must be an integer, and a
		/// conversion error is not caught here, so it propagates to the caller.
		/// </summary>
		public void OnReservedAddressUpdate(string Address, string Value)
		{
			if (Address == "RESERVED_ALARM_SOLVELATER")
			{
				SendTelegramNotificationOnSolveLaterAlarm(Convert.ToInt32(Value));
			}
		}

		/// <summary>
		/// The GUID compared here is ignored. Any other gateway's utility is stopped but stays in
		/// the list, so a later connection-enabled event resumes it instead of creating a new one.
		/// </summary>
		public void OnEventGatewayConnectionNotEnabled(string InstanceGUID)
		{
			if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
			{
				try
				{
					bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix.OnEventGatewayConnectionNotEnabled: instanceGUID '" + InstanceGUID + "'.");

					if (gatewayUtilities == null)
					{
						gatewayUtilities = new List<GatewayUtility>();
					}

					int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);

					if (iIndex > -1)
					{
						gatewayUtilities[iIndex].Stop();
					}
				}
				catch (Exception ex)
				{
					bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "FinalGatewayConnectionNotEnabled", ex.Message);
				}
			}
		}

		/// <summary>
		/// Acts only for a non-null GUID that bigSrv3 knows, other than the fixed GUID shown. An
		/// existing utility is resumed only when it is not running and no optimization is in
		/// progress. An unknown GUID gets a new utility that is configured and started.
		/// </summary>
		public void OnEventGatewayConnectionEnabled(string InstanceGUID)
		{
			try
			{
				if (InstanceGUID != null)
				{
					if (bigSrv3 != null)
					{
						if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
						{
							try
							{
								bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix.OnEventGatewayConnectionEnabled: instanceGUID '" + InstanceGUID + "'.");

								if (bigSrv3.GatewayByInstanceGUID(InstanceGUID) != null)
								{
									if (gatewayUtilities == null)
									{
										gatewayUtilities = new List<GatewayUtility>();
									}

									int iIndex = gatewayUtilities.FindIndex(gat => gat.InstanceGUID == InstanceGUID);

									if (iIndex > -1)
									{
										if (!gatewayUtilities[iIndex].UtilityRunning && !gatewayUtilities[iIndex].ExecutingAccessControlOptimization)
										{
											gatewayUtilities[iIndex].RefreshTimer();

											// ExecutingAccessControlOptimization is set around the
											// optimization call so that
											// StartWriteAccessControlFailedOperation sees it and
											// waits instead of starting a second pass on the same
											// gateway.
											if (!gatewayUtilities[iIndex].ExecutingAccessControlOptimization)
											{
												// The order matters: stop the current access-control
												// sending, optimize the queued operations, then send
												// them again.
												gatewayUtilities[iIndex].StopExecutingSendAccessControl();
												gatewayUtilities[iIndex].ExecutingAccessControlOptimization = true;
												bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
												gatewayUtilities[iIndex].ExecutingAccessControlOptimization = false;
												gatewayUtilities[iIndex].SendAccessControlFailedOperationOnBus();
											}

											if (!gatewayUtilities[iIndex].ExecutingSendOther)
											{
												gatewayUtilities[iIndex].SendOtherFailedOperationOnBus();
											}
										}
									}
									else
									{
										// New-gateway setup: retry and wait settings are copied
										// from the manager's fields, which means later changes to
										// those fields don't reach existing utilities.
										// Other-operation sending starts before access-control
										// sending, which waits for a second optimization pass.
										bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);

										gatewayUtilities.Add(new GatewayUtility(runningAsBIG, InstanceGUID, ref bigLogger, ref bigQuery, ref bigSrv3));
										gatewayUtilities[gatewayUtilities.Count - 1].MaxSendAccessControlFailedOperationAttempts = maxSendAccessControlFailedOperationAttempts;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendAccessControlFailedOperation = waitAfterSendAccessControlFailedOperation;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckAccessControlFailedOperation = waitCheckAccessControlFailedOperaration;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitAccessControlFailedOperationResponse = waitAccessControlFailedOperationResponse;

										gatewayUtilities[gatewayUtilities.Count - 1].MaxSendOtherFailedOperationAttempts = maxSendOtherFailedOperationAttempts;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitAfterSendOtherFailedOperation = waitAfterSendOtherFailedOperation;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitCheckOtherFailedOperation = waitCheckOtherFailedOperaration;
										gatewayUtilities[gatewayUtilities.Count - 1].WaitOtherFailedOperationResponse = waitOtherFailedOperationResponse;
										gatewayUtilities[gatewayUtilities.Count - 1].RefreshTimer();
										gatewayUtilities[gatewayUtilities.Count - 1].SendOtherFailedOperationOnBus();
										gatewayUtilities[gatewayUtilities.Count - 1].ExecutingAccessControlOptimization = true;
										bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
										gatewayUtilities[gatewayUtilities.Count - 1].ExecutingAccessControlOptimization = false;
										gatewayUtilities[gatewayUtilities.Count - 1].SendAccessControlFailedOperationOnBus();
										// Set last, so the StartWrite methods ignore this gateway
										// until its setup has finished.
										gatewayUtilities[gatewayUtilities.Count - 1].UtilityRunning = true;
									}
								}
								else
								{
									bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix.OnEventGatewayConnectionEnabled: unknown instanceGUID '" + InstanceGUID + "'.");
								}
							}
							catch (Exception ex)
							{
								bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "OnEventGatewayConnectionEnabled", ex.Message);
							}
						}
					}
					else
					{
						bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix.OnEventGatewayConnectionEnabled: bigsrv3 is NULL!");
					}
				}
				else
				{
					bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix.OnEventGatewayConnectionEnabled: InstanceGUID is NULL!");
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "OnEventGatewayConnectionEnabled", ex.Message);
			}
		}

		/// <summary>
		/// The two waiting flags are checked independently, so one result can be passed to both
		/// response handlers. An unknown GUID is ignored.
		/// </summary>
		public void OnEventOperationResult(string InstanceGUID, long MessageID, int ErrorCode)
		{
			try
			{
				if (gatewayUtilities != null)
				{
					int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
					if (iIndex > -1 && gatewayUtilities[iIndex].WritedAccessControlFailedOperationWaiting)
					{
						gatewayUtilities[iIndex].AccessControlFailedOperationResponse(MessageID, ErrorCode);
					}

					if (iIndex > -1 && gatewayUtilities[iIndex].WritedOtherFailedOperationWaiting)
					{
						gatewayUtilities[iIndex].OtherFailedOperationResponse(MessageID, ErrorCode);
					}
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "OnEventOperationResult", ex.Message);
			}
		}

		/// <summary>
		/// When the utility is running and not optimizing, it stops sending, optimizes, stops the
		/// wait timer and resends. Otherwise a 180000 ms (3 minute) timer is armed once; further
		/// calls while it is enabled only log.
		/// </summary>
		public void StartWriteAccessControlFailedOperation(string InstanceGUID)
		{
			try
			{
				if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
				{
					int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
					if (iIndex > -1)
					{
						if (gatewayUtilities[iIndex].UtilityRunning && !gatewayUtilities[iIndex].ExecutingAccessControlOptimization)
						{
							gatewayUtilities[iIndex].StopExecutingSendAccessControl();
							gatewayUtilities[iIndex].ExecutingAccessControlOptimization = true;

							bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "____________ StartWriteAccessControlFailedOperation: Optimization START...");
							bigQuery.AccessControlFailedBusOperationOptimization(InstanceGUID);
							bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "____________ StartWriteAccessControlFailedOperation: Optimization ENDED!");

							// The optimization just finished, so any pending three-minute wait
							// armed by an earlier call is cancelled.
							gatewayUtilities[iIndex].timerOptimizationAlreadyRunning.Stop();
							gatewayUtilities[iIndex].ExecutingAccessControlOptimization = false;
							gatewayUtilities[iIndex].SendAccessControlFailedOperationOnBus();
						}
						else
						{
							// WAIT
							bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "____________ StartWriteAccessControlFailedOperation: Optimization already running!");
							if (!gatewayUtilities[iIndex].timerOptimizationAlreadyRunning.Enabled)
							{
								gatewayUtilities[iIndex].timerOptimizationAlreadyRunning.Stop();
								gatewayUtilities[iIndex].timerOptimizationAlreadyRunning.Interval = 180000.0;
								gatewayUtilities[iIndex].timerOptimizationAlreadyRunning.Start();
								bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "____________ StartWriteAccessControlFailedOperation: wait 3 minutes then unlock!!");
							}
							else
							{
								bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "____________ StartWriteAccessControlFailedOperation: already waiting 3 minutes then unlock!!");
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "StartWriteAccessControlFailedOperation", ex.Message);
			}
		}

		/// <summary>
		/// No-op for the fixed GUID, an unknown gateway, a gateway already sending, or one whose
		/// utility isn't running.
		/// </summary>
		public void StartWriteOtherFailedOperation(string InstanceGUID)
		{
			try
			{
				if (InstanceGUID != "11111111-1111-1111-1111-111111111111")
				{
					int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
					if (iIndex > -1 && !gatewayUtilities[iIndex].ExecutingSendOther && gatewayUtilities[iIndex].UtilityRunning)
					{
						gatewayUtilities[iIndex].SendOtherFailedOperationOnBus();
					}
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "StartWriteOtherFailedOperation", ex.Message);
			}
		}

		/// <summary>
		/// Applies the same conditions to every gateway. There is no null check or catch here, so
		/// gatewayUtilities must already exist.
		/// </summary>
		public void StartWriteOtherFailedOperation()
		{
			for (int i = 0; i < gatewayUtilities.Count; i++)
			{
				if (!gatewayUtilities[i].ExecutingSendOther && gatewayUtilities[i].UtilityRunning)
				{
					gatewayUtilities[i].SendOtherFailedOperationOnBus();
				}
			}
		}

		/// <summary>
		/// Reloads the cleaning and minibar addresses of one gateway's utility; an unknown GUID
		/// does nothing.
		/// </summary>
		public void ReloadCleaningFrigobarAddresses(string InstanceGUID)
		{
			try
			{
				int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
				if (iIndex > -1)
				{
					gatewayUtilities[iIndex].LoadCleaningFrigobarAddresses();
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "ReloadCleaningFrigobarAddresses", ex.Message);
			}
		}

		/// <summary>
		/// Forwards to the matching utility; an unknown GUID does nothing.
		/// </summary>
		public void RefreshSendDateTimeOnBusTimer(string InstanceGUID)
		{
			try
			{
				int iIndex = gatewayUtilities.FindIndex(gateway => gateway.InstanceGUID == InstanceGUID);
				if (iIndex > -1)
				{
					gatewayUtilities[iIndex].RefreshSendDateTimeOnBusTimer();
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "ReloadCleaningFrigobarAddresses", ex.Message);
			}
		}

		#endregion Public Methods

		/// <summary>
		/// Doubles single quotes so the value stays inside a quoted SQL literal: "O'Neil" becomes
		/// "O''Neil". Null is returned as null.
		/// </summary>
		private static string EscapeSqlValue(string value)
		{
			return value?.Replace("'", "''");
		}

		#region Timer Events

		/// <summary>
		/// Stopped first and restarted in finally, so cleanup runs never overlap. The next interval
		/// comes from SETTINGS in seconds: the default 3600 becomes 3,600,000 ms. Each retention
		/// value is a day count with its own default.
		/// </summary>
		private void TimerDeleteOldLogs_Elapsed(object sender, ElapsedEventArgs e)
		{
			timerDeleteOldLogs.Stop();

			int daysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogFile_DaysOlder", "VALUE", 15);
			int deleteDeviceCommandsDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteDeviceCommands_DaysOlder", "VALUE", 30);
			int deleteLogEvents = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogEvents_DaysOlder", "VALUE", 30);
			int deleteLoginHistoryDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLoginHistory_DaysOlder", "VALUE", 30);
			int deleteAccessHistoryDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteAccessHistory_DaysOlder", "VALUE", 180);
			int deletePresenceHistoryDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeletePresenceHistory_DaysOlder", "VALUE", 180);
			int deleteAllTelegramsDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteLogAllTelegrams_DaysOlder", "VALUE", 5);
			int deleteBackupDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteBackup_DaysOlder", "VALUE", 180);
			int deleteBlackBoxDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteBlackBox_DaysOlder", "VALUE", 30);
			int deleteDataProcessDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteDeleteDataProcessed_DaysOlder", "VALUE", 365 * 5);
			bool logTelegramsEnableArchive = Static.DB.GetDatabaseParameterAsBool(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_LogTelegrams_EnableArchive", "VALUE", false);
			// Archive settings are read only when archiving is enabled. An empty table name
			// disables archiving and is passed as is to the value purge below.
			int logTelegramsArchiveDaysOlder = 15;
			string logTelegramsArchiveDBTable = "";
			if (logTelegramsEnableArchive)
			{
				logTelegramsArchiveDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_LogTelegrams_ArchiveDaysOlder", "VALUE", 15);
				logTelegramsArchiveDBTable = Static.DB.GetDatabaseParameter(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_LogTelegrams_ArchiveDBTable", "VALUE", "");
			}
			int deleteDeviceStatesDaysOlder = Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteDeviceStates_DaysOlder", "VALUE", 180);
			try
			{
				DeleteOldLogFile(daysOlder);

				DeleteOldBackupFile(deleteBackupDaysOlder);

				// These DBCC commands clear the SQL Server plan, session and system caches before
				// the bulk deletes.
				bigQuery.ExecuteNonQueryRequest("DBCC FREESYSTEMCACHE ('ALL');", 90);
				bigQuery.ExecuteNonQueryRequest("DBCC FREESESSIONCACHE;", 90);
				bigQuery.ExecuteNonQueryRequest("DBCC FREEPROCCACHE;", 90);

				bigQuery.DeleteOldCommandsHistoryRecord(deleteDeviceCommandsDaysOlder);

				bigQuery.DeleteOldAllTelegramsHistoryRecord(deleteAllTelegramsDaysOlder);

				// Archiving runs before the value purge so rows are copied before they can be
				// deleted.
				if (logTelegramsEnableArchive && logTelegramsArchiveDBTable != "")
				{
					bigQuery.ArchiveOldValuesHistoryRecord(logTelegramsArchiveDBTable, logTelegramsArchiveDaysOlder);
				}

				bigQuery.DeleteOldValuesHistoryRecord(deleteDeviceStatesDaysOlder, logTelegramsArchiveDBTable);

				bigQuery.DeleteOldAlarmsHistoryRecord(deleteLogEvents);

				bigQuery.DeleteOldLoginsHistoryRecord(deleteLoginHistoryDaysOlder);

				bigQuery.DeleteOldAccessesHistoryRecord(deleteAccessHistoryDaysOlder);

				bigQuery.DeleteOldPresencesHistoryRecord(deletePresenceHistoryDaysOlder);

				bigQuery.DeleteOldBlackBoxHistoryRecord(deleteBlackBoxDaysOlder);

				bigQuery.DeleteOldDataProcessedHistoryRecord(deleteDataProcessDaysOlder);

				bigQuery.DeleteUnusedTimeSlots();
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "TimerDeleteOldLogs_Elapsed", ex.Message);
			}
			finally
			{
				timerDeleteOldLogs.Interval = 1000 * Static.DB.GetDatabaseParameterAsInt(bigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "CoreManager_DeleteOldLog_Interval", "VALUE", 3600);
				timerDeleteOldLogs.Start();
			}
		}

		/// <summary>
		/// A count of zero or less disables deletion. The folder comes from a registry value chosen
		/// by runningAsBIG, with "." as the default. Only top-level *.txt files last written more
		/// than Days days ago are deleted: with 15, a file written 16 days ago goes. The catch
		/// surrounds the whole loop, so one failed delete stops the rest.
		/// </summary>
		private void DeleteOldLogFile(int Days)
		{
			bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix - Deleting " + Days.ToString() + " days old log files...");
			string path = "";

			try
			{
				if (Days > 0)
				{
					if (runningAsBIG)
					{
						path = Static.Registry.GetKeyFromReg("SOFTWARE\\BIG", "LogFullPath", ".", true, "HKEY_LOCAL_MACHINE");
					}
					else
					{
						path = Static.Registry.GetKeyFromReg("Software\\Melveto\\WCS", "LogFullPath", ".", true, "HKEY_LOCAL_MACHINE");
					}

					System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(path);

					System.IO.FileInfo[] files = dirInfo.GetFiles("*.txt", System.IO.SearchOption.TopDirectoryOnly);
					for (int i = 0; i < files.Length; i++)
					{
						if (DateTime.Compare(files[i].LastWriteTime, DateTime.Now.AddDays(-Days)) < 0)
						{
							files[i].Delete();
						}
					}
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "DeleteOldLogFile (PATH='" + path + "', RunningAsBig='" + runningAsBIG.ToString() + "')", ex.Message);
			}
		}

		/// <summary>
		/// Uses the same age rule on the daily-history folder, but only for files whose names
		/// contain one of the seven history markers. A zero day count, an empty path or a missing
		/// folder skips deletion.
		/// </summary>
		private void DeleteOldExportFile()
		{
			bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, "DalsaLix - Deleting " + dailyHistory_SaveOnDisk_RemoveFileDaysOlder.ToString() + " days old export files...");

			try
			{
				if (dailyHistory_SaveOnDisk_RemoveFileDaysOlder > 0 && dailyHistory_SaveOnDisk_Path.Length > 0 && System.IO.Directory.Exists(dailyHistory_SaveOnDisk_Path))
				{
					System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(dailyHistory_SaveOnDisk_Path);
					System.IO.FileInfo[] files = dirInfo.GetFiles("*.*", System.IO.SearchOption.TopDirectoryOnly);
					for (int i = 0; i < files.Length; i++)
					{
						if (files[i].Name.Contains("Accesses.") || files[i].Name.Contains("Alarms.") || files[i].Name.Contains("BlackBox.") || files[i].Name.Contains("Commands.") || files[i].Name.Contains("Logins.") || files[i].Name.Contains("Presences.") || files[i].Name.Contains("Values."))
						{
							if (DateTime.Compare(files[i].LastWriteTime, DateTime.Now.AddDays(-dailyHistory_SaveOnDisk_RemoveFileDaysOlder)) < 0)
							{
								files[i].Delete();
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				bigLogger.Log(BIG.Shared.Enum.BIGServiceMsgKind.INT_SYS_ERROR, GetType().Name, "DeleteOldExportFile", ex.Message);
			}
		}

		#endregion Timer Events
	}
}
