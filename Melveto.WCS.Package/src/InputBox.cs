// The console's one-value input dialog, written from its callers: a title, a prompt and either
// a text box (TextBoxValue sets its initial text) or, when a list of items is given, a drop-down
// (CboValue selects the initial item); the password form hides the typed text. Value is what was
// entered; Confirmation is true on OK.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class InputBox : XtraForm
    {
        private readonly Label _lblPrompt = new Label();
        private readonly TextBox _txtValue = new TextBox();
        private readonly ComboBox _cboValue = new ComboBox();
        private readonly bool _useCombo;

        public bool Confirmation { get; private set; }

        public string Value { get; private set; } = string.Empty;

        public string TextBoxValue
        {
            get { return _txtValue.Text; }
            set { _txtValue.Text = value; }
        }

        public string CboValue
        {
            get { return Convert.ToString(_cboValue.SelectedItem); }
            set { _cboValue.SelectedItem = value; }
        }

        public InputBox(string Title, string Prompt) : this(Title, Prompt, null)
        {
        }

        /// <summary>With Password set the text box hides what is typed (the password dialogs).</summary>
        public InputBox(string Title, string Prompt, bool Password) : this(Title, Prompt, null)
        {
            _txtValue.UseSystemPasswordChar = Password;
        }

        public InputBox(string Title, string Prompt, string[] Items)
        {
            _useCombo = Items != null;
            Text = Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 130);

            _lblPrompt.Text = Prompt;
            _lblPrompt.SetBounds(12, 10, 376, 36);
            Controls.Add(_lblPrompt);

            if (_useCombo)
            {
                _cboValue.DropDownStyle = ComboBoxStyle.DropDownList;
                _cboValue.Items.AddRange(Items);
                _cboValue.SetBounds(12, 50, 376, 24);
                Controls.Add(_cboValue);
            }
            else
            {
                _txtValue.SetBounds(12, 50, 376, 24);
                Controls.Add(_txtValue);
            }

            Button ok = new Button { Text = "OK" };
            ok.SetBounds(228, 90, 76, 28);
            ok.Click += (s, e) =>
            {
                Value = _useCombo ? Convert.ToString(_cboValue.SelectedItem) ?? string.Empty : _txtValue.Text;
                Confirmation = true;
                DialogResult = DialogResult.OK;
            };
            Button cancel = new Button { Text = "Cancel" };
            cancel.SetBounds(312, 90, 76, 28);
            cancel.Click += (s, e) => { Confirmation = false; DialogResult = DialogResult.Cancel; };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
