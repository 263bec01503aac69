/*
 * Adds two optional icons to the summary variant of ThermostatSummaryBox (the base is built with
 * true as its first argument). Each icon property triggers a repaint only when a different image
 * reference is assigned. OnPaint first lets the base draw, then paints each icon at the right
 * edge. Its vertical position depends on the inherited _topLeftAddictionalHeaderVisible flag.
 */
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    public class SummaryBox : ThermostatSummaryBox
    {
        Image imageTopLateralIcon;
        Image imageBottomLateralIcon;

        public Image ImageTopLateralIcon 
        { 
            get => imageTopLateralIcon;
            set
            {
                if (imageTopLateralIcon != value)
                {
                    imageTopLateralIcon = value;
                    Invalidate();
                }
            }
        }

        public Image ImageBottomLateralIcon
        {
            get => imageBottomLateralIcon;
            set
            {
                if (imageBottomLateralIcon != value)
                {
                    imageBottomLateralIcon = value;
                    Invalidate();
                }
            }
        }

        ~SummaryBox()
        {
            imageBottomLateralIcon = null;
            imageTopLateralIcon = null;
        }

        public SummaryBox(int NThermostat, bool TopLeftAddictionalHeaderVisible) : base(true, NThermostat, TopLeftAddictionalHeaderVisible)
        {
            // Double buffering keeps the icons drawn over the base content from flickering on each
            // repaint.
            this.DoubleBuffered = true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                // Each icon is drawn inside its own try, so a failure drawing the top icon still
                // lets the bottom one be drawn.
                if (imageTopLateralIcon != null)
                {
                    if (!_topLeftAddictionalHeaderVisible)
                    {
                        // Icons are 21 by 17 pixels at x = Width - 23; with Width 200 that is x
                        // 177 to 198, leaving a 2-pixel right margin.
                        e.Graphics.DrawImage(imageTopLateralIcon, (this.Width - 23), 24, 21, 17);
                    }
                    else
                    {
                        // With the extra header visible, the top icon moves down 11 pixels, from y
                        // 24 to y 35.
                        e.Graphics.DrawImage(imageTopLateralIcon, (this.Width - 23), 35, 21, 17);
                    }
                }
            }
            catch
            {
                //Silence is gold 
            }
            try
            {
                if (imageBottomLateralIcon != null)
                {
                    if (!_topLeftAddictionalHeaderVisible)
                    {
                        e.Graphics.DrawImage(imageBottomLateralIcon, (this.Width - 23), 45, 21, 17);
                    }
                    else
                    {
                        // The same 11-pixel shift applies here, from y 45 to y 56, so the bottom
                        // icon stays 21 pixels below the top one.
                        e.Graphics.DrawImage(imageBottomLateralIcon, (this.Width - 23), 56, 21, 17);
                    }
                }
            }
            catch
            {
                //Silence is gold 
            }
        }
    }
}
