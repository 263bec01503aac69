/*
 * Declares the contract for an emergency-lamp group record. It has an integer key, edit-user and
 * connection-string fields, and save and delete methods that report success as a bool. Five
 * current values are each paired with a Previous_ member of the same type.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEmergencyLampsGroupDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// Same signature as the one-argument overload plus an out string. C# requires an
        /// implementation to assign the out parameter on every return path.
        /// </summary>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        string Name { get; set; }

        string Description { get; set; }

        int Delay { get; set; }

        /// <summary>
        /// MailReceivers is the only property in this region with no Previous_ counterpart.
        /// </summary>
        string MailReceivers { get; set; }

        string InstanceGUID { get; set; }

        string Language { get; set; }

        #endregion

        #region Previous Properties

        string Previous_Name { get; set; }

        string Previous_Description { get; set; }

        int Previous_Delay { get; set; }

        string Previous_InstanceGUID { get; set; }

        string Previous_Language { get; set; }

        #endregion
    }
}
