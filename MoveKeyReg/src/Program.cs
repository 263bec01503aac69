/*
 * Copies two registry keys from the 32-bit WOW6432Node view to the matching path directly under
 * SOFTWARE. Each key is exported to a .reg file with regedit, every "WOW6432Node\" in that text is
 * removed, and the file is imported back. Each regedit run is awaited before the next step reads
 * or writes the file.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace MoveKeyReg
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                const string BIGKeyRegExportPath = "BIGKeyReg.reg";
                const string BIGKeyRegPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\BIG";
                Export(BIGKeyRegExportPath, BIGKeyRegPath);
                string NewFileContent = File.ReadAllText(BIGKeyRegExportPath);
                // Removing the segment rewrites key headers, e.g.
                // [HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\BIG\Sub] becomes
                // [HKEY_LOCAL_MACHINE\SOFTWARE\BIG\Sub], so the import lands outside the 32-bit
                // view.
                NewFileContent = NewFileContent.Replace(@"WOW6432Node\", "");
                File.WriteAllText(BIGKeyRegExportPath, NewFileContent);
                // The /s switch imports the edited file without prompting, and waiting keeps the
                // second key's export from overlapping this import.
                Process ExportBIGKeyReg = Process.Start("regedit.exe", "/s " + BIGKeyRegExportPath);
                ExportBIGKeyReg.WaitForExit();




                const string MelvetoKeyRegExportPath = "MelvetoKeyReg.reg";
                const string MelvetoKeyRegPath = "HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\Melveto";
                Export(MelvetoKeyRegExportPath, MelvetoKeyRegPath);
                NewFileContent = File.ReadAllText(MelvetoKeyRegExportPath);
                NewFileContent = NewFileContent.Replace(@"WOW6432Node\", "");
                File.WriteAllText(MelvetoKeyRegExportPath, NewFileContent);
                Process ExportMelvetoKeyReg = Process.Start("regedit.exe", "/s " + MelvetoKeyRegExportPath);
                ExportMelvetoKeyReg.WaitForExit();
            }
            catch (Exception ex)
            {

            }
        }
        private static void Export(string exportPath, string registryPath)
        {
            try
            {
                // Both values are quoted so that a path containing spaces stays one argument to
                // /e.
                string destRegistryFilePath = "\"" + exportPath + "\"";
                string sourceRegistryLocation = "\"" + registryPath + "\"";
                Process proc = new Process();
                proc.StartInfo.FileName = "regedit.exe";
                proc.StartInfo.UseShellExecute = false;
                Process ExpProcess = Process.Start("regedit.exe", " /e " + destRegistryFilePath + " " + sourceRegistryLocation);
                ExpProcess.WaitForExit();
            }
            catch (Exception ex)
            {

            }
        }
      
    }
}
