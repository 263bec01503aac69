/*
 * Decides whether a drop onto the environments tree would copy the dragged item, and builds master
 * functions from dropped addresses. The environments tree's DragOver reads two form flags,
 * _dragAddress and _dragDevice, to tell whether the dragged item comes from the environments tree
 * itself, the object addresses tree or the devices tree. It then checks the selected source node
 * against the node under the cursor and sets e.Effect to Copy or None. The other two trees'
 * DragOver handlers refuse every drop onto themselves. AddAutoMasterFunctionByAddress attaches an
 * address to a matching Plus master function from a caller-owned list, or creates one, writes the
 * link rows to the database and mirrors them as nodes in the areas tree.
 */
using BIG.Static;
using BIG.ETS.Import;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Xml.Linq;
using System.Xml.Schema;
using MLRuntime;
using DevExpress.XtraEditors.Popup;
using System.Drawing;
using BIG.Database.Classes;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG.Database.WCS.DBClasses;
using BIG.Database;
using DevExpress.XtraEditors;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using System.Security.Cryptography;
using System.Data;
using System.Web.UI.Design;
using BIG.Gateways.Classes;
using System.Web.UI;
using System.Net.Http;
using System.Web;
using Melveto.WCSComponents;
using Static = BIG.Static;

namespace Melveto.WCS.Package
{
    public partial class Configuration : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region Metodi
        /// <summary>
        /// Runs repeatedly while a drag hovers over trlAmbienti, and only the last e.Effect
        /// assigned counts, so each branch ends by setting Copy or None. In every mode, more than
        /// one selected source node gives None.
        /// </summary>
        private void trlAmbienti_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            // DragEventArgs carries screen coordinates, so they are converted to the tree's client
            // space before hit testing; without this, CalcHitInfo would test the wrong point.
            System.Drawing.Point pt = trlAmbienti.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeListHitInfo hi = trlAmbienti.CalcHitInfo(pt);

            // Any exception in the checks is logged below and not rethrown, so e.Effect keeps
            // whatever value was last assigned before the failure.
            try
            {
                // Hovering over empty space in the tree, where no node is hit, rejects the drop.
                if (hi.Node != null)
                {
                    // With neither flag set, the source is the environments tree's own selection;
                    // the flags are tested in this order, so the address branch wins if both are
                    // set.
                    if (!_dragAddress && !_dragDevice) //Trascino un oggetto
                    {
                        // Starts from None so that every path that does not prove a Copy rejects
                        // the drop.
                        e.Effect = DragDropEffects.None;
                        if (trlAmbienti.Selection.Count > 1) e.Effect = DragDropEffects.None;
                        else if (trlAmbienti.Selection[0].Tag != null && trlAmbienti.Selection[0].Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)trlAmbienti.Selection[0].Tag).TypeEnvironment == Static.Enum.EnvironmentType.Scene)
                        {
                            // Only a Scene environment can be dropped, and only onto a Favorites
                            // environment that does not already contain it; for example, a Scene
                            // dropped onto a Room environment gives None.
                            if (hi.Node.Tag != null && hi.Node.Tag.GetType() == typeof(BIGEnvironmentDB) && ((BIGEnvironmentDB)hi.Node.Tag).TypeEnvironment == Static.Enum.EnvironmentType.Favorites && !ConfigurationUtilities.EnvironmentAlreadyExist(trlAmbienti.Selection[0], hi.Node))
                                e.Effect = DragDropEffects.Copy;
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else if (_dragAddress) //Trascino un indirizzo oggetto
                    {
                        // Address source: the single selected node in trlIndirizziOggetti must
                        // carry a BIGAddressDB in its Tag.
                        if (trlIndirizziOggetti.Selection.Count > 1) e.Effect = DragDropEffects.None;
                        else if (trlIndirizziOggetti.Selection[0].Tag != null && trlIndirizziOggetti.Selection[0].Tag is BIGAddressDB)
                        {
                            
                            // An untagged node whose text in the environments column equals the
                            // addresses-group label is treated as an environment's address group;
                            // the address is accepted there unless it is already present.
                            if (hi.Node.Tag == null && hi.Node.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti).ToString() == ConstantsTranslatable.GruppoIndirizziInAmbienti)
                            {
                                if (!ConfigurationUtilities.AddressAlreadyExist(trlIndirizziOggetti.Selection[0], hi.Node))
                                    e.Effect = DragDropEffects.Copy;
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else if (hi.Node.Tag == null)
                                e.Effect = DragDropEffects.None;
                            else if (hi.Node.Tag.GetType() == typeof(BIGEnvironmentDB))
                            {
                                // Dropping onto an environment node itself targets its
                                // address-group child, located by IndexNodeAddressesObjects;
                                // Favorites environments refuse addresses.
                                if ((((BIGEnvironmentDB)hi.Node.Tag).TypeEnvironment != Static.Enum.EnvironmentType.Favorites)
                                    && (!ConfigurationUtilities.AddressAlreadyExist(trlIndirizziOggetti.Selection[0], hi.Node.Nodes[ConfigurationUtilities.IndexNodeAddressesObjects(hi.Node)])))
                                    e.Effect = DragDropEffects.Copy;
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else if (hi.Node.Tag.GetType().Name == "BIGMasterFunctionDB") //Dato un Indirizzo posso aggiungerlo ad un oggetto di un ambiente
                            {
                                // Only master functions tied to a device kind (ID above zero) can
                                // take an address, and the kinds must be equal: an address of kind
                                // 4 onto a master function of kind 4 passes, while kind 5 gives
                                // None.
                                if (((BIGMasterFunctionDB)hi.Node.Tag).IDDeviceKind > 0) //OGGETTO NON GENERICO
                                {
                                    if (((BIGMasterFunctionDB)hi.Node.Tag).IDDeviceKind == ((BIGAddressDB)trlIndirizziOggetti.Selection[0].Tag).IDDeviceKind)
                                    {
                                        // The final decision is delegated to Globals, with no
                                        // device and the address ID as arguments.
                                        if (Globals.EnableCopyObjectToMasterFunction((BIGMasterFunctionDB)hi.Node.Tag, null, (((BIGAddressDB)trlIndirizziOggetti.Selection[0].Tag).ID)))
                                            e.Effect = DragDropEffects.Copy;
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                    e.Effect = DragDropEffects.None;
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else
                            e.Effect = DragDropEffects.None;
                    }
                    else //Trascino un dispositivo
                    {
                        // Device source: a multiple selection in trlDispositivi is refused.
                        if (trlDispositivi.Selection.Count > 1)
                        {
                            e.Effect = DragDropEffects.None;
                        }
                        else if (trlDispositivi.Selection[0].Level == 1)
                        {
                            // Reached only when the single selected device node is at level 1 of
                            // the devices tree; other levels, and untagged targets, give None.
                            if (hi.Node.Tag != null)
                            {
                                if (hi.Node.Tag.GetType() == typeof(BIGEnvironmentDB))
                                {
                                    // The level 1 node's Tag is cast directly to BIGDeviceDB; a
                                    // Tag of another type throws, and the catch logs the
                                    // exception.
                                    BIGDeviceDB Device = (BIGDeviceDB)trlDispositivi.Selection[0].Tag;
                                    BIGEnvironmentDB TargetEnvironment = (BIGEnvironmentDB)hi.Node.Tag;

                                    // Lock devices get narrower targets. This ID accepts only
                                    // Scene environments. The next two IDs accept Scene, Security
                                    // or Room. Every other device accepts any environment except
                                    // Favorites. All of them are refused when the device is
                                    // already in that environment.
                                    if (Device.IDMelvetoDevice == Globals.IDCISALock)
                                    {
                                        if (TargetEnvironment.TypeEnvironment == Static.Enum.EnvironmentType.Scene
                                            && !ConfigurationUtilities.DeviceAlreadyExist(trlDispositivi.Selection[0], hi.Node))
                                            e.Effect = DragDropEffects.Copy;
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else if (Device.IDMelvetoDevice == Globals.IDAssaAbloyLock || Device.IDMelvetoDevice == Globals.IDSaltoLock)
                                    {
                                        if ((TargetEnvironment.TypeEnvironment == Static.Enum.EnvironmentType.Scene
                                                || TargetEnvironment.TypeEnvironment == Static.Enum.EnvironmentType.Security
                                                || TargetEnvironment.TypeEnvironment == Static.Enum.EnvironmentType.Room)
                                            && !ConfigurationUtilities.DeviceAlreadyExist(trlDispositivi.Selection[0], hi.Node))
                                            e.Effect = DragDropEffects.Copy;
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else if (TargetEnvironment.TypeEnvironment != Static.Enum.EnvironmentType.Favorites
                                         && !ConfigurationUtilities.DeviceAlreadyExist(trlDispositivi.Selection[0], hi.Node))
                                        e.Effect = DragDropEffects.Copy;
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                                else
                                {
                                    // Otherwise the target must be a master function with no
                                    // device kind (ID zero or below), which is the opposite of the
                                    // address case above.
                                    if (hi.Node.Tag.GetType() == typeof(BIGMasterFunctionDB)
                                    && ((BIGMasterFunctionDB)hi.Node.Tag).IDDeviceKind <= 0)
                                    {
                                        BIGDeviceDB Device = (BIGDeviceDB)trlDispositivi.Selection[0].Tag;
                                        BIGMasterFunctionDB MasterFunction = (BIGMasterFunctionDB)hi.Node.Tag;

                                        // The device fits when its ID equals the master
                                        // function's, or when it belongs to the master function's
                                        // family: the dimmer master function accepts the gateway
                                        // device, the thermostat one accepts the listed thermostat
                                        // models, and the blind/shutter one accepts the listed
                                        // actuator models. A thermostat master function with a
                                        // touch thermostat device passes; the reverse pairing is
                                        // not listed and gives None.
                                        if ((MasterFunction.IDMelvetoDevice == Device.IDMelvetoDevice)
                                            || ((MasterFunction.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold && Device.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice))
                                            || (MasterFunction.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice && (
                                                   Device.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice
                                                   || Device.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814
                                                   || Device.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972
                                                   || Device.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice)
                                                )
                                            || (MasterFunction.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice && (Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3
                                                    || Device.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device))
                                        )
                                        {
                                            // Here the device is passed with address ID 0, the
                                            // reverse of the address branch, which passes null and
                                            // an address ID.
                                            if (Globals.EnableCopyObjectToMasterFunction(MasterFunction, Device, 0))
                                                e.Effect = DragDropEffects.Copy;
                                            else
                                                e.Effect = DragDropEffects.None;
                                        }
                                        else
                                            e.Effect = DragDropEffects.None;
                                    }
                                    else
                                        e.Effect = DragDropEffects.None;
                                }
                            }
                            else
                                e.Effect = DragDropEffects.None;
                        }
                        else e.Effect = DragDropEffects.None;
                    }
                }
                else e.Effect = DragDropEffects.None;
            }
            catch (Exception ex)
            {
                // The call is null-conditional, so with no logger the exception is dropped
                // silently.
                Globals.BigLogger?.LogException(ex);
            }
        }

        /// <summary>
        /// Dropping onto the devices tree is always refused.
        /// </summary>
        private void trlDispositivi_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Dropping onto the object addresses tree is always refused.
        /// </summary>
        private void trlIndirizziOggetti_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Links Address to a Plus master function in master zone IDmz. It reuses one from Mfunz
        /// with the same device kind or creates a new one, saves the database rows and appends
        /// matching nodes under hi in trlAree. DragOnMZ tells whether hi.Node is the master zone
        /// node itself or one of its children. An IDci above -1 also places a state box widget on
        /// that custom interface.
        /// </summary>
        private void AddAutoMasterFunctionByAddress(bool DragOnMZ, int IDmz, int IDci, BIGAddressDB Address, ref List<BIGMasterFunctionDB> Mfunz, ref TreeListHitInfo hi)
        {
            // Read-only addresses, and addresses belonging to either of the two lock gateway
            // instances, are skipped with no change.
            if (!Address.ReadOnly && Address.InstanceGUID != Globals.CurrentAssaAbloyVingCardGatewayInstanceGuid && Address.InstanceGUID != Globals.CurrentSaltoGatewayInstanceGuid)
            {
                BIGDeviceKindDB Dk;
                Globals.BigQuery.GetDeviceKindByID(Address.IDDeviceKind, out Dk);
                // The user's default language is set on the device kind before Dk.Name is used
                // below to name a new master function.
                Dk.UserLanguage = Globals.CurrentUserLogged.DefaultLanguage;

                // A device kind that is not Displayed leaves the address without any master
                // function.
                if (Dk.Displayed)
                {
                    // Only a Plus master function of the same device kind counts as a match. For
                    // example, with Mfunz holding one Plus master function of kind 7, an address
                    // of kind 7 gets fi 0, and an address of kind 9 gets -1 and a new master
                    // function.
                    int fi = Mfunz.FindIndex(delegate (BIGMasterFunctionDB pt) { return pt.IDDeviceKind == Address.IDDeviceKind && pt.Kind == Static.Enum.MasterFunctionKind.Plus; });
                    if (fi > -1) //La master function esiste, copio l'indirizzo
                    {
                        // If Globals refuses the copy, nothing is saved and the tree is left
                        // unchanged.
                        if (!Globals.EnableCopyObjectToMasterFunction(Mfunz[fi], null, Address.ID)) return;

                        // Saves the row linking the master function to the address first, then
                        // mirrors it in the tree.
                        BIGMasterFunctionObjectDB mfo_dest = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        mfo_dest.IDMasterFunction = Mfunz[fi].ID;
                        mfo_dest.IDAddress = Address.ID;
                        mfo_dest.SaveChanges(Globals.CurrentUserLogged.Username);

                        int p;
                        // Nodes[1] of the master zone node is used as its master function group;
                        // when the drop was on a child node, ParentNode reaches the zone. The
                        // address goes into a new last child of the matching master function node.
                        if (DragOnMZ)
                        {
                            p = ConfigurationUtilities.IndexNodeMasterFunction(hi.Node.Nodes[1], Mfunz[fi].ID);
                            trlAree.AppendNode("", hi.Node.Nodes[1].Nodes[p]);
                            ConfigurationUtilities.LoadNodeAddress3(hi.Node.Nodes[1].Nodes[p].LastNode, Address, ConstantsTranslatable.ColonnaTreeAree);
                        }
                        else
                        {
                            p = ConfigurationUtilities.IndexNodeMasterFunction(hi.Node.ParentNode.Nodes[1], Mfunz[fi].ID);
                            trlAree.AppendNode("", hi.Node.ParentNode.Nodes[1].Nodes[p]);
                            ConfigurationUtilities.LoadNodeAddress3(hi.Node.ParentNode.Nodes[1].Nodes[p].LastNode, Address, ConstantsTranslatable.ColonnaTreeAree);
                        }
                    }
                    else //Creo una nuova master function (pulsante) e assegno l'indirizzo
                    {
                        // The new master function is a Plus kind with Timing 3 and a name built
                        // from the device kind's name. It is saved before its ID is used by the
                        // link rows below.
                        BIGMasterFunctionDB mf = new BIGMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        mf.IDDeviceKind = Address.IDDeviceKind;
                        mf.Timing = 3;
                        mf.Kind = Static.Enum.MasterFunctionKind.Plus;
                        mf.Name = "New MF " + Dk.Name;
                        mf.SaveChanges(Globals.CurrentUserLogged.Username);

                        // Links the new master function to master zone IDmz.
                        BIGMasterZoneMasterFunctionDB mz_mf = new BIGMasterZoneMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        mz_mf.IDMasterZone = IDmz;
                        mz_mf.IDMasterFunction = mf.ID;

                        // The widget is created only when this zone link saved and a custom
                        // interface was given (IDci above -1).
                        if (mz_mf.SaveChanges(Globals.CurrentUserLogged.Username))
                        {
                            if (IDci > -1)
                            {
                                global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster wdg = new global::BIG.Database.WCS.DBClasses.WCSStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                wdg.IDCustomInterface = IDci;
                                wdg.Visible = true;

                                int p_y, p_x;
                                // Asks the database for a position for a state box 180 wide on
                                // interface IDci; the same width is set on the widget below, so
                                // position and size agree.
                                Globals.BigQuery.WCSGetWidgetPoint(IDci, MainForm.WCSMainForm.WidgetContainerWidth, 180, Static.Enum.MelvetoWCS_WidgetKind.StateBoxMaster, true, out p_x, out p_y);
                                wdg.Left = p_x;
                                wdg.Top = p_y;
                                wdg.Height = 50;
                                wdg.Width = 180;
                                wdg.IDMasterFunction = mf.ID;

                                // The widget shows the device kind's off image. Unlike the other
                                // rows, it is saved with an empty user name.
                                wdg.IDImage = Dk.IDImageOff;
                                wdg.SaveChanges("");
                            }
                        }

                        // The address link is saved whether or not the zone link succeeded.
                        BIGMasterFunctionObjectDB mfo_dest = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                        mfo_dest.IDMasterFunction = mf.ID;
                        mfo_dest.IDAddress = Address.ID;
                        mfo_dest.SaveChanges(Globals.CurrentUserLogged.Username);

                        // Adds the master function node, with state image 9 and its Tag set to mf,
                        // under the zone's master function group, then adds a child node for the
                        // address beneath it.
                        if (DragOnMZ)
                        {
                            trlAree.AppendNode("", hi.Node.Nodes[1]);
                            hi.Node.Nodes[1].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, mf.Name);
                            hi.Node.Nodes[1].LastNode.Tag = mf;
                            hi.Node.Nodes[1].LastNode.StateImageIndex = 9;
                            trlAree.AppendNode("", hi.Node.Nodes[1].LastNode);
                            ConfigurationUtilities.LoadNodeAddress3(hi.Node.Nodes[1].LastNode.LastNode, Address, ConstantsTranslatable.ColonnaTreeAree);
                        }
                        else
                        {
                            trlAree.AppendNode("", hi.Node.ParentNode.Nodes[1]);
                            hi.Node.ParentNode.Nodes[1].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, mf.Name);
                            hi.Node.ParentNode.Nodes[1].LastNode.Tag = mf;
                            hi.Node.ParentNode.Nodes[1].LastNode.StateImageIndex = 9;
                            trlAree.AppendNode("", hi.Node.ParentNode.Nodes[1].LastNode);
                            ConfigurationUtilities.LoadNodeAddress3(hi.Node.ParentNode.Nodes[1].LastNode.LastNode, Address, ConstantsTranslatable.ColonnaTreeAree);
                        }
                        // Appending to the caller's list lets later calls with the same list reuse
                        // this master function for addresses of the same device kind instead of
                        // creating another.
                        Mfunz.Add(mf);
                    }
                }
            }
        }

        #endregion
    }
}
