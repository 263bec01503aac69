/*
 * Draws a fixed-layout thermostat panel as a WinForms user control: a coloured header with config
 * and extend buttons, an info box with four status images and temperature and mode labels, a
 * setpoint section with a DevExpress track bar, an optional fan section, and an on/off button.
 * Child controls are created once in the constructor, while OnPaint redraws the frames and images
 * and moves, resizes and recolours the child controls on each paint. Layout therefore follows
 * Width but uses fixed Y coordinates. The setpoint track bar works in tenths of a degree. Clicks
 * and track bar actions leave the control through public events. Most setters that change label
 * text, colours, fonts or track values marshal to the UI thread through Invoke, while setters for
 * drawn images and colours store the value and call Invalidate.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Extended;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// Descrizione di riepilogo per ThermostatStateBox.
    /// </summary>
    /// 
    public class ThermostatStateBoxSemplified : System.Windows.Forms.UserControl
    {
        //Dimensioni di default delle icone
        private const int DEFAULT_SIZE_ICON = 39;
        /// <summary>
        /// Side of the square config and extend buttons (through _sizeIconLittle), and one term of
        /// the info box's top offset in DrawThermostatInfoBox.
        /// </summary>
        private const int DEFAULT_SIZE_ICON_LITTLE = 30;
        /// <summary>
        /// Width of the four status images inside the info box, and part of the horizontal inset of
        /// the temperature and mode labels (5 + 29 + 16 = 50).
        /// </summary>
        private const int DEFAULT_SIZE_ICON_LITTLE_WIDTH = 29;
        /// <summary>
        /// Height used when drawing the four status images in the info box.
        /// </summary>
        private const int DEFAULT_SIZE_ICON_LITTLE_HEIGHT = 29;

        //Dimensioni di default
        private const int DEFAULT_BORDER_BOX = 6;
        /// <summary>
        /// Inset of the status images from the info box edge; the right-hand images sit at x =
        /// Width - 29 - 6 - 5, e.g. 110 for a width of 150.
        /// </summary>
        private const int DEFAULT_BORDER_IMAGE_IN_BOX = 5;
        /// <summary>
        /// Corner radius passed to every ExtendedGraphics rounded-rectangle call in this control.
        /// </summary>
        private const int DEFAULT_RADIUS = 1;
        /// <summary>
        /// Y offset of the header strip and of the outer frame's top edge.
        /// </summary>
        private const int MARGIN_TOP = 1;
        /// <summary>
        /// Left and right margin of the frame; DrawStructure uses widthMain = Width - 2 * MARGIN.
        /// </summary>
        private const int MARGIN = 2;
        /// <summary>
        /// Height of the header strip; the row separator is drawn at HEADER_HEIGHT + MARGIN_TOP =
        /// 21.
        /// </summary>
        private const int HEADER_HEIGHT = 20;
        /// <summary>
        /// Height of the info box frame drawn by DrawThermostatInfoBox; the frame spans y 62 to
        /// 147.
        /// </summary>
        private const int INFOBOX_HEIGHT = 85;

        /// <summary>
        /// Raised with this control as sender when the control's own surface or the header label is
        /// clicked.
        /// </summary>
        public event EventHandler ClickStateBox;
        /// <summary>
        /// Raised when the extend-mode button is clicked.
        /// </summary>
        public event EventHandler GoToExtendMode;
        /// <summary>
        /// Raised when the config-mode button is clicked.
        /// </summary>
        public event EventHandler GoToConfigMode;

        /// <summary>
        /// Raised with the fan track bar's current value after a mouse release, a wheel turn or any
        /// key press on that track bar, so despite its name it is not limited to mouse-up.
        /// </summary>
        public event SendDoubleValue TrackFanMouseUp;

        #region private variables

        /// <summary>
        /// Backing store shared by DeviceID and ID; the constructor starts it at -1.
        /// </summary>
        private int _deviceID;

        /// <summary>
        /// Pen colour of the outer frame drawn around the header and the body.
        /// </summary>
        private System.Drawing.Color _colorHeaderBorderState;
        /// <summary>
        /// Pen colour of the horizontal line between the header and the body.
        /// </summary>
        private System.Drawing.Color _colorRowSeparator;
        /// <summary>
        /// Fill colour of the body below the header; at construction it also becomes the background
        /// of the setpoint and fan captions.
        /// </summary>
        private System.Drawing.Color _backColorWidgetMain;

        //Background image
        private Image _backImageHeader = null;

        //Controlli
        private System.Windows.Forms.Label _lblHeader;
        /// <summary>
        /// Size last given to the header label by LoadHeaderLabel: the full control width and
        /// HEADER_HEIGHT - 3.
        /// </summary>
        private System.Drawing.Size _sizeLblHeader;

        /// <summary>
        /// Copy of the control size taken in the constructor (150 x 75).
        /// </summary>
        private Size _generalSize;
        /// <summary>
        /// Static, so all instances share one field and each constructor replaces it with a new
        /// Mutex.
        /// </summary>
        private static System.Threading.Mutex Mute;
        /// <summary>
        /// Size of the auto/manual fan button and the on/off button (39 x 39).
        /// </summary>
        private Size _sizeIcon;
        /// <summary>
        /// Size of the config and extend buttons (30 x 30).
        /// </summary>
        private Size _sizeIconLittle;


        /// <summary>
        /// Background image applied to the extend button during paint, and only when it is not
        /// null.
        /// </summary>
        private Image _imageExtendedMode;
        /// <summary>
        /// Drives the extend button's Visible flag through ShowImageExtendMode.
        /// </summary>
        private bool _showImageExtendedMode = true;
        private System.Windows.Forms.Button _btnExtendMode;

        /// <summary>
        /// Background image applied to the config button during paint, and only when it is not
        /// null.
        /// </summary>
        private Image _imageConfigMode;
        private System.Windows.Forms.Button _btnConfigMode;

        /// <summary>
        /// Colour of the info, setpoint and fan frames, of the setpoint and fan caption text, and
        /// of both track bars' ForeColor.
        /// </summary>
        private Color _boxColor;

        /// <summary>
        /// Drawn across the info box, Width - 15 by 81 pixels, under the four status images.
        /// </summary>
        private Image _imageBackgroundThermostatMode;
        /// <summary>
        /// Drawn in the top-left corner of the info box at (11, 66).
        /// </summary>
        private Image _midSeasonImage;
        /// <summary>
        /// Drawn in the top-right corner of the info box.
        /// </summary>
        private Image _thermostatSeasonModeImage;
        /// <summary>
        /// Drawn in the bottom-right corner of the info box.
        /// </summary>
        private Image _thermostatModeImage;
        /// <summary>
        /// Drawn in the bottom-left corner of the info box at (11, 110).
        /// </summary>
        private Image _shiftImage;

        /// <summary>
        /// Centred label in the info box; its ForeColor is also the value ForeColorLabel returns
        /// and the pen colour of the two icon frames in OnPaint.
        /// </summary>
        private System.Windows.Forms.Label _lblCurrentTemperature;
        /// <summary>
        /// Centred label placed below the temperature label in the info box.
        /// </summary>
        private System.Windows.Forms.Label _lblMode;

        /// <summary>
        /// Caption with the fixed text "Setpoint", placed across the top edge of the setpoint
        /// frame.
        /// </summary>
        private System.Windows.Forms.Label _lblSetpointHeader;
        /// <summary>
        /// Shows text set through CurrentSetpointLabel; it is kept apart from the track bar value.
        /// </summary>
        private System.Windows.Forms.Label _lblCurrentSetpoint;

        /// <summary>
        /// Value is in tenths of a degree: 40..400 by default, i.e. 4.0 to 40.0.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl _trackSetpoint;

        /// <summary>
        /// Any value other than exactly "°C" makes the setpoint tooltip round to fifths of a
        /// degree.
        /// </summary>
        private string _measureUnit = "°C";
        /// <summary>
        /// Lower limit in whole degrees; MinValidSetpoint writes it times 10 into the track bar
        /// Minimum.
        /// </summary>
        private int _minValidSetpoint;
        /// <summary>
        /// Upper limit in whole degrees; MaxValidSetpoint writes it times 10 into the track bar
        /// Maximum.
        /// </summary>
        private int _maxValidSetpoint;

        /// <summary>
        /// Scale image drawn under the setpoint track bar, 358 x 8 pixels.
        /// </summary>
        private Image _imageSetpoint;

        /// <summary>
        /// Set only by ShowFanBox; read on every paint to show or hide the fan frame, caption,
        /// speed label, track bar, scale image and auto/manual button.
        /// </summary>
        private bool _showFan;

        /// <summary>
        /// en-GB uses '.' as its decimal separator, which is why UpdateCurrentSetpoint turns commas
        /// into dots before parsing.
        /// </summary>
        private CultureInfo cultureInfo = CultureInfo.GetCultureInfo("en-GB");  //proprietà per uniformare il formato delle virgole della temperatura dentro i CDL
        /// <summary>
        /// Default text colour of the setpoint label; LoadSetPointLabel reapplies it on every
        /// paint.
        /// </summary>
        private Color _lblCurrentSetpointColor = Color.FromArgb(0, 18, 96);
        private System.Windows.Forms.Label _lblFanHeader;
        /// <summary>
        /// Text is written only by UpdateCurrentFan, with a % suffix in proportional mode.
        /// </summary>
        private System.Windows.Forms.Label _lblCurrentFanSpeed;
        /// <summary>
        /// Colour reapplied to the fan speed label on every paint by LoadFanSpeedLabel.
        /// </summary>
        private Color _lblCurrentFanSpeedColor = Color.FromArgb(0, 18, 96);
        /// <summary>
        /// Maximum is 100 by default, or 3 when FanProportional is set to false; its value goes out
        /// unscaled through TrackFanMouseUp.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl _trackFan;
        /// <summary>
        /// Image for the auto/manual button; the button is visible only when this is not null and
        /// the fan section is on.
        /// </summary>
        private Image _imageAutoManualFan;
        private Button _btnAutoManualFan;
        /// <summary>
        /// Copied into the fan caption on each paint; starts empty.
        /// </summary>
        private string _fanHeaderText = "";
        /// <summary>
        /// Scale image drawn under the fan track bar while the fan section is shown.
        /// </summary>
        private Image _imageFan;

        /// <summary>
        /// Disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion
        /// <summary>
        /// Raised when the auto/manual fan button is clicked.
        /// </summary>
        public event EventHandler BtnAutoManualFanClick;

        /// <summary>
        /// Raised with the setpoint in degrees (track value / 10) after a mouse release, a wheel
        /// turn or any key press on the setpoint track bar.
        /// </summary>
        public event SendDoubleValue SetpointChanged;

        /// <summary>
        /// Raised when the on/off button is clicked.
        /// </summary>
        public event EventHandler BtnOnOffImageClick;
        /// <summary>
        /// Image given to the on/off button during paint when it is not null.
        /// </summary>
        private Image _imageOnOff;
        private Button _btnOnOff;

        #region .ctors
        /// <summary>
        /// Costruttore
        /// </summary>
        public ThermostatStateBoxSemplified()
        {
            SuspendLayout();
            // -1 is the id until DeviceID or ID assigns one.
            _deviceID = -1;
            _sizeIcon = new System.Drawing.Size(DEFAULT_SIZE_ICON, DEFAULT_SIZE_ICON);
            _sizeIconLittle = new System.Drawing.Size(DEFAULT_SIZE_ICON_LITTLE, DEFAULT_SIZE_ICON_LITTLE);
            // Default size of a new box; _generalSize keeps a copy of it.
            this.Size = new System.Drawing.Size(150, 75);
            _generalSize = this.Size;
            Mute = new Mutex();
            _colorRowSeparator = System.Drawing.Color.Black;
            _colorHeaderBorderState = System.Drawing.Color.Black;
            _backColorWidgetMain = System.Drawing.Color.White;
            _boxColor = System.Drawing.Color.Black;

            //Forzo il colore di sfondo per poter rendere l'onpaint trasparente
            this.BackColor = System.Drawing.Color.Transparent;
            // Tag holds the control itself, so code that only has the Tag value can get back to
            // this box.
            this.Tag = this;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // Clicks on the control's own surface and on the header label both end in
            // ClickStateBox.
            this.Click += new EventHandler(StateBox_Click);

            //Creo il controllo per l'intestazione
            _lblHeader = new Label();
            _lblHeader.AllowDrop = false;
            _lblHeader.AutoSize = false;
            _lblHeader.Click += new EventHandler(lblIntestazione_Click);
            _lblHeader.Anchor = AnchorStyles.Left;
            _lblHeader.Anchor = AnchorStyles.Top;
            _lblHeader.Anchor = AnchorStyles.Right;
            _lblHeader.Anchor = AnchorStyles.Bottom;
            _lblHeader.Font = new System.Drawing.Font("Calibri", 12, FontStyle.Bold);
            // Header background: returnARGB puts full alpha above the 24-bit RGB value, and the
            // result is cast to int for Color.FromArgb.
            _lblHeader.BackColor = Color.FromArgb((int)returnARGB(16696171, 255));
            _lblHeader.Parent = this;
            this.Controls.Add(_lblHeader);

            //Creo il pulsante per la modalità estesa
            _btnExtendMode = new Button();
            _btnExtendMode.AllowDrop = false;
            _btnExtendMode.AutoSize = false;
            _btnExtendMode.Click += new EventHandler(BtnExtendMode_Click);
            _btnExtendMode.Anchor = AnchorStyles.Left;
            _btnExtendMode.Anchor = AnchorStyles.Top;
            _btnExtendMode.Anchor = AnchorStyles.Right;
            _btnExtendMode.Anchor = AnchorStyles.Bottom;
            _btnExtendMode.FlatStyle = FlatStyle.Flat;
            _btnExtendMode.BackColor = Color.Transparent;
            _btnExtendMode.FlatAppearance.BorderSize = 0;
            // _imageExtendedMode is still null at this point; the image actually shown is assigned
            // later by LoadExtendModeImage during paint.
            _btnExtendMode.BackgroundImage = _imageExtendedMode;
            _btnExtendMode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            _btnExtendMode.Parent = this;
            this.Controls.Add(_btnExtendMode);

            _btnConfigMode = new Button();
            _btnConfigMode.AllowDrop = false;
            _btnConfigMode.AutoSize = false;
            _btnConfigMode.Click += new EventHandler(BtnConfigMode_Click);
            _btnConfigMode.Anchor = AnchorStyles.Left;
            _btnConfigMode.Anchor = AnchorStyles.Top;
            _btnConfigMode.Anchor = AnchorStyles.Right;
            _btnConfigMode.Anchor = AnchorStyles.Bottom;
            _btnConfigMode.FlatStyle = FlatStyle.Flat;
            _btnConfigMode.BackColor = Color.Transparent;
            _btnConfigMode.FlatAppearance.BorderSize = 0;
            // _imageConfigMode is still null at this point; LoadConfigImage assigns the real image
            // during paint.
            _btnConfigMode.BackgroundImage = _imageConfigMode;
            _btnConfigMode.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            _btnConfigMode.Parent = this;
            this.Controls.Add(_btnConfigMode);

            _lblCurrentTemperature = new Label();
            _lblCurrentTemperature.AllowDrop = false;
            _lblCurrentTemperature.AutoSize = false;
            _lblCurrentTemperature.Anchor = AnchorStyles.Left;
            _lblCurrentTemperature.Anchor = AnchorStyles.Top;
            _lblCurrentTemperature.Anchor = AnchorStyles.Right;
            _lblCurrentTemperature.Anchor = AnchorStyles.Bottom;
            _lblCurrentTemperature.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            _lblCurrentTemperature.BackColor = Color.Transparent;
            _lblCurrentTemperature.Parent = this;
            this.Controls.Add(_lblCurrentTemperature);

            _lblMode = new Label();
            _lblMode.AllowDrop = false;
            _lblMode.AutoSize = false;
            _lblMode.Anchor = AnchorStyles.Left;
            _lblMode.Anchor = AnchorStyles.Top;
            _lblMode.Anchor = AnchorStyles.Right;
            _lblMode.Anchor = AnchorStyles.Bottom;
            _lblMode.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            _lblMode.BackColor = Color.Transparent;
            _lblMode.Parent = this;
            this.Controls.Add(_lblMode);

            _lblSetpointHeader = new Label();
            _lblSetpointHeader.AllowDrop = false;
            _lblSetpointHeader.AutoSize = false;
            _lblSetpointHeader.Anchor = AnchorStyles.Left;
            _lblSetpointHeader.Anchor = AnchorStyles.Top;
            _lblSetpointHeader.Anchor = AnchorStyles.Right;
            _lblSetpointHeader.Anchor = AnchorStyles.Bottom;
            _lblSetpointHeader.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            // Given the opaque body colour so that the caption covers the frame line it sits on at
            // y 169.
            _lblSetpointHeader.BackColor = _backColorWidgetMain;
            _lblSetpointHeader.Parent = this;
            this.Controls.Add(_lblSetpointHeader);

            _lblCurrentSetpoint = new Label();
            _lblCurrentSetpoint.AllowDrop = false;
            _lblCurrentSetpoint.AutoSize = false;
            _lblCurrentSetpoint.Anchor = AnchorStyles.Left;
            _lblCurrentSetpoint.Anchor = AnchorStyles.Top;
            _lblCurrentSetpoint.Anchor = AnchorStyles.Right;
            _lblCurrentSetpoint.Anchor = AnchorStyles.Bottom;
            _lblCurrentSetpoint.Font = new System.Drawing.Font("Calibri", 12, FontStyle.Bold);
            _lblCurrentSetpoint.BackColor = Color.Transparent;
            _lblCurrentSetpoint.Parent = this;
            this.Controls.Add(_lblCurrentSetpoint);

            // Values are in tenths of a degree, so SmallChange 1 is 0.1° and LargeChange 5 is
            // 0.5°.
            _trackSetpoint = new DevExpress.XtraEditors.TrackBarControl();
            _trackSetpoint.MouseUp += new MouseEventHandler(TrackSetpoint_MouseUp);
            _trackSetpoint.KeyDown += new KeyEventHandler(TrackSetpoint_KeyDown);
            _trackSetpoint.MouseWheel += new MouseEventHandler(TrackSetpoint_MouseWheel);
            _trackSetpoint.Properties.SmallChange = 1;          //cambio da mettere a 1
            _trackSetpoint.Properties.LargeChange = 5;          //cambio da mettere a 5
            // Default range 40..400 means 4.0 to 40.0 degrees until MinValidSetpoint or
            // MaxValidSetpoint rescales it.
            _trackSetpoint.Properties.Minimum = 40;
            _trackSetpoint.Properties.Maximum = 400;
            _trackSetpoint.Properties.ShowValueToolTip = true;
            _trackSetpoint.Properties.Orientation = System.Windows.Forms.Orientation.Horizontal;
            _trackSetpoint.Properties.TickStyle = TickStyle.None;
            // The tooltip text is replaced by the handler so it shows degrees rather than raw
            // tenths.
            _trackSetpoint.BeforeShowValueToolTip += _trackSetpoint_BeforeShowValueToolTip;
            // Unlike the labels and buttons, the track bars get no Parent assignment; Controls.Add
            // alone attaches them.
            this.Controls.Add(_trackSetpoint);

            _lblFanHeader = new Label();
            _lblFanHeader.AllowDrop = false;
            _lblFanHeader.AutoSize = false;
            _lblFanHeader.Anchor = AnchorStyles.Left;
            _lblFanHeader.Anchor = AnchorStyles.Top;
            _lblFanHeader.Anchor = AnchorStyles.Right;
            _lblFanHeader.Anchor = AnchorStyles.Bottom;
            _lblFanHeader.Font = new System.Drawing.Font("Calibri", 12F, System.Drawing.FontStyle.Bold);
            _lblFanHeader.BackColor = _backColorWidgetMain;
            _lblFanHeader.Parent = this;
            this.Controls.Add(_lblFanHeader);

            _lblCurrentFanSpeed = new Label();
            _lblCurrentFanSpeed.AllowDrop = false;
            _lblCurrentFanSpeed.AutoSize = false;
            _lblCurrentFanSpeed.Anchor = AnchorStyles.Left;
            _lblCurrentFanSpeed.Anchor = AnchorStyles.Top;
            _lblCurrentFanSpeed.Anchor = AnchorStyles.Right;
            _lblCurrentFanSpeed.Anchor = AnchorStyles.Bottom;
            _lblCurrentFanSpeed.Font = new System.Drawing.Font("Calibri", 12, FontStyle.Bold);
            _lblCurrentFanSpeed.BackColor = Color.Transparent;
            _lblCurrentFanSpeed.Parent = this;
            this.Controls.Add(_lblCurrentFanSpeed);

            _trackFan = new DevExpress.XtraEditors.TrackBarControl();
            _trackFan.MouseUp += new MouseEventHandler(TrackFan_MouseUp);
            _trackFan.MouseWheel += new MouseEventHandler(TrackFan_MouseWheel);
            _trackFan.KeyDown += new KeyEventHandler(TrackFan_KeyDown);
            // Only Maximum is set here; FanProportional can change it to 3, and
            // ByMe_FanMinimunValue changes the lower end.
            _trackFan.Properties.Maximum = 100;
            _trackFan.Properties.ShowValueToolTip = true;
            _trackFan.Properties.Orientation = System.Windows.Forms.Orientation.Horizontal;
            _trackFan.Properties.TickStyle = TickStyle.None;
            this.Controls.Add(_trackFan);

            _btnAutoManualFan = new Button();
            _btnAutoManualFan.AllowDrop = false;
            _btnAutoManualFan.AutoSize = false;
            _btnAutoManualFan.Click += new EventHandler(BtnAutoManualFan_Click);
            _btnAutoManualFan.Anchor = AnchorStyles.Left;
            _btnAutoManualFan.Anchor = AnchorStyles.Top;
            _btnAutoManualFan.Anchor = AnchorStyles.Right;
            _btnAutoManualFan.Anchor = AnchorStyles.Bottom;
            _btnAutoManualFan.FlatStyle = FlatStyle.Flat;
            _btnAutoManualFan.BackColor = Color.Transparent;
            _btnAutoManualFan.FlatAppearance.BorderSize = 0;
            // _imageConfigMode is null at this point; LoadFanAutoManImage assigns
            // _imageAutoManualFan during paint.
            _btnAutoManualFan.Image = _imageConfigMode; ;
            _btnAutoManualFan.Parent = this;
            this.Controls.Add(_btnAutoManualFan);

            _btnOnOff = new Button();
            _btnOnOff.AllowDrop = false;
            _btnOnOff.AutoSize = false;
            _btnOnOff.Click += new EventHandler(BtnOnOffImage_Click);
            _btnOnOff.Anchor = AnchorStyles.Left;
            _btnOnOff.Anchor = AnchorStyles.Top;
            _btnOnOff.Anchor = AnchorStyles.Right;
            _btnOnOff.Anchor = AnchorStyles.Bottom;
            _btnOnOff.FlatStyle = FlatStyle.Flat;
            _btnOnOff.BackColor = Color.Transparent;
            _btnOnOff.FlatAppearance.BorderSize = 0;
            // Uses Image rather than BackgroundImage, so the icon is not stretched to the 39 x 39
            // button.
            _btnOnOff.Image = _imageOnOff; ;
            _btnOnOff.Parent = this;
            this.Controls.Add(_btnOnOff);
        }

        ~ThermostatStateBoxSemplified()
        {
            // The finalizer only drops image references and resets the setpoint range fields and
            // unit; it releases no child controls itself.
            _backImageHeader = null;
            _imageExtendedMode = null;
            _midSeasonImage = null;
            _thermostatSeasonModeImage = null;
            _thermostatModeImage = null;
            _shiftImage = null;
            _imageConfigMode = null;
            _imageBackgroundThermostatMode = null;
            _imageSetpoint = null;
            _minValidSetpoint = 4;
            _maxValidSetpoint = 40;
            _measureUnit = "°C";
            _imageFan = null;
        }

        #endregion

        /// <summary>
        /// Relays the extend button click as GoToExtendMode with this control as sender and the
        /// original EventArgs; with no subscribers nothing happens.
        /// </summary>
        private void BtnExtendMode_Click(object sender, EventArgs e)
        {
            if (GoToExtendMode != null)
            {
                GoToExtendMode(this, e);
            }
        }

        /// <summary>
        /// Relays the config button click as GoToConfigMode, sender replaced by this control.
        /// </summary>
        private void BtnConfigMode_Click(object sender, EventArgs e)
        {
            if (GoToConfigMode != null)
            {
                GoToConfigMode(this, e);
            }
        }

        /// <summary>
        /// Relays a click on the control's own surface as ClickStateBox.
        /// </summary>
        private void StateBox_Click(object sender, EventArgs e)
        {
            if (ClickStateBox != null)
            {
                ClickStateBox(this, e);
            }
        }

        /// <summary>
        /// The header label covers most of the header strip, so its clicks are routed to the same
        /// ClickStateBox event as clicks on the control itself.
        /// </summary>
        private void lblIntestazione_Click(object sender, EventArgs e)
        {
            if (ClickStateBox != null)
            {
                ClickStateBox(this, e);
            }
        }

        /// <summary>
        /// Reads the value from the sender and converts tenths to degrees, e.g. 215 becomes 21.5,
        /// when the user releases the mouse after dragging.
        /// </summary>
        private void TrackSetpoint_MouseUp(object sender, MouseEventArgs e)
        {
            double val = (((DevExpress.XtraEditors.TrackBarControl)sender).Value / 10.0);
            if (SetpointChanged != null)
            {
                SetpointChanged(val);
            }

        }
        /// <summary>
        /// Reports the value held by _trackSetpoint at the moment the wheel event fires, converted
        /// to degrees.
        /// </summary>
        private void TrackSetpoint_MouseWheel(object sender, MouseEventArgs e)
        {
            double val = (double)(_trackSetpoint.Value / 10.0);
            if (SetpointChanged != null)
            {
                SetpointChanged(val);
            }

        }
        /// <summary>
        /// Up and Right step +1 (0.1°), Down and Left step -1, PageUp and PageDown move by
        /// LargeChange 5 (0.5°); marking the key handled keeps the track bar from processing the
        /// same key on its own as well.
        /// </summary>
        private void TrackSetpoint_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    _trackSetpoint.MoveRight();
                    e.Handled = true;
                    break;
                case Keys.Down:
                    _trackSetpoint.MoveLeft();
                    e.Handled = true;
                    break;
                case Keys.Left:
                    _trackSetpoint.MoveLeft();
                    e.Handled = true;
                    break;
                case Keys.Right:
                    _trackSetpoint.MoveRight();
                    e.Handled = true;
                    break;
                case Keys.PageUp:
                    _trackSetpoint.MoveLargeRight();
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                    _trackSetpoint.MoveLargeLeft();
                    e.Handled = true;
                    break;
            }
            // SetpointChanged fires after every key, including keys that matched no case and left
            // the value unchanged.
            double val = (double)(_trackSetpoint.Value / 10.0);
            if (SetpointChanged != null)
            {
                SetpointChanged(val);
            }

        }

        /// <summary>
        /// Reports the current value plus 0.5°, e.g. 215 → 21.5 → 22.0; the track bar itself is not
        /// moved.
        /// </summary>
        private void BtnPlusSetpoint_Click(object sender, EventArgs e)
        {
            double val = ((double)_trackSetpoint.Value / 10.0);
            if (SetpointChanged != null)
            {
                SetpointChanged((double)(val + 0.5));
            }
        }

        /// <summary>
        /// Reports the current value minus 0.5°, e.g. 215 → 21.5 → 21.0; the track bar itself is
        /// not moved.
        /// </summary>
        private void BtnMinusSetpoint_Click(object sender, EventArgs e)
        {
            double val = ((double)_trackSetpoint.Value / 10.0);
            if (SetpointChanged != null)
            {
                SetpointChanged((double)(val - 0.5));
            }
        }
        /// <summary>
        /// The fan value goes out unscaled: a percentage with Maximum 100, a step number with
        /// Maximum 3.
        /// </summary>
        private void TrackFan_MouseUp(object sender, MouseEventArgs e)
        {
            if (TrackFanMouseUp != null)
            {
                TrackFanMouseUp(this._trackFan.Value);
            }

        }
        /// <summary>
        /// Reports the value the fan track bar holds when the wheel event fires.
        /// </summary>
        private void TrackFan_MouseWheel(object sender, MouseEventArgs e)
        {
            if (TrackFanMouseUp != null)
            {
                TrackFanMouseUp(this._trackFan.Value);
            }

        }
        /// <summary>
        /// Same key mapping as the setpoint bar: one SmallChange per arrow key and one LargeChange
        /// per page key, each marked handled.
        /// </summary>
        private void TrackFan_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    _trackFan.MoveRight();
                    e.Handled = true;
                    break;
                case Keys.Down:
                    _trackFan.MoveLeft();
                    e.Handled = true;
                    break;
                case Keys.Left:
                    _trackFan.MoveLeft();
                    e.Handled = true;
                    break;
                case Keys.Right:
                    _trackFan.MoveRight();
                    e.Handled = true;
                    break;
                case Keys.PageUp:
                    _trackFan.MoveLargeRight();
                    e.Handled = true;
                    break;
                case Keys.PageDown:
                    _trackFan.MoveLargeLeft();
                    e.Handled = true;
                    break;
            }
            // TrackFanMouseUp fires after every key press, including keys that matched no case.
            if (TrackFanMouseUp != null)
            {
                TrackFanMouseUp(this._trackFan.Value);
            }
        }

        /// <summary>
        /// Relays the auto/manual button click as BtnAutoManualFanClick with this control as
        /// sender.
        /// </summary>
        private void BtnAutoManualFan_Click(object sender, EventArgs e)
        {
            if (BtnAutoManualFanClick != null)
            {
                BtnAutoManualFanClick(this, e);
            }
        }

        /// <summary>
        /// Relays the on/off button click as BtnOnOffImageClick with this control as sender.
        /// </summary>
        private void BtnOnOffImage_Click(object sender, EventArgs e)
        {
            if (BtnOnOffImageClick != null)
            {
                BtnOnOffImageClick(this, e);
            }
        }

        /// <summary>
        /// Disegna il controllo
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything below is redone on every paint: background shapes are drawn and each
            // child control is moved, resized and recoloured to match the current Width and state
            // flags.
            base.OnPaint(e);

            // HighQuality smoothing antialiases the rounded frames drawn by the helpers below.
            e.Graphics.SmoothingMode = SmoothingMode.HighQuality;

            // ExtendedGraphics wraps the same Graphics and supplies the rounded-rectangle calls;
            // it is passed by ref to the helpers.
            ExtendedGraphics extendedGraphics = new ExtendedGraphics(e.Graphics);

            //Prepara lo stato della box thermostato
            DrawStructure(ref e, ref extendedGraphics);
            //Disegna il riquadro delle informazioni del termostato
            DrawThermostatInfoBox(ref extendedGraphics, ref e);
            //Disegna il rettangolo del setpoint
            LoadSetpointBox(ref extendedGraphics, ref e);
            //Disegna le label del setpoint
            LoadSetPointHeaderLabel();
            // Positioned after the setpoint frame and header so the label lands inside the frame
            // at y 175.
            LoadSetPointLabel();
            //Disegna le section del setpoint
            LoadTrackSetPoint(ref extendedGraphics, ref e);
            //Disegna il rettangolo del fan
            LoadFanBox(ref extendedGraphics, ref e);
            //Disegna le label del fan
            LoadFanSpeedLabel();
            // The fan labels get their visibility from _showFan on each paint, so ShowFanBox takes
            // effect at the next repaint.
            LoadFanHeaderLabel();

            //Disegna le section del fan
            LoadTrackFan(ref extendedGraphics, ref e);
            //Disegno l'icona della modalità fan auto-man
            if (LoadFanAutoManImage() && _showFan)
            {
                // Frame x = Width - 39 - 2 - 15, e.g. 94 for Width 150, matching the button placed
                // by LoadFanAutoManImage at Width - 39 - MARGIN - 15.
                extendedGraphics.DrawRoundRectangle(new Pen(this.ForeColorLabel, 1), this.Width - DEFAULT_SIZE_ICON - 2 - 15, 304,
                DEFAULT_SIZE_ICON, DEFAULT_SIZE_ICON, DEFAULT_RADIUS, true, true, true, true);

            }
            //Disegno l'icona on/off
            LoadOnOffImage();
            // Centred frame for the on/off button: x = (Width - 39) / 2 with integer division,
            // e.g. 55 for Width 150, at y 365.
            extendedGraphics.DrawRoundRectangle(new Pen(this.ForeColorLabel, 1), (this.Width - DEFAULT_SIZE_ICON) / 2, 365,
                DEFAULT_SIZE_ICON, DEFAULT_SIZE_ICON, DEFAULT_RADIUS, true, true, true, true);

        }

        private void DrawStructure(ref PaintEventArgs e, ref ExtendedGraphics extendedGraphics)
        {
            // With the default 150 x 75 size, widthMain is 146 and heightMain2 is 52 (75 - 2 - 20
            // - 1).
            int widthMain = this.Width - (MARGIN * 2);
            int heightMain2 = (this.Height - MARGIN - HEADER_HEIGHT - MARGIN_TOP);


            //Disegna l'intestazione senza bordo
            if (_backImageHeader != null)
            {
                // A header image takes precedence over the header colour; UpdateBackImageHeader
                // also makes the label transparent so the image shows through it.
                e.Graphics.DrawImage(_backImageHeader, MARGIN, MARGIN_TOP, widthMain,
                    HEADER_HEIGHT);
            }
            else
            {
                //Disegna lo sfondo dell'intestazione dello state box
                if (_lblHeader.BackColor != Color.Transparent)
                {
                    // The header fill uses the label's BackColor, so BackColorHeader sets both the
                    // label and this painted strip; a transparent label skips the fill.
                    extendedGraphics.FillRoundRectangle(new SolidBrush(_lblHeader.BackColor),
                        MARGIN, MARGIN_TOP, widthMain,
                        HEADER_HEIGHT,
                        DEFAULT_RADIUS, true, true, true, true);
                }
            }

            //Disegna lo sfondo del state box
            extendedGraphics.FillRoundRectangle(
                new SolidBrush(_backColorWidgetMain), //State box color
                MARGIN, HEADER_HEIGHT + MARGIN_TOP,
                widthMain,
                heightMain2,
                DEFAULT_RADIUS, false, false, false, false);

            // Outer frame starting at y 1 with height Height - MARGIN, enclosing header and body;
            // drawn after the fills so they do not cover it.
            extendedGraphics.DrawRoundRectangle(new Pen(this._colorHeaderBorderState, (float)1),  //Header border state
                MARGIN, MARGIN_TOP,
                widthMain,
                this.Height - MARGIN,
                DEFAULT_RADIUS, true, true, true, true);


            // Separator along the bottom edge of the header strip, at y 21.
            e.Graphics.DrawLine(new Pen(this._colorRowSeparator), //row separator
                MARGIN, HEADER_HEIGHT + MARGIN_TOP,
                MARGIN + widthMain, HEADER_HEIGHT + MARGIN_TOP);

            //Prepara la label di intestazione
            LoadHeaderLabel();

            //Disegna l'immagine di config mode
            LoadConfigImage();

            //Disegna l'indicatore di extend mode
            LoadExtendModeImage();


        }
        /// <summary>
        /// Places the header label at (4, 2), the full control width and 17 high, inside the
        /// 20-pixel header strip.
        /// </summary>
        private void LoadHeaderLabel()
        {
            Point pointHeader = new Point(MARGIN + 2, MARGIN); //+2 padding x per la prima label
            _lblHeader.AutoSize = false;
            _sizeLblHeader = new Size(this.Width, HEADER_HEIGHT - 3);
            _lblHeader.Location = pointHeader;
            _lblHeader.Size = _sizeLblHeader;
        }
        /// <summary>
        /// Pins the config button under the header at (6, 26), 30 x 30; when _imageConfigMode is
        /// null the button keeps whatever image it had.
        /// </summary>
        private void LoadConfigImage()
        {
            Point pointImageConfigMode = new Point((DEFAULT_BORDER_BOX), (DEFAULT_BORDER_BOX + HEADER_HEIGHT));

            //Ridimensiono l'icona
            this._btnConfigMode.AutoSize = false;

            if (_imageConfigMode != null)
            {
                this._btnConfigMode.BackgroundImage = _imageConfigMode;
            }
            this._btnConfigMode.Location = pointImageConfigMode;
            this._btnConfigMode.Size = _sizeIconLittle;
        }
        /// <summary>
        /// Mirrors the config button on the right: x = Width - 30 - 6, e.g. 114 for Width 150, at
        /// the same y 26; a null image leaves the previous one in place.
        /// </summary>
        private void LoadExtendModeImage()
        {

            Point pointImageExtendMode = new Point(Width - DEFAULT_SIZE_ICON_LITTLE - DEFAULT_BORDER_BOX, (DEFAULT_BORDER_BOX + HEADER_HEIGHT));

            //Ridimensiono l'icona
            this._btnExtendMode.AutoSize = false;

            if (_imageExtendedMode != null)
            {
                this._btnExtendMode.BackgroundImage = _imageExtendedMode;
            }
            this._btnExtendMode.Location = pointImageExtendMode;
            this._btnExtendMode.Size = _sizeIconLittle;
        }
        /// <summary>
        /// Draws the info box frame and its four corner images, then positions the temperature and
        /// mode labels; any exception is caught and ignored, so the rest of OnPaint still runs.
        /// </summary>
        private void DrawThermostatInfoBox(ref ExtendedGraphics extendedGraphics, ref PaintEventArgs e)
        {


            try
            {
                // boundTop = 6 * 2 + 20 + 30 + 2 = 64 is the top of the images, while the frame
                // itself starts at boundX = 62.
                int boundTop = (DEFAULT_BORDER_BOX * 2) + HEADER_HEIGHT + DEFAULT_SIZE_ICON_LITTLE + MARGIN;
                int margin = MARGIN + 6;
                int boundX = (DEFAULT_BORDER_BOX * 2) + HEADER_HEIGHT + DEFAULT_SIZE_ICON_LITTLE;
                // Frame width Width - 12 leaves 6 pixels (DEFAULT_BORDER_BOX) free on each side.
                int widthRect = this.Width - 12;

                //Rettangolo sopra
                extendedGraphics.DrawRoundRectangle(new Pen(this._boxColor, 1.0f),
                    DEFAULT_BORDER_BOX, boundX,
                    widthRect,
                    INFOBOX_HEIGHT,
                    DEFAULT_RADIUS, false, false, false, false);

                //Disegna immagine
                if (_imageBackgroundThermostatMode != null)
                {
                    // The background spans from x 8 and is 81 of the frame's 85 pixels high.
                    e.Graphics.DrawImage(_imageBackgroundThermostatMode, margin, boundTop, Width - 15, 81);
                }

                if (_midSeasonImage != null)
                {
                    e.Graphics.DrawImage(_midSeasonImage, 11, boundTop + MARGIN, DEFAULT_SIZE_ICON_LITTLE_WIDTH, DEFAULT_SIZE_ICON_LITTLE_HEIGHT);
                }

                if (_thermostatSeasonModeImage != null)
                {
                    // x = Width - 29 - 6 - 5, e.g. 110 for Width 150; y = 64 + 4 = 68.
                    e.Graphics.DrawImage(_thermostatSeasonModeImage, (this.Width - DEFAULT_SIZE_ICON_LITTLE_WIDTH - DEFAULT_BORDER_BOX - (DEFAULT_BORDER_IMAGE_IN_BOX)), boundTop + (DEFAULT_BORDER_IMAGE_IN_BOX - 1), DEFAULT_SIZE_ICON_LITTLE_WIDTH, DEFAULT_SIZE_ICON_LITTLE_HEIGHT);
                }

                if (_thermostatModeImage != null)
                {
                    // Lower row: y = 64 + 5 + 39 + 2 = 110, below the top-row images.
                    e.Graphics.DrawImage(_thermostatModeImage, (this.Width - DEFAULT_SIZE_ICON_LITTLE_WIDTH - DEFAULT_BORDER_BOX - (DEFAULT_BORDER_IMAGE_IN_BOX)), boundTop + DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON + MARGIN, DEFAULT_SIZE_ICON_LITTLE_WIDTH, DEFAULT_SIZE_ICON_LITTLE_HEIGHT);
                }

                if (_shiftImage != null)
                {
                    e.Graphics.DrawImage(_shiftImage, 11, boundTop + DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON + MARGIN, DEFAULT_SIZE_ICON_LITTLE_WIDTH, DEFAULT_SIZE_ICON_LITTLE_HEIGHT);
                }


                // The labels are positioned inside the try, so an exception in the drawing above
                // also leaves them where they were.
                LoadCurrentModeLabel();
                LoadCurrentTemperatureLabel();

            }
            catch (Exception) { }
        }
        /// <summary>
        /// x = 5 + 29 + 16 = 50, and the width removes that inset on both sides: Width - 100, e.g.
        /// 50 for Width 150; placed at y 68, 48 high.
        /// </summary>
        private void LoadCurrentTemperatureLabel()
        {
            Point pointCurrentTemperature = new Point(DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON_LITTLE_WIDTH + 16, 68);
            Size sizeCurrentTemperatureLabel = new Size(this.Width - ((DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON_LITTLE_WIDTH + 16) * 2), 48);
            this._lblCurrentTemperature.AutoSize = false;
            this._lblCurrentTemperature.Location = pointCurrentTemperature;
            this._lblCurrentTemperature.Size = sizeCurrentTemperatureLabel;
            this._lblCurrentTemperature.TextAlign = ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// Same horizontal inset as the temperature label; at y 99 and 50 high it overlaps the
        /// lower 17 pixels of the temperature label (68 + 48 = 116).
        /// </summary>
        private void LoadCurrentModeLabel()
        {
            Point pointMode = new Point(DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON_LITTLE_WIDTH + 16, 99);
            Size sizeModeLabel = new Size(this.Width - ((DEFAULT_BORDER_IMAGE_IN_BOX + DEFAULT_SIZE_ICON_LITTLE_WIDTH + 16) * 2), 50);
            this._lblMode.AutoSize = false;
            this._lblMode.Location = pointMode;
            this._lblMode.Size = sizeModeLabel;
            this._lblMode.TextAlign = ContentAlignment.MiddleCenter;
        }
        /// <summary>
        /// Setpoint frame at the fixed y 169, 80 high and Width - 12 wide; exceptions are ignored.
        /// </summary>
        private void LoadSetpointBox(ref ExtendedGraphics extendedGraphics, ref PaintEventArgs e)
        {
            try
            {
                int boundX = 169;

                //Rettangolo sopra
                extendedGraphics.DrawRoundRectangle(new Pen(this._boxColor, 1.0f),
                    DEFAULT_BORDER_BOX, boundX,
                    this.Width - 12,
                    80,
                    DEFAULT_RADIUS, false, false, false, false);

            }
            catch (Exception) { }

        }
        /// <summary>
        /// Caption at (8, 161), 75 x 18, straddling the top edge of the setpoint frame at y 169;
        /// text and colour are set again on every paint.
        /// </summary>
        private void LoadSetPointHeaderLabel()
        {
            Point pointSetPointLabel = new Point((int)(DEFAULT_BORDER_BOX + 2), 161);
            this._lblSetpointHeader.AutoSize = false;
            Size sizeSetpointLabel = new Size(75, HEADER_HEIGHT - MARGIN);
            this._lblSetpointHeader.Text = "Setpoint";
            this._lblSetpointHeader.Location = pointSetPointLabel;
            this._lblSetpointHeader.Size = sizeSetpointLabel;
            this._lblSetpointHeader.TextAlign = ContentAlignment.MiddleLeft;
            this._lblSetpointHeader.ForeColor = _boxColor;
        }
        /// <summary>
        /// Full-width, 25-pixel label at y 175 inside the setpoint frame; ForeColor is restored
        /// from _lblCurrentSetpointColor on every paint.
        /// </summary>
        private void LoadSetPointLabel()
        {
            Point pointSetPointLabel = new Point(0, 175);
            this._lblCurrentSetpoint.AutoSize = false;
            Size sizeSetpointLabel = new Size(this.Width, 25);
            this._lblCurrentSetpoint.Location = pointSetPointLabel;
            this._lblCurrentSetpoint.Size = sizeSetpointLabel;
            this._lblCurrentSetpoint.TextAlign = ContentAlignment.MiddleCenter;
            this._lblCurrentSetpoint.ForeColor = this._lblCurrentSetpointColor;
        }
        /// <summary>
        /// The setpoint track bar gets a fixed 370 x 40 size at (6, 202) whatever the Width; the
        /// optional scale image is drawn at (12, 230), 358 x 8.
        /// </summary>
        private void LoadTrackSetPoint(ref ExtendedGraphics extendedGraphics, ref PaintEventArgs e)
        {
            Point pointTrackSection = new Point((int)((DEFAULT_BORDER_BOX)), 202);
            this._trackSetpoint.AutoSize = false;
            Size sizeTrackSection = new Size(370, 40);
            this._trackSetpoint.Location = pointTrackSection;
            this._trackSetpoint.Size = sizeTrackSection;
            this._trackSetpoint.ForeColor = _boxColor;
            this._trackSetpoint.Properties.Appearance.Options.UseForeColor = true;


            //Inserisco limite minimo e massimo
            Point pointImageSetpoint = new Point(DEFAULT_BORDER_BOX + 6, 230);
            Size sizeImageSetpoint = new Size(358, 8);

            if (_imageSetpoint != null)
            {
                e.Graphics.DrawImage(_imageSetpoint, pointImageSetpoint.X, pointImageSetpoint.Y, sizeImageSetpoint.Width, sizeImageSetpoint.Height);
            }
        }
        /// <summary>
        /// Fan frame at the fixed y 271, 80 high, drawn only when _showFan is set.
        /// </summary>
        private void LoadFanBox(ref ExtendedGraphics extendedGraphics, ref PaintEventArgs e)
        {
            try
            {
                int boundX = 271;


                if (_showFan)
                {
                    //Rettangolo sopra
                    extendedGraphics.DrawRoundRectangle(new Pen(this._boxColor, 1.0f),
                        DEFAULT_BORDER_BOX, boundX,
                        this.Width - 12,
                        80,
                        DEFAULT_RADIUS, false, false, false, false);
                }
            }
            catch (Exception) { }

        }
        /// <summary>
        /// Fan speed label at y 277, full width and 25 high, hidden together with the rest of the
        /// fan section.
        /// </summary>
        private void LoadFanSpeedLabel()
        {
            Point pointFanSpeedLabel = new Point(0, 277);
            this._lblCurrentFanSpeed.AutoSize = false;
            Size sizeFanSpeedLabel = new Size(this.Width, 25);
            this._lblCurrentFanSpeed.Location = pointFanSpeedLabel;
            this._lblCurrentFanSpeed.Size = sizeFanSpeedLabel;
            this._lblCurrentFanSpeed.TextAlign = ContentAlignment.MiddleCenter;
            this._lblCurrentFanSpeed.ForeColor = this._lblCurrentFanSpeedColor;
            this._lblCurrentFanSpeed.Visible = this._showFan;
        }
        /// <summary>
        /// Fan caption at (8, 263), 120 x 18, over the top edge of the fan frame at 271; its text
        /// comes from _fanHeaderText.
        /// </summary>
        private void LoadFanHeaderLabel()
        {
            Point pointFanHeaderLabel = new Point((int)(DEFAULT_BORDER_BOX + 2), 263);
            this._lblFanHeader.AutoSize = false;
            Size sizeFanHeaderLabel = new Size(120, HEADER_HEIGHT - MARGIN);
            this._lblFanHeader.Text = _fanHeaderText;
            this._lblFanHeader.Location = pointFanHeaderLabel;
            this._lblFanHeader.Size = sizeFanHeaderLabel;
            this._lblFanHeader.TextAlign = ContentAlignment.MiddleLeft;
            this._lblFanHeader.ForeColor = _boxColor;
            this._lblFanHeader.Visible = this._showFan;
        }
        /// <summary>
        /// Fan track bar at (8, 304), Width - 70 wide so it ends at Width - 62, left of the
        /// auto/manual button at Width - 56, and 80 high.
        /// </summary>
        private void LoadTrackFan(ref ExtendedGraphics extendedGraphics, ref PaintEventArgs e)
        {
            Point pointTrackSection = new Point((int)((DEFAULT_BORDER_BOX + 2)), 304);
            this._trackFan.AutoSize = false;
            Size sizeTrackSection = new Size((int)(this.Width - 70), 80);
            this._trackFan.Location = pointTrackSection;
            this._trackFan.Size = sizeTrackSection;
            this._trackFan.ForeColor = _boxColor;
            this._trackFan.Properties.Appearance.Options.UseForeColor = true;
            this._trackFan.Visible = this._showFan;

            //Inserisco limite minimo e massimo
            Point pointImageFan = new Point(DEFAULT_BORDER_BOX + 4, 330);
            // Scale image Width - 78 wide at (10, 330), e.g. 72 x 10 for Width 150.
            Size sizeImageFan = new Size(this.Width - 78, 10);

            if (_imageFan != null && this._showFan)
            {
                e.Graphics.DrawImage(_imageFan, pointImageFan.X, pointImageFan.Y, sizeImageFan.Width, sizeImageFan.Height);
            }
        }
        /// <summary>
        /// Positions the auto/manual button at (Width - 56, 304) and returns whether an image
        /// exists; visibility needs both the fan section and an image, so either alone leaves the
        /// button hidden.
        /// </summary>
        private bool LoadFanAutoManImage()
        {
            bool imageLoad = false;
            Point pointImageAutoManualFan = new Point(Width - DEFAULT_SIZE_ICON - MARGIN - 15, 304);

            //Ridimensiono l'icona
            this._btnAutoManualFan.AutoSize = false;
            if (_imageAutoManualFan != null)
            {
                imageLoad = true;
                this._btnAutoManualFan.Image = _imageAutoManualFan;
            }
            this._btnAutoManualFan.Location = pointImageAutoManualFan;
            this._btnAutoManualFan.Size = _sizeIcon;
            this._btnAutoManualFan.Visible = (this._showFan) && (_imageAutoManualFan != null);

            return imageLoad;

        }

        /// <summary>
        /// Puts newAlpha into the top byte above a 24-bit RGB value, e.g. newAlpha 255 gives
        /// 0xFF000000 + rgb; rgb is expected to fit in the low 24 bits.
        /// </summary>
        private uint returnARGB(uint rgb, uint newAlpha)
        {
            return (newAlpha << 24) + rgb;
        }


        #region Proprietà
        /// <summary>
        /// Shares its backing field with ID, so setting either changes both.
        /// </summary>
        public int DeviceID
        {
            get { return _deviceID; }
            set
            {
                _deviceID = value;
            }

        }
        /// <summary>
        /// The state box's database id, held in DeviceID, under the name the layout code uses.
        /// </summary>
        public int ID
        {
            get { return _deviceID; }
            set { _deviceID = value; }
        }
        /// <summary>
        /// Only stored and returned here; nothing in this control reads it.
        /// </summary>
        private int _stateBoxNumeration;
        /// <summary>
        /// Number of the box among the boxes of its kind (the StateBoxNum of its row).
        /// </summary>
        public int StateBoxNumeration
        {
            get { return _stateBoxNumeration; }
            set { _stateBoxNumeration = value; }
        }
        /// <summary>
        /// The getter reads the label text directly; writes go through UpdateHeader, which marshals
        /// to the UI thread.
        /// </summary>
        public string Header
        {
            get { return _lblHeader.Text; }
            set
            {
                UpdateHeader(value);
            }
        }
        private delegate void HeaderCallBack(string NewHeader);
        /// <summary>
        /// All Update* methods here follow this pattern: when called off the UI thread the method
        /// re-invokes itself through Control.Invoke, which blocks until the UI thread has run it,
        /// then returns without touching the control directly.
        /// </summary>
        private void UpdateHeader(string NewHeader)
        {
            if (this._lblHeader.InvokeRequired)
            {
                HeaderCallBack hcb = new HeaderCallBack(UpdateHeader);
                _lblHeader.Invoke(hcb, new object[] { NewHeader });
                return;
            }
            _lblHeader.Text = NewHeader;
        }
        /// <summary>
        /// Colore di sfondo dell'intestazione
        /// </summary>
        public Color BackColorHeader
        {
            get { return _lblHeader.BackColor; }
            set {
                // Invalidate repaints the header strip, whose fill colour is taken from the
                // label's BackColor.
                UpdateBackColorHeader(value);
                this.Invalidate();
            }
        }
        private delegate void BackColorHeaderCallBack(Color NewColor);
        private void UpdateBackColorHeader(Color NewColor)
        {
            if (this._lblHeader.InvokeRequired)
            {
                BackColorHeaderCallBack cb = new BackColorHeaderCallBack(UpdateBackColorHeader);
                _lblHeader.Invoke(cb, new object[] { NewColor });
                return;
            }
            _lblHeader.BackColor = NewColor;
        }
        /// <summary>
        /// Immagine di sfondo dell'intestazione
        /// </summary>
        public Image BackImageHeader
        {
            get { return _backImageHeader; }
            set
            {
                UpdateBackImageHeader(value);
                this.Invalidate();
            }
        }
        /// <summary>
        /// Once an image is set it is drawn in place of the colour fill, until BackImageHeader is
        /// set to null and BackColorHeader to a non-transparent colour.
        /// </summary>
        private void UpdateBackImageHeader(Image NewImage)
        {
            if (this._lblHeader.InvokeRequired)
            {
                BackImageHeaderCallBack cb = new BackImageHeaderCallBack(UpdateBackImageHeader);
                _lblHeader.Invoke(cb, new object[] { NewImage });
                return;
            }
            _lblHeader.BackColor = Color.Transparent;
            _backImageHeader = NewImage;
        }
        /// <summary>
        /// Colore del testo nell'intestazione
        /// </summary>
        public Color ForeColorHeader
        {
            get { return _lblHeader.ForeColor; }
            set
            {
                // Only the label changes; the label draws its own text, so no repaint of the
                // control is requested.
                UpdateForeColorHeader(value);
            }
        }
        private delegate void ForeColorHeaderCallBack(Color NewColor);
        private void UpdateForeColorHeader(Color NewColor)
        {
            if (this._lblHeader.InvokeRequired)
            {
                ForeColorHeaderCallBack hcb = new ForeColorHeaderCallBack(UpdateForeColorHeader);
                _lblHeader.Invoke(hcb, new object[] { NewColor });
                return;
            }
            _lblHeader.ForeColor = NewColor;
        }
        /// <summary>
        /// Font del testo nell'intestazione
        /// </summary>
        public Font FontHeader
        {
            get { return _lblHeader.Font; }
            set
            {
                UpdateFontHeader(value);
            }
        }
        private delegate void FontHeaderCallBack(Font NewFont);
        private void UpdateFontHeader(Font NewFont)
        {
            if (this._lblHeader.InvokeRequired)
            {
                FontHeaderCallBack hcb = new FontHeaderCallBack(UpdateFontHeader);
                _lblHeader.Invoke(hcb, new object[] { NewFont });
                return;
            }
            _lblHeader.Font = NewFont;
        }
        /// <summary>
        /// Impostazione dell'allineamento del testo nell'intestazione
        /// </summary>
        public ContentAlignment TextAlignHeader
        {
            get { return _lblHeader.TextAlign; }
            set
            {
                UpdateTextAlignHeader(value);
            }
        }
        private delegate void TextAlignHeaderCallBack(ContentAlignment Align);
        private void UpdateTextAlignHeader(ContentAlignment Align)
        {
            if (this._lblHeader.InvokeRequired)
            {
                TextAlignHeaderCallBack hcb = new TextAlignHeaderCallBack(UpdateTextAlignHeader);
                _lblHeader.Invoke(hcb, new object[] { Align });
                return;
            }
            _lblHeader.TextAlign = Align;
        }
        /// <summary>
        /// Colore di sfondo del widget principale
        /// </summary>
        public Color BackColorWidgetMain
        {
            get { return _backColorWidgetMain; }
            set {
                // The change check avoids a repaint when the same colour is assigned again; the
                // setpoint and fan captions keep the colour they got at construction.
                if (_backColorWidgetMain != value)
                {
                    _backColorWidgetMain = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Colore dell'intestazione della row
        /// </summary>
        public Color ColorRowSeparator
        {
            get { return _colorRowSeparator; }
            set { 
                // The new colour is used by DrawStructure on the repaint that Invalidate requests.
                _colorRowSeparator = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Colore del bordo nel degli stati
        /// </summary>
        public Color ColorHeaderBorderState
        {
            get { return _colorHeaderBorderState; }
            set { 
                // The outer frame is redrawn with this pen colour on the next paint.
                _colorHeaderBorderState = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Indica se deve essere visualizzata l'immagine che indica la possiblità di espandere la visualizzazione
        /// </summary>
        public bool ShowImageExtendMode
        {
            get { return _showImageExtendedMode; }
            set {
                // Also hides or shows the extend button directly; LoadExtendModeImage never
                // touches Visible, so the flag stays in force across repaints.
                if (_showImageExtendedMode != value)
                {
                    _showImageExtendedMode = value;
                    this._btnExtendMode.Visible = _showImageExtendedMode;
                    this.Invalidate();
                }

            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata
        /// </summary>
        public Image ImageExtendMode
        {
            get { return _imageExtendedMode; }
            set {
                // No change check, so every assignment repaints; assigning null leaves the
                // previous image on the button because LoadExtendModeImage only copies non-null
                // images.
                this._imageExtendedMode = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata
        /// </summary>
        public Image ImageConfigMode
        {
            get { return _imageConfigMode; }
            set
            {
                // Every assignment repaints; LoadConfigImage copies the image to the button only
                // when it is not null.
                this._imageConfigMode = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata dello stato thermostato
        /// </summary>
        public Image ImageBackgroundThermostatMode
        {
            get { return _imageBackgroundThermostatMode; }
            set {
                if (_imageBackgroundThermostatMode != value)
                {
                    _imageBackgroundThermostatMode = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Colore dei riquadri
        /// </summary>
        public Color BoxColor
        {
            get { return _boxColor; }
            set {
                if (_boxColor != value)
                {
                    // Used for three frames, both captions' text and both track bars' ForeColor,
                    // all applied on the next paint.
                    _boxColor = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata dello stato thermostato
        /// </summary>
        public Image MidSeasonImage
        {
            get { return _midSeasonImage; }
            set {
                if (_midSeasonImage != value)
                {
                    _midSeasonImage = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata dello stato thermostato
        /// </summary>
        public Image ThermostatSeasonModeImage
        {
            get { return _thermostatSeasonModeImage; }
            set
            {
                if (_thermostatSeasonModeImage != value)
                {
                    _thermostatSeasonModeImage = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata dello stato thermostato
        /// </summary>
        public Image ThermostatModeImage
        {
            get { return _thermostatModeImage; }
            set
            {
                if (_thermostatModeImage != value)
                {
                    _thermostatModeImage = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Immagine che verrà visualizzata dello stato thermostato
        /// </summary>
        public Image ShiftImage
        {
            get { return _shiftImage; }
            set
            {
                if (_shiftImage != value)
                {
                    _shiftImage = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Temperatura corrente
        /// </summary>
        public string CurrentTemperature
        {
            get { return _lblCurrentTemperature.Text; }
            set
            {
                // Marshalled through UpdateCurrentTemperature; the label repaints its own text.
                UpdateCurrentTemperature(value);
            }
        }

        /// <summary>
        /// Modalità corrente
        /// </summary>
        public string CurrentMode
        {
            get { return _lblMode.Text; }
            set
            {
                UpdateCurrentMode(value);
            }
        }
        /// <summary>
        /// Imposta testo in modalità threadsafe
        /// </summary>
        private delegate void TextCallBack(string NewCurrentTemperature);
        /// <summary>
        /// Marshals through the temperature label; the TextCallBack delegate is reused by the other
        /// string updaters.
        /// </summary>
        private void UpdateCurrentTemperature(string NewCurrentTemperature)
        {
            if (this._lblCurrentTemperature.InvokeRequired)
            {
                TextCallBack hcb = new TextCallBack(UpdateCurrentTemperature);
                _lblCurrentTemperature.Invoke(hcb, new object[] { NewCurrentTemperature });
                return;
            }
            this._lblCurrentTemperature.Text = NewCurrentTemperature;
        }

        private void UpdateCurrentMode(string CurrentMode)
        {
            if (this._lblMode.InvokeRequired)
            {
                TextCallBack hcb = new TextCallBack(UpdateCurrentMode);
                _lblMode.Invoke(hcb, new object[] { CurrentMode });
                return;
            }
            this._lblMode.Text = CurrentMode;
        }
        /// <summary>
        /// Colore del testo delle label
        /// </summary>
        public Color ForeColorLabel
        {
            // The getter reads only the temperature label, while the setter colours both the
            // temperature and mode labels.
            get { 
                return _lblCurrentTemperature.ForeColor; 
            }
            set
            {
                UpdateForeColor(value);
            }
        }
        private delegate void ForeColorCurrentTemperatureCallBack(Color NewColor);
        private void UpdateForeColor(Color NewColor)
        {
            if (this._lblCurrentTemperature.InvokeRequired)
            {
                ForeColorCurrentTemperatureCallBack hcb = new ForeColorCurrentTemperatureCallBack(UpdateForeColor);
                _lblCurrentTemperature.Invoke(hcb, new object[] { NewColor });
                return;
            }
            _lblCurrentTemperature.ForeColor = NewColor;
            _lblMode.ForeColor = NewColor;

        }

        /// <summary>
        /// Font del testo nelle label
        /// </summary>
        public Font FontCurrentTemperature
        {
            get { return _lblCurrentTemperature.Font; }
            set
            {
                UpdateFontCurrentTemperature(value);
            }
        }
        private delegate void FontCallBack(Font NewFont);
        private void UpdateFontCurrentTemperature(Font NewFont)
        {
            if (this._lblCurrentTemperature.InvokeRequired)
            {
                FontCallBack hcb = new FontCallBack(UpdateFontCurrentTemperature);
                _lblCurrentTemperature.Invoke(hcb, new object[] { NewFont });
                return;
            }
            _lblCurrentTemperature.Font = NewFont;
        }

        /// <summary>
        /// Font del testo nelle label
        /// </summary>
        public Font FontMode
        {
            get { return _lblMode.Font; }
            set
            {
                UpdateFontMode(value);
            }
        }
        private void UpdateFontMode(Font NewFont)
        {
            if (this._lblMode.InvokeRequired)
            {
                FontCallBack hcb = new FontCallBack(UpdateFontMode);
                _lblMode.Invoke(hcb, new object[] { NewFont });
                return;
            }
            _lblMode.Font = NewFont;
        }
        /// <summary>
        /// Colori delle label del setpoint
        /// </summary>
        public Color ForeSetpointColorLabel
        {
            get { 
                return _lblCurrentSetpoint.ForeColor; 
            }
            set
            {
                UpdateForeSetpointColor(value);
            }
        }
        /// <summary>
        /// The colour is also stored in _lblCurrentSetpointColor, because LoadSetPointLabel
        /// reapplies that field on every paint and would otherwise undo a direct change.
        /// </summary>
        private void UpdateForeSetpointColor(Color NewColor)
        {
            if (this._lblCurrentSetpoint.InvokeRequired)
            {
                ForeColorCurrentTemperatureCallBack hcb = new ForeColorCurrentTemperatureCallBack(UpdateForeSetpointColor);
                _lblCurrentSetpoint.Invoke(hcb, new object[] { NewColor });
                return;
            }
            _lblCurrentSetpointColor = NewColor;
            _lblCurrentSetpoint.ForeColor = NewColor;
        }
        /// <summary>
        /// Unità di misura secondo la quale gestire il setpoint (°C o °F)
        /// </summary>
        public String MeasureUnit
        {
            // Write-only; the tooltip handler compares it with "°C" as an exact string.
            set
            {
                _measureUnit = value;
            }
        }
        /// <summary>
        /// Setpoint minimo impostabile
        /// </summary>
        public int MinValidSetpoint
        {
            set
            {
                _minValidSetpoint = value;
                // Scales whole degrees into track units: 5 gives Minimum 50 (5.0°).
                _trackSetpoint.Properties.Minimum = _minValidSetpoint * 10;
            }
        }
        /// <summary>
        /// Setpoint massimo impostabile
        /// </summary>
        public int MaxValidSetpoint
        {
            set
            {
                _maxValidSetpoint = value;
                // Scales whole degrees into track units: 35 gives Maximum 350 (35.0°).
                _trackSetpoint.Properties.Maximum = _maxValidSetpoint * 10;
            }
        }
        /// <summary>
        /// Immagine Setpoint
        /// </summary>
        public Image ImageSetpoint
        {
            get { return _imageSetpoint; }
            set
            {
                if (_imageSetpoint != value)
                {
                    _imageSetpoint = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Setpoint Corrente
        /// </summary>
        public string CurrentSetpoint
        {
            // The getter returns the label text, not the track bar value that the setter changes.
            get { return _lblCurrentSetpoint.Text; }
            set
            {
                UpdateCurrentSetpoint(value);
            }
        }
        private void UpdateCurrentSetpoint(string NewCurrentSepoint)
        {
            if (this._trackSetpoint.InvokeRequired)
            {
                TextCallBack hcb = new TextCallBack(UpdateCurrentSetpoint);
                this._trackSetpoint.Invoke(hcb, new object[] { NewCurrentSepoint });
                return;
            }
            _trackSetpoint.Value = (int)(Convert.ToDouble(NewCurrentSepoint.Replace("°C", "").Replace("°F", "").Replace(",", "."), cultureInfo) * 10);
        }

        /// <summary>
        /// Testo del setpoint corrente
        /// </summary>
        public string CurrentSetpointLabel
        {
            get { return _lblCurrentSetpoint.Text; }
            set
            {
                UpdateCurrentSetpointLabel(value);
            }
        }
        /// <summary>
        /// Only the label text changes; the track bar is set separately through CurrentSetpoint.
        /// </summary>
        private void UpdateCurrentSetpointLabel(string NewCurrentSepoint)
        {
            if (this._lblCurrentSetpoint.InvokeRequired)
            {
                TextCallBack hcb = new TextCallBack(UpdateCurrentSetpointLabel);
                _lblCurrentSetpoint.Invoke(hcb, new object[] { NewCurrentSepoint });
                return;
            }
            _lblCurrentSetpoint.Text = NewCurrentSepoint;
        }

        /// <summary>
        /// Font del testo nelle label
        /// </summary>
        public Font FontCurrentSetpoint
        {
            get { return _lblCurrentSetpoint.Font; }
            set
            {
                UpdateFontCurrentSetpoint(value);
            }
        }
        /// <summary>
        /// Marshals through the setpoint label like the other font updaters.
        /// </summary>
        private void UpdateFontCurrentSetpoint(Font NewFont)
        {
            if (this._lblCurrentSetpoint.InvokeRequired)
            {
                FontCallBack hcb = new FontCallBack(UpdateFontCurrentSetpoint);
                _lblCurrentSetpoint.Invoke(hcb, new object[] { NewFont });
                return;
            }
            _lblCurrentSetpoint.Font = NewFont;
        }

        /// <summary>
        /// Converts tenths to degrees for the tooltip. With "°C" it shows the one-decimal value;
        /// otherwise it rounds to the nearest 0.2, e.g. 71.3 → 356.5 → 357 → 71.4, halves going
        /// away from zero. The text uses the current culture's format, not the en-GB culture used
        /// for parsing.
        /// </summary>
        private void _trackSetpoint_BeforeShowValueToolTip(object sender, DevExpress.XtraEditors.TrackBarValueToolTipEventArgs e)
        {
            double d = (double)((DevExpress.XtraEditors.TrackBarControl)sender).Value / 10.0;
            if (_measureUnit == "°C")
                e.ShowArgs.ToolTip = d.ToString();
            else
                e.ShowArgs.ToolTip = (Math.Round((double)d * 5.0, MidpointRounding.AwayFromZero) / 5.0).ToString();
        }
        /// <summary>
        /// Mostra la sezione del fan
        /// </summary>
        public void ShowFanBox(bool Visible)
        {
            // Only stores the flag; the fan section appears or disappears on the next paint.
            this._showFan = Visible;
        }

        /// <summary>
        /// Colore della label della velocità del fan
        /// </summary>
        public Color ForeFanSpeedColorLabel
        {
            get
            {
                return _lblCurrentFanSpeed.ForeColor;
            }
            set
            {
                UpdateForeFanSpeedColor(value);
            }
        }
        /// <summary>
        /// The colour is also stored because LoadFanSpeedLabel reapplies _lblCurrentFanSpeedColor
        /// on every paint.
        /// </summary>
        private void UpdateForeFanSpeedColor(Color NewColor)
        {
            if (this._lblCurrentFanSpeed.InvokeRequired)
            {
                ForeColorCurrentTemperatureCallBack hcb = new ForeColorCurrentTemperatureCallBack(UpdateForeFanSpeedColor);
                _lblCurrentFanSpeed.Invoke(hcb, new object[] { NewColor });
                return;
            }
            _lblCurrentFanSpeedColor = NewColor;
            _lblCurrentFanSpeed.ForeColor = NewColor;
        }

        /// <summary>
        /// Font del testo nelle label
        /// </summary>
        public Font FontCurrentFanSpeed
        {
            get
            {
                return _lblCurrentFanSpeed.Font;
            }
            set
            {
                UpdateFontCurrentFanSpeed(value);
            }
        }
        private void UpdateFontCurrentFanSpeed(Font NewFont)
        {
            if (this._lblCurrentFanSpeed.InvokeRequired)
            {
                FontCallBack hcb = new FontCallBack(UpdateFontCurrentFanSpeed);
                _lblCurrentFanSpeed.Invoke(hcb, new object[] { NewFont });
                return;
            }
            _lblCurrentFanSpeed.Font = NewFont;
        }
        /// <summary>
        /// Drawn under the fan track bar only while the fan section is shown; a change requests a
        /// repaint.
        /// </summary>
        public Image ImageFan
        {
            get { return _imageFan; }
            set
            {
                if (_imageFan != value)
                {
                    _imageFan = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Write-only; the caption picks the text up on the next paint, because this setter
        /// requests none.
        /// </summary>
        public string FanHeaderText
        {
            set
            {
                _fanHeaderText = value;
            }
        }

        /// <summary>
        /// true selects a Maximum of 100 (percent), false a Maximum of 3 steps; this also decides
        /// whether UpdateCurrentFan appends %.
        /// </summary>
        public bool FanProportional
        {
            set
            {
                if (value)
                {
                    this._trackFan.Properties.Maximum = 100;
                }
                else
                {
                    this._trackFan.Properties.Maximum = 3;
                }

            }
        }

        /// <summary>
        /// The getter returns the track bar value; the setter also refreshes the speed label
        /// through UpdateCurrentFan.
        /// </summary>
        public int CurrentFanSpeed
        {
            get
            {
                return _trackFan.Value;
            }
            set
            {
                UpdateCurrentFan(value);
            }
        }
        /// <summary>
        /// Sets the fan track Minimum to the smaller of 1 and the given value: 0 gives 0, while 1
        /// or more gives 1. Marshals to the UI thread like the other updaters.
        /// </summary>
        public void ByMe_FanMinimunValue(int CurrentFanValue)
        {
            if (this._trackFan.InvokeRequired)
            {
                TextIntCallBack hcb = new TextIntCallBack(ByMe_FanMinimunValue);
                this._trackFan.Invoke(hcb, new object[] { CurrentFanValue });
                return;
            }
            _trackFan.Properties.Minimum = Math.Min(1, CurrentFanValue);
        }


        /// <summary>
        /// Sets the track bar, then the label; the % suffix depends on Maximum being exactly 100,
        /// so 60 shows "60%", while with Maximum 3 the value 2 shows "2".
        /// </summary>
        private void UpdateCurrentFan(int NewCurrentFan)
        {
            if (this._trackFan.InvokeRequired)
            {
                TextIntCallBack hcb = new TextIntCallBack(UpdateCurrentFan);
                this._trackFan.Invoke(hcb, new object[] { NewCurrentFan });
                return;
            }
            _trackFan.Value = NewCurrentFan;
            if (this._trackFan.Properties.Maximum == 100)
            {
                _lblCurrentFanSpeed.Text = String.Format("{0}%", NewCurrentFan);
            }
            else
            {
                _lblCurrentFanSpeed.Text = String.Format("{0}", NewCurrentFan);

            }
        }

        /// <summary>
        /// Every assignment repaints; with null the auto/manual button is hidden on that paint.
        /// </summary>
        public Image ImageFanAutoMan
        {
            get { return _imageAutoManualFan; }
            set
            {
                _imageAutoManualFan = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Centres the on/off button horizontally at y 365 with the 39 x 39 icon size; a null image
        /// leaves the previous one on the button.
        /// </summary>
        private void LoadOnOffImage()
        {
            Point pointImageOnOffImage = new Point((this.Width - DEFAULT_SIZE_ICON) / 2, 365);
            this._btnOnOff.AutoSize = false;
            if (_imageOnOff != null)
            {
                this._btnOnOff.Image = _imageOnOff;
            }
            this._btnOnOff.Location = pointImageOnOffImage;
            this._btnOnOff.Size = _sizeIcon;
        }

        public Image ImageOnOff
        {
            get { return _imageOnOff; }
            set
            {
                // Repaints so that LoadOnOffImage hands the new image to the button.
                _imageOnOff = value;
                this.Invalidate();
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the components container is disposed here; base.Dispose then releases the child
            // controls held in Controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Codice generato da Progettazione componenti

        /// <summary> 
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare 
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ThermostatStateBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ThermostatStateBox";
            this.Size = new System.Drawing.Size(180, 45);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
