/*
 * Builds and updates one room tile that shows who is in the room. The constructor fills the
 * headers and tooltip from the environment and loads the room's addresses through base methods. It
 * registers the tile with Globals.DataChangeDBDispatcher, adds the control and stores the
 * environment, then calls Refresh and ChangeByDB. Refresh picks a single state icon from customer
 * presence, do-not-disturb and staff presence. ChangeByDB applies the precondition icon, box color
 * and bottom text derived by the base overload. Errors are logged and swallowed.
 */
using BIG;
using System;
using System.Windows.Forms;
using BWS = Melveto.WCSComponents;

namespace Melveto.WCS.Package.AnalyticDevice
{
    public class AnalyticDevice_Presence : GenericAnalyticDevice
    {
        /// <summary>
        /// The control drawn for this tile; Refresh and ChangeByDB write its properties.
        /// </summary>
        private BWS.PresenceCleaningWindowBox PresenceBox;

        /// <summary>
        /// Only delegates to the base OnDispose.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Kept for Refresh, which passes it to CustomerRoom; it is assigned only in the
        /// constructor.
        /// </summary>
        private BIG.Database.Classes.BIGEnvironmentDB _environment;

        /// <summary>
        /// Guards only the two writes to the state icon; the icon choice itself is made outside the
        /// lock.
        /// </summary>
        private Object _presenceLock = new object();

        public AnalyticDevice_Presence(BIG.Database.Classes.BIGEnvironmentDB Environment, DevExpress.XtraNavBar.NavBarGroup ParentControl, System.Drawing.Point Location, Boolean Extended)
        {
            try
            {

                RelatedEnvironment = null;

                 // Suite rooms never get the staff icon in Refresh.
                 isSuite = Environment.TypeEnvironment == BIG.Static.Enum.EnvironmentType.Suite;

                PresenceBox = new BWS.PresenceCleaningWindowBox(Extended);
               
                PresenceBox.Tag = this;
                PresenceBox.Click += new EventHandler(this.OnBox_Click);
                PresenceBox.Location = Location;
                PresenceBox.TopLeftHeaderText = Environment.NRoom;
                PresenceBox.TopLeftAddictionalHeaderText = Environment.CustomDescription;
                PresenceBox.BoxBorderColor = System.Drawing.Color.FromArgb(0, 18, 96);
                PresenceBox.WriteForeColor = System.Drawing.Color.FromArgb(0, 18, 96);

                lv = new ToolTip();
                // The tooltip is the room number, plus " - " and the description when the
                // description is non-empty.
                String txtToolTip = Environment.NRoom;
                if (Environment.CustomDescription.Length > 0)
                    txtToolTip = txtToolTip + " - " + Environment.CustomDescription;
                lv.SetToolTip(PresenceBox, txtToolTip);


                LoadScenarios(Environment);
                LoadDoNotDisturbAndWindowAddresses(Environment);
                LoadHolderNFCRFIDAccessAddresses(Environment);

                // Database changes for this environment ID can reach this tile through the
                // dispatcher from here on.
                Globals.DataChangeDBDispatcher.Add(Environment.ID, this);
               
                PresenceBox.Name = Environment.ID.ToString();
                ParentControl.ControlContainer.Controls.Add(PresenceBox);

                // Must be set before the Refresh call below; otherwise CustomerRoom would receive
                // null.
                _environment = Environment;

                Refresh();

                ChangeByDB(Environment);

                // Runs pending window messages so the new tile can paint before the constructor
                // returns.
                Application.DoEvents();
            
            }


            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        #region Private Methods

        public override void Refresh()
        {

            try
            {

                // Stays null when no branch picks an icon, so the tile then shows no state icon.
                System.Drawing.Image img = null;

                lock (_presenceLock)
                {
                    // Cleared before the choice, so if an image load throws, the tile keeps no
                    // icon.
                    PresenceBox.ImageIconState = null;
                }

                // With a customer present, do-not-disturb selects its own icon and otherwise the
                // client icon is used. With no customer, the staff icon is used only for non-suite
                // rooms.
                if (CustomerRoom(_environment))
                {
                    if (IsActiveDoNotDisturb())
                    {
                        Globals.BigLogger.Log(1, "Refresh: do not disturb!");
                        img = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCP_DoNotDisturb.png"));
                    }
                    else
                    {
                        Globals.BigLogger.Log(1, "Refresh: presence ok!");
                        img = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCP_Client_in.png"));
                    }
                }
                else
                {
                    Globals.BigLogger.Log(1, "Refresh: no customer in room!");
                    if ((StaffRoom()) && (!isSuite))
                    {
                        img = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, @"Icons\CCP_Staff_In.png"));
                    }
                }

                // The second lock applies the chosen icon. A concurrent refresh can run between
                // the two locks, in which case the last writer decides the icon.
                lock (_presenceLock)
                {
                    PresenceBox.ImageIconState = img;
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
                
                // isClean, headerColor and imageTopRight are derived but not all applied by this
                // tile.
                ChangeByDB(Environment, out isPre, out isClean, out roomColor, out headerColor, out sBottom, out imageTopRight);
                
                if (isPre)
                {
                    System.Drawing.Image mImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(Application.StartupPath, "Icons\\Icona-precond-21x15.png"));
                    PresenceBox.ImageTopHeaderIconSX = mImage;
                }
                else
                    PresenceBox.ImageTopHeaderIconSX = null;

                PresenceBox.BoxColor = roomColor;
                PresenceBox.BottomHeaderText = sBottom;
                // The top-right icon is always cleared here, whatever the base overload derived.
                PresenceBox.ImageTopHeaderIconDX = null;
            }


            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
