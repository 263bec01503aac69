// The popup of a DALI gateway / dimmer channel, written from its callers (AnalyticDevice_StateBox,
// AnalyticDevice_StateBoxMaster, MainForm) and in the pattern of BlindShutterActuatorPopup. For one
// channel the caller hands the on/off command and state addresses and the brightness value addresses;
// for a master function the popup collects those of every channel its objects name. On, Off and the
// brightness bar write through the BIGServer3 server.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Database.Classes.Web;
using BIG.Static.Enum;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class DALIGatewayPopup : XtraForm
    {
        private readonly List<BIGAddressDB> _masterOnOff = new List<BIGAddressDB>();
        private readonly List<BIGAddressDB> _masterBrightness = new List<BIGAddressDB>();
        private readonly TrackBar _trackBrightness = new TrackBar();

        public MelvetoWCS_DALIGatewayChannel Channel { get; set; }
        public BIGCustomInterfaceAddress OnOffCommand { get; set; }
        public BIGCustomInterfaceAddress OnOffState { get; set; }
        public BIGAddressDB SetBrightnessValue { get; set; }
        public BIGAddressDB SetBrightnessValueState { get; set; }

        /// <summary>Whether the popup closed itself while being built (then the caller does not show
        /// it), as BlindShutterActuatorPopup has it; this popup always opens, so it stays false.</summary>
        public bool ClosedOnConstructor;

        public DALIGatewayPopup(string HeaderText)
        {
            BuildLayout(HeaderText);
        }

        public DALIGatewayPopup(ref BIGMasterFunctionDB MasterFunction)
        {
            BuildLayout(MasterFunction.Name);
            try
            {
                List<BIGMasterFunctionObjectDB> objects;
                if (Globals.BigQuery.GetMasterFunctionObjectsByIDMasterFunction(MasterFunction.ID, out objects))
                {
                    foreach (BIGMasterFunctionObjectDB item in objects)
                    {
                        if (item.DALIGatewayChannel < 0)
                            continue;
                        // The object names its channels as a bit mask (bit n: channel n), as the
                        // configuration saves it and the master zone view reads it.
                        System.Collections.BitArray mask = BIG.Static.Conversion.ValueToBitArray(item.DALIGatewayChannel);
                        for (int n = 0; n < mask.Count; n++)
                        {
                            if (!mask[n])
                                continue;
                            MelvetoWCS_DALIGatewayChannel channel = (MelvetoWCS_DALIGatewayChannel)n;
                            BIGAddressDB address;
                            if (Globals.BigQuery.GetDALIGatewayChannelOnOffAddress(item.IDDevice, channel, out address) ||
                                Globals.BigQuery.GetDimmerChannelOnOffAddress(item.IDDevice, channel, out address))
                                _masterOnOff.Add(address);
                            if (Globals.BigQuery.GetDALIGatewayChannelSetBrightnessValueAddress(item.IDDevice, channel, out address) ||
                                Globals.BigQuery.GetDimmerChannelSetBrightnessValueAddress(item.IDDevice, channel, out address))
                                _masterBrightness.Add(address);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }

        private void BuildLayout(string headerText)
        {
            Text = headerText;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 150);

            Button btnOn = new Button { Text = "ON" };
            btnOn.SetBounds(12, 12, 130, 36);
            btnOn.Click += (s, e) => WriteOnOff("1");
            Button btnOff = new Button { Text = "OFF" };
            btnOff.SetBounds(158, 12, 130, 36);
            btnOff.Click += (s, e) => WriteOnOff("0");
            _trackBrightness.SetBounds(12, 60, 276, 45);
            _trackBrightness.Minimum = 0;
            _trackBrightness.Maximum = 100;
            _trackBrightness.TickFrequency = 10;
            _trackBrightness.MouseUp += (s, e) => WriteBrightness(_trackBrightness.Value.ToString());
            Button btnEsc = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnEsc.SetBounds(212, 112, 76, 28);
            Controls.AddRange(new Control[] { btnOn, btnOff, _trackBrightness, btnEsc });
            CancelButton = btnEsc;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int value;
            if (SetBrightnessValueState != null && int.TryParse(SetBrightnessValueState.LastValue, out value) && value >= 0 && value <= 100)
                _trackBrightness.Value = value;
        }

        private void WriteOnOff(string value)
        {
            if (OnOffCommand != null)
                Write(OnOffCommand.InstanceGUID, OnOffCommand.Address, value, OnOffState?.InstanceGUID ?? "", OnOffState?.Address ?? "");
            foreach (BIGAddressDB address in _masterOnOff)
                Write(address.InstanceGUID, address.Address, value, "", "");
        }

        private void WriteBrightness(string value)
        {
            if (SetBrightnessValue != null)
                Write(SetBrightnessValue.InstanceGUID, SetBrightnessValue.Address, value, SetBrightnessValueState?.InstanceGUID ?? "", SetBrightnessValueState?.Address ?? "");
            foreach (BIGAddressDB address in _masterBrightness)
                Write(address.InstanceGUID, address.Address, value, "", "");
        }

        private static void Write(string instanceGUID, string address, string value, string stateInstanceGUID, string stateAddress)
        {
            try
            {
                long handle;
                Globals.BIGSrv3.Write(instanceGUID, address, value, 0, out handle, stateInstanceGUID, stateAddress, "", true,
                    BIGServer3.Priority.prLow, BIGServer3.WriteCase.wcWrite);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
