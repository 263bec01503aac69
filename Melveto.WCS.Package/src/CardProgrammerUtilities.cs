// The card programmer tools, opened from the main window (MainForm) while card insertion is
// ignored; written from its caller and from the card programmer requests the console already sends:
// it lets the operator restart the card programmer service ("RESERVED_RESTART_SERVICE", as GenericConfiguration does).
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class CardProgrammerUtilities : XtraForm
    {
        public CardProgrammerUtilities()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 110);

            Button restart = new Button { Text = "RESERVED_RESTART_SERVICE" };
            restart.SetBounds(12, 12, 336, 28);
            restart.Click += (s, e) => RestartService();
            Button close = new Button { Text = "OK", DialogResult = DialogResult.OK };
            close.SetBounds(272, 78, 76, 28);
            Controls.Add(restart);
            Controls.Add(close);
            CancelButton = close;
        }

        private void RestartService()
        {
            try
            {
                long commandID;
                if (Globals.CardProgrammerGateway != null)
                    Globals.CardProgrammerGateway.Write(out commandID, "", "RESERVED_RESTART_SERVICE", "", BIG.Static.Enum.Priority.PriorityLow, BIG.Static.Enum.WriteCase.Write, 0);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
