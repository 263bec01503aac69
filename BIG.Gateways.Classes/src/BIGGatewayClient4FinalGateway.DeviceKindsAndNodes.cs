/*
 * Ensures that a gateway instance has its standard device kinds in the database, and maintains the
 * tree nodes and addresses that hold its system and reachability variables. CreateBasicDeviceKinds
 * reads the device kinds of one gateway kind once and inserts each standard kind that is missing.
 * It hands back the IDs of the boolean, integer and string kinds, and the boolean ID is the one
 * CreateReachableVariablesAddressesAndTreeNodes expects. GetVariablesFolderTreeNodeID finds or
 * creates a folder node under a given parent, while the two removal methods batch DELETE
 * statements that clear tree nodes before the addresses those nodes point to. All of them work
 * through the BIGQuery passed by reference and through the class fields instanceGUID and
 * gatewayKind.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static;
using Enum = BIG.Static.Enum;

namespace BIG.Gateways.Classes
{
    public partial class BIGGatewayClient4FinalGateway
    {
        # region Protected methods

        /// <summary>
        /// Seeds the device kinds for a gateway kind. Each standard kind is inserted only when the
        /// single lookup below does not find it, so a second call creates nothing and only returns
        /// the existing IDs. Only the BOOLEAN, INTEGER and STRING kinds report an ID through the
        /// out parameters. FLOAT, DATE, TIME, DATE_TIME, CHAR, BYTE_ARRAY and the BACnet kinds are
        /// only made sure to exist.
        /// </summary>
        protected void CreateBasicDeviceKinds(ref BIGQuery BIGQuery, out int DevicekindInt, out int DevicekindString,
            out int DevicekindBoolean, Enum.GatewayKind NewGatewayKind = Enum.GatewayKind.Unknown)
        {
            // The field is swapped for NewGatewayKind for the rest of the method, so the lookup
            // and every new record use the requested kind. The original value is put back at the
            // end. Passing Unknown leaves the field unchanged.
            Enum.GatewayKind OLD = this.gatewayKind;
            if (NewGatewayKind != Enum.GatewayKind.Unknown)
            {
                this.gatewayKind = NewGatewayKind;
            }
            List<BIGDeviceKindDB> DevKinds;
            // The list is read once and never refreshed, so kinds inserted later in this call are
            // not in DevKinds. This is harmless because each check below looks for a different
            // format or name.
            BIGQuery.GetDeviceKindByWhereClause("[GATEWAY_KIND]=" + (int)this.gatewayKind, out DevKinds);

            // The match is an exact, case-sensitive string comparison on HiLevellDataFormat, and
            // the first match wins if several rows share a format; a row holding "Boolean" would
            // not match.
            var booleanKindIndex = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "BOOLEAN");
            if (booleanKindIndex < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                // Takes the possibly swapped field, so the new kind belongs to NewGatewayKind when
                // one was given.
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("On - Off");
                // Methods and States are '|'-separated label=value pairs. Unlike the other kinds
                // in this method, the boolean kind fills five suffixed Name/Methods/States sets
                // rather than two.
                devKind.Methods1040 = ("On=1|Off=0|Switch=VALUE NOT");
                devKind.States1040 = ("On=1|Off=0");
                devKind.GatewayDataFormat = ("Boolean");
                // IsDefault is true for every format-based kind here and false for the BACnet
                // kinds further down.
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("On - Off");
                devKind.Methods1033 = ("On=1|Off=0|Switch=VALUE NOT");
                devKind.States1033 = ("On=1|Off=0");
                devKind.Name1034 = ("On - Off");
                devKind.Methods1034 = ("On=1|Off=0|Switch=VALUE NOT");
                devKind.States1034 = ("On=1|Off=0");
                devKind.Name1036 = ("On - Off");
                devKind.Methods1036 = ("On=1|Off=0|Switch=VALUE NOT");
                devKind.States1036 = ("On=1|Off=0");
                devKind.Name1031 = ("On - Off");
                devKind.Methods1031 = ("On=1|Off=0|Switch=VALUE NOT");
                devKind.States1031 = ("On=1|Off=0");
                devKind.HiLevellDataFormat = ("BOOLEAN");
                devKind.DefaultValue = ("0");
                // SaveChanges receives the current method's name through reflection. The out value
                // is read from devKind.ID as it stands after the save.
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                DevicekindBoolean = devKind.ID;
            }
            else
            {
                // An existing row supplies its ID, so callers get the same ID whether or not the
                // kind was created now.
                DevicekindBoolean = DevKinds[booleanKindIndex].ID;
            }

            // idx is reused for every later lookup; each block overwrites it before reading it.
            var idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "INTEGER");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                // GatewayDataFormat uses mixed case ("Integer"), while the lookup keys only on the
                // upper-case HiLevellDataFormat, so the two must be set consistently for later
                // calls to find this row.
                devKind.GatewayDataFormat = ("Integer");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("INTEGER");
                devKind.DefaultValue = ("0");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                DevicekindInt = devKind.ID;
            }
            else
            {
                DevicekindInt = DevKinds[idx].ID;
            }

            // FLOAT and the formats after it are created when missing but have no out parameter,
            // so their IDs are not returned to the caller.
            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "FLOAT");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("Float");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("FLOAT");
                devKind.DefaultValue = ("0");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "STRING");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("String");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("STRING");
                // The string kind's default is an empty string, where the numeric kinds use "0".
                devKind.DefaultValue = ("");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                DevicekindString = devKind.ID;
            }
            else
            {
                DevicekindString = DevKinds[idx].ID;
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "DATE");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("Date");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("DATE");
                // The date, time and date-time kinds get all-zero placeholder defaults in the
                // forms "00-00-0000", "00:00" and "00-00-0000 00:00".
                devKind.DefaultValue = ("00-00-0000");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "TIME");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("Time");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("TIME");
                devKind.DefaultValue = ("00:00");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "DATE_TIME");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("DateTime");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("DATE_TIME");
                devKind.DefaultValue = ("00-00-0000 00:00");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "CHAR");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("Char");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("CHAR");
                devKind.DefaultValue = ("");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            idx = DevKinds.FindIndex(devKind => devKind.HiLevellDataFormat == "BYTE_ARRAY");
            if (idx < 0)
            {
                // Crea il tipo di dispositivo
                BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                devKind.GatewayKind = this.gatewayKind;
                devKind.Name1040 = ("Generico");
                devKind.Methods1040 = ("Imposta");
                devKind.States1040 = ("Valore");
                devKind.GatewayDataFormat = ("ByteArray");
                devKind.IsDefault = true;
                devKind.Displayed = false;
                devKind.IDImageOff = 0;
                devKind.IDImageOn = 0;
                devKind.DefaultClickAction = "No Actions";
                devKind.Name1033 = ("Generic");
                devKind.Methods1033 = ("Set");
                devKind.States1033 = ("Value");
                devKind.HiLevellDataFormat = ("BYTE_ARRAY");
                devKind.DefaultValue = ("");
                devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
            }

            // The BACnet extras are matched by Name, not by format. They all share the INTEGER
            // format with the generic integer kind, so a format lookup would find that generic row
            // and skip them.
            if (this.gatewayKind == Enum.GatewayKind.BACNET)
            {
                idx = DevKinds.FindIndex(devKind => devKind.Name == "SystemStatus");
                if (idx < 0)
                {
                    // Crea il tipo di dispositivo
                    BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                    devKind.GatewayKind = this.gatewayKind;
                    devKind.Name1040 = ("SystemStatus");
                    devKind.Methods1040 = ("");
                    // Each state label is paired with the integer the gateway reports; the gateway
                    // format is Integer, so the value is interpreted through this label table.
                    devKind.States1040 = "Operational=0|Operational (read only)=1|Download in progress=3|Non operational=4|Backup in progress=5";
                    devKind.GatewayDataFormat = ("Integer");
                    devKind.IsDefault = false;
                    devKind.Displayed = false;
                    devKind.IDImageOff = 0;
                    devKind.IDImageOn = 0;
                    devKind.DefaultClickAction = "No Actions";
                    devKind.Name1033 = ("SystemStatus");
                    devKind.Methods1033 = ("");
                    devKind.States1033 = "Operational=0|Operational (read only)=1|Download in progress=3|Non operational=4|Backup in progress=5";
                    devKind.HiLevellDataFormat = ("INTEGER");
                    // These kinds leave DefaultValue empty, unlike the generic integer kind's "0".
                    devKind.DefaultValue = ("");
                    devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                }

                // Same pattern as SystemStatus: looked up by Name and created with IsDefault false
                // when absent.
                idx = DevKinds.FindIndex(devKind => devKind.Name == "Segmentation");
                if (idx < 0)
                {
                    // Crea il tipo di dispositivo
                    BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                    devKind.GatewayKind = this.gatewayKind;
                    devKind.Name1040 = ("Segmentation");
                    devKind.Methods1040 = ("");
                    devKind.States1040 = "Both (transmit/receive)=0|Transmit only=1|Receive only=2|None=3";
                    devKind.GatewayDataFormat = ("Integer");
                    devKind.IsDefault = false;
                    devKind.Displayed = false;
                    devKind.IDImageOff = 0;
                    devKind.IDImageOn = 0;
                    devKind.DefaultClickAction = "No Actions";
                    devKind.Name1033 = ("Segmentation");
                    devKind.Methods1033 = ("");
                    devKind.States1033 = "Both (transmit/receive)=0|Transmit only=1|Receive only=2|None=3";
                    devKind.HiLevellDataFormat = ("INTEGER");
                    devKind.DefaultValue = ("");
                    devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                }

                idx = DevKinds.FindIndex(devKind => devKind.Name == "StatusFlags");
                if (idx < 0)
                {
                    // Crea il tipo di dispositivo
                    BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                    devKind.GatewayKind = this.gatewayKind;
                    devKind.Name1040 = ("StatusFlags");
                    devKind.Methods1040 = ("");
                    // The labels list all 16 combinations of four flags weighted Alarm 8, Fault 4,
                    // Value overridden 2 and Out of service 1. For example, Alarm with Value
                    // overridden is 8 + 2 = 10, and all four together are 15.
                    devKind.States1040 =
                        "Normal=0|Alarm=8|Fault=4|Value overridden=2|Out of service=1|Alarm, Fault=12|Alarm, Value overridden=10|Alarm, Out of service=9|Fault, Value overridden=6| Fault, Out of service=5|Value overridden, Out of service=3|Alarm, Fault, Value overridden = 14|Alarm, Value overridden, Out of service=11|Alarm, Fault, Out of service=13|Fault, Value overridden, Out of service=7|Alarm, Fault, Value overridden, Out of service=15";
                    devKind.GatewayDataFormat = ("Integer");
                    devKind.IsDefault = false;
                    devKind.Displayed = false;
                    devKind.IDImageOff = 0;
                    devKind.IDImageOn = 0;
                    devKind.DefaultClickAction = "No Actions";
                    devKind.Name1033 = ("StatusFlags");
                    devKind.Methods1033 = ("");
                    devKind.States1033 =
                        "Normal=0|Alarm=8|Fault=4|Value overridden=2|Out of service=1|Alarm, Fault=12|Alarm, Value overridden=10|Alarm, Out of service=9|Fault, Value overridden=6| Fault, Out of service=5|Value overridden, Out of service=3|Alarm, Fault, Value overridden = 14|Alarm, Value overridden, Out of service=11|Alarm, Fault, Out of service=13|Fault, Value overridden, Out of service=7|Alarm, Fault, Value overridden, Out of service=15";
                    devKind.HiLevellDataFormat = ("INTEGER");
                    devKind.DefaultValue = ("");
                    devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                }

                idx = DevKinds.FindIndex(devKind => devKind.Name == "EventState");
                if (idx < 0)
                {
                    // Crea il tipo di dispositivo
                    BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN",
                        BIGQuery.TraceActive);
                    devKind.GatewayKind = this.gatewayKind;
                    devKind.Name1040 = ("EventState");
                    devKind.Methods1040 = ("");
                    // Six event states are listed, with consecutive values from 0 to 5.
                    devKind.States1040 = "Normal=0|Fault=1|Off-normal=2|High limit=3|Low limit=4|Life safety=5";
                    devKind.GatewayDataFormat = ("Integer");
                    devKind.IsDefault = false;
                    devKind.Displayed = false;
                    devKind.IDImageOff = 0;
                    devKind.IDImageOn = 0;
                    devKind.DefaultClickAction = "No Actions";
                    devKind.Name1033 = ("EventState");
                    devKind.Methods1033 = ("");
                    devKind.States1033 = "Normal=0|Fault=1|Off-normal=2|High limit=3|Low limit=4|Life safety=5";
                    devKind.HiLevellDataFormat = ("INTEGER");
                    devKind.DefaultValue = ("");
                    devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                }

                idx = DevKinds.FindIndex(devKind => devKind.Name == "ObjectType");
                if (idx < 0)
                {
                    // Crea il tipo di dispositivo
                    BIGDeviceKindDB devKind = new BIGDeviceKindDB(ref this.bigLogger, BIGQuery.ConnectionString, "EN", BIGQuery.TraceActive);
                    devKind.GatewayKind = this.gatewayKind;
                    devKind.Name1040 = "ObjectType";
                    devKind.Methods1040 = "";
                    // The nine object types listed use non-contiguous codes (0–5, 8, 13, 14), so a
                    // reported value outside this set has no label.
                    devKind.States1040 = "OBJECT_ANALOG_INPUT=0|OBJECT_ANALOG_OUTPUT=1|OBJECT_ANALOG_VALUE=2|OBJECT_BINARY_INPUT=3|OBJECT_BINARY_OUTPUT=4|OBJECT_BINARY_VALUE=5|OBJECT_DEVICE=8|OBJECT_MULTI_STATE_INPUT=13|OBJECT_MULTI_STATE_OUTPUT=14";
                    devKind.GatewayDataFormat = ("Integer");
                    devKind.IsDefault = false;
                    devKind.Displayed = false;
                    devKind.IDImageOff = 0;
                    devKind.IDImageOn = 0;
                    devKind.DefaultClickAction = "No Actions";
                    devKind.Name1033 = "ObjectType";
                    devKind.Methods1033 = "";
                    devKind.States1033 = "OBJECT_ANALOG_INPUT=0|OBJECT_ANALOG_OUTPUT=1|OBJECT_ANALOG_VALUE=2|OBJECT_BINARY_INPUT=3|OBJECT_BINARY_OUTPUT=4|OBJECT_BINARY_VALUE=5|OBJECT_DEVICE=8|OBJECT_MULTI_STATE_INPUT=13|OBJECT_MULTI_STATE_OUTPUT=14";
                    devKind.HiLevellDataFormat = ("INTEGER");
                    devKind.DefaultValue = ("");
                    devKind.SaveChanges(MethodBase.GetCurrentMethod().Name);
                }
            }
            // Restores the field saved at the start, so the temporary switch to NewGatewayKind
            // does not outlive the call.
            this.gatewayKind = OLD;
        }

        /// <summary>
        /// Returns the ID of the folder node named NodeName under IDPParentNode for this instance,
        /// creating it when absent. The result is 0 when readSettingsFromDB is false or when saving
        /// a new node fails, so callers must treat 0 as "no node".
        /// </summary>
        protected int GetVariablesFolderTreeNodeID(ref BIGQuery BIGQuery, string NodeName, string NodeFullName, int IDPParentNode)
        {
            int ID = 0;

            List<BIGTreeNodeDB> TreeNode;

            // With settings not read from the database, no lookup or insert happens and 0 is
            // returned.
            if (readSettingsFromDB)
            {
                // Verifica se il nodo esiste
                string Condition = "ID_PARENT_TREENODE IS NULL";
                // Any parent ID of 0 or below selects root nodes, that is, ID_PARENT_TREENODE IS
                // NULL.
                if (IDPParentNode > 0)
                {
                    Condition = "ID_PARENT_TREENODE=" + IDPParentNode;
                }
                // Matches only folder nodes, meaning those with a null ID_ADDRESS, of this
                // instance. For parent 12 and name "Errors", the clause ends with
                // "ID_PARENT_TREENODE=12 AND NODE_NAME='Errors'", with both strings passed through
                // Conversion.StrToSQL before being embedded.
                if (BIGQuery.GetTreeNodesByWhereClause(" TREENODES.INSTANCEGUID='" + Conversion.StrToSQL(this.instanceGUID) + "' AND ID_ADDRESS IS NULL AND " + Condition + " AND NODE_NAME='" + Conversion.StrToSQL(NodeName) + "'", out TreeNode))
                {
                    // The first matching node is used, and it is marked as a variable and saved on
                    // every call, even when it already was one.
                    TreeNode[0].IsVariable = true;
                    TreeNode[0].SaveChanges(MethodBase.GetCurrentMethod().Name);
                    ID = TreeNode[0].ID;
                }
                else
                {
                    // The new node is built on this.dbConnectionString, whereas the lookup above
                    // used the connection behind BIGQuery.
                    BIGTreeNodeDB Node = new BIGTreeNodeDB(ref this.bigLogger, this.dbConnectionString, false);
                    Node.FromETS = false;
                    Node.NodeName = NodeName;
                    Node.FullName = NodeFullName;
                    // The raw parent value is stored, so a root request stores 0 here even though
                    // the lookup matched a null parent. IDAddress 0 marks the node as a folder
                    // rather than an address node.
                    Node.IDParentTreeNode = IDPParentNode;
                    Node.IDAddress = 0;
                    Node.InstanceGUID = this.instanceGUID;
                    // The handle is chosen by comparing the node name with the class's name
                    // constants: for example, MainWarningName gets -3, MainEmergencyLampGroup gets
                    // -7, and any other name gets -1.
                    switch (NodeName)
                    {
                        case MainErrorName:
                            Node.Handle = -2;
                            break;
                        case MainWarningName:
                            Node.Handle = -3;
                            break;
                        case MainInfoName:
                            Node.Handle = -4;
                            break;
                        case MainDeviceInfoName:
                            Node.Handle = -5;
                            break;
                        case MainEmergencyLamp:
                            Node.Handle = -6;
                            break;
                        case MainEmergencyLampGroup:
                            Node.Handle = -7;
                            break;
                        default:
                            Node.Handle = -1;
                            break;
                    }
                    Node.IsVariable = true;

                    // ID is assigned only when the save reports success; otherwise the method
                    // returns 0.
                    if (Node.SaveChanges(MethodBase.GetCurrentMethod().Name))
                    {
                        ID = Node.ID;
                    }
                }
            }
            return ID;
        }

        /// <summary>
        /// Deletes the reachability variables of this instance whose device no longer exists, in
        /// one batch passed to ExecuteNonQueryRequest with 30 as its second argument.
        /// </summary>
        private void RemoveReachableVariables(ref BIGQuery BIGQuery)
        {
            List<string> SQLs = new List<string>();
            // Tree nodes are deleted first because they are selected through a subquery on
            // ADDRESSES. If the addresses went first, the subquery would find nothing and those
            // tree nodes would remain.
            SQLs.Add(
                $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/Reachable' AND (SELECT count(*) FROM DEVICES WHERE ADDRESSES.Address like PHYSICAL_ADDRESS+'%') = 0);");
            // An address ending in "/Reachable" is kept while any device's PHYSICAL_ADDRESS is a
            // prefix of it. For example, "1.1.5/Reachable" survives as long as a device with
            // physical address "1.1.5" exists, because it matches "1.1.5%".
            SQLs.Add($"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/Reachable' AND (SELECT count(*) FROM DEVICES WHERE ADDRESSES.Address like PHYSICAL_ADDRESS+'%') = 0;");

            // Cancella tutte la variabile connection
            BIGQuery.ExecuteNonQueryRequest(SQLs, 30);
        }

        /// <summary>
        /// Builds one batch that removes this instance's fixed system variables together with their
        /// tree nodes, plus extra sets chosen by gatewayKind, and runs it through
        /// ExecuteNonQueryRequest.
        /// </summary>
        private void RemoveVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery)
        {
            List<string> SQLs = new List<string>();
            // Fourteen exact addresses are removed: Code, Description, TimeStamp and Pulse under
            // each of Error, Warning and Info, plus System/Restart and System/Stop. As elsewhere,
            // the tree-node delete comes before the address delete it depends on.
            SQLs.Add(
                $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ([ADDRESS] = 'Error/Code' OR [ADDRESS] = 'Error/Description' OR [ADDRESS] = 'Error/TimeStamp' OR [ADDRESS] = 'Error/Pulse' OR [ADDRESS] = 'Warning/Code' OR [ADDRESS] = 'Warning/Description' OR [ADDRESS] = 'Warning/TimeStamp' OR [ADDRESS] = 'Warning/Pulse' OR [ADDRESS] = 'Info/Code' OR [ADDRESS] = 'Info/Description' OR [ADDRESS] = 'Info/TimeStamp' OR [ADDRESS] = 'Info/Pulse' OR [ADDRESS] = 'System/Restart' OR [ADDRESS] = 'System/Stop'));");
            SQLs.Add($"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ([ADDRESS] = 'Error/Code' OR [ADDRESS] = 'Error/Description' OR [ADDRESS] = 'Error/TimeStamp' OR [ADDRESS] = 'Error/Pulse' OR [ADDRESS] = 'Warning/Code' OR [ADDRESS] = 'Warning/Description' OR [ADDRESS] = 'Warning/TimeStamp' OR [ADDRESS] = 'Warning/Pulse' OR [ADDRESS] = 'Info/Code' OR [ADDRESS] = 'Info/Description' OR [ADDRESS] = 'Info/TimeStamp' OR [ADDRESS] = 'Info/Pulse' OR[ADDRESS] = 'System/Restart' OR [ADDRESS] = 'System/Stop');");

            // For KNX, twelve per-device suffixes are removed, from MaskVersion through RunState2.
            // Each LIKE '%/Suffix' matches that suffix under any device address, and each pair
            // again deletes tree nodes before addresses.
            if (this.gatewayKind == Enum.GatewayKind.KNX)
            {
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/MaskVersion');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/MaskVersion';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/OrderNumber');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/OrderNumber';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/SerialNumber');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/SerialNumber';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/ProgrammingMode');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/ProgrammingMode';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/AddressTableLoadState');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/AddressTableLoadState';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/AssociationTableLoadState');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/AssociationTableLoadState';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/ApplicationProgram1');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/ApplicationProgram1';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/LoadState1');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/LoadState1';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/RunState1');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/RunState1';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/ApplicationProgram2');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/ApplicationProgram2';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/LoadState2');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/LoadState2';");
                SQLs.Add(
                    $"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}' AND ID_ADDRESS IN (SELECT ID FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND [ADDRESS] LIKE '%/RunState2');");
                SQLs.Add(
                    $"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}' AND ADDRESS LIKE '%/RunState2';");
            }
            else if (this.gatewayKind == Enum.GatewayKind.CISA)
            {
                // This branch removes every tree node and address of the instance, which also
                // covers the fixed addresses already queued; the earlier statements then simply
                // find fewer rows.
                SQLs.Add($"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}';");
                SQLs.Add($"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}';");
            }
            else if (this.gatewayKind == Enum.GatewayKind.DormaKabaSaflokSystem6000)
            {
                // The last branch repeats the full wipe of the instance's tree nodes and
                // addresses, in the same order.
                SQLs.Add($"DELETE FROM TREENODES WHERE INSTANCEGUID='{this.instanceGUID}';");
                SQLs.Add($"DELETE FROM ADDRESSES WHERE INSTANCEGUID='{this.instanceGUID}';");
            }

            // Cancella tutte la variabile connection
            BIGQuery.ExecuteNonQueryRequest(SQLs, 30);
        }

        /// <summary>
        /// Rebuilds the per-device reachability variables under the folder IdParentConnected, using
        /// the boolean kind ID that CreateBasicDeviceKinds returns through DevicekindBoolean.
        /// </summary>
        protected void CreateReachableVariablesAddressesAndTreeNodes(ref BIGQuery BIGQuery,
            int DevicekindBoolean, int IdParentConnected)
        {
            // Rimuove le variabili Reachable non più esistenti
            this.RemoveReachableVariables(ref BIGQuery);

            List<BIGDeviceDB> Devices;
            // If the device query fails, nothing is created, but the removal above has already
            // run.
            if (BIGQuery.GetDevicesByWhereClause("DEVICES.INSTANCEGUID='" + this.instanceGUID + "'", out Devices))
            {
                // Variabili di connessione
                for (int i = 0; i < Devices.Count; i++)
                {
                    // Each device is passed with its physical address, the MiddleConnectedName
                    // segment, a description of its first custom description plus " - Reachable",
                    // the boolean kind, and the folder ID. For example, a device described
                    // "Kitchen" yields "Kitchen - Reachable".
                    this.CreateVariableAddress(ref BIGQuery,
                        Devices[i].PhysicalAddress,
                        MiddleConnectedName,
                        "", Devices[i].GetCustomDescription(0) + " - Reachable", DevicekindBoolean, this.instanceGUID,
                        true, IdParentConnected, "Variables.Reachable");
                }
            }
        }

        # endregion
    }
}
