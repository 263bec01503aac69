/*
 * Exposes query results to callers through one cached list field per kind of record: users, user
 * and group permissions, Telegram users, functions, protection levels, known devices, commands,
 * device actions, devices, Salto tags and time slots. Each Load method first calls the matching
 * Clear method and then fills the field from bigQuery. Callers then walk the result with the Count
 * and Get(Index) pair, so a new Load replaces whatever an earlier one left. The GetXByID lookups
 * search the cached list before falling back to the database. Factory methods return new record
 * objects built on bigQuery's connection string and trace flag. The CreateUpdateDelete methods
 * regenerate the addresses under a tree node.
 */
using BIG.Database.Classes;

namespace BIG.Database
{
	public partial class DatabaseCOMInterface : BIG.Database.IDatabaseCOMInterface
	{
		/// <summary>
		/// Load the permissions of the user group passed as parameter for the given object
		/// </summary>
		public bool GetPermissionObjectByIDUserIDObject(int IDUserGroup, int ObjectID, BIG.Static.Enum.PermissionObjectKind ObjectKind)
		{
			// Clearing first means a skipped or failed query leaves the field null, so
			// UserGroupPermissionCount reports 0 instead of rows from an earlier call.
			this.ClearUserGroupPermissionList();
			// The out argument writes straight into listUserGroupPermission. If bigQuery is null,
			// the && short-circuits and the field keeps the null set by the clear.
			// LoadPermissionObjectByIDUser calls the same query method with -1 instead of a
			// specific object ID.
			return (this.bigQuery != null && this.bigQuery.GetPermissionObjectByIDUser(IDUserGroup, ObjectKind, out this.listUserGroupPermission, ObjectID));
		}
		/// <summary>
		///
		/// </summary>
		public int UserGroupPermissionCount()
		{
			// A list that was never loaded or has been cleared counts as 0, so callers can loop
			// from 0 to this value without a null check.
			if(this.listUserGroupPermission != null)
			{
				return this.listUserGroupPermission.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGPermissionObject? GetUserGroupPermission(int Index)
		{
			// Returns null when nothing is loaded or Index is Count or more; with 3 entries, Index
			// 3 gives null.
			if(this.listUserGroupPermission != null && Index < this.listUserGroupPermission.Count)
			{
				return this.listUserGroupPermission[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearUserGroupPermissionList()
		{
			// The list is emptied before the reference is dropped, so any other holder of the same
			// list instance also sees it empty.
			if(this.listUserGroupPermission != null)
			{
				this.listUserGroupPermission.Clear();
				this.listUserGroupPermission = null;
			}
		}

		// VAR BIGTELEGRAMUSERS START

		/// <summary>
		///
		/// </summary>
		public bool LoadTelegramUsers()
		{
			// Same clear-then-load pattern as the permission lists; listTelegramUser is replaced
			// on every call.
			this.ClearTelegramUserList();
			// Passes no filter text, unlike LoadTelegramUsersByStatusAndNameAndSurname below.
			return (this.bigQuery != null && this.bigQuery.GetTelegramUsersByWhereClause("", out this.listTelegramUser));
		}
		/// <summary>
		///
		/// </summary>
		public BIGTelegramUsersDB? GetTelegramUserByChatID(int ChatId)
		{
			// Queries the database directly and neither reads nor replaces listTelegramUser.
			if(this.bigQuery != null)
			{
				return this.bigQuery.GetTelegramUserByChatID(ChatId);
			}
			return null;
		}
		/// <summary>
		/// load telegramusers list by instance GUID, status, name and surname
		/// </summary>
		public bool LoadTelegramUsersByStatusAndNameAndSurname(string InstanceGUID, int Status, string Name, string Surname)
		{
			this.ClearTelegramUserList();
			// Each string argument goes through DelphiValueToString before the query; Status is
			// passed as given.
			return (this.bigQuery != null && this.bigQuery.GetTelegramUsersByINSTANCEGUIDAndStatusAndNameAndSurname(BIG.Static.Conversion.DelphiValueToString(InstanceGUID), Status, BIG.Static.Conversion.DelphiValueToString(Name), BIG.Static.Conversion.DelphiValueToString(Surname), out this.listTelegramUser));
		}
		/// <summary>
		///
		/// </summary>
		public int TelegramUserCount()
		{
			// Returns 0 when no Telegram user list is loaded.
			if (this.listTelegramUser == null)
			{
				return 0;
			}
			return this.listTelegramUser.Count;
		}
		/// <summary>
		///
		/// </summary>
		public BIGTelegramUsersDB? GetTelegramUser(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listTelegramUser != null && Index < this.listTelegramUser.Count)
			{
				return this.listTelegramUser[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearTelegramUserList()
		{
			// Empties and drops listTelegramUser, so TelegramUserCount returns 0 afterwards.
			if (this.listTelegramUser != null)
			{
				this.listTelegramUser.Clear();
				this.listTelegramUser = null;
			}
		}

		// VAR BIGTELEGRAMUSERS END

		// VAR BIGUSER START

		//----------------------------------------
		//s:BIG.Database.Objects.BIGUserDB
		/// <summary>
		///
		/// </summary>
		public bool LoadUser(int CurrentUserLogged_IDLevelProtection)
		{
			// Any earlier user list is discarded before the new query fills listUser.
			this.ClearUserList();
			// Keeps users who are not named 'System', are not deleted, and whose level row has
			// VERSION 0 or 2 and a LEVEL_PROTECTION value at least that of the level whose ID is
			// passed in. For example, if that level's LEVEL_PROTECTION is 3, users at 3 or 5 are
			// returned and users at 1 are not.
			return (this.bigQuery != null && this.bigQuery.GetBIGUsersByQuery("SELECT USERS.* FROM USERS INNER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID WHERE USERS.USERNAME!='System' AND USERS.DELETED = 0 AND (LEVELS_PROTECTION.LEVEL_PROTECTION >= (SELECT LEVEL_PROTECTION FROM Levels_Protection WHERE ID=" + CurrentUserLogged_IDLevelProtection.ToString() + ")) AND (LEVELS_PROTECTION.VERSION=0 OR LEVELS_PROTECTION.VERSION=2);", out this.listUser));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadUserByKindAndUsername(BIG.Static.Enum.UserKind UserKind, string Username, int CurrentUserLogged_IDLevelProtection, bool Integration)
		{
			// The username is normalised once, and the same value feeds both the log line and the
			// LIKE filter.
			string _Username = BIG.Static.Conversion.DelphiValueToString(Username);

			// Logging runs before the bigQuery check, so a call is logged even when it then
			// returns false.
			this.bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "userkind = " + UserKind  + "| username = " + BIG.Static.Conversion.StrToSQL(_Username) + "| CurrentUserLogged_IDLevelProtection = " + CurrentUserLogged_IDLevelProtection);
			string whereClause;
			this.ClearUserList();
			if (this.bigQuery != null)
			{
				// whereClause is appended after the fixed conditions, so each fragment starts with
				// " AND".
				whereClause = "";
				// A username that is empty or all whitespace adds no name filter.
				if (_Username.Trim() != "")
				{
					// Both sides carry % wildcards, so the search is a substring match: "ann"
					// matches "joanna".
					whereClause = " AND USERNAME LIKE '%" + BIG.Static.Conversion.StrToSQL(_Username) + "%'";
				}

				// ISNULL treats a NULL INTEGRATION column as 0, so passing Integration false also
				// matches rows where the column was never set.
				whereClause += " AND ISNULL(USERS.INTEGRATION, 0) = " + BIG.Static.Conversion.GetBitFromBoolean(Integration) + " ";
				// The kind only decides whether users linked to a CUSTOMERS_STAFF row are excluded
				// (Simple) or required (any other kind).
				if (UserKind == BIG.Static.Enum.UserKind.Simple)
				{
					// ISNULL(ID_USER,0) keeps a NULL ID_USER in CUSTOMERS_STAFF from making NOT IN
					// unknown for every user, which would return no rows. Because the same users
					// are excluded, ID_CUSTOMER_STAFF from the LEFT JOIN is always NULL in this
					// branch.
					return (this.bigQuery != null && this.bigQuery.GetBIGUsersByQuery("SELECT USERS.*, CUSTOMERS_STAFF.ID AS ID_CUSTOMER_STAFF FROM USERS INNER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE USERS.USERNAME!='System' AND USERS.DELETED = 0 AND (LEVELS_PROTECTION.LEVEL_PROTECTION >= (SELECT LEVEL_PROTECTION FROM Levels_Protection WHERE ID=" + CurrentUserLogged_IDLevelProtection + ")) AND (LEVELS_PROTECTION.VERSION=0 OR LEVELS_PROTECTION.VERSION=2) " + whereClause + " AND USERS.ID NOT IN (SELECT ISNULL(ID_USER,0) FROM [CUSTOMERS_STAFF])", out this.listUser));
				}
				// Every user kept here matches the IN subquery, so the LEFT JOIN fills
				// ID_CUSTOMER_STAFF with a staff row ID.
				return (this.bigQuery != null && this.bigQuery.GetBIGUsersByQuery("SELECT USERS.*, CUSTOMERS_STAFF.ID AS ID_CUSTOMER_STAFF FROM USERS INNER JOIN LEVELS_PROTECTION ON USERS.ID_LEVEL_PROTECTION = LEVELS_PROTECTION.ID  LEFT JOIN CUSTOMERS_STAFF ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE USERS.USERNAME!='System' AND USERS.DELETED = 0 AND (LEVELS_PROTECTION.LEVEL_PROTECTION >= (SELECT LEVEL_PROTECTION FROM Levels_Protection WHERE ID=" + CurrentUserLogged_IDLevelProtection + ")) AND (LEVELS_PROTECTION.VERSION=0 OR LEVELS_PROTECTION.VERSION=2) " + whereClause + " AND USERS.ID IN (SELECT ISNULL(ID_USER,0) FROM [CUSTOMERS_STAFF])", out this.listUser));
			}
			// Reached only when bigQuery is null; listUser stays null from the clear above.
			return false;
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadUserByWhere(string Where)
		{
			this.ClearUserList();
			// Where is handed to the query method as given, without the DelphiValueToString step
			// that LoadDeviceByWhere applies.
			return (this.bigQuery != null && this.bigQuery.GetBIGUsersByWhereClause(Where, out this.listUser));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadUserByGroupID(int IDGroup)
		{
			this.ClearUserList();
			// Fills listUser with the users returned for the group ID.
			return (this.bigQuery != null && this.bigQuery.GetUserByUserGroupID(IDGroup, out this.listUser));
		}
		/// <summary>
		///
		/// </summary>
		public int UserCount()
		{
			// Returns 0 when no user list is loaded.
			if (this.listUser == null)
			{
				return 0;
			}
			return this.listUser.Count;
		}
		/// <summary>
		///
		/// </summary>
		public BIGUserDB? GetUser(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if (this.listUser != null && Index < this.listUser.Count)
			{
				return this.listUser[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public BIGUserDB? GetUserByID(int ID)
		{
			// The cached listUser is searched first, so a user loaded by an earlier Load call is
			// returned without a database round trip.
			BIGUserDB? returnValue = null;
			System.Exception? error = null;
			// FindIndex returns -1 when no cached user has this ID, which falls through to the
			// database lookup.
			if (this.listUser != null)
			{
				int index = this.listUser.FindIndex(user => user.ID == ID);
				if (index > -1)
				{
					returnValue = this.listUser[index];
				}
			}
			// Reached on a cache miss; bigQuery is dereferenced with !, so this path needs a
			// connected query object.
			if(returnValue == null)
			{
				// The error out value is collected but not used.
				if (!this.bigQuery!.GetUserByID(ID, out returnValue, out error))
				{
					// A failed lookup forces null, so a partly filled object is never returned.
					returnValue = null;
				}
				// update relative permission list
				if (returnValue != null)
				{
					// Only users fetched here get LoadPermissionFromDB; a user found in the cache
					// is returned exactly as the earlier Load call left it.
					returnValue.LoadPermissionFromDB();
				}
			}
			return returnValue;
		}
		/// <summary>
		///
		/// </summary>
		public BIGUserDB? GetUserByUsername(string Username)
		{
			// The result lands in a local list, so listUser is left untouched.
			System.Collections.Generic.List<BIGUserDB>? internalList = null;

			// Matches the exact username among non-deleted users, after DelphiValueToString and
			// then StrToSQL.
			if (this.bigQuery!.GetUserByQuery("SELECT * FROM USERS WHERE USERNAME='" + BIG.Static.Conversion.StrToSQL(BIG.Static.Conversion.DelphiValueToString(Username)) + "' AND USERS.DELETED = 0;", out internalList))
			{
				// update relative permission list
				internalList[0].LoadPermissionFromDB();
				// Returns the first row, after its permissions have been loaded.
				return internalList[0];
			}
			// Returned when the query reports failure.
			return null;
		}

		/// <summary>
		///
		/// </summary>
		public BIGUserDB? GetUserByTelegramChatID(string TelegramChatID)
		{
			// Direct pass-through to bigQuery with the chat ID string as given.
			return this.bigQuery!.GetUserByTelegramChatID(TelegramChatID);
		}

		/// <summary>
		///
		/// </summary>
		public void ClearUserList()
		{
			// Empties and drops listUser, so UserCount returns 0 and GetUserByID goes to the
			// database.
			if (this.listUser != null)
			{
				this.listUser.Clear();
				this.listUser = null;
			}
		}
		//----------------------------------------
		//s:BIG.Database.Objects.UserGroupDB
		/// <summary>
		///
		/// </summary>
		public bool IsUserInUserGroup(int IDUser, int IDUserGroup)
		{
			// Counts link rows for this user and group; any count above 0, including duplicates,
			// means true.
			return System.Convert.ToInt32(this.bigQuery!.GetScalarRequestValue("COUNT(ID)", "USERS_USERGROUPS", "ID_USER=" + IDUser.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString())) > 0; 
		}

		//----------------------------------------
		//s:BIG.Database.Objects.UserDB
		/// <summary>
		///
		/// </summary>
		public bool ImportUserFromXLS(ref BIGServer3.BIGServer BIGServer, string FileName, int IDLevelProtection, out string Error)
		{
			// Passes the server by ref and returns the query's result and error text unchanged.
			return this.bigQuery!.ImportUserFromXLS(ref BIGServer, FileName, IDLevelProtection, out Error);
		}
		/// <summary>
		/// 
		/// </summary>
		public BIGUserDB? GetNewUser()
		{
			// The new user shares this object's logger reference, bigQuery's connection string and
			// its trace flag; it is not added to listUser.
			return new BIGUserDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}
		//---------------------------------------- END User, UserGroupDB, UserDB

		//s:BIG.Database.Objects.UserUserGroupRelationDB
		//----------------------------------------
		/// <summary>
		/// 
		/// </summary>
		public bool AddUserObjectRelation(int IDUser, int IDObject, BIG.Static.Enum.PermissionObjectKind ObjectKind, bool Permission, bool ReadOnly, bool Favourite, string Username)
		{
			// Only Username is normalised; the IDs, kind and flags go to the query unchanged.
			return this.bigQuery!.AddUserObjectRelation(IDUser, IDObject, ObjectKind, Permission, ReadOnly, Favourite, BIG.Static.Conversion.DelphiValueToString(Username));
		}
		/// <summary>
		///
		/// </summary>
		public bool RemoveUserObjectRelation(int IDUser, int IDObject, BIG.Static.Enum.PermissionObjectKind ObjectKind)
		{
			// Returns the query method's result directly.
			return this.bigQuery!.RemoveUserObjectRelation(IDUser, IDObject, ObjectKind);
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadPermissionObjectByIDUser(int IDUser, BIG.Static.Enum.PermissionObjectKind ObjectKind)
		{
			// listUserPermission is separate from listUserGroupPermission, so loading one kind
			// does not disturb the other.
			this.ClearUserPermissionList();
			// Passes -1 where GetPermissionObjectByIDUserIDObject passes a specific object ID.
			return (this.bigQuery != null && this.bigQuery.GetPermissionObjectByIDUser(IDUser, ObjectKind, out this.listUserPermission, -1));
		}
		/// <summary>
		///
		/// </summary>
		public int UserPermissionCount()
		{
			// Returns 0 when no user permission list is loaded.
			if(this.listUserPermission != null)
			{
				return this.listUserPermission.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGPermissionObject? GetUserPermission(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listUserPermission != null && Index < this.listUserPermission.Count)
			{
				return this.listUserPermission[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearUserPermissionList()
		{
			// Empties and drops listUserPermission.
			if(this.listUserPermission != null)
			{
				this.listUserPermission.Clear();
				this.listUserPermission = null;
			}
		}

		//s:BIG.Database.Objects.FunctionDB
		/// <summary>
		///
		/// </summary>
		public bool LoadFunction()
		{
			// Any earlier function list is discarded before reloading.
			this.ClearFunctionList();
			if (this.bigQuery != null)
			{
				// Only rows whose Kind equals the integer value of FunctionKind.VIEWER are loaded.
				return this.bigQuery!.GetFunctionByQuery("SELECT * FROM Functions WHERE Kind=" + ((int)BIG.Static.Enum.FunctionKind.VIEWER).ToString(), out  this.listFunction);
			}
			return false;
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadFunctionByCategory(BIG.Static.Enum.FunctionsCategory Category)
		{
			this.ClearFunctionList();

			// The query always starts with the VIEWER kind filter, just like the parameterless
			// LoadFunction.
			string whereClause = "SELECT * FROM Functions WHERE Kind=" + ((int)BIG.Static.Enum.FunctionKind.VIEWER).ToString();
			// Undefined means no category filter, so this then returns the same rows as
			// LoadFunction().
			if (Category != BIG.Static.Enum.FunctionsCategory.Undefined)
			{
				whereClause += " AND CATEGORY = " + ((int)Category);
			}

			// This loader does not set UserLanguage on the loaded functions; only the
			// LoadFunction(string) overload does.
			return (this.bigQuery != null && this.bigQuery!.GetFunctionByQuery(whereClause, out  this.listFunction));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadFunction(string UserLanguage)
		{
			// The load result is returned unchanged; the language is then applied to whatever rows
			// are in listFunction.
			bool returnValue = this.LoadFunction();
			// When the load fails or returns no rows, the loop is skipped.
			if(this.listFunction != null && this.listFunction.Count > 0)
			{
				for(int i=0;i<this.listFunction.Count;i++)
				{
					// Every loaded function gets the same normalised language value.
					this.listFunction[i].UserLanguage = BIG.Static.Conversion.DelphiValueToString(UserLanguage);
				}
			}
			return returnValue;
		}
		/// <summary>
		///
		/// </summary>
		public int FunctionCount()
		{
			// Returns 0 when no function list is loaded.
			if(this.listFunction != null)
			{
				return this.listFunction.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGFunctionDB? GetFunction(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listFunction != null && Index < this.listFunction.Count)
			{
				return this.listFunction[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearFunctionList()
		{
			// Empties and drops listFunction.
			if(this.listFunction != null)
			{
				this.listFunction.Clear();
				this.listFunction = null;
			}
		}

		//s:BIG.Database.Objects.LevelsProtection
		/// <summary>
		///
		/// </summary>
		public bool LoadLevelProtection()
		{
			// Any earlier level list is discarded before reloading.
			this.ClearLevelProtectionList();
			if (this.bigQuery != null)
			{
				// ORDER BY puts the lowest LEVEL_PROTECTION value at index 0; only VERSION 0 or 2
				// rows are read, the same versions the user queries accept.
				if (this.bigQuery.GetLevelsProtectionByQuery("SELECT * FROM Levels_Protection WHERE VERSION=0 OR VERSION=2 ORDER BY LEVEL_PROTECTION", out this.listLevelProtection))
				{
					// update relative permission list
					for (int i = 0; i < this.listLevelProtection.Count; i++)
					{
						// Each level loads its own permissions before the method returns, so the
						// list can be used as soon as it is read.
						this.listLevelProtection[i].LoadPermissionFromDB();
					}
					// Returns true even when no rows came back; only a failed query or a null
					// bigQuery gives false.
					return true;
				}
				return false;
			}
			return false;
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadLevelProtection(string UserLanguage)
		{
			// The load's own result is returned; the language is applied afterwards to whatever
			// rows are in the list.
			bool returnValue = this.LoadLevelProtection();
			if(this.listLevelProtection != null && this.listLevelProtection.Count > 0)
			{
				for(int i=0;i<this.listLevelProtection.Count;i++)
				{
					// Every loaded level gets the same normalised language value.
					this.listLevelProtection[i].UserLanguage = BIG.Static.Conversion.DelphiValueToString(UserLanguage);
				}
			}
			return returnValue;
		}
		/// <summary>
		///
		/// </summary>
		public int LevelProtectionCount()
		{
			// Returns 0 when no level list is loaded.
			if(this.listLevelProtection != null)
			{
				return this.listLevelProtection.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGLevelsProtectionDB? GetLevelProtection(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listLevelProtection != null && Index < this.listLevelProtection.Count)
			{
				return this.listLevelProtection[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearLevelProtectionList()
		{
			// Empties and drops listLevelProtection.
			if(this.listLevelProtection != null)
			{
				this.listLevelProtection.Clear();
				this.listLevelProtection = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public BIGKnownDeviceDB? GetNewKnownDevice()
		{
			// The new device shares this object's logger reference, connection string and trace
			// flag; it is not added to listKnownDevices.
			return new BIGKnownDeviceDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}

		//s:BIG.Database.Objects.KnownDevicesDB
		//----------------------------------------
		/// <summary>
		/// 
		/// </summary>
		public void ClearKnowDeviceForEkinex()
		{
			// Does nothing when bigQuery is null.
			if (this.bigQuery != null)
			{
				this.bigQuery!.ClearKnowDeviceForEkinex();
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public bool LoadKnownDevicesByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem)
		{
			// Unlike most loaders in this class, the known-device loaders return true only when at
			// least one device is found.
			this.ClearKnownDeviceList();
			if (this.bigQuery != null)
			{
				// LoadKnownDevice(true) runs before the filter call, so the filtered result is
				// taken from a freshly loaded set.
				this.bigQuery.LoadKnownDevice(true);
				// The result is assigned to the field directly rather than through an out
				// argument.
				this.listKnownDevices = bigQuery.GetKnownDevicesIDByManufacturerSystem(ManufacturerSystem);
				return this.listKnownDevices.Count > 0;
			}
			return false;
		}
		/// <summary>
		/// 
		/// </summary>
		public bool LoadKnownDevicesByIDDevice(int ID)
		{
			this.ClearKnownDeviceList();
			if (this.bigQuery != null)
			{
				// The list comes back through the out argument, and its Count decides the return
				// value.
				this.bigQuery.LoadKnownDeviceByIDDevice(ID, out this.listKnownDevices);
				return this.listKnownDevices.Count > 0;
			}
			return false;
		}
		/// <summary>
		/// 
		/// </summary>
		public bool LoadKnownDevicesByManufacturerSystemAndDeviceFamily(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, BIG.Static.Enum.DeviceFamily DeviceFamily)
		{
			this.ClearKnownDeviceList();
			if (this.bigQuery != null)
			{
				// Reloads known devices before filtering, as in
				// LoadKnownDevicesByManufacturerSystem.
				this.bigQuery.LoadKnownDevice(true);
				this.listKnownDevices = bigQuery.GetKnownDevicesIDByManufacturerSystemAndDeviceFamily(ManufacturerSystem, DeviceFamily);
				return this.listKnownDevices.Count > 0;
			}
			return false;
		}
		/// <summary>
		/// 
		/// </summary>
		public bool LoadKnownDevicesByGatewayKind(BIG.Static.Enum.GatewayKind GatewayKind)
		{
			this.ClearKnownDeviceList();
			if (this.bigQuery != null)
			{
				// Reloads known devices before filtering by gateway kind.
				this.bigQuery.LoadKnownDevice(true);
				this.listKnownDevices = bigQuery.GetKnownDevicesByGatewayKind(GatewayKind);
				return this.listKnownDevices.Count > 0;
			}
			return false;
		}
		/// <summary>
		///
		/// </summary>
		public int KnownDeviceCount()
		{
			// Returns 0 when no known-device list is loaded.
			if(this.listKnownDevices != null)
			{
				return this.listKnownDevices.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGKnownDeviceDB? GetKnownDevice(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listKnownDevices != null && Index < this.listKnownDevices.Count)
			{
				return this.listKnownDevices[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public void ClearKnownDeviceList()
		{
			// Empties and drops listKnownDevices.
			if(this.listKnownDevices != null)
			{
				this.listKnownDevices.Clear();
				this.listKnownDevices = null;
			}
		}
		//------------------- END BIG.Database.Objects.KnownDevicesDB

		//s:BIG.Database.Objects.Command
		//----------------------------------------
		/// <summary>
		///
		/// </summary>
		public bool LoadCommandsByIdDeviceAction(int IDDeviceAction, string UserLanguage)
		{
			// Any earlier command list is discarded before reloading.
			this.ClearCommandsList();
			// UserLanguage is passed as given, without DelphiValueToString.
			return (this.bigQuery != null && this.bigQuery.GetCommandsByIdDeviceAction(IDDeviceAction, UserLanguage, out this.listCommands));
		}
		/// <summary>
		///
		/// </summary>
		public int CommandsCount()
		{
			if(this.listCommands != null)
			{
				return this.listCommands.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGCommand? GetCommand(int Index)
		{
			if(this.listCommands != null && Index < this.listCommands.Count)
			{
				return this.listCommands[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public BIGCommand? GetNewCommand()
		{
			// Unlike the other factory methods, this one takes no logger, connection string or
			// trace flag.
			return new BIGCommand();
		}
		/// <summary>
		///
		/// </summary>
		public void ClearCommandsList()
		{
			// Empties and drops listCommands.
			if(this.listCommands != null)
			{
				this.listCommands.Clear();
				this.listCommands = null;
			}
		}

		//s:BIG.Database.Objects.DeviceActionDB
		//----------------------------------------
		/// <summary>
		///
		/// </summary>
		public bool LoadDevicesActionsByIDDevice(int IDDevice)
		{
			// Any earlier device-action list is discarded before reloading.
			this.ClearDevicesActionsList();
			// Passes no extra filter, unlike the card-type overload below.
			return (this.bigQuery!=null && this.bigQuery.GetDevicesActionsByIdDevice(IDDevice, "", out this.listDeviceAction));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadDevicesActionsByIDDeviceCardTypeCardDirectionAccessResult(int IDDevice, BIG.Static.Enum.CardType CardType, BIG.Static.Enum.MelvetoWCS_AccessControlResult CardDirection, BIG.Static.Enum.MelvetoWCS_AccessControlResult AccessResult)
		{
			this.ClearDevicesActionsList();
			if(this.bigQuery != null)
			{
				// The fragment starts without AND, so the query method receives it as a complete
				// condition.
				string whereClause = "";
				// The card type filter is always applied.
				whereClause += " CARD_TYPE = " + ((int) CardType).ToString();
				// NotAssociated skips the direction filter. For example, if CardType casts to 2,
				// CardDirection is NotAssociated and AccessResult casts to 1, the fragment becomes
				// " CARD_TYPE = 2 AND ACCESS_RESULT = 1".
				if (CardDirection != BIG.Static.Enum.MelvetoWCS_AccessControlResult.NotAssociated) // = 999
				{
					whereClause += " AND CARD_DIRECTION = " + ((int) CardDirection).ToString();
				}
				// AccessResult uses the same NotAssociated value to mean that no access-result
				// filter is applied.
				if (AccessResult != BIG.Static.Enum.MelvetoWCS_AccessControlResult.NotAssociated) // = 999
				{
					whereClause += " AND ACCESS_RESULT = " + ((int) AccessResult).ToString();
				}
				return this.bigQuery.GetDevicesActionsByIdDevice(IDDevice, whereClause, out this.listDeviceAction);
			}
			return false;
		}
		/// <summary>
		///
		/// </summary>
		public int DevicesActionsCount()
		{
			// Returns 0 when no device-action list is loaded.
			if(this.listDeviceAction != null)
			{
				return this.listDeviceAction.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDevicesActionsDB? GetDeviceAction(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listDeviceAction != null && Index < this.listDeviceAction.Count)
			{
				return this.listDeviceAction[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDevicesActionsDB? GetDeviceActionByID(int ID)
		{
			// The cached listDeviceAction is searched first, as in GetUserByID.
			BIGDevicesActionsDB? returnValue = null;
			if (this.listDeviceAction != null)
			{
				int index = this.listDeviceAction.FindIndex(deviceAction => deviceAction.ID == ID);
				if (index > -1)
				{
					returnValue = this.listDeviceAction[index];
				}
			}
			// On a cache miss the database is asked, and the query's bool result is not checked;
			// the out value alone decides what is returned.
			if(returnValue == null)
			{
				this.bigQuery!.GetDeviceActionByID(ID, out returnValue);
			}
			return returnValue;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDevicesActionsDB? GetNewDeviceAction()
		{
			// The new device action shares this object's logger reference, connection string and
			// trace flag.
			return new BIGDevicesActionsDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}
		/// <summary>
		///
		/// </summary>
		public void ClearDevicesActionsList()
		{
			// Empties and drops listDeviceAction.
			if(this.listDeviceAction != null)
			{
				this.listDeviceAction.Clear();
				this.listDeviceAction = null;
			}
		}

		//s:BIGEnvironmentDevice
		//----------------------------------------
		/// <summary>
		///
		/// </summary>
		public bool LoadAccessControlDeviceByEnvironmentID(int IDEnvironment)
		{
			// All device loaders below share listDevice, so each one replaces the result of any
			// other.
			this.ClearDeviceList();
			return (this.bigQuery != null && this.bigQuery.GetAccessControlDevicesByIDEnvironment(IDEnvironment, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadDeviceByWhere(string Where)
		{
			this.ClearDeviceList();
			// Where is normalised here, unlike in LoadUserByWhere and
			// LoadDeviceByManufacturerSystemAndWhere.
			string _Where = BIG.Static.Conversion.DelphiValueToString(Where);
			return (this.bigQuery != null && this.bigQuery.GetDevicesByWhereClause(_Where, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadDeviceByEnvironmentID(int IDEnvironment)
		{
			this.ClearDeviceList();
			// Fills listDevice with the devices returned for the environment ID.
			return (this.bigQuery != null && this.bigQuery.GetDevicesByIDEnvironment(IDEnvironment, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadDeviceByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem)
		{
			this.ClearDeviceList();
			// Fills listDevice with the devices returned for the manufacturer system.
			return (this.bigQuery != null && this.bigQuery.GetDevicesByManufacturerSystem(ManufacturerSystem, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadDeviceByManufacturerSystemAndWhere(BIG.Static.Enum.ManufacturerSystem ManufacturerSystem, string Where)
		{
			this.ClearDeviceList();
			// Where is passed to the query as given.
			return (this.bigQuery != null && this.bigQuery.GetDevicesByManufacturerSystemAndWhere(ManufacturerSystem, Where, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadMAC2ByDescrAddressTypeDBTypeFirmware(string PhysicalAddress, string Description, BIG.Static.Enum.MAC_Release TypeFirmware, BIG.Static.Enum.DeviceFamily TypeDB)
		{
			this.ClearDeviceList();
			// The filter strings and enums go to the query unchanged.
			return (this.bigQuery != null && this.bigQuery.GetMAC2Filtered(PhysicalAddress, Description, TypeFirmware, TypeDB, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool LoadBlumotixKeypadByDescrAddress(string PhysicalAddress, string Description, string IDs)
		{
			this.ClearDeviceList();
			// The address, description and IDs strings go to the query unchanged.
			return (this.bigQuery != null && this.bigQuery.GetBlumotixKeypadFiltered(PhysicalAddress, Description, IDs, out this.listDevice));
		}
		/// <summary>
		///
		/// </summary>
		public int DeviceCount()
		{
			// Returns 0 when no device list is loaded.
			if(this.listDevice != null)
			{
				return this.listDevice.Count;
			}
			return 0;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDeviceDB? GetDevice(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listDevice != null && Index < this.listDevice.Count)
			{
				return this.listDevice[Index];
			}
			return null;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDeviceDB? GetDeviceByPhysicalAddress(string InstanceGUID, string PhysicalAddress)
		{
			// This lookup always queries the database and never reads listDevice.
			BIGDeviceDB? returnValue = null;
			if (!this.bigQuery!.GetDeviceByPhysicalAddress(BIG.Static.Conversion.DelphiValueToString(InstanceGUID), BIG.Static.Conversion.DelphiValueToString(PhysicalAddress), out returnValue))
			{
				// A failed lookup forces null, so a partly filled object is never returned.
				returnValue = null;
			}
			return returnValue;
		}
		/// <summary>
		///
		/// </summary>
		public BIGDeviceDB? GetDeviceByID(int ID)
		{
			// The cached listDevice is searched before the database.
			BIGDeviceDB? returnValue = null;
			if (this.listDevice != null)
			{
				int index = this.listDevice.FindIndex(device => device.ID == ID);
				if (index > -1)
				{
					returnValue = this.listDevice[index];
				}
			}
			// On a cache miss the query's bool result is ignored; the out value decides what is
			// returned.
			if(returnValue == null)
			{
				this.bigQuery!.GetDeviceByID(ID, out returnValue);
			}
			return returnValue;
		}

		/// <summary>
		/// 
		/// </summary>
		public void ClearDeviceList()
		{
			// Empties and drops listDevice.
			if (this.listDevice != null)
			{
				this.listDevice.Clear();
				this.listDevice = null;
			}
		}

		/// <summary>
		///
		/// </summary>
		public BIGDeviceDB? GetNewDevice()
		{
			// The new device shares this object's logger reference, connection string and trace
			// flag; it is not added to listDevice.
			return new BIGDeviceDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}
		//BIG.Database.Objects.DeviceDB
		//----------------------------------------
		/// <summary>
		///
		/// </summary>
		public bool DeleteAddressesByDeviceID(int IDDevice)
		{
			// Returns false when bigQuery is null.
			return (this.bigQuery != null && this.bigQuery.DeleteAddressesByDeviceID(IDDevice));
		}
		/// <summary>
		///
		/// </summary>
		public bool ReplaceMBUSDevice(string InstanceGUID, string OldMBusId, string NewMBusId, string Username)
		{
			// The string arguments go to the query unchanged, with no DelphiValueToString step.
			return (this.bigQuery != null && this.bigQuery.ReplaceMBUSDevice(InstanceGUID, OldMBusId, NewMBusId, Username));
		}
		/// <summary>
		/// Called when add/update/delete a node that is associated to a IP device
		/// </summary> 
		public bool CreateUpdateDeleteCameraAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete, BIG.Static.Enum.GatewayKind gatewayKind)
		{
			// The result stays false unless a delete or generate call runs and succeeds.
			bool returnValue = false;
			if(this.bigQuery != null)
			{
				BIGTreeNodeDB? parentNode = null;
				// Both the node and the device are looked up before anything is changed; the bool
				// results are ignored and only the out values are checked.
				this.bigQuery.GetTreeNodeByID(ParentrTreeNodeId, out parentNode);
				// FIND CAMERA
				BIGDeviceDB? device = null;
				this.bigQuery.GetDeviceByID(DeviceID, out device);
				// When either the node or the device is missing, nothing is deleted or generated.
				if(parentNode != null && device != null)
				{
					// Delete runs before Create, so when both flags are set the old addresses are
					// removed before new ones are generated, and the result reflects Create.
					if(Delete)
					{
						returnValue = this.bigQuery.DeleteAddressesUnderTreeNode(parentNode.ID);
					}
					if(Create)
					{
						// Only IPCamera and PlateRecognizer have generators here.
						if(gatewayKind == BIG.Static.Enum.GatewayKind.IPCamera)
						{
							returnValue = this.bigQuery.GenerateAddressesCamera(parentNode, device);
						}
						else if(gatewayKind == BIG.Static.Enum.GatewayKind.PlateRecognizer)
						{
							returnValue = this.bigQuery.GenerateAddressesCameraPlateRecognizer(parentNode, device);
						}
						else 
						{
							// For any other kind, the error is logged and the result stays at the
							// Delete outcome, or false if Delete was not requested.
							this.bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "CreateUpdateDeleteCameraAddresses GatewayKIND UNEXPETED ");
						}
					}
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Called when add/update/delete a node that is associated to a IP device
		/// </summary> 
		public bool CreateUpdateDeleteAccessControlComponentsAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete, BIG.Static.Enum.GatewayKind gatewayKind)
		{
			// Same delete-then-create flow as CreateUpdateDeleteCameraAddresses, with access
			// control components as the only accepted kind.
			bool returnValue = false;
			if(this.bigQuery != null)
			{
				BIGTreeNodeDB? parentNode = null;
				this.bigQuery.GetTreeNodeByID(ParentrTreeNodeId, out parentNode);
				// FIND DEVICE
				BIGDeviceDB? device = null;
				this.bigQuery.GetDeviceByID(DeviceID, out device);
				if(parentNode != null && device != null)
				{
					if(Delete)
					{
						// Removes every address under the parent node before any regeneration.
						returnValue = this.bigQuery.DeleteAddressesUnderTreeNode(parentNode.ID);
					}
					if(Create)
					{
						// Only AccessControlComponent generates addresses here.
						if(gatewayKind == BIG.Static.Enum.GatewayKind.AccessControlComponent)
						{
							returnValue = this.bigQuery.GenerateAddressesAccessControlComponent(parentNode, device);
						}
						else 
						{
							// For any other kind, the error is logged and the result stays at the
							// Delete outcome, or false if Delete was not requested.
							this.bigLogger?.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "CreateUpdateDeleteAccessControlComponentsAddresses GatewayKIND UNEXPETED ");
						}
					}
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Called when add/update/delete a node that is associated to a IP device
		/// </summary> 
		public bool CreateUpdateDeleteWiegandDeviceAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete)
		{
			// There is no gateway-kind check here; Create always uses the Wiegand generator.
			bool returnValue = false;
			if(this.bigQuery != null)
			{
				BIGTreeNodeDB? parentNode = null;
				this.bigQuery.GetTreeNodeByID(ParentrTreeNodeId, out parentNode);
				// FIND DEVICE
				BIGDeviceDB? device = null;
				this.bigQuery.GetDeviceByID(DeviceID, out device);
				if(parentNode != null && device != null)
				{
					if(Delete)
					{
						// When both flags are set, the result reflects the Create step, which runs
						// second.
						returnValue = this.bigQuery.DeleteAddressesUnderTreeNode(parentNode.ID);
					}
					if(Create)
					{
						returnValue = this.bigQuery.GenerateAddressesWiegandDevice(parentNode, device);
					}
				}
			}
			return returnValue;
		}
		/// <summary>
		/// Called when add/update/delete a node that is associated to a IP device
		/// </summary> 
		public bool CreateUpdateDeleteDahuaDeviceAddresses(int ParentrTreeNodeId, int DeviceID, bool Create, bool Delete)
		{
			// There is no gateway-kind check here; Create always uses the Dahua generator.
			bool returnValue = false;
			if(this.bigQuery != null)
			{
				BIGTreeNodeDB? parentNode = null;
				this.bigQuery.GetTreeNodeByID(ParentrTreeNodeId, out parentNode);
				// FIND DEVICE
				BIGDeviceDB? device = null;
				this.bigQuery.GetDeviceByID(DeviceID, out device);
				if(parentNode != null && device != null)
				{
					if(Delete)
					{
						// When both flags are set, the result reflects the Create step, which runs
						// second.
						returnValue = this.bigQuery.DeleteAddressesUnderTreeNode(parentNode.ID);
					}
					if(Create)
					{
						returnValue = this.bigQuery.GenerateAddressesDahuaDevice(parentNode, device);
					}
				}
			}
			return returnValue;
		}
		//s:BIG.Database.Objects.SaltoKSTagDB
		//----------------------------------------
		/// <summary>
		/// 
		/// </summary>
		public bool LoadSaltoKSTag(string WhereClause, bool OnlyNotAssociated)
		{
			// Any earlier tag list is discarded before reloading.
			this.ClearSaltoKSTagList();
			// The exception reported by the query is collected but not passed back to the caller.
			System.Exception? e;
			// WhereClause is normalised, and OnlyNotAssociated is handed straight to the query.
			return (this.bigQuery != null && (this.bigQuery.LoadSaltoKSTagByWhere(BIG.Static.Conversion.DelphiValueToString(WhereClause), OnlyNotAssociated, out this.listSaltoKSTag, out e)));
		}
		/// <summary>
		/// 
		/// </summary>
		public int SaltoKSTagCount()
		{
			// Returns 0 when no tag list is loaded.
			if(this.listSaltoKSTag != null)
			{
				return this.listSaltoKSTag.Count;
			}
			return 0;
		}
		/// <summary>
		/// 
		/// </summary>
		public BIGSaltoKSTagDB? GetSaltoKSTag(int Index)
		{
			// Returns null when nothing is loaded or Index is at or past Count.
			if(this.listSaltoKSTag != null && Index < this.listSaltoKSTag.Count)
			{
				return this.listSaltoKSTag[Index];
			}
			return null;
		}
		/// <summary>
		/// 
		/// </summary>
		public void ClearSaltoKSTagList()
		{
			// Empties and drops listSaltoKSTag.
			if(this.listSaltoKSTag != null)
			{
				this.listSaltoKSTag.Clear();
				this.listSaltoKSTag = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public BIGEnvironmentDeviceDB? GetNewEnvironmentDevice()
		{
			// The new association shares this object's logger reference, connection string and
			// trace flag.
			return new BIGEnvironmentDeviceDB(ref bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}

		/// <summary>
		/// retrieve association
		/// </summary>
		public bool GetEnvironmentDeviceByEnvironmentIDAndDeviceID(int IDEnvironment, int IDDevice, out BIGEnvironmentDeviceDB? EnvironmentDevice)
		{
			// Assigning the out value first is needed because the && can skip the call that would
			// otherwise set it.
			EnvironmentDevice = null;
			return (this.bigQuery != null && this.bigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(IDEnvironment, IDDevice, out EnvironmentDevice));
		}

		/// <summary>
		/// Add a new association between a device and a environment
		/// </summary>
		public bool AddEnvironmentDeviceRelation(int IDEnvironment, int IDDevice, string Username, out BIGEnvironmentDeviceDB? EnvironmentDevice)
		{
			// Same behaviour as the method above, written as an explicit branch: the out value is
			// null and the result false when bigQuery is null.
			if(this.bigQuery != null)
			{
				return this.bigQuery.AddEnvironmentDeviceRelation(IDEnvironment, IDDevice, BIG.Static.Conversion.DelphiValueToString(Username), out EnvironmentDevice);
			}
			EnvironmentDevice = null;
			return false;
		}

		/// <summary>
		/// Remove an association between a device and a environment
		/// </summary>
		public bool RemoveEnvironmentDeviceRelation(int IDEnvironment, int IDDevice)
		{
			// Returns false when bigQuery is null.
			return (this.bigQuery != null && this.bigQuery.RemoveEnvironmentDeviceRelation(IDEnvironment, IDDevice));
		}

		/// <summary>
		/// 
		/// </summary>
		public BIGTimeSlotDB? GetNewTimeSlot()
		{
			// Builds a BIGTimeSlotDB; GetNew1TimeSlot below builds the separate BIG1TimeSlotDB
			// type in the same way.
			return new BIGTimeSlotDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}

		/// <summary>
		/// 
		/// </summary>
		public BIG1TimeSlotDB? GetNew1TimeSlot()
		{
			// Builds a BIG1TimeSlotDB on the same logger, connection string and trace flag.
			return new BIG1TimeSlotDB(ref this.bigLogger, this.bigQuery!.ConnectionString, this.bigQuery!.TraceActive);
		}

		/// <summary>
		/// 
		/// </summary>
		public bool LoadTimeSlotsByDeviceID(int IDDevice)
		{
			// Any earlier time-slot list is discarded before reloading.
			this.ClearTimeSlotList();
			// Selects the slots linked to the device through MAC_TIME_SLOTS_DEVICES; the ID is
			// concatenated as an integer.
			return (this.bigQuery!=null && this.bigQuery.GetTimeSlotsByWhereClause("ID IN (SELECT ID_TIME_SLOT FROM MAC_TIME_SLOTS_DEVICES WHERE ID_DEVICE=" + IDDevice + ")", out this.listTimeSlot));
		}

		/// <summary>
		/// 
		/// </summary>
		public bool LoadTimeSlotsByMACGroupID(int IDMACGroup)
		{
			this.ClearTimeSlotList();
			// Selects the slots linked to the group through MAC_GROUPS_TIME_SLOTS.
			return (this.bigQuery!=null && this.bigQuery.GetTimeSlotsByWhereClause("ID IN (SELECT ID_TIME_SLOT FROM MAC_GROUPS_TIME_SLOTS WHERE ID_GROUP=" + IDMACGroup + ")", out this.listTimeSlot));
		}

		/// <summary>
		/// 
		/// </summary>
		public bool LoadTimeSlots(string InstanceGUID, BIG.Static.Enum.TimeSlotKind Kind)
		{
			this.ClearTimeSlotList();
			if (this.bigQuery != null)
			{
				// The kind filter is always applied, as the enum's integer value.
				string whereClause = "KIND=" + ((int)Kind).ToString();
				string sInstanceGUID = BIG.Static.Conversion.DelphiValueToString(InstanceGUID);
				// An instance GUID that is empty or all whitespace adds no filter, so slots of
				// every instance with that kind are returned.
				if(sInstanceGUID.Trim().Length > 0)
				{
					// The trimmed GUID is used, so " abc " filters on 'abc'.
					whereClause += " AND INSTANCEGUID='" + BIG.Static.Conversion.StrToSQL(sInstanceGUID.Trim()) + "'";
				}
				return this.bigQuery.GetTimeSlotsByWhereClause(whereClause, out this.listTimeSlot);
			}
			return false;
		}
		/// <summary>
		/// 
		/// </summary>
		public int TimeSlotCount()
		{
			// Returns 0 when no time-slot list is loaded.
			if(this.listTimeSlot != null)
			{
				return this.listTimeSlot.Count;
			}
			return 0;
		}
	}
}
