namespace com.Melveto.qualara.WCStoPMSInterface.Communication
{
    /// <summary>
    /// Control characters that delimit the records on the PMS channels.
    /// </summary>
    internal enum References : byte
    {
        STX = CASCIIHelper.STX_ASCII_byte,
        ETX = CASCIIHelper.ETX_ASCII_byte,
        ENQ = CASCIIHelper.ENQ_ASCII_byte,
        ACK = CASCIIHelper.ACK_ASCII_byte,
        LF = CASCIIHelper.LF_ASCII_byte,
        CR = CASCIIHelper.CR_ASCII_byte,
        NAK = CASCIIHelper.NAK_ASCII_byte,
    }
}
