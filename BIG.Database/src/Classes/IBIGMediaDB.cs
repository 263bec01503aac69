/*
 * Declares a media record typed by MediaKind, with a Description and eight generic string
 * properties, plus the common ID, audit, connection and save and delete members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMediaDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		MediaKind Kind { get; set; }
		string Description { get; set; }
		/// <summary>
		/// Property_1 to Property_8 are untyped strings that the interface gives no fixed meaning,
		/// so any meaning must come from the code that reads them.
		/// </summary>
		string Property_1 { get; set; }
		string Property_2 { get; set; }
		string Property_3 { get; set; }
		string Property_4 { get; set; }
		string Property_5 { get; set; }
		string Property_6 { get; set; }
		string Property_7 { get; set; }
		string Property_8 { get; set; }
	}

}
