// The CISA options dialog of a card (MainForm's btnCisaOptions), written from its caller. It
// shows one check box per CISA option (BIG.Static.Enum.CISAOption, by name) ticked when the card's
// CISAOptions text holds the option's number. On Confirm the ticked numbers are written back in the
// form the other writers of CISAOptions use ("n|m"), the card is saved, and SomethingChanged tells the
// caller whether the options differ from before (then the card must be rewritten on the CISA locks).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using BIG.Static.Enum;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class CisaCardOptions : XtraForm
    {
        private readonly BIGCardDB card;
        private readonly FlowLayoutPanel pnlOptions = new FlowLayoutPanel();
        private readonly Button btnConfirm = new Button();
        private readonly Button btnCancel = new Button();
        private readonly List<CheckBox> optionBoxes = new List<CheckBox>();

        public bool SomethingChanged { get; private set; }

        public CisaCardOptions(BIGCardDB Card)
        {
            card = Card;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 320);
            Text = "CISA";

            pnlOptions.FlowDirection = FlowDirection.TopDown;
            pnlOptions.WrapContents = false;
            pnlOptions.AutoScroll = true;
            pnlOptions.SetBounds(12, 12, 336, 256);
            Controls.Add(pnlOptions);

            List<string> current = new List<string>((Card == null || Card.CISAOptions == null ? "" : Card.CISAOptions).Split('|'));
            foreach (CISAOption option in Enum.GetValues(typeof(CISAOption)))
            {
                CheckBox box = new CheckBox();
                box.AutoSize = true;
                box.Text = option.ToString();
                box.Tag = (int)option;
                box.Checked = current.Contains(((int)option).ToString());
                optionBoxes.Add(box);
                pnlOptions.Controls.Add(box);
            }

            btnConfirm.Text = MultiLang.ml.ml_string(62, "Conferma");
            btnConfirm.SetBounds(192, 280, 75, 28);
            btnConfirm.Click += btnConfirm_Click;
            Controls.Add(btnConfirm);

            btnCancel.Text = MultiLang.ml.ml_string(75, "Annulla");
            btnCancel.SetBounds(273, 280, 75, 28);
            btnCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(btnCancel);

            AcceptButton = btnConfirm;
            CancelButton = btnCancel;
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> selected = new List<string>();
                foreach (CheckBox box in optionBoxes)
                {
                    string number = ((int)box.Tag).ToString();
                    if (box.Checked && !selected.Contains(number)) selected.Add(number);
                }
                string options = string.Join("|", selected);
                if (card != null && options != (card.CISAOptions ?? ""))
                {
                    card.CISAOptions = options;
                    card.SaveChanges(Globals.CurrentUserLogged.Username);
                    SomethingChanged = true;
                }
            }
            catch (Exception ex)
            {
                Globals.BigLogger.Log(99, GetType().Name, "btnConfirm_Click", ex.Message);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
