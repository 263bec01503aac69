// The calendars window of the main form (btnCalendarConfiguration), written from its caller
// (new Calendars(mainFormSize), shown as a dialog) and the calendar record of BIG.Database
// (BIGCalendarDB). The list on the left holds the CALENDARS rows; the selected one is edited on the
// right: name, description, active, and its days on a month calendar (included days in bold).
// "Nuovo" starts a new calendar, "Salva" writes it, "Elimina" removes it; the include/exclude buttons
// write the selected day of a saved calendar straight away, as BIGCalendarDB does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class Calendars : XtraForm
    {
        private readonly ListBox lstCalendars = new ListBox();
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtDescription = new TextBox();
        private readonly CheckBox chkActive = new CheckBox();
        private readonly MonthCalendar calDays = new MonthCalendar();
        private readonly Button btnNew = new Button();
        private readonly Button btnSave = new Button();
        private readonly Button btnDelete = new Button();
        private readonly Button btnInclude = new Button();
        private readonly Button btnExclude = new Button();
        private List<BIGCalendarDB> calendars = new List<BIGCalendarDB>();
        private BIGCalendarDB current;

        public Calendars(Size SizeOfMainForm)
        {
            Text = MultiLang.ml.ml_string(10005, "Calendari");
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            ClientSize = new Size(Math.Min(Math.Max(SizeOfMainForm.Width - 200, 640), 900), 420);

            lstCalendars.SetBounds(12, 12, 220, 396);
            lstCalendars.SelectedIndexChanged += lstCalendars_SelectedIndexChanged;
            Controls.Add(lstCalendars);

            AddLabel(MultiLang.ml.ml_string(56, "Nome"), 244, 12);
            txtName.SetBounds(244, 30, 250, 22);
            Controls.Add(txtName);
            AddLabel(MultiLang.ml.ml_string(559, "Descrizione"), 244, 58);
            txtDescription.SetBounds(244, 76, 250, 22);
            Controls.Add(txtDescription);
            chkActive.Text = MultiLang.ml.ml_string(724, "Attivo");
            chkActive.SetBounds(244, 104, 250, 22);
            Controls.Add(chkActive);

            calDays.SetBounds(244, 134, 250, 170);
            calDays.MaxSelectionCount = 1;
            Controls.Add(calDays);

            btnInclude.Text = "+";
            btnInclude.SetBounds(510, 134, 40, 28);
            btnInclude.Click += (s, e) => MaintainSelectedDay(true);
            Controls.Add(btnInclude);
            btnExclude.Text = "-";
            btnExclude.SetBounds(510, 168, 40, 28);
            btnExclude.Click += (s, e) => MaintainSelectedDay(false);
            Controls.Add(btnExclude);

            btnNew.Text = MultiLang.ml.ml_string(58, "Nuovo");
            btnNew.SetBounds(244, 380, 80, 28);
            btnNew.Click += btnNew_Click;
            Controls.Add(btnNew);
            btnSave.Text = MultiLang.ml.ml_string(177, "Salva");
            btnSave.SetBounds(330, 380, 80, 28);
            btnSave.Click += btnSave_Click;
            Controls.Add(btnSave);
            btnDelete.Text = MultiLang.ml.ml_string(57, "Elimina");
            btnDelete.SetBounds(416, 380, 80, 28);
            btnDelete.Click += btnDelete_Click;
            Controls.Add(btnDelete);

            Load += (s, e) => LoadCalendars(-1);
        }

        private void AddLabel(string text, int left, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(left, top, 250, 18);
            Controls.Add(label);
        }

        private void LoadCalendars(int selectID)
        {
            try
            {
                List<BIGCalendarDB> list;
                calendars = Globals.BigQuery.GetCalendarsByWhereClause("", out list) && list != null ? list : new List<BIGCalendarDB>();
                lstCalendars.Items.Clear();
                int select = -1;
                for (int i = 0; i < calendars.Count; i++)
                {
                    lstCalendars.Items.Add(calendars[i].Name);
                    if (calendars[i].ID == selectID) select = i;
                }
                if (select < 0 && calendars.Count > 0) select = 0;
                if (select >= 0) lstCalendars.SelectedIndex = select;
                else ShowCalendar(null);
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "LoadCalendars", ex.Message);
            }
        }

        private void lstCalendars_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = lstCalendars.SelectedIndex;
            ShowCalendar(i >= 0 && i < calendars.Count ? calendars[i] : null);
        }

        private void ShowCalendar(BIGCalendarDB calendar)
        {
            current = calendar;
            txtName.Text = calendar == null ? "" : calendar.Name;
            txtDescription.Text = calendar == null ? "" : calendar.Description;
            chkActive.Checked = calendar != null && calendar.Active;
            RefreshDays();
        }

        private void RefreshDays()
        {
            List<DateTime> bold = new List<DateTime>();
            if (current != null && current.ID > 0)
            {
                DateTime from = new DateTime(DateTime.Today.Year - 1, 1, 1);
                DateTime to = new DateTime(DateTime.Today.Year + 1, 12, 31);
                current.LoadDaysByRange(from, to, true);
                for (int i = 0; i < current.GetDaysCount(); i++)
                {
                    BIGCalendarDay day = current.GetDay(i);
                    if (day != null && day.Included) bold.Add(new DateTime(day.Year, day.Month, day.Day));
                }
            }
            calDays.BoldedDates = bold.ToArray();
        }

        private void MaintainSelectedDay(bool include)
        {
            if (current == null || current.ID <= 0) return;
            DateTime d = calDays.SelectionStart;
            if (include) current.IncludeDay(d.Day, d.Month, d.Year);
            else current.ExcludeDay(d.Day, d.Month, d.Year);
            RefreshDays();
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            lstCalendars.ClearSelected();
            BIGCalendarDB calendar = new BIGCalendarDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            calendar.ID = -1;
            calendar.Active = true;
            ShowCalendar(calendar);
            txtName.Focus();
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (current == null) return;
            current.Name = txtName.Text;
            current.Description = txtDescription.Text;
            current.Active = chkActive.Checked;
            string message;
            if (current.SaveChanges(Globals.CurrentUserLogged.Username, out message))
                LoadCalendars(current.ID);
            else if (message.Length > 0)
                MessageBox.Show(message);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (current == null || current.ID <= 0) return;
            if (current.Delete(Globals.CurrentUserLogged.Username))
                LoadCalendars(-1);
        }
    }
}
