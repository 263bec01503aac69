/*
 * Maps one SqlDataReader row onto a read-only link between a weekly planning and a calendar, with
 * three columns copied when not DBNull and otherwise left at -1 or an empty string.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;

namespace BIG.Database.Classes
{
	/// <summary>
	/// No class interface is generated, so COM clients see these members only through the
	/// implemented interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComVisible(true)]
	public class BIGWeeklyPlanningCalendars : IBIGWeeklyPlanningCalendars
	{
		private int weeklyPlanningID = -1;
		public int WeeklyPlanningID
		{
			get { return weeklyPlanningID; }
		}

		private int calendarID = -1;
		public int CalendarID
		{
			get { return calendarID; }
		}

		private string calendarName = "";
		public string CalendarName
		{
			get { return calendarName; }
		}

		public BIGWeeklyPlanningCalendars()
		{
		}


		/// <summary>
		/// BIGWeeklyPlanningCalendars constructor
		/// </summary>
		/// <param name="Reader">Reader which carries all necessary data</param>
		public BIGWeeklyPlanningCalendars(ref SqlDataReader Reader)
		{
			// ID_WEEKLY_PLANNING
			if (!System.DBNull.Value.Equals(Reader["ID_WEEKLY_PLANNING"]))
			{
				this.weeklyPlanningID = Convert.ToInt32(Reader["ID_WEEKLY_PLANNING"]);
			}

			// ID_CALENDAR
			if (!System.DBNull.Value.Equals(Reader["ID_CALENDAR"]))
			{
				this.calendarID = Convert.ToInt32(Reader["ID_CALENDAR"]);
			}

			// CALENDAR_NAME
			if (!System.DBNull.Value.Equals(Reader["CALENDAR_NAME"]))
			{
				// A DBNull name keeps the empty string rather than null.
				this.calendarName = Convert.ToString(Reader["CALENDAR_NAME"]);
			}
		}
	}
}
