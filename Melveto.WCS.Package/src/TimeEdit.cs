// The console's time picker dialog (it shadows the DevExpress TimeEdit control inside this
// namespace, where the controls are named fully qualified), written from its callers: it opens on the
// given hours and minutes, SetMinMax bounds the choice, and on OK (DialogResult.OK, Confirmation)
// Hours and Minutes hold the chosen time.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class TimeEdit : XtraForm
    {
        private readonly NumericUpDown _nudHours = new NumericUpDown();
        private readonly NumericUpDown _nudMinutes = new NumericUpDown();
        private int _minHours, _minMinutes, _maxHours = 23, _maxMinutes = 59;

        public bool Confirmation { get; private set; }

        public int Hours { get; private set; }

        public int Minutes { get; private set; }

        public TimeEdit(string Hours, string Minutes)
        {
            int value;
            this.Hours = int.TryParse(Hours, out value) ? value : 0;
            this.Minutes = int.TryParse(Minutes, out value) ? value : 0;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(220, 100);
            _nudHours.SetBounds(12, 12, 90, 24);
            _nudHours.Maximum = 23;
            _nudMinutes.SetBounds(118, 12, 90, 24);
            _nudMinutes.Maximum = 59;
            _nudHours.Value = Math.Max(0, Math.Min(23, this.Hours));
            _nudMinutes.Value = Math.Max(0, Math.Min(59, this.Minutes));
            Controls.Add(_nudHours);
            Controls.Add(_nudMinutes);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(48, 60, 76, 28);
            ok.Click += (s, e) => Confirm();
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(132, 60, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The earliest and latest time that can be chosen.</summary>
        public void SetMinMax(int MinHours, int MinMinutes, int MaxHours, int MaxMinutes)
        {
            _minHours = MinHours;
            _minMinutes = MinMinutes;
            _maxHours = MaxHours;
            _maxMinutes = MaxMinutes;
        }

        private void Confirm()
        {
            int chosen = (int)_nudHours.Value * 60 + (int)_nudMinutes.Value;
            int min = _minHours * 60 + _minMinutes;
            int max = _maxHours * 60 + _maxMinutes;
            chosen = Math.Max(min, Math.Min(max, chosen));
            Hours = chosen / 60;
            Minutes = chosen % 60;
            Confirmation = true;
            DialogResult = DialogResult.OK;
        }
    }
}
