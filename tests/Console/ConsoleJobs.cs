using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BIG.Database;
using BIG.Database.Classes;
using BIG.Shared.Classes;
using BIG.Static.Enum;
using Melveto.WCS.Package;
using Xunit;

namespace BIG.Tests
{
    // What the console's job tests share. The console's screens are reached only behind its hardware-key
    // check (kept in force), so a test fills the Globals that the main window's load and the login fill
    // (the logger, the BIGQuery on the plant's connection string, the known-device IDs, the BIGServer3
    // stand-in connected and logged in, the logged user) and then opens the screen itself, on the display
    // of the test run (xvfb-run).
    static class ConsoleJobs
    {
        static Timer watchdog;

        // The repository's root folder, above the tests' build output.
        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (dir != null && !Directory.Exists(Path.Combine(dir, "Melveto.WCS.Package")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        public static void LogIn()
        {
            // Server events an earlier window still has queued are handled before the session is set up.
            Application.DoEvents();
            string cn = TestDatabase.ConnectionString;
            if (Globals.BigLogger == null)
                Globals.BigLogger = new Logger(Path.GetTempPath(), "ConsoleJobs", 0);
            Globals.BigQuery = new BIGQuery(ref Globals.BigLogger, cn, false);
            Globals.BigQuery.LoadKnownDevice(true, false);
            WCSDeviceManager.LoadKnowDevicesID();
            Globals.BIGSrv3.DBConnectionString = cn;
            Globals.BIGSrv3.ConnectToMasterGateway();
            Assert.True(Globals.BIGSrv3.Login("Administrator", "Administrator", "1040", Environment.MachineName));
            BIGUserDB user;
            Assert.True(Globals.BigQuery.GetBIGUserByUserName("Administrator", out user) && user != null);
            Globals.CurrentUserLogged = user;
            // The test plant has no door-lock interface (the main window's load reads them from SETTINGS,
            // which the access-control tests switch): a test that needs one switches it on itself.
            Globals.AssaAbloy_AccessControlInterfaceActive = Globals.Salto_AccessControlInterfaceActive = Globals.CISA_AccessControlInterfaceActive = false;

            // A modal window that no test step answers would wait for ever: closed after 30 s, so
            // that the test fails on what it expected instead of hanging the run.
            if (watchdog != null)
                watchdog.Dispose();
            DateTime since = DateTime.MaxValue;
            watchdog = new Timer { Interval = 1000 };
            watchdog.Tick += (s, e) =>
            {
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (modal == null) { since = DateTime.MaxValue; return; }
                if (since == DateTime.MaxValue) since = DateTime.Now;
                else if ((DateTime.Now - since).TotalSeconds > 30) { since = DateTime.MaxValue; modal.Close(); }
            };
            watchdog.Start();
        }

        // The room view's boxes load their images from the Icons beside the running program
        // (Application.StartupPath), which under dotnet test is the test host's folder: the console's
        // icons (its build output: Icons/ and the "Icons\\name" files) are put there, as an installation
        // puts them beside the console. Copied by cp: MONO_IOMAP would turn a managed path's backslash
        // into a folder.
        public static void Icons()
        {
            string console = Path.Combine(Root, "Melveto.WCS.Package", "bin", "Debug");
            using (Process cp = Process.Start(new ProcessStartInfo("sh", "-c \"cp -rn '" + console + "'/Icons* '" + Application.StartupPath + "'\"") { UseShellExecute = false }))
                cp.WaitForExit();
        }

        // A room of the plant, saved as the configuration saves it.
        public static BIGEnvironmentDB NewRoom(string prefix)
        {
            BIGEnvironmentDB room = new BIGEnvironmentDB(Globals.BigLogger, Globals.BigQuery);
            room.NRoom = prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
            room.EnvironmentDescription = "Room " + room.NRoom;
            room.TypeEnvironment = EnvironmentType.Room;
            string error;
            Assert.True(room.SaveChanges("Administrator", out error), error);
            return room;
        }

        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
        }

        // The operator's click on a control.
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        // Pumps the window messages (and step) until done, for 10 s at most.
        public static void Wait(Func<bool> done, Action step = null)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < 10000)
            {
                if (step != null) step();
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        // A device of a known model in the room, with one group address per property, given as
        // (property number, group address, the model's name of the property) triples; its ID.
        public static int NewDevice(BIGEnvironmentDB room, int known, out string instance, params object[] properties)
        {
            instance = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
            int device = Insert("INSERT INTO DEVICES (ID_MELVETO_DEVICE, DESCRIPTION, INSTANCEGUID) VALUES (@p0, @p1, @p2)", known, "Device " + room.NRoom, instance);
            for (int i = 0; i < properties.Length; i += 3)
            {
                int kind = Insert("INSERT INTO DEVICE_KINDS (NAME, HILEVELDATAFORMAT) VALUES (@p0, @p1)", properties[i + 2], "DPT5.001");
                Insert("INSERT INTO MELVETO_DEVICE_DEVICE_KIND (DESCRIPTION, ID_DEVICE_KIND, ID_MELVETO_DEVICE, PROPERTY_IDENTIFICATION, FROMDATABANK) VALUES (@p0, @p1, @p2, @p3, 1)", properties[i + 2], kind, known, properties[i]);
                int address = Insert("INSERT INTO ADDRESSES (ADDRESS, INSTANCEGUID, NAME, ID_DEVICE_KIND, ACTIVE, DELETED) VALUES (@p0, @p1, @p2, @p3, 1, 0)", properties[i + 1], instance, properties[i + 2], kind);
                Insert("INSERT INTO ADDRESSES_DEVICES (ID_ADDRESS, ID_DEVICE, PROPERTY_IDENTIFICATION, SEND_FLAG) VALUES (@p0, @p1, @p2, 1)", address, device, properties[i]);
            }
            Insert("INSERT INTO ENVIRONMENT_DEVICES (ID_DEVICE, ID_ENVIRONMENT) VALUES (@p0, @p1)", device, room.ID);
            return device;
        }

        // The value the server holds for the address once what was sent has reached it.
        public static string ServerValue(string instance, string address)
        {
            string value = null;
            Wait(() => Globals.BIGSrv3.GetAddressValue(instance, address, out value));
            return value;
        }

        // What the server acknowledged (address=value) of the operations asked while action ran,
        // once one starting with expected is among them.
        public static List<string> Acknowledged(string expected, Action action)
        {
            List<string> acknowledged = new List<string>();
            BIGServer3.IBIGServer3Events_EventOperationResultEventHandler result =
                (message, res, operation, guid, address, value, code, text) => { lock (acknowledged) acknowledged.Add(address + "=" + value); };
            Globals.BIGSrv3.EventOperationResult += result;
            try
            {
                action();
                Wait(() => { lock (acknowledged) return acknowledged.Any(a => a.StartsWith(expected)); });
            }
            finally
            {
                Globals.BIGSrv3.EventOperationResult -= result;
            }
            lock (acknowledged)
                return new List<string>(acknowledged);
        }

        // The operator types a value in a field and leaves it.
        public static void Enter(Form form, string field, string text, string next)
        {
            Control box = Find<Control>(form, field);
            form.ActiveControl = box;
            box.Text = text;
            form.ActiveControl = Find<Control>(form, next);
            Application.DoEvents();
        }

        public static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        // Calls a private handler of the form, as its control's event would.
        public static void Raise(object form, string handler, object sender = null, EventArgs args = null)
        {
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(form, new object[] { sender, args ?? EventArgs.Empty });
        }

        // Mono's flag of a form whose load has run to its end.
        static readonly PropertyInfo Loaded = typeof(Form).GetProperty("IsLoaded", BindingFlags.Instance | BindingFlags.NonPublic);

        // Runs action while a modal window of the form's code is open, and hands the first open form that
        // matches to handle (a WinForms timer, so it runs inside the modal loop). A form is handed over once
        // its load is over: a load that calls Application.DoEvents (the address picker's tree) lets the timer
        // tick in the middle of it, on a window not filled yet.
        public static void WhileModal(Func<Form, bool> match, Action<Form> handle, Action action)
        {
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // A dialog answered earlier is hidden but can stay among the open forms.
                    Form open = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && (bool)Loaded.GetValue(f) && match(f));
                    if (open != null) { timer.Stop(); handle(open); }
                };
                timer.Start();
                action();
            }
        }

        // The text of the console's own message box (MessageBoxForm) that action opens; the box is closed.
        public static string MessageOf(Action action)
        {
            string message = null;
            WhileModal(f => f.GetType().Name == "MessageBoxForm", box =>
            {
                FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                message = text != null ? (string)text.GetValue(box) : box.Text;
                box.Close();
            }, action);
            return message;
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (SqlConnection connection = new SqlConnection(TestDatabase.ConnectionString))
            using (SqlCommand command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        // Inserts a row and gives its identity.
        public static int Insert(string sql, params object[] values)
        {
            return Convert.ToInt32(Scalar(sql + "; SELECT CAST(SCOPE_IDENTITY() AS INT)", values));
        }
    }
}
