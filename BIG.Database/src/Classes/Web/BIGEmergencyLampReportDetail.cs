/*
 * Holds one report detail row read from a SqlDataReader: its ID, lamp name, start and end time
 * text, report ID and test result. A NULL column leaves its field at the initializer or at the
 * type's default.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGEmergencyLampReportDetail
    {
        int id;
        string lampName = "";
        /// <summary>
        /// Times are stored as text from Convert.ToString and Conversion.SQLToStr, so callers that
        /// need time values must parse these strings.
        /// </summary>
        string stardDate = "";
        string endDate = "";
        int idReport;
        EmergencyLamps_TestResult testResult;

        public int ID
        {
            get
            {
                return id;
            }
        }
        public string EmergencyLampName
        {
            get
            {
                return lampName;
            }
        }

        public string StartDate
        {
            get
            {
                return stardDate;
            }
        }

        public string EndDate
        {
            get
            {
                return endDate;
            }
        }

        public int IDReport
        {
            get
            {
                return idReport;
            }
        }

        public EmergencyLamps_TestResult TestResult
        {
            get
            {
                return testResult;
            }
        }

        public BIGEmergencyLampReportDetail()
        {

        }

        /// <summary>
        /// Column names mix styles, with EmergencyLampName and StartDate next to ID_REPORT and
        /// RESULT, and each must exist in the query or the indexer throws. RESULT is cast to
        /// EmergencyLamps_TestResult without checking that the number is defined.
        /// </summary>
        public BIGEmergencyLampReportDetail(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["EmergencyLampName"]))
                lampName = Conversion.SQLToStr(Convert.ToString(Reader["EmergencyLampName"]));

            if (!System.DBNull.Value.Equals(Reader["StartDate"]))
                stardDate = Conversion.SQLToStr(Convert.ToString(Reader["StartDate"]));

            if (!System.DBNull.Value.Equals(Reader["EndDate"]))
                endDate = Conversion.SQLToStr(Convert.ToString(Reader["EndDate"]));

            if (!System.DBNull.Value.Equals(Reader["ID_REPORT"]))
                idReport = Convert.ToInt32(Reader["ID_REPORT"]);

            if (!System.DBNull.Value.Equals(Reader["RESULT"]))
                testResult = (EmergencyLamps_TestResult)Convert.ToInt32(Reader["RESULT"]);
        }
    }
}
