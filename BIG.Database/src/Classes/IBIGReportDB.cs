/*
 * Declares a report definition with a name, a description, a recurrence Period whose unit is given
 * by the Time_UM property PeriodUM, and a SendToMail string, plus the common record members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGReportDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Name { get; set; }
		string Description { get; set; }
		/// <summary>
		/// Period carries no unit by itself; it is read together with PeriodUM.
		/// </summary>
		int Period { get; set; }
		Time_UM PeriodUM { get; set; }
		string SendToMail { get; set; }
	}

}
