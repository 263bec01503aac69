/*
 * Reads tree nodes, payment profiles, payment notes and their details, custom reports with their
 * columns, and calendars from SQL Server, and writes a per-day presence summary into an Excel
 * workbook. Each query method opens its own connection with `_connectionString`, runs a text
 * command, and turns every row into a model object whose constructor reads the current row through
 * `ref Reader`. The method returns true only if it mapped rows, except the custom report query,
 * which returns true on any run without an exception. Exceptions are logged through `_bigLogger`
 * when it is set and become a false result. The `finally` blocks close the reader and the
 * connection. The export builds one workbook and passes a shared row counter by `ref` through the
 * per-customer writer, so blocks are stacked down a single worksheet.
 */
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Shared.Classes;
using BIG.Static;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using ZXing;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Returns the direct children of `ParentNodeID`, ordered by `Handle`. For each child, the
        /// query adds `NodesCount`, the non-null IDs from a self-join on children whose
        /// `ID_ADDRESS` is null or 0, and `AddressesCount`, the non-null IDs from a second
        /// self-join on children whose `ID_ADDRESS` is above 0. Returns false both when the parent
        /// has no children and when the query fails, so callers cannot tell these apart from the
        /// result alone.
        /// </summary>
        public bool WWW_GetTreeNodesByParentID(int ParentNodeID, out List<BIGTreeNode> TreeNodes)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            // The out list is created before the `try`, so callers get a non-null, possibly empty
            // list even when the query throws.
            TreeNodes = new List<BIGTreeNode>();

            try
            {
                TreeNodes.Clear();

                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                // The parent ID is an `int` formatted into the text. The `GROUP BY` repeats every
                // non-aggregated column so that the two `COUNT`s are computed per child row.
                Command.CommandText = " SELECT " +
                                        " TREENODES.[ID], " +
                                        " TREENODES.[NODE_NAME], " +
                                        " TREENODES.[Handle], " +
                                        " TREENODES.[ID_PARENT_TREENODE], " +
                                        " COUNT(TREENODES_Nodes.[ID]) AS NodesCount, " +
                                        " COUNT(TREENODES_Addresses.[ID]) AS AddressesCount " +
                                        " FROM TREENODES " +
                                        " LEFT OUTER JOIN TREENODES TREENODES_Nodes ON TREENODES_Nodes.[ID_PARENT_TREENODE]=TREENODES.[ID] AND ISNULL(TREENODES_Nodes.ID_ADDRESS,0)=0 " +
                                        " LEFT OUTER JOIN TREENODES TREENODES_Addresses ON TREENODES_Addresses.[ID_PARENT_TREENODE]=TREENODES.[ID] AND ISNULL(TREENODES_Addresses.ID_ADDRESS,0)>0 " +
                                        " WHERE TREENODES.[ID_PARENT_TREENODE]=" + ParentNodeID.ToString() +
                                        " GROUP BY " +
                                        " TREENODES.[ID], " +
                                        " TREENODES.[NODE_NAME], " +
                                        " TREENODES.[Handle], " +
                                        " TREENODES.[ID_PARENT_TREENODE] " +
                                        " ORDER BY TREENODES.[ID_PARENT_TREENODE],TREENODES.[Handle];";


                Reader = Command.ExecuteReader();

                // No rows leaves the list empty and yields false. This is the same result a
                // failure gives.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        TreeNodes.Add(new BIGTreeNode(ref Reader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetTreeNodesByParentID, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                // Runs after both the normal path and the catch path. The `IsClosed` and `State`
                // checks keep a second close from being attempted after the `try` already closed
                // both.
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;

        }



        /// <summary>
        /// Loads rows from `PAYMENT_PROFILES`. `Where` is inserted right after the keyword `WHERE`,
        /// so it must be a bare condition with no leading `AND`, unlike the payment note methods.
        /// An empty string returns every profile.
        /// </summary>
        public bool WWW_GetPaymentProfile(string Where, out List<BigPaymentProfile> PaymentProfiles)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;
            PaymentProfiles = new List<BigPaymentProfile>();

            try
            {
                PaymentProfiles.Clear();

                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                // `DISTINCT` collapses rows that are identical across all seven selected columns.
                Command.CommandText = "SELECT DISTINCT ID, DESCRIPTION, UNIT_PRICE, DISCOUNT_1, DISCOUNT_2,  DISCOUNT_3, DISCOUNT_4 FROM PAYMENT_PROFILES";
                if (Where != "")
                {
                    Command.CommandText += " WHERE " + Where;
                }


                Reader = Command.ExecuteReader();

                // An empty table or an unmatched filter returns false with an empty list.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        PaymentProfiles.Add(new BigPaymentProfile(ref Reader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetPaymentProfile, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }


        /// <summary>
        /// Builds an `AND`-prefixed filter for `WWW_GetPaymentNoteByWhereClause`. A note is kept
        /// only when its `START_DATE` is on or after `fromDate` and its `END_DATE` is on or before
        /// `toDate`, so its whole span must lie inside the range.
        /// </summary>
        public bool WWW_GetPaymentNote(string name, string description, DateTime fromDate, DateTime toDate, bool includeTemporaryReport, out List<BIGPaymentNote> PaymentNote)
        {
            string WhereClause = " AND START_DATE >= " + BIG.Static.Conversion.DateTimeToSQL(fromDate) + " AND END_DATE <= " + BIG.Static.Conversion.DateTimeToSQL(toDate);
            PaymentNote = new List<BIGPaymentNote>();

            if (name != "")
            {
                // Substring match: `name` "Rossi" becomes `AND IDENTIFICATION LIKE '%Rossi%'`.
                // Single quotes are doubled, so "O'Hara" becomes "O''Hara". A null `name` passes
                // the `!= ""` test and becomes `'%%'`.
                WhereClause += " AND IDENTIFICATION LIKE '%" + (name ?? "").Replace("'", "''") + "%'";
            }
            if (description != "")
            {
                // Same substring match against `CUSTOM_DESCRIPTION`, with quotes doubled.
                WhereClause += " AND CUSTOM_DESCRIPTION LIKE '%" + description.ToString().Replace("'", "''") + "%'";
            }
            if (!includeTemporaryReport)
            {
                // When `includeTemporaryReport` is false, only notes whose `TEMP_ID` is 0 are
                // kept.
                WhereClause += " AND PAYMENT_NOTES.TEMP_ID = 0 ";
            }

            return WWW_GetPaymentNoteByWhereClause(WhereClause, out PaymentNote);

        }

        /// <summary>
        /// Runs the payment note query with `Where` appended after `WHERE 1=1`. Each condition in
        /// the fragment must therefore start with `AND`, and an empty fragment returns every note.
        /// The `LEFT OUTER JOIN` keeps notes that have no matching environment row, with nulls in
        /// `IDENTIFICATION` and `idEnvironment`.
        /// </summary>
        public bool WWW_GetPaymentNoteByWhereClause(string Where, out List<BIGPaymentNote> PaymentNote)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;
            PaymentNote = new List<BIGPaymentNote>();

            try
            {
                PaymentNote.Clear();

                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                Command.CommandText = "SELECT PAYMENT_NOTES.ID, REGISTRATION_DATETIME, START_DATE, END_DATE, AMOUNT, NOTES, DESCRIPTION_ENVIRONMENT AS IDENTIFICATION, CUSTOM_DESCRIPTION, ENVIRONMENT.ID AS idEnvironment FROM PAYMENT_NOTES LEFT OUTER JOIN ENVIRONMENT ON ENVIRONMENT.ID = PAYMENT_NOTES.ID_ENVIRONMENT WHERE 1=1 ";
                if (Where != "")
                {
                    Command.CommandText += Where;
                }

                Reader = Command.ExecuteReader();


                // Returns false with an empty list when nothing matches the filter.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        PaymentNote.Add(new BIGPaymentNote(ref Reader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetPaymentNote, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }



        /// <summary>
        /// Filters details by parent note. The `int` is formatted into an `AND` condition for the
        /// where-clause method.
        /// </summary>
        public bool WWW_GetPaymentNoteDetailByIDPaymentNote(int idPaymentNote, out List<BIGPaymentNoteDetail> PaymentNoteDatails)
        {
            return WWW_GetPaymentNoteDetailByWhereClause(" AND ID_PAYMENT_NOTE = " + idPaymentNote.ToString(), out PaymentNoteDatails);
        }


        /// <summary>
        /// Loads note details with their entity, address, environment and profile data. `Where`
        /// follows `WHERE 1 = 1` and must start with `AND`. The three `INNER JOIN`s drop any detail
        /// whose entity, address or environment row is missing. The `LEFT JOIN` keeps entities that
        /// have no payment profile, with null profile fields.
        /// </summary>
        public bool WWW_GetPaymentNoteDetailByWhereClause(string Where, out List<BIGPaymentNoteDetail> PaymentNoteDatails)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            PaymentNoteDatails = new List<BIGPaymentNoteDetail>();

            try
            {
                PaymentNoteDatails.Clear();

                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                // `DISTINCT` removes repeated rows produced by the joins. The alias
                // `ID_MESURE_UNIT` is the name the row is exposed under, spelled as written here.
                Command.CommandText = "SELECT DISTINCT PAYMENT_NOTE_DETAILS.*,[PAYMENT_ENTITIES].ID_ADDRESS, ADDRESSES.NAME AS ADDRESS_NAME, ADDRESSES.ID_MEASURE_UNIT AS ID_MESURE_UNIT, \r\n" +
                        "                        [PAYMENT_ENTITIES].DESCRIPTION AS DESCRIPTION_ENTITY, ENVIRONMENT.CUSTOM_DESCRIPTION AS ENVIRONMENT_CUSTOM_DESCRIPTION, [PAYMENT_PROFILES].DESCRIPTION AS PAYMENT_PROFILE_DESCRIPTION,\r\n" +
                        "                        [PAYMENT_PROFILES].ID AS ID_PAYMENT_PROFILE\r\n" +
                        "                        FROM PAYMENT_NOTE_DETAILS\r\n" +
                        "                        INNER JOIN [PAYMENT_ENTITIES] ON PAYMENT_NOTE_DETAILS.ID_PAYMENT_ENTITY = [PAYMENT_ENTITIES].ID\r\n" +
                        "                        INNER JOIN [ADDRESSES] ON [PAYMENT_ENTITIES].ID_ADDRESS = [ADDRESSES].ID\r\n" +
                        "                        INNER JOIN [ENVIRONMENT] ON [PAYMENT_ENTITIES].ID_ENVIRONMENT = ENVIRONMENT.ID\r\n" +
                        "                        LEFT JOIN [PAYMENT_PROFILES] ON [PAYMENT_ENTITIES].[ID_PAYMENT_PROFILE] = [PAYMENT_PROFILES].[ID]\r\n" +
                        "                         WHERE 1 = 1 " + Where;


                Reader = Command.ExecuteReader();

                // No matching details returns false and an empty list.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        PaymentNoteDatails.Add(new BIGPaymentNoteDetail(ref Reader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetPaymentNoteDetailByWhereClause, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }




       /// <summary>
       /// Writes one customer's presence block into `worksheetPart`. A title goes on `row - 1` and
       /// column headers on `row`. Then each day from `StartDate` through `EndDate` inclusive gets
       /// its own row. On return, `row` points at the last day row, and the caller uses that to
       /// place the next block. Exceptions are logged and swallowed, so the caller goes on and
       /// still saves the sheet.
       /// </summary>
       public void ExportPresenceForCustomerInPeriodSingleDAy(ref uint row, string CustomerName, string NRoom, DateTime StartDate, DateTime EndDate, string DestintionFullPath, ref WorksheetPart worksheetPart)
        {
            try
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportPresenceForCustomerInPeriodSingleDay, row=" + row.ToString() + " CustomerName=" + CustomerName + ", NRoom=" + NRoom + ", StartDate=" + StartDate.ToString() + ", EndDate=" + EndDate.ToString() + ", DestintionFullPath=" + DestintionFullPath);


                List<BIGHistoryPresence> ret;
                // History is requested up to `EndDate` plus one day, so presences on the final day
                // are included. If the call returns false, nothing is written and `row` stays
                // unchanged.
                if (WWW_GetHistoryPresences(CustomerName, NRoom, "", BIG.Static.Conversion.DateTimeToSQL(StartDate), BIG.Static.Conversion.DateTimeToSQL(EndDate.AddDays(1)), 999, out ret))
                {
                    // 67 is the character code of 'C', the first "Ingresso" column.
                    // `Convert.ToChar` turns the running value into the column letter.
                    int col = 67;
                    DateTime currentDate = DateTime.MinValue;
                    int Hours = 0;
                    int Minutes = 0;

                    //INTESTAZIONE
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "A", row - 1, "Riepilogo ore " + CustomerName.ToUpper() + " sull'ingresso '" + NRoom.ToUpper() + "' dal " + StartDate.ToShortDateString() + " al " + EndDate.ToShortDateString());
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "A", row, "Data");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "B", row, "Giorno");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "C", row, "Ingresso 1");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "D", row, "Uscita 1");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "E", row, "Ingresso 2");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "F", row, "Uscita 2");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "G", row, "Ingresso 3");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "H", row, "Uscita 3");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "I", row, "Ingresso 4");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "J", row, "Uscita 4");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "K", row, "Ingresso 5");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "L", row, "Uscita 5");
                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "M", row, "Totale ore giornaliere");

                    // Declared outside the day loop, so the last written exit time carries over
                    // from one day to the next.
                    DateTime LastValidTimestampOut = DateTime.MinValue;

                    // Inclusive day count: a start on day 1 at 00:00 and an end on day 3 at 00:00
                    // give `TotalDays` 2, so `i` runs 0, 1, 2 and writes three rows. A fractional
                    // span such as 2.5 also stops at `i` = 2.
                    for (int i = 0; i <= (EndDate - StartDate).TotalDays; i++)
                    {
                        row++;
                        currentDate = StartDate.AddDays(i).Date;
                        Hours = 0;
                        // `col` goes back to 'C' on each day. `Hours` is reset too, but it
                        // accumulates minutes, not hours.
                        col = 67;

                        OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "A", row, currentDate.Date.ToShortDateString());
                        OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "B", row, currentDate.ToString("ddd"));

                        // Picks the presences whose entry date is the current day and processes
                        // them in entry-time order, so the pairs fill left to right
                        // chronologically.
                        foreach (BIGHistoryPresence h in ret.FindAll(p => p.timestampIn.Date == currentDate.Date).OrderBy(presence => presence.timestampIn))
                        {
                            // Only records with `Result` 40 or 60 are written. All others are
                            // ignored and take no columns.
                            if(h.Result == 40 || h.Result == 60)
                            {
                                // A record whose exit time equals the last written exit is skipped
                                // entirely. This keeps records that share an exit from producing a
                                // second pair.
                                if (LastValidTimestampOut != h.timestampOut)
                                {
                                    OpenXML.CreateCellWithValue(worksheetPart.Worksheet, Convert.ToChar(col).ToString(), row, h.timestampIn.ToShortTimeString());

                                    if (h.timestampOut != DateTime.MinValue)
                                    {
                                        // An exit on a later date than the entry leaves the exit
                                        // cell empty and adds no minutes. The entry time is still
                                        // written and the column still advances.
                                        if (h.timestampOut.Date == h.timestampIn.Date)
                                        {
                                            OpenXML.CreateCellWithValue(worksheetPart.Worksheet, Convert.ToChar(col + 1).ToString(), row, h.timestampOut.ToShortTimeString());

                                            // Minutes are rounded to the nearest whole number. A
                                            // zero or negative duration is not added to the daily
                                            // total.
                                            Minutes = Convert.ToInt32((h.timestampOut - h.timestampIn).TotalMinutes);
                                            if (Minutes > 0)
                                            {
                                                Hours += Minutes;
                                            }
                                            LastValidTimestampOut = h.timestampOut;
                                        }
                                    }
                                    // Each written pair moves two columns to the right: C/D, then
                                    // E/F, and so on.
                                    col += 2;
                                }
                            }
                        }

                        if (Hours > 0)
                        {
                            // Formats the accumulated minutes as hh:mm:00. For example, 135
                            // minutes gives 135/60 = 2 and 135%60 = 15, so the cell reads
                            // "02:15:00". Days with no counted minutes leave column M empty.
                            OpenXML.CreateCellWithValue(worksheetPart.Worksheet, "M", row, (Hours / 60).ToString("D2") + ":" + (Hours % 60).ToString("D2") + ":00");
                        }

                    }
                }
                else
                {
                    if (_bigLogger != null)
                        _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "ExportPresenceForCustomerInPeriodSingleDAy, No presence readed! ");
                }

                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportPresenceForCustomerInPeriodSingleDay, exiting row=" + row.ToString());
            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ExportPresenceForCustomerInPeriodSingleDAy, exception: ", Ex.Message);
            }
        }



        /// <summary>
        /// Creates a new workbook and fills its first worksheet with one block per customer. It
        /// returns false on an exception or when no worksheet is found. It returns true otherwise,
        /// even if a per-customer call logged an error.
        /// </summary>
        public bool ExportPresenceForCustomerInPeriod(string CustomerName, string NRoom, DateTime StartDate, DateTime EndDate, string DestintionFullPath)
        {
            bool ReturnValue = true;
            System.Exception exObj = null;

            try
            {
                // `DestintionFullPath` is treated as a folder. Spaces in the customer and room
                // names become underscores, and the current year, month, day, hour and minute are
                // appended without zero padding. Month 3, day 7, 9:05 gives "_3_7_9_5.xlsx". Two
                // exports with the same names in the same minute produce the same path.
                DestintionFullPath += "\\Export_" + CustomerName.Replace(" ", "_") + "_" + NRoom.Replace(" ", "_") + "_" + DateTime.Now.Year.ToString() + "_" + DateTime.Now.Month.ToString() + "_" + DateTime.Now.Day.ToString() + "_" + DateTime.Now.Hour.ToString() + "_" + DateTime.Now.Minute.ToString() + ".xlsx";
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_INFO, "ExportPresenceForCustomerInPeriod, CustomerName=" + CustomerName + ", NRoom=" + NRoom + ", StartDate=" + StartDate.ToString() + ", EndDate=" + EndDate.ToString() + ", DestintionFullPath=" + DestintionFullPath);

                OpenXML.CreateSpreadsheetWorkbook(DestintionFullPath);

                // The workbook is created first and then reopened for editing. The `using`
                // disposes the document on every exit, including the early `return false` below.
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(DestintionFullPath, true))
                {
                    WorksheetPart worksheetPart = OpenXML.GetFirstWorksheet(document);

                    if (worksheetPart != null)
                    {
                        // Starting at row 3 puts the first title on row 2 and its headers on row
                        // 3.
                        uint row = 3;

                        // "TUTTI" or "ALL", in any letter case, exports every staff member
                        // returned with an empty filter. Each is named as "Surname Name".
                        if (CustomerName.ToUpper() == "TUTTI" || CustomerName.ToUpper() == "ALL")
                        {
                            List<BIG.Database.Classes.BIGCustomerStaffDB> AllCustomerStaff;
                            if (GetCustomerStaffByWhereClause("", out AllCustomerStaff, out exObj, false))
                            {
                                for (int i = 0; i < AllCustomerStaff.Count(); i++)
                                {
                                    ExportPresenceForCustomerInPeriodSingleDAy(ref row, AllCustomerStaff[i].Surname + " " + AllCustomerStaff[i].Name, NRoom, StartDate, EndDate, DestintionFullPath, ref worksheetPart);
                                    // After a block, `row` is the last day row R. Adding 3 puts
                                    // the next title on R+2 and its headers on R+3, which leaves
                                    // row R+1 blank between blocks.
                                    row += 3;
                                }
                            }
                        }
                        else
                        {
                            ExportPresenceForCustomerInPeriodSingleDAy(ref row, CustomerName, NRoom, StartDate, EndDate, DestintionFullPath, ref worksheetPart);
                        }


                        // The save happens only after all blocks are written, so any cells written
                        // before a swallowed per-customer error are kept.
                        worksheetPart.Worksheet.Save();
                    }
                    else
                    {
                        if (_bigLogger != null)
                            _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, "ExportPresenceForCustomerInPeriod, No worksheet found! ");
                        return false;
                    }
                }
            }
            catch (Exception Ex)
            {
                ReturnValue = false;
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "ExportPresenceForCustomerInPeriod, exception: ", Ex.Message);
            }

            return ReturnValue;
        }




        /// <summary>
        /// Wraps the where-clause query with an `AND REPORTS.ID` filter. Because that query returns
        /// true even with no rows, an unknown ID gives true with the freshly constructed
        /// `BIGReport`. Callers need to check the returned object, not just the flag.
        /// </summary>
        public bool WWW_GetCustomReportByID(int ID, out BIGReport ReturnReport)
        {
            ReturnReport = new BIGReport();
            List<BIGReport> tmpReportList;
            bool ReturnValue = WWW_GetCustomReportByWhereClause(" AND REPORTS.ID = " + ID.ToString(), out tmpReportList);
            if (ReturnValue && tmpReportList.Count > 0)
                ReturnReport = tmpReportList[0];
            return ReturnValue;
        }

        /// <summary>
        /// Loads reports in two phases on one connection. First, a nested query: `T1` holds the
        /// reports matching `Where` (which must start with `AND`) plus the receivers from a
        /// system-defined report notification. `T2` adds the number of report columns. The outer
        /// level adds each notification ID and counts linked `BIGLOGICS` rows as `SchedulesCount`.
        /// Second, schedule IDs are fetched per report.
        /// </summary>
        public bool WWW_GetCustomReportByWhereClause(string Where, out List<BIGReport> reportList)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlCommand Command;
            SqlDataReader Reader = null;
            reportList = new List<BIGReport>();

            try
            {
                reportList.Clear();

                Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                // The `GROUP BY` lists must name every `T1`/`T2` column that is selected outside
                // an aggregate. A column added to `REPORTS` has to be added to both lists, or the
                // statement fails.
                Command.CommandText = "SELECT T2.*, [NOTIFICATIONS].ID AS NotificationID,  COUNT([BIGLOGICS].ID) AS SchedulesCount "
                                        + "FROM (SELECT T1.*, COUNT(REPORTS_COLUMNS.ID) AS COLUMN_COUNT FROM "
                                        + "(SELECT REPORTS.*, NOTIFICATIONS.[ReportReceivers] AS SENDMAIL FROM REPORTS LEFT OUTER JOIN NOTIFICATIONS ON NOTIFICATIONS.WithReport=1 AND NOTIFICATIONS.ID_Report=REPORTS.[ID] AND NOTIFICATIONS.SystemDefined=1 WHERE 1 = 1 " + Where + " ) AS T1 "
                                        + "LEFT OUTER JOIN REPORTS_COLUMNS ON REPORTS_COLUMNS.ID_REPORT = T1.ID "
                                        + "GROUP BY T1.ID, T1.NAME, T1.DESCRIPTION, T1.PERIOD, T1.PERIOD_UM, T1.USERNAME, T1.TIMESTAMP, T1.SENDMAIL "
                                        + ") AS T2 "
                                        + "LEFT OUTER JOIN [NOTIFICATIONS] ON [NOTIFICATIONS].ID_Report = T2.ID "
                                        + "LEFT OUTER JOIN [NOTIFICATION_RELATIONS] ON [NOTIFICATION_RELATIONS].ID_Notification = [NOTIFICATIONS].ID "
                                        + "LEFT OUTER JOIN [BIGLOGICS] ON [BIGLOGICS].ID = [NOTIFICATION_RELATIONS].ObjectID "
                                        + "GROUP BY T2.ID, T2.NAME, T2.DESCRIPTION, T2.PERIOD, T2.PERIOD_UM, T2.USERNAME, T2.TIMESTAMP, T2.SENDMAIL, " 
                                        + " [NOTIFICATIONS].ID, T2.COLUMN_COUNT ORDER BY ID ASC";



                Reader = Command.ExecuteReader();

                // Unlike the other queries here, no rows is not treated as failure, and
                // `ReturnValue` is set to true further down.
                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        reportList.Add(new BIGReport(ref Reader));
                    }
                }
                // The reader must be closed before the same connection runs the scalar commands
                // below. A connection cannot execute another command while a reader is open on it.
                Reader.Close();

                for (int i = 0; i < reportList.Count; i++)
                {
                    // Reports without schedules make no extra query and keep their default
                    // `SchedulesIDs`.
                    if (reportList[i].SchedulesCount > 0)
                    {
                        // `FOR XML PATH('')` joins the `ObjectID`s of relations with `ObjectKind`
                        // 7 into one string, each followed by '|'. For example, IDs 12 and 15 give
                        // "12|15|" with a trailing separator. `ISNULL` turns no match into an
                        // empty string.
                        Command.CommandText = "SELECT CONVERT(varchar(max), ISNULL((SELECT CONVERT(varchar(10), [ObjectID]) + '|' FROM [NOTIFICATION_RELATIONS] WHERE [ObjectKind] = 7 AND [ID_Notification] = " + reportList[i].NotificationID.ToString() + " FOR XML PATH ('')), '')) AS SchedulesIDs";
                        reportList[i].SchedulesIDs = Command.ExecuteScalar().ToString();
                    }
                }

                ReturnValue = true;
                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCustomReport, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }




        /// <summary>
        /// Returns the columns of one report, sorted by `COLUMN_ORDER`, with the linked data
        /// process fields. The `LEFT OUTER JOIN` keeps columns that have no data process, with null
        /// `DATAPROCESS_` fields. Returns false with an empty list when the report has no columns.
        /// </summary>
        public bool WWW_GetCustomReportColumn(int idReport, out List<BIGReportColumn> reportColumns)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            reportColumns = new List<BIGReportColumn>();

            try
            {
                reportColumns.Clear();

                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                Command.CommandText = "SELECT REPORTS_COLUMNS.*, DATA_PROCESS.[ID] AS ID_DATA_PROCESS, DATA_PROCESS.[Name] AS DATAPROCESS_NAME, DATA_PROCESS.ObjectKind AS DATAPROCESS_OBJECTKIND, DATA_PROCESS.Address AS DATAPROCESS_ADDRESS FROM REPORTS_COLUMNS LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID = REPORTS_COLUMNS.ID_DataProcess WHERE ID_REPORT = " + idReport.ToString() + " ORDER BY REPORTS_COLUMNS.[COLUMN_ORDER];";


                Reader = Command.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        reportColumns.Add(new BIGReportColumn(ref Reader));
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCustomReportColumn, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Loads a single report column by its ID. If the query returned several rows, the loop
        /// would keep only the last one. When no row matches, `column` stays null and the result is
        /// false.
        /// </summary>
        public bool WWW_GetCustomReportColumnByID(int idColumn, out BIGReportColumn column)
        {
            bool ReturnValue = false;
            SqlConnection Connection = new SqlConnection();
            SqlDataReader Reader = null;
            column = null;

            try
            {
                SqlCommand Command = new SqlCommand();
                Connection.ConnectionString = _connectionString;
                Command.Connection = Connection;
                Command.CommandType = CommandType.Text;


                Connection.Open();
                Command.CommandText = "SELECT REPORTS_COLUMNS.*, DATA_PROCESS.[ID] AS ID_DATA_PROCESS, DATA_PROCESS.[Name] AS DATAPROCESS_NAME, DATA_PROCESS.ObjectKind AS DATAPROCESS_OBJECTKIND, DATA_PROCESS.Address AS DATAPROCESS_ADDRESS FROM REPORTS_COLUMNS LEFT OUTER JOIN DATA_PROCESS ON DATA_PROCESS.ID = REPORTS_COLUMNS.ID_DataProcess WHERE REPORTS_COLUMNS.ID = " + idColumn.ToString() + " ORDER BY REPORTS_COLUMNS.[COLUMN_ORDER];";


                Reader = Command.ExecuteReader();

                if (Reader.HasRows)
                {
                    while (Reader.Read())
                    {
                        column = new BIGReportColumn(ref Reader);
                    }
                    ReturnValue = true;
                }
                else
                {
                    ReturnValue = false;
                }
                Reader.Close();

                Connection.Close();

            }
            catch (Exception Ex)
            {
                if (_bigLogger != null)
                    _bigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "WWW_GetCustomReportColumnByID, exception: ", Ex.Message);
                ReturnValue = false;
            }
            finally
            {
                if (Reader != null && !Reader.IsClosed)
                {
                    Reader.Close();
                }
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                {
                    Connection.Close();
                }
            }

            return ReturnValue;
        }

        /// <summary>
        /// Delegates to `WWW_GetCalendarByWhereClause` with an `AND CALENDARS.ID` filter, passing
        /// the user ID and language through. The result is true only when that call succeeds and
        /// returns at least one calendar, and the first calendar is then used. Otherwise `calendar`
        /// keeps the fresh `BIGCalendar`, and `ExceptionObj` carries whatever the delegated call
        /// set.
        /// </summary>
        public bool WWW_GetCalendarsByID(int idUser, string userLang, int idCalendar, out BIGCalendar calendar, out Exception ExceptionObj)
        {
            List<BIGCalendar> calendars = null;
            calendar = new BIGCalendar();
            ExceptionObj = null;
            bool ret = false;

            if (WWW_GetCalendarByWhereClause(idUser, userLang, " AND CALENDARS.ID = " + idCalendar.ToString(), out calendars, out ExceptionObj))
            {
                if (calendars.Count > 0)
                {
                    calendar = calendars[0];
                    ret = true;
                }
            }

            return ret;
        }

    }
}
