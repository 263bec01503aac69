/*
 * Describes a command bound to an address and an instance GUID: name, last value and state,
 * operation kind, timing and order, set value and command value, sync and read-only flags, and
 * method and state strings. Unlike the DB interfaces here, it has no save or delete members and
 * its ID is read-only.
 */
using System.Data.SqlClient;

using System.Windows.Forms;

using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    #region BIGCommand
    public interface IBIGCommand
    {
        #region "Proprieties"
        int ID { get; }
        string InstanceGUID { get; set; }
        string Address { get; set; }
        string Name { get; set; }
        string LastValue { get; set; }
        string LastState { get; }

        OperationKind CommandKind { get; set; }
        int CommandTiming { get; set; }
        int CommandOrder { get; set; }

        string Value { get; set; }
        /// <summary>
        /// CommandValue has only a getter, next to the settable Value.
        /// </summary>
        string CommandValue { get; }

        bool Synchronized { get; set; }
        bool ReadOnly { get; set; }

        string Methods { get; }

        string States { get; }
        #endregion
    }
    #endregion
}
