using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTreeNodeDB" />.
    /// </summary>
    public interface IBIGTreeNodeDB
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
        /// Gets or sets the IDAddress.
        /// </summary>
        int IDAddress { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether FromETS.
        /// </summary>
        bool FromETS { get; set; }

        /// <summary>
        /// Gets or sets the NodeName.
        /// </summary>
        string NodeName { get; set; }

        /// <summary>
        /// Gets or sets the FullName.
        /// </summary>
        string FullName { get; set; }

        /// <summary>
        /// Gets or sets the IDParentTreeNode.
        /// </summary>
        int IDParentTreeNode { get; set; }

        /// <summary>
        /// Gets or sets the Handle.
        /// </summary>
        int Handle { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsVariable.
        /// </summary>
        bool IsVariable { get; set; }

        /// <summary>
        /// Gets or sets the InstanceGUID.
        /// </summary>
        string InstanceGUID { get; set; }

        /// <summary>
        /// Gets or sets the GatwayKind.
        /// </summary>
        GatewayKind GatwayKind { get; set; }

        /// <summary>
        /// Gets or sets the Address.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Permission.
        /// </summary>
        bool Permission { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PermissionGroup.
        /// </summary>
        bool PermissionGroup { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether InLastETSProject.
        /// </summary>
        bool InLastETSProject { get; set; }

        /// <summary>
        /// Gets or sets the RequireConfirmation.
        /// </summary>
        int RequireConfirmation { get; set; }
        #endregion properties

        #region methods

        /// <summary>
        /// The UpdateTreeNodeFullName.
        /// </summary>
        /// <param name="CurrentUserNameEdit">The CurrentUserNameEdit<see cref="string"/>.</param>
        void UpdateTreeNodeFullName(string CurrentUserNameEdit);

        #endregion methods
    }
}
