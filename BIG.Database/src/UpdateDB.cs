/*
 * Holds the state for this partial class: a logger, a query object and fixed address strings
 * paired with names, with the logger and query object set once when an instance is built.
 */
using BIG.Shared.Classes;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Net.NetworkInformation;
using Newtonsoft.Json.Linq;
using DocumentFormat.OpenXml.Office.CustomUI;

namespace BIG.Database
{
    public partial class UpdateDB
    {
        private const string ADDRESS_CLERALLCODES = "11";
        private const string ADDRESS_CLERALLCARDS = "12";
        private const string ADDRESSNAME_CLEARALLCODES = "ClearAllCodes";
        private const string ADDRESSNAME_CLEARALLCARDS = "ClearAllCards";

        private BIG.Shared.Classes.Logger _logger;
        private BIGQuery _bigQuery;

        private string _melvetoDeviceTableName = "";

        /// <summary>
        /// Only assigns the two arguments to their fields, so the instance holds exactly the logger
        /// and query object the caller supplied.
        /// </summary>
        public UpdateDB(BIG.Shared.Classes.Logger Logger, BIGQuery BIGQuery)
        {
            _logger = Logger;
            _bigQuery = BIGQuery;
        }
    }
}
