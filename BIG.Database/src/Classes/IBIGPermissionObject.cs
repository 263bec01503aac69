/*
 * Declares a read-only permission entry for one object ID: a granted flag, a read-only flag and
 * its PermissionKind.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPermissionObject
	{
		int ObjectID { get; }
		bool Permission { get; }
		bool ReadOnly { get; }
		PermissionKind PermissionKind{ get; }
	}

}
