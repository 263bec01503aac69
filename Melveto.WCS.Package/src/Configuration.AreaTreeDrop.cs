/*
 * Applies a drop on the areas tree trlAree to both the tree and the database. The case is chosen
 * from the form's _dragEnvironment, _dragAddress and _dragDevice flags, which the drag sources
 * must set before the drop arrives. With no flag set, a device or address node already in trlAree
 * moves to another master function node. Environments and master functions from trlAmbienti can
 * land on an area, a master zone or a master environment node. There, each environment's
 * thermostats, dimmers, blind shutter actuators and groupware devices join matching master
 * functions or new ones with state boxes. Addresses and devices from their own trees are linked to
 * the master function they are dropped on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Database.WCS.DBClasses;
using BIG.Shared;
using BIG.Shared.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace Melveto.WCS.Package
{
    public partial class Configuration : RibbonForm
    {
		#region EVENT_HANDLER

        /// <summary>
        /// Every path starts from two nodes: the first selected node of its source tree, and the
        /// trlAree node under the pointer. Records are saved one by one as the tree changes, and
        /// this method opens no transaction. An exception part way through therefore leaves earlier
        /// saves and tree changes in place. The catch only logs it, and any drag flag not yet
        /// cleared stays set for the next drop. IsDataUpdated is raised on most paths that change
        /// data, but not on the area target.
        /// </summary>
        private void trlAree_DragDrop(object sender, DragEventArgs e)
        {
			// Starts as null because only some paths assign it: the internal device move, the
			// master-function copy (through GetDeviceByID) and the device drag. Each of them fills
			// it before reading it.
			BIGDeviceDB loc_objBIGDevice = null;
			BIGEnvironmentDB loc_BIGEnvironmentDB;
			BIGAddressDB loc_objBIGAddress;
			BIGMasterZoneDB loc_objBIGMasterZone;
			BIGMasterFunctionDB loc_objBIGMasterFunction;
			BIGMasterFunctionDB loc_BIGMasterFunctionDB;
			// Filled only when a master function with a device kind gets a generic state box, by
			// GetDeviceKindByID.
			BIGDeviceKindDB loc_BIGDeviceKindDB = null;
			BIGMasterZoneMasterFunctionDB loc_BIGMasterZoneMasterFunctionDB;
			BIGMasterFunctionObjectDB loc_BIGMasterFunctionObjectDB;
			List<BIGDeviceDB> loc_DevicOfEnv;
			List<BIGMasterFunctionObjectDB> loc_MasterFunctionObjectOfMasterFunction;
			// WCSGetWidgetPoint writes the widget coordinates through out parameters.
			// extXForWidget/extYForWidget serve the environment paths, and extX/extY the
			// master-function path. extIDMelvetoDevice holds the master-function kind to search
			// for or create. indexMF is that kind's position in the zone's master-function list,
			// or -1 when there is none.
			int extXForWidget = 0, extYForWidget = 0, extX = 0, extY = 0, extIDMelvetoDevice, indexMF;

			try
			{
				// No flag set means the drag started inside trlAree itself. Each of the other
				// three branches clears its own flag only at its normal end. A flag left set by an
				// earlier drop that threw or returned early therefore sends this drop down that
				// branch instead.
				if (_dragEnvironment == false && _dragAddress == false && _dragDevice == false)
				{
					// The first selected node of trlAree is the dragged node. Its Tag decides
					// whether a device or an address is being moved.
					TreeListNode loc_nodSource = trlAree.Selection[0];
					// DragEventArgs carries screen coordinates, so they are mapped into the tree's
					// client area before hit testing. A drop on empty space gives a null Node, and
					// the drop then changes nothing.
					TreeListHitInfo hitinfo = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
					if (hitinfo.Node != null)
					{
						// Only a device node dropped on a master function node is handled by this
						// branch, plus an address node in the next one. The source is tested by
						// exact type and the target by type name. Any other pairing falls through
						// with no change.
						if (loc_nodSource.Tag.GetType() == typeof(BIGDeviceDB) && hitinfo.Node.Tag.GetType().Name == "BIGMasterFunctionDB")
						{
							#region Si sposta (drag) un dispositivo in un altro nodo

							loc_objBIGDevice = (BIGDeviceDB)loc_nodSource.Tag;

							// controllo se il dispositivo è il default del nodo di origine
							if (loc_objBIGDevice.IDMasterFunctionDefault == ((BIGMasterFunctionDB)loc_nodSource.ParentNode.Tag).ID)
							{
								// Zero clears the default link, so the device no longer names the
								// master function it is leaving as its default. The change is
								// saved at once under the logged user.
								loc_objBIGDevice.IDMasterFunctionDefault = 0;
								loc_objBIGDevice.SaveChanges(Globals.CurrentUserLogged.Username);
							}


							// The old master function ID is read from the parent node before that
							// node is deleted. The UPDATE below needs it to find the
							// MASTERFUNCTION_OBJECTS row by old master function and device. The
							// multi-temperature step compares defaults against it. After the
							// UPDATE the source node is deleted. For the three multi-temperature
							// thermostat models, a second link row may then be moved as well.
							int oldIDMasterFunction = ((BIGMasterFunctionDB)loc_nodSource.ParentNode.Tag).ID;

							// sposto logicamente il dispositivo su un nuovo nodo
							trlAree.AppendNode("", hitinfo.Node);
                            // Called on the source node before its display text is read, so the
                            // text copied into the new node is read after this call.
                            WCSDeviceManager.CheckIsGroupwareAndApplyCustomFields(loc_nodSource);
                            // The new node is the target's LastNode, which was just appended. It
                            // receives the source's text and the same Tag object, so both nodes
                            // share one BIGDeviceDB until the source is deleted.
                            hitinfo.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_nodSource.GetDisplayText(ConstantsTranslatable.ColonnaTreeAree));
							hitinfo.Node.LastNode.Tag = loc_nodSource.Tag;

							// sposto graficamente il dispositivo su un nuovo nodo
							ConfigurationUtilities.LoadNodeDeviceStateImage(hitinfo.Node.LastNode, loc_objBIGDevice, false, false, false);					

							// torno a modificare la tabella per la ricerca veloce delle ubicazioni per indirizzo
							if (_envNodeByIDDevice[loc_objBIGDevice.ID] != null)
							{
								// The lookup holds an ArrayList of tree nodes for each device ID.
								// Every entry whose Tag carries the moved device's ID is replaced
								// by the new node. Example: a device listed under two master
								// functions has both entries pointed at the new node. If the
								// lookup returns null for the ID, nothing is changed.
								ArrayList loc_arrayNodeEnv = (ArrayList)_envNodeByIDDevice[loc_objBIGDevice.ID];
								for (int i = 0; i < loc_arrayNodeEnv.Count; i++)
								{
									if (((BIGDeviceDB)((TreeListNode)loc_arrayNodeEnv[i]).Tag).ID == ((BIGDeviceDB)loc_nodSource.Tag).ID)
										loc_arrayNodeEnv[i] = hitinfo.Node.LastNode;
								}
								// Writes back the same ArrayList object that was just changed in
								// place.
								_envNodeByIDDevice[loc_objBIGDevice.ID] = loc_arrayNodeEnv;
							}

							// aggiorno la nuova MF alla quale è assegnato il dispositivo nel DB
							Globals.BigQuery.ExecuteNonQueryRequest(string.Concat("UPDATE MASTERFUNCTION_OBJECTS SET ID_MASTERFUNCTION=", ((BIGMasterFunctionDB)hitinfo.Node.Tag).ID
								, ", USERNAME='", Globals.CurrentUserLogged.SQLUsername, "', TIMESTAMP=", Conversion.DateTimeToSQL(DateTime.Now)
								, " WHERE ID_MASTERFUNCTION=", oldIDMasterFunction.ToString(), " AND ID_DEVICE=", ((BIGDeviceDB)loc_nodSource.Tag).ID.ToString()));

							// indico per il salvataggio
							IsDataUpdated = true;

							// elimino logicamente il dispositivo dal nodo di partenza
							trlAree.DeleteNode(loc_nodSource);

							// se il dispositivo è un termostato multitemperatura, spostare anche l'eventuale terza MF(temperatura B); i nodi fratello prossimo... automaticamente verranno aggiornati nella db in base all'id 
							if (loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice ||
								loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
								loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
							{
								{var withBlock = Globals.WCSDataLayer.ExecuteQuery<BIGMasterFunctionDB>(string.Concat("SELECT t2.* FROM MASTERFUNCTION_OBJECTS t1 INNER JOIN MASTER_FUNCTIONS t2 ON t1.ID_MASTERFUNCTION = t2.ID WHERE t1.ID_DEVICE=", loc_objBIGDevice.ID));
									// withBlock is every master function linked to the device. It
									// is queried after the first UPDATE, so it already includes
									// the target. The extra move runs only when exactly three rows
									// come back. With any other count the switch does nothing and
									// only the first link moves.
									switch (withBlock.Count)
									{
										case 3:
											// se il dispositivo thermo è AB spostare la seconda temperatura nella 3a id master funzione
											loc_objBIGMasterFunction = withBlock[2];
											// The third master function's own default is cleared
											// when it names the master function being left,
											// mirroring what was done for the device itself.
											if (loc_objBIGMasterFunction.IDMasterFunctionDefault == oldIDMasterFunction)
											{
												loc_objBIGMasterFunction.IDMasterFunctionDefault = 0;
												loc_objBIGMasterFunction.SaveChanges(Globals.CurrentUserLogged.Username);
											}

											// aggiorno la nuova MF alla quale è assegnato il dispositivo nel DB
											Globals.BigQuery.ExecuteNonQueryRequest(string.Concat("UPDATE MASTERFUNCTION_OBJECTS SET ID_MASTERFUNCTION=", ((BIGMasterFunctionDB)hitinfo.Node.Tag).ID
												, ", USERNAME='", Globals.CurrentUserLogged.SQLUsername, "', TIMESTAMP=", Conversion.DateTimeToSQL(DateTime.Now)
												, " WHERE ID_MASTERFUNCTION=", withBlock[2].ID, " AND ID_DEVICE=", ((BIGDeviceDB)loc_nodSource.Tag).ID.ToString()));

											// indico per il salvataggio
											IsDataUpdated = true;
											break;
									}
								}
							}
							#endregion
						}
						else if (loc_nodSource.Tag.GetType() == typeof(BIGAddressDB) && hitinfo.Node.Tag.GetType().Name == "BIGMasterFunctionDB")
						{
							#region Si sposta (drag) un indirizzo in un altro nodo

							// Same move as for devices, with three differences. The state image is
							// copied from the source node instead of being rebuilt. The lookup
							// updated is the address one. The link row is found by ID_ADDRESS. The
							// old ID is read from the parent before deletion, for the UPDATE.
							int oldIdMasterFunction = ((BIGMasterFunctionDB)loc_nodSource.ParentNode.Tag).ID;
							// sposto logicamente il dispositivo su un nuovo nodo
                            trlAree.AppendNode("", hitinfo.Node); 
                            // Called with the source node before its text is copied, as in the
                            // device move.
                            WCSDeviceManager.CheckIsGroupwareAndApplyCustomFields(loc_nodSource);
                            hitinfo.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_nodSource.GetDisplayText(ConstantsTranslatable.ColonnaTreeAree));
							hitinfo.Node.LastNode.StateImageIndex = loc_nodSource.StateImageIndex;
							hitinfo.Node.LastNode.Tag = loc_nodSource.Tag;

							// torno a modificare la tabella per la ricerca veloce delle ubicazioni per indirizzo
							if (_envNodeByIDAddress[((BIGAddressDB)loc_nodSource.Tag).ID] != null)
							{
								// Entries in the address lookup whose Tag has the moved address's
								// ID are replaced by the new node, so lookups reach a live node
								// once the source node is deleted below.
								ArrayList loc_arrayNodeEnv = (ArrayList)_envNodeByIDAddress[((BIGAddressDB)loc_nodSource.Tag).ID];
								for (int i = 0; i < loc_arrayNodeEnv.Count; i++)
								{
									if (((BIGAddressDB)((TreeListNode)loc_arrayNodeEnv[i]).Tag).ID == ((BIGAddressDB)loc_nodSource.Tag).ID)
										loc_arrayNodeEnv[i] = hitinfo.Node.LastNode;
								}
								_envNodeByIDAddress[((BIGAddressDB)loc_nodSource.Tag).ID] = loc_arrayNodeEnv;
							}

							// aggiorno la nuova MF alla quale è assegnato l'oggetto nel DB
							Globals.BigQuery.ExecuteNonQueryRequest(string.Format(@"
                                UPDATE MASTERFUNCTION_OBJECTS 
                                SET 
                                    ID_MASTERFUNCTION = {0}, 
                                    USERNAME = '{1}', 
                                    TIMESTAMP = {2} 
                                WHERE ID_MASTERFUNCTION = {3} AND ID_ADDRESS = {4}",
								((BIGMasterFunctionDB)hitinfo.Node.Tag).ID, Globals.CurrentUserLogged.SQLUsername,
								Conversion.DateTimeToSQL(DateTime.Now), oldIdMasterFunction, ((BIGAddressDB)loc_nodSource.Tag).ID));

							// indico per il salvataggio
							IsDataUpdated = true;

							// elimino logicamente il dispositivo dal nodo di partenza
							trlAree.DeleteNode(loc_nodSource);

							#endregion
						}
					}
				}
				#region drag drop Environment

				else if (_dragEnvironment)
				{
					// Environment and master-function drags both start from the first selected
					// node of trlAmbienti. A drop back onto that same tree is ignored, and the
					// flag is then cleared.
					TreeListNode loc_nodSourceEnv = trlAmbienti.Selection[0];
					if ((TreeList)sender != loc_nodSourceEnv.TreeList)
					{
						TreeListHitInfo hitinfo = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
						if (hitinfo.Node != null)
						{
							// Raised as soon as a node is hit, before the target type is checked.
							// It is therefore set even when an unhandled target makes the method
							// return.
							Globals.ForceReloadResourceTreeDailyView = true;

							// An area target only links the environment to the area. A new node is
							// appended and filled by LoadNodeEnvironment from the environment and
							// its text in the environments column. An environment-area record is
							// then saved. No devices are processed, and IsDataUpdated is not
							// raised on this path.
							if (hitinfo.Node.Tag.GetType() == typeof(BIGAreaDB))
							{
								((TreeList)sender).AppendNode(loc_nodSourceEnv, hitinfo.Node);

								BIGEnvironmentDB loc_objEnvironment = (BIGEnvironmentDB)loc_nodSourceEnv.Tag;
								ConfigurationUtilities.LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAree, hitinfo.Node.LastNode, loc_objEnvironment, loc_nodSourceEnv.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));

								// The new environment node is left with no child nodes under the
								// area.
								hitinfo.Node.LastNode.Nodes.Clear();

								// The record is built from the area in the hit node's Tag and the
								// environment in the source Tag, and saved under the logged user.
								BIGEnvironmentAreaDB envArea = new BIGEnvironmentAreaDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
								envArea.IDArea = ((BIGAreaDB)hitinfo.Node.Tag).ID;
								envArea.IDEnvironment = loc_objEnvironment.ID;
								envArea.SaveChanges(Globals.CurrentUserLogged.Username);

								// Records the area-tree node of the environment by environment ID
								// for later lookups.
								_areaNodeByIDEnvironment.Add(loc_objEnvironment.ID, hitinfo.Node.LastNode);

							}
							else
							{
								// Image index for device nodes added below. Every branch that adds
								// a device node assigns it first.
								int stateIndexForNewDeviceMF;

								// A master zone node is expected to keep its environments under
								// Nodes[0] and its master functions under Nodes[1]. Both indexes
								// are used without checks.
								if (hitinfo.Node.Tag.GetType() == typeof(BIGMasterZoneDB))
								{
									#region drag drop MasterZone

									// An environment source brings its devices into the zone. Any
									// other source Tag is handled further down as a master
									// function.
									if (loc_nodSourceEnv.Tag.GetType() == typeof(BIGEnvironmentDB))
									{
										#region Environment or MasterFunction

										// carico in master zone l'environment
										trlAree.AppendNode("", hitinfo.Node.Nodes[0]);
										// The environment node is appended under the zone's
										// environments folder, filled like the area case and
										// recorded in _areaNodeByIDEnvironment.
										loc_BIGEnvironmentDB = (BIGEnvironmentDB)loc_nodSourceEnv.Tag;
										ConfigurationUtilities.LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAree, hitinfo.Node.Nodes[0].LastNode, loc_BIGEnvironmentDB, loc_nodSourceEnv.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));
										_areaNodeByIDEnvironment.Add(((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID, hitinfo.Node.Nodes[0].LastNode);

										// prendo la master zona
										BIGMasterZoneDB loc_BIGMasterZoneDB = (BIGMasterZoneDB)hitinfo.Node.Tag;
										// extIDStateBox is the zone's CUSTOM_INTERFACE ID. When
										// the scalar is empty or not a number, it stays -1 and new
										// master functions get no state box.
										int extIDStateBox = -1;
										
										if (!int.TryParse(Globals.BigQuery.GetScalarRequestValue(string.Concat("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=", loc_BIGMasterZoneDB.ID)), out extIDStateBox))
											extIDStateBox = -1;

										// carico le master funzioni della master zone
										List<BIGMasterFunctionDB> loc_MasterFunctionOfMasterZone = new List<BIGMasterFunctionDB>();
										// The zone's master functions go into a list that is
										// searched and extended as devices are processed. A master
										// function created for one device can then be found by a
										// later device of the same kind in this drop.
										Globals.BigQuery.GetMasterFunctionsByIDMasterZone(loc_BIGMasterZoneDB.ID, out loc_MasterFunctionOfMasterZone);
										
										// aggiungo gli eventuali indirizzi di default
										List<BIGAddressDB> loc_AddressDBOfEnv = new List<BIGAddressDB>();
										Globals.BigQuery.GetAddressesByIDEnvironment(loc_BIGEnvironmentDB.ID, out loc_AddressDBOfEnv);

										// Each environment address is passed to
										// AddAutoMasterFunctionByAddress, with the list and the
										// hit info by reference, so anything it adds to the list
										// is seen by the device loop. The true argument marks the
										// master-zone target; the master-environment branch passes
										// false.
										for (int i = 0; i < loc_AddressDBOfEnv.Count; i++)
											AddAutoMasterFunctionByAddress(true, loc_BIGMasterZoneDB.ID, extIDStateBox, loc_AddressDBOfEnv[i], ref loc_MasterFunctionOfMasterZone, ref hitinfo);

										// carico tutti i dispositivi dell'environment, se sono termostati, dimmer o BSA: 
										//      se nella master zona esiste già una master funzione con lo stesso funzionamento associo il device, 
										//      in caso contrario associo il device a una nuova master funzione
										// se il dispositivo è un termostato sbloccato, per la master funzione utilizzo solo il funzionamento base, perchè molto probabilmente se sono stati impostati diversi
										// funzionamenti è perchè è stato aggiunto successivamente
                                        loc_DevicOfEnv = new List<BIGDeviceDB>();
                                        Globals.BigQuery.GetDevicesByIDEnvironment(((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID, out loc_DevicOfEnv);
                                        
										// Only devices accepted by DeviceIsThermostat,
										// DeviceIsDimmer, DeviceIsBSA or DeviceIsGroupware are
										// processed. Any other device of the environment adds no
										// master function object here.
										for (int i = 0; i < loc_DevicOfEnv.Count; i++)
										{
											if (WCSDeviceManager.DeviceIsThermostat(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsDimmer(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsGroupware(loc_DevicOfEnv[i].IDMelvetoDevice))
											{
												// The defaults describe a plain thermostat. The
												// checks below override kind, image index and name
												// in order, so a device matching several checks
												// takes the first override that applies.
												extIDMelvetoDevice = Globals.IDMelvetoThermostatDevice;
												stateIndexForNewDeviceMF = 3;
												string newMFName = ConstantsTranslatable.DeviceNewThermostat;

												if (WCSDeviceManager.DeviceIsDimmer(loc_DevicOfEnv[i].IDMelvetoDevice))
												{
													extIDMelvetoDevice = Globals.IDMelvetoDimmer2Fold;
													stateIndexForNewDeviceMF = 23;
													newMFName = ConstantsTranslatable.DeviceDimmer2Fold;
												}
												else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
												{
													extIDMelvetoDevice = Globals.IDMelvetoBlindShutterActuatorDevice;
													stateIndexForNewDeviceMF = 16;
													newMFName = ConstantsTranslatable.DeviceBlindShutterActuator;
												}
                                                else if (WCSDeviceManager.DeviceIsGroupware(loc_DevicOfEnv[i].IDMelvetoDevice))
                                                {
                                                    // Groupware keeps its own IDMelvetoDevice as the
                                                    // kind to match and create. Dimmers and blind
                                                    // shutter actuators are instead mapped to one fixed
                                                    // kind each.
                                                    extIDMelvetoDevice = loc_DevicOfEnv[i].IDMelvetoDevice;
                                                    stateIndexForNewDeviceMF = 13;
                                                    newMFName = ConstantsTranslatable.DeviceGroupware;
                                                }
                                                else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice ||
													loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
													loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
												{
													// se è un termostato multitemperatura devo fare 2 operazioni di ricerca/ aggiunta
													stateIndexForNewDeviceMF = 14;
													// For the three multi-temperature thermostat models
													// only the image and name change. extIDMelvetoDevice
													// stays IDMelvetoThermostatDevice, which is also the
													// kind given to any master function created for
													// them.
													newMFName = ConstantsTranslatable.DeviceThermostatTouch;
												}

												// Two passes run only for the three
												// multi-temperature models whose B thermostat
												// IsThermostatB_Active reports as active. Every
												// other device gets one pass.
												int numberOfTemperature = 1;

												if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice ||
													loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
													loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
												{
													if (Globals.BigQuery.IsThermostatB_Active(loc_DevicOfEnv[i].ID))
														numberOfTemperature = 2;
												}

												// Example: a touch thermostat with B active, in a
												// zone with no thermostat master functions. Pass 1
												// searches for a Thermoregulation kind, finds none
												// and creates one. Pass 2 searches for a
												// ThermostatTemp2 kind, finds none and creates a
												// second master function, named with the
												// neutral-zone suffix when ThermostatB_NeutralZone
												// is set.
												for (int k = 1; k <= numberOfTemperature; k++)
												{
													
													if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice ||
														loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
														loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
													{
														if (k == 1)
															indexMF = loc_MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmfA) { return bmfA.IDMelvetoDevice == Globals.IDMelvetoFunctionThermoregulation; });
														else
															indexMF = loc_MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmfB) { return bmfB.IDMelvetoDevice == Globals.IDMelvetoFunctionThermostatTemp2; });
													}
													else
														indexMF = loc_MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmf) { return bmf.IDMelvetoDevice == extIDMelvetoDevice; });

													// A match links the device to that master function,
													// provided EnableCopyObjectToMasterFunction allows
													// it. With no match, a new manual master function is
													// created for the device.
													if (indexMF > -1)
													{
														// controllo che sia possibile inserirlo in quanto potrebbe già esserci
														if (Globals.EnableCopyObjectToMasterFunction(loc_MasterFunctionOfMasterZone[indexMF], loc_DevicOfEnv[i], -1))
														{
															// aggiungo l'oggetto alla master funzione
															loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
															// The new link row ties the device to the master
															// function already in the zone.
															loc_BIGMasterFunctionObjectDB.IDMasterFunction = loc_MasterFunctionOfMasterZone[indexMF].ID;
															loc_BIGMasterFunctionObjectDB.IDDevice = loc_DevicOfEnv[i].ID;

															// At most one of these values is set. For an
															// existing master function, the DALI gateway and the
															// two-fold dimmer get the fixed channel value 511,
															// and blind shutter actuators get the fixed output
															// value 255. A new master function below computes
															// these values from the device's active channels or
															// outputs instead.
															if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
																loc_BIGMasterFunctionObjectDB.DoubleThermostat = 0;
															else if (WCSDeviceManager.DeviceIsABThermostat(loc_DevicOfEnv[i].IDMelvetoDevice))
																loc_BIGMasterFunctionObjectDB.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat(loc_MasterFunctionOfMasterZone[indexMF], loc_DevicOfEnv[i]);
															else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
																loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = 511;
															else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
																loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = 511;
															else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
																loc_BIGMasterFunctionObjectDB.BlindShutterActuatorOutput = 255;
															loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

															// IndexNodeMasterFunction locates the matching
															// master function node among the zone's
															// master-function nodes. The device node is appended
															// under it with the image index chosen above.
															int nodeMasterFunctionIndex = ConfigurationUtilities.IndexNodeMasterFunction(hitinfo.Node.Nodes[1], loc_MasterFunctionOfMasterZone[indexMF].ID);
															trlAree.AppendNode("", hitinfo.Node.Nodes[1].Nodes[nodeMasterFunctionIndex]);
															hitinfo.Node.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_DevicOfEnv[i].PhysicalAddress + " " + loc_DevicOfEnv[i].GetCustomDescription(0));
															hitinfo.Node.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.Tag = loc_DevicOfEnv[i];
															hitinfo.Node.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.StateImageIndex = stateIndexForNewDeviceMF;

															// aggiorno la tabella di ricerca veloce (Group by master function, device) aggiungendo la nuova ubicazione in riferimento al'id della master function
															_areaNodeByIDMasterFunction.Add(loc_MasterFunctionOfMasterZone[indexMF].ID, hitinfo.Node.Nodes[1].Nodes[nodeMasterFunctionIndex]);
														}
													}
													else
													{
														// New master functions are manual, with Timing 3 and
														// no neutral area. They are shown on the toolbar
														// unless the neutral zone A case below turns that
														// off.
														loc_BIGMasterFunctionDB = new BIGMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
														loc_BIGMasterFunctionDB.IDMelvetoDevice = extIDMelvetoDevice;
														loc_BIGMasterFunctionDB.Timing = 3;
														loc_BIGMasterFunctionDB.Kind = MasterFunctionKind.Manual;
														loc_BIGMasterFunctionDB.NeutralArea = false;
                                                        loc_BIGMasterFunctionDB.ShowOnToolBar = 1;
                                                        loc_BIGMasterFunctionDB.Name = "New MF " + newMFName;
														
														// se è un thermo multifunzione ed ha la zona neutra abilitata aggiorno il nome della relativa masterfunction
														if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice ||
															loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 ||
															loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
														{
															// Pass 1 with neutral zone A renames the master
															// function to the thermoregulation name, copies the
															// flag and hides it from the toolbar. Pass 2 with
															// neutral zone B appends the neutral-zone suffix to
															// the name and sets the flag.
															if (k == 1)
															{
                                                                if (loc_DevicOfEnv[i].ThermostatA_NeutralZone)
                                                                {
                                                                    loc_BIGMasterFunctionDB.Name = "New MF " + ConstantsTranslatable.Master_Function_Thermoregulation;
                                                                    loc_BIGMasterFunctionDB.NeutralArea = loc_DevicOfEnv[i].ThermostatA_NeutralZone;
                                                                    loc_BIGMasterFunctionDB.ShowOnToolBar = 0;
                                                                }
															}
															else
															{
																if (loc_DevicOfEnv[i].ThermostatB_NeutralZone)
																{
																	loc_BIGMasterFunctionDB.Name = "New MF " + newMFName + " [neutral zone]";
																	loc_BIGMasterFunctionDB.NeutralArea = true;
																}
															}
														}

														// The master function is saved first, because the
														// zone link, the state box and the object row below
														// all need its ID.
														loc_BIGMasterFunctionDB.SaveChanges(Globals.CurrentUserLogged.Username);

														loc_BIGMasterZoneMasterFunctionDB = new BIGMasterZoneMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
														loc_BIGMasterZoneMasterFunctionDB.IDMasterZone = loc_BIGMasterZoneDB.ID;
														loc_BIGMasterZoneMasterFunctionDB.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
														// The state box, object row and tree nodes are
														// created only when the zone link saves. The master
														// function itself stays saved either way.
														if (loc_BIGMasterZoneMasterFunctionDB.SaveChanges(Globals.CurrentUserLogged.Username))
														{
															// A state box is placed only when the zone has a
															// custom interface. WCSGetWidgetPoint supplies the
															// position for the given width and widget kind, and
															// each box class then gets its own fixed height and
															// width.
															if (extIDStateBox > -1)
															{
																if (WCSDeviceManager.DeviceIsThermostat(extIDMelvetoDevice))
																{
                                                                    BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster newthermo = new BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                    newthermo.IDCustomInterface = extIDStateBox;
                                                                    newthermo.Visible = true;

                                                                    // popolo il widget dei clima in tutti i t/h
                                                                    Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 150, MelvetoWCS_WidgetKind.Thermostat, true, out extXForWidget, out extYForWidget);
                                                                    newthermo.Left = extXForWidget;
                                                                    newthermo.Top = extYForWidget;
                                                                    newthermo.Height = 75;
                                                                    newthermo.Width = 150;
                                                                    newthermo.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                    newthermo.SaveChanges("");
                                                                }
                                                                else if (WCSDeviceManager.DeviceIsGroupware(extIDMelvetoDevice))
                                                                {
                                                                    BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster newgroupware = new BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                    newgroupware.IDCustomInterface = extIDStateBox;
                                                                    newgroupware.Visible = true;
                                                                    Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 170, MelvetoWCS_WidgetKind.MasterDimmer, true, out extXForWidget, out extYForWidget);
                                                                    newgroupware.Left = extXForWidget;
                                                                    newgroupware.Top = extYForWidget;
                                                                    newgroupware.Height = 70;
                                                                    newgroupware.Width = 150;
                                                                    newgroupware.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                    newgroupware.SaveChanges("");
                                                                }
                                                                else if (extIDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                                                                {
                                                                    Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDimmer, true, out extXForWidget, out extYForWidget);
                                                                    BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster newdimmer = new BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                    newdimmer.IDCustomInterface = extIDStateBox;
                                                                    newdimmer.Visible = true;
                                                                    newdimmer.Left = extXForWidget;
                                                                    newdimmer.Top = extYForWidget;
                                                                    newdimmer.Height = 50;
                                                                    newdimmer.Width = 180;
                                                                    newdimmer.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                    newdimmer.Kind = WCSStateBoxKind.DALI;
                                                                    newdimmer.SaveChanges("");
                                                                }
                                                                else if (extIDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                                                {
                                                                    // The DALI gateway and two-fold dimmer boxes share
                                                                    // one class and size, and differ only in the Kind
                                                                    // they are given.
                                                                    Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDimmer, true, out extXForWidget, out extYForWidget);
                                                                    BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster newdimmer = new BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                    newdimmer.IDCustomInterface = extIDStateBox;
                                                                    newdimmer.Visible = true;
                                                                    newdimmer.Left = extXForWidget;
                                                                    newdimmer.Top = extYForWidget;
                                                                    newdimmer.Height = 50;
                                                                    newdimmer.Width = 180;
                                                                    newdimmer.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                    newdimmer.Kind = WCSStateBoxKind.Dimmer;
                                                                    newdimmer.SaveChanges("");
                                                                }
                                                                else if (WCSDeviceManager.DeviceIsBSA(extIDMelvetoDevice))
																{
																	Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out extXForWidget, out extYForWidget);
																	BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster newactuator = new BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
																	newactuator.IDCustomInterface = extIDStateBox;
																	newactuator.Visible = true;
																	newactuator.Left = extXForWidget;
																	newactuator.Top = extYForWidget;
																	newactuator.Height = 50;
																	newactuator.Width = 180;
																	newactuator.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
																	newactuator.SaveChanges("");
																}
                                                            }

															// Here the object row's channel or output value
															// comes from the device. BitArraytoInt turns the
															// active channel or output set returned by the query
															// into one integer.
															loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
															loc_BIGMasterFunctionObjectDB.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
															loc_BIGMasterFunctionObjectDB.IDDevice = loc_DevicOfEnv[i].ID;

															if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
																loc_BIGMasterFunctionObjectDB.DoubleThermostat = 0;
															else if (WCSDeviceManager.DeviceIsABThermostat(loc_DevicOfEnv[i].IDMelvetoDevice))
																loc_BIGMasterFunctionObjectDB.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat(loc_BIGMasterFunctionDB, loc_DevicOfEnv[i]);
															else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
																loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = Conversion.BitArraytoInt(Globals.BigQuery.GetDALIGatewayActiveChannel(loc_DevicOfEnv[i].ID));
															else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
																loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = Conversion.BitArraytoInt(Globals.BigQuery.GetDimmerActiveChannel(loc_DevicOfEnv[i].ID));
															else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
																loc_BIGMasterFunctionObjectDB.BlindShutterActuatorOutput = Conversion.BitArraytoInt(Globals.BigQuery.GetBlindShutterActuatorActiveOutput(loc_DevicOfEnv[i].ID));
															loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

															// The master function node is appended under the
															// zone's master-function folder with a fixed image
															// index, and the device node goes under it. Each
															// LastNode is the node just appended.
															trlAree.AppendNode("", hitinfo.Node.Nodes[1]);
															hitinfo.Node.Nodes[1].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_BIGMasterFunctionDB.Name);
															hitinfo.Node.Nodes[1].LastNode.Tag = loc_BIGMasterFunctionDB;
															hitinfo.Node.Nodes[1].LastNode.StateImageIndex = 9;

															trlAree.AppendNode("", hitinfo.Node.Nodes[1].LastNode);
															hitinfo.Node.Nodes[1].LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_DevicOfEnv[i].PhysicalAddress + " " + loc_DevicOfEnv[i].GetCustomDescription(0));
															hitinfo.Node.Nodes[1].LastNode.LastNode.Tag = loc_DevicOfEnv[i];
															hitinfo.Node.Nodes[1].LastNode.LastNode.StateImageIndex = stateIndexForNewDeviceMF;

															// aggiorno la tabella di ricerca veloce, aggiungendo la nuova ubicazione in riferimento alla master function e al dispositivo
															_areaNodeByIDMasterFunction.Add(loc_BIGMasterFunctionDB.ID, hitinfo.Node.Nodes[1].LastNode);
														}

														// Added after the save whether or not the zone link
														// succeeded, so later devices in this drop can match
														// it by IDMelvetoDevice.
														loc_MasterFunctionOfMasterZone.Add(loc_BIGMasterFunctionDB);
													}
												}
											}
										}

										// aggiorno il salvataggio
										IsDataUpdated = true;

										// The environment-zone record is built and saved after all
										// devices, however many of them were linked.
										BIGMasterZoneEnvironmentDB loc_BIGMasterZoneEnvironmentDB = new BIGMasterZoneEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
										loc_BIGMasterZoneEnvironmentDB.IDEnvironment = ((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID;
										loc_BIGMasterZoneEnvironmentDB.IDMasterZone = ((BIGMasterZoneDB)hitinfo.Node.Tag).ID;


										// carico comunque l'environment
										loc_BIGMasterZoneEnvironmentDB.SaveChanges(Globals.CurrentUserLogged.Username);
										#endregion
									}
									else
									{
										#region MasterFunction

										// A master-function source is copied under the zone's
										// Nodes[1] with its text, state image and Tag. Its linked
										// objects are then rebuilt as child nodes from the
										// in-memory tables.
										trlAree.AppendNode("", hitinfo.Node.Nodes[1]);

										hitinfo.Node.Nodes[1].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_nodSourceEnv.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti).ToString());
										hitinfo.Node.Nodes[1].LastNode.StateImageIndex = loc_nodSourceEnv.StateImageIndex;
										hitinfo.Node.Nodes[1].LastNode.Tag = loc_nodSourceEnv.Tag;

										// aggiorno la tabella di ricerca veloce (Group by master function), aggiungendo la nuova ubicazione in riferimento alla master function
										_areaNodeByIDMasterFunction.Add(Convert.ToInt32(((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).ID), hitinfo.Node.Nodes[1].LastNode);

										// numMasterFunctionObject is the index of the next child
										// under the new master function node. Both continue
										// statements skip the increment, so it always equals the
										// number of children appended. Example: objects A and B,
										// where A's row is missing. A is skipped, B is appended as
										// child 0, and the counter ends at 1.
										int numMasterFunctionObject = 0;
										loc_MasterFunctionObjectOfMasterFunction = new List<BIGMasterFunctionObjectDB>();
										// Reads every object row linked to the dragged master
										// function.
										Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).ID, out loc_MasterFunctionObjectOfMasterFunction);

										for (int i = 0; i < loc_MasterFunctionObjectOfMasterFunction.Count; i++)
										{
											// importante convertire il nodo di origine in BIGMasterFunctionDB dato che quando c'è una correlazione chiave/valore con il Datasource
											// il Controllo TreeList sostituisce l'oggetto CMasterCondtion con l'oggetto CEquBinOp
											if (((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).IDDeviceKind > 0)
											{
                                                // The address row is found by primary key in the
                                                // ADDRESSES_PARAMS table of DefaultDataSet. With no
                                                // row, the object is skipped and gets no node.
                                                DataRow drAddress = Globals.BigQuery.DefaultDataSet.Tables["ADDRESSES_PARAMS"].Rows.Find(loc_MasterFunctionObjectOfMasterFunction[i].IDAddress);
                                                if (drAddress == null) continue;
                                                

												trlAree.AppendNode("", hitinfo.Node.Nodes[1].LastNode);
                                                ConfigurationUtilities.LoadNodeAddress3(hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject], drAddress, ConstantsTranslatable.ColonnaTreeAree);
                                                WCSDeviceManager.CheckIsGroupwareAndApplyCustomFields(hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject], true);
                                            }
											else
											{
												// The device record is loaded before the DEVICES row
												// check. A missing row still costs this lookup but
												// adds no node.
												Globals.BigQuery.GetDeviceByID(loc_MasterFunctionObjectOfMasterFunction[i].IDDevice, out loc_objBIGDevice);

                                                DataRow drDevice = Globals.BigQuery.DefaultDataSet.Tables["DEVICES"].Rows.Find(loc_MasterFunctionObjectOfMasterFunction[i].IDDevice);
                                                if (drDevice == null) continue;

                                                trlAree.AppendNode("", hitinfo.Node.Nodes[1].LastNode);
												hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].SetValue(ConstantsTranslatable.ColonnaTreeAree, drDevice["PHYSICALADDRESS"] + " " + drDevice["DESCRIPTION"]);
                                                // Unlike the other device nodes this method adds,
                                                // this Tag holds the device ID, not the BIGDeviceDB
                                                // object.
                                                hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].Tag = loc_objBIGDevice.ID;

												// The image index is chosen from the device's
												// IDMelvetoDevice string. DALI gateway, dimmer,
												// blind shutter actuator and groupware get fixed
												// indexes. Everything else falls to the default
												// case.
												switch (Globals.IDMelvetoDeviceStr(drDevice["IDMelvetoDevice"]))
												{
													case Globals.IDMelvetoDALIGatewayDeviceStr:
														stateIndexForNewDeviceMF = 15;
														break;

													case Globals.IDMelvetoDimmerDeviceStr:
														stateIndexForNewDeviceMF = 23;
														break;

													case Globals.IDMelvetoBlindShutterActuatorDeviceStr:
														stateIndexForNewDeviceMF = 16;
														break;

                                                    case Globals.IDMelvetoGroupwareDeviceStr:
                                                        stateIndexForNewDeviceMF = 13;
                                                        break;

													default:
														stateIndexForNewDeviceMF = 3;

														// Default-case devices start at index 3, or 14 when
														// DeviceIsThermostatTemp2 accepts them. These values
														// apply when this master function is not the
														// device's default.
														if (WCSDeviceManager.DeviceIsThermostatTemp2(loc_objBIGDevice.IDMelvetoDevice))
															stateIndexForNewDeviceMF = 14;

														// controllo se il device è quello di default per quella funzione, in tal caso lo
														// aggiungo verde nel tree
														if (loc_objBIGDevice.IDMasterFunctionDefault == ((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).ID)
														{
															// controllo se il device è entrambi gli override oppure se è il singolo, in tal caso
															// aggiorno l'riconosciuto dall'utente, in caso contrario avrò già agiornato le icone
															// per il primo colore
															if (WCSDeviceManager.DeviceIsStandardThermostat(loc_objBIGDevice.IDMelvetoDevice))
															{
																hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].StateImageIndex = 11;
															}
                                                            else if(WCSDeviceManager.DeviceIsDimmer(loc_objBIGDevice.IDMelvetoDevice))
                                                            {
                                                                hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].StateImageIndex = 24;
                                                            }
                                                            else if (loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 || loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972)
															{
																hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].StateImageIndex = 17;
															}
                                                            else if (WCSDeviceManager.DeviceIsGroupware(loc_objBIGDevice.IDMelvetoDevice))
                                                            {
                                                                hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].StateImageIndex = 25;
                                                            }
														}
														else
														{
															hitinfo.Node.Nodes[1].LastNode.Nodes[numMasterFunctionObject].StateImageIndex = stateIndexForNewDeviceMF;
														}

														break;
												}
											}

											numMasterFunctionObject += 1;
										}

										// aggiorno il salvataggio
										IsDataUpdated = true;

										// The zone link is saved after the child nodes are built.
										// A state box is considered only when that save succeeds.
										BIGMasterZoneMasterFunctionDB MFMasterZone = new BIGMasterZoneMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
										MFMasterZone.IDMasterZone = ((BIGMasterZoneDB)hitinfo.Node.Tag).ID;
										MFMasterZone.IDMasterFunction = ((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).ID;
										if (MFMasterZone.SaveChanges(Globals.CurrentUserLogged.Username))
										{
											// la stateBox aggiunta viene scelta in base alle regole del tipo dispositivo che è associato alla master fuzione manuale
											int extIDStateBox = -1;

											// Same CUSTOM_INTERFACE lookup with the -1 fallback as
											// the environment path, keyed on the zone just linked.
											if (!int.TryParse(Globals.BigQuery.GetScalarRequestValue(string.Concat("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=", MFMasterZone.IDMasterZone)), out extIDStateBox))
												extIDStateBox = -1;

											if (extIDStateBox > -1)
											{
												BIGMasterFunctionDB loc_objMF = (BIGMasterFunctionDB)loc_nodSourceEnv.Tag;
												// A master function with a device kind gets a
												// generic state box. Its image is the device kind's
												// IDImageOff when GetDeviceKindByID finds that kind.
												// Otherwise the box class follows the master
												// function's IDMelvetoDevice, and a kind matching no
												// branch gets no box.
												if (loc_objMF.IDDeviceKind > 0)
												{
													BIG.Database.WCS.DBClasses.WCSStateBoxMaster newstate = new BIG.Database.WCS.DBClasses.WCSStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
													newstate.IDCustomInterface = extIDStateBox;
													newstate.Visible = true;
													Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDeviceKindNoOID, true, out extX, out extY);
													newstate.Left = extX;
													newstate.Top = extY;
													newstate.Height = 50;
													newstate.Width = 180;
													newstate.IDMasterFunction = MFMasterZone.IDMasterFunction;

													if (Globals.BigQuery.GetDeviceKindByID(((BIGMasterFunctionDB)loc_nodSourceEnv.Tag).IDDeviceKind, out loc_BIGDeviceKindDB))
														newstate.IDImage = loc_BIGDeviceKindDB.IDImageOff;

													newstate.SaveChanges("");
												}
												else
												{
													if (WCSDeviceManager.DeviceIsThermostat(loc_objMF.IDMelvetoDevice))
													{
														BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster newthermo = new BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
														newthermo.IDCustomInterface = extIDStateBox;
														newthermo.Visible = true;

														// popolo il widget dei clima in tutti i t/h
														Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 150, MelvetoWCS_WidgetKind.Thermostat, true, out extX, out extY);
														newthermo.Left = extX;
														newthermo.Top = extY;
														newthermo.Height = 75;
														newthermo.Width = 150;
														newthermo.IDMasterFunction = MFMasterZone.IDMasterFunction;
														newthermo.SaveChanges("");
													}
                                                    else if (WCSDeviceManager.DeviceIsGroupware(loc_objMF.IDMelvetoDevice))
                                                    {
                                                        BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster newgroupware = new BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                        newgroupware.IDCustomInterface = extIDStateBox;
                                                        newgroupware.Visible = true;
                                                        Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 170, MelvetoWCS_WidgetKind.MasterGroupware, true, out extX, out extY);
                                                        newgroupware.Left = extX;
                                                        newgroupware.Top = extY;
                                                        newgroupware.Height = 70;
                                                        newgroupware.Width = 150;
                                                        newgroupware.IDMasterFunction = MFMasterZone.IDMasterFunction;
                                                        newgroupware.SaveChanges("");
                                                    }
                                                    else if (WCSDeviceManager.DeviceIsDimmer(loc_objMF.IDMelvetoDevice))
                                                    {
                                                        BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster newdimmer = new BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                        newdimmer.IDCustomInterface = extIDStateBox;
                                                        newdimmer.Visible = true;
                                                        Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDimmer, true, out extX, out extY);
                                                        newdimmer.Left = extX;
                                                        newdimmer.Top = extY;
                                                        newdimmer.Height = 50;
                                                        newdimmer.Width = 180;
                                                        newdimmer.IDMasterFunction = MFMasterZone.IDMasterFunction;
                                                        // Any dimmer kind gets the DALI box class. Kind is
                                                        // Dimmer only for the two-fold dimmer and DALI for
                                                        // every other dimmer.
                                                        if (loc_objMF.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                                            newdimmer.Kind = WCSStateBoxKind.Dimmer;
                                                        else
                                                            newdimmer.Kind = WCSStateBoxKind.DALI;
                                                        newdimmer.SaveChanges("");
                                                    }
                                                    else if (loc_objMF.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice)
													{
														Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out extX, out extY);
														BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster newactuator = new BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
														newactuator.IDCustomInterface = extIDStateBox;
														newactuator.Visible = true;
														newactuator.Left = extX;
														newactuator.Top = extY;
														newactuator.Height = 50;
														newactuator.Width = 180;
														newactuator.IDMasterFunction = MFMasterZone.IDMasterFunction;
														newactuator.SaveChanges("");
													}
                                                    else if (loc_objMF.IDMelvetoDevice == Globals.IDMelvetoEnergyWidgetsDevice)
                                                    {
                                                        // The energy widgets kind uses the generic box,
                                                        // positioned like the device-kind case but given no
                                                        // image.
                                                        Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDeviceKindNoOID, true, out extX, out extY);
                                                        BIG.Database.WCS.DBClasses.WCSStateBoxMaster newstate = new BIG.Database.WCS.DBClasses.WCSStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                        newstate.IDCustomInterface = extIDStateBox;
                                                        newstate.Visible = true; 
                                                        newstate.Left = extX;
                                                        newstate.Top = extY;
                                                        newstate.Height = 50;
                                                        newstate.Width = 180;
                                                        newstate.IDMasterFunction = MFMasterZone.IDMasterFunction;
                                                        newstate.SaveChanges("");
                                                    }
												}
											}
										}

										#endregion
									}

									#endregion
								}
								else if (hitinfo.Node.Tag.GetType() == typeof(String) && hitinfo.Node.Tag.ToString() == ConstantsTranslatable.NodoMasterEnv)
								{
									#region (drag drop) MasterEnvironment

									// A string Tag equal to NodoMasterEnv marks the master
									// environment folder. Its parent must be a master zone, whose
									// Nodes[1] receives the master functions added below.
									trlAree.AppendNode("", hitinfo.Node);
									loc_BIGEnvironmentDB = (BIGEnvironmentDB)loc_nodSourceEnv.Tag;
									ConfigurationUtilities.LoadNodeEnvironment(ConstantsTranslatable.ColonnaTreeAree, hitinfo.Node.LastNode, loc_BIGEnvironmentDB, loc_nodSourceEnv.GetValue(ConstantsTranslatable.ColonnaTreeAmbienti));

									// Records the new environment node, then raises IsDataUpdated
									// before any device is processed.
									_areaNodeByIDEnvironment.Add(((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID, hitinfo.Node.LastNode);

									// aggiorno il salvataggio
									IsDataUpdated = true;

									// prendo la master zona
									loc_objBIGMasterZone = (BIGMasterZoneDB)hitinfo.Node.ParentNode.Tag;
									// The zone's CUSTOM_INTERFACE ID follows the same -1 fallback
									// as in the master-zone branch.
									int extIDStateBox = -1;

									if (!int.TryParse(Globals.BigQuery.GetScalarRequestValue(string.Concat("SELECT ID FROM CUSTOM_INTERFACE WHERE ID_MASTERZONE=", loc_objBIGMasterZone.ID)), out extIDStateBox))
										extIDStateBox = -1;

									// carico le master funzioni della master zone
									List<BIGMasterFunctionDB> MasterFunctionOfMasterZone = new List<BIGMasterFunctionDB>();
									Globals.BigQuery.GetMasterFunctionsByIDMasterZone(loc_objBIGMasterZone.ID, out MasterFunctionOfMasterZone);

									// aggiungo gli eventuali indirizzi di default
									List<BIGAddressDB> AddressDBOfEnv = new List<BIGAddressDB>();
									Globals.BigQuery.GetAddressesByIDEnvironment(loc_BIGEnvironmentDB.ID, out AddressDBOfEnv);

									// false marks the master-environment target for
									// AddAutoMasterFunctionByAddress. The list grows by reference,
									// as in the master-zone branch.
									for (int i = 0; i < AddressDBOfEnv.Count; i++)
										AddAutoMasterFunctionByAddress(false, loc_objBIGMasterZone.ID, extIDStateBox, AddressDBOfEnv[i], ref MasterFunctionOfMasterZone, ref hitinfo);

									// carico tutti i dispositivi dell'environment, se sono termostati, dimmer o BSA: 
									//      se nella master zona esiste già una master funzione con lo stesso funzionamento associo il device, 
									//      in caso contrario associo il device a una nuova master funzione
									// se il dispositivo è un termostato sbloccato, per la master funzione utilizzo solo il funzionamento base, perchè molto probabilmente se sono stati impostati diversi
									// funzionamenti è perchè è stato aggiunto successivamente
									loc_DevicOfEnv = new List<BIGDeviceDB>();
									Globals.BigQuery.GetDevicesByIDEnvironment(((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID, out loc_DevicOfEnv);

									for (int i = 0; i < loc_DevicOfEnv.Count; i++)
									{
										// Device handling repeats the master-zone branch, except
										// that multi-temperature models are recognised through
										// DeviceIsThermostatTemp2 rather than by the three model
										// IDs.
										if (WCSDeviceManager.DeviceIsThermostat(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsDimmer(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice) || WCSDeviceManager.DeviceIsGroupware(loc_DevicOfEnv[i].IDMelvetoDevice))
										{
											extIDMelvetoDevice = Globals.IDMelvetoThermostatDevice;
											stateIndexForNewDeviceMF = 3;
											string newMFName = ConstantsTranslatable.DeviceNewThermostat;

											if (WCSDeviceManager.DeviceIsDimmer(loc_DevicOfEnv[i].IDMelvetoDevice))
											{
												extIDMelvetoDevice = Globals.IDMelvetoDimmer2Fold;
												stateIndexForNewDeviceMF = 23;
												newMFName = ConstantsTranslatable.DeviceDimmer2Fold;
											}
											else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
											{
												extIDMelvetoDevice = Globals.IDMelvetoBlindShutterActuatorDevice;
												stateIndexForNewDeviceMF = 16;
												newMFName = ConstantsTranslatable.DeviceBlindShutterActuator;
											}
                                            else if (WCSDeviceManager.DeviceIsGroupware(loc_DevicOfEnv[i].IDMelvetoDevice))
                                            {
                                                extIDMelvetoDevice = loc_DevicOfEnv[i].IDMelvetoDevice;
                                                stateIndexForNewDeviceMF = 13;
                                                newMFName = ConstantsTranslatable.DeviceGroupware;
                                            }
                                            else if (WCSDeviceManager.DeviceIsThermostatTemp2(loc_DevicOfEnv[i].IDMelvetoDevice))
											{
												// se è un termostato multitemperatura devo fare 2 operazioni di ricerca/ aggiunta
												stateIndexForNewDeviceMF = 14;
												newMFName = ConstantsTranslatable.DeviceThermostatTouch;
											}

											// One pass, or two when DeviceIsThermostatTemp2
											// accepts the device and its B thermostat is active,
											// as traced in the master-zone branch.
											int numberOfTemperature = 1;

											if (WCSDeviceManager.DeviceIsThermostatTemp2(loc_DevicOfEnv[i].IDMelvetoDevice))
											{
												if (Globals.BigQuery.IsThermostatB_Active(loc_DevicOfEnv[i].ID))
													numberOfTemperature = 2;
											}

											for (int k = 1; k <= numberOfTemperature; k++)
											{
												if (WCSDeviceManager.DeviceIsThermostatTemp2(loc_DevicOfEnv[i].IDMelvetoDevice))
												{
													if (k == 1)
														indexMF = MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmfA) { return bmfA.IDMelvetoDevice == Globals.IDMelvetoFunctionThermoregulation; });
													else
														indexMF = MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmfB) { return bmfB.IDMelvetoDevice == Globals.IDMelvetoFunctionThermostatTemp2; });
												}
												else
													indexMF = MasterFunctionOfMasterZone.FindIndex(delegate(BIGMasterFunctionDB bmf) { return bmf.IDMelvetoDevice == extIDMelvetoDevice; });

												if (indexMF > -1)
												{
													if (Globals.EnableCopyObjectToMasterFunction(MasterFunctionOfMasterZone[indexMF], loc_DevicOfEnv[i], -1))
													{
														// aggiungo l'oggetto alla master funzione
														loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
														loc_BIGMasterFunctionObjectDB.IDMasterFunction = MasterFunctionOfMasterZone[indexMF].ID;
														loc_BIGMasterFunctionObjectDB.IDDevice = loc_DevicOfEnv[i].ID;

														if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
															loc_BIGMasterFunctionObjectDB.DoubleThermostat = 0;
														else if (WCSDeviceManager.DeviceIsABThermostat(loc_DevicOfEnv[i].IDMelvetoDevice))
															loc_BIGMasterFunctionObjectDB.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat(MasterFunctionOfMasterZone[indexMF], loc_DevicOfEnv[i]);
														else if (WCSDeviceManager.DeviceIsDimmer(loc_DevicOfEnv[i].IDMelvetoDevice))
														{
															// For a dimmer joining an existing master function,
															// the stored value is the sum of the two integers
															// from GetDALIGatewayActiveChannel and
															// GetDimmerActiveChannel.
															loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = Conversion.BitArraytoInt(Globals.BigQuery.GetDALIGatewayActiveChannel(loc_DevicOfEnv[i].ID));
															loc_BIGMasterFunctionObjectDB.DALIGatewayChannel += Conversion.BitArraytoInt(Globals.BigQuery.GetDimmerActiveChannel(loc_DevicOfEnv[i].ID));
														}
														else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
															loc_BIGMasterFunctionObjectDB.BlindShutterActuatorOutput = Conversion.BitArraytoInt(Globals.BigQuery.GetBlindShutterActuatorActiveOutput(loc_DevicOfEnv[i].ID));
														loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

														// The device node goes under the matching master
														// function node, reached through the master
														// environment node's parent zone. Unlike the
														// master-zone branch, no node is recorded in
														// _areaNodeByIDMasterFunction here, and the same
														// holds for the new master function nodes further
														// down.
														int nodeMasterFunctionIndex = ConfigurationUtilities.IndexNodeMasterFunction(hitinfo.Node.ParentNode.Nodes[1], MasterFunctionOfMasterZone[indexMF].ID);
														trlAree.AppendNode("", hitinfo.Node.ParentNode.Nodes[1].Nodes[nodeMasterFunctionIndex]);
														hitinfo.Node.ParentNode.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_DevicOfEnv[i].PhysicalAddress + " " + loc_DevicOfEnv[i].GetCustomDescription(0));
														hitinfo.Node.ParentNode.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.Tag = loc_DevicOfEnv[i];
														hitinfo.Node.ParentNode.Nodes[1].Nodes[nodeMasterFunctionIndex].LastNode.StateImageIndex = stateIndexForNewDeviceMF;
													}
												}
												else
												{
													loc_BIGMasterFunctionDB = new BIGMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
													loc_BIGMasterFunctionDB.IDMelvetoDevice = extIDMelvetoDevice;
													loc_BIGMasterFunctionDB.Timing = 3;
													loc_BIGMasterFunctionDB.Kind = MasterFunctionKind.Manual;
													loc_BIGMasterFunctionDB.Name = "New MF " + newMFName;
													loc_BIGMasterFunctionDB.NeutralArea = false;
                                                    loc_BIGMasterFunctionDB.ShowOnToolBar = 1;

                                                    if (WCSDeviceManager.DeviceIsThermostatTemp2(loc_DevicOfEnv[i].IDMelvetoDevice))
													{
														if (k == 1)
														{
															if (loc_DevicOfEnv[i].ThermostatA_NeutralZone)
															{
                                                                loc_BIGMasterFunctionDB.Name = "New MF " + ConstantsTranslatable.Master_Function_Thermoregulation;
                                                                loc_BIGMasterFunctionDB.NeutralArea = loc_DevicOfEnv[i].ThermostatA_NeutralZone;
                                                                loc_BIGMasterFunctionDB.ShowOnToolBar = 0;
															}
														}
														else
														{
															if (loc_DevicOfEnv[i].ThermostatB_NeutralZone)
															{
																loc_BIGMasterFunctionDB.Name = "New MF " + newMFName + " [neutral zone]";
																loc_BIGMasterFunctionDB.NeutralArea = true;
															}
														}
													}

													loc_BIGMasterFunctionDB.SaveChanges(Globals.CurrentUserLogged.Username);

													loc_BIGMasterZoneMasterFunctionDB = new BIGMasterZoneMasterFunctionDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
													loc_BIGMasterZoneMasterFunctionDB.IDMasterZone = loc_objBIGMasterZone.ID;
													loc_BIGMasterZoneMasterFunctionDB.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
													// The zone link, optional state box, object row and
													// nodes follow the same order as in the master-zone
													// branch. A failed link save leaves the new master
													// function saved but with no link row, box or nodes.
													if (loc_BIGMasterZoneMasterFunctionDB.SaveChanges(Globals.CurrentUserLogged.Username))
													{
														// aggiungo la state box alla master function
														if (extIDStateBox > -1)
														{
															if (WCSDeviceManager.DeviceIsThermostat(extIDMelvetoDevice))
															{
                                                                BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster newthermo = new BIG.Database.WCS.DBClasses.WCSThermostatStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                newthermo.IDCustomInterface = extIDStateBox;
                                                                newthermo.Visible = true;

                                                                // popolo il widget dei clima in tutti i t/h
                                                                Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 150, MelvetoWCS_WidgetKind.Thermostat, true, out extXForWidget, out extYForWidget);
                                                                    newthermo.Left = extXForWidget;
                                                                    newthermo.Top = extYForWidget;
                                                                    newthermo.Height = 75;
                                                                    newthermo.Width = 150;
                                                                    newthermo.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                    newthermo.SaveChanges("");
                                                            }
                                                            else if (WCSDeviceManager.DeviceIsGroupware(extIDMelvetoDevice))
                                                            {
                                                                BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster newgroupware = new BIG.Database.WCS.DBClasses.WCSGroupwareStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                newgroupware.IDCustomInterface = extIDStateBox;
                                                                newgroupware.Visible = true;
                                                                Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 170, MelvetoWCS_WidgetKind.MasterDimmer, true, out extXForWidget, out extYForWidget);
                                                                newgroupware.Left = extXForWidget;
                                                                newgroupware.Top = extYForWidget;
                                                                newgroupware.Height = 70;
                                                                newgroupware.Width = 150;
                                                                newgroupware.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                newgroupware.SaveChanges("");
                                                            }
                                                            else if (WCSDeviceManager.DeviceIsDimmer(extIDMelvetoDevice))
                                                            {
                                                                Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.MasterDimmer, true, out extXForWidget, out extYForWidget);
                                                                BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster newdimmer = new BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
                                                                newdimmer.IDCustomInterface = extIDStateBox;
                                                                newdimmer.Visible = true;
                                                                newdimmer.Left = extXForWidget;
                                                                newdimmer.Top = extYForWidget;
                                                                newdimmer.Height = 50;
                                                                newdimmer.Width = 180;
                                                                newdimmer.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
                                                                // The dimmer box class gets Kind Dimmer only when
                                                                // the master-function kind is the two-fold dimmer,
                                                                // and DALI otherwise.
                                                                if (extIDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                                                                    newdimmer.Kind = WCSStateBoxKind.Dimmer;
                                                                else
                                                                    newdimmer.Kind = WCSStateBoxKind.DALI;
                                                                newdimmer.SaveChanges("");
                                                            }
                                                            else if (extIDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice)
															{
																Globals.BigQuery.WCSGetWidgetPoint(extIDStateBox, MainForm.WCSMainForm.WidgetContainerWidth, 180, MelvetoWCS_WidgetKind.BlindShutterActuator, true, out extXForWidget, out extYForWidget);
																BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster newactuator = new BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBoxMaster(Globals.BigLogger, Globals.BigQuery);
																newactuator.IDCustomInterface = extIDStateBox;
																newactuator.Visible = true;
																newactuator.Left = extXForWidget;
																newactuator.Top = extYForWidget;
																newactuator.Height = 50;
																newactuator.Width = 180;
																newactuator.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
																newactuator.SaveChanges("");
															}
                                                        }

														loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
														loc_BIGMasterFunctionObjectDB.IDMasterFunction = loc_BIGMasterFunctionDB.ID;
														loc_BIGMasterFunctionObjectDB.IDDevice = loc_DevicOfEnv[i].ID;

														if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
															loc_BIGMasterFunctionObjectDB.DoubleThermostat = 0;
														else if (WCSDeviceManager.DeviceIsABThermostat(loc_DevicOfEnv[i].IDMelvetoDevice))
															loc_BIGMasterFunctionObjectDB.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat(loc_BIGMasterFunctionDB, loc_DevicOfEnv[i]);
														else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
															loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = Conversion.BitArraytoInt(Globals.BigQuery.GetDALIGatewayActiveChannel(loc_DevicOfEnv[i].ID));
														else if (loc_DevicOfEnv[i].IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
															loc_BIGMasterFunctionObjectDB.DALIGatewayChannel = Conversion.BitArraytoInt(Globals.BigQuery.GetDimmerActiveChannel(loc_DevicOfEnv[i].ID));
														else if (WCSDeviceManager.DeviceIsBSA(loc_DevicOfEnv[i].IDMelvetoDevice))
															loc_BIGMasterFunctionObjectDB.BlindShutterActuatorOutput = Conversion.BitArraytoInt(Globals.BigQuery.GetBlindShutterActuatorActiveOutput(loc_DevicOfEnv[i].ID));
														loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

														// The master function node is appended under the
														// zone's master-function folder, and the device node
														// follows under it.
														trlAree.AppendNode("", hitinfo.Node.ParentNode.Nodes[1]);
														hitinfo.Node.ParentNode.Nodes[1].LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_BIGMasterFunctionDB.Name);
														hitinfo.Node.ParentNode.Nodes[1].LastNode.Tag = loc_BIGMasterFunctionDB;
														hitinfo.Node.ParentNode.Nodes[1].LastNode.StateImageIndex = 9;

														trlAree.AppendNode("", hitinfo.Node.ParentNode.Nodes[1].LastNode);
														hitinfo.Node.ParentNode.Nodes[1].LastNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_DevicOfEnv[i].PhysicalAddress + " " + loc_DevicOfEnv[i].GetCustomDescription(0));
														hitinfo.Node.ParentNode.Nodes[1].LastNode.LastNode.Tag = loc_DevicOfEnv[i];
														hitinfo.Node.ParentNode.Nodes[1].LastNode.LastNode.StateImageIndex = stateIndexForNewDeviceMF;
													}

													// Added to the list even when the zone link failed,
													// as in the master-zone branch.
													MasterFunctionOfMasterZone.Add(loc_BIGMasterFunctionDB);
												}
											}
										}
									}

									// aggiorno la masterzone con la master environment
									BIGMasterZoneEnvironmentDB loc_BIGMasterZoneEnvironmentDB = new BIGMasterZoneEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
									// The environment-zone record for the parent master zone is
									// saved after all devices.
									loc_BIGMasterZoneEnvironmentDB.IDEnvironment = ((BIGEnvironmentDB)loc_nodSourceEnv.Tag).ID;
									loc_BIGMasterZoneEnvironmentDB.IDMasterZone = loc_objBIGMasterZone.ID;
									loc_BIGMasterZoneEnvironmentDB.SaveChanges(Globals.CurrentUserLogged.Username);

									#endregion
								}
								else
								{
									// Any other target ends the method here. _dragEnvironment
									// stays set, and ForceReloadResourceTreeDailyView is already
									// raised.
									return;
								}
							}
						}
					}

					// Reached by every environment drop that did not return early or throw,
					// including drops on the source tree or on empty space.
					_dragEnvironment = false;
				}

				#endregion
				#region drag drop Address

				else if (_dragAddress)
				{
					// The address comes from the first selected node of trlIndirizziOggetti. The
					// target Tag is later cast to BIGMasterFunctionDB without a type check. A drop
					// on any other node therefore throws, the catch logs it, and _dragAddress is
					// not cleared.
					TreeListNode loc_nodSourceIndOgg = trlIndirizziOggetti.Selection[0];
					loc_objBIGAddress = (BIGAddressDB)loc_nodSourceIndOgg.Tag;

					if ((TreeList)sender != loc_nodSourceIndOgg.TreeList)
					{
						TreeListHitInfo hitinfo = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
						if (hitinfo.Node != null)
						{
							// aggiungo l'oggetto alla master funzione
							loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
							// The new link row puts the address under the master function that was
							// hit, and is saved before the tree is changed.
							loc_BIGMasterFunctionObjectDB.IDMasterFunction = ((BIGMasterFunctionDB)hitinfo.Node.Tag).ID;
							loc_BIGMasterFunctionObjectDB.IDAddress = loc_objBIGAddress.ID;
							loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

							// indico per il salvataggio
							IsDataUpdated = true;

							// aggiungo graficamente l'oggetto
							trlAree.AppendNode("", hitinfo.Node);
							// The new node shows the address Name, carries the address object as
							// Tag and reuses the source node's state image.
							hitinfo.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_objBIGAddress.Name);
							hitinfo.Node.LastNode.Tag = loc_objBIGAddress;
							hitinfo.Node.LastNode.StateImageIndex = loc_nodSourceIndOgg.StateImageIndex;
						}
					}
					// Also cleared when the drop hits the source tree or empty space.
					_dragAddress = false;
				}

				#endregion
				#region drag drop Device

				else if (_dragDevice)
				{
					// Same cast rule as the address drag: a target that is not a master function
					// node throws, and _dragDevice then stays set.
					TreeListNode loc_nodSourceDisp = trlDispositivi.Selection[0];
					loc_objBIGDevice = (BIGDeviceDB)loc_nodSourceDisp.Tag;

					if ((TreeList)sender != loc_nodSourceDisp.TreeList)
					{
						TreeListHitInfo hitinfo = ((TreeList)sender).CalcHitInfo(((TreeList)sender).PointToClient(new Point(e.X, e.Y)));
						if (hitinfo.Node != null)
						{
							// aggiungo l'oggetto alla master funzione
							loc_BIGMasterFunctionObjectDB = new BIGMasterFunctionObjectDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
							loc_BIGMasterFunctionObjectDB.IDMasterFunction = ((BIGMasterFunctionDB)hitinfo.Node.Tag).ID;
							loc_BIGMasterFunctionObjectDB.IDDevice = loc_objBIGDevice.ID;

							// Only thermostat values are set here. The plain thermostat gets 0.
							// A/B thermostats get the value
							// GetMasterFunctionThermostatDoubleThermostat computes from the target
							// and the device. Channel and output fields are not assigned on this
							// path.
							if (loc_objBIGDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
								loc_BIGMasterFunctionObjectDB.DoubleThermostat = 0;
							else if (WCSDeviceManager.DeviceIsABThermostat(loc_objBIGDevice.IDMelvetoDevice))
								loc_BIGMasterFunctionObjectDB.DoubleThermostat = WCSDeviceManager.GetMasterFunctionThermostatDoubleThermostat((BIGMasterFunctionDB)hitinfo.Node.Tag, loc_objBIGDevice);

							loc_BIGMasterFunctionObjectDB.SaveChanges(Globals.CurrentUserLogged.Username);

							// The neutral zone A and B check boxes are disabled only when the
							// dropped device is also the node focused in trlDispositivi.
							if (((BIGDeviceDB)trlDispositivi.FocusedNode.Tag).ID == loc_objBIGDevice.ID)
							{
								chkNeutralZoneA.Enabled = false;
								chkNeutralZoneB.Enabled = false;
							}

							// indico per il salvataggio
							IsDataUpdated = true;

							// aggiungo il nodo graficamente
							trlAree.AppendNode("", hitinfo.Node);
							// Called on the source node in trlDispositivi, not on the new node.
							// The new node's text then comes from GetCustomDescription(0).
							WCSDeviceManager.CheckIsGroupwareAndApplyCustomFields(loc_nodSourceDisp, true);
							hitinfo.Node.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree, loc_objBIGDevice.GetCustomDescription(0));
							hitinfo.Node.LastNode.Tag = loc_objBIGDevice;

							// The state image is rebuilt from the device by
							// LoadNodeDeviceStateImage, as in the internal move.
							ConfigurationUtilities.LoadNodeDeviceStateImage(hitinfo.Node.LastNode, loc_objBIGDevice, false, false, false);
						}
					}
					_dragDevice = false;
				}

				#endregion
			}
			catch (System.Exception ex)
			{
				// The null-conditional call skips logging when BigLogger is null. The exception is
				// not rethrown, so the drop just ends with whatever was saved so far.
				Globals.BigLogger?.LogException(ex);
			}
		}
		
		#endregion
    }
}
