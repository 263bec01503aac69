/*
 * Holds one read-only timestamp/value point of a chart series, built either from explicit values
 * or from the StartProcess and Value columns of a SqlDataReader row.
 */
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGChartSerieValue : IBIGChartSerieValue
    {
        private DateTime timestamp = DateTime.MinValue;

        public DateTime Timestamp
        {
            get { return timestamp; }
        }

        public string TimestampAsString
        {
            get { return Static.BIG.GetTimeStampWelbeRiaFormat(timestamp,false); }
        }

        private double _value = 0.0;

        public double Value
        {
            get { return _value; }
        }

        public BIGChartSerieValue(DateTime Timestamp, Double Value)
        {
            timestamp = Timestamp;
            _value = Value;

        }

        public BIGChartSerieValue(ref SqlDataReader Reader)
        {
            // A DBNull column leaves its default in place, so a null StartProcess yields
            // DateTime.MinValue and a null Value yields 0.0.
            if (!System.DBNull.Value.Equals(Reader["StartProcess"]))
            {
                timestamp = Convert.ToDateTime(Reader["StartProcess"], Static.BIG.ITCultureInfo());
            }
            if (!System.DBNull.Value.Equals(Reader["Value"]))
            {
                _value = Static.Conversion.SQLToFloat(Reader["Value"].ToString());
            }
        }


    }
}
