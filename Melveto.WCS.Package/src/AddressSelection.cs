// The dialog that picks one bus address from the address tree, written from its callers: it
// loads the tree with ConfigurationUtilities (top level first, deeper levels on expand, the branch
// of Globals.SelectedAddress opened), and on OK puts the chosen address in Globals.SelectedAddress.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace Melveto.WCS.Package
{
    public class AddressSelection : XtraForm
    {
        private readonly TreeList _trlAddresses = new TreeList();

        public bool Confirmation { get; private set; }

        public AddressSelection()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 520);
            Text = ConstantsTranslatable.ColonnaTreeIndirizziOggetti;

            _trlAddresses.SetBounds(12, 12, 456, 456);
            _trlAddresses.BeforeExpand += TrlAddresses_BeforeExpand;
            _trlAddresses.DoubleClick += (s, e) => Confirm();
            Controls.Add(_trlAddresses);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(308, 480, 76, 28);
            ok.Click += (s, e) => Confirm();
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(392, 480, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ConfigurationUtilities.LoadSettingsTreeAddressessObject(_trlAddresses);
            List<BIGAddressDB> addresses = new List<BIGAddressDB>();
            ConfigurationUtilities.LoadTreeAddressesObject(_trlAddresses, _trlAddresses.Nodes.ParentNode, -1, ref addresses, false);
        }

        private void TrlAddresses_BeforeExpand(object sender, BeforeExpandEventArgs e)
        {
            // An int Tag marks a node whose children are not loaded yet.
            if (e.Node.Tag != null && e.Node.Tag.GetType() == typeof(int))
            {
                List<BIGAddressDB> addresses = new List<BIGAddressDB>();
                ConfigurationUtilities.LoadTreeAddressesObject(_trlAddresses, e.Node, Convert.ToInt32(e.Node.Tag), ref addresses, false);
                e.Node.Tag = null;
            }
        }

        private void Confirm()
        {
            BIGAddressDB address = _trlAddresses.FocusedNode?.Tag as BIGAddressDB;
            if (address == null)
                return;
            Globals.SelectedAddress = address;
            Confirmation = true;
            DialogResult = DialogResult.OK;
        }
    }
}
