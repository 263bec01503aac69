using BIG.Static.Enum;

namespace BIG.Database.Classes.Web
{
    /// <summary>
    /// Defines the <see cref="IBIGMethod" />.
    /// </summary>
    public interface IBIGMethod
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
        /// Gets the Kind.
        /// </summary>
        MethodKind Kind { get; }

        /// <summary>
        /// Gets a value indicating whether AskForValue.
        /// </summary>
        bool AskForValue { get; }

        #endregion properties
    }
}
