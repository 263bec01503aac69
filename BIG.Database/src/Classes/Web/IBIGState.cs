namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGState" />.
    /// </summary>
    public interface IBIGState
    {
        #region properties

        /// <summary>
        /// Gets the Name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the Value.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Gets or sets the IDImage.
        /// </summary>
        int IDImage { get; set; }

        #endregion properties
    }
}
