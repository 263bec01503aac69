/*
 * Loads customer and staff records from the CUSTOMERS_STAFF table and works out each person's
 * current access state. The search methods each build an SQL WHERE fragment and pass it to the
 * shared GetCustomerStaffByWhereClause helper, which returns a list, a success flag and an
 * exception. Single-record lookups take the first row of that list. When
 * useCryptographyOncustomerStaffData is set, text values are encrypted with RFC2898 before they
 * are compared, because the stored columns then hold encrypted text. The state logic reads the
 * person's cards and reservations through other query methods, and the reservation-code lookups
 * read ENVIRONMENT_CUSTOMERS directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using BIG.Database.Classes;
using BIG.Static;
using Conversion = BIG.Static.Conversion;
using Enum = BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Key passed to Cryptography.EncryptMessage when encrypting search values for the surname,
        /// name, city and email columns; the same key must produce the stored values, or equality
        /// matches fail.
        /// </summary>
        private const string CardProfileSecret = "<card-profile-secret>";

        #region Parallel

        /// <summary>
        /// Uses a connection the caller owns and leaves it open. Rows are mapped concurrently, so
        /// the order of the returned list need not follow the row order of the query result.
        /// </summary>
        public List<BIGCustomerStaffDB> GetCustomerStaffByQueryParallel(ref SqlConnection Connection, string Query, bool SimpleRecord = false)
        {
            List<BIGCustomerStaffDB> CustomersStaffs = new List<BIGCustomerStaffDB>();

            try
            {
                // A null table counts as no data and gives an empty list, not an error.
                DataTable QueryResult = LoadRowsOfQuery(ref Connection, Query);

                if (QueryResult != null)
                {
                    // Each row is mapped on a thread-pool thread; any exception raised by a mapper
                    // ends the loop and reaches the catch below.
                    Parallel.ForEach(QueryResult.AsEnumerable(), drow =>
                    {
                        BIGCustomerStaffDB customerObj;

                        // SimpleRecord chooses the lighter row mapper; both mappers must be safe
                        // to run at the same time on different rows.
                        if (!SimpleRecord)
                        {
                            customerObj = CustomerStaffDataRow(drow);
                        }
                        else
                        {
                            customerObj = SimpleCustomerStaffDataRow(drow);
                        }   

                        // Sync the access on the Shared Resource
                        lock (someListLock)
                        {
                            // List<T> is not thread-safe, so every Add is serialized through the
                            // shared someListLock field.
                            CustomersStaffs.Add(customerObj);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetCustomerStaffByQueryParallel QUERY='{Query}', exception: ", ex.Message);
                }

                // On failure the records added before the error are dropped, so the caller gets an
                // empty list and cannot tell an error from a query with no rows.
                CustomersStaffs.Clear();
            }

            return CustomersStaffs;
        }

        /// <summary>
        /// Same as the overload above, but LoadRowsOfQuery manages its own connection, so the
        /// caller passes only the query text.
        /// </summary>
        public List<BIGCustomerStaffDB> GetCustomerStaffByQueryParallel(string Query, bool SimpleRecord = false)
        {
            List<BIGCustomerStaffDB> CustomersStaffs = new List<BIGCustomerStaffDB>();

            try
            {
                DataTable QueryResult = LoadRowsOfQuery(Query);

                if (QueryResult != null)
                {
                    Parallel.ForEach(QueryResult.AsEnumerable(), drow =>
                    {
                        BIGCustomerStaffDB customerObj;

                        if (!SimpleRecord)
                        {
                            customerObj = CustomerStaffDataRow(drow);
                        }
                        else
                        {
                            customerObj = SimpleCustomerStaffDataRow(drow);
                        }

                        // Sync the access on the Shared Resource
                        lock (someListLock)
                        {
                            CustomersStaffs.Add(customerObj);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetCustomerStaffByQueryParallel QUERY='{Query}', exception: ", ex.Message);
                }

                CustomersStaffs.Clear();
            }

            return CustomersStaffs;
        }

        #endregion
        #region Old load method

        /// <summary>
        /// Reads the rows one by one through a SqlDataReader on the caller's connection. It returns
        /// true only when at least one row was read; both no rows and an error give false.
        /// </summary>
        public bool GetCustomerStaffByQuery(ref SqlConnection Connection, string Query, out List<BIGCustomerStaffDB> CustomersStaffs, bool SimpleRecord = false)
        {
            bool Result = false;
            SqlDataReader SQLReader = null;

            CustomersStaffs = new List<BIGCustomerStaffDB>();

            try
            {
                // Command text is the raw query supplied by the caller; no parameters are added.
                SqlCommand cmd = new SqlCommand
                {
                    Connection = Connection,
                    CommandType = CommandType.Text
                };

                cmd.CommandText = Query;
                CustomersStaffs.Clear();

                SQLReader = cmd.ExecuteReader();

                // HasRows is what separates an empty result (false, empty list) from a filled one
                // (true).
                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        if (!SimpleRecord)
                        {
                            // The reader is passed by ref so the mapper reads the columns of the
                            // current row.
                            CustomersStaffs.Add(CustomerStaffData(ref SQLReader));
                        }
                        else
                        {
                            CustomersStaffs.Add(SimpleCustomerStaffData(ref SQLReader));
                        }
                    }

                    Result = true;
                }
                else
                {
                    Result = false;
                }

                // The reader is closed before the method returns, so the shared connection can run
                // the next command.
                SQLReader.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetCustomerStaffByQuery QUERY='{Query}', exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                // Runs after an exception as well, so a failed read never leaves an open reader on
                // the caller's connection.
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }
            }

            return Result;
        }

        /// <summary>
        /// Opens a new connection from _connectionString just for this call, delegates to the ref
        /// overload, and makes sure the connection is closed.
        /// </summary>
        public bool GetCustomerStaffByQuery(string Query, out List<BIGCustomerStaffDB> CustomersStaffs, bool SimpleRecord = false)
        {
            bool Result = false;
            SqlConnection SQLConnection = new SqlConnection();

            CustomersStaffs = new List<BIGCustomerStaffDB>();
            try
            {
                SQLConnection.ConnectionString = _connectionString;
                SQLConnection.Open();

                // Errors inside the inner call are logged there and come back as false; this catch
                // only sees connection failures.
                Result = GetCustomerStaffByQuery(ref SQLConnection, Query, out CustomersStaffs, SimpleRecord);

                SQLConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetCustomerStaffByQuery QUERY='{Query}', exception: ", ex.Message);
                }
                Result = false;
            }
            finally
            {
                // The close is repeated here because the Close call in the try block is skipped
                // when Open or the query throws.
                if (SQLConnection != null && SQLConnection.State != ConnectionState.Closed)
                {
                    SQLConnection.Close();
                }
            }

            return Result;
        }

        #endregion
        /// <summary>
        /// Matches the given address against both EMAIL_2 and EMAIL_OFFICE. The value is encrypted
        /// with CardProfileSecret whatever useCryptographyOncustomerStaffData holds, so it finds
        /// only rows whose email columns hold the encrypted form.
        /// </summary>
        public bool GetCustomerStaffByGenericEmail(string Email, out List<BIGCustomerStaffDB> ListCustomerStaff)
        {
            var Result = GetCustomerStaffByWhereClause(
				"CUSTOMERS_STAFF.EMAIL_2 = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Email), CardProfileSecret) +
				"' OR CUSTOMERS_STAFF.EMAIL_OFFICE = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Email), CardProfileSecret) + "'"
				,out ListCustomerStaff, out var exception, false);

            return Result;
        }

        /// <summary>
        /// Selects every staff member linked to the environment through ENVIRONMENT_CUSTOMERS; the
        /// integer is written straight into the IN subquery.
        /// </summary>
        public bool GetCustomerStaffByIDEnvironment(int EnvironmentID, out List<BIGCustomerStaffDB> CustomerOfEnvironment, out Exception exception)
        {
            return GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID IN (SELECT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS WHERE ID_ENVIRONMENT=" + EnvironmentID + ")", out CustomerOfEnvironment, out exception, false);
        }

        /// <summary>
        /// Convenience overload that throws away the exception returned by the full lookup.
        /// </summary>
        public bool GetCustomerStaffByID(int CustomerStaffID, out BIGCustomerStaffDB CustomerStaff, bool SimpleRecord = false)
        {
            return GetCustomerStaffByID(CustomerStaffID, out CustomerStaff, out Exception exception, SimpleRecord);
        }

        /// <summary>
        /// Exact match on SURNAME; the search value is encrypted only when the cryptography flag is
        /// set, so the comparison uses the same form as the stored column.
        /// </summary>
        public bool GetCustomerStaffBySurname(string Surname, out List<BIGCustomerStaffDB> ListCustomerStaff, out Exception exception)
        {
            return GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.SURNAME = '" + (useCryptographyOncustomerStaffData ? Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Surname), CardProfileSecret) : Conversion.StrToSQL(Surname)) + "' ", out ListCustomerStaff, out exception, false);
        }

        /// <summary>
        /// Searches by primary key and returns only the first row of the list, or null when the
        /// lookup reports false.
        /// </summary>
        public bool GetCustomerStaffByID(int CustomerStaffID, out BIGCustomerStaffDB CustomerStaff, out Exception exception, bool SimpleRecord = false)
        {
            bool Result;
            List<BIGCustomerStaffDB> ListCustomerStaff;
            exception = null;

            // The integer ID is written straight into the clause, so no quoting or encryption is
            // needed.
            Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID=" + CustomerStaffID, out ListCustomerStaff, out exception, SimpleRecord);

            if (Result)
            {
                CustomerStaff = ListCustomerStaff[0];
            }else
            {
                CustomerStaff = null;
            }

            return Result;
        }

        /// <summary>
        /// Filters by staff type and, when given, by surname. A null Surname throws on Trim before
        /// any query runs.
        /// </summary>
        public bool GetCustomerStaffBySurnameAndType(string Surname, Enum.CustomerStaffTypeID Type, out List<BIGCustomerStaffDB> CustomerStaffs, out Exception exception)
        {
            bool Result = true;
            exception = null;

            CustomerStaffs = new List<BIGCustomerStaffDB>();

            // A surname that is empty or only spaces removes the surname filter, so every record
            // of the type is returned.
            if (Surname.Trim().Length > 0)
            {
                if (useCryptographyOncustomerStaffData)
                {
                    // Encrypted mode can only test equality against the stored encrypted value, so
                    // it finds whole surnames only.
                    Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type) + " AND CUSTOMERS_STAFF.SURNAME = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Surname), CardProfileSecret) + "'", out CustomerStaffs, out exception, false);
                }
                else
                {
                    // Plain mode wraps the value in % wildcards, so for example "ros" also matches
                    // "Rossi".
                    Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type) + " AND CUSTOMERS_STAFF.SURNAME like '%" + Conversion.StrToSQL(Surname) + "%'", out CustomerStaffs, out exception, false);
                }
            }
            else
            {
                Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type), out CustomerStaffs, out exception, false);
            }

            return Result;
        }

        /// <summary>
        /// Convenience overload that throws away the exception.
        /// </summary>
        public bool GetCustomerStaffBySurnameNameAndType(string Surname, string Name, Enum.CustomerStaffTypeID Type, out List<BIGCustomerStaffDB> CustomerStaffs)
        {
            return GetCustomerStaffBySurnameNameAndType(Surname, Name, Type, out CustomerStaffs, out Exception exception);
        }

        /// <summary>
        /// Same pattern as the surname-and-type search, with NAME added to the filter. Name is only
        /// used when Surname is not blank.
        /// </summary>
        public bool GetCustomerStaffBySurnameNameAndType(string Surname, string Name, Enum.CustomerStaffTypeID Type, out List<BIGCustomerStaffDB> CustomerStaffs, out Exception exception)
        {
            bool Result = true;
            exception = null;

            CustomerStaffs = new List<BIGCustomerStaffDB>();

            if (Surname.Trim().Length > 0)
            {
                if (useCryptographyOncustomerStaffData)
                {
                    // Both surname and name must equal their encrypted forms exactly.
                    Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type) + " AND CUSTOMERS_STAFF.SURNAME = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Surname), CardProfileSecret) + "' AND CUSTOMERS_STAFF.NAME = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Name), CardProfileSecret) + "'", out CustomerStaffs, out exception, false);
                }
                else
                {
                    // Substring match on both fields, for example Surname "ver" with Name "an"
                    // matches "Verdi Anna".
                    Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type) + " AND CUSTOMERS_STAFF.SURNAME like '%" + Conversion.StrToSQL(Surname) + "%' AND CUSTOMERS_STAFF.NAME like '%" + Conversion.StrToSQL(Name) + "%'", out CustomerStaffs, out exception, false);
                }
            }
            else
            {
                // A blank surname also drops the name filter, so the result is every record of the
                // type.
                Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type), out CustomerStaffs, out exception, false);
            }

            return Result;
        }

        /// <summary>
        /// Unlike the other searches, this one encrypts with the Secret supplied by the caller
        /// rather than CardProfileSecret. The exception from the helper is not passed back.
        /// </summary>
        public bool GetCustomerStaffBySurnameNameAndBirthDate(string Surname, string Name, DateTime BirthDate, string Secret, out List<BIGCustomerStaffDB> CustomerStaffs)
        {
            bool Result = true;
            Exception exception = null;

            CustomerStaffs = new List<BIGCustomerStaffDB>();
            // The converter's output is written into the SQL as is; when it yields the literal
            // text NULL, the date filter is left out.
            string Birthdate = Conversion.DateTimeToSQL(BirthDate);
            string BirthdateStr = "";
            if (Birthdate != "NULL")
            {
                BirthdateStr = " AND CUSTOMERS_STAFF.DATE_OF_BIRTH = " + Birthdate;
            }

            // When Surname is blank no query runs: Result stays true and the list stays empty.
            if (Surname.Trim().Length > 0)
            {
                if (useCryptographyOncustomerStaffData)
                {
                    Result = GetCustomerStaffByWhereClause(" CUSTOMERS_STAFF.SURNAME = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Surname), Secret) + "' AND  CUSTOMERS_STAFF.NAME = '" + Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Name), Secret) + "' " + BirthdateStr, out CustomerStaffs, out exception, false);
                }
                else
                {
                    Result = GetCustomerStaffByWhereClause(" CUSTOMERS_STAFF.SURNAME like '%" + Conversion.StrToSQL(Surname) + "%' and  CUSTOMERS_STAFF.NAME like '%" + Conversion.StrToSQL(Name) + "%' " + BirthdateStr, out CustomerStaffs, out exception, false);
                }
            }

            return Result;
        }

        /// <summary>
        /// All records of one staff type; SimpleRecord is passed through to choose the lighter
        /// mapping.
        /// </summary>
        public bool GetCustomerStaffByType(Enum.CustomerStaffTypeID Type, out List<BIGCustomerStaffDB> CustomerStaffs, bool SimpleRecord = false)
        {
            CustomerStaffs = new List<BIGCustomerStaffDB>();
            Exception exception = null;
            return GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.ID_TYPE=" + ((int)Type), out CustomerStaffs, out exception, SimpleRecord);
        }

        /// <summary>
        /// Convenience overload that throws away the exception.
        /// </summary>
        public bool GetCustomerStaffByNameAndCity(string Surname, string FirstName, string City, out BIGCustomerStaffDB CustomerStaff)
        {
            return GetCustomerStaffByNameAndCity(Surname, FirstName, City, out CustomerStaff, out Exception exception);
        }

        /// <summary>
        /// Requires an exact match on surname, first name and city, each encrypted when the flag is
        /// set, and returns the first matching record.
        /// </summary>
        public bool GetCustomerStaffByNameAndCity(string Surname, string FirstName, string City, out BIGCustomerStaffDB CustomerStaff, out Exception exception)
        {
            bool Result;
            exception = null;
            List<BIGCustomerStaffDB> ListCustomerStaff;

            Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.SURNAME='" + (useCryptographyOncustomerStaffData ? Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(Surname), CardProfileSecret) : Conversion.StrToSQL(Surname))
                + "' AND CUSTOMERS_STAFF.NAME='" + (useCryptographyOncustomerStaffData ? Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(FirstName), CardProfileSecret) : Conversion.StrToSQL(FirstName))
                + "' AND CUSTOMERS_STAFF.CITY='" + (useCryptographyOncustomerStaffData ? Cryptography.EncryptMessage(Enum.CryptographyAlgorithm.RFC2898, Conversion.StrToSQL(City), CardProfileSecret) : Conversion.StrToSQL(City)) + "'", out ListCustomerStaff, out exception, false);

            if (Result)
            {
                // If several people share the same name and city, only the first row returned is
                // used.
                CustomerStaff = ListCustomerStaff[0];
            }
            else
            {
                CustomerStaff = null;
            }

            return Result;
        }

        /// <summary>
        /// Returns staff who own any of the cards in a comma-separated ID list such as "12, 15",
        /// which becomes CARDS.ID IN(12, 15).
        /// </summary>
        public bool GetCustomerStaffByCardsID(string ListCardID, out List<BIGCustomerStaffDB> CustomerStaff)
        {
            bool Result = false;
            CustomerStaff = null;

            // Any character other than digits, commas and spaces makes the method return false,
            // leaving CustomerStaff null, before any query is built.
            if (ListCardID != null && !ListCardID.All(ch => char.IsDigit(ch) || ch == ',' || ch == ' '))
            {
                return false;
            }

            // An empty list gives false without a query, because IN() with nothing inside is not
            // valid SQL.
            if (ListCardID != "")
            {
                // This helper also loads last-access data; no exception is returned from this
                // path.
                Result = GetCustomerStaffWithLastAccessByWhereClause(" CUSTOMERS_STAFF.ID IN (SELECT ID_CUSTOMER FROM CARDS WHERE CARDS.ID IN(" + ListCardID + "))", out CustomerStaff, false);
            }

            return Result;
        }

        /// <summary>
        /// Convenience overload that throws away the exception.
        /// </summary>
        public bool GetCustomerStaffByCustomerCode(string CustomerCode, out BIGCustomerStaffDB CustomerStaff)
        {
            return GetCustomerStaffByCustomerCode(CustomerCode, out CustomerStaff, out Exception exception);
        }

        /// <summary>
        /// Finds the single record with a given customer code; the value is escaped with StrToSQL
        /// but never encrypted.
        /// </summary>
        public bool GetCustomerStaffByCustomerCode(string CustomerCode, out BIGCustomerStaffDB CustomerStaff, out Exception exception)
        {
            bool Result;
            exception = null;
            List<BIGCustomerStaffDB> ListCustomerStaff;

            // The CUSTOMER_CODE!='' condition keeps an empty code from matching every record that
            // has no code.
            Result = GetCustomerStaffByWhereClause("CUSTOMERS_STAFF.CUSTOMER_CODE='" + Conversion.StrToSQL(CustomerCode) + "' AND CUSTOMERS_STAFF.CUSTOMER_CODE!=''", out ListCustomerStaff, out exception, false);

            if (Result)
            {
                CustomerStaff = ListCustomerStaff[0];
            }
            else
            {
                CustomerStaff = null;
            }

            return Result;
        }

        /// <summary>
        /// Loads the record by ID, then works out its state. CurrentCustomerStaffState stays
        /// NOTREADY whenever the load or the state calculation fails.
        /// </summary>
        public bool GetCurrentCustomerStaffState(int CustomerStaffID, bool IsHotelVersion, out Enum.CustomerStaffState CurrentCustomerStaffState, out Exception exception)
        {
            bool Result = false;
            BIGCustomerStaffDB CustomerStaff;

            exception = null;
            CurrentCustomerStaffState = Enum.CustomerStaffState.NOTREADY;

            exception = null;

            // The exception from the ID lookup is the one returned to the caller.
            if (GetCustomerStaffByID(CustomerStaffID, out CustomerStaff, out exception))
            {
                if (GetCurrentCustomerStaffState(ref CustomerStaff, IsHotelVersion))
                {
                    CurrentCustomerStaffState = CustomerStaff.State;
                    Result = true;
                }
            }

            return Result;
        }

        /// <summary>
        /// Works out the state of the given record from its reservations and cards, and writes it
        /// to CurrentCustomer.State. The object is changed in place. The method returns false only
        /// for a null record.
        /// </summary>
        public bool GetCurrentCustomerStaffState(ref BIGCustomerStaffDB CurrentCustomer, bool IsHotelVersion)
        {
            bool Result = false;
            Result = false;

            if (CurrentCustomer != null)
            {
                // The previous state is saved before it is reset, because the checked-in branch
                // needs to know whether it was OUTSIDEVALIDATED.
                Enum.CustomerStaffState OldState = CurrentCustomer.State;

                // NOTREADY is the fallback state for any path below that sets nothing else.
                CurrentCustomer.State = Enum.CustomerStaffState.NOTREADY;

                // Only customers (IDType 1) in hotel mode are checked against reservations first;
                // everyone else is judged by cards alone.
                if ((CurrentCustomer.IDType == 1) & IsHotelVersion) //Customer
                {
                    // A checked-in reservation makes the customer count as outside, whatever their
                    // cards are.
                    if (CustomerHaveReservationByState(CurrentCustomer.ID, Enum.ReservationState.CHECKEDIN))
                    {
                        // An earlier OUTSIDEVALIDATED is kept; any other earlier state becomes
                        // OUTSIDENOTVALIDATED.
                        if (OldState != Enum.CustomerStaffState.OUTSIDEVALIDATED)
                        {
                            CurrentCustomer.State = Enum.CustomerStaffState.OUTSIDENOTVALIDATED;
                        }
                        else
                        {
                            CurrentCustomer.State = Enum.CustomerStaffState.OUTSIDEVALIDATED;
                        }
                    }
                    else
                    {
                        List<BIGCardDB> CardsFromCustomer = new List<BIGCardDB>();
                        // The out list replaces the empty list made just before; the null check
                        // below covers a failed card query.
                        GetCardsByIDCustomerStaff(CurrentCustomer.ID, out CardsFromCustomer);

                        if ((CardsFromCustomer != null) && (CardsFromCustomer.Count > 0))
                        {
                            // CardsAreCanceled starts true and turns false when any card is
                            // RECYCLED or NOTDEFINED; CardsAreWritten turns true when any card is
                            // both valid and BusWritten.
                            bool CardsAreCanceled = true;
                            bool CardsAreWritten = false;

                            for (int i = 0; i < CardsFromCustomer.Count; i++)
                            {
                                if (CardsFromCustomer[i].IsValid && CardsFromCustomer[i].BusWritten)
                                {
                                    CardsAreWritten = true;
                                }
                                if (CardsFromCustomer[i].State == Enum.CardState.RECYCLED || CardsFromCustomer[i].State == Enum.CardState.NOTDEFINED)
                                {
                                    CardsAreCanceled = false;
                                }
                            }

                            // Cancellation is tested before writing. For example, cards {RECYCLED,
                            // valid+written} give not-canceled and written, so the result is
                            // HAVECARD; a single card in any other state gives OUTSIDEVALIDATED.
                            if (CardsAreCanceled)
                            {
                                CurrentCustomer.State = Enum.CustomerStaffState.OUTSIDEVALIDATED;
                            }
                            else
                            {
                                if (CardsAreWritten)
                                {
                                    CurrentCustomer.State = Enum.CustomerStaffState.HAVECARD;
                                }
                                else
                                {
                                    // When there are cards but none is written, a pending
                                    // reservation means NOSHOW.
                                    if (CustomerHaveReservationByState(CurrentCustomer.ID, Enum.ReservationState.PENDING))
                                    {
                                        CurrentCustomer.State = Enum.CustomerStaffState.NOSHOW;
                                    }
                                    else
                                    {
                                        CurrentCustomer.State = Enum.CustomerStaffState.NOTREADY;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // A customer with no cards at all is NOSHOW if a reservation is
                            // pending, and NOTREADY otherwise.
                            if (CustomerHaveReservationByState(CurrentCustomer.ID, Enum.ReservationState.PENDING))
                            {
                                CurrentCustomer.State = Enum.CustomerStaffState.NOSHOW;
                            }
                            else
                            {
                                CurrentCustomer.State = Enum.CustomerStaffState.NOTREADY;
                            }

                        }

                    }
                }
                else
                {
                    // Staff and non-hotel customers follow the same card rules, but reservations
                    // are never checked.
                    List<BIGCardDB> CardsFromCustomer = new List<BIGCardDB>();
                    GetCardsByIDCustomerStaff(CurrentCustomer.ID, out CardsFromCustomer);
                    if ((CardsFromCustomer != null) && (CardsFromCustomer.Count > 0))
                    {
                        bool CardsAreCanceled = true;
                        bool CardsAreWritten = false;

                        for (int i = 0; i < CardsFromCustomer.Count; i++)
                        {
                            if (CardsFromCustomer[i].IsValid && CardsFromCustomer[i].BusWritten)
                            {
                                CardsAreWritten = true;
                            }
                            if (CardsFromCustomer[i].State == Enum.CardState.RECYCLED || CardsFromCustomer[i].State == Enum.CardState.NOTDEFINED)
                            {
                                CardsAreCanceled = false;
                            }
                        }

                        if (CardsAreCanceled)
                        {
                            CurrentCustomer.State = Enum.CustomerStaffState.OUTSIDEVALIDATED;
                        }
                        else
                        {
                            if (CardsAreWritten)
                            {
                                // Only non-hotel customers can reach this branch with IDType 1,
                                // and they get HAVECARD; every other type with a written card gets
                                // ACCESSGRANTED.
                                if (CurrentCustomer.IDType == 1 && !IsHotelVersion)
                                {
                                    CurrentCustomer.State = Enum.CustomerStaffState.HAVECARD;
                                }
                                else
                                {
                                    CurrentCustomer.State = Enum.CustomerStaffState.ACCESSGRANTED;
                                }
                            }
                            else
                            {
                                CurrentCustomer.State = Enum.CustomerStaffState.NOTREADY;
                            }
                        }
                    }
                    else
                    {
                        // No cards, or a card query that returned null, leaves the record
                        // NOTREADY.
                        CurrentCustomer.State = Enum.CustomerStaffState.NOTREADY;
                    }
                }

                // True means a state was computed, not that access is allowed; callers read
                // CurrentCustomer.State.
                Result = true;
            }
            else
            {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Returns the distinct customer IDs that hold the reservation code on a pending or
        /// checked-in reservation. Each call opens and closes its own connection.
        /// </summary>
        public List<Int32> GetIDsCustomerStaffByReservationCode(string ReservationCode)
        {
            List<Int32> CustomersIDList = new List<Int32>();
            SqlConnection SQLConnection = new SqlConnection();
            SqlCommand cmd;
            SqlDataReader SQLReader = null;

            try
            {
                cmd = new SqlCommand();

                SQLConnection.ConnectionString = _connectionString;

                cmd.Connection = SQLConnection;
                cmd.CommandType = CommandType.Text;

                SQLConnection.Open();
                // The STATE list is built from the same string conversion used for the stored
                // values, so only PENDING and CHECKEDIN rows qualify.
                cmd.CommandText = "SELECT DISTINCT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS WHERE RESERVATION_CODE=@ReservationCode AND RESERVATION_CODE!='' AND STATE IN ('" + EnumToString.ReservationStateAsString(Enum.ReservationState.PENDING) + "', '" + EnumToString.ReservationStateAsString(Enum.ReservationState.CHECKEDIN) + "')";
                // A null code is sent as an empty string, and RESERVATION_CODE!='' then stops it
                // from matching rows that have no code.
                cmd.Parameters.AddWithValue("@ReservationCode", ReservationCode ?? "");

                SQLReader = cmd.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        // NULL IDs are skipped, so the list holds only real customer IDs.
                        if (!DBNull.Value.Equals(SQLReader["ID_CUSTOMER"]))
                        {
                            CustomersIDList.Add(Convert.ToInt32(SQLReader["ID_CUSTOMER"]));
                        }
                    }
                }

                SQLReader.Close();
                SQLConnection.Close();
            }
            catch (Exception ex)
            {
                // Errors are logged only. The IDs read before the failure are still returned, so a
                // partial list and a complete one look the same.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetIDsCustomerStaffByReservationCode ReservationCode='{ReservationCode}', exception: ", ex.Message);
                }
            }
            finally
            {
                // Runs after an exception too, so neither the reader nor the connection stays
                // open.
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }

                if (SQLConnection != null && (SQLConnection.State != ConnectionState.Closed))
                {
                    SQLConnection.Close();
                }
            }

            return CustomersIDList;
        }

        /// <summary>
        /// Same as the lookup above, but without the reservation-state filter, so customers on
        /// reservations in any state are included.
        /// </summary>
        public List<Int32> GetIDsCustomerStaffByReservationCodeEveryState(string ReservationCode)
        {
            List<Int32> CustomersIDList = new List<Int32>();
            SqlConnection SQLConnection = new SqlConnection();
            SqlDataReader SQLReader = null;

            try
            {
                SqlCommand cmd = new SqlCommand
                {
                    Connection = SQLConnection,
                    CommandType = CommandType.Text
                };

                SQLConnection.ConnectionString = _connectionString;

                SQLConnection.Open();
                // DISTINCT lists a customer once even when several rows in ENVIRONMENT_CUSTOMERS
                // share the code.
                cmd.CommandText = "SELECT DISTINCT ID_CUSTOMER FROM ENVIRONMENT_CUSTOMERS WHERE RESERVATION_CODE=@ReservationCode AND RESERVATION_CODE!='' ";
                cmd.Parameters.AddWithValue("@ReservationCode", ReservationCode ?? "");

                SQLReader = cmd.ExecuteReader();

                if (SQLReader.HasRows)
                {
                    while (SQLReader.Read())
                    {
                        if (!DBNull.Value.Equals(SQLReader["ID_CUSTOMER"]))
                        {
                            CustomersIDList.Add(Convert.ToInt32(SQLReader["ID_CUSTOMER"]));
                        }
                    }
                }

                SQLReader.Close();
                SQLConnection.Close();
            }
            catch (Exception ex)
            {
                // On failure the exception is logged and the IDs read so far are returned.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, $"GetIDsCustomerStaffByReservationCode ReservationCode='{ReservationCode}', exception: ", ex.Message);
                }
            }
            finally
            {
                if (SQLReader != null && !SQLReader.IsClosed)
                {
                    SQLReader.Close();
                }

                if (SQLConnection != null && SQLConnection.State != ConnectionState.Closed)
                {
                    SQLConnection.Close();
                }
            }

            return CustomersIDList;
        }
    }
}
