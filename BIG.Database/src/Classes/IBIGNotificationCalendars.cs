/*
 * Declares a read-only row that pairs a notification with a calendar for one NotificationKind,
 * including the calendar's name.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGNotificationCalendars
	{
		int NotificationID { get; }
		int CalendarID { get; }
		NotificationKind NotificationKind { get; }
		string CalendarName { get; }
	}

}
