using System;
using System.Collections.Generic;

namespace BIG.Database.Classes
{
	/// <summary>
	/// Report row
	/// Holds a single report row in daily report
	/// </summary>
	public class BIGReportRow : IComparable
	{
		private DateTime startRange = DateTime.MinValue;
		private DateTime endRange = DateTime.MinValue;
		private DateTime timestamp = DateTime.MinValue;
		private List<string> cells;

		/// <summary>
		/// Compares BIGReportRow objects
		/// </summary>
		/// <param name="obj">obj must be BIGReportRow</param>
		/// <returns>Returns 1 if current instance greater then obj,
		///			 0 if equals 0,
		///			-1 if current instance less then obj</returns>
		public int CompareTo(object obj)
		{
			// Rows order by StartRange, then EndRange, then Timestamp, so range rows and instant
			// rows can be sorted in one list.
			BIGReportRow otherRow = obj as BIGReportRow;

			if (otherRow != null)
			{
				// Instant rows keep StartRange and EndRange at DateTime.MinValue, so they sort
				// before every range row and among themselves by Timestamp.
				int result = this.startRange.CompareTo(otherRow.startRange);

				if (result == 0)
				{
					result = this.endRange.CompareTo(otherRow.endRange);
				}

				if (result == 0)
				{
					result = this.timestamp.CompareTo(otherRow.timestamp);
				}

				return result;
			}
			else
			{
				// Null and foreign types both throw, so a null element makes a sort fail instead
				// of being placed first.
				throw new ArgumentException("Object is not a BIGReportRow");
			}
		}

		/// <summary>
		/// Timestamp
		/// </summary>
		public DateTime Timestamp
		{
			get { return timestamp; }
			set { timestamp = value; }
		}

		/// <summary>
		/// Start range
		/// </summary>
		public DateTime StartRange
		{
			get { return startRange; }
			set { startRange = value; }
		}

		/// <summary>
		/// End range
		/// </summary>
		public DateTime EndRange
		{
			get { return endRange; }
			set { endRange = value; }
		}

		/// <summary>
		/// Cells count
		/// </summary>
		public int CellsCount
		{
			// The cell count is fixed by the constructor; nothing adds or removes cells
			// afterwards.
			get { return cells.Count; }
		}

		/// <summary>
		/// Gets value of cell based on index
		/// </summary>
		/// <param name="Index">Cell index</param>
		/// <returns>Cell value</returns>
		public string CellValue(int Index)
		{
			// Index must be below CellsCount, otherwise ArgumentOutOfRangeException is thrown.
			return cells[Index];
		}

		/// <summary>
		/// Sets cell value
		/// </summary>
		/// <param name="CellNumber">Cell</param>
		/// <param name="Value">Value</param>
		public void SetCellValue(int CellNumber, string Value)
		{
			// A blank or whitespace value is stored as "-", the same placeholder new cells get; a
			// null Value throws NullReferenceException.
			if (Value.Trim() == "")
			{
				Value = "-";
			}
			// The stored value is trimmed, e.g. " 12 " becomes "12".
			cells[CellNumber] = Value.Trim();
		}

		/// <summary>
		/// Constructor, report row object for reported time range
		/// </summary>
		/// <param name="StartRange">Start range</param>
		/// <param name="EndRange">End range</param>
		/// <param name="CellCount">Cell count</param>
		public BIGReportRow(DateTime StartRange, DateTime EndRange, int CellCount)
		{
			this.startRange = StartRange;
			this.endRange = EndRange;
			this.cells = new List<string>();
			
			// Every cell starts as "-", so unset cells print as the placeholder; a CellCount of
			// zero or less gives no cells.
			for (int _i = 0; _i < CellCount; _i++)
			{
				cells.Add("-");
			}
		}

		/// <summary>
		/// Constructor, report row object for single time instant
		/// </summary>
		/// <param name="Instant">Instant, timestamp</param>
		/// <param name="CellCount">Cell count</param>
		public BIGReportRow(DateTime Instant, int CellCount)
		{
			// StartRange and EndRange stay at DateTime.MinValue for an instant row.
			this.timestamp = Instant;
			this.cells = new List<string>();

			for (int _i = 0; _i < CellCount; _i++)
			{
				cells.Add("-");
			}
		}
	}

}
