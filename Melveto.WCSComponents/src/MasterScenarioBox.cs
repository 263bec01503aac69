using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using System.Drawing.Extended;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// MasterScenarioBox: componente UserControl del client in grado di rappresentare un box nel quale vengono indicati:
    /// *Header - Dominio o oggettoLogico:Caratteristica 
    /// *AddictionalHeader - Solo se 'TopLeftAddictionalHeaderVisible' è true, in questo caso sotto l'header viene visualizzato 'TopLeftAddictionalHeaderText'
    ///  con il font reso un po' più piccolo e il box diventa più alto.
    /// * PathNameTopHeaderIcon - immagine associata con l'icona indicante caratteristiche”* bonus” del dispositivo come l’allarme se presente , o l’errore di sistema. Viene presentata a destra in alto BoxHeader
    /// * PathNameBottomHeaderIcon - immagine associata con l'icona indicante lo stato correlato alla caratteristica.
    /// </summary>
    public partial class MasterScenarioBox : UserControl
    {
        /// <summary>
        /// Text and path fields start empty rather than null, so the "" checks in painting skip the
        /// matching icons until a path is set.
        /// </summary>
        private string mTopLeftHeaderText = "";
        private string mTopLeftAddictionalHeaderText = "";
        private string mTopRightHeaderLetter = "";
        private string mBottomHeaderText = "";
        private string mPathNameTopHeaderIcon = "";
        private string mPathNameBottomHeaderIcon = "";
        private string mPathNameIconState = "";

        /// <summary>
        /// Layout in pixels. Width is fixed at BoxWidth; height is set while painting: BoxHeight1
        /// (71) for the compact layout, BoxHeight2 (84) when the additional header line is shown.
        /// </summary>
        public const int BoxWidth = (int)220;
        public const int BottomHeaderAreaHeight = (int)17;
        public const int BottomHeaderAreaY = (int)55;
        public const int TopHeaderAreaHeight = (int)19;
        public const int TopAddictionalHeaderAreaHeight = (int)11;
        public const int IconHeight = (int)36;
        public const int BoxHeight1 = (int)71;
        public const int BoxHeight2 = (int)84;
        public const int TopRightHeaderXDiff = (int)23;
        public const int TopHeaderIconXDiff = (int)38;
        public const int TopHeaderIconY = (int)2;
        public const int TopHeaderIconWidth = (int)21;
        public const int TopHeaderIconHeight = (int)15;
        public const int BottomIconWidth = (int)14;
        public const int BottomIconHeight = (int)11;
        public const int BottomIconXDiff = (int)16;
        public const int BottomIconYDiff = (int)14;
        public const int IconStateY = (int)22;
        public const int IconStateX = (int)4;
        public const int IconStateWidth = (int)36;
        public const int IconStateHeight = (int)31;

        /// <summary>
        /// Selects the layout. It is set by the constructor and by ShowNameLabel, and read on every
        /// paint.
        /// </summary>
        protected bool TopLeftAddictionalHeaderVisible;
        private Color mBoxColor;
        private Color mBoxBorderColor;
        private Color mBottomHeaderColor;
        private Color mWriteForeColor;

        /// <summary>
        /// Hides the inherited Click. It is raised from the base Click handler with the original
        /// sender and arguments, so callers subscribe here.
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Testo del TopLeftHeader. Se contiene uno stringa vuota oppure null, non viene visualizzato.
        /// </summary>
        public string TopLeftHeaderText
        {
            get { return mTopLeftHeaderText; }
            // Each setter repaints only when the value actually changes.
            set { if (mTopLeftHeaderText != value) { mTopLeftHeaderText = value; Invalidate(); } }
        }

        /// <summary>
        /// Testo del TopLeftAddictionalHeader. Se contiene uno stringa vuota oppure null, non viene visualizzato.
        /// </summary>
        public string TopLeftAddictionalHeaderText
        {
            get { return mTopLeftAddictionalHeaderText; }
            set { if (mTopLeftAddictionalHeaderText != value) { mTopLeftAddictionalHeaderText = value; Invalidate(); } }
        }

        /// <summary>
        /// pathname dell'icona presente in alto a destra del box
        /// </summary>      
        public string PathNameTopHeaderIcon
        {
            get { return mPathNameTopHeaderIcon; }
            set { if (mPathNameTopHeaderIcon != value) { mPathNameTopHeaderIcon = value; Invalidate(); } }
        }

        /// <summary>
        /// pathname dell'icona presente in basso a destra del box
        /// </summary>
        public string PathNameBottomHeaderIcon
        {
            get { return mPathNameBottomHeaderIcon; }
            set { if (mPathNameBottomHeaderIcon != value) { mPathNameBottomHeaderIcon = value; Invalidate(); } }
        }

        /// <summary>
        /// pathname dell’icona centrale indicante lo stato del dispositivo: Report su lampadina-Interruttore-Termostato
        /// </summary>
        public string PathNameIconState
        {
            get { return mPathNameIconState; }
            set { if (mPathNameIconState != value) { mPathNameIconState = value; Invalidate(); } }
        }

        /// <summary>
        /// Testo del header in alto a destra del control
        /// </summary>
        public string TopRightHeaderLetter
        {
            get { return mTopRightHeaderLetter; }
            set { if (mTopRightHeaderLetter != value) { mTopRightHeaderLetter = value; Invalidate(); } }
        }


        /// <summary>
        /// Testo del header in basso a sinistra del control
        /// </summary>
        public string BottomHeaderText
        {
            get { return mBottomHeaderText; }
            set { if (mBottomHeaderText != value) { mBottomHeaderText = value; Invalidate(); } }
        }


        /// <summary>
        /// Colore del box principale normale
        /// </summary>
        public Color BoxColor
        {
            get { return mBoxColor; }
            set { if (mBoxColor != value) { mBoxColor = value; Invalidate(); } }
        }


        /// <summary>
        /// Colore del bottom header
        /// </summary>
        public Color BottomHeaderColor
        {
            get { return mBottomHeaderColor; }
            set { if (mBottomHeaderColor != value) { mBottomHeaderColor = value; Invalidate(); } }
        }

        /// <summary>
        /// Colore del bordo dei due header e dell'intero box
        /// </summary>
        public Color BoxBorderColor
        {
            get { return mBoxBorderColor; }
            set { if (mBoxBorderColor != value) { mBoxBorderColor = value; Invalidate(); } }
        }

        /// <summary>
        /// Colore del font nei due header
        /// </summary>
        public Color WriteForeColor
        {
            get { return mWriteForeColor; }
            set { if (mWriteForeColor != value) { mWriteForeColor = value; Invalidate(); } }
        }

        /// <summary>
        /// The flag picks the compact or the taller layout from the first paint on.
        /// </summary>
        public MasterScenarioBox(bool AddictionalHeaderVisible)
        {
            // OnPaint redraws the whole box, so double buffering keeps it from flickering when a
            // property changes.
            DoubleBuffered = true;

            SuspendLayout();

            TopLeftAddictionalHeaderVisible = AddictionalHeaderVisible;

            this.mBoxColor = Color.LimeGreen;
            this.mBottomHeaderColor = Color.LightGray;
            this.mBoxBorderColor = Color.Black;
            this.mWriteForeColor = Color.Black;
            // Only the width is set here; the height is applied in OnPaint according to the
            // layout.
            this.Width = BoxWidth;
            this.BackColor = Color.Transparent;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Tag points back to the control, so handlers that receive only Tag can reach it.
            this.Tag = this;
            // Bridges the inherited click to the Click event declared on this class.
            base.Click += PresenceCleaningWindowBox_Click;
        }

        private void PresenceCleaningWindowBox_Click(object sender, EventArgs e)
        {
            // With no subscribers nothing is raised.
            if (Click != null) Click(sender, e);
        }


        /// <summary>
        /// Proprietà utilizzata per cambiare dinamnicamente la dimensione del box nel caso in cui siano visualizzati o meno i TopLeftAddictionalHeader
        /// *true (84 px) - TopLeftAddictionalHeaderVisible true
        /// *false (71 px) - TopLeftAddictionalHeaderVisible false
        /// </summary>
        public bool ShowNameLabel
        {
            get
            {
                return TopLeftAddictionalHeaderVisible;
            }
            set
            {
                // Changing the flag does not resize at once. Invalidate leads to OnPaint, which
                // then sets Height to 84 or 71.
                if (TopLeftAddictionalHeaderVisible != value)
                {
                    TopLeftAddictionalHeaderVisible = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Funzione che gestisce la dimensione del box con la quale viene formattata o meno la dimensione in altezza 
        /// in funzione del parametro 'TopLeftAddictionalHeaderVisible' 
        /// dopodiche' posiziona le digire del testo all'iterno del box
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Height is assigned during painting, so it always matches the layout drawn in this
            // pass.
            if (!TopLeftAddictionalHeaderVisible)
            {
                Height = BoxHeight1;

                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                ExtendedGraphics eg = new ExtendedGraphics(e.Graphics);
                // Drawing order matters. The body comes first, then the bottom band, then the
                // border and separator so the band does not hide them. Text and icons come last so
                // they sit above the fills.
                eg.FillRoundRectangle(new SolidBrush(this.mBoxColor), 0, 0, Width, Height, 8, true, false, false, false);

                // Compact bottom band: y 55, 17 px tall.
                e.Graphics.FillRectangle(new SolidBrush(this.mBottomHeaderColor), 0, BottomHeaderAreaY, Width, BottomHeaderAreaHeight);

                // The border is drawn at Width-1 by Height-1 so the 1 px pen stays inside the
                // client area. The radius 8 and corner flags match the fill above.
                eg.DrawRoundRectangle(new Pen(this.mBoxBorderColor, 1), 0, 0, Width - 1, Height - 1, 8, true, false, false, false);
                // Separator under the header, at y 19.
                e.Graphics.DrawLine(new Pen(this.mBoxBorderColor, 1), 0, TopHeaderAreaHeight, Width, TopHeaderAreaHeight);

                posizionalabel(ref e);

                //inserimento immagine in alto a destra
                try
                {
                    // Image files are read from disk on every paint. An empty path skips the icon.
                    // A missing or unreadable file is swallowed so the rest of the box still
                    // paints.
                    if (mPathNameTopHeaderIcon != "")
                    {
                        using (Bitmap bmp = new Bitmap(mPathNameTopHeaderIcon))
                        // With width 220 the top icon sits at x 182, y 2, 21 by 15 px.
                        e.Graphics.DrawImage(bmp, Width - TopHeaderIconXDiff, TopHeaderIconY, TopHeaderIconWidth, TopHeaderIconHeight);
                    }
                }
                catch { }

                //inserimento immagine in basso a destra
                try
                {
                    if (mPathNameBottomHeaderIcon != "")
                    {
                        using (Bitmap bmp2 = new Bitmap(mPathNameBottomHeaderIcon))
                        // Anchored to the bottom-right corner: x 220-16 = 204, and y 71-14 = 57
                        // here or 84-14 = 70 in the taller layout.
                        e.Graphics.DrawImage(bmp2, Width - BottomIconXDiff, this.Height - BottomIconYDiff, BottomIconWidth, BottomIconHeight);
                    }
                }
                catch { }
            }
            else
            {
                Height = BoxHeight2;

                e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

                ExtendedGraphics eg = new ExtendedGraphics(e.Graphics);
                eg.FillRoundRectangle(new SolidBrush(this.mBoxColor), 0, 0, Width, Height, 8, true, false, false, false);

                // The band moves down by the additional header height: 55 + 11 = 66, ending at 83
                // inside the 84 px box.
                e.Graphics.FillRectangle(new SolidBrush(this.mBottomHeaderColor), 0, (BottomHeaderAreaY + TopAddictionalHeaderAreaHeight), Width, BottomHeaderAreaHeight);

                eg.DrawRoundRectangle(new Pen(this.mBoxBorderColor, 1), 0, 0, Width - 1, Height - 1, 8, true, false, false, false);
                // Separator at y 30, below the additional header line drawn at y 18.
                e.Graphics.DrawLine(new Pen(this.mBoxBorderColor, 1), 0, 30, Width, 30);

                posizionalabel(ref e);

                //inserimento immagine in alto a destra
                try
                {
                    if (mPathNameTopHeaderIcon != "")
                    {
                        using (Bitmap bmp = new Bitmap(mPathNameTopHeaderIcon))
                        e.Graphics.DrawImage(bmp, Width - TopHeaderIconXDiff, TopHeaderIconY, TopHeaderIconWidth, TopHeaderIconHeight);
                    }
                }
                catch { }

                //inserimento immagine in basso a destra
                try
                {
                    if (mPathNameBottomHeaderIcon != "")
                    {
                        using (Bitmap bmp2 = new Bitmap(mPathNameBottomHeaderIcon))
                        e.Graphics.DrawImage(bmp2, Width - BottomIconXDiff, this.Height - BottomIconYDiff, BottomIconWidth, BottomIconHeight);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Funzione che formatta i testi dei campi label del box in funzione della dimensione del box
        /// </summary>
        /// <param name="e"></param>
        protected void posizionalabel(ref PaintEventArgs e)
        {
            // Text is drawn after the fills and before the corner icons.
            if (!TopLeftAddictionalHeaderVisible)
            {
                e.Graphics.DrawString(mTopLeftHeaderText, new Font("Calibri", 13, FontStyle.Bold), new SolidBrush(mWriteForeColor), new Point(2, 0));
                // The letter starts 23 px from the right edge, at x 197 for width 220.
                e.Graphics.DrawString(mTopRightHeaderLetter, new Font("Calibri", 12, FontStyle.Regular), new SolidBrush(mWriteForeColor), new Point(Width - TopRightHeaderXDiff, 0));
                // Bottom text at y 56, just inside the band starting at 55.
                e.Graphics.DrawString(mBottomHeaderText, new Font("Calibri", 9, FontStyle.Regular), new SolidBrush(mWriteForeColor), new Point(2, (44 + 12)));

                try
                {
                    // The state icon is drawn only in the compact layout; in the taller one
                    // PathNameIconState has no effect.
                    if (mPathNameIconState != "")
                    {
                        using (Bitmap bmp = new Bitmap(mPathNameIconState))
                        e.Graphics.DrawImage(bmp, IconStateX, IconStateY, IconStateWidth, IconStateHeight);
                    }
                }
                catch { }
            }
            else
            {
                e.Graphics.DrawString(mTopLeftHeaderText, new Font("Calibri", 13, FontStyle.Bold), new SolidBrush(mWriteForeColor), new Point(2, 0));
                e.Graphics.DrawString(mTopLeftAddictionalHeaderText, new Font("Calibri", 8, FontStyle.Regular), new SolidBrush(mWriteForeColor), new Point(2, 18));
                e.Graphics.DrawString(mTopRightHeaderLetter, new Font("Calibri", 12, FontStyle.Regular), new SolidBrush(mWriteForeColor), new Point(Width - TopRightHeaderXDiff, 0));
                // Bottom text at y 70, inside the band that starts at 66.
                e.Graphics.DrawString(mBottomHeaderText, new Font("Calibri", 9, FontStyle.Regular), new SolidBrush(mWriteForeColor), new Point(2, (55 + 15)));
            }
        }
    }
}
