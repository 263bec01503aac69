/*
 * Kinds run 0-5, with pkUnknown as 0. pkUser is 1 here, but noUser is 0 in NodesOwner.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("A4655F4A-5E5C-41D3-91EE-1DD71D8AD92C")]
    public enum PermissionKind
    {
        pkMaster = 3,
        pkUnknown = 0,
        pkUser = 1,
        pkUserGroup = 2,
        pkVariable = 5,
        pkVirtual = 4
    }
}
