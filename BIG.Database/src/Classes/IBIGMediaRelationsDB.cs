/*
 * Declares a link from a media record, identified by ID_Media, to another object identified by an
 * ObjectKind and an integer ObjectID, with the common record members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMediaRelationsDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int ID_Media { get; set; }
		/// <summary>
		/// ObjectID is a plain int, so it names the related object only when read together with
		/// ObjectKind.
		/// </summary>
		MediaObjectKind ObjectKind { get; set; }
		/// <summary>
		/// Only meaningful together with global::BIG.Static.Enum.NotificationObjectKind.
		/// </summary>
		int ObjectID { get; set; }
	}

}
