/*
 * Declares the contract for a link between a device and an environment, with a ToDelete flag and
 * save and delete methods. For the valid-access and invalid-access outcomes it holds a command
 * string and a scenario ID.
 */
namespace BIG.Database.Classes
{
    public interface IBIGEnvironmentDeviceDB
    {
        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool Delete(string CurrentUsernameEdit);
        #region Properties

        int IDDevice { get; set; }

        int IDEnvironment { get; set; }
        #endregion

        #region External Properties

        string DeviceDescription { get; set; }

        string EnvironmentDescription { get; set; }

        string EnvironmentRoom { get; set; }

        #endregion

        /// <summary>
        /// These four members sit outside the regions but are settable like the rest. They form a
        /// command string and a scenario int for each of the two access outcomes.
        /// </summary>
        string ValidAccessCommands { get; set; }

        string InvalidAccessCommands { get; set; }

        int ValidAccessIDScenario { get; set; }

        int InvalidAccessIDScenario { get; set; }

    }
}
