// Stands in for the BIGServer3 COM server's scenario objects (ScenarioClass,
// ScenarioCommandClass): a scenario of the SCENARIOS table with its list of timed write commands,
// which Execute sends through the server. Save keeps the commands in the row's TXT, one tab-separated
// line each (instance, address, address name, operation kind, timing, value), read back on load.
namespace BIGServer3
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ScenarioClass : IScenario, Scenario
    {
        private readonly BIGServerClass _server;
        private List<ScenarioCommandClass> _commands = new List<ScenarioCommandClass>();
        private readonly Dictionary<string, CancellationTokenSource> _runs = new Dictionary<string, CancellationTokenSource>(StringComparer.OrdinalIgnoreCase);

        internal ScenarioClass(BIGServerClass Server, int DBID, string Name)
        {
            _server = Server;
            this.DBID = DBID;
            this.Name = Name ?? "";
        }

        internal void TakeCommands(ScenarioClass Other)
        {
            _commands = Other._commands;
            foreach (ScenarioCommandClass c in _commands)
                c.Owner = this;
        }

        internal List<ScenarioCommandClass> CommandList { get { return _commands; } }

        /// <summary>The commands as they are kept in TXT.</summary>
        internal string CommandsText()
        {
            return string.Join("\n", _commands.Select(c => string.Join("\t", c.InstanceGUID, c.Address, c.AddressName, (int)c.OperationKind, c.Timing, Convert.ToString(c.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }

        /// <summary>Reads the commands back from TXT.</summary>
        internal void ReadCommands(string Text)
        {
            foreach (string line in (Text ?? "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] f = line.Split('\t');
                if (f.Length < 6)
                    continue;
                ScenarioCommandClass c = (ScenarioCommandClass)NewCommand();
                c.InstanceGUID = f[0];
                c.Address = f[1];
                c.AddressName = f[2];
                c.OperationKind = (OperationKind)int.Parse(f[3]);
                c.Timing = int.Parse(f[4]);
                c.Value = f[5];
            }
        }

        public int DBID { get; private set; }
        public string Name { get; set; }
        public int CommandsCount { get { return _commands.Count; } }

        /// <summary>The run time in tenths of a second: the longest command delay.</summary>
        public int Duration { get { return _commands.Count == 0 ? 0 : _commands.Max(c => c.Timing); } }

        public ScenarioCommand Commands(int Index) { return Index >= 0 && Index < _commands.Count ? _commands[Index] : null; }

        public ScenarioCommand NewCommand()
        {
            ScenarioCommandClass c = new ScenarioCommandClass(this);
            _commands.Add(c);
            return c;
        }

        public bool RemoveCommand(ScenarioCommand ScenarioCommand) { return _commands.Remove(ScenarioCommand as ScenarioCommandClass); }

        /// <summary>The commands live with the scenario object; there is nothing more to load.</summary>
        public bool LoadCommands() { return true; }

        /// <summary>
        /// Stores the scenario's name and commands in SCENARIOS. Its first save adds the row through the
        /// data layer's COM-visible BIGScenarioDB (BIG.Database, reached late-bound as a COM server reaches
        /// it), whose insert also makes the scenario's variables (Scenario/&lt;id&gt;/Execute, Stop, Synchro,
        /// Running).
        /// </summary>
        public bool Save(out int ErrCode)
        {
            try
            {
                if (DBID <= 0)
                {
                    Type type = Type.GetType("BIG.Database.Classes.BIGScenarioDB, BIG.Database", true);
                    object scenario = Activator.CreateInstance(type, _server.SqlConnectionString(), false);
                    type.GetProperty("Name").SetValue(scenario, Name ?? "");
                    type.GetProperty("Txt").SetValue(scenario, CommandsText());
                    type.GetProperty("Synchronized").SetValue(scenario, false);
                    object[] args = { _server.UserName, null };
                    if (!(bool)type.GetMethod("SaveChanges", new[] { typeof(string), typeof(string).MakeByRefType() }).Invoke(scenario, args))
                        throw new InvalidOperationException((string)args[1]);
                    DBID = (int)type.GetProperty("ID").GetValue(scenario);
                    ErrCode = (int)ErrorCodes.SavedAsNew;
                    return true;
                }
                using (SqlConnection cnn = _server.OpenDatabase())
                using (SqlCommand cmd = cnn.CreateCommand())
                {
                    cmd.Parameters.AddWithValue("@NAME", Name ?? "");
                    cmd.Parameters.AddWithValue("@USERNAME", _server.UserName);
                    cmd.Parameters.AddWithValue("@TXT", CommandsText());
                    cmd.CommandText = "UPDATE SCENARIOS SET NAME=@NAME, TXT=@TXT, USERNAME=@USERNAME, TIMESTAMP=GETDATE() WHERE ID=@ID";
                    cmd.Parameters.AddWithValue("@ID", DBID);
                    cmd.ExecuteNonQuery();
                    ErrCode = (int)ErrorCodes.NoError;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrCode = (int)ErrorCodes.DBConnectionFailed;
                _server.RaiseError(ErrorCodes.DBConnectionFailed, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Sends each command after its Timing (tenths of a second) and reports the run with
        /// EventScenarioRunning; returns the run's request GUID.
        /// </summary>
        public string Execute(string InstanceGUID)
        {
            string request = Guid.NewGuid().ToString("D");
            CancellationTokenSource cts = new CancellationTokenSource();
            List<ScenarioCommandClass> commands = new List<ScenarioCommandClass>(_commands);
            lock (_runs)
                _runs[InstanceGUID ?? ""] = cts;
            _server.RaiseScenarioRunning(DBID, request, true);
            new Thread(() =>
            {
                int elapsed = 0;
                foreach (ScenarioCommandClass c in commands.OrderBy(x => x.Timing))
                {
                    if (cts.Token.WaitHandle.WaitOne(Math.Max(0, c.Timing - elapsed) * 100))
                        break;
                    elapsed = c.Timing;
                    long id;
                    _server.WriteFrom(c.InstanceGUID, c.Address, Convert.ToString(c.Value), 0, out id, Priority.prAsDefined, WriteCase.wcWrite, InstanceGUID ?? _server.GUID());
                }
                lock (_runs)
                    _runs.Remove(InstanceGUID ?? "");
                _server.RaiseScenarioRunning(DBID, request, false);
            }) { IsBackground = true }.Start();
            return request;
        }

        public void StopExecute(string InstanceGUID)
        {
            CancellationTokenSource cts;
            lock (_runs)
                if (_runs.TryGetValue(InstanceGUID ?? "", out cts))
                    cts.Cancel();
        }

        public ScenarioCommand GetScenarioCommandByDBID(int DBID) { throw new NotImplementedException(); }
        public bool Undo() { throw new NotImplementedException(); }
        public string ScheduleName(int Index) { throw new NotImplementedException(); }
        public bool ContainsExecuteScenarioCommand(int ScenarioDBID) { throw new NotImplementedException(); }
        public bool IsSynchronized(string InstanceGUID, string Address, bool ForceCheck) { throw new NotImplementedException(); }
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class ScenarioCommandClass : IScenarioCommand, ScenarioCommand
    {
        internal ScenarioCommandClass(ScenarioClass Owner)
        {
            this.Owner = Owner;
            Address = "";
            AddressName = "";
            InstanceGUID = "";
            OperationKind = OperationKind.okWrite;
        }

        internal ScenarioClass Owner { get; set; }

        public string Address { get; set; }
        public string AddressName { get; set; }
        public string InstanceGUID { get; set; }
        public OperationKind OperationKind { get; set; }
        /// <summary>Delay from the scenario start, in tenths of a second.</summary>
        public int Timing { get; set; }
        public object Value { get; set; }

        public void MoveUp() { Move(-1); }
        public void MoveDown() { Move(1); }

        private void Move(int Step)
        {
            List<ScenarioCommandClass> list = Owner.CommandList;
            int i = list.IndexOf(this);
            if (i < 0 || i + Step < 0 || i + Step >= list.Count)
                return;
            list[i] = list[i + Step];
            list[i + Step] = this;
        }

        public bool Save(out int ErrCode) { throw new NotImplementedException(); }
        public bool Execute(out int ErrCode, string InstanceGUID) { throw new NotImplementedException(); }
    }
}
