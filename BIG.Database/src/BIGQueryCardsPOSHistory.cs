/*
 * Reads card data from a SQL Server database: a per-range count of card states for one
 * manufacturer system, the plant code tied to a card through its environment, and a card's POS
 * history rows. Each method opens its own connection from _connectionString, runs plain SQL text,
 * and closes the reader and the connection both on the normal path and in a finally block.
 * Failures are logged through _bigLogger when one is set and never rethrown, so callers get an
 * empty or partial list or a false result. The POS history lookups all funnel through
 * GetCardPOSHistoryByWhereClause into GetCardPOSHistoryByQuery, which holds the only reader loop.
 */
using BIG.Database.Classes;
using BIG.Static.Enum;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Builds one BIGCardsSummary per card-number range for the given manufacturer system,
        /// running one aggregate query per range over the same open connection and command. The
        /// number of ranges and their bounds depend on the system: seven for BTT_Faktor, four for
        /// the STC/Satcom/SKY_CRYPTO group. The list comes back in the order the ranges are
        /// queried.
        /// </summary>
        public List<BIGCardsSummary> GetCardsSummary(ManufacturerSystem ManufacturerSystem)
        {
            // Stays empty when the system matches no case in the switch below, since there is no
            // default branch.
            List<BIGCardsSummary> Sumarru = new List<BIGCardsSummary>();
            // Created without a connection string so it exists for the finally block even if setup
            // fails; the string is assigned inside the try.
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlCmd;
            // Declared outside the try so the finally block can close a reader left open by an
            // exception.
            SqlDataReader dr = null;    //pomocný datareader

            try
            {
                SqlCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlCmd.Connection = SqlConn;
                SqlCmd.CommandType = CommandType.Text;
                // The single connection is opened once and reused by every range query below, so
                // each reader must be closed before the next ExecuteReader.
                SqlConn.Open(); //otevřu SqlConnection
                // Only the listed enum values do any work; any other ManufacturerSystem skips the
                // switch and the method returns an empty list without error.
                switch (ManufacturerSystem)   //podle typu karet - obecných nebo pojmenovaných měním parametr typu karty "@CT"
                {
                    // The seven ranges here are contiguous and together cover card numbers 1 to
                    // 999999 with no gaps or overlaps.
                    case ManufacturerSystem.BTT_Faktor:
                        {
                            // RangeFrom and RangeTo are inclusive bounds, matching the >= and <=
                            // used in the query's WHERE clause.
                            BIGCardsSummary Summary = new BIGCardsSummary();
                            Summary.Kind = CardType.COMMON;
                            Summary.RangeFrom = 1;
                            Summary.RangeTo = 999000;
                            // Used counts every row in the range, lost or not; the other columns
                            // count only rows whose LOST is 0 or NULL, except Lost, which counts
                            // LOST=1. Blocked merges both blocked states, and a Registered-state
                            // card is split by BUS_WRITTEN: 0 goes to Registered, 1 to Active. A
                            // card in Registered state with any other BUS_WRITTEN value is counted
                            // only in Used. The enum values and range bounds are numbers, so the
                            // concatenated text holds only digits.
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary.RangeTo.ToString() + ";";
                            // An aggregate query with no GROUP BY returns exactly one row even
                            // when no card falls in the range, in which case every count is 0.
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                // COUNT returns an int in SQL Server, so Convert.ToInt32 does not
                                // narrow the value.
                                Summary.Used = Convert.ToInt32(dr["Used"]);
                                Summary.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary.Active = Convert.ToInt32(dr["Active"]);
                                Summary.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            // Closing here is required: SqlConnection allows only one open reader
                            // at a time unless multiple active result sets are enabled, and the
                            // next ExecuteReader reuses the same connection.
                            dr.Close();

                            // Added after the reader is closed, so if the query throws, this range
                            // is missing from the returned list and later ranges are never
                            // queried.
                            Sumarru.Add(Summary);


                            // Investor range 999001 to 999500; it starts right after the common
                            // range's upper bound of 999000.
                            BIGCardsSummary Summary2 = new BIGCardsSummary();
                            Summary2.Kind = CardType.INVESTOR;
                            Summary2.RangeFrom = 999001;
                            Summary2.RangeTo = 999500;
                            // Same query text as for the common range; only the two range bounds
                            // differ.
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary2.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary2.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary2.Used = Convert.ToInt32(dr["Used"]);
                                Summary2.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary2.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary2.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary2.Active = Convert.ToInt32(dr["Active"]);
                                Summary2.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary2);


                            // Duty range 999501 to 999600, one hundred card numbers.
                            BIGCardsSummary Summary3 = new BIGCardsSummary();
                            Summary3.Kind = CardType.DUTY;
                            Summary3.RangeFrom = 999501;
                            Summary3.RangeTo = 999600;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary3.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary3.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary3.Used = Convert.ToInt32(dr["Used"]);
                                Summary3.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary3.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary3.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary3.Active = Convert.ToInt32(dr["Active"]);
                                Summary3.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary3);


                            // System operator range 999601 to 999700.
                            BIGCardsSummary Summary4 = new BIGCardsSummary();
                            Summary4.Kind = CardType.SYSTEM_OPERATOR;
                            Summary4.RangeFrom = 999601;
                            Summary4.RangeTo = 999700;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary4.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary4.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary4.Used = Convert.ToInt32(dr["Used"]);
                                Summary4.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary4.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary4.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary4.Active = Convert.ToInt32(dr["Active"]);
                                Summary4.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary4);


                            // Custodian range 999701 to 999800.
                            BIGCardsSummary Summary5 = new BIGCardsSummary();
                            Summary5.Kind = CardType.CUSTODIAN;
                            Summary5.RangeFrom = 999701;
                            Summary5.RangeTo = 999800;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary5.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary5.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary5.Used = Convert.ToInt32(dr["Used"]);
                                Summary5.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary5.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary5.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary5.Active = Convert.ToInt32(dr["Active"]);
                                Summary5.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary5);


                            // Company operator range 999801 to 999900.
                            BIGCardsSummary Summary6 = new BIGCardsSummary();
                            Summary6.Kind = CardType.COMPANY_OPERATOR;
                            Summary6.RangeFrom = 999801;
                            Summary6.RangeTo = 999900;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary6.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary6.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary6.Used = Convert.ToInt32(dr["Used"]);
                                Summary6.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary6.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary6.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary6.Active = Convert.ToInt32(dr["Active"]);
                                Summary6.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary6);


                            // Service range 999901 to 999999, which closes the layout at the top
                            // of the six-digit card numbers.
                            BIGCardsSummary Summary7 = new BIGCardsSummary();
                            Summary7.Kind = CardType.SERVICE;
                            Summary7.RangeFrom = 999901;
                            Summary7.RangeTo = 999999;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary7.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary7.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary7.Used = Convert.ToInt32(dr["Used"]);
                                Summary7.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary7.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary7.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary7.Active = Convert.ToInt32(dr["Active"]);
                                Summary7.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary7);
                        } break;

                    // These systems share one four-range layout, with no system operator,
                    // custodian or service summaries.
                    case ManufacturerSystem.STC:
                    case ManufacturerSystem.SatcomTechXL:
                    case ManufacturerSystem.SatcomTechGen:
                    case ManufacturerSystem.SatcomCASALL:
                    case ManufacturerSystem.SatcomCAS_HW:
                    case ManufacturerSystem.SKY_CRYPTO:
                        {
                            // The common range uses the same bounds as for BTT_Faktor, 1 to
                            // 999000.
                            BIGCardsSummary Summary = new BIGCardsSummary();
                            Summary.Kind = CardType.COMMON;
                            Summary.RangeFrom = 1;
                            Summary.RangeTo = 999000;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary.Used = Convert.ToInt32(dr["Used"]);
                                Summary.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary.Active = Convert.ToInt32(dr["Active"]);
                                Summary.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary);


                            // Investor here spans 999001 to 999800, the block that BTT_Faktor
                            // divides among investor, duty, system operator and custodian.
                            BIGCardsSummary Summary2 = new BIGCardsSummary();
                            Summary2.Kind = CardType.INVESTOR;
                            Summary2.RangeFrom = 999001;
                            Summary2.RangeTo = 999800;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary2.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary2.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary2.Used = Convert.ToInt32(dr["Used"]);
                                Summary2.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary2.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary2.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary2.Active = Convert.ToInt32(dr["Active"]);
                                Summary2.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary2);


                            // Both bounds are 999801, so this summary counts only rows with that
                            // exact card number.
                            BIGCardsSummary Summary3 = new BIGCardsSummary();
                            Summary3.Kind = CardType.DUTY;
                            Summary3.RangeFrom = 999801;
                            Summary3.RangeTo = 999801;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary3.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary3.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary3.Used = Convert.ToInt32(dr["Used"]);
                                Summary3.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary3.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary3.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary3.Active = Convert.ToInt32(dr["Active"]);
                                Summary3.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary3);


                            // Single card number 999901. For these systems, numbers 999802 to
                            // 999900 and 999902 to 999999 fall into none of the four summaries.
                            BIGCardsSummary Summary4 = new BIGCardsSummary();
                            Summary4.Kind = CardType.COMPANY_OPERATOR;
                            Summary4.RangeFrom = 999901;
                            Summary4.RangeTo = 999901;
                            SqlCmd.CommandText = "SELECT COUNT(1) as Used,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.NotRegistered).ToString() + " THEN 1 END) as NotRegistered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND ([STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedNotRegistered).ToString() + " OR [STATE]=" + ((int)global::BIG.Static.Enum.CardState.BlockedRegistered).ToString() + ") THEN 1 END) as Blocked,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=0 THEN 1 END) as Registered,COUNT(CASE WHEN ISNULL([LOST],0)=0 AND [STATE]=" + ((int)global::BIG.Static.Enum.CardState.Registered).ToString() + " AND [BUS_WRITTEN]=1 THEN 1 END) as Active,COUNT(CASE WHEN ISNULL([LOST],0)=1 THEN 1 END) as Lost FROM [CARDS] WHERE [MANUFACTURER_SYSTEM]=" + ((int)ManufacturerSystem).ToString() + " AND [CARD_NUMBER]>=" + Summary4.RangeFrom.ToString() + " AND [CARD_NUMBER]<=" + Summary4.RangeTo.ToString() + ";";
                            dr = SqlCmd.ExecuteReader();
                            if (dr.HasRows)
                            {
                                dr.Read();
                                Summary4.Used = Convert.ToInt32(dr["Used"]);
                                Summary4.NotRegistered = Convert.ToInt32(dr["NotRegistered"]);
                                Summary4.Blocked = Convert.ToInt32(dr["Blocked"]);
                                Summary4.Registered = Convert.ToInt32(dr["Registered"]);
                                Summary4.Active = Convert.ToInt32(dr["Active"]);
                                Summary4.Lost = Convert.ToInt32(dr["Lost"]);
                            }
                            dr.Close();

                            Sumarru.Add(Summary4);
                        } break;
                }

                // Normal-path close; the finally block covers the paths where an exception skipped
                // this line.
                SqlConn.Close();
            }
            catch (Exception e)
            {
                // The exception is logged with code 99 and its message only, then swallowed, so
                // the caller receives whatever summaries were added before the failure.
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetCardsSummary ManufacturerSystem=" + ManufacturerSystem.ToString() + ", exception: ", e.Message);
                }
            }
            finally
            {
                // Runs on every path; closes a reader still open after an exception and the
                // connection if it is not already closed.
                if (dr != null && (!dr.IsClosed))
                {
                    dr.Close();
                    dr = null;
                }

                if (SqlConn != null && (SqlConn.State != ConnectionState.Closed))
                {
                    SqlConn.Close();
                }
            }
            // Never null: an empty list for unmatched systems, a partial list after a failure, or
            // one entry per range.
            return Sumarru;
        }

        /// <summary>
        /// Resolves a card's plant code in two steps: it finds the instance GUIDs of the
        /// environments linked to the card, then reads the setting named after the GUID. It returns
        /// true only when exactly one distinct GUID is found and the setting value parses as an
        /// int; otherwise PlantCode is 0 unless an exception interrupts later steps.
        /// </summary>
        public bool GetPlantCodeByCardID(int CardID, out int PlantCode)
        {
            // Holds the last GUID read; it is used only when exactly one distinct GUID was found.
            string InstanceGUID = "";
            PlantCode = 0;
            // Stays false on every path except a successful parse of the setting value.
            bool PlantCodeDetected = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlCommand SqlCmd;
            SqlDataReader dr = null;    //pomocný datareader

            try
            {
                SqlCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlCmd.Connection = SqlConn;
                SqlCmd.CommandType = CommandType.Text;

                SqlConn.Open(); //otevřu SqlConnection

                // DISTINCT collapses several environment links that share the same GUID into one
                // row, so a card linked to two environments of the same instance still counts as a
                // single GUID. CardID is an int, so the concatenated text holds only digits.
                SqlCmd.CommandText = "SELECT DISTINCT INSTANCEGUID FROM ENVIRONMENT INNER JOIN CARD_ENVIRONMENT ON CARD_ENVIRONMENT.ID_ENVIRONMENT=ENVIRONMENT.ID AND CARD_ENVIRONMENT.ID_CARD=" + CardID.ToString();
                dr = SqlCmd.ExecuteReader();
                if (dr.HasRows)
                {
                    int RowsCount = 0;
                    // Counts the distinct GUIDs and keeps the last one read; only the count
                    // matters when there is more than one.
                    while (dr.Read())
                    {
                        RowsCount = RowsCount + 1;
                        InstanceGUID = dr["INSTANCEGUID"].ToString();
                    }
                    // Closed before the scalar query below, because the same connection cannot run
                    // a second command while this reader is open.
                    dr.Close();
                    // Exactly one GUID is required, so an ambiguous card yields no plant code
                    // rather than an arbitrary one.
                    if (RowsCount == 1)
                    {
                        SqlCmd.CommandText = "SELECT VALUE FROM SETTINGS WHERE NAME=@NAME;";
                        // The setting name is the GUID followed by "_PlantCode"; for a GUID G it
                        // looks up the SETTINGS row whose NAME is G_PlantCode. This value is
                        // passed as a parameter rather than concatenated.
                        SqlCmd.Parameters.AddWithValue("@NAME", InstanceGUID + "_PlantCode");
                        // When no SETTINGS row matches, ExecuteScalar returns null and ToString
                        // throws, which sends control to the catch and returns false. A NULL VALUE
                        // becomes DBNull, whose ToString is empty, so TryParse fails. Text such as
                        // "12" gives PlantCode 12 and true.
                        if (int.TryParse(SqlCmd.ExecuteScalar().ToString(), out PlantCode))
                        {
                            PlantCodeDetected = true;
                        }
                        else
                        {
                            // TryParse already sets PlantCode to 0 on failure; the assignment
                            // keeps the out value explicit.
                            PlantCodeDetected = false;
                            PlantCode = 0;
                        }
                    }
                    else //od jedné karty jsou v enviroment záznamy s NĚKOLIKA RŮZNÝMI GUIDY -> NEVRÁTÍM NIC
                    {
                        PlantCodeDetected = false;
                        PlantCode = 0;
                    }
                }
                else
                {
                    // The card has no linked environment, so there is no GUID to look up.
                    PlantCodeDetected = false;
                    PlantCode = 0;
                }
                // In the no-rows branch this is the reader's only close; in the other branch it
                // was already closed above, and Close on a closed SqlDataReader has no effect.
                dr.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    _bigLogger.Log(99, this.GetType().Name, "GetPlantCodeByCardID IDCard=" + CardID.ToString() + ", exception: ", e.Message);
                }
                // PlantCode is not reset here, so callers should rely on the returned flag rather
                // than on the out value after a failure.
                PlantCodeDetected = false;
            }
            finally
            {
                if (dr != null && (!dr.IsClosed))
                {
                    dr.Close();
                    dr = null;
                }

                if (SqlConn != null && (SqlConn.State != ConnectionState.Closed))
                {
                    SqlConn.Close();
                }
            }
            return PlantCodeDetected;
        }

        /// <summary>
        /// Wraps an optional filter into a full query on CARDS_POS_HISTORY, with rows sorted by
        /// TIMESTAMP in ascending order. The Where text is inserted verbatim after WHERE, so it
        /// must be a complete SQL condition.
        /// </summary>
        public bool GetCardPOSHistoryByWhereClause(string Where, out List<BIGCardPOSHistoryDB> CardPOSHistory)
        {
            if (Where != null && Where.Length > 0)
            {
                // For Where "ID_CARD=5" this runs SELECT * FROM CARDS_POS_HISTORY WHERE ID_CARD=5
                // ORDER BY TIMESTAMP;.
                return GetCardPOSHistoryByQuery("SELECT * FROM CARDS_POS_HISTORY WHERE " + Where + " ORDER BY TIMESTAMP;", out CardPOSHistory);
            }
            else
            {
                // A null or empty filter returns every row of the table, oldest first.
                return GetCardPOSHistoryByQuery("SELECT * FROM CARDS_POS_HISTORY ORDER BY TIMESTAMP;", out CardPOSHistory);
            }
        }

        /// <summary>
        /// Runs any query text as given and maps each returned row through CardPOSHistoryData. The
        /// query must return the columns that CardPOSHistoryData reads. Returns true only when at
        /// least one row was read and no exception occurred.
        /// </summary>
        public bool GetCardPOSHistoryByQuery(string Query, out List<BIGCardPOSHistoryDB> CardPOSHistory)
        {
            bool GotIt = false;
            SqlConnection SqlConn = new SqlConnection();
            SqlDataReader dr = null;    //pomocný datareader
            // Assigned before the try, so the out list is never null, even when opening the
            // connection fails.
            CardPOSHistory = new List<BIGCardPOSHistoryDB>();   //výsledek query - seznam záznamů s informacemi o POSHistory karty
            

            try
            {
                CardPOSHistory.Clear();
                SqlCommand SqlCmd = new SqlCommand();
                SqlConn.ConnectionString = _connectionString;
                SqlCmd.Connection = SqlConn;
                SqlCmd.CommandType = CommandType.Text;

                SqlConn.Open(); //otevřu SqlConnection

                // The query text is used unchanged, so ordering and filtering come entirely from
                // the caller.
                SqlCmd.CommandText = Query; //My si řekneme jaký Query chceme
                dr = SqlCmd.ExecuteReader();
                if (dr.HasRows)
                {
                    while (dr.Read())
                    {
                        // CardPOSHistoryData receives the reader positioned on the current row and
                        // builds one history entry from it; the list keeps the row order the query
                        // returned.
                        CardPOSHistory.Add(CardPOSHistoryData(ref dr));
                    }
                    // Set only after every row has been mapped, so an exception during mapping
                    // leaves this false.
                    GotIt = true;
                }
                else
                {
                    // An empty result returns false, the same value as a failure, so callers
                    // cannot tell "no history" from "query failed" by the flag alone.
                    GotIt = false;
                }
                dr.Close();
                SqlConn.Close();
            }
            catch (Exception e)
            {
                if (_bigLogger != null)
                {
                    // The full query text is included in the log entry, which makes a faulty WHERE
                    // clause visible in the log.
                    _bigLogger.Log(99, this.GetType().Name, "GetCardPOSHistoryByQuery QUERY='" + Query + "', exception: ", e.Message);
                }
                // The out list may still hold the rows mapped before the exception, even though
                // the method reports false.
                GotIt = false;
            }
            finally
            {
                if (dr != null && (!dr.IsClosed))
                {
                    dr.Close();
                    dr = null;
                }

                if (SqlConn != null && (SqlConn.State != ConnectionState.Closed))
                {
                    SqlConn.Close();
                }
            }
            return GotIt;
        }

        /// <summary>
        /// Returns all POS history rows for one card, oldest first; false when the card has none or
        /// the query fails.
        /// </summary>
        public bool GetCardPOSHistoryByCardID(int IDCard, out List<BIGCardPOSHistoryDB> CardPOSHistory)
        { //find all records by ID of Card
            return GetCardPOSHistoryByWhereClause("ID_CARD=" + IDCard.ToString(), out CardPOSHistory);
        }


        public bool GetCardPOSHistoryByOperation(OperationPOS Operation, out List<BIGCardPOSHistoryDB> CardPOSHistory)
        { //find all records by Operation
            // The enum is written as its numeric value, so the OPERATION column is compared as a
            // number, not by name.
            return GetCardPOSHistoryByWhereClause("OPERATION=" + ((int)Operation).ToString(), out CardPOSHistory);
        }


        /// <summary>
        /// Combines the card and operation filters with AND, so only rows matching both are
        /// returned, sorted by TIMESTAMP.
        /// </summary>
        public bool GetCardPOSHistoryByCardIDAndOperation(int IDCard, OperationPOS Operation, out List<BIGCardPOSHistoryDB> CardPOSHistory)
        { //find all records by ID and Operation
            return GetCardPOSHistoryByWhereClause("ID_CARD=" + IDCard.ToString() + " AND OPERATION=" + ((int)Operation).ToString(), out CardPOSHistory);
        }
    }
}
