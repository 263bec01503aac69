/*
 * Holds one emergency lamp group read from a SqlDataReader row: identity, name, description,
 * delay, instance GUID, lamp count and e-mail report settings. The constructor tests each column
 * with an is DBNull pattern, which behaves like the DBNull.Value.Equals checks in the other reader
 * classes. EmergencyLampsIDs is the only member with a setter and is not read from the reader, so
 * it stays empty until a caller assigns it.
 */
using System;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes.Web
{
    public class BIGEmergencyLampGroup
    {
        int id;
        string name = "";
        string description = "";
        /// <summary>
        /// Stays 0 when DELAY is NULL and has no setter, so only the reader constructor can change
        /// it.
        /// </summary>
        int delay = 0;
        string instanceguid = "";
        /// <summary>
        /// Taken from the EmergencyLampsCount column rather than derived from EmergencyLampsIDs, so
        /// this class does not keep the two in step.
        /// </summary>
        int emergencyLampsCount = 0;
        string emergencyLampsIDs = "";
        string emailReportReceiver = "";
        string emailReportLanguage = "";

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

        public string Description
        {
            get
            {
                return description;
            }
        }

        public int Delay
        {
            get
            {
                return delay;
            }

        }

        public string InstanceGUID
        {
            get
            {
                return instanceguid;
            }
        }

        public int EmergencyLampsCount
        {
            get
            {
                return emergencyLampsCount;
            }
        }

        public string EmergencyLampsIDs
        {
            get
            {
                return emergencyLampsIDs;
            }
            set
            {
                emergencyLampsIDs = value;
            }
        }

        public string EmailReportReceiver
        {
            get
            {
                return emailReportReceiver;
            }
        }

        public string EmailReportLanguage
        {
            get
            {
                return emailReportLanguage;
            }
        }

        public BIGEmergencyLampGroup()
        {

        }

        public BIGEmergencyLampGroup(ref SqlDataReader Reader)
        {
            if (!(Reader["ID"] is System.DBNull))
                id = Convert.ToInt32(Reader["ID"]);

            if (!(Reader["NAME"] is System.DBNull))
                name = Conversion.SQLToStr(Convert.ToString(Reader["NAME"]));

            if (!(Reader["DESCRIPTION"] is System.DBNull))
                description = Conversion.SQLToStr(Convert.ToString(Reader["DESCRIPTION"]));

            if (!(Reader["DELAY"] is System.DBNull))
                delay = Convert.ToInt32(Reader["DELAY"]);

            // The GUID column goes through Convert.ToString only, without Conversion.SQLToStr,
            // unlike the other text columns here.
            if (!(Reader["INSTANCEGUID"] is System.DBNull))
                instanceguid = Convert.ToString(Reader["INSTANCEGUID"]);

            if (!(Reader["EmergencyLampsCount"] is System.DBNull))
                emergencyLampsCount = Convert.ToInt32(Reader["EmergencyLampsCount"]);

            if (!(Reader["EmailReportReceiver"] is System.DBNull))
                emailReportReceiver = Conversion.SQLToStr(Convert.ToString(Reader["EmailReportReceiver"]));

            if (!(Reader["EmailReportLanguage"] is System.DBNull))
                emailReportLanguage = Conversion.SQLToStr(Convert.ToString(Reader["EmailReportLanguage"]));
        }
    }
}
