/*
 * Rebuilds the default state boxes of custom interfaces from the database and sets the translated
 * texts of the configuration form. RefreshCustomInterface loads the custom interfaces whose master
 * zone id is zero or less, plus a filtered list of device kinds. For each interface it resets the
 * address, thermostat, DALI, dimmer and blind/shutter state boxes of its environment. It then
 * creates one state box per address the address reset did not report, and adds a box for each
 * device no reset step recorded. One connection and command serve every pass, opened at the start
 * of each pass and closed in finally. ml_UpdateControls assigns the form's captions, labels and
 * list texts through ml.ml_string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;

using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Database.WCS.DBClasses;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraNavBar;
using BIG.Static;
using System.Data.SqlClient;
using Greatis.FormDesigner;
using AbstractDeviceDB = BIG.Database.Classes.BIGAbstractClassDB;
using MultiLang;
using DevExpress.Skins;
using Microsoft.Win32;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Methods

        /// <summary>
        /// Runs synchronously on the calling thread, and the Application.DoEvents calls let the
        /// window repaint and handle input during the rebuild. Nothing happens unless both lookups
        /// below succeed. An error in one interface is logged and that interface is skipped, so the
        /// remaining interfaces are still processed.
        /// </summary>
        private void RefreshCustomInterface()
        {
            // Created once and reused for every interface, so it must be closed before the next
            // pass, because opening an SqlConnection that is already open throws.
            SqlConnection connection = new SqlConnection();
            connection.ConnectionString = Globals.BigQuery.ConnectionString;
            
            // The command is bound to the shared connection once, and only CommandText changes
            // from pass to pass.
            SqlCommand command = new SqlCommand();
            command.Connection = connection;
            command.CommandType = CommandType.Text;
            
            // Declared outside the loop so the finally block can reach it; in a later pass it may
            // still hold an earlier reader that is already closed, and Close tolerates that.
            SqlDataReader dataReader = null;

            List<BIGCustomInterface> listCustomInterface = null;
            Exception exception;
            // The clause begins with AND, so it is joined to conditions the query already has.
            // Only interfaces with ID_MASTERZONE zero or negative are rebuilt, and if the lookup
            // reports failure the method returns without changes.
            if (Globals.BigQuery.GetCustomInterfaceByWhereClause(
                    " AND [CUSTOM_INTERFACE].[ID_MASTERZONE] <= 0", out listCustomInterface, out exception))
            {
                List<BIGDeviceKindDB> deviceKinds = null;
                // Keeps device kinds whose gateway data format does not start with '5.79' and
                // whose gateway kind is one of the three listed values; the casts put the enum
                // members into the SQL as integers. The list goes to the address reset step.
                if (Globals.BigQuery.GetDeviceKindByWhereClause(
                    string.Format(@"
                        [GATEWAYDATAFORMAT] NOT LIKE '5.79%' AND 
                        GATEWAY_KIND IN ({0}, {1}, {2})",
                            (int)MelvetoWhereGatewayKind.Zigbee,
                            (int)MelvetoWhereGatewayKind.ETherSegmentCoupler,
                            (int)MelvetoWhereGatewayKind.ETherSegmentCouplerALeftV2), out deviceKinds))
                    {
                        // Each interface runs inside its own try, so a failure in one leaves the
                        // others to run.
                        foreach (BIGCustomInterface customInterface in listCustomInterface)
                        {
                            try
                            {
                                // Filled by ResetAddressesStateBoxesToDefault and pasted verbatim
                                // into an SQL NOT IN list below, so it must hold comma-separated
                                // address ids, or nothing at all.
                                string result = string.Empty;
                                // Gathers the ids of devices handled by the thermostat, DALI,
                                // dimmer and blind/shutter reset steps; devices missing from it
                                // get a generic state box at the end of the pass.
                                List<int> deviceIDList = new List<int>();

                                global::BIG.Database.WCS.DBClasses.WCSStateBox customInterfaceStateBox;

                                // Opened for the reader query of this pass; the finally block
                                // closes it so the next interface can open it again.
                                connection.Open();

                                //creo stateBox default dei gruppi
                                                    List<BIGDeviceDB> devices;

                                // This device list feeds both the per-kind reset steps and the
                                // closing loop that adds boxes for leftover devices.
                                Globals.BigQuery.GetDevicesByIDEnvironment(customInterface.IDEnvironment, out devices);

                                // Runs before the query because its result string decides which
                                // addresses the query skips.
                                WCSStateBoxManager.ResetAddressesStateBoxesToDefault(customInterface.IDEnvironment, deviceKinds, ref result);

                                // DoEvents between the reset steps keeps the form responsive
                                // during the rebuild.
                                Application.DoEvents();

                                // The four device reset steps receive the same list by ref, so
                                // device ids build up across all of them.
                                WCSStateBoxManager.ResetThermostatStateBoxesToDefault(customInterface.IDEnvironment, devices, ref deviceIDList);

                                Application.DoEvents();

                                WCSStateBoxManager.ResetDALIStateBoxesToDefault(customInterface.IDEnvironment, devices, ref deviceIDList);
    
                                Application.DoEvents();

                                WCSStateBoxManager.ResetDimmerStateBoxesToDefault(customInterface.IDEnvironment, devices, ref deviceIDList);
    
                                Application.DoEvents();

                                WCSStateBoxManager.ResetBlindShutterActorStateBoxesToDefault(customInterface.IDEnvironment, devices, ref deviceIDList);

                                Application.DoEvents();

                                string filter = "";
                                // An empty result leaves the filter empty, because NOT IN () would
                                // be invalid SQL.
                                if (result.Length > 0)
                                {
                                    // Placeholder {1} puts this filter inside the
                                    // ENVIRONMENT_ADDRESSES join condition; for result "12,15" it
                                    // reads AND ADDRESSES.ID NOT IN (12,15).
                                    filter = "AND ADDRESSES.ID NOT IN (" + result + ")";
                                }

                                //carico stateBox per i gruppi
                                command.CommandText = string.Format(@"
                                SELECT DISTINCT 
                                    ADDRESSES.ADDRESS, 
                                    ADDRESSES.INSTANCEGUID, 
                                    ADDRESSES.NAME, 
                                    ADDRESSES.READONLY, 
                                    ADDRESSES.DISPLAYED,
                                    DEVICE_KINDS.ID_IMAGEON, 
                                    DEVICE_KINDS.ID_IMAGEOFF, 
                                    DEVICE_KINDS.DEFAULTCLICKACTION
                                FROM ADDRESSES 
                                    INNER JOIN ENVIRONMENT_ADDRESSES ON 
                                        ADDRESSES.ID = ENVIRONMENT_ADDRESSES.ID_ADDRESS AND
                                        ENVIRONMENT_ADDRESSES.ID_ENVIRONMENT = {0}
                                        {1}
                                    INNER JOIN DEVICE_KINDS ON ADDRESSES.ID_DEVICE_KIND = DEVICE_KINDS.ID
                                ORDER BY ADDRESSES.DISPLAYED DESC", customInterface.IDEnvironment, filter);

                                // The query returns every address linked to this environment, with
                                // its device kind's image ids and default click action. DISTINCT
                                // drops repeated rows, and DISPLAYED DESC handles displayed
                                // addresses before hidden ones.
                                dataReader = command.ExecuteReader();

                                // An environment with no matching addresses skips the read loop,
                                // but the device loop below still runs.
                                if (dataReader.HasRows)
                                {
                                    while (dataReader.Read())
                                    {
                                        string address = null;
                                        string instanceGuid = null;
                                        string name = null;
                                        string defaultClickAction = null;
                                        // Each nullable column goes into a local that stays null
                                        // on DBNull, so the matching property below is left unset
                                        // instead of being assigned.
                                        if (!DBNull.Value.Equals(dataReader["ADDRESS"]))
                                        {
                                            address = dataReader["ADDRESS"].ToString();
                                        }    
                                        if (!DBNull.Value.Equals(dataReader["INSTANCEGUID"]))
                                        {
                                            instanceGuid = dataReader["INSTANCEGUID"].ToString();
                                        }
                                        if (!DBNull.Value.Equals(dataReader["NAME"]))
                                        {
                                            name = dataReader["NAME"].ToString();
                                        }
                                        if (!DBNull.Value.Equals(dataReader["DEFAULTCLICKACTION"]))
                                        {
                                            defaultClickAction = dataReader["DEFAULTCLICKACTION"].ToString();
                                            // A value containing '=' keeps only the text between
                                            // the first and second '=': "Click=Toggle" becomes
                                            // "Toggle" and "a=b=c" becomes "b".
                                            if (defaultClickAction.Contains("="))
                                            {
                                                defaultClickAction = defaultClickAction.Split('=')[1];
                                            }
                                        }

                                        // Each row produces a new box, which SaveChanges persists
                                        // below.
                                        customInterfaceStateBox = new global::BIG.Database.WCS.DBClasses.WCSStateBox(Globals.BigLogger, Globals.BigQuery);
                                        customInterfaceStateBox.IDCustomInterface = customInterface.ID;
                                        // DISPLAYED is converted through its string form, "True"
                                        // or "False" for a bit column. A NULL gives an empty
                                        // string, Convert.ToBoolean then throws FormatException,
                                        // and the catch ends this interface's pass.
                                        customInterfaceStateBox.Visible = Convert.ToBoolean(dataReader["DISPLAYED"].ToString());
                                        int left;
                                        int top;
                                        // Gets left and top for the new box from the database,
                                        // given the interface id, the main form's widget container
                                        // width and the box width, for a custom widget kind.
                                        Globals.BigQuery.WCSGetWidgetPoint(customInterface.ID, MainForm.WCSMainForm.WidgetContainerWidth, (int)customInterfaceStateBox.Width, MelvetoWCS_WidgetKind.Custom, true, out left, out top);
                                        customInterfaceStateBox.Left = left;
                                        customInterfaceStateBox.Top = top;
                                        // Every generated box gets the same fixed size of 50 by
                                        // 180.
                                        customInterfaceStateBox.Height = 50;
                                        customInterfaceStateBox.Width = 180; 
                                        // The same group address serves both for sending commands
                                        // and for reading state.
                                        if (address != null)
                                        {
                                            customInterfaceStateBox.AddressCommand = address;
                                            customInterfaceStateBox.AddressState = address;
                                        }
                                        if (instanceGuid != null)
                                        {
                                            customInterfaceStateBox.InstanceGuid = instanceGuid;
                                        }
                                        // The address name becomes the header and both address
                                        // names, so all three show the same text.
                                        if (name != null)
                                        {
                                            customInterfaceStateBox.HeaderText = name;
                                            customInterfaceStateBox.AddressCommandName = customInterfaceStateBox.HeaderText;
                                            customInterfaceStateBox.AddressStateName = customInterfaceStateBox.HeaderText;
                                        }
                                        customInterfaceStateBox.HeaderVisible = true; 
                                        customInterfaceStateBox.StateVisible = true;
                                        // Image ids come from the device kind; when a column is
                                        // NULL the property keeps whatever the new box was
                                        // initialised with.
                                        if (!DBNull.Value.Equals(dataReader["ID_IMAGEON"]))
                                        {
                                            customInterfaceStateBox.IDImageOn = Convert.ToInt32(dataReader["ID_IMAGEON"]);
                                        }
                                        if (!DBNull.Value.Equals(dataReader["ID_IMAGEOFF"]))
                                        {
                                            customInterfaceStateBox.IDImageOff = Convert.ToInt32(dataReader["ID_IMAGEOFF"]);
                                        }  
                                        // A click action is attached only to writable addresses
                                        // whose device kind defines one; read-only addresses or a
                                        // missing action fall back to Globals.Method_NoActions. A
                                        // NULL READONLY makes the conversion throw, as with
                                        // DISPLAYED.
                                        if (!Convert.ToBoolean(dataReader["READONLY"].ToString()) && defaultClickAction != null)
                                        {
                                            customInterfaceStateBox.OnClick = defaultClickAction;
                                        }
                                        else
                                        {
                                            customInterfaceStateBox.OnClick = Globals.Method_NoActions;
                                        }

                                        // Saves the box under the logged-in user's name.
                                        customInterfaceStateBox.SaveChanges(Globals.CurrentUserLogged.Username);

                                        Application.DoEvents();
                                    }
                                }

                                // Releases the reader before the device loop; the finally block
                                // closes it as well, which covers the path where an exception
                                // skips this line.
                                dataReader.Close();

                                // Devices that none of the four reset steps recorded get a generic
                                // state box in this environment. For example, with devices 3, 7
                                // and 9 and deviceIDList holding 3 and 9, only device 7 is added.
                                foreach (BIGDeviceDB device in devices)
                                {
                                    if (!deviceIDList.Contains(device.ID))
                                    {
                                        WCSStateBoxManager.AddDeviceStateBoxToEnvironment(
                                            customInterface.IDEnvironment, device);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors are only logged, and only when a logger exists; the loop
                                // then moves on to the next interface.
                                if (Globals.BigLogger != null)
                                {
                                    Globals.BigLogger.LogException(ex);
                                }
                            }
                            finally
                            {
                                if (dataReader != null)
                                {
                                    dataReader.Close();
                                }
                                // Closing whenever the state is not Closed lets the next pass's
                                // Open succeed even after a failure partway through.
                                if (connection != null && connection.State != ConnectionState.Closed)
                                {
                                    connection.Close();
                                }
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Sets the form's visible texts from the multilingual string table. Because it is
        /// protected virtual, a derived form can override it to change or add texts. Each
        /// ml.ml_string call pairs a numeric string id with Italian text written inline.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
            // Controls that show the same text share one id, such as 94 for the three delete
            // buttons and 56 for every Nome label.
            this.Text = ml.ml_string(131, "Configurazione ETS");
            this.barButtonItem1.Caption = ml.ml_string(58, "Nuovo");
            this.barButtonItem2.Caption = ml.ml_string(57, "Elimina");
            this.barButtonItem3.Caption = ml.ml_string(98, "Nuova area");
            this.barToolbarsListItem1.Caption = ml.ml_string(98, "Nuova area");
            this.btnAddressChangeDeviceKind.Text = ml.ml_string(115, "Cambia / Conferma Tipo");
            this.btnAddressObjectConfiguration.Text = ml.ml_string(128, "Configurazione Indirizzi/Oggetti");
            this.btnByMeDefinition.Text = ml.ml_string(10401, "Definizione dispositivi By-me");
            this.btnCreateAndLinkDevice.Caption = ml.ml_string(1555, "Crea ed associa");
            this.btnCreateDevice.Caption = ml.ml_string(1554, "Crea");
            this.btnDeleteArea.Caption = ml.ml_string(94, "Elimina l'Oggetto Selezionato");
            this.btnDeleteDevice.Caption = ml.ml_string(94, "Elimina l'Oggetto Selezionato");
            this.btnDeleteEnvironment.Caption = ml.ml_string(94, "Elimina l'Oggetto Selezionato");
            this.btnDeleteParentMasterAsHisMasterDefault.Caption = ml.ml_string(483, "Elimina Master come suo Default");
            this.btnDeleteParentMasterAsHisMasterDefault2.Caption = ml.ml_string(483, "Elimina Master come suo Default");
            this.btnDeviceDefinition.Text = ml.ml_string(1511, "Definizione dispositivi");
            this.btnDownloadTagCode.Text = ml.ml_string(1498, "Invia codici tessera");
            this.btnEsc.Text = ml.ml_string(37, "Esci");
            this.btnImport.Text = ml.ml_string(129, "Importazione");
            this.btnMFTiming.Caption = ml.ml_string(1534, "Imposta timing esecuzione comandi");
            this.btnNewAreaSameLevel.Caption = ml.ml_string(99, "Stesso Livello (dell'Oggetto Selezionato)");
            this.btnNewAreaSubMenu.Caption = ml.ml_string(98, "Nuova area");
            this.btnNewAreaUnderLevel.Caption = ml.ml_string(100, "Sotto livello (dell'area selezionata)");
            this.btnNewCustomEnvironment.Caption = ml.ml_string(93, "Nuovo Ambiente Personalizzato");
            this.btnNewEnvironment.Caption = ml.ml_string(92, "Nuovo Ambiente");
            this.btnNewMasterFunctionAssociated.Caption = ml.ml_string(102, "Nuovo Master di Funzioni Associato");
            this.btnNewMasterFunctionManual.Caption = ml.ml_string(95, "Nuovo Master di Funzioni");
            this.btnNewMasterZone.Caption = ml.ml_string(101, "Nuovo Master di Zone");
            this.btnNewSuite.Caption = ml.ml_string(1524, "Nuova Suite");
            this.btnRele1.Text = ml.ml_string(138, "...");
            this.btnRele2.Text = ml.ml_string(138, "...");
            this.btnSetMasterAsMasterDefaultOfChild.Caption = ml.ml_string(96, "Imposta come Master di Default per i figli");
            this.btnSetMasterAsMasterDefaultOfChild2.Caption = ml.ml_string(96, "Imposta come Master di Default per i figli");
            this.btnSetParentMasterAsHisMasterDefault.Caption = ml.ml_string(97, "Imposta Master come suo Default");
            this.btnSetParentMasterAsHisMasterDefault2.Caption = ml.ml_string(97, "Imposta Master come suo Default");
            this.btnTemplateFunctionAssignment.Text = ml.ml_string(10483, "Associazione funzioni Template");
            // Check edits get their text on both Properties.Caption and Text, so the two stay in
            // step.
            this.chkMasterFunctionA.Properties.Caption = ml.ml_string(1254, "A");
            this.chkMasterFunctionA.Text = ml.ml_string(1254, "A");
            this.chkMasterFunctionAH.Properties.Caption = ml.ml_string(1402, "A-H");
            this.chkMasterFunctionAH.Text = ml.ml_string(1402, "A-H");
            this.chkMasterFunctionB.Properties.Caption = ml.ml_string(1252, "B");
            this.chkMasterFunctionB.Text = ml.ml_string(1252, "B");
            this.chkMasterFunctionC.Properties.Caption = ml.ml_string(1380, "C");
            this.chkMasterFunctionC.Text = ml.ml_string(1380, "C");
            this.chkMasterFunctionD.Properties.Caption = ml.ml_string(1381, "D");
            this.chkMasterFunctionD.Text = ml.ml_string(1381, "D");
            this.chkMasterFunctionE.Properties.Caption = ml.ml_string(348, "E");
            this.chkMasterFunctionE.Text = ml.ml_string(348, "E");
            this.chkMasterFunctionF.Properties.Caption = ml.ml_string(1382, "F");
            this.chkMasterFunctionF.Text = ml.ml_string(1382, "F");
            this.chkMasterFunctionG.Properties.Caption = ml.ml_string(1383, "G");
            this.chkMasterFunctionG.Text = ml.ml_string(1383, "G");
            this.chkMasterFunctionH.Properties.Caption = ml.ml_string(1384, "H");
            this.chkMasterFunctionH.Text = ml.ml_string(1384, "H");
            this.chkMasterZoneA.Properties.Caption = ml.ml_string(1254, "A");
            this.chkMasterZoneA.Text = ml.ml_string(1254, "A");
            this.chkMasterZoneAH.Properties.Caption = ml.ml_string(1402, "A-H");
            this.chkMasterZoneAH.Text = ml.ml_string(1402, "A-H");
            this.chkMasterZoneB.Properties.Caption = ml.ml_string(1252, "B");
            this.chkMasterZoneB.Text = ml.ml_string(1252, "B");
            this.chkMasterZoneC.Properties.Caption = ml.ml_string(1380, "C");
            this.chkMasterZoneC.Text = ml.ml_string(1380, "C");
            this.chkMasterZoneD.Properties.Caption = ml.ml_string(1381, "D");
            this.chkMasterZoneD.Text = ml.ml_string(1381, "D");
            this.chkMasterZoneE.Properties.Caption = ml.ml_string(348, "E");
            this.chkMasterZoneE.Text = ml.ml_string(348, "E");
            this.chkMasterZoneF.Properties.Caption = ml.ml_string(1382, "F");
            this.chkMasterZoneF.Text = ml.ml_string(1382, "F");
            this.chkMasterZoneG.Properties.Caption = ml.ml_string(1383, "G");
            this.chkMasterZoneG.Text = ml.ml_string(1383, "G");
            this.chkMasterZoneH.Properties.Caption = ml.ml_string(1384, "H");
            this.chkMasterZoneH.Text = ml.ml_string(1384, "H");
            // Combo items are replaced by index, which keeps the item order and count and changes
            // only the shown text; indices 0 to 3 must already exist.
            this.cmbDeviceAccessCode.Properties.Items[0] = ml.ml_string(132, "Non Definito - Invisibile");
            this.cmbDeviceAccessCode.Properties.Items[1] = ml.ml_string(133, "Area Tecnica");
            this.cmbDeviceAccessCode.Properties.Items[2] = ml.ml_string(134, "Accesso/Ambiente Comune");
            this.cmbDeviceAccessCode.Properties.Items[3] = ml.ml_string(10139, "Camera");
            // The Camera entry here uses id 10140, while the access-code combo uses 10139 for the
            // same Italian text.
            this.cmbDeviceGuestData.Properties.Items[0] = ml.ml_string(132, "Non Definito - Invisibile");
            this.cmbDeviceGuestData.Properties.Items[1] = ml.ml_string(133, "Area Tecnica");
            this.cmbDeviceGuestData.Properties.Items[2] = ml.ml_string(134, "Accesso/Ambiente Comune");           
            this.cmbDeviceGuestData.Properties.Items[3] = ml.ml_string(10140, "Camera");
            // This combo lists its four kinds in the reverse order of the two device combos:
            // bookable room first, undefined last.
            this.cmbEnvironmentKind.Properties.Items[0] = ml.ml_string(10137, "Camera/Ambiente prenotabile");
            this.cmbEnvironmentKind.Properties.Items[1] = ml.ml_string(1379, "Area Comune");
            this.cmbEnvironmentKind.Properties.Items[2] = ml.ml_string(133, "Area Tecnica");
            this.cmbEnvironmentKind.Properties.Items[3] = ml.ml_string(132, "Non Definito - Invisibile");
            this.lblAddressAddress.Text = ml.ml_string(558, "Indirizzo");
            this.lblAddressDPT.Text = ml.ml_string(1372, "DPT Selezione");
            this.lblAddressKind.Text = ml.ml_string(1373, "Tipo selezione");
            this.lblAreaName.Text = ml.ml_string(56, "Nome");
            this.lblDeviceAccessCode.Text = ml.ml_string(113, "Access Code");
            this.lblDeviceDescription.Text = ml.ml_string(559, "Descrizione");
            this.lblDeviceDescriptionA.Text = ml.ml_string(1254, "A");
            // The AH label uses id 1385, while the A-H check boxes use 1402.
            this.lblDeviceDescriptionAH.Text = ml.ml_string(1385, "AH");
            this.lblDeviceDescriptionB.Text = ml.ml_string(1252, "B");
            this.lblDeviceDescriptionC.Text = ml.ml_string(1380, "C");
            this.lblDeviceDescriptionD.Text = ml.ml_string(1381, "D");
            this.lblDeviceDescriptionE.Text = ml.ml_string(348, "E");
            this.lblDeviceDescriptionF.Text = ml.ml_string(1382, "F");
            this.lblDeviceDescriptionG.Text = ml.ml_string(1383, "G");
            this.lblDeviceDescriptionH.Text = ml.ml_string(1384, "H");
            this.lblDeviceDescriptions.Text = ml.ml_string(1405, "Componente");
            this.lblDeviceGuestData.Text = ml.ml_string(111, "Guest Data");
            this.lblDeviceName.Text = ml.ml_string(56, "Nome");
            this.lblEnvironmentDescription.Text = ml.ml_string(559, "Descrizione");
            this.lblEnvironmentKind.Text = ml.ml_string(55, "Tipo");
            this.lblEnvironmentName.Text = ml.ml_string(56, "Nome");
            this.lblEnvironmentNumber.Text = ml.ml_string(1371, "Numero");
            this.lblSaltoDeviceNumber.Text = ml.ml_string(1371, "Numero");
            this.lblMasterFunctionDevice.Text = ml.ml_string(1251, "Gestisci Termostato");
            this.lblMasterFunctionName.Text = ml.ml_string(56, "Nome");
            this.lblMasterFunctionNeutral.Text = ml.ml_string(1501, "Zona neutra");
            this.lblMasterZoneDevice.Text = ml.ml_string(1251, "Gestisci Termostato");
            this.lblMasterZoneMasterFunction.Text = ml.ml_string(120, "Master di Funzioni Selezionato");
            this.lblMasterZoneName.Text = ml.ml_string(56, "Nome");
            this.lblMasterZoneNeutral.Text = ml.ml_string(1501, "Zona neutra");
            this.lblNeutralZone.Text = ml.ml_string(1501, "Zona neutra");
            this.lblRele1.Text = ml.ml_string(1553, "Relè 1");
            this.lblRele2.Text = ml.ml_string(1552, "Relè 2");
            this.nvgAddressObjectDetail.Caption = ml.ml_string(124, "Dettaglio Indirizzo/Oggetto Selezionato");
            this.nvgAreaDetail.Caption = ml.ml_string(104, "Dettaglio Area Selezionata");
            this.nvgDeviceDetail.Caption = ml.ml_string(123, "Dettaglio Dispositivo Selezionato");
            this.nvgEnvironmentDetail.Caption = ml.ml_string(122, "Dettaglio Ambiente Selezionato");
            this.nvgMasterFunction.Caption = ml.ml_string(126, "Dettaglio Master di Funzioni Selezionato");
            this.nvgMasterZone.Caption = ml.ml_string(125, "Dettaglio Master di Zona Selezionato");
            // Radio group items take their text on Description, and items 0 to 2 show A, B and A +
            // B.
            this.radioMasterFunctionThermostat.Properties.Items[0].Description = ml.ml_string(1254, "A");
            this.radioMasterFunctionThermostat.Properties.Items[1].Description = ml.ml_string(1252, "B");
            this.radioMasterFunctionThermostat.Properties.Items[2].Description = ml.ml_string(1253, "A + B");
            this.radioMasterZoneThermostat.Properties.Items[0].Description = ml.ml_string(1254, "A");
            this.radioMasterZoneThermostat.Properties.Items[1].Description = ml.ml_string(1252, "B");
            this.radioMasterZoneThermostat.Properties.Items[2].Description = ml.ml_string(1253, "A + B");
        }

        #endregion
    }

}
