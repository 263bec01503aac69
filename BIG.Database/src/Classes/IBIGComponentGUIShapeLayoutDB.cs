/*
 * Declares a stored shape layout for a custom-interface component: colours, radius and width
 * factors, transparency, font, alignment and an SQL column number, plus a single Value or a
 * ValueFrom/ValueTo range with inclusion flags. It carries the same ID, edit-user,
 * connection-string, delete-flag, save and delete members as the other database interfaces here.
 */
using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGComponentGUIShapeLayoutDB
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
        /// <summary>
        /// Colours are plain strings, not Color values, so the interface fixes no colour format.
        /// </summary>
        string BackColor { get; set; }
        string BorderColor { get; set; }
        double RadiusFactor { get; set; }
        double WidthFactor { get; set; }
        bool Transparent { get; set; }
        bool RangeState { get; set; }
        string Value { get; set; }
        string ValueFrom { get; set; }
        string ValueTo { get; set; }
        bool ValueFromIncluded { get; set; }
        bool ValueToIncluded { get; set; }
        CustomInterfaceOperation Operation { get; set; }
        string FontName { get; set; }
        int FontSize { get; set; }
        string FontColor { get; set; }
        bool FontBold { get; set; }
        bool FontItalic { get; set; }
        bool FontStrike { get; set; }
        bool FontUnderline { get; set; }
        int SQLColumn { get; set; }
        int HAlignment { get; set; }
        int VAlignment { get; set; }

        /// <summary>
        /// Duplicate returns the concrete BIGComponentGUIShapeLayoutDB class, not this interface,
        /// so callers get the full class members of the copy.
        /// </summary>
        BIGComponentGUIShapeLayoutDB Duplicate();
    }
}
