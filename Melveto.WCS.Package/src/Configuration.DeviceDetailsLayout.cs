/*
 * Rebuilds the device-detail panel of the configuration form for the device passed in.
 * SetDeviceDetailsLayout first hides, disables and blanks every optional control and restores the
 * default widths. A single else-if chain keyed on IDMelvetoDevice then turns on only the controls
 * that device type uses, fills them from the device object and from database queries, and sets the
 * panel's group height. The two static helpers prepare values that are pasted into the SQL text of
 * those queries: SqlText for quoted string literals and SqlInteger for numeric comparisons. The
 * _anotherFunctionIsRunning flag is raised while controls are filled and is false once the method
 * returns normally.
 */
using BIG.Database.Classes;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using System;
using Melveto.WCS;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each single quote, so
        /// O'Neil becomes O''Neil. A null value becomes an empty string rather than throwing. The
        /// caller still has to supply the surrounding quotes, as the TREENODES queries below do.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns text into a numeric SQL token or the keyword NULL. Parsing into a long and
        /// printing it back normalises the value: "042" gives "42", while "12a" or an empty string
        /// gives "NULL". A comparison such as Handle=NULL is never true in SQL, so a non-numeric
        /// address makes the lookup match no row instead of producing broken SQL.
        /// </summary>
        private static string SqlInteger(string value)
        {
            long number;
            return long.TryParse(value, out number) ? number.ToString() : "NULL";
        }

        /// <summary>
        /// Lays out the detail panel for one device, or for no device when CurrentDevice is null.
        /// With null, every optional control stays hidden, the main description box is empty and
        /// disabled, and the height stays at 90.
        /// </summary>
        private void SetDeviceDetailsLayout(BIGDeviceDB CurrentDevice)
        {
            _anotherFunctionIsRunning = true;

            // This reset runs before any branch. Each branch then only switches on what its device
            // type needs, so controls shown for the previously selected device never stay visible
            // for the next one.
            lblDeviceDescriptions.Visible = false;
            txtDeviceDescription.Enabled = false;
            txtDeviceDescription.Text = string.Empty;
            lblNeutralZone.Visible = false;
            chkNeutralZoneA.Visible = false;
            chkNeutralZoneB.Visible = false;
            // Both per-channel boxes go back to 307 pixels here because the thermostat
            // neutral-zone case narrows them to 237. Without this reset, the narrow width would
            // stay for every device selected afterward.
            txtDeviceDescriptionA.Width = 307;
            txtDeviceDescriptionB.Width = 307;
            lblDoorID.Visible = false;
            lblSaltoDeviceNumber.Visible = false;
            lblDeviceDescriptionA.Visible = false;
            lblDeviceDescriptionB.Visible = false;
            lblDeviceDescriptionC.Visible = false;
            lblDeviceDescriptionD.Visible = false;
            lblDeviceDescriptionE.Visible = false;
            lblDeviceDescriptionF.Visible = false;
            lblDeviceDescriptionG.Visible = false;
            lblDeviceDescriptionH.Visible = false;
            lblDeviceDescriptionAH.Visible = false;
            lblDeviceAccessCode.Visible = false;
            lblDeviceGuestData.Visible = false;
            txtDoorID.Visible = false;
            txtSaltoDeviceNumber.Visible = false;
            txtDeviceDescriptionA.Visible = false;
            txtDeviceDescriptionB.Visible = false;
            txtDeviceDescriptionC.Visible = false;
            txtDeviceDescriptionD.Visible = false;
            txtDeviceDescriptionE.Visible = false;
            txtDeviceDescriptionF.Visible = false;
            txtDeviceDescriptionG.Visible = false;
            txtDeviceDescriptionH.Visible = false;
            txtDeviceDescriptionAH.Visible = false;
            cmbDeviceAccessCode.Visible = false;
            cmbDeviceGuestData.Visible = false;
            // The boxes are disabled as well as hidden. Branches that show a box decide separately
            // whether it can be edited, usually from the device's active-channel flags.
            txtDeviceDescriptionA.Enabled = false;
            txtDeviceDescriptionB.Enabled = false;
            txtDeviceDescriptionC.Enabled = false;
            txtDeviceDescriptionD.Enabled = false;
            txtDeviceDescriptionE.Enabled = false;
            txtDeviceDescriptionF.Enabled = false;
            txtDeviceDescriptionG.Enabled = false;
            txtDeviceDescriptionH.Enabled = false;
            txtDeviceDescriptionAH.Enabled = false;
            cmbDeviceAccessCode.Enabled = false;
            cmbDeviceGuestData.Enabled = false;
            // Relay controls are used only by the stand-alone holder branch and start hidden for
            // every other type.
            lblRele1.Visible = false;
            lblRele2.Visible = false;
            txtRele1.Visible = false;
            txtRele2.Visible = false;
            btnRele1.Visible = false;
            btnRele2.Visible = false;

            // This is the default group height. Every branch below that needs more room overrides
            // it, for example 168 for an A/B thermostat and 365 for the DALI gateway.
            nvgDeviceDetail.GroupClientHeight = 90;
            // "is object" is a null test. Nothing inside this block runs without a device.
            if (CurrentDevice is object)
            {
                // Index 0 is the device's own description. Indexes 1 upward are used below for its
                // individual channels or outputs.
                txtDeviceDescription.Text = CurrentDevice.GetCustomDescription(0);
                txtDeviceDescription.Enabled = true;

                // The chain stops at the first match. A device whose id equals the plain
                // thermostat id gets only the main description and never reaches the A/B
                // thermostat test below it.
                if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                {
                    nvgDeviceDetail.GroupClientHeight = 90;
                }
                else if (WCSDeviceManager.DeviceIsABThermostat(CurrentDevice.IDMelvetoDevice))
                {
                    lblDeviceDescriptions.Visible = true;
                    lblDeviceDescriptionA.Visible = true;
                    lblDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionB.Visible = true;
                    nvgDeviceDetail.GroupClientHeight = 168;
                    txtDeviceDescriptionA.Enabled = true;
                    txtDeviceDescriptionA.Visible = true;
                    // Thermostat A always gets its description. Thermostat B's box is shown too,
                    // but it is filled and made editable only when the database reports B as
                    // active.
                    txtDeviceDescriptionA.Text = CurrentDevice.GetCustomDescription(1, " A");
                    // B_enabled is kept in a variable because it is needed again further down,
                    // where it also gates the neutral-zone checkbox for B.
                    var B_enabled = Globals.BigQuery.IsThermostatB_Active(CurrentDevice.ID);
                    if (!B_enabled)
                    {
                        txtDeviceDescriptionB.Enabled = false;
                        txtDeviceDescriptionB.Text = string.Empty;
                    }
                    else
                    {
                        txtDeviceDescriptionB.Enabled = true;
                        txtDeviceDescriptionB.Text = CurrentDevice.GetCustomDescription(2, " B");
                    }

                    // Neutral-zone checkboxes are handled only for this subset of A/B thermostats.
                    if (WCSDeviceManager.DeviceIsThermostatTemp2(CurrentDevice.IDMelvetoDevice))
                    {
                        BIGAddressDB tempAddress = null;
                        // The checkbox for A appears only when the lookup returns false, meaning
                        // no ThermostatPID_SummerWinter address was found for this device.
                        if (!Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_SummerWinter", CurrentDevice.ID, out tempAddress, true))
                        {
                            lblNeutralZone.Visible = true;
                            // Both boxes shrink from 307 to 237 pixels, 70 less, to make room for
                            // the checkbox. Both are narrowed in either branch, so the A and B
                            // boxes keep the same width even when only one checkbox is shown.
                            txtDeviceDescriptionA.Width = 237;
                            txtDeviceDescriptionB.Width = 237;
                            chkNeutralZoneA.Visible = true;
                            chkNeutralZoneA.Checked = CurrentDevice.ThermostatA_NeutralZone;
                            // The checkbox can be changed only when the count is 0, meaning no
                            // MASTERFUNCTION_OBJECTS row for this device has DOUBLE_THERMOSTAT 0
                            // or 2. A row with 2 blocks both A and B, because the B query below
                            // tests 1 and 2.
                            chkNeutralZoneA.Enabled = Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM MASTERFUNCTION_OBJECTS WHERE ID_DEVICE=" + CurrentDevice.ID.ToString() + " AND DOUBLE_THERMOSTAT IN (0, 2)")) == 0;
                        }

                        // The same check for thermostat B, using its own summer/winter property
                        // name.
                        if (!Globals.BigQuery.GetAddressByPropertyAndDeviceID("ThermostatPID_B_SummerWinter", CurrentDevice.ID, out tempAddress, true))
                        {
                            lblNeutralZone.Visible = true;
                            txtDeviceDescriptionB.Width = 237;
                            txtDeviceDescriptionA.Width = 237;
                            chkNeutralZoneB.Visible = true;
                            chkNeutralZoneB.Checked = CurrentDevice.ThermostatB_NeutralZone;
                            // Besides having no MASTERFUNCTION_OBJECTS row with DOUBLE_THERMOSTAT
                            // 1 or 2, B must be active. An inactive B therefore shows its stored
                            // neutral-zone state but cannot be edited.
                            chkNeutralZoneB.Enabled = B_enabled && Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("SELECT COUNT(ID) FROM MASTERFUNCTION_OBJECTS WHERE ID_DEVICE=" + CurrentDevice.ID.ToString() + " AND DOUBLE_THERMOSTAT IN (1, 2)")) == 0;
                        }
                    }
                }
                else if (WCSDeviceManager.DeviceIsAccessControl(CurrentDevice.IDMelvetoDevice))
                {
                    // Both combos are loaded before their item counts are tested below. Without
                    // this step the counts would describe the previous device's lists.
                    LoadcboGuestData(CurrentDevice);
                    LoadcboAccessCode(CurrentDevice);
                    lblDeviceGuestData.Text = "Guest Data";
                    lblDeviceAccessCode.Visible = true;
                    lblDeviceGuestData.Visible = true;
                    cmbDeviceAccessCode.Visible = true;
                    cmbDeviceGuestData.Visible = true;
                    nvgDeviceDetail.GroupClientHeight = 145;
                    // The saved selections are restored only when both combos have items. If
                    // either list is empty, the else branch leaves both disabled and blank.
                    if (cmbDeviceAccessCode.Properties.Items.Count > 0 && cmbDeviceGuestData.Properties.Items.Count > 0)
                    {
                        _anotherFunctionIsRunning = true;
                        BIGAddressDB tempAddress = null;
                        // Each combo is cleared first, so an address the lookup does not find
                        // leaves it empty rather than showing the previous device's value.
                        cmbDeviceAccessCode.Text = string.Empty;
                        if (Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(CurrentDevice.AccessCode, CurrentDevice.InstanceGUID, out tempAddress))
                        {
                            // The item text is built as the address, a space, then the name. For
                            // example, address 1/2/3 with name Door gives "1/2/3 Door".
                            cmbDeviceAccessCode.SelectedItem = tempAddress.Address + " " + tempAddress.Name;
                        }
                        cmbDeviceGuestData.Text = string.Empty;
                        // GuestData is looked up the same way as AccessCode, within the device's
                        // own InstanceGUID.
                        if (Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(CurrentDevice.GuestData, CurrentDevice.InstanceGUID, out tempAddress))
                        {
                            cmbDeviceGuestData.SelectedItem = tempAddress.Address + " " + tempAddress.Name;
                        }
                        cmbDeviceAccessCode.Enabled = true;
                        cmbDeviceGuestData.Enabled = true;
                        // The flag is cleared here, before the method's final reset.
                        _anotherFunctionIsRunning = false;
                    }
                    else
                    {
                        cmbDeviceAccessCode.Enabled = false;
                        cmbDeviceGuestData.Enabled = false;
                        cmbDeviceAccessCode.Text = string.Empty;
                        cmbDeviceGuestData.Text = string.Empty;
                    }
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDCISALock)
                {
                    // A CISA lock shows only the main description at the default height.
                    nvgDeviceDetail.GroupClientHeight = 90;
                    _anotherFunctionIsRunning = false;
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock)
                {
                    nvgDeviceDetail.GroupClientHeight = 118;
                    lblDoorID.Visible = true;
                    lblDoorID.Text = "Door ID";
                    txtDoorID.Visible = true;
                    // For this lock type the physical address is shown as the door id.
                    txtDoorID.Text = CurrentDevice.PhysicalAddress;
                    // The Tag gets the ID of a top-level tree node, one with no parent and no
                    // address, under the current gateway instance whose Handle equals the physical
                    // address. For example, PhysicalAddress "17" gives "Handle=17". A non-numeric
                    // address gives "Handle=NULL", which matches no row.
                    txtDoorID.Tag = Globals.BigQuery.GetScalarRequestValue("SELECT [ID] FROM [TREENODES] WHERE INSTANCEGUID='" + SqlText(Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid) + "' AND ID_PARENT_TREENODE IS NULL AND ID_ADDRESS IS NULL AND Handle=" + SqlInteger(CurrentDevice.PhysicalAddress));
                    _anotherFunctionIsRunning = false;
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDSaltoLock)
                {
                    nvgDeviceDetail.GroupClientHeight = 145;
                    lblSaltoDeviceNumber.Visible = true;
                    lblDoorID.Visible = true;
                    // The door-id label and box are reused here under the text "Ext ID". The box
                    // shows AccessCode, while the physical address moves to the Salto
                    // device-number box.
                    lblDoorID.Text = "Ext ID";
                    txtSaltoDeviceNumber.Visible = true;
                    txtSaltoDeviceNumber.Text = CurrentDevice.PhysicalAddress;
                    txtDoorID.Visible = true;
                    txtDoorID.Text = CurrentDevice.AccessCode;
                    // The same top-level tree node lookup as for the other lock, but under the
                    // Salto gateway instance. It is still keyed on the physical address, not on
                    // the AccessCode shown in the box.
                    txtDoorID.Tag = Globals.BigQuery.GetScalarRequestValue("SELECT [ID] FROM [TREENODES] WHERE INSTANCEGUID='" + SqlText(Globals.CurrentSaltoGatewayInstanceGuid) + "' AND ID_PARENT_TREENODE IS NULL AND ID_ADDRESS IS NULL AND Handle=" + SqlInteger(CurrentDevice.PhysicalAddress));
                    _anotherFunctionIsRunning = false;
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoHolderStandAloneDevice)
                {
                    lblRele1.Visible = true;
                    lblRele2.Visible = true;
                    txtRele1.Visible = true;
                    txtRele2.Visible = true;
                    btnRele1.Visible = true;
                    btnRele2.Visible = true;
                    // Relay 1 is backed by AccessCode and relay 2 by GuestData. Each box is
                    // blanked first, so it stays empty when the stored value is empty or the
                    // lookup fails.
                    txtRele1.Text = "";
                    BIGAddressDB tempAddress = null;
                    // The empty-string test comes first, and && short-circuits, so no address
                    // lookup is made for a relay with nothing assigned.
                    if (CurrentDevice.AccessCode != "" && Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(CurrentDevice.AccessCode, CurrentDevice.InstanceGUID, out tempAddress))
                    {
                        txtRele1.Text = tempAddress.Address + " " + tempAddress.Name;
                    }

                    txtRele2.Text = "";
                    if (CurrentDevice.GuestData != "" && Globals.BigQuery.GetAddressByInstanceGUIDAndAddress(CurrentDevice.GuestData, CurrentDevice.InstanceGUID, out tempAddress))
                    {
                        // Same format as relay 1: address, space, name.
                        txtRele2.Text = tempAddress.Address + " " + tempAddress.Name;
                    }

                    nvgDeviceDetail.GroupClientHeight = 145;
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                {
                    // The DALI gateway uses all nine per-channel boxes, A to H plus AH, hence the
                    // tallest panel.
                    nvgDeviceDetail.GroupClientHeight = 365;
                    // chActive must hold at least nine flags. Entry i controls one box and maps to
                    // description index i + 1: entry 0 is channel A at index 1, and entry 8 is AH
                    // at index 9.
                    var chActive = Globals.BigQuery.GetDALIGatewayActiveChannel(CurrentDevice.ID);
                    lblDeviceDescriptions.Visible = true;
                    lblDeviceDescriptionA.Visible = true;
                    lblDeviceDescriptionB.Visible = true;
                    lblDeviceDescriptionC.Visible = true;
                    lblDeviceDescriptionD.Visible = true;
                    lblDeviceDescriptionE.Visible = true;
                    lblDeviceDescriptionF.Visible = true;
                    lblDeviceDescriptionG.Visible = true;
                    lblDeviceDescriptionH.Visible = true;
                    lblDeviceDescriptionAH.Visible = true;
                    txtDeviceDescriptionA.Visible = true;
                    txtDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionC.Visible = true;
                    txtDeviceDescriptionD.Visible = true;
                    txtDeviceDescriptionE.Visible = true;
                    txtDeviceDescriptionF.Visible = true;
                    txtDeviceDescriptionG.Visible = true;
                    txtDeviceDescriptionH.Visible = true;
                    txtDeviceDescriptionAH.Visible = true;
                    // Every box is visible, but only active channels are editable.
                    txtDeviceDescriptionA.Enabled = chActive[0];
                    txtDeviceDescriptionB.Enabled = chActive[1];
                    txtDeviceDescriptionC.Enabled = chActive[2];
                    txtDeviceDescriptionD.Enabled = chActive[3];
                    txtDeviceDescriptionE.Enabled = chActive[4];
                    txtDeviceDescriptionF.Enabled = chActive[5];
                    txtDeviceDescriptionG.Enabled = chActive[6];
                    txtDeviceDescriptionH.Enabled = chActive[7];
                    txtDeviceDescriptionAH.Enabled = chActive[8];
                    // Inactive channels show an empty box rather than their stored description.
                    // This and each block below follow the same pattern, channel by channel.
                    if (chActive[0])
                    {
                        txtDeviceDescriptionA.Text = CurrentDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1390, " Canale") + " A");
                    }
                    else
                    {
                        txtDeviceDescriptionA.Text = string.Empty;
                    }

                    if (chActive[1])
                    {
                        txtDeviceDescriptionB.Text = CurrentDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1390, " Canale") + " B");
                    }
                    else
                    {
                        txtDeviceDescriptionB.Text = string.Empty;
                    }

                    if (chActive[2])
                    {
                        txtDeviceDescriptionC.Text = CurrentDevice.GetCustomDescription(3, MultiLang.ml.ml_string(1390, " Canale") + " C");
                    }
                    else
                    {
                        txtDeviceDescriptionC.Text = string.Empty;
                    }

                    if (chActive[3])
                    {
                        txtDeviceDescriptionD.Text = CurrentDevice.GetCustomDescription(4, MultiLang.ml.ml_string(1390, " Canale") + " D");
                    }
                    else
                    {
                        txtDeviceDescriptionD.Text = string.Empty;
                    }

                    if (chActive[4])
                    {
                        txtDeviceDescriptionE.Text = CurrentDevice.GetCustomDescription(5, MultiLang.ml.ml_string(1390, " Canale") + " E");
                    }
                    else
                    {
                        txtDeviceDescriptionE.Text = string.Empty;
                    }

                    if (chActive[5])
                    {
                        txtDeviceDescriptionF.Text = CurrentDevice.GetCustomDescription(6, MultiLang.ml.ml_string(1390, " Canale") + " F");
                    }
                    else
                    {
                        txtDeviceDescriptionF.Text = string.Empty;
                    }

                    if (chActive[6])
                    {
                        txtDeviceDescriptionG.Text = CurrentDevice.GetCustomDescription(7, MultiLang.ml.ml_string(1390, " Canale") + " G");
                    }
                    else
                    {
                        txtDeviceDescriptionG.Text = string.Empty;
                    }

                    if (chActive[7])
                    {
                        txtDeviceDescriptionH.Text = CurrentDevice.GetCustomDescription(8, MultiLang.ml.ml_string(1390, " Canale") + " H");
                    }
                    else
                    {
                        txtDeviceDescriptionH.Text = string.Empty;
                    }

                    if (chActive[8])
                    {
                        // AH uses description index 9, the last of the nine.
                        txtDeviceDescriptionAH.Text = CurrentDevice.GetCustomDescription(9, MultiLang.ml.ml_string(1390, " Canale") + " AH");
                    }
                    else
                    {
                        txtDeviceDescriptionAH.Text = string.Empty;
                    }
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                {
                    // The two-output dimmer uses only boxes A and B. Its flag array must hold at
                    // least two entries.
                    nvgDeviceDetail.GroupClientHeight = 170;
                    var chActive = Globals.BigQuery.GetDimmerActiveChannel(CurrentDevice.ID);
                    lblDeviceDescriptions.Visible = true;
                    lblDeviceDescriptionA.Visible = true;
                    lblDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionA.Visible = true;
                    txtDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionA.Enabled = chActive[0];
                    txtDeviceDescriptionB.Enabled = chActive[1];
                    if (chActive[0])
                    {
                        // The dimmer's descriptions are built with a different MultiLang string
                        // than the DALI channels.
                        txtDeviceDescriptionA.Text = CurrentDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1391, " Uscita") + " A");
                    }
                    else
                    {
                        txtDeviceDescriptionA.Text = string.Empty;
                    }

                    if (chActive[1])
                    {
                        txtDeviceDescriptionB.Text = CurrentDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1391, " Uscita") + " B");
                    }
                    else
                    {
                        txtDeviceDescriptionB.Text = string.Empty;
                    }
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice)
                {
                    // This actuator uses eight boxes, A to H. The AH box and label stay hidden
                    // from the reset at the top.
                    nvgDeviceDetail.GroupClientHeight = 336;
                    // chActive must hold at least eight entries here, because indexes 0 to 7 are
                    // read.
                    var chActive = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(CurrentDevice.ID);
                    lblDeviceDescriptions.Visible = true;
                    lblDeviceDescriptionA.Visible = true;
                    lblDeviceDescriptionB.Visible = true;
                    lblDeviceDescriptionC.Visible = true;
                    lblDeviceDescriptionD.Visible = true;
                    lblDeviceDescriptionE.Visible = true;
                    lblDeviceDescriptionF.Visible = true;
                    lblDeviceDescriptionG.Visible = true;
                    lblDeviceDescriptionH.Visible = true;
                    txtDeviceDescriptionA.Visible = true;
                    txtDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionC.Visible = true;
                    txtDeviceDescriptionD.Visible = true;
                    txtDeviceDescriptionE.Visible = true;
                    txtDeviceDescriptionF.Visible = true;
                    txtDeviceDescriptionG.Visible = true;
                    txtDeviceDescriptionH.Visible = true;
                    txtDeviceDescriptionA.Enabled = chActive[0];
                    txtDeviceDescriptionB.Enabled = chActive[1];
                    txtDeviceDescriptionC.Enabled = chActive[2];
                    txtDeviceDescriptionD.Enabled = chActive[3];
                    txtDeviceDescriptionE.Enabled = chActive[4];
                    txtDeviceDescriptionF.Enabled = chActive[5];
                    txtDeviceDescriptionG.Enabled = chActive[6];
                    txtDeviceDescriptionH.Enabled = chActive[7];
                    if (chActive[0])
                    {
                        // Entry i again maps to description index i + 1, with the same output text
                        // as the dimmer.
                        txtDeviceDescriptionA.Text = CurrentDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1391, " Uscita") + " A");
                    }
                    else
                    {
                        txtDeviceDescriptionA.Text = string.Empty;
                    }

                    if (chActive[1])
                    {
                        txtDeviceDescriptionB.Text = CurrentDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1391, " Uscita") + " B");
                    }
                    else
                    {
                        txtDeviceDescriptionB.Text = string.Empty;
                    }

                    if (chActive[2])
                    {
                        txtDeviceDescriptionC.Text = CurrentDevice.GetCustomDescription(3, MultiLang.ml.ml_string(1391, " Uscita") + " C");
                    }
                    else
                    {
                        txtDeviceDescriptionC.Text = string.Empty;
                    }

                    if (chActive[3])
                    {
                        txtDeviceDescriptionD.Text = CurrentDevice.GetCustomDescription(4, MultiLang.ml.ml_string(1391, " Uscita") + " D");
                    }
                    else
                    {
                        txtDeviceDescriptionD.Text = string.Empty;
                    }

                    if (chActive[4])
                    {
                        txtDeviceDescriptionE.Text = CurrentDevice.GetCustomDescription(5, MultiLang.ml.ml_string(1391, " Uscita") + " E");
                    }
                    else
                    {
                        txtDeviceDescriptionE.Text = string.Empty;
                    }

                    if (chActive[5])
                    {
                        txtDeviceDescriptionF.Text = CurrentDevice.GetCustomDescription(6, MultiLang.ml.ml_string(1391, " Uscita") + " F");
                    }
                    else
                    {
                        txtDeviceDescriptionF.Text = string.Empty;
                    }

                    if (chActive[6])
                    {
                        txtDeviceDescriptionG.Text = CurrentDevice.GetCustomDescription(7, MultiLang.ml.ml_string(1391, " Uscita") + " G");
                    }
                    else
                    {
                        txtDeviceDescriptionG.Text = string.Empty;
                    }

                    if (chActive[7])
                    {
                        // Output H at index 8 is the last one this actuator shows.
                        txtDeviceDescriptionH.Text = CurrentDevice.GetCustomDescription(8, MultiLang.ml.ml_string(1391, " Uscita") + " H");
                    }
                    else
                    {
                        txtDeviceDescriptionH.Text = string.Empty;
                    }
                }
                else if (CurrentDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device)
                {
                    // This variant reads the same active-output query as the eight-output actuator
                    // but uses only its first two flags.
                    nvgDeviceDetail.GroupClientHeight = 180;
                    var chActive = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(CurrentDevice.ID);
                    lblDeviceDescriptions.Visible = true;
                    lblDeviceDescriptionA.Visible = true;
                    lblDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionA.Visible = true;
                    txtDeviceDescriptionB.Visible = true;
                    txtDeviceDescriptionA.Enabled = chActive[0];
                    txtDeviceDescriptionB.Enabled = chActive[1];
                    if (chActive[0])
                    {
                        // This variant passes a plain " A" or " B" instead of a localised prefix.
                        txtDeviceDescriptionA.Text = CurrentDevice.GetCustomDescription(1, " A");
                    }
                    else
                    {
                        txtDeviceDescriptionA.Text = string.Empty;
                    }

                    if (chActive[1])
                    {
                        txtDeviceDescriptionB.Text = CurrentDevice.GetCustomDescription(2, " B");
                    }
                    else
                    {
                        txtDeviceDescriptionB.Text = string.Empty;
                    }
                }
            }

            // Reached for every device type and for a null device, so the flag is false after
            // every normal return even in branches that never cleared it.
            _anotherFunctionIsRunning = false;
        }
    }
}
