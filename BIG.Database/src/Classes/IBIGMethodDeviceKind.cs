/*
 * Declares a settable name and value pair of strings, with no ID or save members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMethodDeviceKind
	{
		string MethodName { get; set; }
		string MethodValue { get; set; }
	}

}
