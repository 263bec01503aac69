/*
 * Part of the main form that loads a customer's card and shows its details, room and common
 * accesses, and CISA options. LoadCard is the usual entry point, called from a card button click:
 * it loads the card's accesses, then fills the card controls, the CISA panel and the state icons
 * of the customer's card buttons. The methods share the form's CardLoaded, CustomerLoaded, the
 * _mDataSet tables and the _anotherFunctionRun and LoadingCard flags. The write-permission rule
 * for a guest copy of a card appears twice, once to set buttons in ShowHideCISAOptions and once as
 * a plain result in CardCanBeWritable.
 */
using BIG;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraNavBar;
using DevExpress.XtraScheduler;
using Greatis.FormDesigner;
using MLRuntime;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Linq;
using System.Media;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Forms;
namespace Melveto.WCS.Package
{
	public partial class MainForm : RibbonForm
	{
		/// <summary>
		/// Returns true when CustomerLoaded has a reservation for the given environment whose state
		/// is Booked. If loading the reservations throws, the error is logged and false is
		/// returned.
		/// </summary>
		private bool CanActiveRoomAccess(int IDEnviroment) {
			try
			{
				bool CanActiveRoomAccess = false;
				List<SelraLio> ReservationsLists = new List<SelraLio>();
				Globals.BigQuery.GetReservationByIDCustomer(CustomerLoaded.ID, out ReservationsLists);
				// The loop condition stops at the first matching reservation, so later entries are
				// not checked.
				for (int i = 0; i < ReservationsLists.Count && !CanActiveRoomAccess; i++)
				{
					if (ReservationsLists[i].IDEnvironment == IDEnviroment && ReservationsLists[i].State == ReservationState.Booked)
					{
						CanActiveRoomAccess = true;
					}
				}
				return CanActiveRoomAccess;
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
				return false;
			}
		}

		/// <summary>
		/// Fills two tables: parking accesses of CardLoaded go to the RoomAccessesCardList table
		/// and all other selected accesses go to CommonAccessesCardList. Both tables are cleared
		/// first, so each call replaces the earlier rows rather than adding to them.
		/// </summary>
		private void LoadRoomAndCommonAccessesCardList()
		{
			SqlConnection cntFormLoad = new SqlConnection();
			SqlCommand cmdAccessesInfo;
			SqlDataReader drFormLoad = null;
			cntFormLoad.ConnectionString = Globals.BigQuery.ConnectionString;
			cmdAccessesInfo = new SqlCommand();
			cmdAccessesInfo.Connection = cntFormLoad;
			cmdAccessesInfo.CommandType = CommandType.Text;
			List<BIGCardEnvironmentDB> ListCardEnv = null;
			try
			{
				_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Clear();
				_mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Clear();
				// The card's CARD_ENVIRONMENT rows are loaded here so that each row read from the
				// query below can look up its IsValid and Locked flags by card-environment ID.
				Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + CardLoaded.ID.ToString(), out ListCardEnv);

				cntFormLoad.Open();
				// The subquery keeps this card's links to three kinds of environment: rooms with a
				// KNX manufacturer device of family Bus or KNX, rooms that some environment names
				// as ID_RELATED_ENVIRONMENT (null links become -1), and any parking environment.
				// FROMDB is the CARD_ENVIRONMENT ID and becomes the row's Guid.
				cmdAccessesInfo.CommandText = "SELECT " +
					"ENVIRONMENT.ID, " +
					"N_ROOM, " +
					"CUSTOM_DESCRIPTION," +
					"ENVIRONMENT.TYPE_ENVIRONMENT, " +
					"CARD_ENVIRONMENT.ID " +
					"AS FROMDB " +
					" FROM ENVIRONMENT " +
					" INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID = CARD_ENVIRONMENT.ID_ENVIRONMENT " +
					"" +
					" WHERE CARD_ENVIRONMENT.ID IN (SELECT " +
													"CARD_ENVIRONMENT.ID " +
													"FROM ENVIRONMENT " +
													" INNER JOIN CARD_ENVIRONMENT ON ENVIRONMENT.ID = CARD_ENVIRONMENT.ID_ENVIRONMENT " +
													" LEFT JOIN ENVIRONMENT_DEVICES ON ENVIRONMENT_DEVICES.ID_ENVIRONMENT = ENVIRONMENT.ID " +
													" LEFT JOIN DEVICES ON ENVIRONMENT_DEVICES.ID_DEVICE = DEVICES.ID " +
													" LEFT JOIN KNOWN_DEVICES ON DEVICES.ID_MELVETO_DEVICE = KNOWN_DEVICES.ID " +
													" WHERE " +

													" ((TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + "" +
													" AND KNOWN_DEVICES.MANUFACTURER_SYSTEM = " + ((int)OperatingSystemManufacturer.Domotica_KNX).ToString() + " " +
													" AND (KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)OperatingSystemManufacturer.Bus).ToString() +
													" or KNOWN_DEVICES.DEVICE_FAMILY = " + ((int)OperatingSystemManufacturer.Domotica_KNX).ToString() + "))" +
													" OR (TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + "" +
													" AND ENVIRONMENT.ID IN (SELECT DISTINCT ISNULL(ID_RELATED_ENVIRONMENT, -1) FROM [ENVIRONMENT]))" +
													" OR TYPE_ENVIRONMENT=" + ((int)EnvironmentType.parking).ToString() + ")" +
													" AND ID_CARD=" + CardLoaded.ID.ToString() +
													")";
				// Environments listed in Globals.InvisibleIdEnvs are left out; the clause is added
				// only when that list has text.
				if (Globals.InvisibleIdEnvs.Length > 0)
				{
					cmdAccessesInfo.CommandText += " AND ENVIRONMENT.ID NOT IN (" + Globals.InvisibleIdEnvs + ")";
				}
				// Numeric room numbers sort first, and each number is left-padded with zeros to 25
				// characters so text order follows number order: "9" becomes 24 zeros plus "9" and
				// sorts before "10", which gets 23 zeros.
				cmdAccessesInfo.CommandText += " ORDER BY ISNUMERIC([N_ROOM]) DESC, LEFT('0000000000000000000000000', 25-LEN([N_ROOM]))+[N_ROOM]";

				drFormLoad = cmdAccessesInfo.ExecuteReader();
				if (drFormLoad.HasRows)
				{
					while (drFormLoad.Read())
					{
						int FromDB = Convert.ToInt32(drFormLoad["FROMDB"]);
						// FindIndex matches on the card-environment ID, so index points at the
						// entry of ListCardEnv for this row.
						int index = ListCardEnv.FindIndex(delegate (BIGCardEnvironmentDB cardEnv) { return cardEnv.ID == FromDB; });
						if (Convert.ToInt32(drFormLoad["TYPE_ENVIRONMENT"]) == (int)EnvironmentType.parking)
						{
							DataRow rw = _mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].NewRow();
							rw["Guid"] = FromDB;
							rw["Room"] = Convert.ToString(drFormLoad["N_ROOM"]);
							rw["Description"] = Convert.ToString(drFormLoad["CUSTOM_DESCRIPTION"]);
							// Active is 0 for an invalid link, 1 for a valid unlocked link and 2
							// for a valid locked link.
							if (ListCardEnv[index].IsValid)
							{
								if (ListCardEnv[index].Locked)
								{
									rw["Active"] = 2;
								}
								else
								{
									rw["Active"] = 1;
								}
							}
							else
							{
								rw["Active"] = 0;
							}
							_mDataSet.Tables[Globals.NameDataSetRoomAccessesCardList].Rows.Add(rw);
						}
						else
						{
							DataRow rw = _mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].NewRow();
							rw["Guid"] = FromDB;
							rw["Room"] = Convert.ToString(drFormLoad["N_ROOM"]);
							rw["Description"] = Convert.ToString(drFormLoad["CUSTOM_DESCRIPTION"]);
							if (ListCardEnv[index].IsValid)
							{
								if (ListCardEnv[index].Locked)
								{
									rw["Active"] = 2;
								}
								else
								{
									rw["Active"] = 1;
								}
							}
							else
							{
								rw["Active"] = 0;
							}
							_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Rows.Add(rw);
							// Only when the first common row is added does the focused-row colour
							// follow that row: red for locked, green for valid, white for invalid.
							if (_mDataSet.Tables[Globals.NameDataSetCommonAccessesCardList].Rows.Count == 1)
							{
								if (ListCardEnv[index].IsValid)
								{
									if (ListCardEnv[index].Locked)
									{
										grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.FromArgb(255, 0, 0);
										grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.FromArgb(255, 0, 0);
									}
									else
									{
										grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.FromArgb(111, 223, 114);
										grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.FromArgb(111, 223, 114);
									}
								}
								else
								{
									grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.White;
									grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.White;
								}
							}
						}
					}
				}
				drFormLoad.Close();
				cntFormLoad.Close();
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
			finally
			{
				// The finally block closes the reader and connection again if an exception skipped
				// the closes above.
				if (drFormLoad != null)
				{
					drFormLoad.Close();
				}
				if (cntFormLoad != null && cntFormLoad.State != ConnectionState.Closed)
				{
					cntFormLoad.Close();
				}
			}
		}

		/// <summary>
		/// Handles a click on a customer card button: the focused-row colours go back to white
		/// before LoadCard reloads the grid, and the button's Tag holds the card identification
		/// passed to LoadCard.
		/// </summary>
		private void btnCardClick(object sender, ButtonPressedEventArgs e)
		{
			try
			{
				grdCommonAccessesView.Appearance.FocusedRow.BackColor = Color.White;
				grdCommonAccessesView.Appearance.FocusedCell.BackColor = Color.White;
				e.Button.Appearance.ForeColor = Color.Black;
				LoadCard(Convert.ToInt32(e.Button.Tag));
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
		}

		/// <summary>
		/// Switches the card panel between the customer layout (name, surname and note shown; type
		/// and expiration hidden) and the other layout (the reverse, with keep-at-checkout also
		/// hidden), then fills the controls from CurrentCard or clears them when it is null.
		/// </summary>
		private void ShowCardDetails(bool IsCustomer, BIGCardDB CurrentCard)
		{
			try
			{
				// _anotherFunctionRun is true while controls are set here and is set back to false
				// at the end.
				_anotherFunctionRun = true;
				ShowHideCISAOptions(CurrentCard);

				if (IsCustomer)
				{
					lblCardInfoName.Visible = true;
					lblCardInfoSurname.Visible = true;
					lblCardNote.Visible = true;
					editCardInfoName.Visible = true;
					editCardInfoSurname.Visible = true;
					editCardNote.Visible = true;
					cboCardType.Visible = false;
					lblCardType.Visible = false;
					lblExpirationDate.Visible = false;
					txtCardExpirationDate.Visible = false;
					txtCardExpirationHour.Visible = false;
				}
				else
				{
					lblCardInfoName.Visible = false;
					lblCardInfoSurname.Visible = false;
					lblCardNote.Visible = false;
					editCardInfoName.Visible = false;
					editCardInfoSurname.Visible = false;
					editCardNote.Visible = false;
					chkCardKeepAtCheckOut.Visible = false;
					cboCardType.Visible = true;
					lblCardType.Visible = true;
					lblExpirationDate.Visible = true;
					txtCardExpirationDate.Visible = true;
					txtCardExpirationHour.Visible = true;
				}
				if (CurrentCard != null)
				{
					// The expiration is converted with the culture from
					// BIG.Static.BIG.ITCultureInfo and shown as day/month/year and hour:minute.
					// For day 5, month 3, hour 9 and minute 7 the boxes read "05/03/" followed by
					// the year, and "09:07". "D2" only pads to two digits, so the year keeps all
					// its digits.
					DateTime ExpirationTime = Convert.ToDateTime(CurrentCard.ExpirationDate, BIG.Static.BIG.ITCultureInfo());
					txtCardExpirationDate.Text = ExpirationTime.Date.Day.ToString("D2") + "/" + ExpirationTime.Date.Month.ToString("D2") + "/" + ExpirationTime.Date.Year.ToString("D2");
					txtCardExpirationHour.Text = ExpirationTime.TimeOfDay.Hours.ToString("D2") + ":" + ExpirationTime.TimeOfDay.Minutes.ToString("D2");
					// The type combo and its enabled state come from CardLoaded, and the combo is
					// enabled only for OK or Shortfall cards.
					cboCardType.SelectedIndex = (int)CardLoaded.CardType;
					if (CardLoaded.State == CardState.OK || CardLoaded.State == CardState.Shortfall)
					{
						cboCardType.Enabled = true;
					}
					else
					{
						cboCardType.Enabled = false;
					}
					editCardInfoName.Text = CurrentCard.InfoName;
					editCardInfoSurname.Text = CurrentCard.InfoSurname;
					editCardNote.Text = CurrentCard.Note;
					chkCardKeepAtCheckOut.Checked = CurrentCard.KeepAtCheckOut;
					lblCardNumber.Text = CurrentCard.CardNumber.ToString();
					// An empty UID is shown as "---".
					if (CurrentCard.CardUID != "")
					{
						lblCardUID.Text = CurrentCard.CardUID.ToString();
					}
					else
					{
						lblCardUID.Text = "---";
					}
				}
				else
				{
					txtCardExpirationDate.Text = "";
					txtCardExpirationHour.Text = "";
					cboCardType.Enabled = false;
					editCardInfoName.Text = "";
					editCardInfoSurname.Text = "";
					editCardNote.Text = "";
					chkCardKeepAtCheckOut.Checked = false;
					lblCardNumber.Text = "";
					lblCardUID.Text = "";
					lblNeedToRewriteCard.Visible = false;
				}
				_anotherFunctionRun = false;
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
		}

		/// <summary>
		/// Shows the CISA panel only when CISA is set up (a CISA device, or at least one CISA
		/// category or zone) and the card either has a parking CISA link or is not a Guest card.
		/// btnWriteCard is enabled on entry and is turned off only in the guest-copy case below.
		/// </summary>
		private void ShowHideCISAOptions(BIGCardDB CurrentCard)
		{
			try
			{
				btnWriteCard.Enabled = true;
				if (CurrentCard != null)
				{
					if (Globals.ExistCISADevice || ((Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0) || (Globals.CISA_Zones != null && Globals.CISA_Zones.Count > 0)))
					{
						bool HasCategory = Globals.BigQuery.GetCISACardEnvironmentOnCardID(CurrentCard.ID, EnvironmentType.parking) > 0;
						pnCISAContainer.Visible = HasCategory || CurrentCard.CardType != CardType.Guest;
						if (pnCISAContainer.Visible)
						{
							chkCISAOverridePrivacy.Visible = CurrentCard.CardType == CardType.Guest;
							// The privacy override can be changed unless the CisaProfile value in
							// SETTINGS is 1; 2 is passed as the default when the setting is
							// absent.
							chkCISAOverridePrivacy.Enabled = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString,
								"SETTINGS", new string[] { }, new string[] { }, "NAME", "CisaProfile", "VALUE", 2, true) != 1;
							// CISAOptions is searched for the privacy option's integer value
							// written as text.
							chkCISAOverridePrivacy.Checked = CurrentCard.CISAOptions.Contains(Convert.ToString((int)CISAOption.privacy));
							btnCisaOptions.Visible = CurrentCard.CardType != CardType.Guest;
							btnCISATimeshift.Visible = CurrentCard.CardType != CardType.Guest;
							lblCISAZone.Visible = CurrentCard.CardType != CardType.Guest;
							cmbCISAZone.Visible = CurrentCard.CardType != CardType.Guest;
							lblCISACopyIN.Visible = false;
							lblCISACopyOriginal.Visible = false;
							btnCisaRemoveCopy.Visible = false;
							btnCisaRemoveCopy.Enabled = false;
							txtStartValidityDateTimeCISA.Text = CurrentCard.ValidFromDate.Day.ToString("D2") + "/" + CurrentCard.ValidFromDate.Month.ToString("D2") + "/" + CurrentCard.ValidFromDate.Year.ToString("D2");
							// Guest cards keep their start time editable. Other cards have
							// ValidFromDate cut to midnight on the card object itself, so the time
							// shown below is always 00:00 for them.
							if (CurrentCard.CardType == CardType.Guest)
							{
								txtStartValidityTimeCISA.Enabled = true;
								int CISATotalCopy = CurrentCard.CISATotalCopy;
								// The copy label appears only when there is more than one copy,
								// for example "Copia 2/3" for copy 2 of 3.
								if (CISATotalCopy > 1)
								{
									lblCISACopyIN.Visible = true;
									lblCISACopyIN.Text = MultiLang.ml.ml_string(10348, "Copia ") + " " + CurrentCard.CISANCopy + "/" + CISATotalCopy;
									if (CurrentCard.OriginalCardID > 0)
									{
										btnCisaRemoveCopy.Visible = true;
										btnCisaRemoveCopy.Enabled = true;
										lblCISACopyOriginal.Visible = true;
										// The original card's CARD_IDENTIFICATION is read
										// directly; ISNULL makes a missing value show as -1.
										lblCISACopyOriginal.Text = MultiLang.ml.ml_string(10350, "Originale: ") + Globals.BigQuery.GetScalarRequestValue(@"SELECT ISNULL(CARD_IDENTIFICATION, -1) FROM CARDS WHERE ID = " + CurrentCard.OriginalCardID);
										// For an OK or Shortfall copy, writing is allowed only
										// when the original card is Unactivated or
										// DisabledTemporarily, does not need rewriting, and its
										// ValidFromDate is not in the future. If the original
										// cannot be loaded, writing is blocked. Rewrite follows
										// the same result.
										if (CurrentCard.State == CardState.OK || CurrentCard.State == CardState.Shortfall)
										{
											BIGCardDB OriginalCardInfo = null;
											if (Globals.BigQuery.GetCardByIDCard(CurrentCard.OriginalCardID, out OriginalCardInfo))
											{
												if (OriginalCardInfo.State == CardState.Unactivated || OriginalCardInfo.State == CardState.DisabledTemporarily)
												{
													if (!OriginalCardInfo.NeedToRewrite && OriginalCardInfo.ValidFromDate <= DateTime.Now)
													{
														btnWriteCard.Enabled = true;
													}
													else
													{
														btnWriteCard.Enabled = false;
													}
												}
												else
												{
													btnWriteCard.Enabled = false;
												}
											}
											else
											{
												btnWriteCard.Enabled = false;
											}
											btnRewriteCard.Enabled = btnWriteCard.Enabled;
										}
									}
								}
							}
							else
							{
								txtStartValidityTimeCISA.Enabled = false;
								CurrentCard.ValidFromDate = new DateTime(CurrentCard.ValidFromDate.Year, CurrentCard.ValidFromDate.Month, CurrentCard.ValidFromDate.Day, 0, 0, 0);
							}
							txtStartValidityTimeCISA.Text = CurrentCard.ValidFromDate.Hour.ToString("D2") + ":" + CurrentCard.ValidFromDate.Minute.ToString("D2");
							// ResizePanelCISA runs after the controls inside the panel have had
							// their visibility changed.
							ResizePanelCISA();
						}
						else
						{
							pnCISAContainer.Visible = false;
						}
					}
					else
					{
						pnCISAContainer.Visible = false;
					}
				}
				else
				{
					pnCISAContainer.Visible = false;
				}
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
		}

		/// <summary>
		/// Returns whether CurrentCard may be written, using the same original-card rule as
		/// ShowHideCISAOptions. That rule applies only to OK or Shortfall guest copies that have a
		/// parking CISA link while CISA is set up. Every other card, a null card, or a caught
		/// exception leaves the result true.
		/// </summary>
		private bool CardCanBeWritable(BIGCardDB CurrentCard)
		{
			bool canBeWritable = true;
			try
			{

				if (CurrentCard != null)
				{
					if (CurrentCard.CardType == CardType.Guest && CurrentCard.OriginalCardID > 0)
					{
						if (CurrentCard.State == CardState.OK || CurrentCard.State == CardState.Shortfall)
						{
							if (Globals.ExistCISADevice || ((Globals.CISA_Categories != null && Globals.CISA_Categories.Count > 0) || (Globals.CISA_Zones != null && Globals.CISA_Zones.Count > 0)))
							{
								bool HasCategory = Globals.BigQuery.GetCISACardEnvironmentOnCardID(CurrentCard.ID, EnvironmentType.parking) > 0;
								if (HasCategory)
								{
									BIGCardDB OriginalCardInfo = null;
									if (Globals.BigQuery.GetCardByIDCard(CurrentCard.OriginalCardID, out OriginalCardInfo))
									{
										if (OriginalCardInfo.State == CardState.Unactivated || OriginalCardInfo.State == CardState.DisabledTemporarily)
										{
											if (!OriginalCardInfo.NeedToRewrite && OriginalCardInfo.ValidFromDate <= DateTime.Now)
											{
												canBeWritable = true;
											}
											else
											{
												canBeWritable = false;
											}
										}
										else
										{
											canBeWritable = false;
										}
									}
									else
									{
										canBeWritable = false;
									}
								}
							}
						}
					}
				}
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
			return canBeWritable;
		}

		/// <summary>
		/// Selects the CISA category of the card in the combo from the first valid card link to a
		/// CISACategory environment. A card with no such link gets index 0.
		/// </summary>
		private void SetCISAComboCategoryValue(int IDCard)
		{
			List<BIGCardEnvironmentDB> cardEnvCisa = null;
			Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + IDCard + " AND VALID=1" + " AND ID_ENVIRONMENT IN (SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + (int)EnvironmentType.CISACategory + ")", out cardEnvCisa);
			if (cardEnvCisa.Count > 0)
			{
				// If the linked category sits at position 2 of Globals.CISA_Categories, the combo
				// gets index 3. A category missing from the list gives -1 + 1 = 0.
				cmbCISACategory.SelectedIndex = Globals.CISA_Categories.FindIndex(env => env.ID == cardEnvCisa[0].IDEnvironment) + 1; // +1 porqué el primero es sin categoría
				cardEnvCisa.Clear();
			}
			else
			{
				cmbCISACategory.SelectedIndex = 0;
			}
			cardEnvCisa = null;
		}

		/// <summary>
		/// Does the same as SetCISAComboCategoryValue for zones. Index 0 of cmbCISAZone is the
		/// first entry, and a zone missing from Globals.CISA_Zones also lands on it.
		/// </summary>
		private void SetCISAComboZoneValue(int IDCard)
		{
			List<BIGCardEnvironmentDB> cardEnvCisa = null;
			Globals.BigQuery.GetCardEnvironmentByWhereClause("ID_CARD=" + IDCard + " AND VALID=1" + " AND ID_ENVIRONMENT IN (SELECT ID FROM ENVIRONMENT WHERE TYPE_ENVIRONMENT=" + (int)EnvironmentType.CISAZone + ")", out cardEnvCisa);
			if (cardEnvCisa.Count > 0)
			{
				cmbCISAZone.SelectedIndex = Globals.CISA_Zones.FindIndex(env => env.ID == cardEnvCisa[0].IDEnvironment) + 1;
				cardEnvCisa.Clear();
			}
			else
			{
				cmbCISAZone.SelectedIndex = 0;
			}
			cardEnvCisa = null;
		}

		/// <summary>
		/// Loads a card by its identification and fills the card group. LoadingCard is true for the
		/// whole call and is reset in finally, even on error. If LoadAccessesForCard reports
		/// failure, the group is disabled and only the room grid is refreshed.
		/// </summary>
		private void LoadCard(int CardIdentification)
		{
			try
			{
				this.LoadingCard = true;
				LoadCISAEnvironments();
				if (LoadAccessesForCard(CardIdentification))
				{
					grpCard.Enabled = true;
					// The zone link is counted only for customers whose IDType is not 0; otherwise
					// HasZone stays 0 and the zone combo is reset below.
					int HasCategory = Globals.BigQuery.GetCISACardEnvironmentOnCardID(CardLoaded.ID, EnvironmentType.CISACategory);
					int HasZone = 0;
					if (CustomerLoaded.IDType != 0)
					{
						HasZone = Globals.BigQuery.GetCISACardEnvironmentOnCardID(CardLoaded.ID, EnvironmentType.CISAZone);
					}
					// The top CISA panel is locked for a copy (OriginalCardID > 0) when a CISA
					// device exists and the card has any parking, room, category or zone CISA
					// link.
					if (Globals.ExistCISADevice && CardLoaded.OriginalCardID > 0 && (Globals.BigQuery.GetCISACardEnvironmentOnCardID(CardLoaded.ID, EnvironmentType.parking) > 0 || Globals.BigQuery.GetCISACardEnvironmentOnCardID(CardLoaded.ID, EnvironmentType.Room) > 0 || HasCategory > 0 || HasZone > 0))
					{
						pnCISAChildTop.Enabled = false;
					}
					else
					{
						pnCISAChildTop.Enabled = true;
					}
					grdRoomCardView.RefreshData();
					DisplayCardState(CardLoaded.State, CardLoaded.BusWritten, CardLoaded.CardIdentification, CardLoaded.ExpirationDate);
					_anotherFunctionRun = true;
					cboCardType.SelectedIndex = (int)CardLoaded.CardType;
					// The type combo is enabled only for OK or Shortfall cards of a customer with
					// IDType 2 whose expiration has not passed.
					if (CardLoaded.State == CardState.OK || CardLoaded.State == CardState.Shortfall)
					{
						if (CustomerLoaded.IDType == 2 && CardLoaded.ExpirationDate >= DateTime.Now)
						{
							cboCardType.Enabled = true;
						}
						else
						{
							cboCardType.Enabled = false;
						}
					}
					else
					{
						cboCardType.Enabled = false;
					}
					ShowCISARewriteCardMessage(CardLoaded, CardLoaded.NeedToRewrite);
					UpdateEndValidityTimeCISA(CardLoaded.ExpirationDateWrittenCISA);
					if (HasCategory > 0)
					{
						SetCISAComboCategoryValue(CardLoaded.ID);
					}
					else
					{
						cmbCISACategory.SelectedIndex = 0;
					}
					if (HasZone > 0)
					{
						SetCISAComboZoneValue(CardLoaded.ID);
					}
					else
					{
						cmbCISAZone.SelectedIndex = 0;
					}
					DateTime ExpirationTime = Convert.ToDateTime(CardLoaded.ExpirationDate, BIG.Static.BIG.ITCultureInfo());
					txtCardExpirationDate.Text = ExpirationTime.Date.Day.ToString("D2") + "/" + ExpirationTime.Date.Month.ToString("D2") + "/" + ExpirationTime.Date.Year.ToString("D2");
					txtCardExpirationHour.Text = ExpirationTime.TimeOfDay.Hours.ToString("D2") + ":" + ExpirationTime.TimeOfDay.Minutes.ToString("D2");
					editCardInfoName.Text = CardLoaded.InfoName;
					editCardInfoSurname.Text = CardLoaded.InfoSurname;
					editCardNote.Text = CardLoaded.Note;
					lblCardNumber.Text = CardLoaded.CardNumber.ToString();
					if (CardLoaded.CardUID != "")
					{
						lblCardUID.Text = CardLoaded.CardUID.ToString();
					}
					else
					{
						lblCardUID.Text = "---";
					}
					chkCardKeepAtCheckOut.Checked = CardLoaded.KeepAtCheckOut;
					// When ValidFromDate equals the specific day tested here, it is replaced by
					// CreatedDate and saved at once under the logged-in user's name, before the
					// CISA options read it.
					if (CardLoaded.ValidFromDate.Year == 2001 && CardLoaded.ValidFromDate.Month == 1 && CardLoaded.ValidFromDate.Day == 1)
					{
						CardLoaded.ValidFromDate = CardLoaded.CreatedDate;
						CardLoaded.SaveChanges(Globals.CurrentUserLogged.Username);
					}
					// ShowHideCISAOptions runs after the combos and text boxes are filled, so its
					// button states override anything set earlier for this card.
					ShowHideCISAOptions(CardLoaded);
					_anotherFunctionRun = false;
					UpdateStategrdCustomerCards();

					// The room grid column at index 4 is shown only for customers with IDType 2.
					int ColumnNCOlumn = 4;
					if (CustomerLoaded.IDType == 2)
					{
						grdRoomCardView.Columns[ColumnNCOlumn].Visible = true;
					}
					else
					{
						grdRoomCardView.Columns[ColumnNCOlumn].Visible = false;
					}
				}
				else
				{
					grdRoomCardView.RefreshData();
					grpCard.Enabled = false;
				}
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
			finally
			{
				this.LoadingCard = false;
			}
		}

		/// <summary>
		/// Refreshes the state icon of each card button column in the customer card grid and
		/// removes columns whose card is not found for CustomerLoaded. It then sets the search-room
		/// and expiration controls from the customer and card states.
		/// </summary>
		private void UpdateStategrdCustomerCards()
		{
			BIGCardDB cardData = null;
			try
			{
				// BeginUpdate and EndUpdate batch the column changes so the grid redraws once.
				grdCustomerCardView.BeginUpdate();
				// count advances only when the card is found. A removed column shifts the next one
				// into the same index: with columns A, B, C and B missing, C moves to index 1 and
				// is checked next.
				for (int count = 0; count < grdCustomerCardView.Columns.Count;)
				{
					Globals.BigQuery.GetCardByCardIdentificationAndIDCustomerStaff(Convert.ToInt32(((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)grdCustomerCardView.Columns[count].ColumnEdit).Buttons[0].Tag), CustomerLoaded.ID, out cardData);
					if (cardData != null)
					{
						((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)grdCustomerCardView.Columns[count].ColumnEdit).Buttons[0].Image = GetCardStateImage(cardData.State, cardData.BusWritten, cardData.CardIdentification, cardData.ExpirationDate);
						count++;
					}
					else
					{
						grdCustomerCardView.Columns.RemoveAt(count);
					}
				}
				grdCustomerCardView.EndUpdate();
				grdCustomerCardControl.Refresh();
				grdCustomerCardView.RefreshRow(0);
				grdCustomerCardView.RefreshData();
				// Archived customers cannot open the room search.
				if (CustomerLoaded.State == CustomerStaffState.Archived)
				{
					btnOpenSearchRoom.Enabled = false;
				}
				else
				{
					btnOpenSearchRoom.Enabled = true;
				}
				// Expiration editing is blocked for Shortfall and DisabledTemporarily cards. It is
				// left unchanged when no saved card is loaded.
				if (CardLoaded != null && CardLoaded.ID > 0)
				{
					if (CardLoaded.State == CardState.Shortfall || CardLoaded.State == CardState.DisabledTemporarily)
					{
						txtCardExpirationDate.Enabled = false;
						txtCardExpirationHour.Enabled = false;
					}
					else
					{
						txtCardExpirationDate.Enabled = true;
						txtCardExpirationHour.Enabled = true;
					}
				}
			}
			catch (Exception exp)
			{
				Globals.BigLogger?.LogException(exp);
			}
		}
	}
}
