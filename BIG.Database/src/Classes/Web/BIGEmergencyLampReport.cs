/*
 * Holds one emergency lamp test report read from a SqlDataReader row: ID, name, start and end
 * time, test kind, object kind, object ID and result. Start and end times are kept as strings
 * produced by Convert.ToString and Conversion.SQLToStr, not as DateTime values. A NULL column
 * leaves its field at the initializer or at the type's default.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;
using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    public class BIGEmergencyLampReport
    {
        int id;
        string name = "";
        /// <summary>
        /// These strings hold whatever text Convert.ToString gives for START_TIME and END_TIME, so
        /// their format depends on the column type and the current culture.
        /// </summary>
        string startDate = "";
        string endDate = "";
        EmergencyLamps_TestKind testKind;
        /// <summary>
        /// ObjectKind defaults to Single when OBJECT_KIND is NULL. testKind and testResult have no
        /// initializer and fall back to their enums' zero value.
        /// </summary>
        EmergencyLamps_ObjectKind objectKind = EmergencyLamps_ObjectKind.Single;
        int objectID;
        EmergencyLamps_TestResult testResult;

        public int ID
        {
            get
            {
                return id;
            }
        }
        public string Name
        {
            get
            {
                return name;
            }
        }

        public string StartDate
        {
            get
            {
                return startDate;
            }
        }

        public string EndDate
        {
            get
            {
                return endDate;
            }
        }

        public EmergencyLamps_TestKind TestKind
        {
            get
            {
                return testKind;
            }
        }

        public EmergencyLamps_ObjectKind ObjectKind
        {
            get
            {
                return objectKind;
            }
        }

        public int ObjectID
        {
            get
            {
                return objectID;
            }
        }

        public EmergencyLamps_TestResult TestResult
        {
            get
            {
                return testResult;
            }
        }

        public BIGEmergencyLampReport()
        {

        }

        /// <summary>
        /// Every enum column is cast from Convert.ToInt32 without a range check, so a number
        /// outside the enum becomes an undefined value rather than an error.
        /// </summary>
        public BIGEmergencyLampReport(ref SqlDataReader Reader)
        {
            if (!System.DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);

            if (!System.DBNull.Value.Equals(Reader["NAME"]))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            if (!System.DBNull.Value.Equals(Reader["START_TIME"]))
                startDate = Conversion.SQLToStr(Convert.ToString(Reader["START_TIME"]));

            if (!System.DBNull.Value.Equals(Reader["END_TIME"]))
                endDate = Conversion.SQLToStr(Convert.ToString(Reader["END_TIME"]));

            if (!System.DBNull.Value.Equals(Reader["TEST_TYPE"]))
                testKind = (EmergencyLamps_TestKind)Convert.ToInt32(Reader["TEST_TYPE"]);

            if (!System.DBNull.Value.Equals(Reader["OBJECT_KIND"]))
                objectKind = (EmergencyLamps_ObjectKind)Convert.ToInt32(Reader["OBJECT_KIND"]);

            if (!System.DBNull.Value.Equals(Reader["OBJECT_ID"]))
                objectID = Convert.ToInt32(Reader["OBJECT_ID"]);

            if (!System.DBNull.Value.Equals(Reader["RESULT"]))
                testResult = (EmergencyLamps_TestResult)Convert.ToInt32(Reader["RESULT"]);
        }
    }
}
