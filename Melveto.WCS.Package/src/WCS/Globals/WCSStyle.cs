/*
 * Holds application-wide style values as public static fields: one font and text color, grid cell
 * backgrounds for each combination of standard, empty or disabled with focused or selected, and
 * appointment label colors. None are readonly, so a reassignment anywhere changes what every later
 * reader gets.
 */
using System.Drawing;

namespace WCS.Globals
{
    public class WCSStyle
    {
        public static string GeneralFont_FamilyName = "Calibri";

        public static int GeneralFont_Height = 10;

        /// <summary>
        /// Built once during static initialization from the two fields above, so their declaration
        /// order matters. Changing them afterwards does not rebuild this Font.
        /// </summary>
        public static Font GeneralFont = new Font(GeneralFont_FamilyName, GeneralFont_Height);

        public static Color GeneralForeColor = Color.FromArgb(0, 18, 96);

        public class Grid
        {
            public class Cell
            {
                public static Color BG_Standard = Color.FromArgb(255, 255, 255);
                public static Color BG_Empty = Color.FromArgb(255, 209, 125);
                public static Color BG_Disabled = Color.FromArgb(220, 220, 220);
                public static Color BG_Focused = Color.FromArgb(182, 196, 226);
                public static Color BG_FocusedEmpty = Color.FromArgb(255, 197, 92);
                public static Color BG_FocusedDisabled = Color.FromArgb(141, 157, 178);
                public static Color BG_Selected = Color.FromArgb(255, 183, 51);
                /// <summary>
                /// Same RGB as BG_Selected, so selected cells look identical whether empty or not.
                /// </summary>
                public static Color BG_SelectedEmpty = Color.FromArgb(255, 183, 51);
                public static Color BG_SelectedDisabled = Color.FromArgb(39, 85, 158);
            }
        }

        public static Color AppointmentLabelBlocked = Color.FromArgb(255, 128, 128);
        public static Color AppointmentLabelBlocked2 = Color.FromArgb(186, 186, 186);
        public static Color AppointmentLabelReserved = Color.FromArgb(242, 219, 120);
        public static Color AppointmentLabelCheckIn = Color.FromArgb(137, 217, 137);
        public static Color AppointmentLabelNew = Color.FromArgb(162, 208, 255);
        public static Color AppointmentLabelEditing = Color.FromArgb(251, 163, 64);
    }
}
