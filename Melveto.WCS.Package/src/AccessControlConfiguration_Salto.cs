/*
 * Edits the Salto access-control settings in a ribbon dialog: the interface on/off switch, server
 * and listening port, six default-alarm flags, and a grid of per-event Active and CreateAlarm
 * flags. Load reads the stored settings and the event list. It records the loaded values in the
 * controls' Tag properties and in _startingSaltoAlarms. The edit handlers then write each change
 * to the database at once and raise _somethingChanged for grid and alarm edits. FormClosing
 * compares the final state with those Tags and the flag to choose its steps: create or
 * (de)activate the Salto gateway, run the address update task, or ask the server to reload gateway
 * settings. The current-gateway fields in Globals are shared state that this form sets and clears.
 */
using System;
using System.Data;
using System.Text;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Reflection;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using BIG;
using BIG.Static.Enum;
using BIG.Database.Classes;
using BIG.Gateways.Classes;
using MultiLang;
using BIG.Static;

namespace Melveto.WCS.Package
{
    /// <summary>
    /// Settings dialog for the Salto door-lock interface. Values are written to the database as
    /// they are edited. Gateway creation, activation and the server reload happen in FormClosing.
    /// </summary>
    public class AccessControlConfiguration_Salto : DevExpress.XtraBars.Ribbon.RibbonForm
    {
	    /// <summary>
	    /// Set by any grid checkbox edit and by an alarm-default combination that differs from the
	    /// loaded one. FormClosing and ExecTask_UpdateSaltoAddresses read it to decide whether work
	    /// is needed.
	    /// </summary>
	    private bool _somethingChanged = false;
	    /// <summary>
	    /// Stops the grid edit handlers from re-entering while they write cells of other selected
	    /// rows themselves.
	    /// </summary>
	    private bool _updatingCheckBox = false;
		
		/// <summary>
		/// Timestamp of the newest SALTO_EVENT row, passed to UpdateSaltoAddresses. It stays
		/// MinValue when none is read.
		/// </summary>
		private System.DateTime _lastChangedEvents = System.DateTime.MinValue;
		/// <summary>
		/// Pipe-separated alarm string as read at load. It is the baseline that
		/// chkAlarmSetting_CheckedChanged compares each new combination against.
		/// </summary>
		private string _startingSaltoAlarms = "";
		
		/// <summary>
		/// Selection shared by the grid mouse and editor handlers.
		/// </summary>
		private int[] _selectedRowsSaltoEventsGrid;
		
		/// <summary>
		/// These column objects are created with the form. LoadSettings_grdSaltoEvents configures
		/// them and adds them to the view.
		/// </summary>
		private GridColumn _colID = new GridColumn();
		private GridColumn _colEventCode = new GridColumn();
		private GridColumn _colEventName = new GridColumn();
		private GridColumn _colActiveByDefault = new GridColumn();
		private GridColumn _colActive = new GridColumn();
		private GridColumn _colCreateAlarm = new GridColumn();
		private GridColumn _colIDDeviceKind = new GridColumn();
	    /// <summary>
	    /// Bound as the grid's data source. The edit handlers find entries here by ID and save each
	    /// changed entry themselves.
	    /// </summary>
	    private List<SaltoEventDB> _listSaltoEvents = new List<SaltoEventDB>();
	    /// <summary>
	    /// Holds one table whose columns are named after the grid field names. It is built only if
	    /// the table is missing.
	    /// </summary>
	    private DataSet _DataSetSaltoEvents = new DataSet();

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraEditors.PanelControl clientPanel;
        private DevExpress.XtraTab.XtraTabControl grptabsConfiguration;
        private System.Windows.Forms.FolderBrowserDialog PathnameLogSelection;
        private DevExpress.XtraTab.XtraTabPage tabGeneral;
        private System.Windows.Forms.OpenFileDialog BackGroundDialog;
        private System.Windows.Forms.FolderBrowserDialog BackupPathnameDialog;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.LabelControl lblGeneralTitle;
        private DevExpress.XtraEditors.SimpleButton btnExit;
        private DevExpress.XtraEditors.CheckEdit chkActive;
        private DevExpress.XtraEditors.PanelControl pnGeneral;
        private DevExpress.XtraTab.XtraTabPage tabSaltoEvents;
        private DevExpress.XtraGrid.GridControl grdSaltoEventsControl;
        private DevExpress.XtraGrid.Views.Grid.GridView grdSaltoEventsView;
        private DevExpress.XtraEditors.LabelControl lblCreateAlarmTitle;
        private DevExpress.XtraEditors.CheckEdit chkAlarmLostCommunication;
        private DevExpress.XtraEditors.CheckEdit chkAlarmLowBattery;
        private DevExpress.XtraEditors.CheckEdit chkAlarmDoorOpenTooLong;
        private DevExpress.XtraEditors.CheckEdit chkAlarmDoorOpenStaff;
        private DevExpress.XtraEditors.CheckEdit chkAlarmDoorOpenGuest;
        private DevExpress.XtraEditors.CheckEdit chkAlarmDoorOpen;
        private DevExpress.XtraEditors.TextEdit txtSaltoPort;
        private DevExpress.XtraEditors.LabelControl lblSaltoPort;
        private DevExpress.XtraEditors.TextEdit txtServer;
        private DevExpress.XtraEditors.LabelControl lblServer;


	    /// <summary>Create panel for Salto access control configuration</summary>
        public AccessControlConfiguration_Salto()
        {
            // Wires the Load, FormClosing, Leave, CheckedChanged and grid view handlers defined
            // below.
            InitializeComponent();

            ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);

		    //ML: Update controls text according to selected language ...
		    MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
		    // The language handler is removed on Disposed so the event stops calling into this
		    // form.
		    Disposed += AccessControlConfiguration_Salto_Disposed;
        }

	    private void AccessControlConfiguration_Salto_Load(object sender, EventArgs e)
	    {
		    try
		    {
			    // If the stored flag is true, this assignment raises CheckedChanged, which runs
			    // SaltoActiveChanged and writes SaltoActive. The direct call further down then
			    // repeats that work once more.
			    chkActive.Checked = Globals.Salto_AccessControlInterfaceActive;
			    // The box is locked only when the interface is already active and a Salto device
			    // exists. In that state it cannot be switched off here.
			    chkActive.Enabled = !Globals.Salto_AccessControlInterfaceActive || !Globals.ExistSaltoDevice;
			    txtServer.Text = BIG.Static.DB.GetSetting(Globals.BigQuery.ConnectionString, "SaltoServer", "", true);
			    txtSaltoPort.Text = BIG.Static.DB.GetSetting(Globals.BigQuery.ConnectionString, "SaltoListeningPort", "8101", true);
			    // GetSetting can still return an empty string, so 8101 is applied here as well.
			    if (txtSaltoPort.Text == "")
					txtSaltoPort.Text = "8101";
			    // The Tag values hold the loaded state. FormClosing compares against them to
			    // decide whether to reconfigure or reload the gateway.
			    txtSaltoPort.Tag = txtSaltoPort.Text;
			    chkActive.Tag = chkActive.Checked;
			    txtServer.Tag = txtServer.Text;
			   // Called directly because assigning Checked raises CheckedChanged only when the
			   // value changes, e.g. when the stored value is false and the box starts unchecked.
			   SaltoActiveChanged(chkActive.Checked);

			   // Six pipe-separated booleans in the order DoorOpen, Guest, Staff, TooLong,
			   // LowBattery, LostCommunication, e.g. "True|False|False|False|False|True". This
			   // order must match the string built in chkAlarmSetting_CheckedChanged. Fewer than
			   // six parts, or a part that is not a boolean, throws, and the outer catch then
			   // skips loading the events grid.
			   _startingSaltoAlarms = BIG.Static.DB.GetSetting(Globals.BigQuery.ConnectionString, "SaltoDefaultAlarms", "False|False|False|False|False|False", true);
			   string[] alarmGroup = _startingSaltoAlarms.Split('|');
			   // Each assignment that changes a box raises chkAlarmSetting_CheckedChanged, which
			   // saves the partly loaded combination. With two or more stored True values, an
			   // intermediate string differs from _startingSaltoAlarms and sets _somethingChanged,
			   // so the flag is cleared after the loads to count only the user's own edits.
			   chkAlarmDoorOpen.Checked = bool.Parse(alarmGroup[0]);
			   chkAlarmDoorOpenGuest.Checked = bool.Parse(alarmGroup[1]);
			   chkAlarmDoorOpenStaff.Checked = bool.Parse(alarmGroup[2]);
			   chkAlarmDoorOpenTooLong.Checked = bool.Parse(alarmGroup[3]);
			   chkAlarmLowBattery.Checked = bool.Parse(alarmGroup[4]);
			   chkAlarmLostCommunication.Checked = bool.Parse(alarmGroup[5]);
			   _somethingChanged = false;
			   
			   //Read the date and the time of the last event on the table EVENT_SALTO
				string lastDateTime = Globals.BigQuery.GetScalarRequestValue("SELECT TOP 1 [TIMESTAMP] FROM [SALTO_EVENT] ORDER BY [TIMESTAMP] DESC");
				// An empty result means SALTO_EVENT has no rows, and _lastChangedEvents stays
				// DateTime.MinValue. A failed parse also leaves MinValue, since TryParse writes
				// the default on failure.
				if(lastDateTime != "")
				{
					DateTime.TryParse(lastDateTime, out _lastChangedEvents);
				}

				// Columns are configured before the event list is bound, since LoadListSaltoEvents
				// replaces the DataSource.
				LoadSettings_grdSaltoEvents();
				LoadListSaltoEvents();
            }
		    catch (Exception ex)
		    {
				// Any exception skips the remaining load steps, but the form still opens with
				// whatever was set so far.
				Globals.BigLogger.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
		    }
	    }

	    /// <summary>
	    /// Runs on every close, including Esc through CancelButton, and never sets e.Cancel. It
	    /// follows one of three branches: the switch differs from its loaded value; the switch is
	    /// unchanged and on; or the switch is unchanged and off.
	    /// </summary>
	    private void AccessControlConfiguration_Salto_FormClosing(object sender, FormClosingEventArgs e)
	    {
		    try
		    {
			    // Moving focus off the text boxes raises their Leave handlers, so server and port
			    // are saved and validated before being compared with their Tag values below.
			    clientPanel.Focus();

			    // Receives the out value from the server calls below and is not read afterwards in
			    // this method.
			    long callerID;
				// Sent on every close, whatever changed. It is skipped when BIGSrv3 is null.
				Globals.BIGSrv3?.Refresh("11111111-1111-1111-1111-111111111111", "RESERVED_DB_SALTO_REFRESH", Globals.Salto_AccessControlInterfaceActive, 0, "STRING", out callerID, BIGServer3.Priority.prLow);
				
			    // Tag holds the boxed bool stored in Load. If Load failed before setting it,
			    // Convert.ToBoolean(null) yields false.
			    if(chkActive.Checked != Convert.ToBoolean(chkActive.Tag))
			    {
					//If the GATEWAY Salto not exists then create it, entirelly only if it is active and no gateway salto found
					BIGGatewayDB saltoGateway = null;
				    List<BIGGatewayDB> saltoGateways = null;
					// Only the first gateway of kind Salto is used.
					if(Globals.BigQuery.GetGatewaysByKind(GatewayKind.Salto, out saltoGateways))
					{
						saltoGateway = saltoGateways[0];
						// Saved only when the stored flag differs, so an unchanged gateway row is
						// not rewritten.
						if(saltoGateway.Active != chkActive.Checked)
						{
							saltoGateway.Active = chkActive.Checked;
							saltoGateway.SaveChanges("SaltoConfiguration");
						}
					}
					
					if(chkActive.Checked)
					{
						// A gateway is created only when none is current and none exists. It is
						// then read back to obtain its ID, description and instance GUID.
						if(Globals.CurrentSaltoGatewayID < 1 && saltoGateway == null)
						{
							Globals.BigLogger.LogAlways("Start creation of first 'Melveto WCP Salto Gateway'...");
							string err;
							// A failure is only logged. The flow continues to the lookup below
							// either way.
							if(BIGGatewayServer.CreateNewFinalGateway(true, Globals.BigQuery.ConnectionString, "", 7101, "Melveto WCP Salto Gateway", GatewayKind.Salto, out err))
							{
								Globals.BigLogger.LogAlways("Creation new 'Melveto WCP Salto Gateway' OK!");
							}
							else
								Globals.BigLogger.LogError("CreateNewFinalGateway, exception: " + err, GetType().Name, MethodBase.GetCurrentMethod().Name);

							// If the lookup still finds no Salto gateway, saltoGateway stays null.
							// The Globals below then keep their values, while the setting copy and
							// the address update still run.
							if(Globals.BigQuery.GetGatewaysByKind(GatewayKind.Salto, out saltoGateways))
							{
								saltoGateway = saltoGateways[0];
							}
						}
						if(saltoGateway != null)
						{
							Globals.CurrentSaltoGatewayID = saltoGateway.ID;
							Globals.CurrentSaltoGatewayDescription = saltoGateway.Description;
							Globals.CurrentSaltoGatewayInstanceGuid = saltoGateway.InstanceGUID;
						
					    	//Set initial parameter on the table GATEWAY_SETTINGS depending on the knx gateway setting
							bool logTelegrams = BIG.Static.DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] {"ID_GATEWAY"}, new string[] { Globals.CurrentFalconGatewayID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", true, true);
							BIG.Static.DB.SetDatabaseParameter(Globals.BigQuery.ConnectionString, "GATEWAYS_SETTINGS", new string[] {"ID_GATEWAY"}, new string[] { Globals.CurrentSaltoGatewayID.ToString() }, "NAME", "LogAllTelegrams", "VALUE", logTelegrams.ToString());
						}
					    
						//Create entries in the table SALTO_ADDRESSES from the DATAPOINTS where KIND = SaltoLock
						ExecTask_UpdateSaltoAddresses();
					}
					else
					{	
						// Clearing these marks that no Salto gateway is current.
						Globals.CurrentSaltoGatewayID = 0;
						Globals.CurrentSaltoGatewayDescription = string.Empty;
						Globals.CurrentSaltoGatewayInstanceGuid = string.Empty;
					}
					// Sent only when the switch changed, carrying the new on/off state.
					Globals.BIGSrv3.Write("00000000-0000-0000-0000-000000000000", "SALTO_ACTIVE", chkActive.Checked, 0, out callerID);
			    }				
			    else if(chkActive.Checked)
			    {
					//Create/iodate SALTO_ADDRESSES from the DATAPOINTS where KIND = SaltoLock
					ExecTask_UpdateSaltoAddresses();
					
				    // The reload is sent only when server or port differ from the loaded values,
				    // or when something in the grid or the alarm defaults was edited.
				    if(txtServer.Text != txtServer.Tag.ToString() || txtSaltoPort.Text != txtSaltoPort.Tag.ToString() || _somethingChanged)
				    {
					    List<BIGGatewayDB> saltoGateways = null;
						// When no gateway was made current in this session, the first Salto
						// gateway found becomes current.
						if(Globals.CurrentSaltoGatewayInstanceGuid == "")
						{
							if(Globals.BigQuery.GetGatewaysByKind(GatewayKind.Salto, out saltoGateways))
							{
								Globals.CurrentSaltoGatewayID = saltoGateways[0].ID;
								Globals.CurrentSaltoGatewayDescription = saltoGateways[0].Description;
								Globals.CurrentSaltoGatewayInstanceGuid = saltoGateways[0].InstanceGUID;
							}
							saltoGateways.Clear();
							saltoGateways = null;
						}
						
						if(Globals.CurrentSaltoGatewayInstanceGuid == "")
						{
							Globals.BigLogger?.LogWarning("Globals.CurrentSaltoGatewayInstanceGuid IS EMPTY!!!!", "AccessControlConfiguration_Salto", "AccessControlConfiguration_Salto_FormClosing");
						}
						// Sent even when the instance GUID is still empty after the warning.
						Globals.BIGSrv3.WriteSetupGateway_ReloadSettings(Globals.CurrentSaltoGatewayInstanceGuid, out callerID);
					}
			    }
			    else if(!chkActive.Checked)
			    {	
					// Repeated on every close while the interface is off, even when nothing
					// changed.
					Globals.CurrentSaltoGatewayID = 0;
					Globals.CurrentSaltoGatewayDescription = string.Empty;
					Globals.CurrentSaltoGatewayInstanceGuid = string.Empty;
			    }
				
				
				//Aggiorna il parametro sulla tabella GATEWAYS_SETTINGS in base all'impostazione del Gateway KNX
				if(chkActive.Checked)
				{
					// Repeated on every close while active, so the Salto gateway keeps the
					// LogAllTelegrams value of the gateway with CurrentFalconGatewayID.
					bool logTelegrams = BIG.Static.DB.GetGatewaySettingAsBool(Globals.BigQuery.ConnectionString, Globals.CurrentFalconGatewayID, "LogAllTelegrams", true, true);
					BIG.Static.DB.SetGatewaySetting(Globals.BigQuery.ConnectionString, Globals.CurrentSaltoGatewayID, "LogAllTelegrams", logTelegrams.ToString());
				}
		    }
			catch(Exception ex)
			{
				// Logged only. The close itself proceeds.
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
	    }

		/// <summary>
		/// Runs WCSDeviceManager.UpdateSaltoAddresses on a worker task and passes it the newest
		/// SALTO_EVENT timestamp read at load. Meanwhile the UI thread pumps messages behind a wait
		/// window until the task ends.
		/// </summary>
		private void ExecTask_UpdateSaltoAddresses()
		{
			// _somethingChanged is set only by grid edits and alarm default changes. Switching the
			// interface on or off always runs the address update; editing server and port alone
			// does not.
			if(!_somethingChanged && chkActive.Checked == Convert.ToBoolean(chkActive.Tag))
				return;

			//Disabilita la form corrente.
			Enabled = false;

			// The wait window stays up until the loop ends. It is then closed through
			// MainForm.WCSMainForm.CloseFormWaiting.
			Globals.frmMessageWaiting.DisplayFormShow(ConstantsTranslatable.MessageHeaderLoadingConfiguration, ConstantsTranslatable.MessagePleaseWait);

			// Avvio il task
			Task updateSaltoDevices = Task.Factory.StartNew(() =>
			{
				// The lambda reads the _lastChangedEvents field when the task runs. Load has
				// already set it, and nothing in this form changes it afterwards.
				WCSDeviceManager.UpdateSaltoAddresses(null, _lastChangedEvents);
			});

			// Ciclo di attesa (1) e componenti Thread.Sleep e DoEvents per evitare un ciclo a vuoto che occuperebbe CPU
			while (!updateSaltoDevices.IsCompleted)
			{ 
				// IsCompleted is also true when the task faults, so the loop ends either way, and
				// an exception from UpdateSaltoAddresses is not rethrown here. The form stays
				// disabled so DoEvents cannot deliver input to it. This method is called only
				// while closing.
				Application.DoEvents();
				// The 10 ms pause between DoEvents calls keeps the wait loop from spinning at full
				// CPU.
				System.Threading.Thread.Sleep(10);
			}
			// Task completato
			MainForm.WCSMainForm.CloseFormWaiting();
		}

        private void AccessControlConfiguration_Salto_Disposed(object sender, EventArgs e)
        {
            //ML: Remove event handlers created for this form ...
            MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        }

        /// <summary>Close Salto configuration panel</summary>
        private void BtnExit_Click(object sender, EventArgs e)
        {
            // Closing runs FormClosing, which applies the gateway changes. Esc reaches here too,
            // because btnExit is the CancelButton.
            Close();
        }

        /// <summary>
        /// Salto interface enable
        /// </summary>
        /// <param name="NewValue">Enable(true)\Disable(false) interface</param>
        private void SaltoActiveChanged(bool NewValue)
        {
            // Disabling pnGeneral greys out the server, port and alarm-default controls together.
            pnGeneral.Enabled = NewValue;
            tabSaltoEvents.PageEnabled = NewValue;
            // Globals follows the box immediately, so code reading it sees the new state before
            // the dialog closes.
            Globals.Salto_AccessControlInterfaceActive = NewValue;
			
			// Saved immediately on every toggle, including the call made during Load, so the
			// setting and Globals follow the box before the dialog closes.
			BIG.Static.DB.SetSetting(Globals.BigQuery.ConnectionString, "SaltoActive", chkActive.Checked.ToString());
        }

        /// <summary>Salto function enable with settings checkbox</summary>
        private void chkActive_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from the database write are logged, and the box keeps its new state.
                SaltoActiveChanged(chkActive.Checked);
            }
            catch (Exception ex)
            {
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
		}
		
		/// <summary>Salto server value changed</summary>
        private void txtServer_Leave(object sender, EventArgs e)
        {
            try
            {
				// Saved on every leave without validation. An empty server is stored as is.
				BIG.Static.DB.SetSetting(Globals.BigQuery.ConnectionString, "SaltoServer", txtServer.Text);
            }
            catch (Exception ex)
            {
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
		
		/// <summary>Salto listening port value changed</summary>
        private void txtSaltoPort_Leave(object sender, EventArgs e)
        {
            try
            {
				// Any value int.TryParse accepts is stored, e.g. "0" or "-1". Anything else
				// reverts to the value loaded at start and returns focus to the box.
				if(int.TryParse(txtSaltoPort.Text, out _))
				{
					// Tag is not updated here. FormClosing therefore still compares the saved text
					// with the value loaded at start.
					BIG.Static.DB.SetSetting(Globals.BigQuery.ConnectionString, "SaltoListeningPort", txtSaltoPort.Text);
				}
				else
				{
					MessageBox.Show(ml.ml_string(1090, "Porta del Gateway non corretta!!!"));
					txtSaltoPort.Text = txtSaltoPort.Tag.ToString();
					// When FormClosing's Focus call raises this Leave, an invalid port is reverted
					// before the comparison, so it counts as unchanged.
					txtSaltoPort.Focus();
				}
            }
            catch (Exception ex)
            {
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
        }
		
		private void LoadSettings_grdSaltoEvents()
		{
			try
			{
				// Shared view settings are applied before the columns, so the column setup below
				// is not overwritten by them.
				WCSGridManager.LoadBaseGridViewSettings(grdSaltoEventsView);

				//Columns
			    WCSGridManager.LoadBaseColumnSettings(_colID, "ID", "ID", 0, 0, false);
			    // Field names must match the SaltoEventDB property names, since that list is bound
			    // as the data source.
			    WCSGridManager.LoadBaseColumnSettings(_colEventCode, ml.ml_string(10608, "Codice evento"), "EventCode", 1, 10, false);
			    WCSGridManager.LoadBaseColumnSettings(_colEventName, ml.ml_string(10609, "Nome evento"), "EventName", 2, 70, false);
			    WCSGridManager.LoadBaseColumnSettings(_colActiveByDefault, "Sempre attivo", "ActiveByDefault", 3, 0, false);
			    WCSGridManager.LoadBaseColumnSettings(_colActive, ml.ml_string(10610, "Attivo"), "Active", 4, 10, true);
			    WCSGridManager.LoadBaseColumnSettings(_colCreateAlarm, ml.ml_string(10611, "Crea allarme"), "CreateAlarm", 5, 10, true);
			    WCSGridManager.LoadBaseColumnSettings(_colIDDeviceKind, "ID Device Kind", "IDDeviceKind", 6, 0, false);

			    // The hidden ID, ActiveByDefault and IDDeviceKind columns must stay in the view.
			    // Row IDs and the disabled-cell rules read their values by column or field name.
			    grdSaltoEventsView.Columns.Add(_colID);
			    grdSaltoEventsView.Columns.Add(_colEventCode);
			    grdSaltoEventsView.Columns.Add(_colEventName);
			    grdSaltoEventsView.Columns.Add(_colActiveByDefault);
			    grdSaltoEventsView.Columns.Add(_colActive);
			    grdSaltoEventsView.Columns.Add(_colCreateAlarm);
			    grdSaltoEventsView.Columns.Add(_colIDDeviceKind);

				//Nascondo alcune colonne
				_colID.Visible = false;
				_colActiveByDefault.Visible = false;
				_colIDDeviceKind.Visible = false;

				//Centro alcune colonne
				_colEventCode.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Center;

				//
				//Cambio il tipo di controllo per la cella
				//
				//colActive
				RepositoryItemCheckEdit chkActive = new RepositoryItemCheckEdit();
			    // This local shadows the form's chkActive field for the rest of the method. It is
			    // the grid cell editor, not the General tab switch.
			    WCSGridManager.LoadBaseCheckBoxSettings(ref chkActive);
				// EditValueChanging fires before the clicked cell commits. The handler uses
				// e.NewValue to spread that value to every selected row.
				chkActive.EditValueChanging += SaltoEvents_chkActiveEditValueChanging;
			    _colActive.ColumnEdit = chkActive;

				//colCreateAlarm
				RepositoryItemCheckEdit chkAlarm = new RepositoryItemCheckEdit();
			    WCSGridManager.LoadBaseCheckBoxSettings(ref chkAlarm);
				chkAlarm.EditValueChanging += SaltoEvents_chkCreateAlarmEditValueChanging;
			    _colCreateAlarm.ColumnEdit = chkAlarm;


				//
				//Dataset
				//
				if (!_DataSetSaltoEvents.Tables.Contains(Globals.NameDataSetSaltoEvents))
				{
				    _DataSetSaltoEvents.Tables.Add(Globals.NameDataSetSaltoEvents);

				    foreach (GridColumn Column in grdSaltoEventsView.Columns)
				    {
						_DataSetSaltoEvents.Tables[Globals.NameDataSetSaltoEvents].Columns.Add(Column.FieldName);
				    }
				}

				grdSaltoEventsControl.DataSource = _DataSetSaltoEvents.Tables[Globals.NameDataSetPreConditioning]; // Eventuale aggiornamento
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}
		
		private void LoadListSaltoEvents()
		{
			try
			{
				_listSaltoEvents.Clear();
				// The out parameter replaces _listSaltoEvents with the loaded list, and that list
				// is bound next. The Clear above affects only the previous instance. If Load
				// throws, the grid keeps its previous data source.
				SaltoEventDB.Load(Globals.BigLogger, Globals.BigQuery, out _listSaltoEvents);
				grdSaltoEventsControl.DataSource = _listSaltoEvents;
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Applies a clicked Active value to the whole selection and saves each affected event. It
		/// also marks the form as changed, so FormClosing runs the address update and the reload.
		/// </summary>
		private void SaltoEvents_chkActiveEditValueChanging(object sender, ChangingEventArgs e)
		{
			try
			{
				// Set before the guard, so it is also set on re-entrant calls raised by the loop.
				_somethingChanged = true;
				// Guards against re-entry while the loop writes the cells of the other selected
				// rows.
				if(!_updatingCheckBox)
				{
					_updatingCheckBox = true;
					// The new value is applied to every selected row, not just the clicked one.
					// Each changed row is saved at once.
					int[] selectedRows = WCSGridManager.GetSelectedRows(grdSaltoEventsView);
					bool newValue = (bool)e.NewValue;

					foreach(int i in selectedRows)
					{
						// The ID comes from the hidden ID column, whose value the bound
						// SaltoEventDB supplies as an int.
						int idEvent = (int)grdSaltoEventsView.GetRowCellValue(i, _colID);
						int index = _listSaltoEvents.FindIndex(saltoEvent => saltoEvent.ID == idEvent);
						// A row whose ID is not in the list is skipped without saving.
						if(index > -1)
						{
							// Rows with ActiveByDefault keep their Active state.
							if(!_listSaltoEvents[index].ActiveByDefault)
							{
								_listSaltoEvents[index].Active = newValue;
								grdSaltoEventsView.SetRowCellValue(i, _colActive, newValue);
								
								//se disabilito l'evento, allora disabilito anche la creazione dell'allarme
								if(!newValue)
								{
									grdSaltoEventsView.SetRowCellValue(i, _colCreateAlarm, _listSaltoEvents[index].CreateAlarm);
								}
								
								_listSaltoEvents[index].SaveChanges("SaltoEventsGrid");
							}
						}
					}
					_updatingCheckBox = false;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}
		
		/// <summary>
		/// Works like the Active handler, but no row is skipped for ActiveByDefault or for Active.
		/// Every selected row found in the list gets the new CreateAlarm value and is saved.
		/// </summary>
		private void SaltoEvents_chkCreateAlarmEditValueChanging(object sender, ChangingEventArgs e)
		{
			try
			{
				_somethingChanged = true;
				if(!_updatingCheckBox)
				{
					_updatingCheckBox = true;
					int[] selectedRows = WCSGridManager.GetSelectedRows(grdSaltoEventsView);
					bool newValue = (bool)e.NewValue;
					
					foreach(int i in selectedRows)
					{
						int idEvent = (int)grdSaltoEventsView.GetRowCellValue(i, _colID);
						// The list entry is matched by ID rather than by row handle, so sorting or
						// filtering the view does not change which event is saved.
						int index = _listSaltoEvents.FindIndex(saltoEvent => saltoEvent.ID == idEvent);
						if(index > -1)
						{
							_listSaltoEvents[index].CreateAlarm = newValue;
							grdSaltoEventsView.SetRowCellValue(i, _colCreateAlarm, newValue);
							
							_listSaltoEvents[index].SaveChanges("SaltoEventsGrid");
						}
					}
					_updatingCheckBox = false;
				}
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Stores the current selection in _selectedRowsSaltoEventsGrid by ref. The ShowingEditor
		/// and ShownEditor handlers then work from that stored selection.
		/// </summary>
		private void grdSaltoEventsView_MouseDown(object sender, MouseEventArgs e)
		{
			try
			{
				WCSGridManager.MouseDownHandler(grdSaltoEventsView, ref e, ref _selectedRowsSaltoEventsGrid);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		private void grdSaltoEventsView_ShowingEditor(object sender, CancelEventArgs e)
		{
			try
			{
				// CellIsDisabled is passed along so the shared handler can refuse the editor on
				// locked cells.
				WCSGridManager.ShowingEditorHandler(grdSaltoEventsView, ref e, ref _selectedRowsSaltoEventsGrid, CellIsDisabled);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		private void grdSaltoEventsView_ShownEditor(object sender, EventArgs e)
		{
			try
			{
				// Gets the same stored selection array that MouseDown filled.
				WCSGridManager.ShownEditorHandler(grdSaltoEventsView, ref _selectedRowsSaltoEventsGrid);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		private void grdSaltoEventsView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			try
			{
				// The same CellIsDisabled rule drives the cell style. CellIsEmpty always answers
				// false.
				WCSGridManager.SetCellStyle(ref e, grdSaltoEventsView, CellIsDisabled, CellIsEmpty);
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}
		}

		/// <summary>
		/// Locks Active for ActiveByDefault rows and CreateAlarm for inactive rows. A null cell
		/// converts to false. If anything throws, the cell is left enabled.
		/// </summary>
		private bool CellIsDisabled(GridView CurrentView, int RowHandle, int ColIndex)
		{
			bool cellIsDisabled = false;
			try
			{
				// ColIndex indexes the view's Columns collection. Rows are then read by field
				// name, so the check does not depend on column order.
				string fieldName = CurrentView.Columns[ColIndex].FieldName;

				if(fieldName == "Active")
				{
					if(Convert.ToBoolean(CurrentView.GetRowCellValue(RowHandle, "ActiveByDefault")))
					{	//colonna di default
						cellIsDisabled = true;
					}
				}
				else if(fieldName == "CreateAlarm")
				{
					if(!Convert.ToBoolean(CurrentView.GetRowCellValue(RowHandle, "Active")))
					{
						cellIsDisabled = true;
					}
				}	
			}
			catch (Exception ex)
			{
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
			}

			return cellIsDisabled;
		}
		
		private bool CellIsEmpty(GridView CurrentView, int RowHandle, int ColIndex)
		{
			// No cell is shown as empty.
			return false;
		}
		
        /// <summary>
        /// Runs on LanguageChanged until Disposed removes it. It refreshes only the captions listed
        /// here. The grid column captions are set once in LoadSettings_grdSaltoEvents.
        /// </summary>
        protected virtual void ml_UpdateControls()
        {
		    btnExit.Text = ml.ml_string(37,"Esci");
		    tabGeneral.Text = ml.ml_string(1,"Generale");
		    tabSaltoEvents.Text = ml.ml_string(10607, "Eventi");
		    chkAlarmDoorOpen.Properties.Caption = ml.ml_string(10612, "Porta aperta");
		    chkAlarmDoorOpenGuest.Properties.Caption = ml.ml_string(10613, "Porta aperta da cliente");
		    chkAlarmDoorOpenStaff.Properties.Caption = ml.ml_string(10614, "Porta aperta da personale");
		    chkAlarmDoorOpenTooLong.Properties.Caption = ml.ml_string(10615, "Porta aperta troppo a lungo");
		    chkAlarmLowBattery.Properties.Caption = ml.ml_string(10616, "Batteria bassa");
		    chkAlarmLostCommunication.Properties.Caption = ml.ml_string(10617, "Persa comunicazione con serratura");
		    lblCreateAlarmTitle.Text = ml.ml_string(10618, "Crea automaticamente allarmi");
        }

		/// <summary>
		/// Shared CheckedChanged handler for all six alarm boxes. It rebuilds and saves the full
		/// string on each change.
		/// </summary>
		private void chkAlarmSetting_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// Example: with DoorOpen and LostCommunication checked this yields
				// "True|False|False|False|False|True". bool.ToString produces the "True"/"False"
				// text that bool.Parse reads back in Load.
				string saltoDefaultAlarms = $"{chkAlarmDoorOpen.Checked}|"
											+ $"{chkAlarmDoorOpenGuest.Checked}|"
											+ $"{chkAlarmDoorOpenStaff.Checked}|"
											+ $"{chkAlarmDoorOpenTooLong.Checked}|"
											+ $"{chkAlarmLowBattery.Checked}|"
											+ $"{chkAlarmLostCommunication.Checked}";
				// Written on every change, including each change made while Load applies the
				// stored values.
				BIG.Static.DB.SetSetting(Globals.BigQuery.ConnectionString, "SaltoDefaultAlarms", saltoDefaultAlarms);
				
				// Set only when the combination differs from the loaded one. It is never cleared,
				// so toggling back does not undo it.
				if(_startingSaltoAlarms != saltoDefaultAlarms)
				{
					_somethingChanged = true;
				}
				
			}
            catch (Exception ex)
            {
				Globals.BigLogger?.LogException(ex, GetType().Name, MethodBase.GetCurrentMethod().Name);
            }
		}

        /// <summary>
        /// Disposes the designer container. The Disposed event, which removes the language handler,
        /// is raised during base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and lays out the controls from the form resources and wires their events.
        /// ControlBox is off, so btnExit, which is also the CancelButton with DialogResult Cancel,
        /// is the dialog's visible way to close.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessControlConfiguration_Salto));
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.clientPanel = new DevExpress.XtraEditors.PanelControl();
            this.grptabsConfiguration = new DevExpress.XtraTab.XtraTabControl();
            this.tabGeneral = new DevExpress.XtraTab.XtraTabPage();
            this.chkActive = new DevExpress.XtraEditors.CheckEdit();
            this.pnGeneral = new DevExpress.XtraEditors.PanelControl();
            this.txtServer = new DevExpress.XtraEditors.TextEdit();
            this.lblServer = new DevExpress.XtraEditors.LabelControl();
            this.txtSaltoPort = new DevExpress.XtraEditors.TextEdit();
            this.lblSaltoPort = new DevExpress.XtraEditors.LabelControl();
            this.chkAlarmLostCommunication = new DevExpress.XtraEditors.CheckEdit();
            this.chkAlarmLowBattery = new DevExpress.XtraEditors.CheckEdit();
            this.chkAlarmDoorOpenTooLong = new DevExpress.XtraEditors.CheckEdit();
            this.chkAlarmDoorOpenStaff = new DevExpress.XtraEditors.CheckEdit();
            this.chkAlarmDoorOpenGuest = new DevExpress.XtraEditors.CheckEdit();
            this.chkAlarmDoorOpen = new DevExpress.XtraEditors.CheckEdit();
            this.lblCreateAlarmTitle = new DevExpress.XtraEditors.LabelControl();
            this.lblGeneralTitle = new DevExpress.XtraEditors.LabelControl();
            this.tabSaltoEvents = new DevExpress.XtraTab.XtraTabPage();
            this.grdSaltoEventsControl = new DevExpress.XtraGrid.GridControl();
            this.grdSaltoEventsView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            this.PathnameLogSelection = new System.Windows.Forms.FolderBrowserDialog();
            this.BackGroundDialog = new System.Windows.Forms.OpenFileDialog();
            this.BackupPathnameDialog = new System.Windows.Forms.FolderBrowserDialog();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).BeginInit();
            this.clientPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grptabsConfiguration)).BeginInit();
            this.grptabsConfiguration.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chkActive.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnGeneral)).BeginInit();
            this.pnGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtServer.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaltoPort.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmLostCommunication.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmLowBattery.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenTooLong.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenStaff.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenGuest.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpen.Properties)).BeginInit();
            this.tabSaltoEvents.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdSaltoEventsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSaltoEventsView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ribbon.ApplicationButtonImageOptions.Image")));
            resources.ApplyResources(this.ribbon, "ribbon");
            this.ribbon.EmptyAreaImageOptions.ImagePadding = new System.Windows.Forms.Padding(35, 37, 35, 37);
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.ribbon.SearchEditItem});
            this.ribbon.MaxItemId = 1;
            this.ribbon.Name = "ribbon";
            this.ribbon.OptionsMenuMinWidth = 385;
            this.ribbon.OptionsPageCategories.ShowCaptions = false;
            this.ribbon.RibbonStyle = DevExpress.XtraBars.Ribbon.RibbonControlStyle.Office2007;
            this.ribbon.ShowPageHeadersMode = DevExpress.XtraBars.Ribbon.ShowPageHeadersMode.Show;
            this.ribbon.ShowToolbarCustomizeItem = false;
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.Toolbar.ShowCustomizeItem = false;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // ribbonStatusBar
            // 
            resources.ApplyResources(this.ribbonStatusBar, "ribbonStatusBar");
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            // 
            // clientPanel
            // 
            this.clientPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.clientPanel.Controls.Add(this.grptabsConfiguration);
            this.clientPanel.Controls.Add(this.panelControl1);
            resources.ApplyResources(this.clientPanel, "clientPanel");
            this.clientPanel.Name = "clientPanel";
            // 
            // grptabsConfiguration
            // 
            this.grptabsConfiguration.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("grptabsConfiguration.Appearance.Font")));
            this.grptabsConfiguration.Appearance.Options.UseFont = true;
            this.grptabsConfiguration.AppearancePage.Header.Font = ((System.Drawing.Font)(resources.GetObject("grptabsConfiguration.AppearancePage.Header.Font")));
            this.grptabsConfiguration.AppearancePage.Header.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.grptabsConfiguration.AppearancePage.Header.Options.UseFont = true;
            this.grptabsConfiguration.AppearancePage.Header.Options.UseForeColor = true;
            resources.ApplyResources(this.grptabsConfiguration, "grptabsConfiguration");
            this.grptabsConfiguration.Name = "grptabsConfiguration";
            this.grptabsConfiguration.SelectedTabPage = this.tabGeneral;
            this.grptabsConfiguration.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tabGeneral,
            this.tabSaltoEvents});
            // 
            // tabGeneral
            // 
            this.tabGeneral.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabGeneral.Appearance.Header.Font")));
            this.tabGeneral.Appearance.Header.Options.UseFont = true;
            this.tabGeneral.Controls.Add(this.chkActive);
            this.tabGeneral.Controls.Add(this.pnGeneral);
            resources.ApplyResources(this.tabGeneral, "tabGeneral");
            this.tabGeneral.Name = "tabGeneral";
            // 
            // chkActive
            // 
            resources.ApplyResources(this.chkActive, "chkActive");
            this.chkActive.MenuManager = this.ribbon;
            this.chkActive.Name = "chkActive";
            this.chkActive.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.Appearance.Font")));
            this.chkActive.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.Appearance.Options.UseFont = true;
            this.chkActive.Properties.Appearance.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceDisabled.Font")));
            this.chkActive.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkActive.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceFocused.Font")));
            this.chkActive.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkActive.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkActive.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkActive.Properties.AppearanceReadOnly.Font")));
            this.chkActive.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkActive.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkActive.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkActive.Properties.Caption = resources.GetString("chkActive.Properties.Caption");
            this.chkActive.CheckedChanged += new System.EventHandler(this.chkActive_CheckedChanged);
            // 
            // pnGeneral
            // 
            resources.ApplyResources(this.pnGeneral, "pnGeneral");
            this.pnGeneral.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pnGeneral.Appearance.Options.UseBackColor = true;
            this.pnGeneral.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnGeneral.Controls.Add(this.txtServer);
            this.pnGeneral.Controls.Add(this.lblServer);
            this.pnGeneral.Controls.Add(this.txtSaltoPort);
            this.pnGeneral.Controls.Add(this.lblSaltoPort);
            this.pnGeneral.Controls.Add(this.chkAlarmLostCommunication);
            this.pnGeneral.Controls.Add(this.chkAlarmLowBattery);
            this.pnGeneral.Controls.Add(this.chkAlarmDoorOpenTooLong);
            this.pnGeneral.Controls.Add(this.chkAlarmDoorOpenStaff);
            this.pnGeneral.Controls.Add(this.chkAlarmDoorOpenGuest);
            this.pnGeneral.Controls.Add(this.chkAlarmDoorOpen);
            this.pnGeneral.Controls.Add(this.lblCreateAlarmTitle);
            this.pnGeneral.Controls.Add(this.lblGeneralTitle);
            this.pnGeneral.Name = "pnGeneral";
            // 
            // txtServer
            // 
            resources.ApplyResources(this.txtServer, "txtServer");
            this.txtServer.MenuManager = this.ribbon;
            this.txtServer.Name = "txtServer";
            this.txtServer.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtServer.Properties.Appearance.Font")));
            this.txtServer.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtServer.Properties.Appearance.Options.UseFont = true;
            this.txtServer.Properties.Appearance.Options.UseForeColor = true;
            this.txtServer.Leave += new System.EventHandler(this.txtServer_Leave);
            // 
            // lblServer
            // 
            this.lblServer.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblServer.Appearance.Font")));
            this.lblServer.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblServer.Appearance.Options.UseFont = true;
            this.lblServer.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblServer, "lblServer");
            this.lblServer.Name = "lblServer";
            // 
            // txtSaltoPort
            // 
            resources.ApplyResources(this.txtSaltoPort, "txtSaltoPort");
            this.txtSaltoPort.MenuManager = this.ribbon;
            this.txtSaltoPort.Name = "txtSaltoPort";
            this.txtSaltoPort.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("txtSaltoPort.Properties.Appearance.Font")));
            this.txtSaltoPort.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.txtSaltoPort.Properties.Appearance.Options.UseFont = true;
            this.txtSaltoPort.Properties.Appearance.Options.UseForeColor = true;
            this.txtSaltoPort.Leave += new System.EventHandler(this.txtSaltoPort_Leave);
            // 
            // lblSaltoPort
            // 
            this.lblSaltoPort.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblSaltoPort.Appearance.Font")));
            this.lblSaltoPort.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblSaltoPort.Appearance.Options.UseFont = true;
            this.lblSaltoPort.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblSaltoPort, "lblSaltoPort");
            this.lblSaltoPort.Name = "lblSaltoPort";
            // 
            // chkAlarmLostCommunication
            // 
            resources.ApplyResources(this.chkAlarmLostCommunication, "chkAlarmLostCommunication");
            this.chkAlarmLostCommunication.MenuManager = this.ribbon;
            this.chkAlarmLostCommunication.Name = "chkAlarmLostCommunication";
            this.chkAlarmLostCommunication.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLostCommunication.Properties.Appearance.Font")));
            this.chkAlarmLostCommunication.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLostCommunication.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmLostCommunication.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmLostCommunication.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLostCommunication.Properties.AppearanceDisabled.Font")));
            this.chkAlarmLostCommunication.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLostCommunication.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmLostCommunication.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmLostCommunication.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLostCommunication.Properties.AppearanceFocused.Font")));
            this.chkAlarmLostCommunication.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLostCommunication.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmLostCommunication.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmLostCommunication.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLostCommunication.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmLostCommunication.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLostCommunication.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmLostCommunication.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmLostCommunication.Properties.Caption = resources.GetString("chkAlarmLostCommunication.Properties.Caption");
            this.chkAlarmLostCommunication.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // chkAlarmLowBattery
            // 
            resources.ApplyResources(this.chkAlarmLowBattery, "chkAlarmLowBattery");
            this.chkAlarmLowBattery.MenuManager = this.ribbon;
            this.chkAlarmLowBattery.Name = "chkAlarmLowBattery";
            this.chkAlarmLowBattery.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLowBattery.Properties.Appearance.Font")));
            this.chkAlarmLowBattery.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLowBattery.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmLowBattery.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmLowBattery.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLowBattery.Properties.AppearanceDisabled.Font")));
            this.chkAlarmLowBattery.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLowBattery.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmLowBattery.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmLowBattery.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLowBattery.Properties.AppearanceFocused.Font")));
            this.chkAlarmLowBattery.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLowBattery.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmLowBattery.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmLowBattery.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmLowBattery.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmLowBattery.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmLowBattery.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmLowBattery.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmLowBattery.Properties.Caption = resources.GetString("chkAlarmLowBattery.Properties.Caption");
            this.chkAlarmLowBattery.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // chkAlarmDoorOpenTooLong
            // 
            resources.ApplyResources(this.chkAlarmDoorOpenTooLong, "chkAlarmDoorOpenTooLong");
            this.chkAlarmDoorOpenTooLong.MenuManager = this.ribbon;
            this.chkAlarmDoorOpenTooLong.Name = "chkAlarmDoorOpenTooLong";
            this.chkAlarmDoorOpenTooLong.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenTooLong.Properties.Appearance.Font")));
            this.chkAlarmDoorOpenTooLong.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenTooLong.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmDoorOpenTooLong.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenTooLong.Properties.AppearanceDisabled.Font")));
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenTooLong.Properties.AppearanceFocused.Font")));
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenTooLong.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmDoorOpenTooLong.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmDoorOpenTooLong.Properties.Caption = resources.GetString("chkAlarmDoorOpenTooLong.Properties.Caption");
            this.chkAlarmDoorOpenTooLong.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // chkAlarmDoorOpenStaff
            // 
            resources.ApplyResources(this.chkAlarmDoorOpenStaff, "chkAlarmDoorOpenStaff");
            this.chkAlarmDoorOpenStaff.MenuManager = this.ribbon;
            this.chkAlarmDoorOpenStaff.Name = "chkAlarmDoorOpenStaff";
            this.chkAlarmDoorOpenStaff.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenStaff.Properties.Appearance.Font")));
            this.chkAlarmDoorOpenStaff.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenStaff.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmDoorOpenStaff.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenStaff.Properties.AppearanceDisabled.Font")));
            this.chkAlarmDoorOpenStaff.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenStaff.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenStaff.Properties.AppearanceFocused.Font")));
            this.chkAlarmDoorOpenStaff.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenStaff.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenStaff.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmDoorOpenStaff.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenStaff.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmDoorOpenStaff.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmDoorOpenStaff.Properties.Caption = resources.GetString("chkAlarmDoorOpenStaff.Properties.Caption");
            this.chkAlarmDoorOpenStaff.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // chkAlarmDoorOpenGuest
            // 
            resources.ApplyResources(this.chkAlarmDoorOpenGuest, "chkAlarmDoorOpenGuest");
            this.chkAlarmDoorOpenGuest.MenuManager = this.ribbon;
            this.chkAlarmDoorOpenGuest.Name = "chkAlarmDoorOpenGuest";
            this.chkAlarmDoorOpenGuest.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenGuest.Properties.Appearance.Font")));
            this.chkAlarmDoorOpenGuest.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenGuest.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmDoorOpenGuest.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenGuest.Properties.AppearanceDisabled.Font")));
            this.chkAlarmDoorOpenGuest.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenGuest.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenGuest.Properties.AppearanceFocused.Font")));
            this.chkAlarmDoorOpenGuest.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenGuest.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpenGuest.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmDoorOpenGuest.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpenGuest.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmDoorOpenGuest.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmDoorOpenGuest.Properties.Caption = resources.GetString("chkAlarmDoorOpenGuest.Properties.Caption");
            this.chkAlarmDoorOpenGuest.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // chkAlarmDoorOpen
            // 
            resources.ApplyResources(this.chkAlarmDoorOpen, "chkAlarmDoorOpen");
            this.chkAlarmDoorOpen.MenuManager = this.ribbon;
            this.chkAlarmDoorOpen.Name = "chkAlarmDoorOpen";
            this.chkAlarmDoorOpen.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpen.Properties.Appearance.Font")));
            this.chkAlarmDoorOpen.Properties.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpen.Properties.Appearance.Options.UseFont = true;
            this.chkAlarmDoorOpen.Properties.Appearance.Options.UseForeColor = true;
            this.chkAlarmDoorOpen.Properties.AppearanceDisabled.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpen.Properties.AppearanceDisabled.Font")));
            this.chkAlarmDoorOpen.Properties.AppearanceDisabled.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpen.Properties.AppearanceDisabled.Options.UseFont = true;
            this.chkAlarmDoorOpen.Properties.AppearanceDisabled.Options.UseForeColor = true;
            this.chkAlarmDoorOpen.Properties.AppearanceFocused.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpen.Properties.AppearanceFocused.Font")));
            this.chkAlarmDoorOpen.Properties.AppearanceFocused.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpen.Properties.AppearanceFocused.Options.UseFont = true;
            this.chkAlarmDoorOpen.Properties.AppearanceFocused.Options.UseForeColor = true;
            this.chkAlarmDoorOpen.Properties.AppearanceReadOnly.Font = ((System.Drawing.Font)(resources.GetObject("chkAlarmDoorOpen.Properties.AppearanceReadOnly.Font")));
            this.chkAlarmDoorOpen.Properties.AppearanceReadOnly.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.chkAlarmDoorOpen.Properties.AppearanceReadOnly.Options.UseFont = true;
            this.chkAlarmDoorOpen.Properties.AppearanceReadOnly.Options.UseForeColor = true;
            this.chkAlarmDoorOpen.Properties.Caption = resources.GetString("chkAlarmDoorOpen.Properties.Caption");
            this.chkAlarmDoorOpen.CheckedChanged += new System.EventHandler(this.chkAlarmSetting_CheckedChanged);
            // 
            // lblCreateAlarmTitle
            // 
            this.lblCreateAlarmTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCreateAlarmTitle.Appearance.Font")));
            this.lblCreateAlarmTitle.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblCreateAlarmTitle.Appearance.Options.UseFont = true;
            this.lblCreateAlarmTitle.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblCreateAlarmTitle, "lblCreateAlarmTitle");
            this.lblCreateAlarmTitle.Name = "lblCreateAlarmTitle";
            // 
            // lblGeneralTitle
            // 
            this.lblGeneralTitle.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblGeneralTitle.Appearance.Font")));
            this.lblGeneralTitle.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.lblGeneralTitle.Appearance.Options.UseFont = true;
            this.lblGeneralTitle.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.lblGeneralTitle, "lblGeneralTitle");
            this.lblGeneralTitle.Name = "lblGeneralTitle";
            // 
            // tabSaltoEvents
            // 
            this.tabSaltoEvents.Appearance.Header.Font = ((System.Drawing.Font)(resources.GetObject("tabSaltoEvents.Appearance.Header.Font")));
            this.tabSaltoEvents.Appearance.Header.Options.UseFont = true;
            this.tabSaltoEvents.Controls.Add(this.grdSaltoEventsControl);
            resources.ApplyResources(this.tabSaltoEvents, "tabSaltoEvents");
            this.tabSaltoEvents.Name = "tabSaltoEvents";
            // 
            // grdSaltoEventsControl
            // 
            resources.ApplyResources(this.grdSaltoEventsControl, "grdSaltoEventsControl");
            this.grdSaltoEventsControl.EmbeddedNavigator.Margin = ((System.Windows.Forms.Padding)(resources.GetObject("grdSaltoEventsControl.EmbeddedNavigator.Margin")));
            this.grdSaltoEventsControl.MainView = this.grdSaltoEventsView;
            this.grdSaltoEventsControl.MenuManager = this.ribbon;
            this.grdSaltoEventsControl.Name = "grdSaltoEventsControl";
            this.grdSaltoEventsControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.grdSaltoEventsView});
            // 
            // grdSaltoEventsView
            // 
            this.grdSaltoEventsView.DetailHeight = 431;
            this.grdSaltoEventsView.GridControl = this.grdSaltoEventsControl;
            this.grdSaltoEventsView.Name = "grdSaltoEventsView";
            this.grdSaltoEventsView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.grdSaltoEventsView_RowCellStyle);
            this.grdSaltoEventsView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.grdSaltoEventsView_ShowingEditor);
            this.grdSaltoEventsView.ShownEditor += new System.EventHandler(this.grdSaltoEventsView_ShownEditor);
            this.grdSaltoEventsView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.grdSaltoEventsView_MouseDown);
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnExit);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // btnExit
            // 
            this.btnExit.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnExit.Appearance.Font")));
            this.btnExit.Appearance.ForeColor = System.Drawing.Color.FromArgb(0, 18, 96);
            this.btnExit.Appearance.Options.UseFont = true;
            this.btnExit.Appearance.Options.UseForeColor = true;
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.btnExit, "btnExit");
            this.btnExit.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("btnExit.ImageOptions.Image")));
            this.btnExit.Name = "btnExit";
            this.btnExit.Click += new System.EventHandler(this.BtnExit_Click);
            // 
            // AccessControlConfiguration_Salto
            // 
            this.AllowFormGlass = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnExit;
            this.ControlBox = false;
            this.Controls.Add(this.clientPanel);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AccessControlConfiguration_Salto";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.AccessControlConfiguration_Salto_FormClosing);
            this.Load += new System.EventHandler(this.AccessControlConfiguration_Salto_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.clientPanel)).EndInit();
            this.clientPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grptabsConfiguration)).EndInit();
            this.grptabsConfiguration.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chkActive.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnGeneral)).EndInit();
            this.pnGeneral.ResumeLayout(false);
            this.pnGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtServer.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtSaltoPort.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmLostCommunication.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmLowBattery.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenTooLong.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenStaff.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpenGuest.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAlarmDoorOpen.Properties)).EndInit();
            this.tabSaltoEvents.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdSaltoEventsControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grdSaltoEventsView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
