using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Extended;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// PresenceCleaningWindowBox: tile of a room in the presence, cleaning and window views of the
    /// zones management, laid out as MasterScenarioBox:
    /// *Header - room number (TopLeftHeaderText), with the icons ImageTopHeaderIconSX and
    ///  ImageTopHeaderIconDX at its right end (as in ThermostatSummaryBox)
    /// *AddictionalHeader - only when the box is extended (ShowNameLabel): TopLeftAddictionalHeaderText
    ///  in a smaller font under the header, and the box becomes taller (84 px instead of 71)
    /// *ImageIconState - icon of the state (presence, room to clean, window open) in the middle
    /// *BottomHeader - BottomHeaderText in the grey bottom band, ImageBottomHeaderIcon at its right.
    /// Every property repaints the box; an image set to null is no longer drawn.
    /// </summary>
    public class PresenceCleaningWindowBox : ZonesManagementBox
    {
        public const int BoxHeight1 = 71;
        public const int BoxHeight2 = 84;
        public const int TopHeaderAreaHeight = 19;
        public const int TopAddictionalHeaderAreaHeight = 11;
        public const int BottomHeaderAreaY = 55;
        public const int BottomHeaderAreaHeight = 17;
        public const int HeaderIconWidth = 15;
        public const int HeaderIconHeight = 15;
        public const int IconStateWidth = 36;
        public const int IconStateHeight = 31;
        public const int IconStateY = 22;
        public const int BottomIconWidth = 14;
        public const int BottomIconHeight = 11;
        public const int BottomIconXDiff = 16;
        public const int BottomIconYDiff = 14;

        private string mTopLeftHeaderText = "";
        private string mTopLeftAddictionalHeaderText = "";
        private string mBottomHeaderText = "";
        private Color mBoxColor = Color.White;
        private Color mBoxBorderColor = Color.Black;
        private Color mBottomHeaderColor = Color.LightGray;
        private Color mWriteForeColor = Color.Black;
        private Image mImageIconState;
        private Image mImageBottomHeaderIcon;
        private Image mImageTopHeaderIconSX;
        private Image mImageTopHeaderIconDX;
        private int mCustomBoxWidth = 76;

        /// <summary>
        /// Extended selects the taller layout with the additional header line; ShowNameLabel
        /// changes it later.
        /// </summary>
        public PresenceCleaningWindowBox(bool Extended)
        {
            // OnPaint redraws the whole box, so double buffering keeps it from flickering when a
            // property changes.
            DoubleBuffered = true;
            SuspendLayout();
            _topLeftAddictionalHeaderVisible = Extended;
            BackColor = Color.Transparent;
            BorderStyle = System.Windows.Forms.BorderStyle.None;
            Tag = this;
            Size = new Size(mCustomBoxWidth, Extended ? BoxHeight2 : BoxHeight1);
            ResumeLayout(false);
        }

        /// <summary>
        /// Width of the box (76 for rooms; the common areas pass a wider one).
        /// </summary>
        public int CustomBoxWidth
        {
            get { return mCustomBoxWidth; }
            set { if (mCustomBoxWidth != value) { mCustomBoxWidth = value; Width = value; Invalidate(); } }
        }

        public string TopLeftHeaderText
        {
            get { return mTopLeftHeaderText; }
            set { UpdateTopLeftHeaderText(value); }
        }

        private void UpdateTopLeftHeaderText(string Text)
        {
            if (InvokeRequired)
            {
                Invoke(new TopLeftHeaderTextCallBack(UpdateTopLeftHeaderText), new object[] { Text });
                return;
            }
            if (mTopLeftHeaderText != Text) { mTopLeftHeaderText = Text ?? ""; Invalidate(); }
        }

        public string TopLeftAddictionalHeaderText
        {
            get { return mTopLeftAddictionalHeaderText; }
            set { UpdateTopLeftAddictionalHeaderText(value); }
        }

        private void UpdateTopLeftAddictionalHeaderText(string Text)
        {
            if (InvokeRequired)
            {
                Invoke(new TopLeftAddictionalHeaderTextCallBack(UpdateTopLeftAddictionalHeaderText), new object[] { Text });
                return;
            }
            if (mTopLeftAddictionalHeaderText != Text) { mTopLeftAddictionalHeaderText = Text ?? ""; Invalidate(); }
        }

        public string BottomHeaderText
        {
            get { return mBottomHeaderText; }
            set { UpdateBottomHeaderText(value); }
        }

        private void UpdateBottomHeaderText(string Text)
        {
            if (InvokeRequired)
            {
                Invoke(new BottomHeaderTextCallBack(UpdateBottomHeaderText), new object[] { Text });
                return;
            }
            if (mBottomHeaderText != Text) { mBottomHeaderText = Text ?? ""; Invalidate(); }
        }

        public Color BoxColor
        {
            get { return mBoxColor; }
            set { if (mBoxColor != value) { mBoxColor = value; Invalidate(); } }
        }

        public Color BoxBorderColor
        {
            get { return mBoxBorderColor; }
            set { if (mBoxBorderColor != value) { mBoxBorderColor = value; Invalidate(); } }
        }

        public Color WriteForeColor
        {
            get { return mWriteForeColor; }
            set { if (mWriteForeColor != value) { mWriteForeColor = value; Invalidate(); } }
        }

        /// <summary>
        /// Icon of the state in the middle of the box.
        /// </summary>
        public Image ImageIconState
        {
            get { return mImageIconState; }
            set { if (mImageIconState != value) { mImageIconState = value; Invalidate(); } }
        }

        /// <summary>
        /// Icon at the right of the bottom band.
        /// </summary>
        public Image ImageBottomHeaderIcon
        {
            get { return mImageBottomHeaderIcon; }
            set { if (mImageBottomHeaderIcon != value) { mImageBottomHeaderIcon = value; Invalidate(); } }
        }

        /// <summary>
        /// Icon at the left of the header icons ("SX").
        /// </summary>
        public Image ImageTopHeaderIconSX
        {
            get { return mImageTopHeaderIconSX; }
            set { if (mImageTopHeaderIconSX != value) { mImageTopHeaderIconSX = value; Invalidate(); } }
        }

        /// <summary>
        /// Icon at the right end of the header ("DX").
        /// </summary>
        public Image ImageTopHeaderIconDX
        {
            get { return mImageTopHeaderIconDX; }
            set { if (mImageTopHeaderIconDX != value) { mImageTopHeaderIconDX = value; Invalidate(); } }
        }

        /// <summary>
        /// The height follows the layout on every paint (71 compact, 84 extended), so a change of
        /// ShowNameLabel resizes the box on its next paint, as MasterScenarioBox does.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int extra = _topLeftAddictionalHeaderVisible ? TopAddictionalHeaderAreaHeight : 0;
            Height = _topLeftAddictionalHeaderVisible ? BoxHeight2 : BoxHeight1;
            int bottomY = BottomHeaderAreaY + extra;

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            ExtendedGraphics eg = new ExtendedGraphics(e.Graphics);

            // Body first, then the bottom band, then the border and separator so the band does
            // not hide them; text and icons last.
            eg.FillRoundRectangle(new SolidBrush(mBoxColor), 0, 0, Width, Height, 8, true, false, false, false);
            e.Graphics.FillRectangle(new SolidBrush(mBottomHeaderColor), 0, bottomY, Width, BottomHeaderAreaHeight);
            eg.DrawRoundRectangle(new Pen(mBoxBorderColor, 1), 0, 0, Width - 1, Height - 1, 8, true, false, false, false);
            e.Graphics.DrawLine(new Pen(mBoxBorderColor, 1), 0, TopHeaderAreaHeight + extra, Width, TopHeaderAreaHeight + extra);
            e.Graphics.DrawLine(new Pen(mBoxBorderColor, 1), 0, bottomY, Width, bottomY);

            Brush textBrush = new SolidBrush(mWriteForeColor);
            e.Graphics.DrawString(mTopLeftHeaderText, new Font("Calibri", 13, FontStyle.Bold), textBrush, new Point(2, 0));
            if (_topLeftAddictionalHeaderVisible)
                e.Graphics.DrawString(mTopLeftAddictionalHeaderText, new Font("Calibri", 8, FontStyle.Regular), textBrush, new Point(2, 18));
            e.Graphics.DrawString(mBottomHeaderText, new Font("Calibri", 9, FontStyle.Regular), textBrush, new Point(2, bottomY + 1));

            // Header icons at the right end of the header: DX at the edge, SX to its left.
            int iconY = (TopHeaderAreaHeight - HeaderIconHeight) / 2;
            if (mImageTopHeaderIconDX != null)
                e.Graphics.DrawImage(mImageTopHeaderIconDX, Width - HeaderIconWidth - 3, iconY, HeaderIconWidth, HeaderIconHeight);
            if (mImageTopHeaderIconSX != null)
                e.Graphics.DrawImage(mImageTopHeaderIconSX, Width - 2 * (HeaderIconWidth + 3), iconY, HeaderIconWidth, HeaderIconHeight);

            // State icon centred in the body between the header and the bottom band.
            if (mImageIconState != null)
                e.Graphics.DrawImage(mImageIconState, (Width - IconStateWidth) / 2, IconStateY + extra, IconStateWidth, IconStateHeight);

            // Anchored to the bottom-right corner.
            if (mImageBottomHeaderIcon != null)
                e.Graphics.DrawImage(mImageBottomHeaderIcon, Width - BottomIconXDiff, Height - BottomIconYDiff, BottomIconWidth, BottomIconHeight);
        }
    }
}
