// The dialog that picks the KNX gateway to configure when the plant has several, written from its
// caller (Configuration): FillComboGateways lists them, and on OK the chosen one becomes the current
// gateway (Globals.CurrentFalconGateway*), as Configuration does itself when there is only one.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class GatewaySelection : XtraForm
    {
        private readonly ComboBox _cboGateways = new ComboBox();

        public bool Confirmation { get; private set; }

        public GatewaySelection()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 90);
            _cboGateways.DropDownStyle = ComboBoxStyle.DropDownList;
            _cboGateways.DisplayMember = "Description";
            _cboGateways.SetBounds(12, 12, 336, 24);
            Controls.Add(_cboGateways);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(188, 50, 76, 28);
            ok.Click += (s, e) =>
            {
                BIGGatewayDB gateway = _cboGateways.SelectedItem as BIGGatewayDB;
                if (gateway == null)
                    return;
                Globals.CurrentFalconGatewayID = gateway.ID;
                Globals.CurrentFalconGatewayDescription = gateway.Description;
                Globals.CurrentFalconGatewayInstanceGuid = gateway.InstanceGUID;
                Confirmation = true;
                DialogResult = DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(272, 50, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void FillComboGateways(ref List<BIGGatewayDB> Gateways)
        {
            _cboGateways.Items.Clear();
            foreach (BIGGatewayDB gateway in Gateways ?? new List<BIGGatewayDB>())
                _cboGateways.Items.Add(gateway);
            if (_cboGateways.Items.Count > 0)
                _cboGateways.SelectedIndex = 0;
        }
    }
}
