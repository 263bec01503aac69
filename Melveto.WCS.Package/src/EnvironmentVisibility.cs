// The dialog UsersManager opens to choose which environments a user sees, written from its
// caller. It gets the user's InvisibleEnvironments setting (a comma-separated list of environment IDs,
// the form Globals.InvisibleIdEnvs has), lists every environment with a check box that is ticked when
// the environment is visible, and on OK gives back in InvisibleIDEnvironment the IDs left unticked, in
// the same comma-separated form. Result is true on OK only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class EnvironmentVisibility : XtraForm
    {
        private readonly CheckedListBox _lstEnvironments = new CheckedListBox();
        private readonly Button _btnOk = new Button();
        private readonly Button _btnCancel = new Button();
        private readonly List<BIGEnvironmentDB> _environments = new List<BIGEnvironmentDB>();
        private readonly List<string> _invisibleIds = new List<string>();

        public bool Result { get; private set; }

        public string InvisibleIDEnvironment { get; private set; } = string.Empty;

        public EnvironmentVisibility(string InvisibleIDEnvironments)
        {
            if (!string.IsNullOrEmpty(InvisibleIDEnvironments))
            {
                foreach (string id in InvisibleIDEnvironments.Split(','))
                {
                    if (id.Trim().Length > 0) _invisibleIds.Add(id.Trim());
                }
            }
            InvisibleIDEnvironment = string.Join(",", _invisibleIds);

            Text = MultiLang.ml.ml_string(666, "Ambienti");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 460);

            _lstEnvironments.CheckOnClick = true;
            _lstEnvironments.SetBounds(12, 12, 336, 396);
            Controls.Add(_lstEnvironments);

            _btnOk.Text = "OK";
            _btnOk.SetBounds(192, 420, 75, 28);
            _btnOk.Click += BtnOk_Click;
            Controls.Add(_btnOk);

            _btnCancel.Text = MultiLang.ml.ml_string(75, "Annulla");
            _btnCancel.SetBounds(273, 420, 75, 28);
            _btnCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(_btnCancel);

            AcceptButton = _btnOk;
            CancelButton = _btnCancel;
            Load += EnvironmentVisibility_Load;
        }

        private void EnvironmentVisibility_Load(object sender, EventArgs e)
        {
            try
            {
                List<BIGEnvironmentDB> environments;
                if (Globals.BigQuery.GetEnvironmentsByWhereClause("", out environments) && environments != null)
                {
                    _environments.AddRange(environments);
                }
                foreach (BIGEnvironmentDB environment in _environments)
                {
                    string caption = environment.NRoom;
                    if (!string.IsNullOrEmpty(environment.EnvironmentDescription)) caption += " - " + environment.EnvironmentDescription;
                    _lstEnvironments.Items.Add(caption, !_invisibleIds.Contains(environment.ID.ToString()));
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, this.GetType().Name, "EnvironmentVisibility_Load", ex.Message);
            }
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            List<string> invisible = new List<string>();
            for (int i = 0; i < _environments.Count; i++)
            {
                if (!_lstEnvironments.GetItemChecked(i)) invisible.Add(_environments[i].ID.ToString());
            }
            InvisibleIDEnvironment = string.Join(",", invisible);
            Result = true;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
