/*
 * Static helpers that keep DevExpress TreeList views of environments, areas, addresses and devices
 * in step with the BIG database objects held in each node's Tag. Rename, create and review methods
 * change the object behind a selected or focused node, save it under the logged user's name, and
 * on success copy the new text or icon into node cells; a failed save shows a translated message
 * instead. A BIGHashTable maps an object ID to an ArrayList of TreeListNodes that show the same
 * object in another tree, so one change can be pushed to every copy. Most methods catch and log
 * their own exceptions through Globals.BigLogger, so callers see no exception; the three existence
 * checks return true when an error occurs.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Static.Models.BIG;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using MultiLang;
using Melveto.Classes;
using Melveto.WCS;

#endregion

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Utilities relative alle configurazioni
    /// </summary>
    public static partial class ConfigurationUtilities
    {
        #region Public Methods

        /// <summary>
        /// Effettua la rinomina di un ambiente all'interno del TreeView
        /// </summary>
        /// <param name="TreeAmbienti">Treeview riferimento all'treeview contenente la lista degli ambienti</param>
        /// <param name="TreeAree">Treeview riferimento all'treeview contenente la lista delle aree</param>
        /// <param name="NomeAmbiente">Nome del nuovo ambiente</param>
        /// <param name="HashTab">BigHashTable riferimento alla Hashtable contenente le righe dell'treeview contenente le aree a cui appartiene questo ambiente</param>
        public static void RenameEnvironment(TreeList TreeAmbienti, TreeList TreeAree,
            string NomeAmbiente, ref BIGHashTable HashTab)
        {
            try {
                BIGEnvironmentDB env = new BIGEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString,
                    Globals.TraceActive);
                // The environment that is renamed is the Tag of the first entry in the environment
                // tree's selection; with an empty selection the indexing throws and the exception
                // is logged.
                env = (BIGEnvironmentDB)((TreeListMultiSelection)TreeAmbienti.Selection)[0].Tag;
                env.EnvironmentDescription = NomeAmbiente;
                // On a failed save neither the tree cell nor the area copies change, so the old
                // description stays visible everywhere.
                if (env.SaveChanges(Globals.CurrentUserLogged.Username)) {
                    ((TreeListMultiSelection)TreeAmbienti.Selection)[0].SetValue(
                        ConstantsTranslatable.ColonnaTreeAmbienti, env.EnvironmentDescription);
                    // Runs only after a successful save, so the area tree never shows a name the
                    // database rejected; it looks up copies under env.ID.
                    UpdateAllInAreas(env, ref HashTab);
                }
                else {
                    MessageBox.Show(ml.ml_string(1239, "Sono state apportate delle modifiche a quest'ambiente...."));
                }
            }
            catch (Exception Ex) {
                // Any step can fail after the save has already gone through, so the database may
                // hold the new name while some tree cells still show the old one.
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Aggiorna l'icona delle aree in cui viene utilizzato l'indirizzo
        /// </summary>
        /// <param name="UpdateAdd"></param>
        /// <param name="HashTab"></param>
        public static void UpdateAddressInAreas(BIGAddressDB UpdateAdd, ref BIGHashTable HashTab)
        {
            // The address's icon is set to Valided in every area copy when RequireConfirmation is
            // 0; any other value leaves the icons as they were. An ID with no entry in HashTab
            // does nothing.
            try {
                //seleziona la lista degli oggetti che vanno aggionati
                if (HashTab[UpdateAdd.ID] != null) {
                    // Each entry is read as an ArrayList of TreeListNode objects that display this
                    // address in the area tree.
                    ArrayList lista = (ArrayList)HashTab[UpdateAdd.ID];
                    for (int i = 0; i < lista.Count; i++) {
                        TreeListNode nodo = (TreeListNode)lista[i];
                        if (UpdateAdd.RequireConfirmation == 0) {
                            nodo.StateImageIndex = (int)Enums.StatePackage.Valided;
                        }
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Aggiorna la descrizione dell'ambiente nelle aree in cui viene utilizzato
        /// </summary>
        /// <param name="UpdateEnv"></param>
        /// <param name="HashTab"></param>
        private static void UpdateAllInAreas(BIGEnvironmentDB UpdateEnv, ref BIGHashTable HashTab)
        {
            // Called by RenameEnvironment after a successful save; writes the saved description
            // into the ColonnaTreeAree cell of every area-tree node registered under the
            // environment's ID.
            try {
                //seleziona la lista degli oggetti che vanno aggionati
                if (HashTab[UpdateEnv.ID] != null) {
                    ArrayList lista = (ArrayList)HashTab[UpdateEnv.ID];
                    for (int i = 0; i < lista.Count; i++) {
                        TreeListNode nodo = (TreeListNode)lista[i];
                        nodo.SetValue(ConstantsTranslatable.ColonnaTreeAree, UpdateEnv.EnvironmentDescription);
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Effettua la rinomina di un area all'interno del TreeView
        /// </summary>
        /// <param name="TreeAree">Treeview riferimento all'treeview contenente la lista delle aree</param>
        /// <param name="NomeArea">Nome della nuova area</param>
        public static void RenameArea(TreeList TreeAree, string NomeArea)
        {
            // Unlike RenameEnvironment, nothing is propagated through a hash table: only the first
            // selected area node is renamed, from its Tag object.
            try {
                BIGAreaDB area = (BIGAreaDB)((TreeListMultiSelection)TreeAree.Selection)[0].Tag;
                area.CustomAreaDescription = NomeArea;
                if (area.SaveChanges(Globals.CurrentUserLogged.Username)) {
                    ((TreeListMultiSelection)TreeAree.Selection)[0].SetValue(ConstantsTranslatable.ColonnaTreeAree,
                        area.CustomAreaDescription);
                }
                else {
                    // A failed save leaves the node's cell unchanged and only informs the user.
                    MessageBox.Show(ml.ml_string(1240,
                        "Sono state apportate delle modifiche a quest'area...verrà effettuato un aggiornameto dell'elenco delle aree..."));
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Aggiorna l'icona dell'ambiente in cui viene utilizzato il dispositivo che implementa l'evento.
        /// </summary>
        /// <param name="UpdatedDevice">Dispositivo Aggiornato</param>
        /// <param name="HasTab">Struttura Dati contentente le referenze dale icone nell'albero ambienti</param>
        public static void UpdateAllInEnvironments(BIGDeviceDB UpdatedDevice, ref BIGHashTable HasTab)
        {
            // For the two lock model IDs checked below, the icon tells whether the device has a
            // physical address: a non-empty PhysicalAddress selects the recognized icon, an empty
            // one the other icon. Devices of any other model keep their current icon.
            try {
                if (HasTab[UpdatedDevice.ID] != null) {
                    ArrayList lista = (ArrayList)HasTab[UpdatedDevice.ID];
                    for (int i = 0; i < lista.Count; i++) {
                        TreeListNode nodo = (TreeListNode)lista[i];
                        if (UpdatedDevice.IDMelvetoDevice == Globals.IDAssaAbloyLock) {
                            if (UpdatedDevice.PhysicalAddress != "") {
                                nodo.StateImageIndex = (int)Enums.IconsDevice.AssabloyLockPAReconigzed;
                            }
                            else {
                                nodo.StateImageIndex = (int)Enums.IconsDevice.AssabloyLockPANoneRecognized;
                            }
                        }
                        else if (UpdatedDevice.IDMelvetoDevice == Globals.IDSaltoLock) {
                            if (UpdatedDevice.PhysicalAddress != "") {
                                nodo.StateImageIndex = (int)Enums.IconsDevice.SaltoNDDLockPA;
                            }
                            else {
                                nodo.StateImageIndex = (int)Enums.IconsDevice.SaltoNDDLockPNA;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Metodo che aggiorna le icone del tree area quando viene aggiornato un indirizzo 
        /// </summary>
        /// <param name="UpdatedAddress">indirizzo con lo stato aggiornato</param>
        /// <param name="HasTab">Struttura Dati Have</param>
        public static void UpdateAllInEnvironments(BIGAddressDB UpdatedAddress, ref BIGHashTable HasTab)
        {
            // Two steps per node: the node itself turns Valided when no confirmation is required,
            // then, if its parent is a grouping node with no Tag, the parent turns Valided once
            // none of its children still requires confirmation.
            try {
                // indice and esiste are declared outside the loop and reset before each parent
                // scan, so one node's result does not leak into the next.
                int indice = 0;
                bool esiste = false;
                if (HasTab[UpdatedAddress.ID] != null) {
                    ArrayList lista = (ArrayList)HasTab[UpdatedAddress.ID];
                    for (int i = 0; i < lista.Count; i++) {
                        TreeListNode nodo = (TreeListNode)lista[i];
                        if (UpdatedAddress.RequireConfirmation == 0) {
                            nodo.StateImageIndex = (int)Enums.StatePackage.Valided;
                        }
                        // A node whose parent has no Tag sits under a grouping node; a node at
                        // root level has no ParentNode, and the exception is logged and the
                        // remaining nodes are skipped.
                        if (nodo.ParentNode.Tag == null) {
                            indice = 0;
                            esiste = false;
                            // Example: siblings with RequireConfirmation 0, 0, 2 stop the scan at
                            // index 2 with esiste true and the parent icon is left alone; once the
                            // third is 0 the scan ends with esiste false and the parent becomes
                            // Valided. The updated address is itself one of the siblings scanned.
                            while (indice < nodo.ParentNode.Nodes.Count && !esiste) {
                                // Every sibling's Tag is cast to BIGAddressDB, so a child holding
                                // another type or a null Tag throws and ends the whole update.
                                if (((BIGAddressDB)nodo.ParentNode.Nodes[indice].Tag).RequireConfirmation > 0) {
                                    esiste = true;
                                }
                                indice++;
                            }
                            if (!esiste) {
                                nodo.ParentNode.StateImageIndex = (int)Enums.StatePackage.Valided;
                            }
                        }
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Metodo che crea un nuovo ambiente all'interno del TreeView
        /// </summary>
        /// <param name="TreeEnv">treeview ambienti</param>
        /// <param name="NameNewEnvironment">il nome del nuovo ambiente</param>
        /// <param name="HashTabEnvInArea">Struttura Dati Contenente le referenze</param>
        public static void NewEnvironment(TreeList TreeEnv, string NameNewEnvironment,
            ref BIGHashTable HashTabEnvInArea, ref BIGHashTable HashNodeArea, TreeList TreeAree,
            bool IsSuite = false)
        {
            // The new environment is built in two parts: first a root node is appended and moved
            // into place, then the database object is filled, saved and attached to it as Tag.
            try {
                BIGEnvironmentDB Nuovo = new BIGEnvironmentDB(ref Globals.BigLogger,
                    Globals.BigQuery.ConnectionString, Globals.TraceActive);
                // AppendNode adds the node at the end of the root list, so LastNode refers to it
                // until SetNodeIndex moves it.
                TreeEnv.AppendNode("", -1);
                // Default position is just before the root node that was last before the append.
                // Example: with 5 root nodes the append makes 6, IndexDestination is 4, and the
                // old last node moves from 4 to 5. With no root nodes beforehand the value is -1.
                int IndexDestination = TreeEnv.Nodes.Count - 2;
                if (IsSuite) {
                    // A suite is placed directly after the focused node: focused index 2 gives
                    // destination 3.
                    IndexDestination = TreeEnv.Nodes.IndexOf(TreeEnv.FocusedNode) + 1;
                }

                TreeEnv.SetNodeIndex(TreeEnv.Nodes.LastNode, IndexDestination);
                TreeEnv.Nodes[IndexDestination].SetValue(ConstantsTranslatable.ColonnaTreeAmbienti,
                    NameNewEnvironment);
                // The icon choice here and the TypeEnvironment choice below follow the same
                // license and IsSuite rule, so they have to be changed together.
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    if (IsSuite) TreeEnv.Nodes[IndexDestination].StateImageIndex = (int)Enums.EnvIcons.Suite;
                    else TreeEnv.Nodes[IndexDestination].StateImageIndex = (int)Enums.IconsPackage.Virtual;
                }
                else {
                    TreeEnv.Nodes[IndexDestination].StateImageIndex = (int)Enums.EnvIcons.RoomAloneClosed;
                }
                Nuovo.EnvironmentDescription = NameNewEnvironment;
                Nuovo.CustomDescription = Nuovo.EnvironmentDescription;
                // IDTimeSlotDefault, IsClean and IsMinibarOK get fixed starting values;
                // InstanceGUID ties the environment to the current gateway instance.
                Nuovo.IDTimeSlotDefault = 1;
                Nuovo.InstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;
                Nuovo.IsClean = true;
                Nuovo.IsMinibarOK = true;
                Nuovo.UserNameEdit = Globals.CurrentUserLogged.Username;
                // NRoom takes the whole name when it is shorter than 5 characters, otherwise the
                // last four characters with outer spaces trimmed. Example: "101" stays "101";
                // "Camera 1203" (length 11) gives Substring(7, 4) = "1203".
                if (NameNewEnvironment.Length < 5) {
                    Nuovo.NRoom = NameNewEnvironment;
                }
                else {
                    Nuovo.NRoom = NameNewEnvironment.Substring(NameNewEnvironment.Length - 4, 4).Trim();
                }
                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                {
                    if (IsSuite) Nuovo.TypeEnvironment = EnvironmentType.ClosedSenaryoSuite;
                    else Nuovo.TypeEnvironment = EnvironmentType.ClosedSenarioRoom;
                }
                else {
                    Nuovo.TypeEnvironment = EnvironmentType.NoClosedSenarioRoom;
                }
                Nuovo.SaveChanges(Globals.CurrentUserLogged.Username);
                // At this point FocusedNode is still the node the caller had focused, since focus
                // moves only further down; its Tag is passed as the suite the new room is added
                // to, so this block must stay before the focus change.
                if (Nuovo.TypeEnvironment == EnvironmentType.ClosedSenaryoSuite)
                {
                    BIGEnvironmentDB PossibleSuite =
                        (BIGEnvironmentDB)TreeEnv.FocusedNode.Tag;
                    Globals.BigQuery.AddRoomToSuite(Nuovo, PossibleSuite, Globals.CurrentUserLogged.Username);
                    // After the database link is written, the area tree is reconciled for the new
                    // environment, which is passed as the suite argument.
                    RefreshAreasTreeAfterRoomToSuite(Nuovo, ref HashTabEnvInArea, ref HashNodeArea, TreeAree);
                }
                // IndexDestination points at the moved node, so focus and Tag land on the new
                // environment.
                TreeEnv.FocusedNode = TreeEnv.Nodes[IndexDestination];
                TreeEnv.FocusedNode.Tag = Nuovo;
                // Environments that are not suites get an address-group child labelled
                // GruppoIndirizziInAmbienti with the Address icon; IndexNodeAddressesObjects finds
                // this child later by that label.
                if (Nuovo.TypeEnvironment != EnvironmentType.ClosedSenaryoSuite) {
                    TreeEnv.AppendNode("", TreeEnv.FocusedNode);
                    TreeEnv.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ConstantsTranslatable.GruppoIndirizziInAmbienti);
                    TreeEnv.FocusedNode.LastNode.StateImageIndex = (int)Enums.IconsPackage.Address;
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Reconciles the area-tree copies of an environment with its area membership in the
        /// database: copies under areas no longer listed are deleted, and a copy is added under
        /// each listed area that has none yet. HashTabEnvInArea maps environment ID to its
        /// area-tree nodes; HashNodeArea maps area ID to the area nodes that can hold them.
        /// </summary>
        public static void RefreshAreasTreeAfterRoomToSuite(BIGEnvironmentDB Suite, ref BIGHashTable HashTabEnvInArea,
            ref BIGHashTable HashNodeArea, TreeList TreeAree)
        {
            try {
                // Database area IDs for this environment; they decide both which copies stay and
                // which areas still need one.
                List<int> IDAreas = Globals.BigQuery.GetAreaIDsByIDEnvironment(Suite.ID);
                ArrayList Nodes = null;
                if (HashTabEnvInArea.ContainsKey(Suite.ID))
                {
                    Nodes = (ArrayList)HashTabEnvInArea[Suite.ID];
                }
                List<int> AreaIDsOfNodes = new List<int>();
                if (Nodes != null)
                {
                    List<int> IndexOfNodeToRemove = new List<int>();
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        TreeListNode LocalTNode = (TreeListNode)Nodes[i];

                        // Only copies whose parent Tag is exactly BIGAreaDB (GetType equality, not
                        // subclasses) are examined; other copies are kept as they are.
                        if (LocalTNode != null && LocalTNode.ParentNode != null && LocalTNode.ParentNode.Tag !=
                            null && LocalTNode.ParentNode.Tag.GetType() == typeof(BIGAreaDB))
                        {
                            if (!IDAreas.Contains(((BIGAreaDB)LocalTNode.ParentNode.Tag).ID))
                            {
                                IndexOfNodeToRemove.Add(i);
                                // The node is removed from the tree now but only remembered by
                                // index in the list, so the loop's indices stay valid while it
                                // runs.
                                TreeAree.DeleteNode(LocalTNode);
                            }
                        }
                    }

                    // Indices are removed from highest to lowest so earlier positions do not
                    // shift. Example: removing positions 1 and 3 from five nodes removes 3 first,
                    // then 1; in the other order the second removal would hit the wrong node.
                    for (int i = IndexOfNodeToRemove.Count - 1; i > -1; i--)
                    {
                        Nodes.RemoveAt(IndexOfNodeToRemove[i]);
                    }

                    // The pruned list is stored back under the environment ID.
                    HashTabEnvInArea[Suite.ID] = Nodes;

                    IndexOfNodeToRemove.Clear();

                    IndexOfNodeToRemove = null;

                    // Collects the area IDs that still have a copy; repeats are harmless because
                    // the list is only used with Contains.
                    for (int i = 0; i < Nodes.Count; i++)
                    {
                        TreeListNode LocalTNode = (TreeListNode)Nodes[i];
                        if (LocalTNode != null && LocalTNode.ParentNode != null && LocalTNode.ParentNode.Tag !=
                            null &&
                            LocalTNode.ParentNode.Tag.GetType() == typeof(BIGAreaDB))
                        {
                            AreaIDsOfNodes.Add(((BIGAreaDB)LocalTNode.ParentNode.Tag).ID);
                        }
                    }
                }

                if (IDAreas.Count > 0)
                {
                    //Controllo se le aree aggiunte sono già costruiti nell'interfaccia, altrimenti lo aggiungo.
                    for (int i = 0; i < IDAreas.Count; i++)
                    {
                        // An area listed in the database without a copy of this environment in the
                        // tree needs one under each of its area nodes.
                        if (!AreaIDsOfNodes.Contains(IDAreas[i]))
                        {
                            //Dovrei aggiungerlo qui altrimenti non posso rimappare le relazioni dei dispositivi e indirizzi della i-esima area
                            ArrayList FatherNodes = (ArrayList)HashNodeArea[IDAreas[i]];
                            // A null entry means the area has no node in the tree, so nothing is
                            // added for it.
                            if (FatherNodes != null)
                            {
                                for (int j = 0; j < FatherNodes.Count; j++)
                                {
                                    TreeListNode LocalTNode = (TreeListNode)FatherNodes[j];
                                    // AppendNode adds the child at the end, which is why LastNode
                                    // is used to fill in the cell, Tag and Suite icon of the node
                                    // just created.
                                    TreeAree.AppendNode("", LocalTNode, Suite);
                                    LocalTNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAree,
                                        Suite.EnvironmentDescription);
                                    LocalTNode.LastNode.Tag = Suite;
                                    LocalTNode.LastNode.StateImageIndex = (int)Enums.EnvIcons.Suite;
                                    // The new node is registered under the environment ID so later
                                    // updates such as UpdateAllInAreas reach it.
                                    HashTabEnvInArea.Add(Suite.ID, LocalTNode.LastNode);
                                    // Application.DoEvents processes pending window messages, so
                                    // the form can repaint and event handlers can run between
                                    // appends while the tables are partly updated.
                                    Application.DoEvents();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Metodo che crea un nuovo ambiente personalizzato
        /// </summary>
        /// <param name="TreeEnv">treeview ambienti</param>
        /// <param name="Parent">il nodo padre delle aree personalizzate</param>
        public static void NewCustomEnvironment(TreeList TreeEnv, TreeListNode Parent)
        {
            // A customized environment is appended under the given parent, named, focused, saved
            // and given its address-group child, in that order.
            try {
                BIGEnvironmentDB Nuovo = new BIGEnvironmentDB(ref Globals.BigLogger,
                    Globals.BigQuery.ConnectionString, Globals.TraceActive);
                TreeEnv.AppendNode("", Parent);
                // The suffix is the parent's child count after the append: with two existing
                // children the new name ends in 3. The same count is used for the database
                // description below, so the cell and the object match.
                Parent.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti,
                    ml.ml_string(1241, "Nuovo Ambiente Personalizzato ") + Parent.Nodes.Count);
                Parent.LastNode.StateImageIndex = (int)Enums.EnvIcons.PersonalizedClosedC;
                TreeEnv.FocusedNode = Parent.LastNode;
                Nuovo.EnvironmentDescription = ml.ml_string(1241, "Nuovo Ambiente Personalizzato ") +
                                               Parent.Nodes.Count;
                Nuovo.IDTimeSlotDefault = 1;
                // Unlike NewEnvironment, no NRoom or CustomDescription is set, and no license
                // check is made: the type is always Customized.
                Nuovo.TypeEnvironment = EnvironmentType.Customized;
                Nuovo.IsClean = true;
                Nuovo.IsMinibarOK = true;
                Nuovo.InstanceGUID = Globals.CurrentFalconGatewayInstanceGuid;
                Nuovo.UserNameEdit = Globals.CurrentUserLogged.Username;
                Nuovo.SaveChanges(Globals.CurrentUserLogged.Username);
                // The Tag is attached to the node focused above, which is the newly appended
                // child.
                TreeEnv.FocusedNode.Tag = Nuovo;
                TreeEnv.AppendNode("", TreeEnv.FocusedNode);
                TreeEnv.FocusedNode.LastNode.SetValue(ConstantsTranslatable.ColonnaTreeAmbienti, ConstantsTranslatable.GruppoIndirizziInAmbienti);
                TreeEnv.FocusedNode.LastNode.StateImageIndex = (int)Enums.IconsPackage.Address;
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Scans the node's children for a NonValided or NonValidedInNecessary icon. If none is
        /// found, the node becomes Valided, and a node at Level 1 passes the check up to its
        /// parent; a Level 0 node stops the recursion. A node without children always becomes
        /// Valided.
        /// </summary>
        public static void UpdateStateParentAddresses(TreeListNode AddressNode)
        {
            try {
                int indice = 0;
                bool esiste = false;
                while (indice < AddressNode.Nodes.Count && !esiste) {
                    if (AddressNode.Nodes[indice].StateImageIndex ==
                        (int)Enums.StatePackage.NonValided ||
                        AddressNode.Nodes[indice].StateImageIndex ==
                        (int)Enums.StatePackage.NonValidedInNecessary) {
                        esiste = true;
                        break;
                    }
                    indice++;
                }
                if (!esiste) {
                    AddressNode.StateImageIndex = (int)Enums.StatePackage.Valided;
                    // Example: an address group at level 1 whose children all show Valided becomes
                    // Valided, then its level 0 environment is checked the same way against all
                    // its children.
                    if (AddressNode.Level == 1) {
                        UpdateStateParentAddresses(AddressNode.ParentNode);
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Effettua il controllo se un nodo trascinato nel TreeEnv
        /// esiste già all'interno dell'albero
        /// </summary>
        /// <param name="SourceNode">Nodo Oggetto trascinate</param>
        /// <param name="DestinationNode">Nodo Ambiente</param>
        /// <returns>true se l'oggetto già esiste</returns>
        public static bool AddressAlreadyExist(TreeListNode SourceNode, TreeListNode DestinationNode)
        {
            // Compares the dragged address ID with the ID of each child's Tag cast to
            // BIGAddressDB; a child with a null or other Tag throws.
            bool result = false;
            try {
                for (int i = 0; i < DestinationNode.Nodes.Count; i++) {
                    if (((BIGAddressDB)SourceNode.Tag).ID == ((BIGAddressDB)DestinationNode.Nodes[i].Tag).ID) {
                        result = true;
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                // On any exception the address counts as already present, so the caller treats the
                // drop as a duplicate.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Effettua il controllo se un nodo trascinato nel TreeArea
        /// esiste già all'interno dell'albero
        /// </summary>
        /// <param name="SourceNode">Nodo Ambiente trascinato</param>
        /// <param name="DestinationNode">NodoArea</param>
        /// <returns>true se l'oggetto già esiste</returns>
        public static bool EnvironmentAlreadyExist(TreeListNode SourceNode, TreeListNode DestinationNode)
        {
            // Children with a null Tag are skipped; every other child Tag is read as
            // BIGEnvironmentDB.
            bool result = false;
            try {
                for (int i = 0; i < DestinationNode.Nodes.Count; i++) {
                    if (DestinationNode.Nodes[i].Tag != null && ((BIGEnvironmentDB)SourceNode.Tag).ID ==
                        ((BIGEnvironmentDB)DestinationNode.Nodes[i].Tag).ID) {
                        result = true;
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                // On error the environment counts as already present, like the other existence
                // checks.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Effettua la verifica se nell'ambiente di destinazione è già stato inserito lo stesso
        /// device.
        /// </summary>
        /// <param name="SourceNode"></param>
        /// <param name="DestinationNode"></param>
        /// <returns></returns>
        public static bool DeviceAlreadyExist(TreeListNode SourceNode, TreeListNode DestinationNode)
        {
            bool result = false;
            try {
                // Only a destination whose Tag is exactly BIGEnvironmentDB and not a suite is
                // checked; for a suite or any other destination the result stays false.
                if (DestinationNode.Tag != null && DestinationNode.Tag.GetType() == typeof(BIGEnvironmentDB) &&
                    ((BIGEnvironmentDB)DestinationNode.Tag).TypeEnvironment != EnvironmentType.ClosedSenaryoSuite)
                {
                    for (int i = 0; i < DestinationNode.Nodes.Count; i++) {
                        // Children with a null Tag, such as the address-group node whose Tag
                        // NewEnvironment never sets, are skipped; other children are read as
                        // BIGDeviceDB.
                        if (DestinationNode.Nodes[i].Tag != null && ((BIGDeviceDB)SourceNode.Tag).ID == ((BIGDeviceDB)DestinationNode.Nodes[i].Tag).ID) {
                            result = true;
                        }
                    }
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Restituisce il nodo dell'abero che per valore presenta la descrizione relativa al gruppo degli indirizzi
        /// </summary>
        /// <param name="ParentNode">Nodo padre all'interno del quale effettuare la ricerca</param>
        /// <returns>il nodo relativo al gruppo degli indirizzi</returns>
        public static int IndexNodeAddressesObjects(TreeListNode ParentNode)
        {
            // Matches by the text shown in the ColonnaTreeAmbienti cell, not by Tag, and returns
            // the first match or -1. There is no try block, so a null ParentNode throws to the
            // caller.
            int result = -1;
            for (int i = 0; i < ParentNode.Nodes.Count; i++) {
                if (Convert.ToString(ParentNode.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeAmbienti)) == ConstantsTranslatable.GruppoIndirizziInAmbienti) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Restituisce il nodo atuale nell'albero relativo all'oggetto passato
        /// </summary>
        /// <param name="ParentNode">Nodo ambiente</param>
        /// <param name="IDDevice">ID del dispositivo corrente</param>
        /// <returns>il nodo relativo al oggetto</returns>
        public static int IndexNodeByIDDevice(TreeListNode ParentNode, int IDDevice)
        {
            // The Tag must be exactly BIGDeviceDB with the given ID; returns the first matching
            // position or -1, and exceptions reach the caller.
            int result = -1;
            for (int i = 0; i < ParentNode.Nodes.Count; i++) {
                if (ParentNode.Nodes[i].Tag != null && ParentNode.Nodes[i].Tag.GetType() == typeof(BIGDeviceDB) &&
                    ((BIGDeviceDB)ParentNode.Nodes[i].Tag).ID == IDDevice) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Restituisce il nodo atuale nell'albero relativo all'oggetto passato
        /// </summary>
        /// <param name="ParentNode">Nodo ambiente</param>
        /// <param name="IDAddress">ID dell'indirizzo corrente</param>
        /// <returns>il nodo relativo al oggetto</returns>
        public static int IndexNodeByIDAddress(TreeListNode ParentNode, int IDAddress)
        {
            // Same search as IndexNodeByIDDevice for BIGAddressDB tags; -1 when no child matches.
            int result = -1;
            for (int i = 0; i < ParentNode.Nodes.Count; i++) {
                if (ParentNode.Nodes[i].Tag != null && ParentNode.Nodes[i].Tag.GetType() == typeof(BIGAddressDB) &&
                    ((BIGAddressDB)ParentNode.Nodes[i].Tag).ID == IDAddress) {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Restituisce l'indice del nodo relativo alla master function cercata
        /// </summary>
        /// <param name="ParentNode">Nodo padre all'interno del quale effettuare la ricerca</param>
        /// <param name="IDMasterFunction">ID della master function cercata</param>
        /// <returns>l'indice del nodo trovato, il numero dei nodi se non trovato, 0 in caso di errore</returns>
        public static int IndexNodeMasterFunction(TreeListNode ParentNode, int IDMasterFunction)
        {
            // Example: children with IDs 4, 7, 9 give 1 for ID 7 and 3 for ID 5, so a caller must
            // check the result against Nodes.Count before indexing. Each child Tag is cast to
            // BIGMasterFunctionDB.
            try {
                int indice = 0;
                bool trovato = false;
                while (indice < ParentNode.Nodes.Count && !trovato) {
                    if (((BIGMasterFunctionDB)ParentNode.Nodes[indice].Tag).ID == IDMasterFunction) {
                        trovato = true;
                    }
                    else {
                        indice++;
                    }
                }
                return indice;
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
                return 0;
            }
        }

        /// <summary>
        /// Effettua la riflessione delle informazioni di un ambiente all'interno
        /// </summary>
        /// <param name="Environment">Ambiente</param>
        /// <param name="TypeEnvironment">Tipo Ambiente</param>
        /// <param name="NRoom">Ambiente Descrizione</param>
        /// <param name="CustomDescription">Descrizione Personalizzata</param>
        /// <param name="HashNodeByIDEnvironment">Wrapper delle aree che vengono riferite dall'evento su un ambiente</param>
        public static void ReviewEnvironment(BIGEnvironmentDB Environment, EnvironmentType TypeEnvironment, string NRoom, string CustomDescription, ref BIGHashTable HashNodeByIDEnvironment)
        {
            try {
                // If the environment has no entry, nodi is null, and only the environment itself
                // is changed and saved.
                ArrayList nodi = (ArrayList)HashNodeByIDEnvironment[Environment.ID];
                //Nuova modalità di gestione delle hashtables wrapper, dove esste sono puro riferimento
                //e pertanto devi modificare tutti i riferimenti per tutti gli ambienti associati
                //alla stessa wrapper
                for (int i = 0; nodi != null && i < nodi.Count; i++)
                {
                    // These Tag objects are only changed in memory; only the Environment argument
                    // is saved below.
                    BIGEnvironmentDB myenv = (BIGEnvironmentDB)((TreeListNode)nodi[i]).Tag;
                    myenv.TypeEnvironment = TypeEnvironment;
                    myenv.NRoom = NRoom;
                    myenv.CustomDescription = CustomDescription;
                }
                BIGEnvironmentDB env = Environment;
                env.TypeEnvironment = TypeEnvironment;
                env.NRoom = NRoom;
                // The comparison must run before the assignment on the next line, otherwise it
                // would always be false.
                bool customDescriptionNew = env.CustomDescription != CustomDescription;
                env.CustomDescription = CustomDescription;
                // A failed save shows a message and skips the CUSTOM_INTERFACE update; the
                // in-memory Tag objects above keep their new values.
                if (!env.SaveChanges(Globals.CurrentUserLogged.Username)) {
                    MessageBox.Show(ml.ml_string(1239, "Sono state apportate delle modifiche a quest'ambiente...."));
                }
                else if (customDescriptionNew)
                {
                    // Runs only after a successful save that changed the custom description; the
                    // text goes through Conversion.StrToSQL before it is joined into the
                    // statement.
                    Globals.BigQuery.ExecuteNonQueryRequest(
                        "UPDATE CUSTOM_INTERFACE SET [GUIDNAME]='" +
                        Conversion.StrToSQL(CustomDescription) +
                        "' WHERE [ID_ENVIRONMENT]=" +
                        env.ID + ";", 30);
                }
            }
            catch (Exception Ex) {
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        /// <summary>
        /// Effettua la riflessione delle informazioni di un dispositivo all'interno
        /// </summary>
        /// <param name="trlDispositivi">Treelist riferito all'abero dei dispositivi nell'ambiente</param>
        /// <param name="CustomDescription">Descrizione Personalizzata</param>
        /// <param name="Key">0 o 1 o 2 a seconda se devo modificare il parametro 1 oppure il parametro 2</param>
        public static void ReviewDevice(TreeList trlDispositivi, string CustomDescription, int Key)
        {
            try {
                // Acts only when the focused node's Tag is exactly BIGDeviceDB; otherwise nothing
                // happens.
                if (trlDispositivi.FocusedNode != null && trlDispositivi.FocusedNode.Tag != null && trlDispositivi.FocusedNode.Tag.GetType() == typeof(BIGDeviceDB)) {
                    BIGDeviceDB device = (BIGDeviceDB)trlDispositivi.FocusedNode.Tag;
                    // For these three models the main Description follows the custom text as well
                    // as the keyed custom description.
                    if (device.IDMelvetoDevice== Globals.IDMelvetoHolderStandAloneDevice ||
                        device.IDMelvetoDevice == Globals.IDAssaAbloyLock ||
                        device.IDMelvetoDevice == Globals.IDSaltoLock)
                    {
                        device.Description = CustomDescription;
                    }

                    // Key picks which custom description is written; the branches below use it as
                    // 0 for the main text, and 1 and 2 for the keyed entries.
                    device.SetCustomDescription(Key, CustomDescription);

                    // Controlla se il device è un termostato e aggiorna i caratteri relativi a sonda di riferimento
                    if (device.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) {
                        if (Key == 0) {
                            device.SetCustomDescription(1, CustomDescription); //Se key è 0 quindi setta per la Sonda A aggiorna automaticamente la B
                        }
                        if (Key == 1) {
                            device.SetCustomDescription(0, CustomDescription); //Se key è 1 quindi setta per la Sonda B aggiorna automaticamente la A
                        }
                    }


                    // Devices for which DeviceIsByMe is true are handed to WCSDeviceManager with
                    // the new Description; SaveChanges, the state-box table updates and the header
                    // refresh below are skipped for them.
                    if (WCSDeviceManager.DeviceIsByMe(device.IDMelvetoDevice)) {
                        device.Description = CustomDescription;
                        WCSDeviceManager.EditByMeDeviceDescription(device, CustomDescription);
                    }
                    else
                    if (device.SaveChanges(Globals.CurrentUserLogged.Username))
                    {
                        // With Key 0 only a thermostat model gets a state-box update: rows whose
                        // AB_THERMOSTAT is not 'B'.
                        if (Key == 0) {
                            if (device.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice) {
                                Globals.BigQuery.ExecuteNonQueryRequest(
                                    $@"
                                    UPDATE WCS_THERMOSTAT_STATEBOX 
                                    SET HEADER_TEXT = '{
                                            Conversion.StrToSQL(CustomDescription)
                                        }' 
                                    WHERE ID_DEVICE = {device.ID} AND AB_THERMOSTAT <> 'B';", 30);
                            }
                        }
                        else {
                            // For AB thermostats Key 2 updates the 'B' rows and any other non-zero
                            // Key updates the rows that are not 'B'.
                            if (WCSDeviceManager.DeviceIsABThermostat(device.IDMelvetoDevice, false))
                            {
                                if (Key == 2) {
                                    Globals.BigQuery.ExecuteNonQueryRequest(
                                        $@"
                                        UPDATE WCS_THERMOSTAT_STATEBOX 
                                        SET HEADER_TEXT = '{
                                                Conversion.StrToSQL(CustomDescription)
                                            }' 
                                        WHERE ID_DEVICE = {device.ID} AND AB_THERMOSTAT = 'B';", 30);
                                }
                                else {
                                    Globals.BigQuery.ExecuteNonQueryRequest(
                                        $@"
                                        UPDATE WCS_THERMOSTAT_STATEBOX 
                                        SET HEADER_TEXT = '{
                                                Conversion.StrToSQL(CustomDescription)
                                            }' 
                                        WHERE ID_DEVICE = {device.ID} AND AB_THERMOSTAT <> 'B';", 30);
                                }
                            }
                            else if (WCSDeviceManager.DeviceIsDimmer(device.IDMelvetoDevice, false))
                            {
                                // Dimmer channels are zero-based here: Key 1 updates CHANNEL 0,
                                // Key 3 updates CHANNEL 2.
                                Globals.BigQuery.ExecuteNonQueryRequest(
                                    $@"
                                    UPDATE WCS_DALIGATEWAY_STATEBOX 
                                    SET HEADER_TEXT = '{
                                            Conversion.StrToSQL(CustomDescription)
                                        }' 
                                    WHERE ID_DEVICE = {device.ID} AND CHANNEL = {Key - 1};", 30);
                            }
                            else if (WCSDeviceManager.DeviceIsBSA(device.IDMelvetoDevice, false))
                            {
                                // Blind/shutter outputs use the same Key - 1 rule: Key 2 updates
                                // OUTPUT 1.
                                Globals.BigQuery.ExecuteNonQueryRequest(
                                    $@"
                                    UPDATE WCS_BLINDSHUTTERACTUATOR_STATEBOX 
                                    SET HEADER_TEXT = '{
                                            Conversion.StrToSQL(CustomDescription)
                                        }' 
                                    WHERE ID_DEVICE = {device.ID} AND OUTPUT = {Key - 1};", 30);
                            }
                        }
                        // Runs after every successful save, including Key 0 on a non-thermostat
                        // where no table was updated.
                        WCSStateBoxManager.UpdateAllStateBoxesHeaderTextByFunction();
                    }
                    else {
                        // A failed save leaves the state boxes untouched; the device object
                        // already carries the new description values set above.
                        MessageBox.Show(ml.ml_string(1242, "Sono state apportate delle modifiche a questo dispositivo...."));
                    }
                }
            }
            catch (Exception Ex) {
                // An exception is logged and swallowed, so the caller cannot tell a failed review
                // from a successful one.
                Globals.BigLogger?.LogException(Ex, _className,
                    System.Reflection.MethodBase.GetCurrentMethod().Name, null);
            }
        }

        #endregion Public Methods
    }
}
