// The dialog that picks one device of a family from the device tree, written from its callers:
// the tree is loaded with ConfigurationUtilities.LoadTreeDevices (ByMe devices left out when
// IgnoreByMeDevices is set), and on OK the chosen device goes to Globals.SelectedDevice.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace Melveto.WCS.Package
{
    public class DeviceSelection : XtraForm
    {
        private readonly DeviceFamily _deviceFamily;
        private readonly TreeList _trlDevices = new TreeList();

        public bool Confirmation { get; private set; }

        public bool IgnoreByMeDevices { get; set; }

        public DeviceSelection(DeviceFamily DeviceFamily)
        {
            _deviceFamily = DeviceFamily;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 520);
            Text = ConstantsTranslatable.ColonnaTreeDispositivi;

            _trlDevices.SetBounds(12, 12, 456, 456);
            _trlDevices.DoubleClick += (s, e) => Confirm();
            Controls.Add(_trlDevices);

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
            ConfigurationUtilities.LoadSettingsTreeDevices(_trlDevices);
            Hashtable deviceNodeByIDDevice = new Hashtable();
            ConfigurationUtilities.LoadTreeDevices(_trlDevices, _deviceFamily, ref deviceNodeByIDDevice, IgnoreByMeDevices);
        }

        private void Confirm()
        {
            BIGDeviceDB device = _trlDevices.FocusedNode?.Tag as BIGDeviceDB;
            if (device == null)
                return;
            Globals.SelectedDevice = device;
            Confirmation = true;
            DialogResult = DialogResult.OK;
        }
    }
}
