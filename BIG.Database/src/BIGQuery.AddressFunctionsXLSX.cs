/*
 * Data-access and workflow methods for one part of the shared query class. The list and lookup
 * methods each open their own SqlConnection from _connectionString and run a text query. They map
 * each row through a helper that takes the reader by ref, close the reader and connection in
 * finally, and return false when nothing was found or an exception was caught. GenerateCustomXLSX
 * combines two of these lookups with per-day queries on LOG_DATA_PROCESSED to fill an XLSX
 * template saved to disk. The messaging methods turn each receiver into a write request, sent to
 * the server object and to the OnAddressRequestToWrite event. The remaining methods rename tree
 * nodes, delete addresses under a node and create an address with its device, environment and
 * tree-node links.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BIG.Database.Classes;
using BIGServer3;
using BIG.Static;
using System.IO;
using System.Linq;
using System.Security.Principal;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region methods


        //ADDRESS_FORWARD
        public bool LoadAddressesForwardByWhere(string Where, out List<BIGAddressesForwardDB> AddressesForwardList, out Exception resultEx)
        {
            // Starts as true and is cleared only when no rows come back or an exception is caught.
            // An empty result and a failure both give false; only resultEx tells them apart.
            bool functionReturnValue = true;
            // Created before the try, so the caller always gets a non-null list, even on failure.
            AddressesForwardList = new List<BIGAddressesForwardDB>();

            SqlConnection con = new SqlConnection();
            SqlDataReader dr = null;

            resultEx = null;
            try
            {
                AddressesForwardList.Clear();
                con.ConnectionString = _connectionString;

                SqlCommand c = new SqlCommand() {
                    Connection = con,
                    CommandType = CommandType.Text
                };
                con.Open();
                // The RIGHT JOIN keeps every ADDRESSES_FORWARD row even when its source address
                // has no ADDRESSES row. The LEFT JOINs add the source and destination tree-node
                // full names and the logic description, which come back NULL when no match exists.
                string strQuery = "SELECT ADDRESSES_FORWARD.*, TREENODES_SOURCE.[FULL_NAME] as NAME_SOURCE_ADDRESS, TREENODES_DESTINATION.[FULL_NAME] as NAME_DESTINATION_ADDRESS, BIGLOGICS.[DESCRIPTION] as LOGIC_DESCRITPION  " +
                                    "FROM [ADDRESSES] ADDRESSES_SOURCE RIGHT JOIN [ADDRESSES_FORWARD] ON ADDRESSES_SOURCE.[ADDRESS] = ADDRESSES_FORWARD.[SOURCE_ADDRESS] " +
                                    "LEFT JOIN [TREENODES] TREENODES_SOURCE ON ADDRESSES_SOURCE.[ID] = TREENODES_SOURCE.[ID_ADDRESS] " +
                                    "LEFT JOIN [BIGLOGICS] ON ADDRESSES_FORWARD.[ID_LOGIC] = BIGLOGICS.[ID] " +
                                    "LEFT JOIN [ADDRESSES] ADDRESSES_DESTINATION ON ADDRESSES_FORWARD.[DESTINATION_ADDRESS] = ADDRESSES_DESTINATION.[ADDRESS] " +
                                    "LEFT JOIN [TREENODES] TREENODES_DESTINATION ON ADDRESSES_DESTINATION.[ID] = TREENODES_DESTINATION.[ID_ADDRESS]";

                // The filter text is appended raw after the joins. Column names in it should be
                // qualified, for example ADDRESSES_FORWARD.[ID_LOGIC] = 3, because ADDRESSES
                // (joined twice) and BIGLOGICS all have an [ID]. A null Where is not treated as
                // empty: it appends a bare WHERE, the query fails and the catch returns false.
                if (Where != "") {
                    strQuery += " WHERE " + Where;
                }

                c.CommandText = strQuery;
                dr = c.ExecuteReader();

                // HasRows is false for an empty result, which returns false with an empty list and
                // a null resultEx.
                if (dr.HasRows) {
                    while (dr.Read()) {
                        // The mapper reads the reader's current row, so it must run once per
                        // successful Read.
                        AddressesForwardList.Add(AddressesForwardData(ref dr));
                    }
                } else {
                    functionReturnValue = false;
                }
                dr.Close();
                con.Close();
            } catch (Exception ex)
            {
                // Rows read before the failure stay in the list; only the return value and
                // resultEx mark the call as failed.
                functionReturnValue = false;
                resultEx = ex;
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "LoadAddressesForwardByWhere", ex.Message);
                }
            } finally
            {
                // The reader is closed before its connection. Both checks make the finally a no-op
                // when the success path already closed them.
                if ((dr != null)) {
                    if ((!dr.IsClosed))
                        dr.Close();
                }
                if ((con != null)) {
                    if ((con.State != ConnectionState.Closed))
                        con.Close();
                }
            }
            return functionReturnValue;
        }

        //ADDRESS_FUNCTION_CATEGORY
        public bool GetAddressFunctionCategory(out List<BIGAddressFunctionCategoryDB> AddressFunctionCategories)
        {
            // True only when at least one category row was read.
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            AddressFunctionCategories = new List<BIGAddressFunctionCategoryDB>();

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;
                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                // Reads the whole table with no ORDER BY, so the list follows whatever order the
                // server returns.
                oCmd.CommandText = "SELECT * FROM ADDRESS_FUNCTION_CATEGORY";

                rdr = oCmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        BIGAddressFunctionCategoryDB category = AddressFunctionCategoryData(ref rdr);
                        AddressFunctionCategories.Add(category);
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressFunctionCategory, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the next column number for a function: the highest [COLUMN] in the category plus
        /// one. For example, category 4 with columns 3 and 7 gives 8. When the category has none,
        /// the whole table's highest plus one is used: an empty category 4 and a table maximum of
        /// 12 give 13.
        /// </summary>
        public int GetNewAddressFunctionColumn(int IDCategory)
        {
            // ISNULL turns an empty category into 0; the interpolated {0} is simply the literal 0.
            // The category ID is interpolated into the SQL text.
            int maxColumnCategory = ExecuteScalarRequest($"SELECT ISNULL(MAX([COLUMN]),{0}) FROM [ADDRESS_FUNCTION] WHERE ID_CATEGORY={IDCategory}");

            // A category whose real maximum column is 0 also takes this branch, just like an empty
            // one. Two categories can therefore receive the same next column number: if both have
            // maximum 5, both get 6.
            if (maxColumnCategory == 0)
            {
                //no columns for this category. Get maximum from the other categories
                maxColumnCategory = ExecuteScalarRequest("SELECT MAX([COLUMN]) FROM [ADDRESS_FUNCTION]");
            }

            // Example: a category maximum of 7 returns 8.
            return maxColumnCategory + 1;
        }

        //ADDRESS_FUNCTION
        public bool GetAddressFunctionByID(int ID, out BIGAddressFunctionDB AddressFunction)
        {
            // False when no row matches or an exception is caught; AddressFunction then stays
            // null.
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            AddressFunction = null;

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;

                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                oCmd.CommandText = "SELECT * FROM ADDRESS_FUNCTION";
                // An ID of 0 or less drops the filter and reads the whole table.
                if (ID > 0)
                {
                    oCmd.CommandText += " WHERE id = " + ID.ToString();
                }

                rdr = oCmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // Each Read overwrites the result, so an unfiltered read returns the last
                        // row the server sends. An ID filter normally yields a single row.
                        AddressFunction = AddressFunctionData(ref rdr);
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressFunction, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }

        public bool GetAddressFunction(int IDCategory, out List<BIGAddressFunctionDB> AddressFunction)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            AddressFunction = new List<BIGAddressFunctionDB>();

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;

                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                oCmd.CommandText = "SELECT * FROM ADDRESS_FUNCTION";
                // An IDCategory of 0 or less returns the functions of every category.
                if (IDCategory > 0)
                {
                    oCmd.CommandText += " WHERE ID_CATEGORY = " + IDCategory.ToString();
                }

                rdr = oCmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        BIGAddressFunctionDB data = AddressFunctionData(ref rdr);
                        AddressFunction.Add(data);
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressFunction, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }

        public bool GetAddressFunctionByColumn(int Column, out BIGAddressFunctionDB AddressFunction)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            AddressFunction = null;

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;

                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                oCmd.CommandText = "SELECT * FROM ADDRESS_FUNCTION";
                // A Column of 0 or less reads the whole table. If several categories share a
                // column number, the last row read wins.
                if (Column > 0)
                {
                    oCmd.CommandText += " WHERE [COLUMN] = " + Column.ToString();
                }

                rdr = oCmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        // Overwritten on each row, as in GetAddressFunctionByID.
                        AddressFunction = AddressFunctionData(ref rdr);
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetAddressFunction, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }

        #region customs xlsx

        /// <summary>
        /// Runs the caller's complete SQL text. Its result columns must be the ones CustomsXlsxData
        /// reads from CUSTOMS_XLSX.
        /// </summary>
        public bool GetCustomXLSXByQuery(string Query, out List<BIGCustomsXLSXDB> CustomXLS)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            CustomXLS = new List<BIGCustomsXLSXDB>();

            try
            {
                CustomXLS.Clear();

                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;
                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                oCmd.CommandText = Query;
                rdr = oCmd.ExecuteReader();

                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        CustomXLS.Add(CustomsXlsxData(ref rdr));
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetCustomXLSXByQuery, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }

            return bRet;
        }

        /// <summary>
        /// Builds a CUSTOMS_XLSX query for GetCustomXLSXByQuery. An empty Where returns all rows
        /// unordered. Otherwise the result is ordered by NAME unless the caller supplies an
        /// ordering.
        /// </summary>
        public bool GetCustomXLSXByWhere(string Where, out List<BIGCustomsXLSXDB> CustomXLS)
        {
            string Query = "SELECT * FROM CUSTOMS_XLSX ";

            // A null Where passes this test and throws at Contains below, which is outside any try
            // block.
            if (Where != "")
            {
                // The test is case-sensitive, so only the lowercase "order by" counts as a
                // caller-supplied ordering. In that case the text is appended as given, for
                // example "ACTIVE=1 order by ID".
                if (Where.Contains("order by"))
                {
                    Query += " WHERE " + Where;
                }
                else
                {
                    Query += " WHERE " + Where + " ORDER BY " + "NAME";
                }
            }
            return GetCustomXLSXByQuery(Query, out CustomXLS);
        }
        

        public bool GetCustomXLSXByID(int CustomXLSXID, out BIGCustomsXLSXDB CustomXLS)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            CustomXLS = null;

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;
                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                // When no row has this ID, CustomXLS stays null and the method returns false.
                oCmd.CommandText = "SELECT * FROM CUSTOMS_XLSX WHERE ID=" + CustomXLSXID.ToString();
                rdr = oCmd.ExecuteReader();
                if(rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        CustomXLS = CustomsXlsxData(ref rdr);
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetCustomXLSXByID, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }
        public bool GetCustomXLSXCellByCustomXLSXID(int CustomXLSXID, out List<BIGCustomXLSXCellDB> Cells)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            Cells = new List<BIGCustomXLSXCellDB>();

            try
            {
                SqlCommand oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;
                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                // The cells come back in server order without ORDER BY. GenerateCustomXLSX
                // processes them in this same order, so a later cell can overwrite a worksheet
                // cell written by an earlier one.
                oCmd.CommandText = "SELECT * FROM CUSTOMS_XLSX_CELL WHERE ID_CustomsXLSX=" + CustomXLSXID.ToString();
                rdr = oCmd.ExecuteReader();

                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        Cells.Add(CustomXLSXCellData(ref rdr));
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }

                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "GetCustomXLSXCellByCustomXLSXID, exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }

            return bRet;
        }

        #region MyRegion

        /// <summary>
        /// Writes the template stored for ID to DestintionFullFileName, then fills its first
        /// worksheet for the days FromDay..ToDay of Month/Year. The data comes from
        /// LOG_DATA_PROCESSED, following each configured cell.
        /// </summary>
        public bool GenerateCustomXSLX(int ID, int Year, int Month, int FromDay, int ToDay, string DestintionFullFileName, out string ExceptionMessage)
        {
            // Starts true and is cleared only in the catch. Having no cell rows, or a workbook
            // without a worksheet, still returns true with the unfilled template on disk. A
            // missing template row makes fileContent null, so WriteAllBytes throws and the method
            // returns false.
            bool bRet = true;
            ExceptionMessage = "";

            SqlConnection oCon = new SqlConnection();
            SqlCommand oCmd;
            SqlDataReader rdr = null;
            SqlDataReader rdrDays;

            try
            {
                oCmd = new SqlCommand();
                oCon.ConnectionString = _connectionString;
                oCmd.Connection = oCon;
                oCmd.CommandType = CommandType.Text;
                oCon.Open();
                oCmd.CommandText = "SELECT FileContent FROM CUSTOMS_XLSX WHERE ID=" + ID.ToString();
                byte[] fileContent = (byte[])oCmd.ExecuteScalar();
                // The connection is closed here and reopened inside the worksheet block, where
                // oCmd is reused for the per-cell queries.
                oCon.Close();

                //Write file on disk
                File.WriteAllBytes(DestintionFullFileName, fileContent);

                List<BIGCustomXLSXCellDB> cells;

                // GetCustomXLSXCellByCustomXLSXID opens its own connection and returns false when
                // no cell rows exist, which skips filling.
                if (new FileInfo(DestintionFullFileName).Exists && GetCustomXLSXCellByCustomXLSXID(ID, out cells))
                {
                    // The document is opened for editing, and the using block disposes it. Changes
                    // therefore persist into the file written above.
                    DocumentFormat.OpenXml.Packaging.SpreadsheetDocument document = DocumentFormat.OpenXml.Packaging.SpreadsheetDocument.Open(DestintionFullFileName, true);
                    using (document)
                    {
   
                        // Only the first worksheet is filled; a null result writes nothing.
                        DocumentFormat.OpenXml.Packaging.WorksheetPart worksheet = OpenXML.GetFirstWorksheet(document);
                        if (worksheet != null)
                        {
                            oCon.Open();
                            // Each cell row runs three independent steps against its Column: the
                            // row before the period, the day rows, and the filler rows after the
                            // month's last day.
                            for (int i = 0; i < cells.Count; i++)
                            {
                                // Example: FromDay 1 with CompilePreviousPeriodRowFrom1 set fills
                                // PreviousPeriodRow. FromDay 10 fills it only when
                                // CompileAlwaysPreviousPeriodRow is set.
                                if (cells[i].CompileAlwaysPreviousPeriodRow || (FromDay == 1 && cells[i].CompilePreviousPeriodRowFrom1))
                                {
                                    //compila la riga appena prima del primo giorno del mese
                                    DateTime Limit = new DateTime(Year, Month, 1, 0, 0, 0);

                                    // Without a data process, a query that returns no rows makes
                                    // ExecuteScalar yield null, so the fill text below is used.
                                    if (cells[i].IDDataProcess > 0)
                                    {
                                        //select the last value before the "1° day" of the month
                                        oCmd.CommandText = "SELECT TOP 1 [Value] FROM LOG_DATA_PROCESSED WHERE ID_DataProcess=" + cells[i].IDDataProcess +
                                                            " AND [StartProcess]<" + Conversion.DateTimeToSQL(Limit)
                                                            + " ORDER BY [EndProcess] DESC";
                                    }
                                    else
                                    {
                                        oCmd.CommandText = "SELECT NULL WHERE 1=0";
                                    }

                                    // Null means no row was found. A row whose [Value] is NULL
                                    // returns DBNull instead, whose ToString is empty, so that
                                    // cell is left untouched.
                                    object Value = oCmd.ExecuteScalar();

                                    string valueD = "";
                                    if (!(Value == null))
                                    {
                                        valueD = Value.ToString();
                                    }
                                    else
                                    {
                                        valueD = cells[i].FillMissingDaysValueCellText;
                                    }

                                    // An empty value, from the data or from an empty fill text,
                                    // leaves the template cell as it was.
                                    if ((valueD != ""))
                                    {
                                        OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].PreviousPeriodRow, valueD);
                                    }
                                }

                                // Example: for February 2024, DaysInMonth is 29, so a run with
                                // ToDay 28 writes nothing for this cell.
                                if (cells[i].CompileOnlyLastMonthDay)
                                {
                                    // viene compilato solo l'ultimo giorno del mese
                                    // determina se è l'ultimo giorno del mese
                                    int lastDayOfTheMonth = DateTime.DaysInMonth(Year, Month);
                                    // The window runs from one minute before midnight at the start
                                    // of the last day to 23:59:59 on that day. Quotes in the fill
                                    // text are doubled for the SQL literal, and a null fill text
                                    // becomes ''.
                                    if (ToDay == lastDayOfTheMonth)
                                    {
                                        //select the data registered for the last day of the month
                                        oCmd.CommandText =
                                            "SELECT ISNULL([Value],'" + cells[i].FillMissingDaysValueCellText?.Replace("'", "''") + "') AS DayValue " +
                                                "FROM LOG_DATA_PROCESSED WHERE ID_DataProcess=" + cells[i].IDDataProcess.ToString() +
                                                    " AND [StartProcess]>" + Conversion.DateTimeToSQL(new DateTime(Year, Month, lastDayOfTheMonth, 0, 0, 0).AddMinutes(-1)) +
                                                        " AND [StartProcess]<" + Conversion.DateTimeToSQL(new DateTime(Year, Month, lastDayOfTheMonth, 23, 59, 59)) + " ORDER BY [EndProcess]";

                                        // This reader shares oCmd's connection and must be closed
                                        // before the next cell's query runs on it.
                                        rdrDays = oCmd.ExecuteReader();
                                        if (rdrDays.HasRows)
                                        {
                                            // Only the first row is read. Ordered by EndProcess
                                            // ascending, this is the earliest-finishing record in
                                            // the window.
                                            rdrDays.Read();
                                            string CellValue = Convert.ToString(rdrDays["DayValue"]);
                                            // Example: with FirstDayRow 5 and a 31-day month, the
                                            // value goes to row 35.
                                            OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].FirstDayRow + (uint)lastDayOfTheMonth - 1, CellValue);
                                        }

                                        rdrDays.Close();
                                    }
                                }
                                else
                                {
                                    //select the data registered for each day
                                    oCmd.CommandText =
                                            "SELECT DATEPART(DD,[StartProcess]) AS DayOfMonth,ISNULL([Value],'" + cells[i].FillMissingDaysValueCellText?.Replace("'", "''") + "') AS DayValue " +
                                            "FROM LOG_DATA_PROCESSED WHERE ID_DataProcess=" + cells[i].IDDataProcess.ToString() +
                                                " AND [StartProcess]>" + Conversion.DateTimeToSQL(new DateTime(Year, Month, FromDay, 0, 0, 0).AddMinutes(-1)) +
                                                    " AND [StartProcess]<" + Conversion.DateTimeToSQL(new DateTime(Year, Month, ToDay, 23, 59, 59)) + " ORDER BY [EndProcess]";

                                    // DayOfMonth is the calendar day of StartProcess. The window
                                    // spans FromDay 00:00 minus one minute through ToDay 23:59:59.
                                    rdrDays = oCmd.ExecuteReader();

                                    if (rdrDays.HasRows)
                                    {
                                        // prevDay holds the last day written. It starts one before
                                        // FromDay so that a missing FromDay is also treated as a
                                        // gap.
                                        int prevDay = FromDay - 1;
                                        while (rdrDays.Read())
                                        {
                                            int DayOfMonth = Convert.ToInt32(rdrDays["DayOfMonth"]);
                                            string CellValue = Convert.ToString(rdrDays["DayValue"]);

                                            // Example: with FromDay 1 and rows for days 1 and 4,
                                            // day 1 sets prevDay 1. Day 4 then fills days 2 and 3
                                            // with the fill text before writing day 4.
                                            if (DayOfMonth > prevDay + 1 && cells[i].FillMissingDaysValueCellText != "")
                                            {
                                                //compila le celle con il valore "Valore compilato se non è presente un valore per il giorno"
                                                for (int d = prevDay + 1; d < DayOfMonth; d++)
                                                {
                                                    OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].FirstDayRow + (uint)d - 1, cells[i].FillMissingDaysValueCellText);
                                                }
                                            }

                                            // Rows are ordered by EndProcess, not by day. A second
                                            // row for the same day rewrites the same cell, so the
                                            // last record of a day wins. Days after the last
                                            // returned row up to ToDay get no fill text here.
                                            OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].FirstDayRow + (uint)DayOfMonth - 1, CellValue);
                                            prevDay = DayOfMonth;
                                        }
                                    }
                                    else if (cells[i].FillMissingDaysValueCellText != "")
                                    {
                                        //compila le celle con il valore "Valore compilato se non è presente un valore per il giorno"
                                        for (int d = FromDay; d <= ToDay; d++)
                                        {
                                            // With no rows at all, every day from FromDay to ToDay
                                            // gets the fill text, at FirstDayRow + day - 1.
                                            OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].FirstDayRow + (uint)d - 1, cells[i].FillMissingDaysValueCellText);
                                        }
                                    }

                                    // ADO.NET allows only one open reader per connection unless
                                    // MARS is enabled, so this close must happen before the next
                                    // cell's query.
                                    rdrDays.Close();
                                }

                                if (cells[i].FillMissingDaysTo31CellText != "")
                                {
                                    //Setta tutte le celle fino al 31 con il valore indicato
                                    if (ToDay == DateTime.DaysInMonth(Year, Month))
                                    {
                                        // Runs only when the range ends on the month's last day.
                                        // Example: April with ToDay 30 fills only the day-31 row;
                                        // February 2023 with ToDay 28 fills rows 29 to 31.
                                        for (int d = ToDay + 1; d < 32; d++)
                                        {
                                            OpenXML.SetCellValue(worksheet.Worksheet, cells[i].Column, cells[i].FirstDayRow + (uint)d - 1, cells[i].FillMissingDaysTo31CellText);
                                        }
                                    }
                                }
                            }
                            // Saves the worksheet part; disposing the document at the end of the
                            // using block completes the package.
                            worksheet.Worksheet.Save();
                            oCon.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is returned to the caller, not logged. The template file may already
                // be on disk, partly filled.
                ExceptionMessage = ex.Message;
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }
                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }

            return bRet;
        }

        #endregion

        #endregion

        #region users media

        public bool GetUsersMediaByQuery(string Query, out List<BIGUsersMediaDB> Media)
        {
            bool bRet = false;
            SqlConnection oCon = new SqlConnection();
            SqlDataReader rdr = null;
            // These setup steps run before the try, so an exception thrown by them reaches the
            // caller instead of being logged.
            oCon.ConnectionString = _connectionString;
            SqlCommand oCmd = new SqlCommand();
            oCmd.Connection = oCon;
            oCmd.CommandType = CommandType.Text;
            Media = new List<BIGUsersMediaDB>();

            try
            {
                oCon.Open();
                oCmd.CommandText = Query;
                rdr = oCmd.ExecuteReader();
                if (rdr.HasRows)
                {
                    while (rdr.Read())
                    {
                        Media.Add(UserMediaData(ref rdr));
                    }
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
                rdr.Close();
                oCon.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    // The failing query text is included in the log entry.
                    _bigLogger.Log(99, GetType().Name, "GetUsersMediaByQuery QUERY='" + Query + "', exception: ", ex.Message);
                }
                bRet = false;
            }
            finally
            {
                if ((rdr != null))
                {
                    if ((!rdr.IsClosed))
                        rdr.Close();
                }

                if ((oCon != null))
                {
                    if ((oCon.State != ConnectionState.Closed))
                        oCon.Close();
                }
            }
            return bRet;
        }

        public bool GetUsersMediaByWhereClause(string Where, out List<BIGUsersMediaDB> Media)
        {
            if ((Where != null) && Where.Length > 0)
            {
                // The LEFT join keeps USERS_MEDIA rows that have no matching media row. A null or
                // empty Where selects every row.
                return GetUsersMediaByQuery("SELECT * FROM USERS_MEDIA LEFT join media on USERS_MEDIA.id_media = media.id WHERE " + Where + ";", out Media);
            }
            return GetUsersMediaByQuery("SELECT * FROM USERS_MEDIA LEFT join media on USERS_MEDIA.id_media = media.id;", out Media);
        }

        #endregion

        #region communications

        /// <summary>
        /// Sends one write per receiver in the ';'-separated ReceiverNumbers list. The address is
        /// "TGM/" followed by the SendMessage service number, and the value is "number|text|object
        /// type|object ID".
        /// </summary>
        public bool SendTelegram(string InstanceGUIDTelegramGateway, string ReceiverNumbers, string TelegramText, BIG.Static.Enum.NotificationObjectKind ObjectType, int ObjectID, string WorkStation, ref BIGServer3.BIGServer bigSrv3, out string ErrorMessage)
        {
            bool bRet = false;
            ErrorMessage = "";
            _bigLogger?.Log(99, "Send Telegram to " + ReceiverNumbers + " with object type " + ObjectType.ToString() + " (ID = " + ObjectID.ToString() + ")");

            try
            {
                string address;
                long transactionID;

                // Split always gives at least one element: an empty string yields one empty
                // number, and a trailing ';' adds an empty last entry. Each element produces its
                // own write.
                string[] nums = ReceiverNumbers.Split(';');
                for (int i = 0; i < nums.Length; i++)
                {
                    address = "TGM/" + (int)BIG.Static.Enum.TelegramService.SendMessage;
                    // Only the exact Environment.NewLine sequence is removed. Pipes become spaces
                    // so that the text cannot add fields to the pipe-separated value.
                    string value = nums[i] + "|" + TelegramText.Replace(Environment.NewLine, "").Replace('|', ' ') + "|" + ObjectType.ToString() + "|" + ObjectID.ToString();
                    // With no server object, the request reaches only the OnAddressRequestToWrite
                    // handlers, if any.
                    if (bigSrv3 != null)
                        bigSrv3.Write(InstanceGUIDTelegramGateway, address, value, 0, out transactionID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                    if (OnAddressRequestToWrite != null)
                    {
                        OnAddressRequestToWrite(InstanceGUIDTelegramGateway, address, value);
                    }
                }

                // True once every receiver was handed on. Write's outcome is not inspected.
                bRet = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, "SendTelegram: parameters: InstanceGUIDTelegramGateway = " + InstanceGUIDTelegramGateway + ", ReceiverNumbers = " + ReceiverNumbers + ", TelegramText = " + TelegramText + ",  exception:", ex.Message);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Same per-receiver pattern as SendTelegram, on the "GSM/" SendSMS address. The value is
        /// the number and the unchanged text joined by "#$#".
        /// </summary>
        public bool SendSMS(string InstanceGUIDGSMGateway, string ReceiverNumbers, string SMSText, string WorkStation, ref BIGServer3.BIGServer bigSrv3, out string ErrorMessage)
        {
            bool bRet = false;
            ErrorMessage = "";
            _bigLogger?.Log(99, "Send sms to " + ReceiverNumbers + " SMSText");

            try
            {
                string address;
                long transactionID;

                string[] nums = ReceiverNumbers.Split(';');
                for (int i = 0; i < nums.Length; i++)
                {
                    address = "GSM/" + (int)BIG.Static.Enum.GMSService.SendSMS;
                    string value = nums[i] + "#$#" + SMSText;
                    if (bigSrv3 != null)
                        bigSrv3.Write(InstanceGUIDGSMGateway, address, value, 0, out transactionID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                    if (OnAddressRequestToWrite != null)
                    {
                        OnAddressRequestToWrite(InstanceGUIDGSMGateway, address, value);
                    }
                }

                bRet = true;
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, "SendSMS: parameters: InstanceGUIDGSMGateway = " + InstanceGUIDGSMGateway + ", ReceiverNumbers = " + ReceiverNumbers + ", SMSText = " + SMSText + ",  exception:", ex.Message);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sends one GSM MakeCall write per ';'-separated receiver; the value is the number alone.
        /// </summary>
        public bool MakeCall(string InstanceGUIDGSMGateway, string ReceiverNumbers, string WorkStation, ref BIGServer3.BIGServer bigSrv3, out string ErrorMessage)
        {
            bool bRet = false;
            ErrorMessage = "";
            _bigLogger?.Log(99, "Make call to " + ReceiverNumbers);

            try
            {
                string address;
                long transactionID;

                string[] nums = ReceiverNumbers.Split(';');
                for (int i = 0; i < nums.Length; i++)
                {
                    address = "GSM/" + (int)BIG.Static.Enum.GMSService.MakeCall;
                    string value = nums[i];
                    if (bigSrv3 != null)
                        bigSrv3.Write(InstanceGUIDGSMGateway, address, value, 0, out transactionID, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                    if (OnAddressRequestToWrite != null)
                    {
                        OnAddressRequestToWrite(InstanceGUIDGSMGateway, address, value);
                    }

                    // Set after each receiver. An exception on a later number therefore still
                    // returns true, because the catch leaves bRet unchanged.
                    bRet = true;
                }                    
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(DEFAULT_REFRESH_DELAY, GetType().Name, "MakeCall: parameters: InstanceGUIDGSMGateway = " + InstanceGUIDGSMGateway + ", ReceiverNumbers = " + ReceiverNumbers + ",    exception:", ex.Message);
                }
            }
            return bRet;
        }

        #endregion

        /// <summary>
        /// Renames the node and swaps the last dot-separated segment of its FullName. For example,
        /// "Plant.Area.Pump1" renamed to "Pump2" becomes "Plant.Area.Pump2", and a name without
        /// dots is replaced whole.
        /// </summary>
        public bool UpdateTreeNodeName(BIGTreeNodeDB TreeNode, string newName)
        {
            bool bRet = true;

            // The in-memory node is changed even when SaveChanges fails below. There is no try
            // block, so a null node or FullName throws to the caller.
            TreeNode.NodeName = newName;
            string[] words = TreeNode.FullName.Split('.');
            words[words.Length - 1] = newName;
            TreeNode.FullName = string.Join(".", words);

            if (!TreeNode.SaveChanges(currentUserID.ToString()))
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Deletes the addresses linked to the direct children of the node, not deeper descendants.
        /// The tree nodes themselves are kept.
        /// </summary>
        public bool DeleteAddressesUnderTreeNode(int ParentTreeNodeID)
        {
            bool bRet = true;

            try
            {
                List<BIGTreeNodeDB> TreeNode = null;
                BIGAddressDB Address = null;

                if (GetTreeNodesByWhereClause(" ID_PARENT_TREENODE = " + ParentTreeNodeID.ToString(), out TreeNode))
                {
                    for (int i = 0; i < TreeNode.Count; i++)
                    {
                        // Any IDAddress of 0 or more is looked up. Delete's result is not checked,
                        // so the method returns true unless an exception occurs.
                        if (TreeNode[i].IDAddress >= 0 && GetAddressByID(TreeNode[i].IDAddress, out Address))
                        {
                            Address.Delete(currentUserID.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, GetType().Name, "DeleteAddressesUnderTreeNode, exception: ", ex.Message);
                }
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Convenience overload that discards the created address.
        /// </summary>
        public bool GenerateGenericAddress(string InstanceGUID, string AddressAddress, string AddressName, int IDDeviceKind, bool IsVariable, int DeviceID, BIGTreeNodeDB ParentTreeNode, int AddressTreeNodeHandle, bool CreateTreeNodeForAddress = true, bool ReadOnly = false, string UsernameGeneration = "")
        {
            BIGAddressDB Address;
            return GenerateGenericAddress(InstanceGUID, AddressAddress, AddressName, IDDeviceKind, IsVariable, DeviceID, ParentTreeNode, AddressTreeNodeHandle, out Address, CreateTreeNodeForAddress, ReadOnly, UsernameGeneration);
        }

        /// <summary>
        /// Creates and saves an active address. After a successful save it links the address to the
        /// device and the device's environment, then optionally creates its tree node. Each step's
        /// save uses UsernameGeneration.
        /// </summary>
        public bool GenerateGenericAddress(string InstanceGUID, string AddressAddress, string AddressName, int IDDeviceKind, bool IsVariable, int DeviceID, BIGTreeNodeDB ParentTreeNode, int AddressTreeNodeHandle, out BIGAddressDB Address, bool CreateTreeNodeForAddress = true, bool ReadOnly = false, string UsernameGeneration = "")
        {
            bool bRet = true;
            Address = null;

            // An empty UsernameGeneration falls back to the current user's ID.
            if(UsernameGeneration == "")
            {
                UsernameGeneration = currentUserID.ToString();
            }

            try
            {
                // The logger is passed on only when one is set.
                if (_bigLogger != null)
                {
                    Address = new BIGAddressDB(ref _bigLogger, _connectionString, true);
                }
                else
                {
                    Address = new BIGAddressDB(_connectionString, true);
                }
                Address.InstanceGUID = InstanceGUID;
                Address.Address = AddressAddress;
                Address.Name = AddressName;
                Address.IDDeviceKind = IDDeviceKind;
                Address.IsVariable = IsVariable;
                Address.Active = true;
                Address.ReadOnly = ReadOnly;
                Address.Updated = true;
                // The links below use Address.ID as it stands after this save. When the save
                // fails, no links or tree node are created.
                if (Address.SaveChanges(UsernameGeneration, false))
                {
                    // A DeviceID of -1 or less skips both the device link and the environment
                    // link.
                    if (DeviceID > -1)
                    {
                        BIGAddressDeviceDB addressDev = new BIGAddressDeviceDB(_connectionString, true);
                        addressDev.IDAddress = Address.ID;
                        addressDev.IDDevice = DeviceID;
                        // The saves' return values are ignored. The environment link is made only
                        // when an environment is found for the device.
                        addressDev.SaveChanges(UsernameGeneration);

                        BIGEnvironmentDeviceDB EnvironmentDevice;
                        if(GetEnvironmentDeviceByDeviceID(DeviceID, out EnvironmentDevice))
                        {
                            BIGEnvironmentAddressDB environmentAddress = new BIGEnvironmentAddressDB(_connectionString, true);
                            environmentAddress.IDEnvironment = EnvironmentDevice.IDEnvironment;
                            environmentAddress.IDAddress = Address.ID;
                            environmentAddress.SaveChanges(UsernameGeneration);
                        }
                    }

                    if (CreateTreeNodeForAddress)
                    {
                        // A handle of 0 is replaced by the new address's ID. Example: address ID
                        // 57 gives handle 57.
                        if (AddressTreeNodeHandle == 0)
                        {
                            AddressTreeNodeHandle = Address.ID;
                        }

                        BIGTreeNodeDB TreeNode;
                        // The tree node's creation result is ignored, so bRet stays true even if
                        // this step fails.
                        CreateTreeNode(ParentTreeNode, Address.ID, AddressName, AddressTreeNodeHandle, IsVariable, out TreeNode, InstanceGUID, UsernameGeneration);
                    }
                }
                else
                {
                    bRet = false;
                }

            }
            catch (Exception ex)
            {
                // On an exception, Address may still hold the object, possibly already saved, when
                // the caller used the out overload.
                _bigLogger?.LogException(ex, GetType().Name, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                bRet = false;
            }
            return bRet;
        }

        #endregion

    }
}
