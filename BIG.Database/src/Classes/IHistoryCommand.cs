using System;
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IHistoryCommand" />.
    /// </summary>
    public interface IHistoryCommand
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the Instant.
        /// </summary>
        DateTime Instant { get; set; }

        /// <summary>
        /// Gets or sets the InstantAsString.
        /// </summary>
        string InstantAsString { get; set; }

        /// <summary>
        /// Gets or sets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; set; }

        /// <summary>
        /// Gets or sets the DescriptionGateway.
        /// </summary>
        string DescriptionGateway { get; set; }

        /// <summary>
        /// Gets or sets the ErrorCode.
        /// </summary>
        int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the CommandCase.
        /// </summary>
        int CommandCase { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets the AddressDescription.
        /// </summary>
        string AddressDescription { get; set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        string Value { get; set; }

        /// <summary>
        /// Gets or sets the ScenarioName.
        /// </summary>
        string ScenarioName { get; set; }

        /// <summary>
        /// Gets or sets the UserName.
        /// </summary>
        string UserName { get; set; }

        /// <summary>
        /// Gets or sets the PCName.
        /// </summary>
        string PCName { get; set; }

        /// <summary>
        /// Gets or sets the AddressDescriptionFull.
        /// </summary>
        string AddressDescriptionFull { get; set; }

        /// <summary>
        /// Gets or sets the OperationResult.
        /// </summary>
        int OperationResult { get; set; }

        #endregion properties
    }
}
