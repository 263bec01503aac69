using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using System.Drawing.Extended;

namespace Melveto.WCSComponents
{
    public partial class ZonesManagementBox : UserControl
    {
        /// <summary>
        /// Defaults to true. ShowNameLabel stores it and requests a repaint only when the value
        /// changes.
        /// </summary>
        protected bool _topLeftAddictionalHeaderVisible = true;
        public ZonesManagementBox()
        {

        }

        /// <summary>
        /// Proprietà che indica se sono visualizzati o meno i TopLeftAddictionalHeader;
        /// la modifica provoca il ridisegno del box
        /// </summary>
        public bool ShowNameLabel
        {
            get
            {
                return _topLeftAddictionalHeaderVisible;
            }
            set
            {
                if (_topLeftAddictionalHeaderVisible != value)
                {
                    _topLeftAddictionalHeaderVisible = value;
                    Invalidate();
                }
            }
        }
    }
}
