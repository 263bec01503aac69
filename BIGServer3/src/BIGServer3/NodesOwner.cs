/*
 * Owner kinds run 0-2, so an unset value reads as noUser.
 */
namespace BIGServer3
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("8A0B7EB4-8F13-4004-8074-73BD2012CE4D")]
    public enum NodesOwner
    {
        noMaster = 2,
        noUser = 0,
        noUserGroup = 1
    }
}
