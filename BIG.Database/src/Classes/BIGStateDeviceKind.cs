/*
 * Pairs a state name and value with an integer state-image ID, all set by the constructor and
 * exposed read-write. Because ClassInterfaceType.None generates no class interface, COM clients
 * reach the object only through IBIGStateDeviceKind.
 */
using System.Runtime.InteropServices;
using BIG.Shared.Classes;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    [ClassInterface(ClassInterfaceType.None), ComVisible(true)]
    public class BIGStateDeviceKind : IBIGStateDeviceKind
    {
        public string StateName { get { return _stateName; } set { _stateName = value; } }
        public string StateValue { get { return _stateValue; } set { _stateValue = value; } }
        public int IdStateImage { get { return _idStateImage; } set { _idStateImage = value; } }

        private string _stateName = "";
        private string _stateValue = "";
        /// <summary>
        /// The -1 initializer is overwritten by the only constructor, which always assigns the
        /// passed ID.
        /// </summary>
        private int _idStateImage = -1;

        public BIGStateDeviceKind(string StateName, string StateValue, int IDStateImage)
        {
            this._stateName = StateName;
            this._stateValue = StateValue;
            this._idStateImage = IDStateImage;
        }

    }
}
