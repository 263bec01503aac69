// Stand-in for Chilkat.Zip (the Chilkat .NET ZIP component), written from the calls in
// BIG.Static/src/Utility.ZIP.cs. Archives are written with System.IO.Compression; they are
// read by the reader below, which also opens entries encrypted with the traditional PKWARE
// scheme or WinZip AES (as password-protected ETS project files are).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Chilkat
{
    public class Zip
    {
        private string newZipPath;
        private readonly List<KeyValuePair<string, string>> filesToAdd = new List<KeyValuePair<string, string>>();
        private List<ZipReader.Entry> openEntries;
        private string openPath;

        /// <summary>
        /// Path of the archive opened by OpenZip or started by NewZip.
        /// </summary>
        public string FileName { get; private set; } = "";

        /// <summary>
        /// Password used to read encrypted entries.
        /// </summary>
        public string DecryptPassword { get; set; } = "";

        /// <summary>
        /// The stand-in needs no unlocking: always true.
        /// </summary>
        public bool UnlockComponent(string unlockCode)
        {
            return true;
        }

        public bool NewZip(string zipPath)
        {
            newZipPath = Native(zipPath);
            FileName = newZipPath;
            filesToAdd.Clear();
            return true;
        }

        /// <summary>
        /// Adds a file (entry named after it), a directory (its files under the directory name,
        /// subdirectories when recurse) or a pattern "dir/*.ext" (matching files relative to dir).
        /// False when nothing matches.
        /// </summary>
        public bool AppendFiles(string filePattern, bool recurse)
        {
            string path = Native(filePattern);
            if (File.Exists(path))
            {
                filesToAdd.Add(new KeyValuePair<string, string>(Path.GetFileName(path), Path.GetFullPath(path)));
                return true;
            }
            if (Directory.Exists(path))
            {
                string root = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
                string baseName = Path.GetFileName(root);
                foreach (string file in Directory.GetFiles(root, "*", recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
                    filesToAdd.Add(new KeyValuePair<string, string>(baseName + "/" + file.Substring(root.Length + 1).Replace(Path.DirectorySeparatorChar, '/'), file));
                return true;
            }
            string directory = Path.GetDirectoryName(path);
            string pattern = Path.GetFileName(path);
            if (string.IsNullOrEmpty(directory))
                directory = ".";
            if (!Directory.Exists(directory) || pattern.IndexOfAny(new char[] { '*', '?' }) < 0)
                return false;
            string fullDirectory = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar);
            string[] files = Directory.GetFiles(fullDirectory, pattern, recurse ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            foreach (string file in files)
                filesToAdd.Add(new KeyValuePair<string, string>(file.Substring(fullDirectory.Length + 1).Replace(Path.DirectorySeparatorChar, '/'), file));
            return files.Length > 0;
        }

        public bool WriteZipAndClose()
        {
            if (string.IsNullOrEmpty(newZipPath))
                return false;
            try
            {
                string directory = Path.GetDirectoryName(Path.GetFullPath(newZipPath));
                Directory.CreateDirectory(directory);
                if (File.Exists(newZipPath))
                    File.Delete(newZipPath);
                using (ZipArchive archive = ZipFile.Open(newZipPath, ZipArchiveMode.Create))
                {
                    foreach (KeyValuePair<string, string> file in filesToAdd)
                        archive.CreateEntryFromFile(file.Value, file.Key, CompressionLevel.Optimal);
                }
                filesToAdd.Clear();
                newZipPath = null;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool OpenZip(string zipPath)
        {
            try
            {
                openPath = Native(zipPath);
                openEntries = ZipReader.ReadEntries(openPath);
                FileName = openPath;
                return true;
            }
            catch (Exception)
            {
                openEntries = null;
                return false;
            }
        }

        public void CloseZip()
        {
            openEntries = null;
            openPath = null;
        }

        /// <summary>
        /// True when an entry of the archive is encrypted.
        /// </summary>
        public bool IsPasswordProtected(string zipPath)
        {
            try
            {
                return ZipReader.ReadEntries(Native(zipPath)).Any(e => e.Encrypted);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 1 when DecryptPassword opens the encrypted entries (or there are none), else 0.
        /// </summary>
        public int VerifyPassword()
        {
            if (openEntries == null)
                return 0;
            try
            {
                foreach (ZipReader.Entry entry in openEntries.Where(e => e.Encrypted && !e.IsDirectory))
                    ZipReader.Extract(openPath, entry, DecryptPassword);
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Extracts every file into dirPath keeping the paths. Number of files, -1 on failure.
        /// </summary>
        public int Unzip(string dirPath)
        {
            return Extract(dirPath, true);
        }

        /// <summary>
        /// Extracts every file directly into dirPath, without their paths. Number of files, -1 on
        /// failure.
        /// </summary>
        public int UnzipInto(string dirPath)
        {
            return Extract(dirPath, false);
        }

        private int Extract(string dirPath, bool keepPaths)
        {
            if (openEntries == null)
                return -1;
            try
            {
                string root = Path.GetFullPath(Native(dirPath));
                Directory.CreateDirectory(root);
                int count = 0;
                foreach (ZipReader.Entry entry in openEntries)
                {
                    string relative = keepPaths ? entry.Name : Path.GetFileName(entry.Name.TrimEnd('/'));
                    string target = Path.GetFullPath(Path.Combine(root, relative.Replace('/', Path.DirectorySeparatorChar)));
                    if (!target.StartsWith(root, StringComparison.Ordinal))
                        return -1;
                    if (entry.IsDirectory)
                    {
                        if (keepPaths)
                            Directory.CreateDirectory(target);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, ZipReader.Extract(openPath, entry, DecryptPassword));
                    count++;
                }
                return count;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        /// <summary>
        /// Windows paths from the callers ("C:\dir\file") read with '/' on Linux.
        /// </summary>
        internal static string Native(string path)
        {
            if (path == null)
                return "";
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }
    }

    /// <summary>
    /// Reads ZIP archives: central directory, stored and deflated entries, traditional PKWARE
    /// encryption and WinZip AES (AE-1/AE-2).
    /// </summary>
    internal static class ZipReader
    {
        internal class Entry
        {
            public string Name;
            public int Flags;
            public int Method;
            public long CompressedSize;
            public long Size;
            public uint Crc;
            public int DosTime;
            public long LocalHeaderOffset;
            public int AesStrength;
            public int AesMethod;
            public bool Encrypted { get { return (Flags & 1) != 0; } }
            public bool IsDirectory { get { return Name.EndsWith("/"); } }
        }

        public static List<Entry> ReadEntries(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            int eocd = -1;
            for (int i = data.Length - 22; i >= Math.Max(0, data.Length - 22 - 65535); i--)
            {
                if (BitConverter.ToUInt32(data, i) == 0x06054b50)
                {
                    eocd = i;
                    break;
                }
            }
            if (eocd < 0)
                throw new InvalidDataException("Not a ZIP file");
            int count = BitConverter.ToUInt16(data, eocd + 10);
            long offset = BitConverter.ToUInt32(data, eocd + 16);
            List<Entry> entries = new List<Entry>();
            for (int n = 0; n < count; n++)
            {
                int p = (int)offset;
                if (BitConverter.ToUInt32(data, p) != 0x02014b50)
                    throw new InvalidDataException("Bad central directory");
                Entry entry = new Entry();
                entry.Flags = BitConverter.ToUInt16(data, p + 8);
                entry.Method = BitConverter.ToUInt16(data, p + 10);
                entry.DosTime = BitConverter.ToInt32(data, p + 12);
                entry.Crc = BitConverter.ToUInt32(data, p + 16);
                entry.CompressedSize = BitConverter.ToUInt32(data, p + 20);
                entry.Size = BitConverter.ToUInt32(data, p + 24);
                int nameLength = BitConverter.ToUInt16(data, p + 28);
                int extraLength = BitConverter.ToUInt16(data, p + 30);
                int commentLength = BitConverter.ToUInt16(data, p + 32);
                entry.LocalHeaderOffset = BitConverter.ToUInt32(data, p + 42);
                Encoding nameEncoding = (entry.Flags & 0x800) != 0 ? Encoding.UTF8 : Cp437;
                entry.Name = nameEncoding.GetString(data, p + 46, nameLength).Replace('\\', '/');
                int extra = p + 46 + nameLength;
                int extraEnd = extra + extraLength;
                while (extra + 4 <= extraEnd)
                {
                    int id = BitConverter.ToUInt16(data, extra);
                    int size = BitConverter.ToUInt16(data, extra + 2);
                    if (id == 0x9901 && size >= 7)
                    {
                        entry.AesStrength = data[extra + 8];
                        entry.AesMethod = BitConverter.ToUInt16(data, extra + 9);
                    }
                    extra += 4 + size;
                }
                entries.Add(entry);
                offset = p + 46 + nameLength + extraLength + commentLength;
            }
            return entries;
        }

        public static byte[] Extract(string path, Entry entry, string password)
        {
            byte[] compressed;
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                stream.Seek(entry.LocalHeaderOffset, SeekOrigin.Begin);
                if (reader.ReadUInt32() != 0x04034b50)
                    throw new InvalidDataException("Bad local header");
                stream.Seek(22, SeekOrigin.Current);
                int nameLength = reader.ReadUInt16();
                int extraLength = reader.ReadUInt16();
                stream.Seek(nameLength + extraLength, SeekOrigin.Current);
                compressed = reader.ReadBytes((int)entry.CompressedSize);
            }

            int method = entry.Method;
            if (entry.Encrypted)
            {
                if (method == 99)
                {
                    compressed = DecryptAes(compressed, entry.AesStrength, password ?? "");
                    method = entry.AesMethod;
                }
                else
                {
                    compressed = DecryptTraditional(compressed, entry, password ?? "");
                }
            }

            byte[] result;
            if (method == 0)
            {
                result = compressed;
            }
            else if (method == 8)
            {
                using (MemoryStream input = new MemoryStream(compressed))
                using (DeflateStream deflate = new DeflateStream(input, CompressionMode.Decompress))
                using (MemoryStream output = new MemoryStream())
                {
                    deflate.CopyTo(output);
                    result = output.ToArray();
                }
            }
            else
            {
                throw new NotSupportedException("Compression method " + method);
            }

            // AE-2 entries carry no CRC; the others are checked.
            if (!(entry.Method == 99 && entry.Crc == 0) && Crc32(result) != entry.Crc)
                throw new InvalidDataException("CRC mismatch (wrong password?)");
            return result;
        }

        private static byte[] DecryptTraditional(byte[] data, Entry entry, string password)
        {
            uint key0 = 0x12345678, key1 = 0x23456789, key2 = 0x34567890;
            Action<byte> update = b =>
            {
                key0 = Crc32Update(key0, b);
                key1 = (key1 + (key0 & 0xff)) * 134775813 + 1;
                key2 = Crc32Update(key2, (byte)(key1 >> 24));
            };
            foreach (byte b in Cp437.GetBytes(password))
                update(b);
            byte[] plain = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                ushort temp = (ushort)(key2 | 2);
                byte c = (byte)(data[i] ^ (byte)((temp * (temp ^ 1)) >> 8));
                plain[i] = c;
                update(c);
            }
            if (plain.Length < 12)
                throw new InvalidDataException("Bad encryption header");
            byte check = (entry.Flags & 8) != 0 ? (byte)(entry.DosTime >> 8) : (byte)(entry.Crc >> 24);
            if (plain[11] != check)
                throw new CryptographicException("Wrong password");
            return plain.Skip(12).ToArray();
        }

        private static byte[] DecryptAes(byte[] data, int strength, string password)
        {
            int keyLength = strength == 1 ? 16 : (strength == 2 ? 24 : 32);
            int saltLength = keyLength / 2;
            byte[] salt = data.Take(saltLength).ToArray();
            byte[] verifier = data.Skip(saltLength).Take(2).ToArray();
            byte[] cipher = data.Skip(saltLength + 2).Take(data.Length - saltLength - 2 - 10).ToArray();
            byte[] mac = data.Skip(data.Length - 10).ToArray();
            byte[] keys;
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password), salt, 1000))
                keys = derive.GetBytes(keyLength * 2 + 2);
            if (keys[keyLength * 2] != verifier[0] || keys[keyLength * 2 + 1] != verifier[1])
                throw new CryptographicException("Wrong password");
            byte[] aesKey = keys.Take(keyLength).ToArray();
            byte[] macKey = keys.Skip(keyLength).Take(keyLength).ToArray();
            using (HMACSHA1 hmac = new HMACSHA1(macKey))
            {
                byte[] computed = hmac.ComputeHash(cipher).Take(10).ToArray();
                if (!computed.SequenceEqual(mac))
                    throw new CryptographicException("Authentication failed");
            }
            // AES in CTR mode with a little-endian counter starting at 1.
            byte[] plain = new byte[cipher.Length];
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.ECB;
                aes.Padding = PaddingMode.None;
                aes.Key = aesKey;
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] counter = new byte[16];
                    byte[] stream = new byte[16];
                    for (int offset = 0; offset < cipher.Length; offset += 16)
                    {
                        for (int i = 0; i < 16 && ++counter[i] == 0; i++) { }
                        encryptor.TransformBlock(counter, 0, 16, stream, 0);
                        for (int i = 0; i < 16 && offset + i < cipher.Length; i++)
                            plain[offset + i] = (byte)(cipher[offset + i] ^ stream[i]);
                    }
                }
            }
            return plain;
        }

        /// <summary>
        /// Code page of entry names without the UTF-8 flag (Latin-1 where 437 is not installed).
        /// </summary>
        private static Encoding Cp437
        {
            get
            {
                try { return Encoding.GetEncoding(437); }
                catch (Exception) { return Encoding.GetEncoding(28591); }
            }
        }

        private static readonly uint[] CrcTable = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        private static uint Crc32Update(uint crc, byte b)
        {
            return CrcTable[(crc ^ b) & 0xff] ^ (crc >> 8);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xffffffff;
            foreach (byte b in data)
                crc = Crc32Update(crc, b);
            return crc ^ 0xffffffff;
        }
    }
}
