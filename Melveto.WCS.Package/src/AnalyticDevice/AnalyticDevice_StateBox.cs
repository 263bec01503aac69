/*
 * Wraps a StateBox widget that shows and controls one device point, identified by an instance GUID
 * plus a state address and a command address. The constructor resolves both addresses into
 * interface-address objects and registers the device with the room-details dispatcher under the
 * key "<InstanceGuid>_<AddressState>"; Refresh then repaints the icon and state text under a lock.
 * For DALI dimmers and blind-shutter actuators, extra addresses are assigned through properties,
 * and assigning the brightness-state or height-state address also registers a percentage state
 * shown as "N%". A click is checked against user permissions, then either writes a value to the
 * command address or opens a dimmer, shutter, details or input dialog.
 */
using System;
using System.IO;

using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using MultiLang;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;

using Melveto.WCSComponents;
using DevExpress.XtraTreeList;


namespace Melveto.WCS.Package.AnalyticDevice
{
    //--------------------------------- AnalyticDevice_StateBox  ---------------------------------

    public class AnalyticDevice_StateBox : GenericAnalyticDevice_Details
    {
        /// <summary>
        /// Raw command address. The command object used for writes is resolved from it only in the
        /// constructor.
        /// </summary>
        private string addressCommand;
        private string addressState;
        private string instanceGuid;
        private BIGCustomInterfaceAddress command;
        private BIGCustomInterfaceAddress state;
        /// <summary>
        /// Percentage source shared by the brightness-state and height-state setters; whichever was
        /// assigned last wins. When it is set, Refresh shows its LastState with a "%" suffix
        /// instead of the plain state text.
        /// </summary>
        private BIGCustomInterfaceAddress percentualState;
        /// <summary>
        /// Created in the constructor. The IsDALIgateway, IsDimmer and IsBlindShutterActuator flags
        /// are stored on it, so those properties need it to exist.
        /// </summary>
        protected StateBox stateBox;
        private BIGImageDB imageOn;
        private BIGImageDB imageOff;
        private string clickAction;
        private BIGDeviceDB device;
        // Data State Value On
        private String valueOn = "1";
        private MelvetoWCS_DALIGatewayChannel daliGateway_Channel;
        private MelvetoWCS_BlindShutterActuatorOutput blindShutterActuator_Output;
        private BIGAddressDB daliGateway_RelativeDimming;
        private BIGAddressDB daliGateway_SetBrightnessValue;
        private BIGAddressDB daliGateway_SetBrightnessValueState;
        private BIGAddressDB daliGateway_OnOff;
        private BIGAddressDB daliGateway_OnOffState;
        private BIGAddressDB blindShutterActuator_UpDown;
        private BIGAddressDB blindShutterActuator_SlatAdjustStop;
        private BIGAddressDB blindShutterActuator_Stop;
        private BIGAddressDB blindShutterActuator_HeightState;
        private BIGAddressDB blindShutterActuator_Height;
        private BIGAddressDB blindShutterActuator_SlatState;
        private BIGAddressDB blindShutterActuator_Slat;
        /// <summary>
        /// Serializes Refresh so that concurrent repaints do not interleave their writes to
        /// stateBox.
        /// </summary>
        private Object _stateBoxLock = new Object();
        #region METHOD

        public string ValueOn
        {
            get { return valueOn; }
            set { this.valueOn = value; }
        }

        // management gateway dali/blind shutter
        public bool IsDALIgateway
        {
            // These flags are stored on the widget. StateBox_Click reads them to pick the
            // DALI/dimmer or shutter path, and Refresh reads the shutter flag.
            get { return this.stateBox.IsDALIGateway; }
            set { this.stateBox.IsDALIGateway = value; }
        }

        public bool IsDimmer
        {
            get { return this.stateBox.IsDimmer; }
            set { this.stateBox.IsDimmer = value; }
        }

        public bool IsBlindShutterActuator
        {
            get { return this.stateBox.IsBlindShutterActuator; }
            set { this.stateBox.IsBlindShutterActuator = value; }
        }

        /// <summary>
        /// The channel and output objects are only handed on to the popups in StateBox_Click.
        /// </summary>
        public MelvetoWCS_DALIGatewayChannel DALIGateway_Channel
        {
            get { return this.daliGateway_Channel; }
            set { this.daliGateway_Channel = value; }
        }

        public MelvetoWCS_BlindShutterActuatorOutput BlindShutterActuator_Output
        {
            get { return this.blindShutterActuator_Output; }
            set { this.blindShutterActuator_Output= value; }
        }


        public BIGAddressDB DALIGateway_RelativeDimming
        {
            get { return this.daliGateway_RelativeDimming; }
            set { this.daliGateway_RelativeDimming = value; }
        }

        public BIGAddressDB DALIGateway_SetBrightnessValue
        {
            get { return this.daliGateway_SetBrightnessValue; }
            set { this.daliGateway_SetBrightnessValue = value; }
        }

        public BIGAddressDB DALIGateway_SetBrightnessValueState
        {
            get { return this.daliGateway_SetBrightnessValueState; }
            set 
            { 
                this.daliGateway_SetBrightnessValueState = value;

                // The percentage state is resolved and registered only if IsDimmer is already true
                // when this is assigned, so IsDimmer must be set first. Registration uses the key
                // "<InstanceGUID>_<Address>" of the resolved address, the same key format used for
                // the main state.
                if (this.IsDimmer && this.daliGateway_SetBrightnessValueState != null)
                {
                    this.percentualState = Globals.BigQuery.Address2Address(this.daliGateway_SetBrightnessValueState.InstanceGUID,
                        this.daliGateway_SetBrightnessValueState.Address, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
                    // register the analyticDevice for dispatching
                    Globals.DataChangeEventsDispatcherRoomDetails.Add(this.percentualState.InstanceGUID + "_" + this.percentualState.Address, this);
                }
            }
        }

        public BIGAddressDB DALIGateway_OnOff
        {
            get { return this.daliGateway_OnOff; }
            set { this.daliGateway_OnOff = value; }
        }

        public BIGAddressDB DALIGateway_OnOffState
        {
            get { return this.daliGateway_OnOffState; }
            set { this.daliGateway_OnOffState = value; }
        }

        /// <summary>
        /// Shutter addresses are stored as given and only passed to the shutter popup. Of these,
        /// only HeightState has a side effect.
        /// </summary>
        public BIGAddressDB BlindShutterActuator_UpDown
        {
            get { return this.blindShutterActuator_UpDown; }
            set { this.blindShutterActuator_UpDown = value; }
        }
        public BIGAddressDB BlindShutterActuator_SlatAdjustStop
        {
            get { return this.blindShutterActuator_SlatAdjustStop; }
            set { this.blindShutterActuator_SlatAdjustStop = value; }
        }

        public BIGAddressDB BlindShutterActuator_Stop
        {
            get { return this.blindShutterActuator_Stop; }
            set { this.blindShutterActuator_Stop = value; }
        }

        public BIGAddressDB BlindShutterActuator_HeightState
        {
            get { return this.blindShutterActuator_HeightState; }
            set 
            { 
                this.blindShutterActuator_HeightState = value;

                // Unlike the brightness setter, this does not check the shutter flag. Any non-null
                // value resolves and registers a percentage state, replacing one set earlier.
                if (this.blindShutterActuator_HeightState != null)
                {
                    this.percentualState = Globals.BigQuery.Address2Address(this.blindShutterActuator_HeightState.InstanceGUID,
                        this.blindShutterActuator_HeightState.Address, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
                    // register the analyticDevice for dispatching
                    Globals.DataChangeEventsDispatcherRoomDetails.Add(this.percentualState.InstanceGUID + "_" + this.percentualState.Address, this);
                }
            }
        }

        public BIGAddressDB BlindShutterActuator_Height
        {
            get { return this.blindShutterActuator_Height; }
            set { this.blindShutterActuator_Height = value; }
        }

        public BIGAddressDB BlindShutterActuator_SlatState
        {
            get { return this.blindShutterActuator_SlatState; }
            set { this.blindShutterActuator_SlatState = value; }
        }

        public BIGAddressDB BlindShutterActuator_Slat
        {
            get { return this.blindShutterActuator_Slat; }
            set { this.blindShutterActuator_Slat = value; }
        }



        public string ClickAction { get { return this.clickAction; } }

        public BIGImageDB ImageOn { get { return this.imageOn; } }
        public BIGImageDB ImageOff { get { return this.imageOff; } }

        public Size Size { get { return this.stateBox.Size; } }

        public Point Location { get { return this.stateBox.Location; } }

        public string AddressState { get { return this.addressState; } }

        public string AddressCommand { get { return this.addressCommand; } }

        public string InstanceGuid { get { return this.instanceGuid; } }

        public string Intestazione { get { return this.stateBox.Header; } }

        /// <summary>
        /// The resolved state address. It is null when the GUID or the state address was empty at
        /// construction, or after Dispose.
        /// </summary>
        public BIGCustomInterfaceAddress DeviceState { get { return this.state; } }

        public StateBox StateBox
        {
            get { return this.stateBox; }
            set { this.stateBox = value; }
        }

        public BIGDeviceDB Device
        {
            get { return this.device; }
            set { this.device = value; }
        }
        #endregion



        /// <summary>
        /// Changes only the stored string. The command object, which StateBox_Click writes through,
        /// keeps the address resolved in the constructor.
        /// </summary>
        public void UpdateAddressCommand(string NewAddressCommand)
        {
            this.addressCommand = NewAddressCommand;
        }

        public void UpdateAddressState(string NewAddressState)
        {
            try
            {
                // Unregisters the old key first, built from the current InstanceGuid and the old
                // AddressState, so the dispatcher stops routing that address here. Then the new
                // address is resolved, registered under its new key and shown at once by Refresh.
                // An exception midway is logged and can leave the device unregistered.
                Globals.DataChangeEventsDispatcherRoomDetails.RemoveItem(this.InstanceGuid + "_" + this.AddressState, this);

                this.addressState = NewAddressState;
                this.state = Globals.BigQuery.Address2Address(this.InstanceGuid, this.AddressState, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
               
                // register the analyticDevice for dispatching
                Globals.DataChangeEventsDispatcherRoomDetails.Add(this.InstanceGuid + "_" + this.AddressState, this);

                this.Refresh();

            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "UpdateAddressState", ex.Message);
                if (Globals.DEBUG)
                    MessageBox.Show(ex.Message);
            }
        }
        

        #region CONSTRUCTOR

        public override void Dispose()
        {
            // Only the two resolved address objects are cleared here. Nothing is removed from the
            // parent control or from the dispatcher.
            this.command = null;
            this.state = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AnalyticDevice_StateBox"/> class.
        /// </summary>
        /// <param name="ParentControl">The parent control.</param>
        /// <param name="Location">The location.</param>
        /// <param name="Size">The size.</param>
        /// <param name="AddressCommand">The address command.</param>
        /// <param name="AddressState">The address state.</param>
        /// <param name="InstanceGuid">The instance unique identifier.</param>
        /// <param name="HeaderLabel">The header label.</param>
        /// <param name="DesignerActive">if set to <c>true</c> [designer active].</param>
        /// <param name="ImageOn">The image on.</param>
        /// <param name="ImageOff">The image off.</param>
        /// <param name="ClickAction">The click action.</param>
        /// <param name="HeaderVisible">if set to <c>true</c> [header visible].</param>
        /// <param name="StateVisible">if set to <c>true</c> [state visible].</param>
        /// <param name="DBID">The db identifier.</param>
        public AnalyticDevice_StateBox(ScrollableControl ParentControl, Point Location, Size Size, string AddressCommand, string AddressState,
            string InstanceGuid, string HeaderLabel, bool DesignerActive, 
            BIGImageDB ImageOn, BIGImageDB ImageOff, string ClickAction, bool HeaderVisible, bool StateVisible, int DBID)
        {
            try
            {
                this.addressCommand = AddressCommand;
                this.addressState = AddressState;
                this.instanceGuid = InstanceGuid;
                this.imageOn = ImageOn;
                this.imageOff = ImageOff;
                this.clickAction = ClickAction;
                // Kept for the Refresh after clicks and for building the control name below.
                this.mParentControl = ParentControl;

                // box widget
                this.stateBox = new StateBox();
                // The header background is read from the Icons folder under the startup path. A
                // missing file throws, and the constructor ends in the catch without adding the
                // box.
                this.stateBox.BackImageHeader = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\DE_Titlebar2.PNG"));
                
                this.stateBox.FontHeader = new Font("Calibri", 12, FontStyle.Bold);
                
                
                
                this.stateBox.ForeColor = Color.FromArgb(0, 18, 96);
                this.stateBox.BorderColorHeaderState = Color.FromArgb(0, 18, 96);
                this.stateBox.BorderColorIcon = Color.FromArgb(0, 18, 96);


                this.stateBox.Location = new Point(Location.X, Location.Y);
                this.stateBox.Size = new Size(Size.Width, Size.Height);
                this.stateBox.Click += new EventHandler(this.StateBox_Click);
                // The name combines header visibility, state address, GUID and the parent's
                // current control count. For example, true, "S1", "G" and 4 controls give
                // "TrueS1G4". The count differs between boxes added one after another on the same
                // address.
                this.stateBox.Name = HeaderVisible.ToString() + AddressState + InstanceGuid + mParentControl.Controls.Count.ToString();
                this.stateBox.Header = HeaderLabel;
                this.stateBox.HeaderVisible = HeaderVisible;
                this.stateBox.StateVisible = StateVisible;
                this.stateBox.DBID = DBID;

                // With an empty GUID neither address is resolved, so command and state stay null.
                // Refresh then shows "?" with a fallback icon, and a click that needs command ends
                // in the catch. Registration happens only when a state address is given.
                if (InstanceGuid.Length > 0)
                {
                    if (AddressCommand.Length > 0)
                        command = Globals.BigQuery.Address2Address(InstanceGuid, AddressCommand, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);

                    if (AddressState.Length > 0)
                    {
                        state = Globals.BigQuery.Address2Address(InstanceGuid, AddressState, Globals.BIGSrv3.CurrentUserLogged.UserCultureName);
                        // register the analyticDevice for dispatching
                        Globals.DataChangeEventsDispatcherRoomDetails.Add(this.InstanceGuid + "_" + this.AddressState, this);
                    }
                }

                // In designer mode the widget is built and configured but not added to the parent.
                if (!DesignerActive)
                    mParentControl.Controls.Add(this.StateBox);
            }
            catch (Exception e)
            {
                // Unlike the other handlers in these widgets, failures here are only logged, with
                // no debug message box.
                Globals.BigLogger.Log(99, this.GetType().Name, "AnalyticDevice_StateBox", e.Message);
            }
        }

        #endregion

        //----------------------------------------------------------------------------------------------------------------------------
        private void StateBox_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Every action needs the ControlDevices permission. Without it an access-denied
                // dialog is shown and nothing is written.
                if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ControlDevices))
                {
                    // Se propertà IsDALIGateway è true non considero le impostazioni del campo ClickAction  e apro la form della luce dimmer dali
                    if (stateBox.IsDALIGateway || stateBox.IsDimmer)
                    {
                        // Without a brightness address, the click writes "VALUE NOT" to the
                        // command address at low priority and opens no dialog. With one, the DALI
                        // popup is opened instead.
                        if (daliGateway_SetBrightnessValue == null)
                        {
                            long IDMessage;
                            // Passes the box's own GUID and state address along with the command.
                            // The returned IDMessage is not used afterwards.
                            Globals.BIGSrv3.Write(this.command.InstanceGUID, this.command.Address, "VALUE NOT", 0, out IDMessage,
                                this.instanceGuid, this.addressState, "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);

                        }
                        else
                        {
                            DALIGatewayPopup frm = new DALIGatewayPopup(this.stateBox.Header);

                            frm.Channel = this.daliGateway_Channel;

                            // The popup gets the resolved command and state objects from the
                            // constructor, not the DALIGateway_OnOff and DALIGateway_OnOffState
                            // addresses set through properties.
                            frm.OnOffCommand = this.command;
                            frm.OnOffState = this.state;
                            frm.SetBrightnessValue = this.daliGateway_SetBrightnessValue;
                            frm.SetBrightnessValueState = this.daliGateway_SetBrightnessValueState;

                            // Display the modal window as dialog
                            frm.ShowDialog();

                            // destroy the window after closing
                            frm.Close();
                            frm.Dispose();
                        }

                    }
                    else
                        if (this.stateBox.IsBlindShutterActuator)
                        {
                            // Checked only when neither the DALI flag nor the dimmer flag is set,
                            // so a box carrying both kinds of flag takes the DALI path.
                            BlindShutterActuatorPopup frm = new BlindShutterActuatorPopup(this.stateBox.Header);
                            frm.Device = device;
                            frm.Output = this.blindShutterActuator_Output;
                            frm.HeightStateAddress = this.blindShutterActuator_HeightState;
                            frm.HeightAddress = this.blindShutterActuator_Height;
                            frm.SlatAddress = this.blindShutterActuator_Slat;
                            frm.SlatAdjustStopAddress = this.blindShutterActuator_SlatAdjustStop;
                            frm.StopAddress = this.blindShutterActuator_Stop;
                            frm.SlatStateAddress = this.blindShutterActuator_SlatState;
                            frm.UpDownAddress = this.blindShutterActuator_UpDown;

                            // Display the modal window as dialog
                            frm.ShowDialog();

                            // destroy the window after closing
                            frm.Close();
                            frm.Dispose();
                        }

                        else if (this.clickAction != Globals.Method_NoActions && this.clickAction != Globals.Method_NoAction)
                        {
                            // Reached only when ClickAction is neither of the two no-action
                            // markers. The popup action opens the details form with the state and
                            // command addresses; any other value is treated as a command method to
                            // send.
                            if (this.clickAction == Globals.Method_Popup)
                            {
                                FuctionsDetails frm = new FuctionsDetails(this.stateBox.Header, this.AddressState, this.AddressCommand, this.InstanceGuid);

                                // Display the modal window as dialog
                                frm.ShowDialog();

                                // destroy the window after closing
                                frm.Close();
                                frm.Dispose();
                            }
                            else
                            {
                                // Recupero il metodo dal valore
                                BIGMethod method = command.GetMethodByValue(this.clickAction);

                                // Altrimenti lo recupero con il nome
                                if (method == null)
                                    for (int i = 0; i < this.command.MethodsCount; i++)
                                    {
                                        // The name lookup runs only when the value lookup found
                                        // nothing. The first method whose Name equals ClickAction
                                        // wins.
                                        if (this.command.Method(i).Name == this.clickAction)
                                        {
                                            method = this.command.Method(i);
                                            break;
                                        }
                                    }

                                // Se il metodo manca oppure richede di inserire il valore apro la inputBox
                                if (method == null || method.AskForValue)
                                {
                                    InputBox frm = new InputBox(ml.ml_string(600, "Nuovo Valore"), ml.ml_string(599, "Inserisci il nuovo valore"));

                                    // Display the modal window as dialog
                                    frm.ShowDialog();

                                    // Se premo il tastom ok
                                    if (frm.Confirmation)
                                    {
                                        long IDMessage;
                                        // Writes the typed text unchanged as the command value.
                                        // Cancelling the input box writes nothing.
                                        Globals.BIGSrv3.Write(this.command.InstanceGUID, this.command.Address, frm.Value, 0, out IDMessage,
                                            this.instanceGuid, this.addressState, "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                    }

                                    // destroy the window after closing
                                    frm.Close();
                                    frm.Dispose();
                                    frm = null;
                                }
                                else
                                {
                                    long IDMessage;
                                    // A method found without AskForValue writes its stored Value
                                    // directly, with no dialog.
                                    Globals.BIGSrv3.Write(this.command.InstanceGUID, this.command.Address, method.Value, 0, out IDMessage,
                                            this.instanceGuid, this.addressState, "", true, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                                }
                            }
                        }

                    // Repaints the parent after any permitted click, including clicks that only
                    // opened a dialog.
                    mParentControl.Refresh();
                }
                else
                {
                    CheckInOut frm = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
                    frm.ShowDialog();
                    frm.Close();
                    frm.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Errors, including a null command on the write paths, are logged under the name
                // mStateBox_Click.
                Globals.BigLogger.Log(99, this.GetType().Name, "mStateBox_Click", ex.Message);
            }
        }

        /// <summary>
        /// Puts newAlpha into the top byte above a 24-bit colour: rgb 0x001260 with newAlpha 0xFF
        /// gives 0xFF001260. The sum assumes the top byte of rgb is zero; otherwise the two bytes
        /// add together and can carry.
        /// </summary>
        private uint returnARGB(uint rgb, uint newAlpha)
        {
            return (newAlpha << 24) + rgb;
        }


        public override void Refresh()
        {
            try
            {
                // Runs under _stateBoxLock. The text starts as "?" and stays that way on every
                // path that finds no value.
                lock (this._stateBoxLock)
                {
                    this.stateBox.State = "?";

                    // Without a resolved state, or in the multi-state branch when LastValue is
                    // empty, the icon falls back to the off image and then to the on image, and
                    // the text stays "?".
                    if (this.state != null)
                    {
                        // Single-state points other than shutters always show the on image. Their
                        // text prefers the percentage, then LastState when LastValue is non-empty.
                        if (this.state.StatesCount == 1 && !this.IsBlindShutterActuator)
                        {
                            if (imageOn?.Image != null)
                                    this.stateBox.Icon = this.imageOn.Image;

                                if (this.percentualState != null)
                                {
                                    this.stateBox.State = this.percentualState.LastState + "%";
                                }
                                else if (this.state.LastValue != "")
                                {
                                    this.stateBox.State = this.state.LastState;
                                }
                        }
                        else
                            // Aggiorno l'icona
                            if (this.state.LastValue != "")
                            {
                                // Exact string match with ValueOn: with the default "1", LastValue
                                // "1" shows the on image and "0" shows the off image. A missing
                                // image keeps the previous icon.
                                if (this.state.LastValue == this.valueOn)
                                {
                                    if (imageOn?.Image != null)
                                        this.stateBox.Icon = this.imageOn.Image;
                                }
                                else
                                {
                                    if (imageOff?.Image != null)
                                        this.stateBox.Icon = this.imageOff.Image;
                                }

                                // A registered percentage state takes priority over the textual
                                // state; for example, LastState "40" shows "40%".
                                if (this.percentualState != null)
                                {
                                    this.stateBox.State = this.percentualState.LastState + "%";
                                }
                                else
                                {
                                    this.stateBox.State = this.state.LastState;
                                }
                            }
                            else if (imageOff != null)
                                    this.stateBox.Icon = imageOff.Image;
                            else if (imageOn != null) this.stateBox.Icon = imageOn.Image;
                    }
                    // Error
                    else 
                    if (imageOff != null)
                            this.stateBox.Icon = imageOff.Image;
                        else if (imageOn != null) this.stateBox.Icon = imageOn.Image;
                }
            }
            catch (Exception ex)
            {
                // The null-conditional call means a logger that is not set does not throw from
                // inside the catch.
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
