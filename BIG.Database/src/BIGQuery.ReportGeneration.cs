/*
 * Builds report data from the telegram log and the processed-data log on SQL Server, and maintains
 * links between reports and notification relations. The period-energy path splits a time span into
 * buckets and calls ElaboratePeriodEnergySimple once per bucket and per address. It collects the
 * results into BIGReportRow objects keyed by range, and can optionally write them to a
 * semicolon-separated file. GenerateXLSReport and GenerateReport pick one of two modes from their
 * first column. That column's data-process ID either pulls stored processed values per range, or
 * pulls raw telegram states keyed by timestamp. Every method opens and closes its own connection
 * from _connectionString, except ExecuteNonQueryRequest, which uses the caller's connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        #region Methods and Functions

        /// <summary>
        /// Loads one report column together with the NAME of its linked data process, and returns
        /// true only when a row with that ID exists. The LEFT OUTER JOIN keeps a column that has no
        /// data process, leaving NAME null instead of dropping the row. Errors are logged and give
        /// false.
        /// </summary>
        public bool GetBIGReportColumnByID(Int32 ID, out BIGReportColumnDB ReportColumn)
        {
            bool result = false;
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader reader = null;

            myConnection.ConnectionString = _connectionString;
            myCommand = new SqlCommand();
            myCommand.Connection = myConnection;
            myCommand.CommandType = CommandType.Text;
            // Pre-filled so the out parameter is a non-null empty object even when no row matches
            // or the query throws.
            ReportColumn = new BIGReportColumnDB();

            try
            {
                myConnection.Open();
                myCommand.CommandText = "SELECT REPORTS_COLUMNS.*, DATA_PROCESS.NAME FROM REPORTS_COLUMNS LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID=REPORTS_COLUMNS.ID_DataProcess WHERE REPORTS_COLUMNS.ID=" + ID.ToString() + ";";
                reader = myCommand.ExecuteReader();

                // Only the first row is mapped: ID is expected to be unique, and ReportColumnData
                // reads the reader's current row, so Read must come before it.
                if (reader.HasRows)
                {
                    reader.Read();
                    ReportColumn = ReportColumnData(ref reader);
                    result = true;
                }
                else
                {
                    result = false;
                }

                reader.Close();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GetBIGReportColumnsByID ID='" + ID.ToString() + "', exception: ", ex.Message);

                result = false;
            }
            finally
            {
                // Runs even after an exception, so a reader or connection left open by a failed
                // Open or ExecuteReader is still released.
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
            return result;
        }

        /// <summary>
        /// Moves Start by Range units of RangeUM, and a negative Range moves it back. WEEKS is done
        /// as Range * 7 days, because DateTime has no AddWeeks. AddMonths keeps the date valid by
        /// clamping the day, so 31 Jan plus 1 month gives the last day of February.
        /// </summary>
        private DateTime AddDateTime(DateTime Start, int Range, Time_UM RangeUM)
        {
            // Returned unchanged for any RangeUM value not listed in the switch, so callers get
            // DateTime.MinValue for an unhandled unit.
            DateTime dt = DateTime.MinValue;
            switch (RangeUM)
            {
                case Time_UM.DAYS:
                    dt = Start.AddDays(Range);
                    break;
                case Time_UM.HOURS:
                    dt = Start.AddHours(Range);
                    break;
                case Time_UM.MINUTES:
                    dt = Start.AddMinutes(Range);
                    break;
                case Time_UM.MONTHS:
                    dt = Start.AddMonths(Range);
                    break;
                case Time_UM.WEEKS:
                    dt = Start.AddDays(Range * 7);
                    break;
                case Time_UM.YEARS:
                    dt = Start.AddYears(Range);
                    break;
                
            }

            return dt;
        }

        /// <summary>
        /// Splits [StartDate, EndDate) into consecutive buckets of one Granularity unit. For each
        /// bucket it fills one row whose cell i holds the energy string for
        /// InstanceGUIDAddresses[i]. On an exception the method returns false with the message in
        /// Error, and Rows keeps whatever buckets were already built.
        /// </summary>
        public bool ElaboratePeriodEnergy(string[] InstanceGUIDAddresses, DateTime StartDate, DateTime EndDate, Time_UM Granularity, out string Error, out List<BIGReportRow> Rows)
        {
            bool result = true;
            Error = "ok";
            Rows = new List<BIGReportRow>();

            try
            {

                
                // Each bucket starts where the previous one ended: currentEndDate is advanced
                // first, and then currentStartDate is moved up to it at the end of the pass.
                DateTime currentStartDate = StartDate;
                DateTime currentEndDate = StartDate;
                String state = "";
                Int32 index = -1;
                // The last bucket can end after EndDate. For example, with Start 00:00, End 02:30
                // and HOURS, the buckets are 00-01, 01-02 and 02-03, because the test only checks
                // the bucket start.
                while (currentStartDate < EndDate)
                    {
                        // Steps are applied to the running end date, so month steps can drift. 31
                        // Jan, then 28 Feb, then 28 Mar, because each AddMonths starts from the
                        // already clamped day.
                        switch (Granularity)
                        {
                            case Time_UM.MINUTES:
                                currentEndDate = currentEndDate.AddMinutes(1);
                                break;
                            case Time_UM.HOURS:
                                currentEndDate = currentEndDate.AddHours(1);
                                break;
                            case Time_UM.DAYS:
                                currentEndDate = currentEndDate.AddDays(1);
                                break;
                            case Time_UM.WEEKS:
                                currentEndDate = currentEndDate.AddDays(7);
                                break;
                            case Time_UM.MONTHS:
                                currentEndDate = currentEndDate.AddMonths(1);
                                break;
                            case Time_UM.YEARS:
                                currentEndDate = currentEndDate.AddYears(1);
                                break;
                        }

                        for (int i = 0; i < InstanceGUIDAddresses.Length; i++)
                        {
                            state = ElaboratePeriodEnergySimple(InstanceGUIDAddresses[i], currentStartDate, currentEndDate);
                            // Looks for an existing row with the same start and end, so every
                            // address for one bucket lands in one row. The first address creates
                            // the row, sized for all addresses, and the rest fill their own cell
                            // index.
                            index = Rows.FindIndex(row => row.StartRange.CompareTo(currentStartDate) == 0 && row.EndRange.CompareTo(currentEndDate) == 0);
                            if (index < 0)
                            {
                                Rows.Add(new BIGReportRow(currentStartDate, currentEndDate, InstanceGUIDAddresses.Length));
                                Rows[Rows.Count - 1].SetCellValue(i, state);
                            }
                            else
                            {
                                    Rows[index].SetCellValue(i, state);
                            }


                    }
                    // Without this, the same bucket start would be reused and the loop would never
                    // move forward.
                    currentStartDate = currentEndDate;

                }
                // Ordering depends on BIGReportRow's own comparison. Buckets are already built in
                // time order.
                Rows.Sort();
            }
            catch (Exception ex)
            {
                Error = ex.Message;
                result = false;
                _bigLogger.Log(99, GetType().Name, "ElaboratePeriodEnergy: StartDate -> '" + StartDate.ToString() + "', EndDate -> '" + EndDate.ToString() + "', Granularity -> '" + Granularity.ToString() + "'", ex.Message);

            }
            return result;
        }

        /// <summary>
        /// Writes the bucketed energy as text lines: a header, then one line per row with start
        /// day, start hour, end day and end hour, followed by one cell per address in argument
        /// order. Error comes from the calculation unless the directory check overwrites it.
        /// </summary>
        public bool ElaboratePeriodEnergyOnFile(string FilePath, string[] InstanceGUIDAddresses, DateTime StartDate, DateTime EndDate, Time_UM Granularity, out string Error)
        {
            bool result = true;
            Error = "";

            try
            {
                List<string> rows = new List<string>();
                // Header columns match the row layout built below. The address strings themselves
                // serve as the column titles.
                string header = "Range start DAY;Range start HOUR;Range end DAY;Range end HOUR;" + String.Join(";", InstanceGUIDAddresses);
                rows.Add(header);
                List<BIGReportRow> Rows;
                // The boolean result is not checked here. Rows is always a list, possibly partial,
                // so the file is still written after a calculation error.
                ElaboratePeriodEnergy(InstanceGUIDAddresses, StartDate, EndDate, Granularity, out Error, out Rows);
                for (int i = 0; i < Rows.Count; i++)
                {
                    // In .NET custom formats '/' is the current culture's date separator and ':'
                    // its time separator, so the output follows the thread culture.
                    String row = Rows[i].StartRange.ToString("dd/MM/yyyy") + ";" + Rows[i].StartRange.ToString("HH:mm:ss") + ";" + Rows[i].EndRange.ToString("dd/MM/yyyy") + ";" + Rows[i].EndRange.ToString("HH:mm:ss");
                    for (int j = 0; j < Rows[i].CellsCount; j++)
                    {
                        row = row + ";" + Rows[i].CellValue(j).ToString();
                    }
                    rows.Add(row);
                }

                // A path with no parent, such as a drive root, makes GetParent return null. The
                // resulting exception is caught below and gives false.
                if(System.IO.Directory.GetParent(FilePath).Exists)
                {
                    System.IO.File.WriteAllLines(FilePath, rows);
                    _bigLogger.Log(1, "Calculated period energy: SAVED FILE IN PATH '" + FilePath);
                }
                else
                {
                    result = false;
                    Error = "Directory not found for path '" + FilePath + "'";
                }
                
                
            }

            catch (Exception ex)
            {

                _bigLogger.Log(99, GetType().Name, "ElaboratePeriodEnergy: StartDate -> '" + StartDate.ToString() + "', EndDate -> '" + EndDate.ToString() + "', Granularity -> '" + Granularity.ToString() + "'", ex.Message);
                result = false;
                Error = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns the absolute change of STATE for one address between two instants, rounded to
        /// five decimals with a dot separator. For example, a latest state of 1250.4 at EndDate and
        /// 1200.1 at StartDate gives "50.3". On any failure it logs and returns "".
        /// </summary>
        public string ElaboratePeriodEnergySimple(string InstanceGUIDAddress, DateTime StartDate, DateTime EndDate)
        {
            String result = "";
            SqlConnection myConnection = new SqlConnection();
            try
            {
                SqlCommand myCommand = new SqlCommand();

                myConnection.ConnectionString = _connectionString;
                myConnection.Open();

                myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                // Zero means no timeout. The TOP 1 subqueries scan LOG_TELEGRAMS without a bound
                // on how far back they search.
                myCommand.CommandTimeout = 0;
                myCommand.CommandType = CommandType.Text;

                
                // TNEXT is the row with the highest ID whose LOG_DATETIME is at or before EndDate,
                // and TPREV is the same at StartDate. Both are matched on INSTANCEGUID + '_' +
                // ADDRESS, so the argument must use that exact joined form. STATE values are
                // converted to FLOAT before subtracting.
                String command = "SELECT ABS(CONVERT(FLOAT,TNEXT.[STATE]) - CONVERT(FLOAT,tPREV.[STATE]))  " +
                    "FROM (SELECT TOP 1 STATE, LOG_DATETIME, [ADDRESS] FROM LOG_TELEGRAMS WHERE [INSTANCEGUID] + '_' +[ADDRESS] = @InstanceGUIDAddress" +
                    "  AND LOG_DATETIME <= " + Static.Conversion.DateTimeToSQL(EndDate) +
                    " order by ID desc) AS TNEXT " +
                    " LEFT JOIN(SELECT TOP 1 STATE, LOG_DATETIME, [ADDRESS] FROM LOG_TELEGRAMS WHERE [INSTANCEGUID]+'_'+[ADDRESS] = @InstanceGUIDAddress " +
                    "  AND LOG_DATETIME<=" + Static.Conversion.DateTimeToSQL(StartDate) +
                    " order by ID desc) AS TPREV ON TNEXT.ADDRESS = TPREV.ADDRESS";
                myCommand.CommandText = command;
                // Null is sent as an empty string, so no row matches and the result is "".
                myCommand.Parameters.AddWithValue("@InstanceGUIDAddress", InstanceGUIDAddress ?? "");
                
                
                double value = 0;
                Object dbResult = myCommand.ExecuteScalar();
                // No TNEXT row gives null here. A missing TPREV makes the LEFT JOIN yield NULL,
                // and ExecuteScalar returns DBNull, whose ToString is empty. TryParse then fails
                // and the else branch returns "".
                if (dbResult != null)
                {
                    if (double.TryParse(dbResult.ToString(), out value))
                    {
                        // Parsing and rounding use the current culture. The comma is replaced so
                        // the text always uses a dot, for example "50,3" becomes "50.3".
                        result = Math.Round(value, 5).ToString().Replace(",", ".");
                    }
                    else
                    {
                        // Non-numeric results are passed through as text with the same
                        // comma-to-dot replacement.
                        result = dbResult.ToString().Replace(",", ".");
                    }
                }
                myConnection.Close();
                    
            }
            catch (Exception ex)
            {
                _bigLogger.Log(99, GetType().Name, "ElaboratePeriodEnergy: StartDate -> '" + StartDate.ToString() + "', EndDate -> '" + EndDate.ToString() + "' ", ex.Message);

            }
            finally
            {
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
            return result;
        }

        /// <summary>
        /// Builds report rows for a custom XLSX definition ID from FromDatetime to ToDatetime, with
        /// one cell per definition entry in list order. Returns false when the definition cannot be
        /// loaded or a query throws. Rows can then be partly filled.
        /// </summary>
        public bool GenerateXLSReport(Int32 ID, DateTime FromDatetime, DateTime ToDatetime, out List<BIGReportRow> Rows)
        {
            List<BIGCustomXLSXCellDB> CustomXLSXCells;
            bool result = true;
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader reader = null;

            Rows = new List<BIGReportRow>();

            try
            {

                // The definition list decides the number of cells per row and what each column
                // index i reads.
                if (GetCustomXLSXCellByCustomXLSXID(ID, out CustomXLSXCells))
                {
                    myConnection.ConnectionString = _connectionString;
                    myConnection.Open();

                    myCommand = new SqlCommand();
                    myCommand.Connection = myConnection;
                    myCommand.CommandTimeout = 0;
                    myCommand.CommandType = CommandType.Text;

                    // The mode is chosen from the first cell only. When it has a data process,
                    // every cell is read from LOG_DATA_PROCESSED by its IDDataProcess. Otherwise
                    // every cell is read from telegram history by IDAddress.
                    if (CustomXLSXCells.Count > 0 && CustomXLSXCells[0].IDDataProcess > 0)
                    {
                        for (Int32 i = 0; i < CustomXLSXCells.Count; i++)
                        {
                            // The join also matches Range and Range_UM, so only processed entries
                            // that use the data process's current range settings are returned.
                            // StartProcess must fall within the bounds, both ends included.
                            myCommand.CommandText = "SELECT [StartProcess],[EndProcess],[Value] FROM [LOG_DATA_PROCESSED] INNER JOIN" +
                                "[DATA_PROCESS] ON [DATA_PROCESS].[ID]=[LOG_DATA_PROCESSED].[ID_DataProcess] AND [DATA_PROCESS].[Range]=[LOG_DATA_PROCESSED].[Range] AND [DATA_PROCESS].[Range_UM]=[LOG_DATA_PROCESSED].[Range_UM]" +
                                " WHERE [ID_DataProcess]=" + CustomXLSXCells[i].IDDataProcess + " AND [StartProcess]>=" + Static.Conversion.DateTimeToSQL(FromDatetime) +
                                " AND [StartProcess]<=" + Static.Conversion.DateTimeToSQL(ToDatetime) + ";";

                            if (_bigLogger != null)
                                _bigLogger.Log(1, "GenerateReport start='" + Static.Conversion.DateTimeToSQL(FromDatetime) + "' end = '" + Static.Conversion.DateTimeToSQL(ToDatetime) + "'");
                            reader = myCommand.ExecuteReader();
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    if (!Equals(reader["StartProcess"], DBNull.Value) && !Equals(reader["EndProcess"], DBNull.Value))
                                    {
                                        DateTime StartProcess = Convert.ToDateTime(reader["StartProcess"], Static.BIG.ITCultureInfo());
                                        DateTime EndProcess = Convert.ToDateTime(reader["EndProcess"], Static.BIG.ITCultureInfo());

                                        // Moving both ends to midnight makes all entries of one
                                        // day share a key. For example, 14/03 06:00-18:00 becomes
                                        // 14/03 00:00-00:00, so they fill the same row.
                                        if (CustomXLSXCells[i].IgnoreHourForRow)
                                        {

                                            StartProcess = new DateTime(StartProcess.Year, StartProcess.Month, StartProcess.Day, 0, 0, 0);
                                            EndProcess = new DateTime(EndProcess.Year, EndProcess.Month, EndProcess.Day, 0, 0, 0);

                                        }
                                        // This text stays as the cell value when the stored value
                                        // is NULL or cannot be converted, because the conversion
                                        // exception is swallowed.
                                        string Value = CustomXLSXCells[i].FillMissingDaysValueCellText;
                                        if (!Equals(reader["Value"], DBNull.Value))
                                        {
                                            try
                                            {
                                                Value = Math.Round(Static.Conversion.SQLToFloat(reader["Value"].ToString()), 5).ToString();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Rows are keyed on the exact start and end pair. A later
                                        // value for the same key and column calls SetCellValue
                                        // again on that cell.
                                        Int32 index = Rows.FindIndex(row => row.StartRange.CompareTo(StartProcess) == 0 && row.EndRange.CompareTo(EndProcess) == 0);
                                        if (index < 0)
                                        {
                                            Rows.Add(new BIGReportRow(StartProcess, EndProcess, CustomXLSXCells.Count));
                                            Rows[Rows.Count - 1].SetCellValue(i, Value);
                                        }
                                        else
                                        {
                                            Rows[index].SetCellValue(i, Value);
                                        }

                                    }
                                }
                            }
                            reader.Close();
                        }
                        myConnection.Close();
                        Rows.Sort();
                    }
                    else
                    {
                        // Telegram mode: each row is one distinct telegram Instant, holding the
                        // raw State of every column that logged at exactly that moment.
                        List<HistoryTelegram> TelegramsHistory = null;
                        BIGAddressDB Address = null;
                        for (Int32 i = 0; i < CustomXLSXCells.Count; i++)
                        {


                            // An address ID that cannot be resolved leaves its column empty in
                            // every row, and the loop goes on with the next cell.
                            if (GetAddressByID(CustomXLSXCells[i].IDAddress, out Address))
                            {
                                // Instance GUID and address are quoted through EscapeSqlText,
                                // because they are inserted into the where clause as string
                                // literals. Both time bounds are inclusive.
                                if (GetTelegramsHistoryByWhereClause("[INSTANCEGUID] = '" + EscapeSqlText(Address.InstanceGUID) + "' and [ADDRESS] = '" + EscapeSqlText(Address.Address) + "' and  [LOG_DATETIME] >= " + Static.Conversion.DateTimeToSQL(FromDatetime) + " and [LOG_DATETIME] <= " + Static.Conversion.DateTimeToSQL(ToDatetime), out TelegramsHistory))
                                {
                                    for (Int32 j = 0; j < TelegramsHistory.Count; j++)
                                    {
                                        // Matching is on exact timestamp equality, so telegrams
                                        // from different addresses that differ by even a tick get
                                        // separate rows.
                                        Int32 index = Rows.FindIndex(row => row.Timestamp.CompareTo(TelegramsHistory[j].Instant) == 0);
                                        if (index < 0)
                                        {
                                            Rows.Add(new BIGReportRow(TelegramsHistory[j].Instant, CustomXLSXCells.Count));
                                            Rows[Rows.Count - 1].SetCellValue(i, TelegramsHistory[j].State);
                                        }
                                        else
                                        {
                                            Rows[index].SetCellValue(i, TelegramsHistory[j].State);
                                        }
                                    }

                                }

                            }
                        }
                        myConnection.Close();
                        Rows.Sort();
                    }

                    

                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GenerateReport ID='" + ID.ToString() + "', exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
            return result;

        }

        /// <summary>
        /// Produces the report as text lines for a report ID: a header line from the database, then
        /// one semicolon-separated line per row. The mode is picked as in GenerateXLSReport, but
        /// from the REPORTS_COLUMNS entries. Returns false if the columns cannot be read or a query
        /// throws.
        /// </summary>
        public bool GenerateReport(Int32 ID, DateTime FromDatetime, DateTime ToDatetime, out List<string> ReportRows)
        {
            bool result = true;
            ReportRows = new List<string>();
            SqlConnection myConnection = new SqlConnection();
            SqlCommand myCommand;
            SqlDataReader reader = null;
            try
            {
                List<BIGReportColumnDB> reportColumns;

                // The order of this list gives cell index i, and the header below is ordered by
                // COLUMN_ORDER, HEADER. The two line up only when this list uses the same order.
                if (GetBIGReportColumnsByWhereClause("ID_REPORT=" + ID.ToString(), out reportColumns))
                {
                    myConnection.ConnectionString = _connectionString;
                    myConnection.Open();

                    myCommand = new SqlCommand();
                    myCommand.Connection = myConnection;
                    myCommand.CommandTimeout = 0;
                    myCommand.CommandType = CommandType.Text;

                    // Processed-data mode, chosen from the first column's ID_DataProcess.
                    if (reportColumns.Count > 0 && reportColumns[0].ID_DataProcess > 0)
                    {
                        // FOR XML PATH('') joins ';' + HEADER across all of the report's columns
                        // into one string. This is appended to the four fixed range titles, giving
                        // for example "...;Range end HOUR;Power;Energy".
                        myCommand.CommandText = "SELECT 'Range start DAY;Range start HOUR;Range end DAY;Range end HOUR' + (SELECT ';' + [HEADER] FROM [REPORTS_COLUMNS] where ID_REPORT=" + ID.ToString() + " ORDER BY [COLUMN_ORDER],[HEADER] FOR XML PATH (''))";
                        ReportRows.Add(myCommand.ExecuteScalar().ToString());
                        List<BIGReportRow> Rows = new List<BIGReportRow>();
                        for (Int32 i = 0; i < reportColumns.Count; i++)
                        {
                            myCommand.CommandText = "SELECT [StartProcess],[EndProcess],[Value] FROM [LOG_DATA_PROCESSED] INNER JOIN" +
                                "[DATA_PROCESS] ON [DATA_PROCESS].[ID]=[LOG_DATA_PROCESSED].[ID_DataProcess] AND [DATA_PROCESS].[Range]=[LOG_DATA_PROCESSED].[Range] AND [DATA_PROCESS].[Range_UM]=[LOG_DATA_PROCESSED].[Range_UM]" +
                                " WHERE [ID_DataProcess]=" + reportColumns[i].ID_DataProcess + " AND [StartProcess]>=" + Static.Conversion.DateTimeToSQL(FromDatetime) +
                                " AND [StartProcess]<=" + Static.Conversion.DateTimeToSQL(ToDatetime) + ";";

                            if (_bigLogger != null)
                                _bigLogger.Log(1, "GenerateReport start='" + Static.Conversion.DateTimeToSQL(FromDatetime) + "' end = '" + Static.Conversion.DateTimeToSQL(ToDatetime) + "'");
                            reader = myCommand.ExecuteReader();
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    if (!Equals(reader["StartProcess"], DBNull.Value) && !Equals(reader["EndProcess"], DBNull.Value))
                                    {
                                        DateTime StartProcess = Convert.ToDateTime(reader["StartProcess"], Static.BIG.ITCultureInfo());
                                        DateTime EndProcess = Convert.ToDateTime(reader["EndProcess"], Static.BIG.ITCultureInfo());
                                        // A dash marks a missing or unconvertible value in the
                                        // text report.
                                        string Value = "-";
                                        if (!Equals(reader["Value"], DBNull.Value))
                                        {
                                            try
                                            {
                                                Value = Math.Round(Static.Conversion.SQLToFloat(reader["Value"].ToString()), 5).ToString();
                                            }
                                            catch
                                            {
                                            }
                                        }

                                        // Same range-key merge as in GenerateXLSReport, but the
                                        // row ranges are not moved to midnight here.
                                        Int32 index = Rows.FindIndex(row => row.StartRange.CompareTo(StartProcess) == 0 && row.EndRange.CompareTo(EndProcess) == 0);
                                        if (index < 0)
                                        {
                                            Rows.Add(new BIGReportRow(StartProcess, EndProcess, reportColumns.Count));
                                            Rows[Rows.Count - 1].SetCellValue(i, Value);
                                        }
                                        else
                                        {
                                            Rows[index].SetCellValue(i, Value);
                                        }



                                    }
                                }
                            }
                            reader.Close();
                        }
                        myConnection.Close();
                        Rows.Sort();
                        // Each line is start day;start hour;end day;end hour, followed by the
                        // cells in column order, matching the header built above.
                        for (Int32 i1 = 0; i1 < Rows.Count; i1++)
                        {
                            String row = Rows[i1].StartRange.ToString("dd/MM/yyyy") + ";" + Rows[i1].StartRange.ToString("HH:mm:ss") + ";" + Rows[i1].EndRange.ToString("dd/MM/yyyy") + ";" + Rows[i1].EndRange.ToString("HH:mm:ss");
                            for (Int32 j = 0; j < Rows[i1].CellsCount; j++)
                            {
                                row = row + ";" + Rows[i1].CellValue(j).ToString();
                            }
                            ReportRows.Add(row);
                        }
                    }
                    else
                    {
                        // Telegram mode header: one timestamp split into day and hour, then one
                        // title per column.
                        myCommand.CommandText = "SELECT 'TIMESTAMP;HOUR' + (SELECT ';' + [HEADER] FROM [REPORTS_COLUMNS] where ID_REPORT=" + ID.ToString() + " ORDER BY [COLUMN_ORDER],[HEADER] FOR XML PATH (''))";
                        ReportRows.Add(myCommand.ExecuteScalar().ToString());
                        List<BIGReportRow> Rows = new List<BIGReportRow>();
                        List<HistoryTelegram> TelegramsHistory = null;

                        for (Int32 i = 0; i < reportColumns.Count; i++)
                        {


                            // Each column carries its own instance GUID and address, so no address
                            // lookup is needed, unlike the XLSX path.
                            if (GetTelegramsHistoryByWhereClause("[INSTANCEGUID] = '" + EscapeSqlText(reportColumns[i].AddressInstanceGUID) + "' and [ADDRESS] = '" + EscapeSqlText(reportColumns[i].AddressAddress) + "' and  [LOG_DATETIME] >= " + Static.Conversion.DateTimeToSQL(FromDatetime) + " and [LOG_DATETIME] <= " + Static.Conversion.DateTimeToSQL(ToDatetime), out TelegramsHistory))
                            {
                                for (Int32 j = 0; j < TelegramsHistory.Count; j++)
                                {
                                    // Rows merge on exact telegram Instant, so each line lists
                                    // every column that reported at that same moment.
                                    Int32 index = Rows.FindIndex(row => row.Timestamp.CompareTo(TelegramsHistory[j].Instant) == 0);
                                    if (index < 0)
                                    {
                                        Rows.Add(new BIGReportRow(TelegramsHistory[j].Instant, reportColumns.Count));
                                        Rows[Rows.Count - 1].SetCellValue(i, TelegramsHistory[j].State);
                                    }
                                    else
                                    {
                                        Rows[index].SetCellValue(i, TelegramsHistory[j].State);
                                    }
                                }

                            }

                        }

                        myConnection.Close();
                        Rows.Sort();
                        for (Int32 i1 = 0; i1 < Rows.Count; i1++)
                        {
                            // Only the timestamp is written, as day and time, because telegram
                            // rows have no range.
                            String row = Rows[i1].Timestamp.ToString("dd/MM/yyyy") + ";" + Rows[i1].Timestamp.ToString("HH:mm:ss");
                            for (Int32 j = 0; j < Rows[i1].CellsCount; j++)
                            {
                                row = row + ";" + Rows[i1].CellValue(j).ToString();
                            }
                            ReportRows.Add(row);
                        }
                    }



                    



                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "GenerateReport ID='" + ID.ToString() + "', exception: ", ex.Message);
                result = false;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                    reader.Close();
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
            return result;

        }


        /// <summary>
        /// Links the logic IDs in a '|'-separated list to the system-defined notification of report
        /// IDReport. Each ID is added only when that exact relation is not already stored. Does
        /// nothing when the report has no such notification, and errors are only logged.
        /// </summary>
        public void SaveReportLogicsRelation(string LogicIDs, Int32 IDReport)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection();
            try
            {

                System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();

                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;

                myConnection.Open();

                // Empty entries from leading, trailing or doubled separators are skipped below.
                // For example, "3|7||" yields two inserts.
                string[] Ids = LogicIDs.Split('|');
                // ExecuteScalar takes the ID from the first row, so only one notification is used
                // even if several match.
                myCommand.CommandText = "SELECT ID FROM NOTIFICATIONS WHERE  SystemDefined=1 AND ID_Report=" + IDReport.ToString() + ";";
                object dbResult = myCommand.ExecuteScalar();
                if (dbResult != null)
                {
                    // GetUpperBound(0) is Length - 1, so the <= covers every element.
                    for (Int32 i = 0; i <= Ids.GetUpperBound(0); i++)
                    {
                        if (Ids[i].Length > 0)
                        {
                            // The existence check and the insert go as one batch, which keeps
                            // reruns from adding duplicate rows. The logic ID is passed as the
                            // @ObjectID parameter.
                            myCommand.CommandText = "IF (SELECT COUNT(ID) FROM NOTIFICATION_RELATIONS WHERE ID_Notification=" + dbResult.ToString() +
                                " AND [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + " AND [ObjectID]=@ObjectID) = 0 " +
                                "INSERT INTO NOTIFICATION_RELATIONS (ID_Notification, [ObjectKind], [ObjectID]) VALUES (" + dbResult.ToString() + ", " + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + ", @ObjectID);";
                            myCommand.Parameters.Clear();
                            myCommand.Parameters.AddWithValue("@ObjectID", Ids[i]);
                            myCommand.ExecuteNonQuery();
                        }
                    }
                }

                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "SaveLogicCalendarsRelation, exception: ", ex.Message);
            }
            finally
            {
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        /// <summary>
        /// Removes links between the listed logic IDs and the report's system-defined notification.
        /// Entries that do not parse as Int32 are dropped, so "3|x|7" deletes only relations 3 and
        /// 7.
        /// </summary>
        public void RemoveReportLogicsRelation(string LogicIDs, Int32 IDReport)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection();
            try
            {

                System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();

                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;

                myConnection.Open();

                string[] Ids = LogicIDs.Split('|');
                string Ids_List = "";
                Int32 logicID;
                // Builds a comma list of the parsed integers for the IN clause. Only integer text
                // goes into the SQL.
                for (Int32 i = 0; i <= Ids.GetUpperBound(0); i++)
                {
                    if (Ids[i].Length > 0 && Int32.TryParse(Ids[i], out logicID))
                    {
                        if (Ids_List.Length > 0)
                            Ids_List += ",";

                        Ids_List += logicID.ToString();

                    }
                }

                if (Ids_List.Length > 0)
                {
                    myCommand.CommandText = "SELECT ID FROM NOTIFICATIONS WHERE  SystemDefined=1 AND ID_Report=" + IDReport.ToString() + ";";
                    object dbResult = myCommand.ExecuteScalar();
                    if (dbResult != null)
                    {
                        // Runs only when at least one ID parsed, because an empty IN () list would
                        // be invalid SQL.
                        myCommand.CommandText = "DELETE FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + " AND [ObjectID] IN (" + Ids_List + ") AND [ID_Notification] = " + dbResult.ToString();
                        myCommand.ExecuteNonQuery();
                    }
                }

                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "RemoveLogicCalendarsRelation, exception: ", ex.Message);
            }
            finally
            {
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        /// <summary>
        /// The reverse of SaveReportLogicsRelation: links one logic ID to the notification of each
        /// report in the '|'-separated list. Unlike that method, it does not filter on
        /// SystemDefined.
        /// </summary>
        public void SaveMultipleReportLogicsRelation(Int32 idLogic, string ReportIDs)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection();
            try
            {

                System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();

                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;

                myConnection.Open();

                // Split always returns at least one element, so this test is always true. Empty
                // entries are not skipped here and go to the query as empty strings.
                string[] Ids = ReportIDs.Split('|');
                if (Ids.Length > 0)
                {
                    for (Int32 i = 0; i < Ids.Length; i++)
                    {
                        // The report ID is passed as a parameter. The first matching notification
                        // ID is then put straight into the follow-up batch text.
                        myCommand.CommandText = "SELECT ID FROM NOTIFICATIONS WHERE ID_Report=@ReportID;";
                        myCommand.Parameters.Clear();
                        myCommand.Parameters.AddWithValue("@ReportID", Ids[i]);
                        object dbResult = myCommand.ExecuteScalar();
                        if (dbResult != null)
                        {
                            // Same check-then-insert batch as above, which keeps repeated calls
                            // from creating duplicate relations.
                            myCommand.CommandText = "IF (SELECT COUNT(ID) FROM NOTIFICATION_RELATIONS WHERE ID_Notification=" + dbResult.ToString() +
                                " AND [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + " AND [ObjectID]=" + idLogic.ToString() + ") = 0 " +
                                "INSERT INTO NOTIFICATION_RELATIONS (ID_Notification, [ObjectKind], [ObjectID]) VALUES (" + dbResult.ToString() + ", " + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + ", " + idLogic.ToString() + ");";
                            myCommand.ExecuteNonQuery();
                        }
                    }
                }

                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "SaveLogicCalendarsRelation, exception: ", ex.Message);
            }
            finally
            {
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        /// <summary>
        /// Removes the link between IDLogic and the notification of each listed report. Reports
        /// without a notification are skipped.
        /// </summary>
        public void RemoveMultipleReportLogicsRelation(string ReportIDs, Int32 IDLogic)
        {
            System.Data.SqlClient.SqlConnection myConnection = new System.Data.SqlClient.SqlConnection();
            try
            {

                System.Data.SqlClient.SqlCommand myCommand = new System.Data.SqlClient.SqlCommand();

                myConnection.ConnectionString = _connectionString;
                myCommand.Connection = myConnection;
                myCommand.CommandType = System.Data.CommandType.Text;

                myConnection.Open();

                string[] Ids = ReportIDs.Split('|');
                for (Int32 i = 0; i < Ids.Length; i++)
                {
                    // One lookup per report, using the first notification found for it.
                    myCommand.CommandText = "SELECT ID FROM NOTIFICATIONS WHERE  ID_Report=@ReportID;";
                    myCommand.Parameters.Clear();
                    myCommand.Parameters.AddWithValue("@ReportID", Ids[i]);
                    object dbResult = myCommand.ExecuteScalar();
                    if (dbResult != null)
                    {
                        // Deletes only the relation row for this notification, object kind and
                        // logic ID.
                        myCommand.CommandText = "DELETE FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind]=" + ((int)global::BIG.Static.Enum.NotificationObjectKind.Report).ToString() + " AND [ObjectID] = " + IDLogic.ToString() + " AND [ID_Notification] = " + dbResult.ToString();
                        myCommand.ExecuteNonQuery();
                    }
                }

                myConnection.Close();
            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "RemoveLogicCalendarsRelation, exception: ", ex.Message);
            }
            finally
            {
                if (myConnection != null && myConnection.State != System.Data.ConnectionState.Closed)
                    myConnection.Close();
            }
        }

        #endregion



        /// <summary>
        /// Deletes rows from FromTable, filtered by Where when it is given. Both strings are
        /// inserted into the SQL text as they are, so they must already be valid SQL. Returns false
        /// and logs on any error.
        /// </summary>
        public bool DeleteRequest(String FromTable, String Where)
        {
            bool result = true;
            SqlConnection myConnection = new SqlConnection();
            try
            {
                myConnection.ConnectionString = _connectionString;
                SqlCommand myCommand = new SqlCommand();
                myCommand.Connection = myConnection;
                myCommand.CommandType = CommandType.Text;
                myConnection.Open();
                // A null or empty Where deletes every row of the table.
                if (Where != null && Where.Length > 0)
                {
                    myCommand.CommandText = "DELETE FROM " + FromTable + " WHERE " + Where + ";";
                }
                else
                {
                    myCommand.CommandText = "DELETE FROM " + FromTable + ";";
                }

                myCommand.ExecuteNonQuery();
                myConnection.Close();

            }
            catch (Exception ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "DeleteRequest", ex.Message);
                result = false;
            }
            finally
            {
                if (myConnection != null && myConnection.State != ConnectionState.Closed)
                    myConnection.Close();
            }
            return result;
        }

        /// <summary>
        /// Runs Commands in list order on a connection the caller has already opened. This method
        /// neither opens nor closes it. Execution stops at the first failing command, and commands
        /// already run are not rolled back here.
        /// </summary>
        public bool ExecuteNonQueryRequest(ref SqlConnection Connection, List<string> Commands, Int32 CommandTimeout = 30)
        {
            bool result = false;
            SqlCommand myCommand;
            Int32 i = 0;
            try
            {
                myCommand = new SqlCommand();
                myCommand.Connection = Connection;
                myCommand.CommandType = CommandType.Text;
                myCommand.CommandTimeout = CommandTimeout;
                i = 0;
                
                // The counter i stays on the failing command, so the log below can name it.
                while (i < Commands.Count)
                {
                    myCommand.CommandText = Commands[i];
                    myCommand.ExecuteNonQuery();
                    i++;
                }
                result = true;

            }
            catch (Exception ex)
            {
                // Logs the command text that threw, taken from Commands[i].
                if (_bigLogger != null)
                    _bigLogger.Log(99, GetType().Name, "ExecuteNonQueryRequest (" + Commands[i] .ToString() + ")", ex.Message);
                result = false;
            }
            
            return result;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal. For example, it's
        /// becomes it''s, and null becomes "".
        /// </summary>
        private static string EscapeSqlText(string Value)
        {
            if (Value == null)
                return "";
            return Value.Replace("'", "''");
        }

    }
}
