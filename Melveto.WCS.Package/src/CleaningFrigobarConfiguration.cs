// The configuration of what the console writes on the bus when a room's cleaning or minibar state
// changes (RoomState reads it), opened from the main window and written from its caller and from
// RoomState: the SETTINGS switches "CleanBus" and "FrigoBus", and for each room its
// CleaningBusAction / MinibarBusAction and the address each is written to.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class CleaningFrigobarConfiguration : XtraForm
    {
        private readonly CheckBox _chkCleanBus = new CheckBox { Text = "CleanBus" };
        private readonly CheckBox _chkFrigoBus = new CheckBox { Text = "FrigoBus" };
        private readonly DataGridView _grdRooms = new DataGridView();
        private readonly DataTable _table = new DataTable(Globals.NameDataSetCleaningFrigobar);
        private List<BIGEnvironmentDB> _rooms = new List<BIGEnvironmentDB>();

        public CleaningFrigobarConfiguration()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(760, 480);
            _chkCleanBus.SetBounds(12, 12, 160, 24);
            _chkFrigoBus.SetBounds(184, 12, 160, 24);
            _grdRooms.SetBounds(12, 44, 736, 384);
            _grdRooms.AllowUserToAddRows = false;
            _grdRooms.AllowUserToDeleteRows = false;
            _grdRooms.AutoGenerateColumns = false;
            Controls.AddRange(new Control[] { _chkCleanBus, _chkFrigoBus, _grdRooms });

            _table.Columns.Add("ID", typeof(int));
            _table.Columns.Add("NRoom", typeof(string));
            _table.Columns.Add("CleaningBusAction", typeof(CleanBusAction));
            _table.Columns.Add("AddressCleaning", typeof(string));
            _table.Columns.Add("MinibarBusAction", typeof(CleanFrigobarBusAction));
            _table.Columns.Add("AddressMinibar", typeof(string));
            _grdRooms.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "NRoom", HeaderText = "N", ReadOnly = true });
            _grdRooms.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = "CleaningBusAction", HeaderText = "CleanBus", DataSource = Enum.GetValues(typeof(CleanBusAction)), Width = 200 });
            _grdRooms.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "AddressCleaning", HeaderText = "Address" });
            _grdRooms.Columns.Add(new DataGridViewComboBoxColumn { DataPropertyName = "MinibarBusAction", HeaderText = "FrigoBus", DataSource = Enum.GetValues(typeof(CleanFrigobarBusAction)), Width = 200 });
            _grdRooms.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "AddressMinibar", HeaderText = "Address" });
            _grdRooms.DataSource = _table;

            Button save = new Button { Text = "OK" };
            save.SetBounds(588, 440, 76, 28);
            save.Click += (s, e) => Save();
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(672, 440, 76, 28);
            Controls.Add(save);
            Controls.Add(cancel);
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            string connection = Globals.BigQuery.ConnectionString;
            _chkCleanBus.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanBus", "VALUE", false, true);
            _chkFrigoBus.Checked = BIG.Static.DB.GetDatabaseParameterAsBool(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoBus", "VALUE", false, true);
            if (!Globals.BigQuery.GetEnvironmentsByWhereClause("TYPE_ENVIRONMENT=" + ((int)EnvironmentType.Room).ToString() + " ORDER BY N_ROOM", out _rooms))
                _rooms = new List<BIGEnvironmentDB>();
            foreach (BIGEnvironmentDB room in _rooms)
                _table.Rows.Add(room.ID, room.NRoom, room.CleaningBusAction, room.AddressCleaning, room.MinibarBusAction, room.AddressMinibar);
            _table.AcceptChanges();
        }

        private void Save()
        {
            try
            {
                _grdRooms.EndEdit();
                string connection = Globals.BigQuery.ConnectionString;
                BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "CleanBus", "VALUE", _chkCleanBus.Checked.ToString());
                BIG.Static.DB.SetDatabaseParameter(connection, "SETTINGS", new string[] { }, new string[] { }, "NAME", "FrigoBus", "VALUE", _chkFrigoBus.Checked.ToString());
                foreach (DataRow row in _table.Rows)
                {
                    if (row.RowState != DataRowState.Modified)
                        continue;
                    BIGEnvironmentDB room = _rooms.Find(r => r.ID == (int)row["ID"]);
                    if (room == null)
                        continue;
                    room.CleaningBusAction = (CleanBusAction)row["CleaningBusAction"];
                    room.AddressCleaning = Convert.ToString(row["AddressCleaning"]);
                    room.InstanceGUIDCleaning = room.AddressCleaning.Length > 0 ? Globals.CurrentFalconGatewayInstanceGuid : string.Empty;
                    room.MinibarBusAction = (CleanFrigobarBusAction)row["MinibarBusAction"];
                    room.AddressMinibar = Convert.ToString(row["AddressMinibar"]);
                    room.InstanceGUIDMinibar = room.AddressMinibar.Length > 0 ? Globals.CurrentFalconGatewayInstanceGuid : string.Empty;
                    room.SaveChanges(Globals.CurrentUserLogged.Username);
                }
                _table.AcceptChanges();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
                MessageBox.Show(ex.Message, ConstantsTranslatable.MessageHeaderError);
            }
        }
    }
}
