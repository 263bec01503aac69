/*
 * Declares an MQTT device entry: a named Topic with a payload kind and section, an integer
 * DeviceKind, a ReadOnly flag, an IdknownDevice key, and its own Username and Timestamp, beside
 * the common record members.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMQTTDeviceDeviceKind
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IdknownDevice { get; set; }
		string Name { get; set; }
		string Topic { get; set; }
		/// <summary>
		/// PayloadKind and DeviceKind are plain ints rather than enums, so any integer is accepted
		/// and the interface gives their values no meaning.
		/// </summary>
		int PayloadKind { get; set; }
		string PayloadSection { get; set; }
		int DeviceKind { get; set; }
		bool ReadOnly { get; set; }
		/// <summary>
		/// Username is a separate property from UserNameEdit and from the CurrentUsernameEdit
		/// arguments, and all of them are settable on their own.
		/// </summary>
		string Username { get; set; }
		DateTime Timestamp { get; set; }
	}

}
