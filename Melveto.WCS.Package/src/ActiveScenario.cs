// The dialog that runs a scenario from its widget in the supervision view, written from its
// caller (MainForm.Scenario_Click): it shows the scenario's name and, on OK, executes it through the
// BIGServer3 server on the current gateway.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class ActiveScenario : XtraForm
    {
        private readonly int _scenarioID;

        public ActiveScenario(int ScenarioID, string ScenarioName)
        {
            _scenarioID = ScenarioID;
            Text = ScenarioName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(320, 90);
            Label lblName = new Label { Text = ScenarioName };
            lblName.SetBounds(12, 12, 296, 24);
            Controls.Add(lblName);

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(148, 50, 76, 28);
            ok.Click += (s, e) => { Execute(); DialogResult = DialogResult.OK; };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            cancel.SetBounds(232, 50, 76, 28);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        private void Execute()
        {
            try
            {
                BIGServer3.Scenario scenario = Globals.BIGSrv3.GetScenarioByDBID(_scenarioID, true);
                if (scenario != null)
                    scenario.Execute(Globals.CurrentFalconGatewayInstanceGuid);
            }
            catch (Exception ex)
            {
                Globals.BigLogger?.LogException(ex);
            }
        }
    }
}
