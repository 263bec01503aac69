using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace BIG.Tests
{
    // The WCS console (037) started as its README start command does: the BIGServer3 stand-in beside it,
    // a registry of its own (MONO_REGISTRY_PATH) holding the plant's settings, the display of the test run
    // (xvfb-run). On its first start Program.Main builds WCSPlants.config from the registry and opens the
    // main window; the window's load checks the hardware key first and, with no key present (the licence
    // stand-in), logs "KO - …" and keeps the MissingHardwareKey dialog open over the main window.
    public class ConsoleStartTests
    {
        static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string dir in Directory.GetDirectories(from))
                CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        static string LogText(string logs)
        {
            StringBuilder text = new StringBuilder();
            foreach (string file in Directory.GetFiles(logs, "WCS_*.txt"))
            {
                using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (StreamReader reader = new StreamReader(stream))
                    text.Append(reader.ReadToEnd());
            }
            return text.ToString();
        }

        [Fact]
        public void StartsOnTheRegistryPlantAndStopsAtTheHardwareKeyCheck()
        {
            string root = Path.Combine(Path.GetTempPath(), "ConsoleStart-" + Guid.NewGuid().ToString("N"));
            string work = Path.Combine(root, "console");
            string registry = Path.Combine(root, "registry");
            string logs = Path.Combine(root, "logs");
            Directory.CreateDirectory(logs);
            Process console = null;
            StringBuilder output = new StringBuilder();
            try
            {
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                CopyFolder(Path.Combine(ConsoleJobs.Root, "Melveto.WCS.Package", "bin", "Debug"), work);
                // The README's start leaves WCSPlants.config in the console's folder; without it the copy starts as a first start.
                File.Delete(Path.Combine(work, "WCSPlants.config"));
                File.Copy(Path.Combine(bin, "BIGServer3.dll"), Path.Combine(work, "BIGServer3.dll"), true);
                File.Copy(Path.Combine(bin, "regedit.exe"), Path.Combine(root, "regedit.exe"));
                File.WriteAllText(Path.Combine(root, "plant.reg"),
                    "REGEDIT4\r\n\r\n[HKEY_LOCAL_MACHINE\\SOFTWARE\\Melveto\\WCS]\r\n" +
                    "\"LogFullPath\"=\"" + logs + "\"\r\n" +
                    "\"DBConnectionString\"=\"" + TestDatabase.ConnectionString + "\"\r\n" +
                    "\"MasterGatewayHost\"=\"127.0.0.1\"\r\n" +
                    "\"CardProgrammerGatewayHost\"=\"127.0.0.1\"\r\n");
                ProcessStartInfo import = new ProcessStartInfo("mono", "regedit.exe /s plant.reg") { WorkingDirectory = root, UseShellExecute = false };
                import.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
                using (Process p = Process.Start(import))
                    Assert.True(p.WaitForExit(60000) && p.ExitCode == 0, "regedit /s plant.reg failed");

                ProcessStartInfo start = new ProcessStartInfo("mono", "Melveto.WCS.Package.exe")
                {
                    WorkingDirectory = work,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                };
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
                start.EnvironmentVariables["MONO_IOMAP"] = "all";
                console = Process.Start(start);
                console.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                console.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                console.BeginOutputReadLine();
                console.BeginErrorReadLine();

                // "WCS started!" is the main window's load; "KO - " is logged just before the
                // MissingHardwareKey dialog opens.
                Stopwatch watch = Stopwatch.StartNew();
                while (!LogText(logs).Contains("KO - ") && !console.HasExited && watch.ElapsedMilliseconds < 120000)
                    Thread.Sleep(500);
                string log = LogText(logs);
                Assert.True(log.Contains("WCS started!") && log.Contains("KO - "), "log: " + log + Environment.NewLine + "output: " + output);

                // The dialog is modal: the console keeps running and waits for the operator.
                Thread.Sleep(5000);
                Assert.False(console.HasExited, "the console ended: " + output);

                // The plant was made from the registry: its connection string in WCSPlants.config,
                // the old registry values gone.
                string plants = File.ReadAllText(Path.Combine(work, "WCSPlants.config"));
                Assert.Contains("<ConnectionString>" + TestDatabase.ConnectionString + "</ConnectionString>", plants);
                Assert.Contains("<WCSHost>127.0.0.1</WCSHost>", plants);
                string values = File.ReadAllText(Path.Combine(registry, "LocalMachine", "software", "melveto", "wcs", "values.xml"));
                Assert.Contains("LastPlantUID", values);
                Assert.DoesNotContain("DBConnectionString", values);
                string uid = plants.Split(new[] { "UID=\"" }, StringSplitOptions.None)[1].Split('"')[0];
                Assert.Contains(uid, values);
            }
            finally
            {
                try { if (console != null && !console.HasExited) console.Kill(); } catch (InvalidOperationException) { }
                if (console != null) console.WaitForExit(10000);
                try { Directory.Delete(root, true); } catch (IOException) { }
            }
        }
    }
}
