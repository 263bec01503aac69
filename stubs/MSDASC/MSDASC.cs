// stand-in for the MSDASC interop assembly (OLE DB Data Link dialog): only the members 037 calls.
// The dialog is a plain Windows Forms window holding the connection string in one text box
// ("txtConnectionString"): OK gives the edited string back on the ADODB connection, Cancel leaves it.
using System.Windows.Forms;

namespace MSDASC
{
    public interface IDataSourceLocator
    {
        object PromptNew();
        bool PromptEdit(ref object ppADOConnection);
    }

    public interface DataLinks : IDataSourceLocator
    {
    }

    public class DataLinksClass : DataLinks
    {
        public virtual object PromptNew()
        {
            string text = Prompt(string.Empty);
            return text == null ? null : new ADODB.ConnectionClass { ConnectionString = text };
        }

        public virtual bool PromptEdit(ref object ppADOConnection)
        {
            ADODB.Connection connection = ppADOConnection as ADODB.Connection;
            string text = Prompt(connection?.ConnectionString ?? string.Empty);
            if (text == null || connection == null)
                return false;
            connection.ConnectionString = text;
            return true;
        }

        // The connection string as the user leaves it on OK, or null.
        private static string Prompt(string ConnectionString)
        {
            using (Form dialog = new Form { Text = "Data Link Properties", Width = 560, Height = 140, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen })
            {
                TextBox text = new TextBox { Name = "txtConnectionString", Text = ConnectionString, Left = 10, Top = 15, Width = 520 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 370, Top = 55 };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 455, Top = 55 };
                dialog.Controls.AddRange(new Control[] { text, ok, cancel });
                dialog.AcceptButton = ok;
                dialog.CancelButton = cancel;
                return dialog.ShowDialog() == DialogResult.OK ? text.Text : null;
            }
        }
    }
}
