/*
 * Declares the common state box contract: a position and size on a custom interface, with header,
 * visibility and a settable Function number beside a get-only FunctionName. IWCSStateBox adds
 * command and state addresses, an instance GUID, on and off image IDs and an OnClick string.
 */
using System;
using BIG.Database.Classes;

namespace BIG.Database.WCS.DBClasses
{
    public interface IWCSRootStateBox: IBIGAbstractClassDB, IComparable
    {
        int IDCustomInterface { get; set; }
        bool Visible { get; set; }
        int Left { get; set; }
        int Top { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        string HeaderText { get; set; }
        bool HeaderVisible { get; set; }
        int Function { get; set; }
        string FunctionName { get; }
    }

    public interface IWCSStateBox : IBIGAbstractClassDB, IComparable, IWCSRootStateBox
    {
        string AddressCommand { get; set; }
        string AddressState { get; set; }
        string InstanceGuid { get; set; }
        bool StateVisible { get; set; }
        int IDImageOn { get; set; }
        int IDImageOff { get; set; }
        string OnClick { get; set; }
    }
}
