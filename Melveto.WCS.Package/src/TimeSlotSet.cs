// The dialog that picks the time slot of a card access, written from its caller (MainForm): it
// lists the time slots of the plant with the current one selected; on OK CurrentTimeSlot is the chosen
// one. A slot removed here is listed in DeletedTimeSlot, and the caller moves its card accesses off it
// and deletes it (UpdatedTimeSlot lists slots whose definition was changed, which this dialog does not do).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class TimeSlotSet : XtraForm
    {
        private readonly int _idTimeSlot;
        private readonly ListBox _lstTimeSlots = new ListBox();

        public bool Confirmation { get; private set; }

        public BIGTimeSlotDB CurrentTimeSlot { get; private set; }

        public List<int> DeletedTimeSlot { get; } = new List<int>();

        public List<int> UpdatedTimeSlot { get; } = new List<int>();

        public TimeSlotSet(int IDTimeSlot)
        {
            _idTimeSlot = IDTimeSlot;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 320);
            _lstTimeSlots.DisplayMember = "Name";
            _lstTimeSlots.SetBounds(12, 12, 336, 256);
            Controls.Add(_lstTimeSlots);

            Button delete = new Button { Text = "-" };
            delete.SetBounds(12, 280, 40, 28);
            delete.Click += (s, e) => DeleteSelected();
            Button ok = new Button { Text = "OK" };
            ok.SetBounds(188, 280, 76, 28);
            ok.Click += (s, e) =>
            {
                CurrentTimeSlot = _lstTimeSlots.SelectedItem as BIGTimeSlotDB;
                if (CurrentTimeSlot == null)
                    return;
                Confirmation = true;
                DialogResult = DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(272, 280, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.AddRange(new Control[] { delete, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<BIGTimeSlotDB> timeSlots;
            if (Globals.BigQuery.GetTimeSlotsByWhereClause("NAME<>''", out timeSlots))
            {
                foreach (BIGTimeSlotDB timeSlot in timeSlots)
                {
                    _lstTimeSlots.Items.Add(timeSlot);
                    if (timeSlot.ID == _idTimeSlot)
                        _lstTimeSlots.SelectedItem = timeSlot;
                }
            }
        }

        private void DeleteSelected()
        {
            BIGTimeSlotDB timeSlot = _lstTimeSlots.SelectedItem as BIGTimeSlotDB;
            // The default slot and the slot in use stay.
            if (timeSlot == null || timeSlot.IsDefault || timeSlot.ID == _idTimeSlot)
                return;
            DeletedTimeSlot.Add(timeSlot.ID);
            _lstTimeSlots.Items.Remove(timeSlot);
        }
    }
}
