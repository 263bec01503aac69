/*
 * Shows a clickable box whose face is one bold label inside a thin black rounded border. The
 * label's text, colours, font and alignment can be set from any thread: each property setter calls
 * an Update method, and when InvokeRequired is true that method re-invokes itself through Invoke
 * on the label's thread, where it then assigns the value. Every paint refits the label to the box
 * minus a 4-pixel margin, and clicks on the label are raised as clicks of the box.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing.Extended;
using System.Threading;

namespace Melveto.WCSComponents
{
    public partial class PlaceholderStateBox : UserControl
    {
        private Label lblHeader;
        delegate void HeaderCallBack(string Text);
        delegate void BackColorHeaderCallBack(Color BgColor);
        delegate void ForeColorHeaderCallBack(Color FgColor);
        delegate void FontHeaderCallBack(Font Font);
        delegate void TextAlignHeaderCallBack(ContentAlignment Align);

        /// <summary>
        /// Starts at -1 in the constructor and is only changed by callers.
        /// </summary>
        public int DBID { get; set; }

        public string Header
        {
            set { UpdateHeader(value); }
            // Reads the label text directly, with no marshalling, unlike the setter.
            get { return lblHeader.Text; }
        }

        private void UpdateHeader(string NewHeader) {
            // Invoke waits until the delegate has run on the label's thread, so on return the text
            // is set on either path.
            if (this.lblHeader.InvokeRequired)
            {
                HeaderCallBack d = new HeaderCallBack(UpdateHeader);
                this.lblHeader.Invoke(d, new object[] { NewHeader });
            }
            else
            {
                this.lblHeader.Text = NewHeader;
            }
        }

        public Color BackColorHeader
        {
            get { return this.lblHeader.BackColor; }
            // Only this colour setter also invalidates the box to repaint it.
            set { UpdateBackColorHeader(value); this.Invalidate(); }
        }

        private void UpdateBackColorHeader(Color NewColor)
        {
            if (this.lblHeader.InvokeRequired)
            {
                BackColorHeaderCallBack d = new BackColorHeaderCallBack(UpdateBackColorHeader);
                this.lblHeader.Invoke(d, new object[] { NewColor });
            }
            else
            {
                this.lblHeader.BackColor = NewColor;
            }
        }

        public Color ForeColorHeader
        {
            get { return this.lblHeader.ForeColor; }
            set { UpdateForeColorHeader(value); }
        }
        private void UpdateForeColorHeader(Color NewColor)
        {
            if (this.lblHeader.InvokeRequired)
            {
                ForeColorHeaderCallBack d = new ForeColorHeaderCallBack(UpdateForeColorHeader);
                this.lblHeader.Invoke(d, new object[] { NewColor });
            }
            else
            {
                this.lblHeader.ForeColor = NewColor;
            }
        }

        public Font FontHeader
        {
            get { return lblHeader.Font; }
            set { UpdateFontHeader(value); }
        }

        private void UpdateFontHeader(Font NewFont)
        {
            if (this.lblHeader.InvokeRequired)
            {
                FontHeaderCallBack d = new FontHeaderCallBack(UpdateFontHeader);
                this.lblHeader.Invoke(d, new object[] { NewFont });
            }
            else
            {
                this.lblHeader.Font = NewFont;
            }
        }

        public ContentAlignment TextAlignHeader
        {
            get { return lblHeader.TextAlign; }
            set { UpdateTextAlignHeader(value); }
        }

        private void UpdateTextAlignHeader(ContentAlignment Align)
        {
            if (this.lblHeader.InvokeRequired)
            {
                TextAlignHeaderCallBack d = new TextAlignHeaderCallBack(UpdateTextAlignHeader);
                this.lblHeader.Invoke(d, new object[] { Align });
            }
            else
            {
                this.lblHeader.TextAlign = Align;
            }
        }

        private static Mutex Mute;

        public PlaceholderStateBox()
        {
            try
            {
                SuspendLayout();

                DBID = -1;

                // Overrides the designer size; with 150x50, OnPaint later sizes the label to
                // 142x42 at (4,4).
                Size = new Size(150, 50);
                Mute = new Mutex();
                BackColor = Color.Transparent;
                Tag = this;
                BorderStyle = System.Windows.Forms.BorderStyle.None;

                lblHeader = new System.Windows.Forms.Label();

                lblHeader.AllowDrop = false;
                lblHeader.AutoSize = false;
                lblHeader.Anchor = AnchorStyles.Left;
                lblHeader.Anchor = AnchorStyles.Top;
                lblHeader.Anchor = AnchorStyles.Right;
                lblHeader.Anchor = AnchorStyles.Bottom;
                lblHeader.Font = new System.Drawing.Font("Arial", 11, FontStyle.Bold);
                // returnARGB puts alpha 255 in the top byte: 0xFEC36B + 0xFF000000 = 0xFFFEC36B,
                // an opaque colour.
                lblHeader.BackColor = Color.FromArgb((int)returnARGB(0xFEC36B, 255));
                lblHeader.Parent = this;

                // Goes through the thread-checked setter, so it needs lblHeader to exist already.
                TextAlignHeader = ContentAlignment.MiddleCenter;
                Controls.Add(lblHeader);
                Cursor= Cursors.Hand;

                lblHeader.Click += new System.EventHandler(this.lblHeader_Click);

            }
            catch { }
        }

        private void lblHeader_Click(object sender, EventArgs e)
        {
            // The label covers most of the box, so without this forwarding a click there would not
            // reach the box's own Click subscribers.
            this.InvokeOnClick(this, e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            ExtendedGraphics eg = new ExtendedGraphics(e.Graphics);
            eg.DrawRoundRectangle(new Pen(Color.Black, 1), 1, 1, this.Width - 2, this.Height - 2, 1, true, true, true, true);

            // Layout is redone on each paint, so the label follows any resize of the box once it
            // repaints.
            lblHeader.AutoSize = false;
            lblHeader.Location = new Point(4, 4);
            lblHeader.Size = new Size(this.Width - 8, this.Height - 8);
        }

        private uint returnARGB( uint rgb, uint newAlpha) 
        {
            // rgb must fit in 24 bits, otherwise its high bits add into the alpha byte.
            return (uint)(newAlpha << 24)+ rgb;
        }       
    }    
}
