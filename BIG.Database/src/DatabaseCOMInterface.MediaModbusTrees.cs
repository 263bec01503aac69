/*
 * Keeps a set of cached result lists (media, users media, user-group media, Modbus memory
 * addresses, ADS addresses, alarms, alarm types, tree nodes, traces), each filled by a Load or Get
 * method through bigQuery and then read by index. Most lists follow one cycle: the Load method
 * clears the field, and the query fills it through an out parameter. The Count method then returns
 * 0 while the field is null, and the indexed getter returns null past the end. By-ID lookups
 * search the cached list first and query the database when the item is not there. The tree methods
 * push user and group permissions down a node's children by recursion. Trace keywords build up in
 * their own list and are passed to every trace load.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using System;
using System.Collections.Generic;
using System.Linq;

using DelphiStaticFunctions = BIG.Static.Conversion;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region METODI PER LE VOICE
        /// <summary>
        /// Returns the cached media with this ID when listMedia holds one. Otherwise it runs a
        /// single-row query on MEDIA.ID, so an ID not in the cache still resolves. The result is
        /// null when neither source finds it.
        /// </summary>
        public BIGMediaDB GetMediaByID(int ID)
        {
            BIGMediaDB retMedia = null;
            if (listMedia != null)
            {
                int index = listMedia.FindIndex(mma => mma.ID == ID);
                if (index > -1)
                {
                    retMedia = listMedia[index];
                }
            }
            if (retMedia == null)
            {
                List<BIGMediaDB> listMediaTemp = null;
                // Count is read only after the query reports success. A successful query with no
                // rows leaves retMedia null.
                if (bigQuery.GetMediaByWhereClause(" MEDIA.ID = " + ID, out listMediaTemp) && listMediaTemp.Count > 0)
                {
                    retMedia = listMediaTemp[0];
                }
            }
            return retMedia;
        }

        /// <summary>
        /// Setting the field to null after Clear makes the Count and indexed getters report an
        /// empty state. It also sends GetMediaByID straight to the database. Clear also empties the
        /// list for any caller still holding the same reference.
        /// </summary>
        public void ClearMediaList()
        {
            if (listMedia != null)
            {
                listMedia.Clear();
                listMedia = null;
            }
        }

        /// <summary>
        /// Builds an unsaved media object bound to the same logger, connection string and trace
        /// flag as bigQuery. bigQuery is dereferenced without a null check, so it must already be
        /// set.
        /// </summary>
        public BIG.Database.Classes.BIGMediaDB GetNewMedia()
        {
            return new BIG.Database.Classes.BIGMediaDB(ref bigLogger,
                bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Delegates to the query object. With no query object it returns an empty string instead
        /// of throwing.
        /// </summary>
        public string GetPhoneNumberClear(string PhoneNumber)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetPhoneNumberClear(PhoneNumber);
            }
            return "";
        }

        /// <summary>
        /// Regenerates SIP addresses below a tree node. Both the tree node and the media must load,
        /// otherwise nothing runs and the result is false. Delete runs before Create. When both
        /// flags are true, retValue is overwritten, so the result reflects only
        /// GenerateAddressesSIP. When both are false, the result is false.
        /// </summary>
        public bool CreateUpdateDeleteSIPAddresses(int ParentrTreeNodeId, int MediaID, bool Create, bool Delete)
        {
            bool retValue = false;
            if (bigQuery != null)
            {
                BIGTreeNodeDB oTreeNode = null;
                bigQuery.GetTreeNodeByID(ParentrTreeNodeId, out oTreeNode);
                BIGMediaDB oMedia = null;
                bigQuery.GetMediaByID(MediaID, out oMedia);
                if (oTreeNode!=null && oMedia != null)
                {
                    if (Delete)
                    {
                        retValue = bigQuery.DeleteAddressesUnderTreeNode(oTreeNode.ID);
                    }
                    if (Create)
                    {
                        retValue = bigQuery.GenerateAddressesSIP(oTreeNode, oMedia);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Clears the cache first, so a failed load never leaves stale rows from an earlier call.
        /// The caller's clause goes through DelphiValueToString and Trim, and is then passed to the
        /// query unchanged.
        /// </summary>
        public bool LoadUsersMediaByWhere(string WhereClause)
        {
            ClearUsersMediaList();
            if (bigQuery != null)
            {
                string whereClause = DelphiStaticFunctions.DelphiValueToString(WhereClause);
                return bigQuery.GetUsersMediaByWhereClause(whereClause.Trim(), out listUsersMedia);
            }
            return false;
        }

        /// <summary>
        /// The clause uses the enum's integer value. For example, a kind whose value is 2 with
        /// UserID 15 gives " MEDIA.KIND = 2 AND USERS_MEDIA.ID_USER = 15". The &amp;&amp; returns
        /// false without touching the cache query when bigQuery is null, but the list has already
        /// been cleared.
        /// </summary>
        public bool LoadUsersMediaByKindAndUserID(BIG.Static.Enum.MediaKind Kind, int UserID)
        {
            ClearUsersMediaList();
            return (bigQuery != null && bigQuery.GetUsersMediaByWhereClause(" MEDIA.KIND = " + (int)Kind + " AND USERS_MEDIA.ID_USER = " + UserID, out listUsersMedia));
        }

        /// <summary>
        /// Returns 0 both when nothing has been loaded and after ClearUsersMediaList, because the
        /// field is null in both cases.
        /// </summary>
        public int UsersMediaCount()
        {
            if (listUsersMedia != null)
            {
                return listUsersMedia.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null when no list is loaded or when Index is at or past the end. For example,
        /// with 3 rows, Index 3 returns null.
        /// </summary>
        public BIG.Database.Classes.BIGUsersMediaDB GetUsersMedia(int Index)
        {
            if (listUsersMedia != null && Index < listUsersMedia.Count)
            {
                return listUsersMedia[Index];
            }
            return null;
        }

        /// <summary>
        /// Uses the same cache-then-database pattern as GetMediaByID, keyed on USERS_MEDIA.ID. A
        /// database hit is returned but not added to listUsersMedia.
        /// </summary>
        public BIG.Database.Classes.BIGUsersMediaDB GetUsersMediaByID(int ID)
        {
            BIGUsersMediaDB retUserMedia = null;
            if (listUsersMedia != null)
            {
                int index = listUsersMedia.FindIndex(mma => mma.ID == ID);
                if (index > -1)
                {
                    retUserMedia = listUsersMedia[index];
                }
            }
            if (retUserMedia == null)
            {
                List<BIGUsersMediaDB> listBIGMedia;
                if (bigQuery.GetUsersMediaByWhereClause(" USERS_MEDIA.ID = " + ID, out listBIGMedia) && listBIGMedia.Count > 0)
                {
                    retUserMedia = listBIGMedia[0];
                }
            }
            return retUserMedia;
        }

        /// <summary>
        /// Nulls the field after clearing, so UsersMediaCount falls back to 0 and GetUsersMediaByID
        /// queries the database.
        /// </summary>
        public void ClearUsersMediaList()
        {
            if (listUsersMedia != null)
            {
                listUsersMedia.Clear();
                listUsersMedia = null;
            }
        }

        /// <summary>
        /// Creates an unsaved users-media object with bigQuery's connection string and trace flag.
        /// bigQuery must be non-null.
        /// </summary>
        public BIG.Database.Classes.BIGUsersMediaDB GetNewUserMedia()
        {
            return new BIG.Database.Classes.BIGUsersMediaDB(ref bigLogger,
                bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Returns the query object's contacts string for the user, or an empty string when there
        /// is no query object.
        /// </summary>
        public string GetUsersContactsList(int IDUser)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetUsersContactsList(IDUser);
            }
            return "";
        }

        /// <summary>
        /// Mirrors LoadUsersMediaByWhere for user-group media. It clears first, then converts and
        /// trims the caller's clause and uses it as-is.
        /// </summary>
        public bool LoadUserGroupsMediaByWhere(string WhereClause)
        {
            ClearUserGroupsMediaList();
            if (bigQuery != null)
            {
                string whereClause = DelphiStaticFunctions.DelphiValueToString(WhereClause);
                return bigQuery.GetUserGroupsMediaByWhereClause(whereClause.Trim(), out listUserGroupsMedia);
            }
            return false;
        }

        /// <summary>
        /// Builds the clause from the kind's integer value and the group ID. For example, kind
        /// value 1 with group 4 gives " MEDIA.KIND = 1 AND USERGROUPS_MEDIA.ID_USERGROUP = 4".
        /// </summary>
        public bool LoadUserGroupsMediaByKindAndUserGroupID(BIG.Static.Enum.MediaKind Kind, int UserGroupID)
        {
            ClearUserGroupsMediaList();
            return (bigQuery != null && bigQuery.GetUserGroupsMediaByWhereClause(" MEDIA.KIND = " + (int)Kind + " AND USERGROUPS_MEDIA.ID_USERGROUP = " + UserGroupID, out listUserGroupsMedia));
        }

        /// <summary>
        /// Returns 0 while listUserGroupsMedia is null.
        /// </summary>
        public int UserGroupsMediaCount()
        {
            if (listUserGroupsMedia != null)
            {
                return listUserGroupsMedia.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an unloaded list or an index at or past Count.
        /// </summary>
        public BIG.Database.Classes.BIGUserGroupsMediaDB GetUserGroupsMedia(int Index)
        {
            if (listUserGroupsMedia != null && Index < listUserGroupsMedia.Count)
            {
                return listUserGroupsMedia[Index];
            }
            return null;
        }

        /// <summary>
        /// Searches the cached group-media list, then falls back to one query on
        /// USERGROUPS_MEDIA.ID. It returns null if neither finds the row.
        /// </summary>
        public BIG.Database.Classes.BIGUserGroupsMediaDB GetUserGroupsMediaByID(int ID)
        {
            BIGUserGroupsMediaDB retUserMedia = null;
            if (listUserGroupsMedia != null)
            {
                int index = listUserGroupsMedia.FindIndex(mma => mma.ID == ID);
                if (index > -1)
                {
                    retUserMedia = listUserGroupsMedia[index];
                }
            }
            if (retUserMedia == null)
            {
                List<BIGUserGroupsMediaDB> listBIGMedia;
                if (bigQuery.GetUserGroupsMediaByWhereClause(" USERGROUPS_MEDIA.ID = " + ID, out listBIGMedia) && listBIGMedia.Count > 0)
                {
                    retUserMedia = listBIGMedia[0];
                }
            }
            return retUserMedia;
        }

        /// <summary>
        /// After this call the group-media count is 0, and lookups by ID go to the database.
        /// </summary>
        public void ClearUserGroupsMediaList()
        {
            if (listUserGroupsMedia != null)
            {
                listUserGroupsMedia.Clear();
                listUserGroupsMedia = null;
            }
        }

        /// <summary>
        /// Factory for an unsaved group-media object that shares bigQuery's connection string and
        /// trace flag.
        /// </summary>
        public BIG.Database.Classes.BIGUserGroupsMediaDB GetNewUserGroupMedia()
        {
            return new BIG.Database.Classes.BIGUserGroupsMediaDB(ref bigLogger,
                bigQuery.ConnectionString, bigQuery.TraceActive);
        }
        #endregion

        #region METODI PER LA MODBUS CONFIGURATION
        /// <summary>
        /// Reports whether another Modbus device of this instance already has Value in the column
        /// named by FieldName. The clause limits rows to the Modbus known-device ID and the trimmed
        /// instance GUID. The values pass through StrToSQL, and FieldName is trimmed and used as
        /// the column expression.
        /// </summary>
        public bool IsModbusDeviceAlreadyPresent(string InstanceGUID, string FieldName, string Value, int IgnoreDeviceID)
        {
            if (bigQuery != null)
            {
                string instanceGUIDTemp = DelphiStaticFunctions.DelphiValueToString(InstanceGUID);
                string fieldNameTemp = DelphiStaticFunctions.DelphiValueToString(FieldName);
                string valueTemp = DelphiStaticFunctions.DelphiValueToString(Value);
                string whereClause = "DEVICES.ID_MELVETO_DEVICE=" + bigQuery.GetKnownDeviceIDByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.Modbus)
                    + " AND DEVICES.INSTANCEGUID='" + DelphiStaticFunctions.StrToSQL(instanceGUIDTemp.Trim()) + "' AND "
                    + fieldNameTemp.Trim() + "='" + DelphiStaticFunctions.StrToSQL(valueTemp.Trim()) + "'";
                // Only a positive IgnoreDeviceID adds the exclusion. This lets an edit check skip
                // the device being edited. With 0 or less, every Modbus device of the instance is
                // checked. For example, IgnoreDeviceID 12 appends " AND DEVICES.ID<>12".
                if (IgnoreDeviceID > 0)
                {
                    whereClause += " AND DEVICES.ID<>" + IgnoreDeviceID;
                }
                List<BIGDeviceDB> listDevice;
                // True only when the query succeeds and returns at least one row. A failed query
                // counts as not present.
                if (bigQuery.GetDevicesByWhereClause(whereClause, out listDevice))
                {
                    if (listDevice != null && listDevice.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a bool, not a device. It is true when a Modbus device of the instance has a
        /// DEVICES_CUSTOM_DESCRIPTIONS row whose text equals CustomDescription exactly. The
        /// description is escaped with StrToSQL but, unlike the GUID, it is not trimmed.
        /// </summary>
        public bool GetModbusDeviceByCustomDescription(string InstanceGUID, string CustomDescription)
        {
            if (bigQuery != null)
            {
                string instanceGUIDTemp = DelphiStaticFunctions.DelphiValueToString(InstanceGUID);
                string customDescriptionTemp = DelphiStaticFunctions.DelphiValueToString(CustomDescription);
                string whereClause = "DEVICES.ID_MELVETO_DEVICE=" + bigQuery.GetKnownDeviceIDByManufacturerSystem(BIG.Static.Enum.ManufacturerSystem.Modbus)
                    + " AND DEVICES.INSTANCEGUID='" + DelphiStaticFunctions.StrToSQL(instanceGUIDTemp.Trim()) + "' AND DEVICES.ID IN (SELECT ID_DEVICE FROM DEVICES_CUSTOM_DESCRIPTIONS WHERE CUSTOM_DESCRIPTION = '" + DelphiStaticFunctions.StrToSQL(customDescriptionTemp) + "')";
                List<BIGDeviceDB> listDevice;
                if (bigQuery.GetDevicesByWhereClause(whereClause, out listDevice))
                {
                    if (listDevice != null && listDevice.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the cache, then fills listModbusMemoryAddresses from a caller-supplied clause
        /// after conversion and trimming. It returns false with an empty (null) cache when there is
        /// no query object.
        /// </summary>
        public bool LoadModbusMemoryAddresses(string WhereClause)
        {
            ClearModbusMemoryAddressList();
            if (bigQuery != null)
            {
                string whereClause = DelphiStaticFunctions.DelphiValueToString(WhereClause);
                return bigQuery.GetModbusMemoryAddressesByWhereClause(whereClause.Trim(), out listModbusMemoryAddresses);
            }
            return false;
        }

        /// <summary>
        /// Loads all memory addresses of one device into the same cache used by the clause-based
        /// load. Whichever of the two ran last determines what the count and index methods see.
        /// </summary>
        public bool LoadModbusMemoryAddressesByIDDevice(int IDDevice)
        {
            ClearModbusMemoryAddressList();
            return (bigQuery != null && bigQuery.GetModbusMemoryAddressesByIDDevice(IDDevice, out listModbusMemoryAddresses));
        }

        /// <summary>
        /// Returns 0 when no memory addresses are loaded.
        /// </summary>
        public int ModbusMemoryAddressesCount()
        {
            if (listModbusMemoryAddresses != null)
            {
                return listModbusMemoryAddresses.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null when nothing is loaded or the index is at or past the end.
        /// </summary>
        public BIG.Database.Classes.BIGModbusMemoryAddressDB GetModbusMemoryAddress(int Index)
        {
            if (listModbusMemoryAddresses != null && Index < listModbusMemoryAddresses.Count)
            {
                return listModbusMemoryAddresses[Index];
            }
            return null;
        }

        /// <summary>
        /// Checks the cached addresses first. On a miss, the result is whatever
        /// GetModbusMemoryAddressByID writes to its out parameter; that call's bool return is not
        /// examined.
        /// </summary>
        public BIG.Database.Classes.BIGModbusMemoryAddressDB GetModbusMemoryAddressByID(int ID)
        {
            BIGModbusMemoryAddressDB retValue = null;
            if (listModbusMemoryAddresses != null)
            {
                int index = listModbusMemoryAddresses.FindIndex(mma => mma.ID == ID);
                if (index > -1)
                {
                    retValue = listModbusMemoryAddresses[index];
                }
            }
            if (retValue == null)
            {
                bigQuery.GetModbusMemoryAddressByID(ID, out retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Nulls the field so the count becomes 0 and lookups by ID query the database.
        /// </summary>
        public void ClearModbusMemoryAddressList()
        {
            if (listModbusMemoryAddresses != null)
            {
                listModbusMemoryAddresses.Clear();
                listModbusMemoryAddresses = null;
            }
        }

        /// <summary>
        /// Builds an unsaved memory-address object on bigQuery's connection string and trace flag.
        /// bigQuery must be set.
        /// </summary>
        public BIG.Database.Classes.BIGModbusMemoryAddressDB GetNewModbusMemoryAddress()
        {
            return new BIG.Database.Classes.BIGModbusMemoryAddressDB(ref bigLogger,
                bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Converts and trims the instance GUID before delegating. It returns an empty string
        /// without a query object.
        /// </summary>
        public string GetModbusAddressesForGatewayWriteSetup(string InstanceGUID)
        {
            string instanceGUIDTemp = DelphiStaticFunctions.DelphiValueToString(InstanceGUID);
            if (bigQuery != null)
            {
                return bigQuery.GetModbusAddressesForGatewayWriteSetup(instanceGUIDTemp.Trim());
            }
            return "";
        }

        /// <summary>
        /// Same shape as the addresses variant, but returns the devices string produced by the
        /// query object for the trimmed GUID.
        /// </summary>
        public string GetModbusDevicesForGatewayWriteSetup(string InstanceGUID)
        {
            string instanceGUIDTemp = DelphiStaticFunctions.DelphiValueToString(InstanceGUID);
            if (bigQuery != null)
            {
                return bigQuery.GetModbusDevicesForGatewayWriteSetup(instanceGUIDTemp.Trim());
            }
            return "";
        }

        /// <summary>
        /// Not cached: each call queries directly. Whenever the query reports failure, the result
        /// is forced to null, so a partially filled out value is never returned.
        /// </summary>
        public BIG.Database.Classes.BIGModbusMemoryAddressRangeDB GetModbusMemoryAddressRangeByID(int ID)
        {
            BIGModbusMemoryAddressRangeDB retValue = null;
            if (!bigQuery.GetModbusMemoryAddressRangeByID(ID, out retValue))
            {
                retValue = null;
            }
            return retValue;
        }


        #endregion

        #region METODI PER ADS CONFIGURATION

        /// <summary>
        /// Unlike the other factory methods, this one takes its trace flag from this class's own
        /// TraceActive rather than from bigQuery.TraceActive.
        /// </summary>
        public BIG.Database.Classes.BIGADSAdressesDB GetNewADSAddress()
        {
            return new BIG.Database.Classes.BIGADSAdressesDB(ref bigLogger, bigQuery.ConnectionString, TraceActive);
        }
        /// <summary>
        /// Asks the query object for a new ADS address derived from ShortDescription. Without a
        /// query object it returns ShortDescription unchanged.
        /// </summary>
        public string GetNewADSAddressAddress(string ShortDescription)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetNewADSAddress(ShortDescription);
            }
            return ShortDescription;
        }


        /// <summary>
        /// Does not clear listADSAddressDB first. The ISNULL wrapper treats a missing parent as -1,
        /// so passing -1 loads addresses with no parent. For example, -1 gives "
        /// ISNULL(ID_PARENT_TREENODE,-1) = -1".
        /// </summary>
        public bool LoadADSAddressesByParentTreeNode(int IDParentTreeNode)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetADSAddressesByWhereClause(" ISNULL(ID_PARENT_TREENODE,-1) = " + IDParentTreeNode, out listADSAddressDB);
            }
            return false;
        }

        /// <summary>
        /// Not cached: queries by ID and returns the first row. A failed query and an empty result
        /// both return null.
        /// </summary>
        public BIG.Database.Classes.BIGADSAdressesDB GetADSAddressByID(int ID)
        {
            List<BIGADSAdressesDB> oADSAddressesDB = null;
            if (!bigQuery.GetADSAddressesByWhereClause("ID = " + ID, out oADSAddressesDB))
            {
                oADSAddressesDB = null;
            }
            if (oADSAddressesDB == null || oADSAddressesDB.Count == 0)
            {
                return null;
            }
            return oADSAddressesDB[0];
        }

        /// <summary>
        /// Empties and nulls the ADS cache, so ADSAddressesCount falls back to 0.
        /// </summary>
        public void ClearADSAddresses()
        {
            if (listADSAddressDB != null)
            {
                listADSAddressDB.Clear();
                listADSAddressDB = null;
            }
        }

        /// <summary>
        /// Returns 0 while no ADS addresses are loaded.
        /// </summary>
        public int ADSAddressesCount()
        {
            if (listADSAddressDB != null)
            {
                return listADSAddressDB.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an unloaded list or an index at or past the end.
        /// </summary>
        public BIG.Database.Classes.BIGADSAdressesDB GetADSAddress(int Index)
        {
            if (listADSAddressDB != null && Index < listADSAddressDB.Count)
            {
                return listADSAddressDB[Index];
            }
            return null;
        }


        #endregion

        #region METODI PER GLI ALARMS
        /// <summary>
        /// Clears the cache, then loads alarms filtered by the Active and Solved flags. It is false
        /// without a query object.
        /// </summary>
        public bool LoadAlarms(bool Active, bool Solved)
        {
            ClearAlarmsList();
            return (bigQuery != null && bigQuery.GetAlarms(Active, Solved, out listAlarms));
        }

        /// <summary>
        /// Returns 0 when no alarms are loaded.
        /// </summary>
        public int AlarmsCount()
        {
            if (listAlarms != null)
            {
                return listAlarms.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an unloaded list or an index at or past Count.
        /// </summary>
        public BIG.Database.Classes.BIGAlarm GetAlarm(int Index)
        {
            if (listAlarms != null && Index < listAlarms.Count)
            {
                return listAlarms[Index];
            }
            return null;
        }

        /// <summary>
        /// Empties and nulls the alarm list.
        /// </summary>
        public void ClearAlarmsList()
        {
            if (listAlarms != null)
            {
                listAlarms.Clear();
                listAlarms = null;
            }
        }

        /// <summary>
        /// True only when the query call succeeds and its out flag is also true. The initial false
        /// of retValue is replaced by the out argument before it is read.
        /// </summary>
        public bool CreateAlarmForAlarmAddresses(string CurrentUserName, string AlarmPrefix)
        {
            bool retValue = false;
            return (bigQuery != null && bigQuery.CreateAlarmForAlarmAddresses(DelphiStaticFunctions.DelphiValueToString((object)CurrentUserName), DelphiStaticFunctions.DelphiValueToString((object)AlarmPrefix), out retValue) && retValue);
        }
        #endregion

        #region METODI PER I TIPI DI ALLARMI
        /// <summary>
        /// Loads every alarm type, with no filter, then stamps the converted UserLanguage onto each
        /// entry. The loop runs only after a successful load. A failed query returns false and does
        /// not touch the entries.
        /// </summary>
        public bool LoadTypeAlarms(string UserLanguage)
        {
            ClearTypeAlarmsList();
            if (bigQuery != null)
            {
                if (bigQuery.GetTypeAlarmsByWhereClause(String.Empty, out listTypeAlarms))
                {
                    for (int i = 0; i < listTypeAlarms.Count; i++)
                    {
                        listTypeAlarms[i].UserLanguage = DelphiStaticFunctions.DelphiValueToString(UserLanguage);
                    }
                    return true;
                }
                return false;

            }
            return false;
        }

        /// <summary>
        /// Returns 0 when no alarm types are loaded.
        /// </summary>
        public int TypeAlarmsCount()
        {
            if (listTypeAlarms != null)
            {
                return listTypeAlarms.Count;
            }
            return 0;
        }

        /// <summary>
        /// Returns null for an unloaded list or an index at or past the end.
        /// </summary>
        public BIG.Database.Classes.BIGTypeAlarmDB GetTypeAlarm(int Index)
        {
            if (listTypeAlarms != null && Index < listTypeAlarms.Count)
            {
                return listTypeAlarms[Index];
            }
            return null;
        }

        /// <summary>
        /// Builds an unsaved alarm type that carries the converted language along with bigQuery's
        /// connection string and trace flag.
        /// </summary>
        public BIG.Database.Classes.BIGTypeAlarmDB GetNewBIGTypeAlarm(string UserLanguage)
        {
            return new BIG.Database.Classes.BIGTypeAlarmDB(ref bigLogger, DelphiStaticFunctions.DelphiValueToString((object)UserLanguage), bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// Empties and nulls the alarm-type list.
        /// </summary>
        public void ClearTypeAlarmsList()
        {
            if (listTypeAlarms != null)
            {
                listTypeAlarms.Clear();
                listTypeAlarms = null;
            }
        }
        #endregion

        #region METODI PER GLI ALBERI
        /// <summary>
        /// Upserts a user-to-node permission row, then repeats the same call for each child of the
        /// node. There are three branches: an existing row is updated; if the query succeeds with
        /// no row, one is created; if the query fails, one is created as well. The result is only
        /// this node's save result; the children's results are ignored.
        /// </summary>
        public bool AddUserTreeNodeRelation(int IDUser, int IDTreeNode, bool Permission, bool ReadOnly, string CurrentUsernameEdit)
        {
            bool retValue = false;
            List<BIGUserTreeNodeDB> userTreeNode;
            List<BIGTreeNodeDB> oChilds;
            // The bracketed column names follow SQL Server identifier quoting. The IDs are plain
            // integers, so no escaping is needed.
            string whereTemp = "[ID_TREENODE]=" + IDTreeNode + " AND [ID_USER]=" + IDUser;
            if (bigQuery.GetUserTreeNodesByWhereClause(whereTemp, out userTreeNode))
            {
                if (userTreeNode != null && userTreeNode.Count > 0)
                {
                    userTreeNode[0].Permission = Permission;
                    userTreeNode[0].ReadOnly = ReadOnly;
                    retValue = userTreeNode[0].SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                    // LoadChildTreeNodesByIDTreeNode writes into the shared listTreeNode field.
                    // The local oChilds keeps this level's list, because each recursive call
                    // reassigns the field through its out parameter.
                    if (LoadChildTreeNodesByIDTreeNode(userTreeNode[0].IDNode, String.Empty, false, true))
                    {
                        oChilds = listTreeNode;
                        for (int i = 0; i < oChilds.Count; i++)
                        {
                            AddUserTreeNodeRelation(IDUser, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                        }
                    }
                }
                else
                {
                    BIGUserTreeNodeDB oUserTreeNode = new BIGUserTreeNodeDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                    oUserTreeNode.IDNode = IDTreeNode;
                    oUserTreeNode.IDUser = IDUser;
                    oUserTreeNode.Permission = Permission;
                    oUserTreeNode.ReadOnly = ReadOnly;
                    retValue = oUserTreeNode.SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                    // The same child propagation as the update branch, applied after creating a
                    // new relation row.
                    if (LoadChildTreeNodesByIDTreeNode(oUserTreeNode.IDNode, String.Empty, false, true))
                    {
                        oChilds = listTreeNode;
                        for (int i = 0; i < oChilds.Count; i++)
                        {
                            AddUserTreeNodeRelation(IDUser, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                        }
                    }
                }
            }
            else
            {
                BIGUserTreeNodeDB oUserTreeNode = new BIGUserTreeNodeDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                oUserTreeNode.IDNode = IDTreeNode;
                oUserTreeNode.IDUser = IDUser;
                oUserTreeNode.Permission = Permission;
                oUserTreeNode.ReadOnly = ReadOnly;
                retValue = oUserTreeNode.SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                // Reached when the lookup query itself failed. The relation is created anyway, and
                // the children are still processed.
                if (LoadChildTreeNodesByIDTreeNode(oUserTreeNode.IDNode, String.Empty, false, true))
                {
                    oChilds = listTreeNode;
                    for (int i = 0; i < oChilds.Count; i++)
                    {
                        AddUserTreeNodeRelation(IDUser, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Group counterpart of AddUserTreeNodeRelation, with the same three-way upsert and
        /// recursive propagation to children. The return value is again only this node's save
        /// result.
        /// </summary>
        public bool AddUserGroupTreeNodeRelation(int IDUserGroup, int IDTreeNode, bool Permission, bool ReadOnly, string CurrentUsernameEdit)
        {
            bool retValue = false;
            List<BIGUserGroupTreeNodeDB> userGroupTreeNode;
            List<BIGTreeNodeDB> oChilds;
            string whereTemp = "[ID_TREENODE]=" + IDTreeNode + " AND [ID_USERGROUP]=" + IDUserGroup;
            if (bigQuery.GetUserGroupTreeNodesByWhereClause(whereTemp, out userGroupTreeNode))
            {
                if (userGroupTreeNode != null && userGroupTreeNode.Count > 0)
                {
                    userGroupTreeNode[0].Permission = Permission;
                    userGroupTreeNode[0].ReadOnly = ReadOnly;
                    retValue = userGroupTreeNode[0].SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                    // Keeps a local reference to the children, because the recursive calls
                    // reassign listTreeNode.
                    if (LoadChildTreeNodesByIDTreeNode(userGroupTreeNode[0].IDNode, String.Empty, false, true))
                    {
                        oChilds = listTreeNode;
                        for (int i = 0; i < oChilds.Count; i++)
                        {
                            AddUserGroupTreeNodeRelation(IDUserGroup, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                        }
                    }
                }
                else
                {
                    BIGUserGroupTreeNodeDB oUserGroupTreeNode = new BIGUserGroupTreeNodeDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                    oUserGroupTreeNode.IDNode = IDTreeNode;
                    oUserGroupTreeNode.IDUserGroup = IDUserGroup;
                    oUserGroupTreeNode.Permission = Permission;
                    oUserGroupTreeNode.ReadOnly = ReadOnly;
                    retValue = oUserGroupTreeNode.SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                    if (LoadChildTreeNodesByIDTreeNode(oUserGroupTreeNode.IDNode, String.Empty, false, true))
                    {
                        oChilds = listTreeNode;
                        for (int i = 0; i < oChilds.Count; i++)
                        {
                            AddUserGroupTreeNodeRelation(IDUserGroup, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                        }
                    }
                }
            }
            else
            {
                BIGUserGroupTreeNodeDB oUserGroupTreeNode = new BIGUserGroupTreeNodeDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
                oUserGroupTreeNode.IDNode = IDTreeNode;
                oUserGroupTreeNode.IDUserGroup = IDUserGroup;
                oUserGroupTreeNode.Permission = Permission;
                oUserGroupTreeNode.ReadOnly = ReadOnly;
                retValue = oUserGroupTreeNode.SaveChanges(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));

                if (LoadChildTreeNodesByIDTreeNode(oUserGroupTreeNode.IDNode, String.Empty, false, true))
                {
                    oChilds = listTreeNode;
                    for (int i = 0; i < oChilds.Count; i++)
                    {
                        AddUserGroupTreeNodeRelation(IDUserGroup, oChilds[i].ID, Permission, ReadOnly, CurrentUsernameEdit);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Deletes the user-node row if present, then recurses into the children even when no row
        /// existed at this level. If the lookup query fails, children are not visited. The result
        /// is false when no row was found here.
        /// </summary>
        public bool RemoveUserTreeNodeRelation(int IDUser, int IDTreeNode, string CurrentUsernameEdit)
        {
            bool retValue = false;
            List<BIGUserTreeNodeDB> userTreeNode;
            string whereTemp = "[ID_TREENODE]=" + IDTreeNode + " AND [ID_USER]=" + IDUser;
            if (bigQuery.GetUserTreeNodesByWhereClause(whereTemp, out userTreeNode))
            {
                if (userTreeNode != null && userTreeNode.Count > 0)
                {
                    retValue = userTreeNode[0].Delete(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));
                }
                if (LoadChildTreeNodesByIDTreeNode(IDTreeNode, String.Empty, false, true))
                {
                    List<BIGTreeNodeDB> oChilds = listTreeNode;
                    for (int i = 0; i < oChilds.Count; i++)
                    {
                        RemoveUserTreeNodeRelation(IDUser, oChilds[i].ID, CurrentUsernameEdit);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Same as the user variant, except retValue starts true. A node with no group row
        /// therefore reports success, while a failed delete reports false.
        /// </summary>
        public bool RemoveUserGroupTreeNodeRelation(int IDUserGroup, int IDTreeNode, string CurrentUsernameEdit)
        {
            bool retValue = true;
            List<BIGUserGroupTreeNodeDB> userGroupTreeNode;
            string whereTemp = "[ID_TREENODE]=" + IDTreeNode + " AND [ID_USERGROUP]=" + IDUserGroup;
            if (bigQuery.GetUserGroupTreeNodesByWhereClause(whereTemp, out userGroupTreeNode))
            {
                if (userGroupTreeNode != null && userGroupTreeNode.Count > 0)
                {
                    retValue = userGroupTreeNode[0].Delete(DelphiStaticFunctions.DelphiValueToString(CurrentUsernameEdit));
                }
                if (LoadChildTreeNodesByIDTreeNode(IDTreeNode, String.Empty, false, true))
                {
                    List<BIGTreeNodeDB> oChilds = listTreeNode;
                    for (int i = 0; i < oChilds.Count; i++)
                    {
                        RemoveUserGroupTreeNodeRelation(IDUserGroup, oChilds[i].ID, CurrentUsernameEdit);
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Fills the shared listTreeNode field. The last argument passed to the query is false; the
        /// WithPermission variant passes true.
        /// </summary>
        public bool LoadChildTreeNodesByIDTreeNode(int IDTreeNode, string InstanceGUID, bool OnlyFromETS, bool AlsoVariable)
        {
            return (bigQuery != null && bigQuery.GetAllChildTreeNodesByIDTreeNode(IDTreeNode, InstanceGUID, OnlyFromETS, AlsoVariable, out listTreeNode, false));
        }

        /// <summary>
        /// Identical to LoadChildTreeNodesByIDTreeNode except that it passes true as the final
        /// query argument. It writes into the same listTreeNode field.
        /// </summary>
        public bool LoadChildTreeNodesByIDTreeNodeWithPermission(int IDTreeNode, string InstanceGUID, bool OnlyFromETS, bool AlsoVariable)
        {
            return (bigQuery != null && bigQuery.GetAllChildTreeNodesByIDTreeNode(IDTreeNode, InstanceGUID, OnlyFromETS, AlsoVariable, out listTreeNode, true));
        }

        /// <summary>
        /// Also overwrites listTreeNode. TreeNodesCount and GetTreeNodeByIndex read whichever tree
        /// load ran last.
        /// </summary>
        public bool GetTreeNodesByWhereClause(string Where)
        {
            return (bigQuery != null && bigQuery.GetTreeNodesByWhereClause(Where, out listTreeNode));
        }

        /// <summary>
        /// Fills a separate group-permission list, so it does not disturb listTreeNode.
        /// </summary>
        public bool LoadTreenodesAddressWithPermissionByUserGroup(int IDUserGroup)
        {
            return (bigQuery != null && bigQuery.LoadTreenodesAddressWithPermissionByUserGroup(IDUserGroup, out listTreeNodesWithPermissionByUserGroup));
        }

        /// <summary>
        /// Returns 0 until LoadTreenodesAddressWithPermissionByUserGroup has filled the list.
        /// </summary>
        public int TreenodesAddressWithPermissionCount()
        {
            if (listTreeNodesWithPermissionByUserGroup == null)
            {
                return 0;
            }
            else
            {
                return listTreeNodesWithPermissionByUserGroup.Count();
            }
        }

        /// <summary>
        /// Returns null for an unloaded list or an index at or past the count.
        /// </summary>
        public BIG.Database.Classes.IBIGTreeNodeDBANDChildren GetTreenodesAddressWithPermission(int Index)
        {
            if (listTreeNodesWithPermissionByUserGroup != null && Index < listTreeNodesWithPermissionByUserGroup.Count())
            {
                return listTreeNodesWithPermissionByUserGroup[Index];
            }
            return null;
        }

        /// <summary>
        /// Fills the per-user permission list, which is kept apart from the group list.
        /// </summary>
        public bool LoadTreenodesAddressWithPermissionByUser(int IDUser)
        {
            return (bigQuery != null && bigQuery.LoadTreenodesAddressWithPermissionByUser(IDUser,
                out listTreeNodesWithPermissionByUser));
        }

        /// <summary>
        /// Returns 0 while the per-user list is null.
        /// </summary>
        public int TreenodesAddressWithPermissionByUserCount()
        {
            if (listTreeNodesWithPermissionByUser == null)
            {
                return 0;
            }
            else
            {
                return listTreeNodesWithPermissionByUser.Count();
            }
        }

        /// <summary>
        /// Returns null when the per-user list is unloaded or the index is at or past its count.
        /// </summary>
        public BIG.Database.Classes.IBIGTreeNodeDBANDChildren GetTreenodesAddressWithPermissionByUser(int Index)
        {
            if (listTreeNodesWithPermissionByUser != null && Index < listTreeNodesWithPermissionByUser.Count())
            {
                return listTreeNodesWithPermissionByUser[Index];
            }
            return null;
        }



        /// <summary>
        /// Replaces listTreeNode with the gateway nodes. It is false without a query object.
        /// </summary>
        public bool GetGatewayTreeNodes()
        {
            return (bigQuery != null) && bigQuery.GetGatewayTreeNodes(out listTreeNode);
        }

        /// <summary>
        /// Replaces listTreeNode with the variable nodes for the given language. The language is
        /// passed without DelphiValueToString conversion.
        /// </summary>
        public bool GetVariablesTreeNodes(string CurrentUserLanguage)
        {
            return (bigQuery != null) && bigQuery.GetVariablesTreeNodes(CurrentUserLanguage, out listTreeNode);
        }



        /// <summary>
        /// Any exception while reading the count is swallowed and reported as 0.
        /// </summary>
        public int TreeNodesCount()
        {
            try
            {
                if (listTreeNode != null)
                {
                    return listTreeNode.Count;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the shared listTreeNode, so the result depends on which tree load ran last. It
        /// returns null past the end.
        /// </summary>
        public BIG.Database.Classes.BIGTreeNodeDB GetTreeNodeByIndex(int Index)
        {
            if (listTreeNode != null && Index < listTreeNode.Count)
            {
                return listTreeNode[Index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Not cached: the node comes from the query's out parameter. It is null without a query
        /// object or when nothing matches.
        /// </summary>
        public BIG.Database.Classes.BIGTreeNodeDB GetTreeNodeByHandleIdParentTreeNode(int Handle, string InstanceGUID, int IDParentTreeNode)
        {
            BIGTreeNodeDB retValue = null;
            if (bigQuery != null)
            {
                bigQuery.GetTreeNodeByHandleInstanceGUIParentTreeNodeID(Handle, InstanceGUID, IDParentTreeNode, out retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Passes -1 as the second query argument. The result is null without a query object or
        /// when no node is found.
        /// </summary>
        public BIG.Database.Classes.BIGTreeNodeDB GetTreeNodeByIDAddress(int IDAddress)
        {
            BIGTreeNodeDB retValue = null;
            if (bigQuery != null)
            {
                bigQuery.GetTreeNodeByIDAddress(IDAddress, -1, out retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Creates the node through CreateTreeNode and returns its out result. The new node is not
        /// added to listTreeNode, so counts read from that list do not include it until a reload.
        /// </summary>
        public BIG.Database.Classes.BIGTreeNodeDB AddNode(BIG.Database.Classes.BIGTreeNodeDB ParentTreeNode, int IDAddress,
            string NodeName, int Handle, bool IsVariable, string InstanceGUID)
        {
            BIGTreeNodeDB oBIGTreeNodeDB = null;
            if (bigQuery != null)
            {
                bigQuery.CreateTreeNode(ParentTreeNode, IDAddress,
                NodeName, Handle, IsVariable, out oBIGTreeNodeDB, InstanceGUID, String.Empty);
            }
            return oBIGTreeNodeDB;
        }

        /// <summary>
        /// Forwards every argument to GenerateGenericAddress, adding false and String.Empty as the
        /// two trailing arguments. It is false without a query object.
        /// </summary>
        public bool AddAddress(string InstanceGUID,
            string AddressAddress,
            string AddressName,
            int IDDeviceKind,
            bool IsVariable,
            int DeviceID,
            BIG.Database.Classes.BIGTreeNodeDB ParentTreeNode,
            int AddressTreeNodeHandle,
            bool CreateTreeNodeForAddress)
        {
            bool retValue = false;
            if (bigQuery != null)
            {
                retValue = bigQuery.GenerateGenericAddress(InstanceGUID, AddressAddress, AddressName, IDDeviceKind, IsVariable, DeviceID, ParentTreeNode, AddressTreeNodeHandle, CreateTreeNodeForAddress, false, String.Empty);
            }
            return retValue;
        }
        #endregion

        #region METODI PER LE TRACCE DA WEBSERVICE
        /// <summary>
        /// Clears earlier results but keeps the keyword list, so keywords added with
        /// AddTraceKeyword apply to every load until ClearTraceKeywords is called. The keyword list
        /// is passed as-is, including null when no keyword was added.
        /// </summary>
        public bool LoadTraces(string UserLanguage, BIG.Static.Enum.BlackBox.Area Area, BIG.Static.Enum.BlackBox.Section Section, BIG.Static.Enum.BlackBox.Category Category, BIG.Static.Enum.BlackBox.SubCategory SubCategory, BIG.Static.Enum.BlackBox.Action Action)
        {
            ClearTraceList();
            return (bigQuery != null && bigQuery.WWW_GetTraces(UserLanguage, Area, Section, Category, SubCategory, Action, listWWWTraceKeywords, out listWWWTraces));
        }

        /// <summary>
        /// Any exception while counting is caught and returns 0.
        /// </summary>
        public int TracesCount()
        {
            try
            {
                if (listWWWTraces != null)
                {
                    return listWWWTraces.Count;
                }
                else
                {
                    return 0;
                }
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns null when no traces are loaded or the index is at or past Count.
        /// </summary>
        public BIG.Database.Classes.Web.BIGTrace GetTrace(int Index)
        {
            if (listWWWTraces != null && Index < listWWWTraces.Count)
            {
                return listWWWTraces[Index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Empties and nulls the trace results only. Keywords survive.
        /// </summary>
        public void ClearTraceList()
        {
            if (listWWWTraces != null)
            {
                listWWWTraces.Clear();
                listWWWTraces = null;
            }
        }

        /// <summary>
        /// After this call the keyword list is null again, and the next AddTraceKeyword starts a
        /// fresh list.
        /// </summary>
        public void ClearTraceKeywords()
        {
            if (listWWWTraceKeywords != null)
            {
                listWWWTraceKeywords.Clear();
                listWWWTraceKeywords = null;
            }
        }

        /// <summary>
        /// Creates the list on first use, then stores the converted keyword in lower case, skipping
        /// duplicates. For example, adding "Alarm" and then "ALARM" stores only "alarm".
        /// </summary>
        public void AddTraceKeyword(string Keyword)
        {
            if (listWWWTraceKeywords == null)
            {
                listWWWTraceKeywords = new List<string>();
            }
            string temp = DelphiStaticFunctions.DelphiValueToString(Keyword).ToLower();
            if (!listWWWTraceKeywords.Contains(temp))
            {
                listWWWTraceKeywords.Add(temp);
            }
        }
        #endregion
    }
}
