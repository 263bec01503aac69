/*
 * Event handlers for the main ribbon form. They tear down the supervision views, open the modal
 * configuration dialogs, and edit the loaded customer's contact and document fields. The
 * configuration handlers follow one order: set _ignoreInsertingCard, sometimes pause timers, show
 * the dialog, read its result flags before Close and Dispose, resume, then reload the views the
 * dialog may have changed. The contact handlers share one text box per field group. The drop-down
 * caption records which CustomerLoaded property the box holds, and a Leave handler writes the text
 * back and saves when the customer has a positive ID.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static;
using BIG.Static.Enum;
using Melveto.WCS.Package.AnalyticDevice;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraNavBar;
using DevExpress.XtraTab;
using Timer = System.Windows.Forms.Timer;
namespace Melveto.WCS.Package;
public partial class MainForm : RibbonForm
{
	/// <summary>
	/// Disposes the analytic device controls listed in the three dispatcher hashtables. It then
	/// empties those tables, the other dispatchers, the zone save data, the room-detail addresses,
	/// the zone navigation groups and the room-detail container.
	/// </summary>
	public void ClearSupervisione()
	{
		try
		{
			// Off the UI thread the method calls itself again through Invoke, which waits for the
			// UI-thread run to finish, and then returns, so the body only ever runs on the UI
			// thread.
			if (base.InvokeRequired)
			{
				ClearSupervisioneDelegate method = ClearSupervisione;
				Invoke(method);
				return;
			}
			// Reentry guard: a call that arrives while a clear is in progress returns at once
			// without doing anything.
			if (ClearSupervisioneExecutionRunning)
			{
				return;
			}
			ClearSupervisioneExecutionRunning = true;
			if (Globals.DataChangeEventsDispatcherRoomDetails != null)
			{
				// Each value is an ArrayList of controls. Entries that are not
				// GenericAnalyticDevice_Details give null from "as" and are skipped. The table is
				// cleared only after the loop, because clearing a Hashtable while enumerating it
				// throws InvalidOperationException.
				foreach (DictionaryEntry item3 in (Hashtable)Globals.DataChangeEventsDispatcherRoomDetails)
				{
					ArrayList arrayList3 = (ArrayList)item3.Value;
					for (int j = 0; j < arrayList3.Count; j++)
					{
						(arrayList3[j] as GenericAnalyticDevice_Details)?.Dispose();
					}
				}
				((Hashtable)Globals.DataChangeEventsDispatcherRoomDetails).Clear();
			}
			if (Globals.DataChangeEventsDispatcher != null)
			{
				foreach (DictionaryEntry item4 in (Hashtable)Globals.DataChangeEventsDispatcher)
				{
					ArrayList arrayList4 = (ArrayList)item4.Value;
					for (int k = 0; k < arrayList4.Count; k++)
					{
						(arrayList4[k] as GenericAnalyticDevice)?.Dispose();
					}
				}
				((Hashtable)Globals.DataChangeEventsDispatcher).Clear();
			}
			if (Globals.DataChangeDBDispatcher != null)
			{
				foreach (DictionaryEntry item5 in (Hashtable)Globals.DataChangeDBDispatcher)
				{
					ArrayList arrayList5 = (ArrayList)item5.Value;
					for (int l = 0; l < arrayList5.Count; l++)
					{
						(arrayList5[l] as GenericAnalyticDevice)?.Dispose();
					}
				}
				((Hashtable)Globals.DataChangeDBDispatcher).Clear();
			}
			((Hashtable)Globals.DataChangeCustomerListEventsDispatcher)?.Clear();
			((Hashtable)Globals.DataChangeFunctionsDetailsEventsDispatcher)?.Clear();
			((Hashtable)Globals.DataChangeEventsDispatcherRoomDetailsGeneralStatus)?.Clear();
			// These remaining dispatchers are only emptied; their contents are not disposed here.
			Globals.DataChangeActionsEventsDispatcher?.Clear();
			WCSZonesManagement.Instance.ClearAllSaveData();
			ClearAddressesClassForRoomDetail();
			navBarGestioneZone?.Groups?.Clear();
			scrlcVistaDettaglioCamera?.Controls?.Clear();
			ClearSupervisioneExecutionRunning = false;
		}
		catch (Exception ex)
		{
			// The flag is also reset on failure so later calls are not blocked. The tables may
			// then be only partly cleared.
			ClearSupervisioneExecutionRunning = false;
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	/// <summary>
	/// Opens the Configuration dialog at the main form's size. Card-insertion handling and the DB
	/// change timer are paused while the dialog is open, and both are resumed in the catch as well.
	/// </summary>
	private void btnConfigurazioneETS_ItemClick(object sender, ItemClickEventArgs e)
	{
		Configuration configuration = null;
		try
		{
			ShowMelvetoPanel();
			_ignoreInsertingCard = true;
			_timerDataChangeDB.Stop();
			configuration = new Configuration(base.Size);
			configuration.ShowDialog();
			// After the dialog closes, the three CheckExist checks run again and both grid layouts
			// are reloaded, so they reflect anything the dialog changed.
			Globals.CheckExistCISAObjects();
			Globals.CheckExistAssaAbloyObjects();
			Globals.CheckExistSaltoObjects();
			LoadSettingsgrdCommonAccesses();
			LoadSettingsgrdRoomCard();
			// The shown card is reloaded only when one with a positive ID is loaded. A
			// CardIdentification that Convert.ToInt32 cannot parse ends in the catch.
			if (CardLoaded != null && CardLoaded.ID > 0)
			{
				LoadCard(Convert.ToInt32(CardLoaded.CardIdentification));
			}
			// IsDataUpdated is read before Close and Dispose, because the dialog is released
			// afterwards.
			bool isDataUpdated = configuration.IsDataUpdated;
			configuration.Close();
			configuration.Dispose();
			_timerDataChangeDB.Start();
			// Only when the dialog reports no data update does the handler rebuild the zone view,
			// close the waiting form and switch to the client panel. Otherwise the Melveto panel
			// shown above stays visible.
			if (!isDataUpdated)
			{
				// The rebuild applies only when the supervision group is active, zone detail is
				// toggled on, and the detail group's Tag holds a BIGMasterZoneDB.
				if (navLeftMenu.ActiveGroup == nvgSupervisione && btnDettaglioZona.Checked && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGMasterZoneDB))
				{
					// The ribbon and room buttons are disabled and LoadCaselline is set during the
					// load. DoEvents lets the waiting form paint before the blocking
					// LoadMasterZone call.
					Globals.frmMessageWaiting.DisplayFormShow(MultiLang.ml.ml_string(956, "Caricamento Visualizzazione Selezionata"), ConstantsTranslatable.MessagePleaseWait);
					ribbon.Enabled = false;
					Globals.LoadCaselline = true;
					Application.DoEvents();
					scrlcVistaDettaglioCamera.Visible = false;
					pnButtonsRoomDetails.Enabled = false;
					LoadMasterZone((BIGMasterZoneDB)grpVistaDettaglioCamera.Tag);
					pnButtonsRoomDetails.Enabled = true;
					scrlcVistaDettaglioCamera.Visible = true;
					ribbon.Enabled = true;
					Globals.LoadCaselline = false;
				}
				CloseFormWaiting();
				ShowClientPanel();
			}
			// ForceReloadResourceTreeDailyView is set by btnGenericConfiguration_ItemClick when
			// planner captions change. It is acted on here only in the agenda view.
			if (Globals.ForceReloadResourceTreeDailyView && Globals.PlannerView == PlannerView.agenda)
			{
				ReloadDailyPlannerViewOnChangeEnvironment(CurrentEnvironmentDailyPlanner);
			}
			_ignoreInsertingCard = false;
		}
		catch (Exception ex)
		{
			configuration?.Dispose();
			_timerDataChangeDB.Start();
			_ignoreInsertingCard = false;
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	/// <summary>
	/// Reloads the current user's permissions after the user manager closes and reapplies them. The
	/// connection-parameters button is enabled only when this machine is LocalPcName, a gateway ID
	/// above 0 is set and the function is allowed. Reception is shown and activated when allowed;
	/// otherwise it is hidden and supervision is activated.
	/// </summary>
	private void btnUserManager_ItemClick(object sender, ItemClickEventArgs e)
	{
		UsersManager usersManager = new UsersManager();
		usersManager.ShowDialog();
		usersManager.Close();
		usersManager.Dispose();
		Globals.CurrentUserLogged.LoadPermissionFromDB();
		UserPermissionSettings();
		if (Globals.LocalPcName == Environment.MachineName && Globals.CurrentFalconGatewayID > 0 && Globals.CurrentUserLogged.IsFunctionAllowed(Globals.BusConnectionParameters))
		{
			btnConnectionParameter.Enabled = true;
		}
		else
		{
			btnConnectionParameter.Enabled = false;
		}
		if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
		{
			nvgReception.Visible = false;
			navLeftMenu.ActiveGroup = nvgSupervisione;
		}
		else
		{
			nvgReception.Visible = true;
			navLeftMenu.ActiveGroup = nvgReception;
		}
	}

	private void btnLogicAlarmConfiguration_ItemClick(object sender, ItemClickEventArgs e)
	{
		_ignoreInsertingCard = true;
		LogicsConfiguration logicsConfiguration = new LogicsConfiguration();
		logicsConfiguration.ShowDialog();
		logicsConfiguration.Close();
		logicsConfiguration.Dispose();
		_ignoreInsertingCard = false;
	}

	private void btnSchedulingConfiguration_ItemClick(object sender, ItemClickEventArgs e)
	{
		_ignoreInsertingCard = true;
		SchedulingConfiguration schedulingConfiguration = new SchedulingConfiguration();
		schedulingConfiguration.ShowDialog();
		schedulingConfiguration.Close();
		schedulingConfiguration.Dispose();
		_ignoreInsertingCard = false;
	}

	/// <summary>
	/// If an environment detail view is shown, its ID is looked up in _listIndexSupervisioni and
	/// that supervision is reloaded while the dialog is still undisposed. FindIndex yields -1 when
	/// the ID is absent.
	/// </summary>
	private void btnDeviceKindConfiguration_ItemClick(object sender, ItemClickEventArgs e)
	{
		_ignoreInsertingCard = true;
		DeviceKindConfiguration deviceKindConfiguration = new DeviceKindConfiguration();
		deviceKindConfiguration.ShowDialog();
		if (navLeftMenu.ActiveGroup == nvgSupervisione && btnDettaglioZona.Checked && grpVistaDettaglioCamera.Tag.GetType() == typeof(BIGEnvironmentDB))
		{
			_currentIndexEnvironmentShown = _listIndexSupervisioni.FindIndex((int id) => id == ((BIGAbstractClassDB)(BIGEnvironmentDB)grpVistaDettaglioCamera.Tag).ID);
			LoadSupervisionAtCurrentIndex();
		}
		deviceKindConfiguration.Close();
		deviceKindConfiguration.Dispose();
		_ignoreInsertingCard = false;
	}

	/// <summary>
	/// Opens GenericConfiguration and then reapplies the settings it can change: planner captions,
	/// event-list refresh interval, card programmer gateway, images, default times and bus monitor
	/// visibility. timersStopped records whether timers were paused, so the catch restarts only
	/// what was stopped.
	/// </summary>
	private void btnGenericConfiguration_ItemClick(object sender, ItemClickEventArgs e)
	{
		bool timersStopped = false;
		try
		{
			// This snapshot is compared after the dialog to detect whether the room-description
			// option changed.
			bool showRoomDescriptionOnPlanner = Globals.ShowRoomDescriptionOnPlanner;
			_ignoreInsertingCard = true;
			// Only on the machine named by LocalPcName are the timers and the BigSrv3 event sink
			// paused for the dialog's duration.
			if (Globals.LocalPcName == Environment.MachineName)
			{
				timersStopped = true;
				Globals.CanElapsTimer = false;
				_timerControlAlarmActive.Stop();
				_timerControlHardwareKeys.Stop();
				_timerRefreshEventsList.Stop();
				DetachBigSrv3EventSinkEvents();
				_timerDataChangeDB.Stop();
				GenericConfiguration genericConfiguration = new GenericConfiguration
				{
					Owner = this
				};
				genericConfiguration.ShowDialog();
				PlantsFunctions.SavePlantsConfig();
				// Close only requests closing the form; execution still continues through the rest
				// of this handler.
				if (genericConfiguration.RestartWCS)
				{
					MessageBox.Show(MultiLang.ml.ml_string(1220, "L'applicazione verrà ora chiusa e dovrà essere riavviata manualmente!"), MultiLang.ml.ml_string(1221, "Informazione"));
					Close();
				}
				else if (genericConfiguration.RefreshCardProgrammerGatewayClient)
				{
					RefreshCardProgrammerGatewayClient();
				}
				// Read before Dispose; the reception reload it triggers runs after the timers
				// restart.
				bool needToReloadCustomInterface = genericConfiguration.NeedToReloadCustomInterface;
				genericConfiguration.Close();
				genericConfiguration.Dispose();
				genericConfiguration = null;
				if (Globals.DEBUG)
				{
					base.Text = "WCS - v." + Application.ProductVersion;
					base.Text = base.Text + " - Versione database " + Globals.BIGSrv3.DBVersion();
				}
				// _timerRefreshEventsList is not restarted here; it is started or stopped further
				// down according to HistoryRefresh.
				_timerDataChangeDB.Start();
				AttachBigSrv3EventSinkEvents();
				Globals.CanElapsTimer = true;
				_timerControlAlarmActive.Start();
				_timerControlHardwareKeys.Start();
				timersStopped = false;
				if (needToReloadCustomInterface)
				{
					if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
					{
						nvgReception.Visible = false;
						navLeftMenu.ActiveGroup = nvgSupervisione;
					}
					else
					{
						nvgReception.Visible = true;
						navLeftMenu.ActiveGroup = nvgReception;
					}
				}
			}
			else
			{
				// On other machines nothing is paused; only the dialog, the plant configuration
				// save and the optional refreshes run.
				GenericConfiguration genericConfiguration2 = new GenericConfiguration
				{
					Owner = this
				};
				genericConfiguration2.ShowDialog();
				PlantsFunctions.SavePlantsConfig();
				if (genericConfiguration2.RefreshCardProgrammerGatewayClient)
				{
					RefreshCardProgrammerGatewayClient();
				}
				if (genericConfiguration2.NeedToReloadCustomInterface)
				{
					if (!Globals.CurrentUserLogged.IsFunctionAllowed(Globals.ReceptionSection))
					{
						nvgReception.Visible = false;
						navLeftMenu.ActiveGroup = nvgSupervisione;
					}
					else
					{
						nvgReception.Visible = true;
						navLeftMenu.ActiveGroup = nvgReception;
					}
				}
				genericConfiguration2.Close();
				genericConfiguration2.Dispose();
			}
			// Resource captions are rebuilt only when the option changed. With NRoom "101" and
			// CustomDescription "Suite", the option on gives "101 - Suite", and an empty
			// description gives "101". Resources whose ID is not a positive integer or not found
			// keep their caption.
			if (showRoomDescriptionOnPlanner != Globals.ShowRoomDescriptionOnPlanner)
			{
				if (Globals.ShowRoomDescriptionOnPlanner)
				{
					PlannerControl.OptionsView.ResourceHeaders.Height = CUSTOM_BOX_WIDTH;
				}
				else
				{
					PlannerControl.OptionsView.ResourceHeaders.Height = 80;
				}
				BIGEnvironmentDB bigEnvironmentDBTmp = null;
				for (int i = 0; i < PlannerStorage.Resources.Count; i++)
				{
					if (int.TryParse(PlannerStorage.Resources[i].Id.ToString(), out int intTmp) && intTmp > 0 && Globals.BigQuery.GetEnvironmentByID(intTmp, out bigEnvironmentDBTmp))
					{
						string text = bigEnvironmentDBTmp.NRoom;
						if (Globals.ShowRoomDescriptionOnPlanner && bigEnvironmentDBTmp.CustomDescription.Length > 0)
						{
							text = text + " - " + bigEnvironmentDBTmp.CustomDescription;
						}
						PlannerStorage.Resources[i].Caption = text;
					}
				}
				Globals.ForceReloadResourceTreeDailyView = true;
			}
			// Per-user interval in seconds, default 30, filtered by ID_USER. 0 becomes 1 because a
			// Windows Forms Timer rejects an Interval below 1. For example, 30 becomes 30000 ms. A
			// negative stored value still throws and goes to the catch.
			int refreshInterval = BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[1] { "ID_USER" }, new string[1] { ((BIGAbstractClassDB)Globals.CurrentUserLogged).ID.ToString() }, "NAME", "RefreshEventList_Interval", "VALUE", 30, true);
			if (refreshInterval == 0)
			{
				refreshInterval = 1;
			}
			_timerRefreshEventsList.Interval = refreshInterval * 1000;
			if (Globals.HistoryRefresh)
			{
				_timerRefreshEventsList.Start();
			}
			else
			{
				_timerRefreshEventsList.Stop();
			}
			// Compares the gateway's host, port, crypto flag and key with the current plant's
			// first card programmer, whose stored key is TripleDES-decrypted first. Any difference
			// disconnects, copies all four values and reconnects. This needs at least one card
			// programmer in the plant.
			if (Globals.CardProgrammerGateway.Host != PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host || Globals.CardProgrammerGateway.Port != PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port || Globals.CardProgrammerGateway.UseCryptography != PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto || Globals.CardProgrammerGateway.CryptoKey != Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey, "YOUR_CRYPTO_KEY_"))
			{
				Globals.CardProgrammerGateway.Disconnect();
				Globals.CardProgrammerGateway.Host = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Host;
				Globals.CardProgrammerGateway.Port = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].Port;
				Globals.CardProgrammerGateway.UseCryptography = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].UseCrypto;
				Globals.CardProgrammerGateway.CryptoKey = Cryptography.DecryptMessage(CryptographyAlgorithm.TripleDES, PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex].CardProgrammers[0].CryptoKey, "YOUR_CRYPTO_KEY_");
				Globals.CardProgrammerGateway.Connect();
			}
			BIGImageDB bigImageDB = new BIGImageDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
			// The customer-detail background image changes only when the image ID from SETTINGS
			// (default 0) is found. Otherwise the previous image stays.
			if (Globals.BigQuery.GetImageByID(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "BackGroundCustomerDetail", "VALUE", 0, true), out bigImageDB))
			{
				pctPersonalImage.Image = bigImageDB.Image;
			}
			bigImageDB = null;
			// The top-right icon is shown only when the image is found and not null; in every
			// other case it is hidden.
			if (Globals.BigQuery.GetImageByID(BIG.Static.DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "MainFormTopRightIcon", "VALUE", 0, true), out bigImageDB))
			{
				if (bigImageDB.Image != null)
				{
					pctTopRightIcon.Visible = true;
					pctTopRightIcon.Image = bigImageDB.Image;
				}
				else
				{
					pctTopRightIcon.Visible = false;
				}
			}
			else
			{
				pctTopRightIcon.Visible = false;
			}
			// The default arrival and departure times are kept as strings, falling back to "11:00"
			// and "09:30" when unset.
			Globals.DefaultArrivalTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultArrivalTime", "VALUE", "11:00", true);
			Globals.DefaultDepartureTime = BIG.Static.DB.GetDatabaseParameter(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "DefaultDepartureTime", "VALUE", "09:30", true);
			if (BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "ShowBusMonitor", "VALUE", true, true))
			{
				txtStatus2.Visibility = BarItemVisibility.Always;
			}
			else
			{
				txtStatus2.Visibility = BarItemVisibility.Never;
			}
			_ignoreInsertingCard = false;
		}
		catch (Exception ex)
		{
			// Restores only what this handler paused, then applies HistoryRefresh to the
			// event-list timer, as the success path does.
			if (timersStopped)
			{
				_timerDataChangeDB.Start();
				AttachBigSrv3EventSinkEvents();
				Globals.CanElapsTimer = true;
				_timerControlAlarmActive.Start();
				_timerControlHardwareKeys.Start();
			}
			if (Globals.HistoryRefresh)
			{
				_timerRefreshEventsList.Start();
			}
			_ignoreInsertingCard = false;
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	/// <summary>
	/// Each telephone item chooses which CustomerLoaded number the shared box shows and sets the
	/// drop-down caption. txtTelephone_Leave compares that caption to decide which property
	/// receives the edited text.
	/// </summary>
	private void btnTelephone_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtTelephone.Text = CustomerLoaded.Phone;
		ddbTelephone.Text = ConstantsTranslatable.BtnTelephone;
	}

	private void btnTelephoneHome_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtTelephone.Text = CustomerLoaded.PhonePersonal;
		ddbTelephone.Text = ConstantsTranslatable.BtnTelephoneHome;
	}

	private void btnTelephoneOffice_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtTelephone.Text = CustomerLoaded.PhoneWork;
		ddbTelephone.Text = ConstantsTranslatable.BtnTelephoneOffice;
	}

	/// <summary>
	/// Same pattern for the mobile, fax, email and VAT/fiscal groups: the item picks the property
	/// shown and the caption names it.
	/// </summary>
	private void btnMobilePhone_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtMobilePhone.Text = CustomerLoaded.Mobile;
		ddbMobilePhone.Text = ConstantsTranslatable.BtnMobilePhone;
	}

	private void btnMobilePhonePersonal_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtMobilePhone.Text = CustomerLoaded.MobilePersonal;
		ddbMobilePhone.Text = ConstantsTranslatable.BtnMobilePhonePersonal;
	}

	private void btnMobilePhoneOffice_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtMobilePhone.Text = CustomerLoaded.MobileWork;
		ddbMobilePhone.Text = ConstantsTranslatable.BtnMobilePhoneOffice;
	}

	private void btnFax_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtFax.Text = CustomerLoaded.Fax;
		ddbFax.Text = ConstantsTranslatable.BtnFax;
	}

	private void btnFaxPersonal_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtFax.Text = CustomerLoaded.FaxPersonal;
		ddbFax.Text = ConstantsTranslatable.BtnFaxPersonal;
	}

	private void btnFaxOffice_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtFax.Text = CustomerLoaded.FaxWork;
		ddbFax.Text = ConstantsTranslatable.BtnFaxOffice;
	}

	private void btnEmail_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtEmail.Text = CustomerLoaded.Email;
		ddbEmail.Text = ConstantsTranslatable.BtnEmail;
	}

	private void btnEmail2_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtEmail.Text = CustomerLoaded.EmailPersonal;
		ddbEmail.Text = ConstantsTranslatable.BtnEmail2;
	}

	private void btnEmailOffice_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtEmail.Text = CustomerLoaded.EmailWork;
		ddbEmail.Text = ConstantsTranslatable.BtnEmailOffice;
	}

	/// <summary>
	/// Sets the caption and the customer's document type. The type is saved at once only for a
	/// stored customer (ID above 0) and only when _anotherFunctionRun is not set.
	/// </summary>
	private void btnPassport_ItemClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			ddbDocument.Text = ConstantsTranslatable.BtnPassaporto;
			CustomerLoaded.DocumentType = DocumentType.Passport;
			if (CustomerLoaded.ID > 0 && !_anotherFunctionRun)
			{
				SaveCustomerStaffDetails();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	private void btnIdentityCard_ItemClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			ddbDocument.Text = ConstantsTranslatable.BtnCartaIdentita;
			CustomerLoaded.DocumentType = DocumentType.IdentityCard;
			if (CustomerLoaded.ID > 0 && !_anotherFunctionRun)
			{
				SaveCustomerStaffDetails();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	private void btnDriverLicense_ItemClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			ddbDocument.Text = ConstantsTranslatable.BtnPatente;
			CustomerLoaded.DocumentType = DocumentType.DrivingLicence;
			if (CustomerLoaded.ID > 0 && !_anotherFunctionRun)
			{
				SaveCustomerStaffDetails();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	private void btnOtherDocument_ItemClick(object sender, ItemClickEventArgs e)
	{
		try
		{
			ddbDocument.Text = ConstantsTranslatable.BtnAltro;
			CustomerLoaded.DocumentType = DocumentType.Other;
			if (CustomerLoaded.ID > 0 && !_anotherFunctionRun)
			{
				SaveCustomerStaffDetails();
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	private void btnVat_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtVatFiscal.Text = CustomerLoaded.Vat;
		ddbVatFiscal.Text = ConstantsTranslatable.BtnVat;
	}

	private void btnFiscal_ItemClick(object sender, ItemClickEventArgs e)
	{
		txtVatFiscal.Text = CustomerLoaded.Fiscal;
		ddbVatFiscal.Text = ConstantsTranslatable.BtnFiscal;
	}

	/// <summary>
	/// Copies the address to the customer and saves it when the customer is stored. If the visible
	/// surname control (lookup or text box) is empty, the user is warned and focus is moved there.
	/// </summary>
	private void txtAddress_Leave(object sender, EventArgs e)
	{
		try
		{
			CustomerLoaded.Address = txtAddress.Text;
			if (CustomerLoaded.ID > 0)
			{
				SaveCustomerStaffDetails();
			}
			if (!_anotherFunctionRun && ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == "")))
			{
				MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
				// _anotherFunctionRun is held while focus moves, so Leave handlers triggered by
				// that move neither repeat the warning nor save the document type. ClosePopup then
				// closes the lookup's drop-down.
				_anotherFunctionRun = true;
				if (lueSurname.Visible)
				{
					lueSurname.Focus();
					lueSurname.ClosePopup();
				}
				else
				{
					txtSurname.Focus();
				}
				_anotherFunctionRun = false;
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	/// <summary>
	/// Same save-and-surname-check flow as txtAddress_Leave, applied to the company function field.
	/// </summary>
	private void txtCompanyFunction_Leave(object sender, EventArgs e)
	{
		try
		{
			CustomerLoaded.CompanyFunction = txtCompanyFunction.Text;
			if (CustomerLoaded.ID > 0)
			{
				SaveCustomerStaffDetails();
			}
			if (!_anotherFunctionRun && ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == "")))
			{
				MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
				_anotherFunctionRun = true;
				if (lueSurname.Visible)
				{
					lueSurname.Focus();
					lueSurname.ClosePopup();
				}
				else
				{
					txtSurname.Focus();
				}
				_anotherFunctionRun = false;
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}

	private void txtTelephone_Leave(object sender, EventArgs e)
	{
		try
		{
			// Writes the text back to the property named by the drop-down caption. If the caption
			// matches none of the three, nothing is copied, but the save below still runs for a
			// stored customer.
			if (ddbTelephone.Text == ConstantsTranslatable.BtnTelephone)
			{
				CustomerLoaded.Phone = txtTelephone.Text;
			}
			else if (ddbTelephone.Text == ConstantsTranslatable.BtnTelephoneHome)
			{
				CustomerLoaded.PhonePersonal = txtTelephone.Text;
			}
			else if (ddbTelephone.Text == ConstantsTranslatable.BtnTelephoneOffice)
			{
				CustomerLoaded.PhoneWork = txtTelephone.Text;
			}
			if (CustomerLoaded.ID > 0)
			{
				SaveCustomerStaffDetails();
			}
			if (!_anotherFunctionRun && ((lueSurname.Visible && lueSurname.Text == "") || (txtSurname.Visible && txtSurname.Text == "")))
			{
				MessageBox.Show(MultiLang.ml.ml_string(856, "Inserire il cognome!!!"));
				_anotherFunctionRun = true;
				if (lueSurname.Visible)
				{
					lueSurname.Focus();
					lueSurname.ClosePopup();
				}
				else
				{
					txtSurname.Focus();
				}
				_anotherFunctionRun = false;
			}
		}
		catch (Exception ex)
		{
			Globals.BigLogger?.LogException(ex, null);
		}
	}
}
