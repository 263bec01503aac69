/*
 * Draws a small thermostat status box as a WinForms user control. It has a left column with a
 * bordered icon loaded from a file, and, when the header is shown, a right panel with a coloured
 * header strip, a header label, two text lines and two small corner icons. All drawing happens in
 * OnPaint, which derives every coordinate from the current Width and Height, repositions the
 * header label through LoadHeader and then calls caricalabel and caricaicon. Most appearance
 * setters store a value and call Invalidate so the next paint picks it up, while the header
 * setters write to the child label and move to its UI thread through Invoke when needed. Clicks on
 * the control or on the label are re-raised as the box's own Click event.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    public partial class ThermostatStateBox : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Database id of the box, shared by the DBID and ID properties; the constructor starts it
        /// at -1.
        /// </summary>
        private int dbID;
        private string mPathImmagineIcona = "";
        private string mTopLeftLabel = "";
        private string mBottomLeftLabel = "";
        private string mPathNameTopRightIcon = "";
        private string mPathNameBottomRightIcon = "";
        private Font mFontTopLeftLabel;
        private Font mFontBottomLeftLabel;
        private Color mColoreBordoIcona;
        private Color mColoreBordoHeaderStato;
        /// <summary>
        /// Selects between the wide layout (icon column plus header and label panel) and the narrow
        /// icon-only layout; OnPaint, StateBox_Resize and ShowIntestazione all branch on it.
        /// </summary>
        private bool mShowIntestazione;
        private Color mColoreSeparazione;
        private Color mColoreSfondoLabelArea;
        private Image mBackImageHeader;
        private Color mForeColorTopLeftLabel;
        private Color mForeColorBottomLeffLabel;
        private Point mLocationlblIntestazione;
        private Size mSizelblIntestazione;
        /// <summary>
        /// Last size the control gave itself, rewritten each time the constructor, StateBox_Resize
        /// or ShowIntestazione assigns Size.
        /// </summary>
        private Size mGeneralSize;
        private static Mutex Mute;
        private System.Windows.Forms.Label lblIntestazione;
        /// <summary>
        /// Hides Control.Click. It is raised with the box as sender from both the control's own
        /// click and the header label's click, so subscribers see the box even when the label was
        /// clicked.
        /// </summary>
        public event EventHandler Click;

        public ThermostatStateBox() : base()
        {
            SuspendLayout();
            dbID = -1;
            mShowIntestazione = true;
            // The flag was set to true just above, so construction takes the first branch and the
            // box starts at 150x75 with its header shown.
            if (mShowIntestazione)
            {
                Size = new System.Drawing.Size(150, 75);
                mGeneralSize = this.Size;
            }
            else
            {
                Size = new System.Drawing.Size(46, 75);
                mGeneralSize = this.Size;
            }
            Mute = new Mutex();
            mColoreSeparazione = Color.Black;
            mColoreBordoIcona = Color.Black;
            mColoreBordoHeaderStato = Color.Black;
            mColoreSfondoLabelArea = Color.White;
            mForeColorBottomLeffLabel = Color.Black;
            mForeColorTopLeftLabel = Color.Black;
            mFontTopLeftLabel = new System.Drawing.Font("Calibri", 12F,
                System.Drawing.FontStyle.Bold);
            mFontBottomLeftLabel = new System.Drawing.Font("Calibri", 12F,
                System.Drawing.FontStyle.Bold);

            BackColor = System.Drawing.Color.Transparent;
            // Tag refers back to the control itself, so code that only holds the Tag still reaches
            // the box.
            Tag = this;

            this.Resize += new System.EventHandler(this.StateBox_Resize);

            BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Subscribes to the base Click, which the new Click event hides, so the base click can
            // be forwarded through the new event.
            base.Click += new System.EventHandler(this.StateBox_Click);
            lblIntestazione = new System.Windows.Forms.Label();
            lblIntestazione.AllowDrop = false;
            lblIntestazione.AutoSize = false;
            lblIntestazione.Click += new EventHandler(this.lblIntestazione_Click);
            // Each of these four assignments replaces the previous one, so the label ends anchored
            // to the bottom edge only; LoadHeader sets its bounds explicitly on every paint.
            lblIntestazione.Anchor = AnchorStyles.Left;
            lblIntestazione.Anchor = AnchorStyles.Top;
            lblIntestazione.Anchor = AnchorStyles.Right;
            lblIntestazione.Anchor = AnchorStyles.Bottom;
            lblIntestazione.Font = new System.Drawing.Font("Calibri", 12F,
                System.Drawing.FontStyle.Bold);
            // Opaque header colour built by returnARGB from a packed RGB value with alpha 255.
            // OnPaint fills the header strip with this same colour while no header image is set.
            lblIntestazione.BackColor = System.Drawing.Color.FromArgb((int) returnARGB((uint) 16696171, (uint) 255));
            lblIntestazione.Parent = this;
            this.Controls.Add(lblIntestazione);
        }

        private void StateBox_Click(object sender, EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        private void lblIntestazione_Click(object sender, EventArgs e)
        {
            if (Click != null)
                Click(this, e);
        }

        /// <summary>
        /// Keeps the narrow layout's proportions whenever the control is resized.
        /// </summary>
        private void StateBox_Resize(object sender, EventArgs e)
        {
            if (mShowIntestazione == false)
            {
                // Both branches force the width to Height/2 + Height/8, which is the icon column
                // width OnPaint uses. For example, Height 75 gives 37 + 9 = 46. Setting Size here
                // raises Resize once more, and the second pass assigns the same size.
                if ((mGeneralSize.Width != Size.Width) && (mGeneralSize.Height == Size.Height))
                {
                    Size = new System.Drawing.Size((Height/2 + Height/8), Height);
                    mGeneralSize = this.Size;
                }
                else
                {
                    Size = new System.Drawing.Size((Height/2 + Height/8), Height);
                    mGeneralSize = this.Size;
                }
            }
            else
            {
                // With the header shown the label bounds are only cached here, because LoadHeader
                // recomputes them from Width and Height on each paint.
                mSizelblIntestazione = lblIntestazione.Size;
                mLocationlblIntestazione = lblIntestazione.Location;
            }

            // Hiding and then showing the control again forces a full repaint at the new size.
            if (Visible)
            {
                Visible = false;
                Visible = true;
            }
        }

        /// <summary>
        /// Every x position in the wide layout is measured from the icon column width c = Height/2
        /// + Height/8. For a 150x75 box, c is 46, the header strip starts at x 48 and is 150 - 51 =
        /// 99 wide and 20 high from y 1, and the label area below it spans y 21 to 73.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            System.Drawing.Extended.ExtendedGraphics g = new System.Drawing.Extended.ExtendedGraphics(e.Graphics);

            if (mShowIntestazione == true)
            {
                //si disegna il rettangolo bordato con raggi sia per il pulsante che per lo stato
                g.DrawRoundRectangle(new System.Drawing.Pen(mColoreBordoIcona, 1), 1, 1, Height/2 + Height/8 - 4, Height - 4, 1, true, true, true, true);

                // A header image takes priority over the colour. If there is no image and the
                // label is Transparent, the strip is left unfilled and the control's transparent
                // background shows through.
                if (mBackImageHeader != null)
                {
                    e.Graphics.DrawImage(mBackImageHeader, (Height/2 + Height/8 + 2), 1, Width - (Height/2 + Height/8 + 1 + 4), 20);
                }
                else if (lblIntestazione.BackColor != Color.Transparent)
                {
                    g.FillRoundRectangle(new System.Drawing.SolidBrush(lblIntestazione.BackColor), (Height/2 + Height/8 + 2), 1, Width - ((Height/2 + Height/8) + 1 + 4), 20, 1, true, true, true, true);
                }

                // The label area starts at y 21, directly under the 20-pixel header strip, and its
                // height (Height - 2) - 21 comes to 52 for Height 75.
                g.FillRoundRectangle(new System.Drawing.SolidBrush(mColoreSfondoLabelArea), (Height/2 + Height/8 + 2), 21, Width - (Height/2 + Height/8 + 1 + 4), (Height - 2) - 21, 1, false, false, false, false);
                //si disegna il rettangolo bordato con raggi sia per il pulsante che per lo stato
                g.DrawRoundRectangle(new System.Drawing.Pen(mColoreBordoHeaderStato, 1), (Height/2 + Height/8 + 2), 1, Width - (Height/2 + Height/8 + 2 + 3), Height - 3, 1, true, true, true, true);

                mLarghezzaRettangoloStato = Width - (Height + 4);
                // The separator at y 21 marks the boundary between the header strip and the label
                // area.
                e.Graphics.DrawLine(new System.Drawing.Pen(mColoreSeparazione, 1), (Height/2 + Height/8 + 2), 21, Width - (2 + 1), 21);

                // The header label is positioned before the text and corner icons are drawn, so it
                // follows the current size. Because it is a child control, it paints over the
                // strip drawn above.
                LoadHeader();
                caricalabel(ref e);
                caricaicon(ref e);

                //se inserita la path viene disegnata l'immagine da file, altirmenti non viene presa in considerazione
                try
                {
                    // The icon file is read again on every paint, and the using block releases the
                    // bitmap right after drawing. Any exception, such as a missing or unreadable
                    // file, is swallowed, so the box still draws without the icon.
                    if (PathNameIcon != "")
                    {
                        mPathImmagineIcona = PathNameIcon;
                        using (var B = new System.Drawing.Bitmap(PathNameIcon))
                            e.Graphics.DrawImage(B, 2, 2, Height/2 + Height/8 - 5, Height - 5);
                    }
                }
                catch
                {
                }
            }
            else
            {
                //se inserita la path viene disegnata l'immagine da file, altirmenti non viene presa in considerazione
                try
                {
                    // In the narrow layout the icon fills the whole control except a small margin,
                    // and the border is drawn after it so the border stays on top.
                    if (PathNameIcon != "")
                    {
                        mPathImmagineIcona = PathNameIcon;
                        using (var B = new System.Drawing.Bitmap(PathNameIcon))
                            e.Graphics.DrawImage(B, 2, 2, Width - 5, Height - 5);
                    }
                }
                catch
                {
                }
                //si disegna il rettangolo bordato con raggi sia per il pulsante che per lo stato
                g.DrawRoundRectangle(new System.Drawing.Pen(mColoreBordoIcona, 1), 1, 1, Width - 4, Height - 4, 1, true, true, true, true);
            }
        }

        /// <summary>
        /// Both corner icons are drawn 22x18 at x Width - 26, the top one at y 25 and the bottom
        /// one at y Height - 23. They share one try block, so a failure loading the top icon also
        /// skips the bottom one.
        /// </summary>
        private void caricaicon(ref System.Windows.Forms.PaintEventArgs e)
        {
            try
            {
                if (PathNameTopRightIcon != "")
                {
                    using (var B = new System.Drawing.Bitmap(PathNameTopRightIcon))
                        e.Graphics.DrawImage(B, (Width - 24 - 2), 25, 22, 18);
                }

                if (PathNameBottomRightIcon != "")
                {
                    using (var B = new System.Drawing.Bitmap(PathNameBottomRightIcon))
                        e.Graphics.DrawImage(B, (Width - 24 - 2), (Height - 23), 22, 18);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Both text lines start at x c + 4, past the icon column. The top line sits just under the
        /// separator at y 22, and the bottom line at Height - 22, which is 53 for Height 75.
        /// </summary>
        private void caricalabel(ref System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawString(mTopLeftLabel, mFontTopLeftLabel, new System.Drawing.SolidBrush(mForeColorTopLeftLabel), new System.Drawing.Point((Height/2 + Height/8 + 4), 22));
            e.Graphics.DrawString(mBottomLeftLabel, mFontBottomLeftLabel, new System.Drawing.SolidBrush(mForeColorBottomLeffLabel), new System.Drawing.Point((Height/2 + Height/8 + 4), (Height - 22)));
        }
        /// <summary>
        /// Shifts newAlpha into the top byte and adds rgb below it. The int plus uint sum is
        /// computed as long, and the cast back to uint wraps in the default unchecked context, so
        /// the bit pattern equals newAlpha&lt;&lt;24 | rgb as long as rgb fits in 24 bits.
        /// </summary>
        private uint returnARGB(uint rgb, uint newAlpha)
        {
            return ((uint) (((int) ((System.Int32) (newAlpha << 24))) + rgb));
        }
        /// <summary>
        /// Places the header label just inside the header strip. For a 150x75 box it sits at (50,
        /// 2) and is 150 - 46 - 7 = 97 pixels wide by 17 high.
        /// </summary>
        private void LoadHeader()
        {
            mLocationlblIntestazione = new Point((Height/2 + Height/8 + 4), 2);
            lblIntestazione.AutoSize = false;
            mSizelblIntestazione = new Size(Width - (Height/2 + Height/8) - 7, 17);
            lblIntestazione.Location = mLocationlblIntestazione;
            lblIntestazione.Size = mSizelblIntestazione;
        }

        private int mLarghezzaRettangoloStato;
        public int DBID
        {
            get { return dbID; }
            set { dbID = value; }
        }

        /// <summary>
        /// The same database id as DBID, under the name the layout code uses.
        /// </summary>
        public int ID
        {
            get { return dbID; }
            set { dbID = value; }
        }

        private int mStateBoxNumeration;
        /// <summary>
        /// Number of the box among the boxes of its kind (the StateBoxNum of its row).
        /// </summary>
        public int StateBoxNumeration
        {
            get { return mStateBoxNumeration; }
            set { mStateBoxNumeration = value; }
        }

        //-------------------------parametri del pannellino di stato -----------------	

        public Color BackColorLabelArea
        {
            get { return mColoreSfondoLabelArea; }
            set
            {
                // The setters in this group repaint only when the new value differs from the
                // stored one.
                if (mColoreSfondoLabelArea != value)
                {
                    mColoreSfondoLabelArea = value;
                    Invalidate();
                }
            }
        }

        public string TopLeftLabel
        {
            get { return mTopLeftLabel; }
            set
            {
                if (mTopLeftLabel != value)
                {
                    mTopLeftLabel = value;
                    Invalidate();
                }
            }
        }

        public string BottomLeftLabel
        {
            get { return mBottomLeftLabel; }
            set
            {
                if (mBottomLeftLabel != value)
                {
                    mBottomLeftLabel = value;
                    Invalidate();
                }
            }
        }

        public string PathNameTopRightIcon
        {
            get { return mPathNameTopRightIcon; }
            set
            {
                if (mPathNameTopRightIcon != value)
                {
                    mPathNameTopRightIcon = value;
                    Invalidate();
                }
            }
        }

        public string PathNameBottomRightIcon
        {
            get { return mPathNameBottomRightIcon; }
            set
            {
                if (mPathNameBottomRightIcon != value)
                {
                    mPathNameBottomRightIcon = value;
                    Invalidate();
                }
            }
        }

        public Font FontTopLefLabel
        {
            get { return mFontTopLeftLabel; }
            set
            {
                if (mFontTopLeftLabel != value)
                {
                    mFontTopLeftLabel = value;
                    Invalidate();
                }
            }
        }

        public Font FontBottomLeftLabel
        {
            get { return mFontBottomLeftLabel; }
            set
            {
                if (mFontBottomLeftLabel != value)
                {
                    mFontBottomLeftLabel = value;
                    Invalidate();
                }
            }
        }

        //-------------fine parametri del pannellino di stato------------------------
        public bool ShowIntestazione
        {
            get { return mShowIntestazione; }
            set
            {
                // Both branches assign Size after the flag changes, so StateBox_Resize already
                // sees the new mode.
                if (mShowIntestazione != value)
                {
                    mShowIntestazione = value;
                    if (mShowIntestazione == true)
                    {
                        // The wide layout becomes twice as wide as it is high; for example, Height
                        // 75 gives 150x75.
                        Size = new System.Drawing.Size((Height*2), Height);
                        mGeneralSize = this.Size;
                        lblIntestazione.Visible = true;
                    }
                    else
                    {
                        // The box is first set square, then StateBox_Resize narrows it to the icon
                        // column width, so Height 75 ends as 46x75.
                        Size = new System.Drawing.Size(Height, Height);
                        mGeneralSize = this.Size;
                        lblIntestazione.Visible = false;
                    }

                    Invalidate();
                }
            }
        }

        public string Header
        {
            get { return lblIntestazione.Text; }
            set { UpdateHeader(value); }
        }

        private delegate void HeaderCallBack(string NewHeader);

        /// <summary>
        /// When called from a thread other than the label's, this re-invokes itself on the UI
        /// thread and returns. Invoke waits for that call to finish, so the text is set before the
        /// property setter returns.
        /// </summary>
        private void UpdateHeader(string NewHeader)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new HeaderCallBack(UpdateHeader);
                lblIntestazione.Invoke(CallBack, new object[] {NewHeader});
                return;
            }
            lblIntestazione.Text = NewHeader;
        }

        public Color BackColorHeader
        {
            get { return lblIntestazione.BackColor; }
            set
            {
                // Unlike the fields above, this setter always repaints, even when the colour is
                // unchanged. The new colour becomes the strip fill on the next paint unless a
                // header image is set.
                UpdateBackColorHeader(value);
                Invalidate();
            }
        }

        private delegate void BackColorHeaderCallBack(Color NewColor);

        private void UpdateBackColorHeader(Color NewColor)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new BackColorHeaderCallBack(UpdateBackColorHeader);
                lblIntestazione.Invoke(CallBack, new object[] {NewColor});
                return;
            }
            lblIntestazione.BackColor = NewColor;
        }

        public Image BackImageHeader
        {
            get { return mBackImageHeader; }
            set
            {
                UpdateBackImageHeader(value);
                Invalidate();
            }
        }

        private delegate void BackImageHeaderCallBack(Image NewImage);

        private void UpdateBackImageHeader(Image NewImage)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new BackImageHeaderCallBack(UpdateBackImageHeader);
                lblIntestazione.Invoke(CallBack, new object[] {NewImage});
                return;
            }
            // The label turns Transparent so the image drawn by OnPaint shows behind its text.
            // Setting the image back to null leaves the label Transparent, so the strip stays
            // unfilled until BackColorHeader is set again.
            lblIntestazione.BackColor = Color.Transparent;
            mBackImageHeader = NewImage;
        }

        public Color ForeColorHeader
        {
            get { return lblIntestazione.ForeColor; }
            set { UpdateForeColorHeader(value); }
        }

        private delegate void ForeColorHeaderCallBack(Color NewColor);

        private void UpdateForeColorHeader(Color NewColor)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new ForeColorHeaderCallBack(UpdateForeColorHeader);
                lblIntestazione.Invoke(CallBack, new object[] {NewColor});
                return;
            }
            lblIntestazione.ForeColor = NewColor;
        }

        public Font FontHeader
        {
            get { return lblIntestazione.Font; }
            set { UpdateFontHeader(value); }
        }

        private delegate void FontHeaderCallBack(Font NewFont);

        private void UpdateFontHeader(Font NewFont)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new FontHeaderCallBack(UpdateFontHeader);
                lblIntestazione.Invoke(CallBack, new object[] {NewFont});
                return;
            }
            lblIntestazione.Font = NewFont;
        }

        public ContentAlignment TextAlignHeader
        {
            get { return lblIntestazione.TextAlign; }
            set { UpdateTextAlignHeader(value); }
        }

        private delegate void TextAlignHeaderCallBack(ContentAlignment Align);

        private void UpdateTextAlignHeader(ContentAlignment Align)
        {
            if (lblIntestazione.InvokeRequired)
            {
                var CallBack = new TextAlignHeaderCallBack(UpdateTextAlignHeader);
                lblIntestazione.Invoke(CallBack, new object[] {Align});
                return;
            }
            lblIntestazione.TextAlign = Align;
        }

        //------------------------parametri pulsantino di destra-----------
        public string PathNameIcon
        {
            get { return mPathImmagineIcona; }
            set
            {
                // The path is stored without validation, and OnPaint only tries to load it when it
                // is not empty.
                mPathImmagineIcona = value;
                Invalidate();
            }
        }

        public Color BorderColorIcon
        {
            get { return mColoreBordoIcona; }
            set
            {
                mColoreBordoIcona = value;
                Invalidate();
            }
        }

        public Color ForeColorTopLeftLabel
        {
            get { return mForeColorTopLeftLabel; }
            set
            {
                mForeColorTopLeftLabel = value;
                Invalidate();
            }
        }

        public Color ForeColorBottomLeftLabel
        {
            get { return mForeColorBottomLeffLabel; }
            set
            {
                mForeColorBottomLeffLabel = value;
                Invalidate();
            }
        }

        public Color BorderColorSeparateLine
        {
            get { return mColoreSeparazione; }
            set
            {
                mColoreSeparazione = value;
                Invalidate();
            }
        }

        public Color BorderColorStateHeader
        {
            get { return mColoreBordoHeaderStato; }
            set
            {
                mColoreBordoHeaderStato = value;
                Invalidate();
            }
        }

        #region "gestione distruttore classe"

        /// <summary>
        /// Only drops the reference to the header image; it does not dispose the image.
        /// </summary>
        ~ThermostatStateBox()
        {
            mBackImageHeader = null;
        }

        #endregion
    }
}
