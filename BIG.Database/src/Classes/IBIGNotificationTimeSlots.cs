/*
 * Declares a read-only row that pairs a notification with a time slot for one NotificationKind,
 * including the slot's name.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGNotificationTimeSlots
	{
		int NotificationID { get; }
		int TimeSlotID { get; }
		NotificationKind NotificationKind { get; }
		string TimeSlotName { get; }

	}

}
