/*
 * Declares a unit of measure record with a Description, a Symbol and a MeasureUnitKind, plus the
 * common ID, edit user, connection string, ToDelete and save and delete members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMeasureUnitDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Description { get; set; }
		string Symbol { get; set; }
		MeasureUnitKind Kind { get; set; }
	}

}
