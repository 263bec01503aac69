/*
 * Declares a stored spreadsheet file with name, description, validity window and the file itself
 * as name, size and raw bytes.
 */
using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGCustomsXLSXDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion

        string Name { get; set; }

        string Description { get; set; }

        string Filename { get; set; }

        int Filesize { get; set; }

        /// <summary>
        /// Filesize is an int declared apart from the byte array, whose own Length is separate.
        /// </summary>
        byte[] Filecontent { get; set; }

        DateTime ValidityFrom { get; set; }

        DateTime ValidityTo { get; set; }

        /// <summary>
        /// SetFile takes a file path and reports success as a bool.
        /// </summary>
        bool SetFile(string FilePath);
    }
}
