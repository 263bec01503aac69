using System;
using BIG.Static.Enum;

namespace BIG.Static
{
    public static partial class AccessControl
    {
        // The read requests of a MAC controller that the access manager's MACDevice (027) polls with (status, PBI
        // status, access data) and the check of a value received on the address a request waits on. They follow
        // GetStringForReadFirmware and GetStringForReadCard: the request byte written to the ACC1 address with
        // the reply on ACC14, or for Tacteo the request carried in the address string (the reply's code) with
        // the reply on that same address; each one marks the controller as waiting for its reply, which the
        // reply's handler clears.
        public partial class BIGTransponderMAC
        {
            private string GetStringForRead(int RequestByte, int ReplyCodeTacteo, MAC_Response Response, out string ToWriteAddress, params byte[] Arguments)
            {
                mMAC_WaitingResponse = Response;
                mMAC_IsWaitingResponse = true;
                if (!IsTacteo)
                {
                    ToWriteAddress = mMAC_ACC1_Address;
                    mMAC_WaitingResponseAddress = mMAC_ACC14_Address;
                    byte[] telegram = new byte[1 + Arguments.Length];
                    telegram[0] = (byte)RequestByte;
                    Arguments.CopyTo(telegram, 1);
                    return BIG.GetHexStringFromByteArray(telegram, true, true);
                }
                ToWriteAddress = "PR." + mPhysicalAddress + ".07." + ReplyCodeTacteo.ToString() + ".01.01.00.00.00";
                mMAC_WaitingResponseAddress = ToWriteAddress;
                return "";
            }

            /// <summary>
            /// Request for the controller status (it tells the transits to read), READ_DEVICE_STATUS.
            /// </summary>
            public string GetStringForReadStatus(out string ToWriteAddress)
            {
                return GetStringForRead(READ_DEVICE_STATUS, SEND_DEVICE_STATUS, MAC_Response.ReadDeviceStatusResponse, out ToWriteAddress);
            }

            /// <summary>
            /// Request for the room (PBI) status, READ_PBI_STATUS.
            /// </summary>
            public string GetStringForReadPBIStatus(out string ToWriteAddress)
            {
                return GetStringForRead(READ_PBI_STATUS, SEND_PBI_STATUS, MAC_Response.ReadPBIStatusResponse, out ToWriteAddress);
            }

            /// <summary>
            /// Request for the next access record (one or two transits), READ_ACC_DATA.
            /// </summary>
            public string GetStringForReadAccData(ref string ToWriteAddress)
            {
                return GetStringForRead(READ_ACC_DATA, SEND_ACC_DATA, MAC_Response.ReadTransitResponse, out ToWriteAddress);
            }

            /// <summary>
            /// Request for the next TransitCount access records, sent two a telegram, READ_ACC_DATA14 followed by the count.
            /// </summary>
            public string GetStringForReadAccData14(int TransitCount, ref string ToWriteAddress)
            {
                return GetStringForRead(READ_ACC_DATA14, SEND_ACC_DATA, MAC_Response.ReadTransitResponse, out ToWriteAddress, (byte)TransitCount);
            }

            /// <summary>
            /// What a value received on Address of the controller InstanceGUID answers, when the controller waits on
            /// that address: by its first byte, the access data (RD_ACC_DATA), the status (RD_DEV_STATUS) or the
            /// firmware version (RD_FIRMWARE_VERSION); NoResponse otherwise.
            /// </summary>
            public MAC_Response CheckResponse(string InstanceGUID, string Address, string Value)
            {
                if (!mMAC_IsWaitingResponse || InstanceGUID != mMAC_InstanceGUID || Address != mMAC_WaitingResponseAddress || string.IsNullOrEmpty(Value))
                    return MAC_Response.NoResponse;
                try
                {
                    byte[] telegram = BIG.GetByteArrayFromHexString(Value, 14);
                    if (telegram.Length == 0)
                        return MAC_Response.NoResponse;
                    switch (telegram[0])
                    {
                        case RD_ACC_DATA:
                            return MAC_Response.ReadTransitResponse;
                        case RD_DEV_STATUS:
                            return MAC_Response.ReadDeviceStatusResponse;
                        case RD_FIRMWARE_VERSION:
                            return MAC_Response.ReadFirmwareResponse;
                    }
                }
                catch (Exception)
                {
                    return MAC_Response.ElaborateResponseException;
                }
                return MAC_Response.NoResponse;
            }
        }
    }
}
