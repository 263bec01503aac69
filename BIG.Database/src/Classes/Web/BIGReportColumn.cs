/*
 * Copies one report column row: its id, owning report id, position, header text and the data
 * process it draws from, with that process's name, address and object kind. All members are
 * read-only, so values come only from the reader constructor.
 */
using System;
using BIG.Static;
using System.Data.SqlClient;

namespace BIG.Database.Classes.Web
{
    public class BIGReportColumn
    {
        private int id;
        public int ID
        {
            get { return id; }
        }

        private int idReport;
        public int ID_Report
        {
            get { return idReport; }
        }

        /// <summary>
        /// Filled from COLUMN_ORDER; stays 0 when that column is null.
        /// </summary>
        private int order = 0;
        public int Order
        {
            get { return order; }
        }

        private string header = "";
        public string Header
        {
            get { return header; }
        }

        /// <summary>
        /// Stays -1 when the row has no data process id.
        /// </summary>
        private int idDataProcess = -1;
        public int ID_DataProcess
        {
            get { return idDataProcess; }
        }

        private string dataProcessName = "";
        public string DataProcessName
        {
            get { return dataProcessName; }
        }

        private int objectKind;
        public int ObjectKind
        {
            get { return objectKind; }
        }
        
        private string address = "";
        public string Address
        {
            get { return address; }
        }

        public BIGReportColumn()
        {
        }

        /// <summary>
        /// Reads the current row and skips each null column, leaving its default. The four data
        /// process values come from ID_DATAPROCESS and the DATAPROCESS_ columns, so the query must
        /// return them alongside the column's own fields.
        /// </summary>
        public BIGReportColumn(ref SqlDataReader Reader)
        {
            if (!DBNull.Value.Equals(Reader["ID"]))
                id = Convert.ToInt32(Reader["ID"]);
            if (!DBNull.Value.Equals(Reader["ID_REPORT"]))
                idReport = Convert.ToInt32(Reader["ID_REPORT"]);
            if (!DBNull.Value.Equals(Reader["COLUMN_ORDER"]))
                order = Convert.ToInt32(Reader["COLUMN_ORDER"]);
            if (!DBNull.Value.Equals(Reader["HEADER"]))
                header = Conversion.SQLToStr(Convert.ToString(Reader["HEADER"]));
            if (!DBNull.Value.Equals(Reader["ID_DATAPROCESS"]))
                idDataProcess = Convert.ToInt32(Reader["ID_DATAPROCESS"]);
            if (!DBNull.Value.Equals(Reader["DATAPROCESS_NAME"]))
                dataProcessName = Conversion.SQLToStr(Convert.ToString(Reader["DATAPROCESS_NAME"]));
            if (!DBNull.Value.Equals(Reader["DATAPROCESS_ADDRESS"]))
                address = Conversion.SQLToStr(Convert.ToString(Reader["DATAPROCESS_ADDRESS"]));
            if (!DBNull.Value.Equals(Reader["DATAPROCESS_OBJECTKIND"]))
                objectKind = Convert.ToInt32(Reader["DATAPROCESS_OBJECTKIND"]);
        }
    }
}
