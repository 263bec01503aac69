/*
 * Reacts to background events on the main form: two timer ticks and card-reader callbacks. The
 * DB-change tick pushes fresh environment rows into the analytic device objects registered in
 * Globals.DataChangeDBDispatcher, and the alarm tick colours the alarms menu group from a count of
 * open alarm rows. Both tick handlers stop their own timer first and restart it in finally, so a
 * slow pass cannot stack ticks. CardInserted moves itself onto the UI thread and uses
 * Globals.CanElapsTimer as a gate while it handles one read. It then either opens the reception
 * (customer) or administration (staff) card view, or sends the operator to the check-in list.
 * AddErroreBus shows a CheckInOut dialog on the UI thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DevExpress.XtraScheduler;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Base;
using BIG.Database;
using BIG.Database.Classes;
using BIG.ETS;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.XtraNavBar;
using System.Xml;
using MLRuntime;

namespace Melveto.WCS.Package
{
    public partial class MainForm : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        #region METODI PRIVATI
			/// <summary>
			/// On each tick, reads the environments, looks each one's ID up in the dispatcher
			/// hashtable, and passes the environment to every device in the matching ArrayList
			/// through ChangeByDB. The room detail refresh delegate then runs once at the end.
			/// </summary>
			private void TimerDataChangeDB_Tick(object sender, EventArgs e)
			{
				try
				{
					// The timer is stopped before any work and restarted in finally, so it resumes
					// even after an exception, and a pass longer than the interval does not queue
					// another tick behind it.
					this._timerDataChangeDB.Stop();

					// Nothing is queried unless at least one device is registered, the left menu
					// is enabled and the supervision group is the one showing, so the database is
					// only polled while the operator is looking at supervision.
					if ((((System.Collections.Hashtable)Globals.DataChangeDBDispatcher).Count > 0) && (navLeftMenu.Enabled) && (navLeftMenu.ActiveGroup == nvgSupervisione))
					{
					// DoEvents keeps the form responsive during the pass, but it also lets other
					// queued messages, including other event handlers, run in the middle of it.
					Application.DoEvents();
					List<BIGEnvironmentDB> MonitoredDevice = new List<BIGEnvironmentDB>();

					// MonitoredDevice is only read when the query reports success; on false the
					// pass ends without touching any device or calling the refresh delegate.
					if (Globals.BigQuery.GetEnvironmentsByWhereClause("", out MonitoredDevice))
					{
                        Application.DoEvents();
                        if ((Globals.DataChangeDBDispatcher != null))
                        {
                            for (int i = 0; i < MonitoredDevice.Count; i++)
                            {
                                Application.DoEvents();
                                // The Hashtable indexer returns null for a missing key instead of
                                // throwing, so environments with no registered devices are
                                // skipped.
                                if (((System.Collections.Hashtable)Globals.DataChangeDBDispatcher)[MonitoredDevice[i].ID] != null)
                                {		
                                    // The value for each key is expected to be an ArrayList of
                                    // GenericAnalyticDevice; any other type throws
                                    // InvalidCastException, which ends the rest of the pass and
                                    // lands in the catch below.
                                    ArrayList AnalyticDevices = ((System.Collections.ArrayList)(((System.Collections.Hashtable)Globals.DataChangeDBDispatcher)[MonitoredDevice[i].ID]));
                                    // se il valore trovato nell'hashTable è una collection...
                                    for (int j = 0; j < AnalyticDevices.Count; j++)
                                    {
                                        // Each ChangeByDB call runs under
                                        // Globals.UpdateInterfaceLock, so it is serialized with
                                        // any other code that takes that same lock.
                                        Application.DoEvents();
                                        // scrive il valore...
                                        lock (Globals.UpdateInterfaceLock)
                                        {
                                            ((AnalyticDevice.GenericAnalyticDevice)(AnalyticDevices[j])).ChangeByDB(MonitoredDevice[i]);
                                        }
                                    }
                                }
                            }

                            // The refresh delegate is invoked once after all devices are updated,
                            // not once per device, and only if one has been assigned.
                            Application.DoEvents();
                            // Aggiorno il delegate per la visualizzazione
                            if (Globals.RoomDetailsRefreshDelegate != null)
                                Globals.RoomDetailsRefreshDelegate();
                        }
                    }
					}
				}
				catch (Exception ex)
				{
					// Exceptions are logged only when a logger exists; either way they are
					// swallowed, and the finally block still restarts the timer.
					if(Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
				}
				finally
				{
					this._timerDataChangeDB.Start();
				}
			}

			/// <summary>
			/// Counts rows in BIGLOGICS_LOG with KIND 2 that join to a BIGLOGICS row and have STATE
			/// below 2. When the count is above zero, the alarms group gets the notification image
			/// and red text; when it is zero, the image is removed and the text goes back to RGB(0,
			/// 18, 96).
			/// </summary>
			private void TimerControlAllarmActive_Tick(object sender, EventArgs e)
			{
				// Stopped outside the try and restarted in finally, so the query cannot overlap
				// itself if it takes longer than the timer interval.
				_timerControlAlarmActive.Stop();
				try
				{
					List<BIGLogicLogDB> ActiveAlarm = new List<BIGLogicLogDB>();
					int resultado = 0;
					// The scalar result is parsed as text. If parsing fails, neither branch runs
					// and the group keeps whatever look the previous tick gave it. For example,
					// "3" turns it red and "0" restores the default.
					if(int.TryParse(Globals.BigQuery.GetScalarRequestValue(
							@"
                    SELECT COUNT(BIGLOGICS_LOG.ID) 
                    FROM BIGLOGICS_LOG 
                        INNER JOIN BIGLOGICS ON BIGLOGICS.ID = BIGLOGICS_LOG.ID_BIGLogic 
                    WHERE [STATE] < 2 AND BIGLOGICS_LOG.KIND = 2"), out resultado))
						{
							if (resultado > 0)
							{
							// All four appearance states are set so the red text stays when the
							// group is hovered or pressed, not only when it is idle.
							nvgAllarmiMessaggi.LargeImage = this._alarmNotificationImage;
							nvgAllarmiMessaggi.Appearance.ForeColor = Color.Red;
							this.nvgAllarmiMessaggi.AppearanceBackground.ForeColor = Color.Red;
							nvgAllarmiMessaggi.AppearanceHotTracked.ForeColor = Color.Red;
							nvgAllarmiMessaggi.AppearancePressed.ForeColor = Color.Red;														
							}
							else
							{
							// Resets the same four appearance states set in the alarm branch, so
							// no state is left red once the count drops to zero.
							nvgAllarmiMessaggi.LargeImage = null;
							nvgAllarmiMessaggi.Appearance.ForeColor = Color.FromArgb(0, 18, 96);
							this.nvgAllarmiMessaggi.AppearanceBackground.ForeColor = Color.FromArgb(0, 18, 96);
							nvgAllarmiMessaggi.AppearanceHotTracked.ForeColor = Color.FromArgb(0, 18, 96);
							nvgAllarmiMessaggi.AppearancePressed.ForeColor = Color.FromArgb(0, 18, 96);
							}							
						}
					
				}
				catch (Exception ex)
				{
					if(Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
				}
				finally
				{
					_timerControlAlarmActive.Start();
				}
			}
			
            /// <summary>
            /// Integra la scheda anche con accessi extra quali le aree comuni presenti nell'edificio
            /// </summary>
            private void AddNewCommonAccessToCard(int IDCard)
            {
                // all_common_access is only filled by the query below; if the query returns false,
                // the loop never runs and nothing is saved.
                List<BIGEnvironmentDB> all_common_access = default;
                try
                {
                    // Selects access-control environments whose ID is not yet linked to this card
                    // in CARD_ENVIRONMENT, so calling this again for the same card does not
                    // duplicate links. For example, if card 42 is already linked to environments 7
                    // and 9, only the other access-control environments come back.
                    if (Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT=" + ((int)EnvironmentType.AccessControl).ToString() + " AND ID NOT IN (SELECT ID_ENVIRONMENT FROM CARD_ENVIRONMENT WHERE ID_CARD=" + IDCard.ToString() + ")", out all_common_access))
                    {                       
                        for (int i = 0; i < all_common_access.Count; i++)
                        {
                            // Each missing environment becomes a grid row with Active 0 and, at
                            // once, a saved card-environment record with IsValid false, so the
                            // database holds a disabled link for every common area shown.
                            DataRow dr = this._mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].NewRow();
                            dr["Room"] = all_common_access[i].NRoom;
                            dr["Description"] = all_common_access[i].CustomDescription;
                            dr["Active"] = 0;
                            BIGCardEnvironmentDB NewCE = new BIGCardEnvironmentDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            NewCE.IsValid = false;
                            NewCE.IDEnvironment = all_common_access[i].ID;
                            NewCE.IDCard = IDCard;
                            NewCE.UserNameEdit = Globals.CurrentUserLogged.Username;
                            // The record's ID is read into the row's Guid only after SaveChanges,
                            // which ties the grid row to the saved record.
                            NewCE.SaveChanges(Globals.CurrentUserLogged.Username);
                            dr["Guid"] = NewCE.ID;
                            this._mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Rows.Add(dr);
                        }
                    }
                    
                }
                catch (Exception ex)
                {
                    // If an exception occurs partway through the loop, records already saved and
                    // rows already added remain, and the later environments are skipped.
                    if(Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
                }
            }
            
			/// <summary>
			/// Undoes the currently selected planner appointment after another user removed its
			/// reservation. It drops the appointment, releases the room's temporary lock held by
			/// this user and machine, and refreshes the room. It then removes the temporary copy
			/// and the reservation from the planner and clears the selection state.
			/// </summary>
			private void ReservationRemovedByOtherUser()
			{
                try
                {
                    if (CurrentSelectedApt != null)
                    {
                        int IdRoom = Convert.ToInt32(CurrentSelectedApt.ResourceId);
                        XmlDocument xmlDoc = new XmlDocument();
                        // With no resolver, loading the description cannot fetch external entities
                        // or DTDs.
                        xmlDoc.XmlResolver = null;
                        // The Description must hold XML. It is parsed before anything is removed,
                        // so malformed text throws here and leaves the planner and the lock
                        // untouched.
                        xmlDoc.Load(new StringReader(CurrentSelectedApt.Description));
                        XmlElement xmlRoot = xmlDoc.DocumentElement;

                        this.PlannerStorage.Appointments.Remove(CurrentSelectedApt);
                        // The WHERE clause clears the lock only if the current SQL user on this
                        // machine holds it, so a lock held by anyone else is left as it is.
                        Globals.BigQuery.ExecuteNonQueryRequest("UPDATE Environment SET TEMPORARILY_LOCKED_USERNAME='', TEMPORARILY_LOCKED_PCNAME='', USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "',TIMESTAMP=" + BIG.Static.Conversion.DateTimeToSQL(DateTime.Now) + "WHERE ID=" + IdRoom.ToString() + " AND TEMPORARILY_LOCKED_USERNAME='" + Globals.CurrentUserLogged.SQLUsername + "' AND TEMPORARILY_LOCKED_PCNAME='" + Environment.MachineName + "';", 30);

                        AggiornaStatoPlannerStanza(IdRoom);

                        // The reservation ID comes from the first attribute of the root element. A
                        // root with no attributes throws here, after the appointment and lock are
                        // already gone, and the cleanup below is skipped.
                        int IDRoomReservation = Convert.ToInt32(xmlRoot.Attributes[0].Value);

                        // FindTempApt returns -1 when no temporary copy exists, in which case
                        // nothing is removed from ObjTempAptPlanner.
                        int pos = FindTempApt(IDRoomReservation);
                        if (pos > -1)
                        {
                            ObjTempAptPlanner.RemoveAt(pos);
                        }

                        RemoveRoomReservationFromPlannerByIDSuiteReservationID(IDRoomReservation);
                        // Clearing the selection and disabling the planner buttons leaves no
                        // action pointing at the removed appointment.
                        CurrentSelectedApt = null;
                        CurrentAptBeginOfOperation = null;
                        grpButtonPlanner.Enabled = false;
                        btnMoveBooking.Checked = false;
                    }
                }
                catch (Exception ex)
                {
                    if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
                }

			}
			#endregion

			#region DELEGATES METHODS
            /// <summary>
            /// Reader callbacks can arrive off the UI thread. Invoke re-runs this method on the UI
            /// thread and blocks the caller until it returns.
            /// </summary>
            private void CardInserted(ulong LastReadedCard)
			{
					if (this != null)
					{
						if (this.InvokeRequired)
						{
							CardInsertedDelegate d = new CardInsertedDelegate(CardInserted);

						this.Invoke(d, new Object[] { LastReadedCard});

						}
						else
						{
							try
							{
								// CanElapsTimer works as a gate: it is set false while one read is
								// handled and back to true at the end or in the catch. A read
								// arriving meanwhile, for example while a modal dialog pumps
								// messages, is dropped rather than queued. _ignoreInsertingCard
								// lets the form refuse reads entirely.
								if (Globals.CanElapsTimer && !_ignoreInsertingCard)
								{
									Globals.CanElapsTimer = false;
									BIGCardDB NewRoomCardDetail = null;
									// There are three outcomes: a valid card goes to its owner's
									// detail view after confirmation, an invalid card goes to the
									// check-in list, and an unknown card number also goes to the
									// check-in list.
									if (Globals.BigQuery.GetCardByCardNumber(LastReadedCard, out NewRoomCardDetail))
									{
										if (NewRoomCardDetail.IsValid)
										{                                            
                                            // The operator must confirm before the view changes;
                                            // on cancel, only the dialog is closed.
                                            CheckInOut c = new CheckInOut(CheckInOutDefaultFormType.CardInsertedGoCardDetail, "");
                                            c.ShowDialog();
                                            if(c.ConfirmationResult == true)
                                            {
                                                // Fills the CustomerLoaded field. IDType 1 takes the
                                                // customer path under reception rights, and any
                                                // other type takes the staff path under
                                                // administration rights.
                                                Globals.BigQuery.GetCustomerStaffByID(NewRoomCardDetail.IDCustomer, out CustomerLoaded, false);												
                                                if (CustomerLoaded.IDType == 1)
                                                {													
                                                    // Without reception rights, the AccessDenied dialog
                                                    // is shown instead and no view changes.
                                                    if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
                                                    {														
                                                        lblCompanyFunction.Text = MultiLang.ml.ml_string(293, "Azienda");
                                                        // Under a hotel licence the grid is labelled as
                                                        // bookings and the room search and delete buttons
                                                        // are shown; any other licence labels it as validity
                                                        // and hides both.
                                                        if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                                        {
                                                            lblRoomBooked.Text = MultiLang.ml.ml_string(325, "Prenotazioni");
                                                            btnOpenSearchRoom.Visible = true;
                                                            btnDeleteRowRoom.Visible = true;
                                                        }
                                                        else
                                                        {
                                                            lblRoomBooked.Text = MultiLang.ml.ml_string(734, "Validità");
                                                            btnOpenSearchRoom.Visible = false;
                                                            btnDeleteRowRoom.Visible = false;
                                                        }
													    // If LoadlstSurname returns false, the customer view
													    // is not configured, though the dialog is still
													    // closed and the gate reopened below.
													    if (LoadlstSurname(CustomerStaffTypeID.Customer, false))
													    {
                                                            btnNewCustomerWriteCard.Enabled = true;
                                                            btnNewCustomerWriteCard.Visible = true;
                                                            btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(344, "Nuovo Cliente");
                                                            btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_New_client.png");
                                                            LoadSettingsgrdRoomBooked();
															LoadCustomerRoomBooked();
															LoadCustomerCard(NewRoomCardDetail.CardIdentification);
															// Both access tables are emptied before
															// AddNewCommonAccessToCard and LoadAccessesForCard
															// fill them, so only this card's rows are listed.
															_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Clear();
															_mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Clear();
                                                            AddNewCommonAccessToCard(NewRoomCardDetail.ID);
                                                            grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                                            grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
															LoadAccessesForCard(NewRoomCardDetail.CardIdentification);
															grdRoomCardView.RefreshData();
															grpCard.Enabled = true;
															// Uses the CardLoaded field rather than
															// NewRoomCardDetail for the card state shown.
															DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
															// vede se in tale colonna c'è la tessere inserita nel lettore; se si --> evidenzio la colonna
															for (int i = 0; i < grdCustomerCardView.Columns.Count; i++)
															{
																// Focuses the card column whose edit button Tag
																// matches the inserted card's identification.
																// ColumnEdit must be a RepositoryItemButtonEdit with
																// a non-null Tag; otherwise the exception goes to
																// the outer catch, which logs it and reopens the
																// gate.
																if (((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)grdCustomerCardView.Columns[i].ColumnEdit).Buttons[0].Tag.ToString() == NewRoomCardDetail.CardIdentification.ToString())
																{
																	grdCustomerCardView.FocusedColumn = grdCustomerCardView.Columns[i];
																	break;
																}
															}
															ShowCardDetails(true, CardLoaded);

                                                            // _changeEvent is false exactly while the menu group
                                                            // and _currentNavGroupActive are switched to
                                                            // reception, then set back to true.
                                                            _changeEvent = false;
                                                            navLeftMenu.ActiveGroup = this.nvgReception;
                                                            _currentNavGroupActive = this.nvgReception.Name;
                                                            _changeEvent = true;
                                                            this.grpPlanner.Visible = false;
                                                            this.grpGestioneZone.Visible = false;
                                                            this.pnCustomerStaffDetails.Visible = true;
                                                            this.btnDettaglioCliente.Visible = true;
                                                            this.btnDettaglioCliente.Checked = true;
                                                            this.grpGrid.Visible = false;
                                                            this.btnAllMinusRoom.Visible = false;
                                                            this.btnAllPlusRoom.Visible = false;
												    }
												}
												else
												{
													CheckInOut ci = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
													ci.ShowDialog();
													ci.Close();
													ci.Dispose();
												}
											}
											else
											{
												// Staff cards require administration rights; without
												// them, the AccessDenied dialog is shown.
												if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.AdministrationSection))
												{
													if (LoadlstSurname(CustomerStaffTypeID.Staff, false))
													{
														lblCompanyFunction.Text = MultiLang.ml.ml_string(303, "Funzione");
														btnNewCustomerWriteCard.Enabled = true;
														btnNewCustomerWriteCard.Visible = true;
														btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_New_staff.png");
														btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(735, "Nuovo Personale");
														lblRoomBooked.Text = MultiLang.ml.ml_string(736, "Ambienti assegnati");
														btnOpenSearchRoom.Visible = false;
														btnDeleteRowRoom.Visible = false;
														// Loads the assigned-rooms grid settings before its
														// data, the same order the customer path uses for
														// bookings.
														LoadSettingsgrdRoomAssegned();
														LoadRoomAssigned();
														LoadCustomerCard(NewRoomCardDetail.CardIdentification);
														_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Clear();
														_mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Clear();
                                                        AddNewCommonAccessToCard(NewRoomCardDetail.ID);
                                                        grdCommonAccessesView.Appearance.FocusedRow.BackColor = System.Drawing.Color.White;
                                                        grdCommonAccessesView.Appearance.FocusedCell.BackColor = System.Drawing.Color.White;
														LoadAccessesForCard(NewRoomCardDetail.CardIdentification);
														grdRoomCardView.RefreshData();
														grpCard.Enabled = true;
														DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
														btnConfirmation.Visible = true;
														btnConfirmation.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
														btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
														// The work-list button, which reuses
														// btnDeleteBooking, is shown only under a hotel
														// licence.
														if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
														{
															this.btnDeleteBooking.Visible = true;
															this.btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
															this.btnDeleteBooking.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
														}
														else
															this.btnDeleteBooking.Visible = false;

														// Archived staff get BtnLockSetValue(true, false);
														// every other state gets (true, true).
														if (CustomerLoaded.State == CustomerStaffState.Archived)
															BtnLockSetValue(true, false);
														else
															BtnLockSetValue(true, true);
														DisplayStateStaff(CustomerLoaded.State);
														// vede se in tale colonna c'è la tessere inserita nel lettore; se si --> evidenzio la colonna
														for (int i = 0; i < grdCustomerCardView.Columns.Count; i++)
														{
															// The staff path matches the button Caption against
															// the card identification, whereas the customer path
															// matches the Tag.
															if (((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)grdCustomerCardView.Columns[i].ColumnEdit).Buttons[0].Caption == NewRoomCardDetail.CardIdentification.ToString())
															{
																grdCustomerCardView.FocusedColumn = grdCustomerCardView.Columns[i];
																break;
															}
														}
														_changeEvent = false;
														// Switches the menu to the administration group
														// under the same _changeEvent guard as the customer
														// path.
														navLeftMenu.ActiveGroup = this.nvgAmministrazione;
														_currentNavGroupActive = this.nvgAmministrazione.Name;
														_changeEvent = true;
														ShowCardDetails(false, CardLoaded);
														
														this.grpPlanner.Visible = false;
														this.grpGestioneZone.Visible = false;
														this.pnCustomerStaffDetails.Visible = true;
														this.btnAllMinusRoom.Visible = true;
														this.btnAllPlusRoom.Visible = true;
														btnDettaglioPersonaleListaLavori.Text = MultiLang.ml.ml_string(367, "Dettaglio Personale");
                                                        btnDettaglioPersonaleListaLavori.Visible = true;
														btnDettaglioPersonaleListaLavori.Checked = true;
														this.grpGrid.Visible = false;
													}
												}
												else
												{
													CheckInOut ci = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
													ci.ShowDialog();
													ci.Close();
													ci.Dispose();
												}

											}
                                            }
											// Closed and disposed whether or not the operator
											// confirmed, and on both the customer and staff paths.
											c.Close();
											c.Dispose();
											c = null;
										}
										else // la card non è valida. In,serimento in lista Check-In
										{															
											// An invalid card needs reception rights. Only a hotel
											// licence offers the check-in list; other licences do
											// nothing further here.
											if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
											{
												if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
												{
														CheckInOut m = new CheckInOut(CheckInOutDefaultFormType.CardInsertedGoCheckInList, "");
														m.ShowDialog();
														if (m.ConfirmationResult == true)
														{
															// Collapses the booking and client groups to their
															// header button height before the check-in grid is
															// shown.
															grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
															grpPrenotazioni.BackColor = System.Drawing.Color.Transparent;
															grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height);
															grpClienti.BackColor = System.Drawing.Color.Transparent;
															
															this.btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_Write_card.png");
															this.btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(737, "Attiva Tessera");
															btnNewCustomerWriteCard.Visible = true;
															btnNewCustomerWriteCard.Enabled = true;

															pnCustomerStaffDetails.Visible = false;

															this.btnBacktoStaffDetail.Enabled = true;
															this.btnBacktoStaffDetail.Visible = true;
															this.btnBacktoStaffDetail.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_Details_card.png");
															this.btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(739, "Dettaglio Card");
															this.btnPrintList.Visible = false;
															grpGrid.CaptionImage = Bitmap.FromFile(Application.StartupPath + "\\Icons\\TP_Checkinlist.png");
															grpGrid.Text = MultiLang.ml.ml_string(738, "Tessere per il Check-In");
															grpGrid.Visible = true;
															_changeEvent = false;
															navLeftMenu.ActiveGroup = this.nvgReception;
															_currentNavGroupActive = this.nvgReception.Name;
															_changeEvent = true;
															this.btnAllMinusRoom.Visible = false;
															this.btnAllPlusRoom.Visible = false;
															this.btnCheckIn.Checked = true;
															this.grpGestioneZone.Visible = false;
															this.grpVistaDettaglioCamera.Visible = false;
															this.grpPlanner.Visible = false;
															// Grid settings are loaded before the data. The
															// export button appears only if the check-in list
															// has at least one row.
															LoadSettingsCheckIn();
															LoadCustomerCheckIn("");
															if (this.grdCustomerCheckInGridView.RowCount > 0)
															{
																this.btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
																this.btnPrintList.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
																this.btnPrintList.Enabled = true;
																this.btnPrintList.Visible = true;
															}
															else
																this.btnPrintList.Visible = false;
															clientPanel.Visible = true;
															pnClearLeft.Visible = false;
														}
														m.Close();
														m.Dispose();
														m = null;
												}
											}
											else
											{
												CheckInOut ci = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
												ci.ShowDialog();
												ci.Close();
												ci.Dispose();
											}
								        }
									}
									else
									{
										//Non vi è alcuna card. Vengo mandato per forza in Reception-> Check-In -> Inserimento Nuovo cliente con scrittura tessera
										if (Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
										{
                                            if (Globals.KeyLicence_Type == Classes.SentinelHardwarekey.Licence_TypeVersion.Hotel)
                                            {
                                                CheckInOut m = new CheckInOut(CheckInOutDefaultFormType.CardInsertedGoCheckInList, "");
                                                m.ShowDialog();
                                                if (m.ConfirmationResult == true)
                                                {
                                                    grpPrenotazioni.Size = new Size(grpPrenotazioni.Width, btnPrenotazioni.Height);
                                                    grpPrenotazioni.BackColor = System.Drawing.Color.Transparent;
                                                    grpClienti.Size = new Size(grpClienti.Width, btnClienti.Height);
                                                    grpClienti.BackColor = System.Drawing.Color.Transparent;
                                                    this.btnNewCustomerWriteCard.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_Write_card.png");
                                                    this.btnNewCustomerWriteCard.Text = MultiLang.ml.ml_string(737, "Attiva Tessera");
                                                    btnNewCustomerWriteCard.Visible = true;
                                                    btnNewCustomerWriteCard.Enabled = true;
                                                    pnCustomerStaffDetails.Visible = false;

                                                    this.btnBacktoStaffDetail.Enabled = true;
                                                    this.btnBacktoStaffDetail.Visible = true;
                                                    this.btnBacktoStaffDetail.Image = System.Drawing.Image.FromFile(Application.StartupPath + "\\Icons\\BE_Details_card.png");
                                                    this.btnBacktoStaffDetail.Text = MultiLang.ml.ml_string(739, "Dettaglio Card");
                                                    this.btnPrintList.Visible = false;
                                                    grpGrid.CaptionImage = Bitmap.FromFile(Application.StartupPath + "\\Icons\\TP_Checkinlist.png");
                                                    grpGrid.Text = MultiLang.ml.ml_string(738, "Tessere per il Check-In");
                                                    grpGrid.Visible = true;
                                                    _changeEvent = false;
                                                    navLeftMenu.ActiveGroup = this.nvgReception;
                                                    _currentNavGroupActive = this.nvgReception.Name;
                                                    _changeEvent = true;
                                                    this.btnAllMinusRoom.Visible = false;
                                                    this.btnAllPlusRoom.Visible = false;
                                                    this.btnCheckIn.Checked = true;
                                                    this.grpGestioneZone.Visible = false;
                                                    this.grpVistaDettaglioCamera.Visible = false;
                                                    this.grpPlanner.Visible = false;
                                                    LoadSettingsCheckIn();
                                                    LoadCustomerCheckIn("");
                                                    if (this.grdCustomerCheckInGridView.RowCount > 0)
                                                    {
                                                        this.btnPrintList.Text = MultiLang.ml.ml_string(583, "Esporta Lista");
                                                        this.btnPrintList.Image = System.Drawing.Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Export_List.png"));
                                                        this.btnPrintList.Enabled = true;
                                                        this.btnPrintList.Visible = true;
                                                    }
                                                    else
                                                        this.btnPrintList.Visible = false;
                                                    clientPanel.Visible = true;
                                                    pnClearLeft.Visible = false;
                                                }
                                                m.Close();
                                                m.Dispose();
                                                m = null;
                                            }
                                        }
										else
										{
											CheckInOut ci = new CheckInOut(CheckInOutDefaultFormType.AccessDenied, "");
											ci.ShowDialog();
											ci.Close();
											ci.Dispose();
										}
									}
									// Reopens the gate only after every dialog on this path has
									// closed, so the next card read is accepted.
									Globals.CanElapsTimer = true;
									LastReadedCard = 0;
								}
							}
							catch (Exception ex)
							{
								if(Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
								// Reopening the gate here prevents a single failure from blocking
								// all later card reads.
								Globals.CanElapsTimer = true;
							}
						}
					}
			}

			/// <summary>
			/// Marshals to the UI thread like CardInserted, then casts CaseForm to
			/// CheckInOutDefaultFormType and shows that dialog modally with ExtraInfo. It is closed
			/// and disposed once the operator dismisses it.
			/// </summary>
			private void AddErroreBus(int CaseForm, string ExtraInfo)
			{
				try
				{
					if (this.InvokeRequired)
					{
						aprierrorebuscallback d = new aprierrorebuscallback(AddErroreBus);
						this.Invoke(d, new object[] { CaseForm, ExtraInfo});
					}
					else
					{
						CheckInOut dtrc = new CheckInOut((CheckInOutDefaultFormType)CaseForm, ExtraInfo);
						dtrc.ShowDialog();							
						dtrc.Close();
                        dtrc.Dispose();
					}
				}
				catch (Exception ex)
				{
					if(Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
				}
			}
			#endregion
    }
}
