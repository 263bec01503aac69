// The choice shown before writing the card of a disabled holder, written from its caller
// (MainForm): button 1 opens the holder's details, button 2 goes on with the card write; the button
// pressed is CaseBtnClick (0 when the popup is closed otherwise).
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class ActivationCardPopup : XtraForm
    {
        public int CaseBtnClick { get; private set; }

        public ActivationCardPopup()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 80);

            Button btn1 = new Button { Text = ConstantsTranslatable.CustomerStateArchivio };
            btn1.SetBounds(12, 24, 160, 32);
            btn1.Click += (s, e) => { CaseBtnClick = 1; DialogResult = DialogResult.OK; };
            Button btn2 = new Button { Text = "OK" };
            btn2.SetBounds(188, 24, 160, 32);
            btn2.Click += (s, e) => { CaseBtnClick = 2; DialogResult = DialogResult.OK; };
            Controls.Add(btn1);
            Controls.Add(btn2);
        }
    }
}
