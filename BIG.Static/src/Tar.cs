using System;
using System.IO;
using System.Text;

namespace BIG.Static
{
    /// <summary>
    /// TAR archives (ustar) of a directory, as the backup puts them inside its ZIP file.
    /// Entries are the files and directories under the archived directory, with paths relative
    /// to it.
    /// </summary>
    public static partial class Tar
    {
        private const int BLOCK_SIZE = 512;

        /// <summary>
        /// Writes TarFileName with everything under DirectoryToTar. False with the error text on
        /// failure.
        /// </summary>
        public static bool TarFile(string DirectoryToTar, string TarFileName, out string ErrorMessage)
        {
            ErrorMessage = "";
            try
            {
                string root = Path.GetFullPath(DirectoryToTar);
                using (FileStream output = new FileStream(TarFileName, FileMode.Create, FileAccess.Write))
                {
                    foreach (string directory in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
                        WriteHeader(output, RelativePath(root, directory) + "/", 0, Directory.GetLastWriteTimeUtc(directory), '5');
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        FileInfo info = new FileInfo(file);
                        WriteHeader(output, RelativePath(root, file), info.Length, info.LastWriteTimeUtc, '0');
                        using (FileStream input = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                            input.CopyTo(output);
                        long padding = (BLOCK_SIZE - (info.Length % BLOCK_SIZE)) % BLOCK_SIZE;
                        output.Write(new byte[padding], 0, (int)padding);
                    }
                    // Two zero blocks end the archive.
                    output.Write(new byte[BLOCK_SIZE * 2], 0, BLOCK_SIZE * 2);
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Extracts TarFileName into DirectoryToSaveUnTar (created when missing).
        /// </summary>
        public static bool UnTarFile(string TarFileName, string DirectoryToSaveUnTar)
        {
            try
            {
                string root = Path.GetFullPath(DirectoryToSaveUnTar);
                Directory.CreateDirectory(root);
                using (FileStream input = new FileStream(TarFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    byte[] header = new byte[BLOCK_SIZE];
                    string longName = null;
                    while (ReadFully(input, header, BLOCK_SIZE))
                    {
                        if (Array.TrueForAll(header, b => b == 0))
                            break;
                        string name = ReadString(header, 0, 100);
                        string prefix = ReadString(header, 345, 155);
                        if (prefix.Length > 0 && ReadString(header, 257, 5) == "ustar")
                            name = prefix + "/" + name;
                        long size = Convert.ToInt64("0" + ReadString(header, 124, 12).Trim(), 8);
                        char type = (char)header[156];
                        if (longName != null)
                        {
                            name = longName;
                            longName = null;
                        }

                        if (type == 'L')
                        {
                            // GNU long name: the name is the entry's data.
                            byte[] data = new byte[size];
                            ReadFully(input, data, (int)size);
                            longName = Encoding.UTF8.GetString(data).TrimEnd('\0');
                            Skip(input, (BLOCK_SIZE - (size % BLOCK_SIZE)) % BLOCK_SIZE);
                            continue;
                        }

                        string target = Path.GetFullPath(Path.Combine(root, name.Replace('\\', '/').TrimStart('/')));
                        if (!target.StartsWith(root, StringComparison.Ordinal))
                            throw new IOException("Entry outside the target directory: " + name);

                        if (type == '5')
                        {
                            Directory.CreateDirectory(target);
                        }
                        else if (type == '0' || type == '\0')
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(target));
                            using (FileStream output = new FileStream(target, FileMode.Create, FileAccess.Write))
                                Copy(input, output, size);
                            Skip(input, (BLOCK_SIZE - (size % BLOCK_SIZE)) % BLOCK_SIZE);
                            continue;
                        }
                        Skip(input, size + (BLOCK_SIZE - (size % BLOCK_SIZE)) % BLOCK_SIZE);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region Internals

        private static string RelativePath(string Root, string Path)
        {
            return Path.Substring(Root.TrimEnd(System.IO.Path.DirectorySeparatorChar).Length + 1).Replace('\\', '/');
        }

        private static void WriteHeader(Stream Output, string Name, long Size, DateTime ModifiedUtc, char Type)
        {
            byte[] header = new byte[BLOCK_SIZE];
            byte[] name = Encoding.UTF8.GetBytes(Name);
            if (name.Length > 100)
            {
                // GNU long name entry before the real header.
                WriteHeader(Output, "././@LongLink", name.Length + 1, ModifiedUtc, 'L');
                Output.Write(name, 0, name.Length);
                int padding = BLOCK_SIZE - (name.Length % BLOCK_SIZE);
                Output.Write(new byte[padding], 0, padding);
                Array.Resize(ref name, 100);
            }
            Array.Copy(name, header, Math.Min(name.Length, 100));
            WriteOctal(header, 100, 8, Type == '5' ? 493 : 420); // 0755 / 0644
            WriteOctal(header, 108, 8, 0);
            WriteOctal(header, 116, 8, 0);
            WriteOctal(header, 124, 12, Size);
            WriteOctal(header, 136, 12, (long)(ModifiedUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds);
            header[156] = (byte)Type;
            Encoding.ASCII.GetBytes("ustar").CopyTo(header, 257);
            header[262] = 0;
            Encoding.ASCII.GetBytes("00").CopyTo(header, 263);
            for (int i = 148; i < 156; i++)
                header[i] = (byte)' ';
            long checksum = 0;
            foreach (byte b in header)
                checksum += b;
            WriteOctal(header, 148, 7, checksum);
            header[155] = (byte)' ';
            Output.Write(header, 0, BLOCK_SIZE);
        }

        private static void WriteOctal(byte[] Header, int Offset, int Length, long Value)
        {
            string text = Convert.ToString(Value, 8).PadLeft(Length - 1, '0');
            Encoding.ASCII.GetBytes(text).CopyTo(Header, Offset);
            Header[Offset + Length - 1] = 0;
        }

        private static string ReadString(byte[] Header, int Offset, int Length)
        {
            int end = Offset;
            while (end < Offset + Length && Header[end] != 0)
                end++;
            return Encoding.UTF8.GetString(Header, Offset, end - Offset);
        }

        private static bool ReadFully(Stream Input, byte[] Buffer, int Count)
        {
            int read = 0;
            while (read < Count)
            {
                int n = Input.Read(Buffer, read, Count - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        private static void Copy(Stream Input, Stream Output, long Count)
        {
            byte[] buffer = new byte[81920];
            while (Count > 0)
            {
                int n = Input.Read(buffer, 0, (int)Math.Min(buffer.Length, Count));
                if (n <= 0)
                    throw new EndOfStreamException();
                Output.Write(buffer, 0, n);
                Count -= n;
            }
        }

        private static void Skip(Stream Input, long Count)
        {
            if (Count > 0)
                Input.Seek(Count, SeekOrigin.Current);
        }

        #endregion
    }
}
