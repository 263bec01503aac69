namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="ICustomerStaffMinimal" />.
    /// </summary>
    public interface ICustomerStaffMinimal
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Surname.
        /// </summary>
        string Surname { get; set; }

        /// <summary>
        /// Gets or sets the Group.
        /// </summary>
        string Group { get; set; }

        /// <summary>
        /// Gets or sets the CardToWrite.
        /// </summary>
        int CardToWrite { get; set; }

        #endregion properties
    }
}
