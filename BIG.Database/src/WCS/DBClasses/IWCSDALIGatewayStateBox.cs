/*
 * Extends the root state box contract with a settable device ID, channel and WCSStateBoxKind from
 * BIG.Static.Enum.
 */
using System;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Database.WCS.DBClasses
{
    public interface IWCSDALIGatewayStateBox : IWCSRootStateBox, IBIGAbstractClassDB, IComparable
    {
        int IDDevice { get; set; }
        int Channel { get; set; }
        WCSStateBoxKind Kind { get; set; }
    }
}
