/*
 * Declares a stored control group: name, description, active flag, a total-power address, power
 * values with their Use flags, a minimum power, three int timings and a username, alongside the
 * shared ID, edit-user, connection-string, delete-flag, save and delete members.
 */
namespace BIG.Database.Classes
{
    public interface IBIGControlGroupDB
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

        bool Active { get; set; }

        string InstanceGUIDTotalPowerUsed { get; set; }
        string TotalPowerUsedAddress { get; set; }
        double P0 { get; set; }

        double P1 { get; set; }

        bool UseP1 { get; set; }

        double P2 { get; set; }

        bool UseP2 { get; set; }

        double MinPower { get; set; }

        /// <summary>
        /// The three timings are ints, and the type states no unit for them.
        /// </summary>
        int P1P2Time { get; set; }

        int OnDelayTime { get; set; }

        int OffDelayTime { get; set; }

        string Username { get; set; }
    }
}
