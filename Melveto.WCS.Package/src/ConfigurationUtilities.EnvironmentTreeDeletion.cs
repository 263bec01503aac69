using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraEditors;
using System.Data.SqlClient;
using System.Data;

namespace Melveto.WCS.Package
{
    public static partial class ConfigurationUtilities
    {
        public static void DeleteNodeTreeEnvironments(TreeList TreeAmbienti, ref BIG.Static.Models.BIG.BIGHashTable HashTabEnvInArea, ref BIG.Static.Models.BIG.BIGHashTable HashNodeArea, TreeList TreeAree
                                        , ref BIG.Static.Models.BIG.BIGHashTable HashTabMFMInAree, ref BIG.Static.Models.BIG.BIGHashTable HashEnvNodeByIDDevice, ref System.Collections.Hashtable DeviceNodeByIDDevice, ref BIG.Static.Models.BIG.BIGHashTable HashEnvNodeByIDAddress)
        {
            string messaggio = string.Empty;
            string title = string.Empty;
            List<BIG.Database.Classes.BIGAddressDB> ListAddress;
            List<BIG.Database.Classes.BIGDeviceDB> ListDevice;
            List<BIG.Database.Classes.BIGDeviceDB> ListDeviceSicur;
            int i;
            SqlConnection sqlConnection = new SqlConnection();
            try
            {
                sqlConnection.ConnectionString = Globals.BigQuery.ConnectionString;
                SqlCommand sqlCommand = new SqlCommand();
                sqlCommand.Connection = sqlConnection;
                sqlCommand.CommandType = System.Data.CommandType.Text;
                sqlConnection.Open();
                if (TreeAmbienti.Selection.Count == 1)
                {
                    if (TreeAmbienti.Selection[0].Tag != null)
                    {
                        if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                        {
                            if (TreeAmbienti.Selection[0].ParentNode != null && TreeAmbienti.Selection[0].ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                            {
                                Globals.BigQuery.RemoveRoomFromSuite((BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].ParentNode.Tag, (BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].Tag, Globals.CurrentUserLogged.Username);
                                RefreshAreasTreeAfterRoomToSuite((BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].ParentNode.Tag, ref HashTabEnvInArea, ref HashNodeArea, TreeAree);
                                TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);
                            }
                            else
                            {
                                messaggio = MultiLang.ml.ml_string(680, "Sei veramente sicuro di voler eliminare l'ambiente selezionato?");
                                title = MultiLang.ml.ml_string(681, "Eliminazione Ambiente");
                                if (MessageBox.Show(messaggio, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    string message = MultiLang.ml.ml_string(682, "Continuando l'operazione verranno eliminati tutti i dati inerenti a: \r\n-Prenotazioni dei clienti\r\n-Accessi delle Card\r\n-Aree\r\n-Dispositivi\r\n-Indirizzi correlati a questo ambiente\r\n-Relazione con Master di Zone\r\n\r\nContinuare l'operazione?");
                                    title = MultiLang.ml.ml_string(681, "Eliminazione Ambiente");
                                    if (MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                    {
                                        BIG.Database.Classes.BIGEnvironmentDB DeleteEnv = new BIG.Database.Classes.BIGEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                                        DeleteEnv = (BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].Tag;

                                        TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);
                                        DeleteAllEnvInAreas(DeleteEnv, TreeAree, ref HashTabEnvInArea);


                                        Globals.BigQuery.AccessControl_RemoveAccessToEnvironment(ref Globals.BIGSrv3, Globals.CurrentUserLogged.Username, Globals.LocalPcName, DeleteEnv.ID);

                                        DeleteEnv.Delete(Globals.CurrentUserLogged.Username);
                                    }
                                }
                            }
                        }
                        else if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGDeviceDB) && TreeAmbienti.Selection[0].ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                        {
                            messaggio = MultiLang.ml.ml_string(683, "Sei veramente sicuro di voler eliminare il dispositivo selezionato?");
                            title = MultiLang.ml.ml_string(684, "Eliminazione Dispositivo");
                            if (MessageBox.Show(messaggio, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                string message = MultiLang.ml.ml_string(685, "Continuando l'operazione verranno eliminati tutti i dati inerenti alla relazione di questo dispositivo con l'ambiente a cui è associato\r\n\r\nContinuare l'operazione?");
                                title = MultiLang.ml.ml_string(684, "Eliminazione Dispositivo");
                                if (MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    int CurrentIDEnvironment, currentIDDevice;
                                    BIG.Database.Classes.BIGDeviceDB TmpDeviceDel;
                                    BIG.Database.Classes.BIGEnvironmentDeviceDB TmpEnvDev;
                                    CurrentIDEnvironment = ((BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].ParentNode.Tag).ID;
                                    TmpDeviceDel = (BIG.Database.Classes.BIGDeviceDB)TreeAmbienti.Selection[0].Tag;
                                    currentIDDevice = TmpDeviceDel.ID;

                                    //cancello dalla relazione ambiente indirizzi perchè se un dispositivo viene eliminato vengono eliminate in automatico tutte le relazioni con gli ambienti
                                    if (Globals.BigQuery.GetAddressByIDEnvironmentAndIDDevice(CurrentIDEnvironment, currentIDDevice, out ListAddress))
                                    {
                                        for (i = 0; i < TreeAmbienti.Selection[0].ParentNode.Nodes.Count; i++)
                                        {
                                            if (TreeAmbienti.Selection[0].ParentNode.Nodes[i].GetValue(ConstantsTranslatable.ColonnaTreeAmbienti).ToString() == ConstantsTranslatable.GruppoIndirizziInAmbienti)
                                            {
                                                List<int> ListIDAddress = new List<int>();
                                                for (int j = 0; j < TreeAmbienti.Selection[0].ParentNode.Nodes[i].Nodes.Count; j++)
                                                {
                                                    int id = ListAddress.FindIndex(delegate (BIG.Database.Classes.BIGAddressDB address)
                                                    {
                                                        return address.ID == ((BIG.Database.Classes.BIGAddressDB)TreeAmbienti.Selection[0].ParentNode.Nodes[i].Nodes[j].Tag).ID;
                                                    });
                                                    if (id > -1) //se c'è allora mi memorizzo il suo ID con Address per riaggiornare la HashTable
                                                        ListIDAddress.Add(ListAddress[id].ID);
                                                }
                                                //Riaggiorno la HashTable
                                                for (int j = ListIDAddress.Count - 1; j >= 0; j--)
                                                {
                                                    if (HashEnvNodeByIDAddress[ListIDAddress[j]] != null)
                                                    {
                                                        List<int> ListDaCancellare = new List<int>();
                                                        ArrayList ListEnv = (ArrayList)HashEnvNodeByIDAddress[ListIDAddress[j]];
                                                        for (int f = 0; f < ListEnv.Count; f++)
                                                        {
                                                            TreeListNode TmpNode = (TreeListNode)ListEnv[f];
                                                            if ((TmpNode.ParentNode != null && TmpNode.ParentNode.Tag != null && TmpNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && ((BIG.Database.Classes.BIGEnvironmentDB)TmpNode.ParentNode.Tag).ID == CurrentIDEnvironment) ||
                                                                (TmpNode.ParentNode.ParentNode != null && TmpNode.ParentNode.ParentNode.Tag != null && TmpNode.ParentNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && ((BIG.Database.Classes.BIGEnvironmentDB)TmpNode.ParentNode.ParentNode.Tag).ID == CurrentIDEnvironment))
                                                            {
                                                                TreeListNode ParentBydelete = TmpNode.ParentNode;
                                                                TreeAmbienti.DeleteNode(TmpNode);
                                                                UpdateStateAddressesGroup(ParentBydelete);//Devo andare a dire anche che quello non è più sotto sicurezza etc.... aggiorno l' icona
                                                                ListDaCancellare.Add(f);
                                                            }
                                                        }

                                                        for (int f = ListDaCancellare.Count - 1; f > -1; f--)
                                                        {
                                                            ListEnv.RemoveAt(ListDaCancellare[f]);
                                                        }
                                                        HashEnvNodeByIDAddress[ListIDAddress[j]] = ListEnv;
                                                    }
                                                }

                                                break;
                                            }
                                        }
                                    }


                                    TmpEnvDev = null;
                                    Globals.BigQuery.GetEnvironmentDeviceByEnvironmentIDAndDeviceID(CurrentIDEnvironment, currentIDDevice, out TmpEnvDev);
                                    if (TmpEnvDev != null)
                                        TmpEnvDev.Delete(Globals.CurrentUserLogged.Username);

                                    //Cancello da tutte le path in cui è presente
                                    //Cancello da Dispo - Ambi
                                    if (HashEnvNodeByIDDevice[TmpDeviceDel.ID] != null)
                                    {
                                        List<int> ListDaCanc = new List<int>();
                                        ArrayList ListEnvDispo = (ArrayList)HashEnvNodeByIDDevice[TmpDeviceDel.ID];
                                        for (int f = 0; f < ListEnvDispo.Count; f++)
                                        {
                                            TreeListNode TmpNode = (TreeListNode)ListEnvDispo[f];
                                            if ((TmpNode.ParentNode != null && TmpNode.ParentNode.Tag != null && TmpNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && ((BIG.Database.Classes.BIGEnvironmentDB)TmpNode.ParentNode.Tag).ID == CurrentIDEnvironment))
                                            {
                                                TreeAmbienti.DeleteNode(TmpNode);
                                                ListDaCanc.Add(f);
                                            }
                                        }

                                        for (int f = ListDaCanc.Count - 1; f > -1; f--)
                                        {
                                            ListEnvDispo.RemoveAt(ListDaCanc[f]);
                                        }
                                        HashEnvNodeByIDDevice[TmpDeviceDel.ID] = ListEnvDispo;
                                    }
                                }
                            }
                        }
                        else if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGAddressDB) && TreeAmbienti.Selection[0].ParentNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB))
                        {
                            messaggio = MultiLang.ml.ml_string(1235, "Sei veramente sicuro di voler eliminare l'indirizzo selezionato?");
                            title = MultiLang.ml.ml_string(1236, "Eliminazione Indirizzo");
                            if (MessageBox.Show(messaggio, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                            {
                                string message = MultiLang.ml.ml_string(1237, "Continuando l'operazione verranno eliminati tutti i dati inerenti alla relazione di questo indirizzo con l'ambiente a cui è associato.\r\n\r\nContinuare l'operazione?");
                                title = MultiLang.ml.ml_string(1236, "Eliminazione Indirizzo");
                                if (MessageBox.Show(message, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    //Cancello direttamente sul database tutte le righe interessate
                                    int CurrentIDEnvironment = ((BIG.Database.Classes.BIGEnvironmentDB)TreeAmbienti.Selection[0].ParentNode.ParentNode.Tag).ID;
                                    int currentIDAddress = ((BIG.Database.Classes.BIGAddressDB)TreeAmbienti.Selection[0].Tag).ID;
                                    string addressCommand = (((BIG.Database.Classes.BIGAddressDB)TreeAmbienti.Selection[0].Tag).Address ?? string.Empty).Replace("'", "''");
                                    string instanceGuid = (((BIG.Database.Classes.BIGAddressDB)TreeAmbienti.Selection[0].Tag).InstanceGUID ?? string.Empty).Replace("'", "''");
                                    List<string> NonQueryString = new List<string>();
                                    //Delete from Environment_Addresses
                                    NonQueryString.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + currentIDAddress + " AND ID_ENVIRONMENT=" + CurrentIDEnvironment);
                                    NonQueryString.Add("DELETE ENVIRONMENT_ADDRESSES WHERE ID_ADDRESS=" + currentIDAddress + " AND ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + CurrentIDEnvironment + ")");

                                    //Delete associazioni dalla tabella statebox
                                    NonQueryString.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND='" + addressCommand + "' AND INSTANCEGUID='" + instanceGuid + "' AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT=" + CurrentIDEnvironment.ToString() + ")");
                                    NonQueryString.Add("DELETE WCS_STATEBOX WHERE ADDRESS_COMMAND='" + addressCommand + "' AND INSTANCEGUID='" + instanceGuid + "' AND ID_CUSTOM_INTERFACE IN (SELECT ID FROM CUSTOM_INTERFACE WHERE ID_ENVIRONMENT IN (SELECT SUITE_ID FROM ENVIRONMENT_SUITE WHERE ROOM_ID=" + CurrentIDEnvironment.ToString() + "))");

                                    Globals.BigQuery.ExecuteNonQueryRequest(NonQueryString, 30);
                                    //Cancello da tutte le path in cui è presente
                                    //Cancello da Amb - Indir
                                    if (HashEnvNodeByIDAddress[currentIDAddress] != null)
                                    {
                                        List<int> ListDaCanc = new List<int>();
                                        ArrayList ListAmbAdd = (ArrayList)HashEnvNodeByIDAddress[currentIDAddress];
                                        for (int f = 0; f < ListAmbAdd.Count; f++)
                                        {
                                            TreeListNode TmpNode = (TreeListNode)ListAmbAdd[f];
                                            if ((TmpNode.ParentNode != null && TmpNode.ParentNode.Tag != null && TmpNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && ((BIG.Database.Classes.BIGEnvironmentDB)TmpNode.ParentNode.Tag).ID == CurrentIDEnvironment) ||
                                                (TmpNode.ParentNode.ParentNode != null && TmpNode.ParentNode.ParentNode.Tag != null && TmpNode.ParentNode.ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGEnvironmentDB) && ((BIG.Database.Classes.BIGEnvironmentDB)TmpNode.ParentNode.ParentNode.Tag).ID == CurrentIDEnvironment))
                                            {
                                                TreeListNode ParentBydelete = TmpNode.ParentNode;

                                                TreeAmbienti.DeleteNode(TmpNode);
                                                UpdateStateAddressesGroup(ParentBydelete);//Devo andare a dire anche che quello non è più sotto sicurezza etc.... aggiorno l' icona
                                                ListDaCanc.Add(f);
                                            }
                                        }

                                        for (int f = ListDaCanc.Count - 1; f > -1; f--)
                                        {
                                            ListAmbAdd.RemoveAt(ListDaCanc[f]);
                                        }

                                        HashEnvNodeByIDAddress[currentIDAddress] = ListAmbAdd;
                                    }
                                }
                            }

                        }
                        else if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGAddressDB) && TreeAmbienti.Selection[0].ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGMasterFunctionDB))
                        {
                            //Elimino l' indirizzo da gestione Master
                            BIG.Database.Classes.BIGMasterFunctionDB mfmDB = (BIG.Database.Classes.BIGMasterFunctionDB)TreeAmbienti.Selection[0].ParentNode.Tag;
                            BIG.Database.Classes.BIGAddressDB addDB = (BIG.Database.Classes.BIGAddressDB)TreeAmbienti.Selection[0].Tag;
                            Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + mfmDB.ID + " AND ID_ADDRESS=" + addDB.ID);

                            RemoveObjectMasterFunctionManualRelated(TreeAree, mfmDB, addDB, ref HashTabMFMInAree);

                            if (TreeAmbienti.Selection[0].ParentNode.Nodes.Count == 1)
                            {
                                TreeListNode mfmNode = TreeAmbienti.Selection[0].ParentNode;
                                TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);

                                messaggio = MultiLang.ml.ml_string(675, "E' stato eliminato l'ultimo oggetto del Master di Funzioni ") + mfmDB.Name + MultiLang.ml.ml_string(676, "\r\nEliminare l'intero Master di Funzioni?");
                                title = MultiLang.ml.ml_string(677, "Eliminazione Master di Funzioni");
                                if (MessageBox.Show(messaggio, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    DeleteAllMFMInAreas(mfmDB, TreeAree, ref HashTabMFMInAree);
                                    TreeAmbienti.DeleteNode(mfmNode);
                                    mfmDB.Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                            else
                            {
                                TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);
                            }
                        }
                        else if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGDeviceDB) && TreeAmbienti.Selection[0].ParentNode.Tag.GetType() == typeof(BIG.Database.Classes.BIGMasterFunctionDB))
                        {
                            //Elimino l' indirizzo da gestione Master
                            BIG.Database.Classes.BIGMasterFunctionDB mfmDB = (BIG.Database.Classes.BIGMasterFunctionDB)TreeAmbienti.Selection[0].ParentNode.Tag;
                            BIG.Database.Classes.BIGDeviceDB deviceDB = (BIG.Database.Classes.BIGDeviceDB)TreeAmbienti.Selection[0].Tag;
                            Globals.BigQuery.DeleteRequest("MASTERFUNCTION_OBJECTS", "ID_MASTERFUNCTION=" + mfmDB.ID + " AND ID_DEVICE=" + deviceDB.ID);

                            if (deviceDB.IDMasterFunctionDefault == mfmDB.ID)
                            {
                                deviceDB.IDMasterFunctionDefault = 0;
                                deviceDB.SaveChanges(Globals.CurrentUserLogged.Username);
                                // COMPORTAMENTI SU ALBERO DEI DEVICE E AMBIENTI
                                UpdateDeviceinDeviceTree(deviceDB, ref DeviceNodeByIDDevice);
                                UpdateAllDeviceinMasterFunction(deviceDB, ref HashEnvNodeByIDDevice);
                            }

                            RemoveObjectMasterFunctionManualRelated(TreeAree, mfmDB, deviceDB, ref HashTabMFMInAree);

                            if (TreeAmbienti.Selection[0].ParentNode.Nodes.Count == 1)
                            {
                                TreeListNode mfmNode = TreeAmbienti.Selection[0].ParentNode;
                                TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);

                                messaggio = MultiLang.ml.ml_string(675, "E' stato eliminato l'ultimo oggetto del Master di Funzioni ") + mfmDB.Name + MultiLang.ml.ml_string(676, "\r\nEliminare l'intero Master di Funzioni?");
                                title = MultiLang.ml.ml_string(677, "Eliminazione Master di Funzioni");
                                if (MessageBox.Show(messaggio, title, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    if (Globals.BigQuery.GetDevicesByWhereClause("ID_MASTERFUNCTIONDEFAULT=" + mfmDB.ID, out ListDevice))
                                    {
                                        for (int f = 0; f < ListDevice.Count; f++)
                                        {
                                            ListDevice[f].IDMasterFunctionDefault = 0;
                                            ListDevice[f].SaveChanges(Globals.CurrentUserLogged.Username);
                                            // COMPORTAMENTI SU ALBERO DEI DEVICE E AMBIENTI
                                            UpdateDeviceinDeviceTree(ListDevice[f], ref DeviceNodeByIDDevice);
                                            UpdateAllDeviceinMasterFunction(ListDevice[f], ref HashEnvNodeByIDDevice);
                                        }
                                    }
                                    DeleteAllMFMInAreas(mfmDB, TreeAree, ref HashTabMFMInAree);
                                    TreeAmbienti.DeleteNode(mfmNode);
                                    mfmDB.Delete(Globals.CurrentUserLogged.Username);
                                }
                            }
                            else
                            {
                                TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);
                            }
                        }
                        else if (TreeAmbienti.Selection[0].Tag.GetType() == typeof(BIG.Database.Classes.BIGMasterFunctionDB))
                        {
                            BIG.Database.Classes.BIGMasterFunctionDB mfmDB = (BIG.Database.Classes.BIGMasterFunctionDB)TreeAmbienti.Selection[0].Tag;
                            TreeAmbienti.DeleteNode(TreeAmbienti.Selection[0]);

                            if (Globals.BigQuery.GetDevicesByWhereClause("ID_MASTERFUNCTIONDEFAULT=" + mfmDB.ID, out ListDeviceSicur))
                            {
                                for (int f = 0; f < ListDeviceSicur.Count; f++)
                                {
                                    ListDeviceSicur[f].IDMasterFunctionDefault = 0;
                                    ListDeviceSicur[f].SaveChanges(Globals.CurrentUserLogged.Username);
                                    // COMPORTAMENTI SU ALBERO DEI DEVICE E AMBIENTI
                                    UpdateDeviceinDeviceTree(ListDeviceSicur[f], ref DeviceNodeByIDDevice);
                                    UpdateAllDeviceinMasterFunction(ListDeviceSicur[f], ref HashEnvNodeByIDDevice);
                                }
                            }

                            DeleteAllMFMInAreas(mfmDB, TreeAree, ref HashTabMFMInAree);
                            mfmDB.Delete(Globals.CurrentUserLogged.Username);
                        }
                    }
                    else
                    {
                        MessageBox.Show(MultiLang.ml.ml_string(1238, "Impossibile eliminare questo gruppo!!!"));
                    }
                }
                sqlConnection.Close();
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.Message +"\r\nStack trace: " + ex.StackTrace);
#endif
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);
            }
            finally
            {
                if (sqlConnection != null && sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
        }

        public static void UpdateStateAddressesGroup(TreeListNode ParentNode)
        {
            try
            {
                Int32 TmpStateNode = 6; //NonProtetto
                for (int f = 0; f < ParentNode.Nodes.Count; f++)
                {
                    if (ParentNode.Nodes[f].StateImageIndex != 6)
                    {
                        if (ParentNode.Nodes[f].StateImageIndex == 12) //Protetto
                        {
                            TmpStateNode = 12;
                        }
                        else if (ParentNode.Nodes[f].StateImageIndex == 0) //Aperto
                        {
                            TmpStateNode = 0;
                            break;
                        }
                    }

                }
                ParentNode.StateImageIndex = TmpStateNode;
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.Message + "\r\nStack trace: " + ex.StackTrace);
#endif
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);

            }

        }


        static private void DeleteAllEnvInAreas(BIG.Database.Classes.BIGEnvironmentDB DeleteEnv, TreeList TreeAree, ref BIG.Static.Models.BIG.BIGHashTable HashTab)
        {
            try
            {
                if (HashTab[DeleteEnv.ID] != null)
                {
                    ArrayList ListEnv = (ArrayList)HashTab[DeleteEnv.ID];
                    for (int i = 0; i < ListEnv.Count; i++)
                    {
                        TreeListNode TmpNode = (TreeListNode)ListEnv[i];
                        if (TmpNode != null)
                            TreeAree.DeleteNode(TmpNode);
                    }
                    HashTab.Remove(DeleteEnv.ID);
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.Message + "\r\nStack trace: " + ex.StackTrace);
#endif
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);
            }


        }
        static private void DeleteAllMFMInAreas(BIG.Database.Classes.BIGMasterFunctionDB DeleteMFM, TreeList TreeAree, ref BIG.Static.Models.BIG.BIGHashTable HashTab)
        {
            try
            {
                if (HashTab[DeleteMFM.ID] != null)
                {
                    ArrayList ListEnv = (ArrayList)HashTab[DeleteMFM.ID];
                    for (int i = 0; i < ListEnv.Count; i++)
                    {
                        TreeListNode TmpNode = (TreeListNode)ListEnv[i];
                        TreeAree.DeleteNode(TmpNode);
                    }
                    HashTab.Remove(DeleteMFM.ID);
                }
            }
            catch (Exception ex)
            {
#if DEBUG
                MessageBox.Show(ex.Message + "\r\nStack trace: " + ex.StackTrace);
#endif
                Globals.BigLogger?.LogException(ex, _className, MethodBase.GetCurrentMethod().Name, null);
            }



        }

    }
}
