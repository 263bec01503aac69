/*
 * Interface for a logged event record stamped with a time and a user. It is classified by area,
 * section, category, subcategory and action enums from BIG.Static.Enum.BlackBox, and carries the
 * table name, the query text, notes and keywords, on top of the common persistence members.
 */
using System;
using System.Data.SqlClient;
using BIG.Static.Enum;

using BIG.Static.Enum.BlackBox;

namespace BIG.Database.Classes
{
    public interface IBIGBlackBoxDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        String ConnectionString { get; set; }
        bool ToDelete { get; set; }
        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out String ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);
        /// <summary>
        /// Id is a second integer identifier next to ID; C# names are case-sensitive, so these are
        /// two distinct members and an implementation must supply both.
        /// </summary>
        int Id { get; set; }
        DateTime TimeStamp { get; set; }
        string Username { get; set; }
        Area Area { get; set; }
        Section Section { get; set; }
        Category Category { get; set; }
        SubCategory Subcategory { get; set; }
        /// <summary>
        /// Action is fully qualified because both System and BIG.Static.Enum.BlackBox are imported,
        /// and the bare name would be ambiguous with System.Action.
        /// </summary>
        BIG.Static.Enum.BlackBox.Action Action { get; set; }
        string TableName { get; set; }
        string QueryExecuted { get; set; }
        string Notes { get; set; }
        string Keywords { get; set; }
    }
}
