/*
 * Interface for an area record that can nest under another area through ParentArea. It has
 * standard and custom descriptions, an instance GUID, an order number, a custom ID, an ETS
 * environment type and an area kind, plus the common persistence members. Per-environment counters
 * can be read and written by numeric index or by EnvironmentType.
 */
using System;
using System.Data.SqlClient;

using BIG.Static.Enum;
using BIG.Shared.Classes;

namespace BIG.Database.Classes
{
    public interface IBIGAreaDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        string AreaDescription { get; set; }
        string CustomAreaDescription { get; set; }
        int ParentArea { get; set; }
        string InstanceGuid { get; set; }
        int OrderNumber { get; set; }
        int CustomID { get; set; }
        EtsTypeEnvironment EtsTypeEnvironment { get; set; }
        AreaKind AreaKind { get; set; }
        /// <summary>
        /// Counters can be addressed by an int index or by an EnvironmentType. The interface does
        /// not state how the two keys map to each other or what happens on an out-of-range index.
        /// </summary>
        void SetEnvironmentCounter(int Index, int Value);
        void SetEnvironmentCounter(EnvironmentType EnvironmentType, int Value);
        int GetEnvironmentCounter(int Index);
        int GetEnvironmentCounter(EnvironmentType EnvironmentType);
    }
}
