using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Extended;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// State box of a device on the room detail: the device icon in a square column on the left
    /// (Height/2 + Height/8 wide, as in ThermostatStateBox), and on its right a header band with
    /// the device name over an area showing the state text. With HeaderVisible false only the
    /// icon column is shown and the box narrows to it; with StateVisible false the state area
    /// stays empty (master boxes). The IsX flags tell the host which popup a click opens.
    /// </summary>
    public class StateBox : UserControl
    {
        public const int HeaderHeight = 20;

        private int dbID;
        private int mStateBoxNumeration;
        private string mHeader = "";
        private string mState = "";
        private Image mIcon;
        private Image mBackImageHeader;
        private Font mFontHeader;
        private Font mFontState;
        private Color mBackColorHeader;
        private Color mColoreBordoIcona;
        private Color mColoreBordoHeaderStato;
        private Color mColoreSfondoStato;
        private bool mHeaderVisible;
        private bool mStateVisible;

        public StateBox()
        {
            SuspendLayout();
            // -1 until the host assigns an id through DBID.
            dbID = -1;
            mHeaderVisible = true;
            mStateVisible = true;
            mColoreBordoIcona = Color.Black;
            mColoreBordoHeaderStato = Color.Black;
            mColoreSfondoStato = Color.White;
            // Same default header colour as the other state boxes, used while no header image is set.
            mBackColorHeader = Color.FromArgb((int)returnARGB(0xFEC36B, 255));
            mFontHeader = new Font("Calibri", 12F, FontStyle.Bold);
            mFontState = new Font("Calibri", 12F, FontStyle.Bold);
            DoubleBuffered = true;
            BackColor = Color.Transparent;
            BorderStyle = System.Windows.Forms.BorderStyle.None;
            Cursor = Cursors.Hand;
            Tag = this;
            Size = new Size(180, 50);
            ResumeLayout(false);
        }

        /// <summary>
        /// Id of the state box row in the database; -1 until the host sets it.
        /// </summary>
        public int DBID
        {
            get { return dbID; }
            set { dbID = value; }
        }

        /// <summary>
        /// The same database id under the name the layout code uses.
        /// </summary>
        public int ID
        {
            get { return dbID; }
            set { dbID = value; }
        }

        /// <summary>
        /// Number of the box among the boxes of its kind (the StateBoxNum of its row).
        /// </summary>
        public int StateBoxNumeration
        {
            get { return mStateBoxNumeration; }
            set { mStateBoxNumeration = value; }
        }

        public bool IsDALIGateway { get; set; }
        public bool IsDimmer { get; set; }
        public bool IsBlindShutterActuator { get; set; }

        public string Header
        {
            get { return mHeader; }
            set { UpdateHeader(value); }
        }

        /// <summary>
        /// Setters that hosts call from the data-change threads re-run themselves on the UI thread
        /// through Invoke, as in the other boxes.
        /// </summary>
        private void UpdateHeader(string NewHeader)
        {
            if (InvokeRequired)
            {
                Invoke(new HeaderCallBack(UpdateHeader), new object[] { NewHeader });
                return;
            }
            if (mHeader != NewHeader) { mHeader = NewHeader ?? ""; Invalidate(); }
        }

        public string State
        {
            get { return mState; }
            set { UpdateState(value); }
        }

        private void UpdateState(string NewState)
        {
            if (InvokeRequired)
            {
                Invoke(new StateCallBack(UpdateState), new object[] { NewState });
                return;
            }
            if (mState != NewState) { mState = NewState ?? ""; Invalidate(); }
        }

        /// <summary>
        /// Device icon drawn in the left column; null leaves the column empty.
        /// </summary>
        public Image Icon
        {
            get { return mIcon; }
            set { UpdateIcon(value); }
        }

        private delegate void IconCallBack(Image NewIcon);

        private void UpdateIcon(Image NewIcon)
        {
            if (InvokeRequired)
            {
                Invoke(new IconCallBack(UpdateIcon), new object[] { NewIcon });
                return;
            }
            if (mIcon != NewIcon) { mIcon = NewIcon; Invalidate(); }
        }

        /// <summary>
        /// Image stretched over the header band; it takes the place of the header colour.
        /// </summary>
        public Image BackImageHeader
        {
            get { return mBackImageHeader; }
            set { UpdateBackImageHeader(value); }
        }

        private void UpdateBackImageHeader(Image NewImage)
        {
            if (InvokeRequired)
            {
                Invoke(new BackImageHeaderCallBack(UpdateBackImageHeader), new object[] { NewImage });
                return;
            }
            mBackImageHeader = NewImage;
            Invalidate();
        }

        public Font FontHeader
        {
            get { return mFontHeader; }
            set { UpdateFontHeader(value); }
        }

        private void UpdateFontHeader(Font NewFont)
        {
            if (InvokeRequired)
            {
                Invoke(new FontHeaderCallBack(UpdateFontHeader), new object[] { NewFont });
                return;
            }
            if (NewFont != null && mFontHeader != NewFont) { mFontHeader = NewFont; Invalidate(); }
        }

        public Color BorderColorIcon
        {
            get { return mColoreBordoIcona; }
            set { if (mColoreBordoIcona != value) { mColoreBordoIcona = value; Invalidate(); } }
        }

        public Color BorderColorHeaderState
        {
            get { return mColoreBordoHeaderStato; }
            set { if (mColoreBordoHeaderStato != value) { mColoreBordoHeaderStato = value; Invalidate(); } }
        }

        /// <summary>
        /// Hiding the header leaves the icon column only, so the box narrows to it; showing it
        /// again makes the box twice as wide as high, as ThermostatStateBox does.
        /// </summary>
        public bool HeaderVisible
        {
            get { return mHeaderVisible; }
            set
            {
                if (mHeaderVisible != value)
                {
                    mHeaderVisible = value;
                    if (mHeaderVisible)
                        Size = new Size(Height * 2, Height);
                    else
                        Size = new Size(IconColumnWidth, Height);
                    Invalidate();
                }
            }
        }

        public bool StateVisible
        {
            get { return mStateVisible; }
            set { if (mStateVisible != value) { mStateVisible = value; Invalidate(); } }
        }

        /// <summary>
        /// Width of the icon column for the current height: 50 high gives 25 + 6 = 31.
        /// </summary>
        private int IconColumnWidth
        {
            get { return Height / 2 + Height / 8; }
        }

        /// <summary>
        /// With the header hidden the width always follows the height, whatever size the host
        /// gives; the second pass sees the width already right and changes nothing.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (!mHeaderVisible && Width != IconColumnWidth)
                Width = IconColumnWidth;
            Invalidate();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;
            ExtendedGraphics g = new ExtendedGraphics(e.Graphics);

            if (!mHeaderVisible)
            {
                if (mIcon != null)
                    e.Graphics.DrawImage(mIcon, 2, 2, Width - 5, Height - 5);
                g.DrawRoundRectangle(new Pen(mColoreBordoIcona, 1), 1, 1, Width - 4, Height - 4, 1, true, true, true, true);
                return;
            }

            int iconWidth = IconColumnWidth;
            int areaX = iconWidth + 2;
            int areaWidth = Width - (iconWidth + 1 + 4);

            // Icon column: the icon first, then its border on top.
            if (mIcon != null)
                e.Graphics.DrawImage(mIcon, 2, 2, iconWidth - 5, Height - 5);
            g.DrawRoundRectangle(new Pen(mColoreBordoIcona, 1), 1, 1, iconWidth - 4, Height - 4, 1, true, true, true, true);

            // Header band (image, else colour), the state area below it, then the border and the
            // line between the two.
            if (mBackImageHeader != null)
                e.Graphics.DrawImage(mBackImageHeader, areaX, 1, areaWidth, HeaderHeight);
            else
                g.FillRoundRectangle(new SolidBrush(mBackColorHeader), areaX, 1, areaWidth, HeaderHeight, 1, true, true, true, true);
            g.FillRoundRectangle(new SolidBrush(mColoreSfondoStato), areaX, HeaderHeight + 1, areaWidth, (Height - 2) - (HeaderHeight + 1), 1, false, false, false, false);
            g.DrawRoundRectangle(new Pen(mColoreBordoHeaderStato, 1), areaX, 1, Width - (iconWidth + 2 + 3), Height - 3, 1, true, true, true, true);
            e.Graphics.DrawLine(new Pen(mColoreBordoHeaderStato, 1), areaX, HeaderHeight + 1, Width - 3, HeaderHeight + 1);

            Brush textBrush = new SolidBrush(ForeColor);
            StringFormat sf = new StringFormat(StringFormatFlags.NoWrap);
            sf.LineAlignment = StringAlignment.Center;
            sf.Trimming = StringTrimming.EllipsisCharacter;
            e.Graphics.DrawString(mHeader, mFontHeader, textBrush, new RectangleF(iconWidth + 4, 2, Width - iconWidth - 7, HeaderHeight - 2), sf);

            if (mStateVisible)
                e.Graphics.DrawString(mState, mFontState, textBrush, new RectangleF(iconWidth + 4, HeaderHeight + 2, Width - iconWidth - 7, Height - HeaderHeight - 5), sf);
        }

        /// <summary>
        /// Puts the alpha in the top byte and adds the colour below it: alpha 255 gives
        /// 0xFF000000 plus rgb.
        /// </summary>
        private uint returnARGB(uint rgb, uint newAlpha)
        {
            return (newAlpha << 24) + rgb;
        }
    }
}
