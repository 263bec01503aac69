/*
 * Maps one row of a SqlDataReader onto a read-only link between a notification and a calendar; the
 * reader constructor copies each named column unless it is DBNull, in which case the field keeps
 * its initializer value.
 */
using System;
using System.Data.SqlClient;
using System.Runtime.InteropServices;


using BIG.Static.Enum;
using BIG.Static;

namespace BIG.Database.Classes
{
	/// <summary>
	/// No class interface is generated, so COM clients reach these members only through the
	/// implemented interface.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None), ComVisible(true)]
	public class BIGNotificationCalendars : IBIGNotificationCalendars
	{
		private int notificationID = -1;
		public int NotificationID
		{
			get { return notificationID; }
		}

		private int calendarID = -1;
		public int CalendarID
		{
			get { return calendarID; }
		}

		/// <summary>
		/// Without an initializer, a DBNull NOTIFICATION_KIND leaves the enum's zero value.
		/// </summary>
		private NotificationKind notificationKind;
		public NotificationKind NotificationKind
		{
			get { return notificationKind; }
		}

		private string calendarName = "";
		public string CalendarName
		{
			get { return calendarName; }
		}

		public BIGNotificationCalendars()
		{
		}


		/// <summary>
		/// BIGNotificationCalendars constructor
		/// </summary>
		/// <param name="Reader">Reader which carries all necessary data</param>
		public BIGNotificationCalendars(ref SqlDataReader Reader)
		{
			// ID_NOTIFICATION
			if (!System.DBNull.Value.Equals(Reader["ID_NOTIFICATION"]))
			{
				this.notificationID = Convert.ToInt32(Reader["ID_NOTIFICATION"]);
			}

			// ID_CALENDAR
			if (!System.DBNull.Value.Equals(Reader["ID_CALENDAR"]))
			{
				this.calendarID = Convert.ToInt32(Reader["ID_CALENDAR"]);
			}

			// NOTIFICATION_KIND
			if (!System.DBNull.Value.Equals(Reader["NOTIFICATION_KIND"]))
			{
				// The cast does not validate, so an integer with no named member is kept as is.
				this.notificationKind = (NotificationKind)Convert.ToInt32(Reader["NOTIFICATION_KIND"]);
			}

			// CALENDAR_NAME
			if (!System.DBNull.Value.Equals(Reader["CALENDAR_NAME"]))
			{
				this.calendarName = Convert.ToString(Reader["CALENDAR_NAME"]);
			}
		}
	}
}
