// The small "please wait" window the console shows during long operations, written from its
// callers: DisplayFormShow shows it with a header and a message, ChangeFormMessage replaces the
// message, Hide closes it.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class InformationWaitingForm : XtraForm
    {
        private readonly Label _lblHeader = new Label();
        private readonly Label _lblMessage = new Label();

        public InformationWaitingForm()
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 90);
            _lblHeader.SetBounds(12, 10, 336, 24);
            _lblHeader.Font = new Font(Font, FontStyle.Bold);
            _lblMessage.SetBounds(12, 40, 336, 40);
            Controls.Add(_lblHeader);
            Controls.Add(_lblMessage);
        }

        public void DisplayFormShow(string Header, string Message)
        {
            Text = Header;
            _lblHeader.Text = Header;
            _lblMessage.Text = Message;
            if (!Visible)
                Show();
            Refresh();
            Application.DoEvents();
        }

        public void ChangeFormMessage(string Message)
        {
            _lblMessage.Text = Message;
            Refresh();
        }
    }
}
