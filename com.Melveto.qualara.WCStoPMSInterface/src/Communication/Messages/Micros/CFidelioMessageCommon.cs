namespace com.Melveto.qualara.WCStoPMSInterface.Communication.Messages.Micros
{
    /// <summary>
    /// Framing bytes of the Fidelio link: a record travels between STX and ETX, ACK confirms it.
    /// </summary>
    internal static class CFidelioMessageCommon
    {
        internal const byte STX = CASCIIHelper.STX_ASCII_byte;
        internal const byte ETX = CASCIIHelper.ETX_ASCII_byte;
        internal const byte ACK = CASCIIHelper.ACK_ASCII_byte;
    }
}
