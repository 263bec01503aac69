/*
 * Declares one column of a report, linked to it by ID_Report and placed by Order, with a header
 * and the ID_DataProcess it shows.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGReportColumnDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int ID_Report { get; set; }
		int Order { get; set; }
		string Header { get; set; }
		int ID_DataProcess { get; set; }
		//extended
		string DataProcessName { get; set; }
		string AddressInstanceGUID { get; set; }
		string AddressAddress { get; set; }
	}

}
