/*
 * Extends the root state box contract with a settable device ID and output.
 */
using System;
using BIG.Database.Classes;
using BIG.Static.Enum;

namespace BIG.Database.WCS.DBClasses
{
    public interface IWCSBlindShutterActuatorStateBox : IWCSRootStateBox, IBIGAbstractClassDB, IComparable
    {
        int IDDevice { get; set; }
        int Output { get; set; }
    }
}
