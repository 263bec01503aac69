// The settings of the hotel PMS interface, opened from the main window, written from its caller
// and from the settings the PMS interface reads (Melveto.Classes.PMSInterface): "AutoCheckIn" and
// "AutoCheckOut" (0/1), "PMS_CommonAccesses" and "PMS_CardProgrammerGatewayConnectionSettings". The
// form shows the hardware-key serial number it is opened with.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class PMSConfigutation : XtraForm
    {
        private readonly CheckBox _chkAutoCheckIn = new CheckBox { Text = "AutoCheckIn" };
        private readonly CheckBox _chkAutoCheckOut = new CheckBox { Text = "AutoCheckOut" };
        private readonly TextBox _txtCommonAccesses = new TextBox();
        private readonly TextBox _txtCardProgrammer = new TextBox();

        public PMSConfigutation(uint HardwareKeySerialNumber)
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 220);
            Text = "PMS - " + HardwareKeySerialNumber.ToString();

            _chkAutoCheckIn.SetBounds(12, 12, 200, 24);
            _chkAutoCheckOut.SetBounds(224, 12, 200, 24);
            Label lblCommon = new Label { Text = "PMS_CommonAccesses" };
            lblCommon.SetBounds(12, 48, 456, 20);
            _txtCommonAccesses.SetBounds(12, 70, 456, 24);
            Label lblProgrammer = new Label { Text = "PMS_CardProgrammerGatewayConnectionSettings" };
            lblProgrammer.SetBounds(12, 102, 456, 20);
            _txtCardProgrammer.SetBounds(12, 124, 456, 24);
            Controls.AddRange(new Control[] { _chkAutoCheckIn, _chkAutoCheckOut, lblCommon, _txtCommonAccesses, lblProgrammer, _txtCardProgrammer });

            Button save = new Button { Text = "OK" };
            save.SetBounds(308, 180, 76, 28);
            save.Click += (s, e) => Save();
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(392, 180, 76, 28);
            Controls.Add(save);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string connection = Globals.BigQuery.ConnectionString;
            _chkAutoCheckIn.Checked = BIG.Static.DB.GetDatabaseParameterAsInt(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", 0, true) != 0;
            _chkAutoCheckOut.Checked = BIG.Static.DB.GetDatabaseParameterAsInt(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", 0, true) != 0;
            _txtCommonAccesses.Text = BIG.Static.DB.GetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CommonAccesses", "VALUE", "", true);
            _txtCardProgrammer.Text = BIG.Static.DB.GetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CardProgrammerGatewayConnectionSettings", "VALUE", "", true);
        }

        private void Save()
        {
            string connection = Globals.BigQuery.ConnectionString;
            BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckIn", "VALUE", _chkAutoCheckIn.Checked ? "1" : "0");
            BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "AutoCheckOut", "VALUE", _chkAutoCheckOut.Checked ? "1" : "0");
            BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CommonAccesses", "VALUE", _txtCommonAccesses.Text);
            BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "PMS_CardProgrammerGatewayConnectionSettings", "VALUE", _txtCardProgrammer.Text);
            DialogResult = DialogResult.OK;
        }
    }
}
