// The dialog that chooses which optional columns of a grid are shown, written from its caller
// (MainForm, planner grid): it gets a table caption -> visible (bool), lets the operator tick the
// columns and hands the ticks back in ListColumns.
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class ColumnsSelection : XtraForm
    {
        private readonly CheckedListBox _lstColumns = new CheckedListBox();

        /// <summary>Caption -> visible (bool), one entry for each caption given.</summary>
        public Hashtable ListColumns { get; private set; }

        public ColumnsSelection(Hashtable Columns, MRG.CONTROLS.GridControlElement Element)
        {
            ListColumns = Columns ?? new Hashtable();
            Text = Element.ToString();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(300, 260);
            _lstColumns.CheckOnClick = true;
            _lstColumns.SetBounds(12, 12, 276, 200);
            foreach (DictionaryEntry column in ListColumns)
                _lstColumns.Items.Add(column.Key, (bool)column.Value);
            _lstColumns.ItemCheck += (s, e) => ListColumns[_lstColumns.Items[e.Index]] = e.NewValue == CheckState.Checked;
            Controls.Add(_lstColumns);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            ok.SetBounds(212, 222, 76, 28);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}

namespace MRG.CONTROLS
{
    /// <summary>The grids whose columns ColumnsSelection can choose (named by its caller).</summary>
    public enum GridControlElement
    {
        Planner
    }
}
