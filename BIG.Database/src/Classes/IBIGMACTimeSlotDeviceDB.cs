/*
 * Declares a record linking a device to a time slot by IDDevice and IDTimeSlot, with an extra
 * integer Index, on top of the common ID, audit, connection, ToDelete and save and delete members.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMACTimeSlotDeviceDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IDDevice { get; set; }
		int IDTimeSlot { get; set; }
		/// <summary>
		/// Index is a separate settable int, and the interface sets no range or uniqueness for it
		/// among records for the same device.
		/// </summary>
		int Index { get; set; }
	}

}
