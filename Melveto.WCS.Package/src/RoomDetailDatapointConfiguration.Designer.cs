 using System;
 using System.Collections.Generic;
 using System.Collections;
 using System.Windows.Forms;
 using System.Drawing;
 using System.Resources;
 using DevExpress.XtraBars.Ribbon;
 using DevExpress.XtraBars;
 using DevExpress.XtraBars.Alerter;
 using DevExpress.XtraEditors;
 using DevExpress.XtraGrid;
 using DevExpress.XtraGrid.Columns;
 using DevExpress.XtraGrid.Views.Base;
 using DevExpress.XtraGrid.Views.Grid;
 using BIG.Database;
 using BIG.Database.Classes;
 using BIG.Database.WCS.DBClasses;
 using BIG.Static;
 using BIG.Static.Enum;
 
 namespace Melveto.WCS.Package
 {
     partial class RoomDetailDatapointConfiguration
     {
         private void btnNewGenericAnalyticDevice_Click(object sender, EventArgs e)
         {
             try
             {
                 // Datapoint
                 if (xtraTabControl1.SelectedTabPage != tabDatapoint)
                 {
                     if (xtraTabControl1.SelectedTabPage != tabAssociatedEnvironments)
                     {
                         DeviceFamily aDeviceFamily = DeviceFamily.Dimmer;
 
                         if (xtraTabControl1.SelectedTabPage == tabThermostat)
                             aDeviceFamily = DeviceFamily.Thermostat;
                         else if (xtraTabControl1.SelectedTabPage == tabDALIGateway)
                             aDeviceFamily = DeviceFamily.DALIGateway;
                         else if (xtraTabControl1.SelectedTabPage == tabBlindShutterActuator)
                             aDeviceFamily = DeviceFamily.BlindShutterActuator;
 
                         DeviceSelection ds = new DeviceSelection(aDeviceFamily);
                         ds.IgnoreByMeDevices = true;
                         ds.ShowDialog();
 
                         if (ds.Confirmation)
                         {
                             ThermostatChanged = true;
 
                             if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice)
                             {
                                 _addedThermostat.Add(Globals.SelectedDevice.ID);
 
                                 global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox newThermostatStateBox = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);
                                 newThermostatStateBox.IDCustomInterface = _idCustomInterface;
                                 Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Thermostat, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
                                 newThermostatStateBox.Visible = true;
                                 newThermostatStateBox.Left = p.X;
                                 newThermostatStateBox.Top = p.Y;
                                 newThermostatStateBox.IDDevice = Globals.SelectedDevice.ID;
                                 newThermostatStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                 newThermostatStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                 newThermostatStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, "");
                                 newThermostatStateBox.HeaderVisible = true;
                                 newThermostatStateBox.AB_Thermostat = String.Empty;
 
                                 newThermostatStateBox.Semplified = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                                 if (newThermostatStateBox.Semplified)
                                 {
                                     newThermostatStateBox.Height = Convert.ToInt32(420);
                                     newThermostatStateBox.Width = Convert.ToInt32(380);
                                 }
                                 else
                                 {
                                     newThermostatStateBox.Height = Convert.ToInt32(75);
                                     newThermostatStateBox.Width = Convert.ToInt32(150);
                                 }
 
                                 newThermostatStateBox.OnCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                                 newThermostatStateBox.OffCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
 
                                 _thermostatStateBoxes.Add(newThermostatStateBox);
 
                                 grdThermostatsView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoDoubleThermostatDevice || Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice || Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatTouchDevice21814 || Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoThermostatDevice02972 || Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                             {
                                 _addedThermostat.Add(Globals.SelectedDevice.ID);
                                 
                                 global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox newThermostatStateBox = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);
                                 newThermostatStateBox.IDCustomInterface = _idCustomInterface;
                                 Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Thermostat, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
                                 newThermostatStateBox.Visible = true;
                                 newThermostatStateBox.Left = p.X;
                                 newThermostatStateBox.Top = p.Y;
                                 newThermostatStateBox.IDDevice = Globals.SelectedDevice.ID;
                                 newThermostatStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                 newThermostatStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                 newThermostatStateBox.HeaderVisible = true;
                                 if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoByMeThermostat)
                                 {
                                     newThermostatStateBox.AB_Thermostat = String.Empty;
                                     newThermostatStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, "");
                                 }
                                 else
                                 {
                                     newThermostatStateBox.AB_Thermostat = "A";
                                     newThermostatStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, " A");
                                 }
 
                                 newThermostatStateBox.Semplified = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                                 if (newThermostatStateBox.Semplified)
                                 {
                                     newThermostatStateBox.Height = Convert.ToInt32(420);
                                     newThermostatStateBox.Width = Convert.ToInt32(380);
                                 }
                                 else
                                 {
                                     newThermostatStateBox.Height = Convert.ToInt32(75);
                                     newThermostatStateBox.Width = Convert.ToInt32(150);
                                 }
                                 newThermostatStateBox.OnCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                                 newThermostatStateBox.OffCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
 
                                 _thermostatStateBoxes.Add(newThermostatStateBox);
                                 
                                 if (Globals.BigQuery.IsThermostatB_Active(Globals.SelectedDevice.ID))
                                 {
                                     global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox newThermostatStateBoxB = new global::BIG.Database.WCS.DBClasses.WCSThermostatStateBox(Globals.BigLogger, Globals.BigQuery);
                                     newThermostatStateBoxB.IDCustomInterface = _idCustomInterface;
                                     Point pB = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Thermostat, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
                                     newThermostatStateBoxB.Visible = true;
                                     newThermostatStateBoxB.Left = pB.X;
                                     newThermostatStateBoxB.Top = pB.Y;
                                     newThermostatStateBoxB.IDDevice = Globals.SelectedDevice.ID;
                                     newThermostatStateBoxB.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                     newThermostatStateBoxB.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                     newThermostatStateBoxB.HeaderText = Globals.SelectedDevice.GetCustomDescription(2, " B");
                                     newThermostatStateBoxB.HeaderVisible = true;
                                     newThermostatStateBoxB.AB_Thermostat = "B";
 
                                     newThermostatStateBoxB.Semplified = DB.GetDatabaseParameterAsBool(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "UseWidgetSemplified", "VALUE", true);
                                     if (newThermostatStateBoxB.Semplified)
                                     {
                                         newThermostatStateBoxB.Height = Convert.ToInt32(420);
                                         newThermostatStateBoxB.Width = Convert.ToInt32(380);
                                     }
                                     else
                                     {
                                         newThermostatStateBoxB.Height = Convert.ToInt32(75);
                                         newThermostatStateBoxB.Width = Convert.ToInt32(150);
                                     }
                                     newThermostatStateBoxB.OnCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOnCommand", "VALUE", 1);
                                     newThermostatStateBoxB.OffCommand = DB.GetDatabaseParameterAsInt(Globals.BigQuery.ConnectionString, "SETTINGS", new string[0], new string[0], "NAME", "WidgetSemplifiedOffCommand", "VALUE", 4);
 
                                     _thermostatStateBoxes.Add(newThermostatStateBoxB);
                                 }
 
                                 grdThermostatsView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoDALIGatewayDevice)
                             {
                                 _addedDALIGateway.Add(Globals.SelectedDevice.ID);
 
                                 BitArray activeCh = Globals.BigQuery.GetDALIGatewayActiveChannel(Globals.SelectedDevice.ID);
 
                                 for (int i = 0; i < activeCh.Count; i++)
                                 {
                                     if (activeCh[i])
                                     {
                                         BIGAddressDB aAdr, rAdr;
                                         if (Globals.BigQuery.GetDALIGatewayChannelRelativeDimmingAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)i, out aAdr) || Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)i, out rAdr))
                                         {
                                             Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.DALIGateway, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                             global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox newDALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);
                                             newDALIGatewayStateBox.IDCustomInterface = _idCustomInterface;
                                             newDALIGatewayStateBox.Visible = true;
                                             newDALIGatewayStateBox.Left = p.X;
                                             newDALIGatewayStateBox.Top = p.Y;
                                             newDALIGatewayStateBox.Height = Convert.ToInt32(50);
                                             newDALIGatewayStateBox.Width = Convert.ToInt32(180);
                                             newDALIGatewayStateBox.IDDevice = Globals.SelectedDevice.ID;
                                             switch (i)
                                             {
                                                 case 0:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1390, " Canale") + " A");
                                                     break;
                                                 case 1:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1390, " Canale") + " B");
                                                     break;
                                                 case 2:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(3, MultiLang.ml.ml_string(1390, " Canale") + " C");
                                                     break;
                                                 case 3:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(4, MultiLang.ml.ml_string(1390, " Canale") + " D");
                                                     break;
                                                 case 4:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(5, MultiLang.ml.ml_string(1390, " Canale") + " E");
                                                     break;
                                                 case 5:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(6, MultiLang.ml.ml_string(1390, " Canale") + " F");
                                                     break;
                                                 case 6:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(7, MultiLang.ml.ml_string(1390, " Canale") + " G");
                                                     break;
                                                 case 7:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(8, MultiLang.ml.ml_string(1390, " Canale") + " H");
                                                     break;
                                                 case 8:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(9, MultiLang.ml.ml_string(1390, " Canale") + " AH");
                                                     break;
                                             }
                                             newDALIGatewayStateBox.HeaderVisible = true;
                                             newDALIGatewayStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                             newDALIGatewayStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                             newDALIGatewayStateBox.Channel = i;
                                             newDALIGatewayStateBox.Kind = WCSStateBoxKind.Test;
 
                                             _daliGatewayStateBoxes.Add(newDALIGatewayStateBox);
                                         }
                                     }
                                 }
 
                                 grdDALIGatewaysView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoByMeDimmer)
                             {
                                 _addedDALIGateway.Add(Globals.SelectedDevice.ID);
 
                                 BIGAddressDB aAdr, rAdr;
                                 if (Globals.BigQuery.GetDimmerChannelRelativeDimmingAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)0, out aAdr) || Globals.BigQuery.GetDimmerChannelSetBrightnessValueAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)0, out rAdr))
                                 {
                                     Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.DALIGateway, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                     global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox newDimmerStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);
                                     newDimmerStateBox.IDCustomInterface = _idCustomInterface;
                                     newDimmerStateBox.Visible = true;
                                     newDimmerStateBox.Left = p.X;
                                     newDimmerStateBox.Top = p.Y;
                                     newDimmerStateBox.Kind = WCSStateBoxKind.Dimmer;
                                     newDimmerStateBox.Height = Convert.ToInt32(50);
                                     newDimmerStateBox.Width = Convert.ToInt32(180);
                                     newDimmerStateBox.IDDevice = Globals.SelectedDevice.ID;
                                     newDimmerStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, ""); ;
                                     newDimmerStateBox.HeaderVisible = true;
                                     newDimmerStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                     newDimmerStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                     newDimmerStateBox.Channel = 0;
 
                                     _daliGatewayStateBoxes.Add(newDimmerStateBox);
                                 }
 
                                 grdDALIGatewaysView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoDimmer2Fold)
                             {
                                 _addedDALIGateway.Add(Globals.SelectedDevice.ID);
 
                                 BitArray activeCh = Globals.BigQuery.GetDimmerActiveChannel(Globals.SelectedDevice.ID);
 
                                 for (int i = 0; i < activeCh.Count; i++)
                                 {
                                     if (activeCh[i])
                                     {
                                         BIGAddressDB aAdr, rAdr;
                                         if (Globals.BigQuery.GetDimmerChannelRelativeDimmingAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)i, out aAdr) || Globals.BigQuery.GetDimmerChannelSetBrightnessValueAddress(Globals.SelectedDevice.ID, (MelvetoWCS_DALIGatewayChannel)i, out rAdr))
                                         {
                                             Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.DALIGateway, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                             global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox newDALIGatewayStateBox = new global::BIG.Database.WCS.DBClasses.WCSDALIGatewayStateBox(Globals.BigLogger, Globals.BigQuery);
                                             newDALIGatewayStateBox.IDCustomInterface = _idCustomInterface;
                                             newDALIGatewayStateBox.Visible = true;
                                             newDALIGatewayStateBox.Left = p.X;
                                             newDALIGatewayStateBox.Top = p.Y;
                                             newDALIGatewayStateBox.Kind = WCSStateBoxKind.Dimmer;
                                             newDALIGatewayStateBox.Height = Convert.ToInt32(50);
                                             newDALIGatewayStateBox.Width = Convert.ToInt32(180);
                                             newDALIGatewayStateBox.IDDevice = Globals.SelectedDevice.ID;
                                             switch (i)
                                             {
                                                 case 0:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1390, " Canale") + " A");
                                                     break;
                                                 case 1:
                                                     newDALIGatewayStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1390, " Canale") + " B");
                                                     break;
                                             }
                                             newDALIGatewayStateBox.HeaderVisible = true;
                                             newDALIGatewayStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                             newDALIGatewayStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                             newDALIGatewayStateBox.Channel = i;
 
                                             _daliGatewayStateBoxes.Add(newDALIGatewayStateBox);
                                         }
                                     }
                                 }
 
                                 grdDALIGatewaysView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoByMeBlindShutterActuator)
                             {
                                 _addedBlindShutterActuator.Add(Globals.SelectedDevice.ID);
 
                                 Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.BlindShutterActuator, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                 global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox newBlindShutterActuatorStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);
                                 newBlindShutterActuatorStateBox.IDCustomInterface = _idCustomInterface;
                                 newBlindShutterActuatorStateBox.Visible = true;
                                 newBlindShutterActuatorStateBox.Left = p.X;
                                 newBlindShutterActuatorStateBox.Top = p.Y;
                                 newBlindShutterActuatorStateBox.Height = Convert.ToInt32(50);
                                 newBlindShutterActuatorStateBox.Width = Convert.ToInt32(180);
                                 newBlindShutterActuatorStateBox.IDDevice = Globals.SelectedDevice.ID;
                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, ""); ;
                                 newBlindShutterActuatorStateBox.HeaderVisible = true;
                                 newBlindShutterActuatorStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                 newBlindShutterActuatorStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                 newBlindShutterActuatorStateBox.Output = 0;
 
                                 _blindShutterStateBoxes.Add(newBlindShutterActuatorStateBox);
 
                                 grdBlindShutterActuatorsView.RefreshData();
                             }
                             else if (Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuatorDevice || Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator2Device)
                             {
                                 _addedBlindShutterActuator.Add(Globals.SelectedDevice.ID);
 
                                 BitArray activeOut = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(Globals.SelectedDevice.ID);
 
                                 for (int i = 0; i < activeOut.Count; i++)
                                 {
                                     if (activeOut[i])
                                     {
                                         Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.BlindShutterActuator, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                         global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox newBlindShutterActuatorStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);
                                         newBlindShutterActuatorStateBox.IDCustomInterface = _idCustomInterface;
                                         newBlindShutterActuatorStateBox.Visible = true;
                                         newBlindShutterActuatorStateBox.Left = p.X;
                                         newBlindShutterActuatorStateBox.Top = p.Y;
                                         newBlindShutterActuatorStateBox.Height = Convert.ToInt32(50);
                                         newBlindShutterActuatorStateBox.Width = Convert.ToInt32(180);
                                         newBlindShutterActuatorStateBox.IDDevice = Globals.SelectedDevice.ID;
                                         switch (i)
                                         {
                                             case 0:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, MultiLang.ml.ml_string(1391, " Uscita") + " A");
                                                 break;
                                             case 1:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(2, MultiLang.ml.ml_string(1391, " Uscita") + " B");
                                                 break;
                                             case 2:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(3, MultiLang.ml.ml_string(1391, " Uscita") + " C");
                                                 break;
                                             case 3:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(4, MultiLang.ml.ml_string(1391, " Uscita") + " D");
                                                 break;
                                             case 4:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(5, MultiLang.ml.ml_string(1391, " Uscita") + " E");
                                                 break;
                                             case 5:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(6, MultiLang.ml.ml_string(1391, " Uscita") + " F");
                                                 break;
                                             case 6:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(7, MultiLang.ml.ml_string(1391, " Uscita") + " G");
                                                 break;
                                             case 7:
                                                 newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(8, MultiLang.ml.ml_string(1391, " Uscita") + " H");
                                                 break;
                                         }
                                         newBlindShutterActuatorStateBox.HeaderVisible = true;
                                         newBlindShutterActuatorStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                         newBlindShutterActuatorStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                         newBlindShutterActuatorStateBox.Output = i;
 
                                         _blindShutterStateBoxes.Add(newBlindShutterActuatorStateBox);
                                     }
                                 }
 
                                 grdBlindShutterActuatorsView.RefreshData();
                             }
                             else if (
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDevice ||
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV2 ||
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator4ButtonsDeviceV3 ||
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDevice ||
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV2 ||
                                 Globals.SelectedDevice.IDMelvetoDevice == Globals.IDMelvetoBlindShutterActuator6ButtonsDeviceV3
                              )
                             {
                                 _addedBlindShutterActuator.Add(Globals.SelectedDevice.ID);
 
                                 BitArray activeOut = Globals.BigQuery.GetBlindShutterActuatorActiveOutput(Globals.SelectedDevice.ID);
 
                                 for (int i = 0; i < activeOut.Count; i++)
                                 {
                                     if (activeOut[i])
                                     {
                                         Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.BlindShutterActuator, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
 
                                         global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox newBlindShutterActuatorStateBox = new global::BIG.Database.WCS.DBClasses.WCSBlindShutterActuatorStateBox(Globals.BigLogger, Globals.BigQuery);
                                         newBlindShutterActuatorStateBox.IDCustomInterface = _idCustomInterface;
                                         newBlindShutterActuatorStateBox.Visible = true;
                                         newBlindShutterActuatorStateBox.Left = p.X;
                                         newBlindShutterActuatorStateBox.Top = p.Y;
                                         newBlindShutterActuatorStateBox.Height = Convert.ToInt32(50);
                                         newBlindShutterActuatorStateBox.Width = Convert.ToInt32(180);
                                         newBlindShutterActuatorStateBox.IDDevice = Globals.SelectedDevice.ID;
                                         newBlindShutterActuatorStateBox.HeaderText = Globals.SelectedDevice.GetCustomDescription(1, ""); ;
                                         newBlindShutterActuatorStateBox.HeaderVisible = true;
                                         newBlindShutterActuatorStateBox.DeviceName = Globals.SelectedDevice.GetCustomDescription(0, ""); ;
                                         newBlindShutterActuatorStateBox.DeviceAddress = Globals.SelectedDevice.PhysicalAddress;
                                         newBlindShutterActuatorStateBox.Output = i;
 
                                         _blindShutterStateBoxes.Add(newBlindShutterActuatorStateBox);
                                     }
                                 }
 
                                 grdBlindShutterActuatorsView.RefreshData();
                             }
                         }
 
                         ds.Close();
                         ds.Dispose();
                         ds = null;
                     }
                     else
                     {
                         AddRoomArea addRoomAreaManager = new AddRoomArea(_associatedEnvironmentsList, _idCustomInterface, _idEnv);
                         addRoomAreaManager.ShowDialog();
 
                         if (addRoomAreaManager.Result)
                         {
                             _associatedEnvironmentsList.Clear();
                             _associatedEnvironmentsList.AddRange(addRoomAreaManager.SelectedRoomAccesses);
                             grdAssociatedEnvironmentsView.RefreshData();
                         }
 
                         addRoomAreaManager.Close();
                         addRoomAreaManager.Dispose();
                         addRoomAreaManager = null;
                     }
                 }
                 else
                 {
                     AddressSelection ass = new AddressSelection();
                     ass.ShowDialog();
 
                     if (ass.Confirmation)
                     {
                         BIGDeviceKindDB deviceKind;
                         Globals.BigQuery.GetDeviceKindByID(Globals.SelectedAddress.IDDeviceKind, out deviceKind);
 
                         _addedAddress.Add(Globals.SelectedAddress.ID);
 
                         global::BIG.Database.WCS.DBClasses.WCSStateBox newStateBox = new global::BIG.Database.WCS.DBClasses.WCSStateBox(Globals.BigLogger, Globals.BigQuery);
                         newStateBox.IDCustomInterface = _idCustomInterface;
                         Point p = WCSStateBoxManager.GetWCSWidgetPoint(MelvetoWCS_WidgetKind.Address, _widgetContainerWidth, _stateBoxes, _thermostatStateBoxes, _daliGatewayStateBoxes, _blindShutterStateBoxes);
                         newStateBox.Visible = true;
                         newStateBox.Left = p.X;
                         newStateBox.Top = p.Y;
                         newStateBox.Height = Convert.ToInt32(50);
                         newStateBox.Width = Convert.ToInt32(180);
                         newStateBox.AddressCommand = Globals.SelectedAddress.Address;
                         newStateBox.AddressState = Globals.SelectedAddress.Address;
                         newStateBox.AddressCommandName = Globals.SelectedAddress.Name;
                         newStateBox.AddressStateName = Globals.SelectedAddress.Name;
                         newStateBox.InstanceGuid = Globals.SelectedAddress.InstanceGUID;
                         newStateBox.HeaderText = Globals.SelectedAddress.Name;
                         newStateBox.HeaderVisible = true;
                         newStateBox.StateVisible = true;
                         newStateBox.IDImageOn = deviceKind.IDImageOn;
                         newStateBox.IDImageOff = deviceKind.IDImageOff;
                         BIGImageDB img;
                         if (Globals.BigQuery.GetImageByID(deviceKind.IDImageOn, out img))
                         {
                             newStateBox.ImageByteArrayOn = img.GetByteArray();
                         }
                         if (Globals.BigQuery.GetImageByID(deviceKind.IDImageOff, out img))
                         {
                             newStateBox.ImageByteArrayOff = img.GetByteArray();
                         }
                         newStateBox.OnClick = deviceKind.DefaultClickAction;
 
                         _stateBoxes.Add(newStateBox);
 
                         grdDatapointView.RefreshData();
                     }
                     ass.Close();
                     ass.Dispose();
                 }
             }
             catch (Exception ex)
             {
                 if (Globals.BigLogger != null) Globals.BigLogger.LogException(ex);
             }
         }
     }
 }
