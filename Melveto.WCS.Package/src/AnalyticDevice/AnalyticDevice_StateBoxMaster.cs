/*
 * Wraps a StateBox control tied to a master function record. The constructor builds and styles the
 * box from the given location, size, header and optional icon, and adds it to the parent
 * scrollable control only when the designer flag is off. The geometry, header and the three device
 * flags are all read from or written to the box itself, so they always reflect its current state.
 * A click checks the logged-in user's permission, then opens one modal popup chosen by those
 * flags: DALI gateway, blind/shutter actuator, or function details. Exceptions in construction and
 * click handling are logged and not rethrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using BIGServer3;
using DevExpress.XtraTreeList.Nodes;
using Melveto.WCSComponents;
using WCSPackage = Melveto.WCS.Package;

namespace Melveto.WCS.Package.AnalyticDevice
{
    /// <summary>
    /// Controllo di caricamento master in generico stato
    /// </summary>
    internal class AnalyticDevice_StateBoxMaster : GenericAnalyticDevice_Details
    {
        #region Private Declarations

        /// <summary>
        /// Passed by ref to the popups, so a popup may replace the reference held here.
        /// </summary>
        private BIGMasterFunctionDB mMasterFunction;



        /// <summary>
        /// Every geometry, header and flag property reads through this box. If the constructor
        /// throws after creating it, the box exists but is never styled completely or added to the
        /// parent.
        /// </summary>
        protected StateBox mStateBoxMaster;





        #endregion

        #region Properties

        /// <summary>
        /// Preleva l'immagine attuale
        /// </summary>
        private BIGImageDB mImage;

        // ImageDB
        public BIGImageDB Image
        {
            // Set only by the constructor and may be null.
            get { return mImage; }
        }




        /// <summary>
        /// Dimensioni del controllo
        /// </summary>
        public Size Size
        {
            // Read from the box at call time, so later moves or resizes of the box show up here.
            get { return mStateBoxMaster.Size; }
        }

        /// <summary>
        /// Posizione del controllo
        /// </summary>
        public Point Location
        {
            get { return mStateBoxMaster.Location; }
        }


        /// <summary>
        /// Oggetto master Database
        /// </summary>
        public BIGMasterFunctionDB BIGMasterFunctionDB
        {
            get { return mMasterFunction; }
        }

        /// <summary>
        /// Prelava l'intestazione
        /// </summary>
        public string Intestazione
        {
            get { return this.mStateBoxMaster.Header; }
        }

        /// <summary>
        /// StateBoxMaster
        /// </summary>
        public StateBox StateBox
        {
            get { return this.mStateBoxMaster; }
            // Assigning a new box does not add it to the parent or attach the click handler. Those
            // steps happen only in the constructor.
            set { this.mStateBoxMaster = value; }
        }

        /// <summary>
        /// These flags live on the box. The click handler tests gateway/dimmer before
        /// blind/shutter, so when both are set the DALI popup wins.
        /// </summary>
        public bool IsDALIgateway
        {
            get { return this.mStateBoxMaster.IsDALIGateway; }
            set { this.mStateBoxMaster.IsDALIGateway = value; }
        }

        public bool IsDimmer
        {
            get { return this.mStateBoxMaster.IsDimmer; }
            set { this.mStateBoxMaster.IsDimmer = value; }
        }

        public bool IsBlindShutterActuator
        {
            get { return this.mStateBoxMaster.IsBlindShutterActuator; }
            set { this.mStateBoxMaster.IsBlindShutterActuator = value; }
        }

        #endregion

        /// <summary>
        /// Inizializza un nuovo controllo e crea il riferimento tra il controllo e master
        /// </summary>
        /// <param name="ParentControl">Controllo di base su cui impostare il controllo</param>
        /// <param name="Location">Posizione</param>
        /// <param name="Size">Dimensione</param>
        /// <param name="BIGMasterFunctionDB">Master collegato al controllo</param>
        public AnalyticDevice_StateBoxMaster(ScrollableControl ParentControl, Point Location, Size Size, BIGMasterFunctionDB BIGMasterFunctionDB, string HeaderLabel, bool DesignerActive, BIGImageDB Img, bool HeaderVisible, int DBID)
        {
            try
            {

                // Must be stored before the box is named, because the name uses the master's ID. A
                // null master throws there and is only logged.
                mMasterFunction = BIGMasterFunctionDB;
                mImage = Img;
                mParentControl = ParentControl;


                mStateBoxMaster = new StateBox();
                // The path is relative to the startup folder. If the file is missing, FromFile
                // throws and the rest of the setup is skipped.
                mStateBoxMaster.BackImageHeader = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\DE_Titlebar2.PNG"));

                mStateBoxMaster.FontHeader = new Font("Calibri", 12f, FontStyle.Bold);

                mStateBoxMaster.ForeColor = Color.FromArgb(0, 18, 96);

                mStateBoxMaster.BorderColorHeaderState = Color.FromArgb(0, 18, 96);
                mStateBoxMaster.BorderColorIcon = Color.FromArgb(0, 18, 96);

                mStateBoxMaster.Location = new Point(Location.X, Location.Y);
                mStateBoxMaster.Size = new Size(Size.Width, Size.Height);
                mStateBoxMaster.Click += new EventHandler(mStateBox_Click);
                // Makes the name from the master ID followed by the parent's current control
                // count. For example, ID 12 with 3 existing controls gives "123".
                mStateBoxMaster.Name = mMasterFunction.ID.ToString() + mParentControl.Controls.Count.ToString();
                mStateBoxMaster.HeaderVisible = HeaderVisible;
                mStateBoxMaster.StateVisible = false;
                mStateBoxMaster.DBID = DBID;
                mStateBoxMaster.Header = HeaderLabel;

                // The icon is set only when both the wrapper and its image exist. Otherwise the
                // box keeps its default icon.
                if (mImage != null && mImage.Image != null)
                {
                    mStateBoxMaster.Icon = mImage.Image;
                }

                // With the designer active, the box is built but not attached, so it does not
                // appear in the parent.
                if (DesignerActive == false)
                    mParentControl.Controls.Add(mStateBoxMaster);
                    

            }
            catch (Exception e)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "AnalyticDevice_StateBoxMaster", e.Message);

            }
        }

        /// <summary>
        /// Gestisce l'evento Click sullo stateBox
        /// </summary>
        /// <param name="sender">Mittente dell'evento</param>
        /// <param name="e">Eventuali dati accessori</param>
        private void mStateBox_Click(object sender, EventArgs e)
        {
            try
            {
                // Verifica permessi a funzionalità
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlMaster))

                {
                    // The flags decide which popup opens. Gateway and dimmer share the DALI popup,
                    // and everything else falls through to the generic details form.
                    if (mStateBoxMaster.IsDALIGateway == true || mStateBoxMaster.IsDimmer == true)
                    {
                        WCSPackage.DALIGatewayPopup _DALIGateway = new WCSPackage.DALIGatewayPopup(ref mMasterFunction);
                        // A popup that closed itself while being built skips ShowDialog, but it is
                        // still disposed below.
                        if (_DALIGateway.ClosedOnConstructor == false)
                        {
                            _DALIGateway.ShowDialog();
                            _DALIGateway.Close();
                        }

                        _DALIGateway.Dispose();
                        _DALIGateway = null;

                    }
                    else if(mStateBoxMaster.IsBlindShutterActuator == true)
                    {
                        WCSPackage.BlindShutterActuatorPopup _BlindShutterActuatorPopup = new WCSPackage.BlindShutterActuatorPopup(ref mMasterFunction);
                        if(_BlindShutterActuatorPopup.ClosedOnConstructor == false)
                        {
                            _BlindShutterActuatorPopup.ShowDialog();
                            _BlindShutterActuatorPopup.Close();
                        }

                        _BlindShutterActuatorPopup.Dispose();
                        _BlindShutterActuatorPopup = null;
                    }
                    else
                    {
                        FuctionsDetails _FuctionsDetails = new FuctionsDetails(mMasterFunction);


                        _FuctionsDetails.ShowDialog();
                        // Only this branch repaints the parent after the dialog returns.
                        mParentControl.Refresh();
                        _FuctionsDetails.Close();
                        _FuctionsDetails.Dispose();
                    }

                }
                else
                {
                    // Users without the master-control permission get an access-denied dialog
                    // instead of any popup.
                    CheckInOut _CheckInOut = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    _CheckInOut.ShowDialog();
                    _CheckInOut.Close();
                    _CheckInOut.Dispose();
                }

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "mStateBox_Click", ex.Message);
            }

        }

        private uint returnARGB(uint rgb, uint newAlpha)
        {
            // Shifts the alpha into the top byte and adds the colour. For example, rgb 0x00FF8000
            // with alpha 0x80 gives 0x80FF8000. Because this adds rather than masks, rgb needs a
            // zero top byte.
            return (newAlpha << 24) + rgb;
        }

        public override void Refresh()
        {

        }





    }
}
