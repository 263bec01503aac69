/*
 * Translates card-type enum values into each other and into display labels, and loads import-card
 * and card-area records from SQL Server. The two mapping methods convert between CardType and
 * MAC_CardType, and the label methods turn enum values into text. Each record kind follows the
 * same chain: the ByID method builds a where clause, the ByWhereClause method wraps it in a full
 * SELECT, and the ByQuery method runs it and builds one object per row. A ByQuery method reports
 * success only when rows come back. Every call opens its own connection from _connectionString and
 * closes it before returning, and errors are written to _bigLogger when one is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BIG.Shared.Classes;
using BIG.Database.Classes;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        /// <summary>
        /// Maps a Salto card kind to a display label. The labels do not follow the enum names:
        /// SaltoIS_LtMaster yields "Staff" and SaltoIS_LtOffline yields "Maintenance".
        /// </summary>
        public string GetSaltoCardTypeAsString(BIG.Static.Enum.SaltoIS_LTCardType CardType)
        {
            switch (CardType)
            {
                case BIG.Static.Enum.SaltoIS_LTCardType.SaltoIS_LtGuest:
                    return "Guest";
                case BIG.Static.Enum.SaltoIS_LTCardType.SaltoIS_LtMaster:
                    return "Staff";
                case BIG.Static.Enum.SaltoIS_LTCardType.SaltoIS_LtOffline:
                    return "Maintenance";
                case BIG.Static.Enum.SaltoIS_LTCardType.SaltoIS_LtInstaller:
                    return "Installer";
                // Any other value, including an integer cast into the enum with no named member,
                // ends up here and yields "Unknown" instead of throwing.
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Converts a CardType to its MAC_CardType. Several CardType values collapse into one MAC
        /// value, so the mapping is not one-to-one, and GetCardTypeOnMacCardType cannot restore the
        /// original for those values.
        /// </summary>
        public BIG.Static.Enum.MAC_CardType GetMACCardTypeOnCardType(BIG.Static.Enum.CardType CardType)
        {
            // ROOM is preset, so any CardType without a case in the switch comes back as ROOM
            // rather than raising an error.
            BIG.Static.Enum.MAC_CardType eCardType = BIG.Static.Enum.MAC_CardType.ROOM;

            switch (CardType)
            {
                case BIG.Static.Enum.CardType.ROOM:
                    eCardType = BIG.Static.Enum.MAC_CardType.ROOM;
                    break;
                case BIG.Static.Enum.CardType.SERVICE:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                // MAINTENANCE, INSTALLER, SECURITY, ASSISTANCE and PROGRAMMING all map to SERVICE,
                // the same as SERVICE itself. A round trip through GetCardTypeOnMacCardType
                // therefore turns INSTALLER into SERVICE.
                case BIG.Static.Enum.CardType.MAINTENANCE:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                case BIG.Static.Enum.CardType.INSTALLER:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                case BIG.Static.Enum.CardType.SECURITY:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                case BIG.Static.Enum.CardType.ASSISTANCE:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                case BIG.Static.Enum.CardType.PROGRAMMING:
                    eCardType = BIG.Static.Enum.MAC_CardType.SERVICE;
                    break;
                // Single catering areas 1 to 10 keep their number. Combined sets take the MAC
                // numbers that follow, in the order listed: CATERING_1_2 becomes CATERING_11 and
                // CATERING_ALL becomes CATERING_15.
                case BIG.Static.Enum.CardType.CATERING:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_1;
                    break;
                case BIG.Static.Enum.CardType.CATERING_2:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_2;
                    break;
                case BIG.Static.Enum.CardType.CATERING_3:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_3;
                    break;
                case BIG.Static.Enum.CardType.CATERING_4:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_4;
                    break;
                case BIG.Static.Enum.CardType.CATERING_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_5;
                    break;
                case BIG.Static.Enum.CardType.CATERING_6:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_6;
                    break;
                case BIG.Static.Enum.CardType.CATERING_7:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_7;
                    break;
                case BIG.Static.Enum.CardType.CATERING_8:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_8;
                    break;
                case BIG.Static.Enum.CardType.CATERING_9:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_9;
                    break;
                case BIG.Static.Enum.CardType.CATERING_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_10;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1_2:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_11;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1_2_3:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_12;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1_2_3_4:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_13;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1_2_3_4_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_14;
                    break;
                case BIG.Static.Enum.CardType.CATERING_ALL:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_15;
                    break;
                // The ALL_1_5, ALL_1_10, ALL_1_20 and ALL_1_30 values keep the same member names
                // in both enums.
                case BIG.Static.Enum.CardType.CATERING_ALL_1_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_5;
                    break;
                case BIG.Static.Enum.CardType.CATERING_2_3_4_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_16;
                    break;
                case BIG.Static.Enum.CardType.CATERING_3_4_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_17;
                    break;
                case BIG.Static.Enum.CardType.CATERING_4_5:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_18;
                    break;
                case BIG.Static.Enum.CardType.CATERING_6_7_8_9_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_19;
                    break;
                case BIG.Static.Enum.CardType.CATERING_7_8_9_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_20;
                    break;
                case BIG.Static.Enum.CardType.CATERING_8_9_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_21;
                    break;
                case BIG.Static.Enum.CardType.CATERING_9_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_22;
                    break;
                case BIG.Static.Enum.CardType.CATERING_1_2_3_4_5_6:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_23;
                    break;
                case BIG.Static.Enum.CardType.CATERING_ALL_1_10:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_10;
                    break;
                case BIG.Static.Enum.CardType.CATERING_ALL_1_20:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_20;
                    break;
                case BIG.Static.Enum.CardType.CATERING_ALL_1_30:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_30;
                    break;
                // Single areas 11 to 13 do not keep their number. CATERING_11 becomes MAC
                // CATERING_32, 12 becomes 33 and 13 becomes 34, so matching the two enums by name
                // here gives the wrong value.
                case BIG.Static.Enum.CardType.CATERING_11:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_32;
                    break;
                case BIG.Static.Enum.CardType.CATERING_12:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_33;
                    break;
                case BIG.Static.Enum.CardType.CATERING_13:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_34;
                    break;
                // Combined sets above area 10 map to MAC values 48 to 57 and 64 to 66 in the order
                // written, not in the numeric order of their areas. CATERING_11_12_13_14_15_16_17
                // maps to 50 and CATERING_11_12_13_14_15_16 maps to 51. Each pair must match its
                // case in the reverse switch.
                case BIG.Static.Enum.CardType.CATERING_11_12_13:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_48;
                    break;
                case BIG.Static.Enum.CardType.CATERING_11_12_13_14_15:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_49;
                    break;
                case BIG.Static.Enum.CardType.CATERING_11_12_13_14_15_16_17:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_50;
                    break;
                case BIG.Static.Enum.CardType.CATERING_11_12_13_14_15_16:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_51;
                    break;
                case BIG.Static.Enum.CardType.CATERING_14_15_16_17:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_52;
                    break;
                case BIG.Static.Enum.CardType.CATERING_19_20_21:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_53;
                    break;
                case BIG.Static.Enum.CardType.CATERING_19_20:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_54;
                    break;
                case BIG.Static.Enum.CardType.CATERING_16_17_19_20:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_55;
                    break;
                case BIG.Static.Enum.CardType.CATERING_18_19_20_21:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_56;
                    break;
                case BIG.Static.Enum.CardType.CATERING_12_13_14_15_16_17:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_57;
                    break;
                case BIG.Static.Enum.CardType.CATERING_21_22_23_24_25:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_64;
                    break;
                case BIG.Static.Enum.CardType.CATERING_21_22_23_24:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_65;
                    break;
                // CATERING_22 is a single area, yet it maps to MAC CATERING_66. It does not map to
                // MAC CATERING_22, which here stands for CATERING_9_10.
                case BIG.Static.Enum.CardType.CATERING_22:
                    eCardType = BIG.Static.Enum.MAC_CardType.CATERING_66;
                    break;
                case BIG.Static.Enum.CardType.COURIER:
                    eCardType = BIG.Static.Enum.MAC_CardType.COURIER;
                    break;
                case BIG.Static.Enum.CardType.TECHNICAL:
                    eCardType = BIG.Static.Enum.MAC_CardType.TECHNICAL;
                    break;
            }
            // The result is ROOM for an unmatched input, and otherwise the value set by the
            // matching case.
            return eCardType;
        }

        /// <summary>
        /// Reverses GetMACCardTypeOnCardType for each MAC value that method can produce. Every case
        /// here must mirror a case there, or a type that is converted and converted back changes.
        /// </summary>
        public BIG.Static.Enum.CardType GetCardTypeOnMacCardType(BIG.Static.Enum.MAC_CardType cardType)
        {
            // ROOM is preset, so any MAC value without a case below comes back as ROOM.
            BIG.Static.Enum.CardType eType = BIG.Static.Enum.CardType.ROOM;
            switch (cardType)
            {
                case BIG.Static.Enum.MAC_CardType.ROOM:
                    eType = BIG.Static.Enum.CardType.ROOM;
                    break;
                // SERVICE always maps back to CardType.SERVICE, so the five types that were merged
                // into it on the way out cannot be told apart.
                case BIG.Static.Enum.MAC_CardType.SERVICE:
                    eType = BIG.Static.Enum.CardType.SERVICE;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING:
                    eType = BIG.Static.Enum.CardType.CATERING;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_1:
                    eType = BIG.Static.Enum.CardType.CATERING_1;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_2:
                    eType = BIG.Static.Enum.CardType.CATERING_2;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_3:
                    eType = BIG.Static.Enum.CardType.CATERING_3;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_4:
                    eType = BIG.Static.Enum.CardType.CATERING_4;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_5:
                    eType = BIG.Static.Enum.CardType.CATERING_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_6:
                    eType = BIG.Static.Enum.CardType.CATERING_6;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_7:
                    eType = BIG.Static.Enum.CardType.CATERING_7;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_8:
                    eType = BIG.Static.Enum.CardType.CATERING_8;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_9:
                    eType = BIG.Static.Enum.CardType.CATERING_9;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_10:
                    eType = BIG.Static.Enum.CardType.CATERING_10;
                    break;
                // Reverses the combined-set shift: MAC CATERING_11 gives CATERING_1_2, and MAC
                // CATERING_15 gives CATERING_ALL.
                case BIG.Static.Enum.MAC_CardType.CATERING_11:
                    eType = BIG.Static.Enum.CardType.CATERING_1_2;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_12:
                    eType = BIG.Static.Enum.CardType.CATERING_1_2_3;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_13:
                    eType = BIG.Static.Enum.CardType.CATERING_1_2_3_4;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_14:
                    eType = BIG.Static.Enum.CardType.CATERING_1_2_3_4_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_15:
                    eType = BIG.Static.Enum.CardType.CATERING_ALL;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_16:
                    eType = BIG.Static.Enum.CardType.CATERING_2_3_4_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_17:
                    eType = BIG.Static.Enum.CardType.CATERING_3_4_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_18:
                    eType = BIG.Static.Enum.CardType.CATERING_4_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_19:
                    eType = BIG.Static.Enum.CardType.CATERING_6_7_8_9_10;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_20:
                    eType = BIG.Static.Enum.CardType.CATERING_7_8_9_10;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_21:
                    eType = BIG.Static.Enum.CardType.CATERING_8_9_10;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_22:
                    eType = BIG.Static.Enum.CardType.CATERING_9_10;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_23:
                    eType = BIG.Static.Enum.CardType.CATERING_1_2_3_4_5_6;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_5:
                    eType = BIG.Static.Enum.CardType.CATERING_ALL_1_5;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_10:
                    eType = BIG.Static.Enum.CardType.CATERING_ALL_1_10;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_20:
                    eType = BIG.Static.Enum.CardType.CATERING_ALL_1_20;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_ALL_1_30:
                    eType = BIG.Static.Enum.CardType.CATERING_ALL_1_30;
                    break;
                // MAC values 32 to 34 come back as the single areas 11 to 13.
                case BIG.Static.Enum.MAC_CardType.CATERING_32:
                    eType = BIG.Static.Enum.CardType.CATERING_11;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_33:
                    eType = BIG.Static.Enum.CardType.CATERING_12;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_34:
                    eType = BIG.Static.Enum.CardType.CATERING_13;
                    break;
                // MAC values 48 to 57 come back as the combined sets above area 10, in the same
                // paired order as the forward mapping.
                case BIG.Static.Enum.MAC_CardType.CATERING_48:
                    eType = BIG.Static.Enum.CardType.CATERING_11_12_13;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_49:
                    eType = BIG.Static.Enum.CardType.CATERING_11_12_13_14_15;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_50:
                    eType = BIG.Static.Enum.CardType.CATERING_11_12_13_14_15_16_17;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_51:
                    eType = BIG.Static.Enum.CardType.CATERING_11_12_13_14_15_16;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_52:
                    eType = BIG.Static.Enum.CardType.CATERING_14_15_16_17;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_53:
                    eType = BIG.Static.Enum.CardType.CATERING_19_20_21;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_54:
                    eType = BIG.Static.Enum.CardType.CATERING_19_20;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_55:
                    eType = BIG.Static.Enum.CardType.CATERING_16_17_19_20;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_56:
                    eType = BIG.Static.Enum.CardType.CATERING_18_19_20_21;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_57:
                    eType = BIG.Static.Enum.CardType.CATERING_12_13_14_15_16_17;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_64:
                    eType = BIG.Static.Enum.CardType.CATERING_21_22_23_24_25;
                    break;
                case BIG.Static.Enum.MAC_CardType.CATERING_65:
                    eType = BIG.Static.Enum.CardType.CATERING_21_22_23_24;
                    break;
                // MAC CATERING_66 comes back as the single area CATERING_22, which completes the
                // pair set in the forward switch.
                case BIG.Static.Enum.MAC_CardType.CATERING_66:
                    eType = BIG.Static.Enum.CardType.CATERING_22;
                    break;
                case BIG.Static.Enum.MAC_CardType.COURIER:
                    eType = BIG.Static.Enum.CardType.COURIER;
                    break;
                case BIG.Static.Enum.MAC_CardType.TECHNICAL:
                    eType = BIG.Static.Enum.CardType.TECHNICAL;
                    break;
            }
            return eType;
        }

        /// <summary>
        /// Gives the display label for the basic card kinds. ROOM is shown as "Guest", not "Room".
        /// </summary>
        public string GetCardTypeAsString(BIG.Static.Enum.CardType CardType)
        {
            switch (CardType)
            {
                case BIG.Static.Enum.CardType.ROOM:
                    return "Guest";
                case BIG.Static.Enum.CardType.SERVICE:
                    return "Service";
                case BIG.Static.Enum.CardType.MAINTENANCE:
                    return "Maintenance";
                case BIG.Static.Enum.CardType.INSTALLER:
                    return "Installer";
                case BIG.Static.Enum.CardType.SECURITY:
                    return "Security";
                case BIG.Static.Enum.CardType.ASSISTANCE:
                    return "Assistance";
                // Catering, courier, technical, programming and any other value return an empty
                // string, so callers get no label instead of an exception.
                default:
                    return "";
            }
        }

        #region IMPORT_CARDS
        /// <summary>
        /// Runs the given SQL text and fills ImportCards with one object per returned row, in the
        /// order the query returns them.
        /// </summary>
        public Boolean GetImportCardsByQuery(String Query, out List<BIGImportCardsDB> ImportCards)
        {
            Boolean bResult = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            // The list is created before the try block, so the caller always receives a non-null
            // list, even when the call fails.
            ImportCards = new List<BIGImportCardsDB>();
            try
            {
                ImportCards.Clear();

                // A new connection and command are created on every call. Nothing carries over
                // between calls except _connectionString.
                SqlCommand command = new SqlCommand();
                conn.ConnectionString = _connectionString;
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                // If the connection string is bad or the server cannot be reached, Open throws
                // inside the try block. The catch block logs the error and the method returns
                // false.
                conn.Open();

                command.CommandText = Query;
                // Query runs exactly as passed. Callers in this class build it by string
                // concatenation.
                reader = command.ExecuteReader();
                // An empty result counts as failure: the method returns false with an empty list.
                // Only the log shows whether false came from no rows or from an exception.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // ImportCardsData receives the reader by ref and builds an object from the
                        // current row. It is called once after each successful Read.
                        ImportCards.Add(ImportCardsData(ref reader));
                    }
                    bResult = true;
                }
                else
                {
                    bResult = false;
                }
                // Closes the reader and connection on the normal path. The finally block checks
                // the state first, so nothing is closed twice.
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                // The error is logged with the full query text when a logger is set, and otherwise
                // only the false return shows it. Rows added before the exception stay in
                // ImportCards.
                if (_bigLogger != null)
                    _bigLogger.Log((Byte)global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetImportCardsByQuery QUERY='" + Query + "', exception: ", e.Message);
                bResult = false;
            }
            finally
            {
                // The finally block covers the exception path, where the Close calls in the try
                // block were skipped. The checks let the reader and connection close only while
                // still open.
                if ((reader != null) && (!reader.IsClosed))
                    reader.Close();

                if ((conn != null) && (conn.State != ConnectionState.Closed))
                    conn.Close();
            }
            return bResult;
        }

        /// <summary>
        /// Builds a SELECT over IMPORT_CARDS, with an optional activation filter and caller
        /// condition. The result is ordered by TIMESTAMP unless the caller's Where already contains
        /// an ORDER BY.
        /// </summary>
        public Boolean GetImportCardsByWhereClause(String Where, Boolean ActivatedExcluded, out List<BIGImportCardsDB> ImportCards)
        {
            // The trailing space lets a WHERE, AND or ORDER BY be appended directly.
            String SQL = "SELECT DISTINCT * FROM IMPORT_CARDS ";

            // Keeps only the import rows whose ID is referenced by a CARDS row. In SQL, AND binds
            // tighter than OR, so the condition reads state = 0 OR (BUS_WRITTEN = 0 AND imported >
            // 0).
            if (ActivatedExcluded)
                SQL += "WHERE ID IN (select distinct IMPORTED from CARDS where state = 0 or BUS_WRITTEN = 0 and imported > 0) ";

            // A null or empty Where adds no caller condition.
            if ((Where != null) && (Where.Length > 0))
            {
                // If the activation filter has already opened the WHERE clause, the caller's
                // condition is joined with AND. For example, Where "IMPORT_CARDS.ID=5" with
                // ActivatedExcluded false gives "SELECT DISTINCT * FROM IMPORT_CARDS  WHERE
                // IMPORT_CARDS.ID=5 ORDER BY TIMESTAMP;".
                if (!ActivatedExcluded)
                    SQL += " WHERE ";
                else
                    SQL += " AND ";
                // Contains is case-sensitive, so a lower-case "order by" in Where is not found,
                // and ORDER BY TIMESTAMP is still appended after it.
                if (Where.Contains("ORDER BY"))
                    return GetImportCardsByQuery(SQL + Where, out ImportCards);
                else
                    return GetImportCardsByQuery(SQL + Where + " ORDER BY TIMESTAMP;", out ImportCards);
            }
            else
                return GetImportCardsByQuery(SQL + " ORDER BY TIMESTAMP;", out ImportCards);
        }

        /// <summary>
        /// Fetches one import record by ID, with no activation filter.
        /// </summary>
        public Boolean GetImportCardsByID(Int32 ID, out BIGImportCardsDB ImportCards)
        {
            List<BIGImportCardsDB> lImportCards;

            // The integer ID is written straight into the clause. The column is qualified with the
            // table name IMPORT_CARDS.
            Boolean Result = GetImportCardsByWhereClause("IMPORT_CARDS.ID=" + ID.ToString(), false, out lImportCards);

            if (Result)
            {
                // Result is true only when at least one row came back, so index 0 exists. Any
                // further rows are ignored.
                ImportCards = lImportCards[0];
                return Result;
            }
            else
            {
                // The out value is null both when no row matches and when the query failed.
                ImportCards = null;
                return Result;
            }
        }
        #endregion
        
        #region CARD_AREA
        /// <summary>
        /// Works like GetImportCardsByQuery but builds card-area objects through CardAreaData. It
        /// has the same rules: the list is never null, an empty result returns false, and errors
        /// are logged.
        /// </summary>
        public Boolean GetCardAreaByQuery(String Query, out List<BIGCardAreaDB> CardArea)
        {
            Boolean bResult = false;
            SqlConnection conn = new SqlConnection();
            SqlDataReader reader = null;
            // Created before the try block, so CardArea is non-null even after an exception.
            CardArea = new List<BIGCardAreaDB>();
            try
            {
                CardArea.Clear();

                SqlCommand command = new SqlCommand();
                conn.ConnectionString = _connectionString;
                command.Connection = conn;
                command.CommandType = CommandType.Text;
                conn.Open();

                command.CommandText = Query;
                reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // When the query comes from GetCardAreaByWhereClause, each row holds every
                        // CARD_AREA column plus TSKIND and IS_DEFAULT from the joined time slot.
                        CardArea.Add(CardAreaData(ref reader));
                    }
                    bResult = true;
                }
                else
                {
                    // No rows returns false with an empty list, which looks the same to the caller
                    // as a failed query.
                    bResult = false;
                }
                reader.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                // The query text is logged with the exception message. Rows read before the
                // failure stay in CardArea.
                if (_bigLogger != null)
                    _bigLogger.Log((Byte)global::BIG.Shared.Classes.Logger.LOG_ERROR, GetType().Name, "GetCardAreaByQuery QUERY='" + Query + "', exception: ", e.Message);
                bResult = false;
            }
            finally
            {
                // Closes the reader and connection on the exception path. On the normal path they
                // are already closed, so these checks skip them.
                if ((reader != null) && (!reader.IsClosed))
                    reader.Close();

                if ((conn != null) && (conn.State != ConnectionState.Closed))
                    conn.Close();
            }
            return bResult;
        }

        /// <summary>
        /// Reads card areas together with each one's time-slot kind and default flag. Because of
        /// the LEFT JOIN, areas with no matching TIME_SLOTS row are still returned, with TSKIND and
        /// IS_DEFAULT as NULL. No ORDER BY is added, so the server decides the row order.
        /// </summary>
        public Boolean GetCardAreaByWhereClause(String Where, out List<BIGCardAreaDB> CardArea)
        {
            // Where is placed right after WHERE and followed by a semicolon, so it must not end
            // with its own semicolon. It may include an ORDER BY, since nothing else is appended
            // after it.
            if ((Where != null) && (Where.Length > 0))
                return GetCardAreaByQuery("SELECT CARD_AREA.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM " +
                                          " CARD_AREA LEFT JOIN TIME_SLOTS ON CARD_AREA.ID_TIMESLOT=TIME_SLOTS.ID WHERE " + Where + ";", out CardArea);
            else
                return GetCardAreaByQuery("SELECT CARD_AREA.*,TIME_SLOTS.KIND AS TSKIND,TIME_SLOTS.IS_DEFAULT FROM" +
                                          " CARD_AREA LEFT JOIN TIME_SLOTS ON CARD_AREA.ID_TIMESLOT=TIME_SLOTS.ID;", out CardArea);
        }
        
        /// <summary>
        /// Fetches one card area by ID.
        /// </summary>
        public Boolean GetCardAreaByID(Int32 ID, out BIGCardAreaDB CardArea)
        {
            List<BIGCardAreaDB> lCardArea;

            // The column is qualified with CARD_AREA because TIME_SLOTS, joined in the same query,
            // also has an ID column.
            Boolean Result = GetCardAreaByWhereClause("CARD_AREA.ID=" + ID.ToString(), out lCardArea);

            if (Result)
            {
                // Result is true only when rows came back, so index 0 exists. Further rows are
                // ignored.
                CardArea = lCardArea[0];
                return Result;
            }
            else
            {
                // The out value is null when no area matches and when the query failed.
                CardArea = null;
                return Result;
            }
        }
        #endregion
    }
}
