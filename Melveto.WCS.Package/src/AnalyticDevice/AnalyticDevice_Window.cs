/*
 * Builds and updates one room tile that shows window state together with occupancy. The
 * constructor fills the headers and tooltip, loads the room's addresses through base methods and
 * registers with Globals.DataChangeDBDispatcher. It then adds the control and calls Refresh and
 * ChangeByDB once. Refresh works under _windowLock: it sets the bottom header icon from customer,
 * staff and do-not-disturb state, and the main state icon from the open-window check. ChangeByDB
 * applies the precondition icon, color, bottom text and top-right image from the base overload.
 * Errors are logged with level 99, and shown in a message box only when Globals.DEBUG is set.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_Window : GenericAnalyticDevice
    {
        /// <summary>
        /// The control drawn for this tile; Refresh and ChangeByDB write its properties.
        /// </summary>
        private BWS.PresenceCleaningWindowBox WindowBox;

        /// <summary>
        /// Only delegates to the base OnDispose.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Taken only by Refresh, so two refreshes cannot interleave their icon writes.
        /// </summary>
        private Object _windowLock = new object();

        #region Constructor

        /// <summary>
        /// CustomBoxWidth is 76 when the caller omits it.
        /// </summary>
        public AnalyticDevice_Window(BIG.Database.Classes.BIGEnvironmentDB Environment, DevExpress.XtraNavBar.NavBarGroup ParentControl, System.Drawing.Point Location, Boolean Extended, int CustomBoxWidth = 76)
        {
            try
            {

                RelatedEnvironment = null;

                // Suite rooms never get the staff icon in Refresh.
                isSuite = Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite;

                WindowBox = new BWS.PresenceCleaningWindowBox(Extended);
                WindowBox.CustomBoxWidth = CustomBoxWidth;
                WindowBox.Click += new EventHandler(this.OnBox_Click);
                WindowBox.Location = Location;

                WindowBox.TopLeftHeaderText = Environment.NRoom;
                WindowBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;
                WindowBox.BoxBorderColor = System.Drawing.Color.FromArgb(0, 18, 96);
                WindowBox.WriteForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

                lv = new ToolTip();
                // The tooltip is the room number, plus " - " and the description when the
                // description is non-empty.
                String txtToolTip = Environment.NRoom;
                if (Environment.CustomDescription.Length > 0)
                    txtToolTip = txtToolTip + " - " + Environment.CustomDescription;

                lv.SetToolTip(WindowBox, txtToolTip);

                // Tag points back to this tile, so code that holds only the control can reach it.
                WindowBox.Tag = this;

                LoadScenarios(Environment);
                LoadDoNotDisturbAndWindowAddresses(Environment);
                LoadHolderNFCRFIDAccessAddresses(Environment);

                // Database changes for this environment ID can reach this tile through the
                // dispatcher from here on.
                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);

                WindowBox.Name = Environment.ID.ToString();

                ParentControl.ControlContainer.Controls.Add(WindowBox);

                // Refresh and ChangeByDB run after the control is in the container, so the first
                // state is drawn on a control that is already placed.
                Refresh();

                ChangeByDB(Environment);

                // Runs pending window messages so the new tile can paint before the constructor
                // returns.
                Application.DoEvents();
            
            }


            catch (Exception ex)
            {
                // A failure leaves the tile as far as it got; in DEBUG mode the message is also
                // shown to the user.
                Globals.BigLogger.Log(99, GetType().Name, "AnalyticDevice_Window", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        #endregion

        #region Private Methods

        public override void Refresh()
        {
            try
            {
                lock (_windowLock)
                {



                    // Cleared first, so an empty room or a failed image load leaves no header
                    // icon.
                    WindowBox.ImageBottomHeaderIcon = null;
                    // The customer icon comes first, otherwise the staff icon for non-suite rooms.
                    if (CustomerRoom())
                    {
                        System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCN_Client_in.png"));
                        WindowBox.ImageBottomHeaderIcon = mImage;
                    }
                    else
                    {
                        if ((StaffRoom()) && (!isSuite))
                        {
                            System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCN_Staff_In.png"));
                            WindowBox.ImageBottomHeaderIcon = mImage;
                        }
                    }

                    if (IsActiveDoNotDisturb())
                    {
                        // Set after the occupancy branch, so do-not-disturb overwrites the
                        // customer or staff icon.
                        System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCN_DoNotDisturb.png"));
                        WindowBox.ImageBottomHeaderIcon = mImage;
                    }


                    // The main state icon depends only on the open-window check and is cleared
                    // when the check is false.
                    if (IsActiveRefreshWindows())
                    {
                        System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCD_openwindow.png"));
                        WindowBox.ImageIconState = mImage;
                    }
                    else
                        WindowBox.ImageIconState = null;
                }
            }


            
            catch (Exception ex)
            {
                // If an image load throws, the icons written before it remain and the rest are
                // skipped.
                Globals.BigLogger.Log(99, GetType().Name, "Refresh", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }

        #endregion

        public override void ChangeByDB(BIG.Database.Classes.BIGEnvironmentDB Environment)
        {
            try
            {

                Boolean isPre;
                Boolean isClean;
                System.Drawing.Color roomColor;
                System.Drawing.Color headerColor;
                String sBottom;
                System.Drawing.Image imageTopRight;

                // The base overload derives all six values; isClean and headerColor are not used
                // by this tile.
                ChangeByDB(Environment, out isPre, out isClean, out roomColor, out headerColor, out sBottom, out imageTopRight);


                
                if (isPre)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\Icona-precond-21x15.png"));
                    WindowBox.ImageTopHeaderIconSX = mImage;
                }
                else
                    WindowBox.ImageTopHeaderIconSX = null;

                               
                WindowBox.BoxColor = roomColor;
                WindowBox.BottomHeaderText = sBottom;
              
                // Unlike the presence tile, this one applies the top-right image that the base
                // overload derived.
                WindowBox.ImageTopHeaderIconDX = imageTopRight;
            }

           
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "ChangeByDB", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
    }
}
