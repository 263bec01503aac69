// The dialog that chooses the rooms in which Configuration creates one access device each (an NFC
// / RFID reader or a door lock), written from its caller: it lists the rooms, the operator ticks them,
// and on OK Result is true and SelectedEnvironments holds them. For a lock model only rooms without a
// device of that model (KnownDeviceID) are offered.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class EnvironmentNFC_RFID : XtraForm
    {
        private readonly bool _lockModel;
        private readonly CheckedListBox _lstEnvironments = new CheckedListBox();

        public int KnownDeviceID { get; set; }

        public bool Result { get; private set; }

        public List<BIGEnvironmentDB> SelectedEnvironments { get; } = new List<BIGEnvironmentDB>();

        public EnvironmentNFC_RFID(bool LockModel)
        {
            _lockModel = LockModel;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 420);
            _lstEnvironments.CheckOnClick = true;
            _lstEnvironments.DisplayMember = "EnvironmentDescription";
            _lstEnvironments.SetBounds(12, 12, 336, 356);
            Controls.Add(_lstEnvironments);
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(188, 380, 76, 28);
            ok.Click += (s, e) =>
            {
                foreach (object item in _lstEnvironments.CheckedItems)
                    SelectedEnvironments.Add((BIGEnvironmentDB)item);
                Result = SelectedEnvironments.Count > 0;
                DialogResult = DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(272, 380, 76, 28);
            Controls.Add(ok);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string where = "(TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " OR TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Suite).ToString() + ")";
            if (_lockModel && KnownDeviceID > 0)
                where += " AND ID NOT IN (SELECT ENVIRONMENT_DEVICES.ID_ENVIRONMENT FROM ENVIRONMENT_DEVICES INNER JOIN DEVICES ON DEVICES.ID=ENVIRONMENT_DEVICES.ID_DEVICE WHERE DEVICES.ID_MELVETO_DEVICE=" + KnownDeviceID.ToString() + ")";
            List<BIGEnvironmentDB> environments;
            if (Globals.BigQuery.GetEnvironmentsByWhereClause(where + " ORDER BY N_ROOM", out environments))
                foreach (BIGEnvironmentDB environment in environments)
                    _lstEnvironments.Items.Add(environment);
        }
    }
}
