/*
 * Builds in-memory lookup tables that map device addresses to access-control devices, and reacts
 * to access events by running configured commands and scenarios, sending notifications, tracking
 * presence and writing the outcome back to the device. LoadAccessAddresses fills the shared maps
 * and lists from database queries: hashAccessAddresses, hashRoomEnergyAddresses,
 * alternativeAccessAddresses, virtualAccessComponentTransitAddresses, listMACDevice and
 * listStandAloneHolder. ExecActionAfterAccessOnDevice handles a single access or key-removal
 * event. It filters repeated removals through hashDevicesLastEventOccurred, runs the device's
 * action row through ExecCommands, and always finishes with SendResultOnScanQRCode unless the
 * device has no environment. Every public entry point catches its own exceptions and logs only the
 * message.
 */
using System;
using BIGDatabase = BIG.Database;
using System.Collections.Generic;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Calrara.Managers.AcccessManager.Models;
using BIG.Shared.Classes;
using BIG.Calrara.Managers.Classes;
using BIG.Database.Classes;
using BIG.Database;
using BIG.Calrara.BIGPMSInterface;

namespace BIG.Calrara.Managers
{
	public partial class WCSAccessManager
	{
		/// <summary>
		/// Rebuilds the address-to-device lookups from the database. Most keys are
		/// BIG.AddressJoin(address, instance GUID). The alternative and transit maps use instance
		/// GUID + "_" + address instead. Any exception stops the remaining steps and is only
		/// logged.
		/// </summary>
		public void LoadAccessAddresses()
		{
			try
			{
				// These four collections are cleared before any query runs. If a query throws
				// part-way, they stay partly filled rather than keeping the previous contents.
				multipleAccessControl_EnvDeviceList.Clear();
				hashAccessAddresses.Clear();
				listStandAloneHolder.Clear();
				List<BIGDeviceDB> listDevices = null, listDevicesVS = null;
				hashRoomEnergyAddresses.Clear();

				// Selects active devices that have an access code or guest data, or whose
				// known-device record has the manufacturer named in the subquery. Stand-alone
				// holder devices are excluded here because the second query below handles them.
				if (bigQuery.GetDevicesByWhereClause(@"(ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'' OR ID_MELVETO_DEVICE IN (SELECT ID FROM KNOWN_DEVICES WHERE MANUFACTURER = 'DAHUA')) AND ID_MELVETO_DEVICE<>" + idKnownDeviceMelvetoHolderStandAloneDevice + " AND DEVICES.ACTIVE = 1", out listDevices))
				{
					string theKey = "";
					for (int iDevice = 0; iDevice < listDevices.Count; iDevice++)
						switch (listDevices[iDevice].ManufacturerSystem)
						{
							// These two manufacturer systems only get a MACDevice wrapper. They
							// add no key to hashAccessAddresses.
							case ManufacturerSystem.mmSTC:
							case ManufacturerSystem.mmHikConnect:
								listMACDevice.Add(new MACDevice(listDevices[iDevice], ref bigLogger, ref bigSrv3, ref bigQuery, this)); break;
							case ManufacturerSystem.mmDahua:
								// The ContainsKey guard means the first device loaded with a given
								// access code and instance keeps the key, and later duplicates are
								// silently skipped.
								theKey = BIG.Static.BIG.AddressJoin(listDevices[iDevice].AccessCode, listDevices[iDevice].InstanceGUID);
								if (!hashAccessAddresses.ContainsKey(theKey))
									hashAccessAddresses.Add(theKey, listDevices[iDevice]);

								BIGAddressDB holderPID_CardInserted = null;
								// If the device also has a "HolderPID_CardInserted" address, that
								// address is mapped to the same device in hashRoomEnergyAddresses.
								// Events on either address then resolve to this device.
								if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_CardInserted", listDevices[iDevice].ID, out holderPID_CardInserted, true))
								{
									theKey = BIG.Static.BIG.AddressJoin(holderPID_CardInserted.Address, holderPID_CardInserted.InstanceGUID);
									if (!hashRoomEnergyAddresses.ContainsKey(theKey))
										hashRoomEnergyAddresses.Add(theKey, listDevices[iDevice]);
								}
								listMACDevice.Add(new MACDevice(listDevices[iDevice], ref bigLogger, ref bigSrv3, ref bigQuery, this));
								break;
							// This group registers the access code and, when present, the
							// "HolderPID_Energy" address. It creates no MACDevice.
							case ManufacturerSystem.mmMelveto3Industry:
							case ManufacturerSystem.mmMelveto4Home:
							case ManufacturerSystem.mmComelit:
							case ManufacturerSystem.mmCalravia:
							case ManufacturerSystem.mmMelvetoFacility:
							case ManufacturerSystem.mmFilodoro:
								theKey = BIG.Static.BIG.AddressJoin(listDevices[iDevice].AccessCode, listDevices[iDevice].InstanceGUID);
								if (!hashAccessAddresses.ContainsKey(theKey))
								{
									hashAccessAddresses.Add(theKey, listDevices[iDevice]);
								}
								BIGAddressDB holderPID_Energy = null;
								if (bigQuery.GetAddressByPropertyAndDeviceID("HolderPID_Energy", listDevices[iDevice].ID, out holderPID_Energy, true))
								{
									theKey = BIG.Static.BIG.AddressJoin(holderPID_Energy.Address, holderPID_Energy.InstanceGUID);
									if (!hashRoomEnergyAddresses.ContainsKey(theKey))
									{
										hashRoomEnergyAddresses.Add(theKey, listDevices[iDevice]);
									}
								}
								break;
							// This group only registers the access-code key. No energy address and
							// no MACDevice are added.
							case ManufacturerSystem.mmVialenEsse:
							case ManufacturerSystem.mmLegrandInidvisual:
							case ManufacturerSystem.mmVialenEsse2:
							case ManufacturerSystem.mmCalraviaOpenWeb3:
							case ManufacturerSystem.mmCalraviaMyHomeUP:
							case ManufacturerSystem.mmOmniaLineBiodigital:
							case ManufacturerSystem.mmFantoniLine:
								theKey = BIG.Static.BIG.AddressJoin(listDevices[iDevice].AccessCode, listDevices[iDevice].InstanceGUID);
								if (!hashAccessAddresses.ContainsKey(theKey))
								{
									hashAccessAddresses.Add(theKey, listDevices[iDevice]);
								}
								break;
							case ManufacturerSystem.mmDahuaSIP:
							case ManufacturerSystem.mmDahuaTR1:
								// The key is not taken from AccessCode. It is built from the
								// device ID inside a fixed address pattern, so an ID of 42 yields
								// a key containing "/42/". These devices therefore need no stored
								// access code.
								theKey = BIG.Static.BIG.AddressJoin("DAHUA/" + listDevices[iDevice].ID + "/6", listDevices[iDevice].InstanceGUID);
								if (!hashAccessAddresses.ContainsKey(theKey))
								{
									hashAccessAddresses.Add(theKey, listDevices[iDevice]);
								}
								break;
							// Registers the access code in the same way as the group above.
							case ManufacturerSystem.mmShelly:
								theKey = BIG.Static.BIG.AddressJoin(listDevices[iDevice].AccessCode, listDevices[iDevice].InstanceGUID);
								if (!hashAccessAddresses.ContainsKey(theKey))
								{
									hashAccessAddresses.Add(theKey, listDevices[iDevice]);
								}
								break;
							default:
								// Manufacturer systems not listed in the switch are logged and
								// left out of every map.
								bigLogger.Log(99, "CyriDor - LoadAccessAddresses, device ID " + listDevices[iDevice].ID + " not loaded (manufacturer = " + listDevices[iDevice].ManufacturerSystem + ")");
								break;
						}
				}

				// Stand-alone holder devices use AccessCode and GuestData as the addresses of
				// their first and second relay.
				if (bigQuery.GetDevicesByWhereClause(@"(ISNULL(ACCESS_CODE,'')<>'' OR ISNULL(GUEST_DATA,'')<>'') AND ID_MELVETO_DEVICE=" + idKnownDeviceMelvetoHolderStandAloneDevice, out listDevicesVS))
				{
					for (int iDevice = 0; iDevice < listDevicesVS.Count; iDevice++)
					{
						// One registration-history record is built per device. Both relay values
						// start empty and are filled later from device events.
						StandAloneHolderRegistrationHistory theStandAloneHolderRegistrationHistory = new StandAloneHolderRegistrationHistory(ref bigLogger, ref bigQuery, ref bigSrv3);
						theStandAloneHolderRegistrationHistory.InstanceGUID = listDevicesVS[iDevice].InstanceGUID;
						theStandAloneHolderRegistrationHistory.Rele1Address = listDevicesVS[iDevice].AccessCode;
						theStandAloneHolderRegistrationHistory.Rele2Address = listDevicesVS[iDevice].GuestData;
						theStandAloneHolderRegistrationHistory.Rele1Value = "";
						theStandAloneHolderRegistrationHistory.Rele2Value = "";
						theStandAloneHolderRegistrationHistory.InstanceGUID = listDevicesVS[iDevice].InstanceGUID;
						theStandAloneHolderRegistrationHistory.DeviceID = listDevicesVS[iDevice].ID;
						theStandAloneHolderRegistrationHistory.DeviceName = listDevicesVS[iDevice].GetCustomDescription(1, "");
						List<BIGEnvironmentDB> LE = null;
						// Only the first environment returned for the device is used. If the
						// lookup fails, the environment fields keep their defaults.
						if (bigQuery.GetEnvironmentsByIDDevice(listDevicesVS[iDevice].ID, out LE))
						{
							theStandAloneHolderRegistrationHistory.EnvironmentID = LE[0].ID;
							theStandAloneHolderRegistrationHistory.EnvironmentName = LE[0].CustomDescription;
							theStandAloneHolderRegistrationHistory.EnvironmentNRoom = LE[0].NRoom;
							LE.Clear();
						}
						LE = null;

						listStandAloneHolder.Add(theStandAloneHolderRegistrationHistory);
					}
				}
				// For access-control-server gateways, each address containing "/" plus the
				// day-time enum value becomes a phone-card alternative address bound to its
				// device. The match is a substring test, not an exact segment compare.
				if (bigQuery.GetDevicesByWhereClause(" GATEWAYS.KIND = " + ((int)GatewayKind.gkAccessControlServer).ToString(), out listDevices))
				{
					List<BIGAddressDB> LA = null;
					for (int iDevice = 0; iDevice < listDevices.Count; iDevice++)
					{
						if (bigQuery.GetAddressesByIDDevice(listDevices[iDevice].ID, out LA))
						{
							for (int iAddress = 0; iAddress < LA.Count; iAddress++)
								if (LA[iAddress].Address.Contains("/" + ((int)MelvetoWCSAddress.vwcsaDayTime).ToString()))
									alternativeAccessAddresses.Add(
										LA[iAddress].InstanceGUID + "_" + LA[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.CardPhone, listDevices[iDevice]));
						}
					}
				}
				// Same scan for MAC access-control-server gateways, matched on the preset default
				// number instead.
				if (bigQuery.GetDevicesByWhereClause(" GATEWAYS.KIND = " + ((int)GatewayKind.gkAccessControlServerMAC).ToString(), out listDevices))
				{
					List<BIGAddressDB> LA = null;
					for (int iDevice = 0; iDevice < listDevices.Count; iDevice++)
					{
						if (bigQuery.GetAddressesByIDDevice(listDevices[iDevice].ID, out LA))
						{
							for (int iAddress = 0; iAddress < LA.Count; iAddress++)

								if (LA[iAddress].Address.Contains("/" + ((int)MAC_Address.MACPresetDefaultNumber).ToString()))
									alternativeAccessAddresses.Add(
										LA[iAddress].InstanceGUID + "_" + LA[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.CardPhone, listDevices[iDevice]));
						}
					}
				}
				List<BIGAddressDB> LAD = null;
				// GSM gateway addresses for the cell-phone number and the daily missed call are
				// registered as multi-access entries with no device attached.
				if (bigQuery.GetAddressByWhereClause(" and (ADDRESSES.ADDRESS = 'GSM/" + ((int)GSMAddress.gsmCellPhoneNumber).ToString() + "'"
									+ " OR ADDRESSES.ADDRESS = 'GSM/" + ((int)GSMAddress.gsmDayMissedCall).ToString() + "') AND GATEWAYS.Kind = " + ((int)GatewayKind.gkGSMGateway).ToString(), "", out LAD))
				{
					for (int iAddress = 0; iAddress < LAD.Count; iAddress++)
						alternativeAccessAddresses.Add(
										LAD[iAddress].InstanceGUID + "_" + LAD[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.CardMultiAccess, null));
				}
				// The second-generation GSM gateway contributes only its cell-phone-number
				// address, also with no device.
				if (bigQuery.GetAddressByWhereClause(" and  ADDRESSES.ADDRESS = 'TGM/" +
									((int)xTGMAddress.tgmCellPhoneNumber).ToString()
									+ "' AND GATEWAYS.Kind = " + ((int)GatewayKind.gkGSMGateway_v2).ToString(), "", out LAD))
				{
					for (int iAddress = 0; iAddress < LAD.Count; iAddress++)
						alternativeAccessAddresses.Add(
										LAD[iAddress].InstanceGUID + "_" + LAD[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.CardMultiAccess, null));
				}
				// Each environment's RequestOpenDoor address is registered as a virtual-device
				// entry.
				if (bigQuery.GetAddressByWhereClause(" and  ADDRESSES.ADDRESS like 'Environment/%/RequestOpenDoor' ", "", out LAD))
				{
					for (int iAddress = 0; iAddress < LAD.Count; iAddress++)
						alternativeAccessAddresses.Add(
										LAD[iAddress].InstanceGUID + "_" + LAD[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.VirtualDevice, null));
				}
				// Authorization-result addresses of access-control components go into a separate
				// map, virtualAccessComponentTransitAddresses, as generic-card entries.
				if (bigQuery.GetAddressByWhereClause(" and  ADDRESSES.ADDRESS like 'ACCESSCONTROL/%/" +
									Convert.ToString((int)ACAddress.caAuthorizationResult) + "' ", "", out LAD))
				{
					for (int iAddress = 0; iAddress < LAD.Count; iAddress++)
						virtualAccessComponentTransitAddresses.Add(
										LAD[iAddress].InstanceGUID + "_" + LAD[iAddress].Address,
										new AlternativeAccessAddressDevices(CardKind.CardGeneric, null));
				}
				// Logged only when every step above completed without an exception.
				bigLogger.Log(99, "CyriDor - LoadAccessAddresses executed succesfully.");
			}
			catch (Exception exc)
			{
				// Only the exception message is kept. Collections already cleared or filled stay
				// in that state.
				bigLogger.Log(99, GetType().Name, "LoadAccessAddresses", exc.Message);
			}
		}

		/// <summary>
		/// Commands is a '|'-separated list, and each entry has three space-separated fields: an
		/// instance+address pair, a value or "#READ", and a delay in ms. Delays accumulate in the
		/// ref CommandsDelay. For example, "X 1 0|Y 0 500" starting from 0 schedules X at 1 and Y
		/// at 501, and the caller receives 501. An entry with fewer than three fields or a
		/// non-numeric delay throws, which ends the loop.
		/// </summary>
		private void ExecCommands(string Commands, ref Int32 CommandsDelay)
		{
			string[] Ls = Commands.Split('|');
			for (int iLs = 0; iLs < Ls.Length; iLs++)
			{
				string[] commandField = Ls[iLs].Split(' ');
				string tInstance, tAddress;
				// The first field is split into its instance and address parts before the read or
				// write call.
				BIG.Static.BIG.AddressSplit(commandField[0], out tInstance, out tAddress);

				Int64 commandPosition;

				int tmpDelay = Convert.ToInt32(commandField[2]);
				// Raising a zero delay to 1 guarantees that every entry pushes the running delay
				// forward by at least one.
				if (tmpDelay == 0) tmpDelay = 1; // 1 msec di delay
				CommandsDelay = CommandsDelay + tmpDelay;

				// "#READ" is matched after trimming and upper-casing. Any other text is written as
				// the literal value to the address.
				if (commandField[1].Trim().ToUpper() == "#READ")
				{
					if (!bigSrv3.Read(tAddress, tInstance, CommandsDelay, BIGServer3.ReadFrom.rfDevice, out commandPosition))
					{
						// A failed read or write is logged and the loop moves on to the next
						// entry.
						bigLogger.Log(99, "CyriDor - MultipleAccessDevice - Error reading " + tAddress + "_" + tInstance + "!");
					}
				}
				else
				{
					bigLogger.Log(1, "ExecCommands: instance: " + tAddress + "|Address=" + tInstance + "|commandField[1]=" + commandField[1] + "|delay=" + CommandsDelay.ToString());
					if (!bigSrv3.Write(tAddress, tInstance, commandField[1], CommandsDelay, out commandPosition))
					{
						bigLogger.Log(99, "CyriDor - MultipleAccessDevice - Error writing " + commandField[1] + " on " + tAddress + "_" + tInstance + "!");
					}
				}
			}
		}

		/// <param name="CurrentDevice">Device che ha fatto l'accesso</param>
		/// <param name="EventOccurred">1=Accesso | 2= rimozione chiave/stand alone holder/premi tasto uscita</param>
		/// <param name="CardID">Identificativo univoco temporaneo (nel tempo potrebbe cambiare)</param>
		public void ExecActionAfterAccessOnDevice(BIGDeviceDB CurrentDevice, int AccessResult, int EventOccurred, int CardID, UInt64 CardNumber, CardType CardType, BIGCustomerStaffDB CustomerStaff, DateTime AccessDateTime, string CardCode = "", CardKind CardKind = CardKind.CardGeneric)
		{
			// Handles one access event. It first normalises the card type and card text and
			// suppresses repeated removals. It then runs the device's action row, builds and
			// dispatches notifications, and updates presence. Finally it sends the result to the
			// device. SendResultOnScanQRCode runs even when actions are suppressed, but not when
			// the device has no environment.
			try
			{
				List<BIGDevicesActionsDB> LA = null;
				MelvetoWCS_AccessControlResult cardDirection = MelvetoWCS_AccessControlResult.undefined;
				Int32 tmpDelay = 0;
				// Only the repeated-removal check further down can turn this off.
				bool executeActions = true;

				//Per correggere la modifica di DeviceFamily da VS a mySPARTASTandAloneHolder
				if (CardType == CardType.MELVETOCardStandAloneHolder1 || CardType == CardType.MELVETOCardStandAloneHolder2 ||
					CardType == CardType.MELVETOCardStandAloneHolder3 || CardType == CardType.MELVETOCardStandAloneHolder4 ||
					CardType == CardType.MELVETOCardStandAloneHolder5)
					CardType = CardType.BIGHotelKeyCard;

				// A stand-alone holder virtual key is treated as a guest card for both the action
				// lookup and the choice of notification.
				if (CardType == CardType.MELVETOStandAloneHolderVirtualKey) CardType = CardType.BIGCard;

				// Generic cards are identified by their numeric number and every other kind by
				// CardCode. This text feeds the duplicate check and the log record.
				string sCardNumber = "";
				if (CardKind == CardKind.CardGeneric)
					sCardNumber = CardNumber.ToString();
				else
					sCardNumber = CardCode;

				// For a removal event, Deny keeps its result and gets the CardOut direction.
				// CardOut and Permit both have their result replaced, with CardOut and Permit
				// directions respectively. Any other result leaves the direction undefined. An
				// access event (1) always keeps the undefined direction.
				if (EventOccurred == 2)
				{
					if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Deny)
						cardDirection = MelvetoWCS_AccessControlResult.CardOut;
					else if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.CardOut)
					{
						cardDirection = MelvetoWCS_AccessControlResult.CardOut;
						AccessResult = 40; // card out sempre consentito
					}
					else if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
					{
						cardDirection = MelvetoWCS_AccessControlResult.Permit;
						AccessResult = 40; // card out sempre consentito
					}
					// Rimozione chiave 
					if (!hashDevicesLastEventOccurred.ContainsKey(CurrentDevice.ID))
					{
						hashDevicesLastEventOccurred.Add(CurrentDevice.ID, AccessResult + "|" + sCardNumber + "|" + DateTime.Now.ToString());
					}
					else
					{
						// Reading the record back depends on DateTime.ToString and
						// Convert.ToDateTime using the same culture. Result and card are compared
						// as the stored text.
						String[] tmp = ((String)hashDevicesLastEventOccurred[CurrentDevice.ID]).Split('|');
						DateTime dtLastEvent = Convert.ToDateTime(tmp[2]);

						// A later event 2 with the same result and card as the stored record,
						// within 10 seconds of it, skips actions, notifications and presence. The
						// record is always refreshed.
						if (tmp[0] == AccessResult.ToString() && tmp[1] == sCardNumber && dtLastEvent.AddSeconds(10) > DateTime.Now)
						{
							executeActions = false;
						}
						hashDevicesLastEventOccurred[CurrentDevice.ID] = AccessResult + "|" + sCardNumber + "|" + DateTime.Now.ToString();
					}
				}

				if (executeActions)
				{

					// exec commands after Access/Remove Key Event
					bigQuery.GetDevicesActionsByIdDevice(CurrentDevice.ID, " CARD_TYPE = " + (int)CardType + " AND CARD_DIRECTION= " + (int)cardDirection + " AND ACCESS_RESULT=" + AccessResult, out LA);

					// The action row is selected by card type, direction and access result, and
					// only the first matching row is used. tmpDelay starts at 0, so the first
					// command runs after at least 1 ms.
					if (LA.Count > 0)
					{
						if (LA[0].TrueCommands.Trim() != "") ExecCommands(LA[0].TrueCommands, ref tmpDelay);
						// A positive scenario ID is also requested, tagged with this server's
						// GUID.
						if (LA[0].IdScenario > 0)
						{
							ScenarioExecutionRequest(LA[0].IdScenario, this.bigSrv3.GUID());
						}
						// Both log lines are written whenever a row matched, even if its commands
						// are empty or its scenario ID is 0.
						bigLogger.Log(99, "ExecActionOnDevice:exec commands ->  " + CurrentDevice.ID.ToString() + " '" + LA[0].TrueCommands + "'.");
						bigLogger.Log(99, "ExecActionOnDevice:exec scenario ->  " + CurrentDevice.ID.ToString() + " '" + LA[0].IdScenario.ToString() + "'.");
					}


					// exec notification
					String messagePopup = "Accesso!", messageEMail = "", messageFilterEMail = "";
					// Without a known person, the notification carries picture -1 and customer ID
					// Int32.MaxValue.
					int CustomerPicture = -1, CustomerID = Int32.MaxValue;
					List<BIGEnvironmentDB> theEnvironments = null;
					bigQuery.GetEnvironmentsByIDDevice(CurrentDevice.ID, out theEnvironments);
					// Only the first environment is used in what follows. With none, the method
					// returns here, which skips notifications, presence tracking and the result
					// write-back.
					if (theEnvironments.Count == 0)
					{
						bigLogger.Log(99, "ExecActionOnDevice: no environment found for device " + CurrentDevice.ID.ToString());
						return;
					}
					NotificationObjectKind notificationObjectKind;
					// The kind is chosen from event, card type (guest card versus anything else,
					// which counts as staff), direction and result. For example, a guest removal
					// with Deny gets the CardOut direction with result Deny, which gives
					// CardInAccessDeniedToEnvironmentOnSlot. A guest removal with Permit gets the
					// Permit direction, which gives CardOutOfEnvironmentOnSlot.
					if (EventOccurred == 1)
					{
						if (CardType == CardType.BIGCard)
						{
							if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
							{
								notificationObjectKind = NotificationObjectKind.AccessToEnvironmentOnSlot;
								messageEMail = "Accesso consentito all'ambiente " + theEnvironments[0].EnvironmentDescription + ", Ospite: ";
							}
							else
							{
								notificationObjectKind = NotificationObjectKind.AccessDeniedToEnvironmentOnSlot;
								messageEMail = "Accesso negato all'ambiente " + theEnvironments[0].EnvironmentDescription + ", Ospite: ";
							}
						}
						else
						{
							if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
							{
								notificationObjectKind = NotificationObjectKind.StaffAccessToEnvironmentOnSlot;
								messageEMail = "Accesso consentito all'ambiente " + theEnvironments[0].EnvironmentDescription + ", Staff: ";
							}
							else
							{
								notificationObjectKind = NotificationObjectKind.StaffAccessDeniedToEnvironmentOnSlot;
								messageEMail = "Accesso negato all'ambiente " + theEnvironments[0].EnvironmentDescription + ", Staff: ";
							}
						}
					}
					else
					{
						if (CardType == CardType.BIGCard)
						{
							if (cardDirection == MelvetoWCS_AccessControlResult.CardOut)
							{
								if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
								{
									notificationObjectKind = NotificationObjectKind.CardInAccessToEnvironmentOnSlot;
									messageEMail = "Tessera inserita: accesso consentito all'ambiente " + theEnvironments[0].EnvironmentDescription + ",Ospite: ";
								}
								else
								{
									notificationObjectKind = NotificationObjectKind.CardInAccessDeniedToEnvironmentOnSlot;
									messageEMail = "Tessera inserita: accesso negato all'ambiente " + theEnvironments[0].EnvironmentDescription + ",Ospite: ";
								}
							}
							else
							{
								notificationObjectKind = NotificationObjectKind.CardOutOfEnvironmentOnSlot;
								messageEMail = "Tessera rimossa: ambiente " + theEnvironments[0].EnvironmentDescription + ",Ospite: ";
							}
						}
						else
						{
							if (cardDirection == MelvetoWCS_AccessControlResult.CardOut)
							{
								if (AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
								{
									notificationObjectKind = NotificationObjectKind.StaffCardInAccessToEnvironmentOnSlot;
									messageEMail = "Tessera inserita: accesso consentito all'ambiente " + theEnvironments[0].EnvironmentDescription + ",Staff: ";
								}
								else
								{
									notificationObjectKind = NotificationObjectKind.StaffCardInAccessDeniedToEnvironmentOnSlot;
									messageEMail = "Tessera inserita: accesso negato all'ambiente " + theEnvironments[0].EnvironmentDescription + ",Staff: ";
								}
							}
							else
							{
								notificationObjectKind = NotificationObjectKind.StaffCardOutOfEnvironmentOnSlot;
								messageEMail = "Tessera rimossa: ambiente " + theEnvironments[0].EnvironmentDescription + ",Staff: ";
							}
						}
					}


					// With a known person, their name in upper case, birth date, company, office,
					// function and assignment are appended. Otherwise the same labels are appended
					// with empty values.
					if (CustomerStaff != null)
					{
						messageEMail += CustomerStaff.Surname.ToUpper() + " " + CustomerStaff.Name.ToUpper() + ", ";
						//DATA DI NASCITA
						messageEMail += "Nato il " + CustomerStaff.DateOfBirth.ToString() + ", ";
						messageEMail += "Azienda/Ente: " + CustomerStaff.CompanyName + ", ";
						messageEMail += "Ufficio: " + CustomerStaff.OfficeName + ", ";
						messageEMail += "Funzione aziendale/Grado: " + CustomerStaff.CompanyFunction + ", ";
						messageEMail += "Incarico: " + CustomerStaff.Assignment + ", ";
						CustomerPicture = CustomerStaff.IdPhoto;
						CustomerID = CustomerStaff.ID;
					}
					else
					{
						messageEMail += "UTENTE SCONOCIUTO, ";
						messageEMail += "Nato il , ";
						messageEMail += "Azienda/Ente: , ";
						messageEMail += "Ufficio: , ";
						messageEMail += "Funzione aziendale/Grado: , ";
						messageEMail += "Incarico: , ";
					}

					// The filter text is kind|environmentID|customerID|cardKind|card. For example,
					// a generic card 123 in environment 5 with no person gives
					// "<kind>|5|2147483647|<cardKind>|123". Card kinds not in the switch, such as
					// a virtual device, end with the trailing '|'.
					messageFilterEMail = (int)notificationObjectKind + "|" + theEnvironments[0].ID + "|" + CustomerID + "|" + (int)CardKind + "|";
					switch (CardKind)
					{
						case CardKind.CardGeneric:
							messageFilterEMail += CardNumber.ToString();
							messageEMail += "Numero tessera: " + CardNumber.ToString();
							break;
						case CardKind.CardMultiAccess:
							messageFilterEMail += CardCode;
							messageEMail += "Numero di telefono: " + CardCode;
							break;
						case CardKind.CardPhone:
							messageFilterEMail += CardCode;
							messageEMail += "Numero targa: " + CardCode;
							break;
					}

					//NON COMMENTAREEEEEEEEE O MI DOVRESTE SPIEGARE DOVE VA A FINIRE LA NOTIFICA!!
					List<BIGNotificationDB> LOAUD = null;
					// Each notification configured for this kind and device can combine several
					// channels: on-screen, mail, and SMS or call.
					if (bigQuery.GetNotificationsByObjectKindAndID(notificationObjectKind, CurrentDevice.ID, out LOAUD, true))
					{
						for (var iLOAUD = 0; iLOAUD < LOAUD.Count; iLOAUD++)
						{
							// On-screen channels go to each connected client except the one whose
							// GUID matches this server.
							if (LOAUD[iLOAUD].WithAudio || LOAUD[iLOAUD].WithBalloon || LOAUD[iLOAUD].WithPageJump || LOAUD[iLOAUD].WithPopup)
							{
								String notificationDataResult = "";
								for (int iDevice = 0; iDevice < bigSrv3.WelbeRiaClientCount(); iDevice++) //stodo connessi
								{
									if (bigSrv3.WelbeRiaClients(iDevice).GUID != bigSrv3.GUID()) // non invio al client che ha fatto partire l'azione
									{
										// The client's login timestamp is converted and passed so
										// that NotifyToClient can relate the event to the session.
										DateTime LastLoginTimestamp = BIG.Static.BIG.GetDateTimeWelbeRiaFormat(bigSrv3.WelbeRiaClients(iDevice).LoginTimestamp);

										if (bigQuery.NotifyToClient(
											LOAUD[iLOAUD],
											notificationObjectKind, CustomerID,
											true, DateTime.Now,
											bigSrv3.WelbeRiaClients(iDevice).UserName,
											DateTime.Now, messagePopup,
											messageFilterEMail, CustomerPicture,
											DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, //Reservation
											DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, DateTime.MinValue, //Room Allocation
											LastLoginTimestamp, out notificationDataResult) || notificationObjectKind == NotificationObjectKind.SlotEvent || notificationObjectKind == NotificationObjectKind.DoorDevice)
										{
											bigLogger.Log(1, "********* CyriDor - ExecActionAfterAccessOnDevice messagePopup " + messageFilterEMail + " to " +
												bigSrv3.WelbeRiaClients(iDevice).BindIP + " machine " +
												bigSrv3.WelbeRiaClients(iDevice).MachineName);

											// The payload returned by NotifyToClient is pushed to
											// that one client as XML with low priority.
											bigSrv3.Refresh("11111111-1111-1111-1111-111111111111",
												"RESERVED_NOTIFICATION_REQUEST",
												notificationDataResult, 0, "XML", out Int64 commandPosition,
												BIGServer3.Priority.prLow, bigSrv3.WelbeRiaClients(iDevice).GUID);
										}
									}
								}
							}
							if (LOAUD[iLOAUD].WithMail)
							{

								// Mail settings are loaded the first time a mail is needed,
								// detected by an empty server name.
								if (emailServer.Trim() == "")
									LoadEMailParameters();
								// MailReceivers is saved here and restored after the call, so the
								// notification object keeps its original receivers whatever the
								// mail call does to them.
								String emailReceivers = LOAUD[iLOAUD].MailReceivers;
								if (!bigQuery
										.NotifyMailToClient(LOAUD[iLOAUD],
												notificationObjectKind, CurrentDevice.ID, -1, -1, true, DateTime.Now,
												messagePopup, messageEMail,
												DateTime.MinValue, DateTime.MinValue, emailServer, emailServerPort
												, emailSMTPUser, emailSMTPPassword, emailSenderMail, emailSenderName, emailEnableSSL, emailEnableTSL))
								{
									// A failed mail is only logged; the remaining channels are
									// still processed.
									bigLogger.Log(99, "ExecActionOnDevice: unable to send email notification for object id " + CurrentDevice.ID.ToString() + " '" + messagePopup + "'.");
								}
								LOAUD[iLOAUD].MailReceivers = emailReceivers;
							}
							if (LOAUD[iLOAUD].WithSMS)
							{
								// GSMMakeCall chooses a phone call over an SMS. Neither result is
								// checked.
								if (LOAUD[iLOAUD].GSMMakeCall)
								{
									bigQuery.NotifyCallGSMToClient(LOAUD[iLOAUD],
										notificationObjectKind,
										CurrentDevice.ID, -1, -1, true, DateTime.Now,
										messagePopup, messageEMail,
										DateTime.MinValue, DateTime.MinValue, ref bigSrv3);
								}
								else
								{
									bigQuery.NotifySMSToClient(LOAUD[iLOAUD],
										notificationObjectKind,
										CurrentDevice.ID, -1, -1, true, DateTime.Now,
										messagePopup, messageEMail,
										DateTime.MinValue, DateTime.MinValue, ref bigSrv3);
								}

							}
						}
					}
					// Presence changes only when tracking is enabled, for a permitted access event
					// (1). The history is written as a removal-type event (2), with CardOut for
					// entrance devices and Permit for exit devices.
					if (keepTrackOfPresenceInEnvironmentsAreas)
					{
						if (EventOccurred == 1 && AccessResult == (Int32)MelvetoWCS_AccessControlResult.Permit)
						{
							BIGCardDB theCard = null;
							BIGCustomerStaffDB theCustomerStaff = null;
							if (CurrentDevice.EntranceExit == DeviceEntranceExit.Ingresso)
							{
								BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery
																, ref bigLogger, CurrentDevice.ID
																, CurrentDevice.GetCustomDescription(1, "")
																, CurrentDevice.ManufacturerSystem
																, CurrentDevice.DeviceFamily, CardNumber
																, (Int32)MelvetoWCS_AccessControlResult.CardOut
																, 2
																, AccessDateTime, "", "", out theCard, out theCustomerStaff, cryptCustomerStaffData
																, CurrentDevice.EntranceExit);

								((EnvironmentsAreasTrackPresence)environmentPresence[theEnvironments[0].ID]).AddInside(CardID, true);
							}
							else if (CurrentDevice.EntranceExit == DeviceEntranceExit.Uscita)
							{
								BIGPMSInterface.Static.AccessControl.RegisterAccessHistory(ref bigSrv3, ref bigQuery
																, ref bigLogger, CurrentDevice.ID
																, CurrentDevice.GetCustomDescription(1, "")
																, CurrentDevice.ManufacturerSystem
																, CurrentDevice.DeviceFamily, CardNumber
																, (Int32)MelvetoWCS_AccessControlResult.Permit
																, 2
																, AccessDateTime, "", "", out theCard, out theCustomerStaff, cryptCustomerStaffData
																, CurrentDevice.EntranceExit);
								((EnvironmentsAreasTrackPresence)environmentPresence[theEnvironments[0].ID]).removeInside(CardID, true);
							}
						}
					}
				}

				//Invio del risultato alla centralina
				SendResultOnScanQRCode(ref CurrentDevice, ref CustomerStaff, AccessResult);
			}
			catch (Exception exc)
			{
				// Logged under the name ExecActionOnDevice. An exception anywhere, including in
				// ExecCommands, skips every later step, including the result write-back.
				bigLogger.Log(99, GetType().Name, "ExecActionOnDevice", exc.Message);
			}
		}

		/// <summary>
		/// Only three manufacturer systems receive the result. The authorization-data address of
		/// the device's component is written first with "Surname Name", or an empty string when no
		/// person is known. The authorization address is then written with the access result, so
		/// the result arrives after the data. Both addresses are derived from the device's CustomID
		/// and written with zero delay.
		/// </summary>
		private void SendResultOnScanQRCode(ref BIGDeviceDB CurrentDevice, ref BIGCustomerStaffDB CustomerStaff, int AccessResult)
		{
			try
			{
				if (CurrentDevice.ManufacturerSystem == ManufacturerSystem.mmOmniaLineBiodigital ||
					CurrentDevice.ManufacturerSystem == ManufacturerSystem.mmFantoniLine ||
					CurrentDevice.ManufacturerSystem == ManufacturerSystem.mmShelly)
				{
					// Scrivo l'utente sulla ControlUnit
					if (CustomerStaff != null)
						bigSrv3.Write(CurrentDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, ((Int32)ACAddress.caAuthorizationData).ToString()), CustomerStaff.Surname + " " + CustomerStaff.Name, 0, out Int64 commandPosition);
					else
						bigSrv3.Write(CurrentDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, ((Int32)ACAddress.caAuthorizationData).ToString()), "", 0, out Int64 commandPosition2);
					// Invio l'esito dell'accesso alla ControlUnit
					bigSrv3.Write(CurrentDevice.InstanceGUID, BIG.Static.BIG.GetAccessControlComponentAddressFromCustomID(CurrentDevice.CustomID, ((Int32)ACAddress.caAuthorization).ToString()), AccessResult, 0, out Int64 commandPosition3);
				}
			}
			catch (Exception exc)
			{
				// Failures are logged and not rethrown, so the caller carries on regardless.
				bigLogger.Log(99, GetType().Name, "SendResultOnScanQRCode", exc.Message);
			}
		}


	}
}
