// The dialog that picks the click action of a widget among the methods of its address, written
// from its callers (RoomDetailDatapointConfiguration, DeviceKindConfiguration). It lists the given
// ClickMethod items, preselects the one whose Value (or Name) is the current value, and returns the
// chosen one in SelectedValue / SelectedItem.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class ClickActionPopup : XtraForm
    {
        public class ClickMethod
        {
            public string Name { get; set; }
            public string Value { get; set; }

            public override string ToString()
            {
                return Name;
            }
        }

        private readonly ListBox _lstMethods = new ListBox();

        public bool Confirmation { get; private set; }

        /// <summary>Value of the chosen method.</summary>
        public string SelectedValue { get; private set; }

        /// <summary>Name of the chosen method.</summary>
        public string SelectedItem { get; private set; }

        public ClickActionPopup(object[] Methods, string CurrentValue)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 300);

            _lstMethods.SetBounds(12, 12, 296, 236);
            foreach (object method in Methods ?? new object[0])
            {
                if (method == null)
                    continue;
                _lstMethods.Items.Add(method);
                ClickMethod clickMethod = method as ClickMethod;
                if (clickMethod != null && (clickMethod.Value == CurrentValue || clickMethod.Name == CurrentValue))
                    _lstMethods.SelectedItem = method;
            }
            _lstMethods.DoubleClick += (s, e) => Confirm();
            Controls.Add(_lstMethods);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(148, 260, 76, 28);
            ok.Click += (s, e) => Confirm();
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(232, 260, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        private void Confirm()
        {
            ClickMethod method = _lstMethods.SelectedItem as ClickMethod;
            if (method == null)
                return;
            SelectedValue = method.Value;
            SelectedItem = method.Name;
            Confirmation = true;
            DialogResult = DialogResult.OK;
        }
    }
}
