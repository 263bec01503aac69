// The console's message / confirmation dialog, opened with a CheckInOutDefaultFormType and an
// optional detail text, written from its callers. "Request*" types ask for confirmation
// (ConfirmationResult); CheckIn, CheckOut and CheckInOut list the given reservations table, whose
// "Check" column the operator ticks, and hand the table back in DataGridResult.
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class CheckInOut : XtraForm
    {
        private readonly CheckInOutDefaultFormType _formType;
        private readonly Label _lblMessage = new Label();
        private readonly Label _lblDetail = new Label();
        private readonly Button _btnOK = new Button();
        private readonly Button _btnCancel = new Button();
        private DataGridView _grid;

        /// <summary>True when the operator confirmed (OK / Yes).</summary>
        public bool ConfirmationResult { get; private set; }

        /// <summary>The reservations table shown by the CheckIn / CheckOut / CheckInOut types.</summary>
        public DataTable DataGridResult { get; private set; }

        /// <summary>The reservations behind the rows of DataGridResult.</summary>
        public List<SelraLio> ObjectgrdView { get; private set; }

        /// <summary>Detail text of a KNX gateway error, shown under the message.</summary>
        public string FalconGatewayErrorMessage { get; set; }

        /// <summary>When set, the dialog takes the current UI culture of the thread on load.</summary>
        public bool RefreshCultureInfo { get; set; }

        public CheckInOut(CheckInOutDefaultFormType FormType) : this(FormType, string.Empty)
        {
        }

        public CheckInOut(CheckInOutDefaultFormType FormType, string Detail)
        {
            _formType = FormType;
            BuildLayout(Detail);
        }

        public CheckInOut(CheckInOutDefaultFormType FormType, DataTable Reservations, List<SelraLio> ReservationList)
        {
            _formType = FormType;
            DataGridResult = Reservations;
            ObjectgrdView = ReservationList;
            BuildLayout(string.Empty);
        }

        private bool AsksConfirmation
        {
            get
            {
                string name = _formType.ToString();
                return name.StartsWith("Request") || _formType == CheckInOutDefaultFormType.CheckIn || _formType == CheckInOutDefaultFormType.CheckOut ||
                       _formType == CheckInOutDefaultFormType.CheckInOut || _formType == CheckInOutDefaultFormType.MissingHardwareKey ||
                       _formType == CheckInOutDefaultFormType.ErrorWrongHardwareKey || _formType == CheckInOutDefaultFormType.ErrorDBDisconnected;
            }
        }

        private void BuildLayout(string detail)
        {
            Text = _formType.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(460, DataGridResult != null ? 360 : 170);

            _lblMessage.SetBounds(12, 12, 436, 40);
            _lblMessage.Text = _formType.ToString();
            _lblDetail.SetBounds(12, 56, 436, 40);
            _lblDetail.Text = detail ?? string.Empty;
            Controls.Add(_lblMessage);
            Controls.Add(_lblDetail);

            if (DataGridResult != null)
            {
                _grid = new DataGridView
                {
                    DataSource = DataGridResult,
                    AllowUserToAddRows = false,
                    AllowUserToDeleteRows = false,
                    SelectionMode = DataGridViewSelectionMode.FullRowSelect
                };
                _grid.SetBounds(12, 100, 436, 210);
                _grid.DataBindingComplete += (s, e) =>
                {
                    foreach (DataGridViewColumn column in _grid.Columns)
                        column.ReadOnly = column.DataPropertyName != "Check";
                };
                Controls.Add(_grid);
            }

            int buttonsTop = ClientSize.Height - 40;
            _btnOK.Text = "OK";
            _btnOK.SetBounds(AsksConfirmation ? 268 : 368, buttonsTop, 80, 28);
            _btnOK.Click += (s, e) => { ConfirmationResult = true; DialogResult = DialogResult.OK; };
            Controls.Add(_btnOK);
            AcceptButton = _btnOK;
            if (AsksConfirmation)
            {
                _btnCancel.Text = "Cancel";
                _btnCancel.SetBounds(368, buttonsTop, 80, 28);
                _btnCancel.Click += (s, e) => { ConfirmationResult = false; DialogResult = DialogResult.Cancel; };
                Controls.Add(_btnCancel);
                CancelButton = _btnCancel;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            if (RefreshCultureInfo)
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            if (!string.IsNullOrEmpty(FalconGatewayErrorMessage))
                _lblDetail.Text = (_lblDetail.Text + Environment.NewLine + FalconGatewayErrorMessage).Trim();
            base.OnLoad(e);
        }
    }
}
