/*
 * Extends the root state box contract with a device ID, AB_Thermostat string, Semplified flag and
 * on and off command numbers.
 */
using System;
using BIG.Database.Classes;

namespace BIG.Database.WCS.DBClasses
{
    public interface IWCSThermostatStateBox : IWCSRootStateBox, IBIGAbstractClassDB, IComparable
    {
        int IDDevice { get; set; }
        string AB_Thermostat { get; set; }
        bool Semplified { get; set; }
        int OnCommand { get; set; }
        int OffCommand { get; set; }
    }
}
