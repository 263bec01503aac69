/*
 * Declares an HTML report template holding raw Html text, a description, and a kind exposed in two
 * forms, with the common record members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGReportHTMLDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Description { get; set; }
		/// <summary>
		/// Kind and KindInt are both settable, one as the ReportHTMLKIND enum and one as an int,
		/// and the interface does not keep the two in step.
		/// </summary>
		ReportHTMLKIND Kind { get; set; }
		int KindInt { get; set; }
		string Html { get; set; }
	}

}
