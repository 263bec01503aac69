/*
 * Declares a MAC group record with an InstanceGUID, an int Index, a name, a description and an int
 * Kind, plus a ToDelete flag and bool-returning save and delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGMACGroupDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        string InstanceGUID { get; set; }

        int Index { get; set; }

        string Name { get; set; }

        string Description { get; set; }

        /// <summary>
        /// Kind is a plain int here rather than an enum, so the type does not limit its values.
        /// </summary>
        int Kind { get; set; }
        #endregion
    }
}
