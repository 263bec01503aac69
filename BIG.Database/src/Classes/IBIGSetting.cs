namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGSetting" />.
    /// </summary>
    public interface IBIGSetting
    {
        #region properties

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        string Value { get; set; }

        #endregion properties
    }
}
