/*
 * Extends a DevExpress label so its background color follows two conditions: whether the mouse is
 * resting on it and whether its text is blank. The four color setters, the text-change handler and
 * both mouse handlers all lead into UpdateBackColor, which picks one of the four colors and
 * repaints only when the result differs. The hover flag is the only state shared between the mouse
 * handlers and that method.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace Melveto.WCSComponents
{
    public class WCSLabel : LabelControl
    {
        #region Private Fields
        private Color _defaultBackColor;
        private Color _hoverBackColor;
        private Color _emptyBackColor;
        private Color _hoverEmptyBackColor;
        /// <summary>
        /// True from a MouseHover until the next MouseLeave, and selects the hover pair of colors.
        /// </summary>
        private bool  _mouseHover;
        #endregion
 
        #region Public Properties
        [Category("Appearence")]
        [Description("Sets the default back color")]
        public Color DefaultBackColor
        {
            get { return _defaultBackColor; }
            set { _defaultBackColor = value; UpdateBackColor(); }
        }

        [Category("Appearence")]
        [Description("Sets the back color when mouse hover")]
        public Color HoverBackColor
        {
            get { return _hoverBackColor; }
            set { _hoverBackColor = value; UpdateBackColor(); }
        }

        [Category("Appearence")]
        [Description("Sets the back color when empty")]
        public Color EmptyBackColor
        {
            get { return _emptyBackColor; }
            set { _emptyBackColor = value; UpdateBackColor(); }
        }

        [Category("Appearence")]
        [Description("Sets the back color when empty and mouse hover")]
        public Color HoverEmptyBackColor
        {
            get { return _hoverEmptyBackColor; }
            set { _hoverEmptyBackColor = value; UpdateBackColor(); }
        }
        #endregion
 
        #region Constructor
        public WCSLabel()
        {
            TextChanged += OnTextChanged;
            MouseHover += OnMouseHover;
            MouseLeave += OnMouseLeave;
        }
        #endregion
 
        #region Private Methods
        /// <summary>
        /// Picks the color from a two-by-two table: hover with blank text gives
        /// HoverEmptyBackColor, hover with text gives HoverBackColor, no hover with blank text
        /// gives EmptyBackColor, and otherwise DefaultBackColor. Text of "   " counts as blank
        /// because it is trimmed first.
        /// </summary>
        private void UpdateBackColor()
        {
            Color originalColor = BackColor;

            if (_mouseHover)
            {
                if (Text.Trim() == "")
                    BackColor = HoverEmptyBackColor;
                else
                    BackColor = HoverBackColor;
            }
            else
            {
                if (Text.Trim() == "")
                    BackColor = EmptyBackColor;
                else
                    BackColor = DefaultBackColor;
            }

            // Skips Invalidate when the chosen color equals the old one, for example when hovering
            // over a blank label whose empty and hover-empty colors match.
            if (originalColor != BackColor)
                Invalidate();
        }
        #endregion
 
        #region Event Handlers
        private void OnMouseHover(object sender, EventArgs e)
        {
            // Lifts the label above overlapping sibling controls while the mouse rests on it.
            BringToFront();

            _mouseHover = true;
            UpdateBackColor();
        }

        private void OnMouseLeave(object sender, EventArgs e)
        {
            _mouseHover = false;
            UpdateBackColor();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            UpdateBackColor();
        }
        #endregion
    }
}
