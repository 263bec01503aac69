/*
 * Declares the contract for a link between an environment and an address, carrying a property
 * identification and a group index. Unlike the emergency-lamp contracts, it adds a settable
 * ToDelete flag beside the save and delete methods.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEnvironmentAddressDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        /// <summary>
        /// ToDelete is a plain settable flag, separate from the Delete method below.
        /// </summary>
        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);

        #region Properties

        int IDAddress { get; set; }

        int IDEnvironment { get; set; }

        string PropertyIdentification { get; set; }

        int GroupIndex { get; set; }

        #endregion

        #region External Properties

        /// <summary>
        /// The strings in this region have no Previous_ pair.
        /// </summary>
        string InstanceGUID_Address { get; set; }

        string EnvironmentDescription { get; set; }

        string EnvironmentRoom { get; set; }

        #endregion
    }
}
