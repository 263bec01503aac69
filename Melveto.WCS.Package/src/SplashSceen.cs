// The splash / about window, written from its callers: MainForm shows it on its own thread while
// it starts (and closes it when done), and the About button shows it as a dialog. It shows the product
// name and version and the licence type and hotel version it is given.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Melveto.Classes.SentinelHardwarekey;

namespace Melveto.WCS.Package
{
    public class SplashSceen : XtraForm
    {
        private readonly bool _about;

        public SplashSceen(bool About, Licence_TypeVersion TypeVersion, Licence_HotelVersion HotelVersion, bool Client)
        {
            _about = About;
            FormBorderStyle = About ? FormBorderStyle.FixedDialog : FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = About;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(420, 160);

            Label lblProduct = new Label { Text = Application.ProductName + " " + Application.ProductVersion };
            lblProduct.Font = new Font(Font.FontFamily, 12, FontStyle.Bold);
            lblProduct.SetBounds(12, 16, 396, 28);
            Label lblLicence = new Label { Text = TypeVersion + " - " + HotelVersion + (Client ? " - Client" : string.Empty) };
            lblLicence.SetBounds(12, 56, 396, 24);
            Controls.Add(lblProduct);
            Controls.Add(lblLicence);

            if (About)
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
                ok.SetBounds(332, 120, 76, 28);
                Controls.Add(ok);
                AcceptButton = ok;
                CancelButton = ok;
            }
        }

        public new void Close()
        {
            // MainForm closes the splash from its own thread.
            if (InvokeRequired)
                Invoke(new MethodInvoker(base.Close));
            else
                base.Close();
        }
    }
}
