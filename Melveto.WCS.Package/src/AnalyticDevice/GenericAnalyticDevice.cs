/*
 * Loads the device addresses tied to one environment and turns their last values into the colors,
 * texts and icons of a supervision box. The addresses cover access-type scenarios, energy, holder
 * relay pairs, do-not-disturb, open windows and A/B thermostats. The Load methods fill the
 * protected address fields and register this object for data-change events, so they must run
 * before StaffRoom, CustomerRoom and the Refresh helpers, which only read the LastValue of those
 * addresses. ChangeByDB with out parameters combines the environment's background state with the
 * staff and customer checks to choose box colors and bottom text. It then stores the environment
 * in RelatedEnvironment so the next call can tell whether the state changed. StaffRoom and
 * CustomerRoom also leave staffSurname and customerSurname behind as side effects, which
 * ChangeByDB reads right after calling them.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Database.WCS.Models;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Melveto.WCS.Package;
using Melveto.WCS.Package.AnalyticDevice;
using Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    /// <summary>
    /// Base for subclasses that override the empty virtual members; all state lives in the
    /// protected address fields below and in RelatedEnvironment, and nothing here draws on a
    /// control directly except through the SummaryBox and ThermostatSummaryBox arguments.
    /// </summary>
    public class GenericAnalyticDevice
    {
        #region Private , Protected

        protected ToolTip lv;
        /// <summary>
        /// Nothing in this class sets it to true; when true, CheckPersonInRoom shows no staff icon
        /// and skips the customer check.
        /// </summary>
        protected bool isSuite = false;

        /// <summary>
        /// Single address taken from the HolderPID_Energy property; LoadScenarios keeps it only
        /// when no AccessType1 addresses were found, and CustomerRoom counts its value "1" as a
        /// customer present when no staff is detected.
        /// </summary>
        protected BIGCustomInterfaceAddress mAddEnergyEnabled;
        /// <summary>
        /// Address lists for access types 1 to 7, created and appended by LoadScenarios; type 1
        /// counts as customer presence in CustomerRoom, types 2 to 7 as staff presence in
        /// StaffRoom. A list stays null when its property returned no addresses.
        /// </summary>
        protected List<BIGCustomInterfaceAddress> mAddScenario1;
        protected List<BIGCustomInterfaceAddress> mAddScenario2;
        protected List<BIGCustomInterfaceAddress> mAddScenario3;
        protected List<BIGCustomInterfaceAddress> mAddScenario4;
        protected List<BIGCustomInterfaceAddress> mAddScenario5;
        protected List<BIGCustomInterfaceAddress> mAddScenario6;
        protected List<BIGCustomInterfaceAddress> mAddScenario7;
        /// <summary>
        /// Do-not-disturb and window-open addresses; LoadDoNotDisturbAndWindowAddresses replaces
        /// both lists on every call.
        /// </summary>
        protected List<BIGCustomInterfaceAddress> mAddDoNotDisturb;
        protected List<BIGCustomInterfaceAddress> mAddWindows;
        /// <summary>
        /// Parallel arrays from LoadHolderNFCRFIDAccessAddresses: slot i of rele1 holds the
        /// AccessCode address and slot i of rele2 the GuestData address of the same holder entry,
        /// and either may be null. StaffRoom and CustomerRoom compare the two values at the same
        /// index.
        /// </summary>
        protected BIGCustomInterfaceAddress[] addStandAloneHolder_rele1;
        protected BIGCustomInterfaceAddress[] addStandAloneHolder_rele2;

        /// <summary>
        /// Written as side effects of StaffRoom and CustomerRoom and read by ChangeByDB right after
        /// those calls; staffSurname keeps its previous value when StaffRoom finds no staff.
        /// </summary>
        protected string staffSurname = string.Empty;
        protected string customerSurname = string.Empty;

        #endregion Private , Protected
        #region Public Properties

        /// <summary>
        /// Raised by OnBox_Click with this object as sender.
        /// </summary>
        public event EventHandler Click;
        /// <summary>
        /// Environment from the last ChangeByDB pass that finished without an exception; compared
        /// with the next one to detect a background-state change, and used by StaffRoom as the
        /// surname source when no environment is passed.
        /// </summary>
        public BIGEnvironmentDB RelatedEnvironment = null;
        #endregion Public Properties
        #region Public Methods

        public GenericAnalyticDevice()
        {
            
        }

        /// <summary>
        /// No-op in the base; overrides can call OnDispose to drop the address references.
        /// </summary>
        public virtual void Dispose()
        {
            
        }

        /// <summary>
        /// After this, StaffRoom and CustomerRoom return false, because every presence source they
        /// test is null and each test is null-guarded.
        /// </summary>
        protected void OnDispose()
        {
            mAddEnergyEnabled = null;
            mAddScenario1 = null;
            mAddScenario2 = null;
            mAddScenario3 = null;
            mAddScenario4 = null;
            mAddScenario5 = null;
            mAddScenario6 = null;
            mAddScenario7 = null;
            mAddDoNotDisturb = null;
            mAddWindows = null;
            addStandAloneHolder_rele1 = null;
            addStandAloneHolder_rele2 = null;
        }

        /// <summary>
        /// Staff are present when any address of access types 2 to 7 reads "1", checked in that
        /// order with the first hit winning; failing those, when a holder slot has rele1 at "1"
        /// while its paired rele2 is missing, null-valued or "0". Example: rele1 = ["0","1"] and
        /// rele2 = ["0","0"] give staff through index 1. On a hit the surname is decrypted from the
        /// environment's access history; any exception is logged and reported as no staff.
        /// </summary>
        protected bool StaffRoom(BIGEnvironmentDB Env = null)
        {
            bool StaffIn = false;
            bool IsFromHolderPID_No_AccessType = false;
            try
            {
                // Find returns the first address whose LastValue is "1"; a null list
                // short-circuits to null, so an access type without addresses just falls through
                // to the next test.
                if (mAddScenario2?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (mAddScenario3?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (mAddScenario4?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (mAddScenario5?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (mAddScenario6?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (mAddScenario7?.Find(address => address.LastValue == "1") != null)
                {
                    StaffIn = true;
                }
                else if (addStandAloneHolder_rele1 != null)
                {
                    // GetUpperBound(0) is the last index, so the loop covers the whole rele1
                    // array; the i > bound test on rele2 keeps arrays of different length from
                    // being read past their end.
                    for (int i = 0; i <= addStandAloneHolder_rele1.GetUpperBound(0); i++)
                    {
                        if (addStandAloneHolder_rele1[i]?.LastValue == "1")
                        {
                            // A slot with both relays at "1" counts as a customer in CustomerRoom,
                            // so staff need rele2 to be absent, null-valued or "0".
                            if (addStandAloneHolder_rele2 == null || i > addStandAloneHolder_rele2.GetUpperBound(0) || addStandAloneHolder_rele2[i] == null || addStandAloneHolder_rele2[i].LastValue == null || addStandAloneHolder_rele2[i].LastValue == "0")
                            {
                                StaffIn = true;
                                // Marks that presence came from a holder slot rather than an
                                // access type, which allows the generic "STAFF" label below.
                                IsFromHolderPID_No_AccessType = true;
                                break;
                            }
                        }
                    }
                }

                if (StaffIn == true)
                {
                    // The environment passed in takes priority; without one, the environment
                    // stored by the last ChangeByDB is used, and with neither the surname becomes
                    // empty.
                    if (Env == null)
                    {
                        if (RelatedEnvironment != null)
                        {
                            // The stored surname is TripleDES-encrypted and looked up in the
                            // access history for the holder device Globals.IDMelvetoHolderDevice.
                            staffSurname = Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, RelatedEnvironment.GetLastStaffSurnameFromAccessHistory(Globals.IDMelvetoHolderDevice), "<SECRET_KEY>");
                        }
                        else
                        {
                            staffSurname = "";
                        }
                    }
                    else
                    {
                        staffSurname = Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, Env.GetLastStaffSurnameFromAccessHistory(Globals.IDMelvetoHolderDevice), "<SECRET_KEY>");
                    }

                    // Holder-detected staff without a recorded surname still get a visible label;
                    // staff found through access types keep an empty one.
                    if (staffSurname == "" && IsFromHolderPID_No_AccessType == true)
                    {
                        staffSurname = "STAFF";
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                // Lookup or decryption failures count as no staff, so ChangeByDB falls back to its
                // customer or empty branches.
                StaffIn = false;
            }

            return StaffIn;
        }

        /// <summary>
        /// A customer is present when any access type 1 address reads "1"; else when StaffRoom
        /// finds no staff and the energy address reads "1"; else when some holder slot has both
        /// rele2 and rele1 at "1". Calling StaffRoom here also refreshes staffSurname. Exceptions
        /// are logged and give false.
        /// </summary>
        protected bool CustomerRoom(BIGEnvironmentDB Env = null)
        {
            bool ClientIn = false;
            bool IsFromHolderPID_No_AccessType = false;

            try
            {
                if (mAddScenario1?.Find(address => address.LastValue == "1") != null)
                {
                    ClientIn = true;
                }
                else if (StaffRoom(Env) == false && mAddEnergyEnabled?.LastValue == "1")
                {
                    ClientIn = true;
                }
                else if (addStandAloneHolder_rele2 != null)
                {
                    for (int i = 0; i <= addStandAloneHolder_rele2.GetUpperBound(0); i++)
                    {
                        // ClientIn is recomputed for each slot and the loop stops at the first
                        // true one, so the result is true only if some index has both values at
                        // "1". Example: rele2 = ["1","1"] and rele1 = ["0","1"] fail at index 0
                        // and succeed at index 1.
                        ClientIn = addStandAloneHolder_rele2[i]?.LastValue == "1" && addStandAloneHolder_rele1 != null && i <= addStandAloneHolder_rele1.GetUpperBound(0) && addStandAloneHolder_rele1[i]?.LastValue != null && addStandAloneHolder_rele1[i].LastValue == "1";
                        if (ClientIn == true)
                        {
                            IsFromHolderPID_No_AccessType = true;
                            break;
                        }
                    }
                }

                // The surname comes from the environment's CustomerStaff whether or not a customer
                // is present; without an environment, as when CheckPersonInRoom calls this, it
                // becomes empty.
                if (Env != null && Env.CustomerStaff != null)
                {
                    customerSurname = Env.CustomerStaff.Surname;
                }
                else
                {
                    customerSurname = "";
                }

                if (ClientIn == true)
                {
                    // Only holder-detected customers get the "GUEST" fallback; the test also
                    // accepts an existing "GUEST", so the value stays stable across calls.
                    if ((customerSurname == "" || customerSurname == "GUEST") && IsFromHolderPID_No_AccessType == true)
                    {
                        customerSurname = "GUEST";
                    }
                }

                // Returned inside the try so that any exception above yields false through the
                // catch.
                return ClientIn;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Click handler for the box control: while Globals.WaitingRefresh is positive it shows a
        /// message saying supervision is not yet fully updated, and the Click event is not raised.
        /// </summary>
        public void OnBox_Click(object sender, EventArgs e)
        {
            if (Globals.WaitingRefresh > 0)
            {
                MessageBox.Show("La supervisione non è ancora completamente aggiornata!");
                return;
            }

            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// No-op in the base, for subclasses to override.
        /// </summary>
        public virtual void Refresh()
        {
            
        }

        ///<summary>
        ///Da chiamata al ChangeRoom
        ///</summary>
        ///<param name="Environment">l'environment da aggiornare</param>
        public virtual void ChangeByDB(BIGEnvironmentDB Environment)
        {
            
        }

        /// <summary>
        /// Computes display values for an environment without touching any control. It refreshes
        /// the environment's status through Globals.BigQuery, then picks colors, bottom text and
        /// alarm icon from BackGroundState and the staff and customer checks. Outputs start at
        /// maintenance colors, empty text and no icon, so any state not handled below keeps those
        /// defaults. An exception leaves the outputs as far as they had been set, and
        /// RelatedEnvironment unchanged.
        /// </summary>
        public void ChangeByDB(BIGEnvironmentDB Environment, out bool ShowPrecond, out bool ShowRoomToClean, out Color BoxColor, out Color ThermostatHeaderColor, out string BottomHeaderText, out Image ImageTopHeaderIconDX)
		{
			BIGImageDB ImgTopHeaderIcon = null;
			BIGImageDB ImgBottomHeaderIcon = null;
			ShowPrecond = false;
			ShowRoomToClean = false;
			BoxColor = Globals.BackGroundColorMaintenance;
			ThermostatHeaderColor = Globals.BackGroundColorMaintenance;
			BottomHeaderText = "";
			ImageTopHeaderIconDX = null;
			
			try
			{
				// Reloads the status before anything is read; PreConditioningInProgress,
				// IsCleanAndMinibarOK and BackGroundState are taken from this refresh.
				Environment.RefreshEnvironmentStatus(ref Globals.BigQuery);
				ShowPrecond = Environment.PreConditioningInProgress;
				ShowRoomToClean = !Environment.IsCleanAndMinibarOK;

				// Three paths follow. With no previous environment, the state is judged on its
				// own. When the previous state differs, the full switch runs. When the state is
				// unchanged, only Alarm and the presence-dependent states are recomputed.
				if (RelatedEnvironment != null)
				{
					if (RelatedEnvironment.BackGroundState != Environment.BackGroundState)
					{
						// In this path the Reception tests read
						// RelatedEnvironment.TypeEnvironment, the type of the previously stored
						// environment.
						switch (Environment.BackGroundState)
						{
							case EnvironmentBackGroundState.Alarm:
								// Priority 1 or 2 selects the maximum alarm colors; priority 3 or
								// higher, or no alarm type at all, selects the minimum ones.
								if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
								{
									BoxColor = Globals.ColorAlarmLevelMax;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMax;
								}
								else
								{
									BoxColor = Globals.ColorAlarmLevelMin;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMin;
								}
								// The image with the alarm type's IDImageOn, when found, becomes
								// the top-right header icon; the database image object is dropped
								// right after.
								if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out ImgTopHeaderIcon) == true)
								{
									ImageTopHeaderIconDX = ImgTopHeaderIcon.Image;
								}
								ImgTopHeaderIcon = null;

								// The staff surname is never shown for a Reception; elsewhere
								// staff take precedence over the customer surname.
								if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
								{
									BottomHeaderText = staffSurname;
								}
								else if (Environment.CustomerStaff != null)
								{
									BottomHeaderText = Environment.CustomerStaff.Surname;
								}
								break;
							case EnvironmentBackGroundState.Maintenance:
								// Maintenance sets its own thermostat color here, unlike the
								// unchanged-state branch, which keeps the defaults set at the top.
								BoxColor = Globals.BackGroundColorMaintenance;
								ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
								if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
								{
									BottomHeaderText = staffSurname;
								}
								else
								{
									BottomHeaderText = string.Empty;
								}
								break;
							case EnvironmentBackGroundState.NoBooking:
								// Staff in a non-reception environment without a booking turn the
								// box to maintenance and also write Maintenance into
								// Environment.BackGroundState. The stored environment therefore
								// carries Maintenance into the next comparison.
								if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
								{
									BoxColor = Globals.BackGroundColorMaintenance;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
									Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
									BottomHeaderText = staffSurname;
									
								}
								else
								{
									// CustomerRoom only picks the color here; the bottom text
									// comes from CustomerStaff below, not from customerSurname.
									if (CustomerRoom(Environment) == true)
									{
										BoxColor = Globals.BackGroundColorNoBookingClientIn;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBookingClientIn;
									}
									else
									{
										BoxColor = Globals.BackGroundColorNoBooking;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBooking;
									}
									// The customer surname is shown unless the environment is a
									// Reception and the customer record's IDType differs from the
									// Room type.
									if (Environment.CustomerStaff != null && !(RelatedEnvironment.TypeEnvironment == EnvironmentType.Reception && Environment.CustomerStaff.IDType != (int)EnvironmentType.Room))
									{
										BottomHeaderText = Environment.CustomerStaff.Surname;
									}
									
								}
								break;
							case EnvironmentBackGroundState.CheckIn:
								// In CheckIn, staff in a Reception get the check-in client-out
								// colors and no bottom text; staff elsewhere switch the box to
								// maintenance as in NoBooking.
								if (StaffRoom(Environment) == true)
								{
									if (RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
									{
										BoxColor = Globals.BackGroundColorMaintenance;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
										Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
										BottomHeaderText = staffSurname;
									}
									else
									{
										BoxColor = Globals.BackGroundColorCheckInClientOut;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientOut;
									}
								}
								else
								{
									if (CustomerRoom(Environment) == false)
									{
										BoxColor = Globals.BackGroundColorCheckInClientOut;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientOut;
									}
									else
									{
										BoxColor = Globals.BackGroundColorCheckInClientIn;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientIn;
									}
									// customerSurname was just set by CustomerRoom from
									// Environment.CustomerStaff, or to "GUEST" for a holder-only
									// customer.
									BottomHeaderText = customerSurname;
								}
								break;
							default:
								break;
						}
					}
					else if (Environment.BackGroundState == EnvironmentBackGroundState.Alarm)
					{
						if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
						{
							BoxColor = Globals.ColorAlarmLevelMax;
							ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMax;
						}
						else
						{
							BoxColor = Globals.ColorAlarmLevelMin;
							ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMin;
						}
						
						if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out ImgTopHeaderIcon) == true)
						{
							ImageTopHeaderIconDX = ImgTopHeaderIcon.Image;
						}						
						ImgTopHeaderIcon = null;
						
						if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
						{
							BottomHeaderText = staffSurname;
						}
						else if (Environment.CustomerStaff != null)
						{
							BottomHeaderText = Environment.CustomerStaff.Surname;
						}
					}
					else
					{
						switch (Environment.BackGroundState)
						{
							// Maintenance with no state change sets only the bottom text; both
							// colors keep the maintenance defaults from the top of the method.
							case EnvironmentBackGroundState.Maintenance:
								if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
								{
									BottomHeaderText = staffSurname;
								}
								else
								{
									BottomHeaderText = string.Empty;
								}
								break;
							case EnvironmentBackGroundState.NoBooking:
								if (StaffRoom(Environment) == true && RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
								{
									BoxColor = Globals.BackGroundColorMaintenance;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;                                   
									Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
									BottomHeaderText = staffSurname;
								}
								else
								{
									// The customerSurname set here is overwritten by the
									// CustomerStaff surname below whenever that test passes.
									if (CustomerRoom(Environment) == true)
									{
										BoxColor = Globals.BackGroundColorNoBookingClientIn;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBookingClientIn;
										BottomHeaderText = customerSurname;
									}
									else
									{
										BoxColor = Globals.BackGroundColorNoBooking;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBooking;
									}
									if (Environment.CustomerStaff != null && !(RelatedEnvironment.TypeEnvironment == EnvironmentType.Reception && Environment.CustomerStaff.IDType != (int)EnvironmentType.Room))
									{
										BottomHeaderText = Environment.CustomerStaff.Surname;
									}
								}																
								break;
							case EnvironmentBackGroundState.CheckIn:
								if (StaffRoom(Environment) == true)
								{
									if (RelatedEnvironment.TypeEnvironment != EnvironmentType.Reception)
									{
										BoxColor = Globals.BackGroundColorMaintenance;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
										Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
										BottomHeaderText = staffSurname;
									}
									else
									{
										BoxColor = Globals.BackGroundColorCheckInClientOut;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientOut;
										// Unlike the state-change branch, a Reception with staff
										// present here shows the customer's surname when a
										// customer record exists.
										if (Environment.CustomerStaff != null)
										{
											BottomHeaderText = Environment.CustomerStaff.Surname;
										}
									}									
								}
								else
								{
									if (CustomerRoom(Environment) == false)
									{
										BoxColor = Globals.BackGroundColorCheckInClientOut;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientOut;
									}
									else
									{
										BoxColor = Globals.BackGroundColorCheckInClientIn;
										ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientIn;                                        
									}
									BottomHeaderText = customerSurname;
								}
								break;
							default:
								break;
						}
					}
				}
				else
				{
					// First call: the Reception tests read the new environment's own type, since
					// no previous one is stored.
					switch (Environment.BackGroundState)
					{
						case EnvironmentBackGroundState.Alarm:
							if (Environment.TypeAlarm != null && Environment.TypeAlarm.Priority <= 2)
							{
								BoxColor = Globals.ColorAlarmLevelMax;
								ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMax;
							}
							else
							{
								BoxColor = Globals.ColorAlarmLevelMin;
								ThermostatHeaderColor = Globals.BackGroundColorThermostatAlarmLevelMin;
							}
							// In this path an alarm shows the customer surname whenever a customer
							// record exists, without checking for staff.
							if (Environment.CustomerStaff != null)
							{
								BottomHeaderText = Environment.CustomerStaff.Surname;
							}
							if (Environment.TypeAlarm != null && Globals.BigQuery.GetImageByID(Environment.TypeAlarm.IDImageOn, out ImgBottomHeaderIcon) == true)
							{
								ImageTopHeaderIconDX = ImgBottomHeaderIcon.Image;
							}
							ImgBottomHeaderIcon = null;
							break;
						case EnvironmentBackGroundState.Maintenance:
							BoxColor = Globals.BackGroundColorMaintenance;
							ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
							if (StaffRoom(Environment) == true && Environment.TypeEnvironment != EnvironmentType.Reception)
							{
								BottomHeaderText = staffSurname;
							}
							else
							{
								BottomHeaderText = string.Empty;
							}
							break;
						case EnvironmentBackGroundState.NoBooking:
							if (StaffRoom(Environment) == true && Environment.TypeEnvironment != EnvironmentType.Reception)
							{
								BoxColor = Globals.BackGroundColorMaintenance;
								ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
								Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
								BottomHeaderText = staffSurname;
							}
							else
							{
								if (CustomerRoom(Environment) == true)
								{
									BoxColor = Globals.BackGroundColorNoBookingClientIn;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBookingClientIn;
								}
								else
								{
									BoxColor = Globals.BackGroundColorNoBooking;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatNoBooking;
								}
								BottomHeaderText = customerSurname;
							}
							break;
						case EnvironmentBackGroundState.CheckIn:
							// Same outcome as the other CheckIn branches with the condition
							// inverted: customer colors unless staff are present in a
							// non-reception environment.
							if (StaffRoom(Environment) == false || Environment.TypeEnvironment == EnvironmentType.Reception)
							{
								if (CustomerRoom(Environment) == false)
								{
									BoxColor = Globals.BackGroundColorCheckInClientOut;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientOut;
								}
								else
								{
									BoxColor = Globals.BackGroundColorCheckInClientIn;
									ThermostatHeaderColor = Globals.BackGroundColorThermostatCheckInClientIn;
								}
								BottomHeaderText = customerSurname;
							}
							else
							{
								BoxColor = Globals.BackGroundColorMaintenance;
								ThermostatHeaderColor = Globals.BackGroundColorThermostatMaintenance;
								Environment.BackGroundState = EnvironmentBackGroundState.Maintenance;
								BottomHeaderText = staffSurname;
							}
							break;
						default:
							break;
					}
				}

				// Stored only after a pass without exceptions, so a failed call keeps the previous
				// environment as the comparison base.
				RelatedEnvironment = Environment;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		///<summary>
		///Vengono lanciati i caricamenti della classe figlia
		///</summary>
		public virtual void ChangeByDB()
        {
            
        }

        /// <summary>
        /// Queries the addresses of each access-type and energy property for the environment and
        /// appends them to the matching scenario list. The list is chosen by the MelvetoProperty of
        /// the first returned address, so the whole batch goes to one list. Lists are appended, not
        /// replaced, so a second call for the same environment doubles their entries. Returns false
        /// after logging if a query throws, and lists filled before the failure stay filled.
        /// </summary>
        protected bool LoadScenarios(BIGEnvironmentDB Environment)
        {
            try
            {
                List<string> CustomProperty = new List<string>() { "HolderPID_AccessType1", "HolderPID_AccessType2", "HolderPID_AccessType3", "HolderPID_AccessType4", "HolderPID_AccessType5", "HolderPID_AccessType6", "HolderPID_AccessType7", "HolderPID_Energy" };
                // Application.DoEvents processes pending window messages so the waiting form shows
                // the new text before the queries run.
                Globals.frmMessageWaiting.ChangeFormMessage($"Caricamento {Environment.EnvironmentDescription} - AccessType ...");
                Application.DoEvents();

                for (int i = 0; i < CustomProperty.Count; i++)
                {
                    // A failed or empty query skips the property, including its data-change
                    // registration.
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(CustomProperty[i], -1, Environment.ID, out List<BIGCustomInterfaceAddress> AddressList) == true && AddressList.Count > 0)
                    {
                        switch (AddressList[0].MelvetoProperty)
                        {
                            case "HolderPID_AccessType1":
                                // Created on first use, so a null list still means that access
                                // type has no addresses.
                                if (mAddScenario1 == null)
                                {
                                    mAddScenario1 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario1.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType2":
                                if (mAddScenario2 == null)
                                {
                                    mAddScenario2 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario2.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType3":
                                if (mAddScenario3 == null)
                                {
                                    mAddScenario3 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario3.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType4":
                                if (mAddScenario4 == null)
                                {
                                    mAddScenario4 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario4.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType5":
                                if (mAddScenario5 == null)
                                {
                                    mAddScenario5 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario5.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType6":
                                if (mAddScenario6 == null)
                                {
                                    mAddScenario6 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario6.AddRange(AddressList);
                                break;
                            case "HolderPID_AccessType7":
                                if (mAddScenario7 == null)
                                {
                                    mAddScenario7 = new List<BIGCustomInterfaceAddress>();
                                }
                                mAddScenario7.AddRange(AddressList);
                                break;
                            case "HolderPID_Energy":
                                // HolderPID_Energy comes last in the property list, so
                                // mAddScenario1 is already filled when access type 1 had
                                // addresses, and energy is then ignored. Only the first energy
                                // address is kept, and an existing one is not replaced.
                                if (mAddScenario1 == null && mAddEnergyEnabled == null)
                                {
                                    mAddEnergyEnabled = AddressList[0];
                                }
                                break;
                            default:
                                break;
                        }
                        // The whole returned list is registered with this object as listener,
                        // including energy addresses that were not stored.
                        Globals.AddPropertiesToDataChangeEventDispatcher(AddressList, this);
                    }        
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the do-not-disturb and window lists from scratch and registers their addresses
        /// for data changes; a query that returns false leaves the matching list empty rather than
        /// null.
        /// </summary>
        protected bool LoadDoNotDisturbAndWindowAddresses(BIGEnvironmentDB Environment)
        {
            try
            {
                Globals.frmMessageWaiting.ChangeFormMessage($"Caricamento {Environment.EnvironmentDescription} - DoNotDisturb and Windows ...");
                Application.DoEvents();

                #region DoNotDisturb
                mAddDoNotDisturb = new List<BIGCustomInterfaceAddress>();
                mAddWindows = new List<BIGCustomInterfaceAddress>();

                if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification("DoNotDisturb", -1, Environment.ID, out List<BIGCustomInterfaceAddress> AddressList) == true)
                {
                    mAddDoNotDisturb.AddRange(AddressList);
                    Globals.AddPropertiesToDataChangeEventDispatcher(AddressList, this);
                }

                // The same out variable is reused for the second query.
                if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification("WindowOpen", -1, Environment.ID, out AddressList) == true)
                {
                    mAddWindows.AddRange(AddressList);
                    Globals.AddPropertiesToDataChangeEventDispatcher(AddressList, this);
                }
                #endregion

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the holder relay pairs from Globals.GetDeviceAccessAddressesByIDEnvironment. Both
        /// arrays get one slot per entry, so index i in each refers to the same entry. Each
        /// non-empty AccessCode or GuestData is resolved with Address2Address in the logged user's
        /// culture and registered under InstanceGUID + "_" + code; for instance GUID G and code C
        /// the key is G_C. With a null or empty list the arrays keep their previous contents.
        /// </summary>
        protected bool LoadHolderNFCRFIDAccessAddresses(BIGEnvironmentDB Environment)
        {
            try
            {
                List<DeviceAccessAddresses> HolderRFIDNFCAddressesList = Globals.GetDeviceAccessAddressesByIDEnvironment(Environment.ID);
                if (HolderRFIDNFCAddressesList != null && HolderRFIDNFCAddressesList.Count > 0)
                {
                    addStandAloneHolder_rele1 = new BIGCustomInterfaceAddress[HolderRFIDNFCAddressesList.Count];
                    addStandAloneHolder_rele2 = new BIGCustomInterfaceAddress[HolderRFIDNFCAddressesList.Count];

                    for (int i = 0; i < HolderRFIDNFCAddressesList.Count; i++)
                    {
                        if (HolderRFIDNFCAddressesList[i].AccessCode != "")
                        {
                            addStandAloneHolder_rele1[i] = Globals.BigQuery.Address2Address(Environment.InstanceGUID, HolderRFIDNFCAddressesList[i].AccessCode, Globals.BIGSrv3.CurrentUserLogged.UserCultureCode);
                            Globals.DataChangeEventsDispatcher.Add(Environment.InstanceGUID + "_" + HolderRFIDNFCAddressesList[i].AccessCode, this);
                        }
                        else
                        {
                            // An empty code keeps the slot null, which StaffRoom and CustomerRoom
                            // treat as an absent relay.
                            addStandAloneHolder_rele1[i] = null;
                        }

                        if (HolderRFIDNFCAddressesList[i].GuestData != "")
                        {
                            addStandAloneHolder_rele2[i] = Globals.BigQuery.Address2Address(Environment.InstanceGUID, HolderRFIDNFCAddressesList[i].GuestData, Globals.BIGSrv3.CurrentUserLogged.UserCultureCode);
                            Globals.DataChangeEventsDispatcher.Add(Environment.InstanceGUID + "_" + HolderRFIDNFCAddressesList[i].GuestData, this);
                        }
                        else
                        {
                            addStandAloneHolder_rele2[i] = null;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs only when some thermostats are visible. It loads A properties first, then B, into
        /// ThermostatDevCl, sorts the list, and copies device ID, description key and name into
        /// SumBox.Thermostats by position. SumBox.Thermostats needs at least as many entries as
        /// ThermostatDevCl ends up with, because entries are matched by index; otherwise the copy
        /// fails and false is returned after logging.
        /// </summary>
        protected bool LoadThermostat(BIGEnvironmentDB Environment, List<ThermostatDevice> VisibleThermostatsList, ref ThermostatSummaryBox SumBox, ref List<ThermostatDeviceClass> ThermostatDevCl)
        {
            try
            {
                #region Thermostat
                if (VisibleThermostatsList.Count > 0)
                {
                    Globals.frmMessageWaiting.ChangeFormMessage($"Caricamento {Environment.EnvironmentDescription} - Devices ({VisibleThermostatsList.Count}) ...");
                    Application.DoEvents();

                    LoadThermostatsAddressPropertiesA(Environment.ID, ref VisibleThermostatsList, ref ThermostatDevCl);
                    LoadThermostatsAddressPropertiesB(Environment.ID, ref VisibleThermostatsList, ref ThermostatDevCl);

                    // Orders by DeviceID and, for the same device, puts the A entry before B:
                    // true.CompareTo(false) is 1, negated to -1. Example: entries 7B, 3A, 7A sort
                    // as 3A, 7A, 7B.
                    ThermostatDevCl.Sort((x, y) => x.DeviceID.CompareTo(y.DeviceID) + -1 * x.IsA.CompareTo(y.IsA));

                    for (int i = 0; i < ThermostatDevCl.Count; i++)
                    {
                        SumBox.Thermostats[i].IDDevice = ThermostatDevCl[i].DeviceID;
                        SumBox.Thermostats[i].CustomDescriptionKey = ThermostatDevCl[i].CustomDescriptionKey;
                        SumBox.Thermostats[i].ThermostatName = ThermostatDevCl[i].CustomDescription;
                    }
                }
                #endregion

            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// For each A property, finds the first visible thermostat not marked "B" whose device
        /// appears in the address's DeviceRoomProperty. It then gets or creates that device's A
        /// entry, with description key 1, and stores the address in the slot named by the property.
        /// Addresses that match no visible thermostat are neither stored nor registered. Exceptions
        /// are only logged, so LoadThermostat still reports success.
        /// </summary>
        private void LoadThermostatsAddressPropertiesA(int EnvironmentID, ref List<ThermostatDevice> VisibleThermostatsList, ref List<ThermostatDeviceClass> ThermostatsList)
        {
            try
            {
                List<string> PropertiesList = new List<string>
                {
                    "ThermostatPID_ActualTemperature",
                    "ThermostatPID_ActualSetpoint",
                    "ThermostatPID_ThermostatModeState",
                    "ThermostatPID_TemperatureAutomaticManual",
                    "ThermostatPID_FancoilAutomaticManual"
                };
                foreach (string melvetoProperty in PropertiesList)
                {
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(melvetoProperty, -1, EnvironmentID, out List<BIGCustomInterfaceAddress> PropertiesAddress) == true)
                    {
                        foreach (var address in PropertiesAddress)
                        {
                            //le proprietà A
                            var deviceInProperty = VisibleThermostatsList.Find(thermostat => address.DeviceRoomProperty.FindIndex(drp => drp.idDevice == thermostat.Device.ID) != -1 && thermostat.AB != "B");

                            if (deviceInProperty != null)
                            {
                                // IsA keeps the A and B entries of the same device ID apart, so
                                // each device can have one of each.
                                ThermostatDeviceClass ThermoDeviceClass = ThermostatsList.Find(t => t.DeviceID == deviceInProperty.Device.ID && t.IsA == true);
                                if (ThermoDeviceClass == null)
                                {
                                    //prima istanza quindi creo
                                    ThermoDeviceClass = new ThermostatDeviceClass();
                                    ThermoDeviceClass.DeviceID = deviceInProperty.Device.ID;
                                    ThermoDeviceClass.IsA = true;
                                    ThermoDeviceClass.CustomDescriptionKey = 1;
                                    ThermoDeviceClass.CustomDescription = deviceInProperty.Device.GetCustomDescription(1);
                                    ThermostatsList.Add(ThermoDeviceClass);
                                }

                                // A later address for the same property and device replaces the
                                // earlier one in its slot.
                                switch (address.MelvetoProperty)
                                {
                                    case "ThermostatPID_ActualTemperature":
                                        ThermoDeviceClass.AddCurrentTemperature = address;
                                        break;
                                    case "ThermostatPID_ActualSetpoint":
                                        ThermoDeviceClass.AddCurrentSetPoint = address;
                                        break;
                                    case "ThermostatPID_ThermostatModeState":
                                        ThermoDeviceClass.AddThermostatModeState = address;
                                        break;
                                    case "ThermostatPID_TemperatureAutomaticManual":
                                        ThermoDeviceClass.AddAutomaticManualTemperature = address;
                                        break;
                                    case "ThermostatPID_FancoilAutomaticManual":
                                        ThermoDeviceClass.AddAutomaticManualFancoil = address;
                                        break;
                                    default:
                                        break;
                                }
                                // Registered under InstanceGUID + "_" + Address, the same key form
                                // used for holder addresses.
                                Globals.DataChangeEventsDispatcher.Add(address.InstanceGUID + "_" + address.Address, this);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Mirror of the A loader for B properties: only thermostats with AB equal to "B" match,
        /// and their entries get IsA false, description key 2 and the "B" description.
        /// </summary>
        private void LoadThermostatsAddressPropertiesB(int EnvironmentID, ref List<ThermostatDevice> VisibleThermostatsList, ref List<ThermostatDeviceClass> ThermostatsList)
        {
            try
            {
                List<string> PropertiesList = new List<string>
                {
                    "ThermostatPID_B_ActualTemperature",
                    "ThermostatPID_B_ActualSetpoint",
                    "ThermostatPID_B_ThermostatModeState",
                    "ThermostatPID_B_TemperatureAutomaticManual",
                    "ThermostatPID_B_FancoilAutomaticManual"
                };

                foreach (string melvetoProperty in PropertiesList)
                {
                    if (Globals.BigQuery.GetWCSAddressesByPropertyIdentification(melvetoProperty, -1, EnvironmentID, out List<BIGCustomInterfaceAddress> PropertiesAddress) == true)
                    {
                        foreach (var address in PropertiesAddress)
                        {
                            //le proprietà B
                            var deviceInProperty = VisibleThermostatsList.Find(t => address.DeviceRoomProperty.FindIndex(drp => drp.idDevice == t.Device.ID) != -1 && t.AB == "B");

                            if (deviceInProperty != null)
                            {
                                var ThermoDeviceClass = ThermostatsList.Find(t => t.DeviceID == deviceInProperty.Device.ID && t.IsA == false);
                                if (ThermoDeviceClass == null)
                                {
                                    //prima istanza quindi creo
                                    ThermoDeviceClass = new ThermostatDeviceClass();
                                    ThermoDeviceClass.DeviceID = deviceInProperty.Device.ID;
                                    ThermoDeviceClass.IsA = false;
                                    ThermoDeviceClass.CustomDescriptionKey = 2;
                                    ThermoDeviceClass.CustomDescription = deviceInProperty.Device.GetCustomDescription(2, "B");
                                    ThermostatsList.Add(ThermoDeviceClass);
                                }

                                switch (address.MelvetoProperty)
                                {
                                    case "ThermostatPID_B_ActualTemperature":
                                        ThermoDeviceClass.AddCurrentTemperature = address;
                                        break;
                                    case "ThermostatPID_B_ActualSetpoint":
                                        ThermoDeviceClass.AddCurrentSetPoint = address;
                                        break;
                                    case "ThermostatPID_B_ThermostatModeState":
                                        ThermoDeviceClass.AddThermostatModeState = address;
                                        break;
                                    case "ThermostatPID_B_TemperatureAutomaticManual":
                                        ThermoDeviceClass.AddAutomaticManualTemperature = address;
                                        break;
                                    case "ThermostatPID_B_FancoilAutomaticManual":
                                        ThermoDeviceClass.AddAutomaticManualFancoil = address;
                                        break;
                                    default:
                                        break;
                                }
                                Globals.DataChangeEventsDispatcher.Add(address.InstanceGUID + "_" + address.Address, this);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Questo metodo permette di vedere se c'è un DoNotDisturb attivo
        /// </summary>
        /// <returns></returns>
        protected bool IsActiveDoNotDisturb()
        {
            bool IsActive = false;
            
            try
            {
                if (mAddDoNotDisturb != null)
                {
                    // True if any address reads "1"; the loop continues after a hit, but the
                    // result is the same.
                    foreach (var DoNotDisturbAddress in mAddDoNotDisturb)
                    {
                        if (DoNotDisturbAddress?.LastValue == "1")
                        {
                            IsActive = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }

            return IsActive;
        }
        /// <summary>
        /// Questo metodo permette di aggiornare la grafica
        /// </summary>
        /// <param name="SumBox">Il componente grafico principale</param>
        /// <returns></returns>
        protected bool RefreshDoNotDisturb(ref ThermostatSummaryBox SumBox)
        {
            try
            {
                // Only sets the icon; when do-not-disturb is inactive, the current
                // ImageBottomHeaderIcon is left as it is.
                if (IsActiveDoNotDisturb() == true)
                {
                    // The icon is read from the Icons folder under the startup path on every call;
                    // a missing file throws, and the method returns false after logging.
                    Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCN_DoNotDisturb.png"));
                    SumBox.ImageBottomHeaderIcon = Img;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the bottom header icon: staff first, then customer, else null. StaffRoom is called
        /// without an environment, so its surname comes from RelatedEnvironment, and CustomerRoom
        /// likewise sets customerSurname to empty. In a suite, staff presence yields no icon and
        /// the customer check is not made. Exceptions, such as a missing icon file, reach the
        /// caller.
        /// </summary>
        protected void CheckPersonInRoom(out Image ImageBottomHeaderIcon)
        {
            ImageBottomHeaderIcon = null;
            
            try
            {
                if (StaffRoom() == true )
                {
                    if (!isSuite)
                    {
                        Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCN_Staff_In.png"));
                        ImageBottomHeaderIcon = Img;
                    }
                }
                else if (CustomerRoom() == true)
                {
                    Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCN_Client_in.png"));
                    ImageBottomHeaderIcon = Img;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// True as soon as one window address's LastValue equals the text form of
        /// Globals.WindowsOpenValue; null entries are skipped by the null-conditional.
        /// </summary>
        protected bool IsActiveRefreshWindows()
        {
            bool IsActive = false;

            try
            {
                if (mAddWindows != null)
                {
                    foreach (var WindowOpenAddress in mAddWindows)
                    {
                        if (WindowOpenAddress?.LastValue == Globals.WindowsOpenValue.ToString())
                        {
                            IsActive = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }

            return IsActive;
        }

        protected bool RefreshWindows(ref SummaryBox SumBox)
        {
            try
            {
                // Unlike RefreshDoNotDisturb, this clears the lateral icon when no window is open.
                if (IsActiveRefreshWindows() == true)
                {                    
                    Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCD_openwindow.png"));
                    SumBox.ImageTopLateralIcon = Img;
                }
                else
                {
                    SumBox.ImageTopLateralIcon = null;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Entry i of ThermostatDevCl updates SumBox.Thermostats[i], which relies on the order set
        /// by LoadThermostat. Empty values leave the matching display field unchanged. A
        /// non-numeric value makes Convert throw, which skips the remaining thermostats and returns
        /// false after logging.
        /// </summary>
        protected bool RefreshThermostat(ref ThermostatSummaryBox SumBox, ref List<ThermostatDeviceClass> ThermostatDevCl, string Unit)
        {
            try
            {                
                for (int i = 0; i < ThermostatDevCl.Count; i++)
                {
                    if (ThermostatDevCl[i] != null)
                    {
                        if (ThermostatDevCl[i].AddCurrentTemperature != null && ThermostatDevCl[i].AddCurrentTemperature.LastValue != "")
                        {
                            if (Unit == Globals.CelsiusUnit)
                            {
                                SumBox.Thermostats[i].Temperature = Convert.ToDouble(ThermostatDevCl[i].AddCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
                            }
                            else
                            {
                                // For any unit other than Globals.CelsiusUnit, the parsed value
                                // goes through GetFahrenheitTemperature before the same
                                // formatting.
                                SumBox.Thermostats[i].Temperature = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(ThermostatDevCl[i].AddCurrentTemperature.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                            }
                        }

                        if (ThermostatDevCl[i].AddCurrentSetPoint != null && ThermostatDevCl[i].AddCurrentSetPoint.LastValue != "")
                        {
                            if (Unit == Globals.CelsiusUnit)
                            {
                                SumBox.Thermostats[i].SetPoint = Convert.ToDouble(ThermostatDevCl[i].AddCurrentSetPoint.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)).ToString("##.0");
                            }
                            else
                            {
                                SumBox.Thermostats[i].SetPoint = BIG.Static.BIG.GetFahrenheitTemperature(Convert.ToDouble(ThermostatDevCl[i].AddCurrentSetPoint.LastValue.Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))).ToString("##.0");
                            }
                        }

                        if (ThermostatDevCl[i].AddThermostatModeState != null && ThermostatDevCl[i].AddThermostatModeState.LastValue != "")
                        {

                            // Mode codes 0 to 6 map to the icons named in the cases; any other
                            // number leaves the previous status icon in place.
                            switch (Convert.ToInt32(ThermostatDevCl[i].AddThermostatModeState.LastValue))
                            {
                                case 1:
                                    //Comfort
                                    Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Comfort.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 2:
                                    //Standby
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Standby.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 3:
                                    //Economy
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Economy.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 4:
                                    //Antifreeze
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Antifreeze.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 0:
                                    //Auto
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Auto.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 5:
                                    //Manual temperature
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_ManTemp.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                case 6:
                                    //off
                                    Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_Off.png"));
                                    SumBox.Thermostats[i].ImageThermostatStatusIcon = Img;
                                    break;
                                default:
                                    break;
                            }
                        }

                        //IMAGE MANUAL

                        if (AutomaticManualState(ThermostatDevCl[i].AddAutomaticManualTemperature, ThermostatDevCl[i].AddAutomaticManualFancoil) == true)
                        {
                            // The manual icon needs both a manual flag from AutomaticManualState
                            // and mode "1"; in every other case it is cleared.
                            if (ThermostatDevCl[i].AddThermostatModeState != null && ThermostatDevCl[i].AddThermostatModeState.LastValue == "1")
                            {
                                Image Img = Image.FromFile(Path.Combine(Application.StartupPath, "Icons" + @"\" + "CCF2_manual.png"));
                                SumBox.Thermostats[i].ImageThermostatManualIcon = Img;
                            }
                            else
                            {
                                SumBox.Thermostats[i].ImageThermostatManualIcon = null;
                            }
                        }
                        else
                        {
                            SumBox.Thermostats[i].ImageThermostatManualIcon = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when either address reads "1"; a null address counts as not manual.
        /// </summary>
        protected bool AutomaticManualState(BIGCustomInterfaceAddress AutomaticManualTemperature, BIGCustomInterfaceAddress AutomaticManualSpeed)
        {
            bool Result = false;

            try
            {
                if (AutomaticManualTemperature?.LastValue == "1" || AutomaticManualSpeed?.LastValue == "1")
                {
                    Result = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);                
            }

            return Result;
        }

        #endregion Methods
    }

}
