/*
 * Declares a gateway setting as a Name and Value pair under an IDGateway. Because it extends
 * IComparable, implementations must supply CompareTo(object).
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGGatewaySettingDB : IBIGAbstractClassDB, IComparable
    {
        int IDGateway { get; set; }

        string Name { get; set; }
        string Value { get; set; }
    }
}
