// The console's date picker dialog (it shadows the DevExpress DateEdit control inside this
// namespace, where the controls are named fully qualified), written from its callers: it opens on the
// given date; on OK, Confirmation is true and SelectedDatetime is the chosen date.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class DateEdit : XtraForm
    {
        private readonly MonthCalendar _calendar = new MonthCalendar();

        public bool Confirmation { get; private set; }

        public DateTime SelectedDatetime { get; private set; }

        public DateEdit(DateTime Date)
        {
            SelectedDatetime = Date;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            _calendar.MaxSelectionCount = 1;
            _calendar.Location = new Point(12, 12);
            if (Date >= _calendar.MinDate && Date <= _calendar.MaxDate)
                _calendar.SetDate(Date);
            Controls.Add(_calendar);
            ClientSize = new Size(_calendar.Width + 24, _calendar.Height + 60);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(ClientSize.Width - 172, ClientSize.Height - 40, 76, 28);
            ok.Click += (s, e) =>
            {
                DateTime day = _calendar.SelectionStart.Date;
                SelectedDatetime = day.Add(Date.TimeOfDay);
                Confirmation = true;
                DialogResult = DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(ClientSize.Width - 88, ClientSize.Height - 40, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
