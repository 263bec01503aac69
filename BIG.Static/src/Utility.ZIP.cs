/*
 * Wraps the Chilkat Zip component to build an archive from one file or folder or from a list of
 * paths, and to extract an archive into a folder, optionally with a password. Each method creates
 * its own Zip object and must unlock it with the class key before any other call on it. A failed
 * unlock gives false, and only ZIPFile also returns an explanatory message. Exceptions are caught,
 * so callers see only a boolean and, in ZIPFile, a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Chilkat;



namespace BIG.Static
{
    /// <summary>
    /// ZIP files management
    /// </summary>
    public static class ZIP
    {
        /// <summary>
        /// Chilkat Unlock Key
        /// </summary>
        private const string CHILKAT_UNLOCK_KEY_ZIP = "CHILKAT_UNLOCK_KEY_PLACEHOLDER";

        /// <summary>
        /// Create a zip file of a File
        /// </summary>
        /// <param name="ZIPFileName">ZIP file name that will be created</param>
        /// <param name="FileToZIP">File to insert into the ZIP</param>
        /// <param name="ExceptionMessage">Eventual exception message</param>
        /// <returns>True if created</returns>
        public static bool ZIPFile(string ZIPFileName, string FileToZIP, out string ExceptionMessage)
        {
            ExceptionMessage = "";
            bool ret = false;
            try
            {
                Zip zip = new Zip();
                if (zip.UnlockComponent(CHILKAT_UNLOCK_KEY_ZIP))
                {
                    // NewZip starts an empty archive bound to the target file name. The file is
                    // written only by WriteZipAndClose, so an early failure leaves nothing on
                    // disk.
                    zip.NewZip(ZIPFileName);
                    // true makes AppendFiles recurse when FileToZIP names a folder or pattern. A
                    // false return is reported with the path in the message.
                    if (zip.AppendFiles(FileToZIP, true))
                    {
                        ret = zip.WriteZipAndClose();
                        if (!ret)
                        {
                            ExceptionMessage = "ZIP failed - zip.WriteZipAndClose()";
                        }
                    }
                    else
                    {
                        ExceptionMessage = "ZIP failed - zip.AppendFiles(" + FileToZIP + ")";
                    }
                }
                else
                {
                    ExceptionMessage = "Failed to UnlockComponent with CHILKAT_UNLOCK_KEY_ZIP!";
                }
            }
            catch (Exception e)
            {
                ExceptionMessage = e.Message;
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Create a zip file of a more file/directory
        /// </summary>
        /// <param name="ZIPFileName">ZIP file name that will be created</param>
        /// <param name="FilesToZIP">File to insert into the ZIP</param>
        /// <returns>True if created</returns>
        public static bool ZIPFiles(string ZIPFileName, List<string> FilesToZIP)
        {
            bool ret = false;
            try
            {
                Zip zip = new Zip();
                if (zip.UnlockComponent(CHILKAT_UNLOCK_KEY_ZIP))
                {
                    zip.NewZip(ZIPFileName);
                    for (int i = 0; i < FilesToZIP.Count; i++)
                    {
                        // GetAttributes throws for a path that does not exist, which abandons the
                        // whole archive through the catch. Folders are appended recursively and
                        // plain files without recursion.
                        FileAttributes attr = File.GetAttributes(FilesToZIP[i]);
                        if ((attr & FileAttributes.Directory) == FileAttributes.Directory)
                            ret = zip.AppendFiles(FilesToZIP[i], true);
                        else
                            ret = zip.AppendFiles(FilesToZIP[i], false);
                        // Stops at the first path that cannot be appended and then skips writing,
                        // so no partial archive is saved. An empty list leaves ret false, so
                        // nothing is written either.
                        if (!ret)
                            break;
                    }
                    if (ret)
                        ret = zip.WriteZipAndClose();
                }
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Unzip a file into a directory having a common password
        /// </summary>
        /// <param name="ZIPFileToUnZIP">File name (complete path) to unzip</param>
        /// <param name="DirectoryToPutUnZIP">Directory where put file unzipped</param>
        /// <param name="Password">Password of the zip file</param>
        /// <returns>True if success</returns>
        public static bool UnZIPFile(string ZIPFileToUnZIP, string DirectoryToPutUnZIP, string Password)
        {
            bool ret = false;
            try
            {
                Zip zip = new Zip();

                if (zip.UnlockComponent(CHILKAT_UNLOCK_KEY_ZIP))
                {
                    bool ok = zip.IsPasswordProtected(ZIPFileToUnZIP);
                    if (zip.OpenZip(ZIPFileToUnZIP))
                    {
                        // An empty password leaves DecryptPassword unset.
                        if (Password != "")
                            zip.DecryptPassword = Password;
                        int verifyJpeg = zip.VerifyPassword();

                        // Extraction goes into a subfolder named after the archive, created first.
                        // For example, directory Out and archive data.zip give Out\data\.
                        string FileOnlyNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(zip.FileName);
                        Directory.CreateDirectory(DirectoryToPutUnZIP + @"\" + FileOnlyNameWithoutExtension + @"\");
                        // UnzipInto returns -1 on failure and otherwise a non-negative count, so
                        // an archive with no entries still counts as success.
                        ret = zip.UnzipInto(DirectoryToPutUnZIP + @"\" + FileOnlyNameWithoutExtension + @"\") != -1;
                    }
                    // Runs whether or not OpenZip succeeded.
                    zip.CloseZip();
                }
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Unzip a file into a directory
        /// </summary>
        /// <param name="ZIPFileToUnZIP">File name to unzip (complete path)</param>
        /// <param name="DirectoryToPutUnZIP">Directory where put unzipped file</param>
        /// <returns>True if success</returns>
        public static bool UnZIPFile(string ZIPFileToUnZIP, string DirectoryToPutUnZIP)
        {
            bool ret = false;
            try
            {
                Zip zip = new Zip();

                if (zip.UnlockComponent(CHILKAT_UNLOCK_KEY_ZIP))
                {
                    if (zip.OpenZip(ZIPFileToUnZIP))
                        ret = zip.Unzip(DirectoryToPutUnZIP) != -1;
                    zip.CloseZip();
                }
            }
            catch (Exception e)
            {
                ret = false;
            }
            return ret;
        }
    }
}
