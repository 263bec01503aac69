/*
 * A WinForms dialog that commands blind and shutter actuators: two track bars set height and slat
 * position, and buttons send up, down, stop and slat step commands. In single-channel mode the
 * address properties resolve each address into a field and show the matching control. Load then
 * lays out the visible controls and registers live status callbacks, and each handler writes one
 * value straight to the device through BIGSrv3. In group mode the master-function constructor
 * fills one address list per command, and each handler instead queues one operation per listed
 * address under a shared message id, then sends a single Refresh. Incoming status values reach the
 * label and bar through SetTrackBarHeightValue or SetTrackBarSlatValue, which move to the UI
 * thread and update under _popupLock.
 */
namespace Melveto.WCS.Package
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;


    using DevExpress.XtraBars.Ribbon;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid.Views.Base;

    using BIG.Database.Classes;
    using BIG.Static;
    using BIG.Static.Enum;

    using BIGServer3;

    using WCSComponents;

    /// <summary>
    /// Descrizione di riepilogo per BlindShutterActuatorPopup.
    /// </summary>
    public class BlindShutterActuatorPopup : RibbonForm
    {
        /// <summary>
        /// Dialog for one blind or shutter channel, or for a group of channels through the
        /// master-function constructor. These delegates let value updates be re-posted to the UI
        /// thread.
        /// </summary>
        private delegate void SetTrackBarHeightValueDelegate(int Value);
        /// <summary>
        /// Slat counterpart of the height delegate. SetTrackBarSlatValue wraps itself in it when it
        /// is called from a thread other than the UI thread.
        /// </summary>
        private delegate void SetTrackBarSlatValueDelegate(int Value);
        /// <summary>
        /// Write-only property that stores the given output channel in _output.
        /// </summary>
        public MelvetoWCS_BlindShutterActuatorOutput Output
        {
            set
            {
                _output = value;
            }
        }
        public BIGAddressDB HeightStateAddress
        {
            set
            {
                // A null address is ignored and leaves the previous address and the control's
                // visibility unchanged.
                if (value != null)
                {
                    // Address2Address turns the database address into the interface address object
                    // whose LastValue RefreshStatusHeight reads. The user's default language is
                    // passed along. When the lookup returns null the label is hidden, and
                    // RefreshStatusHeight and Load then skip it.
                    heightState = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    this.lblHeight.Visible = heightState != null;
                }
            }
        }
        /// <summary>
        /// Both the up and the down button depend on this single address. They differ only in the
        /// value they write to it, "0" or "1".
        /// </summary>
        public BIGAddressDB UpDownAddress
        {
            set
            {
                if (value != null)
                {
                    upDown = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    this.btnUp.Visible = upDown != null;
                    this.btnDown.Visible = upDown != null;
                }
            }
        }
        public BIGAddressDB SlatAdjustStopAddress
        {
            set
            {
                if (value != null)
                {
                    // The slat buttons follow this address alone, while the stop button also takes
                    // the plain stop address into account.
                    slatAdjustStop = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    // Stop is visible if either stop or slat adjust/stop is known, so the result
                    // does not depend on which of the two setters runs last.
                    this.btnStop.Visible = (slatAdjustStop != null || stop != null);
                    this.btnSlatDown.Visible = slatAdjustStop != null;
                    this.btnSlatUp.Visible = slatAdjustStop != null;
                }
            }
        }
        public BIGAddressDB StopAddress
        {
            set
            {
                if (value != null)
                {
                    // Fallback for btnStop, which uses it only when no slat adjust/stop address
                    // was resolved.
                    stop = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    // Same rule as in SlatAdjustStopAddress, so the order of the two setters does
                    // not matter.
                    this.btnStop.Visible = (stop != null || slatAdjustStop != null);
                }
            }
        }
        public BIGAddressDB HeightAddress
        {
            set
            {
                if (value != null)
                {
                    // Only the bar follows this address. The state label is driven separately by
                    // HeightStateAddress, so a channel can show a bar with no live reading, or a
                    // reading with no bar.
                    height = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    this.trackBarHeight.Visible = height != null;
                }
            }
        }
        public BIGAddressDB SlatStateAddress
        {
            set
            {
                if (value != null)
                {
                    // Resolved here, but followed live only once Load registers it with the
                    // dispatcher, and only in single-channel mode.
                    slatState = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    this.lblSlat.Visible = slatState != null;
                }
            }
        }
        public BIGAddressDB SlatAddress
        {
            set
            {
                if (value != null)
                {
                    // The slat bar sends its value to this address on mouse release. When a slat
                    // state address is also known, that address travels with the write.
                    slat = Globals.BigQuery.Address2Address(value.InstanceGUID, value.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    this.trackBarSlat.Visible = slat != null;
                }
            }
        }
        /// <summary>
        /// Read by Load to decide whether to show the slat buttons. The slat button handlers also
        /// read it to choose the value pair used for ByMe actuators.
        /// </summary>
        public BIGDeviceDB Device
        {
            get { return _device; }
            set { _device = value; }
        }
        /// <summary>
        /// Shared by SetTrackBarHeightValue and SetTrackBarSlatValue, so their label and bar
        /// updates never run at the same time.
        /// </summary>
        private object _popupLock = new object();
        /// <summary>
        /// Single-channel use: the addresses and Device are assigned through the properties after
        /// construction.
        /// </summary>
        public BlindShutterActuatorPopup(string HeaderText)
        {
            try
            {
                // InitializeComponent has to run first, because the lines that follow and every
                // property setter touch the designer controls.
                InitializeComponent();
                // The icons depend on the licence type, the hotel licence and the client flag read
                // from Globals.
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

                this.Text = HeaderText;

                // LanguageChanged is static, so after this line the event holds a reference to the
                // form until the Disposed handler removes it.
                MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
                // Registering the Disposed handler here pairs the LanguageChanged subscription
                // above with its removal.
                this.Disposed += new System.EventHandler(this.BlindShutterActuatorPopup_Disposed);

            }
            catch (System.Exception ee)
            {
                // Failures are only logged, so the form can be left partly initialized.
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "BlindShutterActuatorPopup", ee.Message);
            }

        }
        /// <summary>
        /// Only registers the non-null addresses with the user's addresses, keyed as InstanceGUID +
        /// "_" + Address, the same key format Load uses with the dispatcher. The controls still
        /// need the addresses assigned through the properties.
        /// </summary>
        public BlindShutterActuatorPopup(string HeaderText
                                        , BIGAddressDB AHeightState
                                        , BIGAddressDB AUpDown
                                        , BIGAddressDB ASlatAdjustStop
                                        , BIGAddressDB AHeight
                                        , BIGAddressDB ASlatState
                                        , BIGAddressDB ASlat
                                        )
        {
            _popupLock = new object();
            try
            {
                InitializeComponent();
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

                this.Text = HeaderText;

                MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
                this.Disposed += new System.EventHandler(this.BlindShutterActuatorPopup_Disposed);

                // Each key has the form InstanceGUID_Address. An argument that is null is left
                // out, so the list can end up empty.
                List<String> addressesList = new List<String>();
                if (AHeightState != null)
                {
                    addressesList.Add(AHeightState.InstanceGUID + "_" + AHeightState.Address);
                }
                if (AUpDown != null)
                {
                    addressesList.Add(AUpDown.InstanceGUID + "_" + AUpDown.Address);
                }
                if (ASlatAdjustStop != null)
                {
                    addressesList.Add(ASlatAdjustStop.InstanceGUID + "_" + ASlatAdjustStop.Address);
                }
                if (AHeight != null)
                {
                    addressesList.Add(AHeight.InstanceGUID + "_" + AHeight.Address);
                }
                if (ASlatState != null)
                {
                    addressesList.Add(ASlatState.InstanceGUID + "_" + ASlatState.Address);
                }
                if (ASlat != null)
                {
                    addressesList.Add(ASlat.InstanceGUID + "_" + ASlat.Address);
                }
                // The list is handed over in one call, after all six checks.
                Globals.BigQuery.AddAddressesToUserAddresses(addressesList, Globals.CurrentUserLogged.DefaultLanguage, true);

            }
            catch (System.Exception ee)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "BlindShutterActuatorPopup", ee.Message);
            }
        }
        /// <summary>
        /// Group use: gathers the up/down, slat adjust/stop, stop, height and slat addresses of
        /// every channel the master function names. The ref argument is only read.
        /// </summary>
        public BlindShutterActuatorPopup(ref BIGMasterFunctionDB BIGMasterFunctionDB)
        {
            _popupLock = new object();
            try
            {
                InitializeComponent();
                ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

                // The master function's name becomes the window caption.
                this.Text = BIGMasterFunctionDB.Name;

                // Kept so that every queued operation can be tagged with this master function.
                this.idMasterFunction = BIGMasterFunctionDB.ID;

                // All five lists are created here even when they stay empty. Their being non-null
                // is what moves Load and every handler into group mode.
                this.masterUpDown = new List<string>();
                this.masterSlatAdjustStop = new List<string>();
                this.masterStop = new List<string>();
                this.masterHeight = new List<string>();
                this.masterSlat = new List<string>();

                List<BIGMasterFunctionObjectDB> objects = new List<BIGMasterFunctionObjectDB>();
                // GetMasterFunctionObjectsByIDMasterFunction fills objects through the out
                // argument, which replaces the list created on the previous line.
                Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(BIGMasterFunctionDB.ID, out objects);

                // Stays true until some object has at least one channel bit set.
                bool nullUpDown = true;
                this.ClosedOnConstructor = false;

                BIGAddressDB upDownAddressDB = null;
                BIGAddressDB slatAdjustStopAddressDB = null;
                BIGAddressDB stopAddressDB;
                BIGAddressDB heightAddressDB = null;
                BIGAddressDB slatAddressDB = null;

                // Each set bit j of an object's BlindShutterActuatorOutput selects channel j of
                // that object's device. For example, a value with bits 0 and 2 set collects the
                // addresses of channels 0 and 2. Every list keeps an address once, compared by
                // Address only, so a channel named by several objects is queued a single time.
                for (int i = 0; i < objects.Count; i++)
                {

                    // One bit per channel index j. The index is later cast to
                    // MelvetoWCS_BlindShutterActuatorOutput to ask the device for that channel's
                    // addresses.
                    BitArray operations = Conversion.ValueToBitArray(objects[i].BlindShutterActuatorOutput);

                    for (int j = 0; j < operations.Count; j++)
                        if (operations[j])
                        {
                            // The function counts as usable as soon as any channel bit is set,
                            // even if none of the address lookups below succeeds.
                            nullUpDown = false;
                            // When a lookup returns false, its list stays unchanged for this
                            // channel and the other four lookups still run. A channel can
                            // therefore add to some lists and not to others.
                            if (Globals.BigQuery.GetBlindShutterActuatorChannelMoveUpDownAddress(objects[i].IDDevice, (MelvetoWCS_BlindShutterActuatorOutput)j, out upDownAddressDB))
                            {
                                if (!this.masterUpDown.Contains(upDownAddressDB.Address))
                                {
                                    this.masterUpDown.Add(upDownAddressDB.Address);
                                }
                            }

                            if (Globals.BigQuery.GetBlindShutterActuatorChannelSlatAdjustStopAddress(objects[i].IDDevice, (MelvetoWCS_BlindShutterActuatorOutput)j, out slatAdjustStopAddressDB))
                            {
                                if (!this.masterSlatAdjustStop.Contains(slatAdjustStopAddressDB.Address))
                                {
                                    this.masterSlatAdjustStop.Add(slatAdjustStopAddressDB.Address);
                                }
                            }

                            // Unlike the other four lookups, the stop address comes from Globals
                            // directly rather than from Globals.BigQuery.
                            if (Globals.GetBlindShutterActuatorChannelStopAddress(objects[i].IDDevice, (MelvetoWCS_BlindShutterActuatorOutput)j, out stopAddressDB))
                            {
                                if (!this.masterStop.Contains(stopAddressDB.Address))
                                {
                                    this.masterStop.Add(stopAddressDB.Address);
                                }
                            }

                            // Height addresses are collected for trackBarHeight_MouseUp, which
                            // queues the bar value on each of them.
                            if (Globals.BigQuery.GetBlindShutterActuatorChannelMoveToPositionHeightAddress(objects[i].IDDevice, (MelvetoWCS_BlindShutterActuatorOutput)j, out heightAddressDB))
                            {
                                if (!this.masterHeight.Contains(heightAddressDB.Address))
                                {
                                    this.masterHeight.Add(heightAddressDB.Address);
                                }
                            }

                            // Slat addresses are collected for trackBarSlat_MouseUp in the same
                            // way.
                            if (Globals.BigQuery.GetBlindShutterActuatorChannelMoveSlatsAddress(objects[i].IDDevice, (MelvetoWCS_BlindShutterActuatorOutput)j, out slatAddressDB))
                            {
                                if (!this.masterSlat.Contains(slatAddressDB.Address))
                                {
                                    this.masterSlat.Add(slatAddressDB.Address);
                                }
                            }
                        }
                }

                objects.Clear();
                objects = null;

                // When no object has any channel bit set, the form closes here.
                // ClosedOnConstructor then tells the caller not to show it.
                if (nullUpDown)
                {
                    // Close runs before the caller has shown the form, and ClosedOnConstructor is
                    // set right after it.
                    this.Close();
                    this.ClosedOnConstructor = true;
                }

                // These two subscriptions come after the lookups, so an exception thrown earlier
                // in the constructor skips both of them.
                MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
                this.Disposed += new System.EventHandler(this.BlindShutterActuatorPopup_Disposed);

            }
            catch (System.Exception ee)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "BlindShutterActuatorPopup", ee.Message);
            }
        }

        /// <summary>
        /// This also runs when the user presses Esc, because InitializeComponent makes btnEsc the
        /// form's CancelButton and gives it DialogResult.Cancel.
        /// </summary>
        private void btnEsc_Click(object sender, EventArgs e)
        {
            // The dispatcher holds the refresh callbacks registered in Load. Clearing it keeps
            // them from reaching this form after it closes.
            if (Globals.DataChangeFunctionsDetailsEventsDispatcher != null) Globals.DataChangeFunctionsDetailsEventsDispatcher.Clear();
            // Close comes after the dispatcher is cleared, so no refresh callback is still
            // registered while the form shuts down.
            this.Close();
        }
        /// <summary>
        /// Runs when the form is first shown, after the constructor and any property setters. Each
        /// visibility check accepts either a single-channel address field or a non-empty group
        /// list.
        /// </summary>
        private void BlindShutterActuatorPopup_Load(object sender, System.EventArgs e)
        {
            // Controls are laid out left to right, and locationX is the next free x position.
            // Example: a 50 wide label, a 40 wide height bar and 45 wide buttons reach 135. The 20
            // gap brings it to 155. A slat label of 50, a slat bar of 40 and slat buttons of 45
            // reach 290, and the final 10 makes the form 300 wide.
            int locationX = 0;
            // Live status is followed only in single-channel mode, since a group has no single
            // position to show. The callback is registered before the first refresh, so a value
            // read after the request still reaches this form.
            if (heightState != null && this.masterUpDown == null)
            {

                refreshStatusHeight = new RefreshDelegate(this.RefreshStatusHeight);
                // Registered under this key, so a change reported for it can run
                // RefreshStatusHeight again and update the label and bar.
                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(heightState.InstanceGUID + "_" + heightState.Address, refreshStatusHeight);
                // The first refresh either shows the stored LastValue at once or starts a device
                // read.
                RefreshStatusHeight();
                this.lblHeight.Visible = true;
                // The label keeps its designer position. Only the controls after it are moved,
                // starting from its width.
                locationX += this.lblHeight.Width;
            }
            // In group mode the bar appears as soon as one channel has a height address.
            if ((height != null) || (this.masterHeight != null && this.masterHeight.Count > 0))
            {
                this.trackBarHeight.Visible = true;
                // Placing the bar at locationX puts it right after the height label, or at 0 when
                // the label is not tracked.
                this.trackBarHeight.Left = locationX;
                locationX += this.trackBarHeight.Width;
            }
            // In group mode, a single channel with an up/down address is enough to show both
            // buttons.
            if (upDown != null || (this.masterUpDown != null && this.masterUpDown.Count > 0))
            {
                this.btnUp.Visible = upDown != null || (this.masterUpDown != null && this.masterUpDown.Count > 0);
                this.btnDown.Visible = upDown != null || (this.masterUpDown != null && this.masterUpDown.Count > 0);
                // Up, down and stop share one column. Their vertical positions come from the
                // designer resources.
                this.btnUp.Left = locationX;
                this.btnDown.Left = locationX;
                // Stop appears only together with up/down, and only when a stop or slat
                // adjust/stop address exists.
                if (slatAdjustStop != null || (this.masterSlatAdjustStop != null && this.masterSlatAdjustStop.Count > 0)
                    || stop != null || (this.masterStop != null && this.masterStop.Count > 0))
                {
                    this.btnStop.Visible = true;
                    this.btnStop.Left = locationX;
                }
                // All three buttons share the same Left, so the column advances only by btnDown's
                // width.
                locationX += this.btnDown.Width;
            }

            // Fixed gap between the height controls and the slat controls.
            locationX += 20;
            
            // The same single-channel-only tracking as for the height state, placed after the 20
            // gap.
            if (slatState != null && this.masterUpDown == null)
            {
                refreshStatusSlat = new RefreshDelegate(this.RefreshStatusSlat);
                // The key format matches the height registration. A change for this key runs
                // RefreshStatusSlat.
                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add(slatState.InstanceGUID + "_" + slatState.Address, refreshStatusSlat);
                RefreshStatusSlat();
                this.lblSlat.Visible = true;
                // Unlike lblHeight, this label is moved, because it follows the gap and not the
                // left edge.
                this.lblSlat.Left = locationX;
                locationX += this.lblSlat.Width;
            }
            // In group mode the bar appears when any channel has a slat address.
            if ((slat != null) || (this.masterSlat != null && this.masterSlat.Count > 0))
            {
                this.trackBarSlat.Visible = true;
                this.trackBarSlat.Left = locationX;
                locationX += this.trackBarSlat.Width;
            }
            // The slat buttons depend on the slat adjust/stop address alone, not on the slat bar
            // address.
            if (slatAdjustStop != null || (this.masterSlatAdjustStop != null && this.masterSlatAdjustStop.Count > 0))
            {
                // Slat buttons stay hidden for a ByMe actuator whose device has UseSlat off.
                // Device must be assigned before Load whenever a slat adjust/stop address is
                // known, because _device is read here.
                if (_device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator && !_device.UseSlat)
                {
                    this.btnSlatUp.Visible = false;
                    this.btnSlatDown.Visible = false;
                }
                else
                {
                    this.btnSlatDown.Visible = true;
                    this.btnSlatUp.Visible = true;
                    this.btnSlatDown.Left = locationX;
                    this.btnSlatUp.Left = locationX;
                    // locationX advances only when the buttons are shown, so hidden slat buttons
                    // add no width.
                    locationX += this.btnSlatUp.Width;
                }
            }

            // Right margin after the last control.
            locationX += 10;
            // The width is set only here, so the visible controls decide the final size. Hidden
            // controls add nothing except the fixed 20 gap and the 10 margin.
            this.Width = locationX;
            // Refresh repaints the form after the controls have moved and the width has changed.
            this.Refresh();
        }
        /// <summary>
        /// Called from RefreshStatusHeight with the parsed LastValue. It is also the target that
        /// Invoke calls again on the UI thread.
        /// </summary>
        private void SetTrackBarHeightValue(int Value)
        {
            try
            {
                if (this != null)
                {
                    // Status callbacks can arrive off the UI thread. Invoke re-runs this method on
                    // the UI thread and waits for it.
                    if (this.InvokeRequired)
                    {
                        SetTrackBarHeightValueDelegate d = new SetTrackBarHeightValueDelegate(SetTrackBarHeightValue);
                        // Invoke blocks the calling thread until the UI thread has run the nested
                        // call. That nested call sees InvokeRequired as false and takes the else
                        // branch.
                        this.Invoke(d, new object[] { Value });
                    }
                    else
                    {
                        // The lock keeps this update from running at the same time as
                        // SetTrackBarSlatValue, which takes the same lock.
                        lock (_popupLock)
                        {
                            Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE, "UpdateInterfaceLock: SHUTTER SetTrackBarHeightValue");
                            // Example: a Value of 35 shows "35 %" and, being within 0 to 100, also
                            // moves the bar to 35.
                            lblHeight.Text = Value.ToString() + " %";
                            // The label shows any value, but the bar moves only within its range,
                            // whose Maximum is 100. A value of 120 shows "120 %" and leaves the
                            // bar where it was.
                            if (Value <= trackBarHeight.Properties.Maximum && Value >= trackBarHeight.Properties.Minimum)
                                trackBarHeight.EditValue = Value;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                // Any exception, including one thrown by Invoke, is logged and swallowed, so the
                // status callback does not fail.
                Globals.BigLogger?.LogException(ee);
            }
        }
        private void RefreshStatusHeight()
        {
            try
            {
                // With no height state address there is nothing to show or read, and the method
                // does nothing.
                if (heightState != null)
                {
                    // Kcode receives the request code from Read and is not used afterwards.
                    long Kcode;
                    // A stored value is shown at once. A non-numeric one makes Convert.ToInt32
                    // throw, and that is only logged. An empty value instead requests a
                    // low-priority read from the device, and nothing is shown yet.
                    if( heightState.LastValue != "")
                    {
                        // Example: a LastValue of "42" becomes 42 and is passed on, and the label
                        // shows "42 %".
                        int value = Convert.ToInt32(heightState.LastValue);
                        SetTrackBarHeightValue(value);
                    }
                    else
                        Globals.BIGSrv3.Read(	heightState.InstanceGUID, 
                        heightState.Address, 
                        0, 
                        BIGServer3.ReadFrom.rfDevice, out Kcode, 
                        BIGServer3.Priority.prLow);
                }
            }
            catch (Exception ee)
            {
                Globals.BigLogger?.LogException(ee);
            }
        }
        /// <summary>
        /// Same flow as SetTrackBarHeightValue, but for the slat label and bar.
        /// </summary>
        private void SetTrackBarSlatValue(int Value)
        {
            try
            {
                if (this != null)
                {
                    if (this.InvokeRequired)
                    {
                        SetTrackBarSlatValueDelegate d = new SetTrackBarSlatValueDelegate(SetTrackBarSlatValue);
                        // Blocks until the UI thread has applied the value, like the height
                        // variant.
                        this.Invoke(d, new object[] { Value });
                    }
                    else
                    {
                        // This is the same lock the height update takes.
                        lock (_popupLock)
                        {
                            Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_VERBOSE, "UpdateInterfaceLock: SHUTTER SetTrackBarSlatValue");
                            lblSlat.Text = Value.ToString() + " %";
                            // The bar's Maximum is 100 as set in InitializeComponent, and Minimum
                            // is left at the control's default. A value outside that range only
                            // updates the label text.
                            if (Value <= trackBarSlat.Properties.Maximum && Value >= trackBarSlat.Properties.Minimum)
                                trackBarSlat.EditValue = Value;
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                Globals.BigLogger?.LogException(ee);
            }
        }
        private void RefreshStatusSlat()
        {
            try
            {
                // With no slat state address the method does nothing.
                if (slatState != null)
                {
                    long Kcode;
                    // Same rule as for height: a stored value is shown, and an empty one triggers
                    // a device read.
                    if (slatState.LastValue != "")
                    {
                        // A non-numeric LastValue makes Convert.ToInt32 throw. The catch below
                        // logs it, and the slat display stays unchanged.
                        int value = Convert.ToInt32(slatState.LastValue);
                        SetTrackBarSlatValue(value);
                    }
                    else
                        Globals.BIGSrv3.Read(	slatState.InstanceGUID,
                        slatState.Address,
                        0,
                        BIGServer3.ReadFrom.rfDevice, out Kcode,
                        BIGServer3.Priority.prLow);
                }
            }
            catch (Exception ee)
            {
                Globals.BigLogger.Log(global::BIG.Shared.Classes.Logger.LOG_ERROR, this.GetType().Name, "RefreshStatusHeight", ee.Message);
            }
        }

        /// <summary>
        /// Called on every LanguageChanged event. It is empty here and virtual, so a derived form
        /// can refresh its texts.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
        }
        public void BlindShutterActuatorPopup_Disposed(object sender, EventArgs e)
        {
            // LanguageChanged is static. Removing the handler keeps the event from holding on to
            // this form after disposal.
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>
        /// The command is sent only when the mouse is released, so a drag issues one command with
        /// the final value. Keyboard changes to the bar send nothing.
        /// </summary>
        private void trackBarHeight_MouseUp(object sender, MouseEventArgs e)
        {
            // Nothing is sent while the bar has no EditValue.
            if (this.trackBarHeight.EditValue != null)
            {
                // masterHeight is null only outside the master-function constructor, so this
                // branch is single-channel mode.
                if (this.masterHeight == null)
                {
                    // If the height address was never resolved, releasing the mouse sends nothing.
                    if (height != null)
                    {
                        long Kcode;
                        // When a height state address is known, it is passed along with the write.
                        // Otherwise those arguments stay empty.
                        if (heightState != null)
                        {
                            // The bar value goes out as text. For example, a bar at 60 writes "60"
                            // at low priority.
                            Globals.BIGSrv3.Write(
                            height.InstanceGUID,
                            height.Address,
                            this.trackBarHeight.EditValue.ToString(),
                            0,
                            out Kcode,
                            heightState.InstanceGUID.ToString(),
                            heightState.Address,
                            "",
                            true,
                            BIGServer3.Priority.prLow,	// priorita'
                            BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                            );
                        }
                        else
                        {
                            Globals.BIGSrv3.Write(
                            height.InstanceGUID,
                            height.Address,
                            this.trackBarHeight.EditValue.ToString(),
                            0,
                            out Kcode,
                            "",
                            "",
                            "",
                            true,
                            BIGServer3.Priority.prLow,	// priorita'
                            BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                            );
                        }
                    }
                }
                else
                {
                    // One message id is shared by every entry queued for this click, tying them to
                    // one command. idMasterFunction tags them with the master function.
                    Guid gIdMessage = Guid.NewGuid();
                    // Each entry carries only the channel's Address string. The instance for every
                    // entry is the current gateway's GUID, not the channel's own instance.
                    for (int i = 0; i < this.masterHeight.Count; i++)
                    {
                        // Each channel is queued as a write of the same bar value, with the
                        // current user's name and low priority.
                        Globals.BigQuery.AddFailedBusOperation(
                            this.masterHeight[i]
                            , Globals.CurrentFalconGatewayInstanceGuid
                            , this.trackBarHeight.EditValue.ToString()
                            , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                            , Globals.CurrentUserLogged.Username
                            , FailedBusOperation_Kind.Unknown
                            , FailedBusOperation_Priority.Low
                            , idMasterFunction
                            , gIdMessage.ToString()
                            );

                    }
                    // KCode receives the request code of the Refresh and is not read afterwards.
                    long KCode;
                    // The server is notified once, after all channels are queued, not once per
                    // channel.
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
        }

        /// <summary>
        /// Up: "0" is written directly in single-channel mode, or queued for every up/down address
        /// of the group.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            if (this.masterUpDown == null)
            {
                // With no resolved up/down address, the click does nothing.
                if (upDown != null)
                {
                    long Kcode;
                    // On the up/down address "0" moves up; btnDown writes "1" for down. The group
                    // branch queues the same values.
                    Globals.BIGSrv3.Write(
                        upDown.InstanceGUID,
                        upDown.Address,
                        "0",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                }
            }
            else
            {
                // A new message id is created for each click, so two clicks form two separate
                // commands.
                Guid gIdMessage = Guid.NewGuid();
                // An empty list queues nothing, but the Refresh below is still sent.
                for (int i = 0; i < this.masterUpDown.Count; i++)
                {
                    Globals.BigQuery.AddFailedBusOperation(
                        this.masterUpDown[i]
                        , Globals.CurrentFalconGatewayInstanceGuid
                        , "0"
                        , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                        , Globals.CurrentUserLogged.Username
                        , FailedBusOperation_Kind.Unknown
                        , FailedBusOperation_Priority.Low
                        , idMasterFunction
                        , gIdMessage.ToString()
                        );

                }
                long KCode;
                // This is sent once, after the loop, with the same reserved key as the other group
                // handlers.
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
            }
        }

        /// <summary>
        /// Every branch writes or queues "0". What changes between branches is which address
        /// receives it.
        /// </summary>
        private void btnStop_Click(object sender, EventArgs e)
        {
            // In single-channel mode, stop prefers the slat adjust/stop address and falls back to
            // the stop address only when that one is missing.
            if (this.masterSlatAdjustStop == null && this.masterStop == null)
            {
                // When both single-channel addresses are null, the click does nothing.
                if (slatAdjustStop != null)
                {
                    long Kcode;
                    Globals.BIGSrv3.Write(
                        slatAdjustStop.InstanceGUID,
                        slatAdjustStop.Address,
                        "0",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                }
                else if (stop != null)
                {
                    long Kcode;
                    Globals.BIGSrv3.Write(
                        stop.InstanceGUID,
                        stop.Address,
                        "0",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                }
            }
            else
            {
                // A single message id covers all the stop entries queued for this click.
                Guid gIdMessage = Guid.NewGuid();
                // In group mode the stop addresses take precedence. The slat adjust/stop list is
                // used only when no stop address was found for any channel.
                if (this.masterStop == null || this.masterStop.Count == 0)
                {
                    // Example: two channels with slat adjust/stop addresses A and B and no stop
                    // address queue "0" on A and on B.
                    for (int i = 0; i < this.masterSlatAdjustStop.Count; i++)
                    {
                        Globals.BigQuery.AddFailedBusOperation(
                                                                    this.masterSlatAdjustStop[i]
                                                                    , Globals.CurrentFalconGatewayInstanceGuid
                                                                    , "0"
                                                                    , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                                                                    , Globals.CurrentUserLogged.Username
                                                                    , FailedBusOperation_Kind.Unknown
                                                                    , FailedBusOperation_Priority.Low
                                                                    , idMasterFunction
                                                                    , gIdMessage.ToString()
                                                                    );
                    }
                }
                else
                {
                    // When at least one stop address exists, only the stop list is used, and
                    // channels that have only a slat adjust/stop address get no entry.
                    for (int i = 0; i < this.masterStop.Count; i++)
                    {
                        Globals.BigQuery.AddFailedBusOperation(
                                                                    this.masterStop[i]
                                                                    , Globals.CurrentFalconGatewayInstanceGuid
                                                                    , "0"
                                                                    , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                                                                    , Globals.CurrentUserLogged.Username
                                                                    , FailedBusOperation_Kind.Unknown
                                                                    , FailedBusOperation_Priority.Low
                                                                    , idMasterFunction
                                                                    , gIdMessage.ToString()
                                                                    );
                    }
                }
                long KCode;
                // This is sent once, after whichever list was queued.
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click, writing or queueing "1" instead of "0" on the same up/down
        /// addresses.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            if (this.masterUpDown == null)
            {
                if (upDown != null)
                {
                    long Kcode;
                    Globals.BIGSrv3.Write(
                        upDown.InstanceGUID,
                        upDown.Address,
                        "1",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                }
            }
            else
            {
                // A fresh message id is created per click, as in btnUp_Click.
                Guid gIdMessage = Guid.NewGuid();
                for (int i = 0; i < this.masterUpDown.Count; i++)
                {
                    Globals.BigQuery.AddFailedBusOperation(
                        this.masterUpDown[i]
                        , Globals.CurrentFalconGatewayInstanceGuid
                        , "1"
                        , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                        , Globals.CurrentUserLogged.Username
                        , FailedBusOperation_Kind.Unknown
                        , FailedBusOperation_Priority.Low
                        , idMasterFunction
                        , gIdMessage.ToString()
                        );

                }
                long KCode;
                // A single Refresh is sent after all the down entries are queued.
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
            }
        }

        private void trackBarSlat_MouseUp(object sender, MouseEventArgs e)
        {
            // As with the height bar, nothing is sent while EditValue is null, and only mouse
            // release triggers the command.
            if (this.trackBarSlat.EditValue != null)
            {
                // A null masterSlat means single-channel mode.
                if (this.masterSlat == null)
                {
                    if (slat != null)
                    {
                        long Kcode;
                        // The slat state address goes with the write when known, matching the
                        // height bar.
                        if (slatState != null)
                        {
                            // The slat value is written as text together with the slat state
                            // address.
                            Globals.BIGSrv3.Write(
                            slat.InstanceGUID,
                            slat.Address,
                            this.trackBarSlat.EditValue.ToString(),
                            0,
                            out Kcode,
                            slatState.InstanceGUID.ToString(),
                            slatState.Address,
                            "",
                            true,
                            BIGServer3.Priority.prLow,	// priorita'
                            BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                            );
                        }
                        else
                        {
                            Globals.BIGSrv3.Write(
                            slat.InstanceGUID,
                            slat.Address,
                            this.trackBarSlat.EditValue.ToString(),
                            0,
                            out Kcode,
                            "",
                            "",
                            "",
                            true,
                            BIGServer3.Priority.prLow,	// priorita'
                            BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                            );
                        }
                    }
                }
                else
                {
                    Guid gIdMessage = Guid.NewGuid();
                    // Each group slat address receives the same bar value under one message id.
                    for (int i = 0; i < this.masterSlat.Count; i++)
                    {
                        Globals.BigQuery.AddFailedBusOperation(
                            this.masterSlat[i]
                            , Globals.CurrentFalconGatewayInstanceGuid
                            , this.trackBarSlat.EditValue.ToString()
                            , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                            , Globals.CurrentUserLogged.Username
                            , FailedBusOperation_Kind.Unknown
                            , FailedBusOperation_Priority.Low
                            , idMasterFunction
                            , gIdMessage.ToString()
                            );

                    }
                    long KCode;
                    // This is sent once, after every slat entry is queued.
                    Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
                }
            }
        }

        /// <summary>
        /// Slat step up. It needs the slat adjust/stop address, and in single-channel mode it also
        /// checks the device type.
        /// </summary>
        private void btnSlatUp_Click(object sender, EventArgs e)
        {
            if (this.masterSlatAdjustStop == null)
            {
                if (slatAdjustStop != null)
                {
                    long Kcode;
                    // On a ByMe actuator the slat values are swapped: slat up writes "1" and slat
                    // down writes "0". Other devices use "0" for up and "1" for down.
                    if (Device != null && Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        // ByMe branch: slat up writes "1".
                        Globals.BIGSrv3.Write(
                        slatAdjustStop.InstanceGUID,
                        slatAdjustStop.Address,
                        "1",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                    }
                    else
                    {
                        // Branch for every other device, or when Device is null: slat up writes
                        // "0".
                        Globals.BIGSrv3.Write(
                        slatAdjustStop.InstanceGUID,
                        slatAdjustStop.Address,
                        "0",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                    }
                }
            }
            else
            {
                Guid gIdMessage = Guid.NewGuid();
                // The group branch queues "0" for every address and does not look at any device
                // type.
                for (int i = 0; i < this.masterSlatAdjustStop.Count; i++)
                {
                    Globals.BigQuery.AddFailedBusOperation(
                        this.masterSlatAdjustStop[i]
                        , Globals.CurrentFalconGatewayInstanceGuid
                        , "0"
                        , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                        , Globals.CurrentUserLogged.Username
                        , FailedBusOperation_Kind.Unknown
                        , FailedBusOperation_Priority.Low
                        , idMasterFunction
                        , gIdMessage.ToString()
                        );

                }
                long KCode;
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
            }
        }

        /// <summary>
        /// Slat step down. It mirrors btnSlatUp_Click with the two values swapped.
        /// </summary>
        private void btnSlatDown_Click(object sender, EventArgs e)
        {
            if (this.masterSlatAdjustStop == null)
            {
                if (slatAdjustStop != null)
                {
                    long Kcode;
                    if (Device != null && Device.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                    {
                        // ByMe branch: slat down writes "0".
                        Globals.BIGSrv3.Write(
                        slatAdjustStop.InstanceGUID,
                        slatAdjustStop.Address,
                        "0",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                    }
                    else
                    {
                        // Branch for other devices, or when Device is null: slat down writes "1".
                        Globals.BIGSrv3.Write(
                        slatAdjustStop.InstanceGUID,
                        slatAdjustStop.Address,
                        "1",
                        0,
                        out Kcode,
                        "",
                        "",
                        "",
                        true,
                        BIGServer3.Priority.prLow,	// priorita'
                        BIGServer3.WriteCase.wcWrite // caso WCS di scrittura
                        );
                    }
                }
            }
            else
            {
                Guid gIdMessage = Guid.NewGuid();
                // The group branch queues "1" for every address and does not look at any device
                // type.
                for (int i = 0; i < this.masterSlatAdjustStop.Count; i++)
                {
                    Globals.BigQuery.AddFailedBusOperation(
                        this.masterSlatAdjustStop[i]
                        , Globals.CurrentFalconGatewayInstanceGuid
                        , "1"
                        , global::BIG.Static.Enum.OperationKind.OperationKind_Write
                        , Globals.CurrentUserLogged.Username
                        , FailedBusOperation_Kind.Unknown
                        , FailedBusOperation_Priority.Low
                        , idMasterFunction
                        , gIdMessage.ToString()
                        );

                }
                long KCode;
                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_OTHER_FAILEDOPERATION_INSERTED", Globals.CurrentFalconGatewayInstanceGuid, 0, "STRING", out KCode, BIGServer3.Priority.prLow, "srvWCSService");
            }
        }

        /// <summary>
        /// Pulire le risorse in uso.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose call, and only if it exists.
            // The base class then releases the form and its controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Codice generato da Progettazione Windows Form
        /// <summary>
        /// Metodo necessario per il supporto della finestra di progettazione. Non modificare
        /// il contenuto del metodo con l'editor di codice.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlindShutterActuatorPopup));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSlatUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnSlatDown = new DevExpress.XtraEditors.SimpleButton();
            this.trackBarSlat = new DevExpress.XtraEditors.TrackBarControl();
            this.lblSlat = new DevExpress.XtraEditors.LabelControl();
            this.trackBarHeight = new DevExpress.XtraEditors.TrackBarControl();
            this.btnUp = new DevExpress.XtraEditors.SimpleButton();
            this.btnDown = new DevExpress.XtraEditors.SimpleButton();
            this.btnStop = new DevExpress.XtraEditors.SimpleButton();
            this.lblHeight = new DevExpress.XtraEditors.LabelControl();
            this.pnButtons = new DevExpress.XtraEditors.PanelControl();
            this.btnEsc = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarHeight.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).BeginInit();
            this.pnButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowApplicationButton = DevExpress.Utils.DefaultBoolean.False;
            this.ribbon.ShowCategoryInCaption = false;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.panel1);
            this.clientPanel.Controls.Add(this.pnButtons);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSlatUp);
            this.panel1.Controls.Add(this.btnSlatDown);
            this.panel1.Controls.Add(this.trackBarSlat);
            this.panel1.Controls.Add(this.lblSlat);
            this.panel1.Controls.Add(this.trackBarHeight);
            this.panel1.Controls.Add(this.btnUp);
            this.panel1.Controls.Add(this.btnDown);
            this.panel1.Controls.Add(this.btnStop);
            this.panel1.Controls.Add(this.lblHeight);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // btnSlatUp
            // 
            this.btnSlatUp.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSlatUp.Appearance.Font")));
            this.btnSlatUp.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnSlatUp.Appearance.ForeColor")));
            this.btnSlatUp.Appearance.Options.UseFont = true;
            this.btnSlatUp.Appearance.Options.UseForeColor = true;
            this.btnSlatUp.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSlatUp.ImageOptions.Image")));
            resources.ApplyResources(this.btnSlatUp, "btnSlatUp");
            this.btnSlatUp.Name = "btnSlatUp";
            this.btnSlatUp.Click += new System.EventHandler(this.btnSlatUp_Click);
            // 
            // btnSlatDown
            // 
            this.btnSlatDown.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnSlatDown.Appearance.Font")));
            this.btnSlatDown.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnSlatDown.Appearance.ForeColor")));
            this.btnSlatDown.Appearance.Options.UseFont = true;
            this.btnSlatDown.Appearance.Options.UseForeColor = true;
            this.btnSlatDown.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnSlatDown.ImageOptions.Image")));
            resources.ApplyResources(this.btnSlatDown, "btnSlatDown");
            this.btnSlatDown.Name = "btnSlatDown";
            this.btnSlatDown.Click += new System.EventHandler(this.btnSlatDown_Click);
            // 
            // trackBarSlat
            // 
            resources.ApplyResources(this.trackBarSlat, "trackBarSlat");
            this.trackBarSlat.MenuManager = this.ribbon;
            this.trackBarSlat.Name = "trackBarSlat";
            this.trackBarSlat.Properties.InvertLayout = true;
            this.trackBarSlat.Properties.Maximum = 100;
            this.trackBarSlat.Properties.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trackBarSlat.Properties.Orientation")));
            this.trackBarSlat.Properties.ShowValueToolTip = true;
            this.trackBarSlat.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarSlat.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarSlat_MouseUp);
            // 
            // lblSlat
            // 
            this.lblSlat.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSlat.Appearance.Font")));
            this.lblSlat.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblSlat.Appearance.ForeColor")));
            this.lblSlat.Appearance.Options.UseFont = true;
            this.lblSlat.Appearance.Options.UseForeColor = true;
            this.lblSlat.Appearance.Options.UseTextOptions = true;
            this.lblSlat.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblSlat.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblSlat, "lblSlat");
            this.lblSlat.Name = "lblSlat";
            // 
            // trackBarHeight
            // 
            resources.ApplyResources(this.trackBarHeight, "trackBarHeight");
            this.trackBarHeight.MenuManager = this.ribbon;
            this.trackBarHeight.Name = "trackBarHeight";
            this.trackBarHeight.Properties.InvertLayout = true;
            this.trackBarHeight.Properties.Maximum = 100;
            this.trackBarHeight.Properties.Orientation = ((System.Windows.Forms.Orientation)(resources.GetObject("trackBarHeight.Properties.Orientation")));
            this.trackBarHeight.Properties.ShowValueToolTip = true;
            this.trackBarHeight.Properties.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarHeight.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBarHeight_MouseUp);
            // 
            // btnUp
            // 
            this.btnUp.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnUp.Appearance.Font")));
            this.btnUp.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnUp.Appearance.ForeColor")));
            this.btnUp.Appearance.Options.UseFont = true;
            this.btnUp.Appearance.Options.UseForeColor = true;
            this.btnUp.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.ImageOptions.Image")));
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.Name = "btnUp";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDown
            // 
            this.btnDown.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDown.Appearance.Font")));
            this.btnDown.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnDown.Appearance.ForeColor")));
            this.btnDown.Appearance.Options.UseFont = true;
            this.btnDown.Appearance.Options.UseForeColor = true;
            this.btnDown.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.ImageOptions.Image")));
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.Name = "btnDown";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnStop
            // 
            this.btnStop.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnStop.Appearance.Font")));
            this.btnStop.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnStop.Appearance.ForeColor")));
            this.btnStop.Appearance.Options.UseFont = true;
            this.btnStop.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.btnStop, "btnStop");
            this.btnStop.Name = "btnStop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblHeight
            // 
            this.lblHeight.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblHeight.Appearance.Font")));
            this.lblHeight.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblHeight.Appearance.ForeColor")));
            this.lblHeight.Appearance.Options.UseFont = true;
            this.lblHeight.Appearance.Options.UseForeColor = true;
            this.lblHeight.Appearance.Options.UseTextOptions = true;
            this.lblHeight.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lblHeight.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(this.lblHeight, "lblHeight");
            this.lblHeight.Name = "lblHeight";
            // 
            // pnButtons
            // 
            this.pnButtons.Controls.Add(this.btnEsc);
            resources.ApplyResources(this.pnButtons, "pnButtons");
            this.pnButtons.Name = "pnButtons";
            // 
            // btnEsc
            // 
            this.btnEsc.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnEsc.Appearance.Font")));
            this.btnEsc.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("btnEsc.Appearance.ForeColor")));
            this.btnEsc.Appearance.Options.UseFont = true;
            this.btnEsc.Appearance.Options.UseForeColor = true;
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnEsc, "btnEsc");
            this.btnEsc.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnEsc.ImageOptions.Image")));
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // BlindShutterActuatorPopup
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnEsc;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BlindShutterActuatorPopup";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Load += new System.EventHandler(this.BlindShutterActuatorPopup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarSlat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarHeight.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnButtons)).EndInit();
            this.pnButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// The delegate handed to the dispatcher in Load is kept in this field, so the form holds a
        /// reference to it.
        /// </summary>
        private RefreshDelegate refreshStatusHeight;
        /// <summary>
        /// The slat counterpart, filled in Load only when slat state is tracked.
        /// </summary>
        private RefreshDelegate refreshStatusSlat;

        /// <summary>
        /// Only the master-function constructor creates these lists. Every handler reads null as
        /// single-channel mode and writes straight to the device. A list, even an empty one,
        /// switches that handler to queuing the command for the whole group.
        /// </summary>
        List<string> masterUpDown;
        /// <summary>
        /// Used by both slat buttons and, when no stop address exists, by btnStop.
        /// </summary>
        List<string> masterSlatAdjustStop;
        /// <summary>
        /// btnStop uses this list first in group mode.
        /// </summary>
        List<string> masterStop;
        /// <summary>
        /// trackBarHeight_MouseUp queues the height bar value on each of these addresses.
        /// </summary>
        List<string> masterHeight;
        /// <summary>
        /// trackBarSlat_MouseUp queues the slat bar value on each of these addresses.
        /// </summary>
        List<string> masterSlat;
        /// <summary>
        /// Set only in group mode and passed with every queued operation.
        /// </summary>
        int idMasterFunction;

        /// <summary>
        /// These fields hold the resolved interface addresses set by the property setters. A null
        /// field keeps its control hidden and makes its handler send nothing.
        /// </summary>
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress heightState;
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress upDown;
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress slatAdjustStop;
        /// <summary>
        /// Read by btnStop_Click only when slatAdjustStop is null.
        /// </summary>
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress stop;
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress height;
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress slatState;
        global::BIG.Database.Classes.Web.BIGCustomInterfaceAddress slat;
        /// <summary>
        /// Backing field of Device. Load and the slat button handlers read it.
        /// </summary>
        global::BIG.Database.Classes.BIGDeviceDB _device;
        /// <summary>
        /// Backing field of the write-only Output property.
        /// </summary>
        global::BIG.Static.Enum.MelvetoWCS_BlindShutterActuatorOutput _output;
        /// <summary>
        /// True only when the master-function constructor found no channel bit set. Callers check
        /// it before showing the form.
        /// </summary>
        public bool ClosedOnConstructor;

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraEditors.PanelControl pnButtons;
        private DevExpress.XtraEditors.SimpleButton btnEsc;
        /// <summary>
        /// The height bar. InitializeComponent sets its Maximum to 100 and inverts its layout.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl trackBarHeight;
        private DevExpress.XtraEditors.SimpleButton btnSlatDown;
        private DevExpress.XtraEditors.SimpleButton btnSlatUp;
        /// <summary>
        /// The slat bar, with the same range and layout settings as the height bar.
        /// </summary>
        private DevExpress.XtraEditors.TrackBarControl trackBarSlat;
        private DevExpress.XtraEditors.LabelControl lblSlat;
        private DevExpress.XtraEditors.SimpleButton btnStop;
        private DevExpress.XtraEditors.SimpleButton btnDown;
        private DevExpress.XtraEditors.SimpleButton btnUp;
        private DevExpress.XtraEditors.LabelControl lblHeight;
        /// <summary>
        /// Hosts every channel control. Load moves these controls by setting Left; their vertical
        /// positions come from the resources.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Designer component container. It is disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
    }
}
