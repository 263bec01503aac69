/*
 * Event handlers on the main form for choosing a customer by surname, rewriting a card, deleting
 * marked archived rows, and backing up or restoring the database. A surname confirmed in the
 * lookup creates a new customer record in CustomerLoaded, clears the detail fields and saves it;
 * the card and surname handlers then work on that shared object. Backup and restore both stop the
 * form's timers, set _ignoreInsertingCard and Globals.CanElapsTimer, and start them again when
 * done. Restore also detaches the card programmer gateway and waits on a registry value for the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Drawing.Drawing2D;


using BIG.Database.Classes;
using BIG.Static;
using BIG.Gateways.Classes;



namespace Melveto.WCS.Package {
	public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm {
		/// <summary>
		/// Acts only on the lookup's button at index 1 while the lookup is visible; other buttons
		/// and a hidden lookup do nothing here.
		/// </summary>
		private void lueSurname_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
			if ((lueSurname.Visible) && (e.Button.Index == 1)) {
				// With no surname typed, the user is warned and focus returns to the lookup, so no
				// customer is created.
				if (lueSurname.Text == "") {
					System.Windows.Forms.MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
					lueSurname.Focus();
					lueSurname.ClosePopup();
				}
				else {
					// The typed surname is copied to the text box before the lookup closes, so it
					// is kept even though the lookup's text changes once EditValue is set below.
					txtSurname.Text = lueSurname.Text;
					lueSurname.ClosePopup();
					CustomerLoaded = null;
					// A fresh record replaces whatever customer was loaded, so every later step in
					// this branch works on a new, unsaved customer.
					CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
					ShowSurnameButtons(false);
					// 2023/02/20
                    // Azzero quanto letto/presente di eventuale cliente precedente
					txtTitle.Text = string.Empty;
					// Fields of the previous customer are cleared so they are not saved into the
					// new record by SaveCustomerStaffDetails below.
					txtName.Text = string.Empty;
					txtAddress.Text = string.Empty;
					txtCompanyFunction.Text = string.Empty;
					txtCity.Text = string.Empty;
					txtCap.Text = string.Empty;
					txtProvince.Text = string.Empty;
					// Each contact and document field's button handler runs with null event args
					// before that field is cleared, so those handlers must accept a null argument.
					btnTelephone_ItemClick(sender, null);
					txtTelephone.Text = string.Empty;
					btnMobilePhone_ItemClick(sender, null);
					txtMobilePhone.Text = string.Empty;
					btnFax_ItemClick(sender, null);
					txtFax.Text = string.Empty;
					btnEmail_ItemClick(sender, null);
					txtEmail.Text = string.Empty;
					btnIdentityCard_ItemClick(sender, null);
					txtNDocument.Text = string.Empty;
					btnFiscal_ItemClick(sender, null);
					txtVatFiscal.Text = string.Empty;
					txtNationality.Text = string.Empty;
					txtNotes.Text = string.Empty;


					// 2023/07/10 - Reinizializzo a null eventuale foto precedente caricata
					pctPhoto.Image = null;
					

					// Carico stanze prenotate per cliente, settaggi griglia, carico prenotazione in base a caso
					LoadSettingsgrdRoomBooked();
					// The room bookings and the card (-1) are loaded for the new customer after
					// the grid settings, since the booking load relies on those settings.
					LoadCustomerRoomBooked();
					LoadCustomerCard(-1);

					// Image.FromFile throws if the icon is missing from the startup folder's Icons
					// directory, which would leave the customer unsaved.
					grpCustomerStaff.CaptionImage = Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Client_In.png")); // 20220111
					grpCustomerStaff.Text = MultiLang.ml.ml_string(323, "Cliente");
					// The customer is saved before being added to Customers, and its ID is read
					// only after this call, so the lookup's EditValue gets the value present after
					// saving.
					SaveCustomerStaffDetails();
					Customers.Add(CustomerLoaded);
					// The list is sorted after each add, so its order stays consistent with any
					// lookup bound to it.
					Customers.Sort();

					// Setting EditValue selects the new customer in the lookup; the surname is
					// then written back from the record so the text box matches what was saved.
					lueSurname.EditValue = CustomerLoaded.ID;
					txtSurname.Text = CustomerLoaded.Surname;
				}
			}
		}
		
		// 06.08.2025 Sposto il salvataggio dei dati del cliente nella txtSurname                                                 
        private void txtSurname_Leave(object sender, EventArgs e)
        {
			// 2023/07/11 - Nel caso di rimozione del cliente o del personale non provo a salvare
			//              (perfermo restando l'unica azione ammessa del NULL LEAVE se il cognome esiste)
			if (!removingCustomerStaff)
            {
				// 12/09/2025    Show CISA bitmask modified label               
				if (CustomerLoaded.Surname != txtSurname.Text)
					ShowCISARewriteCardLabel();


				// 06.08.2025 Modificato per refreshare la lista alla perdita del fuoco del cognome                    
				// Spostato il salvataggio dei dati del cliente sulla txtSurname                                    
				if (txtSurname.Visible && txtSurname.Text != "")
					SaveCustomerStaffDetails();
				else
				{
					// Shown both when the surname is empty and when the text box is hidden, since
					// either case fails the save condition; focus is sent back so the user must
					// enter a surname.
					MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
					txtSurname.Focus();
				}
			}
		}
		
		private void PlannerControl_PopupMenuShowing(object sender, DevExpress.XtraScheduler.PopupMenuShowingEventArgs e) {
			// Clearing the menu leaves the scheduler with no popup menu to show on right click.
			e.Menu = null;
		}
		
		private void lueSurname_KeyPress(object sender, KeyPressEventArgs e) {
			// While another function is running, key presses in the surname lookup are swallowed
			// so the user cannot change the selection meanwhile.
			if (_anotherFunctionRun) {
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// Rewrites the loaded card only for a customer that is not archived and a card with a
		/// positive ID; with no card or an ID of zero or less, nothing happens.
		/// </summary>
		private void btnRewriteCard_Click(object sender, EventArgs e) {
			try {
				if (CustomerLoaded.State != BIG.Static.Enum.CustomerStaffState.Archived) {
					if (CardLoaded != null) {
						if (CardLoaded.ID > 0) {
							// The card is read again from the database by ID, replacing
							// CardLoaded, so the checks below see changes made by other users
							// since it was loaded.
							Globals.BigQuery.GetCardByIDCard(CardLoaded.ID, out CardLoaded);
							if (CardLoaded.IsValid) {
								// A card already in the Present state has been written elsewhere,
								// so the surname list is reloaded for the holder's type instead of
								// writing it again.
								if (CardLoaded.State == BIG.Static.Enum.CardState.Present) {
									MessageBox.Show(MultiLang.ml.ml_string(859, "La tessera è già stata scritta da un altro utente.....verrà effettuato un aggiornamento..."));
									if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
										LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
									else
										LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
								}
								else {
									// The form stays disabled and the waiting form open after
									// WriteCard is called; only the catch below restores them in
									// this method.
									Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(811, "Scrittura Tessera"), MultiLang.ml.ml_string(812, "Scrittura Tessera in corso..."));
									Application.DoEvents();
									Enabled = false;
									WriteCard(ref CardLoaded, CustomerLoaded, CardWriteFrom.btnRewriteCard);
								}
							}
							else {
								// An invalid card after the reread means it was removed, so the
								// list is reloaded for customers or staff according to the
								// holder's type.
								MessageBox.Show(MultiLang.ml.ml_string(1135, "La card è stata eliminata da un altro utente!!!....Verrà effettuato un aggiornamento del dettaglio..."));
								if (CustomerLoaded.IDType == (int)BIG.Static.Enum.CustomerStaffTypeID.Customer)
									LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Customer, false);
								else
									LoadlstSurname(BIG.Static.Enum.CustomerStaffTypeID.Staff, false);
							}
						}
					}
				}
				else
					MessageBox.Show(MultiLang.ml.ml_string(814, "Prima di eseguire operazioni sulle tessere è necessario sbloccare il suo possessore!!!"));
			}
			catch (Exception Ex) {
				// On any error the exception is logged when a logger exists, and the form is
				// re-enabled and the waiting form closed.
				if (Globals.BigLogger != null)
					Globals.BigLogger.LogException(Ex, null);
				Enabled = true;
				CloseFormWaiting();
			}
		}
		
		private void btnDeleteSelectedArchivedRows_Click(object sender, EventArgs e) {
			// The button's Tag decides the mode: alarm log rows when it is Alarm, otherwise
			// customers or staff chosen by the caption of btnNewCustomerWriteCard.
			if ((ArchivedRowsToRemove)btnDeleteSelectedArchivedRows.Tag == ArchivedRowsToRemove.Alarm) {
				try {
					List<int> rowRemove = new List<int>();

					Globals.frmMessageWaiting.DisplayFormShow("", ConstantsTranslatable.MessagePleaseWait);
					Application.DoEvents();
					Enabled = false;
					// Indices of rows marked ToDelete are collected in ascending order while their
					// log records are deleted.
					for (int i = 0; i < _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count; i++) {
						if (Convert.ToBoolean(_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows[i]["ToDelete"])) {
							string logId = _mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows[i]["Guid"].ToString();
							// Only an ID that parses as a long or a Guid is put into the DELETE
							// statement; a row with any other ID is still removed from the table
							// without a database delete.
							if (long.TryParse(logId, out _) || Guid.TryParse(logId, out _))
								Globals.BigQuery.ExecuteNonQueryRequest("DELETE FROM BIGLOGICS_LOG WHERE ID=" + logId, 30);
							rowRemove.Add(i);
						}
						Application.DoEvents();
					}
					
					grdNotActiveAlarmMessageGridView.BeginUpdate();
					// Rows are removed from the highest index down so earlier removals do not
					// shift later ones: with rows 1 and 3 marked, removing 3 then 1 hits both,
					// while removing 1 first would move the old row 3 to index 2.
					for (int i = rowRemove.Count - 1; i > -1; i--) {
						_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.RemoveAt(rowRemove[i]);
						Application.DoEvents();
					}
					grdNotActiveAlarmMessageGridView.EndUpdate();
					grdNotActiveAlarmMessageGridView.RefreshData();
					// Both buttons are hidden once no alarm rows remain.
					btnDeleteSelectedArchivedRows.Visible = (_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count > 0);
					btnNewCustomerWriteCard.Visible = (_mDataSet.Tables[Globals.NameDataSetNotActiveAlarmMessageList].Rows.Count > 0);
					
					btnDeleteSelectedArchivedRows.Enabled = false;
					// The select-all flag is cleared and the delete column header redrawn so the
					// header no longer shows everything selected.
					if (_selectedAllNotActiveAlarms) {
						_selectedAllNotActiveAlarms = false;
						grdNotActiveAlarmMessageGridView.InvalidateColumnHeader(grdNotActiveAlarmMessageGridView.Columns["grdNotActiveAlarmMesseageList_Col_Delete"]);
					}
				}
				catch (Exception ex) {
					if (Globals.BigLogger != null) {
						Globals.BigLogger.LogException(ex, null);
					}
				}
				finally {                    
					// The form is re-enabled and the waiting form closed whether or not a delete
					// failed.
					Enabled = true;
					CloseFormWaiting();
				}
			}
			else {                
				// Receives each customer read by ID in the customer branch.
				BIGCustomerStaffDB cs = default(BIGCustomerStaffDB);

				try {
					List<int> rowRemove = new List<int>();

					Globals.frmMessageWaiting.DisplayFormShow("", ConstantsTranslatable.MessagePleaseWait);
					Application.DoEvents();
					Enabled = false;
					// The caption is compared with the translated texts of the same string ids, so
					// the branch follows the current language; a caption matching none of them
					// deletes nothing.
					if ((btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(344, "Nuovo Cliente")) ||  // 2024/07/16   Salto Guest
						(btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(379, "Nuovo Utente")))
					{
						for (int i = 0; i < listNotActiveCustomer.Count; i++) {
							if (listNotActiveCustomer[i].ToDelete) {
								// A marked customer is deleted and its index queued only when it
								// can be read by ID; if the read fails the row stays in the list.
								if (Globals.BigQuery.GetCustomerStaffByID(listNotActiveCustomer[i].IDCustomer, out cs, false)) {
									cs.Delete(Globals.CurrentUserLogged.Username);
									rowRemove.Add(i);
									Application.DoEvents();
								}
							}
						}

						grdCustomerNotActiveGridView.BeginUpdate();
						// Reverse order keeps the queued indices valid, as in the alarm branch.
						for (int i = rowRemove.Count - 1; i > -1; i--) {
							listNotActiveCustomer.RemoveAt(rowRemove[i]);
							Application.DoEvents();
						}
						grdCustomerNotActiveGridView.EndUpdate();
						grdCustomerNotActiveGridView.RefreshData();
						btnDeleteSelectedArchivedRows.Visible = (listNotActiveCustomer.Count > 0);
						btnPrintList.Visible = (listNotActiveCustomer.Count > 0);
						
						btnDeleteSelectedArchivedRows.Enabled = false;
						if (selectedAllNotActiveCustomers) {
							selectedAllNotActiveCustomers = false;
							grdCustomerNotActiveGridView.InvalidateColumnHeader(grdCustomerNotActiveGridView.Columns["grdCustomerNotActiveList_Col_Delete"]);
						}
					}
					else if (btnNewCustomerWriteCard.Text == MultiLang.ml.ml_string(735, "Nuovo Personale"))
					{
						// Staff entries are deleted straight from the list objects with the
						// logged-in username, without reading them again from the database.
						for (int i = 0; i < listStaff.Count; i++) {
							if (listStaff[i].ToDelete) {
								listStaff[i].Delete(Globals.CurrentUserLogged.Username);
								rowRemove.Add(i);
								Application.DoEvents();
							}
						}
						
						grdStaffNotActiveGridView.BeginUpdate();
						// Reverse order keeps the queued indices valid while entries are removed.
						for (int i = rowRemove.Count - 1; i > -1; i--) {
							listStaff.RemoveAt(rowRemove[i]);
							Application.DoEvents();
						}
						grdStaffNotActiveGridView.EndUpdate();
						grdStaffNotActiveGridView.RefreshData();
						btnDeleteSelectedArchivedRows.Visible = (listStaff.Count > 0);
						btnPrintList.Visible = (listStaff.Count > 0);
						
						btnDeleteSelectedArchivedRows.Enabled = false;
						if (selectedAllNotActiveStaff) {
							selectedAllNotActiveStaff = false;
							grdStaffNotActiveGridView.InvalidateColumnHeader(grdStaffNotActiveGridView.Columns["grdStaffNotActiveList_Col_Delete"]);
						}
					}
				}
				catch (Exception ex) {
					if (Globals.BigLogger != null) {
						Globals.BigLogger.LogException(ex, null);
					}
				}
				finally {
					Enabled = true;
					CloseFormWaiting();
				}
			}
		}
	

		private void ExecBackup(object FileName) {
			// Runs on a worker thread; the result code and message are written to fields that the
			// click handler reads only after the thread has ended.
			resultBackup = Globals.BigQuery.Backup((string)FileName, out backupExceptionMessage);
		}
		
		/// <summary>
		/// Backs up to a chosen file when this is the local PC; from any other machine it asks a
		/// connected service to write the backup to the folder set on the server.
		/// </summary>
		private void btnBackup_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
			string backupResultDescription;
			MessageBoxIcon backupMessageIcon;

			if (Globals.LocalPcName == Environment.MachineName) {
				SaveFileDialogBackup.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				SaveFileDialogBackup.Filter = MultiLang.ml.ml_string(589, "File di WCS (*.wcs)|*.wcs");
				SaveFileDialogBackup.FilterIndex = 1;
				SaveFileDialogBackup.RestoreDirectory = true;
				if (SaveFileDialogBackup.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
					ShowMelvetoPanel();
					
					Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(491, "Backup del Sistema WCS"), ConstantsTranslatable.MessagePleaseWait);
					// Timers and card insertion handling are stopped so nothing queries or changes
					// the database while the backup runs.
					Globals.CanElapsTimer = false;
					_timerControlAlarmActive.Stop();
					_timerControlHardwareKeys.Stop();
					_timerRefreshEventsList.Stop();
					_ignoreInsertingCard = true;
					_timerDataChangeDB.Stop();

					// The backup runs on its own thread while this loop keeps pumping messages
					// every 5 ms, so the form stays responsive until the thread ends.
					Thread ti = new Thread(ExecBackup);
					ti.Start(SaveFileDialogBackup.FileName);
					while (ti.IsAlive) {
						Application.DoEvents();
						Thread.Sleep(5);
					}
					// The error text is built first; only the codes listed below keep it, and
					// their exception message is appended.
					backupResultDescription = MultiLang.ml.ml_string(1213, "Si sono verificati degli errori nella procedura di ") + "backup" + MultiLang.ml.ml_string(1214, " del database!\n");
					backupMessageIcon = MessageBoxIcon.Error;
					switch (resultBackup) {
						case 10: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 520: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 530: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 20: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 550: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 510: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 500: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 110: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 100: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						case 540: backupResultDescription += backupExceptionMessage + "\n\n"; break;
						// Any result not listed, zero included, counts as a completed backup.
						default:
							backupResultDescription = MultiLang.ml.ml_string(1227, "Backup completato correttamente.");
							backupMessageIcon = MessageBoxIcon.Information;
							break;
					}
					
					CloseFormWaiting();
					MessageBox.Show(backupResultDescription, MultiLang.ml.ml_string(1218, "Risultato operazione ") + "BACKUP", MessageBoxButtons.OK, backupMessageIcon);
					
					// Timers restart after the result message is closed; the events list timer
					// starts only when Globals.HistoryRefresh is set.
					_timerDataChangeDB.Start();
					Globals.CanElapsTimer = true;
					_timerControlAlarmActive.Start();
					_ignoreInsertingCard = false;
					_timerControlHardwareKeys.Start();
					if (Globals.HistoryRefresh)
						_timerRefreshEventsList.Start();
					else
						_timerRefreshEventsList.Stop();
					ShowClientPanel();
				}
			}
			else {
				// A remote backup needs one of the two service clients to be connected; otherwise
				// only the connection error is shown.
				if ((Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvWCSService")) || (Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvBIGOmnia"))) {
					// The backup folder is read from the SETTINGS table; an empty value stops the
					// request with a configuration warning.
					var strBackupFolder = DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackupManager_BackupPathname", "VALUE", "", true);
					if (strBackupFolder.Length > 0) {
						var checkinout = new CheckInOut(CheckInOutDefaultFormType.RequestServerBackup, "");
						checkinout.ShowDialog();
						if (checkinout.ConfirmationResult) {
							// The file name is the current date as year_month_day plus a fixed
							// suffix, so a second request on the same day gives the same path.
							string strBackupFilePath = Path.Combine(strBackupFolder, DateTime.Now.ToString("yyyy_MM_dd") + "___Backup.WCS");

							// The request is only sent here; this handler does not wait for or
							// report the result of the server backup.
							Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_BACKUP", strBackupFilePath, 0, "STRING", out long _, BIGServer3.Priority.prSystem, "srvWCSService");
							Application.DoEvents();
						}
						checkinout.Close();
						checkinout.Dispose();
					}
					else
						MessageBox.Show(MultiLang.ml.ml_string(1419, "Impossibile completare la procedura di backup: cartella di salvataggio non specificata.") + Environment.NewLine + MultiLang.ml.ml_string(1418, "Verificare la configurazione in Settaggi Generali sul server."), MultiLang.ml.ml_string(1417, "Configurazione backup non presente"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
					MessageBox.Show(MultiLang.ml.ml_string(1322, "Collegamento con WCS Service assente."), MultiLang.ml.ml_string(1321, "Connessione non disponibile"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// Restores the database from a chosen backup file, which is allowed only while a service
		/// client is connected and only on the local PC; on success the application closes and must
		/// be started again.
		/// </summary>
		private void btnRestore_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
			string strTempPath;
			string strBackupPath;
			bool backupOk;
			int dbMajorReleaseVersion = 0;
			int dbMinorReleaseVersion = 0;
			int dbMajorReleaseVersionBackup;
			int dbMinorReleaseVersionBackup;
			string messageError;
			BIGGatewayDB gw = default(BIGGatewayDB);
			// Set once the timers are stopped, so the catch restarts them only in that case.
			bool timersStopped = false;

			if ((Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvWCSService")) || (Globals.BIGSrv3.IsWelbeRiaClientConnectedByTag("srvBIGOmnia"))) {
				if (Globals.LocalPcName == Environment.MachineName) {
					OpenFileDialogRestore.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					OpenFileDialogRestore.Filter = MultiLang.ml.ml_string(589, "File di WCS (*.wcs)|*.wcs");
					OpenFileDialogRestore.FilterIndex = 1;
					OpenFileDialogRestore.RestoreDirectory = true;
					if (OpenFileDialogRestore.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
						// Two confirmations are needed: one that later data will be lost and one
						// that services will be stopped.
						if (MessageBox.Show(MultiLang.ml.ml_string(593, "Si ricorda che questa operazione ripristinerà in maniera totale tutti i dati relativi al file selezionato.Eventuali dati modificati dopo la data di tale file di backup andranno completamente persi. Proseguire?"), MultiLang.ml.ml_string(594, "Stop Servizi WCS"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
							if (MessageBox.Show(MultiLang.ml.ml_string(595, "Per poter proseguire con il restore verranno fermati tutti i servizi del Sistema WCS... Proseguire?"), MultiLang.ml.ml_string(594, "Stop Servizi WCS"), MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes) {
								WCSMainForm.ShowMelvetoPanel();
								Application.DoEvents();
								Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageRestore, ConstantsTranslatable.MessagePleaseWait);

								Application.DoEvents();
								Application.DoEvents();
								// Card programmer handlers are detached and the gateway
								// disconnected before anything is copied; every path that does not
								// close the form attaches and connects them again.
								Globals.CardProgrammerGateway.OnGatewayClientConnectionStatusChange -= new BIG.Gateways.Classes.GatewayClientConnectionStatusChangeDelegate(CPGateway_OnGatewayClientConnectionStatusChange);
								Globals.CardProgrammerGateway.OnGatewayClientConfirmationMessage -= new BIG.Gateways.Classes.GatewayClientConfirmationMessageDelegate(CPGateway_GatewayClientConfirmationMessage);
								Globals.CardProgrammerGateway.OnGatewayClientDataMessage -= new BIG.Gateways.Classes.GatewayClientDataMessageDelegate(CPGateway_GatewayClientDataMessage);
								Globals.CardProgrammerGateway.OnGatewayClientError -= new BIG.Gateways.Classes.GatewayClientErrorDelegate(CPGateway_GatewayClientError);
								Globals.CardProgrammerGateway.OnGatewayClientInfoMessage -= new BIG.Gateways.Classes.GatewayClientInfoMessageDelegate(CPGateway_OnGatewayClientInfoMessage);
								Globals.CardProgrammerGateway.OnGatewayClientUnformattedMessage -= new BIG.Gateways.Classes.GatewayClientUnformattedMessageDelegate(CPGateway_OnGatewayClientUnformattedMessage);
								Globals.CardProgrammerGateway.Disconnect();
								Application.DoEvents();

								// A new GUID folder under the temp path holds a copy of the
								// backup, so the restore works on the copy and not on the user's
								// chosen file.
								strTempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
								strBackupPath = Path.Combine(strTempPath, "Restore.wcs");
								try {
									// Preparo una cartella presumibilmente vuota in cui depositare il nuovo file di backup da valutare...
									Directory.CreateDirectory(strTempPath);
									File.Copy(OpenFileDialogRestore.FileName, strBackupPath);
									backupOk = true;
									// The current database version is read so it can be compared
									// with the version stored in the backup.
									Globals.BigQuery.GetSoftwareVersion(out dbMajorReleaseVersion, out dbMinorReleaseVersion);
									messageError = "";
									// A false result here means the backup's version could not be
									// read; it is logged and leads to the same refusal message as
									// a newer backup.
									backupOk = DB.GetBackupFileVersion(strBackupPath, Globals.BigQuery.ConnectionString, out dbMajorReleaseVersionBackup, out dbMinorReleaseVersionBackup, out messageError);
									Application.DoEvents();
									if (backupOk) {
										// A backup is refused when its major version is higher, or
										// the major is equal and its minor is higher: with the
										// database at 5.3, a 5.4 backup is refused while 5.3 or
										// 4.9 is accepted.
										if (dbMajorReleaseVersionBackup > dbMajorReleaseVersion)
											backupOk = false;
										else if (dbMajorReleaseVersionBackup == dbMajorReleaseVersion) {
											if (dbMinorReleaseVersionBackup > dbMinorReleaseVersion)
												backupOk = false;
										}
									}
									else
										Globals.BigLogger.Log(99, $"BIG.Static.DB.GetBackupFileVersion return FALSE, exception: {messageError}");
									Application.DoEvents();
									if (!backupOk) {
										CloseFormWaiting();

										MessageBox.Show(MultiLang.ml.ml_string(1347, "Il backup è stato generato da un DB più recente di quello attualmente in uso. Impossibile procedere con il restore."), MultiLang.ml.ml_string(1218, "Risultato operazione ") + "RESTORE", MessageBoxButtons.OK, MessageBoxIcon.Warning);
										ShowClientPanel();

										// When the restore is refused, the card programmer
										// handlers removed above are attached again and the
										// gateway is connected again.
										Globals.CardProgrammerGateway.OnGatewayClientConnectionStatusChange += new BIG.Gateways.Classes.GatewayClientConnectionStatusChangeDelegate(CPGateway_OnGatewayClientConnectionStatusChange);
										Globals.CardProgrammerGateway.OnGatewayClientConfirmationMessage += new BIG.Gateways.Classes.GatewayClientConfirmationMessageDelegate(CPGateway_GatewayClientConfirmationMessage);
										Globals.CardProgrammerGateway.OnGatewayClientDataMessage += new BIG.Gateways.Classes.GatewayClientDataMessageDelegate(CPGateway_GatewayClientDataMessage);
										Globals.CardProgrammerGateway.OnGatewayClientError += new BIG.Gateways.Classes.GatewayClientErrorDelegate(CPGateway_GatewayClientError);
										Globals.CardProgrammerGateway.OnGatewayClientInfoMessage += new BIG.Gateways.Classes.GatewayClientInfoMessageDelegate(CPGateway_OnGatewayClientInfoMessage);
										Globals.CardProgrammerGateway.OnGatewayClientUnformattedMessage += new BIG.Gateways.Classes.GatewayClientUnformattedMessageDelegate(CPGateway_OnGatewayClientUnformattedMessage);
										Globals.CardProgrammerGateway.Connect();
									}
									else {
										// Sospendo tutti i timers...
										timersStopped = true;
										// Timers and card insertion are suspended before the
										// request so nothing uses the database while it is
										// replaced.
										Globals.CanElapsTimer = false;
										_timerControlAlarmActive.Stop();
										_timerControlHardwareKeys.Stop();
										_timerRefreshEventsList.Stop();
										_ignoreInsertingCard = true;
										_timerDataChangeDB.Stop();
										Application.DoEvents();
										// The client connection is removed only when a hardware
										// key serial number is present.
										if (_hkSerialNumber > 0)
											RemoveClientConnection();
										Application.DoEvents();
										// --
										// Reset del risultato del Restore
										// --
										Registry.WriteKeyIntoReg("SOFTWARE\\BIG", "RestoreResult", "");
										Application.DoEvents();
										// Server event sinks are detached and restoreInProgress is
										// set before the request is sent.
										DetachBigSrv3EventSinkEvents();
										restoreInProgress = true;
										Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_RESTORE", strBackupPath, 0, "STRING", out long _, BIGServer3.Priority.prSystem, "srvWCSService");
										var strKeyValue = string.Empty;
										// Polls the registry every 5 ms while pumping messages;
										// the loop ends only when the result value is no longer
										// empty.
										while (string.IsNullOrEmpty(strKeyValue)) {
											Application.DoEvents();
											// --
											// Verifico il risultato del Restore ed esco dal ciclo...
											// --
											strKeyValue = Registry.GetKeyFromReg("SOFTWARE\\BIG", "RestoreResult", "");
											if (!string.IsNullOrEmpty(strKeyValue)) {
												restoreInProgress = false;
												CloseFormWaiting();

												// A result of 0 means success and any other number
												// means failure; text that is not a number makes
												// Convert.ToInt16 throw, which the catch below
												// handles.
												if (Convert.ToInt16(strKeyValue) == 0) {
													// Only the default plant's crypto settings are
													// refreshed from the restored request gateway, since
													// the restored data may differ from what the plant
													// config holds.
													if (PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].IsDefault)
														if (Globals.BigQuery.GetGatewayByKind(BIG.Static.Enum.GatewayKind.Request, out gw)) {
															PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].UseCrypto = gw.UseCryptography;
															// Without cryptography the stored key is cleared;
															// with it, the gateway key is stored encrypted with
															// AES-256-CBC.
															if (gw.UseCryptography == false) {
																PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = "";
															}
															else {
																// --
																// L'eventuale criptazione interna della chiave del server la feccio qua
																String strTmpCryptoKey = BIG.Static.Cryptography.EncryptMessage(BIG.Static.Enum.CryptographyAlgorithm.AES_256_CBC, gw.CryptoKey, "<CARD_ENCRYPTION_KEY>");
																PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CryptoKey = strTmpCryptoKey;
															}
															// The plant configuration is saved before the
															// success message, so it is written even if the user
															// closes the app from that dialog.
															PlantsFunctions.SavePlantsConfig();
														}

													MessageBox.Show(MultiLang.ml.ml_string(1226, "Restore completato correttamente."), MultiLang.ml.ml_string(1218, "Risultato operazione ") + "RESTORE", MessageBoxButtons.OK, MessageBoxIcon.Information);
													MessageBox.Show(MultiLang.ml.ml_string(1220, "L'applicazione verrà ora chiusa e dovrà essere riavviata manualmente!"), MultiLang.ml.ml_string(1221, "Informazione"));
													// The form closes after both success and failure, as
													// the restored database and the running state may no
													// longer match; break leaves the polling loop.
													Close();
													break;
												}
												else {
													MessageBox.Show(MultiLang.ml.ml_string(1483, "Errori durante l'operazione di restore. Consultare il log di WCS Service per maggiori dettagli."), MultiLang.ml.ml_string(1218, "Risultato operazione ") + "RESTORE", MessageBoxButtons.OK, MessageBoxIcon.Error);
													MessageBox.Show(MultiLang.ml.ml_string(1220, "L'applicazione verrà ora chiusa e dovrà essere riavviata manualmente!"), MultiLang.ml.ml_string(1221, "Informazione"));
													Close();
													break;
												}
											}
											// Short pause between registry reads so the loop does
											// not spin at full speed.
											System.Threading.Thread.Sleep(5);
										}
									}
								}
								catch (Exception ex) {
									if (Globals.BigLogger != null)
										Globals.BigLogger.LogException(ex, null);
									// A failed copy, version read or result read is shown, and
									// what was stopped for the restore is started again: the card
									// programmer, and the timers and event sinks if they were
									// stopped.
									CloseFormWaiting();
									MessageBox.Show(MultiLang.ml.ml_string(1213, "Si sono verificati degli errori nella procedura di ") + "restore" + MultiLang.ml.ml_string(1214, " del database!\n") + ex.Message, MultiLang.ml.ml_string(1218, "Risultato operazione ") + "RESTORE", MessageBoxButtons.OK, MessageBoxIcon.Error);
									ShowClientPanel();
									Globals.CardProgrammerGateway.OnGatewayClientConnectionStatusChange += new BIG.Gateways.Classes.GatewayClientConnectionStatusChangeDelegate(CPGateway_OnGatewayClientConnectionStatusChange);
									Globals.CardProgrammerGateway.OnGatewayClientConfirmationMessage += new BIG.Gateways.Classes.GatewayClientConfirmationMessageDelegate(CPGateway_GatewayClientConfirmationMessage);
									Globals.CardProgrammerGateway.OnGatewayClientDataMessage += new BIG.Gateways.Classes.GatewayClientDataMessageDelegate(CPGateway_GatewayClientDataMessage);
									Globals.CardProgrammerGateway.OnGatewayClientError += new BIG.Gateways.Classes.GatewayClientErrorDelegate(CPGateway_GatewayClientError);
									Globals.CardProgrammerGateway.OnGatewayClientInfoMessage += new BIG.Gateways.Classes.GatewayClientInfoMessageDelegate(CPGateway_OnGatewayClientInfoMessage);
									Globals.CardProgrammerGateway.OnGatewayClientUnformattedMessage += new BIG.Gateways.Classes.GatewayClientUnformattedMessageDelegate(CPGateway_OnGatewayClientUnformattedMessage);
									Globals.CardProgrammerGateway.Connect();
									if (timersStopped) {
										restoreInProgress = false;
										_timerDataChangeDB.Start();
										AttachBigSrv3EventSinkEvents();
										Globals.CanElapsTimer = true;
										_timerControlAlarmActive.Start();
										_ignoreInsertingCard = false;
										_timerControlHardwareKeys.Start();
										if (Globals.HistoryRefresh)
											_timerRefreshEventsList.Start();
									}
								}
								finally {
									// --
									// Rimozione della cartella temporanea...
									// --
									int retries = 0;
									// The temporary folder is deleted with up to 5 retries, 500 ms
									// apart, as files in it may still be held open; after that the
									// folder is left in place.
									while (Directory.Exists(strTempPath) && retries < 5)
									{
										try
										{
											Directory.Delete(strTempPath, true);
										}
										catch
										{
											System.Threading.Thread.Sleep(500);
											retries++;
										}
									}
								}                              
							}
						}
					}
				}
			}
			else {
				MessageBox.Show(MultiLang.ml.ml_string(1322, "Collegamento con WCS Service assente."), MultiLang.ml.ml_string(1321, "Connessione non disponibile"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
