namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTranslationDB" />.
    /// </summary>
    public interface IBIGTranslationDB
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
        /// SaveChanges
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <returns></returns>
        bool SaveChanges(string CurrentUsernameEdit);

        /// <summary>
        /// SaveChanges
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <param name="ExceptionMessage">ExceptionMessage</param>
        /// <returns></returns>
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        /// <summary>
        /// Delete
        /// </summary>
        /// <param name="CurrentUsernameEdit">CurrentUsernameEdit</param>
        /// <returns></returns>
        bool Delete(string CurrentUsernameEdit);
        #endregion (de)serialize

        #region properties

        /// <summary>
        /// Gets or sets the Identify.
        /// </summary>
        string Identify { get; set; }

        /// <summary>
        /// Gets or sets the ItString.
        /// </summary>
        string ItString { get; set; }

        /// <summary>
        /// Gets or sets the EnString.
        /// </summary>
        string EnString { get; set; }

        /// <summary>
        /// Gets or sets the FrString.
        /// </summary>
        string FrString { get; set; }

        /// <summary>
        /// Gets or sets the EsString.
        /// </summary>
        string EsString { get; set; }

        /// <summary>
        /// Gets or sets the DeString.
        /// </summary>
        string DeString { get; set; }

        #endregion properties
    }
}
