/*
 * Handles clicks on the main form's planners. A double click on an appointment loads its customer,
 * or a no-name booking, into the customer details panel. A double click on an empty slot builds a
 * temporary reservation in the clicked room. A single click does one of three things: it switches
 * to the daily view of a clicked resource header, selects an appointment and sets the planner
 * buttons, or finishes a move when move mode is on. Every appointment carries an XML Description
 * holding ID_CUSTOMER and ID_SUITE_RESERVATION elements, with the reservation ID in the root's
 * first attribute. The methods share form state such as CustomerLoaded, CurrentSelectedApt and its
 * saved label, and the temporary appointment list.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

//BIG
using BIG.Static;
using BIG.Database.Classes;
using BIG.Static.Enum;

//DEV EXPRESS
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.Drawing;

using Melveto.WCSComponents;

namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
	{
		/// <summary>
		/// Set Layout toolbar based on the state of the loaded customer
		/// </summary>
		private void SetCustomerToolbarLayout()
		{
			//Checkout
			if (CustomerLoaded.State == CustomerStaffState.Archived)
			{
				// An archived customer still gets the check-out action, so the confirmation button
				// is reused with check-out text and icon. Image.FromFile throws if the file is
				// absent, so the icon must exist under Icons in the startup folder.
				this.btnConfirmation.Visible = true;
				this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
				this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));

				// The room check-in button is shown only when the scalar COUNT of
				// ENVIRONMENT_CUSTOMERS rows for this customer in the archived reservation state
				// is above zero. A count of 0 hides it.
				if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Archived) + "'")) > 0)
					this.btnCheckInRoom.Visible = true;
				else
					this.btnCheckInRoom.Visible = false;

				// The delete button is relabelled for deleting booking and card but is hidden in
				// this state.
				this.btnDeleteBooking.Text = ConstantsTranslatable.BtnDeleteBookingAndCard;
				this.btnDeleteBooking.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Cancel_Room.png"));
				this.btnDeleteBooking.Visible = false;

				// The check-in branch below calls this with false as the second argument. That
				// argument is the other difference between the two states.
				this.BtnLockSetValue(true, true);

				// Returning here keeps the fallback at the end from forcing the customer into the
				// Blocked state.
				return;
			}

			//Presnte senza Camera
			if (CustomerLoaded.State == CustomerStaffState.CheckIn)
			{
				// Uses the same archived-row count as the archived branch to decide whether room
				// check-in is offered.
				if (Convert.ToInt32(Globals.BigQuery.GetScalarRequestValue("COUNT(ID)", "ENVIRONMENT_CUSTOMERS", "ID_CUSTOMER=" + CustomerLoaded.ID + "AND STATE='" + EnumToString.ReservationStateAsString(ReservationState.Archived) + "'")) > 0)
					this.btnCheckInRoom.Visible = true;
				else
					this.btnCheckInRoom.Visible = false;

				this.btnConfirmation.Visible = true;
				this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
				this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));

				this.btnDeleteBooking.Visible = false;

				// The second argument is false here, unlike the archived branch.
				this.BtnLockSetValue(true, false);

				return;
			}

			//In loco con prenotazione
			CustomerLoaded.State = CustomerStaffState.Blocked;

			// Every state other than archived or check-in reaches this point and has just been set
			// to Blocked. From here the confirmation button offers check-in instead of check-out.
			this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckIn;
			this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkin.png"));
			this.btnDeleteBooking.Visible = true;
			this.btnBloc.Visible = false;

			// The Blocked state is displayed, and SaveCustomerStaffDetails then runs with the
			// state already changed on CustomerLoaded.
			this.DisplayStateCustomer(CustomerStaffState.Blocked);
			this.SaveCustomerStaffDetails();
		}

		/// <summary>
		/// Event by double click on a reservation in day planner
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PlannerControl_DoubleClick(Object sender, EventArgs e)
		{
			XmlElement Root;
			String IDCustomer;
			String IDSuiteReservation;
			int intIDSuiteReservation;
			// Stays null unless a lookup fills it. A null after the lookup is reported as a
			// reservation deleted by another user.
			SelraLio CurrentReservation = null;

			try
			{
				// With a selected appointment the double click opens it. With none, the else
				// branch creates a temporary reservation in the clicked slot.
				if (((SchedulerControl)sender).SelectedAppointments.Count > 0)
				{
					XmlDocument xmlDoc = new XmlDocument();
					// The appointment Description must be XML. A load failure or a missing element
					// throws and is only logged by the catch below.
					xmlDoc.Load(new StringReader(((SchedulerControl)sender).SelectedAppointments[0].Description));
					Root = xmlDoc.DocumentElement;
					// A root with no text content carries no reservation data, so the double click
					// does nothing.
					if (Root.InnerText == "")
						return;
					IDCustomer = Root.GetElementsByTagName("ID_CUSTOMER")[0].InnerText;
					IDSuiteReservation = Root.GetElementsByTagName("ID_SUITE_RESERVATION")[0].InnerText;

					// Customer IDs 0 and -1 mark appointments without a customer. "#" marks a
					// no-name reservation, handled further down.
					if (IDCustomer == "0" || IDCustomer == "-1") // No Customer reservations
						return;

					// A positive suite reservation ID selects the reservation directly. Otherwise
					// the reservation ID comes from the root's first attribute. For example, "12"
					// loads reservation 12, while "0" or a non-numeric value falls back to the
					// attribute.
					if (int.TryParse(IDSuiteReservation, out intIDSuiteReservation) && intIDSuiteReservation > 0)
					{
						Globals.BigQuery.GetReservationByID(intIDSuiteReservation, out CurrentReservation);
					}
					else
					{
						Globals.BigQuery.GetReservationByID(Convert.ToInt32(Root.Attributes[0].Value), out CurrentReservation);

						int CurrentEnvironment = 0;
						if (Globals.PlannerView == PlannerView.agenda)
							CurrentEnvironment = this.CurrentEnvironmentDailyPlanner;
						else
							CurrentEnvironment = Convert.ToInt32(((SchedulerControl)sender).SelectedResource.Id);
					}
					// A null reservation means the lookup found nothing, and the else branch
					// reports a deletion.
					if (CurrentReservation != null)
					{
						//se la prenotazione non è archiviata il flusso prosegue altrimenti viene bloccato
						if (CurrentReservation.State != ReservationState.Archived)
						{
							// The waiting form opens before the load. CloseFormWaiting also runs
							// in finally, so the form closes even on early returns and exceptions.
							Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(816, "Caricamento Dati Cliente/Utente"), ConstantsTranslatable.MessagePleaseWait);

							clientPanel.Visible = false;
							lblCISALockAccesses.Visible = false;

							btnDeleteSelectedArchivedRows.Visible = false;
							// The ribbon stays disabled while data loads and is enabled again once
							// the details panel is ready below.
							ribbon.Enabled = false;

							if (IDCustomer != "#") // Customer reservation
							{
								// A named customer replaces CustomerLoaded entirely, and automatic
								// surname search is turned off.
								Globals.BigQuery.GetCustomerStaffByID(Convert.ToInt32(IDCustomer), out CustomerLoaded, false);
								LoadlstSurname(CustomerStaffTypeID.Customer, false);

								this.AutoSearch = false;
								this.ShowSurnameButtons(AutoSearch);

								btnOpenSearchRoom.Visible = true;
								btnDeleteRowRoom.Visible = true;
							}
							else // Noname reservation
							{
								// An empty customer with ID 0 is created when none is loaded, the
								// loaded ID is below 1, or customerUnknown is set. Otherwise the
								// current customer is kept and customerUnknown becomes true, so
								// the next no-name double click takes this first path.
								if (CustomerLoaded == null || CustomerLoaded.ID < 1 || customerUnknown)
								{
									CustomerLoaded = new BIGCustomerStaffDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
									CustomerLoaded.ID = 0;
									this.LoadlstSurname(CustomerStaffTypeID.Customer, true);

									lueSurname.Text = String.Empty;
									txtSurname.Text = String.Empty;
									// An EditValue of -1 clears the lookup selection along with
									// both surname texts.
									lueSurname.EditValue = -1;

									this.AutoSearch = true;
								}
								else
								{
									LoadlstSurname(CustomerStaffTypeID.Customer, false);
									btnOpenSearchRoom.Visible = true;
									btnDeleteRowRoom.Visible = true;

									customerUnknown = true;
									this.AutoSearch = false;
								}

								this.ShowSurnameButtons(AutoSearch);

								//POPOLO LA GRIGLIA CON LA PRENOTAZIONE DELLA TEMPORANEA
								_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Clear();
								// The booked-room table has just been emptied. Its grid settings
								// and customer rooms are reloaded before the temporary
								// appointments are appended.
								LoadSettingsgrdRoomBooked();
								LoadCustomerRoomBooked();
								// Passing -1 together with the null CardLoaded leaves no card
								// attached to the no-name booking.
								this.LoadCustomerCard(-1);
								this.CardLoaded = null;

								btnOpenSearchRoom.Visible = true;
								btnDeleteRowRoom.Visible = true;
								for (Int32 idx = 0; idx < ObjTempAptPlanner.Count; idx++)
								{
									// Only temporary appointments without a positive suite
									// reservation ID become rows.
									if (ObjTempAptPlanner[idx].IDSuiteReservation < 1)
									{
										BIGEnvironmentDB env = null;
										Globals.BigQuery.GetEnvironmentByID(ObjTempAptPlanner[idx].IDEnvironment, out env);
										DataRow dr = _mDataSet.Tables[Globals.NameDataSetRoomBookedList].NewRow();
										dr["Room"] = env.NRoom;

										// Dates are parsed with the Italian culture, so the stored
										// strings are read in day-month order.
										DateTime ArrivalDate = Convert.ToDateTime(ObjTempAptPlanner[idx].ArrivalDate, BIG.Static.BIG.ITCultureInfo());
										DateTime DepartureDate = Convert.ToDateTime(ObjTempAptPlanner[idx].DepartureDate, BIG.Static.BIG.ITCultureInfo());

										// Each date is built by hand as day/month/year, and each
										// time as hour:minute, padded to two digits. For example,
										// day 5 and month 3 give 05/03, and hour 9 with minute 5
										// gives 09:05.
										dr["ArrivalDate"] = ArrivalDate.Date.Day.ToString("D2") + "/" + ArrivalDate.Date.Month.ToString("D2") + "/" + ArrivalDate.Date.Year.ToString("D2");
										dr["ArrivalTime"] = ArrivalDate.Hour.ToString("00") + ":" + ArrivalDate.Minute.ToString("00");
										dr["DepartureDate"] = DepartureDate.Date.Day.ToString("D2") + "/" + DepartureDate.Date.Month.ToString("D2") + "/" + DepartureDate.Date.Year.ToString("D2");
										dr["DepartureTime"] = DepartureDate.Hour.ToString("00") + ":" + DepartureDate.Minute.ToString("00");

										// The temporary appointment's ID goes in the Guid column,
										// tying the grid row back to its entry in
										// ObjTempAptPlanner.
										dr["Guid"] = ObjTempAptPlanner[idx].ID;
										dr["StateBooking"] = (int)ObjTempAptPlanner[idx].State;
										dr["AutomaticCheckOut"] = ObjTempAptPlanner[idx].AutoCheckOut;
										dr["AutomaticCheckIn"] = ObjTempAptPlanner[idx].AutoCheckIn;

										_mDataSet.Tables[Globals.NameDataSetRoomBookedList].Rows.Add(dr);
									}
								}

								// The grid must be refreshed because rows were added straight to
								// the data table.
								grdRoomBookedAssignedControl.RefreshDataSource();
							}

							// The planner is hidden and the customer details panel is shown in its
							// place.
							this.grpPlanner.Visible = false;
							this.pnCustomerStaffDetails.Visible = true;
							this.btnDettaglioCliente.Visible = true;
							this.btnDettaglioCliente.Checked = true;

							this.grpGrid.Visible = false;
							// Clearing the selection stops a later planner click from treating
							// this appointment as the one being moved.
							CurrentSelectedApt = null;

							//Abilito nel ribbon menu
							ribbon.Enabled = true;
							clientPanel.Visible = true;

							// Only a customer with a positive ID is saved and offered
							// confirmation. The empty no-name customer with ID 0 gets cleared
							// fields and no check-in button.
							if (CustomerLoaded.ID > 0)
							{
								this.SaveCustomerStaffDetails();
								btnConfirmation.Visible = true;
							}
							else
							{
								btnConfirmation.Visible = false;
								this.btnCheckInRoom.Visible = false;
								EmptyCustomerStaffFields(sender);
							}

							//Chiudo la form di attesa
							CloseFormWaiting();

							// Focus goes to whichever surname editor is visible: the lookup, with
							// its popup closed, or the plain text box.
							if (lueSurname.Visible)
							{
								this.lueSurname.Focus();
								this.lueSurname.ClosePopup();
							}
							else
								this.txtSurname.Focus();
						}
						else
						{
							// An archived reservation is not opened. The user is told, and the
							// removal handling runs as for a deleted one.
							MessageBox.Show(MultiLang.ml.ml_string(1259, "La prenotazione è stata archiviata da un altro utente!!!"));
							this.ReservationRemovedByOtherUser();
						}
					}
					else
					{
						MessageBox.Show(MultiLang.ml.ml_string(1258, "La prenotazione è stata eliminata da un altro utente!!!"));
						this.ReservationRemovedByOtherUser();
					}

				}
				else //create new reservation
				{
					// In agenda view the room comes from the daily planner's field. In other views
					// it comes from the selected resource's ID.
					int CurrentEnvironment = 0;

					if (Globals.PlannerView == PlannerView.agenda)
						CurrentEnvironment = CurrentEnvironmentDailyPlanner;
					else
						CurrentEnvironment = Convert.ToInt32(((SchedulerControl)sender).SelectedResource.Id);

					// A room ID of 0 means no room, so no reservation is created.
					if (CurrentEnvironment > 0)
					{
						DateTime startApp = DateTime.MinValue;
						DateTime endApp = DateTime.MaxValue;

						// The time view books whole days. The start and end dates come from the
						// selection, and the hours and minutes come from the default "HH:mm"
						// settings, split at the first colon. For example, "11:00" gives hour 11
						// and minute 0. A value without a colon throws and is only logged.
						if (Globals.PlannerView == PlannerView.time)
						{
							startApp = new DateTime
							(
								((SchedulerControl)sender).SelectedInterval.Start.Year,
								((SchedulerControl)sender).SelectedInterval.Start.Month,
								((SchedulerControl)sender).SelectedInterval.Start.Day,
								Convert.ToInt32(Globals.DefaultArrivalTime.Substring(0,
								Globals.DefaultArrivalTime.IndexOf(':'))),
								Convert.ToInt32(Globals.DefaultArrivalTime.Substring(Globals.DefaultArrivalTime.
								IndexOf(':') + 1)), 0
							);
							endApp = new DateTime
							(
								((SchedulerControl)sender).SelectedInterval.End.Year,
								((SchedulerControl)sender).SelectedInterval.End.Month,
								((SchedulerControl)sender).SelectedInterval.End.Day,
								Convert.ToInt32(Globals.DefaultDepartureTime.Substring(0,
								Globals.DefaultDepartureTime.IndexOf(':'))),
								Convert.ToInt32(Globals.DefaultDepartureTime.Substring(Globals.DefaultDepartureTime.
								IndexOf(':') + 1)), 0
							);
						}
						else
						{
							// The other views start at the clicked hour and minute, with seconds
							// set to zero.
							startApp = new DateTime
							(
								((SchedulerControl)sender).SelectedInterval.Start.Year,
								((SchedulerControl)sender).SelectedInterval.Start.Month,
								((SchedulerControl)sender).SelectedInterval.Start.Day,
								((SchedulerControl)sender).SelectedInterval.Start.Hour,
								((SchedulerControl)sender).SelectedInterval.Start.Minute, 0
							);

							// The default length is one hour, cut back to the room's working end.
							// For example, a start at 17:30 with an end of 18:00 gives 18:00
							// instead of 18:30.
							endApp = startApp.AddHours(1);
							if (WorkingHourEnvironments.ContainsKey(CurrentEnvironment))
							{
								// An EndHour of 24 cannot be a DateTime hour, so it becomes
								// midnight of the next day plus EndMinute.
								DateTime max = WorkingHourEnvironments[CurrentEnvironment].EndHour == 24 ? new DateTime(startApp.AddDays(1).Year, startApp.AddDays(1).Month, startApp.AddDays(1).Day, 0, WorkingHourEnvironments[CurrentEnvironment].EndMinute, 0) : new DateTime(endApp.Year, endApp.Month, endApp.Day, WorkingHourEnvironments[CurrentEnvironment].EndHour, WorkingHourEnvironments[CurrentEnvironment].EndMinute, 0);
								endApp = new DateTime(Math.Min(endApp.Ticks, max.Ticks));
							}
						}
						// Only the start time is checked against the room's working hours. A start
						// outside them shows a message and creates nothing.
						if (WorkingHourEnvironments.ContainsKey(CurrentEnvironment) && !WorkingHourEnvironments[CurrentEnvironment].IsWorkingTime(startApp.Hour, startApp.Minute, true, false, false))
						{
							MessageBox.Show(MultiLang.ml.ml_string(10270, "Impossibile effettuare una nuova prenotazione su questa stanza poichè il periodo indicato non è prenotabile!"));
							return;
						}
						else
							this.PlannerControl_CreateTemporaryReservation(startApp, endApp, CurrentEnvironment);
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged only. Without a logger, the null-conditional call makes
				// this a silent skip.
				Globals.BigLogger?.LogException(ex);
			}
			finally
			{
				CloseFormWaiting();
			}
		}

		/// <summary>
		/// Controlla che non ci siano più precondizionamenti da eseguire dopo l'esecuzione di un precondizionamento
		/// </summary>
		/// <param name="CurrentReservation">Prenotazione</param>
		/// <param name="CurrentEnvironment">Camera</param>
		/// <param name="ShowWaitingMessage">Aprire il pannello dei messaggi</param>
		private void CheckExecutionPreconditioningAfterMoveOrEdit(SelraLio CurrentReservation, BIGEnvironmentDB CurrentEnvironment, bool ShowWaitingMessage = true)
		{
			try
			{
				// Callers already showing progress pass false to skip the waiting form and panel
				// switching, and finally then skips their undo.
				if (ShowWaitingMessage)
				{
					Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);
					// DoEvents lets the waiting form paint before the blocking calls below.
					Application.DoEvents();
					this.ShowMelvetoPanel();
				}

				//in caso di un precondizionameto subito dopo l'effettuazione della prenotazione
				//che non è possibile eseguire con srvWCSLogic in quanto la prenotazione non è
				//ancora stata creata
				//eseguiamo l'azione

				Int64 CustIdEvent;

				int count = 0;

				// A pending end logic is requested straight away with the payload
				// logic|True|reservation|room. For example, logic 7, reservation 42 and room 3
				// give "7|True|42|3".
				if (CurrentReservation.IDBigLogicPreconditioningEnd > 0)
				{
					Globals.BigLogger?.LogAlways(CurrentReservation.GetPreConditioningEndExecutionMessage());
					Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_REQUEST_EXECLOGIC", CurrentReservation.IDBigLogicPreconditioningEnd + "|" + true + "|" +
						CurrentReservation.ID + "|" + CurrentReservation.IDEnvironment, 0, "STRING", out CustIdEvent, BIGServer3.Priority.prLow, "srvWCSService");

					Application.DoEvents();

					// Waits 40 rounds of 50 ms, about two seconds, while still pumping UI
					// messages, giving the request time to be handled.
					while (count < 40)
					{
						Thread.Sleep(50);
						Application.DoEvents();
						count++;
					}
				}

				//per memorizzare nella DB la stanza della prenotazione
				CurrentReservation.NRoom = CurrentEnvironment.NRoom;
				Application.DoEvents();

				// Start logics are updated before end logics. Both are bound to this user, room
				// and reservation.
				Globals.BigQuery.UpdatePreConditioningLogics(Globals.CurrentUserLogged.Username, CurrentEnvironment, CurrentReservation.ID);
				Application.DoEvents();

				Globals.BigQuery.UpdatePreConditioningEndLogics(Globals.CurrentUserLogged.Username, CurrentEnvironment, CurrentReservation.ID);
				Application.DoEvents();

				// Asks the service for a logics refresh so the updates just made are picked up
				// before the checks below.
				Globals.BIGSrv3.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_BIGLOGICS_REFRESH",
						"True", 10, "STRING", out CustIdEvent, BIGServer3.Priority.prLow, "srvWCSService");
				Application.DoEvents();

				//se il precondizionamento esiste
				if (Globals.BigQuery.GetReservationByID(CurrentReservation.ID, out CurrentReservation))
				{
					// Both checks run when either logic ID is positive, followed by another wait
					// of about two seconds.
					if (CurrentReservation.IDBigLogicPreconditioning > 0 || CurrentReservation.IDBigLogicPreconditioningEnd > 0)
					{
						//esegue i precondizionamenti in inizio
						Globals.BigQuery.CheckForPreconditioningExecution(ref Globals.BIGSrv3, CurrentReservation, CurrentEnvironment, 1);
						Application.DoEvents();

						//esegue i precondizionamenti in uscita
						Globals.BigQuery.CheckForPreconditioningEndExecution(ref Globals.BIGSrv3, CurrentReservation, CurrentEnvironment, 1, false);

						count = 0;
						while (count < 40)
						{
							Thread.Sleep(50);
							Application.DoEvents();
							count++;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
			finally
			{
				// The waiting form is closed and the client panel restored only when this method
				// opened them.
				if(ShowWaitingMessage)
				{
					this.CloseFormWaiting();
					Application.DoEvents();
					this.ShowClientPanel();
				}
			}

		}

		/// <summary>
		/// Displays an event when clicking on the planner control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PlannerControl_MouseClick(object sender, MouseEventArgs e)
		{
			try
			{
				//Se appartiene l'evento ad una parte differente dello scheduler non procede
				SchedulerHitInfo hi = null;
				// A null MouseEventArgs leaves the hit info null, so the resource header branch
				// cannot run.
				if (e != null)
					hi = ((SchedulerControl)sender).ActiveView.ViewInfo.CalcHitInfo(e.Location, false);

				// A click on a resource header with a positive ID switches to the agenda view of
				// that room, starting today.
				if (hi != null && hi.HitTest == SchedulerHitTest.ResourceHeader)
				{
					if (Convert.ToInt32(((ResourceHeader)hi.ViewInfo).Resource.Id) > 0)
					{
						if (Globals.frmMessageWaiting != null)
							Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingPlanner, ConstantsTranslatable.MessagePleaseWait);

						Application.DoEvents();

						Globals.PlannerView = PlannerView.agenda;
						this.plannerViewDays.Checked = false;
						this.plannerViewTime.Checked = false;
						this.plannerViewAgenda.Checked = true;
						this.DailyPlannerControl.Start = DateTime.Today;

						this.ReloadDailyPlannerViewOnChangeEnvironment(Convert.ToInt32(((ResourceHeader)hi.ViewInfo).Resource.Id));

						//Chiudo la form di attesa
						this.CloseFormWaiting();
						ShowClientPanel();
					}
				}
				else if (((SchedulerControl)sender).SelectedAppointments.Count > 0)
				{
					// The label saved from the previous selection is written back before the new
					// appointment becomes current.
					if (CurrentSelectedApt != null)
						CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;

					CurrentSelectedApt = PlannerStorage.CreateAppointment(AppointmentType.Normal);
					CurrentSelectedApt = ((SchedulerControl)sender).SelectedAppointments[0];

					CurrentAptBeginOfOperation = PlannerStorage.CreateAppointment(AppointmentType.Normal);
					// A copy of the appointment, as it was when selected, is kept beside the live
					// one.
					CurrentAptBeginOfOperation = ((SchedulerControl)sender).SelectedAppointments[0].Copy();
					// The label is saved before StatusKey is changed, so the next selection can
					// restore it.
					CurrentSelectedAptLabelID = Convert.ToInt32(CurrentSelectedApt.LabelKey);

					CurrentSelectedApt.StatusKey = 1;

					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.Load(new StringReader(CurrentSelectedApt.Description));
					XmlElement Root = xmlDoc.DocumentElement;
					// The planner buttons are enabled from the appointment's XML.
					EnableButtonsPlanner(Root);
				}
				else
				{
					// A click on empty space either completes a pending move or disables every
					// booking operation.
					if (btnMoveBooking.Checked)
					{
						if (CurrentSelectedApt != null)
						{
							int CurrentEnvironment = 0;

							if (Globals.PlannerView == PlannerView.agenda)
								CurrentEnvironment = CurrentEnvironmentDailyPlanner;
							else
								CurrentEnvironment = Convert.ToInt32(((SchedulerControl)sender).SelectedResource.Id);
							// A room ID of 0 cancels move mode without moving.
							if (CurrentEnvironment == 0)
							{
								btnMoveBooking.Checked = false;
								return;
							}

							DateTime startMovedApt = DateTime.MinValue;
							DateTime endMovedApt = DateTime.MaxValue;

							// The time view reads default times from SETTINGS, falling back to
							// "11:00" and "9:30". The end is then pushed by the whole days of the
							// original duration, so a 3-day booking departs 3 days after the
							// clicked cell's end date.
							if (Globals.PlannerView == PlannerView.time)
							{
								string DefaultArrivalTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultArrivalTime", "VALUE", "11:00");
								string DefaultDepartureTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDepartureTime", "VALUE", "9:30");

								startMovedApt = new DateTime
								(
									hi.ViewInfo.Interval.Start.Year,
									hi.ViewInfo.Interval.Start.Month,
									hi.ViewInfo.Interval.Start.Day,
									Convert.ToInt32(DefaultArrivalTime.Substring(0, DefaultArrivalTime.IndexOf(':'))),
									Convert.ToInt32(DefaultArrivalTime.Substring(DefaultArrivalTime.IndexOf(':') + 1)), 0
								);

								endMovedApt = new DateTime
								(
									hi.ViewInfo.Interval.End.Year,
									hi.ViewInfo.Interval.End.Month,
									hi.ViewInfo.Interval.End.Day,
									Convert.ToInt32(DefaultDepartureTime.Substring(0, DefaultDepartureTime.IndexOf(':'))),
									Convert.ToInt32(DefaultDepartureTime.Substring(DefaultDepartureTime.IndexOf(':') + 1)), 0
								);
								endMovedApt = endMovedApt.AddDays(CurrentSelectedApt.Duration.Days);
							}
							else
							{
								// The other views start at the clicked cell and end on the cell's
								// start date at the cell's end time.
								startMovedApt = new DateTime
								(
									hi.ViewInfo.Interval.Start.Year,
									hi.ViewInfo.Interval.Start.Month,
									hi.ViewInfo.Interval.Start.Day,
									hi.ViewInfo.Interval.Start.Hour,
									hi.ViewInfo.Interval.Start.Minute, 0
								);
								endMovedApt = new DateTime
								(
									hi.ViewInfo.Interval.Start.Year,
									hi.ViewInfo.Interval.Start.Month,
									hi.ViewInfo.Interval.Start.Day,
									hi.ViewInfo.Interval.End.Hour,
									hi.ViewInfo.Interval.End.Minute, 0
								);

								// Adding the duration minus 15 minutes keeps the length when the
								// cell spans 15 minutes. For example, a 10:00–10:15 cell with a
								// 2-hour booking ends at 12:00.
								endMovedApt = endMovedApt.AddMinutes(CurrentSelectedApt.Duration.TotalMinutes - 15);
							}

							this.MoveReservationInPlanner(CurrentSelectedApt, CurrentEnvironment, startMovedApt, endMovedApt);
						}
						else
						{
							if (CurrentSelectedApt != null)
							{
								CurrentSelectedApt.LabelKey = CurrentSelectedAptLabelID;
								CurrentSelectedApt = null;
								CurrentAptBeginOfOperation = null;
							}

							// With nothing selected, the planner button group is disabled and move
							// mode is left.
							grpButtonPlanner.Enabled = false;
							btnMoveBooking.Checked = false;
						}
					}
					else
					{
						// A plain click on empty space leaves no appointment to act on, so every
						// operation button is disabled.
						btnDeleteBookingOperations.Enabled = false;
						btnPrevDayEnd.Enabled = false;
						btnPrevDayStart.Enabled = false;
						btnNextDayEnd.Enabled = false;
						btnNextDayStart.Enabled = false;
						btnDeleteBook.Enabled = false;
						btnMoveBooking.Enabled = false;
						btnMoveBooking.Checked = false;
						btnConfirmationBooking.Enabled = false;
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}

		/// <summary>
		/// Enable button list in ribbon menu
		/// </summary>
		/// <param name="Root">Reservation text</param>
		private void EnableButtonsPlanner(XmlElement Root)
		{
			SelraLio CurrentReservation;
			BIGEnvironmentDB CurrentEnvironment = null;
			String LoggedSurname = null;
			CustomerStaffState LoggedState = default(CustomerStaffState);

			try
			{
				CurrentReservation = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);

				// An empty root enables the button group without changing the individual buttons.
				if (Root.InnerText == "")
				{
					grpButtonPlanner.Enabled = true;
				}
				else
				{
					// The reservation ID comes from the root's first attribute. A null result
					// leaves every button unchanged.
					Globals.BigQuery.GetReservationByID(Convert.ToInt32(Root.Attributes[0].Value), out CurrentReservation);

					if (CurrentReservation != null)
					{
						string strIDSuiteReservation = Root.GetElementsByTagName("ID_SUITE_RESERVATION")[0].InnerText;
						
						// A checked-in reservation may only be moved or have its end day shifted.
						if (CurrentReservation.State == ReservationState.CheckIn) // Checkin, only move and end date changes allowed
						{
							btnDeleteBookingOperations.Enabled = false;
							btnPrevDayEnd.Enabled = true;
							btnPrevDayStart.Enabled = false;
							btnNextDayEnd.Enabled = true;
							btnNextDayStart.Enabled = false;
							btnDeleteBook.Enabled = false;
							btnMoveBooking.Enabled = true;
							btnMoveBooking.Checked = false;
							btnConfirmationBooking.Enabled = false;
						}
						else
						{
							Globals.BigQuery.GetEnvironmentByID(CurrentReservation.IDEnvironment, out CurrentEnvironment);

							btnDeleteBookingOperations.Enabled = false;
							btnPrevDayEnd.Enabled = true;
							btnPrevDayStart.Enabled = true;
							btnNextDayEnd.Enabled = true;
							btnNextDayStart.Enabled = true;
							btnDeleteBook.Enabled = true;
							btnMoveBooking.Enabled = true;
							btnMoveBooking.Checked = false;

							// Confirmation is offered only for archived reservations. Deleting
							// booking operations stays disabled in both branches.
							if (CurrentReservation.State == ReservationState.Archived)
								btnConfirmationBooking.Enabled = true;
							else
								btnConfirmationBooking.Enabled = false;
						}

						// Without a positive suite reservation ID, the group is disabled only when
						// the reservation's customer is checked in. A failed lookup enables it. A
						// positive suite ID always disables it, and a non-numeric value throws and
						// is logged.
						if (Convert.ToInt32(strIDSuiteReservation) < 1)
						{
							if (Globals.BigQuery.GetCustomerStaffSurnameAndStateByID(CurrentReservation.IDCustomer, out LoggedSurname, out LoggedState))
							{
								if (LoggedState == CustomerStaffState.CheckIn)
									grpButtonPlanner.Enabled = false;
								else
									grpButtonPlanner.Enabled = true;
							}
							else
								grpButtonPlanner.Enabled = true;
						}
						else
						{
							grpButtonPlanner.Enabled = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex);
			}
		}
	}
}
