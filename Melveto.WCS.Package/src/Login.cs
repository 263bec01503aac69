// The console's login dialog, written from its callers (MainForm): the user types name and
// password; the user is looked up in the plant's database (its stored password is the MD5 hash, as
// UsersManager saves it) and logged on to the BIGServer3 server. Confirmation is true when OK was
// pressed, DataCorrect when both checks passed, and UserLogin holds the user then.
using System;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class Login : XtraForm
    {
        private readonly TextBox _txtUsername = new TextBox();
        private readonly TextBox _txtPassword = new TextBox();
        private readonly Label _lblResult = new Label();

        public bool Confirmation { get; private set; }

        public bool DataCorrect { get; private set; }

        public BIGUserDB UserLogin { get; private set; }

        public Login()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 160);

            Label lblUser = new Label { Text = "Username" };
            lblUser.SetBounds(12, 14, 90, 20);
            _txtUsername.SetBounds(108, 12, 200, 24);
            Label lblPassword = new Label { Text = "Password" };
            lblPassword.SetBounds(12, 46, 90, 20);
            _txtPassword.SetBounds(108, 44, 200, 24);
            _txtPassword.UseSystemPasswordChar = true;
            _lblResult.SetBounds(12, 78, 296, 30);
            _lblResult.ForeColor = Color.Red;
            Controls.AddRange(new Control[] { lblUser, _txtUsername, lblPassword, _txtPassword, _lblResult });

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(148, 120, 76, 28);
            ok.Click += Ok_Click;
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(232, 120, 76, 28);
            // Cancel clears both flags before setting DialogResult, which closes the dialog when
            // it is shown modally. Esc triggers the same handler through CancelButton.
            cancel.Click += (s, e) => { Confirmation = false; DataCorrect = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter in either text box clicks OK through AcceptButton, so it runs the same checks
            // in Ok_Click.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            // Every attempt starts from a failed state, so a retry after an earlier error or
            // exception can't leave UserLogin or DataCorrect set from a previous try.
            Confirmation = true;
            DataCorrect = false;
            UserLogin = null;
            try
            {
                BIGUserDB user;
                // The && chain short-circuits: a null BigQuery fails at once, and the server login
                // runs only after the user is found and the MD5 of the typed password matches the
                // stored hash ignoring case. The server receives the typed password, not the hash.
                if (Globals.BigQuery != null && Globals.BigQuery.GetBIGUserByUserName(_txtUsername.Text, out user) && user != null &&
                    string.Equals(user.Password, BIG.Static.BIG.GetMd5Hash(_txtPassword.Text), StringComparison.OrdinalIgnoreCase) &&
                    Globals.BIGSrv3.Login(_txtUsername.Text, _txtPassword.Text, user.DefaultLanguage, Environment.MachineName))
                {
                    UserLogin = user;
                    DataCorrect = true;
                }
            }
            catch (Exception ex)
            {
                // An exception from the lookup or the server login is only logged, so DataCorrect
                // stays false and the attempt counts as failed.
                Globals.BigLogger?.LogException(ex);
            }
            // On failure no DialogResult is set, so the dialog stays open with the error text and
            // an empty, focused password box for another try.
            if (!DataCorrect)
            {
                _lblResult.Text = ConstantsTranslatable.MessageHeaderError;
                _txtPassword.Text = string.Empty;
                _txtPassword.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
