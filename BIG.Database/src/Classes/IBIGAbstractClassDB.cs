/*
 * Base contract for database records: ID, timestamp, editing user, connection string, delete, save
 * and trace flags, save and delete calls, and UpdatePreviousValues.
 */
using BIG.Static.Enum;
using BIG.Shared.Classes;
using BIG.Static;
using System;
using System.Data.SqlClient;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Extending IComparable means every implementer must also provide CompareTo(object).
    /// </summary>
    public interface IBIGAbstractClassDB : IComparable
    {
        int ID { get; set; }
        DateTime TimeStamp { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool ToSave { get; set; }

        bool TraceActive { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        void UpdatePreviousValues();

    }
}
