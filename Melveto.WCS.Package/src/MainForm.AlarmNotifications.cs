/*
 * Handles alarm notifications and a few card and list actions on the main form. Logic IDs waiting
 * in _receivedMessages are drained on the UI thread. Each alarm-trigger logic outside the hidden
 * environments shows a popup carrying its latest not-yet-Attivato log entry. It may start or join
 * a repeating sound held in Globals.AlarmAudio, pushes its environment to the registered analytic
 * devices, and adds a row to the active-alarm grid if that grid is open. Clicking a popup reloads
 * that log entry and opens its detail dialog unless the alarm is already Attivato. Sound entries
 * are added here and removed when their repeats end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Xml.Linq;
using BIG;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Alerter;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes.Operations;
using MultiLang;
using Melveto.WCSComponents;
using System.Xml.Serialization;
using Melveto.WCS.Package.AnalyticDevice;
namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
		/// <summary>
		/// Copy della Card
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCisaRemoveCopy_Click(object sender, EventArgs e)
		{
			// Stays null until GetCardEnvironmentByIDCard fills it.
			List<BIGCardEnvironmentDB> TempListOfCardEnvironment = null;
			try
			{					
				// The card is cleared of its original link and rewrite flag, marked with CISANCopy
				// 1 and saved before any of its environments are touched.
				CardLoaded.OriginalCardID = -1;
				CardLoaded.CISANCopy = 1;
				CardLoaded.NeedToRewrite = false;
				CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
				// Each environment link that is still valid is made invalid and saved, and links
				// already invalid are skipped. Accesses are removed from the transponder only when
				// the card has been written to the bus.
				if (Globals.BigQuery.GetCardEnvironmentByIDCard(CardLoaded.ID, out TempListOfCardEnvironment))
				{
					for (int i = 0; i < TempListOfCardEnvironment.Count(); i++)
					{
						if (TempListOfCardEnvironment[i].IsValid == true)
						{
							TempListOfCardEnvironment[i].IsValid = false;
							TempListOfCardEnvironment[i].SaveChanges(Globals.CurrentUserLogged.Username);
							if (CardLoaded.BusWritten == true)
							{
								//Scrivi la carta, eliminando gli accessi dal bus
								RemoveAccessFromTransponder(TempListOfCardEnvironment[i], CardLoaded, false, true);
							}
						}
					}					
				}
				// Reloads the card by its identification so the form shows what was just saved.
				LoadCard(CardLoaded.CardIdentification);
			}
			catch (Exception ex)
			{
				// Errors are only logged, and any changes saved before the failure remain.
				Globals.BigLogger?.LogException(ex, null);
			}
		}
		private void btnBookedNotBooked_ItemClick(object sender, ItemClickEventArgs e)
		{
			try
			{
				// The dialog is sized from this form, and it is closed and disposed once the modal
				// call returns.
				BookedNonBookedManagement frmBookedNonBookedManagement = new BookedNonBookedManagement(this.Size);
				frmBookedNonBookedManagement.ShowDialog();
				frmBookedNonBookedManagement.Close();
				frmBookedNonBookedManagement.Dispose();
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}
		/// <summary>
		/// Forwards to AddNotificationAlarm, which moves itself onto the UI thread when needed.
		/// </summary>
		private void NotifyMessagesEvent()
		{
			this.AddNotificationAlarm();
		}
		private void AddNotificationAlarm()
		{
			Exception ex = null;
			BIGLogicDB TempBIGLogic = null;
			BIGEnvironmentDB TempBigEnvironment = null;
			BIGTypeAlarmDB TempBIGTypeAlarmDB = null;
			BIGLogicLogDB TmpGridRowTemp = null;
			BIGEnvironmentDB TempEnvironment = null;
			try
			{
				// Off the UI thread the method calls itself again through Invoke, which blocks the
				// caller until it finishes. This keeps the queue and all controls on the UI
				// thread.
				if (this.InvokeRequired)
				{
					addnotificat d = new addnotificat(this.AddNotificationAlarm);
					this.Invoke(d, new object[] { });
				}
				else
				{
					// A missing queue is logged and replaced with an empty one, so this call has
					// nothing to drain.
					if (_receivedMessages == null)
					{
						Globals.BigLogger.Log(99, "AddNotificationAlarm: _receivedMessages = NULL!!!!");
						this._receivedMessages = new Queue();
					}
					// Drains the whole queue. An item is dropped without notice if its string form
					// does not parse as an int or no logic has that ID.
					while (this._receivedMessages.Count > 0)
					{
						int IdLogic;
						if (int.TryParse(this._receivedMessages.Dequeue().ToString(), out IdLogic) && Globals.BigQuery.GetBIGLogicByID(IdLogic, out TempBIGLogic, out ex))
						{
							Globals.BigLogger.Log(1, "AddNotificationAlarm: TempBIGLogic.kind = " + TempBIGLogic.Kind.ToString());
							// Only logics of kind Trigger_Allarme go further, and every other kind
							// is discarded after logging.
							if (TempBIGLogic.Kind == BIGLogicKind.Trigger_Allarme)
							{
								bool continueAlarms = true;
								// InvisibleIdEnvs is split on commas and compared by exact string.
								// For example, "3,7" hides environment 7, but "3, 7" does not,
								// because the token keeps its space. An empty setting hides
								// nothing.
								if (Globals.InvisibleIdEnvs.Length > 0)
								{
									List<string> idenvs = new List<string>(Globals.InvisibleIdEnvs.Split(','));
									continueAlarms = !idenvs.Contains(TempBIGLogic.IDEnvironment.ToString());
								}
								Globals.BigLogger.Log(1, "AddNotificationAlarm: TempBIGLogic.kind = " + TempBIGLogic.Kind.ToString() + " can continue=" + continueAlarms.ToString());
								if (continueAlarms == true)
								{
									// Title suffix of the form " - description". It stays empty
									// when the logic has no environment or the lookup fails.
									string alarmLocation = String.Empty;
									if (TempBIGLogic.IDEnvironment > 0)
									{
										if (Globals.BigQuery.GetEnvironmentByID(TempBIGLogic.IDEnvironment, out TempBigEnvironment))
										{
											alarmLocation = " - " + TempBigEnvironment.EnvironmentDescription;
										}
									}
									Globals.BigLogger.Log(1, "AddNotificationAlarm: TempBIGLogic.kind = " + TempBIGLogic.Kind.ToString() + " alarmlocation=" + alarmLocation);
									// The icon comes from the alarm type's IDImageOn. If any link
									// in that chain is missing, it stays null and the popup shows
									// no image.
									BIGImageDB AlarmIcon = null;
									if (TempBIGLogic.IDTypeAlarm > 0)
									{
										if (Globals.BigQuery.GetTypeAlarmByID(TempBIGLogic.IDTypeAlarm, out TempBIGTypeAlarmDB))
										{
											if (TempBIGTypeAlarmDB.IDImageOn > 0)
											{
												Globals.BigQuery.GetImageByID(TempBIGTypeAlarmDB.IDImageOn, out AlarmIcon);
											}
										}
									}
									Globals.BigLogger.Log(1, "AddNotificationAlarm: TempBIGLogic.kind = " + TempBIGLogic.Kind.ToString() + " ImageOn:" + AlarmIcon?.ToString());
									// Takes the most recent log entry of this logic whose state is
									// numerically below Attivato. If the result does not parse as
									// an int, nothing further happens: there is no popup, sound,
									// device update or grid row.
									string idLogicLogAsString = Globals.BigQuery.GetScalarRequestValue(
										"SELECT TOP 1 ID FROM [BIGLOGICS_LOG] WHERE [ID_BIGLogic]=" + IdLogic.ToString() +
										" AND [STATE]<" + ((int)BIGLogicLogState.Attivato).ToString() + " ORDER BY [TimeStamp] DESC");
									Globals.BigLogger.Log(1, "AddNotificationAlarm: TempBIGLogic.kind = " + TempBIGLogic.Kind.ToString() + " idLog:" + idLogicLogAsString);
									int TempIdLog;
									if (int.TryParse(idLogicLogAsString, out TempIdLog) && Globals.BigQuery.GetBIGLogicLogByID(TempIdLog, out TmpGridRowTemp))
									{
										Globals.BigLogger.Log(1, "AddNotificationAlarm: ImageOn = " + AlarmIcon?.ToString());
										if (AlarmIcon != null)
										{
											// The log entry is passed as the popup's tag, and both
											// click handlers cast e.Info.Tag back to
											// BIGLogicLogDB.
											this.AlarmMessageNotification.Show(this, MultiLang.ml.ml_string(572, "ALLARME") + alarmLocation, TempBIGLogic.Description, "", AlarmIcon.Image, TmpGridRowTemp);
										}
										else
										{
											this.AlarmMessageNotification.Show(this, MultiLang.ml.ml_string(572, "ALLARME") + alarmLocation, TempBIGLogic.Description, "", null, TmpGridRowTemp);
										}
										//Contiene l'audio da riprodurre
										BIGNotificationDB TempNotification = null;
										//Ricerca l'audio da riprodurre
										if (Globals.BigQuery.GetFirstNotificationByObjectKindAndID(NotificationObjectKind.AlarmTrue, TempBIGLogic.ID, out TempNotification))
										{
											// Sounds are keyed by alarm type. If a sound for this
											// type is already registered, AttachAlarm joins it, so
											// alarms of the same type share one sound. Otherwise a
											// new sound is created with the notification's repeat
											// count and interval and registered with its end
											// handler.
											if (TempNotification.WithAudio == true)
											{
												if (Globals.AlarmAudio == null)
												{
													Globals.AlarmAudio = new Hashtable();
												}
												if (Globals.AlarmAudio.Contains(TempBIGLogic.IDTypeAlarm))
												{
													((AlarmSoundNotification)(Globals.AlarmAudio[TempBIGLogic.IDTypeAlarm])).AttachAlarm();
												}
												else
												{
													if (TempNotification != null)
													{
														BIGSoundDB AudioToRepeat = null;
														if (Globals.BigQuery.GetSoundByID(TempNotification.AudioID, out AudioToRepeat))
														{
															AlarmSoundNotification audioNotification = new AlarmSoundNotification(TempBIGLogic.IDTypeAlarm, TempNotification.AudioRepeatTimes,
																							TempNotification.AudioRepeatSecondsInterval, AudioToRepeat.Audio);
															audioNotification.OnEndRepeat += new EndRepeat(this.audioNotification_OnEndRepeat);
															Globals.AlarmAudio.Add(TempBIGLogic.IDTypeAlarm, audioNotification);
														}
													}
												}
											}
										}
										// DataChangeDBDispatcher maps an environment ID to an
										// ArrayList of GenericAnalyticDevice, and each device gets
										// the freshly loaded environment. The room detail check
										// sits inside the loop, so the panel is refreshed once per
										// device when it shows this environment.
										if (Globals.DataChangeDBDispatcher[TmpGridRowTemp.IDEnvironment] != null)
										{
											int i = 0;
											ArrayList Listdevices = (ArrayList)Globals.DataChangeDBDispatcher[TmpGridRowTemp.IDEnvironment];
											if (Listdevices.Count > 0)
											{
												if (Globals.BigQuery.GetEnvironmentByID(TmpGridRowTemp.IDEnvironment, out TempEnvironment))
												{
													for (i = 0; i < Listdevices.Count; i++)
													{
														((GenericAnalyticDevice)Listdevices[i]).ChangeByDB(TempEnvironment);
														if (grpVistaDettaglioCamera.Tag != null && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) &&
															grpVistaDettaglioCamera.Visible && TmpGridRowTemp.IDEnvironment == ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID)
														{
															RefreshInformationStatusOfRoomDetail(TempEnvironment);
														}
													}
												}
											}
										}
										// A row is added only while the active-alarm view is on
										// screen. Otherwise the list is rebuilt by
										// LoadActiveAlarmMessageList when that view is opened.
										if (this.grpGrid.Visible && grdGeneralGridControl.MainView == grdActiveAlarmMessageGridView)
										{
											// Locks the table so the row lookup and insert happen
											// as one step.
											lock (_mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList])
											{
												// Looks up the Guid first so a log entry notified
												// twice gets one row. A new row goes in at index 0,
												// which puts the newest alarm on top.
												DataRow[] rows = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Select("Guid = " + TmpGridRowTemp.ID.ToString());
												if (rows == null || rows.Length == 0)
												{
													DataRow riga = _mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].NewRow();
													if (TmpGridRowTemp.IDTypeAlarm > 0)
													{
														// Both the Icon and BIGTypeAlarmDB columns hold the
														// alarm type ID.
														riga["Icon"] = TmpGridRowTemp.IDTypeAlarm;
														riga["BIGTypeAlarmDB"] = TmpGridRowTemp.IDTypeAlarm;
													}
													riga["Timestamp"] = TmpGridRowTemp.TimeStamp;
													if (TmpGridRowTemp.IDEnvironment > 0)
													{
														if (Globals.BigQuery.GetEnvironmentByID(TmpGridRowTemp.IDEnvironment, out TempBigEnvironment))
														{
															riga["Location"] = TempBigEnvironment.EnvironmentDescription;
														}
													}
													riga["Event"] = TmpGridRowTemp.Description;
													riga["Priority"] = TmpGridRowTemp.Priority;
													riga["Guid"] = TmpGridRowTemp.ID;
													_mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.InsertAt(riga, 0);
												}
											}
											// Shows the export button, since the list now has at
											// least one row.
											this.btnNewCustomerWriteCard.Visible = true;
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				// An exception ends the drain loop, and any items still queued wait for the next
				// call.
				Globals.BigLogger?.LogException(ex2, null);
			}
		}

		/// <summary>
		/// Dropping the finished sound lets the next alarm of that type create a new one.
		/// </summary>
		private void audioNotification_OnEndRepeat(int IDTypeAlarm)
		{
			if (Globals.AlarmAudio != null)
			{
				Globals.AlarmAudio.Remove(IDTypeAlarm);
			}
		}
		private void AlarmMessageNotification_BeforeFormShow(object sender, AlertFormEventArgs e)
		{
			// Every alarm popup gets a fixed size of 300 by 100.
			e.AlertForm.Size = new Size(300, 100);
		}

		private void AlarmMessageNotification_ButtonClick(object sender, AlertButtonClickEventArgs e)
		{
			try
			{
				// The popup closes first. Its tag holds the log entry as it was when shown, so it
				// is reloaded by ID to see the current state, which another user may have changed.
				e.AlertForm.Close();
				BIGLogicLogDB TempLogLogicDB = (BIGLogicLogDB)e.Info.Tag;
				Globals.BigQuery.GetBIGLogicLogByID(TempLogLogicDB.ID, out TempLogLogicDB);
				// If the alarm is already Attivato, only a message is shown. Otherwise, after the
				// detail dialog closes, the environment's devices and the room detail panel are
				// refreshed the same way as on notification.
				if (TempLogLogicDB.State != BIGLogicLogState.Attivato)
				{
					AlarmDetail frmAd = new AlarmDetail(TempLogLogicDB);
					frmAd.ShowDialog();
					frmAd.Close();
					frmAd.Dispose();

					if (Globals.DataChangeDBDispatcher[TempLogLogicDB.IDEnvironment] != null)
					{
						int i = 0;
						ArrayList Listdevices = (ArrayList)Globals.DataChangeDBDispatcher[TempLogLogicDB.IDEnvironment];
						BIGEnvironmentDB TempEnvironment = null;
						if (Listdevices.Count > 0)
						{
							if (Globals.BigQuery.GetEnvironmentByID(TempLogLogicDB.IDEnvironment, out TempEnvironment))
							{
								for (i = 0; i < Listdevices.Count; i++)
								{
									((GenericAnalyticDevice)Listdevices[i]).ChangeByDB(TempEnvironment);
									if (grpVistaDettaglioCamera.Tag != null && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) &&
										grpVistaDettaglioCamera.Visible && TempLogLogicDB.IDEnvironment == ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID)
									{
										RefreshInformationStatusOfRoomDetail(TempEnvironment);
									}
								}
							}
						}
					}
				}
				else
				{
					MessageBox.Show(ml.ml_string(573, "Un altro utente ha già risolto l'allarme!!!"));
				}

			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}

		private void AlarmMessageNotification_AlertClick(object sender, AlertClickEventArgs e)
		{
			try
			{
				// Clicking the popup body does the same as clicking its button.
				e.AlertForm.Close();
				BIGLogicLogDB TempLogLogicDB = (BIGLogicLogDB)e.Info.Tag;
				Globals.BigQuery.GetBIGLogicLogByID(TempLogLogicDB.ID, out TempLogLogicDB);
				if (TempLogLogicDB.State != BIGLogicLogState.Attivato)
				{
					AlarmDetail frmAd = new AlarmDetail(TempLogLogicDB);
					frmAd.ShowDialog();
					frmAd.Close();
					frmAd.Dispose();

					if (Globals.DataChangeDBDispatcher[TempLogLogicDB.IDEnvironment] != null)
					{
						int i = 0;
						ArrayList Listdevices = (ArrayList)Globals.DataChangeDBDispatcher[TempLogLogicDB.IDEnvironment];
						BIGEnvironmentDB TempEnvironment = null;
						if (Listdevices.Count > 0)
						{
							if (Globals.BigQuery.GetEnvironmentByID(TempLogLogicDB.IDEnvironment, out TempEnvironment))
							{
								for (i = 0; i < Listdevices.Count; i++)
								{
									((GenericAnalyticDevice)Listdevices[i]).ChangeByDB(TempEnvironment);
									if (grpVistaDettaglioCamera.Tag != null && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB) &&
										grpVistaDettaglioCamera.Visible && TempLogLogicDB.IDEnvironment == ((BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID)
									{
										RefreshInformationStatusOfRoomDetail(TempEnvironment);
									}
								}
							}
						}
					}
				}
				else
				{
					MessageBox.Show(ml.ml_string(573, "Un altro utente ha già risolto l'allarme!!!"));
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}
		private void btnActiveAlarmMessageList_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// Keeps the two list toggles exclusive with one always checked. Checking this one
				// unchecks the other, and unchecking it while the other is also unchecked checks
				// it again.
				if (this.btnActiveAlarmMessageList.Checked == true)
				{
					this.btnNotActiveAlarmMessageList.Checked = false;
				}
				else
				{
					if (this.btnNotActiveAlarmMessageList.Checked == false)
					{
						this.btnActiveAlarmMessageList.Checked = true;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}
		private void btnNotActiveAlarmMessageList_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// Same rule as the active-list toggle, with the roles swapped.
				if (this.btnNotActiveAlarmMessageList.Checked == true)
				{
					this.btnActiveAlarmMessageList.Checked = false;
				}
				else
				{
					if (this.btnActiveAlarmMessageList.Checked == false)
					{
						this.btnNotActiveAlarmMessageList.Checked = true;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}
		private void btnActiveAlarmMessageList_Click(object sender, EventArgs e)
		{
			try
			{
				// Icons load from the Icons folder under the startup path. A missing file throws,
				// the error is logged, and the rest of the setup is skipped.
				this.grpGrid.CaptionImage = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\TP_Alarmlist.png"));
				this.grpGrid.Text = ml.ml_string(574, "Allarmi Attivi");
				this.grpGrid.Visible = true;
				// btnNewCustomerWriteCard is reused here as the export button, and
				// btnBacktoStaffDetail as the alarm detail button.
				this.btnNewCustomerWriteCard.Text = ml.ml_string(583, "Esporta Lista");
				this.btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Export_List.png"));
				this.btnNewCustomerWriteCard.Enabled = true;
				// Grid settings are applied before the rows are loaded.
				this.LoadSettingsgrdActiveAlarmMessageList();
				this.LoadActiveAlarmMessageList();
				btnDeleteSelectedArchivedRows.Visible = false;
				// The export button shows only when the loaded list has rows.
				if (this._mDataSet.Tables[Globals.NameDataSetActiveAlarmMessageList].Rows.Count > 0)
				{
					this.btnNewCustomerWriteCard.Visible = true;
				}
				else
				{
					this.btnNewCustomerWriteCard.Visible = false;
				}

				this.btnBacktoStaffDetail.Visible = true;
				this.btnBacktoStaffDetail.Enabled = true;
				this.btnBacktoStaffDetail.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, @"Icons\BE_Details_alarm.png"));
				this.btnBacktoStaffDetail.Text = ml.ml_string(575, "Dettaglio Allarme");
				this.btnPrintList.Visible = false;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, null);
			}
		}
	}
}
