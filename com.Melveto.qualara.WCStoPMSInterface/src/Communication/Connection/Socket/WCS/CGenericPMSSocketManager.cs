/*
 * Specializes the folder-polling base for the generic PMS link. It watches the RoomData and
 * KeyManage files in the communication path and turns each record into a message through the
 * factory. It passes the selected records to the connection manager singleton according to the
 * file's elaborating rule, and appends each non-empty key response to the KeyResponse file. The
 * base Start sets zCommunicationParameters before it calls InitializeFileToCheckColl, which is why
 * Path can be read there.
 */
using System;
using System.IO;
using System.Collections.Generic;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.FSM;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.WCS
{
	internal class CGenericPMSSocketManager : CFileSocketManager<CGenericPMSBaseMessage, CGenericPMSConnectionManager, 
                                                          CGenericPMSPMSFactory, CGenericPMSCommunicationParameters>
	{
		/// <summary>
		/// Returning a non-empty path makes the base SendMessage write responses. The response file
		/// sits in the same folder the watcher observes, but it is processed only if its configured
		/// name equals one of the two watched names.
		/// </summary>
		protected override String GetFileNameForAnsware()
		{
            return Path.Combine(this.zCommunicationParameters.Path,
                                (CGenericPMSConfiguration.Instance.FileManagerElement.Files["KeyResponse"]).FileName);
		}

        /// <summary>
        /// Watches exactly two files, RoomData and KeyManage, both with no parameter, so their
        /// names are used as configured.
        /// </summary>
        protected override void InitializeFileToCheckColl(CFileManagerElement fileManagerElement)
        {
            CFileARCElement fileRoomDataARCElement = fileManagerElement.Files["RoomData"];
            // The full path built here is what the watcher's event name is compared with through
            // FileToCheckBaseFullName, and what the polling loop checks for existence.
            CFileToCheckProperties roomDataFileToCheckProperties = new CFileToCheckProperties(
                                            Path.Combine(zCommunicationParameters.Path, fileRoomDataARCElement.FileName),
                                            fileRoomDataARCElement, String.Empty);

            zFileNamesToCheckColl.Add(roomDataFileToCheckProperties);

            CFileARCElement fileKeyManageARCElement = fileManagerElement.Files["KeyManage"];
            CFileToCheckProperties keyManageFileToCheckProperties = new CFileToCheckProperties(
                                            Path.Combine(zCommunicationParameters.Path, fileKeyManageARCElement.FileName),
                                            fileKeyManageARCElement, String.Empty);

            zFileNamesToCheckColl.Add(keyManageFileToCheckProperties);
            
        }

        /// <summary>
        /// Each selected record gives one response from ProcessEnterMessage. All responses are
        /// collected before any is written, so they are appended in processing order.
        /// </summary>
        protected override bool ElaborateMessages(CFileToCheckProperties fileToCheckProperties, List<CGenericPMSBaseMessage> messagesToProcess)
        {
            List<CGenericPMSKeyResponseInfoMessage> lResponseMessageColl = new List<CGenericPMSKeyResponseInfoMessage>();

            // Selects which parsed records are processed and in what order. The caller only calls
            // this with at least one message, so index 0 and Count-1 are valid.
            CFileARCElement.FileElaboratingRules lFilePAG = fileToCheckProperties.FileARCElement.ElaboratingRules;

            switch (lFilePAG)
            {
                case CFileARCElement.FileElaboratingRules.OnlyFirst:
                    int lMessageFirstIndexInt = 0;
                    CGenericPMSBaseMessage lMessageAtFirstIndex = messagesToProcess[lMessageFirstIndexInt];

                    lResponseMessageColl.Add(CGenericPMSConnectionManager.Instance.ProcessEnterMessage(lMessageAtFirstIndex));
                    break;

                // For example, with three records only index 2 is processed. The other two are
                // dropped, yet the file is still archived.
                case CFileARCElement.FileElaboratingRules.OnlyLast:
                    int lMessageLastIndexInt = messagesToProcess.Count - 1;
                    CGenericPMSBaseMessage lMessageAtLastIndex = messagesToProcess[lMessageLastIndexInt];

                    lResponseMessageColl.Add(CGenericPMSConnectionManager.Instance.ProcessEnterMessage(lMessageAtLastIndex));
                    break;

                // Records A, B, C are processed as C, B, A.
                case CFileARCElement.FileElaboratingRules.FromLastToFirst:
                    // Reverses the caller's list in place.
                    messagesToProcess.Reverse();
                    foreach (CGenericPMSBaseMessage lMessage in messagesToProcess)
                    {
                        lResponseMessageColl.Add(CGenericPMSConnectionManager.Instance.ProcessEnterMessage(lMessage));
                    }
                    break;

                // Any rule value not listed above falls back to file order.
                case CFileARCElement.FileElaboratingRules.FromFirstToLast:
                default:
                    foreach (CGenericPMSBaseMessage lMessage in messagesToProcess)
                    {
                        lResponseMessageColl.Add(CGenericPMSConnectionManager.Instance.ProcessEnterMessage(lMessage));
                    }
                    break;
            }


            foreach (CGenericPMSKeyResponseInfoMessage lCGenericPMSKeyResponseInfoMessage in lResponseMessageColl)
            {
                // Empty responses are not written to the response file.
                if (!lCGenericPMSKeyResponseInfoMessage.IsEmpty())
                {
                    SendMessage(lCGenericPMSKeyResponseInfoMessage);
                }
            }
            // Always reports success, so the input file is always archived, whatever the
            // processing results.
            return true;
        }

        /// <summary>
        /// A new factory instance is built for each record instead of the shared zFactory. If it
        /// returns null, the base skips that record.
        /// </summary>
        protected override CGenericPMSBaseMessage CreateMessage(CDataMessage dataMessage, CFileARCElement fileARCElement)
        {
            return new CGenericPMSPMSFactory().CreateMessage(dataMessage, fileARCElement);
        }

        /// <summary>
        /// Start calls this once. An exception here is logged as fatal and rethrown by Start, so
        /// the manager never starts.
        /// </summary>
        protected override CFileManagerElement GetCFileManagerElement()
        {
            return CGenericPMSConfiguration.Instance.FileManagerElement;
        }

        /// <summary>
        /// The result is stored in the static directory field read by the shared cleanup timer. For
        /// every manager of this closed type, the last value set is the one the timer uses.
        /// </summary>
        protected override String GetDirectoryToExamine(CGenericPMSCommunicationParameters communicationParameters, CFileManagerElement fileManagerElement)
        {
            // Old-file cleanup works only on KeyManage's archive subfolder under the communication
            // path.
            return Path.Combine(communicationParameters.Path, fileManagerElement.Files["KeyManage"].SubDirectoryToArchive);
        }
    }
}
