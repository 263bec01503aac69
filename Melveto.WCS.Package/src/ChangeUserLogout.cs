// The dialog asked before leaving the console session, written from its caller (MainForm): the
// operator either logs out or changes user (Change), or cancels; Confirmation is false on cancel.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class ChangeUserLogout : XtraForm
    {
        public bool Confirmation { get; private set; }

        /// <summary>True to change user, false to log out.</summary>
        public bool Change { get; private set; }

        public ChangeUserLogout()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 70);

            Button logout = new Button { Text = "Logout" };
            logout.SetBounds(12, 20, 104, 30);
            logout.Click += (s, e) => { Confirmation = true; Change = false; DialogResult = DialogResult.OK; };
            Button change = new Button { Text = "Login" };
            change.SetBounds(128, 20, 104, 30);
            change.Click += (s, e) => { Confirmation = true; Change = true; DialogResult = DialogResult.OK; };
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(244, 20, 104, 30);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.AddRange(new Control[] { logout, change, cancel });
            CancelButton = cancel;
        }
    }
}
