/*
 * Holds private members of the query class: a static object kept for locking, and a small type
 * that pairs an importable access-control field with an obligatory flag.
 */
using System.Data.Common;
using System.Data.SqlClient;


using System.Security.AccessControl;
using System.Security.Principal;

using BIG.Static;
using BIG.Shared.Classes;

using BIG.Database.WCS.GridElements;
using BIG.Database.WCS.Models;
using BIG.Database.Web;
using BIG.Static.Enum;

namespace BIG.Database
{
    public partial class BIGQuery
    {
        private static object _userAddressesLock = new object();

        class ImporterColumn
        {
            /// <summary>
            /// Starts as NONE until a column is mapped to a field.
            /// </summary>
            public AccessControlImportableFieldByXls Field = AccessControlImportableFieldByXls.NONE;
            public bool Obligatory;
        }
    }
}
