// The dialog that edits a waiting time in seconds, written from its caller (Configuration,
// master-function timings): it opens on the given seconds; on OK, Seconds is the chosen value.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class TimingEdit : XtraForm
    {
        private readonly NumericUpDown _nudSeconds = new NumericUpDown();

        public int Seconds { get; private set; }

        public TimingEdit(int Seconds)
        {
            this.Seconds = Seconds;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(220, 90);
            _nudSeconds.Maximum = 86400;
            _nudSeconds.Value = System.Math.Max(0, System.Math.Min(86400, Seconds));
            _nudSeconds.SetBounds(12, 12, 196, 24);
            Controls.Add(_nudSeconds);
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(48, 50, 76, 28);
            ok.Click += (s, e) => { this.Seconds = (int)_nudSeconds.Value; DialogResult = DialogResult.OK; };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(132, 50, 76, 28);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
