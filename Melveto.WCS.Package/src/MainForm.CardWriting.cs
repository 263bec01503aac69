/*
 * Programs a card through the card programmer gateway and then saves card and customer state and
 * refreshes the form. WriteCard sends a fixed sequence of commands with WriteWaiting at system
 * priority and checks each blocking Result before going on. It shares the gateway's
 * TransactTimeout with ExecCARDPROGRAMMER_AC_CISA_CLEARDATA: both raise it to 30000 around CISA
 * commands and set it back to 10000. CurrentCardToWrite is set before the base data is sent and
 * read again at the end to reload the card on screen. Application.DoEvents calls between the
 * blocking steps keep the window responsive.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;

using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraNavBar;
using DevExpress.XtraTreeList;
using DevExpress.XtraScheduler;


using BIG.Gateways.Classes;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using BIG.Database;
using Melveto.Classes;

namespace Melveto.WCS.Package
{
    public partial class MainForm : RibbonForm
    {
		/// <summary>
		/// Writes the card in steps: reset the access-control and EP sections, write the base card
		/// data, optionally write the CISA sector, then update records and the screen for the
		/// caller named by From. Each early failure shows its error dialog, re-enables the form and
		/// returns before any record is saved. Any exception is logged, the timeout set back, the
		/// form re-enabled, the wait form closed and the write error shown.
		/// </summary>
		private void WriteCard(ref BIGCardDB CardToWrite, BIGCustomerStaffDB CustomerOfCardsToWrite, MainForm.CardWriteFrom From)
        {
            // Any exception from any step, including the record saves and screen updates after a
            // good write, lands in the catch below, which also sets the timeout back to 10000
            // because it may have been left at 30000.
            try
            {

				// Baseline timeout for the plain commands; the CISA commands below raise it to
				// 30000 and set it back afterwards.
				Globals.CardProgrammerGateway.TransactTimeout = 10000;
				
				//0007634: Verificare lo stato del Cardprogrammer prima di programmare il badge #
				Application.DoEvents();
				// The reset is attempted in two tries: AC_REINITIALIZE first, and AC_INITIALIZE
				// only if that fails; the write stops only when both fail. Example: REINITIALIZE
				// false, INITIALIZE true, so control goes on to the EP step.
				Globals.BigLogger.Log(1, "writing CARDPROGRAMMER_AC_REINITIALIZE");
				// Receives the packet id from every WriteWaiting call below; the same variable is
				// reused for each command.
				long _pktId;
				if (!Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "AC_REINITIALIZE", "", BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
				{
					Application.DoEvents();
					if (!Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "AC_INITIALIZE", "", BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
					{
						this.Enabled = true;
						this.CloseFormWaiting();
						// ShowDialog blocks until the user closes the error form, and only then is
						// it closed, disposed and the method left.
						var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.CardInitError);
						_checkForm.ShowDialog();
						_checkForm.Close();
						_checkForm.Dispose();
						return;
					}
					Application.DoEvents();
				}
				Application.DoEvents();
				// The EP section uses the same fallback order as the access-control section:
				// reinitialize, then initialize, then abort.
				Globals.BigLogger.Log(1, "writing CARDPROGRAMMER_EP_REINITIALIZE");
				if (!Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "EP_REINITIALIZE", "", BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
				{
					Application.DoEvents();
					if (!Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "EP_INITIALIZE", "", BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
					{
						this.Enabled = true;
						this.CloseFormWaiting();
						var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.CardInitError);
						_checkForm.ShowDialog();
						_checkForm.Close();
						_checkForm.Dispose();
						return;
					}
					Application.DoEvents();
				}
                // Kept so that the reload at the end of the method uses the card that was just
                // written.
                CurrentCardToWrite = CardToWrite;
                Application.DoEvents();
				
				// The base data combines the plant code, the card number and type, and the fixed
				// expiration constant from AccessControl; the same text is logged before and after
				// sending.
				string strCardData = AccessControl.MakeCardDataWCP(Globals.PlantCode, CardToWrite.CardNumber, CardToWrite.CardType, AccessControl.CARDEXPIRATIONDATE);
				Globals.BigLogger.Log(1, "Writing Card" + strCardData);

				Application.DoEvents();
				// If the base data fails, the CISA sector is never attempted and no record is
				// changed.
				if (!Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "AC_CARDDATA", strCardData, BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "").Result)
				{
					Globals.BigLogger.Log(1, "Writing Card not ok " + strCardData);
					
					this.Enabled = true;
					this.CloseFormWaiting();
					var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.CardWriteError);
					_checkForm.ShowDialog();
					_checkForm.Close();
					_checkForm.Dispose();
					return;
				}
				Globals.BigLogger.Log(1, "Writing Card ok " + strCardData);
                Application.DoEvents();

                // The CISA sector is handled only when the CISA interface is active and at least
                // one of these holds: a CISA device exists, categories are configured, or zones
                // are configured.
                Application.DoEvents();
                //CISA sector
				if ((Globals.CISA_AccessControlInterfaceActive && (Globals.ExistCISADevice || 
					(Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0) ||
					(Globals.CISA_Zones != null && Globals.CISA_Zones.Count > 0))))
				{
					// Each option flag is true when the card's CISAOptions contains the decimal
					// text of that option's integer value.
					bool _cisaCategoryR32found = CardToWrite.CISAOptions.Contains(Convert.ToString((int)CISAOption.GetRightsOverNoOfUnlockings));
					bool _cisaCategoryCTLighting = CardToWrite.CISAOptions.Contains(Convert.ToString((int)CISAOption.IssueOfLightingTropCommands));
					bool _cisaCategoryCUT = CardToWrite.CISAOptions.Contains(Convert.ToString((int)CISAOption.EnableHotelService));
					
					//get first climate pannel timeshift
					string _timeshiftcisaString = "";
					string _cisaRoomClassification = "";
					List<BIGCardEnvironmentDB> _temp1__ = new List<BIGCardEnvironmentDB>();
					BIGEnvironmentDB _environment = null;
					if (Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD = " + CardToWrite.ID.ToString() + " AND ID_ENVIRONMENT IN (SELECT DISTINCT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT = " + ((int) EnvironmentType.ClimaFCU).ToString() + ") AND VALID = 1", out _temp1__) && 
						Globals.BigQuery.GetEnvironmentByID(_temp1__[0].IDEnvironment, out _environment))
					{
						_cisaRoomClassification = _environment.CustomDescription;
						// A time slot id of 1 is not converted, which leaves the string empty so
						// the loop below or the fallback can fill it.
						if (_temp1__[0].IDTimeSlot2 != 1)
							_timeshiftcisaString = Globals.BigQuery.GetCISATimeShiftAsString(_temp1__[0].IDTimeSlot2);
					}
					Application.DoEvents();
					
					List<string> _zoneToSend = new List<string>();					
					List<BIGCardEnvironmentDB> _cardEnvironments = new List<BIGCardEnvironmentDB>();
					if (Globals.BigQuery.GetCardEnvironmentByIDCard(CardToWrite.ID, out _cardEnvironments))
					{
						// Each valid environment link of the card is checked, and zones and a
						// possible timeshift are collected from it.
						for (int i = 0; i < _cardEnvironments.Count; i++)
						{
							Application.DoEvents();
							if (_cardEnvironments[i].IsValid && Globals.BigQuery.GetEnvironmentByID(_cardEnvironments[i].IDEnvironment, out _environment))
							{
								// Relay-control environments always pass this filter; Room
								// environments pass only if the CISA device query for them
								// succeeds; every other type is skipped.
								if (_environment.TypeEnvironment != EnvironmentType.ElectricityRelayControl)
								{
									if (_environment.TypeEnvironment != EnvironmentType.Room)
										continue;
									List<BIGDeviceDB> _listDevices = new List<BIGDeviceDB>();
									if (!Globals.BigQuery.GetDevicesByManufacturerSystemAndWhere(ManufacturerSystem.CISA, " DEVICES.ID IN (SELECT ID_dEVICE FROM ENVIRONMENT_DEVICES WHERE ID_ENVIRONMENT = " + _environment.ID.ToString() + ")", out _listDevices))
										continue;
								}
								// Non-guest cards collect relay environments by CustomDescription,
								// and guest cards collect rooms by NRoom. A guest relay or a
								// non-guest room adds no zone but can still supply the timeshift.
								if (_environment.TypeEnvironment == EnvironmentType.ElectricityRelayControl && CardToWrite.CardType != CardType.Guest)
									_zoneToSend.Add(_environment.CustomDescription);
								else if (CardToWrite.CardType == CardType.Guest && _environment.TypeEnvironment == EnvironmentType.Room)
									_zoneToSend.Add(_environment.NRoom);

								// Only the first non-1 time slot found is used, so a timeshift
								// taken from the climate environment above takes priority over any
								// from this loop.
								if (_cardEnvironments[i].IDTimeSlot2 != 1)
									if (_timeshiftcisaString == "")
										_timeshiftcisaString = Globals.BigQuery.GetCISATimeShiftAsString(_cardEnvironments[i].IDTimeSlot2);
							}
						}
					}
					// Fallback timeshift used when no environment supplied one.
					if (_timeshiftcisaString == "")
						_timeshiftcisaString = "1111111%00:00%23:45%00:00%23:45";

					// With neither a classification nor any zone, the CISA data on the card is
					// cleared instead of written.
					if (_cisaRoomClassification != "" || _zoneToSend.Count > 0)
					{
						// When CISA operation is disabled, nothing is sent to CISA; the failure is
						// logged and shown, and the flow still goes on to the common save below.
						if (Globals.CISA_EnableCISAOperation)
						{
							if (_zoneToSend.Count > 0)
							{
								// The card type is reduced to 0 when the CardType's integer value
								// is 0 and to 1 otherwise, and is cast back to CardType for the
								// payload.
								byte cardtype = (byte)((uint) CardToWrite.CardType > 0U ? 1 : 0);

								DateTime _now = DateTime.Now;
								// The start is moved only when it is already in the past and
								// CISANCopy is below 2. The new start is now minus the encoder
								// delta, pushed 10 seconds later when its seconds exceed 50.
								// Example: delta 0 at 10:00:55 gives 10:01:05.
								if (CardToWrite.ValidFromDate.CompareTo(_now) < 0 && CardToWrite.CISANCopy < 2)
								{
									CardToWrite.ValidFromDate = _now.AddSeconds(-1 * _cisaEncoderTimestampDeltaSeconds);

									if (CardToWrite.ValidFromDate.Second > 50)
										CardToWrite.ValidFromDate = CardToWrite.ValidFromDate.AddSeconds(10);
											
									// Shows the new start as dd/MM/year and HH:mm; the D2 format
									// pads to at least two digits, so a four-digit year prints in
									// full.
									this.txtStartValidityDateTimeCISA.Text = CardToWrite.ValidFromDate.Day.ToString("D2") + "/" +
										CardToWrite.ValidFromDate.Month.ToString("D2") + "/" +
										CardToWrite.ValidFromDate.Year.ToString("D2");
									this.txtStartValidityTimeCISA.Text = CardToWrite.ValidFromDate.Hour.ToString("D2") + ":" +
										CardToWrite.ValidFromDate.Minute.ToString("D2");
								}

                                // The date written to CISA starts as the card's expiration and is
                                // adjusted below by card type.
                                CardToWrite.ExpirationDateWrittenCISA = CardToWrite.ExpirationDate;

                                bool bExceedingAllowedDurationOfCard58Months = false;
                                if (CardToWrite.CardType != CardType.Guest)
								{
                                    // Non-guest cards keep the expiration day but always expire at
                                    // 23:45:00 on that day.
                                    CardToWrite.ExpirationDateWrittenCISA = new DateTime(CardToWrite.ExpirationDateWrittenCISA.Year, CardToWrite.ExpirationDateWrittenCISA.Month, CardToWrite.ExpirationDateWrittenCISA.Day, 23, 45, 0);
                                }
                                else
                                {
                                    // A guest span of more than 365 whole days is capped at start
                                    // plus 365 days, keeping the expiration's time of day.
                                    // Example: start at 10:00 and expiration 400 days later at
                                    // 12:00 are written as start plus 365 days at 12:00, with the
                                    // warning flag set.
                                    if ((CardToWrite.ExpirationDate - CardToWrite.ValidFromDate).Days > 365)
                                    {
                                        bExceedingAllowedDurationOfCard58Months = true;
                                        DateTime _expirate = CardToWrite.ValidFromDate.AddDays(365);
                                        CardToWrite.ExpirationDateWrittenCISA = new DateTime(_expirate.Year, _expirate.Month, _expirate.Day, CardToWrite.ExpirationDate.Hour, CardToWrite.ExpirationDate.Minute, CardToWrite.ExpirationDate.Second);
                                    }
                                }

                                // The CISA payload takes the reduced card type, the validity
                                // window, the zones, the classification, the customer's full name,
                                // the three option flags, the copy count and the timeshift.
                                string strCardDataCISA = AccessControl.MakeCardDataCISAWCP (
									(CardType)cardtype, 
									CardToWrite.ValidFromDate, CardToWrite.ExpirationDateWrittenCISA,
									_zoneToSend, _cisaRoomClassification, 
									CustomerOfCardsToWrite.Surname + " " + CustomerOfCardsToWrite.Name,
									_cisaCategoryR32found, _cisaCategoryCTLighting, _cisaCategoryCUT,
									CardToWrite.CISANCopy, _timeshiftcisaString);

								// Use different timeout for CardProgreammer during CISA Write of Card				
								Globals.CardProgrammerGateway.TransactTimeout = 30000;
												
								Application.DoEvents();
								// On failure the response Value carries the text that is logged.
								var _writeResponse = Globals.CardProgrammerGateway.WriteWaiting(out _pktId, "", "AC_CISA_CARDDATA", strCardDataCISA, BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "");
								if (!_writeResponse.Result)
								{
									// MinValue records that no CISA expiration was written; it is
									// saved and passed to UpdateEndValidityTimeCISA below.
									CardToWrite.ExpirationDateWrittenCISA = DateTime.MinValue;
									
									Globals.BigLogger.Log(1, "Writing Card CISA sector failed: " + _writeResponse.Value);
									
									this.CloseFormWaiting();
									var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.ErrorCISAWrite);
									_checkForm.ShowDialog();
									_checkForm.Close();
									_checkForm.Dispose();
								}
                                else if (bExceedingAllowedDurationOfCard58Months)
                                    {
                                        this.CloseFormWaiting();
                                        var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.ErrorCISA58);
                                        _checkForm.ShowDialog();
                                        _checkForm.Close();
                                        _checkForm.Dispose();
                                    }

                                // The card is saved whether the CISA write succeeded or failed, so
                                // the start date and written expiration set above are kept either
                                // way.
                                CardToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
								
								UpdateEndValidityTimeCISA(CardToWrite.ExpirationDateWrittenCISA);

								// Runs after the save, so the reload sees the stored CISA values.
								ReloadDuplicatedCISAData(CardToWrite);

								// Restore timeout for CardProgreammer;			
								Globals.CardProgrammerGateway.TransactTimeout = 10000;
							}
							else
							{
								//termination of guest not to send CISA card
								ExecCARDPROGRAMMER_AC_CISA_CLEARDATA();

								this.CloseFormWaiting();
								CheckInOut _checkInOutWarning = null;
								if (CardToWrite.CardType == CardType.Guest)
									_checkInOutWarning = new CheckInOut(CheckInOutDefaultFormType.ErrorCISAWriteVerifyAccesses);
								else
									_checkInOutWarning = new CheckInOut(CheckInOutDefaultFormType.ErrorCISA56);
                                _checkInOutWarning.ShowDialog();
                                _checkInOutWarning.Close();
                                _checkInOutWarning.Dispose();
								_checkInOutWarning = null;
							}
						}
						else
						{
							// Reached when CISA operation is disabled; the form is not re-enabled
							// here, and the flow continues to the save below.
							Globals.BigLogger.Log(1, "Writing Card CISA sector is not possibile: connection with CISA encoder is missing!");
							
							this.CloseFormWaiting();
							var _checkForm = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.ErrorCISAWrite);
							_checkForm.ShowDialog();
							_checkForm.Close();
							_checkForm.Dispose();
						}
					}
					else
					{
						//termination of guest not to send CISA card
						ExecCARDPROGRAMMER_AC_CISA_CLEARDATA();
					}
				}
                //END CISA sector
                CardToWrite.NeedToRewrite = false;
                CardToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                ShowCISARewriteCardMessage(CardToWrite, false);
                Application.DoEvents();


                // Each caller gets its own follow-up; btnRewriteCard has none beyond the common
                // reload that follows the switch.
                switch (From)
                {
                    // New-customer write: Empty becomes Valid, the transponder is written and
                    // BusWritten is saved, the focused grid row is removed, and an Authorized
                    // customer becomes CheckIn. When the grid is empty, the buttons are disabled
                    // and the print list is hidden.
                    case MainForm.CardWriteFrom.btnNewCustomerWriteCard:
                        if (CardToWrite.State == CardState.Empty)
                            CardToWrite.State = CardState.Valid;
                        WriteCardOnTransponder(CardToWrite, true);
                        CardToWrite.BusWritten = true;
                        CardToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                        Application.DoEvents();
                        grdCustomerCheckInGridView.DeleteRow(grdCustomerCheckInGridView.FocusedRowHandle);
                        if (CustomerOfCardsToWrite.State == CustomerStaffState.Authorized)
                        {
                            CustomerOfCardsToWrite.State = CustomerStaffState.CheckIn;
                            CustomerOfCardsToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        if (this.grdCustomerCheckInGridView.RowCount == 0)
                        {
                            this.btnNewCustomerWriteCard.Enabled = false;
                            this.btnBacktoStaffDetail.Enabled = false;
                            this.btnPrintList.Visible = false;
                        }
                        break;
                    // Same steps as the new-customer button, except that the print list button is
                    // left as it is when the grid empties.
                    case MainForm.CardWriteFrom.grdCustomerCheckInView_Double:
                        if (CardToWrite.State == CardState.Empty)
                            CardToWrite.State = CardState.Valid;
                        WriteCardOnTransponder(CardToWrite, true);
                        CardToWrite.BusWritten = true;
                        CardToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                        Application.DoEvents();
                        this.grdCustomerCheckInGridView.DeleteRow(this.grdCustomerCheckInGridView.FocusedRowHandle);
                        if (CustomerOfCardsToWrite.State == CustomerStaffState.Authorized)
                        {
                            CustomerOfCardsToWrite.State = CustomerStaffState.CheckIn;
                            CustomerOfCardsToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                        }
                        if (this.grdCustomerCheckInGridView.RowCount == 0)
                        {
                            this.btnNewCustomerWriteCard.Enabled = false;
                            this.btnBacktoStaffDetail.Enabled = false;
                        }
                        break;
                    // An Empty card becomes Valid; any other state becomes Updated.
                    case MainForm.CardWriteFrom.btnWriteCard:
                        if (CardToWrite.State == CardState.Empty)
                            CardToWrite.State = CardState.Valid;
                        else
                            CardToWrite.State = CardState.Updated;

                        // For IDType 2, or when the licence type is Unknown, the transponder is
                        // always written and the customer set to Active; the screen then switches
                        // to the staff or the office-user layout.
                        if (CustomerOfCardsToWrite.IDType == 2 || Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
						{
                            WriteCardOnTransponder(CardToWrite, true);
                            CardToWrite.BusWritten = true;
                            CustomerOfCardsToWrite.State = CustomerStaffState.Active;
                            CustomerOfCardsToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                            this.cboCardType.Enabled = false;
                            this.btnConfirmation.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Checkout.png"));
                            BtnLockSetValue(true, true);
                            if (CustomerOfCardsToWrite.IDType == 2)
                            {

                                DisplayStateStaff(CustomerOfCardsToWrite.State);
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                {
                                    this.btnDeleteBooking.Visible = true;
                                    this.btnDeleteBooking.Text = ConstantsTranslatable.BtnWorkList;
                                    this.btnDeleteBooking.Image = Image.FromFile(Path.Combine(Application.StartupPath, "Icons\\BE_Worklist.png"));
                                }
                                this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                            }
                            else
                            {
                                DisplayStateUserOffice(CustomerOfCardsToWrite.State);
                                this.btnDeleteBooking.Visible = false;
                                if (Globals.KeyLicence_Type == Melveto.Classes.SentinelHardwarekey.Licence_TypeVersion.Unknown)
                                    this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextCheckOut;
                                else
                                    this.btnConfirmation.Text = ConstantsTranslatable.BtnConfirmationTextRemoveAccess;
                            }
                        }
                        else if (CustomerOfCardsToWrite.IDType == 1)
                        {
                            // For IDType 1, BusWritten follows whether the reservation is
                            // Archived, and the transponder is written only then; if the
                            // reservation is not found, BusWritten keeps its previous value.
                            SelraLio _reservation = new SelraLio(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
                            if (Globals.BigQuery.GetReservationByID(CardToWrite.IDReservation, out _reservation))
                            {
                                CardToWrite.BusWritten = _reservation.State == ReservationState.Archived;
                            }
                            if (CardToWrite.BusWritten)
                            {
                                WriteCardOnTransponder(CardToWrite, true);
                            }
                        }
                        // Saves the card state set above for every IDType, then refreshes the card
                        // display and the customer card grid.
                        CardToWrite.SaveChanges(Globals.CurrentUserLogged.Username);
                        Application.DoEvents();
                        DisplayCardState(CardToWrite.State, CardToWrite.BusWritten, CardToWrite.CardIdentification, CardToWrite.ExpirationDate);
                        UpdateStategrdCustomerCards();
                        break;
                    // Writes the transponder only if the card is already marked BusWritten;
                    // nothing is saved in this branch.
                    case MainForm.CardWriteFrom.btnWriteCard2:
                        Application.DoEvents();
                        if (CardToWrite.BusWritten)
                        {
                            WriteCardOnTransponder(CardToWrite, true);
                        }
                        break;
                    case MainForm.CardWriteFrom.btnRewriteCard:

                        break;
                }
                //Carico i dati del Cliente e della card
                this.lblCardUID.Text = CurrentCardToWrite.CardUID;
                // The loaded customer is replaced only when none is loaded or its ID differs.
                if ((CustomerLoaded == null) || (CustomerLoaded.ID != CustomerOfCardsToWrite.ID))
                {
                    CustomerLoaded = CustomerOfCardsToWrite;
                }
                Application.DoEvents();
                // Reloads the card by the identification of the card stored at the start of the
                // write.
                LoadCard(CurrentCardToWrite.CardIdentification);
                this.Enabled = true;
                this.CloseFormWaiting();
                var _checkForm2 = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.CardWriteOK);
                _checkForm2.ShowDialog();
                _checkForm2.Close();
                _checkForm2.Dispose();
            }
            catch (Exception ex)
            {
                // The logger may be null here, so the call is skipped in that case; the gateway is
                // checked the same way before its timeout is reset.
                Globals.BigLogger?.LogException(ex);
                if (Globals.CardProgrammerGateway != null)
                    Globals.CardProgrammerGateway.TransactTimeout = 10000;
                this.Enabled = true;
                this.CloseFormWaiting();
                var _checkFormError = new Melveto.WCS.Package.CheckInOut(CheckInOutDefaultFormType.CardWriteError);
                _checkFormError.ShowDialog();
                _checkFormError.Close();
                _checkFormError.Dispose();
            }
        }
		
		/// <summary>
		/// Sends AC_CISA_CLEARDATA with the text of false as payload, using the longer CISA
		/// timeout, and ignores the result; called both when no zone or classification exists and
		/// when only a classification was found.
		/// </summary>
		private void ExecCARDPROGRAMMER_AC_CISA_CLEARDATA ()
		{
			// Use different timeout for CardProgreammer during CISA Write of Card				
			Application.DoEvents();
			// The timeout is raised before the call and set back to 10000 after it, matching the
			// CISA write in WriteCard.
			Globals.CardProgrammerGateway.TransactTimeout = 30000;
			// just ignore response
			Globals.CardProgrammerGateway.WriteWaiting(out _, "", "AC_CISA_CLEARDATA", false.ToString(), BIG.Static.Enum.Priority.PrioritySystem, BIG.Static.Enum.WriteCase.Write, "");
			// Restore timeout for CardProgreammer	
			Globals.CardProgrammerGateway.TransactTimeout = 10000;
			Application.DoEvents();
		}

	}
}
