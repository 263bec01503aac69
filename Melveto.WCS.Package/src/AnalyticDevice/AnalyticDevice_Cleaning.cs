/*
 * Builds and maintains one room tile that shows cleaning state inside a navigation bar group. The
 * constructor fills the headers and tooltip from the environment record, loads the room's
 * addresses through base methods, registers the tile in Globals.DataChangeDBDispatcher under the
 * environment ID and adds the control to the group. It then calls Refresh and ChangeByDB once.
 * Refresh sets the bottom header icon from occupancy and do-not-disturb state under
 * _cleaningBoxLock. ChangeByDB applies the values that the base overload derives from a database
 * record, including the room-to-clean icon. Errors in any of the three are logged and swallowed,
 * so the tile keeps whatever was set before the throw.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_Cleaning : GenericAnalyticDevice
    {
        /// <summary>
        /// The control drawn for this tile; every method in this class writes its properties.
        /// </summary>
        private BWS.PresenceCleaningWindowBox CleaningBox;

        /// <summary>
        /// Only delegates to the base OnDispose; this class holds nothing of its own to release.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Taken only by Refresh, so two refreshes cannot interleave their clear-then-set writes to
        /// the header icon.
        /// </summary>
        private Object _cleaningBoxLock = new object();

        #region Constructor


        public AnalyticDevice_Cleaning(BIG.Database.Classes.BIGEnvironmentDB Environment, DevExpress.XtraNavBar.NavBarGroup ParentControl, System.Drawing.Point Location, Boolean Extended, int CustomBoxWidth = 76)
        {
            try
            {
                RelatedEnvironment = null;

                // Suite rooms never get the staff icon in Refresh.
                isSuite = Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite;


                CleaningBox = new BWS.PresenceCleaningWindowBox(Extended);
                CleaningBox.CustomBoxWidth = CustomBoxWidth;
                CleaningBox.Click += new EventHandler(this.OnBox_Click);
                CleaningBox.Location = Location;
                CleaningBox.TopLeftHeaderText = Environment.NRoom;
                CleaningBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;
                CleaningBox.BoxBorderColor = System.Drawing.Color.FromArgb(0, 18, 96);
                CleaningBox.WriteForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

                lv = new ToolTip();
                // The tooltip is the room number, followed by " - " and the description when the
                // description is non-empty. For example, room 101 with description Sea view gives
                // "101 - Sea view".
                String txtToolTip = Environment.NRoom;
                if (Environment.CustomDescription.Length > 0)
                    txtToolTip = txtToolTip + " - " + Environment.CustomDescription;
                lv.SetToolTip(CleaningBox, txtToolTip);

                // Tag points back to this tile, so code that holds only the control can reach it.
                CleaningBox.Tag = this;

                LoadScenarios(Environment);
                LoadDoNotDisturbAndWindowAddresses(Environment);
                LoadHolderNFCRFIDAccessAddresses(Environment);


                // The non-short-circuit & evaluates both flags; the room-to-clean icon appears
                // unless the room is both clean and minibar OK.
                if (!(Environment.IsClean & Environment.IsMinibarOK))
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCP_Roomtoclean.png"));
                    CleaningBox.ImageIconState = mImage;
                }

                // From here on, database changes for this environment ID can reach this tile
                // through the dispatcher.
                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);
               
                CleaningBox.Name = Environment.ID.ToString();
                ParentControl.ControlContainer.Controls.Add(CleaningBox);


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
                // A failure such as a missing icon file is logged, and the tile stays as far as
                // construction got.
                Globals.BigLogger?.LogException(ex);
            }
        }

        #endregion

        #region Private Methods

        public override void Refresh()
        {
            try
            {
                lock (_cleaningBoxLock)
                {
                    // Cleared first, so if an image load below throws, the tile ends with no
                    // header icon rather than a stale one.
                    CleaningBox.ImageBottomHeaderIcon = null;
                    // The customer icon comes first, otherwise the staff icon for non-suite rooms,
                    // otherwise no icon.
                    if (CustomerRoom())
                    {
                        System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCN_Client_in.png"));
                        CleaningBox.ImageBottomHeaderIcon = mImage;
                    }
                    else
                    {
                        if ((StaffRoom()) && (!isSuite))
                        {
                            System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCN_Staff_In.png"));
                            CleaningBox.ImageBottomHeaderIcon = mImage;
                        }
                        else
                            CleaningBox.ImageBottomHeaderIcon = null;

                    } if (IsActiveDoNotDisturb())
                    {
                        // This check sits after the occupancy branch, so do-not-disturb overwrites
                        // even the customer icon.
                        System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCN_DoNotDisturb.png"));
                        CleaningBox.ImageBottomHeaderIcon = mImage;
                    }
                }
            }


            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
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

                // The base overload derives the precondition flag, box color, bottom text and
                // top-right image; isClean and headerColor are not used by this tile.
                ChangeByDB(Environment, out isPre, out isClean, out roomColor, out headerColor, out sBottom, out imageTopRight);

                if (isPre)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\Icona-precond-21x15.png"));
                    CleaningBox.ImageTopHeaderIconSX = mImage;
                }
                else
                    CleaningBox.ImageTopHeaderIconSX = null;

                CleaningBox.BoxColor = roomColor;
                CleaningBox.BottomHeaderText = sBottom;
                CleaningBox.ImageTopHeaderIconDX = imageTopRight;

                // The constructor sets RelatedEnvironment to null, so this block runs only once
                // something else assigns it. Until then the room-to-clean icon from the
                // constructor stays.
                if(RelatedEnvironment!=null)
                {
                    // Either branch leaves the room-to-clean icon set exactly when
                    // Environment.IsCleanAndMinibarOK is false, and cleared otherwise.
                    if(RelatedEnvironment.IsCleanAndMinibarOK != Environment.IsCleanAndMinibarOK )
                    {
                        if (!Environment.IsCleanAndMinibarOK)
                        {
                            System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCP_Roomtoclean.png"));
                            CleaningBox.ImageIconState = mImage;
                        }
                        else
                            CleaningBox.ImageIconState = null;

                    }
                    else
                    {

                        if (Environment.IsCleanAndMinibarOK)
                        {
                            CleaningBox.ImageIconState = null;
                        }
                        else
                        {
                            System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\CCP_Roomtoclean.png"));
                            CleaningBox.ImageIconState = mImage;
                        }



                    }



                }

            
            }


            catch (Exception ex)
            {
                // Logged and swallowed; colors or text set before the throw remain on the box.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
