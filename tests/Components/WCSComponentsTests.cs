using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Melveto.WCSComponents;
using Xunit;

namespace BIG.Tests
{
    // The console's components on a real form under Xvfb, over the DevExpress stand-in.
    public class WCSComponentsTests
    {
        public class Item
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [UIFact]
        public void ThermostatBoxMovesItsSliderToTheSetpointItIsGiven()
        {
            using (var form = new Form())
            {
                var box = new ThermostatStateBoxSemplified { Size = new Size(250, 400) };
                form.Controls.Add(box);
                form.Show();
                box.MinValidSetpoint = 4;
                box.MaxValidSetpoint = 40;
                box.CurrentSetpoint = "21.5°C";
                Assert.Contains(box.Controls.OfType<TrackBarControl>(), slider => slider.Value == 215);
                box.CurrentSetpointLabel = "21.5°C";
                Assert.Equal("21.5°C", box.CurrentSetpoint);
            }
        }

        [UIFact]
        public void LookUpEditSelectsAnItemOfItsListAndKeepsItsPopupOpenOnImmediateClose()
        {
            using (var form = new Form())
            {
                var edit = new WCSLookUpEdit();
                form.Controls.Add(edit);
                form.Show();
                edit.Properties.DataSource = new List<Item> { new Item { Id = 1, Name = "One" }, new Item { Id = 2, Name = "Two" } };
                edit.Properties.DisplayMember = "Name";
                edit.Properties.ValueMember = "Id";
                int changes = 0;
                edit.EditValueChanged += (s, e) => changes++;
                edit.ItemIndex = 1;
                Assert.Equal(2, edit.EditValue);
                Assert.Equal("Two", edit.Text);
                Assert.Equal(1, changes);
                edit.ShowPopup();
                edit.ClosePopup(PopupCloseMode.Immediate);
                Assert.True(edit.IsPopupOpen);
                edit.ClosePopup();
                Assert.False(edit.IsPopupOpen);
            }
        }
    }
}
