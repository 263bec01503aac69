/*
 * Declares a Modbus memory block for a device: a start address and a length, read with one
 * Modbus_Codes function, plus a list of BIGModbusMemoryAddressRangeDB entries. The list can be
 * reached by position, by range ID or by IDAddress. Each Remove overload takes the logged-in user
 * and returns a bool, and there are two ways to add an entry.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGModbusMemoryAddressDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IDDevice { get; set; }
		int MemoryStart { get; set; }
		int MemoryLength { get; set; }
		Modbus_Codes ReadFunction { get; set; }
		string InstanceGUID { get; set; }
		//elenco dei range
		int MemoryAddressRangesCount();
		BIGModbusMemoryAddressRangeDB GetMemoryAddressRange(int Index);
		BIGModbusMemoryAddressRangeDB GetMemoryAddressRangeByID(int ID);
		BIGModbusMemoryAddressRangeDB GetMemoryAddressRangeByIDAddress(int IDAddress);
		bool RemoveMemoryAddressRange(string CurrentuserLogged, int Index);
		bool RemoveMemoryAddressRangeByID(string CurrentuserLogged, int ID);
		bool RemoveMemoryAddressRangeByIDAddress(string CurrentuserLogged, int IDAddress);
		bool RemoveAllAddressRanges(string CurrentuserLogged);
		/// <summary>
		/// AddNewMemoryAddressRange takes no arguments, so it can only add an entry it builds
		/// itself, while AddMemoryAddressRange takes a range built by the caller; both return an
		/// int.
		/// </summary>
		int AddNewMemoryAddressRange();
		int AddMemoryAddressRange(BIGModbusMemoryAddressRangeDB NewRange);
	}

}
