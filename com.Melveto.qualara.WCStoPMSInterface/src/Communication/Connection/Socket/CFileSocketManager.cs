/*
 * Watches a directory for input files, turns each file's bytes into messages for a subclass, and
 * archives the file once the subclass accepts them. Start reads the settings, reprocesses files
 * left under an in-progress name, and handles inputs already present. It then blocks in a polling
 * loop while a FileSystemWatcher also reacts to created or changed files; both paths end in
 * InputFileRenameAndElaborate, which is serialized by one static lock. That method may rename the
 * input to a prefixed in-progress name, then FileDataElaboration splits it with the factory's data
 * buffer, builds messages through CreateMessage and archives the file when ElaborateMessages
 * returns true. A shared timer deletes expired archived files once a day.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket
{
    internal abstract class CFileSocketManager<BM, CM, PF, CP> : CAbstractSocketManager
		where BM : IFSMMessage
        where CM : IFileConnectionManager
		where PF : CAbstractPMSFactory, new()
        where CP : class, IFileCommunicationParameters
	{
        /// <summary>
        /// Static, so it serializes renaming and parsing across every instance of the same closed
        /// generic type, including watcher callbacks that run on thread-pool threads beside the
        /// polling loop in Start.
        /// </summary>
        private static object s_Locker = new object();
        private const int TIMER_DUE_TIME_MILLISEC_INT = 60000;
        /// <summary>
        /// 24*60*60*1000 = 86,400,000 ms: after a first run 60 seconds after the type is
        /// initialized, the cleanup repeats once a day.
        /// </summary>
        private const int TIMER_PERIOD_MILLISEC_INT = 24*60*60*1000;
        private static TimerCallback s_timesCallback = DeleteArchivedOldFiles;
        /// <summary>
        /// Created with the type's static fields, before any Start; until Start stores a directory
        /// and a nonzero expiration, each tick of DeleteArchivedOldFiles does nothing.
        /// </summary>
        private static Timer s_tmrWork = new Timer(s_timesCallback, null, TIMER_DUE_TIME_MILLISEC_INT, TIMER_PERIOD_MILLISEC_INT);

        private string zFileWatcherFilter = string.Empty;
        /// <summary>
        /// Defaults only; Start overwrites all three from the configuration before they are used.
        /// </summary>
        private int zSleepBetweenConnectionCheckMilliseconds = 1000;
        private int zMaximumRetriesToMoveFile = 10;
        private int zDelayBetweenRetriesToMoveFileMilliseconds = 100;

        protected CP zCommunicationParameters;
        /// <summary>
        /// Filled by InitializeFileToCheckColl in Start; each entry names one input (a base name
        /// plus an optional parameter) and the configuration that says how to rename and archive
        /// it.
        /// </summary>
        protected List<CFileToCheckProperties> zFileNamesToCheckColl = new List<CFileToCheckProperties>();

        /// <summary>
        /// Static and set by Start, so with several instances of one closed type the last Start
        /// decides which directory and expiration the shared cleanup timer uses.
        /// </summary>
        private static String s_DirectoryToExamineFullName = string.Empty;
        private static long s_FileArchivedExpirationMillisecondsLong = 0;

        /// <summary>
        /// Last write time of the most recently parsed file. ExistingFileElaboration only picks up
        /// files written at or after it, and being static it is shared by all instances of the
        /// closed type.
        /// </summary>
        private static DateTime s_LastCommunicationFileWriteTime = DateTime.MinValue;

        protected CFileSocketManager() : base()
		{
		}

        protected abstract CFileManagerElement GetCFileManagerElement();

        protected abstract String GetDirectoryToExamine(CP communicationParameters, CFileManagerElement fileManagerElement);

        protected abstract void InitializeFileToCheckColl(CFileManagerElement fileManagerElement);

        protected abstract bool ElaborateMessages(CFileToCheckProperties fileToCheckProperties, List<BM> messagesToProcess);

        protected abstract BM CreateMessage(CDataMessage dataMessage, CFileARCElement fileARCElement);

		internal override void Start(ICommunicationParameters communicationParameters)
		{
            // A parameters object of another type is logged, and Start returns without watching
            // anything.
            zCommunicationParameters = communicationParameters as CP;
            if (zCommunicationParameters == null)
            {
                CEventLogger.Instance.Error("Fuond unexpected CommunicationParameters type: " + communicationParameters.GetType().Name);
                return;
            }

            CFileManagerElement fileManagerElement = null;
            try
            {
                // A configuration failure is logged as fatal and rethrown, so Start ends before
                // any file is touched.
                fileManagerElement = GetCFileManagerElement();
            }
            catch (Exception exc)
            {
                CEventLogger.Instance.Fatal("Unable to load Configuration");
                CEventLogger.Instance.Exception(exc);
                throw exc;
            }

            s_DirectoryToExamineFullName = GetDirectoryToExamine(zCommunicationParameters, fileManagerElement);
            // long.Parse and int.Parse throw on a non-numeric value, which aborts Start before the
            // watcher exists. An expiration of 0 disables the archive cleanup.
            s_FileArchivedExpirationMillisecondsLong = long.Parse(fileManagerElement.Settings["FileArchivedExpirationMillisecondsLong"].Value);

            zSleepBetweenConnectionCheckMilliseconds = int.Parse(fileManagerElement.Settings["SleepBetweenConnectionCheckMilliseconds"].Value);
            zMaximumRetriesToMoveFile = int.Parse(fileManagerElement.Settings["MaximumRetriesToMoveFile"].Value);
            zDelayBetweenRetriesToMoveFileMilliseconds = int.Parse(fileManagerElement.Settings["DelayBetweenRetriesToMoveFileMilliseconds"].Value);

            // Order matters here. The file list and zFactory must exist before the startup
            // elaboration, because FileDataElaboration uses the entries and asks zFactory for a
            // data buffer.
            InitializeFileToCheckColl(fileManagerElement);
            zFactory = CreateFactory();
            //2015.10.26 Gestione elaborazione file all'avvio del servizio
            //4495 – WCS-PMS – Gestione file bloccati
            try
            {
                // In-progress files from an earlier run go first, so they are archived before a
                // new input with the same composed name is renamed onto that name. An IOException
                // from either call is swallowed, and the polling loop retries the file.
                PendingFileElaboration();
                ExistingFileElaboration();
            }
            catch (IOException)
            {
                //non fare nulla, il file può già essere stato elaborato
            }
            FileSystemWatcher lFSWatcher = new FileSystemWatcher();

			try
			{
				// An invalid path throws ArgumentException; the manager then stops itself and
				// returns without polling.
				lFSWatcher.Path = zCommunicationParameters.Path;
			}
			catch(ArgumentException exc)
			{
				CEventLogger.Instance.Fatal("Impossible to create watcher for path: " + zCommunicationParameters.Path);
				CEventLogger.Instance.Exception(exc);
				lFSWatcher.Dispose();
				this.Stop();
				return;
			}

			lFSWatcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess | NotifyFilters.CreationTime;
			lFSWatcher.Filter = zFileWatcherFilter;
			// Created and Changed both call OnFileCreated, so a file written in several steps can
			// trigger it more than once. These handlers run on thread-pool threads and contend
			// with the polling loop for s_Locker.
			lFSWatcher.Created += new FileSystemEventHandler(OnFileCreated);
            lFSWatcher.Changed += new FileSystemEventHandler(OnFileCreated);
			lFSWatcher.EnableRaisingEvents = true;

            try
            {
                // Blocks the calling thread, rescanning existing inputs every
                // zSleepBetweenConnectionCheckMilliseconds until Stop clears zSocketAlive or the
                // parameters report IsNull. This also catches files the watcher did not report.
                while (this.zSocketAlive && !this.zCommunicationParameters.IsNull())
                {
                    try
                    {
                        ExistingFileElaboration();
                    }
                    catch (IOException exception)
                    {
                        // An IOException, for example from a file still held open by its writer,
                        // is only traced, and the next pass retries.
                        CEventLogger.Instance.Trace(exception.Message + "\n" + exception.StackTrace);
                    }
                    Thread.Sleep(zSleepBetweenConnectionCheckMilliseconds);
                }
            }
            finally
            {
                // Runs whether the loop ends normally or by an exception, so no watcher events
                // arrive after Start returns.
                lFSWatcher.EnableRaisingEvents = false;
                lFSWatcher.Dispose();
            }
        }

        internal void Dispose()
        {
            // The timer is static, so this stops the cleanup for every instance of the same closed
            // type, and a disposed timer cannot be restarted.
            s_tmrWork.Change(Timeout.Infinite, Timeout.Infinite);
            s_tmrWork.Dispose();
        }

        protected override CAbstractPMSFactory CreateFactory()
        {
            // The new() constraint on PF lets the base build the factory without knowing its
            // concrete type.
            return new PF();
        }

        protected static void DeleteArchivedOldFiles(object state)
        {
            // Skips the cleanup until Start has stored a directory and a nonzero expiration.
            if (!s_DirectoryToExamineFullName.Equals(string.Empty) && s_FileArchivedExpirationMillisecondsLong != 0)
            {
                FileSystemManager.DeleteOldFiles(s_DirectoryToExamineFullName, s_FileArchivedExpirationMillisecondsLong);
            }
        }

        protected void SendMessage(IFSMMessage baseMessage)
        {
            if (baseMessage == null)
            {
                return;
            }

            // An empty name, which the base GetFileNameForAnsware always returns, means no answer
            // is written; a subclass must override it to enable answers.
            String lMessageFileNameString = GetFileNameForAnsware();

            if (!lMessageFileNameString.Equals(string.Empty))
            {
                FileInfo lMessageFileNameFileInfo = new FileInfo(lMessageFileNameString);
                // AppendText creates the file if it is missing and adds one line per message. A
                // write error is logged at debug level, and that message is dropped.
                using (StreamWriter fhOutputMessage = lMessageFileNameFileInfo.AppendText())
                {
                    CEventLogger.Instance.Trace("FileStream opened in write");
                    String lMessageString = baseMessage.getMessageString();

                    try
                    {
                        fhOutputMessage.WriteLine(lMessageString);
                        return;
                    }
                    catch (Exception)
                    {
                        CEventLogger.Instance.Debug("Exception catched and ignored during Writing to StreamWriter on file: " 
                                                    + lMessageFileNameString);
                        return;
                    }
                }
            }
        }

        protected virtual String GetFileNameForAnsware()
        {
            return string.Empty;
        }

        private void PendingFileElaboration()
        {
            // Only entries whose prefixed in-progress file already exists are processed. With no
            // prefix, GetElaboratingFileName returns an empty string, for which File.Exists is
            // false.
            foreach (CFileToCheckProperties lFileToCheckProperties in zFileNamesToCheckColl)
            {
                if (File.Exists(lFileToCheckProperties.GetElaboratingFileName()))
                {
                    try
                    {
                        FileDataElaboration(lFileToCheckProperties.GetElaboratingFileName(), lFileToCheckProperties);
                    }
                    catch (Exception exc)
                    {
                        // Logged and rethrown; Start swallows it only when it is an IOException.
                        CEventLogger.Instance.Exception(exc);
                        throw exc;
                    }
                }
            }

        }

        /// <summary>
        /// Returns one entry per parameter value, all sharing the same base name and ARC element;
        /// an empty list yields an empty collection.
        /// </summary>
        protected List<CFileToCheckProperties> GetFileNameCollForParameterValuesColl(String fileNameToCheck, 
                                                                                     CFileARCElement fileARCElement, 
                                                                                     List<string> parametersColl)
        {
            List<CFileToCheckProperties> compositeFileNamesColl = new List<CFileToCheckProperties>();
            foreach (string lParameterString in parametersColl)
            {
                CFileToCheckProperties lFileToCheckProperties = new CFileToCheckProperties(fileNameToCheck, fileARCElement, lParameterString);
                compositeFileNamesColl.Add(lFileToCheckProperties);
            }

            return compositeFileNamesColl;
        }

        private void ExistingFileElaboration()
        {
            // Processes the oldest input first by last write time, so messages from earlier files
            // reach ElaborateMessages first. File.GetLastWriteTime does not throw for a missing
            // file, so absent entries sort early and are then skipped by the Exists check.
            foreach (CFileToCheckProperties fileToCheckProperties in zFileNamesToCheckColl.OrderBy(f => File.GetLastWriteTime(f.GetFileNameComposed())))
            {
                //verifica elaborazione thread
                if (File.Exists(fileToCheckProperties.GetFileNameComposed()))
                {
                    DateTime operationsFileDateTime = File.GetLastWriteTime(fileToCheckProperties.GetFileNameComposed());
                    // Files older than the last parsed file are left alone; a file with exactly
                    // the same write time is still processed.
                    if (s_LastCommunicationFileWriteTime.CompareTo(operationsFileDateTime) <= 0)
                    {
                        //nuovo file di input
                        InputFileRenameAndElaborate(fileToCheckProperties);
                    }
                }
            }
        }

        private void InputFileRenameAndElaborate(CFileToCheckProperties fileNameToCheck)
        {
            lock (s_Locker)
            {
                // FileInfo.MoveTo updates this object's path, so after a successful rename
                // FullName points to the in-progress file, and that file is what gets parsed
                // below.
                FileInfo lFileToCheck = new FileInfo(fileNameToCheck.GetFileNameComposed());

                if (fileNameToCheck.IsElaboratingFileNameable())
                {
                    // Example: with 10 retries and 100 ms delay, a file held by its writer is
                    // waited on for about one second before it is parsed under its original name.
                    // With MaximumRetriesToMoveFile at 0, the rename is never tried.
                    for (int bRetryNumberInt = 0; bRetryNumberInt < zMaximumRetriesToMoveFile; bRetryNumberInt++)
                    {
                        try
                        {
                            // If the input vanishes between detection and rename, the method
                            // returns without parsing. Other IOExceptions lead to a retry, and any
                            // other exception is logged and rethrown out of the lock.
                            lFileToCheck.MoveTo(fileNameToCheck.GetElaboratingFileName());
                            break;
                        }
                        catch (FileNotFoundException)
                        {
                            //file sparito tra creazione e rinomina
                            //ignora a gestisci
                            return;
                        }
                        catch (IOException)
                        {
                            //attendi e riprova
                            if (!File.Exists(fileNameToCheck.GetElaboratingFileName()))
                            {
                                Thread.Sleep(zDelayBetweenRetriesToMoveFileMilliseconds);
                            }
                            else
                            {
                                // A stale in-progress file with the same name blocks MoveTo, so it
                                // is processed again first; once archived, the next attempt tries
                                // the rename again, else the new file is parsed under its own name.
                                FileDataElaboration(fileNameToCheck.GetElaboratingFileName(), fileNameToCheck);
                                if (File.Exists(fileNameToCheck.GetElaboratingFileName()))
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            CEventLogger.Instance.Exception(exc);
                            throw exc;
                        }
                    }
                }

                // Reached after the rename loop on every path except the vanished-file return and
                // a rethrown exception.
                FileDataElaboration(lFileToCheck.FullName, fileNameToCheck);
            }
        }

        private void FileDataElaboration(string operationsFileFullName, CFileToCheckProperties fileNameToCheck)
		{
			//apertura file elaborazione
			
			bool lWasElaborated = false;
            FileInfo lOperationsFileFileInfo = new FileInfo(operationsFileFullName);
            // Set before reading, so even a file that yields no messages moves the
            // ExistingFileElaboration threshold forward.
            s_LastCommunicationFileWriteTime = lOperationsFileFileInfo.LastWriteTime;

            List<BM> lMessagesToElaborateColl = new List<BM>();

            using (FileStream lOperationsFileStream = lOperationsFileFileInfo.OpenRead())
            {
                CEventLogger.Instance.Trace("FileStream opened in read");

                // The buffer comes from the subclass's factory and decides where one message ends;
                // the file is fed into it in reads of up to 256 bytes.
                IDataBuffer lDataBuffer = zFactory.CreateDataBuffer(1024);
                byte[] lbBuffer = new byte[256];
                int liReadResult = 1;

                while (liReadResult > 0 && lOperationsFileStream.CanRead)
                {
                    try
                    {
                        // Read returns 0 at end of file, which ends the loop.
                        liReadResult = lOperationsFileStream.Read(lbBuffer, 0, lbBuffer.Length);
                    }
                    catch (Exception exc)
                    {
                        CEventLogger.Instance.Debug("Exception catched and ignored during Read from FileStream on file:" + operationsFileFullName +
                                                    " - exception: " + exc.Message);
                    }

                    if (liReadResult > 0)
                    {
                        lDataBuffer.Enqueue(lbBuffer, liReadResult);

                        if (lDataBuffer.HasNext())
                        {
                            while (lDataBuffer.HasNext())
                            {
                                byte[] message = lDataBuffer.Dequeue();

                                // Dequeue can return an empty array, so zero-length results are
                                // skipped. Bytes after the last separator stay in the local buffer
                                // and are not turned into a message when the file ends.
                                if (message.Length != 0)
                                {
                                    CEventLogger.Instance.Trace("Captured a message, try to discover message type");
                                    CDataMessage dataMessage = new CDataMessage(message);
                                    // A null from CreateMessage means the data was not recognized,
                                    // and it is dropped.
                                    BM lMessageToElaborate = CreateMessage(dataMessage, fileNameToCheck.FileARCElement);

                                    if (lMessageToElaborate != null)
                                    {
                                        lMessagesToElaborateColl.Add(lMessageToElaborate);
                                    }
                                }
                            }
                        }
                    }
                }


                if (lMessagesToElaborateColl.Count != 0)
                {
                    CEventLogger.Instance.Trace("Elaborate " + lMessagesToElaborateColl.Count.ToString() + "messages.");
                    // All messages of the file go to the subclass in one call, while the stream is
                    // still open; the result decides whether the file is archived.
                    lWasElaborated = ElaborateMessages(fileNameToCheck, lMessagesToElaborateColl);
                }

            }

            CEventLogger.Instance.Trace("FileStream closed");

			if (lWasElaborated)
			{
				// Archiving happens after the stream is closed, so the file is no longer held open
				// here. A file that produced no messages, or whose messages were not accepted,
				// stays in place; an in-progress file left this way is picked up again by
				// PendingFileElaboration at the next Start.
				FileSystemManager.ArchiveFileToSubDirectory(operationsFileFullName, fileNameToCheck.FileARCElement.SubDirectoryToArchive);
			}
		}

        private void OnFileCreated(object source, FileSystemEventArgs eventArgs)
        {
            try
            {
                CFileManagerElement fileManagerConf = CLeonardoConfiguration.Instance.FileManagerElement;

                foreach (CFileToCheckProperties fileNameToCheck in this.zFileNamesToCheckColl)
                {
                    // eventArgs.Name is the name relative to the watched path. It is compared
                    // case-insensitively with the entry's base name, not its composed name, and
                    // only the first match is processed.
                    if(eventArgs.Name.Equals(fileNameToCheck.FileToCheckBaseFullName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        InputFileRenameAndElaborate(fileNameToCheck);
                        break;
                    }
                }
            }
            catch (IOException exception)
            {
                // Only traced; the polling loop in Start retries the file later.
                CEventLogger.Instance.Trace(exception.Message + "\n" + exception.StackTrace);
            }
			catch (ThreadAbortException)
            {
                CEventLogger.Instance.Debug("Try to stop soket activity");

                // A thread abort during the handler stops the manager, so the polling loop in
                // Start ends.
                this.Stop();
            }
		}

    }
}
