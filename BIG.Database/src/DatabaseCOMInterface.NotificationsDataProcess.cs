/*
 * Wraps the query object held in bigQuery behind a COM-facing API covering custom interface
 * addresses and GUI components, notifications and their user, group, time slot and calendar links,
 * data processes and their folders, tag lists, communications, black box entries, SMS sending and
 * translations. Many groups share one pattern: a Load method clears a list field and refills it
 * through an out parameter of a query call, a Count method and an index getter let a caller walk
 * it, and a Clear method empties it and sets it to null. The ByID getters look in the loaded list
 * first and query the database only on a miss. Several loaders assemble SQL WHERE fragments from
 * caller text, doubling single quotes in the text before it is embedded.
 */
using BIG.Static.Enum;
using BIG.Static;

using BIG.Database.Classes;
using BIG.Database.Classes.Web;




using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BIG.Database
{
    public partial class DatabaseCOMInterface : IDatabaseCOMInterface
    {
        #region Custom Interface

        #region Custom Interface - misc
        /// <summary>
        /// Registers the interface's addresses for the environment, then fills in each component's
        /// state and command address and sets its ReadOnly and Visible flags for this user. Any
        /// exception is logged and swallowed, so the caller always gets the same CurrentCI object
        /// back, possibly only partly updated.
        /// </summary>
        public BIGCustomInterfaceDB UpdateAddressesOnCustomInterfaceByIDEnvironment(BIGCustomInterfaceDB CurrentCI, int IDEnvironment, int IDUser, string UserLanguage)
        {
            try
            {
                // Runs before FunctionAddresses is read below, so whatever it registers for this
                // interface and environment is already there when the two lists are built.
                AddAddressByCustomInterface(CurrentCI.ID, UserLanguage, IDEnvironment);
                // Two comma-separated lists of quoted keys in the form 'InstanceGUID_Address': one
                // for command addresses and one for state addresses. They are passed to the
                // per-user permission queries below.
                string l_CommandAddressesList = "";
                string l_AddressesList = "";
                // A key goes to the command list if it contains "Command" anywhere. Example: keys
                // "Pump" and "PumpCommand" with InstanceGUID g and addresses 4 and 5 give the
                // state list ,'g_4' and the command list ,'g_5' before the leading commas are
                // removed.
                foreach (string str in FunctionAddresses.Keys)
                {
                    if (str.Contains("Command"))
                    {
                        l_CommandAddressesList += ",'" + FunctionAddresses[str].InstanceGUID + "_" + FunctionAddresses[str].Address + "'";
                    }
                    else
                    {
                        l_AddressesList += ",'" + FunctionAddresses[str].InstanceGUID + "_" + FunctionAddresses[str].Address + "'";
                    }
                }
                // Each entry is prefixed with a comma, so the first character is dropped:
                // ",'g_5','g_7'" becomes "'g_5','g_7'". If either list stayed empty, Substring(1)
                // on "" throws ArgumentOutOfRangeException. The catch below logs it, and the
                // interface is returned without permission lists or component updates.
                l_CommandAddressesList = l_CommandAddressesList.Substring(1);
                l_AddressesList = l_AddressesList.Substring(1);
                // The two results hold the user's invisible state keys and read-only command keys.
                // The Contains checks in the loop compare against them using the same GUID_Address
                // form built here.
                CurrentCI.invisibleStateAddress = bigQuery.GetInvisibleAddressesInListAddresses(l_AddressesList, IDUser);
                CurrentCI.readOnlyCommandAddress = bigQuery.GetReadonlyCommandAddressesInClause(l_CommandAddressesList, IDUser);
                //update addresses
                string l_FunctionName = "";
                foreach (BIGComponentGUIDB l_Object in CurrentCI.Components)
                {
                    // A component is linked by its "Function" property value. The value is a key
                    // into FunctionAddresses, and the same value with "Command" appended gives the
                    // matching command key.
                    l_FunctionName = l_Object.PropertyValueByCode("Function");
                    // Components with an empty Function value keep their current addresses and
                    // flags.
                    if (l_FunctionName != "")
                    {
                        // Both the function name and name+"Command" must exist as keys. A missing
                        // key throws KeyNotFoundException, which ends the loop; components after
                        // that point are not updated, and the error is logged.
                        l_Object.StateAddress =FunctionAddresses[l_FunctionName];
                        l_Object.CommandAddress = FunctionAddresses[l_FunctionName + "Command"];
                        // The key is rebuilt as InstanceGUID_Address so it matches the entries
                        // sent to the queries. Example: command address g/5 becomes "g_5", and the
                        // component is read-only if that string is in the user's read-only list.
                        l_Object.ReadOnly = CurrentCI.readOnlyCommandAddress.Contains(l_Object.CommandAddress.InstanceGUID + "_" + l_Object.CommandAddress.Address);
                        l_Object.Visible = !CurrentCI.invisibleStateAddress.Contains(l_Object.StateAddress.InstanceGUID + "_" + l_Object.StateAddress.Address);
                    }
                }
            }
            catch (Exception e)
            {
                // The message is logged with the method name in front and not rethrown, so a
                // failure is visible only in the log.
                bigLogger.Log(99, "UpdateAddressesOnCustomInterfaceByIDEnvironment : " + e.Message);
            }
            return CurrentCI;
        }
        #endregion

        #region GUIComponents

        /// <summary>
        /// Clears the cached component list, collects four per-user or per-language lists for the
        /// interface, and hands them to the component query that builds the list. Returns true only
        /// when at least one component was loaded.
        /// </summary>
        public bool LoadComponentsByCustomInterfaceDBID(int IDCustomInterface, int IDUser, string UserLanguage, bool ShowGroups)
        {
            ClearComponentsDBList();
            Exception e = null;
            if (bigQuery != null)
            {
                // These lookups gather the user's invisible state addresses, read-only command
                // addresses and invisible scenarios, plus the interface's state addresses in the
                // user's language. The component query receives all of them, so each component
                // comes back with its visibility and read-only state already applied.
                List<string> l_listInvisibleStateAddress = bigQuery.GetInvisibleStateAddressesByIDCustomInterface(IDCustomInterface, IDUser, out e);
                List<string> l_listReadonlyCommandAddress = bigQuery.GetReadonlyCommandAddressesByIDCustomInterface(IDCustomInterface, IDUser, out e);
                List<int> l_listInvisibleScenarios = bigQuery.GetInvisibleScenarioByIDCustomInterface(IDCustomInterface, IDUser, out e);
                List<BIGCustomInterfaceAddress> l_listStateAddresses = bigQuery.GetStateAddressesByIDCustomInterface(IDCustomInterface, UserLanguage, out e);
                this.listComponentsDB = bigQuery.GetGUIComponentDBByIDCustomInterface(IDCustomInterface, UserLanguage, ShowGroups, l_listInvisibleStateAddress, l_listReadonlyCommandAddress, l_listInvisibleScenarios, l_listStateAddresses);
                return (this.listComponentsDB.Count > 0);
            }
            // Without a query object the list stays null after the clear, so ComponentsDBCount
            // returns 0 and GetComponentDB returns null.
            return false;
        }

        /// <summary>
        /// Empties the list object itself before dropping the reference. Anything still holding the
        /// same List instance sees it empty, and later Count and Get calls report 0 and null until
        /// the next load.
        /// </summary>
        public void ClearComponentsDBList()
        {
            if (listComponentsDB != null)
            {
                listComponentsDB.Clear();
                listComponentsDB = null;
            }
        }

        /// <summary>
        /// Returns 0 both before any load and after a clear, so a caller can loop from 0 to Count-1
        /// without checking for null.
        /// </summary>
        public int ComponentsDBCount()
        {
            if (listComponentsDB != null)
            {
                return listComponentsDB.Count;
            }
            return 0;
        }

        /// <summary>
        /// Index lookup into the last loaded list. An index at or past Count returns null instead
        /// of throwing, so a stale index after a reload gives null.
        /// </summary>
        public BIGComponentGUIDB GetComponentDB(int Index)
        {
            if ((listComponentsDB != null) && (Index < listComponentsDB.Count))
            {
                return listComponentsDB[Index];
            }
            return null;
        }

        /// <summary>
        /// Builds an in-memory interface on the query's connection string with only Name set;
        /// nothing is written to the database here.
        /// </summary>
        public BIGCustomInterfaceDB GetNewCustomInterfaceDB(string Name)
        {
            BIGCustomInterfaceDB l_NewCustomInterfaceDB = new BIGCustomInterfaceDB(ref bigLogger, bigQuery.ConnectionString, true);
            l_NewCustomInterfaceDB.Name = Name;
            return l_NewCustomInterfaceDB;
        }

        public BIGComponentGUIDB GetNewComponentGUIDB()
        {
            // Uses the logger field by reference and the query's connection string. Like the
            // interface factory, it passes true as the third argument rather than the query's
            // TraceActive value.
            return new BIGComponentGUIDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// The component for the given kind is built by the query object in the user's language;
        /// returns null when there is no query object.
        /// </summary>
        public BIGComponentGUIDB GetNewGUIComponentDBByKind(String UserLanguage, Boolean ShowGroups, GUIComponent ComponentKind)
        {
            if (bigQuery != null)
            {
                return bigQuery.GetNewGUIComponentDBByKind(UserLanguage, ShowGroups, ComponentKind);
            }
            return null;
        }

        public BIGComponentGUIShapeLayoutDB GetNewComponentShapeLayout()
        {
            // New shape layouts come back with Operation preset to
            // CustomInterfaceOperation.Insert.
            return new BIGComponentGUIShapeLayoutDB(ref bigLogger, bigQuery.ConnectionString, true) { Operation = CustomInterfaceOperation.Insert };
        }

        public BIGComponentGUIStateImageDB GetNewComponentStateImage()
        {
            // Unlike the shape layout factory, this constructor takes no logger; Operation is also
            // preset to Insert.
            return new BIGComponentGUIStateImageDB(bigQuery.ConnectionString, true) { Operation = CustomInterfaceOperation.Insert };
        }

        #endregion

        #region Custom interface folders

        /// <summary>
        /// Clears first, then the query fills listCustomInterfaceFolder through its out parameter
        /// and its boolean result is returned. With no query object the list stays null.
        /// </summary>
        public bool LoadCustomInterfaceFolders()
        {
            ClearCustomInterfaceFolderList();
            if (bigQuery != null)
            {
                return bigQuery.GetCustomInterfaceFolder(out listCustomInterfaceFolder);
            }
            return false;
        }

        public int CustomInterfaceFolderCount()
        {
            if (listCustomInterfaceFolder != null)
            {
                return listCustomInterfaceFolder.Count;
            }
            return 0;
        } 

        public BIGCustomInterfaceFolderDB GetCustomInterfaceFolder(int Index)
        {
            if ((listCustomInterfaceFolder != null) && (Index < listCustomInterfaceFolder.Count))
            {
                return listCustomInterfaceFolder[Index];
            }
            return null;
        }

        /// <summary>
        /// Searches the loaded folder list by ID first. On a miss, or when nothing is loaded, it
        /// asks the database. A folder found that way is not added to the list, so repeated lookups
        /// of the same uncached ID query again each time.
        /// </summary>
        public BIGCustomInterfaceFolderDB GetCustomInterfaceFolderByID(int ID)
        {
            BIGCustomInterfaceFolderDB l_CustomInterfaceFolderDB = null;
            if (listCustomInterfaceFolder != null)
            {
                int l_index = this.listCustomInterfaceFolder.FindIndex(delegate(BIGCustomInterfaceFolderDB a_Folder) { return a_Folder.ID == ID; });
                if (l_index > -1)
                {
                    l_CustomInterfaceFolderDB = this.listCustomInterfaceFolder[l_index];
                }

            }
            if (l_CustomInterfaceFolderDB == null)
            {
                bigQuery.GetCustomInterfaceFolderByID(ID, out l_CustomInterfaceFolderDB);
            }
            return l_CustomInterfaceFolderDB;
        }

        public void ClearCustomInterfaceFolderList()
        {
            if (listCustomInterfaceFolder != null)
            {
                listCustomInterfaceFolder.Clear();
                listCustomInterfaceFolder = null;
            }
        }

        /// <summary>
        /// Passes the query's TraceActive value where the custom interface factories pass true.
        /// </summary>
        public BIGCustomInterfaceFolderDB GetNewCustomInterfaceFolder()
        {
            return new BIGCustomInterfaceFolderDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion

        #region import/export

        /// <summary>
        /// Forwards the file path, target name, instance GUID and change method to the query and
        /// returns its integer result. Returns -1 when there is no query object.
        /// </summary>
        public int ImportCustomInterfaceFromXML(string FileXmlPath, string CustomInterfaceName, string InstanceGUID, string ChangeMethod)
        {
            if (bigQuery != null)
            {
                return bigQuery.ImportCustomInterfaceFromXML(FileXmlPath, CustomInterfaceName, InstanceGUID, ChangeMethod);
            }
            return -1;
        }

        #endregion

        #endregion

        #region Notifications

        /// <summary>
        /// carica tutte le notifiche
        /// </summary>
        /// <returns></returns>
        public bool LoadNotifications()
        {
            // Replaces the cached notification list with every notification from the query.
            // Returns the query's success flag, or false with the list left null when there is no
            // query object.
            this.ClearNotificationsList();
            if (bigQuery != null)
            {
                bool output = bigQuery.GetNotifications(out this.listNotifications);
                return output;
            }
            return false;
        }

        /// <summary>
        /// carica tutte le notifiche con il match sul name
        /// </summary>
        /// <returns></returns>
        public bool LoadNotificationsByName(string Name)
        {
            this.ClearNotificationsList();
            if (this.bigQuery != null)
            {
                bool output = false;
                // Builds a LIKE fragment on N.NAME. A null name becomes "", giving '%%'. Single
                // quotes are doubled, so "it's" becomes N.NAME like '%it''s%'.
                string queryString = " N.NAME like '%" + (Name ?? "").Replace("'", "''") + "%'";
                output = bigQuery.GetNotificationsByWhere(queryString, true, out this.listNotifications, true);
                return output;
            }
            return false;
        }


        /// <summary>
        /// Loads the notifications linked to one object, chosen by its kind and ID, into the same
        /// list that LoadNotifications fills. Either load replaces the other's results.
        /// </summary>
        public bool LoadNotificationByObjectKindAndID(NotificationObjectKind ObjectKind, int IDObject)
        {
            this.ClearNotificationsList();
            if (this.bigQuery != null)
            {
                bool output = false;
                output = bigQuery.GetNotificationsByObjectKindAndID(ObjectKind, IDObject, out this.listNotifications, true);
                return output;
            }
            return false;
        }

        /// <summary>
        /// ritorna il lenght della tabel delle notifiche
        /// </summary>
        /// <returns></returns>
        public int NotificationsCount()
        {
            if (this.listNotifications != null)
            {
                return this.listNotifications.Count;
            }
            return 0;
        }

        /// <summary>
        /// ritorna una BIGNotificationDB 
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGNotificationDB GetNotification(int Index)
        {
            if (this.listNotifications != null && Index < this.listNotifications.Count)
            {
                return this.listNotifications[Index];
            }
            return null;
        }

        /// <summary>
        /// Looks in the loaded notifications by ID, then falls back to a single-row database
        /// lookup. The fetched notification is returned but not added to listNotifications.
        /// </summary>
        public BIGNotificationDB GetNotificationByID(int ID)
        {
            BIGNotificationDB l_foundNotificationDB = null;
            if (this.listNotifications != null)
            {
                int l_index = this.listNotifications.FindIndex(delegate(BIGNotificationDB a_Notification) { return a_Notification.ID == ID; });
                if (l_index > -1)
                {
                    l_foundNotificationDB = this.listNotifications[l_index];
                }

            }

            if (l_foundNotificationDB == null)
            {
                bigQuery.GetNotificationByID(ID, out l_foundNotificationDB);
            }

            return l_foundNotificationDB;
        }

        /// <summary>
        /// torna una nuova BIGNotificationDB avente i defult 
        /// </summary>
        /// <returns></returns>
        public BIGNotificationDB GetNewBIGNotification()
        {
            // A new notification built on the query's connection string and TraceActive flag; it
            // is not saved or added to the list.
            return new BIGNotificationDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        /// <summary>
        /// svuota la lista delle notifiche
        /// </summary>
        public void ClearNotificationsList()
        {
            if (this.listNotifications != null)
            {
                this.listNotifications.Clear();
                this.listNotifications = null;
            }
        }

        /// <summary>
        /// NotificationIDs is passed through Conversion.DelphiValueToString before it reaches the
        /// query. The exception reported through the out parameter is kept locally, so this method
        /// gives the caller no success or error signal.
        /// </summary>
        public void SaveNotificationRelation(string NotificationIDs,
                                             NotificationObjectKind ObjectKind,
                                             int ObjectID)
        {
            System.Exception l_exception = null;
            if (this.bigQuery != null)
            {
                this.bigQuery.SaveNotificationRelation(Conversion.DelphiValueToString(NotificationIDs),
                                                       ObjectKind, ObjectID , out l_exception, false);
            }
        }

        /// <summary>
        /// Mirrors SaveNotificationRelation for removal. It applies the same ID conversion, and its
        /// out exception is likewise not passed back to the caller.
        /// </summary>
        public void RemoveNotificationRelation(string NotificationIDs,
                                               NotificationObjectKind ObjectKind,
                                               int ObjectID)
        {
            System.Exception l_exception = null;
            if (this.bigQuery != null)
            {
                this.bigQuery.RemoveNotificationRelation(Conversion.DelphiValueToString(NotificationIDs),
                                                       ObjectKind, ObjectID , out l_exception);
            }
        }

        /// <summary>
        /// Forwards the server reference and text options to the query, with null and "" for the
        /// query's last two arguments. Returns the query's result, or false when there is no query
        /// object.
        /// </summary>
        public bool SendGenericNotification(ref BIGServer3.BIGServer bigSrv3
                                                , int IDNotification
                                                , Boolean UseDefaultText
                                                , String CustomText
                                                , String CustomTitle)
        {
            if (this.bigQuery != null)
            {
                return bigQuery.SendGenericNotification(ref bigSrv3
                                                        , IDNotification
                                                        , UseDefaultText
                                                        , CustomText
                                                        , CustomTitle
                                                        , null
                                                        , "");
            }
            return false;
        }

        #region NotificationUsers
        /// <summary>
        /// Clears and reloads listNotificationUsers for the given notification, user and kind. The
        /// next three methods give count, index access and clearing for that list, following the
        /// same pattern as the notification list.
        /// </summary>
        public bool LoadNotificationUsersByNotificationIDUserIDNotificationKind(int NotificationID, int UserID, NotificationKind NotificationKind)
        {

            this.ClearNotificationUsersList();
            if (this.bigQuery != null)
            {
                bool output = bigQuery.GetNotificationUsersByNotificationIDUserIDNotificationKind(NotificationID, UserID, NotificationKind, out this.listNotificationUsers);
                return output;
            }
            return false;
        }

        public void ClearNotificationUsersList()
        {
            if (this.listNotificationUsers != null)
            {
                this.listNotificationUsers.Clear();
                this.listNotificationUsers = null;
            }
        }

        public int NotificationUsersCount()
        {
            if (this.listNotificationUsers != null)
            {
                return this.listNotificationUsers.Count;
            }
            return 0;
        }

        public BIGNotificationUsers GetNotificationUser(int Index)
        {
            if (this.listNotificationUsers != null && Index < this.listNotificationUsers.Count)
            {
                return this.listNotificationUsers[Index];
            }
            return null;
        }

        /// <summary>
        /// UsersIDs and Permission go to the query as received. Unlike SaveNotificationRelation, no
        /// DelphiValueToString conversion is applied. Does nothing when there is no query object.
        /// </summary>
        public void SaveNotificationUsers(int NotificationID, String UsersIDs, NotificationKind NotificationKind, int Permission)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.SaveNotificationUsers(NotificationID, UsersIDs, NotificationKind, Permission);
            }
        }
        public void RemoveNotificationUsers(int NotificationID, String UsersIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.RemoveNotificationUsers(NotificationID, UsersIDs, NotificationKind);
            }
        }
        #endregion

        #region NotificationUserGroups
        /// <summary>
        /// Clears and reloads listNotificationUserGroups for the given notification, user group and
        /// kind. It is read back through NotificationUserGroupsCount and GetNotificationUserGroup.
        /// </summary>
        public bool LoadNotificationUsergroupsByNotificationIDUsergroupsIDNotificationKind(int NotificationID, int UserGroupID, NotificationKind NotificationKind)
        {

            this.ClearNotificationUserGroupsList();
            if (this.bigQuery != null)
            {
                bool output = bigQuery.GetNotificationUsergroupsByNotificationIDUsergroupsIDNotificationKind(NotificationID, UserGroupID, NotificationKind, out this.listNotificationUserGroups);
                return output;
            }
            return false;
        }

        public void ClearNotificationUserGroupsList()
        {
            if (this.listNotificationUserGroups != null)
            {
                this.listNotificationUserGroups.Clear();
                this.listNotificationUserGroups = null;
            }
        }

        public int NotificationUserGroupsCount()
        {
            if (this.listNotificationUserGroups != null)
            {
                return this.listNotificationUserGroups.Count;
            }
            return 0;
        }

        public BIGNotificationUserGroups GetNotificationUserGroup(int Index)
        {
            if (this.listNotificationUserGroups != null && Index < this.listNotificationUserGroups.Count)
            {
                return this.listNotificationUserGroups[Index];
            }
            return null;
        }

        /// <summary>
        /// Forwards the user group ID string unchanged to the query's SaveNotificationUserGroups;
        /// no permission value is passed here, unlike SaveNotificationUsers.
        /// </summary>
        public void SaveNotificationUsergroups(int NotificationID, String UsergroupsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.SaveNotificationUserGroups(NotificationID, UsergroupsIDs, NotificationKind);
            }
        }
        public void RemoveNotificationUsergroups(int NotificationID, String UsergroupsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.RemoveNotificationUserGroups(NotificationID, UsergroupsIDs, NotificationKind);
            }
        }

        #endregion

        #region NotificationTimeSlots
        /// <summary>
        /// Clears and reloads listNotificationTimeSlots for the given notification, time slot and
        /// kind. The count, getter and clear methods below read and reset that list.
        /// </summary>
        public bool LoadNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind(int NotificationID, int TimeSlotID, NotificationKind NotificationKind)
        {

            this.ClearNotificationTimeSlotsList();
            if (this.bigQuery != null)
            {
                bool output = bigQuery.GetNotificationTimeSlotByNotificationIDTimeSlotIDNotificationKind(NotificationID, TimeSlotID, NotificationKind, out this.listNotificationTimeSlots);
                return output;
            }
            return false;
        }

        public void ClearNotificationTimeSlotsList()
        {
            if (this.listNotificationTimeSlots != null)
            {
                this.listNotificationTimeSlots.Clear();
                this.listNotificationTimeSlots = null;
            }
        }

        public int NotificationTimeSlotsCount()
        {
            if (this.listNotificationTimeSlots != null)
            {
                return this.listNotificationTimeSlots.Count;
            }
            return 0;
        }

        public BIGNotificationTimeSlots GetNotificationTimeSlot(int Index)
        {
            if (this.listNotificationTimeSlots != null && Index < this.listNotificationTimeSlots.Count)
            {
                return this.listNotificationTimeSlots[Index];
            }
            return null;
        }

        /// <summary>
        /// Time slot ID strings are forwarded unchanged for saving and, in the next method, for
        /// removal.
        /// </summary>
        public void SaveNotificationTimeSlots(int NotificationID, String TimeSlotsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.SaveNotificationTimeSlots(NotificationID, TimeSlotsIDs, NotificationKind);
            }
        }
        public void RemoveNotificationTimeSlots(int NotificationID, String TimeSlotsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.RemoveNotificationTimeSlots(NotificationID, TimeSlotsIDs, NotificationKind);
            }
        }

        #endregion

        #region NotificationCalendars

        /// <summary>
        /// Same load pattern as the other notification links, with CountryCode also passed to the
        /// calendar query. Results go to listNotificationCalendars.
        /// </summary>
        public bool LoadNotificationCalendarByNotificationIDCalendarIDNotificationKind(int NotificationID, int CalendarsIDs, NotificationKind NotificationKind, string CountryCode)
        {

            this.ClearNotificationCalendarsList();
            if (this.bigQuery != null)
            {
                bool output = bigQuery.GetNotificationCalendarsByNotificationIDCalendarIDNotificationKind(NotificationID, CalendarsIDs, NotificationKind, CountryCode, out this.listNotificationCalendars);
                return output;
            }
            return false;
        }

        /// <summary>
        /// Calendar ID strings are forwarded unchanged to the query for saving, and in the method
        /// after this for removal.
        /// </summary>
        public void SaveNotificationCalendars(int NotificationID, String CalendarsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.SaveNotificationCalendars(NotificationID, CalendarsIDs, NotificationKind);
            }
        }
        public void RemoveNotificationCalendars(int NotificationID, String CalendarsIDs, NotificationKind NotificationKind)
        {
            if (this.bigQuery != null)
            {
                this.bigQuery.RemoveNotificationCalendars(NotificationID, CalendarsIDs, NotificationKind);
            }
        }


        public void ClearNotificationCalendarsList()
        {
            if (this.listNotificationCalendars != null)
            {
                this.listNotificationCalendars.Clear();
                this.listNotificationCalendars = null;
            }
        }

        public int NotificationCalendarsCount()
        {
            if (this.listNotificationCalendars != null)
            {
                return this.listNotificationCalendars.Count;
            }
            return 0;
        }

        public BIGNotificationCalendars GetNotificationCalendars(int Index)
        {
            if (this.listNotificationCalendars != null && Index < this.listNotificationCalendars.Count)
            {
                return this.listNotificationCalendars[Index];
            }
            return null;
        }

        #endregion

        /// <summary>
        /// clona una notifica e aggiunge la nuova notifica alla lista delle notifiche
        /// </summary>
        /// <param name="SourceID"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        public BIGNotificationDB CloneBIGNotification(int SourceID, String Username)
        {
            // Finds the source notification in the loaded list first, then in the database, and
            // clones it through the overload below. Returns null when the source cannot be found.
            BIGNotificationDB l_Source = null;
            // Skips the list search when nothing is loaded or the list is empty.
            if (this.listNotifications != null && this.listNotifications.Count > 0)
            {
                int l_index = this.listNotifications.FindIndex(delegate(BIGNotificationDB a_Notification) { return a_Notification.ID == SourceID; });
                if (l_index > -1)l_Source = this.listNotifications[l_index];
            }

            // The database fallback runs only when a query object exists; otherwise an uncached
            // SourceID returns null.
            if (l_Source == null && this.bigQuery != null)
            {
                this.bigQuery.GetNotificationByID(SourceID, out l_Source);
            }

            if (l_Source != null)
            {
                // Username is converted here and converted again inside the overload before it
                // reaches the query.
                return this.CloneBIGNotification(l_Source, Conversion.DelphiValueToString(Username));
            }
            return null;
        }

        /// <summary>
        /// clona una notifica e aggiunge la nuova notifica alla lista delle notifiche
        /// </summary>
        /// <param name="SourceNotification"></param>
        /// <param name="Username"></param>
        /// <returns></returns>
        public BIGNotificationDB CloneBIGNotification(BIGNotificationDB SourceNotification, String Username)
        {
            if (this.bigQuery != null)
            {
                // The query creates the clone from the source object and the converted user name.
                // This overload only decides whether to cache the result.
                BIGNotificationDB l_Cloned = this.bigQuery.CloneBIGNotification(SourceNotification, Conversion.DelphiValueToString(Username));
                // The clone is appended only when a notification list is loaded, so a later
                // GetNotificationByID can find it without a database call. With no list loaded it
                // is just returned.
                if (this.listNotifications != null)
                {
                    this.listNotifications.Add(l_Cloned);
                }
                return l_Cloned;
            }
            return null;
        }

        /// <summary>
        /// Forwards the CSV file path and instance GUID to the query and returns its result;
        /// returns false when there is no query object.
        /// </summary>
        public bool GenerateSIPNotificationFromCSV(String FilePath, String instanceGUID)
        {
            if (this.bigQuery != null)
            {
                return this.bigQuery.GenerateSIPNotificationFromCSV(FilePath, instanceGUID);
            }
            return false;
        }

        /// <summary>
        /// Invia le notifiche scelte tra quelle che attualmente sono le attive dalla pagina di gestione degli utenti
        /// </summary>
        /// <returns></returns>
        public bool SendNotificationToCustomer(ref BIGServer3.BIGServer bigSrv3, BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard)
        {
            if (this.bigQuery != null)
            {
                // Delegates with -1 as the notification ID; the overload below passes a
                // caller-chosen ID to the same query method.
                return this.bigQuery.SendNotificationToCustomer(ref bigSrv3, CurrentCustomer, CurrentCard, -1);
            }
            return false;
        }
        
        /// <summary>
        /// Invia la notifica delle scelte scelta tra quelle che attualmente sono le attive dalla pagina di gestione degli utenti
        /// </summary>
        /// <returns></returns>
        public bool SendNotificationToCustomer(ref BIGServer3.BIGServer bigSrv3, BIGCustomerStaffDB CurrentCustomer, BIGCardDB CurrentCard, int IDNotification)
        {
            if (this.bigQuery != null)
            {
                // Returns the query's result for the given customer, card and notification ID, or
                // false when there is no query object.
                return this.bigQuery.SendNotificationToCustomer(ref bigSrv3, CurrentCustomer, CurrentCard, IDNotification);
            }
            return false;
        }

        #endregion

        #region Energy Period

        /// <summary>
        /// Removes the link between a data process folder and an address through the query and
        /// returns its result; returns false when there is no query object.
        /// </summary>
        public bool RemoveDataProcessFolderEnergyPeriodRelation(Int32 IDDataProcessFolder, Int32 IDAddress)
        {
            if (this.bigQuery != null)
            {
                return this.bigQuery.RemoveDataProcessFolderEnergyPeriodRelation(IDDataProcessFolder, IDAddress);
            }
            return false;
        }

        /// <summary>
        /// Adds the folder-address link, recording the given Username, and returns the query's
        /// result; returns false when there is no query object.
        /// </summary>
        public bool AddDataProcessFolderEnergyPeriodRelation(Int32 IDDataProcessFolder, Int32 IDAddress, String Username)
        {
            if (this.bigQuery != null)
            {
                return this.bigQuery.AddDataProcessFolderEnergyPeriodRelation(IDDataProcessFolder, IDAddress, Username);
            }
            return false;
        }
        #endregion

        #region DataProcessFolder

        /// <summary>
        /// carica tutte le cartelle dei data Process
        /// </summary>
        /// <returns></returns>
        public bool LoadDataProcessFolders()
        {
            // Fills listDataProcessFolder using the query overload without a kind argument.
            ClearDataProcessFolderList();
            if (this.bigQuery != null)
            {
                return this.bigQuery.GetDataProcessFolder(out this.listDataProcessFolder);
            }
            return false;
        }
        /// <summary>
        /// carica tutte le cartelle degli energy period
        /// </summary>
        /// <returns></returns>
        public bool LoadEnergyPeriodFolders()
        {
            ClearDataProcessFolderList();
            if (this.bigQuery != null)
            {
                // Uses the same listDataProcessFolder field as LoadDataProcessFolders, filtered to
                // DataProcessKind.EnergyPeriod. Whichever of the two loads ran last determines
                // what DataProcessFolderCount and GetDataProcessFolder return.
                return this.bigQuery.GetDataProcessFolder(out this.listDataProcessFolder, DataProcessKind.EnergyPeriod);
            }
            return false;
        }
        /// <summary>
        /// ritorna il lenght della tabella dei data process folder
        /// </summary>
        /// <returns></returns>
        public int DataProcessFolderCount()
        {
            if (this.listDataProcessFolder != null)
            {
                return this.listDataProcessFolder.Count;
            }
            return 0;
        }

        /// <summary>
        /// carica solo un data Process 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessFolderDB GetDataProcessFolder(int Index)
        {
            if ((this.listDataProcessFolder != null) && (Index < this.listDataProcessFolder.Count))
            {
                return this.listDataProcessFolder[Index];
            }
            return null;
        }

        /// <summary>
        /// carica solo un data Process folder for id 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessFolderDB GetDataProcessFolderByID(int ID)
        {
            // Cache-first lookup by ID with a database fallback. The fetched folder is returned
            // but not stored in listDataProcessFolder.
            BIGDataProcessFolderDB l_foundDataProcessFolderDB = null;
            if (this.listDataProcessFolder != null)
            {
                int l_index = this.listDataProcessFolder.FindIndex(delegate(BIGDataProcessFolderDB a_Folder) { return a_Folder.ID == ID; });
                if (l_index > -1)
                {
                    l_foundDataProcessFolderDB = this.listDataProcessFolder[l_index];
                }
            }

            if (l_foundDataProcessFolderDB == null)
            {
                bigQuery.GetDataProcessFolderByID(ID, out l_foundDataProcessFolderDB);
            }

            return l_foundDataProcessFolderDB;
        }

        /// <summary>
        /// svuota la lista delle cartelle dei data process
        /// </summary>
        public void ClearDataProcessFolderList()
        {
            if (this.listDataProcessFolder != null)
            {
                this.listDataProcessFolder.Clear();
                this.listDataProcessFolder = null;
            }
        }

        /// <summary>
        /// torna una nuova BIGDataProcessFolderDB avente i defult 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessFolderDB GetNewDataProcessFolder()
        {
            // New folder on the query's connection string and TraceActive flag; it is not saved or
            // added to the list.
            return new BIGDataProcessFolderDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion

        #region DataProcess
        /// <summary>
        /// carica tutte i data Process
        /// </summary>
        /// <returns></returns>
        public bool LoadDataProcess()
        {
            ClearDataProcessList();
            if (this.bigQuery != null)
            {
                // Loads every data process through the query, passing false as its flag; the
                // ByWhere and ByFolderID loads below pass false in the same position.
                return this.bigQuery.GetDataProcesses(out this.listDataProcess, false);
            }
            return false;
        }

        /// <summary>
        /// carica tutte i data Process 
        /// </summary>
        /// <returns></returns>
        public bool LoadDataProcessByNameAndObjectKind(string Name, DataProcessObjectKind DataProcessObjectKind)
        {
            ClearDataProcessList();
            if (this.bigQuery != null)
            {
                // Assembles the WHERE clause piece by piece. The name filter and the object-kind
                // filter are each optional, and DP.KIND = 0 is always present.
                string l_wherecClause = "";

                // A null Name passes this test and produces '%%'. Only the exact empty string
                // skips the name filter.
                if (Name != "")
                {
                    l_wherecClause = " DP.NAME like '%" + (Name ?? "").Replace("'", "''") + "%' ";
                }

                // DataProcessObjectKind.none means no kind filter; any other value is compared as
                // its integer value.
                if (DataProcessObjectKind != DataProcessObjectKind.none)
                {
                    if (l_wherecClause != "")
                    {
                        l_wherecClause = l_wherecClause + " AND ";
                    }
                    l_wherecClause = l_wherecClause + " DP.ObjectKind = " + ((int)DataProcessObjectKind) + " ";
                }

                // Example: Name "pump" with a kind whose value is 2 gives " WHERE DP.KIND = 0 AND
                // DP.NAME like '%pump%'  AND  DP.ObjectKind = 2 ". An empty Name with kind none
                // gives just " WHERE DP.KIND = 0".
                if (l_wherecClause != "")
                {
                    l_wherecClause = " WHERE DP.KIND = 0 AND " + l_wherecClause;
                }
                else
                {
                    l_wherecClause = " WHERE DP.KIND = 0";
                }

                return this.bigQuery.GetDataProcessesByWhere(l_wherecClause, out this.listDataProcess, false);
            }
            return false;
        }

        /// <summary>
        /// carica tutte i data Process for folder 
        /// </summary>
        /// <returns></returns>
        public bool LoadDataProcessByFolderID(int IDFolder)
        {
            ClearDataProcessList();
            if (this.bigQuery != null)
            {
                // Loads only the data processes of one folder into the same listDataProcess field
                // used by the other two loads.
                return this.bigQuery.GetDataProcessByFolderID(IDFolder, out this.listDataProcess, false);
            }
            return false;
        }
        /// <summary>
        /// ritorna il lenght della tabel dei data process
        /// </summary>
        /// <returns></returns>
        public int DataProcessCount()
        {
            if (this.listDataProcess != null)
            {
                return this.listDataProcess.Count;
            }
            return 0;
        }

        /// <summary>
        /// carica solo una data Process 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessDB GetDataProcess(int Index)
        {
            if ((this.listDataProcess != null) && (Index < this.listDataProcess.Count))
            {
                return this.listDataProcess[Index];
            }
            return null;
        }


        /// <summary>
        /// carica solo una data Process per id 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessDB GetDataProcessByID(int ID)
        {
            // Cache-first search by ID, then a database lookup with the same false flag as the
            // loaders. The fetched process is not added to listDataProcess.
            BIGDataProcessDB l_foundDataProcessDB = null;
            if (this.listDataProcess != null)
            {
                int l_index = this.listDataProcess.FindIndex(delegate(BIGDataProcessDB a_data) { return a_data.ID == ID; });
                if (l_index > -1)
                {
                    l_foundDataProcessDB = this.listDataProcess[l_index];
                }

            }

            if (l_foundDataProcessDB == null)
            {
                bigQuery.GetDataProcessByID(ID, out l_foundDataProcessDB, false);
            }

            return l_foundDataProcessDB;
        }

        /// <summary>
        /// svuota la lista dei data process
        /// </summary>
        public void ClearDataProcessList()
        {
            if (this.listDataProcess != null)
            {
                this.listDataProcess.Clear();
                this.listDataProcess = null;
            }
        }

        /// <summary>
        /// torna una nuova BIGDataProcessDB avente i defult 
        /// </summary>
        /// <returns></returns>
        public BIGDataProcessDB GetNewDataProcess()
        {
            // New data process built on the query's connection string and TraceActive flag; it is
            // not saved or added to the list.
            return new BIGDataProcessDB(ref bigLogger, bigQuery.ConnectionString, bigQuery.TraceActive);
        }

        #endregion

        #region GenericItem

        /// <summary>
        /// carica tutti gli gli oggetti Tag (GenericItem)  applicando la query personalizzata
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public bool LoadGenericItems(string Query)
        {
            // Unlike the other loaders, it does not clear the old list first. The field is simply
            // replaced by the query's result, and the return value is true only when at least one
            // item came back.
            listGenericItems = bigQuery.WWW_GetGenericItems(Conversion.DelphiValueToString(Query));
            return (this.listGenericItems.Count > 0);
        }

        /// <summary>
        /// carica tutti i Tag (BIGGenericItem)
        /// </summary>
        /// <param name="FieldID"></param>
        /// <param name="FieldName"></param>
        /// <param name="TableName"></param>
        /// <param name="WhereClause"></param>
        /// <param name="FieldOrderBy"></param>
        /// <returns></returns>
        public bool LoadGenericItems(string FieldID, string FieldName, string TableName, string WhereClause, string FieldOrderBy)
        {
            // Each part of the query (ID field, name field, table, WHERE clause and ORDER BY
            // field) is passed through DelphiValueToString, and the query assembles the statement
            // from them.
            listGenericItems = bigQuery.WWW_GetGenericItems(Conversion.DelphiValueToString(FieldID)
                                                          , Conversion.DelphiValueToString(FieldName)
                                                          , Conversion.DelphiValueToString(TableName)
                                                          , Conversion.DelphiValueToString(WhereClause)
                                                          , Conversion.DelphiValueToString(FieldOrderBy)
                                                          );

            return (this.listGenericItems.Count > 0);

        }

        /// <summary>
        /// ritorna il lenght della tabella dei tag
        /// </summary>
        /// <returns></returns>
        public int GenericItemsCount()
        {
            if (this.listGenericItems != null)
            {
                return this.listGenericItems.Count;
            }
            return 0;
        }

        /// <summary>
        /// carica solo un tag 
        /// </summary>
        /// <returns></returns>
        public BIGGenericItem GetGenericItem(int Index)
        {
            if ((this.listGenericItems != null) && (Index < this.listGenericItems.Count))
            {
                return this.listGenericItems[Index];
            }
            return null;
        }

        /// <summary>
        /// svuota la lista dei tag
        /// </summary>
        public void ClearGenericItemsList()
        {
            if (this.listGenericItems != null)
            {
                this.listGenericItems.Clear();
                this.listGenericItems = null;
            }
        }
        #endregion

        #region  GenericItemWithParent

        /// <summary>
        /// carica tutti gli gli oggetti Tag con Parent (GenericItemWithParent)  applicando la query personalizzata
        /// </summary>
        /// <param name="Query"></param>
        /// <returns></returns>
        public bool LoadGenericItemsWithParent(string Query)
        {
            // Same replace-then-count behaviour as LoadGenericItems, but the items also carry a
            // parent ID and go to listGenericItemsWithParent.
            listGenericItemsWithParent = bigQuery.WWW_GetGenericItemsWithParent(Conversion.DelphiValueToString(Query));
            return (this.listGenericItemsWithParent.Count > 0);
        }

        /// <summary>
        /// carica tutti i Tag con parent (BIGGenericItemWithParent)
        /// </summary>
        /// <param name="FieldID"></param>
        /// <param name="FieldName"></param>
        /// <param name="FieldParentID"></param>
        /// <param name="TableName"></param>
        /// <param name="WhereClause"></param>
        /// <param name="FieldOrderBy"></param>
        /// <returns></returns>
        public bool LoadGenericItemsWithParent(string FieldID, string FieldName, string FieldParentID, string TableName, string WhereClause, string FieldOrderBy)
        {
            // Adds FieldParentID to the set of converted query parts; the other five parts match
            // the flat LoadGenericItems overload.
            listGenericItemsWithParent = bigQuery.WWW_GetGenericItemsWithParent(Conversion.DelphiValueToString(FieldID)
                                                          , Conversion.DelphiValueToString(FieldName)
                                                          , Conversion.DelphiValueToString(FieldParentID)
                                                          , Conversion.DelphiValueToString(TableName)
                                                          , Conversion.DelphiValueToString(WhereClause)
                                                          , Conversion.DelphiValueToString(FieldOrderBy)
                                                          );


            return (this.listGenericItemsWithParent.Count > 0);
        }

        /// <summary>
        /// ritorna il lenght della tabella dei tag con parent BIGGenericItemWithParent
        /// </summary>
        /// <returns></returns>
        public int GenericItemsWithParentCount()
        {
            if (this.listGenericItemsWithParent != null)
            {
                return this.listGenericItemsWithParent.Count;
            }
            return 0;
        }

        /// <summary>
        /// carica solo un tag BIGGenericItemWithParent
        /// </summary>
        /// <returns></returns>
        public BIGGenericItemWithParent GetGenericItemWithParent(int Index)
        {
            if ((this.listGenericItemsWithParent != null) && (Index < this.listGenericItemsWithParent.Count))
            {
                return this.listGenericItemsWithParent[Index];
            }
            return null;
        }

        /// <summary>
        /// svuota la lista dei tag BIGGenericItemWithParent
        /// </summary>
        public void ClearGenericItemsWithParentList()
        {
            if (this.listGenericItemsWithParent != null)
            {
                this.listGenericItemsWithParent.Clear();
                this.listGenericItemsWithParent = null;
            }
        }
        #endregion

        #region GSM

        /// <summary>
        /// Sends the text to the receiver numbers through the GSM gateway instance, using the given
        /// server reference. The query reports failures through ErrorMessage.
        /// </summary>
        public bool SendSMS(string InstanceGUIDGSMGateway, string ReceiverNumbers, string SMSText, string WorkStation, ref BIGServer3.BIGServer bigSrv3 , out string ErrorMessage)
        {
            if (this.bigQuery != null)
            {
                return this.bigQuery.SendSMS(InstanceGUIDGSMGateway, ReceiverNumbers, SMSText, WorkStation, ref bigSrv3 , out ErrorMessage);
            }
            // The out parameter must be assigned on every path, so the no-query case sets its own
            // message before returning false.
            ErrorMessage = "BIGQuery doesn't exist";
            return false;
        }

        #endregion
        #region Communications

        /// <summary>
        /// Carica tutte le comunicazioni
        /// </summary>
        /// <returns></returns>
        public bool LoadCommunication()
        {
            this.ClearCommunicationList();
            if (this.bigQuery != null)
            {
                bool output = false;
                // An empty WHERE clause is passed to the query, so no filter is added by this
                // method.
                output = this.bigQuery.GetCommunicationsByWhereClause("", out this.listCommnications);
                return output;
            }
            return false;
        }

        /// <summary>
        /// Carica le comunicazioni in base al where in ingresso
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadCommunicationByWhere(string Where)
        {

            this.ClearCommunicationList();
            if (this.bigQuery != null)
            {
                // Where is passed to the query as received, without quote doubling or
                // DelphiValueToString conversion.
                return this.bigQuery.GetCommunicationsByWhereClause(Where, out this.listCommnications);
            }
            return false;
        }

        /// <summary>
        /// Carica le comunicazioni in base al tipo indicato in ingresso.
        /// </summary>
        /// <param name="Kind"></param>
        /// <returns></returns>
        public bool LoadCommunicationByKind(Communications_Kind Kind)
        {
            this.ClearCommunicationList();
            if (this.bigQuery != null)
            {
                bool output = false;
                // Filters on the enum's integer value. Example: a Kind whose value is 3 gives "
                // LOG_COMMUNICATIONS.COMMUNICATION_KIND = 3".
                string l_String = " LOG_COMMUNICATIONS.COMMUNICATION_KIND = " + ((int)Kind);
                output = this.bigQuery.GetCommunicationsByWhereClause(l_String, out this.listCommnications);
                return output;
            }
            return false;
        }

        /// <summary>
        /// ritorna il lenght della tabel delle comunicazioni
        /// </summary>
        /// <returns></returns>
        public int CommunicationCount()
        {
            if (this.listCommnications != null)
            {
                return this.listCommnications.Count;
            }
            return 0;
        }

        /// <summary>
        /// ritorna una BIGCommunicationsDB
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGCommunicationsDB GetCommunication(int Index)
        {
            if ((this.listCommnications != null) && (Index < this.listCommnications.Count))
            {
                return this.listCommnications[Index];
            }
            return null;
        }

        /// <summary>
        /// ritorna una BIGCommunicationsDB 
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BIGCommunicationsDB GetCommunicationByID(int ID)
        {
            // Looks in the loaded communications first. On a miss it runs a WHERE query on the ID
            // and takes the first row; if nothing matches it returns null.
            List<BIGCommunicationsDB> l_list = null;
            BIGCommunicationsDB l_foundCommunicationDB = null;
            if (this.listCommnications != null)
            {
                int l_index = this.listCommnications.FindIndex(delegate(BIGCommunicationsDB a_communication) { return a_communication.ID == ID; });
                if (l_index > -1)
                {
                    l_foundCommunicationDB = this.listCommnications[l_index];
                }

            }

            if (l_foundCommunicationDB == null)
            {
                // Example: ID 42 gives the clause "LOG_COMMUNICATIONS.ID = 42". The rows go into
                // the local list, so listCommnications is left unchanged.
                bigQuery.GetCommunicationsByWhereClause("LOG_COMMUNICATIONS.ID = " + ID, out l_list);
                if (l_list != null && l_list.Count > 0)
                {
                    l_foundCommunicationDB = l_list[0];
                }
            }

            return l_foundCommunicationDB;
        }

        /// <summary>
        /// svuota la lista delle comunicazioni
        /// </summary>
        public void ClearCommunicationList()
        {
            if (this.listCommnications != null)
            {
                this.listCommnications.Clear();
                this.listCommnications = null;
            }
        }

        #endregion

        #region BlackBox
        /// <summary>
        /// Carica il black box in base al where passato come parametro
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadBlackBoxByWhere(string Where)
        {
            // Clears the cached black box entries, converts Where with DelphiValueToString, and
            // lets the query fill listBlackBox through its out parameter.
            ClearBlackBoxList();
            if (bigQuery != null)
            {
                string l_String = Conversion.DelphiValueToString(Where);
                return bigQuery.GetBIGBlackBoxByWhereClause(l_String, out this.listBlackBox);
            }
            return false;
        }

        /// <summary>
        /// ritorna il lenght della tabella black box
        /// </summary>
        /// <returns></returns>
        public int BlackBoxCount()
        {
            if (listBlackBox != null)
            {
                return listBlackBox.Count;
            }
            return 0;
        }

        /// <summary>
        /// svuota il black box
        /// </summary>
        public void ClearBlackBoxList()
        {
            if (listBlackBox != null)
            {
                listBlackBox.Clear();
                listBlackBox = null;
            }
        }

        /// <summary>
        /// ritorna una BIGBlackBoxDB 
        /// </summary>
        /// <param name="Index"></param>
        /// <returns></returns>
        public BIGBlackBoxDB GetBlackBox(int Index)
        {
            if ((listBlackBox != null) && (Index < listBlackBox.Count))
            {
                return listBlackBox[Index];
            }
            return null;
        }

        #endregion

        #region SMTP Parameters

        /// <summary>
        /// Update delle chiavi di registro dei parametri SMTP
        /// </summary>
        public void UpdateSMTPParamFromDBtoReg()
        {
            // Delegates entirely to the query object; does nothing when there is none.
            if (bigQuery != null)
            {
                bigQuery.UpdateSMTPParamFromDBtoReg();
            }
        }

        #endregion

        #region BIGTranslation

        /// <summary>
        /// nuovo BIGTranslationDB
        /// </summary>
        /// <returns></returns>
        public BIGTranslationDB GetNewTranslation()
        {
            // New translation on the query's connection string, with true as the third argument;
            // it is not saved.
            return new BIGTranslationDB(ref bigLogger, bigQuery.ConnectionString, true);
        }

        /// <summary>
        /// Carica le traduzioni che contengono la stringa cercata, eventualmente solo quelle incomplete
        /// </summary>
        /// <param name="StringToSearch"></param>
        /// <param name="OnlyMissing"></param>
        /// <returns></returns>
        public bool LoadTranslationByString(string StringToSearch, bool OnlyMissing)
        {

            // Combines an optional text search with an optional "some language is empty" filter
            // into one WHERE fragment and hands it to LoadTranslationByWhere.
            string l_whereConditionMissing = "";
            if (OnlyMissing)
            {
                // A row counts as incomplete when any of the five language columns is an empty
                // string.
                l_whereConditionMissing = " (IT_STRING = '' OR EN_STRING = '' OR FR_STRING = '' OR ES_STRING = '' OR DE_STRING = '')";
            }
            // Converted before Trim so the search text is a usable string from here on.
            StringToSearch = Conversion.DelphiValueToString(StringToSearch);
            if (StringToSearch.Trim().Length > 0)
            {
                // Single quotes are doubled once and the result is reused in all six LIKE
                // conditions.
                string l_escapedString = StringToSearch.Replace("'", "''");
                // Example: searching "it's" gives (IDENTIFY LIKE '%it''s%' OR IT_STRING LIKE
                // '%it''s%' ... OR DE_STRING LIKE '%it''s%'), matching the text in the key or any
                // language.
                string l_whereConditionStringToSearch = "(IDENTIFY LIKE '%" + l_escapedString + "%'" +
                                                    " OR IT_STRING LIKE '%" + l_escapedString + "%'" +
                                                    " OR EN_STRING LIKE '%" + l_escapedString + "%'" +
                                                    " OR FR_STRING LIKE '%" + l_escapedString + "%'" +
                                                    " OR ES_STRING LIKE '%" + l_escapedString + "%'" +
                                                    " OR DE_STRING LIKE '%" + l_escapedString + "%') ";
                // The AND is added only when the missing-text filter will follow, so a search
                // without OnlyMissing ends cleanly after the parenthesis.
                if (l_whereConditionMissing != "")
                {
                    l_whereConditionStringToSearch += " AND ";
                }
                return LoadTranslationByWhere(l_whereConditionStringToSearch + l_whereConditionMissing);
            }
            else
            {
                // A blank search with OnlyMissing false passes "", and a blank search with
                // OnlyMissing true passes only the incomplete-row filter.
                return LoadTranslationByWhere(l_whereConditionMissing);
            }
        }

        /// <summary>
        /// Carica le traduzioni in base al where passato come parametro
        /// </summary>
        /// <param name="Where"></param>
        /// <returns></returns>
        public bool LoadTranslationByWhere(string Where)
        {
            // Converted before use. The list is cleared only afterwards, so with no query object
            // listTranslation ends up null and false is returned.
            Where = Conversion.DelphiValueToString(Where);
            ClearTranslationList();
            Exception l_exc;
            if (this.bigQuery != null)
            {
                // The query's exception is received in l_exc and not passed on; only the boolean
                // result reaches the caller.
                bool output = bigQuery.GetTranslationByWhere(Where, out listTranslation, out l_exc);
                return output;
            }
            return false;
        }
        #endregion
    }
}
