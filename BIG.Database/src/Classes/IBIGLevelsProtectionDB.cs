/*
 * Declares a protection-level record with a level number, a version and descriptions, plus a
 * ToDelete flag and save and delete methods. Functions can be added or removed either by name or
 * by int ID, and permission is queried by name.
 */
using System;

namespace BIG.Database.Classes
{
    public interface IBIGLevelsProtectionDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
        
        int LevelProtection { get; set; }

        int Version { get; set; }

        string Description { get; set; }

        string Description1040 { get; set; }

        string Description1031 { get; set; }

        string Description1033 { get; set; }

        string Description1034 { get; set; }

        string Description1036 { get; set; }

        string UserLanguage { get; set; }

        /// <summary>
        /// IsFunctionAllowed takes only a function name and no username, while each of the four Add
        /// and Remove methods below also takes a CurrentUsernameEdit and returns bool.
        /// </summary>
        bool IsFunctionAllowed(string FunctionName);

        bool AddFunctionByName(string FunctionName,string CurrentUsernameEdit);

        bool RemoveFunctionByName(string FunctionName, string CurrentUsernameEdit);

        /// <summary>
        /// The ByID methods mirror the ByName methods, with an int key in place of the string name.
        /// </summary>
        bool AddFunctionByID(int IDFunction,string CurrentUsernameEdit);

        bool RemoveFunctionByID(int IDFunction, string CurrentUsernameEdit);
    }
}
