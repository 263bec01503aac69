/*
 * Declares a maintenance schedule record: name and description, a calendar ID, an hourly range,
 * and three hour-meter addresses held as strings. It also holds IDs and hours for notice and delay
 * notifications, with their logic IDs, and the hour and time of the last execution.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMaintenanceDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }

		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		/// <summary>
		/// This overload takes the BIGServer3.BIGServer by ref, so the caller must pass an
		/// initialized variable and an implementation may replace the caller's reference.
		/// </summary>
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage, ref BIGServer3.BIGServer BigSrv3);
		bool Delete(string CurrentUsernameEdit);
		string Name { get; set; }
		string Description { get; set; }
		int IdCalendar { get; set; }
		int HourlyRange { get; set; }
		string TotalHourMeterAddress { get; set; }
		string PartialPreviousHourMeterAddress { get; set; }
		string PartialNextHourMeterAddress { get; set; }
		int IdNotificationNotice { get; set; }
		int NotificationNoticeHour { get; set; }
		int IdNotificationDelay { get; set; }
		int NotificationDelayHour { get; set; }
		/// <summary>
		/// HourLastExecution and DateTimeLastExecution are set separately, and nothing here keeps
		/// the two in step.
		/// </summary>
		int HourLastExecution { get; set; }
		DateTime DateTimeLastExecution { get; set; }
		int IDLogicNotificationNotice { get; set; }
		int IDLogicNotificationDelay { get; set; }
	}

}
