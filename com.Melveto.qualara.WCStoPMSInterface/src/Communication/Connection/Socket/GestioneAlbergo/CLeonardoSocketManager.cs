/*
 * Adapts the generic file-based socket manager to the Leonardo PMS. It supplies the Leonardo
 * factory and file-manager configuration, registers the files to watch, and hands parsed messages
 * to the Leonardo connection manager. The ReservationInfo file is watched as one entry under the
 * configured path. The CheckInInfo file is expanded with the card-programmer collection from the
 * WCS connection manager. ElaborateMessages picks which of a file's messages to process, and in
 * what order, according to the file element's elaborating rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melveto.Classes;
using System.IO;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Parameters;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using System.Net.Sockets;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.GestioneAlbergo
{
    internal class CLeonardoSocketManager : CFileSocketManager<CLeonardoBaseMessage, CLeonardoConnectionManager, CLeonardoPMSFactory, CLeonardoCommunicationParameters>
    {
        protected override CAbstractPMSFactory CreateFactory()
        {
            return new CLeonardoPMSFactory();
        }

        /// <summary>
        /// Reads zCommunicationParameters, so the parameters must be set before this runs.
        /// </summary>
        protected override void InitializeFileToCheckColl(CFileManagerElement fileManagerElement)
        {
            // Initialize ReservationInfo
            string fileFullPath = Path.Combine(zCommunicationParameters.Path, zCommunicationParameters.ReservationInfoFileName);
            // Registered with an empty parameter, which is later passed to ProcessEnterMessage for
            // each ReservationInfo message.
            CFileToCheckProperties fileToCheckProperties = new CFileToCheckProperties(fileFullPath, fileManagerElement.Files["ReservationInfo"], string.Empty);
            zFileNamesToCheckColl.Add(fileToCheckProperties);

            string fileFullPathForCheckInInfo = Path.Combine(zCommunicationParameters.Path, zCommunicationParameters.CheckInInfoFileName);
            // Initialize CheckInInfo
            zFileNamesToCheckColl.AddRange(GetFileNameCollForParameterValuesColl(fileFullPathForCheckInInfo, fileManagerElement.Files["CheckInInfo"], WCSConnectionManager.Instance.GetPMSCardProgrammersColl()));
        }
       
        protected override CFileManagerElement GetCFileManagerElement()
        {
            return CLeonardoConfiguration.Instance.FileManagerElement;
        }
        protected override string GetDirectoryToExamine(CLeonardoCommunicationParameters communicationParameters, CFileManagerElement fileManagerElement)
        {
            // Uses the parameters passed in rather than the stored ones, and points at the archive
            // subdirectory configured for ReservationInfo under that path.
            return Path.Combine(communicationParameters.Path, fileManagerElement.Files["ReservationInfo"].SubDirectoryToArchive);
        }
        protected override Boolean ElaborateMessages(CFileToCheckProperties fileToCheckProperties, List<CLeonardoBaseMessage> messagesToProcess)
        {
            Boolean enterProcessorResult = false;
            // The rule comes from the file's configuration element and decides which messages
            // reach ProcessEnterMessage, and in what order.
            switch (fileToCheckProperties.FileARCElement.ElaboratingRules)
            {
                case CFileARCElement.FileElaboratingRules.OnlyFirst:
                    // OnlyFirst and OnlyLast index the list directly, so an empty list throws
                    // ArgumentOutOfRangeException.
                    int index = 0;
                    CLeonardoBaseMessage message = messagesToProcess[index];
                    String parameter = fileToCheckProperties.Parameter;
                    enterProcessorResult = CLeonardoConnectionManager.Instance.ProcessEnterMessage(message, parameter);
                    break;
                case CFileARCElement.FileElaboratingRules.OnlyLast:
                    // Picks the final message. For example, with five messages the index is 4.
                    index = messagesToProcess.Count - 1;
                    message = messagesToProcess[index];
                    parameter = fileToCheckProperties.Parameter;
                    enterProcessorResult = CLeonardoConnectionManager.Instance.ProcessEnterMessage(message, parameter);
                    break;
                case CFileARCElement.FileElaboratingRules.FromLastToFirst:
                    // List.Reverse works in place, so the caller's list stays reversed after this
                    // returns.
                    messagesToProcess.Reverse();
                    foreach (CLeonardoBaseMessage _message in messagesToProcess)
                    {
                        parameter = fileToCheckProperties.Parameter;
                        // Each message is processed whatever the earlier results were, and the
                        // returned value reflects only the last call.
                        enterProcessorResult = CLeonardoConnectionManager.Instance.ProcessEnterMessage(_message, parameter);
                    }
                    break;
                case CFileARCElement.FileElaboratingRules.FromFirstToLast:
                // Any rule not listed above is handled like FromFirstToLast.
                default:
                    foreach (CLeonardoBaseMessage _message in messagesToProcess)
                    {
                        parameter = fileToCheckProperties.Parameter;
                        enterProcessorResult = CLeonardoConnectionManager.Instance.ProcessEnterMessage(_message, parameter);
                    }
                    break;
            }
            // Under the looping rules an empty list skips every call and returns false.
            return enterProcessorResult;
        }
        protected override CLeonardoBaseMessage CreateMessage(CDataMessage dataMessage, CFileARCElement fileARCElement)
        {
            // Creates a new factory for each message and delegates to it, returning null when the
            // factory finds no matching command.
            return new CLeonardoPMSFactory().CreateMessage(dataMessage, fileARCElement);
        }
    }
}
