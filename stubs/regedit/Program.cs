// Stand-in for the Windows host program regedit.exe: `regedit /e file.reg "HKEY_…\Key"` exports a
// branch of the registry to a .reg file, `regedit /s file.reg` imports one. Works on the registry
// that Microsoft.Win32.Registry reaches under Mono (HKLM: MONO_REGISTRY_PATH or /etc/mono/registry;
// HKCU: ~/.mono/registry). Writes "Windows Registry Editor Version 5.00" (UTF-16), reads that and REGEDIT4.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Regedit
{
    class Program
    {
        static int Main(string[] args)
        {
            try
            {
                var files = new List<string>();
                bool export = false;
                foreach (string arg in args)
                {
                    string a = arg.Trim();
                    if (a.Length == 0) continue;
                    if (a[0] == '/' && a.Length == 2 || a[0] == '-' && a.Length == 2)
                    {
                        if (char.ToLowerInvariant(a[1]) == 'e') export = true;
                        continue;
                    }
                    files.Add(a);
                }
                if (export)
                {
                    if (files.Count < 2) throw new ArgumentException("usage: regedit /e file.reg \"HKEY_...\\Key\"");
                    Export(files[0], files[1]);
                }
                else
                {
                    if (files.Count == 0) throw new ArgumentException("usage: regedit [/s] file.reg");
                    foreach (string file in files) Import(file);
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("regedit: " + ex.Message);
                return 1;
            }
        }

        static RegistryKey Hive(string name)
        {
            switch (name.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE": case "HKLM": return Registry.LocalMachine;
                case "HKEY_CURRENT_USER": case "HKCU": return Registry.CurrentUser;
                case "HKEY_CLASSES_ROOT": case "HKCR": return Registry.ClassesRoot;
                case "HKEY_USERS": case "HKU": return Registry.Users;
                case "HKEY_CURRENT_CONFIG": case "HKCC": return Registry.CurrentConfig;
            }
            throw new ArgumentException("unknown registry hive: " + name);
        }

        // Splits "HKEY_…\A\B\" into the hive's full name and the sub-key path "A\B".
        static RegistryKey Split(string path, out string hiveName, out string subKey)
        {
            path = path.Trim().Trim('"').Trim('\\');
            int i = path.IndexOf('\\');
            string hive = i < 0 ? path : path.Substring(0, i);
            subKey = i < 0 ? "" : path.Substring(i + 1).Trim('\\');
            RegistryKey root = Hive(hive);
            hiveName = root.Name;
            return root;
        }

        static void Export(string file, string path)
        {
            string hiveName, subKey;
            RegistryKey root = Split(path, out hiveName, out subKey);
            RegistryKey key = subKey.Length == 0 ? root : root.OpenSubKey(subKey);
            if (key == null) throw new IOException("Cannot export " + path + ": error opening the key.");
            var sb = new StringBuilder();
            sb.Append("Windows Registry Editor Version 5.00\r\n");
            WriteKey(sb, key, subKey.Length == 0 ? hiveName : hiveName + "\\" + subKey);
            File.WriteAllText(file, sb.ToString(), Encoding.Unicode);
        }

        static void WriteKey(StringBuilder sb, RegistryKey key, string path)
        {
            sb.Append("\r\n[").Append(path).Append("]\r\n");
            foreach (string name in key.GetValueNames())
            {
                sb.Append(name.Length == 0 ? "@" : "\"" + Escape(name) + "\"").Append('=');
                object value = key.GetValue(name, null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                switch (key.GetValueKind(name))
                {
                    case RegistryValueKind.String:
                        sb.Append('"').Append(Escape(Convert.ToString(value, CultureInfo.InvariantCulture))).Append('"');
                        break;
                    case RegistryValueKind.DWord:
                        sb.Append("dword:").Append(unchecked((uint)Convert.ToInt32(value)).ToString("x8"));
                        break;
                    case RegistryValueKind.QWord:
                        sb.Append("hex(b):").Append(Hex(BitConverter.GetBytes(Convert.ToInt64(value))));
                        break;
                    case RegistryValueKind.ExpandString:
                        sb.Append("hex(2):").Append(Hex(Encoding.Unicode.GetBytes((string)value + "\0")));
                        break;
                    case RegistryValueKind.MultiString:
                        var ms = new StringBuilder();
                        foreach (string s in (string[])value) ms.Append(s).Append('\0');
                        sb.Append("hex(7):").Append(Hex(Encoding.Unicode.GetBytes(ms.Append('\0').ToString())));
                        break;
                    default:
                        sb.Append("hex:").Append(Hex(value as byte[] ?? new byte[0]));
                        break;
                }
                sb.Append("\r\n");
            }
            foreach (string name in key.GetSubKeyNames())
            {
                using (RegistryKey sub = key.OpenSubKey(name))
                {
                    if (sub != null) WriteKey(sb, sub, path + "\\" + name);
                }
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        static string Hex(byte[] bytes)
        {
            var parts = new string[bytes.Length];
            for (int i = 0; i < bytes.Length; i++) parts[i] = bytes[i].ToString("x2");
            return string.Join(",", parts);
        }

        static void Import(string file)
        {
            // File.ReadAllText follows the byte-order mark: UTF-16 from regedit 5.00, UTF-8/ANSI otherwise.
            string[] lines = File.ReadAllText(file).Replace("\r\n", "\n").Split('\n');
            int n = 0;
            while (n < lines.Length && lines[n].Trim().Length == 0) n++;
            string header = n < lines.Length ? lines[n].Trim() : "";
            bool unicode;
            if (header == "Windows Registry Editor Version 5.00") unicode = true;
            else if (header == "REGEDIT4") unicode = false;
            else throw new InvalidDataException(file + " is not a registry script.");

            RegistryKey current = null;
            for (n++; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                // A value written over several lines ends each but the last with a backslash.
                while (line.EndsWith("\\") && !line.StartsWith("[") && n + 1 < lines.Length)
                    line = line.Substring(0, line.Length - 1) + lines[++n].Trim();
                if (line.Length == 0 || line[0] == ';') continue;
                if (line[0] == '[')
                {
                    if (current != null) current.Close();
                    current = null;
                    string path = line.Substring(1, line.LastIndexOf(']') - 1);
                    string hiveName, subKey;
                    if (path.StartsWith("-"))
                    {
                        RegistryKey root = Split(path.Substring(1), out hiveName, out subKey);
                        if (subKey.Length > 0) root.DeleteSubKeyTree(subKey, false);
                    }
                    else
                    {
                        RegistryKey root = Split(path, out hiveName, out subKey);
                        current = subKey.Length == 0 ? root : root.CreateSubKey(subKey);
                    }
                    continue;
                }
                if (current == null) continue;
                int pos = 0;
                string name = line[0] == '@' ? "" : ReadString(line, ref pos);
                if (line[0] == '@') pos = 1;
                while (pos < line.Length && line[pos] != '=') pos++;
                string data = line.Substring(pos + 1).Trim();
                SetValue(current, name, data, unicode);
            }
            if (current != null) current.Close();
        }

        // Reads a quoted, backslash-escaped string starting at line[pos]; leaves pos after the closing quote.
        static string ReadString(string line, ref int pos)
        {
            var sb = new StringBuilder();
            pos = line.IndexOf('"', pos) + 1;
            while (pos < line.Length && line[pos] != '"')
            {
                if (line[pos] == '\\' && pos + 1 < line.Length) pos++;
                sb.Append(line[pos++]);
            }
            pos++;
            return sb.ToString();
        }

        static void SetValue(RegistryKey key, string name, string data, bool unicode)
        {
            if (data == "-")
            {
                key.DeleteValue(name, false);
                return;
            }
            if (data.StartsWith("\""))
            {
                int pos = 0;
                key.SetValue(name, ReadString(data, ref pos), RegistryValueKind.String);
                return;
            }
            if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
            {
                key.SetValue(name, unchecked((int)uint.Parse(data.Substring(6), NumberStyles.HexNumber)), RegistryValueKind.DWord);
                return;
            }
            int colon = data.IndexOf(':');
            if (colon < 0 || !data.StartsWith("hex", StringComparison.OrdinalIgnoreCase))
                throw new InvalidDataException("unreadable value data: " + data);
            string type = data.Substring(0, colon).ToLowerInvariant();
            var bytes = new List<byte>();
            foreach (string b in data.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                bytes.Add(byte.Parse(b.Trim(), NumberStyles.HexNumber));
            byte[] raw = bytes.ToArray();
            Encoding text = unicode ? Encoding.Unicode : Encoding.Default;
            switch (type)
            {
                case "hex(2)":
                    key.SetValue(name, text.GetString(raw).TrimEnd('\0'), RegistryValueKind.ExpandString);
                    break;
                case "hex(7)":
                    string all = text.GetString(raw).TrimEnd('\0');
                    key.SetValue(name, all.Length == 0 ? new string[0] : all.Split('\0'), RegistryValueKind.MultiString);
                    break;
                case "hex(b)":
                    var q = new byte[8];
                    Array.Copy(raw, q, Math.Min(8, raw.Length));
                    key.SetValue(name, BitConverter.ToInt64(q, 0), RegistryValueKind.QWord);
                    break;
                case "hex(4)":
                    var d = new byte[4];
                    Array.Copy(raw, d, Math.Min(4, raw.Length));
                    key.SetValue(name, BitConverter.ToInt32(d, 0), RegistryValueKind.DWord);
                    break;
                default:
                    key.SetValue(name, raw, RegistryValueKind.Binary);
                    break;
            }
        }
    }
}
