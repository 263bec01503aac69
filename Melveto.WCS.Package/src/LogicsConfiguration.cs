// The list of the plant's logics, opened from the main window (MainForm), written from its caller
// and around the logic editor it leads to (CommandsConfiguration, which edits the conditions of one
// BIGLogicDB): New asks a description and creates the logic, Edit opens its conditions, Delete
// removes it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIG.Database.Classes;
using DevExpress.XtraEditors;

namespace Melveto.WCS.Package
{
    public class LogicsConfiguration : XtraForm
    {
        private readonly ListBox _lstLogics = new ListBox();

        public LogicsConfiguration()
        {
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 420);
            _lstLogics.DisplayMember = "Description";
            _lstLogics.SetBounds(12, 12, 396, 356);
            _lstLogics.DoubleClick += (s, e) => EditLogic();
            Controls.Add(_lstLogics);

            AddButton("+", 12, (s, e) => NewLogic());
            AddButton("...", 60, (s, e) => EditLogic());
            AddButton("-", 108, (s, e) => DeleteLogic());
            Button close = new Button { Text = "OK", DialogResult = DialogResult.OK };
            close.SetBounds(332, 380, 76, 28);
            Controls.Add(close);
            CancelButton = close;
        }

        private void AddButton(string text, int left, EventHandler click)
        {
            Button button = new Button { Text = text };
            button.SetBounds(left, 380, 40, 28);
            button.Click += click;
            Controls.Add(button);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadLogics();
        }

        private void LoadLogics()
        {
            _lstLogics.Items.Clear();
            List<BIGLogicDB> logics;
            Exception ex;
            if (Globals.BigQuery.GetBIGLogicsByWhereClause("1=1", out logics, out ex))
                foreach (BIGLogicDB logic in logics)
                    _lstLogics.Items.Add(logic);
            else if (ex != null)
                Globals.BigLogger?.LogException(ex);
        }

        private void NewLogic()
        {
            InputBox input = new InputBox(Text, MultiLang.ml.ml_string(559, "Descrizione"));
            input.ShowDialog();
            if (!input.Confirmation || input.Value.Trim().Length == 0)
                return;
            BIGLogicDB logic = new BIGLogicDB(ref Globals.BigLogger, Globals.BigQuery.ConnectionString, Globals.TraceActive);
            logic.Description = input.Value.Trim();
            if (logic.SaveChanges(Globals.CurrentUserLogged.Username))
            {
                EditLogic(logic);
                LoadLogics();
            }
        }

        private void EditLogic()
        {
            BIGLogicDB logic = _lstLogics.SelectedItem as BIGLogicDB;
            if (logic != null)
            {
                EditLogic(logic);
                LoadLogics();
            }
        }

        private static void EditLogic(BIGLogicDB logic)
        {
            using (CommandsConfiguration editor = new CommandsConfiguration(logic))
                editor.ShowDialog();
        }

        private void DeleteLogic()
        {
            BIGLogicDB logic = _lstLogics.SelectedItem as BIGLogicDB;
            if (logic == null)
                return;
            CheckInOut confirm = new CheckInOut(CheckInOutDefaultFormType.RequestDeleteElement);
            confirm.ShowDialog();
            if (confirm.ConfirmationResult && logic.Delete(Globals.CurrentUserLogged.Username))
                LoadLogics();
        }
    }
}
