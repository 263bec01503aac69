/*
 * Holds one sample of a series, read from a data reader row: the start time, a numeric value with
 * its unit and, when the result set has the column, an end time.
 */
using BIG.Static;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace BIG.Database.Classes.Web
{
	public class BIGChartSerieValue
	{
		#region Dati

		private DateTime timestamp = DateTime.MinValue;
		public string Day
		{
			get
			{
				// In .NET custom formats '/' and ':' are replaced by the current culture's
				// separators. A DBNull StartProcess leaves MinValue, giving day 01/01/0001 where
				// '/' is the separator.
				return this.timestamp.ToString("dd/MM/yyyy");
			}
		}
		public string Time
		{
			get
			{
				return this.timestamp.ToString("HH:mm:ss");
			}
		}

		public string TimeStamp
		{
			get { return this.timestamp.ToString("dd/MM/yyyy HH:mm:ss"); }
			set { this.timestamp = Convert.ToDateTime(value, Static.BIG.ITCultureInfo()); }
		}

        private DateTime timestampEndProcess = DateTime.MinValue;
        public string TimeStampEndProcess
        {
            get { return this.timestampEndProcess.ToString("dd/MM/yyyy HH:mm:ss"); }
        }

        #endregion

        #region Dati

        private double _value = 0;
		public double Value
		{
			get { return this._value; }
		}


		private string _um = "";
		public string UM
		{
			get { return this._um; }
		}

		#endregion

		public BIGChartSerieValue()
		{
		}

		public BIGChartSerieValue(ref SqlDataReader Reader)
		{
			if (!DBNull.Value.Equals(Reader["StartProcess"]))
				this.timestamp = Convert.ToDateTime(Reader["StartProcess"], Static.BIG.ITCultureInfo());

			if (!DBNull.Value.Equals(Reader["Value"]))
				this._value = Conversion.SQLToFloat(Reader["Value"].ToString());

			if (!DBNull.Value.Equals(Reader["UM"]))
				this._um = Reader["UM"].ToString();

			// The schema check is needed because the reader's indexer throws for a column name the
			// result set lacks. Without the column, the end time stays DateTime.MinValue.
			if (Reader.GetSchemaTable().Rows.OfType<DataRow>().Any(row => row["ColumnName"].ToString() == "EndProcess"))
			{
				if (!DBNull.Value.Equals(Reader["EndProcess"]))
					this.timestampEndProcess = Convert.ToDateTime(Reader["EndProcess"], Static.BIG.ITCultureInfo());
			}
			
		}
	}
}
