/*
 * Declares a link record between a plant code and a device, held as the two integer keys
 * IDPlantCode and IDDevice beside the common ID, audit, connection and save and delete members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMACPlantCodeDeviceDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		/// <summary>
		/// These keys are plain ints with no reference to the plant code or device objects, so
		/// nothing in this contract checks that either ID exists.
		/// </summary>
		int IDPlantCode { get; set; }
		int IDDevice { get; set; }
	}

}
