using System;
using System.Collections.Generic;
using BIG.Static.Enum;

namespace BIG.Static
{
    public static partial class AccessControl
    {
        public partial class BIGTransponderMAC
        {
            /// <summary>
            /// Empties the key codes that GetStringForUpdateKeyCodes sends.
            /// </summary>
            public void ClearKeyCodes()
            {
                mMAC_KeyCodes.Clear();
            }

            public void AddKeyCode(UInt64 KeyCode)
            {
                mMAC_KeyCodes.Add(KeyCode);
            }

            /// <summary>
            /// Telegram that adds the key codes to (Add) or deletes them from the white list
            /// (WhiteList) or the black list of the controller: the list command, the operation,
            /// the number of keys, then each key on two bytes, high byte first, as the transits
            /// report them. Written to the ACC1 address.
            /// </summary>
            public string GetStringForUpdateKeyCodes(int Operation, bool WhiteList, bool Add, out string ToWriteAddress)
            {
                int command = WhiteList ? (Add ? WRITE_ADD_KEYS_TO_WHITE_LIST : WRITE_DELETE_KEYS_FROM_WHITE_LIST)
                                        : (Add ? WRITE_ADD_KEYS_TO_BLACK_LIST : WRITE_DELETE_KEYS_FROM_BLACK_LIST);
                List<byte> telegram = new List<byte> { (byte)command, (byte)Operation, (byte)mMAC_KeyCodes.Count };
                foreach (UInt64 keyCode in mMAC_KeyCodes)
                {
                    telegram.Add((byte)((keyCode >> 8) & 0xFF));
                    telegram.Add((byte)(keyCode & 0xFF));
                }
                ToWriteAddress = mMAC_ACC1_Address;
                return BIG.GetHexStringFromByteArray(telegram.ToArray(), true, true);
            }

            /// <summary>
            /// Request for the card the controller holds, as GetStringForReadFirmware does for the
            /// firmware: the READ_KEY byte on the ACC1 address with the reply on ACC14, or for Tacteo
            /// the request carried in the address string with the reply on that same address.
            /// </summary>
            public string GetStringForReadCard(out string ToWriteAddress, out MAC_Response WaitingResponse, out string WaitingResponseAddress)
            {
                WaitingResponse = MAC_Response.ReadCardResponse;
                if (!IsTacteo)
                {
                    ToWriteAddress = mMAC_ACC1_Address;
                    WaitingResponseAddress = mMAC_ACC14_Address;
                    return BIG.GetHexStringFromByteArray(new byte[] { READ_KEY }, true, true);
                }
                ToWriteAddress = "PR." + mPhysicalAddress + ".07." + SEND_KEY_BLOCK1.ToString() + ".01.01.00.00.00";
                WaitingResponseAddress = ToWriteAddress;
                return "";
            }
        }
    }
}
