/*
 * Declares one range inside a Modbus memory block, keyed to it by IDMemoryAddress. It holds a bit
 * offset and length, sign and reverse-block flags, a data format string, and the name, address and
 * IDAddress it maps to.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGModbusMemoryAddressRangeDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		/// <summary>
		/// This interface declares SaveChanges but no Delete; removal is exposed through the Remove
		/// methods of IBIGModbusMemoryAddressDB.
		/// </summary>
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

		int IDMemoryAddress { get; set; }
		/// <summary>
		/// HilevelDataFormat is a string here, not the HiLevelDataFormat enum that macro details
		/// use, so the type does not restrict its values.
		/// </summary>
		string HilevelDataFormat { get; set; }
		bool Signed { get; set; }
		int BitRangeFrom { get; set; }
		int BitRangeLength { get; set; }
		string InstanceGUID { get; set; }
		int IDAddress { get; set; }
		string Name { get; set; }
		string Address { get; set; }
		bool ReverseBlock { get; set; }
	}

}
