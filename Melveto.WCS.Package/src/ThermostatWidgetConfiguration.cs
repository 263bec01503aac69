/*
 * Shows and edits the seasonal mode of one thermostat (cooling, heating, and on one device type a
 * neutral zone) and, where the device supports it, the mid-season setting. The constructor works
 * out device flags, then ThermostatPopupLoad picks the property names for thermostat A or B,
 * fetches their addresses and registers refresh delegates with the data-change dispatcher under
 * the key InstanceGUID + "_" + Address. The refresh methods move onto the UI thread and set the
 * controls from each address's LastValue under _popupLock; when no value is known yet, they ask
 * the device for one instead. The selection handlers write the chosen value back, but skip the
 * write while AnotherFunctionIsRun is set, so an update made by a refresh is not sent straight
 * back to the device. The Disposed handler removes the same delegates and the language handler.
 */
namespace Melveto.WCS.Package
{
  using BIG.Database.Classes;
  using BIG.Database.Classes.Web;
  using DevExpress.XtraBars;
  using DevExpress.XtraBars.Ribbon;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.XtraNavBar;
  using DevExpress.XtraTreeList.Columns;
  using MultiLang;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using BIGServer3;

  public partial class ThermostatWidgetConfiguration : RibbonForm
  {
    /// <summary>
    /// Stored from the constructor argument; its IDMelvetoDevice chooses the property names, the
    /// value mappings and which groups are shown.
    /// </summary>
    private BIGDeviceDB _thermostatDevice;
    private BIGEnvironmentDB _environment;
    /// <summary>
    /// The four addresses stay null when the query does not return them. A null writable address
    /// disables the combo or makes the handlers show a message instead of writing.
    /// </summary>
    private BIGCustomInterfaceAddress _summerWinter;
    private BIGCustomInterfaceAddress _summerWinterState;
    private BIGCustomInterfaceAddress _midSeason;
    private BIGCustomInterfaceAddress _midSeasonState;
    /// <summary>
    /// Serialises the two refresh methods, which can be reached from dispatcher callbacks as well
    /// as from the load.
    /// </summary>
    private object _popupLock = new object();
    /// <summary>
    /// True while a refresh method is changing control selections, so the SelectedIndexChanged
    /// handlers do not write the value back to the device.
    /// </summary>
    private bool AnotherFunctionIsRun = false;
    /// <summary>
    /// Passed as the third argument of each device read and raised by 10 after every read request;
    /// it starts at 0 and is never reset.
    /// </summary>
    private int Time;
    /// <summary>
    /// Kept in fields so the same delegate instances given to Add can later be given to RemoveItem.
    /// </summary>
    RefreshDelegate dRefreshSummerWinterState;
    RefreshDelegate dRefreshThermostatMidSeasonState;

    /// <summary>
    /// Upper-cased in the constructor, so "b" and "B" both select the B properties; any other value
    /// selects A.
    /// </summary>
    String a_b_Thermostat = string.Empty;
    /// <summary>
    /// True only for the duration of ThermostatPopupLoad, so selection changes during loading never
    /// raise the missing-address message.
    /// </summary>
    private bool _ignoreMsgBox = false;
    /// <summary>
    /// When true, SetSettingsLayout hides the summer/winter group.
    /// </summary>
    private bool _neutralZone = false;
    /// <summary>
    /// True only for the three device IDs tested in the constructor; the mid-season group can only
    /// be shown when this is set.
    /// </summary>
    private bool midSeason;

    /// <summary>
    /// ThermostatDevice is taken by ref but only its reference is stored. Any exception here,
    /// including a null A_B_Thermostat at ToUpper, is logged and the form is still constructed.
    /// </summary>
    public ThermostatWidgetConfiguration(string A_B_Thermostat, BIGEnvironmentDB Environment, ref BIGDeviceDB ThermostatDevice)
    {
      try
      {
        InitializeComponent();
        ConfigurationUtilities.LoadWindowIcons(this, null, Globals.KeyLicence_Type, Globals.KeyLicence_Hotel, Globals.IsClient);
        a_b_Thermostat = A_B_Thermostat.ToUpper();
        _thermostatDevice = ThermostatDevice;
        _environment = Environment;
        // midSeason is worked out before the load, because SetSettingsLayout reads it there.
        midSeason = (_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 || _thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972 || _thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat);
        // Only the touch device reads a neutral-zone flag, from thermostat B when a_b_Thermostat
        // is "B" and from A otherwise; for all other devices _neutralZone stays false.
        if (_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice)
          if(a_b_Thermostat == "B")
            _neutralZone = _thermostatDevice.ThermostatB_NeutralZone;
          else
            _neutralZone = _thermostatDevice.ThermostatA_NeutralZone;
        // Adds a third combo item for the ByMe thermostat, and only when its A neutral-zone flag
        // is set. RefreshSummerWinterState maps a state of "0" to this item (index 2), and the
        // handler maps index 2 back to "0".
        if(_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat && _thermostatDevice.ThermostatA_NeutralZone == true)
          cboSummerWinter.Properties.Items.Add(ml.ml_string(10440, "ZONA NEUTRA"));
        // Removed again in ThermostatPopup_Disposed, so a language change does not reach this form
        // after disposal.
        MLRuntime.MLRuntime.LanguageChanged += ml_UpdateControls;
        this.Disposed += new System.EventHandler(this.ThermostatPopup_Disposed);

        // Runs last, because it needs the controls, the device flags and the neutral-zone item to
        // be in place already.
        ThermostatPopupLoad();
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "ThermostatPopup", ex.Message);
      }
    }

    /// <summary>
    /// The caller passes whether a mid-season property name was chosen. Every branch of
    /// ThermostatPopupLoad assigns one, so the mid-season group's visibility depends on midSeason.
    /// The settings group is hidden exactly when _neutralZone is true.
    /// </summary>
    private void SetSettingsLayout(bool ExistMidSeasonAddress)
    {
      try
      {
        nvgMidSeason.Visible = (midSeason && ExistMidSeasonAddress ? true : false);
        nvgSettings.Visible = (!_neutralZone ? true : false);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "SetSettingsLayout", ex.Message);
      }
    }

    /// <summary>
    /// Sets _ignoreMsgBox for the whole load and clears it in finally, even when an exception is
    /// thrown.
    /// </summary>
    private void ThermostatPopupLoad()
    {
      try
      {
        List<string> Properties = new List<string>();
        List<BIGCustomInterfaceAddress> ListAddresses = new List<BIGCustomInterfaceAddress>();
        _ignoreMsgBox = true;
        string melvetoPropertySummerWinter;
        string melvetoPropertySummerWinterState;
        string melvetoPropertyMid;
        string melvetoPropertyMidState;
        // The standard thermostat and the ByMe thermostat always use the unprefixed names. Other
        // devices use the "_B_" names only when a_b_Thermostat is "B".
        if (_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice || _thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
        {
          melvetoPropertySummerWinter = "ThermostatPID_SummerWinter";
          melvetoPropertySummerWinterState = "ThermostatPID_SummerWinterState";
          melvetoPropertyMidState = "ThermostatPID_MidSeason_State";
          melvetoPropertyMid = "ThermostatPID_MidSeason";
        }
        else
        {
          if (a_b_Thermostat == "B")
          {
            melvetoPropertySummerWinter = "ThermostatPID_B_SummerWinter";
            melvetoPropertySummerWinterState = "ThermostatPID_B_SummerWinterState";
            melvetoPropertyMid = "ThermostatPID_B_MidSeason";
            melvetoPropertyMidState = "ThermostatPID_B_MidSeason_State";
          }
          else
          {
            melvetoPropertySummerWinter = "ThermostatPID_SummerWinter";
            melvetoPropertySummerWinterState = "ThermostatPID_SummerWinterState";
            melvetoPropertyMid = "ThermostatPID_MidSeason";
            melvetoPropertyMidState = "ThermostatPID_MidSeason_State";
          }
        }
        SetSettingsLayout(melvetoPropertyMid != null);
        // The delegates are created before registration, so Add here and RemoveItem on disposal
        // receive the same instances.
        dRefreshThermostatMidSeasonState = RefreshThermostatMidSeasonState;
        dRefreshSummerWinterState = RefreshSummerWinterState;
        Properties = new List<string> { melvetoPropertySummerWinter, melvetoPropertySummerWinterState, melvetoPropertyMidState, melvetoPropertyMid };
        ListAddresses = new List<BIGCustomInterfaceAddress>();
        // Fills ListAddresses by ref for this one device ID. If the call returns false, all four
        // address fields stay null, the combo ends up disabled, and any write attempt shows the
        // message.
        if (Globals.BigQuery.AddWCSAddressByIDDeviceAndProperties(Globals.CurrentUserLogged.DefaultLanguage, new List<Int32> { _thermostatDevice.ID }, Properties, ref ListAddresses))
        {
          for (int i = 0; i < ListAddresses.Count; i++)
          {
            // Each case accepts both the A and B property names. Both summer/winter addresses
            // register the same summer/winter refresh, so a change on either one re-reads the
            // state. The mid-season write address is stored but not registered.
            switch (ListAddresses[i].MelvetoProperty)
            {
              case "ThermostatPID_SummerWinter":
              case "ThermostatPID_B_SummerWinter":
                _summerWinter = ListAddresses[i];
                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add((_summerWinter.InstanceGUID + "_" + _summerWinter.Address), dRefreshSummerWinterState);
                continue;
              case "ThermostatPID_SummerWinterState":
              case "ThermostatPID_B_SummerWinterState":
                _summerWinterState = ListAddresses[i];
                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add((_summerWinterState.InstanceGUID + "_" + _summerWinterState.Address), dRefreshSummerWinterState);
                continue;
              case "ThermostatPID_B_MidSeason_State":
              case "ThermostatPID_MidSeason_State":
                _midSeasonState = ListAddresses[i];
                Globals.DataChangeFunctionsDetailsEventsDispatcher.Add((_midSeasonState.InstanceGUID + "_" + _midSeasonState.Address), dRefreshThermostatMidSeasonState);
                continue;
              case "ThermostatPID_MidSeason":
              case "ThermostatPID_B_MidSeason":
                _midSeason = ListAddresses[i];
                continue;
            }
          }
        }

        // Fills the controls once at startup. AnotherFunctionIsRun and _ignoreMsgBox together keep
        // this from writing values or showing messages.
        RefreshSummerWinterState();
        RefreshThermostatMidSeasonState();
        Refresh();
        nvgSettings.Expanded = true;
        nvgMidSeason.Expanded = true;

        ml_UpdateControls();
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "ThermostatPopup_Load", ex.Message);
        if (Globals.DEBUG)
          MessageBox.Show(ex.Message);
      }
      finally
      {
        _ignoreMsgBox = false;
      }
    }


    /// <summary>
    /// When called off the UI thread, it re-enters itself through a synchronous Invoke and does the
    /// work on the UI thread. A state of "0" selects index 1 and any other non-empty value selects
    /// index 0; for example "1" selects index 0. An empty LastValue leaves the selection as it is
    /// and issues a low-priority device read.
    /// </summary>
    public void RefreshThermostatMidSeasonState()
    {
      if (this != null)
      {
        try
        {
          if (InvokeRequired)
          {
            RefreshThermostatDataDelegate dRefreshD = RefreshThermostatMidSeasonState;
            Invoke(dRefreshD);
          }
          else
          {
            lock (_popupLock)
            {
              AnotherFunctionIsRun = true;
              if (_midSeasonState != null)
              {
                if (_midSeasonState.LastValue != "")
                {
                  if (_midSeasonState.LastValue.ToString() == "0")
                    rdgMidSeason.SelectedIndex = 1;
                  else
                    rdgMidSeason.SelectedIndex = 0;
                }
                else
                {
                  long handle;
                  // The current Time is passed and then raised by 10, so successive read requests
                  // receive 0, 10, 20 and so on.
                  Globals.BIGSrv3.Read(_midSeasonState.InstanceGUID, _midSeasonState.Address, Time, BIGServer3.ReadFrom.rfDevice, out handle, BIGServer3.Priority.prLow);
                  Time += 10;
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          Globals.BigLogger.Log(99, GetType().Name, "RefreshThermostatMidSeasonState", ex.Message);
          if (Globals.DEBUG)
            MessageBox.Show(ex.Message);
        }
        finally
        {
          AnotherFunctionIsRun = false;
        }
      }
    }

    /// <summary>
    /// The combo is enabled only when the writable summer/winter address exists. For the ByMe
    /// thermostat, state "1" selects index 0, "2" selects 1 and "0" selects 2, and any other value
    /// leaves the selection unchanged. For other devices the state is used as the index directly,
    /// so "1" selects index 1; a non-numeric value throws, and the exception is caught and logged.
    /// </summary>
    public void RefreshSummerWinterState()
    {
      if (this != null)
      {
        try
        {
          if (InvokeRequired)
          {
            RefreshThermostatDataDelegate dRefreshD = RefreshSummerWinterState;
            Invoke(dRefreshD);
          }
          else
          {
            lock (_popupLock)
            {
              AnotherFunctionIsRun = true;
              cboSummerWinter.Enabled = (_summerWinter != null);
              if (_summerWinterState != null)
              {
                if (_summerWinterState.LastValue != "")
                {
                  if (_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                  {
                    if (_summerWinterState.LastValue.ToString() == "0")
                      cboSummerWinter.SelectedIndex = 2;
                    else if (_summerWinterState.LastValue.ToString() == "1")
                      cboSummerWinter.SelectedIndex = 0;
                    else if (_summerWinterState.LastValue.ToString() == "2")
                      cboSummerWinter.SelectedIndex = 1;
                  }
                  else
                    cboSummerWinter.SelectedIndex = Convert.ToInt32(_summerWinterState.LastValue.ToString());
                }
                else
                {
                  long handle;
                  Globals.BIGSrv3.Read(_summerWinterState.InstanceGUID, _summerWinterState.Address, Time, BIGServer3.ReadFrom.rfDevice, out handle, BIGServer3.Priority.prLow);
                  Time += 10;
                }
              }
            }
          }
        }
        catch (Exception ex)
        {
          Globals.BigLogger.Log(99, GetType().Name, "RefreshSummerWinterState", ex.Message);
          if (Globals.DEBUG)
            MessageBox.Show(ex.Message);
        }
        finally
        {
          AnotherFunctionIsRun = false;
        }
      }
    }

    /// <summary>
    /// For the ByMe thermostat, index 0 writes "1", index 1 writes "2" and index 2 writes "0",
    /// which is the reverse of the mapping in RefreshSummerWinterState; any other index matches no
    /// case, so nothing is written. For other devices the index itself is written as an integer.
    /// </summary>
    private void cboSummerWinter_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (!AnotherFunctionIsRun)
        {
          if (_summerWinter != null)
          {
            long handle;
            if (_thermostatDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
            {
              switch (Convert.ToInt32(cboSummerWinter.SelectedIndex))
              {
                case 0:
                  Globals.BIGSrv3.Write(_summerWinter.InstanceGUID, _summerWinter.Address, "1", 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                  break;
                case 1:
                  Globals.BIGSrv3.Write(_summerWinter.InstanceGUID, _summerWinter.Address, "2", 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                  break;
                case 2:
                  Globals.BIGSrv3.Write(_summerWinter.InstanceGUID, _summerWinter.Address, "0", 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
                  break;
              }
            }
            else
              Globals.BIGSrv3.Write(_summerWinter.InstanceGUID, _summerWinter.Address, Convert.ToInt32(cboSummerWinter.SelectedIndex), 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
          }
          else
            if (!_ignoreMsgBox)
            MessageBox.Show(MultiLang.ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
        }
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "cboSummerWinter_SelectedIndexChanged", ex.Message);
        if (Globals.DEBUG)
          MessageBox.Show(ex.Message);
      }
    }

    /// <summary>
    /// Runs at load and on every language change. It replaces items 0 and 1 by position, so the
    /// combo needs at least two items from resources, and the neutral-zone item at index 2 keeps
    /// the text given in the constructor.
    /// </summary>
    protected virtual void ml_UpdateControls()
    {
      this.Text = ml.ml_string(468, "Termostato");
      cboSummerWinter.Properties.Items[0] = ml.ml_string(469, "CONDIZIONAMENTO");
      cboSummerWinter.Properties.Items[1] = ml.ml_string(470, "RISCALDAMENTO");
      ckDisableFancoil1.Properties.Caption = ml.ml_string(10378, "CheckEdit");
      ckDisableFancoil1.Text = ml.ml_string(10378, "CheckEdit");
      ckDisableFancoil2.Properties.Caption = ml.ml_string(10378, "CheckEdit");
      ckDisableFancoil2.Text = ml.ml_string(10378, "CheckEdit");
      ckDisableFancoil3.Properties.Caption = ml.ml_string(10378, "CheckEdit");
      ckDisableFancoil3.Text = ml.ml_string(10378, "CheckEdit");
      ckDisableManualFancoil.Properties.Caption = ml.ml_string(10378, "CheckEdit");
      ckDisableManualFancoil.Text = ml.ml_string(10378, "CheckEdit");
      ckDisableManualTemperature.Properties.Caption = ml.ml_string(10378, "CheckEdit");
      ckDisableManualTemperature.Text = ml.ml_string(10378, "CheckEdit");
      labelControl16.Text = ml.ml_string(445, "Modalità stagionale di funzionamento");
      navBarControl1.Text = ml.ml_string(103, "navBarControl1");
      nvgMidSeason.Caption = ml.ml_string(10357, "Gestione mezza stagione");
      nvgSettings.Caption = ml.ml_string(10439, "Modalità stagionale");
      rdgMidSeason.Properties.Items[0].Description = ml.ml_string(10356, "Abilita mezza stagione");
      rdgMidSeason.Properties.Items[1].Description = ml.ml_string(10355, "Disabilita mezza stagione");
    }

    /// <summary>
    /// Each registration is removed with the same key and the same delegate that were used in Add.
    /// The null checks skip addresses that the query never returned.
    /// </summary>
    public void ThermostatPopup_Disposed(object sender, System.EventArgs e)
    {
      try
      {
        MLRuntime.MLRuntime.LanguageChanged -= ml_UpdateControls;
        if (_summerWinter != null)
          Globals.DataChangeFunctionsDetailsEventsDispatcher.RemoveItem(_summerWinter.InstanceGUID + "_" + _summerWinter.Address, dRefreshSummerWinterState);
        if (_summerWinterState != null)
          Globals.DataChangeFunctionsDetailsEventsDispatcher.RemoveItem(_summerWinterState.InstanceGUID + "_" + _summerWinterState.Address, dRefreshSummerWinterState);
        if (_midSeasonState != null)
          Globals.DataChangeFunctionsDetailsEventsDispatcher.RemoveItem(_midSeasonState.InstanceGUID + "_" + _midSeasonState.Address, dRefreshThermostatMidSeasonState);
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "ThermostatPopup_Disposed", ex.Message);
      }
    }

    /// <summary>
    /// Selecting index 0 writes "1" and any other index writes "0", which matches the mapping
    /// RefreshThermostatMidSeasonState uses to read the state.
    /// </summary>
    private void rdgMidSeason_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        if (!AnotherFunctionIsRun)
        {
          if (_midSeason != null)
          {
            long handle;
            if (rdgMidSeason.SelectedIndex == 0)
              Globals.BIGSrv3.Write(_midSeason.InstanceGUID, _midSeason.Address, "1", 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
            else
              Globals.BIGSrv3.Write(_midSeason.InstanceGUID, _midSeason.Address, "0", 0, out handle, "", "", "", false, BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
          }
          else
            if (!_ignoreMsgBox)
            MessageBox.Show(MultiLang.ml.ml_string(976, "Impossibile inviare il valore di settaggio poichè non esiste un indirizzo associato a questo settaggio!!!"));
        }
      }
      catch (Exception ex)
      {
        Globals.BigLogger.Log(99, GetType().Name, "rdgMidSeason_SelectedIndexChanged", ex.Message);
        if (Globals.DEBUG)
          MessageBox.Show(ex.Message);
      }
    }

    private void btnEsc_Click_1(object sender, EventArgs e)
    {
      this.Close();
    }

    /// <summary>
    /// After a user resize, the client panel is set to the form's width; only the width is changed.
    /// </summary>
    private void ThermostatWidgetConfiguration_ResizeEnd(object sender, EventArgs e)
    {
      Resize();
    }

    public void Resize()
    {
      clientPanel.Width = this.Width;
    }
  }
}
