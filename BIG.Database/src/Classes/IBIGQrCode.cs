/*
 * Declares a named QR code record whose Content is a string, with a description, ID, edit user,
 * connection string, and save and delete members, but no ToDelete flag.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
	public interface IBIGQrCode
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		string Name { get; set; }
		string Description { get; set; }
		string Content { get; set; }

		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
	}
}
