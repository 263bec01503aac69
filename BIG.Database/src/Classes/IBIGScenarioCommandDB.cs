using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGScenarioCommandDB" />.
    /// </summary>
    public interface IBIGScenarioCommandDB
    {
        #region (de)serialize

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the UserNameEdit.
        /// </summary>
        string UserNameEdit { get; set; }

        /// <summary>
        /// Gets or sets the ConnectionString.
        /// </summary>
        string ConnectionString { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ToDelete.
        /// </summary>
        bool ToDelete { get; set; }

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// The SaveChanges.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <param name="ExceptionMessage">The ExceptionMessage<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// The Delete.
        /// </summary>
        /// <param name="CurrentUsernameEdit">The CurrentUsernameEdit<see cref="string"/>.</param>
        /// <returns>The <see cref="bool"/>.</returns>
        bool Delete(string CurrentUsernameEdit);

        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the IDScenario.
        /// </summary>
        int IDScenario { get; set; }

        /// <summary>
        /// Gets or sets the AddressName.
        /// </summary>
        string AddressName { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the CommandValue.
        /// </summary>
        string CommandValue { get; set; }

        /// <summary>
        /// Gets or sets the CommandKind.
        /// </summary>
        OperationKind CommandKind { get; set; }

        /// <summary>
        /// Gets or sets the CommandTiming.
        /// </summary>
        int CommandTiming { get; set; }

        /// <summary>
        /// Gets or sets the CommandOrder.
        /// </summary>
        int CommandOrder { get; set; }

        /// <summary>
        /// Gets or sets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; set; }

        #endregion properties
    }
}
