// The search dialog of the event lists (accesses, presences, logins, commands), written from its
// callers in MainForm: SetFormLook picks the list, SearchQuery returns the WHERE clause of that list's
// query for the chosen period (empty when no filter is asked, so the query keeps its own default of the
// last day) and the name typed in the name box.
using System;
using System.Drawing;
using System.Windows.Forms;
using BIG.Static;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class SearchEvents : XtraForm
    {
        private TypeSearch _typeSearch = TypeSearch.TypeSearchUndefined;
        private readonly DateTimePicker _dtpFrom = new DateTimePicker();
        private readonly DateTimePicker _dtpTo = new DateTimePicker();
        private readonly TextBox _txtName = new TextBox();
        private readonly CheckBox _chkEndPresence = new CheckBox();

        public SearchEvents()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 200);

            _dtpFrom.Format = DateTimePickerFormat.Custom;
            _dtpFrom.CustomFormat = "dd/MM/yyyy HH:mm";
            _dtpFrom.Value = DateTime.Today.AddDays(-1);
            _dtpFrom.SetBounds(12, 12, 336, 24);
            _dtpTo.Format = DateTimePickerFormat.Custom;
            _dtpTo.CustomFormat = "dd/MM/yyyy HH:mm";
            _dtpTo.Value = DateTime.Today.AddDays(1);
            _dtpTo.SetBounds(12, 44, 336, 24);
            _txtName.SetBounds(12, 76, 336, 24);
            _chkEndPresence.SetBounds(12, 108, 336, 24);
            _chkEndPresence.Text = "<=";
            Controls.Add(_dtpFrom);
            Controls.Add(_dtpTo);
            Controls.Add(_txtName);
            Controls.Add(_chkEndPresence);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(188, 160, 76, 28);
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(272, 160, 76, 28);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Chooses the list the search is for; the presence list also shows the end-of-presence box.</summary>
        public void SetFormLook(TypeSearch TypeSearch)
        {
            _typeSearch = TypeSearch;
            Text = TypeSearch.ToString();
            _chkEndPresence.Visible = TypeSearch == TypeSearch.TypeSearchPresence;
        }

        /// <summary>The WHERE clause for the chosen period; NameFilter gets the name typed in.</summary>
        public string SearchQuery(bool NoFilter, out string NameFilter)
        {
            NameFilter = NoFilter ? string.Empty : _txtName.Text.Trim();
            if (NoFilter)
                return string.Empty;
            string column;
            switch (_typeSearch)
            {
                case TypeSearch.TypeSearchAccess:
                case TypeSearch.TypeSearchPresence:
                    column = "ACCESS_HISTORY.TIMESTAMP";
                    break;
                case TypeSearch.TypeSearchLogin:
                    column = "LOGIN";
                    break;
                case TypeSearch.TypeSearchCommand:
                    column = "LOG_DATETIME";
                    break;
                default:
                    return string.Empty;
            }
            return column + " >= " + Conversion.DateTimeToSQL(_dtpFrom.Value) + " AND " + column + " <= " + Conversion.DateTimeToSQL(_dtpTo.Value);
        }

        /// <summary>Whether presences are to be cut at EndDateTime.</summary>
        public bool CheckEndPresence()
        {
            return _chkEndPresence.Checked;
        }

        public DateTime EndDateTime()
        {
            return _dtpTo.Value;
        }
    }
}
