/*
 * Supplies the Leonardo data buffer and maps a received message to a typed Leonardo message.
 * CreateMessage reads the message body as a command id and stores it in a field built from the
 * CommandID definition of the file's record format. It then compares the field's value with the
 * configured value of each command the file element lists.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.GestioneAlbergo;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.GestioneAlbergo
{
    internal class CLeonardoPMSFactory: CAbstractPMSFactory
    {
        internal override IDataBuffer CreateDataBuffer(int iMaxLength)
        {
            return new CLeonardoDataBuffer(iMaxLength);
        }
        internal CLeonardoBaseMessage CreateMessage(CLowBaseMessage message, Configuration.Library.CFileARCElement fileARCElement)
        {
            string messageId = message.getBodyDataString();
            string recordFormatName = fileARCElement.RecordFormat;
            // The comparison below uses commandId.Value as read back from this field, not the raw
            // body string.
            CLeonardoBaseField commandId = new CLeonardoBaseField(CLeonardoConfiguration.Instance.RecordFormatManagerElement.RecordFormats[recordFormatName].Fields["CommandID"]);
            commandId.Value = messageId;
            // Commands are tried in configuration order. The first one whose configured value
            // matches and whose key is one of the four handled names wins.
            foreach (Configuration.Library.CCommandElement item in fileARCElement.Commands)
            {
                if (commandId.Value.Equals(CLeonardoConfiguration.Instance.CommandsManagerElement.Commands[item.Key].Value))
                {
                    // A match on any other key falls through the switch, and the loop moves on to
                    // the next command.
                    switch (item.Key)
                    {
                        case "CheckIn":
                            return new CLeonardoCheckInMessage(messageId);
                        case "CheckOut":
                            return new CLeonardoCheckOutMessage(messageId);
                        case "CreateReservation":
                            return new CLeonardoCreateReservationMessage(messageId);
                        case "DeleteReservation":
                            return new CLeonardoDeleteReservationMessage(messageId);
                    }
                }
            }
            // Returns null when no listed command both matches and has a handled key, so callers
            // must handle a null result.
            return null;
        }
    }
}
