/*
 * Two event handlers of the configuration ribbon form. The first applies the device kind chosen in
 * a combo box to every address node selected in the addresses tree. For each one it updates the
 * record and the two in-memory address lookups, creates an alarm logic with its condition when
 * needed, saves, and rewrites matching state box rows. It then refreshes the trees through
 * ConfigurationUtilities using the shared _envNodeByIDAddress map. The second handler runs on
 * mouse-down in the areas tree: it focuses the clicked node and, on a right click, chooses which
 * popup items are visible from the exact type of the node's Tag before showing a popup.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using Static = BIG.Static;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
    /// <summary>
    /// Nothing is applied unless both combo boxes have a selection. Any exception stops the loop,
    /// so nodes processed before it stay saved and refreshed, and the rest are left untouched.
    /// </summary>
    private void btnChangeDeviceKind_Click( object sender,  EventArgs e )
    {
        int intStart;
        int intEnd;
        BIGAddressDB objKnxAddress;
        BIGServer3.Address intfKnxAddress;
        BIGCustomInterfaceAddress objWebAddress;
        BIGLogicDB objLogic;
        string     IDEnv;
        // Filled by the out parameter of GetDeviceKindByID and then read for the state box images
        // and click action.
        BIGDeviceKindDB envKind = default( BIGDeviceKindDB );

        try
        {
            intStart = 0 ;
            intEnd = 0 ;
            // Set before the selection check, so the form counts as changed even when no combo
            // selection exists and nothing is written.
            IsDataUpdated = true;

            // The DPT combo is only tested for a selection here; its value is not read anywhere in
            // this method.
            if (cmbAddressDPT.SelectedIndex != -1 && cmbAddressKind.SelectedIndex != -1)
            {
                intStart = 0;
                // The selection count is taken once before the loop. For example, three selected
                // nodes give intEnd 3, and indices 0, 1 and 2 are visited.
                intEnd = (trlIndirizziOggetti.Selection.Count);

                for (; intStart < intEnd; intStart++)
                {
                    objKnxAddress = new BIGAddressDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                    // Each selected node's Tag must hold a BIGAddressDB. A Tag of another type
                    // throws on the cast, and a null Tag fails on the next property access. Either
                    // way the outer catch ends the whole run.
                    objKnxAddress = (BIGAddressDB)trlIndirizziOggetti.Selection[intStart].Tag;

                    // The kind ID and its Displayed flag both come from the same selected kind, so
                    // the address takes the kind's visibility as well.
                    objKnxAddress.IDDeviceKind = ((BIGDeviceKindDB)cmbAddressKind.SelectedItem).ID;

                    objKnxAddress.Displayed = ((BIGDeviceKindDB)cmbAddressKind.SelectedItem).Displayed;

                    //Si passa a non nascosto altrimenti se il gateway è in locale e il device è nascosto in Falcon non viene inviata la variazione KNX
                    objKnxAddress.RequireConfirmation = 0;
                    objKnxAddress.Updated = true;

                    //Change also the address values; they will be set retrieving values from interface
                    intfKnxAddress = Globals.BIGSrv3.UserLoggedTree.Address2Address(objKnxAddress.InstanceGUID, objKnxAddress.Address);
                    // The kind is mirrored into the server-side address tree only when a matching
                    // address is found. A null result skips this copy without error.
                    if (intfKnxAddress != null) { intfKnxAddress.AddressKindDBID = objKnxAddress.IDDeviceKind; }

                    // The same mirroring for the web-side address lookup, which is queried with
                    // the logged user's default language.
                    objWebAddress = Globals.BigQuery.Address2Address(objKnxAddress.InstanceGUID, objKnxAddress.Address, Globals.CurrentUserLogged.DefaultLanguage);
                    if (objWebAddress != null) { objWebAddress.IDDeviceKind = objKnxAddress.IDDeviceKind; }

                    //Genero logica e Trigger di allarme
                    if (objKnxAddress.IDDeviceKind == 7)
                    {
                        // An alarm logic is created only when the address has no linked alarm yet.
                        // Applying the same kind again therefore never adds a second logic.
                        if (objKnxAddress.IDAlarm == 0)
                        {
                            objLogic = new BIGLogicDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

                            // The description is localized string 656 followed by the address
                            // name.
                            objLogic.Description = MultiLang.ml.ml_string( 656, "Allarme " ) + objKnxAddress.Name  ;
                            objLogic.Kind = Static.Enum.BIGLogicKind.Function ;
                            // The environment is taken from the first ENVIRONMENT_ADDRESSES row
                            // for this address ID.
                            IDEnv = Globals.BigQuery.GetScalarRequestValue("SELECT TOP 1 ID_ENVIRONMENT FROM ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + objKnxAddress.ID + ";");
                            // If the query returns no text, IDEnvironment keeps its default. Text
                            // that is not a number makes Convert.ToInt32 throw, and the outer
                            // catch ends the run.
                            if (IDEnv != "") { objLogic.IDEnvironment = Convert.ToInt32(IDEnv); }

                            objLogic.GroupID = 0;
                            // The function string is the joined address token followed by " 1 =",
                            // the same test written below as a condition: the address equals 1.
                            objLogic.LogicFunction = Static.BIG.AddressJoin(objKnxAddress.Address, objKnxAddress.InstanceGUID) + " 1 =";
                            // The alarm type comes from a lookup on the address, with true passed
                            // as its second argument.
                            objLogic.IDTypeAlarm = Globals.BigQuery.GetDefaultTypeAlarmForAddress(objKnxAddress, true);
                            objLogic.Log = true ;
                            objLogic.NotificationKind = Static.Enum.BIGLogicNotificationKind.dynamic;
                            // The reset target is this same address and instance, and the value
                            // written on reset is "0".
                            objLogic.ResetAddress = objKnxAddress.Address;
                            objLogic.ResetInstanceGuid = objKnxAddress.InstanceGUID;
                            objLogic.ResetValue = "0";
                            objLogic.Active = true;
                            objLogic.Updated = true ;
                            // SaveChanges runs before objLogic.ID is read. The ID stored on the
                            // address and given to the condition is therefore the one present
                            // after saving.
                            objLogic.SaveChanges(Globals.CurrentUserLogged.Username);

                            // This link is persisted only by the address SaveChanges below. It is
                            // also what stops the branch above from running again for this
                            // address.
                            objKnxAddress.IDAlarm = objLogic.ID;

                            // The condition is saved right away and does not depend on the outcome
                            // of the address save that follows.
                            new BIGLogicConditionDB(ref Globals.BigLogger,Globals.BigQuery.ConnectionString,Globals.TraceActive)
                            {
                                IDBigLogic = objLogic.ID,
                                Kind = Static.Enum.BIGLogicConditionKind.byExpression,
                                Negate = false,
                                Operand1Kind = Static.Enum.BIGLogicOperandKind.Address,
                                Operand1 = Static.BIG.AddressJoin(objKnxAddress.Address, objKnxAddress.InstanceGUID),
                                Operand2Kind = Static.Enum.BIGLogicOperandKind.Value,
                                Operand2 = "1",
                                Operator = Static.Enum.BIGLogicOperator.EQ
                            }.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                    }

                    //Aggiorno indirizzo nella tabella WCS_ADDRESSES
                    if (objKnxAddress.SaveChanges(Globals.CurrentUserLogged.Username, false) == false)
                    {
                        // A false result from SaveChanges shows localized message 657. The state
                        // box update is then skipped for this address, but the tree refresh below
                        // still runs.
                        MessageBox.Show(MultiLang.ml.ml_string(657, "Sono state apportate delle modifiche a questo oggetto da un altro utente....."));
                    }
                    //Aggiorno il Kind del device nella tabella WCS_STATEBOX se l'indirizzo era associato ad un device (provenienza SSL)
                    else if (Globals.BigQuery.GetDeviceKindByID(objKnxAddress.IDDeviceKind, out envKind))
                    {
                        // Read-only addresses keep Globals.Method_NoActions. Only writable ones
                        // derive their click action from the device kind.
                        string clickAction = Globals.Method_NoActions;
                        if (objKnxAddress.ReadOnly == false)
                        {
                            // DefaultClickAction holds a method name. The loop swaps it for the
                            // MethodValue of the first method with that name, and keeps the name
                            // itself when none matches.
                            clickAction = envKind.DefaultClickAction;
                            for (int i = 0; i < envKind.MethodsCount; i++)
                            {
                                if (envKind.Method(i).MethodName == clickAction)
                                {
                                    clickAction = envKind.Method(i).MethodValue;
                                    break;
                                }
                            }

                            //se il metodo di default contiene un operatore, bisogna prenderne il contenuto lasciando fuori l'operatore
                            if (clickAction.Contains("="))
                            {
                                // Only the piece after the first '=' is kept: "on=1" gives "1",
                                // and "a=b=c" gives "b".
                                clickAction = clickAction.Split('=')[1];
                            }
                        }

                        // Every WCS_STATEBOX row with this command address and instance GUID gets
                        // the kind's on and off images and the click action. Null values are
                        // written as empty text, and single quotes are doubled so they stay inside
                        // the SQL literals.
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE WCS_STATEBOX SET ID_IMAGE_ON=" + envKind.IDImageOn.ToString() + ", ID_IMAGE_OFF=" + envKind.IDImageOff.ToString() + ",ON_CLICK='" + (clickAction ?? "").Replace("'", "''") + "' WHERE ADDRESS_COMMAND='" + (objKnxAddress.Address ?? "").Replace("'", "''") + "' AND INSTANCEGUID='" + (objKnxAddress.InstanceGUID ?? "").Replace("'", "''") + "';", 30);
                    }

                    //aggiorna la treelist indirizzi
                    trlIndirizziOggetti.Selection[intStart].StateImageIndex = 6;
                    // The parent nodes are refreshed after the node's state image has been
                    // changed, so their state reflects this child.
                    ConfigurationUtilities.UpdateStateParentAddresses(trlIndirizziOggetti.Selection[intStart].ParentNode);

                    //aggiorna treelist aree e lista indirizzi all'interno delle aree
                    ConfigurationUtilities.UpdateAllInEnvironments(objKnxAddress, ref _envNodeByIDAddress);

                    //aggiorna Lo stateboxValue dentro i suoi envaree
                    ConfigurationUtilities.UpdateAddressInAreas(objKnxAddress, ref _envNodeByIDAddress);

                    // Set again for each processed node, so the flag holds even after the loop has
                    // run.
                    IsDataUpdated = true;
                }

            }
        }
        catch (Exception expLast)
        {
            // Exceptions are handed to the logger only when one is set. Otherwise they are
            // swallowed silently.
            Globals.BigLogger?.LogException(expLast);
        }
    }

    /// <summary>
    /// Focus moves on any button. Menu item visibility and the popup are handled only for right
    /// clicks on nodes whose Tag is an area, an environment, a master zone, a master function or a
    /// master function's child, or a string naming the master zone root. The string-tagged master
    /// function root is skipped on purpose.
    /// </summary>
    private void trlAree_MouseDown( object sender,  MouseEventArgs e )
    {
        Point mousePosition;

        try
        {
            mousePosition = trlAree.PointToClient(new Point(e.X, e.Y));
            trlAree.CalcHitInfo(mousePosition);

            // This hit test uses the event's X and Y as given, which for MouseDown are already
            // relative to the tree.
            TreeListHitInfo hittest = trlAree.CalcHitInfo(new Point(e.X, e.Y));
            if (hittest.Node != null)
            {
                // The hit node becomes focused for left clicks too, so a plain click also changes
                // the focused node.
                trlAree.FocusedNode = hittest.Node;
                if (hittest.Node.Tag != null)
                {
                    // Any node with a Tag first shows the new-area submenu. The type-specific
                    // branches below may hide it again.
                    btnNewAreaSubMenu.Visibility = BarItemVisibility.Always;

                    // The comparison is on the exact type, so instances of derived classes do not
                    // match this branch.
                    if (hittest.Node.Tag.GetType() == typeof(BIGAreaDB))
                    {
                        btnNewAreaUnderLevel.Visibility = BarItemVisibility.Always;

                    }
                    else
                    if (hittest.Node.Tag.GetType() == typeof(BIGEnvironmentDB))
                    {
                        // Environment nodes never offer creating an area one level below.
                        btnNewAreaUnderLevel.Visibility = BarItemVisibility.Never;
                    }
                }

                if (e.Button == MouseButtons.Right)
                {
                    // A right click reduces the selection to the focused node, so the popup
                    // commands act on that single node.
                    trlAree.Selection.Clear();
                    trlAree.Selection.Add(trlAree.FocusedNode);

                    if (hittest.Node.Tag != null)
                    {
                        if (hittest.Node.Tag.GetType() == typeof(BIGAreaDB) ||
                            hittest.Node.Tag.GetType() == typeof(BIGEnvironmentDB)
                           )
                        {
                            // A second hit test is made at the live cursor position. The popup
                            // opens only when it reports HitInfoType.Empty.
                            Point clientMousePosition = trlAree.PointToClient(Control.MousePosition);
                            TreeListHitInfo hitInfo = this.trlAree.CalcHitInfo(clientMousePosition);

                            // An environment whose parent is not an area, judged by its type name,
                            // loses the new-area submenu shown earlier.
                            if (hittest.Node.Tag.GetType() == typeof(BIGEnvironmentDB) && hittest.Node.ParentNode.Tag.GetType().Name != "BIGAreaDB")
                                btnNewAreaSubMenu.Visibility = BarItemVisibility.Never;

                            // Areas and environments never show the three master-default commands.
                            btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;
                            btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;

                            if (hitInfo.HitInfoType == HitInfoType.Empty)
                                ppmAree.ShowPopup(Control.MousePosition);
                        }
                        else if (hittest.Node.Tag.GetType() == typeof(String) && hittest.Node.Tag.ToString() == "RootMasterZone")
                        {
                            // The master zone root is recognized by its string Tag. It opens
                            // ppmMasterZone instead of ppmAree, with only the new-master-zone item
                            // enabled.
                            Point clientMousePosition = trlAree.PointToClient(Control.MousePosition);
                            TreeListHitInfo hitInfo = this.trlAree.CalcHitInfo(clientMousePosition);

                            btnNewMasterFunctionAssociated.Visibility = BarItemVisibility.Never;
                            btnNewMasterZone.Visibility = BarItemVisibility.Always;
                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;

                            if (hitInfo.HitInfoType == HitInfoType.Empty)
                                ppmMasterZone.ShowPopup(Control.MousePosition);
                        }
                        else if (hittest.Node.Tag.GetType() == typeof(String) && hittest.Node.Tag.ToString() == "RootMasterFunction")
                        {
                            // A right click on the master function root shows no popup.
                            return;
                        }
                        else if (hittest.Node.Tag.GetType() == typeof(BIGMasterZoneDB))
                        {
                            Point clientMousePosition = trlAree.PointToClient(Control.MousePosition);
                            TreeListHitInfo hitInfo = this.trlAree.CalcHitInfo(clientMousePosition);

                            // Master zone nodes hide the submenu and all master-default commands
                            // but still open the areas popup.
                            btnNewAreaSubMenu.Visibility = BarItemVisibility.Never;
                            btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                            btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;
                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;

                            if (hitInfo.HitInfoType == HitInfoType.Empty)
                                ppmAree.ShowPopup(Control.MousePosition);
                        }
                        else if (hittest.Node.Tag.GetType() == typeof(BIGMasterFunctionDB))
                        {
                            Point clientMousePosition = trlAree.PointToClient(Control.MousePosition);
                            TreeListHitInfo hitInfo = trlAree.CalcHitInfo(clientMousePosition);

                            btnNewAreaSubMenu.Visibility = BarItemVisibility.Never;
                            // Hidden first, so a master function that does not belong to the
                            // thermostat device never offers this command.
                            btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;

                            var stateboxValue = ((BIGMasterFunctionDB)hittest.Node.Tag);

                            // For a thermostat master function, the command appears only when the
                            // function is dynamic and the licence type is not Unknown. Built-in
                            // functions never show it.
                            if (stateboxValue.IDMelvetoDevice == Melveto.WCS.Package.Globals.IDMelvetoThermostatDevice)
                            {
                                if (stateboxValue.Kind == Static.Enum.MasterFunctionKind.dynamic)
                                {
                                    if (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                        btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Always;
                                    else
                                        btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;
                                }
                                else //built-in
                                    btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;
                            }

                            btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                            // Delete is always offered on a master function node itself, whatever
                            // its kind.
                            btnDeleteArea.Visibility = BarItemVisibility.Always;

                            if (hitInfo.HitInfoType == HitInfoType.Empty)
                                ppmAree.ShowPopup(Control.MousePosition);
                        }
                        else if (hittest.Node.ParentNode.Tag.GetType() == typeof(BIGMasterFunctionDB))
                        {
                            // Reached for any other child of a master function. The parent's Tag
                            // must be non-null here, or the type check throws and the error goes
                            // to the logger.
                            Point clientMousePosition = trlAree.PointToClient(Control.MousePosition);
                            TreeListHitInfo hitInfo = trlAree.CalcHitInfo(clientMousePosition);

                            if (hittest.Node.Tag.GetType() == typeof(BIGDeviceDB))
                            {
                                btnNewAreaSubMenu.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;

                                var parentMasterFunction = ((BIGMasterFunctionDB)hittest.Node.ParentNode.Tag);

                                // Children of a dynamic master function can be deleted, and
                                // children of a built-in one cannot.
                                if (parentMasterFunction.Kind == Static.Enum.MasterFunctionKind.dynamic)
                                {
                                    btnDeleteArea.Visibility = BarItemVisibility.Always;
                                }
                                else
                                {
                                    btnDeleteArea.Visibility = BarItemVisibility.Never;
                                }

                                if (parentMasterFunction.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                                {//Se thermostat...
                                    // The default-master commands are set only for a dynamic
                                    // thermostat parent with a known licence type. In other cases
                                    // they keep the values from earlier in this handler or from a
                                    // previous click.
                                    if (parentMasterFunction.Kind == Static.Enum.MasterFunctionKind.dynamic && (Globals.KeyLicence_Type != Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown))
                                    //gestione master function non built in e licenza non è view eventi
                                    {
                                        var deviceValueKind = ((BIGDeviceDB)hittest.Node.Tag);
                                        // When the device's default master is not this parent,
                                        // setting it is offered and deleting is hidden. When it
                                        // already is this parent, deleting is offered instead.
                                        if (deviceValueKind.IDMasterFunctionDefault != ((BIGMasterFunctionDB)hittest.Node.ParentNode.Tag).ID)
                                        {
                                            // Devices with any of these IDs never get the
                                            // set-as-default command, even when the other
                                            // conditions hold.
                                            if (
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                                            deviceValueKind.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3
                                            )
                                            {
                                                btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                                            }
                                            else
                                            {
                                                btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Always;
                                            }
                                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                                        }
                                        else
                                        {
                                            btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                                            btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Always;
                                        }
                                    }
                                }

                                // Child devices never offer setting their master as the default of
                                // children.
                                btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;

                                if (hitInfo.HitInfoType == HitInfoType.Empty)
                                    ppmAree.ShowPopup(Control.MousePosition);
                            }
                            else
                            {
                                // Children that are not devices hide every master-default command
                                // and the submenu. The areas popup still opens.
                                btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                                btnDeleteParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;
                                btnSetMasterAsMasterDefaultOfChild.Visibility = BarItemVisibility.Never;
                                btnNewAreaSubMenu.Visibility = BarItemVisibility.Never;
                                btnSetParentMasterAsHisMasterDefault.Visibility = BarItemVisibility.Never;

                                if (hitInfo.HitInfoType == HitInfoType.Empty)
                                    ppmAree.ShowPopup(Control.MousePosition);
                            }
                        }
                        else
                            return;
                    }
                }
            }
        }
        catch (Exception expLast)
        {
            // As in the other handler, exceptions are passed to the logger when one is set, and no
            // popup appears.
            Globals.BigLogger?.LogException(expLast);
        }
    }

    }//chiude class
}
