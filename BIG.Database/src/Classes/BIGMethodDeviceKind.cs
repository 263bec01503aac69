/*
 * Pairs a method name with a value, both set by the constructor. Because ClassInterfaceType.None
 * generates no class interface, COM clients reach the object only through IBIGMethodDeviceKind.
 */
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGMethodDeviceKind : IBIGMethodDeviceKind
    {
        public string MethodName { get { return _methodName; } set { _methodName = value; } }
        public string MethodValue { get { return _methodValue; } set { _methodValue = value; } }

        private string _methodName = "";
        private string _methodValue = "";

        public BIGMethodDeviceKind(string MethodName, string MethodValue)
        {

            this._methodName = MethodName;
            this._methodValue = MethodValue;

        }

    }
}
