/*
 * Declares a read-only row that pairs a notification with a user for one NotificationKind, with an
 * int Permission and the user's name.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGNotificationUsers
	{
		int NotificationID { get; }
		int UserID { get; }
		NotificationKind NotificationKind { get; }
		int Permission { get; }
		string UserName { get; }
	}

}
