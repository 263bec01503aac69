using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BIG.Tests
{
    // MoveKeyReg copies HKLM\SOFTWARE\WOW6432Node\BIG and \Melveto to HKLM\SOFTWARE\BIG and \Melveto
    // through regedit /e and /s. Runs the program as its README start command does, on a registry
    // of its own (MONO_REGISTRY_PATH), so the machine's registry is never touched.
    public class MoveKeyRegTests
    {
        static string Run(string work, string registry, string exe, string args)
        {
            var psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + args)
            {
                WorkingDirectory = work,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000), exe + " did not end");
                Assert.True(p.ExitCode == 0, exe + " " + args + ": " + output);
                return output;
            }
        }

        [Fact]
        public void MovesBIGAndMelvetoBranchesOutOfWow6432Node()
        {
            // Mono splits a child's argument string the way a POSIX shell does: a backslash outside
            // quotes is dropped, so key paths go in double quotes.
            string root = Path.Combine(Path.GetTempPath(), "MoveKeyReg-" + Guid.NewGuid().ToString("N"));
            string work = Path.Combine(root, "work");
            string registry = Path.Combine(root, "registry");
            Directory.CreateDirectory(work);
            try
            {
                string bin = AppDomain.CurrentDomain.BaseDirectory;
                File.Copy(Path.Combine(bin, "MoveKeyReg.exe"), Path.Combine(work, "MoveKeyReg.exe"));
                File.Copy(Path.Combine(bin, "regedit.exe"), Path.Combine(work, "regedit.exe"));
                File.WriteAllText(Path.Combine(work, "seed.reg"),
                    "Windows Registry Editor Version 5.00\r\n\r\n" +
                    "[HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\BIG\\BIGServer3]\r\n" +
                    "\"Server\"=\"127.0.0.1\"\r\n\"Port\"=dword:00001388\r\n\r\n" +
                    "[HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Melveto]\r\n" +
                    "\"InstallDir\"=\"C:\\\\Program Files\\\\Melveto\"\r\n");
                Run(work, registry, "regedit.exe", "/s seed.reg");

                Run(work, registry, "MoveKeyReg.exe", "");

                Run(work, registry, "regedit.exe", "/e big.reg \"HKEY_LOCAL_MACHINE\\SOFTWARE\\BIG\"");
                Run(work, registry, "regedit.exe", "/e melveto.reg \"HKEY_LOCAL_MACHINE\\SOFTWARE\\Melveto\"");
                string big = File.ReadAllText(Path.Combine(work, "big.reg"));
                string melveto = File.ReadAllText(Path.Combine(work, "melveto.reg"));
                Assert.Contains("[HKEY_LOCAL_MACHINE\\SOFTWARE\\BIG\\bigserver3]", big);
                Assert.Contains("\"Server\"=\"127.0.0.1\"", big);
                Assert.Contains("\"Port\"=dword:00001388", big);
                Assert.Contains("[HKEY_LOCAL_MACHINE\\SOFTWARE\\Melveto]", melveto);
                Assert.Contains("\"InstallDir\"=\"C:\\\\Program Files\\\\Melveto\"", melveto);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
