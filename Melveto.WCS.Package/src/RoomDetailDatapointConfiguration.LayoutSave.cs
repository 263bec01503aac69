/*
 * Saves the datapoint layout edited in the room detail form when the user confirms it, and keeps
 * the room's suites in step with that layout. The confirm handler first validates the template
 * settings. For an environment subject it then queues and runs SQL that links newly added
 * addresses and devices to the room and its suites, saves every state box of the four widget
 * kinds, and mirrors each one into the custom interface of every suite by matching or creating a
 * box there. Device addresses are linked and turned into extra state boxes, removals run as a
 * second SQL batch, and an alarm refresh is sent when addresses changed. Finally the template
 * association of the room's custom interface is rewritten and the form closes; the pending add and
 * delete lists and the state box lists are fields shared with the rest of the partial class.
 */
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using DevExpress.XtraBars.Ribbon;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;
using DevExpress.Utils;
using BIG.Static;
using MultiLang;
using BIGServer3;
using System.Text.RegularExpressions;

namespace Melveto.WCS.Package
{
    public partial class RoomDetailDatapointConfiguration : RibbonForm
    {
        #region EVENTS

        #region BUTTONS

        /// <summary>
        /// Handles the confirm button. Validation runs first and can return before anything is
        /// written. The wait form is shown only after validation passes, and the finally block
        /// calls CloseFormWaiting on every exit, including the early returns and any exception.
        /// When an exception escapes, it is logged and the form stays open. Nothing in this method
        /// rolls back the writes already made before the failure.
        /// </summary>
        private void btnConfirmation_Click(object sender, EventArgs e)
        {
            // Set from the add and delete address lists before those lists are cleared; it decides
            // whether an alarm is created after the saves.
            bool requiredNewAlarm = false;
            int x;
            List<string> sqlRequests = new List<string>();
            int widgetPositionX = 0;
            int widgetPositionY = 0;
            // Filled by splitting one pipe-joined query result of the room's suite IDs; a single
            // "" element means the room has no suites.
            string[] suites;
            bool isAnalyticDevice;

            int index1;
            global::BIG.Database.WCS.DBClasses.WCSStateBox testStateBox;
            int positionXOfCalculatedStateBox = 0;
            int positionYOfCalculatedStateBox = 0;
            int already;
            List<global::BIG.Database.WCS.DBClasses.WCSStateBox> customStateBoxes = null;

            int j = 0;
            int index2;
            global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox testThermostatStateBox;
            // Device IDs already handled in the current pass, so several thermostat or DALI
            // gateway boxes on one device trigger the description update and the address lookup
            // only once. The list is cleared between passes and reused.
            List<int> sillymentAlreadyAddedDevices = new List<int>();
            List<BIGAddressDB> additionalAddresses;
            int positionXOfCalculatedThermostatStateBox = 0;
            int positionYOfCalculatedThermostatStateBox = 0;
            BIGDeviceDB testDevice = null;
            int d;
            List<global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox> customThermostats = null;

            int k = 0;
            int index3;
            global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox testDALIGatewayStateBox;
            List<global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox> customDALIGateways = null;

            int pp = 0;
            int index4;
            global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox testBlindShutterStateBox;
            // Same role as the device list above, but kept separate for the blind and shutter
            // actuator passes.
            List<int> sillymentbsaAlreadyAddedDevices = new List<int>();
            List<BIGAddressDB> bsaAdditionalAddresses;
            int bsax;
            List<global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox> customBlindShutterActuator = null;

            // Receives from the alarm call whether an alarm was found or created; the server
            // refresh is sent only when it is true.
            bool foundOrCreated = false;
            long info;
            try
            {
                // Both lists are assigned only in the template branch; the template block near the
                // end reuses the templates list loaded here.
                List<BIGCustomInterfaceDB> templates = null;
                List<BIGCustomInterfaceDB> sameNameTemplates = null;

                if (chkIsTemplate.Checked == true)
                {
                    string templateName = txtTemplateDescription.Text;

                    // An empty name (null or "") stops the save after the message. A name of only
                    // spaces passes this test and later falls back to "T_" plus the environment
                    // description. The box offers only OK, so the return follows once the box is
                    // dismissed.
                    if (string.IsNullOrEmpty(txtTemplateDescription.Text) && MessageBox.Show(MultiLang.ml.ml_string(10571, "Non è stato assegnato nessun nome al Template!"), "Nome Template non valido", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        return;
                    }

                    // Looks for another virtual custom interface (ID other than
                    // _idCustomInterface) whose template description equals the trimmed name.
                    // Single quotes are doubled to fit inside the SQL literal, so A'B becomes
                    // A''B. Because of the && chain, the message appears only when the query
                    // succeeds and returns at least one row.
                    if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause(string.Format("[CUSTOM_INTERFACE].[ID] != '{0}' AND [CUSTOM_INTERFACE].[VIRTUAL] = 1 AND [CUSTOM_INTERFACE].[TEMPLATE_DESCRIPTION] = '{1}'", _idCustomInterface, templateName.Trim().Replace("'", "''")), out sameNameTemplates) && sameNameTemplates.Count > 0 && MessageBox.Show(MultiLang.ml.ml_string(10570, "Esiste già un Template con questo nome, assegnarne uno diverso!"), "Nome Template non valido", MessageBoxButtons.OK) == DialogResult.OK)
                    {
                        return;
                    }

                    // Loads every other virtual custom interface into templates and checks whether
                    // any associated environment owns one of them, that is, whether IdEnvironment
                    // equals the environment ID. If so, the user must answer Yes to go on, and No
                    // aborts. On Yes those interfaces are turned back into ordinary ones in the
                    // template block below.
                    if (Globals.BigQuery.GetCustomInterfacesDBByWhereClause(string.Format("CUSTOM_INTERFACE.ID != '{0}' AND CUSTOM_INTERFACE.VIRTUAL = 1", _idCustomInterface), out templates) && _associatedEnvironmentsList.FindIndex((BIGEnvironmentDB env) =>
                    {
                        return templates.FindIndex((BIGCustomInterfaceDB temp) => temp.IdEnvironment == env.ID) > -1;
                    }) > -1 && MessageBox.Show(MultiLang.ml.ml_string(10513, "Tra gli ambienti associati sono presenti uno o più Template, continuando perderai la loro configurazione e torneranno ad essere dei normali ambienti, sei sicuro?"), MultiLang.ml.ml_string(10514, "Alcuni ambienti associati sono Template!"), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        return;
                    }
                }

                // Set before any write, so the caller sees the dialog as confirmed even if a later
                // step throws.
                Confirmation = true;

                // Keeps the picture box image so it stays readable through CurrentBackGround after
                // the form closes.
                CurrentBackGround = pctBackGround.Image;

                // Shown only after validation has passed; the finally block closes it.
                Globals.frmMessageWaiting.DisplayFormShow("", ConstantsTranslatable.MessagePleaseWait);

                // Only an environment subject writes anything; for any other subject the handler
                // just closes the form.
                if (_subject == DetailDataPointSubjet.Environment)
                {
                    #region Enviroment
                    // Computed here because the added and deleted address lists are cleared before
                    // the alarm step reads this flag.
                    requiredNewAlarm = _addedAddress.Count > 0 || _deletedAddress.Count > 0;
                    if (_addedAddress.Count > 0)
                    {
                        // Each added address gives two statements. The first inserts the room link
                        // only if it is absent. The second copies the link to every suite listed
                        // for the room in ENVIRONMENT_SUITE, and its LEFT JOIN with EnvAddSuite.ID
                        // IS NULL keeps suites that already have it from getting a duplicate. The
                        // second statement selects from the room's own link rows, so it relies on
                        // the first. Example: room 5 with suites 12 and 15 and address 40 gives
                        // row (5,40), then (12,40) and (15,40) for the suites that lack them.
                        for (int s = 0; s < _addedAddress.Count; s++)
                        {
                            sqlRequests.Add("IF NOT EXISTS (SELECT ID FROM ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_ADDRESS=" + _addedAddress[s] + ") BEGIN INSERT INTO ENVIRONMENT_ADDRESSES (ID_ENVIRONMENT,ID_ADDRESS,USERNAME,[TIMESTAMP]) VALUES (" + _idEnv + "," + _addedAddress[s] + ",'" + Globals.CurrentUserLogged.Username + "',GETDATE()) END;");
                            sqlRequests.Add("INSERT INTO ENVIRONMENT_ADDRESSES (ID_ADDRESS,ID_ENVIRONMENT,USERNAME,TIMESTAMP) SELECT " + _addedAddress[s] + ", SUITE_ID, '" + Globals.CurrentUserLogged.Username + "', GETDATE() FROM [ENVIRONMENT_ADDRESSES] EnvAdd INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID = EnvAdd.ID_ENVIRONMENT LEFT OUTER JOIN [ENVIRONMENT_ADDRESSES] EnvAddSuite ON EnvAddSuite.ID_ENVIRONMENT = ENVIRONMENT_SUITE.SUITE_ID AND EnvAddSuite.ID_ADDRESS = EnvAdd.ID_ADDRESS WHERE EnvAdd.[ID_ENVIRONMENT]=" + _idEnv + " AND EnvAdd.ID_ADDRESS=" + _addedAddress[s] + " AND EnvAddSuite.ID IS NULL");
                        }

                        // Cleared once the statements are queued, so a later confirmation does not
                        // queue the same additions again.
                        _addedAddress.Clear();

                        // Pumps the message queue so the wait form keeps repainting during the
                        // long save; the handler does this after each step for the same reason.
                        Application.DoEvents();
                    }

                    // Thermostat devices follow the same two-statement pattern against
                    // ENVIRONMENT_DEVICES. The access command columns get empty strings and both
                    // scenario IDs get -1.
                    if (_addedThermostat.Count > 0)
                    {
                        for (int s = 0; s < _addedThermostat.Count; s++)
                        {
                            sqlRequests.Add("IF NOT EXISTS (SELECT ID FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _addedThermostat[s] + ") BEGIN INSERT INTO ENVIRONMENT_DEVICES (ID_ENVIRONMENT,ID_DEVICE,USERNAME,[TIMESTAMP],[VALID_ACCESS_COMMANDS],[INVALID_ACCESS_COMMANDS],[VALID_ACCESS_IDSCENARIO],[INVALID_ACCESS_IDSCENARIO]) VALUES (" + _idEnv + "," + _addedThermostat[s] + ",'" + Globals.CurrentUserLogged.Username + "',GETDATE(),'','',-1,-1) END;");
                            sqlRequests.Add("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE,ID_ENVIRONMENT,USERNAME,TIMESTAMP,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO) SELECT " + _addedThermostat[s] + ",SUITE_ID,'" + Globals.CurrentUserLogged.Username + "', GETDATE(), '', '', -1, -1 FROM [ENVIRONMENT_DEVICES] EnvDev INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID = EnvDev.ID_ENVIRONMENT LEFT OUTER JOIN [ENVIRONMENT_DEVICES] EnvDevSuite ON EnvDevSuite.ID_ENVIRONMENT = ENVIRONMENT_SUITE.SUITE_ID AND EnvDevSuite.ID_DEVICE = EnvDev.ID_DEVICE WHERE EnvDev.[ID_ENVIRONMENT]=" + _idEnv + " AND EnvDevSuite.ID IS NULL");
                        }

                        _addedThermostat.Clear();

                        Application.DoEvents();
                    }

                    // Blind and shutter actuators are linked with the same ENVIRONMENT_DEVICES
                    // statements as thermostats.
                    if (_addedBlindShutterActuator.Count > 0)
                    {
                        for (int s = 0; s < _addedBlindShutterActuator.Count; s++)
                        {
                            sqlRequests.Add("IF NOT EXISTS (SELECT ID FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _addedBlindShutterActuator[s] + ") BEGIN INSERT INTO ENVIRONMENT_DEVICES (ID_ENVIRONMENT,ID_DEVICE,USERNAME,[TIMESTAMP],[VALID_ACCESS_COMMANDS],[INVALID_ACCESS_COMMANDS],[VALID_ACCESS_IDSCENARIO],[INVALID_ACCESS_IDSCENARIO]) VALUES (" + _idEnv + "," + _addedBlindShutterActuator[s] + ",'" + Globals.CurrentUserLogged.Username + "',GETDATE(),'','',-1,-1) END;");
                            sqlRequests.Add("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE,ID_ENVIRONMENT,USERNAME,TIMESTAMP,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO) SELECT " + _addedBlindShutterActuator[s] + ",SUITE_ID,'" + Globals.CurrentUserLogged.Username + "', GETDATE(), '', '', -1, -1 FROM [ENVIRONMENT_DEVICES] EnvDev INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID = EnvDev.ID_ENVIRONMENT LEFT OUTER JOIN [ENVIRONMENT_DEVICES] EnvDevSuite ON EnvDevSuite.ID_ENVIRONMENT = ENVIRONMENT_SUITE.SUITE_ID AND EnvDevSuite.ID_DEVICE = EnvDev.ID_DEVICE WHERE EnvDev.[ID_ENVIRONMENT]=" + _idEnv + " AND EnvDevSuite.ID IS NULL");
                        }

                        _addedBlindShutterActuator.Clear();

                        Application.DoEvents();
                    }

                    // DALI gateways are linked with the same ENVIRONMENT_DEVICES statements as
                    // thermostats.
                    if (_addedDALIGateway.Count > 0)
                    {
                        for (int s = 0; s < _addedDALIGateway.Count; s++)
                        {
                            sqlRequests.Add("IF NOT EXISTS (SELECT ID FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _addedDALIGateway[s] + ") BEGIN INSERT INTO ENVIRONMENT_DEVICES (ID_ENVIRONMENT,ID_DEVICE,USERNAME,[TIMESTAMP],[VALID_ACCESS_COMMANDS],[INVALID_ACCESS_COMMANDS],[VALID_ACCESS_IDSCENARIO],[INVALID_ACCESS_IDSCENARIO]) VALUES (" + _idEnv + "," + _addedDALIGateway[s] + ",'" + Globals.CurrentUserLogged.Username + "',GETDATE(),'','',-1,-1) END;");
                            sqlRequests.Add("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE,ID_ENVIRONMENT,USERNAME,TIMESTAMP,VALID_ACCESS_COMMANDS,INVALID_ACCESS_COMMANDS,VALID_ACCESS_IDSCENARIO,INVALID_ACCESS_IDSCENARIO) SELECT " + _addedDALIGateway[s] + ",SUITE_ID,'" + Globals.CurrentUserLogged.Username + "', GETDATE(), '', '', -1, -1 FROM [ENVIRONMENT_DEVICES] EnvDev INNER JOIN ENVIRONMENT_SUITE ON ENVIRONMENT_SUITE.ROOM_ID = EnvDev.ID_ENVIRONMENT LEFT OUTER JOIN [ENVIRONMENT_DEVICES] EnvDevSuite ON EnvDevSuite.ID_ENVIRONMENT = ENVIRONMENT_SUITE.SUITE_ID AND EnvDevSuite.ID_DEVICE = EnvDev.ID_DEVICE WHERE EnvDev.[ID_ENVIRONMENT]=" + _idEnv + " AND EnvDevSuite.ID IS NULL");
                        }

                        _addedDALIGateway.Clear();

                        Application.DoEvents();
                    }

                    // The addition batch runs before any state box is saved, so the room and suite
                    // links exist when the boxes and their extra addresses are written below.
                    if (sqlRequests.Count > 0)
                    {
                        //esegue le richieste
                        Globals.BigQuery.ExecuteNonQueryRequest(sqlRequests);
                    }

                    // Emptied so the same list can collect the deletion batch later.
                    sqlRequests.Clear();

                    Application.DoEvents();

                    // Builds the room's suite IDs as one string. FOR XML PATH joins '|' plus each
                    // LTRIM(STR()) ID, STUFF drops the leading '|', and ISNULL returns '' when
                    // there are no suites. Suites 12 and 15 give "|12|15", then "12|15", then the
                    // array {"12","15"}. With no suites the split gives {""}, which is why every
                    // suite loop below skips empty entries.
                    suites = Globals.BigQuery.GetScalarRequestValue("SELECT ISNULL(STUFF((SELECT '|' + LTRIM(STR(SUITE_ID)) FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + " FOR XML PATH ('')),1,1,''),'') AS Suites").Split('|');
                    // Read once from the SETTINGS table and passed to every CreateStateBox call
                    // below.
                    isAnalyticDevice = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[] { }, new string[] { }, "NAME", "GenericAnalyticDevice_DetailsShowHeader", "VALUE", true, true);
                    #region DATAPOINTS

                    // Normalizes each room datapoint box before saving it. A square box with a
                    // visible header gets the 180:50 ratio: height 50 gives width 180*50/50 = 180,
                    // and height 75 gives 270. A box with no header that is not square is made
                    // square, with width equal to height. A non-square box with a header and a
                    // square box without one are left unchanged.
                    for (index1 = 0; index1 < _stateBoxes.Count; index1++)
                    {
                        if (((WCSRootStateBox)_stateBoxes[index1]).HeaderVisible == true && ((WCSRootStateBox)_stateBoxes[index1]).Height == ((WCSRootStateBox)_stateBoxes[index1]).Width)
                        {
                            ((WCSRootStateBox)_stateBoxes[index1]).Width = 180 * ((WCSRootStateBox)_stateBoxes[index1]).Height / 50;
                        }
                        else if (((WCSRootStateBox)_stateBoxes[index1]).HeaderVisible == false && ((WCSRootStateBox)_stateBoxes[index1]).Height != ((WCSRootStateBox)_stateBoxes[index1]).Width)
                        {
                            ((WCSRootStateBox)_stateBoxes[index1]).Width = ((WCSRootStateBox)_stateBoxes[index1]).Height;
                        }

                        // The room's own box is saved first; the suite copies below take their
                        // values from it.
                        _stateBoxes[index1].SaveChanges(Globals.CurrentUserLogged.Username);

                        // Mirrors the box into each suite, matching by address command and
                        // instance GUID. With no match, a new box is created in the suite's custom
                        // interface at a point returned by WCSGetWidgetPoint, with the fixed 180
                        // by 50 size rather than the room box's size. With a match, only the
                        // images, header, click action, state flag and visibility are copied, so
                        // position and size stay as set in the suite.
                        for (already = 0; already <= suites.GetUpperBound(0); already++)
                        {
                            if (suites[already] != "")
                            {
                                // When this lookup returns false, the suite gets no datapoint
                                // copy; unlike the device kinds, there is no fallback lookup by
                                // custom interface ID here.
                                if (Globals.BigQuery.WCSGetStateBoxesByIDEnvironment(Convert.ToInt32(suites[already]), false, out customStateBoxes))
                                {
                                    index2 = customStateBoxes.FindIndex((global::BIG.Database.WCS.DBClasses.WCSStateBox stateBox) =>
                                    {
                                        return (stateBox.AddressCommand == _stateBoxes[index1].AddressCommand) && (stateBox.InstanceGuid == _stateBoxes[index1].InstanceGuid);
                                    });

                                    if (index2 < 0)
                                    {
                                        testStateBox = new global::BIG.Database.WCS.DBClasses.WCSStateBox(Globals.BigLogger, Globals.BigQuery);

                                        // The suite's custom interface ID comes from its first
                                        // existing box, so this path needs the returned list to
                                        // hold at least one box.
                                        testStateBox.IDCustomInterface = customStateBoxes[0].IDCustomInterface;
                                        testStateBox.Visible = _stateBoxes[index1].Visible;
                                        // A hidden box gets Function -1; every box created or
                                        // updated below follows the same rule.
                                        if (testStateBox.Visible == false)
                                        {
                                            testStateBox.Function = -1;
                                        }
                                        // Requests a free position for a 180 wide address widget
                                        // in the suite's interface, within the main form's widget
                                        // container width.
                                        Globals.BigQuery.WCSGetWidgetPoint(customStateBoxes[0].IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.Address, true, out positionXOfCalculatedStateBox, out positionYOfCalculatedStateBox);
                                        testStateBox.Left = positionXOfCalculatedStateBox;
                                        testStateBox.Top = positionYOfCalculatedStateBox;
                                        testStateBox.Height = 50;
                                        testStateBox.Width = 180;
                                        testStateBox.AddressCommand = _stateBoxes[index1].AddressCommand;
                                        testStateBox.AddressState = _stateBoxes[index1].AddressState;
                                        testStateBox.AddressCommandName = _stateBoxes[index1].AddressCommandName;
                                        testStateBox.AddressStateName = _stateBoxes[index1].AddressStateName;
                                        testStateBox.InstanceGuid = _stateBoxes[index1].InstanceGuid;
                                        testStateBox.HeaderText = ((WCSRootStateBox)_stateBoxes[index1]).HeaderText;
                                        testStateBox.HeaderVisible = ((WCSRootStateBox)_stateBoxes[index1]).HeaderVisible; ;
                                        testStateBox.StateVisible = _stateBoxes[index1].StateVisible;
                                        testStateBox.IDImageOn = _stateBoxes[index1].IDImageOn;
                                        testStateBox.IDImageOff = _stateBoxes[index1].IDImageOff;
                                        testStateBox.OnClick = _stateBoxes[index1].OnClick;
                                        testStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        // For an existing suite box, only the display settings are
                                        // synchronised.
                                        customStateBoxes[index2].IDImageOff = _stateBoxes[index1].IDImageOff;
                                        customStateBoxes[index2].IDImageOn = _stateBoxes[index1].IDImageOn;
                                        ((WCSRootStateBox)customStateBoxes[index2]).HeaderVisible = ((WCSRootStateBox)_stateBoxes[index1]).HeaderVisible;
                                        customStateBoxes[index2].OnClick = _stateBoxes[index1].OnClick;
                                        customStateBoxes[index2].StateVisible = _stateBoxes[index1].StateVisible;
                                        ((WCSRootStateBox)customStateBoxes[index2]).HeaderText = ((WCSRootStateBox)_stateBoxes[index1]).HeaderText;
                                        ((WCSRootStateBox)customStateBoxes[index2]).Visible = ((WCSRootStateBox)_stateBoxes[index1]).Visible;
                                        if (((WCSRootStateBox)customStateBoxes[index2]).Visible == false)
                                        {
                                            ((WCSRootStateBox)customStateBoxes[index2]).Function = -1;
                                        }
                                        customStateBoxes[index2].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }

                                Application.DoEvents();
                            }
                        }

                        Application.DoEvents();
                    }

                    #endregion

                    #region THERMOSTATS

                    // Thermostat pass. For each distinct device, the custom descriptions are
                    // updated and, for a box whose ID is below 1, the device's addresses are read.
                    // The box is then saved, those addresses are linked to the room and turned
                    // into state boxes in the box's interface, and the thermostat is mirrored into
                    // each suite.
                    for (j = 0; j < _thermostatStateBoxes.Count; j++)
                    {
                        // Reset on every iteration, so addresses are processed only for the first
                        // box of an unseen device whose box ID is below 1.
                        additionalAddresses = null;

                        if (!sillymentAlreadyAddedDevices.Contains(_thermostatStateBoxes[j].IDDevice))
                        {
                            if (Globals.BigQuery.GetDeviceByID(_thermostatStateBoxes[j].IDDevice, out testDevice))
                            {
                                // Only devices whose IDMelvetoDevice equals the configured
                                // thermostat type get their custom descriptions set; the Light and
                                // Despair indexes both receive the box header text.
                                if (testDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                                {
                                    testDevice.SetCustomDescription((int)BIG.Static.Enum.BIGDevice_CustomDescriptionIndex.Light, ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderText);
                                    testDevice.SetCustomDescription((int)BIG.Static.Enum.BIGDevice_CustomDescriptionIndex.Despair, ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderText);
                                    testDevice.SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }

                            // The ID test is made before SaveChanges below, so it reflects the box
                            // as it was before this save.
                            if (_thermostatStateBoxes[j].ID < 1)
                            {
                                Globals.BigQuery.GetAddressesByIDDevice(_thermostatStateBoxes[j].IDDevice, out additionalAddresses);
                            }

                            // Recorded even when the device lookup fails, so a device is never
                            // processed twice in this pass.
                            sillymentAlreadyAddedDevices.Add(_thermostatStateBoxes[j].IDDevice);
                        }

                        // Saved for every box, whether or not its device was already seen in this
                        // pass.
                        _thermostatStateBoxes[j].SaveChanges(Globals.CurrentUserLogged.Username);

                        if (additionalAddresses != null)
                        {
                            // Addresses whose text contains "FPR" are not linked to the room, but
                            // every address of the device, those included, gets a state box.
                            for (d = 0; d < additionalAddresses.Count; d++)
                            {
                                if (!additionalAddresses[d].Address.Contains("FPR"))
                                {
                                    // This three-argument overload counts the matching
                                    // ENVIRONMENT_ADDRESSES rows. A link is inserted only when the
                                    // count is 0, so existing links are not duplicated.
                                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + additionalAddresses[d].ID + " AND ID_ENVIRONMENT=" + _idEnv)) == 0)
                                    {
                                        new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = additionalAddresses[d].ID, IDEnvironment = _idEnv }.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }//if not add it as a property
                                }

                                // Placement is left to CreateStateBox, which receives the
                                // thermostat box's interface ID, the container width and the
                                // analytic-device setting.
                                WCSStateBoxManager.CreateStateBox(((WCSRootStateBox)_thermostatStateBoxes[j]).IDCustomInterface, additionalAddresses[d], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                            }
                        }

                        // Mirrors the thermostat into each suite, matching on device ID and
                        // AB_Thermostat. A new suite box is 150 by 75 and copies device, header,
                        // AB_Thermostat and Semplified. An existing box gets only header,
                        // visibility and Semplified.
                        for (already = 0; already <= suites.GetUpperBound(0); already++)
                        {
                            if (suites[already] != "")
                            {
                                if (Globals.BigQuery.WCSGetThermostatStateBoxesByIDEnvironment(Convert.ToInt32(suites[already]), false, out customThermostats))
                                {
                                    index2 = customThermostats.FindIndex((global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox thermoBox) =>
                                    {
                                        return (thermoBox.IDDevice == _thermostatStateBoxes[j].IDDevice) && (thermoBox.AB_Thermostat == _thermostatStateBoxes[j].AB_Thermostat);
                                    });

                                    if (index2 < 0)
                                    {
                                        testThermostatStateBox = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);

                                        testThermostatStateBox.IDCustomInterface = customThermostats[0].IDCustomInterface;
                                        testThermostatStateBox.Visible = _thermostatStateBoxes[j].Visible;

                                        if (testThermostatStateBox.Visible == false)
                                        {
                                            testThermostatStateBox.Function = -1;
                                        }

                                        // Thermostat widgets request a 150 wide slot, which
                                        // matches the 150 by 75 size set next.
                                        Globals.BigQuery.WCSGetWidgetPoint(testThermostatStateBox.IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 150, MelvetoWCS_WidgetKind.Thermostat, true, out positionXOfCalculatedThermostatStateBox, out positionYOfCalculatedThermostatStateBox);
                                        testThermostatStateBox.Left = positionXOfCalculatedThermostatStateBox;
                                        testThermostatStateBox.Top = positionYOfCalculatedThermostatStateBox;
                                        testThermostatStateBox.Height = 75;
                                        testThermostatStateBox.Width = 150;
                                        testThermostatStateBox.IDDevice = _thermostatStateBoxes[j].IDDevice;
                                        testThermostatStateBox.DeviceAddress = _thermostatStateBoxes[j].DeviceAddress;
                                        testThermostatStateBox.DeviceName = _thermostatStateBoxes[j].DeviceName;
                                        testThermostatStateBox.HeaderText = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderText;
                                        testThermostatStateBox.HeaderVisible = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderVisible;
                                        testThermostatStateBox.AB_Thermostat = _thermostatStateBoxes[j].AB_Thermostat;
                                        testThermostatStateBox.Semplified = _thermostatStateBoxes[j].Semplified;
                                        testThermostatStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        ((WCSRootStateBox)customThermostats[index2]).HeaderVisible = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderVisible;
                                        ((WCSRootStateBox)customThermostats[index2]).HeaderText = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderText;
                                        ((WCSRootStateBox)customThermostats[index2]).Visible = ((WCSRootStateBox)_thermostatStateBoxes[j]).Visible;
                                        if (((WCSRootStateBox)customThermostats[index2]).Visible == false)
                                        {
                                            ((WCSRootStateBox)customThermostats[index2]).Function = -1;
                                        }
                                        customThermostats[index2].Semplified = _thermostatStateBoxes[j].Semplified;
                                        customThermostats[index2].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                                else
                                {
                                    // When the suite's thermostat boxes cannot be read, the
                                    // suite's custom interface ID is looked up directly and held
                                    // in positionYOfCalculatedStateBox. If the scalar does not
                                    // parse as an integer, the suite is skipped. Otherwise the
                                    // created box uses that ID both as its interface and for the
                                    // position request.
                                    if (int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[already]), out positionYOfCalculatedStateBox))
                                    {
                                        testThermostatStateBox = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);

                                        testThermostatStateBox.IDCustomInterface = positionYOfCalculatedStateBox;
                                        testThermostatStateBox.Visible = _thermostatStateBoxes[j].Visible;

                                        if (testThermostatStateBox.Visible == false)
                                        {
                                            testThermostatStateBox.Function = -1;
                                        }

                                        Globals.BigQuery.WCSGetWidgetPoint(positionYOfCalculatedStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 150, MelvetoWCS_WidgetKind.Thermostat, true, out positionXOfCalculatedThermostatStateBox, out positionYOfCalculatedThermostatStateBox);
                                        testThermostatStateBox.Left = positionXOfCalculatedThermostatStateBox;
                                        testThermostatStateBox.Top = positionYOfCalculatedThermostatStateBox;
                                        testThermostatStateBox.Height = 75;
                                        testThermostatStateBox.Width = 150;
                                        testThermostatStateBox.IDDevice = _thermostatStateBoxes[j].IDDevice;
                                        testThermostatStateBox.DeviceAddress = _thermostatStateBoxes[j].DeviceAddress;
                                        testThermostatStateBox.DeviceName = _thermostatStateBoxes[j].DeviceName;
                                        testThermostatStateBox.HeaderText = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderText;
                                        testThermostatStateBox.HeaderVisible = ((WCSRootStateBox)_thermostatStateBoxes[j]).HeaderVisible;
                                        testThermostatStateBox.AB_Thermostat = _thermostatStateBoxes[j].AB_Thermostat;
                                        testThermostatStateBox.Semplified = _thermostatStateBoxes[j].Semplified;
                                        testThermostatStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }


                                Application.DoEvents();
                            }
                        }

                        Application.DoEvents();
                    }

                    // Second thermostat pass. Unlike the first, it loads addresses for every
                    // distinct device whatever the box ID. For each suite with a parseable custom
                    // interface ID, it links the addresses without "FPR" to that suite and creates
                    // state boxes there; addresses containing "FPR" get no state box in this pass.
                    sillymentAlreadyAddedDevices.Clear();

                    for (d = 0; d < _thermostatStateBoxes.Count; d++)
                    {
                        additionalAddresses = null;

                        if (!sillymentAlreadyAddedDevices.Contains(_thermostatStateBoxes[d].IDDevice))
                        {
                            Globals.BigQuery.GetAddressesByIDDevice(_thermostatStateBoxes[d].IDDevice, out additionalAddresses);

                            sillymentAlreadyAddedDevices.Add(_thermostatStateBoxes[d].IDDevice);
                        }

                        if (additionalAddresses != null)
                        {
                            // j is reused as the suite index and k receives the suite's custom
                            // interface ID; both are set again before their next use.
                            for (j = 0; j <= suites.GetUpperBound(0); j++)
                            {
                                if (suites[j] != "" && int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[j]), out k))
                                {
                                    for (int l = 0; l < additionalAddresses.Count; l++)
                                    {
                                        if (!additionalAddresses[l].Address.Contains("FPR"))
                                        {
                                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + additionalAddresses[l].ID + " AND ID_ENVIRONMENT=" + suites[j])) == 0)
                                            {
                                                new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = additionalAddresses[l].ID, IDEnvironment = Convert.ToInt32(suites[j]) }.SaveChanges(Globals.CurrentUserLogged.Username);
                                            }//if not add it as a property

                                            WCSStateBoxManager.CreateStateBox(k, additionalAddresses[l], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                                        }

                                        Application.DoEvents();
                                    }
                                }
                            }
                        }
                    }

                    sillymentAlreadyAddedDevices.Clear();

                    #endregion

                    #region DALIGATEWAYS

                    // DALI gateway pass. It has the same shape as the thermostat pass but no
                    // description update. Only boxes with ID below 1 load their device's
                    // addresses, and addresses containing "FPR" get neither a room link nor a
                    // state box.
                    for (k = 0; k < _daliGatewayStateBoxes.Count; k++)
                    {
                        additionalAddresses = null;

                        if (!sillymentAlreadyAddedDevices.Contains(_daliGatewayStateBoxes[k].IDDevice))
                        {
                            if (_daliGatewayStateBoxes[k].ID < 1)
                            {
                                Globals.BigQuery.GetAddressesByIDDevice(_daliGatewayStateBoxes[k].IDDevice, out additionalAddresses);
                            }

                            sillymentAlreadyAddedDevices.Add(_daliGatewayStateBoxes[k].IDDevice);
                        }

                        // Saved for every box; the address work above runs at most once per
                        // device.
                        _daliGatewayStateBoxes[k].SaveChanges(Globals.CurrentUserLogged.Username);

                        if (additionalAddresses != null)
                        {
                            for (d = 0; d < additionalAddresses.Count; d++)
                            {
                                if (!additionalAddresses[d].Address.Contains("FPR"))
                                {
                                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + additionalAddresses[d].ID + " AND ID_ENVIRONMENT=" + _idEnv)) == 0)
                                    {
                                        new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = additionalAddresses[d].ID, IDEnvironment = _idEnv }.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }//if not add it as a property

                                    WCSStateBoxManager.CreateStateBox(((WCSRootStateBox)_daliGatewayStateBoxes[k]).IDCustomInterface, additionalAddresses[d], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                                }
                            }
                        }

                        for (already = 0; already <= suites.GetUpperBound(0); already++)
                        {
                            if (suites[already] != "")
                            {
                                // Boxes are matched on device ID and channel. The suite's list is
                                // first requested as DALI gateway boxes, with the extra true
                                // argument. If that call returns false, the dimmer box query fills
                                // the same list, and if that also fails the suite's interface ID
                                // is looked up directly. All three paths create 180 by 50
                                // DALIGateway widgets.
                                if (Globals.BigQuery.WCSGetDALIGatewayStateBoxesByIDEnvironment(Convert.ToInt32(suites[already]), false, out customDALIGateways, true))
                                {
                                    index3 = customDALIGateways.FindIndex((global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox daliBox) =>
                                    {
                                        return (daliBox.IDDevice == _daliGatewayStateBoxes[k].IDDevice) && (daliBox.Channel == _daliGatewayStateBoxes[k].Channel);
                                    });

                                    if (index3 < 0)
                                    {
                                        testDALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);

                                        // As for datapoints, taking the interface ID from the
                                        // first listed box needs a non-empty list.
                                        testDALIGatewayStateBox.IDCustomInterface = ((WCSRootStateBox)customDALIGateways[0]).IDCustomInterface;
                                        testDALIGatewayStateBox.Visible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).Visible;

                                        if (testDALIGatewayStateBox.Visible == false)
                                        {
                                            testDALIGatewayStateBox.Function = -1;
                                        }

                                        Globals.BigQuery.WCSGetWidgetPoint(((WCSRootStateBox)customDALIGateways[0]).IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.DALIGateway, true, out positionXOfCalculatedStateBox, out positionYOfCalculatedStateBox);
                                        testDALIGatewayStateBox.Left = positionXOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Top = positionYOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Height = 50;
                                        testDALIGatewayStateBox.Width = 180;
                                        testDALIGatewayStateBox.IDDevice = _daliGatewayStateBoxes[k].IDDevice;
                                        testDALIGatewayStateBox.DeviceAddress = _daliGatewayStateBoxes[k].DeviceAddress;
                                        testDALIGatewayStateBox.HeaderText = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderText;
                                        testDALIGatewayStateBox.DeviceName = _daliGatewayStateBoxes[k].DeviceName;
                                        testDALIGatewayStateBox.HeaderVisible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderVisible;
                                        testDALIGatewayStateBox.Channel = _daliGatewayStateBoxes[k].Channel;
                                        testDALIGatewayStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        ((WCSRootStateBox)customDALIGateways[index3]).HeaderVisible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderVisible;
                                        ((WCSRootStateBox)customDALIGateways[index3]).HeaderText = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderText;
                                        ((WCSRootStateBox)customDALIGateways[index3]).Visible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).Visible;
                                        if (((WCSRootStateBox)customDALIGateways[index3]).Visible == false)
                                        {
                                            ((WCSRootStateBox)customDALIGateways[index3]).Function = -1;
                                        }
                                        customDALIGateways[index3].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                                else if (Globals.BigQuery.WCSGetDimmerStateBoxesByIDEnvironment(Convert.ToInt32(suites[already]), false, out customDALIGateways))
                                {
                                    index3 = customDALIGateways.FindIndex((global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox daliBox) =>
                                    {
                                        return (daliBox.IDDevice == _daliGatewayStateBoxes[k].IDDevice) && (daliBox.Channel == _daliGatewayStateBoxes[k].Channel);
                                    });

                                    if (index3 < 0)
                                    {
                                        testDALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);

                                        testDALIGatewayStateBox.IDCustomInterface = ((WCSRootStateBox)customDALIGateways[0]).IDCustomInterface;
                                        testDALIGatewayStateBox.Visible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).Visible;

                                        if (testDALIGatewayStateBox.Visible == false)
                                        {
                                            testDALIGatewayStateBox.Function = -1;
                                        }

                                        Globals.BigQuery.WCSGetWidgetPoint(((WCSRootStateBox)customDALIGateways[0]).IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.DALIGateway, true, out positionXOfCalculatedStateBox, out positionYOfCalculatedStateBox);
                                        testDALIGatewayStateBox.Left = positionXOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Top = positionYOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Height = 50;
                                        testDALIGatewayStateBox.Width = 180;
                                        testDALIGatewayStateBox.IDDevice = _daliGatewayStateBoxes[k].IDDevice;
                                        testDALIGatewayStateBox.DeviceAddress = _daliGatewayStateBoxes[k].DeviceAddress;
                                        testDALIGatewayStateBox.HeaderText = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderText;
                                        testDALIGatewayStateBox.DeviceName = _daliGatewayStateBoxes[k].DeviceName;
                                        testDALIGatewayStateBox.HeaderVisible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderVisible;
                                        testDALIGatewayStateBox.Channel = _daliGatewayStateBoxes[k].Channel;
                                        testDALIGatewayStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        ((WCSRootStateBox)customDALIGateways[index3]).HeaderVisible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderVisible;
                                        ((WCSRootStateBox)customDALIGateways[index3]).HeaderText = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderText;
                                        ((WCSRootStateBox)customDALIGateways[index3]).Visible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).Visible;
                                        if (((WCSRootStateBox)customDALIGateways[index3]).Visible == false)
                                        {
                                            ((WCSRootStateBox)customDALIGateways[index3]).Function = -1;
                                        }
                                        customDALIGateways[index3].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                                else
                                {
                                    // x holds the suite's custom interface ID; a result that does
                                    // not parse as an integer skips the suite.
                                    if (int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[already]), out x))
                                    {
                                        testDALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);
                                        testDALIGatewayStateBox.IDCustomInterface = x;
                                        testDALIGatewayStateBox.Visible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).Visible;

                                        if (testDALIGatewayStateBox.Visible == false)
                                        {
                                            testDALIGatewayStateBox.Function = -1;
                                        }

                                        Globals.BigQuery.WCSGetWidgetPoint(x, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.DALIGateway, true, out positionXOfCalculatedStateBox, out positionYOfCalculatedStateBox);
                                        testDALIGatewayStateBox.Left = positionXOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Top = positionYOfCalculatedStateBox;
                                        testDALIGatewayStateBox.Height = 50;
                                        testDALIGatewayStateBox.Width = 180;
                                        testDALIGatewayStateBox.IDDevice = _daliGatewayStateBoxes[k].IDDevice;
                                        testDALIGatewayStateBox.DeviceAddress = _daliGatewayStateBoxes[k].DeviceAddress;
                                        testDALIGatewayStateBox.HeaderText = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderText;
                                        testDALIGatewayStateBox.DeviceName = _daliGatewayStateBoxes[k].DeviceName;
                                        testDALIGatewayStateBox.HeaderVisible = ((WCSRootStateBox)_daliGatewayStateBoxes[k]).HeaderVisible;
                                        testDALIGatewayStateBox.Channel = _daliGatewayStateBoxes[k].Channel;
                                        testDALIGatewayStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }

                                Application.DoEvents();
                            }
                        }

                        Application.DoEvents();
                    }

                    // Second DALI pass, identical to the second thermostat pass: addresses of
                    // every distinct device are linked to each suite that has a custom interface,
                    // and a box is created there for each address without "FPR".
                    sillymentAlreadyAddedDevices.Clear();

                    for (d = 0; d < _daliGatewayStateBoxes.Count; d++)
                    {
                        additionalAddresses = null;

                        if (!sillymentAlreadyAddedDevices.Contains(_daliGatewayStateBoxes[d].IDDevice))
                        {
                            Globals.BigQuery.GetAddressesByIDDevice(_daliGatewayStateBoxes[d].IDDevice, out additionalAddresses);

                            sillymentAlreadyAddedDevices.Add(_daliGatewayStateBoxes[d].IDDevice);
                        }

                        if (additionalAddresses != null)
                        {
                            for (j = 0; j <= suites.GetUpperBound(0); j++)
                            {
                                if (suites[j] != "" && int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[j]), out k))
                                {
                                    for (int l = 0; l < additionalAddresses.Count; l++)
                                    {
                                        if (!additionalAddresses[l].Address.Contains("FPR"))
                                        {
                                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + additionalAddresses[l].ID + " AND ID_ENVIRONMENT=" + suites[j])) == 0)
                                            {
                                                new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = additionalAddresses[l].ID, IDEnvironment = Convert.ToInt32(suites[j]) }.SaveChanges(Globals.CurrentUserLogged.Username);
                                            }//if not add it as a property

                                            WCSStateBoxManager.CreateStateBox(k, additionalAddresses[l], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                                        }

                                        Application.DoEvents();
                                    }
                                }
                            }
                        }
                    }

                    sillymentAlreadyAddedDevices.Clear();

                    #endregion

                    #region BLINDSHUTTERACTUATORS

                    // Blind and shutter actuator pass. It matches suite boxes on device ID and
                    // Output, uses its own tracking list, and places new boxes through
                    // widgetPositionX and widgetPositionY. Only boxes with ID below 1 load
                    // addresses, and addresses containing "FPR" are skipped entirely.
                    for (pp = 0; pp < _blindShutterStateBoxes.Count; pp++)
                    {
                        bsaAdditionalAddresses = null;

                        if (!sillymentbsaAlreadyAddedDevices.Contains(_blindShutterStateBoxes[pp].IDDevice))
                        {
                            if (_blindShutterStateBoxes[pp].ID < 1)
                            {
                                Globals.BigQuery.GetAddressesByIDDevice(_blindShutterStateBoxes[pp].IDDevice, out bsaAdditionalAddresses);
                            }

                            sillymentbsaAlreadyAddedDevices.Add(_blindShutterStateBoxes[pp].IDDevice);
                        }

                        _blindShutterStateBoxes[pp].SaveChanges(Globals.CurrentUserLogged.Username);

                        if (bsaAdditionalAddresses != null)
                        {
                            for (bsax = 0; bsax < bsaAdditionalAddresses.Count; bsax++)
                            {
                                if (!bsaAdditionalAddresses[bsax].Address.Contains("FPR"))
                                {
                                    if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + bsaAdditionalAddresses[bsax].ID + " AND ID_ENVIRONMENT=" + _idEnv)) == 0)
                                    {
                                        new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = bsaAdditionalAddresses[bsax].ID, IDEnvironment = _idEnv }.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }//if not add it as a property

                                    WCSStateBoxManager.CreateStateBox(((WCSRootStateBox)_blindShutterStateBoxes[pp]).IDCustomInterface, bsaAdditionalAddresses[bsax], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                                }
                            }
                        }

                        for (already = 0; already <= suites.GetUpperBound(0); already++)
                        {
                            if (suites[already] != "")
                            {
                                // When this list cannot be read, the suite is handled by the
                                // direct interface lookup below instead.
                                if (Globals.BigQuery.WCSGetBlindShutterActuatorStateBoxesByIDEnvironment(Convert.ToInt32(suites[already]), false, out customBlindShutterActuator))
                                {
                                    index4 = customBlindShutterActuator.FindIndex((global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox blindBox) =>
                                    {
                                        return (blindBox.IDDevice == _blindShutterStateBoxes[pp].IDDevice) && (blindBox.Output == _blindShutterStateBoxes[pp].Output);
                                    });

                                    if (index4 < 0)
                                    {
                                        testBlindShutterStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);

                                        // Taking the interface ID from the first listed box needs
                                        // a non-empty list.
                                        testBlindShutterStateBox.IDCustomInterface = ((WCSRootStateBox)customBlindShutterActuator[0]).IDCustomInterface;
                                        testBlindShutterStateBox.Visible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).Visible;

                                        if (testBlindShutterStateBox.Visible == false)
                                        {
                                            testBlindShutterStateBox.Function = -1;
                                        }

                                        // Requests a 180 wide BlindShutterActuator slot, matching
                                        // the 180 by 50 size set next.
                                        Globals.BigQuery.WCSGetWidgetPoint(testBlindShutterStateBox.IDCustomInterface, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out widgetPositionX, out widgetPositionY);
                                        testBlindShutterStateBox.Left = widgetPositionX;
                                        testBlindShutterStateBox.Top = widgetPositionY;
                                        testBlindShutterStateBox.Height = 50;
                                        testBlindShutterStateBox.Width = 180;
                                        testBlindShutterStateBox.IDDevice = _blindShutterStateBoxes[pp].IDDevice;
                                        testBlindShutterStateBox.DeviceAddress = _blindShutterStateBoxes[pp].DeviceAddress;
                                        testBlindShutterStateBox.DeviceName = _blindShutterStateBoxes[pp].DeviceName;
                                        testBlindShutterStateBox.HeaderText = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderText;
                                        testBlindShutterStateBox.HeaderVisible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderVisible;
                                        testBlindShutterStateBox.Output = _blindShutterStateBoxes[pp].Output;
                                        testBlindShutterStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                    else
                                    {
                                        ((WCSRootStateBox)customBlindShutterActuator[index4]).HeaderVisible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderVisible;
                                        ((WCSRootStateBox)customBlindShutterActuator[index4]).HeaderText = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderText;
                                        ((WCSRootStateBox)customBlindShutterActuator[index4]).Visible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).Visible;
                                        if (((WCSRootStateBox)customBlindShutterActuator[index4]).Visible == false)
                                        {
                                            ((WCSRootStateBox)customBlindShutterActuator[index4]).Function = -1;
                                        }
                                        customBlindShutterActuator[index4].SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }
                                else
                                {
                                    // x holds the suite's custom interface ID; a result that does
                                    // not parse as an integer skips the suite.
                                    if (int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[already]), out x))
                                    {
                                        testBlindShutterStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);
                                        testBlindShutterStateBox.IDCustomInterface = x;
                                        testBlindShutterStateBox.Visible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).Visible;

                                        if (testBlindShutterStateBox.Visible == false)
                                        {
                                            testBlindShutterStateBox.Function = -1;
                                        }

                                        Globals.BigQuery.WCSGetWidgetPoint(x, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out widgetPositionX, out widgetPositionY);
                                        testBlindShutterStateBox.Left = widgetPositionX;
                                        testBlindShutterStateBox.Top = widgetPositionY;
                                        testBlindShutterStateBox.Height = 50;
                                        testBlindShutterStateBox.Width = 180;
                                        testBlindShutterStateBox.IDDevice = _blindShutterStateBoxes[pp].IDDevice;
                                        testBlindShutterStateBox.DeviceAddress = _blindShutterStateBoxes[pp].DeviceAddress;
                                        testBlindShutterStateBox.DeviceName = _blindShutterStateBoxes[pp].DeviceName;
                                        testBlindShutterStateBox.HeaderText = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderText;
                                        testBlindShutterStateBox.HeaderVisible = ((WCSRootStateBox)_blindShutterStateBoxes[pp]).HeaderVisible;
                                        testBlindShutterStateBox.Output = _blindShutterStateBoxes[pp].Output;
                                        testBlindShutterStateBox.SaveChanges(Globals.CurrentUserLogged.Username);
                                    }
                                }

                                Application.DoEvents();
                            }
                        }

                        Application.DoEvents();
                    }

                    // Second actuator pass, the same as the other second passes; pp is reused as
                    // the suite index and j receives the suite's custom interface ID.
                    sillymentbsaAlreadyAddedDevices.Clear();

                    for (bsax = 0; bsax < _blindShutterStateBoxes.Count; bsax++)
                    {
                        bsaAdditionalAddresses = null;

                        if (!sillymentbsaAlreadyAddedDevices.Contains(_blindShutterStateBoxes[bsax].IDDevice))
                        {
                            Globals.BigQuery.GetAddressesByIDDevice(_blindShutterStateBoxes[bsax].IDDevice, out bsaAdditionalAddresses);

                            sillymentbsaAlreadyAddedDevices.Add(_blindShutterStateBoxes[bsax].IDDevice);
                        }

                        if (bsaAdditionalAddresses != null)
                        {
                            for (pp = 0; pp <= suites.GetUpperBound(0); pp++)
                            {
                                if (suites[pp] != "" && int.TryParse(Globals.BigQuery.GetScalarRequestValue("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + suites[pp]), out j))
                                {
                                    for (int l = 0; l < bsaAdditionalAddresses.Count; l++)
                                    {
                                        if (!bsaAdditionalAddresses[l].Address.Contains("FPR"))
                                        {
                                            if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(*)", "ENVIRONMENT_ADDRESSES", "ID_ADDRESS=" + bsaAdditionalAddresses[l].ID + " AND ID_ENVIRONMENT=" + suites[pp])) == 0)
                                            {
                                                new BIGEnvironmentAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive) { IDAddress = bsaAdditionalAddresses[l].ID, IDEnvironment = Convert.ToInt32(suites[pp]) }.SaveChanges(Globals.CurrentUserLogged.Username);
                                            }//if not add it as a property

                                            WCSStateBoxManager.CreateStateBox(j, bsaAdditionalAddresses[l], MainForm.WCSMainForm.WidgetContainerWidth, isAnalyticDevice);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    sillymentbsaAlreadyAddedDevices.Clear();

                    #endregion

                    // Each deleted address gives four statements. They unlink the address from the
                    // room and from its suites, then remove WCS_STATEBOX rows with the address's
                    // command and instance GUID from the suites' interfaces and from the room's
                    // interface. They are queued here and run in one batch after all the saves
                    // above.
                    if (_deletedAddress.Count > 0)
                    {
                        for (int l = 0; l < _deletedAddress.Count; l++)
                        {
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_ADDRESS=" + _deletedAddress[l] + ";");
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + _deletedAddress[l] + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            // The statement uses IN on a subquery over all the room's suites, so
                            // every suite interface is covered.
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")) AND ADDRESS_COMMAND=(SELECT ADDRESS FROM ADDRESSES WHERE ID=" + _deletedAddress[l] + ") AND INSTANCEGUID=(SELECT INSTANCEGUID FROM ADDRESSES WHERE ID=" + _deletedAddress[l] + ")");
                            // The room's interface is matched with = on a subquery, which expects
                            // one CUSTOM_INTERFACE row for the room.
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ") AND ADDRESS_COMMAND=(SELECT ADDRESS FROM ADDRESSES WHERE ID=" + _deletedAddress[l] + ") AND INSTANCEGUID=(SELECT INSTANCEGUID FROM ADDRESSES WHERE ID=" + _deletedAddress[l] + ")");
                        }

                        _deletedAddress.Clear();

                        Application.DoEvents();
                    }

                    // Each deleted thermostat gives eight statements covering both suites and
                    // room. They remove the device links, the links of every address the device
                    // owns through ADDRESSES_DEVICES, the plain state boxes whose command is one
                    // of those addresses, and the thermostat boxes for the device. The
                    // address-based state box deletes match on the command address only, not on
                    // the instance GUID.
                    if (_deletedThermostat.Count > 0)
                    {
                        for (int l = 0; l < _deletedThermostat.Count; l++)
                        {
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + _deletedThermostat[l] + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _deletedThermostat[l] + ";");
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedThermostat[l] + ") AND ID_ENVIRONMENT=" + _idEnv);
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedThermostat[l] + ") AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedThermostat[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedThermostat[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + "))");
                            sqlRequests.Add("DELETE WCS_THERMOSTAT_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")) AND ID_DEVICE=" + _deletedThermostat[l]);
                            sqlRequests.Add("DELETE WCS_THERMOSTAT_STATEBOX WHERE ID_DEVICE=" + _deletedThermostat[l] + " AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                        }

                        _deletedThermostat.Clear();

                        Application.DoEvents();
                    }

                    // Actuator deletions follow the thermostat pattern and end with
                    // WCS_BLINDSHUTTERACTUATOR_STATEBOX; the room-level delete there uses = on the
                    // room's interface subquery.
                    if (_deletedBlindShutterActuator.Count > 0)
                    {
                        for (int l = 0; l < _deletedBlindShutterActuator.Count; l++)
                        {
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _deletedBlindShutterActuator[l] + ";");
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + ") AND ID_ENVIRONMENT=" + _idEnv);
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + ") AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + "))");
                            sqlRequests.Add("DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")) AND ID_DEVICE=" + _deletedBlindShutterActuator[l]);
                            sqlRequests.Add("DELETE WCS_BLINDSHUTTERACTUATOR_STATEBOX WHERE ID_DEVICE=" + _deletedBlindShutterActuator[l] + " AND ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                        }

                        _deletedBlindShutterActuator.Clear();

                        Application.DoEvents();
                    }

                    // DALI gateway deletions follow the same eight-statement pattern and end with
                    // WCS_DALIGATEWAY_STATEBOX.
                    if (_deletedDALIGateway.Count > 0)
                    {
                        for (int l = 0; l < _deletedDALIGateway.Count; l++)
                        {
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_DEVICE=" + _deletedDALIGateway[l] + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT=" + _idEnv + " AND ID_DEVICE=" + _deletedDALIGateway[l] + ";");
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedDALIGateway[l] + ") AND ID_ENVIRONMENT=" + _idEnv);
                            sqlRequests.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedDALIGateway[l] + ") AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedDALIGateway[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                            sqlRequests.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND IN (SELECT ADDRESS FROM ADDRESSES WHERE ID IN (SELECT ID_ADDRESS FROM ADDRESSES_DEVICES WHERE ID_DEVICE=" + _deletedDALIGateway[l] + ")) AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + "))");
                            sqlRequests.Add("DELETE WCS_DALIGATEWAY_STATEBOX WHERE ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + _idEnv + ")) AND ID_DEVICE=" + _deletedDALIGateway[l]);
                            sqlRequests.Add("DELETE WCS_DALIGATEWAY_STATEBOX WHERE ID_DEVICE=" + _deletedDALIGateway[l] + " AND ID_CUSTOM_INTERFACE=(SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + _idEnv + ")");
                        }

                        _deletedDALIGateway.Clear();

                        Application.DoEvents();
                    }

                    // The deletion batch runs after every save, so the removals apply to the rows
                    // as they stand after the saves.
                    if (sqlRequests.Count > 0)
                    {
                        //esegue le richieste
                        Globals.BigQuery.ExecuteNonQueryRequest(sqlRequests);
                    }

                    sqlRequests.Clear();

                    // The list is not used after this point.
                    sqlRequests = null;

                    // Reached only when addresses were added or removed. The alarm call gets the
                    // translated "Allarme " prefix and Int32.MaxValue. If it returns true and
                    // foundOrCreated is true, a low-priority request carrying
                    // RESERVED_DB_BIGLOGICS_REFRESH with value "True" is sent to srvWCSService
                    // through BIGSrv3. A false return skips the refresh.
                    if (requiredNewAlarm == true)
                    {
                        //crea un nuovo allarme da avviare
                        if (Globals.BigQuery.CreateAlarmForAlarmAddresses(Globals.CurrentUserLogged.Username, MultiLang.ml.ml_string(656, "Allarme "), Int32.MaxValue, out foundOrCreated) == true)
                        {
                            if (foundOrCreated == true)
                            {
                                // The call reports back through info, which nothing here reads.
                                Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111",
                                    "RESERVED_DB_BIGLOGICS_REFRESH", "True",
                                    0, "STRING",
                                    out info, BIGServer3.Priority.prLow, "srvWCSService");

                                Application.DoEvents();
                            }
                        }

                        Application.DoEvents();
                    }

                    // Both calls run after the two batches, so they work on the final
                    // ENVIRONMENT_ADDRESSES links. The first receives the holder and stand-alone
                    // holder device type IDs; the second receives the user's default language.
                    Globals.BigQuery.UpdatePropertyIdentificationInEnvironmentAddresses(Globals.IDMelvetoHolderDevice, Globals.IDMelvetoHolderStandAloneDevice, true);
                    Globals.BigQuery.AddWCSAddressesByEnvironmentAddressesProperty(Globals.CurrentUserLogged.DefaultLanguage);
                    #endregion

                    #region ADDITIONAL ACTIONS
                    if (chkIsTemplate.Checked == true)
                    {
                        #region TEMPLATE

                        string newAssociated;

                        // templates holds the other virtual interfaces loaded during validation.
                        if (templates != null)
                        {
                            int envIndex = -1;

                            // When this interface is not yet a template, its room may still be
                            // listed in another template's AssociatedRooms. FindIndex finds the
                            // first such template, and the room is removed from it.
                            if (_thisCustomInterface.Virtual == false)
                            {
                                envIndex = templates.FindIndex((BIGCustomInterfaceDB template) =>
                                {
                                    return Regex.IsMatch(template.AssociatedRooms, string.Format(@"(^|,){0}($|,)", _thisCustomInterface.IdEnvironment));
                                });
                                if (envIndex != -1)
                                {
                                    // Two replacements are needed, and their order matters. For
                                    // rooms "3,7,9" and ID 7, the first turns ",7," into "," and
                                    // gives "3,9". The second handles the edges: for ID 3 it
                                    // removes "3," and gives "7,9", for ID 9 it removes ",9" and
                                    // gives "3,7", and "7" alone becomes "". Run alone on "3,7,9",
                                    // the second would give "39". The bounds keep 7 from matching
                                    // 17.
                                    templates[envIndex].AssociatedRooms = System.Text.RegularExpressions.Regex.Replace(templates[envIndex].AssociatedRooms, string.Format(",{0},", _thisCustomInterface.IdEnvironment), ",");
                                    templates[envIndex].AssociatedRooms = System.Text.RegularExpressions.Regex.Replace(templates[envIndex].AssociatedRooms, string.Format("(^|,){0}($|,)", _thisCustomInterface.IdEnvironment), "");
                                    templates[envIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                            

                            // For each room to be associated, a template owned by that room is
                            // turned back into an ordinary interface, as the user was warned
                            // during validation. The room is then removed from the first other
                            // template that lists it, using the same two replacements.
                            foreach (BIGEnvironmentDB associatedEnvironment in _associatedEnvironmentsList)
                            {
                                envIndex = templates.FindIndex((BIGCustomInterfaceDB template) =>
                                {
                                    return template.IdEnvironment == associatedEnvironment.ID;
                                });
                                if (envIndex != -1)
                                {
                                    templates[envIndex].Virtual = false;
                                    templates[envIndex].AssociatedRooms = "";
                                    templates[envIndex].TemplateDescription = "";
                                    templates[envIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                                }

                                envIndex = templates.FindIndex((BIGCustomInterfaceDB template) =>
                                {
                                    return Regex.IsMatch(template.AssociatedRooms, string.Format(@"(^|,){0}($|,)", associatedEnvironment.ID));
                                });
                                if (envIndex != -1)
                                {
                                    templates[envIndex].AssociatedRooms = System.Text.RegularExpressions.Regex.Replace(templates[envIndex].AssociatedRooms, string.Format(",{0},", associatedEnvironment.ID), ",");
                                    templates[envIndex].AssociatedRooms = System.Text.RegularExpressions.Regex.Replace(templates[envIndex].AssociatedRooms, string.Format("(^|,){0}($|,)", associatedEnvironment.ID), "");
                                    templates[envIndex].SaveChanges(Globals.CurrentUserLogged.Username);
                                }
                            }
                        }
                        // Builds the comma list of associated room IDs: rooms 4 and 8 give "4,8,"
                        // and, after the trailing comma is removed, "4,8"; with no rooms the value
                        // stays "".
                        newAssociated = "";

                        foreach (BIGEnvironmentDB associatedEnvironment in _associatedEnvironmentsList)
                        {
                            newAssociated += associatedEnvironment.ID + ",";

                            // Called for each associated room with the form's container width,
                            // before the template is copied into the rooms.
                            Globals.GetEnvironmentCustomInterface(associatedEnvironment, _widgetContainerWidth);
                        }
                        if (newAssociated != "")
                            newAssociated = newAssociated.Remove(newAssociated.Length - 1);

                        // Marks this interface as a template. Because an empty name already
                        // returned during validation, the "T_" fallback is taken only for a name
                        // made of spaces. A non-blank name is stored as typed, not trimmed.
                        _thisCustomInterface.Virtual = true;
                        if (txtTemplateDescription.Text.Trim() != "")
                        {
                            _thisCustomInterface.TemplateDescription = txtTemplateDescription.Text;
                        }
                        else
                        {
                            _thisCustomInterface.TemplateDescription = "T_" + _environmentDescription;
                        }
                        _thisCustomInterface.AssociatedRooms = newAssociated;

                        // Receives the interface after Virtual, the description and
                        // AssociatedRooms are set; the interface itself is saved afterwards.
                        WCSStateBoxManager.CopyTemplateToAllAssociatedEnvironments(_thisCustomInterface);

                        #endregion
                    }
                    else
                    {
                        // Not a template: the interface becomes ordinary and loses its room list
                        // and description, while the rooms it listed are left unchanged.
                        _thisCustomInterface.Virtual = false;
                        _thisCustomInterface.TemplateDescription = "";
                        _thisCustomInterface.AssociatedRooms = "";
                    }

                    // Saved in both cases, with the form name passed as the change author instead
                    // of the logged user.
                    _thisCustomInterface.SaveChanges("RoomDetailDatapointConfiguration");

                    // Runs after the save. Functions of hidden widgets in this interface are
                    // removed first, then the unused-function cleanup is called with no interface
                    // filter.
                    WCSStateBoxManager.RemoveFunctionsFromHiddenWidgetsInCustomInterface(_thisCustomInterface.ID);

                    Globals.BigQuery.WCSClearUnusedStateboxFunctions();
                    #endregion
                }

                // Reached only when no exception occurred; the validation returns skip it and
                // leave the form open.
                Close();
            }
            catch (Exception ex) { Globals.BigLogger?.LogException(ex); }
            finally { MainForm.WCSMainForm.CloseFormWaiting(); }
        }
        #endregion

        #endregion
    }
}
