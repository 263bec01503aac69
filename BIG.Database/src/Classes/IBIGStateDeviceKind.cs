namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGStateDeviceKind" />.
    /// </summary>
    public interface IBIGStateDeviceKind
    {
        #region properties

        /// <summary>
        /// Gets or sets the StateName.
        /// </summary>
        string StateName { get; set; }

        /// <summary>
        /// Gets or sets the StateValue.
        /// </summary>
        string StateValue { get; set; }

        /// <summary>
        /// Gets or sets the IdStateImage.
        /// </summary>
        int IdStateImage { get; set; }

        #endregion properties
    }
}
