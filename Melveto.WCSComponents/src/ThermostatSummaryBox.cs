using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Extended;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// Tile of a room with one row per thermostat (ThermostatArea): a header with the room name and,
    /// when TopLeftAddictionalHeaderVisible is true, a smaller additional line below it; then the
    /// thermostat rows (name band, temperature, setpoint, status and manual icons); then a bottom
    /// band with BottomHeaderText and ImageBottomHeaderIcon. With lateral icons the rightmost
    /// LateralIconsWidth pixels are left to the derived box (SummaryBox draws its window icons there).
    /// </summary>
    public class ThermostatSummaryBox : ZonesManagementBox
    {
        public const int HeaderHeight = 20;
        public const int AddictionalHeaderHeight = 11;
        public const int ThermostatRowHeight = 44;
        public const int ThermostatNameHeight = 13;
        public const int BottomHeaderHeight = 17;
        public const int LateralIconsWidth = 23;
        public const int HeaderIconWidth = 15;
        public const int HeaderIconHeight = 15;
        public const int RowIconSize = 16;

        private readonly bool mLateralIcons;
        private readonly ThermostatArea[] mThermostats;

        private string mTopLeftHeaderText = "";
        private string mTopLeftAddictionalHeaderText = "";
        private string mBottomHeaderText = "";
        private Color mBoxColor = Color.White;
        private Color mBoxBorderColor = Color.Black;
        private Color mWriteForeColor = Color.Black;
        private Color mThermostatHeaderColor = Color.LightGray;
        private Image mImageTopHeaderIconSX;
        private Image mImageTopHeaderIconDX;
        private Image mImageBottomHeaderIcon;
        private int mCustomBoxWidth = 76;

        /// <summary>
        /// LateralIcons reserves the right column for the derived box's icons; NThermostat is the
        /// number of thermostat rows (at least one).
        /// </summary>
        public ThermostatSummaryBox(bool LateralIcons, int NThermostat, bool TopLeftAddictionalHeaderVisible)
        {
            SuspendLayout();
            mLateralIcons = LateralIcons;
            _topLeftAddictionalHeaderVisible = TopLeftAddictionalHeaderVisible;
            mThermostats = new ThermostatArea[Math.Max(1, NThermostat)];
            for (int i = 0; i < mThermostats.Length; i++)
                mThermostats[i] = new ThermostatArea(this);
            BackColor = Color.Transparent;
            BorderStyle = System.Windows.Forms.BorderStyle.None;
            Tag = this;
            ResizeBox();
            ResumeLayout(false);
        }

        /// <summary>
        /// One area per thermostat row, in display order.
        /// </summary>
        public ThermostatArea[] Thermostats
        {
            get { return mThermostats; }
        }

        /// <summary>
        /// Width of the thermostat column; the lateral icon column is added to it.
        /// </summary>
        public int CustomBoxWidth
        {
            get { return mCustomBoxWidth; }
            set { if (mCustomBoxWidth != value) { mCustomBoxWidth = value; ResizeBox(); Invalidate(); } }
        }

        /// <summary>
        /// Number of thermostat rows; the zones view works out the tile width from it.
        /// </summary>
        public int NumberOfthermostat
        {
            get { return mThermostats.Length; }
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
        /// Colour of the band holding each thermostat's name.
        /// </summary>
        public Color ThermostatHeaderColor
        {
            get { return mThermostatHeaderColor; }
            set { if (mThermostatHeaderColor != value) { mThermostatHeaderColor = value; Invalidate(); } }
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

        public Image ImageBottomHeaderIcon
        {
            get { return mImageBottomHeaderIcon; }
            set { if (mImageBottomHeaderIcon != value) { mImageBottomHeaderIcon = value; Invalidate(); } }
        }

        /// <summary>
        /// Top of the first thermostat row: below the header and, when shown, the additional line.
        /// </summary>
        protected int RowsTop
        {
            get { return HeaderHeight + (_topLeftAddictionalHeaderVisible ? AddictionalHeaderHeight : 0) + 1; }
        }

        private void ResizeBox()
        {
            Size = new Size(mCustomBoxWidth + (mLateralIcons ? LateralIconsWidth : 0),
                RowsTop + mThermostats.Length * ThermostatRowHeight + BottomHeaderHeight);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // ShowNameLabel (ZonesManagementBox) only repaints, so the height follows the layout
            // here, as MasterScenarioBox does.
            ResizeBox();
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            ExtendedGraphics eg = new ExtendedGraphics(e.Graphics);

            int rowsTop = RowsTop;
            int rowsWidth = mCustomBoxWidth;
            int bottomY = Height - BottomHeaderHeight;

            // Body first, then the bands, then the border so the bands do not hide it; text and
            // icons last.
            eg.FillRoundRectangle(new SolidBrush(mBoxColor), 0, 0, Width, Height, 8, true, false, false, false);
            e.Graphics.FillRectangle(new SolidBrush(Color.LightGray), 1, bottomY, Width - 2, BottomHeaderHeight - 1);
            eg.DrawRoundRectangle(new Pen(mBoxBorderColor, 1), 0, 0, Width - 1, Height - 1, 8, true, false, false, false);
            e.Graphics.DrawLine(new Pen(mBoxBorderColor, 1), 0, rowsTop - 1, Width, rowsTop - 1);
            e.Graphics.DrawLine(new Pen(mBoxBorderColor, 1), 0, bottomY, Width, bottomY);

            Brush textBrush = new SolidBrush(mWriteForeColor);
            e.Graphics.DrawString(mTopLeftHeaderText, new Font("Calibri", 12, FontStyle.Bold), textBrush, new Point(2, 0));
            if (_topLeftAddictionalHeaderVisible)
                e.Graphics.DrawString(mTopLeftAddictionalHeaderText, new Font("Calibri", 8, FontStyle.Regular), textBrush, new Point(2, HeaderHeight - 2));

            // Header icons sit at the right end of the header: DX at the edge, SX to its left.
            int iconY = (HeaderHeight - HeaderIconHeight) / 2;
            if (mImageTopHeaderIconDX != null)
                e.Graphics.DrawImage(mImageTopHeaderIconDX, Width - HeaderIconWidth - 3, iconY, HeaderIconWidth, HeaderIconHeight);
            if (mImageTopHeaderIconSX != null)
                e.Graphics.DrawImage(mImageTopHeaderIconSX, Width - 2 * (HeaderIconWidth + 3), iconY, HeaderIconWidth, HeaderIconHeight);

            for (int i = 0; i < mThermostats.Length; i++)
                DrawThermostat(e.Graphics, mThermostats[i], rowsTop + i * ThermostatRowHeight, rowsWidth, textBrush);

            e.Graphics.DrawString(mBottomHeaderText, new Font("Calibri", 8, FontStyle.Regular), textBrush, new Point(2, bottomY + 2));
            if (mImageBottomHeaderIcon != null)
                e.Graphics.DrawImage(mImageBottomHeaderIcon, Width - 16, bottomY + 3, 14, 11);
        }

        /// <summary>
        /// A row: the name band on top, the temperature in large type on the left, the setpoint
        /// under it, the status and manual icons on the right of the row.
        /// </summary>
        private void DrawThermostat(Graphics g, ThermostatArea area, int top, int width, Brush textBrush)
        {
            g.FillRectangle(new SolidBrush(mThermostatHeaderColor), 1, top, width - 2, ThermostatNameHeight);
            g.DrawString(area.ThermostatName, new Font("Calibri", 7, FontStyle.Regular), textBrush, new RectangleF(2, top, width - 4, ThermostatNameHeight));
            g.DrawString(area.Temperature, new Font("Calibri", 13, FontStyle.Bold), textBrush, new PointF(2, top + ThermostatNameHeight));
            if (area.SetPoint != "")
                g.DrawString(area.SetPoint, new Font("Calibri", 8, FontStyle.Regular), textBrush, new PointF(4, top + ThermostatNameHeight + 19));
            int iconX = width - RowIconSize - 2;
            if (area.ImageThermostatStatusIcon != null)
                g.DrawImage(area.ImageThermostatStatusIcon, iconX, top + ThermostatNameHeight + 2, RowIconSize, RowIconSize);
            if (area.ImageThermostatManualIcon != null)
                g.DrawImage(area.ImageThermostatManualIcon, iconX, top + ThermostatNameHeight + 2 + RowIconSize + 1, RowIconSize, RowIconSize - 4);
            if (top + ThermostatRowHeight < Height - BottomHeaderHeight)
                g.DrawLine(new Pen(mBoxBorderColor, 1), 0, top + ThermostatRowHeight - 1, width, top + ThermostatRowHeight - 1);
        }
    }
}
