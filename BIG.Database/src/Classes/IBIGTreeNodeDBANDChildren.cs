using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    /// <summary>
    /// Defines the <see cref="IBIGTreeNodeDBANDChildren" />.
    /// </summary>
    public interface IBIGTreeNodeDBANDChildren
    {
        #region properties

        /// <summary>
        /// Gets the TreeNode.
        /// </summary>
        BIGTreeNodeDB TreeNode { get; }

        /// <summary>
        /// Gets or sets a value indicating whether Permission.
        /// </summary>
        bool Permission { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ReadOnly.
        /// </summary>
        bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether PermissionDefined.
        /// </summary>
        bool PermissionDefined { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether ReadOnlyDefined.
        /// </summary>
        bool ReadOnlyDefined { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether GroupPermission.
        /// </summary>
        bool GroupPermission { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether GroupReadOnly.
        /// </summary>
        bool GroupReadOnly { get; set; }

        /// <summary>
        /// Gets the PermissionColor.
        /// </summary>
        PermissionColor PermissionColor { get; }

        /// <summary>
        /// Gets the GroupPermissionColor.
        /// </summary>
        PermissionColor GroupPermissionColor { get; }

        #endregion properties

        #region methods

        /// <summary>
        /// The ChildrenCount.
        /// </summary>
        /// <returns>The <see cref="int"/>.</returns>
        int ChildrenCount();

        /// <summary>
        /// The GetChildren.
        /// </summary>
        /// <param name="Index">The Index<see cref="int"/>.</param>
        /// <returns>The <see cref="BIGTreeNodeDBANDChildren"/>.</returns>
        BIGTreeNodeDBANDChildren GetChildren(int Index);

        #endregion methods
    }
}
