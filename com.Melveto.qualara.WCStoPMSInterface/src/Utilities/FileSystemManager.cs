using System;
using System.IO;

namespace com.Melveto.qualara.WCStoPMSInterface.Utilities
{
    /// <summary>
    /// Handles one input file by moving it to a working name before reading it, then archiving it
    /// into a subdirectory with a timestamped name.
    /// </summary>
    class FileSystemManager
    {
        /// <summary>
        /// 31 days of ticks: 31 * 24 * 3600 * 10,000,000 = 26,784,000,000,000.
        /// </summary>
        private const long NUMBER_OF_TICKS_IN_A_MOUNT_LONG = 26784000000000;

        private Boolean zProcessingTheFileB;

        // File to process name
        private FileInfo zProcessingFile;
        /// <summary>
        /// Public name that the file has before processing starts.
        /// </summary>
        private String zFileToProcessFullNameStr = String.Empty;
        /// <summary>
        /// Working name the file has while it is processed; it is the one that gets archived.
        /// </summary>
        private String zProcessingFileFullNameStr = String.Empty;
        //structures to access files
        private FileStream zProcessingFileStream = null;

        /// <summary>
        /// constructor of FileSystemManager
        /// </summary>
        /// <param name="fileToProcessFullNameStr">
        /// full name of the file to process
        /// </param>
        /// <param name="processingFileFullNameStr">
        /// full name of the file while it is being processed
        /// </param> 
        internal FileSystemManager(String fileToProcessFullNameStr, String processingFileFullNameStr)
        {
            zProcessingFileFullNameStr = processingFileFullNameStr;
            zFileToProcessFullNameStr = fileToProcessFullNameStr;
            // the file used to move rename and delete the file
            try
            {
                // A bad path is only logged, leaving the FileInfo null, so later instance methods
                // then fail.
                this.zProcessingFile = new FileInfo(zProcessingFileFullNameStr);
            }
            catch (Exception e)
            {
                CEventLogger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// This method moves the file to the archive subdirectory
        /// </summary>
        /// <param name="archiveSubDirectoryName">the file's archive subdirectory name</param>
        /// <returns>returns true if the file is correctly moved</returns>
        internal static Boolean ArchiveFileToSubDirectory(String fileToArchiveFullName, String archiveSubDirectoryName)
        {
            Boolean returnValue = false;
            String NextArchiveFileName = String.Empty;

            FileInfo myFileToArchive = new FileInfo(fileToArchiveFullName);
            // Replace removes every occurrence of the extension text, not only the trailing one;
            // "a.txt.txt" becomes "a".
            String archivingName = myFileToArchive.Name.Replace(myFileToArchive.Extension, "");
            String subDirectoryFullName = System.IO.Path.Combine(myFileToArchive.DirectoryName, archiveSubDirectoryName);
            String subDirectoryFullNameAndArchivingName = System.IO.Path.Combine(subDirectoryFullName, archivingName);

            do
            {
                // Millisecond timestamp, for example "report.20240101-120000-123.txt"; the loop
                // repeats until the name is free, but the file could still be taken before the
                // move.
                NextArchiveFileName = subDirectoryFullNameAndArchivingName + "." + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + myFileToArchive.Extension;
            } while (File.Exists(NextArchiveFileName));

            try
            {
                // if the archive path does not exist it creates
                if (!Directory.Exists(subDirectoryFullName))
                {
                    Directory.CreateDirectory(subDirectoryFullName);
                }
                if (File.Exists(fileToArchiveFullName))
                {
                    // Up to ten immediate attempts with no pause in between, to ride over a file
                    // briefly held by another process.
                    for (int i = 0; i < 10 && !returnValue; i++)
                    {
                        try
                        {
                            File.Move(fileToArchiveFullName, NextArchiveFileName);
                            returnValue = true;
                        }
                        catch (IOException)
                        {
                            // the file is being used and thus it's impossible to archive it
                        }
                        catch (Exception e)
                        {
                            // Rethrowing this way resets the stack trace; the outer catch logs it
                            // and the method returns false.
                            throw e;
                        }
                    }
                }
                else
                {
                    CEventLogger.Instance.Error("The file to archive: " + fileToArchiveFullName + " - does not exist");
                }
            }
            catch (Exception e)
            {
                CEventLogger.Instance.Exception(e);
            }
            return returnValue;
        }

        /// <summary>
        /// Delete the old files of a given archiving directory.
        /// </summary>
        /// <param name="archivingDirectoryFullNameStr">the archiving directory full name</param>
        /// <returns>returns true if the old files are correctly deleted</returns>
        internal static Boolean DeleteOldFiles(String archivingDirectoryFullNameStr, long expirationMillisecondsLong)
        {
            Boolean successB = false;

            long expirationTicksLong;
            // TicksLong is the Number of ticks for a month in the month standard format
            // TicksLong is the Number of ticks for a millisecond and thus be Millisecond expressed in ticks
            if (expirationMillisecondsLong > 0)
            {
                // Milliseconds become ticks at 10,000 per millisecond; for example 86,400,000 ms
                // (one day) is 864,000,000,000 ticks.
                expirationTicksLong = 10000 * expirationMillisecondsLong;
            }
            else
            {
                // Zero or a negative value selects the 31-day default.
                expirationTicksLong = NUMBER_OF_TICKS_IN_A_MOUNT_LONG;
            }

            try
            {
                DateTime actualDateAndTime = DateTime.Now;

                string[] filesInArchivingDirectory = Directory.GetFiles(archivingDirectoryFullNameStr);
                foreach (string fileInArchivingDirectory in filesInArchivingDirectory)
                {
                    DateTime fileCreationTime = File.GetCreationTime(fileInArchivingDirectory);
                    if (actualDateAndTime.Ticks - fileCreationTime.Ticks > expirationTicksLong)
                    {
                        // GetFiles already gives full paths, so Combine returns the same path
                        // unchanged.
                        File.Delete(Path.Combine(archivingDirectoryFullNameStr, fileInArchivingDirectory));
                    }
                }

                successB = true;
            }
            catch (Exception)
            {
            }

            return successB;
        }

        /// <summary>
        /// This method moves the processing file to the archive subdirectory
        /// </summary>
        /// <param name="archiveSubDirectoryNameStr">the file's archive subdirectory name</param>
        /// <returns>returns true if the file is correctly moved</returns>
        internal Boolean ArchiveFile(String archiveSubDirectoryNameStr)
        {
            Boolean returnValue = false;
            String NextArchiveFileName = String.Empty;

            String subDirectoryFullName = System.IO.Path.Combine(zProcessingFile.DirectoryName, archiveSubDirectoryNameStr);
            String archivingName = zProcessingFile.Name.Replace(zProcessingFile.Extension, "");
            String subDirectoryFullNameAndArchivingName = System.IO.Path.Combine(subDirectoryFullName, archivingName);
            do
            {
                NextArchiveFileName = subDirectoryFullNameAndArchivingName + "." + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + zProcessingFile.Extension;
            } while (File.Exists(NextArchiveFileName));

            try
            {
                // if the archive path does not exist it creates
                if (!Directory.Exists(subDirectoryFullName))
                {
                    Directory.CreateDirectory(subDirectoryFullName);
                }
                if (zProcessingFile.Exists)
                {
                    if (this.zProcessingFileStream != null)
                    {
                        this.zProcessingFileStream.Close();
                        this.zProcessingFileStream = null;
                    }
                    // MoveTo updates this FileInfo to the archive path, so a later ArchiveFile or
                    // ReStartProcessing acts on the archived file.
                    zProcessingFile.MoveTo(NextArchiveFileName);
                    this.zProcessingTheFileB = false;
                    returnValue = true;
                }
                else
                {
                    CEventLogger.Instance.Error("The elaborating file " + this.zProcessingFileFullNameStr + " does not exist");
                }
            }
            catch (Exception e)
            {
                CEventLogger.Instance.Exception(e);
            }
            return returnValue;
        }

        internal String ReadLine()
        {
            return String.Empty;
        }

        internal Boolean ExistFileTOProcess()
        {
            Boolean existB = false;
            if (File.Exists(this.zFileToProcessFullNameStr))
            {
                existB = true;
            }
            return existB;
        }

        internal Boolean StartProcessing()
        {
            Boolean success = false;

            // The move to the working name makes the file invisible under its public name, so a
            // second reader will not pick it up.
            if (ExistFileTOProcess())
            {
                try
                {
                    // file is moved into an inner status that do not allow
                    //other read-write actions
                    File.Move(zFileToProcessFullNameStr, zProcessingFileFullNameStr);
                }
                catch (Exception)
                {
                    // This exception is handled by verifing the actual presence of file 
                    // in the next if
                }
                // Success depends on the working file being present, which also covers a file left
                // over by an earlier run even if this move failed.
                zProcessingFile.Refresh();
                if (zProcessingFile.Exists)
                {
                    // The stream stays open here; it is closed when the file is archived.
                    this.zProcessingFileStream = zProcessingFile.OpenRead();
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Reopens a working file left by an interrupted run without needing the public file.
        /// </summary>
        internal Boolean ReStartProcessing()
        {
            Boolean returnValue = false;
            try
            {
                if (zProcessingFile.Exists)
                {
                    this.zProcessingFileStream = zProcessingFile.OpenRead();
                    returnValue = true;
                }
            }
            catch (Exception e)
            {
                CEventLogger.Instance.Exception(e);
            }
            return returnValue;
        }
    }
}
