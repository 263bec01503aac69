/*
 * Declares the contract for a plant code record: an integer Code with a Description and
 * InstanceGUID. It also carries the ID, edit user, connection string, ToDelete flag and save and
 * delete members that the other record interfaces here share.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMACPlantCodeDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		/// <summary>
		/// Because ExceptionMessage is an out parameter, every implementation must assign it before
		/// returning normally, so callers can always read it after the call.
		/// </summary>
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string InstanceGUID { get; set; }
		int Code { get; set; }
		string Description { get; set; }
	}

}
