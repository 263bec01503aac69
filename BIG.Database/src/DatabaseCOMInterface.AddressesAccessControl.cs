/*
 * Exposes payment profiles, addresses, active alarms, licence reading and access-control card and
 * reservation actions through DatabaseCOMInterface, forwarding most calls to the bigQuery object.
 * Loaded results are kept in one list field per kind. Callers run a Load method first, then read
 * the Count and Get-by-index methods. Each Load clears its list first, so a skipped load reports
 * zero items instead of stale ones. When bigQuery is null, most methods return false, 0 or null
 * without querying. Many access-control actions start a new thread and return before the work
 * ends, while a few run synchronously and return bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using BIGServer3;
using BIG.Database;
using static BIG.Static.BIG;
using static BIG.Static.Conversion;
using Dapper;

namespace BIG.Database
{
	public partial class DatabaseCOMInterface : IDatabaseCOMInterface
	{
		#region IBIGDatabaseInterface
		/// <summary>
		/// Clears the cached profiles, then fills listPaymentProfile from a where clause passed
		/// through DelphiValueToString. When bigQuery is null, the &amp;&amp; short-circuit skips
		/// the query and returns false, leaving the list null.
		/// </summary>
		public bool LoadPaymentProfile(string Where)
		{
			ClearPaymentProfileList();

			return bigQuery != null && bigQuery.GetPaymentsProfilesByWhereClause(DelphiValueToString(Where), out listPaymentProfile);
		}

		public int PaymentProfileCount()
		{
			// Reads 0 when no load has run or after ClearPaymentProfileList, because clearing sets
			// the field to null rather than leaving an empty list.
			return listPaymentProfile != null ? listPaymentProfile.Count : 0;
		}

		public BIGPaymentProfileDB GetPaymentProfile(int Index)
		{
			// Reads the list filled by LoadPaymentProfile; an index at or past Count returns null
			// instead of throwing.
			if (listPaymentProfile != null && Index < listPaymentProfile.Count) return listPaymentProfile[Index];

			return null;
		}

		public void ClearPaymentProfileList()
		{
			if (listPaymentProfile != null)
			{
				// The list is emptied and then dropped, so its old items are released and every
				// count reads 0 until the next load.
				listPaymentProfile.Clear();
				listPaymentProfile = null;
			}
		}
		public BIGPaymentProfileDB GetNewPaymentProfile()
		{
			// Builds a new, unsaved profile that shares bigQuery's connection string and trace
			// setting; bigQuery must be set, because it is dereferenced here without a check.
			return new BIGPaymentProfileDB(bigQuery.ConnectionString, bigQuery.TraceActive);
		}

		public bool GetLicenceFromFile(string FilePath, out string MachineID, out string Username, out string KeyRegistration, out string KeyVersion, out string KeyModules, out string ExceptionString)
		{
			bool Result = true;

			// All outputs start empty, so the caller gets defined values even when reading the
			// file throws.
			MachineID = "";
			Username = "";
			KeyRegistration = "";
			KeyVersion = "";
			KeyModules = "";
			ExceptionString = "";

			try
			{
				string				BigLicenseString;
				BIGLicensePlain		BIGLicensePlain = default;
				WelbeRia2KeyGeneratorException ExceptionEnum = default;

				// ReadAllText throws for a missing or unreadable path; the catch below turns that
				// into a false return, with the message placed in ExceptionString.
				BigLicenseString = System.IO.File.ReadAllText(FilePath);

				ZalmeVioGenerator BIGLicenseGenerator = new ZalmeVioGenerator(ref bigLogger);

				// When extraction returns false, the outputs stay empty but Result stays true.
				// Only an exception makes the method return false, so callers must also check
				// ExceptionString or the empty values.
				if (BIGLicenseGenerator.ExtricatKeysFromLicense(BigLicenseString, ref BIGLicensePlain, ref ExceptionEnum, ref ExceptionString))
				{
					MachineID		= BIGLicensePlain.MachineID		;
					Username		= BIGLicensePlain.UserName			;
					KeyRegistration = BIGLicensePlain.KeyRegistration	;
					KeyVersion		= BIGLicensePlain.KeyVersion		;
					KeyModules		= BIGLicensePlain.KeyModules		;
				}
			}
			catch (Exception ex)
			{
				ExceptionString = ex.Message;
				Result			= false;
			}

			return Result;
		}

		/// <summary>
		/// Fills listWWWAddresses with BIGAddress items through WWW_GetAddresses; AddressesCount
		/// and GetAddress read this list. Each string filter passes through DelphiValueToString,
		/// while the int filters go straight through.
		/// </summary>
		public bool LoadAddresses(	int		UserID				,
									string	UserLanguage		,
									string	InstanceGUID		, 
									string	Address				, 
									string	Name				, 
									string	FullName			, 
									string	DataKind			, 
									int		ServiceRead			,
									int		LogRequired			,
									int		PeriodicalRead		,
									int		Variable			,
									int		ModbusRangeID		,
									string	IDsIn				)
		{
			ClearAddressesList();

			return bigQuery != null && bigQuery.WWW_GetAddresses(UserID, DelphiValueToString(UserLanguage), DelphiValueToString(InstanceGUID), DelphiValueToString(Address), DelphiValueToString(Name), DelphiValueToString(FullName), DelphiValueToString(DataKind), ServiceRead, LogRequired, PeriodicalRead, Variable, ModbusRangeID, DelphiValueToString(IDsIn), out listWWWAddresses);
		}

		/// <summary>
		/// Takes the same filters as LoadAddresses but fills the separate listAddresses with
		/// BIGAddressDB rows via GetAddresses. That list backs AddressesLightCount, GetAddressLight
		/// and GetAddressLightByID.
		/// </summary>
		public bool LoadAddressesLight(	int		UserID				,
										string	UserLanguage		,
										string	InstanceGUID		, 
										string	Address				, 
										string	Name				, 
										string	FullName			, 
										string	DataKind			, 
										int		ServiceRead			,
										int		LogRequired			,
										int		PeriodicalRead		,
										int		Variable			,
										int		ModbusRangeID		,
										string	IDsIn				)
		{
			ClearAddressesLightList();

			return bigQuery != null && bigQuery.GetAddresses(UserID, DelphiValueToString(UserLanguage), DelphiValueToString(InstanceGUID), DelphiValueToString(Address), DelphiValueToString(Name), DelphiValueToString(FullName), DelphiValueToString(DataKind), ServiceRead, LogRequired, PeriodicalRead, Variable, ModbusRangeID, DelphiValueToString(IDsIn), out listAddresses);
		}

		public int GetAddressesCountByDeviceKind(int DeviceKind)
		{
			int Result = 0;

			// The where clause is built from the number, so DeviceKind 4 gives "ID_DEVICE_KIND =
			// 4". A failed query or a missing bigQuery leaves the count at 0, and nothing is
			// cached.
			if (bigQuery != null && bigQuery.GetAddressesByWhereClause("ID_DEVICE_KIND = " + DeviceKind, out List<BIGAddressDB> list)) Result = list.Count();

			return Result;
		}

		public BIG.Static.Enum.HiLevelDataFormat IsValidValueForAddress(string InstanceGUI, string Address, string Value)
		{
			// Starts at Invalid, so a missing bigQuery reports Invalid. Otherwise the result is
			// whatever CheckValidValueForAddress writes to its out parameter, and that call's bool
			// return is ignored. Unlike most methods here, these strings reach bigQuery without
			// DelphiValueToString.
			BIG.Static.Enum.HiLevelDataFormat HiLevelDataFormatResult = BIG.Static.Enum.HiLevelDataFormat.Invalid;

			if (bigQuery != null)
			{
				bigQuery.CheckValidValueForAddress(InstanceGUI, Address, Value, out HiLevelDataFormatResult);
				return HiLevelDataFormatResult;
			}

			return HiLevelDataFormatResult;
		}
										
		public int AddressesCount()
		{
			try
			{
				// The catch turns any exception raised while reading the count into 0.
				return listWWWAddresses != null ? listWWWAddresses.Count : 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public BIGAddress GetAddress(int Index)
		{
			// Reads the list filled by LoadAddresses; an index at or past Count gives null.
			if (listWWWAddresses != null && Index < listWWWAddresses.Count) return listWWWAddresses[Index];

			return null;
		}

		public void ClearAddressesList()
		{
			// Dropping the list makes AddressesCount read 0 and GetAddress return null until
			// LoadAddresses runs again.
			if (listWWWAddresses != null)
			{
				listWWWAddresses.Clear();
				listWWWAddresses = null;
			}
		}

		public int AddressesLightCount()
		{
			try
			{
				// Same pattern as AddressesCount, but for the list filled by LoadAddressesLight.
				return listAddresses != null ? listAddresses.Count : 0;
			}
			catch (Exception)
			{
				return 0;
			}
		}

		public BIGAddressDB GetAddressLight(int Index)
		{
			// Reads the list filled by LoadAddressesLight; an index at or past Count gives null.
			if (listAddresses != null && Index < listAddresses.Count) return listAddresses[Index];

			return null;
		}

		public BIGAddressDB GetAddressLightByID(int ID)
		{
			int Index; 

			if (listAddresses != null)
			{
				// Looks in listAddresses first; a cached row with this ID is returned without a
				// query.
				Index = listAddresses.FindIndex(address => address.ID == ID);

				if (Index > -1 && Index < listAddresses.Count) return listAddresses[Index];
				else
				{
					// Queries the DB
					if (bigQuery.GetAddressByWhereClause(" AND ADDRESSES.ID = " + ID, "IT", out List<BIGAddressDB> list)) return list[0];
					else return null;
				}
			} 
			else // Queries the DB
			{
				// On a cache miss, or when no list is loaded, the row is fetched with a clause
				// that starts with AND, plus the fixed "IT" argument. Success returns the first
				// row and failure returns null. The fetched row is not added to listAddresses.
				if (bigQuery.GetAddressByWhereClause(" AND ADDRESSES.ID = " + ID, "IT", out List<BIGAddressDB> list)) return list[0];
				else return null;
			}
		}

		public void ClearAddressesLightList()
		{
			// After clearing, GetAddressLightByID always goes to the database.
			if (listAddresses != null)
			{
				listAddresses.Clear();
				listAddresses = null;
			}
		}

		/// <summary>
		/// Writes the new settings in two places: the cached listWWWAddresses entry, if one is
		/// loaded and present, and the database row fetched by ID, which is then saved under
		/// Username. The return value reflects only the database save, so the cache can hold the
		/// new values even when the save fails or bigQuery is null.
		/// </summary>
		public bool UpdateAddressData(	int		IDAddress					,
										bool	ServiceRead					, 
										int		ReadInterval				,									
										bool	LogRequired					, 
										double	LogOnValueMinChange			, 
										int		LogOnSecondsElapsed			, 
										double	SendOnValueMinChange		,
										int		SendOnSecondsElapsed		, 
										string	Username					,
										bool	MinAllowedValueNull			,
										bool	MaxAllowedValueNull			,
										double	MinAllowedValue				,
										double	MaxAllowedValue				,
										bool	MinAllowedValueNullLog		,
										bool	MaxAllowedValueNullLog		,
										double	MinAllowedValueLog			,
										double	MaxAllowedValueLog			,
										bool	RestoreAfterReset			,
										double	LogOffset					, 
										int 	CounterKind					,
										int 	IdMeasureUnit				)
		{
			int Index; 
			bool Result = false;

			// A null list is treated like a missing ID (-1), so the cache step is skipped and only
			// the database path runs.
			Index = listWWWAddresses != null ? listWWWAddresses.FindIndex(address => address.ID == IDAddress) : -1;

			if (Index > -1)
			{
				listWWWAddresses[Index].ServiceRead				= ServiceRead		;
				listWWWAddresses[Index].ReadInterval			= ReadInterval		;
				listWWWAddresses[Index].LogRequired				= LogRequired		;
				// Cache property names drop the "On" from the parameter names (LogValueMinChange,
				// SendSecondsElapsed), while the database object keeps them (LogOnValueMinChange).
				listWWWAddresses[Index].LogValueMinChange		= LogOnValueMinChange;
				listWWWAddresses[Index].LogSecondsElapsed		= LogOnSecondsElapsed;
				listWWWAddresses[Index].SendValueMinChange		= SendOnValueMinChange;
				listWWWAddresses[Index].SendSecondsElapsed		= SendOnSecondsElapsed;
				listWWWAddresses[Index].MinAllowedValue			= MinAllowedValue	;
				listWWWAddresses[Index].MaxAllowedValue			= MaxAllowedValue	;
				listWWWAddresses[Index].MinAllowedValueNull		= MinAllowedValueNull;
				listWWWAddresses[Index].MaxAllowedValueNull		= MaxAllowedValueNull;
				listWWWAddresses[Index].MinAllowedValueLog		= MinAllowedValueLog;
				listWWWAddresses[Index].MaxAllowedValueLog		= MaxAllowedValueLog;
				listWWWAddresses[Index].MinAllowedValueNullLog	= MinAllowedValueNullLog;
				listWWWAddresses[Index].MaxAllowedValueNullLog	= MaxAllowedValueNullLog;
				listWWWAddresses[Index].LogOffset				= LogOffset			;
				listWWWAddresses[Index].RestoreAfterReset		= RestoreAfterReset	;
				// CounterKind arrives as an int and the cast to AddressesCounterKind does not
				// check the range, so a number outside the enum is stored as it is.
				listWWWAddresses[Index].CounterKind 			= (AddressesCounterKind) CounterKind	;
				listWWWAddresses[Index].IdMeasureUnit			= IdMeasureUnit		;
			}

			Result = false;

			if (bigQuery != null)
			{
				if (bigQuery.GetAddressByID(IDAddress, out BIGAddressDB AddressDB))
				{
					AddressDB.ServiceRead			= ServiceRead			;
					AddressDB.ReadInterval			= ReadInterval			;
					AddressDB.LogRequired			= LogRequired			;
					AddressDB.LogOnValueMinChange	= LogOnValueMinChange	;
					AddressDB.LogOnSecondsElapsed	= LogOnSecondsElapsed	;
					AddressDB.SendOnValueMinChange	= SendOnValueMinChange	;
					AddressDB.SendOnSecondsElapsed	= SendOnSecondsElapsed	;
					AddressDB.MinAllowedValue		= MinAllowedValue		;
					AddressDB.MaxAllowedValue		= MaxAllowedValue		;
					AddressDB.MinAllowedValueNull	= MinAllowedValueNull	;
					AddressDB.MaxAllowedValueNull	= MaxAllowedValueNull	;
					AddressDB.MinAllowedValueLog	= MinAllowedValueLog	;
					AddressDB.MaxAllowedValueLog	= MaxAllowedValueLog	;
					AddressDB.MinAllowedValueNullLog= MinAllowedValueNullLog;
					AddressDB.MaxAllowedValueNullLog= MaxAllowedValueNullLog;
					AddressDB.LogOffset				= LogOffset				;
					AddressDB.RestoreAfterReset		= RestoreAfterReset		;
					AddressDB.CounterKind			= (AddressesCounterKind) CounterKind	;
					AddressDB.IDMeasureUnit			= IdMeasureUnit			;

					// Updated is set before SaveChanges runs, and SaveChanges' bool becomes the
					// method's result.
					AddressDB.Updated = true;

					Result = AddressDB.SaveChanges(Username, false);
				}
				else
				{
					Result = false;
				}

				AddressDB = null;
			}
			else
			{
				Result = false;
			}

			return Result;
		}

		public int GetNewReadIntervalForModbusRangeIDByAddress(string InstanceGUID, string Address)
		{
			int Result = 0;

			if (bigQuery != null)
			{
				// Returns GetReadIntervalToShowByAddress's value, or 0 when bigQuery is null;
				// these strings are not passed through DelphiValueToString.
				Result = bigQuery.GetReadIntervalToShowByAddress(InstanceGUID, Address);
			}

			return Result;
		}
		
		public bool LoadActiveAlarms()
		{
			ClearActiveAlarmsList();

			// LoadActiveAlarms and LoadActiveAlarmsByState both clear and refill the same
			// listWWWActiveAlarm. The later call replaces what the earlier one loaded, and
			// ActiveAlarmCount and GetActiveAlarm read whichever ran last.
			return bigQuery != null && bigQuery.WWW_GetAlarmsActive(out listWWWActiveAlarm);
		}

		public bool LoadActiveAlarmsByState(BIGLogicLogState State)
		{
			ClearActiveAlarmsList();

			return bigQuery != null && bigQuery.WWW_GetAlarmsActiveByState(State, out listWWWActiveAlarm);
		}

		public int ActiveAlarmCount()
		{
			// Reads 0 until one of the alarm loads has run, and again after ClearActiveAlarmsList.
			return listWWWActiveAlarm != null ? listWWWActiveAlarm.Count : 0;
		}
		
		public BIGAlarmActive GetActiveAlarm(int Index)
		{
			// An index at or past Count returns null.
			if (listWWWActiveAlarm != null && Index < listWWWActiveAlarm.Count) return listWWWActiveAlarm[Index];

			return null;
		}

		public BIGAlarmActive GetActiveAlarmByIDLogic(int IDLogic, BIGLogicLogState State)
		{
			if (bigQuery != null)
			{
				// Queries the database directly instead of reading listWWWActiveAlarm, so the
				// answer reflects the current state; it returns null when bigQuery is null or the
				// query returns false.
				if (bigQuery.WWW_GetAlarmByIDLogic(IDLogic, State, out BIGAlarmActive AlarmActive)) return AlarmActive;
				else return null;
			}
			else return null;
		}
		
		public int GetAlarmsCountByIDLogicAndState(int IDLogic, BIGLogicLogState State)
		{
			int Result = 0;

			// Result stays 0 when bigQuery is null; otherwise it holds the count query's out
			// value, and the query's bool return is not checked.
			if (bigQuery != null) bigQuery.WWW_GetCountAlarmByIDLogicAndState(IDLogic, State, out Result);
			
			return Result;
		}

		public void ClearActiveAlarmsList()
		{
			if (listWWWActiveAlarm != null)
			{
				// Drops the list shared by both alarm loads.
				listWWWActiveAlarm.Clear();
				listWWWActiveAlarm = null;
			}
		}
		
		public int GetImageByNameLastBeforeDate(string Name, string Date)
		{
			// Selects the ID of the newest IMAGES row with this name whose timestamp is before
			// Date. Single quotes in Name are doubled for SQL, so a'b becomes a''b, and a null
			// Name concatenates as an empty string. Date passes through DelphiValueToString,
			// GetDateTimeWelbeRiaFormat and DateTimeToSQL. The method returns 0 without bigQuery.
			if (bigQuery != null) return bigQuery.ExecuteScalarRequest("SELECT TOP 1 ID FROM IMAGES WHERE NAME = '" + Name?.Replace("'", "''") + "' AND TIMESTAMP < " + DateTimeToSQL(GetDateTimeWelbeRiaFormat(DelphiValueToString(Date))) + " ORDER BY TIMESTAMP DESC", 30);

			return 0;
		}

		#endregion

		#region IBIGDatabaseInterface Methods

		#region Access Control Card Reservation integration

		#region IBigDatabaseInterface methods

		public bool AccessControl_CardOverlappInEnvironment(int CardID, out string CustomerOverlapping)
		{
			// The preset value keeps the out parameter defined when bigQuery is null and the &&
			// skips the query.
			CustomerOverlapping = "";

			return bigQuery != null && bigQuery.AccessControl_CardOverlappInEnvironment(CardID, out CustomerOverlapping);
		}

		public bool AccessControl_CreateReservation(ref BIGServer3.BIGServer BIGServer, int RoomID, int FromYear, int FromMonth, int FromDay, int ToYear, int ToMonth, int ToDay, string Username, out SelraLio NewReservation)
		{
			// The dates travel as separate year, month and day numbers, and only Username is
			// converted. Without bigQuery, NewReservation is null and the result is false.
			if (bigQuery != null) return bigQuery.AccessControl_CreateReservation(ref BIGServer, RoomID, FromYear, FromMonth, FromDay, ToYear, ToMonth, ToDay, DelphiValueToString(Username), out NewReservation);

			NewReservation = null;

			return false;  // No query to perform
		}

		public bool AccessControl_EditReservation(ref BIGServer3.BIGServer BIGServer, ref SelraLio EditReservation, int IDEnvironment, string ArrivalDate, string DepartureDate, string Username, string Workstation)
		{
			// Arrival and departure strings are turned into dates with GetDateTimeWelbeRiaFormat
			// before the call. The forwarded argument order differs from this method's own, with
			// Username and Workstation placed ahead of the reservation.
			return bigQuery != null && bigQuery.AccessControl_EditReservation(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(Workstation), ref EditReservation, IDEnvironment, GetDateTimeWelbeRiaFormat(DelphiValueToString(ArrivalDate)), GetDateTimeWelbeRiaFormat(DelphiValueToString(DepartureDate)), 1);
		}

		public bool AccessControl_CheckIn(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int ReservationID, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem)
		{
			// Checks in by reservation ID, forwarding CreateFirstCard along with two fixed true
			// flags. Without bigQuery, CreatedCardID is -1, the manufacturer gets a fixed enum
			// default, and the result is false.
			if (bigQuery != null) return bigQuery.AccessControl_CheckIn(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(WorkStation), ReservationID, CreateFirstCard, out CreatedCardID, out CreatedCadManufactureSystem, true, true);

			CreatedCardID = -1;
			CreatedCadManufactureSystem = ManufacturerSystem.VingCard;

			return false;
		}

		public bool AccessControl_CheckIn(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation, bool CreateFirstCard, out int CreatedCardID, out ManufacturerSystem CreatedCadManufactureSystem)
		{
			// Same as the ID overload, but the reservation object goes by ref, so the caller's
			// variable sees any replacement bigQuery makes.
			if (bigQuery != null) return bigQuery.AccessControl_CheckIn(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(WorkStation), ref Reservation, CreateFirstCard, out CreatedCardID, out CreatedCadManufactureSystem, true, true);

			CreatedCardID = -1;
			CreatedCadManufactureSystem = ManufacturerSystem.VingCard;

			return false;
		}

		public bool AccessControl_CheckOut(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int ReservationID)
		{
			// Synchronous; the bool comes straight from bigQuery, or false without it.
			return bigQuery != null && bigQuery.AccessControl_CheckOut(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(WorkStation), ReservationID);
		}

		public bool AccessControl_CheckOut(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation)
		{
			// The object overload adds a fixed false flag that the ID overload does not pass.
			return bigQuery != null && bigQuery.AccessControl_CheckOut(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(WorkStation), ref Reservation, false);
		}

		public void AccessControl_RemoveReservation(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int IDReservation)
		{
			// Returns at once; the removal runs on a new thread, and its outcome is not reported
			// to the caller.
			if (bigQuery != null)
			{
				// A lambda cannot capture a ref parameter, so BIGServer is copied into a local.
				// Any reassignment the worker makes through ref changes only this copy, never the
				// caller's variable.
				BIGServer3.BIGServer bigSrv3 = BIGServer;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					bigQuery.AccessControl_RemoveReservation(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), IDReservation);
				}).Start();
			}
		}

		public void AccessControl_RemoveReservation(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref SelraLio Reservation)
		{
			if (bigQuery != null)
			{
				// Both ref arguments are copied for the same capture rule, so the thread cannot
				// replace the caller's Reservation variable.
				BIGServer3.BIGServer	bigSrv3				= BIGServer		;
				SelraLio		currentReservation	= Reservation	;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					bigQuery.AccessControl_RemoveReservation(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), ref currentReservation);
				}).Start();
			}
		}
		 
		public bool AccessControl_AssignReservation(ref BIGServer3.BIGServer BIGServer, string Username, int ReservationID, int IDCustomer, out string CustomerName)
		{
			// The customer's name comes back through CustomerName; without bigQuery it is "???"
			// and the result is false.
			if (bigQuery != null) return bigQuery.AccessControl_AssignReservation(ref BIGServer, DelphiValueToString(Username), ReservationID, IDCustomer, out CustomerName);

			CustomerName = "???";

			return false;
		}

		public bool AccessControl_AssignReservation(ref BIGServer3.BIGServer BIGServer, string Username, ref SelraLio Reservation, int IDCustomer, out string CustomerName)
		{
			// Same as the ID overload, but the reservation goes by ref, so the caller sees any
			// replacement.
			if (bigQuery != null) return bigQuery.AccessControl_AssignReservation(ref BIGServer, DelphiValueToString(Username), ref Reservation, IDCustomer, out CustomerName);

			CustomerName = "???";

			return false;
		}

		public void AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardEnvironmentID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer			bigSrv3			= BIGServer								;
				// InstanceGUIDs must be assigned before the lambda because it is passed by ref.
				// ACException receives the out value inside the thread, but nothing reads it
				// afterwards.
				List<string>	InstanceGUIDs	= new List<string>()					;
				AccessControlException			ACException		= AccessControlException.GenericException	;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					bigQuery.AccessControl_SwitchCardEnvironmentActive(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), CardEnvironmentID, ref InstanceGUIDs, out ACException, false);
				}).Start();
			}
		}

		public void AccessControl_SwitchCardEnvironmentActive(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardEnvironmentDB CardEnvironment)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer		bigSrv3			= BIGServer								;
				// The card environment is copied for the lambda as well, so the caller's reference
				// is not swapped by the worker.
				BIGCardEnvironmentDB		cardEnv			= CardEnvironment						;
				List<string>				InstanceGUIDs	= new List<string>()					;
				AccessControlException		ACException		= AccessControlException.GenericException	;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					bigQuery.AccessControl_SwitchCardEnvironmentActive(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), ref cardEnv, ref InstanceGUIDs, out ACException, false);
				}).Start();
			}
		}

		public void AccessControl_ResendAllCardAfterChangeTimeSlot(int IDTimeSlot, ref BIGServer3.BIGServer BIGServer, string Username)
		{
			if(bigQuery != null)
			{
				// Runs synchronously, unlike the neighbouring methods. Because of the copy, a
				// reassignment of BIGServer by the callee does not reach the caller. Username is
				// passed without DelphiValueToString.
				BIGServer3.BIGServer bigSrv3 = BIGServer;

				bigQuery.AccessControl_ResendAllCardAfterChangeTimeSlot(IDTimeSlot, ref bigSrv3, Username);
			}
		}

		public void AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer bigSrv3 = BIGServer;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// The exception and instance lists are created inside the thread, so each run
					// gets its own and none outlives it.
					AccessControlException		ACException		= AccessControlException.GenericException	;
					List<string>				InstanceGUIDs	= new List<string>()					;

					bigQuery.AccessControl_LockCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), CardID, out ACException, ref InstanceGUIDs);
				}).Start();
				}
		}

		public void AccessControl_LockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer	bigSrv3		= BIGServer	;
				// The card is copied because the lambda cannot capture the ref parameter.
				BIGCardDB				currentCard	= Card		;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					AccessControlException		ACException		= AccessControlException.GenericException ;
					List<string>				InstanceGUIDs	= new List<string>()					;

					bigQuery.AccessControl_LockCard(ref bigSrv3, 
													DelphiValueToString(Username), 
													DelphiValueToString(WorkStation), 
													ref currentCard, 
													out ACException,
													ref InstanceGUIDs);
				}).Start();
				}
		}

		public void AccessControl_LockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int TemplateCardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer bigSrv3 = BIGServer;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					AccessControlException		ACException		= AccessControlException.GenericException	;

					// Only the exception out value is requested for a lock by template card; no
					// instance list is passed.
					bigQuery.AccessControl_LockCardsByIDTemplateCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), TemplateCardID, out ACException);
				}).Start();
				}
		}

		public void AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer		bigSrv3					;
				List<string>				InstanceGUIDs			;
				AccessControlException		ACException				;
	
				bigSrv3					= BIGServer								;
				InstanceGUIDs			= new List<string>()					;
				ACException				= AccessControlException.GenericException;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// ACException and InstanceGUIDs are set before the lambda; only the ref list
					// must be assigned at that point.
					bigQuery.AccessControl_UnLockCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), CardID, out ACException, ref InstanceGUIDs);
				}).Start();
				}
		}

		public void AccessControl_UnLockCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer		bigSrv3					;
				BIGCardDB					currentCard				;
				List<string>				InstanceGUIDs			;
	
				bigSrv3					= BIGServer								;
				currentCard				= Card									;
				InstanceGUIDs			= new List<string>()					;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// The card overload of unlock takes no exception argument, unlike the ID
					// overload.
					bigQuery.AccessControl_UnLockCard(ref bigSrv3, 
													DelphiValueToString(Username), 
													DelphiValueToString(WorkStation), 
													ref currentCard, 
													ref InstanceGUIDs);
				}).Start();
				}
		}

		public void AccessControl_UnlockCardsByIDTemplateCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int TemplateCardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer bigSrv3 = BIGServer;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// Unlocks every card tied to the template ID on a new thread; nothing is
					// returned.
					bigQuery.AccessControl_UnlockCardsByIDTemplateCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), TemplateCardID);
				}).Start();
			}
		}
		
		public void AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer			bigSrv3				;
				List<string>	InstanceGUIDs		;
				AccessControlException			ACException			;
	
				bigSrv3					= BIGServer						;
				InstanceGUIDs			= new List<string>()			;
				ACException				= AccessControlException.GenericException	;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// The ID overload passes InstanceGUIDs before ACException, while the card
					// overload below passes them in the opposite order.
					bigQuery.AccessControl_RemoveCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), CardID, ref InstanceGUIDs, out ACException);
				}).Start();
				}
		}

		public void AccessControl_RemoveCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer			bigSrv3				;
				BIGCardDB						currentCard			;
				List<string>	InstanceGUIDs		;
				AccessControlException			ACException			;
	
				bigSrv3					= BIGServer						;
				currentCard				= Card							;
				InstanceGUIDs			= new List<string>()			;
				ACException				= AccessControlException.GenericException	;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// The out exception comes before the ref instance list here, matching the card
					// overload's signature.
					bigQuery.AccessControl_RemoveCard(ref bigSrv3, DelphiValueToString(Username), DelphiValueToString(WorkStation), ref currentCard, out ACException, ref InstanceGUIDs);
				}).Start();
			}
		}

		public void AccessControl_RemoveAccessesToCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer			bigSrv3				;
				List<string>	InstanceGUIDs		;
	
				bigSrv3					= BIGServer						;
				InstanceGUIDs			= new List<string>()			;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// The async overloads always pass false for the final flag that
					// RemoveAccessesToCardSync takes from OnlyFromTransponders.
					bigQuery.AccessControl_RemoveAccessesToCard(ref bigSrv3,
																DelphiValueToString(Username), 
																DelphiValueToString(WorkStation), 
																CardID, 
																ref InstanceGUIDs, 
																false);
				}).Start();
			}
		}

		public void AccessControl_RemoveAccessesToCardSync(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CardID, bool OnlyFromTransponders)
		{
			if (bigQuery != null)
			{
				List<string> InstanceGUIDs = new List<string>();
				// Synchronous form. The caller's BIGServer goes by ref directly, so reassignments
				// reach the caller, and OnlyFromTransponders is forwarded instead of a fixed
				// false. The method still returns void, so failures are not reported.
				bigQuery.AccessControl_RemoveAccessesToCard(ref BIGServer,
															DelphiValueToString(Username),
															DelphiValueToString(WorkStation),
															CardID,
															ref InstanceGUIDs,
															OnlyFromTransponders);
			}
		}

		public void AccessControl_RemoveAccessesToCard(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, ref BIGCardDB Card)
		{
			if (bigQuery != null)
			{
				BIGServer3.BIGServer			bigSrv3				;
				BIGCardDB						currentCard			;
				List<string>	InstanceGUIDs		;
	
				bigSrv3					= BIGServer						;
				currentCard				= Card							;
				InstanceGUIDs			= new List<string>()			;

				// Async procedure
				new System.Threading.Thread(() =>
				{
					// Same call as the ID overload, but with the copied card passed by ref.
					bigQuery.AccessControl_RemoveAccessesToCard(ref bigSrv3,
																DelphiValueToString(Username), 
																DelphiValueToString(WorkStation), 
																ref currentCard, 
																ref InstanceGUIDs, 
																false);
				}).Start();
			}
		}

		public bool AccessControl_LockCustomerStaff(ref BIGServer3.BIGServer BIGServer, string Username, string WorkStation, int CustomerStaffID)
		{
			// Runs synchronously and returns bigQuery's result, or false when bigQuery is null.
			return bigQuery != null && bigQuery.AccessControl_LockCustomerStaff(ref BIGServer, DelphiValueToString(Username), DelphiValueToString(WorkStation), CustomerStaffID);
		}

		#endregion

		#endregion

		#endregion
	}
}
