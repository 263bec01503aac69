namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTemplateCard" />.
    /// </summary>
    public interface IBIGTemplateCard
    {
        #region properties

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        string Description { get; set; }

        #endregion properties
    }
}
