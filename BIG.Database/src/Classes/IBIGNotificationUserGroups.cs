/*
 * Declares a read-only row that pairs a notification with a user group for one NotificationKind,
 * with an int Permission and the group's name.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGNotificationUserGroups
	{
		int NotificationID { get; }
		int UserGroupID { get; }
		NotificationKind NotificationKind { get; }
		int Permission { get; }
		string GroupName { get; }
	}

}
