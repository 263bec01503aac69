/*
 * Factory for the generic PMS format. It builds line-based CGenericPMSDataBuffer instances and
 * maps a message body to a typed message using the command codes configured for one input file.
 */
using System;
using com.Melveto.qualara.WCStoPMSInterface.Utilities;
using com.Melveto.qualara.WCStoPMSInterface.Configuration;
using com.Melveto.qualara.WCStoPMSInterface.Configuration.Library;
using com.Melveto.qualara.WCStoPMSInterface.Communication.FieldTypes.WCS;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages;
using com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.WCS;

namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Connection.Socket.WCS
{
    class CGenericPMSPMSFactory : CAbstractPMSFactory
	{
		internal override IDataBuffer CreateDataBuffer(int iMaxLength)
		{
			return new CGenericPMSDataBuffer(iMaxLength);
		}

		/// <summary>
		/// The body is assigned to a field built from the record format's command-ID field
		/// definition. That field's Value is then compared case-insensitively with each command
		/// configured for this file, using the code stored under the same key in the global command
		/// configuration. The first match whose key is one of the eight known names returns that
		/// message type, built from the whole body. A match on any other key is skipped and the
		/// search continues, and null is returned when nothing matches.
		/// </summary>
		internal CGenericPMSBaseMessage CreateMessage(CLowBaseMessage message, CFileARCElement fileARCElement)
		{
			String lMessageCommand = message.getBodyDataString();

			String lstrCurrentRecordFormatId = fileARCElement.RecordFormat;
            CRecordFormatARCElement lRecordFormatElementCurrent = CGenericPMSConfiguration.Instance.RecordFormatManagerElement.RecordFormats[lstrCurrentRecordFormatId];
            CGenericPMSBaseField lMessageIDField = new CGenericPMSBaseField(lRecordFormatElementCurrent.Fields[lRecordFormatElementCurrent.CommandIDField]);
			lMessageIDField.Value = lMessageCommand;

			foreach (CCommandElement lCommmandElement in fileARCElement.Commands)
			{
                if (lMessageIDField.Value.Equals(CGenericPMSConfiguration.Instance.CommandsManagerElement.Commands[lCommmandElement.Key].Value,
                                                 StringComparison.InvariantCultureIgnoreCase))
				{
					switch (lCommmandElement.Key)
					{
                        case "CheckIn":
							return new CGenericPMSCheckInMessage(lMessageCommand);
						case "CheckOut":
							return new CGenericPMSCheckOutMessage(lMessageCommand);
						case "CreateReservation":
							return new CGenericPMSCreateReservationMessage(lMessageCommand);
						case "DeleteReservation":
							return new CGenericPMSDeleteReservationMessage(lMessageCommand);
                        case "CreateKey":
                            return new CGenericPMSCreateKeyMessage(lMessageCommand);
						case "ModifyKey":
							return new CGenericPMSModifyKeyMessage(lMessageCommand);
						case "DeleteKey":
							return new CGenericPMSDeleteKeyMessage(lMessageCommand);
                        case "ReadKey":
                            return new CGenericPMSReadKeyMessage(lMessageCommand);
                        default:
                            break;
                    }
				}

			}

            return null;
        }
    }
}
