/*
 * Builds and serves the gateway's own internal variables. At setup it writes folder tree nodes and
 * variable addresses to the database, and at run time it publishes the last error, warning and
 * information records, answers reads of them and acts on system write commands.
 * CreateVariablesAddressesAndTreeNodes fills the tree with the Error, Warning, Info and System
 * groups, with a set chosen by gatewayKind, and with per-device entries found through the BIGQuery
 * device lookup. SetLastErrorData, SetLastWarningData and SetLastInfoData store code, description
 * and time in shared fields and start a short-lived thread that toggles the matching Pulse
 * variable; ResponseToVariableReadRequest later reads those same fields back when a client asks.
 * ElaborateWriteRequest and ResponseToVariableReadRequest both route on the address split at '/',
 * so addresses must use the Main and Middle names the setup method wrote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.ServiceProcess;

using BIG.Shared.Classes;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using System.Xml.XPath;


namespace BIG.Gateways.Classes
{
    /// <summary>
    /// Class used to manage BIG Gateway Client
    /// </summary>
    public partial class BIGGatewayClient4FinalGateway
    {

        /// <summary>
        /// Registers, through BIGQuery, the folder nodes and variable addresses this gateway
        /// exposes. Folder IDs come from GetVariablesFolderTreeNodeID and become the parents of
        /// later calls, so each folder is obtained before the variables placed in it. The three
        /// Devicekind arguments are the kind codes stored for integer, string and boolean variables
        /// and are passed through unchanged. The results of the CreateVariableAddress calls are not
        /// checked, so one failed creation does not stop the rest.
        /// </summary>
        private void CreateVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery,
                                                          int DevicekindInt,
                                                          int DevicekindString,
                                                          int DevicekindBoolean
                                                          )
        {
            // Holds the schema version reported by GetDBVersion; the check below reads it only
            // when that call succeeded.
            int dbversion = 0;
            // A failed version lookup, or any version up to and including 143, removes the
            // existing variables, addresses and tree nodes before they are built again. For
            // example, version 143 is cleared and rebuilt, while on 144 the creations below run
            // against the entries already stored.
            if (!BIGQuery.GetDBVersion(out dbversion) || dbversion <= 143)
                RemoveVariablesAddressesAndTreeNodes(ref BIGQuery);

            //Alarms
            int VariablesFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                           VariableNodeName, //TreeNodeName
                                                           VariableNodeName, //TreeNodeDescription
                                                           0);               //TreeParentNodeID
            // The parent is the Variables folder ID, so Error becomes a child of the root
            // Variables folder that the previous call placed at parent 0; the Warning, Info and
            // System folders follow the same pattern.
            int ErrorFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                           MainErrorName, //TreeNodeName
                                                           "Variables.Error", //TreeNodeDescription
                                                           VariablesFolderTreeNodeID);    //TreeParentNodeID
            // Each status group gets the same four leaves: Code (integer kind), Description and
            // TimeStamp (string kind), and Pulse (boolean kind). All of them use an empty device
            // address and this instance's GUID, and the trailing string repeats the folder's
            // description.
            CreateVariableAddress(ref BIGQuery,
                                  MainErrorName, //UserNodeName
                                  MiddleCodeName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last error code", //UserDescription
                                  DevicekindInt, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  ErrorFolderTreeNodeID,
                                  "Variables.Error");
            // The description leaf is string kind; the text it holds is set by SetLastErrorData
            // and read back by ResponseToVariableReadRequest.
            CreateVariableAddress(ref BIGQuery,
                                  MainErrorName, //UserNodeName
                                  MiddleDescriptionName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last error description", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  ErrorFolderTreeNodeID,
                                  "Variables.Error");
            // The timestamp is stored as string kind, not as a date type, because it travels as
            // formatted text produced by GetTimeStampWelbeRiaFormat.
            CreateVariableAddress(ref BIGQuery,
                                  MainErrorName, //UserNodeName
                                  MiddleTimeStampName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last error timestamp", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  ErrorFolderTreeNodeID,
                                  "Variables.Error");
            // PulseError drives this leaf from 1 to 0. ResponseToVariableReadRequest has no case
            // for Pulse, so a read of this leaf returns false and sends no acknowledgement.
            CreateVariableAddress(ref BIGQuery,
                                  MainErrorName, //UserNodeName
                                  MiddlePulseName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last error pulse", //UserDescription
                                  DevicekindBoolean, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  ErrorFolderTreeNodeID,
                                  "Variables.Error");
            // The Warning folder sits beside Error under Variables, and its four leaves reuse the
            // same Middle names, so the Warning and Error addresses differ only in their node
            // name.
            int WarningFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                           MainWarningName, //TreeNodeName
                                                           "Variables.Warning", //TreeNodeDescription
                                                           VariablesFolderTreeNodeID); //TreeParentNodeID
            CreateVariableAddress(ref BIGQuery,
                                  MainWarningName, //UserNodeName
                                  MiddleCodeName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last warning code", //UserDescription
                                  DevicekindInt, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  WarningFolderTreeNodeID,
                                  "Variables.Warning");
            // The warning description uses the string kind here; at run time the second value slot
            // of its messages carries a hex form rather than the text itself.
            CreateVariableAddress(ref BIGQuery,
                                  MainWarningName, //UserNodeName
                                  MiddleDescriptionName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last warning description", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  WarningFolderTreeNodeID,
                                  "Variables.Warning");
            CreateVariableAddress(ref BIGQuery,
                                  MainWarningName, //UserNodeName
                                  MiddleTimeStampName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last warning timestamp", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  WarningFolderTreeNodeID,
                                  "Variables.Warning");
            CreateVariableAddress(ref BIGQuery,
                                  MainWarningName, //UserNodeName
                                  MiddlePulseName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last warning pulse", //UserDescription
                                  DevicekindBoolean, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  WarningFolderTreeNodeID,
                                  "Variables.Warning");
            // Info mirrors Error and Warning, but SetLastInfoData only pulses, so clients get the
            // code, description and timestamp here only by issuing read requests.
            int InfoFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                           MainInfoName, //TreeNodeName
                                                           "Variables.Info", //TreeNodeDescription
                                                           VariablesFolderTreeNodeID); //TreeParentNodeID
            // The info code is integer kind like the other codes; SetLastInfoData stores it but
            // never sends it by itself.
            CreateVariableAddress(ref BIGQuery,
                                  MainInfoName, //UserNodeName
                                  MiddleCodeName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last information code", //UserDescription
                                  DevicekindInt, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  InfoFolderTreeNodeID,
                                  "Variables.Info");
            CreateVariableAddress(ref BIGQuery,
                                  MainInfoName, //UserNodeName
                                  MiddleDescriptionName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last information description", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  InfoFolderTreeNodeID,
                                  "Variables.Info");
            CreateVariableAddress(ref BIGQuery,
                                  MainInfoName, //UserNodeName
                                  MiddleTimeStampName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last information timestamp", //UserDescription
                                  DevicekindString, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  InfoFolderTreeNodeID,
                                  "Variables.Info");
            CreateVariableAddress(ref BIGQuery,
                                  MainInfoName, //UserNodeName
                                  MiddlePulseName, //UserLeafName
                                  "", //DeviceAddress
                                  "Last information pulse", //UserDescription
                                  DevicekindBoolean, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  InfoFolderTreeNodeID,
                                  "Variables.Info");
            // System holds the two command variables that ElaborateWriteRequest acts on when a
            // value containing the digit 1 is written to them.
            int SystemFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                           MainSystemName, //TreeNodeName
                                                           "Variables.System", //TreeNodeDescription
                                                           VariablesFolderTreeNodeID); //TreeParentNodeID
            // Unlike the status leaves, both System calls pass one more argument, false, after the
            // folder description.
            CreateVariableAddress(ref BIGQuery,
                                  MainSystemName, //UserNodeName
                                  MiddleRestartServiceName, //UserLeafName
                                  "", //DeviceAddress
                                  "Restart service", //UserDescription
                                  DevicekindBoolean, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  SystemFolderTreeNodeID,
                                  "Variables.System",
                                  false);
            // Writing 1 here makes ElaborateWriteRequest stop, through ServiceController, the
            // Windows service named by its ServiceName argument.
            CreateVariableAddress(ref BIGQuery,
                                  MainSystemName, //UserNodeName
                                  MiddleStopServiceName, //UserLeafName
                                  "", //DeviceAddress
                                  "Stop service", //UserDescription
                                  DevicekindBoolean, //DeviceKind
                                  instanceGUID, //InstanceGUID
                                  true, //EnabledBIGQueryBindingManagement
                                  SystemFolderTreeNodeID,
                                  "Variables.System",
                                  false);

            // Only one branch of this chain runs. A gateway kind not listed here gets no extra
            // variables beyond the status groups and the device entries further down.
            if (gatewayKind == Static.Enum.GatewayKind.CISA)
            {
                // The CISA folders use parent 0, so Read, Data and Command sit at root level next
                // to the Variables folder rather than inside it.
                int _defReadFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                               "Read", //TreeNodeName
                                                               "Read", //TreeNodeDescription
                                                               0);             //TreeParentNodeID
                // Parent 0 again places Data at root level; Data holds the read results and
                // mirrors Read leaf for leaf.
                int _defDataFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                               "Data", //TreeNodeName
                                                               "Data", //TreeNodeDescription
                                                               0);             //TreeParentNodeID
                // Command is created here for CISA and separately in the DormaKaba branch; only
                // one of these branches runs for a given gateway.
                int _defCmdFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                               "Command", //TreeNodeName
                                                               "Command", //TreeNodeDescription
                                                               0);             //TreeParentNodeID
                // These card calls end at the folder ID and leave out the folder description
                // string that the status variables pass.
                CreateVariableAddress(ref BIGQuery,
                                      "Read", //UserNodeName
                                      "Card", //UserLeafName
                                      "", //DeviceAddress
                                      "Read card data", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defReadFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Read", //UserNodeName
                                      "Track1", //UserLeafName
                                      "", //DeviceAddress
                                      "Read card track 1", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defReadFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Read", //UserNodeName
                                      "Track2", //UserLeafName
                                      "", //DeviceAddress
                                      "Read card track 2", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defReadFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Read", //UserNodeName
                                      "Track3", //UserLeafName
                                      "", //DeviceAddress
                                      "Read card track 3", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defReadFolderTreeNodeID);
                // Data repeats the Read leaves Card and Track1 to Track3, so each read request
                // variable has a result variable with the same leaf name under a different node.
                CreateVariableAddress(ref BIGQuery,
                                      "Data", //UserNodeName
                                      "Card", //UserLeafName
                                      "", //DeviceAddress
                                      "Card data readed", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defDataFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Data", //UserNodeName
                                      "Track1", //UserLeafName
                                      "", //DeviceAddress
                                      "Card track 1 readed", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defDataFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Data", //UserNodeName
                                      "Track2", //UserLeafName
                                      "", //DeviceAddress
                                      "Card track 2 readed", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defDataFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Data", //UserNodeName
                                      "Track3", //UserLeafName
                                      "", //DeviceAddress
                                      "Card track 3 readed", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defDataFolderTreeNodeID);
                // CISA exposes three commands, New, Duplicate and CheckOut, all string kind; the
                // DormaKaba branch below adds Change and CheckIn to the same names.
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "New", //UserLeafName
                                      "", //DeviceAddress
                                      "Create new card", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "Duplicate", //UserLeafName
                                      "", //DeviceAddress
                                      "Duplicate card", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "CheckOut", //UserLeafName
                                      "", //DeviceAddress
                                      "Check-Out", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
            }
            else if (gatewayKind == Static.Enum.GatewayKind.DormaKabaSaflokSystem6000)
            {
                // DormaKaba gets only a root-level Command folder, with no Read or Data folders.
                int _defCmdFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                               "Command", //TreeNodeName
                                                               "Command", //TreeNodeDescription
                                                               0);             //TreeParentNodeID
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "New", //UserLeafName
                                      "", //DeviceAddress
                                      "Create new card", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "Duplicate", //UserLeafName
                                      "", //DeviceAddress
                                      "Duplicate card", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                // Change exists only for DormaKaba; the CISA branch has no Change command.
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "Change", //UserLeafName
                                      "", //DeviceAddress
                                      "Change card data", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "CheckOut", //UserLeafName
                                      "", //DeviceAddress
                                      "Check-Out", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
                // CheckIn completes the DormaKaba set of five commands under the same Command
                // folder.
                CreateVariableAddress(ref BIGQuery,
                                      "Command", //UserNodeName
                                      "CheckIn", //UserLeafName
                                      "", //DeviceAddress
                                      "Check-In", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      _defCmdFolderTreeNodeID);
            }
            else if (gatewayKind == Static.Enum.GatewayKind.MifareCardPrg || gatewayKind == Static.Enum.GatewayKind.MelvetoWCPCardPrg)
            {
                // The two card programmer kinds share these seven variables. Each one has an empty
                // leaf name, sits directly under the Variables folder with no subfolder, and uses
                // its node name as its description.
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARDUID", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARDUID", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "AC_KEYA", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_KEYA", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                // INITIALIZE and REINITIALIZE are string-kind variables like the rest of this
                // group, not booleans.
                CreateVariableAddress(ref BIGQuery,
                                      "INITIALIZE", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "INITIALIZE", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "REINITIALIZE", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "REINITIALIZE", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARDDATA", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARDDATA", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARDDATA_ABB", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARDDATA_ABB", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARD_VIRGIN", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARD_VIRGIN", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
            }
            else if (gatewayKind == Static.Enum.GatewayKind.CardPrg5577)
            {
                // CardPrg5577 gets just two flat variables: AC_CARDDATA, also used by the branch
                // above, and AC_CARDDATA_SERIAL.
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARDDATA", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARDDATA", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "AC_CARDDATA_SERIAL", //UserNodeName
                                      "", //UserLeafName
                                      "", //DeviceAddress
                                      "AC_CARDDATA_SERIAL", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
            }
            else if (gatewayKind == Static.Enum.GatewayKind.BACNET)
            {
                // All four BACnet variables share the node BACNET and the leaf 0 and differ only
                // in DeviceAddress. They are the only calls in this method that set a non-empty
                // device address, and requests (WhoIs, ImportDevices) alternate with their
                // responses.
                CreateVariableAddress(ref BIGQuery,
                                      "BACNET", //UserNodeName
                                      "0", //UserLeafName
                                      "WhoIs", //DeviceAddress
                                      "WhoIs", //UserDescription
                                      DevicekindInt, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                // The kinds are not paired by role: WhoIs is integer while its response is string,
                // and ImportDevices is string while its response is integer.
                CreateVariableAddress(ref BIGQuery,
                                      "BACNET", //UserNodeName
                                      "0", //UserLeafName
                                      "WhoIsResponse", //DeviceAddress
                                      "WhoIsResponse", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                CreateVariableAddress(ref BIGQuery,
                                      "BACNET", //UserNodeName
                                      "0", //UserLeafName
                                      "ImportDevices", //DeviceAddress
                                      "ImportDevices", //UserDescription
                                      DevicekindString, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
                // ImportDevicesResponse closes the BACnet set; it is integer kind like WhoIs.
                CreateVariableAddress(ref BIGQuery,
                                      "BACNET", //UserNodeName
                                      "0", //UserLeafName
                                      "ImportDevicesResponse", //DeviceAddress
                                      "ImportDevicesResponse", //UserDescription
                                      DevicekindInt, //DeviceKind
                                      instanceGUID, //InstanceGUID
                                      true, //EnabledBIGQueryBindingManagement
                                      VariablesFolderTreeNodeID);
            }

            //add deviceinfos variables for KNX gateway
            List<BIGDeviceDB> _bgwdevices = null;
            // Lists the devices stored for this gateway instance. Single quotes in the GUID text
            // are doubled before it goes into the SQL where clause, so a'b becomes a''b and stays
            // inside the literal, and a null instanceGUID becomes an empty string through the + ""
            // concatenation. If the lookup returns false, no device-info or Reachable entries are
            // created.
            if (BIGQuery.GetDevicesByWhereClause("DEVICES.INSTANCEGUID='" + (instanceGUID + "").Replace("'", "''") + "'", out _bgwdevices))
            {
                // All thirteen folder IDs start at 0. For non-KNX gateways only the Reachable ID
                // is assigned below, and the other twelve stay 0 and are not used.
                int _defReachableFolderTreeNodeID = 0;
                int _defPMFolderTreeNodeID = 0;
                int _defMaskVersionTreeNodeID = 0;
                int _defOrderNumberTreeNodeID = 0;
                int _defSerialNumberTreeNodeID = 0;
                int _defRunState1TreeNodeID = 0;
                int _defRunState2TreeNodeID = 0;
                int _defAPID1TreeNodeID = 0;
                int _defAPID2TreeNodeID = 0;
                int _defLoadState1TreeNodeID = 0;
                int _defLoadState2TreeNodeID = 0;
                int _defATVersionTreeNodeID = 0;
                int _defAssoVersionTreeNodeID = 0;
                // KNX gets a DeviceInfo folder with thirteen child folders, one for each
                // diagnostic leaf, so the loop below files each device's leaves by leaf type
                // rather than by device.
                if (gatewayKind == Static.Enum.GatewayKind.KNX)
                {
                    // DeviceInfo hangs under Variables, and the thirteen folders after it hang
                    // under DeviceInfo through the ID returned here.
                    int _defKNXInfosFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MainDeviceInfoName, //TreeNodeName
                                                                   "Variables.DeviceInfo", //TreeNodeDescription
                                                                   VariablesFolderTreeNodeID);             //TreeParentNodeID
                    // The Reachable folder ID is needed both by the KNX loop and by
                    // CreateReachableVariablesAddressesAndTreeNodes for other kinds, so both
                    // branches set it.
                    _defReachableFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleConnectedName, //TreeNodeName
                                                                   "Variables.DeviceInfo.Reachable", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defPMFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleProgrammingModeName, //TreeNodeName
                                                                   "Variables.DeviceInfo.ProgrammingMode", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defMaskVersionTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleMaskVersionName, //TreeNodeName
                                                                   "Variables.DeviceInfo.MaskVersion", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defOrderNumberTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleOrderNumberName, //TreeNodeName
                                                                   "Variables.DeviceInfo.OrderNumber", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defSerialNumberTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleSerialNumberName, //TreeNodeName
                                                                   "Variables.DeviceInfo.SerialNumber", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defRunState1TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleRunState1Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.RunState1", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defRunState2TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleRunState2Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.RunState2", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defAPID1TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleApplicationProgram1Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.ApplicationProgram1", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defAPID2TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleApplicationProgram2Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.ApplicationProgram2", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defLoadState1TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleLoadState1Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.LoadState1", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defLoadState2TreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleLoadState2Name, //TreeNodeName
                                                                   "Variables.DeviceInfo.LoadState2", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defATVersionTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleAddressTableLoadStateName, //TreeNodeName
                                                                   "Variables.DeviceInfo.AddressTableLoadState", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                    _defAssoVersionTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleAssociationTableLoadStateName, //TreeNodeName
                                                                   "Variables.DeviceInfo.AssociationTableLoadState", //TreeNodeDescription
                                                                   _defKNXInfosFolderTreeNodeID);
                }
                else
                {
                    // Other gateway kinds get one Reachable folder directly under Variables,
                    // described as Variables.Reachable instead of Variables.DeviceInfo.Reachable.
                    _defReachableFolderTreeNodeID = this.GetVariablesFolderTreeNodeID(ref BIGQuery,
                                                                   MiddleConnectedName, //TreeNodeName
                                                                   "Variables.Reachable", //TreeNodeDescription
                                                                   VariablesFolderTreeNodeID);
                }

                // Runs once per returned device; an empty list adds nothing. The body acts only
                // for KNX, so for other kinds the loop passes over the devices without creating
                // anything.
                for (int b = 0; b < _bgwdevices.Count; b++)
                {
                    if (gatewayKind == Static.Enum.GatewayKind.KNX)
                    {
                        // Each KNX device contributes thirteen variables. The node name is the
                        // device's physical address, the leaf is the diagnostic name, and the
                        // description puts GetCustomDescription(0) before the leaf, so a device
                        // described as Light gets Light - Reachable. Two devices with the same
                        // physical address in the list would produce the same node and leaf pair
                        // twice.
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleConnectedName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - Reachable", //UserDescription
                                              DevicekindBoolean, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defReachableFolderTreeNodeID,
                                              "Variables.DeviceInfo.Reachable");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleProgrammingModeName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - ProgrammingMode", //UserDescription
                                              DevicekindBoolean, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defPMFolderTreeNodeID,
                                              "Variables.DeviceInfo.ProgrammingMode");
                        // MaskVersion, OrderNumber and SerialNumber are created here, but
                        // ResponseToVariableReadRequest has no case for them, so reads of these
                        // leaves return false.
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleMaskVersionName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - MaskVersion", //UserDescription
                                              DevicekindString, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defMaskVersionTreeNodeID,
                                              "Variables.DeviceInfo.MaskVersion");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleOrderNumberName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - OrderNumber", //UserDescription
                                              DevicekindString, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defOrderNumberTreeNodeID,
                                              "Variables.DeviceInfo.OrderNumber");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleSerialNumberName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - SerialNumber", //UserDescription
                                              DevicekindString, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defSerialNumberTreeNodeID,
                                              "Variables.DeviceInfo.SerialNumber");
                        // Load states, run states and table load states are stored as integer
                        // kind. Mask version, order number, serial number and the application
                        // programs are strings, and reachability and programming mode are
                        // booleans.
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleAddressTableLoadStateName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - AddressTableLoadState", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defATVersionTreeNodeID,
                                              "Variables.DeviceInfo.AddressTableLoadState");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleAssociationTableLoadStateName, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - AssociationTableLoadState", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defAssoVersionTreeNodeID,
                                              "Variables.DeviceInfo.AssociationTableLoadState");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleApplicationProgram1Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - ApplicationProgram1", //UserDescription
                                              DevicekindString, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defAPID1TreeNodeID,
                                              "Variables.DeviceInfo.ApplicationProgram1");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleLoadState1Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - LoadState1", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defLoadState1TreeNodeID,
                                              "Variables.DeviceInfo.LoadState1");
                        // The leaves are created in a different order from their folders, but each
                        // call names its own folder ID, so the order of these calls does not
                        // change where they are placed.
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleRunState1Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - RunState1", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defRunState1TreeNodeID,
                                              "Variables.DeviceInfo.RunState1");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleApplicationProgram2Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - ApplicationProgram2", //UserDescription
                                              DevicekindString, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defAPID2TreeNodeID,
                                              "Variables.DeviceInfo.ApplicationProgram2");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleLoadState2Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - LoadState2", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defLoadState2TreeNodeID,
                                              "Variables.DeviceInfo.LoadState2");
                        CreateVariableAddress(ref BIGQuery,
                                              _bgwdevices[b].PhysicalAddress, //UserNodeName
                                              MiddleRunState2Name, //UserLeafName
                                              "", //DeviceAddress
                                              _bgwdevices[b].GetCustomDescription(0) + " - RunState2", //UserDescription
                                              DevicekindInt, //DeviceKind
                                              instanceGUID, //InstanceGUID
                                              true, //EnabledBIGQueryBindingManagement
                                              _defRunState2TreeNodeID,
                                              "Variables.DeviceInfo.RunState2");
                    }
                }

                // Non-KNX gateways hand their reachability entries to
                // CreateReachableVariablesAddressesAndTreeNodes together with the Reachable folder
                // created above. This runs once, after the loop, not once per device.
                if (gatewayKind != Static.Enum.GatewayKind.KNX)
                    CreateReachableVariablesAddressesAndTreeNodes(ref BIGQuery,
                                                                  DevicekindBoolean,
                                                                  _defReachableFolderTreeNodeID);
            }
        }

        /// <summary>
        /// Runs on its own thread, started by SetLastErrorData. It sends Error/Pulse as 1, waits
        /// about 100 ms and then sends 0, so clients see a rising and falling edge for every error,
        /// even one whose code repeats the last.
        /// </summary>
        private void PulseError()
        {
            // Sends value 1, hex 01, type BOOLEAN. The update case is VariableUpdate, not the
            // Response case used for the code, description and timestamp messages.
            SendMessage2Clients(GetNewMessageID(),
                                "Error/Pulse",
                                "1",
                                "01",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate,
                                "");
            // Joining the current thread can never complete, so this call just blocks for its 100
            // ms timeout and then returns false, acting as a sleep between the two messages.
            System.Threading.Thread.CurrentThread.Join(100);
            // Two errors set within 100 ms run on separate threads, and their messages can
            // interleave as 1, 1, 0, 0.
            SendMessage2Clients(GetNewMessageID(),
                                "Error/Pulse",
                                "0",
                                "00",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate,
                                "");
        }

        /// <summary>
        /// Records a new error and publishes it to all clients. The three shared fields are
        /// overwritten first, then the code, description and timestamp go out as Response updates,
        /// and finally a separate thread pulses Error/Pulse so this method does not wait the 100
        /// ms. The code is sent as decimal text plus {0:X} hex, so 26 gives 26 and 1A, and -1 gives
        /// -1 and FFFFFFFF.
        /// </summary>
        protected void SetLastErrorData(Int32 Code,
                                        String Description)
        {
            // Replaces the previous error; only the latest code, description and time are kept for
            // later read requests.
            lastErrorCode = Code;
            lastErrorDescription = Description;
            // The stored time is taken locally with DateTime.Now; the message timestamps below are
            // computed separately and can differ by the time spent sending.
            lastErrorTimestamp = DateTime.Now;
            //set current timestamp of error in memoryaddress
            SendMessage2Clients(GetNewMessageID(),
                                "Error/Code",
                                lastErrorCode.ToString(),
                                string.Format("{0:X}", lastErrorCode),
                                "INTEGER",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");
            // The error description is sent unchanged in both value slots, while
            // SetLastWarningData puts a hex form of its text in the second slot.
            SendMessage2Clients(GetNewMessageID(),
                                "Error/Description",
                                lastErrorDescription,
                                lastErrorDescription,
                                "STRING",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");
            String _TS = "";
            // The timestamp was just set to DateTime.Now, so this guard never leaves _TS empty
            // here. This call uses the one-argument GetTimeStampWelbeRiaFormat, whereas read
            // responses also pass false.
            if (lastErrorTimestamp.CompareTo(DateTime.MinValue) != 0)
                _TS = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastErrorTimestamp);
            SendMessage2Clients(GetNewMessageID(),
                                "Error/TimeStamp",
                                _TS,
                                _TS,
                                "STRING",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");

            //send last error pulse signal to clients
            Thread thread = new Thread(() => PulseError());
            // Each call starts a new thread running PulseError, so the caller is not held up by
            // the 100 ms wait; the thread is not kept and ends after its second message.
            thread.Start();
        }

        /// <summary>
        /// Sends the same 1, about 100 ms wait, 0 sequence as PulseError, on the Warning/Pulse
        /// variable; SetLastWarningData starts it.
        /// </summary>
        private void PulseWarning()
        {
            SendMessage2Clients(GetNewMessageID(),
                                "Warning/Pulse",
                                "1",
                                "01",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate,
                                "");
            // As in PulseError, joining the current thread acts as a 100 ms sleep.
            System.Threading.Thread.CurrentThread.Join(100);
            SendMessage2Clients(GetNewMessageID(),
                                "Warning/Pulse",
                                "0",
                                "00",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate,
                                "");
        }

        /// <summary>
        /// Works like SetLastErrorData for warnings, with one difference: the description and
        /// timestamp go out with a hex string of their Encoding.Default bytes as the second value
        /// instead of the text itself. For example, with an ASCII-compatible default encoding, AB
        /// yields the bytes 0x41 and 0x42 before GetHexStringFromByteArray formats them.
        /// </summary>
        protected void SetLastWarningData(Int32 Code,
                                          String Description)
        {
            // Replaces the previous warning; only the latest one is kept for later read requests.
            lastWarningCode = Code;
            lastWarningDescription = Description;
            lastWarningTimestamp = DateTime.Now;
            //set current timestamp of warning in memoryaddress
            SendMessage2Clients(GetNewMessageID(),
                                "Warning/Code",
                                lastWarningCode.ToString(),
                                string.Format("{0:X}", lastWarningCode),
                                "INTEGER",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");
            // Encoding.Default depends on the host's code page, or is UTF-8 on .NET Core, so the
            // hex form of non-ASCII text can differ between hosts. A null description makes
            // GetBytes throw at this point.
            SendMessage2Clients(GetNewMessageID(),
                                "Warning/Description",
                                lastWarningDescription,
                                BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(lastWarningDescription),
                                                                         false,
                                                                         false),
                                "STRING",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");
            String _TS = "";
            // As in SetLastErrorData, the timestamp was just set, so this guard never leaves _TS
            // empty here.
            if (lastWarningTimestamp.CompareTo(DateTime.MinValue) != 0)
                _TS = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastWarningTimestamp);
            // The value slot gets the formatted time text and the second slot its hex byte form,
            // while the Error timestamp repeats the text in both slots.
            SendMessage2Clients(GetNewMessageID(),
                                "Warning/TimeStamp",
                                _TS,
                                BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(_TS),
                                                                         false,
                                                                         false),
                                "STRING",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_Response, "");

            //send last warning pulse signal to clients
            Thread thread = new Thread(() => PulseWarning());
            // The pulse runs on its own thread, so this method returns right after sending the
            // three Response messages.
            thread.Start();
        }

        /// <summary>
        /// Info counterpart of PulseError; it toggles Info/Pulse to 1 and then 0, about 100 ms
        /// apart.
        /// </summary>
        private void PulseInfo()
        {
            SendMessage2Clients(GetNewMessageID(),
                                "Info/Pulse",
                                "1",
                                "01",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate, "");
            // Acts as a 100 ms sleep between the two pulse messages, as in the other pulse
            // methods.
            System.Threading.Thread.CurrentThread.Join(100);
            SendMessage2Clients(GetNewMessageID(),
                                "Info/Pulse",
                                "0",
                                "00",
                                "BOOLEAN",
                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                           false),
                                Static.Enum.Priority.PriorityHigh,
                                Static.Enum.UpdateCase.UpdateCase_VariableUpdate, "");
        }

        /// <summary>
        /// Stores the latest information code, description and time. Unlike the error and warning
        /// setters, it sends no code, description or timestamp messages: clients are told only
        /// through the Info/Pulse edge and must issue read requests to fetch the values.
        /// </summary>
        protected void SetLastInfoData(Int32 Code,
                                       String Description)
        {
            // Overwritten without any message; the next Info read request returns these values.
            lastInfoCode = Code;
            lastInfoDescription = Description;
            lastInfoTimestamp = DateTime.Now;

            //send last information pulse signal to clients
            Thread thread = new Thread(() => PulseInfo());
            thread.Start();
        }

        /// <summary>
        /// Handles a client write to one of the gateway's own variables. Only System/RestartService
        /// and System/StopService lead to an action, and each first sends 0 back as an
        /// acknowledgement. There is no catch around the address split, so an address whose node is
        /// MainSystemName but which has no second segment throws IndexOutOfRangeException to the
        /// caller, and a null Value throws at Contains.
        /// </summary>
        protected void ElaborateWriteRequest(String Address,
                                             String Value,
                                             String ServiceName)
        {
            // The check uses Contains, not equality: 1, 01, 10 and 21 all qualify, while 0 or an
            // empty string is ignored completely, with no value update and no echo.
            if (Value.Contains("1"))
            {
                // Stores the written state through AddAddressValueUpdate as hex 01 and value 1 of
                // type BOOLEAN, stamped with the current time, before clients are told about it.
                AddAddressValueUpdate(instanceGUID,
                                      Address,
                                      "01",
                                      "1",
                                      0.0,
                                      DateTime.Now,
                                      1,
                                      3,
                                       "BOOLEAN",
                                       true);
                // Broadcasts the accepted write with the Write update case and high priority, so
                // connected clients see the command variable go to 1.
                SendMessage2Clients(GetNewMessageID(),
                                    Address,
                                    "01",
                                    "1",
                                    "BOOLEAN",
                                    BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                               false),
                                    Static.Enum.Priority.PriorityHigh,
                                    Static.Enum.UpdateCase.UpdateCase_Write, "");
                // Waits half a second after the echo, so the 1 reaches clients half a second
                // before the 0 acknowledgement or the shutdown below.
                Thread.Sleep(500);
                // The address is matched by its path segments:
                // MainSystemName/MiddleStopServiceName splits into those two names. Addresses of
                // other groups match no case in the outer switch and do nothing after the echo.
                String[] _bgw_Address = Address.Split('/');
                String _bgw_Name = _bgw_Address[0];
                switch (_bgw_Name)
                {
                    case MainSystemName:
                        {
                            // The second segment picks the command; an unknown command under
                            // System leaves the switch with nothing done beyond the echo.
                            _bgw_Name = _bgw_Address[1];
                            switch (_bgw_Name)
                            {
                                case MiddleRestartServiceName:
                                    {
                                        bigLogger.Log((int)Static.Enum.LogLevel.Info,
                                                      "                      Restart service...");
                                        // The acknowledgement, the pause and the exit share one
                                        // try block that catches only SecurityException; any other
                                        // exception propagates to the caller.
                                        try
                                        {
                                            //send acknowledgement
                                            SendMessage2Clients(GetNewMessageID(),
                                                                Address,
                                                                "0",
                                                                "0",
                                                                "BOOLEAN",
                                                                BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                           false),
                                                                Static.Enum.Priority.PriorityHigh,
                                                                Static.Enum.UpdateCase.UpdateCase_Write, "");
                                            Thread.Sleep(500);
                                            // Ends the whole process with exit code 1. Nothing
                                            // after this runs when it succeeds, which is why the
                                            // acknowledgement is sent and given 500 ms beforehand.
                                            Environment.Exit(1);
                                        }
                                        catch (System.Security.SecurityException ex)
                                        {
                                            // Logged at Error level with the gateway Name;
                                            // execution then leaves the case, and the process
                                            // keeps running.
                                            bigLogger.Log((int)Static.Enum.LogLevel.Error,
                                                          Name,
                                                          "Stop service failed:",
                                                          ex.Message);
                                        }
                                    }
                                    break;
                                // Stop sends the same 0 acknowledgement and 500 ms pause as
                                // restart, but outside any try block.
                                case MiddleStopServiceName:
                                    {
                                        bigLogger.Log((int)Static.Enum.LogLevel.Info,
                                                      "                      Stop service...");
                                        //send acknowledgement
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            "0",
                                                            "0",
                                                            "BOOLEAN",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Write, "");
                                        Thread.Sleep(500);
                                        // Asks the Windows service control manager to stop the
                                        // service named by ServiceName. Exceptions from
                                        // ServiceController, such as one for an unknown service
                                        // name, are not caught here and reach the caller.
                                        ServiceController _bgw_serviceController = new ServiceController(ServiceName);
                                        _bgw_serviceController.Stop();
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Answers a client's read of a gateway-internal variable. For Error, Warning and Info
        /// nodes with a Code, Description or TimeStamp leaf, it first sends an ACK on the
        /// requesting TCPClient and then broadcasts the stored value to all clients as a Response;
        /// any other node with the Connected leaf reports IsDeviceConnected for that node. It
        /// returns true only when one of these cases sent its answer, and false for Pulse leaves,
        /// for System and for the diagnostic leaves that have no implementation.
        /// </summary>
        protected Boolean ResponseToVariableReadRequest(Int32 MessageID,
                                                        String Address,
                                                        ref BIGTCPClient TCPClient)
        {
            Boolean _response = false;
            // Any exception inside, including IndexOutOfRangeException from an address with no
            // '/', is logged and turns the result into false. If the exception happens after
            // SendACK, the client has already been acknowledged.
            try
            {
                // Segment 0 is the node name and segment 1 the leaf. Later segments are ignored,
                // so Error/Code/x is answered like Error/Code when the Main and Middle names match
                // those texts.
                String[] _bgw_Address = Address.Split('/');
                String _bgw_Name = _bgw_Address[0];
                switch (_bgw_Name)
                {
                    case MainErrorName:
                        {
                            // Error node: only Code, Description and TimeStamp are answered; Pulse
                            // and any other leaf leave _response false.
                            _bgw_Name = _bgw_Address[1];
                            switch (_bgw_Name)
                            {
                                case MiddleCodeName:
                                    {
                                        // The ACK goes only to the requesting TCPClient, while the
                                        // value is sent through SendMessage2Clients to all
                                        // clients. The code is sent as decimal text and as {0:X}
                                        // hex, so 300 gives 300 and 12C.
                                        SendACK(MessageID, TCPClient);
                                        //send last error information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastErrorCode.ToString(),
                                                            string.Format("{0:X}", lastErrorCode),
                                                            "INTEGER",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        // Marks the read as handled; only the answered leaves set
                                        // this flag.
                                        _response = true;
                                    }
                                    break;
                                // Error descriptions are returned raw in both value slots,
                                // matching what SetLastErrorData sends.
                                case MiddleDescriptionName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last error information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastErrorDescription,
                                                            lastErrorDescription,
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                                case MiddleTimeStampName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last error information
                                        String _TS = "";
                                        // When no error has been recorded and the field still
                                        // holds DateTime.MinValue, an empty string is returned
                                        // instead of a formatted minimum date.
                                        if (lastErrorTimestamp.CompareTo(DateTime.MinValue) != 0)
                                            _TS = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastErrorTimestamp,
                                                                                             false);
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            _TS,
                                                            _TS,
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    // Warning reads mirror the Error case, but the description and timestamp carry
                    // a hex string of their Encoding.Default bytes in the second slot, matching
                    // SetLastWarningData.
                    case MainWarningName:
                        {
                            _bgw_Name = _bgw_Address[1];
                            switch (_bgw_Name)
                            {
                                case MiddleCodeName:
                                    {
                                        // Same order as the Error code case: ACK to the requester
                                        // first, then the broadcast.
                                        SendACK(MessageID, TCPClient);
                                        //send last warning information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastWarningCode.ToString(),
                                                            string.Format("{0:X}", lastWarningCode),
                                                            "INTEGER",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                                case MiddleDescriptionName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last warning information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastWarningDescription,
                                                            BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(lastWarningDescription),
                                                                                                     false,
                                                                                                     false),
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                                case MiddleTimeStampName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last warning information
                                        String _TS = "";
                                        // An unset warning timestamp (DateTime.MinValue) gives an
                                        // empty string, and so an empty byte array for the hex
                                        // form.
                                        if (lastWarningTimestamp.CompareTo(DateTime.MinValue) != 0)
                                            _TS = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastWarningTimestamp,
                                                                                             false);
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            _TS,
                                                            BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(_TS),
                                                                                                     false,
                                                                                                     false),
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    // Info reads follow the Warning encoding. These reads are the only way clients
                    // get the info code, description and time, because SetLastInfoData sends
                    // nothing but the pulse.
                    case MainInfoName:
                        {
                            _bgw_Name = _bgw_Address[1];
                            switch (_bgw_Name)
                            {
                                case MiddleCodeName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastInfoCode.ToString(),
                                                            string.Format("{0:X}", lastInfoCode),
                                                            "INTEGER",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                                case MiddleDescriptionName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last information
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            lastInfoDescription,
                                                            BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(lastInfoDescription),
                                                                                                     false,
                                                                                                     false),
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                                case MiddleTimeStampName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        //send last information
                                        String _TS = "";
                                        if (lastInfoTimestamp.CompareTo(DateTime.MinValue) != 0)
                                            _TS = BIG.Static.BIG.GetTimeStampWelbeRiaFormat(lastInfoTimestamp,
                                                                                             false);
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            _TS,
                                                            BIG.Static.BIG.GetHexStringFromByteArray(System.Text.Encoding.Default.GetBytes(_TS),
                                                                                                     false,
                                                                                                     false),
                                                            "STRING",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        _response = true;
                                    }
                                    break;
                            }
                        }
                        break;
                    // Any node other than the three status groups lands here, such as the physical
                    // address that the KNX entries use as their node name; the leaf alone then
                    // decides the answer.
                    default:
                        {
                            // A node with no second segment throws here, and the catch below
                            // reports it as false.
                            _bgw_Name = _bgw_Address[1];
                            switch (_bgw_Name)
                            {
                                case MiddleConnectedName:
                                    {
                                        SendACK(MessageID, TCPClient);
                                        // The node name is passed as a physical address to
                                        // IsDeviceConnected, whose base version always returns
                                        // false. GetBitFromBoolean turns the boolean into a bit
                                        // whose text becomes the value and, with a leading 0, the
                                        // hex form: a bit of 1 gives 1 and 01.
                                        String _connectionState = BIG.Static.Conversion.GetBitFromBoolean(IsDeviceConnected(_bgw_Address[0])).ToString();
                                        SendMessage2Clients(GetNewMessageID(),
                                                            Address,
                                                            _connectionState,
                                                            "0" + _connectionState,
                                                            "BOOLEAN",
                                                            BIG.Static.BIG.GetTimeStampWelbeRiaFormat(DateTime.Now,
                                                                                                       false),
                                                            Static.Enum.Priority.PriorityHigh,
                                                            Static.Enum.UpdateCase.UpdateCase_Response, "");
                                        // A Connected leaf is answered whatever the gateway kind,
                                        // even when the node names no known device.
                                        _response = true;
                                    }
                                    break;
                                // The diagnostic leaves below switch on gatewayKind with empty
                                // cases for KNX and for everything else, so they send no ACK or
                                // value and the method returns false for them. MaskVersion,
                                // OrderNumber, SerialNumber, LoadState2, RunState2 and both table
                                // load states have no case at all and also return false.
                                case MiddleProgrammingModeName:
                                    {
                                        switch (gatewayKind)
                                        {
                                            case Static.Enum.GatewayKind.KNX:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                                case MiddleApplicationProgram1Name:
                                    {
                                        switch (gatewayKind)
                                        {
                                            case Static.Enum.GatewayKind.KNX:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                                case MiddleLoadState1Name:
                                    {
                                        switch (gatewayKind)
                                        {
                                            case Static.Enum.GatewayKind.KNX:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                                case MiddleRunState1Name:
                                    {
                                        switch (gatewayKind)
                                        {
                                            case Static.Enum.GatewayKind.KNX:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                                case MiddleApplicationProgram2Name:
                                    {
                                        switch (gatewayKind)
                                        {
                                            case Static.Enum.GatewayKind.KNX:
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Logged at Error level with the gateway Name and this method's name as context;
                // the exception is not rethrown.
                bigLogger.Log((int)Static.Enum.LogLevel.Error,
                              Name,
                              "ResponseToVariableReadRequest",
                              ex.Message);
                _response = false;
            }
            return _response;
        }

        /// <summary>
        /// Reachability hook for the Connected leaf in ResponseToVariableReadRequest. This base
        /// version reports every physical address as not connected; derived gateways can override
        /// it with a real lookup.
        /// </summary>
        protected virtual bool IsDeviceConnected(string PhysicalAddress)
        {
            return false;
        }

        /// <summary>
        /// Notifies subscribers of OnGatewaySettingsUpdated with this instance's GUID and the new
        /// XML settings. With no subscribers the null check skips the call, and any handlers run
        /// synchronously on the calling thread.
        /// </summary>
        protected void RaiseEvent_OnGatewaySettingsUpdated(XPathNavigator NewXMLSettings)
        {
            if (OnGatewaySettingsUpdated != null)
                OnGatewaySettingsUpdated(instanceGUID,
                                         NewXMLSettings);
        }
    }
}
