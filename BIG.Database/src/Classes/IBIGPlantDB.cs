/*
 * Declares a plant record with a name, a database name, and the master gateway's IP as a string
 * and port as an int, plus the common ID, audit and save and delete members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPlantDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string PlantName { get; set; }
		string DBName { get; set; }
		string MasterGatewayIP { get; set; }
		int MasterGatewayPort { get; set; }
	}

}
