/*
 * Reads and writes per-user permissions on several kinds of objects, and loads tree nodes from the
 * SQL database, as members of the partial BIGQuery class. Permission writes send upsert or delete
 * statements on per-kind user tables through ExecuteNonQueryRequest. GetPermissionObjectByIDUser
 * reads those same tables back and merges the user rows with group rows into one effective
 * permission per object. Every tree node lookup builds a WHERE fragment and passes it to
 * GetTreeNodesByWhereClause, which either opens its own connection from _connectionString or uses
 * one the caller has already opened. Single-node lookups return the first row of that list and
 * report false when nothing matched.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;

using PermissionKind = BIG.Static.Enum.PermissionKind;
using PermissionObjectKind = BIG.Static.Enum.PermissionObjectKind;

namespace BIG.Database
{
    /// <summary>
    /// Classe per interrogare il database SQL
    /// </summary>
    public partial class BIGQuery
    {
        /// <summary>
        /// Aggiunge al database la relazione fra utente, oggetto e permessi
        /// </summary>
        /// <param name="IDUser">Utente per cui aggiungere i permessi</param>
        /// <param name="IDObject">Oggetto associato</param>
        /// <param name="ObjectKind">tipo dell'oggetto associato</param>
        /// <param name="Permission">permesso di visualizzazione</param>
        /// <param name="ReadOnly">modifica negata</param>
        /// <param name="Favourite">inserito nei preferiti</param>
        /// <param name="Username">utente che esegue l'operazione</param>
        /// <returns></returns>
        public bool AddUserObjectRelation(int IDUser, int IDObject, PermissionObjectKind ObjectKind, bool Permission, bool ReadOnly, bool Favourite, string Username)
        {

            // The table and key column are picked from global::BIG.Static.Enum.NotificationObjectKind. Kinds that are not mapped leave
            // uotable empty and the method returns false without touching the database.
            string uotable = "";
            // uoID is the key column of the object inside uotable. hasObjectKind marks the shared
            // table, which also needs OBJECT_KIND to tell the kinds apart.
            string uoID = "";
            bool hasObjectKind = false;

            // Each mapped kind points at its own user table, except WeeklyPlanning and
            // TimerPlanning, which share USERS_OBJECTS and are told apart by the integer value of
            // ObjectKind stored in OBJECT_KIND. GetPermissionObjectByIDUser reads these same user
            // tables, so a row written here takes precedence over group rights there.
            switch (ObjectKind)
            {
                case PermissionObjectKind.CustomInterface:
                    uotable = "USERS_CUSTOM_INTERFACE";
                    uoID = "ID_CUSTOM_INTERFACE";
                    break;
                case PermissionObjectKind.Media:
                    uotable = "USERS_MEDIA";
                    uoID = "ID_MEDIA";
                    break;
                case PermissionObjectKind.Scenario:
                    uotable = "USERS_SCENARIOS";
                    uoID = "ID_SCENARIO";
                    break;
                case PermissionObjectKind.Address:
                    uotable = "USERS_TREENODES";
                    uoID = "ID_TREENODE";
                    break;
                case PermissionObjectKind.Environment:
                    uotable = "USERS_ENVIRONMENTS";
                    uoID = "ID_ENVIRONMENT";
                    break;
                // Both planning kinds fall through to one table. Without hasObjectKind, the
                // statements below would match a WeeklyPlanning row when asked for a TimerPlanning
                // object with the same ID.
                case PermissionObjectKind.WeeklyPlanning:
                case PermissionObjectKind.TimerPlanning:
                    uotable = "USERS_OBJECTS";
                    uoID = "ID_OBJECT";
                    hasObjectKind = true;
                    break;
                default:
                    break;
            }

            if (uotable != "")
            {
                if (hasObjectKind)
                {
                    // One batch updates the existing row for this user, object and kind, or
                    // inserts a row when none exists. Calling again with new flags therefore
                    // replaces them instead of adding another row. The timestamp comes from the
                    // server clock through GETDATE(). Username passes through Conversion.StrToSQL
                    // before it is quoted. Example: user 5, object 12, WeeklyPlanning makes the IF
                    // count rows with ID_OBJECT=12, OBJECT_KIND equal to the kind's integer, and
                    // ID_USER=5.
                    return ExecuteNonQueryRequest("IF (SELECT COUNT(ID) FROM " + uotable + @" WHERE " + uoID + "=" + IDObject.ToString() + " AND OBJECT_KIND=" + ((int)ObjectKind).ToString() + " AND ID_USER=" + IDUser.ToString() + ") > 0 " +
                                                "UPDATE " + uotable + " SET [PERMISSION]=" + Conversion.GetBitFromBoolean(Permission).ToString() + ",[READONLY]=" + Conversion.GetBitFromBoolean(ReadOnly).ToString() + ",[FAVOURITE]=" + Conversion.GetBitFromBoolean(Favourite).ToString() + ",[TIMESTAMP]=GETDATE(),[USERNAME]='" + Conversion.StrToSQL(Username) + "' " +
                                                    " WHERE " + uoID + "=" + IDObject.ToString() + " AND OBJECT_KIND=" + ((int)ObjectKind).ToString() + " AND ID_USER=" + IDUser.ToString() + " " +
                                                "ELSE " +
                                                "INSERT INTO " + uotable + " (ID_USER," + uoID + ",[OBJECT_KIND],[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + IDUser.ToString() + "," + IDObject.ToString() + "," + ((int)ObjectKind).ToString() + ", " + Conversion.GetBitFromBoolean(Permission).ToString() + "," + Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + Conversion.GetBitFromBoolean(Favourite).ToString() + ",GETDATE(),'" + Conversion.StrToSQL(Username) + "');");
                }
                else
                {
                    // This is the same upsert without the OBJECT_KIND column, for tables that hold
                    // one object kind only, so the match is on the object key and ID_USER alone.
                    // The result is whatever ExecuteNonQueryRequest reports for the batch.
                    return ExecuteNonQueryRequest("IF (SELECT COUNT(ID) FROM " + uotable + @" WHERE " + uoID + "=" + IDObject.ToString() + " AND ID_USER=" + IDUser.ToString() + ") > 0 " +
                                                "UPDATE " + uotable + " SET [PERMISSION]=" + Conversion.GetBitFromBoolean(Permission).ToString() + ",[READONLY]=" + Conversion.GetBitFromBoolean(ReadOnly).ToString() + ",[FAVOURITE]=" + Conversion.GetBitFromBoolean(Favourite).ToString() + ",[TIMESTAMP]=GETDATE(),[USERNAME]='" + Conversion.StrToSQL(Username) + "' " +
                                                    " WHERE " + uoID + "=" + IDObject.ToString() + " AND ID_USER=" + IDUser.ToString() + " " +
                                                "ELSE " +
                                                "INSERT INTO " + uotable + " (ID_USER," + uoID + ",[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + IDUser.ToString() + "," + IDObject.ToString() + "," + Conversion.GetBitFromBoolean(Permission).ToString() + "," + Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + Conversion.GetBitFromBoolean(Favourite).ToString() + ",GETDATE(),'" + Conversion.StrToSQL(Username) + "');");
                }
            }

            // This line is reached only for kinds with no table mapping, so false here means no
            // statement was sent, not that a statement failed.
            return false;
        }

        /// <summary>
        /// Rimuove dal database la relazione fra utente e oggetto
        /// </summary>
        /// <param name="IDUser">Utente per cui rimuovere i permessi</param>
        /// <param name="IDObject">Oggetto associato</param>
        /// <param name="ObjectKind">tipo dell'oggetto associato</param>
        /// <returns></returns>
        public bool RemoveUserObjectRelation(int IDUser, int IDObject, PermissionObjectKind ObjectKind)
        {
            // This switch uses the same kind-to-table mapping as AddUserObjectRelation. The two
            // switches must stay in step, or a relation added through one could not be removed
            // through the other.
            string uotable = "";
            string uoID = "";
            bool hasObjectKind = false;

            switch (ObjectKind)
            {
                case PermissionObjectKind.CustomInterface:
                    uotable = "USERS_CUSTOM_INTERFACE";
                    uoID = "ID_CUSTOM_INTERFACE";
                    break;
                case PermissionObjectKind.Media:
                    uotable = "USERS_MEDIA";
                    uoID = "ID_MEDIA";
                    break;
                case PermissionObjectKind.Scenario:
                    uotable = "USERS_SCENARIOS";
                    uoID = "ID_SCENARIO";
                    break;
                case PermissionObjectKind.Address:
                    uotable = "USERS_TREENODES";
                    uoID = "ID_TREENODE";
                    break;
                case PermissionObjectKind.Environment:
                    uotable = "USERS_ENVIRONMENTS";
                    uoID = "ID_ENVIRONMENT";
                    break;
                // The planning kinds share USERS_OBJECTS, so the delete also filters on
                // OBJECT_KIND. That leaves the other planning kind's row for the same ID
                // untouched.
                case PermissionObjectKind.WeeklyPlanning:
                case PermissionObjectKind.TimerPlanning:
                    uotable = "USERS_OBJECTS";
                    uoID = "ID_OBJECT";
                    hasObjectKind = true;
                    break;
                default:
                    break;
            }

            if (uotable != "")
            {
                if (hasObjectKind)
                {
                    // Removing the user row does not deny access. GetPermissionObjectByIDUser then
                    // falls back to the user's group rows, and to granted when no group row
                    // decides.
                    return ExecuteNonQueryRequest("DELETE FROM " + uotable + @" WHERE " + uoID + "=" + IDObject.ToString() + " AND OBJECT_KIND = " + ((int)ObjectKind).ToString() + " AND ID_USER=" + IDUser.ToString());
                }
                else
                {
                    // Deletes every row for this user and object. When nothing matches, the
                    // statement still runs and the result is whatever ExecuteNonQueryRequest
                    // reports.
                    return ExecuteNonQueryRequest("DELETE FROM " + uotable + @" WHERE " + uoID + "=" + IDObject.ToString() + " AND ID_USER=" + IDUser.ToString());
                }

            }

            // Kinds with no user table return false without any query.
            return false;
        }

        /// <summary>
        /// Verifica se l'utente ha il permesso sull'oggetto specificato
        /// </summary>
        /// <param name="IDUser">the identifier user</param>
        /// <param name="ObjectID">Object ID</param>
        /// <param name="ObjectKind">Object kind/</param>
        /// <returns></returns>
        public bool GetPermissionObjectByIDUserObjectID(int IDUser, int ObjectID, PermissionObjectKind ObjectKind)
        {
            // The default is denied: a failed query, a missing object, or a row count other than
            // one all leave this false.
            bool retVal = false;

            //retrieve permission object from IDUser
            List<BIGPermissionObject> PermissionObjects;
            // A non-negative ObjectID narrows the query to that object's ID, so one row is
            // expected, and zero rows (no such object) give false. A negative ObjectID drops the
            // filter, and the check then succeeds only if the object table has exactly one row.
            if ((GetPermissionObjectByIDUser(IDUser, ObjectKind, out PermissionObjects, ObjectID)) && (PermissionObjects.Count == 1))
            {
                // Permission is already the merged value. It is the user's own row if present;
                // otherwise it is denied only when all of the user's groups deny the object;
                // otherwise it is granted.
                if (PermissionObjects[0].Permission)
                {
                    retVal = true;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Verifica se l'utente ha il permesso di modifica sull'oggetto specificato
        /// </summary>
        /// <param name="IDUser">the identifier user</param>
        /// <param name="ObjectID">Object ID</param>
        /// <param name="ObjectKind">Object kind/</param>
        /// <returns></returns>
        public bool GetWritePermissionObjectByIDUserObjectID(int IDUser, int ObjectID, PermissionObjectKind ObjectKind)
        {
            // Write access here depends on the ReadOnly flag alone; the Permission column is not
            // consulted.
            bool retVal = false;

            //retrieve permission object from IDUser
            List<BIGPermissionObject> PermissionObjects;
            if ((GetPermissionObjectByIDUser(IDUser, ObjectKind, out PermissionObjects, ObjectID)) && (PermissionObjects.Count == 1))
            {
                // ReadOnly comes from the user's row, else from the highest READONLY among groups
                // that grant the object, else 0. Example: one granting group with READONLY=1 makes
                // the object read-only for the user unless the user's own row sets READONLY to 0.
                if (PermissionObjects[0].ReadOnly == false)
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Retrieves all the objects and their needed attributes
        /// </summary>
        /// <param name="IDUser"> the id of the user</param>
        /// <param name="ObjectKind">the kind of the permission</param>
        /// <param name="PermissionObjects"> the list to fill up with the object</param>
        /// <returns></returns>
        public bool GetPermissionObjectByIDUser(
            int IDUser,
            PermissionObjectKind ObjectKind,
            out List<BIGPermissionObject> PermissionObjects,
            int ObjectID = -1)
        {
            // Returns true only when the query yields at least one row. PermissionObjects is
            // always a new list, which is empty when there are no rows or when an error occurs.
            bool retVal = false;

            // This method owns the connection. It opens it in the try, closes it on the normal
            // path, and closes it again in finally if an exception left it open.
            SqlConnection sqlconn = new SqlConnection();
            SqlCommand sqlcomm;
            SqlDataReader sqldr = null;

            sqlconn.ConnectionString = _connectionString;
            sqlcomm = new SqlCommand();
            sqlcomm.Connection = sqlconn;
            sqlcomm.CommandType = System.Data.CommandType.Text;
            PermissionObjects = new List<BIGPermissionObject>();

            try
            {
                sqlconn.Open();

                bool hasObjectKind = false;

                string WhereID = "";
                string WhereUserID = "";
                // ObjectID defaults to -1, which leaves WhereID empty so every object of the kind
                // is returned. Zero or a positive value filters on the object table's ID.
                if (ObjectID >= 0)
                {
                    WhereID = " WHERE [ID] = " + ObjectID.ToString() + " ";
                }
                // WhereUserID is a leading OBJECT_KIND condition followed by AND, spliced before
                // the other conditions of the group and user subqueries. Only the planning-kind
                // query uses it, because only the OBJECTS link tables mix kinds.
                WhereUserID = " OBJECT_KIND = " + ((int)ObjectKind).ToString() + " AND ";

                string object_table = "";
                string object_id = "";
                string group_table = "";
                string user_table = "";

                // Each kind names its object table, the key column in the link tables, and the
                // group and user link tables. The switch has no default. An unlisted kind leaves
                // the names empty, so the command text is not valid SQL and the catch returns
                // false.
                switch (ObjectKind)
                {
                    case PermissionObjectKind.CustomInterface:
                        object_table = "[CUSTOM_INTERFACE]";
                        object_id = "[ID_CUSTOM_INTERFACE]";
                        group_table = "[USERGROUPS_CUSTOM_INTERFACE]";
                        user_table = "[USERS_CUSTOM_INTERFACE]";
                        break;
                    case PermissionObjectKind.Media:
                        object_table = "[MEDIA]";
                        object_id = "[ID_MEDIA]";
                        group_table = "[USERGROUPS_MEDIA]";
                        user_table = "[USERS_MEDIA]";
                        break;
                    case PermissionObjectKind.Scenario:
                        object_table = "[SCENARIOS]";
                        object_id = "[ID_SCENARIO]";
                        group_table = "[USERGROUPS_SCENARIOS]";
                        user_table = "[USERS_SCENARIOS]";
                        break;
                    case PermissionObjectKind.Address:
                        object_table = "[TREENODES]";
                        object_id = "[ID_TREENODE]";
                        group_table = "[USERGROUPS_TREENODES]";
                        user_table = "[USERS_TREENODES]";
                        break;
                    case PermissionObjectKind.Environment:
                        object_table = "[ENVIRONMENT]";
                        object_id = "[ID_ENVIRONMENT]";
                        group_table = "[USERGROUPS_ENVIRONMENTS]";
                        user_table = "[USERS_ENVIRONMENTS]";
                        break;
                    // The two planning kinds read different object tables but share the ID_OBJECT
                    // link tables, so hasObjectKind turns on the OBJECT_KIND filter.
                    case PermissionObjectKind.TimerPlanning:
                        object_table = "[BIGLOGIC_SCHEDULE]";
                        object_id = "[ID_OBJECT]";
                        group_table = "[USERGROUPS_OBJECTS]";
                        user_table = "[USERS_OBJECTS]";
                        hasObjectKind = true;
                        break;
                    case PermissionObjectKind.WeeklyPlanning:
                        object_table = "[WEEKLY_PLANNINGS]";
                        object_id = "[ID_OBJECT]";
                        group_table = "[USERGROUPS_OBJECTS]";
                        user_table = "[USERS_OBJECTS]";
                        hasObjectKind = true;
                        break;
                }

                // Builds one row per object from three left-joined derived tables. TGroupNo is 1
                // when the number of denying group rows for this kind equals the number of the
                // user's group memberships. For a user in 3 groups, deny rows in all 3 give 1,
                // while deny rows in 2 of 3 give NULL. TGroupYes is the highest READONLY among
                // granting group rows. TUser is the user's own row. The outer select prefers the
                // user row, then the groups, then the defaults Permission 1 and ReadOnly 0.
                if (hasObjectKind)
                {
                    // PermissionKind records why the result holds. It is NegatedByUser when the
                    // user row has PERMISSION=0, NotNegated when it has 1, NegatedByGroup when all
                    // groups deny, and NotNegated otherwise. The enum values are written into the
                    // SQL as integers, so the column carries the same numbers as PermissionKind.
                    sqlcomm.CommandText = @"SELECT tPermission.ObjectID, ISNULL(COALESCE(tPermission.PermissionUser, CASE tPermission.PermissionGroupNo WHEN 1 THEN 0 ELSE NULL END), 1) AS Permission, COALESCE(tPermission.ReadOnlyUser, tPermission.ReadOnlyGroupYes, 0) AS [ReadOnly], ISNULL(COALESCE(CASE tPermission.PermissionUser WHEN 0 THEN " + (int)PermissionKind.NegatedByUser + @" ELSE NULL END, CASE tPermission.PermissionUser WHEN 1 THEN " + (int)PermissionKind.NotNegated + @" ELSE NULL END, CASE tPermission.PermissionGroupNo WHEN 1 THEN " + (int)PermissionKind.NegatedByGroup + @" ELSE NULL END), " + (int)PermissionKind.NotNegated + ") AS PermissionKind " +
                                            "FROM (SELECT [ID] AS ObjectID, TGroupNo.PermissionGroupNo, TGroupYes.ReadOnlyGroupYes, TUser.PermissionUser, TUser.ReadOnlyUser " +
                                                "FROM " + object_table + " LEFT OUTER JOIN " +
                                                    "(SELECT " + object_id + ", 1 AS PermissionGroupNo FROM " + group_table + " WHERE " + WhereUserID + " [PERMISSION]=0 AND [ID_USERGROUP] IN (SELECT [ID_USERGROUP] FROM [USERS_USERGROUPS] WHERE ID_USER=" + IDUser.ToString() + ") GROUP BY " + object_id + " HAVING COUNT(ID)=(SELECT COUNT([ID]) FROM [USERS_USERGROUPS] WHERE[ID_USER]=" + IDUser.ToString() + ")) TGroupNo ON TGroupNo." + object_id + "=" + object_table + ".[ID]" +
                                                        " LEFT OUTER JOIN " +
                                                            "(SELECT " + object_id + ", MAX(CAST(ISNULL([READONLY],0) AS int)) AS ReadOnlyGroupYes FROM " + group_table + " WHERE  " + WhereUserID + " [PERMISSION]=1 AND [ID_USERGROUP] IN (SELECT [ID_USERGROUP] FROM [USERS_USERGROUPS] WHERE ID_USER=" + IDUser.ToString() + ") GROUP BY " + object_id + ") TGroupYes ON TGroupYes." + object_id + "=" + object_table + ".[ID]" +
                                                "LEFT OUTER JOIN " +
                                                    "(SELECT " + object_id + ", PERMISSION AS PermissionUser, [READONLY] AS ReadOnlyUser FROM " + user_table + " WHERE " + WhereUserID + " [ID_USER]=" + IDUser.ToString() + ") TUser ON TUser." + object_id + "=" + object_table + ".[ID] " + WhereID + ") AS tPermission";

                }
                else
                {
                    // Single-kind tables need no OBJECT_KIND filter. TGroupPermission is the
                    // maximum of the group PERMISSION values, with NULL read as 1, computed only
                    // when the user's groups have as many rows for the object as the user has
                    // memberships. Any granting group therefore wins, and all groups denying gives
                    // 0. Example: groups A and B with 0 and 1 give 1; both 0 give 0. A row only
                    // for A gives NULL, so without a user row the object is granted.
                    sqlcomm.CommandText = @"SELECT tPermission.ObjectID, Isnull(COALESCE(tPermission.permissionuser, tPermission.permissiongroup), 1) AS Permission, COALESCE(tPermission.ReadOnlyUser, tPermission.ReadOnlyGroupYes, 0) AS [ReadOnly], ISNULL(COALESCE(CASE tPermission.PermissionUser WHEN 0 THEN " + (int)PermissionKind.NegatedByUser + @" ELSE NULL END, CASE tPermission.PermissionUser WHEN 1 THEN " + (int)PermissionKind.NotNegated + @" ELSE NULL END, CASE tPermission.PermissionGroup WHEN 0 THEN " + (int)PermissionKind.NegatedByGroup + @" ELSE NULL END), " + (int)PermissionKind.NotNegated + ") AS PermissionKind " +
                                           "FROM (SELECT [ID] AS ObjectID, TGroupPermission.PermissionGroup, TGroupYes.ReadOnlyGroupYes, TUser.PermissionUser, TUser.ReadOnlyUser " +
                                                "FROM " + object_table + " LEFT OUTER JOIN " +
                                                    "(SELECT " + object_id + ", max(Convert(int,isnull(" + group_table + @".PERMISSION,1))) AS PermissionGroup FROM " + group_table + " WHERE [ID_USERGROUP] IN (SELECT [ID_USERGROUP] FROM [USERS_USERGROUPS] WHERE ID_USER=" + IDUser.ToString() + ") GROUP BY " + object_id + " HAVING COUNT(ID)=(SELECT COUNT([ID]) FROM [USERS_USERGROUPS] WHERE[ID_USER]=" + IDUser.ToString() + ")) TGroupPermission ON TGroupPermission." + object_id + "=" + object_table + ".[ID]" +
                                                        " LEFT OUTER JOIN " +
                                                            "(SELECT " + object_id + ", MAX(CAST(ISNULL([READONLY],0) AS int)) AS ReadOnlyGroupYes FROM " + group_table + " WHERE [PERMISSION]=1 AND [ID_USERGROUP] IN (SELECT [ID_USERGROUP] FROM [USERS_USERGROUPS] WHERE ID_USER=" + IDUser.ToString() + ") GROUP BY " + object_id + ") TGroupYes ON TGroupYes." + object_id + "=" + object_table + ".[ID]" +
                                                        "LEFT OUTER JOIN " +
                                                            "(SELECT " + object_id + ", PERMISSION AS PermissionUser, [READONLY] AS ReadOnlyUser FROM " + user_table + " WHERE [ID_USER]=" + IDUser.ToString() + ") TUser ON TUser." + object_id + "=" + object_table + ".[ID] " + WhereID + ") AS tPermission";
                }

                // The reader needs the connection open. The reader is closed before the
                // connection, both here and in finally.
                sqldr = sqlcomm.ExecuteReader();

                if (sqldr.HasRows)
                {
                    while (sqldr.Read())
                    {
                        // Each row carries ObjectID, Permission, ReadOnly and PermissionKind, and
                        // one BIGPermissionObject is built from the current reader row.
                        PermissionObjects.Add(new BIGPermissionObject(ref sqldr));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                sqldr.Close();
                sqlconn.Close();
            }
            catch (Exception exc)
            {
                // Errors are logged only when a logger is set. Otherwise the false return is the
                // only sign of them.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetPermissionObjectByIDUser IDUser=" + IDUser.ToString() + ", exception: ", exc.Message);
                }

                retVal = false;
            }
            finally
            {
                // Runs on both paths. The IsClosed and State checks skip objects already closed in
                // the try.
                if (sqldr != null && !sqldr.IsClosed)
                {
                    sqldr.Close();
                }

                if (sqlconn != null && sqlconn.State != System.Data.ConnectionState.Closed)
                {
                    sqlconn.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Carica dal database la lista di nodi nell'albero in base ai parametri passati
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Where"></param>
        /// <param name="TreeNodes"></param>
        /// <returns></returns>
        public bool GetTreeNodesByWhereClause(ref SqlConnection Connection, string Where, out List<BIGTreeNodeDB> TreeNodes)
        {
            // Uses the caller's open connection and leaves out the extra permission column.
            return GetTreeNodesByWhereClause(ref Connection, Where, out TreeNodes, false);
        }

        /// <summary>
        /// Carica dal database la lista di nodi nell'albero in base ai parametri passati
        /// </summary>
        /// <param name="Where"></param>
        /// <param name="TreeNodes"></param>
        /// <returns></returns>
        public bool GetTreeNodesByWhereClause(string Where, out List<BIGTreeNodeDB> TreeNodes)
        {
            // Opens its own connection and leaves out the extra permission column.
            return GetTreeNodesByWhereClause(Where, out TreeNodes, false);
        }

        /// <summary>
        /// Carica dal database la lista di nodi nell'albero in base ai parametri passati
        /// </summary>
        /// <param name="Connection"></param>
        /// <param name="Where"></param>
        /// <param name="TreeNodes"></param>
        /// <param name="GetPermission">False per i backup, true per le interfacce telecontrollo</param>
        /// <returns></returns>
        public bool GetTreeNodesByWhereClause(ref SqlConnection Connection, string Where, out List<BIGTreeNodeDB> TreeNodes, bool GetPermission = false)
        {
            // The caller owns Connection. It must already be open, and this method neither opens
            // nor closes it, so several lookups can share one connection.
            bool retVal = false;
            SqlCommand sqlcomm;
            SqlDataReader sqldr = null;

            // The list is created before the try, so callers always get a list, empty when nothing
            // matched or the query failed.
            TreeNodes = new List<BIGTreeNodeDB>();

            try
            {
                TreeNodes.Clear();

                sqlcomm = new SqlCommand();
                sqlcomm.Connection = Connection;
                sqlcomm.CommandType = System.Data.CommandType.Text;

                // With GetPermission, the current user's USERS_TREENODES row is joined in and its
                // PERMISSION column is added. TreeNodeData gets the same flag, so it knows whether
                // that column is in the row.
                string getPermissionFields = "";
                if (GetPermission)
                {
                    getPermissionFields = ", USERS_TREENODES.PERMISSION";
                }

                // ADDRESSES and GATEWAYS are left-joined, so nodes with no address, or no gateway
                // for their INSTANCEGUID, still come back with NULLs in those columns.
                sqlcomm.CommandText = "SELECT TREENODES.*, ADDRESSES.ADDRESS,ADDRESSES.REQUIRE_CONFIRMATION, GATEWAYS.KIND " + getPermissionFields + " " +
                                        "FROM TREENODES " +
                                        " LEFT JOIN ADDRESSES ON TREENODES.ID_ADDRESS = ADDRESSES.ID  " +
                                        " LEFT JOIN GATEWAYS ON TREENODES.INSTANCEGUID = GATEWAYS.INSTANCEGUID ";
                if (GetPermission)
                {
                    // The join is on both the node and CurrentUserID, so only the current user's
                    // rows attach. A node without such a row yields a NULL permission.
                    sqlcomm.CommandText += " LEFT JOIN USERS_TREENODES ON USERS_TREENODES.[ID_TREENODE] = TREENODES.ID AND USERS_TREENODES.ID_USER = " + CurrentUserID;
                }

                // Where is appended as written, so callers must use column names that are
                // unambiguous across the joined tables, as the lookups do with
                // TREENODES.INSTANCEGUID. A null or empty Where returns every node. Results are
                // always ordered by HANDLE, and that order decides which row a single-node lookup
                // takes.
                if ((Where != null) && Where.Length > 0)
                {
                    sqlcomm.CommandText += " WHERE " + Where + " ORDER BY HANDLE;";
                }
                else
                {
                    sqlcomm.CommandText += " ORDER BY HANDLE;";
                }

                sqldr = sqlcomm.ExecuteReader();

                // Returns true only with at least one row, so callers can index [0] after a true
                // result.
                if (sqldr.HasRows)
                {
                    while (sqldr.Read())
                    {
                        TreeNodes.Add(TreeNodeData(ref sqldr, GetPermission));
                    }
                    retVal = true;
                }
                else
                {
                    retVal = false;
                }

                sqldr.Close();
            }
            catch (Exception exc)
            {
                // The exception is logged with the WHERE text and turned into false. The
                // connection stays open for the caller to close.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetTreeNodesByWhereClause WHERE='" + Where + "', exception: ", exc.Message);
                }

                retVal = false;
            }
            finally
            {
                if (sqldr != null && !sqldr.IsClosed)
                {
                    sqldr.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Carica dal database la lista di nodi nell'albero in base ai parametri passati
        /// </summary>
        /// <param name="Where"></param>
        /// <param name="TreeNodes"></param>
        /// <param name="GetPermission">False per i backup, true per le interfacce telecontrollo</param>
        /// <returns></returns>
        public bool GetTreeNodesByWhereClause(string Where, out List<BIGTreeNodeDB> TreeNodes, bool GetPermission = false)
        {
            // Opens a connection from _connectionString for this call only, delegates to the
            // connection overload, and closes the connection on both paths.
            bool retVal = false;
            SqlConnection sqlconn = new SqlConnection();

            TreeNodes = new List<BIGTreeNodeDB>();

            try
            {
                sqlconn.ConnectionString = _connectionString;
                sqlconn.Open();

                // The inner call catches its own query errors, so this catch mainly sees failures
                // to open the connection.
                retVal = GetTreeNodesByWhereClause(ref sqlconn, Where, out TreeNodes, GetPermission);

                sqlconn.Close();
            }
            catch (Exception exc)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetTreeNodesByWhereClause WHERE='" + Where + "', exception: ", exc.Message);
                }

                retVal = false;
            }
            finally
            {
                if (sqlconn != null && sqlconn.State != System.Data.ConnectionState.Closed)
                {
                    sqlconn.Close();
                }
            }

            return retVal;
        }

        /// <summary>
        /// Resituisce il nodo che ha il nodo padre e l'handle passati come parametro
        /// </summary>
        /// <param name="IDParent">the identifier parent</param>
        /// <param name="Handle">the handle</param>
        /// <param name="BigTreeNode">the big tree node</param>
        /// <returns></returns>
        public bool GetTreeNodeByIDParentHandle(int IDParent, int Handle, out BIGTreeNodeDB BigTreeNode)
        {
            // An IDParent of zero or less selects root nodes (NULL parent). The search is not
            // restricted to any instance GUID, so when several nodes match, the first row returned
            // is used.
            List<BIGTreeNodeDB> lst;

            bool ret;

            string whereStr = " Handle = " + Handle.ToString();

            if (IDParent > 0)
            {
                whereStr += " AND ID_PARENT_TREENODE =" + IDParent.ToString();
            }
            else
            {
                whereStr += " AND ID_PARENT_TREENODE IS NULL";
            }


            ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                // A true result guarantees at least one row, so lst[0] is safe; extra matches are
                // ignored.
                BigTreeNode = lst[0];

                return ret;
            }

            // On no match or error, the out node is null and false is returned.
            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Crea il nodo all'interno del database
        /// </summary>
        /// <param name="ParentTreeNode"></param>
        /// <param name="IDAddress"></param>
        /// <param name="NodeName"></param>
        /// <param name="Handle"></param>
        /// <param name="IsVariable"></param>
        /// <param name="NewTreeNode"></param>
        /// <param name="UsernameGeneration"></param>
        /// <returns></returns>
        public bool CreateTreeNode(BIGTreeNodeDB ParentTreeNode, int IDAddress, string NodeName, int Handle, bool IsVariable, out BIGTreeNodeDB NewTreeNode, string InstanceGUID = "", string UsernameGeneration = "")
        {
            // An empty UsernameGeneration is replaced by the current user's ID as text before it
            // is passed to SaveChanges.
            if (UsernameGeneration == "")
            {
                UsernameGeneration = currentUserID.ToString();
            }
            // retval starts true and is cleared on a failed save or an exception. NewTreeNode
            // stays null only if construction throws; after a failed save it still refers to the
            // unsaved node.
            bool retval = true;
            NewTreeNode = null;

            // definisco tutti i parametri del nuovo nodo
            int curIDParentTreeNode;
            string curInstanceGUID;
            string curFullName;

            // Without a parent, the node gets IDParentTreeNode -1 and an empty FullName prefix.
            // Its instance GUID is the caller's, or the fixed GUID string below when none is
            // given.
            if (ParentTreeNode == null)
            {
                // creo un nodo direttamente al di sotto di quello di sistema
                // imposto gli stessi parametri di tutti gli altri nodi di sistema
                if (InstanceGUID == "")
                {
                    curIDParentTreeNode = -1;
                    curInstanceGUID = "11111111-1111-1111-1111-111111111111";
                    curFullName = "";
                }
                else
                {
                    curIDParentTreeNode = -1;
                    curInstanceGUID = InstanceGUID;
                    curFullName = "";
                }
            }
            else
            {
                // Under a parent, the node takes the parent's instance GUID unless one is given,
                // and extends the parent's FullName.
                curIDParentTreeNode = ParentTreeNode.ID;
                if (InstanceGUID == "")
                {
                    curInstanceGUID = ParentTreeNode.InstanceGUID;
                }
                else
                {
                    curInstanceGUID = InstanceGUID;
                }
                curFullName = ParentTreeNode.FullName;
            }

            string msg = "";

            try
            {
                // The node is constructed with the logger, the connection string and a true flag.
                // It is then filled field by field before SaveChanges writes it.
                NewTreeNode = new BIGTreeNodeDB(ref _bigLogger, ConnectionString, true);
                NewTreeNode.InstanceGUID = curInstanceGUID;
                // A negative IDAddress leaves IDAddress at whatever the new object holds, so this
                // call gives the node no address.
                if (IDAddress >= 0)
                {
                    NewTreeNode.IDAddress = IDAddress;
                }
                NewTreeNode.FromETS = false;
                NewTreeNode.NodeName = NodeName;
                NewTreeNode.IDParentTreeNode = curIDParentTreeNode;
                // FullName below joins the parts with a dot. Parent FullName ".Floor1" and
                // NodeName "Lamp" give ".Floor1.Lamp"; with no parent the prefix is empty, giving
                // ".Lamp".
                NewTreeNode.Handle = Handle;

                // Il nome completo va messo da codice, nessun trigger sul DB su delete/update/insert
                NewTreeNode.FullName = curFullName + "." + NodeName;
                NewTreeNode.IsVariable = IsVariable;

                // SaveChanges reports failure through its return value and msg. msg is logged and
                // the method then returns false.
                if (NewTreeNode.SaveChanges(UsernameGeneration, out msg) == false)
                {
                    if (_bigLogger != null)
                    {
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "CreateTreeNode, error on saving: ", msg);
                    }

                    retval = false;
                }
            }
            catch (Exception exc)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "CreateTreeNode, exception: ", exc.Message);
                }

                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Resituisce il nodo che ha come Handle, GUID, ParentTreeNodeID passato come parametro  Per gli indirizzi di gruppo
        /// </summary>
        /// <param name="Connection">sql connection</param>
        /// <param name="Handle"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="ParentTreeNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByHandleInstanceGUIParentTreeNodeID(ref SqlConnection Connection, int Handle, string InstanceGUID, int ParentTreeNodeID, out BIGTreeNodeDB BigTreeNode)
        {
            // Uses the caller's open connection. ISNULL maps a NULL parent to -1, so
            // ParentTreeNodeID -1 finds root nodes of the instance. Example: Handle 4 with parent
            // -1 matches a root node with HANDLE 4 and that INSTANCEGUID. The parent condition is
            // always applied, unlike the lookups that drop it for non-positive IDs.
            List<BIGTreeNodeDB> lst;

            bool ret = GetTreeNodesByWhereClause(ref Connection, " TREENODES.INSTANCEGUID ='" + Conversion.StrToSQL(InstanceGUID) + "' AND Handle = " + Handle.ToString() + " AND isnull(ID_PARENT_TREENODE,-1)=" + ParentTreeNodeID.ToString(), out lst);

            if (ret)
            {
                BigTreeNode = lst[0];

                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Resituisce il nodo che ha come Handle, GUID, ParentTreeNodeID passato come parametro
        /// </summary>
        /// <param name="Handle"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="ParentTreeNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByHandleInstanceGUIParentTreeNodeID(int Handle, string InstanceGUID, int ParentTreeNodeID, out BIGTreeNodeDB BigTreeNode)
        {
            // Same filter as the connection overload, but run through a connection opened for this
            // call.
            List<BIGTreeNodeDB> lst;

            bool ret = GetTreeNodesByWhereClause(" TREENODES.INSTANCEGUID ='" + Conversion.StrToSQL(InstanceGUID) + "' AND Handle = " + Handle.ToString() + " AND isnull(ID_PARENT_TREENODE,-1)=" + ParentTreeNodeID.ToString(), out lst);

            if (ret)
            {
                BigTreeNode = lst[0];

                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Resituisce il nodo che ha ID = ID passato come parametro
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByID(int ID, out BIGTreeNodeDB BigTreeNode)
        {
            // The qualified TREENODES.ID keeps the filter from clashing with the ID column of the
            // joined ADDRESSES table.
            List<BIGTreeNodeDB> lst;

            bool ret = GetTreeNodesByWhereClause(" TREENODES.ID=" + ID.ToString(), out lst);

            if (ret)
            {
                BigTreeNode = lst[0];

                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Resituisce il nodo che ha ID_ADDRESS = IDAddress
        /// </summary>
        /// <param name="IDAddress"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByIDAddress(int IDAddress, out BIGTreeNodeDB BigTreeNode)
        {
            // ParentNodeID -1 drops the parent filter for a positive IDAddress; otherwise it
            // selects the parentless node with no address.
            return GetTreeNodeByIDAddress(IDAddress, -1, out BigTreeNode);
        }

        /// <summary>
        /// Retrive the Node with ID_ADDRESS and ID_PARENT_TREENODE specified
        /// </summary>
        /// <param name="IDAddress"></param>
        /// <param name="ParentNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByIDAddress(int IDAddress, int ParentNodeID, out BIGTreeNodeDB BigTreeNode)
        {
            // An IDAddress of zero or less searches for nodes with no address. A ParentNodeID of
            // zero or less drops the parent filter when an address is given, but requires a NULL
            // parent when none is. Example: (0, 15) gives "ID_ADDRESS IS NULL AND
            // ID_PARENT_TREENODE=15".
            List<BIGTreeNodeDB> lst;
            string whereStr = "";
            if (IDAddress > 0)
            {
                if (ParentNodeID > 0)
                {
                    whereStr = "ID_ADDRESS=" + IDAddress.ToString() + " AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
                }
                else
                {
                    whereStr = "ID_ADDRESS=" + IDAddress.ToString();
                }
            }
            else
            {
                if (ParentNodeID > 0)
                {
                    whereStr = "ID_ADDRESS IS NULL AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
                }
                else
                {
                    // we return the system node
                    whereStr = "ID_ADDRESS IS NULL AND ID_PARENT_TREENODE IS NULL";
                }
            }

            // There is no instance GUID condition, so a matching node from any instance can be
            // returned.
            bool ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];
                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Gets the name of the tree node by.
        /// </summary>
        /// <param name="InstanceGUID">The instance unique identifier.</param>
        /// <param name="NodeName">Name of the node.</param>
        /// <param name="AlsoVariable">if set to <c>true</c> [also variable].</param>
        /// <param name="BigTreeNode">The big tree node.</param>
        /// <returns></returns>
        public bool GetTreeNodeByNodeName(string InstanceGUID, string NodeName, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            // ParentNodeID -1 limits the search to root nodes of the instance.
            return GetTreeNodeByNodeName(InstanceGUID, NodeName, -1, AlsoVariable, out BigTreeNode);
        }

        /// <summary>
        /// Retrieves the Node with NodeName and ParentNodeID specified, or the root Node with NodeName specified when ParentNodeID is not positive
        /// </summary>
        /// <param name="NodeName"></param>
        /// <param name="ParentNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByNodeName(string InstanceGUID, string NodeName, int ParentNodeID, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            List<BIGTreeNodeDB> lst;

            string whereStr = "";

            // A ParentNodeID of zero or less selects root nodes (NULL parent) instead of dropping
            // the parent filter.
            if (ParentNodeID > 0)
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
            }
            else
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE IS NULL";
            }

            // The name must match within the given instance. With AlsoVariable false, rows with
            // ISVARIABLE set are also excluded.
            whereStr += " AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'";
            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }

            bool ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];
                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Retrieves the Node with NodeName, Handle and ParentNodeID specified, or the root Node with NodeName and Handle specified when ParentNodeID is not positive
        /// </summary>
        /// <param name="NodeName"></param>
        /// <param name="Handle"></param>
        /// <param name="ParentNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByNodeNameAndHandle(ref SqlConnection Connection, string InstanceGUID, int Handle, string NodeName, int ParentNodeID, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            // Same as GetTreeNodeByNodeName with a HANDLE condition added. It runs on the caller's
            // open connection, so it can be combined with other calls on that connection.
            List<BIGTreeNodeDB> lst;

            string whereStr = "";

            if (ParentNodeID > 0)
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
            }
            else
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE IS NULL";
            }

            whereStr += " AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND HANDLE=" + Handle.ToString();
            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }

            bool ret = GetTreeNodesByWhereClause(ref Connection, whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];
                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Same filter as the connection overload above, but GetTreeNodesByWhereClause opens and
        /// closes a connection for this call.
        /// </summary>
        public bool GetTreeNodeByNodeNameAndHandle(string InstanceGUID, int Handle, string NodeName, int ParentNodeID, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            List<BIGTreeNodeDB> lst;

            string whereStr = "";

            if (ParentNodeID > 0)
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
            }
            else
            {
                whereStr = "NODE_NAME='" + Conversion.StrToSQL(NodeName) + "' AND ID_PARENT_TREENODE IS NULL";
            }

            whereStr += " AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND HANDLE=" + Handle.ToString();

            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }

            bool ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];
                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Retrieves the Node with Handle specified and has an assigned address
        /// </summary>
        /// <param name="Handle"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByHandle(string InstanceGUID, int Handle, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            // Ignores the parent and requires an address, so it finds an addressed node with this
            // handle anywhere in the instance.
            List<BIGTreeNodeDB> lst;

            string whereStr = "HANDLE=" + Handle.ToString() + " AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ID_ADDRESS IS NOT NULL";

            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }

            bool ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];
                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Retrieves the Node with Handle and ParentNodeID specified
        /// </summary>
        /// <param name="Handle"></param>
        /// <param name="ParentNodeID"></param>
        /// <param name="BigTreeNode"></param>
        /// <returns></returns>
        public bool GetTreeNodeByHandle(string InstanceGUID, int Handle, int ParentNodeID, bool AlsoVariable, out BIGTreeNodeDB BigTreeNode)
        {
            // Unlike the three-argument form, this one filters on the parent and not on the
            // address. A non-positive ParentNodeID means root nodes only.
            List<BIGTreeNodeDB> lst;

            string whereStr = "";

            if (ParentNodeID > 0)
            {
                whereStr = "HANDLE=" + Handle.ToString() + " AND ID_PARENT_TREENODE=" + ParentNodeID.ToString();
            }
            else
            {
                whereStr = "HANDLE=" + Handle.ToString() + " AND ID_PARENT_TREENODE IS NULL";
            }

            whereStr += " AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "'";
            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }


            bool ret = GetTreeNodesByWhereClause(whereStr, out lst);

            if (ret)
            {
                BigTreeNode = lst[0];

                return ret;
            }

            BigTreeNode = null;

            return ret;
        }

        /// <summary>
        /// Retrieves all the nodes child of a specified node using its identifier or all the root nodes in the gateway specified
        /// </summary>
        /// <param name="IDTreeNode"></param>
        /// <param name="InstanceGUID"></param>
        /// <param name="OnlyFromETS"></param>
        /// <param name="TreeNodes"></param>
        /// <returns></returns>
        public bool GetChildTreeNodesByIDTreeNode(int IDTreeNode, string InstanceGUID, bool OnlyFromETS, bool AlsoVariable, out List<BIGTreeNodeDB> TreeNodes)
        {
            // Handle>=0 leaves out nodes with negative handles. A positive IDTreeNode lists its
            // direct children; zero or less lists the root nodes of the instance.
            string whereStr = "";
            if (IDTreeNode > 0)
            {
                whereStr = "[Handle]>=0 AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ID_PARENT_TREENODE=" + IDTreeNode.ToString();
            }
            else
            {
                whereStr = "[Handle]>=0 AND TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(InstanceGUID) + "' AND ID_PARENT_TREENODE IS NULL";
            }

            // With OnlyFromETS, only nodes with FROM_ETS=1 are kept.
            if (OnlyFromETS)
            {
                whereStr += " AND [FROM_ETS]=1";
            }

            if (!AlsoVariable)
            {
                whereStr += " AND TREENODES.ISVARIABLE=0";
            }

            // Returns false with an empty list both when there are no children and on error, so
            // the result alone does not tell the two apart.
            return GetTreeNodesByWhereClause(whereStr, out TreeNodes);
        }
    }
}
