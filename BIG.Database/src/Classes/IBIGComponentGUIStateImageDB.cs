/*
 * Declares a stored state image for a custom-interface component: which image to show, whether to
 * stretch it, and the single Value or ValueFrom/ValueTo range with inclusion flags it belongs to,
 * next to the usual ID, edit-user, connection-string, delete-flag, save and delete members.
 */
namespace BIG.Database.Classes
{
    public interface IBIGComponentGUIStateImageDB
    {
        #region ***     Database properties     ***

        int ID { get; set; }

        string UserNameEdit { get; set; }

        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        #endregion

        #region ***     Database methods     ***

        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);

        bool SaveChanges(string CurrentUsernameEdit);

        bool Delete(string CurrentUsernameEdit);
        #endregion
        int IdCustominterfaceComponent { get; set; }
        int IdImage { get; set; }
        bool ImageStretch { get; set; }
        bool RangeState { get; set; }
        string Value { get; set; }
        string ValueFrom { get; set; }
        string ValueTo { get; set; }
        bool ValueFromIncluded { get; set; }
        bool ValueToIncluded { get; set; }

        /// <summary>
        /// As with the shape layout, Duplicate returns the concrete class.
        /// </summary>
        BIGComponentGUIStateImageDB Duplicate();
    }
}
