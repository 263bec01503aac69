// The editor of the plants (installations) in WCSPlants.config and of their card programmers,
// written from its callers (MainForm) and from Plant / CardProgrammer / PlantsFunctions, which are
// made for it (DataChanged, UpdatePreviousValue, SavePlantsConfig). On save, RestartWCS is set when
// the current plant changed, RefreshCardProgrammerGatewayClient when one of its card programmers did.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class PlantsConfiguration : XtraForm
    {
        private readonly ListBox _lstPlants = new ListBox();
        private readonly PropertyGrid _prgPlant = new PropertyGrid();
        private readonly ListBox _lstCardProgrammers = new ListBox();
        private readonly PropertyGrid _prgCardProgrammer = new PropertyGrid();

        public bool RestartWCS { get; private set; }

        public bool RefreshCardProgrammerGatewayClient { get; private set; }

        public PlantsConfiguration()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(720, 520);

            _lstPlants.SetBounds(12, 12, 220, 220);
            _lstPlants.DisplayMember = "Name";
            _lstPlants.SelectedIndexChanged += (s, e) => ShowPlant();
            _prgPlant.SetBounds(244, 12, 464, 220);
            _prgPlant.PropertyValueChanged += (s, e) => _lstPlants.Refresh();
            _lstCardProgrammers.SetBounds(12, 276, 220, 180);
            _lstCardProgrammers.DisplayMember = "Name";
            _lstCardProgrammers.SelectedIndexChanged += (s, e) => _prgCardProgrammer.SelectedObject = _lstCardProgrammers.SelectedItem;
            _prgCardProgrammer.SetBounds(244, 276, 464, 180);
            Controls.AddRange(new Control[] { _lstPlants, _prgPlant, _lstCardProgrammers, _prgCardProgrammer });

            AddButton("+", 12, 240, (s, e) => AddPlant());
            AddButton("-", 60, 240, (s, e) => RemovePlant());
            AddButton("+", 12, 464, (s, e) => AddCardProgrammer());
            AddButton("-", 60, 464, (s, e) => RemoveCardProgrammer());
            Button save = AddButton("OK", 548, 480, (s, e) => Save());
            Button cancel = AddButton("Cancel", 632, 480, (s, e) => DialogResult = DialogResult.Cancel);
            AcceptButton = save;
            CancelButton = cancel;
        }

        private Button AddButton(string text, int left, int top, EventHandler click)
        {
            Button button = new Button { Text = text };
            button.SetBounds(left, top, text.Length > 1 ? 76 : 40, 28);
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (Plant plant in PlantsFunctions.Plants)
                _lstPlants.Items.Add(plant);
            if (_lstPlants.Items.Count > 0)
                _lstPlants.SelectedIndex = Math.Max(0, PlantsFunctions.CurrentPlantIndex);
        }

        private void ShowPlant()
        {
            Plant plant = _lstPlants.SelectedItem as Plant;
            _prgPlant.SelectedObject = plant;
            _lstCardProgrammers.Items.Clear();
            _prgCardProgrammer.SelectedObject = null;
            if (plant == null)
                return;
            foreach (CardProgrammer programmer in plant.CardProgrammers)
                _lstCardProgrammers.Items.Add(programmer);
            if (_lstCardProgrammers.Items.Count > 0)
                _lstCardProgrammers.SelectedIndex = 0;
        }

        private void AddPlant()
        {
            Plant plant = new Plant();
            PlantsFunctions.Plants.Add(plant);
            _lstPlants.Items.Add(plant);
            _lstPlants.SelectedItem = plant;
        }

        private void RemovePlant()
        {
            Plant plant = _lstPlants.SelectedItem as Plant;
            // The plant in use cannot be removed while the console runs on it.
            if (plant == null || PlantsFunctions.Plants.IndexOf(plant) == PlantsFunctions.CurrentPlantIndex)
                return;
            Plant current = PlantsFunctions.CurrentPlantIndex >= 0 ? PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex] : null;
            PlantsFunctions.Plants.Remove(plant);
            PlantsFunctions.CurrentPlantIndex = current != null ? PlantsFunctions.Plants.IndexOf(current) : -1;
            _lstPlants.Items.Remove(plant);
        }

        private void AddCardProgrammer()
        {
            Plant plant = _lstPlants.SelectedItem as Plant;
            if (plant == null)
                return;
            CardProgrammer programmer = new CardProgrammer();
            plant.CardProgrammers.Add(programmer);
            _lstCardProgrammers.Items.Add(programmer);
            _lstCardProgrammers.SelectedItem = programmer;
        }

        private void RemoveCardProgrammer()
        {
            Plant plant = _lstPlants.SelectedItem as Plant;
            CardProgrammer programmer = _lstCardProgrammers.SelectedItem as CardProgrammer;
            if (plant == null || programmer == null)
                return;
            plant.CardProgrammers.Remove(programmer);
            _lstCardProgrammers.Items.Remove(programmer);
        }

        private void Save()
        {
            try
            {
                if (PlantsFunctions.CurrentPlantIndex >= 0 && PlantsFunctions.CurrentPlantIndex < PlantsFunctions.Plants.Count)
                {
                    Plant current = PlantsFunctions.Plants[PlantsFunctions.CurrentPlantIndex];
                    RestartWCS = current.DataChanged;
                    RefreshCardProgrammerGatewayClient = current.CardProgrammers.Exists(programmer => programmer.DataChanged);
                }
                PlantsFunctions.SavePlantsConfig();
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
