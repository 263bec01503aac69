using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using BIG.Database.Classes;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // The console's own start-up and session screens (037): the plants, the login, the users and their
    // rights, the language, the environment choice, the WCS server address and its cryptography. Each
    // is opened as the main window opens it, behind the hardware-key check (ConsoleJobs.LogIn).
    public class StartJobsTests
    {
        static readonly Assembly Package = typeof(PlantsConfiguration).Assembly;
        static readonly Type PlantType = Package.GetType("Melveto.WCS.Package.Plant");
        static readonly Type PlantsFunctionsType = Package.GetType("Melveto.WCS.Package.PlantsFunctions");

        static IList Plants { get { return (IList)PlantsFunctionsType.GetField("Plants").GetValue(null); } }

        static int CurrentPlantIndex
        {
            get { return (int)PlantsFunctionsType.GetField("CurrentPlantIndex").GetValue(null); }
            set { PlantsFunctionsType.GetField("CurrentPlantIndex").SetValue(null, value); }
        }

        static object Get(object o, string property) { return o.GetType().GetProperty(property).GetValue(o); }

        static void Set(object o, string property, object value) { o.GetType().GetProperty(property).SetValue(o, value); }

        static void Show(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        // The plants live in PlantsFunctions and in WCSPlants.config in the current folder (where the
        // console runs): body runs on one plant of its own, in a folder of its own, and the plant list
        // and the folder are given back after.
        static void OnPlantOfItsOwn(Action<string> body)
        {
            object[] saved = Plants.Cast<object>().ToArray();
            int index = CurrentPlantIndex;
            string cwd = Environment.CurrentDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "StartJobs-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Environment.CurrentDirectory = dir;
                Plants.Clear();
                object plant = Activator.CreateInstance(PlantType);
                Set(plant, "Name", "Default");
                Set(plant, "IsDefault", true);
                Set(plant, "ConnectionString", TestDatabase.ConnectionString);
                Set(plant, "Host", "127.0.0.1");
                Plants.Add(plant);
                CurrentPlantIndex = 0;
                body(dir);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Plants.Clear();
                foreach (object plant in saved)
                    Plants.Add(plant);
                CurrentPlantIndex = index;
            }
        }

        static BIGUserDB UserOfItsOwn(string prefix, string password, int level)
        {
            string name = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            ConsoleJobs.Insert("INSERT INTO USERS (USERNAME, PASSWORD, ID_LEVEL_PROTECTION, DELETED, NAME, SURNAME, EMAIL, TEL_N_1, TEL_N_2) VALUES (@p0, @p1, @p2, 0, 'Mario', 'Bianchi', 'mario@example.com', '0101', '0102')",
                name, BIG.Static.BIG.GetMd5Hash(password), level);
            BIGUserDB user;
            Assert.True(Globals.BigQuery.GetBIGUserByUserName(name, out user) && user != null);
            return user;
        }

        static BIGEnvironmentDB RoomOfItsOwn()
        {
            BIGEnvironmentDB room = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            room.NRoom = "S" + Guid.NewGuid().ToString("N").Substring(0, 6);
            room.EnvironmentDescription = "Room " + room.NRoom;
            room.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Room;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            return room;
        }

        [UIFact]
        public void APlantAddedInPlantsConfigurationIsInWCSPlantsConfigWhenReadAgain()
        {
            ConsoleJobs.LogIn();
            OnPlantOfItsOwn(dir =>
            {
                string name = "Plant " + Guid.NewGuid().ToString("N").Substring(0, 8);
                using (PlantsConfiguration form = new PlantsConfiguration())
                {
                    Show(form);
                    Button[] buttons = form.Controls.OfType<Button>().ToArray();
                    ListBox plants = ConsoleJobs.Field<ListBox>(form, "_lstPlants");
                    PropertyGrid details = ConsoleJobs.Field<PropertyGrid>(form, "_prgPlant");
                    Assert.Equal("Default", Get(details.SelectedObject, "Name"));

                    // The plant in use cannot be removed.
                    buttons.First(b => b.Text == "-").PerformClick();
                    Assert.Equal(1, plants.Items.Count);

                    // A new plant, edited in the property grid, with its default card programmer.
                    buttons.First(b => b.Text == "+").PerformClick();
                    object plant = details.SelectedObject;
                    Assert.Equal("New plant", Get(plant, "Name"));
                    System.ComponentModel.TypeDescriptor.GetProperties(plant)["Name"].SetValue(plant, name);
                    System.ComponentModel.TypeDescriptor.GetProperties(plant)["Port"].SetValue(plant, 4322);
                    Assert.Equal(1, ConsoleJobs.Field<ListBox>(form, "_lstCardProgrammers").Items.Count);

                    buttons.Single(b => b.Text == "OK").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }

                // Read back as Program.Main reads the file.
                object[] read = XElement.Parse(File.ReadAllText(Path.Combine(dir, "WCSPlants.config"))).Elements("Server")
                    .Select(el => Activator.CreateInstance(PlantType, el)).ToArray();
                Assert.Equal(new[] { "Default", name }, read.Select(p => (string)Get(p, "Name")));
                Assert.Equal(4322, Get(read[1], "Port"));
                Assert.False((bool)Get(read[1], "IsDefault"));
                Assert.Equal(TestDatabase.ConnectionString, Get(read[0], "ConnectionString"));
                Assert.Equal(1, ((IList)PlantType.GetField("CardProgrammers").GetValue(read[1])).Count);
            });
        }

        [UIFact]
        public void TheLoginFormLogsInAUserOfTheDatabaseAndRefusesAWrongPassword()
        {
            ConsoleJobs.LogIn();
            BIGUserDB user = UserOfItsOwn("login", "secret", 11);
            using (Login form = new Login())
            {
                Show(form);
                TextBox username = ConsoleJobs.Field<TextBox>(form, "_txtUsername");
                TextBox password = ConsoleJobs.Field<TextBox>(form, "_txtPassword");
                Button ok = form.Controls.OfType<Button>().Single(b => b.Text == "OK");

                username.Text = user.Username;
                password.Text = "wrong";
                ok.PerformClick();
                Assert.True(form.Confirmation);
                Assert.False(form.DataCorrect);
                // The form's own error text (ConstantsTranslatable.MessageHeaderError).
                Assert.Equal(Package.GetType("Melveto.WCS.ConstantsTranslatable").GetProperty("MessageHeaderError").GetValue(null), ConsoleJobs.Field<Label>(form, "_lblResult").Text);
                Assert.Equal("", password.Text);

                password.Text = "secret";
                ok.PerformClick();
                Assert.True(form.Confirmation && form.DataCorrect);
                Assert.Equal(user.ID, form.UserLogin.ID);
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
        }

        [UIFact]
        public void AUserAddedAndChangedInUsersManagerIsInTheDatabase()
        {
            ConsoleJobs.LogIn();
            string name = "user" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Without a licence key the list holds the users of the levels common to all versions
            // (the administrators' level): one of its own, to be changed.
            BIGUserDB listed = UserOfItsOwn("admin", "1234", 1);
            BIGEnvironmentDB room = RoomOfItsOwn();
            using (UsersManager form = new UsersManager())
            {
                Show(form);
                SimpleButton newUser = ConsoleJobs.Find<SimpleButton>(form, "btnNewUser");
                Func<string> add = () => ConsoleJobs.MessageOf(() => ConsoleJobs.WhileModal(f => f is InputBox, box =>
                {
                    ((InputBox)box).TextBoxValue = name;
                    box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => newUser.PerformClick()));

                // The message shows the new user's own initial password.
                string shown = add();
                const string created = "Il nuovo utente è stato creato con password inziale: ";
                Assert.StartsWith(created, shown);
                string initial = shown.Substring(created.Length);
                Assert.NotEqual("1234", initial);
                int added = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM USERS WHERE USERNAME=@p0 AND DELETED=0", name));
                // Without a licence key the new user gets the home-automation "User" level (7, version 2).
                Assert.Equal(11, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_LEVEL_PROTECTION FROM USERS WHERE ID=@p0", added)));
                Assert.Equal(BIG.Static.BIG.GetMd5Hash(initial), ConsoleJobs.Scalar("SELECT PASSWORD FROM USERS WHERE ID=@p0", added));
                Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM USERS_USERGROUPS WHERE ID_USER=@p0 AND ID_USERGROUP=1", added)));
                Assert.Equal("it-IT", ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE ID_USER=@p0 AND NAME='DefaultLanguage'", added));
                // The same name again is refused.
                Assert.Equal("Esiste già un altro utente con lo stesso Username", add());
                Assert.Equal(1, Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM USERS WHERE USERNAME=@p0", name)));

                // A user's surname and level changed in the grid.
                int id = listed.ID;
                GridView users = ConsoleJobs.Field<GridView>(form, "grdUsersView");
                int row = users.LocateByValue("Username", listed.Username);
                Assert.True(row >= 0);
                users.FocusedRowHandle = row;
                users.SetRowCellValue(row, "Surname", "Rossi");
                users.SetRowCellValue(row, "IDLevelProtection", 6);
                Assert.Equal(6, Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID_LEVEL_PROTECTION FROM USERS WHERE ID=@p0", id)));
                Assert.Equal("Rossi", ConsoleJobs.Scalar("SELECT SURNAME FROM USERS WHERE ID=@p0", id));

                // Out of the administrators' level, the rooms it sees can be chosen: a room left unticked.
                SimpleButton visibility = ConsoleJobs.Find<SimpleButton>(form, "btnEnvironmentVisibility");
                Assert.True(visibility.Enabled);
                ConsoleJobs.WhileModal(f => f is EnvironmentVisibility, box =>
                {
                    CheckedListBox rooms = ConsoleJobs.Field<CheckedListBox>(box, "_lstEnvironments");
                    rooms.SetItemChecked(rooms.Items.IndexOf(room.NRoom + " - " + room.EnvironmentDescription), false);
                    box.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }, () => visibility.PerformClick());
                Assert.Equal(room.ID.ToString(), ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE ID_USER=@p0 AND NAME=@p1", id, Globals.Settings_InvisibleEnvironments));

                // Its password changed in the details: a confirmation that differs is refused.
                TextEdit password = ConsoleJobs.Find<TextEdit>(form, "txtNewPassword");
                TextEdit confirm = ConsoleJobs.Find<TextEdit>(form, "txtConfermNewPassword");
                SimpleButton change = ConsoleJobs.Find<SimpleButton>(form, "btnChangePassword");
                password.Text = "abcd";
                confirm.Text = "abce";
                Assert.Equal("La Nuova Password è diversa da quella di conferma", ConsoleJobs.MessageOf(() => change.PerformClick()));
                confirm.Text = "abcd";
                Assert.Equal("Password modificata", ConsoleJobs.MessageOf(() => change.PerformClick()));
                Assert.Equal(BIG.Static.BIG.GetMd5Hash("abcd"), ConsoleJobs.Scalar("SELECT PASSWORD FROM USERS WHERE ID=@p0", id));
                form.Close();
            }
            // Read again from the database.
            BIGUserDB user;
            Assert.True(Globals.BigQuery.GetBIGUserByUserName(listed.Username, out user));
            Assert.Equal(6, user.IDLevelProtection);
            Assert.Equal("Rossi", user.Surname);
        }

        [UIFact]
        public void ARightGrantedToALevelInUsersManagerIsAllowedToItsUsers()
        {
            ConsoleJobs.LogIn();
            int function = Convert.ToInt32(ConsoleJobs.Scalar("SELECT ID FROM FUNCTIONS WHERE NAME=@p0", Globals.UsersManager));
            BIGUserDB user = UserOfItsOwn("rights", "1234", 10);
            Func<int> links = () => Convert.ToInt32(ConsoleJobs.Scalar("SELECT COUNT(*) FROM LEVELS_FUNCTIONS WHERE ID_LEVEL=10 AND ID_FUNCTION=@p0", function));
            Assert.Equal(0, links());
            try
            {
                using (UsersManager form = new UsersManager())
                {
                    Show(form);
                    GridView rights = ConsoleJobs.Field<GridView>(form, "grdUsersLevelView");
                    rights.FocusedRowHandle = rights.LocateByValue("ID", function);
                    // The administrators' column cannot be changed.
                    rights.FocusedColumn = rights.Columns["Level1"];
                    DevExpress.XtraEditors.Controls.ChangingEventArgs change = new DevExpress.XtraEditors.Controls.ChangingEventArgs(true, false);
                    ConsoleJobs.Raise(form, "ckAllowFunction_EditValueChanging", null, change);
                    Assert.True(change.Cancel);

                    // "User Plus" (level 6 of the home-automation levels, ID 10) gets the users screen.
                    rights.FocusedColumn = rights.Columns["Level6"];
                    Assert.Equal(10, Convert.ToInt32(rights.FocusedColumn.Tag));
                    ConsoleJobs.Raise(form, "ckAllowFunction_EditValueChanging", null, new DevExpress.XtraEditors.Controls.ChangingEventArgs(false, true));
                    Assert.Equal(1, links());
                    form.Close();
                }
                Assert.True(user.LoadPermissionFromDB() && user.IsFunctionAllowed(Globals.UsersManager));

                using (UsersManager form = new UsersManager())
                {
                    Show(form);
                    GridView rights = ConsoleJobs.Field<GridView>(form, "grdUsersLevelView");
                    int row = rights.LocateByValue("ID", function);
                    Assert.Equal(true, rights.GetRowCellValue(row, "Level6"));
                    Assert.Equal(false, rights.GetRowCellValue(row, "Level7"));
                    // Taken away again.
                    rights.FocusedRowHandle = row;
                    rights.FocusedColumn = rights.Columns["Level6"];
                    ConsoleJobs.Raise(form, "ckAllowFunction_EditValueChanging", null, new DevExpress.XtraEditors.Controls.ChangingEventArgs(true, false));
                    Assert.Equal(0, links());
                    form.Close();
                }
            }
            finally
            {
                ConsoleJobs.Scalar("DELETE FROM LEVELS_FUNCTIONS WHERE ID_LEVEL=10 AND ID_FUNCTION=@p0", function);
            }
        }

        [UIFact]
        public void ALanguageChosenInLanguageSelectionIsSavedAsTheUsersSetting()
        {
            ConsoleJobs.LogIn();
            BIGUserDB user = UserOfItsOwn("language", "1234", 11);
            ConsoleJobs.Insert("INSERT INTO SETTINGS (ID_USER, NAME, VALUE) VALUES (@p0, 'DefaultLanguage', 'it-IT')", user.ID);
            Assert.True(Globals.BigQuery.GetBIGUserByUserName(user.Username, out user));
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            BIGUserDB logged = Globals.CurrentUserLogged;
            Globals.CurrentUserLogged = user;
            try
            {
                using (LanguageSelection form = new LanguageSelection())
                {
                    Show(form);
                    Assert.True(ConsoleJobs.Find<RadioButton>(form, "radioIt").Checked);
                    ConsoleJobs.Find<RadioButton>(form, "radioEn").Checked = true;
                    ConsoleJobs.Find<SimpleButton>(form, "simpleButton2").PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                Assert.Equal("en-US", ConsoleJobs.Scalar("SELECT VALUE FROM SETTINGS WHERE ID_USER=@p0 AND NAME='DefaultLanguage'", user.ID));

                // The user read again from the database has it, and the screen shows it.
                Assert.True(Globals.BigQuery.GetBIGUserByUserName(user.Username, out user));
                Assert.Equal("en-US", user.DefaultLanguage);
                Globals.CurrentUserLogged = user;
                using (LanguageSelection form = new LanguageSelection())
                {
                    Show(form);
                    Assert.True(ConsoleJobs.Find<RadioButton>(form, "radioEn").Checked);
                    // The same language again changes nothing.
                    ConsoleJobs.Find<SimpleButton>(form, "simpleButton2").PerformClick();
                    Assert.Equal(DialogResult.Cancel, form.DialogResult);
                }
            }
            finally
            {
                Globals.CurrentUserLogged = logged;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [UIFact]
        public void ARoomChosenInEnvironmentSelectionIsGivenBack()
        {
            ConsoleJobs.LogIn();
            BIGEnvironmentDB room = RoomOfItsOwn();

            // Opened as the device configuration opens it to give devices a room.
            using (EnvironmentSelection form = new EnvironmentSelection())
            {
                bool okOnArea = true;
                DevExpress.XtraTreeList.Nodes.TreeListNode node = null;
                ConsoleJobs.WhileModal(f => f == form, f =>
                {
                    try
                    {
                        DevExpress.XtraTreeList.TreeList tree = ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(form, "trlRoomArea");
                        foreach (DevExpress.XtraTreeList.Nodes.TreeListNode area in tree.Nodes)
                            foreach (DevExpress.XtraTreeList.Nodes.TreeListNode child in area.Nodes)
                                if (child.Tag is BIGEnvironmentDB && ((BIGEnvironmentDB)child.Tag).ID == room.ID)
                                    node = child;
                        node.ParentNode.Expanded = true;
                        Application.DoEvents();
                        // Clicks on the texts in the tree: the group of the rooms, then the room.
                        TreeView view = ConsoleJobs.Field<TreeView>(tree, "View");
                        Action<DevExpress.XtraTreeList.Nodes.TreeListNode> click = n =>
                        {
                            System.Drawing.Rectangle bounds = ((TreeNode)n.GetType().GetField("View", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(n)).Bounds;
                            ConsoleJobs.Raise(form, "trlRoomArea_MouseClick", tree,
                                new MouseEventArgs(MouseButtons.Left, 1, view.Left + bounds.X + bounds.Width / 2, view.Top + bounds.Y + bounds.Height / 2, 0));
                        };
                        SimpleButton ok = ConsoleJobs.Find<SimpleButton>(form, "btnOk");
                        click(node.ParentNode);
                        okOnArea = ok.Enabled;
                        click(node);
                        ok.PerformClick();
                    }
                    finally
                    {
                        if (form.Visible) form.Close();
                    }
                }, () => form.ShowDialog());
                Assert.NotNull(node);
                Assert.False(okOnArea);
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(room.ID, form.IDSelectedEnvironment);
                Assert.Equal(room.NRoom, form.NRoomSelectedEnvironment);
                Assert.Equal("1", node.GetValue("ACTIVE"));
            }
        }

        // Environments of no area that cannot be chosen (here a common area) get no place in the
        // list: a suite after one still shows the suite's image.
        [UIFact]
        public void ASuiteListedAfterACommonAreaInEnvironmentSelectionShowsTheSuiteImage()
        {
            ConsoleJobs.LogIn();
            string number = "S" + Guid.NewGuid().ToString("N").Substring(0, 6);
            BIGEnvironmentDB common = RoomOfItsOwn();
            common.NRoom = number + "a";
            common.TypeEnvironment = BIG.Static.Enum.EnvironmentType.CommonArea;
            BIGEnvironmentDB suite = RoomOfItsOwn();
            suite.NRoom = number + "b";
            suite.TypeEnvironment = BIG.Static.Enum.EnvironmentType.Suite;
            string error;
            Assert.True(common.SaveChanges("Administrator", out error), error);
            Assert.True(suite.SaveChanges("Administrator", out error), error);

            using (EnvironmentSelection form = new EnvironmentSelection())
            {
                Show(form);
                DevExpress.XtraTreeList.TreeList tree = ConsoleJobs.Find<DevExpress.XtraTreeList.TreeList>(form, "trlRoomArea");
                DevExpress.XtraTreeList.Nodes.TreeListNode node = tree.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>()
                    .SelectMany(area => area.Nodes.Cast<DevExpress.XtraTreeList.Nodes.TreeListNode>())
                    .Single(child => child.Tag is BIGEnvironmentDB && ((BIGEnvironmentDB)child.Tag).ID == suite.ID);
                Assert.Equal(6, node.StateImageIndex);
                form.Close();
            }
        }

        [UIFact]
        public void TheWCSServerAddressSavedInDBConnectionSettingsIsReadBack()
        {
            ConsoleJobs.LogIn();
            OnPlantOfItsOwn(dir =>
            {
                using (DBConnectionSettings form = new DBConnectionSettings(2))
                {
                    Show(form);
                    TextEdit ip = ConsoleJobs.Find<TextEdit>(form, "txtIP");
                    TextEdit port = ConsoleJobs.Find<TextEdit>(form, "txtPort");
                    SimpleButton confirm = ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation");
                    Assert.Equal("127.0.0.1", ip.Text);
                    Assert.Equal("4321", port.Text);

                    ip.Text = "127.0.0.300";
                    Assert.Equal("IP del Server WCS non corretta!!!", ConsoleJobs.MessageOf(() => confirm.PerformClick()));
                    Assert.Equal("", ip.Text);
                    ip.Text = "127.0.0.2";
                    port.Text = "x";
                    Assert.Equal("Porta del Server WCS non corretta!!!", ConsoleJobs.MessageOf(() => confirm.PerformClick()));
                    port.Text = "4400";
                    confirm.PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                using (DBConnectionSettings form = new DBConnectionSettings(2))
                {
                    Show(form);
                    Assert.Equal("127.0.0.2", ConsoleJobs.Find<TextEdit>(form, "txtIP").Text);
                    Assert.Equal("4400", ConsoleJobs.Find<TextEdit>(form, "txtPort").Text);
                    form.Close();
                }
            });
        }

        // The database mode: the Data Link dialog edits the plant's connection string, saved in
        // WCSPlants.config (a plant that is not the default one: the service's registry is left alone);
        // Cancel keeps the one there.
        [UIFact]
        public void TheConnectionStringEditedInDBConnectionSettingsIsSavedForThePlant()
        {
            ConsoleJobs.LogIn();
            OnPlantOfItsOwn(dir =>
            {
                Set(Plants[0], "IsDefault", false);
                string edited = TestDatabase.ConnectionString + "Application Name=WCS;";
                foreach (bool ok in new[] { true, false })
                    using (DBConnectionSettings form = new DBConnectionSettings(1))
                    {
                        DialogResult result = DialogResult.None;
                        ConsoleJobs.WhileModal(f => f.Text == "Data Link Properties", link =>
                        {
                            link.Controls.Find("txtConnectionString", true)[0].Text = ok ? edited : "Data Source=nowhere";
                            link.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel;
                        }, () => result = form.ShowDialog());
                        Assert.Equal(ok ? DialogResult.OK : DialogResult.Cancel, result);
                    }
                Assert.Equal(edited, Get(Plants[0], "ConnectionString"));
                Assert.Contains("<ConnectionString>" + edited + "</ConnectionString>", File.ReadAllText(Path.Combine(dir, "WCSPlants.config")));
            });
        }

        // A connection string with Windows authentication is saved as the Data Link dialog gives it,
        // with no password added.
        [UIFact]
        public void AConnectionStringWithWindowsAuthenticationEditedInDBConnectionSettingsIsSavedForThePlant()
        {
            ConsoleJobs.LogIn();
            OnPlantOfItsOwn(dir =>
            {
                Set(Plants[0], "IsDefault", false);
                string edited = "Data Source=127.0.0.1,14330;Initial Catalog=BIG;Integrated Security=SSPI;";
                using (DBConnectionSettings form = new DBConnectionSettings(1))
                {
                    DialogResult result = DialogResult.None;
                    ConsoleJobs.WhileModal(f => f.Text == "Data Link Properties", link =>
                    {
                        link.Controls.Find("txtConnectionString", true)[0].Text = edited;
                        link.DialogResult = DialogResult.OK;
                    }, () => result = form.ShowDialog());
                    Assert.Equal(DialogResult.OK, result);
                }
                Assert.Equal(edited, Get(Plants[0], "ConnectionString"));
                Assert.Contains("<ConnectionString>" + edited + "</ConnectionString>", File.ReadAllText(Path.Combine(dir, "WCSPlants.config")));
            });
        }

        [UIFact]
        public void TheCryptographySavedInCryptographySettingsIsReadBackFromWCSPlantsConfig()
        {
            ConsoleJobs.LogIn();
            OnPlantOfItsOwn(dir =>
            {
                using (CryptographySettings form = new CryptographySettings())
                {
                    Show(form);
                    CheckEdit use = ConsoleJobs.Find<CheckEdit>(form, "ckUseCryptography");
                    TextEdit key = ConsoleJobs.Find<TextEdit>(form, "txtCryptoKeyServerWCS");
                    SimpleButton confirm = ConsoleJobs.Find<SimpleButton>(form, "btnConfirmation");
                    Assert.False(use.Checked);

                    // Cryptography on with no key is refused.
                    use.Checked = true;
                    Assert.Equal("Chiave di crittografia non specificata!", ConsoleJobs.MessageOf(() => confirm.PerformClick()));
                    key.Text = "k3y-of-the-test";
                    confirm.PerformClick();
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                // Saved as the main window saves it after OK, and read again as Program.Main reads it.
                PlantsFunctionsType.GetMethod("SavePlantsConfig").Invoke(null, null);
                object plant = Activator.CreateInstance(PlantType, XElement.Parse(File.ReadAllText(Path.Combine(dir, "WCSPlants.config"))).Element("Server"));
                Assert.True((bool)Get(plant, "UseCrypto"));
                Assert.NotEqual("k3y-of-the-test", Get(plant, "CryptoKey"));
                Plants[0] = plant;
                using (CryptographySettings form = new CryptographySettings())
                {
                    Show(form);
                    Assert.True(ConsoleJobs.Find<CheckEdit>(form, "ckUseCryptography").Checked);
                    Assert.Equal("k3y-of-the-test", ConsoleJobs.Find<TextEdit>(form, "txtCryptoKeyServerWCS").Text);
                    form.Close();
                }
            });
        }
    }
}
