using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {

        public bool WWW_GetCustomerStaffBySurnameName(Enum.CustomerStaffTypeID Kind,string Surname,string Name,int currentUserID, out List<BIGCustomerStaffSearch> CustomerStaff, out Exception exception)
        {
            bool returnValue = false;

            // The clause starts with " AND " because the command builder appends it after "WHERE
            // 1=1". The type of the out list selects the overload that builds
            // BIGCustomerStaffSearch items from the short search columns, so only the type filter
            // runs in SQL.
            returnValue=this.WWW_GetCustomerStaffByWhereClause(" AND ID_TYPE=" + ((int)Kind).ToString(), out CustomerStaff, out exception);

            // Iterates over a copy made by ToList, so removing items from CustomerStaff inside the
            // loop does not invalidate the enumerator.
            foreach (BIGCustomerStaffSearch CS in CustomerStaff.ToList())
            {
                // A row is dropped when a non-empty surname text is not found in its surname, or a
                // non-empty name text is not found in its name; both sides are upper-cased, so the
                // match ignores case. Example: Surname "ros" with Name "" keeps ROSSI and Di Rosa.
                // Surname and Name must not be null, since their Length is read outside any try
                // block.
                if (((Surname.Length != 0) && (!CS.Surname.ToUpper().Contains(Surname.ToUpper()))) || ((Name.Length != 0) && (!CS.Name.ToUpper().Contains(Name.ToUpper()))))
                {
                    CustomerStaff.Remove(CS);
                }
            }

            // The result reflects the SQL query only: if rows were found but the name checks
            // removed all of them, the method still returns true with an empty list.
            return returnValue;

        }

        /// <summary>
        /// Gets the customer staff search item having the ID specified
        /// </summary>
        /// <param name="ID">The integer value of the customer staff ID</param>
        /// <param name="exception">A System.Exception that could ben thrown during the transaction</param>
        /// <returns>Returns the customer staff search item found, null if no data is found</returns>
        public BIGCustomerStaffSearch WWW_GetCustomerStaffSearchByID(int ID, out Exception exception)
        {
            List<BIGCustomerStaffSearch> CustomerStaff;
            // Filters on the staff primary key through the search overload, so the item carries
            // only the short column set and, when group visibility is on, is found only if the
            // current user may see its creator.
            this.WWW_GetCustomerStaffByWhereClause(" AND CUSTOMERS_STAFF.ID = " + ID.ToString(), out CustomerStaff, out exception);
            // Null when the list is empty, which happens both when no row matched and when the
            // query failed before reading one.
            return CustomerStaff.Count > 0 ? CustomerStaff[0] : null;
        }

        /// <summary>
        /// Gets a list of customer staff items matching the sqlserver where clause specified
        /// </summary>
        /// <param name="whereClause">The where clause to be used with the select sqlserver statement</param>
        /// <param name="CustomerStaff">A list of BigCustomerStaffSearch containing the list of customer staff retrieved</param>
        /// <param name="exception">A System.Exception that could ben thrown during the transaction</param>
        /// <returns>Returns true if success, false if no data found or an exception changes the execution flow</returns>
        public bool WWW_GetCustomerStaffByWhereClause(string whereClause, out List<BIGCustomerStaffSearch> CustomerStaff, out Exception exception)
        {
            bool returnValue = false;

            SqlDataReader reader = null;
            SqlCommand sqlServerCommand = null;
            SqlConnection sqlServerConnection = null;


            // The list is created before the try, so the out parameter is always assigned; on
            // failure the caller gets whatever rows were added before the exception, possibly
            // none.
            CustomerStaff = new List<BIGCustomerStaffSearch>();
            exception = null;
            try
            {
                sqlServerConnection = new System.Data.SqlClient.SqlConnection();
                sqlServerConnection.ConnectionString = this._connectionString;
                sqlServerConnection.Open();

                // Both settings are read from the SETTINGS table by NAME and VALUE;
                // useCryptography is passed to each item's constructor below.
                bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);
                bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

                CustomerStaff.Clear();

                // With includeAlsoBigUser false, the builder produces the short search query (ID,
                // type, surname, name, city, state, photo ID and an ACTIVECARDS count) instead of
                // the full field list.
                sqlServerCommand = this.WWW_GetCustomerStaffReader(sqlServerConnection, whereClause, false);
                // The builder returns null only when building the command threw; that case has
                // already been logged there and ends here as false.
                if (sqlServerCommand != null)
                {
                    reader = sqlServerCommand.ExecuteReader();
                    // A query with no rows gives false with an empty list, so false does not by
                    // itself mean an error occurred.
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // The constructor reads the columns of the row the reader is currently
                            // on; the loop's Read call then moves to the next row.
                            BIGCustomerStaffSearch cs = new BIGCustomerStaffSearch(useCryptography, ref reader);

                            CustomerStaff.Add(cs);
                        }
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception exc)
            {
                // Failures are logged with code 99 and the method name and end as false.
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffByWhereClause", exc.Message);
                returnValue = false;
            }
            finally
            {
                // The reader is closed before its connection. Because this runs on both success
                // and failure, neither is left open.
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null) sqlServerConnection.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets the customer staff having the ID specified
        /// </summary>
        /// <param name="idCustomerStaff">The integer value of the customer staff ID</param>
        /// <param name="CustomerStaff">The BigCustomerStaff retrieved</param>
        /// <param name="exception">A System.Exception that could ben thrown during the transaction</param>
        /// <returns>Returns true if success, false if no data found or an exception changes the execution flow</returns>
        public bool WWW_GetCustomerStaffByID(int idCustomerStaff, out BIGCustomerStaff CustomerStaff, out Exception exception)
        {
            // The list starts empty and CustomerStaff starts as a new empty object, so callers
            // never receive null here, even when no staff row matches.
            List<BIGCustomerStaff> ListCustomerStaff = new List<BIGCustomerStaff>();
            CustomerStaff = new BIGCustomerStaff();
            // Uses the full-record overload with includeAlsoBigUser true. The filter names
            // StartTable.ID because in that query the staff columns are wrapped in a derived table
            // aliased StartTable.
            bool retVal = this.WWW_GetCustomerStaffByWhereClause(" AND StartTable.ID = " + idCustomerStaff.ToString(), out ListCustomerStaff, out exception, true);

            // Only the first row is kept; the three-branch query can return the same record more
            // than once.
            if (retVal && ListCustomerStaff.Count > 0)
                CustomerStaff = ListCustomerStaff[0];

            // True means at least one row came back; the object stays empty when the query found
            // nothing or failed.
            return retVal;

        }

        /// <summary>
        /// Gets a list of customer staff items matching the sqlserver where clause specified
        /// </summary>
        /// <param name="Where">The where clause to be used with the select sqlserver statement</param>
        /// <param name="ListCustomerStaff">A list of BigCustomerStaff containing the list of customer staff retrieved</param>
        /// <param name="Exception">A System.Exception that could ben thrown during the transaction</param>
        /// <param name="includeAlsoBigUser">True to query all the customer staff fields for the current user</param>
        /// <returns>Returns true if success, false if no data found or an exception changes the execution flow</returns>
        public bool WWW_GetCustomerStaffByWhereClause(string Where, out List<BIGCustomerStaff> ListCustomerStaff, out Exception Exception, bool includeAlsoBigUser=false)
        {
            bool returnValue = false;

            // Both settings are read before the try block, so an exception raised while reading
            // them is not caught by this method.
            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);
            bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);
            
            
            SqlDataReader reader = null;
            SqlCommand sqlServerCommand = null;
            SqlConnection sqlServerConnection = null;


            Exception = null;
            // Assigned before the try, so the out parameters hold null and an empty list when
            // nothing is read.
            ListCustomerStaff = new List<BIGCustomerStaff>();
            try
            {
                sqlServerConnection = new System.Data.SqlClient.SqlConnection();
                sqlServerConnection.ConnectionString = this._connectionString;
                sqlServerConnection.Open();

                ListCustomerStaff.Clear();

                // The flag is passed straight through: true selects the full column set with the
                // photo format, false the short search columns with the card count.
                sqlServerCommand = this.WWW_GetCustomerStaffReader(sqlServerConnection, Where, includeAlsoBigUser);
                if (sqlServerCommand != null)
                {
                    reader = sqlServerCommand.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row becomes a BIGCustomerStaff built from the current reader
                            // row with the cryptography flag from SETTINGS.
                            BIGCustomerStaff cs = new BIGCustomerStaff(useCryptography, ref reader);
                            
                            ListCustomerStaff.Add(cs);
                        }
                        returnValue = true;
                    }
                    else
                    {
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }
            catch (Exception exc)
            {
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffByWhereClause", exc.Message);
                returnValue = false;
                // The caught exception is handed back so the caller can inspect it; the list keeps
                // any rows added before the failure.
                Exception = exc;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null) sqlServerConnection.Close();
            }

            return returnValue;
        }
        /// <summary>
        /// Semi private method for preparing the command that queries the customer staff using the SqlServer database
        /// </summary>
        /// <param name="connection">An SqlServer connection to be used by the execution</param>
        /// <param name="whereClause">Additional where clause to be added into the select statement</param>
        /// <param name="includeAlsoBigUser">True to query all the customer staff fields for the current user</param>
        /// <returns>The prepared command, null if an exception changes the execution flow</returns>
        private SqlCommand WWW_GetCustomerStaffReader(SqlConnection connection, string whereClause, bool includeAlsoBigUser=false)
        {
            // The group setting, together with currentUserID, decides whether the user-group
            // visibility filter is appended to the command text.
            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);
            bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            SqlCommand returnValue = null;

            // Column list for full records, used unchanged in every UNION ALL branch, since those
            // branches must return the same columns in the same order. ISNULL substitutes values
            // where a column may be NULL: -1 for ID_PHOTO and ID_USER, empty text for the
            // passwords and professional orders, 0 for ACCREDITED_PROFESSIONAL through
            // SEATSNUMBER, and 1900-01-01 for DATE_OF_BIRTH.
            string fields = "CUSTOMERS_STAFF.ID, " +
                            "CUSTOMERS_STAFF.ID_TYPE, " +
                            "CUSTOMERS_STAFF.TITLE, " +
                            "CUSTOMERS_STAFF.SURNAME, " +
                            "CUSTOMERS_STAFF.NAME, " +
                            "CUSTOMERS_STAFF.ADDRESS, " +
                            "CUSTOMERS_STAFF.CITY, " +
                            "CUSTOMERS_STAFF.PROVINCE, " +
                            "CUSTOMERS_STAFF.CAP, " +
                            "CUSTOMERS_STAFF.COMPANY_FUNCTION, " +
                            "CUSTOMERS_STAFF.PHONE, " +
                            "CUSTOMERS_STAFF.PHONE_HOME, " +
                            "CUSTOMERS_STAFF.PHONE_OFFICE, " +
                            "CUSTOMERS_STAFF.MOBILE, " +
                            "CUSTOMERS_STAFF.MOBILE_PERSONAL, " +
                            "CUSTOMERS_STAFF.MOBILE_OFFICE, " +
                            "CUSTOMERS_STAFF.FAX, " +
                            "CUSTOMERS_STAFF.FAX_PERSONAL, " +
                            "CUSTOMERS_STAFF.FAX_OFFICE, " +
                            "CUSTOMERS_STAFF.EMAIL, " +
                            "CUSTOMERS_STAFF.EMAIL_2, " +
                            "CUSTOMERS_STAFF.EMAIL_OFFICE, " +
                            "CUSTOMERS_STAFF.VAT, " +
                            "CUSTOMERS_STAFF.FISCAL, " +
                            "CUSTOMERS_STAFF.TYPE_DOCUMENT, " +
                            "CUSTOMERS_STAFF.NDOCUMENT, " +
                            "CUSTOMERS_STAFF.NATIONALITY," +
                            "CUSTOMERS_STAFF.NOTES, " +
                            "CUSTOMERS_STAFF.PHOTO, " +
                            "CUSTOMERS_STAFF.STATE_PERSON, " +
                            "CUSTOMERS_STAFF.USERNAME," +                            
                            "CUSTOMERS_STAFF.TIMESTAMP, " +
                            "CUSTOMERS_STAFF.CUSTOMER_CODE, " +
                            "CUSTOMERS_STAFF.ID_CREATOR_USER, " +
                            "CUSTOMERS_STAFF.CREATION_DATE, " +
                            "CUSTOMERS_STAFF.PLATE1, " +
                            "CUSTOMERS_STAFF.PLATE2, " +
                            "ISNULL(CUSTOMERS_STAFF.ID_PHOTO, -1) AS ID_PHOTO, " +
                            "CUSTOMERS_STAFF.COMPANY_NAME, " +
                            "CUSTOMERS_STAFF.OFFICE_NAME, " +
                            "CUSTOMERS_STAFF.ASSIGNMENT, " +
                            "CUSTOMERS_STAFF.RESERVED_AREA_ACCESS, " +
                            "CUSTOMERS_STAFF.BIRTHPLACE, " +
                            "ISNULL(CUSTOMERS_STAFF.DATE_OF_BIRTH, '1900-01-01 00:00:00') AS DATE_OF_BIRTH, " +
                            "CUSTOMERS_STAFF.PLATE3, " +
                            "CUSTOMERS_STAFF.PLATE4, " +
                            "CUSTOMERS_STAFF.ID_GROUP, " +
                            "CUSTOMERS_STAFF.GROUP_CHANGED, " +
                            "ISNULL(CUSTOMERS_STAFF.PASSWORD, '') AS PASSWORD, " +
                            "ISNULL(CUSTOMERS_STAFF.PASSWORD2, '') AS PASSWORD2, " +
                            "ISNULL(CUSTOMERS_STAFF.ID_USER, -1) AS ID_USER, " +
                            "ISNULL(CUSTOMERS_STAFF.PROFESSIONAL_ORDER_1, '') AS PROFESSIONAL_ORDER_1, " +
                            "ISNULL(CUSTOMERS_STAFF.PROFESSIONAL_ORDER_1_CITY, '') AS PROFESSIONAL_ORDER_1_CITY, " +
                            "ISNULL(CUSTOMERS_STAFF.PROFESSIONAL_ORDER_2, '') AS PROFESSIONAL_ORDER_2, " +
                            "ISNULL(CUSTOMERS_STAFF.PROFESSIONAL_ORDER_2_CITY, '') AS PROFESSIONAL_ORDER_2_CITY, " +
                            "ISNULL(CUSTOMERS_STAFF.ACCREDITED_PROFESSIONAL, 0) AS ACCREDITED_PROFESSIONAL, " +
                            "ISNULL(CUSTOMERS_STAFF.TRUSTEE_REGISTER, 0) AS TRUSTEE_REGISTER, " +
                            "ISNULL(CUSTOMERS_STAFF.SPEAKER, 0) AS SPEAKER, " +
                            "ISNULL(CUSTOMERS_STAFF.ASSEMBLY, 0) AS ASSEMBLY, " +
                            "ISNULL(CUSTOMERS_STAFF.IDCOMPANY, 0) AS IDCOMPANY, " +
                            "ISNULL(CUSTOMERS_STAFF.SEATSNUMBER, 0) AS SEATSNUMBER";

            try
            {
                // The command is bound to the caller's connection, which must be open before the
                // command is executed; this method neither opens nor closes it.
                returnValue = new SqlCommand();
                returnValue.Connection = connection;
                returnValue.CommandType = System.Data.CommandType.Text;

                // Group-based visibility applies only when the setting is on and currentUserID is
                // above -1; otherwise no filter by creator is added.
                if (ViewCustomerStaffDividedByUserGroup && this.currentUserID > -1)
                {
                    // True builds the full-record query used by the BIGCustomerStaff overload;
                    // false builds the short search query with a card count.
                    if (includeAlsoBigUser)
                    {
                        // Three UNION ALL branches decide which rows the current user gets. First,
                        // rows linked to that user that are not of the BigUser type. Second, every
                        // row, if the user has a linked row of the BigUser type. Third, every row,
                        // if the user is linked to no row at all. The caller's clause filters the
                        // inner StartTable before the IMAGES join adds the photo format.
                        returnValue.CommandText = "SELECT StartTable.*, IMAGES.FORMAT AS ID_PHOTO_FORMAT FROM (" +
                                                    "SELECT StartTable.* FROM (SELECT " + fields + " FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE!=" + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID= " + this.currentUserID.ToString() + " " +
                                                    "UNION All " +
                                                    "SELECT " + fields + "  FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(CUSTOMERS_STAFF.ID) FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE = " + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID = " + this.currentUserID.ToString() + ") > 0 " +
                                                    "UNION ALL " +
                                                    "SELECT " + fields + " FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(ID) FROM USERS WHERE ID NOT IN (SELECT DISTINCT ISNULL (CUSTOMERS_STAFF.ID_USER,-1) FROM CUSTOMERS_STAFF) AND USERS.ID = " + this.currentUserID.ToString() + ") > 0) AS StartTable WHERE 1=1 " + whereClause + ") AS StartTable  " +
                                                    "LEFT JOIN IMAGES ON StartTable.ID_PHOTO = IMAGES.ID ";
                    }
                    else
                    {
                        // Short search query. Putting VALID=1 in the join condition, not in WHERE,
                        // keeps staff without valid cards, for whom COUNT(CARDS.ID) gives 0; a
                        // person with two valid cards and one invalid gets ACTIVECARDS 2. The
                        // caller's clause filters inside the inner query, so it can name
                        // CUSTOMERS_STAFF columns, and ID_CREATOR_USER is kept for the visibility
                        // filter that follows.
                        returnValue.CommandText = "SELECT StartTable.ID, StartTable.ID_TYPE, StartTable.SURNAME, StartTable.NAME, StartTable.NAME, StartTable.CITY, StartTable.STATE_PERSON, StartTable.ACTIVECARDS, StartTable.ID_CREATOR_USER, StartTable.ID_PHOTO FROM (SELECT CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON,ISNULL(COUNT(CARDS.ID),0) AS ACTIVECARDS, CUSTOMERS_STAFF.ID_CREATOR_USER, ISNULL(ID_PHOTO, -1) AS ID_PHOTO FROM CUSTOMERS_STAFF LEFT OUTER JOIN CARDS ON CARDS.ID_CUSTOMER=CUSTOMERS_STAFF.ID AND VALID=1 WHERE 1=1 " + whereClause + " GROUP BY CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON, CUSTOMERS_STAFF.ID_CREATOR_USER, ID_PHOTO ) AS StartTable ";
                    }

                    // Keeps a row if its creator shares at least one user group with the current
                    // user, or, when the current user belongs to user group 1, if its creator
                    // appears in any USERS_USERGROUPS row. The CASE yields currentUserID only in
                    // that second case and NULL otherwise, and "x IN (NULL)" is never true, so the
                    // second subquery is then empty. Example: user 7 in groups 2 and 3 sees rows
                    // created by members of 2 or 3. A creator with no group membership passes
                    // neither test.
                    returnValue.CommandText += "WHERE StartTable.ID_CREATOR_USER IN " +

                                            " (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS] " +
                                            " INNER JOIN [USERS_USERGROUPS] AS USERS_USERGROUPS2 ON [USERS_USERGROUPS].ID_USERGROUP = USERS_USERGROUPS2.ID_USERGROUP " +
                                            "WHERE [USERS_USERGROUPS2].ID_USER = " + currentUserID.ToString() + ") " +

                                            " OR StartTable.ID_CREATOR_USER in " +
                                            " (SELECT DISTINCT [USERS_USERGROUPS].ID_USER FROM [USERS_USERGROUPS] " +
                                            " WHERE " + currentUserID.ToString() + " IN " +
                                            " (SELECT CASE WHEN (SELECT COUNT(*) FROM [USERS_USERGROUPS] WHERE [USERS_USERGROUPS].ID_USER = " + currentUserID.ToString() + " AND [USERS_USERGROUPS].ID_USERGROUP = 1) >= 1 THEN " + currentUserID.ToString() + " END)) ";


                }
                else
                {
                    // Without group visibility, the full-record query uses the same three
                    // branches, but the caller's clause filters the joined result after the IMAGES
                    // join instead of the derived table.
                    if (includeAlsoBigUser)
                    {
                        returnValue.CommandText = "SELECT StartTable.*, IMAGES.FORMAT AS ID_PHOTO_FORMAT FROM (" +
                                                    "SELECT " + fields + " FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE!=" + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID= " + this.currentUserID.ToString() + " " +
                                                    "UNION All " +
                                                    "SELECT " + fields + " FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(CUSTOMERS_STAFF.ID) FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE = " + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID = " + this.currentUserID.ToString() + ") > 0 " +
                                                    "UNION ALL " +
                                                    "SELECT " + fields + " FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(ID) FROM USERS WHERE ID NOT IN (SELECT DISTINCT ISNULL (CUSTOMERS_STAFF.ID_USER,-1) FROM CUSTOMERS_STAFF) AND USERS.ID = " + this.currentUserID.ToString() + ") > 0) AS StartTable  " +
                                                    "LEFT JOIN IMAGES ON StartTable.ID_PHOTO = IMAGES.ID ";
                        // Added only when the clause is non-empty; its column names must resolve
                        // in the outer joined result, as StartTable.ID does.
                        if (whereClause.Length > 0) returnValue.CommandText += " WHERE 1=1 " + whereClause;
                    }
                    else
                    {
                        // A blank clause, after trimming, lists every staff row with its
                        // valid-card count; otherwise the clause follows "WHERE 1=1" ahead of the
                        // grouping.
                        if (whereClause.Trim().Length > 0)
                        {
                            // Counts valid cards the same way as the grouped search query above
                            // but omits ID_CREATOR_USER, since no visibility filter follows.
                            returnValue.CommandText = "SELECT CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON,ISNULL(COUNT(CARDS.ID),0) AS ACTIVECARDS, ISNULL(ID_PHOTO, -1) AS ID_PHOTO FROM CUSTOMERS_STAFF LEFT OUTER JOIN CARDS ON CARDS.ID_CUSTOMER=CUSTOMERS_STAFF.ID AND VALID=1 WHERE 1=1 " + whereClause + "GROUP BY CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON, ID_PHOTO";
                        }
                        else
                        {
                            // Lists all staff rows with the same columns as the filtered form, in
                            // a different order.
                            returnValue.CommandText = "SELECT CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON, ISNULL(ID_PHOTO, -1) AS ID_PHOTO, ISNULL(COUNT(CARDS.ID),0) AS ACTIVECARDS FROM CUSTOMERS_STAFF LEFT OUTER JOIN CARDS ON CARDS.ID_CUSTOMER=CUSTOMERS_STAFF.ID AND VALID=1 GROUP BY CUSTOMERS_STAFF.ID,ID_TYPE,SURNAME,NAME,CITY,STATE_PERSON, ID_PHOTO";
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Building only assigns text, so this catch mainly covers input such as a null
                // whereClause in the branches that read its length; the logged message includes
                // the clause.
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffReader whereClause='" + whereClause + "', exception: ", exc.Message);
                returnValue = null;
            }


            // A null from here makes both clause-based lookups return false without executing
            // anything.
            return returnValue;
        }

        /// <summary>
        /// Gets a list of customer staff items associated to the user ID passed as a parameter.
        /// </summary>
        /// <param name="ID">The integer value of the user ID</param>
        /// <param name="CustomerStaff">A list of BigCustomerStaff containing the list of customer staff retrieved</param>
        /// <param name="exception">A System.Exception that could ben thrown during the transaction</param>
        /// <returns>Returns true if success, false if no data found or an exception changes the execution flow</returns>
        public bool WWW_GetCustomerStaffByIDUser(int ID, out List<BIGCustomerStaff> CustomerStaff, out Exception exception)
        {
            bool returnValue = false;

            exception = null;
            // Only the cryptography setting is read, because this query never applies group
            // visibility.
            bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            // The connection object is created outside the try, so the finally block can always
            // test its state and close it.
            System.Data.SqlClient.SqlConnection sqlServerConnection = new System.Data.SqlClient.SqlConnection();
            SqlCommand sqlServerCommand;
            SqlDataReader reader=null;


            CustomerStaff = new List<BIGCustomerStaff>();

            try
            {
                CustomerStaff.Clear();

                sqlServerCommand = new SqlCommand();
                sqlServerConnection.ConnectionString = this._connectionString;

                sqlServerCommand.Connection = sqlServerConnection;
                sqlServerCommand.CommandType = System.Data.CommandType.Text;

                // Opened only after the command is bound, and before ExecuteReader, which needs an
                // open connection.
                sqlServerConnection.Open();

                // Branch one returns the user's linked rows that are not of the BigUser type;
                // branch two returns every row when the user has a linked BigUser row; branch
                // three returns every row when the user exists in USERS but has no linked staff
                // row. ISNULL(ID_USER,-1) keeps NULLs out of the NOT IN list, where one NULL would
                // make NOT IN never true. Example: user 12 linked to row A and to a BigUser row
                // gets A plus all rows, so A appears twice.
                sqlServerCommand.CommandText = "SELECT CUSTOMERS_STAFF.* FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE!=" + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID= " + ID.ToString() + " UNION All SELECT CUSTOMERS_STAFF.* FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(CUSTOMERS_STAFF.ID) FROM CUSTOMERS_STAFF INNER JOIN USERS ON CUSTOMERS_STAFF.ID_USER = USERS.ID WHERE CUSTOMERS_STAFF.ID_TYPE = " + ((int)Enum.CustomerStaffTypeID.BigUser).ToString() + " AND USERS.ID = " + ID.ToString() + ") > 0 UNION ALL SELECT CUSTOMERS_STAFF.* FROM CUSTOMERS_STAFF WHERE (SELECT COUNT(ID) FROM USERS WHERE ID NOT IN (SELECT DISTINCT ISNULL (CUSTOMERS_STAFF.ID_USER,-1) FROM CUSTOMERS_STAFF) AND USERS.ID = " + ID.ToString() + ") > 0";

                reader = sqlServerCommand.ExecuteReader();
                // No rows, which includes an ID absent from USERS, gives false with an empty list.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        BIGCustomerStaff cs = new BIGCustomerStaff(useCryptography, ref reader);
                        
                        CustomerStaff.Add(cs);
                    }
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }

                // Closed here on success; the finally block checks IsClosed and State, so it does
                // not close them a second time.
                reader.Close();
                sqlServerConnection.Close();

            }
            catch (Exception exc)
            {
                // The log message carries the user ID; the list may still hold rows read before
                // the failure.
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffByIDUser ID='" + ID.ToString() + "', exception: ", exc.Message);
                returnValue = false;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null)
                    if (sqlServerConnection.State != System.Data.ConnectionState.Closed) sqlServerConnection.Close();
            }

            return returnValue;
        }

        /// <summary>
        /// Gets a customer staff items having the ID passed as a parameter.
        /// </summary>
        /// <param name="ID">The integer value of the customer staff ID</param>
        /// <returns>Returns a BigCustomerStaff if the ID is found inside the database or null if no dat is found or an exception changes the execution flow</returns>
        public BIGCustomerStaff WWW_GetCustomerStaffByID(int ID)
        {
            // Stays null when the ID is not found or the query fails.
            BIGCustomerStaff returnValue = null;

            bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            System.Data.SqlClient.SqlConnection sqlServerConnection = new System.Data.SqlClient.SqlConnection();
            SqlDataReader reader=null;

            try
            {
                SqlCommand sqlServerCommand = new SqlCommand();

                sqlServerConnection.ConnectionString = this._connectionString;
                sqlServerCommand.Connection = sqlServerConnection;
                sqlServerCommand.CommandType = System.Data.CommandType.Text;
                sqlServerConnection.Open();

                // Reads every column of one staff row directly, with no ISNULL defaults, no photo
                // format and no group visibility check, unlike the lookups built by the command
                // builder.
                sqlServerCommand.CommandText = "SELECT * FROM CUSTOMERS_STAFF WHERE ID=" + ID.ToString() + ";";
                reader = sqlServerCommand.ExecuteReader();

                if (reader.HasRows)
                {
                    // Only the first returned row is read; HasRows guarantees that this Read
                    // succeeds.
                    reader.Read();
                    returnValue = new BIGCustomerStaff(useCryptography, ref reader);
                }

                reader.Close();
                sqlServerConnection.Close();
            }
            catch (Exception exc)
            {
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffByID ID='" + ID.ToString() + "', exception: ", exc.Message);
                returnValue = null;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null)
                    if (sqlServerConnection.State != System.Data.ConnectionState.Closed) sqlServerConnection.Close();
            }

            return returnValue;

        }
        /// <summary>
        /// Gets the list of customer staff groups with the IDs of the customer staff belonging to each group
        /// </summary>
        /// <param name="whereClause">Not used by the query</param>
        /// <param name="ListCustomerStaffGroup">A list of BigCustomerStaffGroup containing the list of customer staff groups retrieved</param>
        /// <param name="Exception">A System.Exception that could ben thrown during the transaction</param>
        /// <returns>Returns true if success, false if an exception changes the execution flow</returns>
        public bool WWW_GetCustomerStaffGroupByWhereClause(string whereClause, out List<BIGCustomerStaffGroup> ListCustomerStaffGroup, out Exception Exception)
        {
            bool returnValue = false;

            bool ViewCustomerStaffDividedByUserGroup = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "ViewCustomerStaffDividedByUserGroup", "VALUE", false, true);
            // The cryptography flag is passed to each group's constructor.
            bool useCryptography = DB.GetDatabaseParameterAsBool(this._connectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "UseCryptographyOnCustomerStaffData", "VALUE", false, true);

            System.Data.SqlClient.SqlConnection sqlServerConnection = new System.Data.SqlClient.SqlConnection();
            SqlCommand sqlServerCommand;
            SqlDataReader reader = null;


            Exception = null;
            // The list is assigned before the try, so the out parameter always holds a list, empty
            // when nothing was read.
            ListCustomerStaffGroup = new List<BIGCustomerStaffGroup>();
            ListCustomerStaffGroup.Clear();
            try
            {
                sqlServerCommand = new SqlCommand();

                sqlServerConnection.ConnectionString = this._connectionString;

                sqlServerCommand.Connection = sqlServerConnection;
                sqlServerCommand.CommandType = System.Data.CommandType.Text;

                sqlServerConnection.Open();

                // Groups are stored as staff rows of the Group type; SURNAME is aliased NAME and
                // NAME is aliased DESCRIPTION, so the group constructor sees them under those
                // column names.
                sqlServerCommand.CommandText = "SELECT CUSTOMERS_STAFF.ID, CUSTOMERS_STAFF.SURNAME AS NAME, CUSTOMERS_STAFF.NAME AS DESCRIPTION, CUSTOMERS_STAFF.ID_CREATOR_USER FROM CUSTOMERS_STAFF WHERE ID_TYPE=" + ((int)Enum.CustomerStaffTypeID.Group).ToString();
                reader = sqlServerCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        BIGCustomerStaffGroup cs = new BIGCustomerStaffGroup(useCryptography, ref reader);
                      
                        ListCustomerStaffGroup.Add(cs);
                    }
                }
                // The first reader must be closed before the same command runs again on this
                // connection, since SqlClient allows only one open reader per connection unless
                // multiple active result sets are enabled.
                reader.Close();                
                
                // One extra query per group collects the IDs of staff rows whose ID_GROUP equals
                // that group's ID; the command object is reused with new text each time, and each
                // reader is closed before the next group.
                foreach (BIGCustomerStaffGroup g in ListCustomerStaffGroup)
                {
                    sqlServerCommand.CommandText = "SELECT DISTINCT ID AS IDCustomerStaff FROM [CUSTOMERS_STAFF] WHERE [ID_GROUP]=" + g.ID.ToString();
                    reader = sqlServerCommand.ExecuteReader();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            g.CustomerStaffIDs.Add(Convert.ToInt32(reader["IDCustomerStaff"]));
                        }
                    }
                    reader.Close();
                }
                // True once all groups are processed, including when there are no groups at all,
                // whereas the staff lookups return false on zero rows.
                returnValue = true;
            }
            catch (Exception exc)
            {
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetCustomerStaffGroupByWhereClause", exc.Message);
                returnValue = false;
                // The exception is handed back; groups read before the failure stay in the list,
                // possibly with member IDs only partly filled.
                Exception = exc;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null) sqlServerConnection.Close();
            }

            return returnValue;
        }


        /// <summary>
        /// Gets the environment icon status associated with the current environment.
        /// </summary>
        /// <param name="IDEnvironment">The ID environment of the environment queried</param>
        /// <returns>Returns an integer vaue representing the environment icon state</returns>
        public int WWW_GetEnvironmentIconState(int IDEnvironment)
        {
            // Starts as UndefinedStatus, which is returned when the environment ID yields no row
            // or the query fails.
            int returnValue = (int)Enum.EnvironmentIconState.UndefinedStatus;

            System.Data.SqlClient.SqlConnection sqlServerConnection = new System.Data.SqlClient.SqlConnection();
            SqlCommand sqlServerCommand;
            SqlDataReader reader=null;

            try
            {
                sqlServerCommand = new SqlCommand();

                sqlServerConnection.ConnectionString = this._connectionString;

                sqlServerCommand.Connection = sqlServerConnection;
                sqlServerCommand.CommandType = System.Data.CommandType.Text;

                sqlServerConnection.Open();
                // The first reservation join takes this environment's reservations whose stay
                // covers the current moment (arrival at or before now, departure at or after now)
                // and whose state is not InHouse, bringing in their state and, through the next
                // join, the guest's STATE_PERSON. The second join counts reservations in the
                // Confirmed, Noshow, Cancelled or Extra state as ReservationCounter. The gateway
                // description is matched through INSTANCEGUID. Grouping gives one row per distinct
                // combination of reservation state, guest state and gateway.
                sqlServerCommand.CommandText = "SELECT ENVIRONMENT.ID,DESCRIPTION_ENVIRONMENT,N_ROOM,BEDS,STATE_CLEANING,STATE_MINIBAR,TYPE_ENVIRONMENT, ENVIRONMENT_CUSTOMERS.STATE, CUSTOMERS_STAFF.STATE_PERSON, [GATEWAYS].DESCRIPTION AS GATEWAY_NAME, " +
                                             " COUNT(ENVCUST.ID) AS ReservationCounter FROM ENVIRONMENT" +
                                             " LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS ON ENVIRONMENT_CUSTOMERS.ID_ENVIRONMENT=ENVIRONMENT.ID AND DATE_ARRIVAL<=" + Conversion.DateTimeToSQL(DateTime.Now) + " AND DATE_DEPARTURE>=" + Conversion.DateTimeToSQL(DateTime.Now) + " AND [STATE]!='" + EnumToString.ReservationStateAsString(Enum.ReservationState.InHouse) +
                                             "' LEFT OUTER JOIN ENVIRONMENT_CUSTOMERS AS ENVCUST ON ENVCUST.ID_ENVIRONMENT = ENVIRONMENT.ID AND (ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Confirmed) + "' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Noshow) + "' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Cancelled) + "' OR ENVCUST.[STATE]='" + EnumToString.ReservationStateAsString(Enum.ReservationState.Extra) + "')" +
                                             " LEFT OUTER JOIN CUSTOMERS_STAFF ON ENVIRONMENT_CUSTOMERS.ID_CUSTOMER = CUSTOMERS_STAFF.ID LEFT OUTER JOIN GATEWAYS ON ENVIRONMENT.[INSTANCEGUID] = GATEWAYS.[INSTANCEGUID] WHERE ENVIRONMENT.ID=" + IDEnvironment.ToString() + 
                                             " GROUP BY ENVIRONMENT.ID,DESCRIPTION_ENVIRONMENT,TYPE_ENVIRONMENT,N_ROOM,BEDS,STATE_CLEANING,STATE_MINIBAR,ENVIRONMENT_CUSTOMERS.STATE, CUSTOMERS_STAFF.STATE_PERSON, [GATEWAYS].DESCRIPTION;";

                reader = sqlServerCommand.ExecuteReader();
                if (reader.HasRows)
                {
                    // Only the first grouped row is read; the query has no ORDER BY, so when
                    // several combinations exist, the row the server returns first sets the icon.
                    reader.Read();
                    // The result is the IconState of an environment object built from that row.
                    BIGEnvironmentExtended Env = new BIGEnvironmentExtended(ref reader);
                    returnValue = Env.IconState;
                }

                reader.Close();
                sqlServerConnection.Close();
            }            
            catch (Exception exc)
            {
                if (this._bigLogger != null) this._bigLogger.Log(99, this.GetType().Name, "WWW_GetEnvironmentIconState, exception: ", exc.Message);
                // Any failure is logged and falls back to UndefinedStatus.
                returnValue = (int)Enum.EnvironmentIconState.UndefinedStatus;
            }
            finally
            {
                if (reader != null)
                {
                    if (!reader.IsClosed) reader.Close();
                }
                if (sqlServerConnection != null)
                    if (sqlServerConnection.State != System.Data.ConnectionState.Closed) sqlServerConnection.Close();
            }

            return returnValue;

        }


    }
}
