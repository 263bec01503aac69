/*
 * Holds the display values for one thermostat tile drawn on a host control: a name, temperature
 * and setpoint as text, plus status and manual-mode icons. Each setter stores a changed value and
 * calls Invalidate on the host control so it repaints, while assigning an equal value does
 * nothing. The host is passed to the constructor and must not be null, because every setter uses
 * it. IDDevice and CustomDescriptionKey are plain stored numbers and cause no repaint.
 */
using System;

namespace Melveto.WCSComponents
{
    public class ThermostatArea
    {
        public event EventHandler Click;

        private int idDevice;
        public int IDDevice { get { return idDevice; } set { idDevice = value; } }

        private int customDescriptionKey;
        public int CustomDescriptionKey { get { return customDescriptionKey; } set { customDescriptionKey = value; } }
        
        private string mThermostatName = "";
        public string ThermostatName {
            get
            {
                return mThermostatName;
            }
            set
            {
                // Strings compare by value here, so setting "21.5" over "21.5" skips the repaint
                // and only a real change invalidates the host.
                if (this.mThermostatName != value)
                {
                    this.mThermostatName = value;
                    this.mParent.Invalidate();
                }
            }
        }

        private string mTemperature = "";
        public string Temperature
        {
            get
            {
                return mTemperature;
            }
            set
            {
                if (this.mTemperature != value)
                {
                    this.mTemperature = value;
                    this.mParent.Invalidate();
                }
            }
        }
        
        private string mSetPoint = "";
        public string SetPoint
        {
            get
            {
                return mSetPoint;
            }
            set
            {
                if (this.mSetPoint != value)
                {
                    this.mSetPoint = value;
                    this.mParent.Invalidate();
                }
            }
        }
        
        private System.Drawing.Image mImageThermostatStatusIcon;
        public System.Drawing.Image ImageThermostatStatusIcon
        {
            get
            {
                return this.mImageThermostatStatusIcon;
            }
            set
            {
                // Images compare by reference, so a different Image object with the same pixels
                // still triggers a repaint, while reassigning the same object does not.
                if (mImageThermostatStatusIcon != value)
                {
                    this.mImageThermostatStatusIcon = value;
                    this.mParent.Invalidate();
                }
            }
        }
        
        private System.Drawing.Image mImageThermostatManualIcon;
        public System.Drawing.Image ImageThermostatManualIcon
        {
            get
            {
                return mImageThermostatManualIcon;
            }
            set
            {
                if (this.mImageThermostatManualIcon != value)
                {
                    this.mImageThermostatManualIcon = value;
                    this.mParent.Invalidate();
                }
            }
        }
        /// <summary>
        /// Control that draws this area; it is set once by the constructor and invalidated by every
        /// changed property.
        /// </summary>
        private System.Windows.Forms.Control mParent;

        public ThermostatArea(System.Windows.Forms.Control Parent)
        {
            mParent = Parent;

            // The backing fields already start as empty strings, so these assignments leave the
            // values unchanged and do not call Invalidate.
            SetPoint = "";
            Temperature = "";
            ThermostatName = "";
        }

        ~ThermostatArea()
        {
            mImageThermostatManualIcon = null;
            mImageThermostatStatusIcon = null;
        }

    }
}
