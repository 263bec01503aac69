/*
 * Reads images, a sound record, user groups, users and group-to-object permission rows from SQL
 * Server, and adds or deletes those permission rows. Each reader opens its own SqlConnection from
 * _connectionString and runs one text command. It maps each row through a helper (ImageData,
 * SoundData, UserGroupData, UserData or the BIGPermissionObject constructor) and hands results
 * back through out parameters, with a bool for success. Readers return true only when at least one
 * row came back; with no rows they return false, with an empty list or a null object. An exception
 * is logged with code 99 through _bigLogger, when one is set, and becomes false. User and group
 * lookups are layered: public lookups build a WHERE fragment, the WhereClause methods wrap it in a
 * fixed SELECT with deleted-row filters, and the ByQuery methods run it.
 */
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Opens a connection and passes it by ref to the GetImage overload that takes a
        /// connection, which fills ListImage; this method owns the connection and closes it
        /// afterwards. ListImage starts as an empty list, so if Open throws, the caller still gets
        /// a non-null list together with false.
        /// </summary>
        public bool GetImage(out List<BIGImageDB> ListImage)
        {
            bool result = false;
            var Connection = new SqlConnection();
            ListImage = new List<BIGImageDB>();

            try
            {
                Connection.ConnectionString = _connectionString;
                Connection.Open();
                result = GetImage(ref Connection, out ListImage);
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetImage, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Looks up one image by exact HASHCODE with a parameterized query. If several rows share
        /// the hash, only the first row the server returns is mapped; the rest are ignored.
        /// </summary>
        public bool GetImageByHash(string Hash, out BIGImageDB Image) 
        {
            bool result = false;
            var Connection = new SqlConnection();
            SqlDataReader reader = null;
            Image = null;
            try
            {
                Connection.ConnectionString = _connectionString;
                var command = new SqlCommand();
                command.Connection = Connection;
                command.CommandType = CommandType.Text;
                Connection.Open();
                command.CommandText = "SELECT * FROM IMAGES WHERE HASHCODE=@Hash;";
                // A null hash is sent as an empty string, so the parameter always carries a value
                // and the query matches rows whose HASHCODE is empty instead of failing.
                command.Parameters.AddWithValue("@Hash", Hash ?? "");
                reader = command.ExecuteReader();
                // HasRows only says rows exist; Read must still be called once to move onto the
                // first row before ImageData reads columns from the reader passed by ref.
                if (reader.HasRows)
                {
                    reader.Read();
                    Image = ImageData(ref reader);

                    result = true;
                }
                else
                { 
                    result = false; 
                }

                // On success the reader is closed before its connection. The finally block repeats
                // both closes, guarded by state checks, for the path where an exception skipped
                // these lines.
                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetImageByHash, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns every image whose NAME matches exactly, in the order the server returns them.
        /// The result is true when at least one row was found.
        /// </summary>
        public bool GetImagesByName(string Name, out List<BIGImageDB> Images)
        {
            bool result = false;
            var Connection = new SqlConnection();
            SqlDataReader reader = null;
            Images = new List<BIGImageDB>();
            try
            {
                Connection.ConnectionString = _connectionString;
                var command = new SqlCommand();
                command.Connection = Connection;
                command.CommandType = CommandType.Text;
                Connection.Open();
                command.CommandText = "SELECT * FROM IMAGES WHERE NAME=@Name;";
                command.Parameters.AddWithValue("@Name", Name ?? "");
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    // Each Read advances to the next row, and ImageData maps the current row. The
                    // loop ends when Read returns false after the last row.
                    while (reader.Read())
                     Images.Add(ImageData(ref reader));

                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetImageByName, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Single-result form of the name lookup: the same query, but only the first returned row
        /// is mapped into Image and any other matches are dropped.
        /// </summary>
        public bool GetImageByName(string Name, out BIGImageDB Image)
        {
            bool result = false;
            var Connection = new SqlConnection();
            SqlDataReader reader = null;
            Image = null ;
            try
            {
                Connection.ConnectionString = _connectionString;
                var command = new SqlCommand();
                command.Connection = Connection;
                command.CommandType = CommandType.Text;
                Connection.Open();
                command.CommandText = "SELECT * FROM IMAGES WHERE NAME=@Name;";
                command.Parameters.AddWithValue("@Name", Name ?? "");
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    Image = ImageData(ref reader);

                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetImageByName, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Fetches one record by integer ID and maps it through SoundData. Image and sound lookups
        /// share the same open, read, close and log pattern.
        /// </summary>
        public bool GetSoundByID(int ID, out BIGSoundDB Sound)
        {
            bool result = false;
            var Connection = new SqlConnection();
            SqlDataReader reader = null;
            Sound = null;
            try
            {
                Connection.ConnectionString = _connectionString;
                var command = new SqlCommand();
                command.Connection = Connection;
                command.CommandType = CommandType.Text;
                Connection.Open();
                // The ID is written into the SQL text as a plain integer; for example, ID 42 gives
                // "... WHERE ID=42;" and -5 gives "... WHERE ID=-5;".
                command.CommandText = "SELECT * FROM IMAGES WHERE ID=" + ID.ToString() + ";";
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    Sound = SoundData(ref reader);

                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetSoundByID, exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Public entry point for a complete group SELECT that takes no parameters; it forwards
        /// null for the parameter array.
        /// </summary>
        public bool GetUserGroupsByQuery(string Query, out List<BIGUserGroupDB> BigUserGroups)
        {
            return GetUserGroupsByQuery(Query, null, out BigUserGroups);
        }

        /// <summary>
        /// Runs any SELECT whose rows carry the columns UserGroupData reads and collects one
        /// BIGUserGroupDB per row. The wrappers in this class build a new SqlParameter array on
        /// every call, which matters because a SqlParameter can belong to only one command's
        /// parameter collection at a time.
        /// </summary>
        private bool GetUserGroupsByQuery(string Query, SqlParameter[] Parameters, out List<BIGUserGroupDB> BigUserGroups)
        {
            bool result = false;

            var Connection = new SqlConnection();
            Connection.ConnectionString = _connectionString;
            var command = new SqlCommand();
            command.Connection = Connection;
            command.CommandType = CommandType.Text;
            BigUserGroups = new List<BIGUserGroupDB>();
            SqlDataReader reader = null;

            try
            {
                Connection.Open();
                command.CommandText = Query;
                if (Parameters != null)
                {
                    command.Parameters.AddRange(Parameters);
                }
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        BigUserGroups.Add(UserGroupData(ref reader));
                    }

                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // The log entry includes the full query text, so a failing WHERE fragment can
                    // be read straight from the log.
                    _bigLogger.Log(99, GetType().Name, "GetUserGroupsByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        public bool GetUserGroupsByWhereClause(string Where, out List<BIGUserGroupDB> BigUserGroups)
        {
            return GetUserGroupsByWhereClause(Where, null, out BigUserGroups);
        }

        /// <summary>
        /// Builds the grouped group query and sends it to the executor. USERS_COUNT counts
        /// membership rows through a LEFT JOIN; a group with no members still appears, with a count
        /// of 0, because COUNT over a column skips the NULLs the join produces. For example, Where
        /// "USERGROUPS.ID=7" gives "... WHERE USERGROUPS.DELETED = 0  AND USERGROUPS.ID=7 GROUP BY
        /// ...".
        /// </summary>
        private bool GetUserGroupsByWhereClause(string Where, SqlParameter[] Parameters, out List<BIGUserGroupDB> BigUserGroups)
        {
            string Query = "SELECT USERGROUPS.ID, USERGROUPS.NAME_GROUP,USERGROUPS.DEFAULT_PAGE, USERGROUPS.DELETED, USERGROUPS.DESCRIPTION_GROUP, COUNT(USERS_USERGROUPS.ID) AS USERS_COUNT " +
                           "FROM USERGROUPS " +
                           "LEFT JOIN USERS_USERGROUPS " +
                           "ON USERGROUPS.ID = USERS_USERGROUPS.ID_USERGROUP " +
                           "WHERE USERGROUPS.DELETED = 0 ";

            // Where must be a bare condition, not a full clause, because it is joined with AND to
            // the deleted filter. A null or empty Where returns every group that is not deleted.
            if (Where != null && Where.Length > 0)
            {
               Query += " AND "+ Where +" ";
            }

           // SQL Server requires every non-aggregated selected column in GROUP BY, so a column
           // added to the SELECT list must be added here too. Rows come back sorted by group name.
           Query += "GROUP BY USERGROUPS.ID, USERGROUPS.NAME_GROUP,USERGROUPS.DELETED,USERGROUPS.DEFAULT_PAGE,USERGROUPS.DESCRIPTION_GROUP ORDER BY USERGROUPS.NAME_GROUP;";

            return GetUserGroupsByQuery(Query, Parameters, out BigUserGroups);
        }
        
        /// <summary>
        /// Lists the groups of one user. The INNER JOIN keeps only groups that have a membership
        /// row for that user ID, placed in the ON clause. USERS_COUNT is a constant 0, so
        /// UserGroupData finds the column without the query counting members.
        /// </summary>
        public bool GetUserGroupsByUserID(int IDUser, out List<BIGUserGroupDB> BigUserGroups)
        {
            string Query = "SELECT USERGROUPS.ID, USERGROUPS.NAME_GROUP, USERGROUPS.DEFAULT_PAGE,USERGROUPS.DELETED, USERGROUPS.DESCRIPTION_GROUP, 0 AS USERS_COUNT "
                           + "FROM USERGROUPS INNER JOIN USERS_USERGROUPS ON USERGROUPS.ID=USERS_USERGROUPS.ID_USERGROUP " 
                           + "AND USERS_USERGROUPS.ID_USER=" + IDUser.ToString() + " "
                           + "WHERE USERGROUPS.DELETED = 0 "
                           + "ORDER BY USERGROUPS.NAME_GROUP;";

            return GetUserGroupsByQuery(Query, out BigUserGroups);
        }

        /// <summary>
        /// The WHERE fragment filters on the grouped ID column, so at most one row can match. That
        /// row, when present, is returned as BigUserGroup.
        /// </summary>
        public bool GetUserGroupByID(int ID, out BIGUserGroupDB BigUserGroup)
        {
            List<BIGUserGroupDB> bigUserGroups;
            bool result = GetUserGroupsByWhereClause("USERGROUPS.ID=" + ID.ToString(), out bigUserGroups);
            if (result)
            {
                BigUserGroup = bigUserGroups[0];
                return true;
            }
            else
            {
                BigUserGroup = null;
                return false;
            }
        }

        /// <summary>
        /// Looks up a group by exact name through a parameter, with null sent as an empty string.
        /// If more than one group that is not deleted has the name, the first row after ORDER BY
        /// NAME_GROUP is returned.
        /// </summary>
        public bool GetUserGroupByGroupName(string GroupName, out BIGUserGroupDB BigUserGroup)
        {
            List<BIGUserGroupDB> bigUserGroups;
            bool result = GetUserGroupsByWhereClause("NAME_GROUP=@GroupName", new SqlParameter[] { new SqlParameter("@GroupName", GroupName ?? "") }, out bigUserGroups);
            if (result)
            {
                BigUserGroup = bigUserGroups[0];
                return true;
            }
            else
            {
                BigUserGroup = null;
                return false;
            }
        }

        /// <summary>
        /// Upserts a group's permission on one object in a single SQL batch on the caller's
        /// connection, which the caller opens and closes. The batch updates the row when IF (SELECT
        /// COUNT(ID) ...) &gt; 0 and inserts it otherwise. For Media, group 3 and object 10, it
        /// reads "IF (SELECT COUNT(ID) FROM USERGROUPS_MEDIA WHERE ID_MEDIA=10 AND ID_USERGROUP=3 )
        /// &gt; 0 UPDATE ... ELSE INSERT INTO USERGROUPS_MEDIA
        /// (ID_USERGROUP,ID_MEDIA,[PERMISSION],...".
        /// </summary>
        public bool AddUserGroupObjectRelation(ref SqlConnection Connection, int IDUserGroup, int IDObject, PermissionObjectKind ObjectKind, bool Permission, bool ReadOnly, bool	Favourite, string Username)
        {
            string usergroupsTable = "";
            string idObjectKind = "";
            string whereObjectKind = ""; 
            string insertObjectKind = ""; 
            string insertColumn = ""; 
            string insertValues = "";

            // Each object kind maps to its own relation table and ID column. The two schedule-like
            // kinds share USERGROUPS_OBJECTS, where the enum's integer value in OBJECT_KIND tells
            // their rows apart.
            switch (ObjectKind)
            {
                case PermissionObjectKind.CustomInterface:
                    usergroupsTable = "USERGROUPS_CUSTOM_INTERFACE";
                    idObjectKind = "ID_CUSTOM_INTERFACE";
                    break;
                case PermissionObjectKind.Media:
                    usergroupsTable = "USERGROUPS_MEDIA";
                    idObjectKind = "ID_MEDIA";
                    break;
                case PermissionObjectKind.Scenario:
                    usergroupsTable = "USERGROUPS_SCENARIOS";
                    idObjectKind = "ID_SCENARIO";
                    break;
                case PermissionObjectKind.TreeNode:
                    usergroupsTable = "USERGROUPS_TREENODES";
                    idObjectKind = "ID_TREENODE";
                    break;
                case PermissionObjectKind.Environment:
                    usergroupsTable = "USERGROUPS_ENVIRONMENTS";
                    idObjectKind = "ID_ENVIRONMENT";
                    break;
                case PermissionObjectKind.BIGLogicSchedule:
                case PermissionObjectKind.WeeklyPlannings:
                    usergroupsTable = "USERGROUPS_OBJECTS";
                    idObjectKind = "[ID_OBJECT]";

                    // For the shared table, four fragments add the kind: to the COUNT and UPDATE
                    // filters, to the SET list (rewriting the same value), and as an extra column
                    // and value in the INSERT. For every other kind they stay empty and drop out
                    // of the SQL.
                    whereObjectKind = " AND [OBJECT_KIND] = " + ((int)ObjectKind).ToString() + " ";
                    insertObjectKind = ", [OBJECT_KIND] = " + ((int)ObjectKind).ToString();
                    insertColumn = " OBJECT_KIND, ";
                    insertValues = " " + ((int)ObjectKind).ToString() + ", ";

                    break;
            }

            // An empty table name means the kind matched none of the cases. The method then
            // returns false without sending anything to the database.
            if (usergroupsTable != "")
            {
                // The booleans become bit values through Conversion.GetBitFromBoolean. Username is
                // passed through Conversion.StrToSQL and placed inside single quotes. TIMESTAMP
                // comes from the server's GETDATE(), not from the client clock.
                return ExecuteNonQueryRequest(ref Connection, "IF (SELECT COUNT(ID) FROM " + usergroupsTable + 
                                            " WHERE " + idObjectKind + "=" + IDObject.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString() + " " + whereObjectKind + ") > 0 UPDATE " + usergroupsTable + " SET " +
                                            "[PERMISSION]=" + Conversion.GetBitFromBoolean(Permission).ToString() + "," + 
                                            "[READONLY]=" + Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + 
                                            "[FAVOURITE]=" + Conversion.GetBitFromBoolean(Favourite).ToString() + "," + 
                                            "[TIMESTAMP]=GETDATE()," + 
                                            "[USERNAME]='" + Conversion.StrToSQL(Username) + "' " + insertObjectKind + "  WHERE " + idObjectKind + "=" + IDObject.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString() + " " + whereObjectKind + " " +
                                            "ELSE INSERT INTO " + usergroupsTable + " (ID_USERGROUP," + idObjectKind + "," + insertColumn + "[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + 
                                            IDUserGroup.ToString() + "," + 
                                            IDObject.ToString() + "," + 
                                            insertValues + Conversion.GetBitFromBoolean(Permission).ToString() + "," + 
                                            Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + 
                                            Conversion.GetBitFromBoolean(Favourite).ToString() + "," + 
                                            "GETDATE()," + 
                                            "'" + Conversion.StrToSQL(Username) + "');");
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same upsert as the overload above, built the same way, but sent through the
        /// ExecuteNonQueryRequest overload that takes no connection. Changes to the SQL text must
        /// be made in both overloads to keep them alike.
        /// </summary>
        public bool AddUserGroupObjectRelation(int IDUserGroup, int IDObject, PermissionObjectKind ObjectKind, bool Permission, bool ReadOnly, bool Favourite, string Username)
        {
            string usergroupsTable = "";
            string idObjectKind = "";
            string whereObjectKind = "";
            string insertObjectKind = "";
            string insertColumn = "";
            string insertValues = "";

            switch (ObjectKind)
            {
                case PermissionObjectKind.CustomInterface:
                    usergroupsTable = "USERGROUPS_CUSTOM_INTERFACE";
                    idObjectKind = "ID_CUSTOM_INTERFACE";
                    break;
                case PermissionObjectKind.Media:
                    usergroupsTable = "USERGROUPS_MEDIA";
                    idObjectKind = "ID_MEDIA";
                    break;
                case PermissionObjectKind.Scenario:
                    usergroupsTable = "USERGROUPS_SCENARIOS";
                    idObjectKind = "ID_SCENARIO";
                    break;
                case PermissionObjectKind.TreeNode:
                    usergroupsTable = "USERGROUPS_TREENODES";
                    idObjectKind = "ID_TREENODE";
                    break;
                case PermissionObjectKind.Environment:
                    usergroupsTable = "USERGROUPS_ENVIRONMENTS";
                    idObjectKind = "ID_ENVIRONMENT";
                    break;
                case PermissionObjectKind.BIGLogicSchedule:
                case PermissionObjectKind.WeeklyPlannings:
                    usergroupsTable = "USERGROUPS_OBJECTS";
                    idObjectKind = "[ID_OBJECT]";

                    whereObjectKind = " AND [OBJECT_KIND] = " + ((int)ObjectKind).ToString() + " ";
                    insertObjectKind = ", [OBJECT_KIND] = " + ((int)ObjectKind).ToString();
                    insertColumn = " OBJECT_KIND, ";
                    insertValues = " " + ((int)ObjectKind).ToString() + ", ";

                    break;
            }

            if (usergroupsTable != "")
            {
                return ExecuteNonQueryRequest("IF (SELECT COUNT(ID) FROM " + usergroupsTable +
                                            " WHERE " + idObjectKind + "=" + IDObject.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString() + " " + whereObjectKind + ") > 0 UPDATE " + usergroupsTable + " SET " +
                                            "[PERMISSION]=" + Conversion.GetBitFromBoolean(Permission).ToString() + "," + 
                                            "[READONLY]=" + Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + 
                                            "[FAVOURITE]=" + Conversion.GetBitFromBoolean(Favourite).ToString() + "," + 
                                            "[TIMESTAMP]=GETDATE()," + 
                                            "[USERNAME]='" + Conversion.StrToSQL(Username) + "' " + insertObjectKind + "  WHERE " + idObjectKind + "=" + IDObject.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString() + " " + whereObjectKind + " " +
                                            "ELSE INSERT INTO " + usergroupsTable + " (ID_USERGROUP," + idObjectKind + "," + insertColumn + "[PERMISSION],[READONLY],[FAVOURITE],[TIMESTAMP],[USERNAME]) VALUES (" + 
                                            IDUserGroup.ToString() + "," +
                                            IDObject.ToString() + "," +
                                            insertValues + Conversion.GetBitFromBoolean(Permission).ToString() + "," + 
                                            Conversion.GetBitFromBoolean(ReadOnly).ToString() + "," + 
                                            Conversion.GetBitFromBoolean(Favourite).ToString() + "," + 
                                            "GETDATE()," + 
                                            "'" + Conversion.StrToSQL(Username) + "');");
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes every relation row for the group and object pair in the kind's table. Kinds with
        /// no case return false without touching the database.
        /// </summary>
        public bool RemoveUserGroupObjectRelation(int IDUserGroup, int IDObject, PermissionObjectKind ObjectKind)
        {
            string usergroupsTable = "";
            string idObjectKind = "";
            string whereObjectKind = ""; 
            switch (ObjectKind)
            {
                case PermissionObjectKind.CustomInterface:
                    usergroupsTable = "USERGROUPS_CUSTOM_INTERFACE";
                    idObjectKind = "ID_CUSTOM_INTERFACE";
                    break;
                case PermissionObjectKind.Media:
                    usergroupsTable = "USERGROUPS_MEDIA";
                    idObjectKind = "ID_MEDIA";
                    break;
                case PermissionObjectKind.Scenario:
                    usergroupsTable = "USERGROUPS_SCENARIOS";
                    idObjectKind = "ID_SCENARIO";
                    break;
                case PermissionObjectKind.TreeNode:
                    usergroupsTable = "USERGROUPS_TREENODES";
                    idObjectKind = "ID_TREENODE";
                    break;
                case PermissionObjectKind.Environment:
                    usergroupsTable = "USERGROUPS_ENVIRONMENTS";
                    idObjectKind = "ID_ENVIRONMENT";
                    break;
                case PermissionObjectKind.BIGLogicSchedule:
                case PermissionObjectKind.WeeklyPlannings:
                    usergroupsTable = "USERGROUPS_OBJECTS";
                    idObjectKind = "[ID_OBJECT]";

                    // The fragment starts with " AND", so it appends straight after the group ID.
                    // For WeeklyPlannings the filter ends "... AND ID_USERGROUP=3 AND
                    // [OBJECT_KIND] = " followed by the enum's integer value.
                    whereObjectKind = " AND [OBJECT_KIND] = " + ((int)ObjectKind).ToString() + " ";

                    break;
            }

            if (usergroupsTable != "")
            {
                return ExecuteNonQueryRequest("DELETE FROM " + usergroupsTable + " " +
                                            "WHERE " + idObjectKind + "=" + IDObject.ToString() + " AND ID_USERGROUP=" + IDUserGroup.ToString() + whereObjectKind);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns one BIGPermissionObject for every row of the kind's object table, not just for
        /// objects that have a relation. The LEFT OUTER JOIN attaches this group's relation row, if
        /// there is one. A kind with no case leaves the table names empty, the malformed SQL
        /// throws, and the method logs it and returns false.
        /// </summary>
        public bool GetPermissionObjectByIDUserGroup(int IDUserGroup, PermissionObjectKind ObjectKind, out List<BIGPermissionObject> PermissionObjects)
        {
            bool result = false;

            var Connection = new SqlConnection();
            Connection.ConnectionString = _connectionString;
            var command = new SqlCommand();
            command.Connection = Connection;
            command.CommandType = CommandType.Text;
            PermissionObjects = new List<BIGPermissionObject>();
            SqlDataReader reader = null;

            try
            {
                Connection.Open();

                string whereObjectKind = "";
                string objectTable = "";
                string objectIDField = "";
                string userGroupsTable = "";
                switch (ObjectKind)
                {
                    case PermissionObjectKind.CustomInterface:
                        objectTable = "[CUSTOM_INTERFACE]";
                        objectIDField = "[ID_CUSTOM_INTERFACE]";
                        userGroupsTable = "[USERGROUPS_CUSTOM_INTERFACE]";
                        break;
                    case PermissionObjectKind.Media:
                        objectTable = "[MEDIA]";
                        objectIDField = "[ID_MEDIA]";
                        userGroupsTable = "[USERGROUPS_MEDIA]";
                        break;
                    case PermissionObjectKind.Scenario:
                        objectTable = "[SCENARIOS]";
                        objectIDField = "[ID_SCENARIO]";
                        userGroupsTable = "[USERGROUPS_SCENARIOS]";
                        break;
                    case PermissionObjectKind.TreeNode:
                        objectTable = "[TREENODES]";
                        objectIDField = "[ID_TREENODE]";
                        userGroupsTable = "[USERGROUPS_TREENODES]";
                        break;
                    case PermissionObjectKind.Environment:
                        objectTable = "[ENVIRONMENT]";
                        objectIDField = "[ID_ENVIRONMENT]";
                        userGroupsTable = "[USERGROUPS_ENVIRONMENTS]";
                        break;
                    case PermissionObjectKind.BIGLogicSchedule:
                        objectTable = "[BIGLOGIC_SCHEDULE]";
                        objectIDField = "[ID_OBJECT]";
                        userGroupsTable = "[USERGROUPS_OBJECTS]";
                        // The kind filter ends in " AND " because it sits in front of the
                        // [ID_USERGROUP] condition inside the subquery's WHERE.
                        whereObjectKind = " [OBJECT_KIND] = " + ((int)ObjectKind).ToString() + " AND ";
                        break;
                    case PermissionObjectKind.WeeklyPlannings:
                        objectTable = "[WEEKLY_PLANNINGS]";
                        objectIDField = "[ID_OBJECT]";
                        userGroupsTable = "[USERGROUPS_OBJECTS]";
                        whereObjectKind = " [OBJECT_KIND] = " + ((int)ObjectKind).ToString() + " AND ";
                        break;
                }

                // Traced through the CASE expressions: a relation with PERMISSION 1 gives
                // PermissionGroupNo 1, so Permission is 1 and PermissionKind is Read. Any other
                // stored PERMISSION gives 0, so Permission is 0 and the kind is ReadWrite. An
                // object with no relation row gets NULL, which matches no WHEN, so Permission is 1
                // and the kind is ReadWrite, with READONLY left NULL.
                command.CommandText = "" +
                    "SELECT tPermission.ObjectID, [READONLY], CASE tPermission.PermissionGroupNo WHEN 0 THEN 0 ELSE 1 END AS Permission, CASE tPermission.PermissionGroupNo WHEN 1 THEN " + ((int)PermissionKind.Read).ToString() + " ELSE " + ((int)PermissionKind.ReadWrite).ToString() + " END AS PermissionKind "
                    + "FROM (SELECT [ID] AS ObjectID, PermissionGroupNo, [READONLY] "
                            + "FROM " + objectTable + " LEFT OUTER JOIN "
                            + "(SELECT " + objectIDField + ", CASE PERMISSION WHEN 1 THEN 1 ELSE 0 END AS PermissionGroupNo, ISNULL([READONLY],0) AS [READONLY] FROM " + userGroupsTable + " WHERE " + whereObjectKind + " [ID_USERGROUP]=" + IDUserGroup.ToString() + " ) TGroupNo" +
                            " ON TGroupNo." + objectIDField + "=" + objectTable + ".[ID]" +
                    " ) AS tPermission";

                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each object is built straight from the current reader row. The selected
                        // aliases ObjectID, READONLY, Permission and PermissionKind are the
                        // columns available to it.
                        PermissionObjects.Add(new BIGPermissionObject(ref reader));
                    }
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetPermissionObjectByIDUserGroup IDUserGroup=" + IDUserGroup.ToString() + ", exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Public entry point for a complete user SELECT that takes no parameters; it forwards null
        /// for the parameter array.
        /// </summary>
        public bool GetUserByQuery(string Query, out List<BIGUserDB> BigUsers)
        {
            return GetUserByQuery(Query, null, out BigUsers);
        }

        /// <summary>
        /// Runs any SELECT whose rows carry the columns UserData reads, and maps each row into a
        /// BIGUserDB in the order the server returns them. The open, read, close and log handling
        /// follows the same pattern as the group executor.
        /// </summary>
        private bool GetUserByQuery(string Query, SqlParameter[] Parameters, out List<BIGUserDB> BigUsers)
        {
            bool result = false;

            var Connection = new SqlConnection();
            Connection.ConnectionString = _connectionString;
            var command = new SqlCommand();
            command.Connection = Connection;
            command.CommandType = CommandType.Text;
            BigUsers = new List<BIGUserDB>();
            SqlDataReader reader = null;

            try
            {
                Connection.Open();
                command.CommandText = Query;
                if (Parameters != null)
                {
                    command.Parameters.AddRange(Parameters);
                }
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        BigUsers.Add(UserData(ref reader));
                    }

                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                Connection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetUserByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                if (Connection != null && Connection.State != ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// AlsoSystem defaults to false, which hides the two fixed system usernames from the
        /// results.
        /// </summary>
        public bool GetUserByWhereClause(string Where, out List<BIGUserDB> BigUsers, bool AlsoSystem = false)
        {
            return GetUserByWhereClause(Where, null, out BigUsers, AlsoSystem);
        }

        /// <summary>
        /// Builds "SELECT * FROM USERS WHERE &lt;system filter&gt; USERS.DELETED = 0 AND
        /// &lt;Where&gt; ;". The system filter ends in AND so that it joins onto the deleted
        /// condition. With AlsoSystem false and Where "ID=5", both username exclusions come first,
        /// then "USERS.DELETED = 0 AND ID=5".
        /// </summary>
        private bool GetUserByWhereClause(string Where, SqlParameter[] Parameters, out List<BIGUserDB> BigUsers, bool AlsoSystem)
        {
            string wherePhrase = "";
            if (!AlsoSystem)
            {
                wherePhrase = "USERS.USERNAME!='System' AND USERS.USERNAME!='WelbeRia3_System' AND";
            }
            // A null or empty Where drops the trailing AND and returns every user that is not
            // deleted, after the optional system filter.
            if (Where != null && Where.Length > 0)
            {
                return GetUserByQuery("SELECT * FROM USERS WHERE " + wherePhrase + " USERS.DELETED = 0 AND " + Where + " ;", Parameters, out BigUsers);
            }
            else
            {
                return GetUserByQuery("SELECT * FROM USERS WHERE " + wherePhrase + " USERS.DELETED = 0;", Parameters, out BigUsers);
            }
        }

        /// <summary>
        /// Lists a group's members by joining the membership table. SELECT * returns columns from
        /// both tables for UserData. The system-account and deleted filters are written inline
        /// because this path skips the WhereClause builder.
        /// </summary>
        public bool GetUserByUserGroupID(int IDUserGroup, out List<BIGUserDB> BigUsers)
        {
            return GetUserByQuery("SELECT * FROM USERS INNER JOIN USERS_USERGROUPS ON USERS.ID=USERS_USERGROUPS.ID_USER WHERE USERS.USERNAME!='System' AND USERS.USERNAME!='WelbeRia3_System' AND USERS.DELETED = 0 AND USERS_USERGROUPS.ID_USERGROUP=" + IDUserGroup.ToString(), out BigUsers);
        }

        /// <summary>
        /// Credential lookup that adapts to the schema. It counts INFORMATION_SCHEMA columns to see
        /// whether USERS has DELETED. If it does, it excludes deleted users but keeps system
        /// accounts (AlsoSystem true). If it does not, it runs a plain query, since a DELETED
        /// reference would fail. On a match, the first user's permissions are loaded.
        /// </summary>
        public bool GetUserByUsernameAndPassword(string Username, string Password, out BIGUserDB User)
        {
            User = null;
            try
            {
                // Only the username is logged here, not the password.
                if (_bigLogger != null) _bigLogger.Log(1,"GetUserByUsernameAndPassword " + Username);
                int deletedColumnExist = this.ExecuteScalarRequest("SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = 'USERS' AND COLUMN_NAME = 'DELETED'");
                List<BIGUserDB> bigUsers;

                bool result = false;

                if (deletedColumnExist > 0)
                {
                    result = GetUserByWhereClause(" USERNAME=@Username AND PASSWORD=@Password", new SqlParameter[] { new SqlParameter("@Username", Username ?? ""), new SqlParameter("@Password", Password ?? "") }, out bigUsers, true);
                }
                else
                {
                    result = GetUserByQuery("SELECT * FROM USERS WHERE USERNAME=@Username AND PASSWORD=@Password", new SqlParameter[] { new SqlParameter("@Username", Username ?? ""), new SqlParameter("@Password", Password ?? "") }, out bigUsers);
                }

                if (result)
                {
                    // bigUsers[0] is only reached when the query reported rows. The outer catch
                    // also turns failures from the schema check or from LoadPermissionFromDB into
                    // false.
                    if (_bigLogger != null) _bigLogger.Log(1, "GetUserByUsernameAndPassword returned users " + bigUsers.Count().ToString());
                    User = bigUsers[0];
                    //Carico i permessi da DB
                    User.LoadPermissionFromDB();
                }
                else
                {
                    User = null;
                }

                return result;
            }
            catch(Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetUserByUsernameAndPassword", ex.Message);
                }

                return false;
            }
        }

        /// <summary>
        /// Finds a user by exact username, with system accounts and deleted users excluded. On
        /// success it loads that user's permissions before returning.
        /// </summary>
        public bool GetUserByUsername(string Username, out BIGUserDB User)
        {
            List<BIGUserDB> bigUsers;
            bool result = GetUserByWhereClause("DELETED=0 AND USERNAME=@Username", new SqlParameter[] { new SqlParameter("@Username", Username ?? "") }, out bigUsers, false);
            if (result)
            {
                User = bigUsers[0];
                //Carico i permessi da DB
                User.LoadPermissionFromDB();

                return true;
            }
            else
            {
                User = null;
                return false;
            }
        }

        /// <summary>
        /// Convenience form that discards the exception out value.
        /// </summary>
        public bool GetUserByID(int ID, out BIGUserDB User)
        {
            Exception ex = null;
            return GetUserByID(ID, out User, out ex);
        }

        /// <summary>
        /// Finds a user by integer ID with system accounts excluded. Unlike the username lookups,
        /// it does not call LoadPermissionFromDB, so the returned user's permissions have not been
        /// loaded from the database by this method. ExceptionObj is cleared at the start.
        /// </summary>
        public bool GetUserByID(int ID, out BIGUserDB User, out Exception ExceptionObj)
        {
            ExceptionObj = null;
            List<BIGUserDB> bigUsers;
            bool result = GetUserByWhereClause("ID=" + ID.ToString(), out bigUsers);
            if (result)
            {
                User = bigUsers[0];
                return true;
            }
            else
            {
                User = null;
                return false;
            }
        }

        /// <summary>
        /// Finds the user linked, through USERS_MEDIA, to the Telegram MEDIA row whose PROPERTY_1
        /// equals the chat ID. ID_MEDIA is compared with "=", so several matching MEDIA rows make
        /// SQL Server raise an error. That error is logged and the method returns null, the same as
        /// when nothing matches. Permissions are not loaded.
        /// </summary>
        public BIGUserDB GetUserByTelegramChatID(string TelegramChatID)
        {
            List<BIGUserDB> bigUsers = null;

            if (GetUserByWhereClause("ID IN (SELECT ID_USER FROM USERS_MEDIA WHERE ID_MEDIA = (SELECT ID FROM MEDIA WHERE PROPERTY_1 = @TelegramChatID and KIND = " + ((int)MediaKind.Telegram).ToString() + "))", new SqlParameter[] { new SqlParameter("@TelegramChatID", TelegramChatID ?? "") }, out bigUsers, false))
            {
                return bigUsers[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same lookup for SMS media. The number first passes through GetPhoneNumberClear so that
        /// it matches the stored PROPERTY_1 form. A null result from that call is sent as an empty
        /// string, and null is returned when no single user matches.
        /// </summary>
        public BIGUserDB GetUserByPhoneNumber(string PhoneNumber)
        {
            List<BIGUserDB> bigUsers = null;

            if (GetUserByWhereClause("ID IN (SELECT ID_USER FROM USERS_MEDIA WHERE ID_MEDIA = (SELECT ID FROM MEDIA WHERE PROPERTY_1 = @PhoneNumber and KIND = " + ((int)MediaKind.Sms).ToString() + "))", new SqlParameter[] { new SqlParameter("@PhoneNumber", GetPhoneNumberClear(PhoneNumber) ?? "") }, out bigUsers, false))
            {
                return bigUsers[0];
            }
            else
            {
                return null;
            }
        }
    }
}
