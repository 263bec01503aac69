// The bus-monitor window of the main form (MainForm.AddTelegram): it keeps the telegrams seen,
// newest first, written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class TelegramsHistory : XtraForm
    {
        private const int MaxLines = 1000;
        private readonly ListBox _lstTelegrams = new ListBox();

        public TelegramsHistory()
        {
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(640, 400);
            _lstTelegrams.Dock = DockStyle.Fill;
            Controls.Add(_lstTelegrams);
        }

        public void AddNewLine(string Line)
        {
            _lstTelegrams.Items.Insert(0, Line);
            while (_lstTelegrams.Items.Count > MaxLines)
                _lstTelegrams.Items.RemoveAt(_lstTelegrams.Items.Count - 1);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The window is reused by the main form: closing it by the user only hides it.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
