namespace com.Melveto.qualara.WCStoPMSInterface.Communication
{
    /// <summary>
    /// A HELPER CLASS for NON-PRINTABLE ASCII CHARACTERS
    /// </summary>
    public class CASCIIHelper
    {
        #region CONST

        /// <summary>
        /// The NULL ASCCI ECHARACTER
        /// 
        ///   Dec : 00
        ///   Symbol: NUL
        /// </summary>
        public const byte NUL_ASCII_byte = 0x00;
        
        /// <summary>
        /// The START OF HEADER ASCII CHARACTER
        /// 
        /// Dec: 01
        /// Symbol: SOH
        /// </summary>
        public const byte SOH_ASCII_byte = 0x01;

        /// <summary>
        /// The START OF TEXT ASCII CHARACTER
        /// 
        /// Dec: 02
        /// Symbol: STX
        /// </summary>
        public const byte STX_ASCII_byte = 0x02;

        /// <summary>
        /// The END OF TEXT ASCII CHARACTER
        /// 
        /// Dec: 03
        /// Symbol: ETX
        /// </summary>
        public const byte ETX_ASCII_byte = 0x03;

        /// <summary>
        /// The END OF TRANSMISSION ASCII
        /// 
        /// Dec: 04
        /// Symbol: EOT
        /// </summary>
        public const byte EOT_ASCII_byte = 0x04;

        /// <summary>
        /// The ENQUERY ASCII ASCII
        /// 
        /// Dec: 05
        /// Symbol: ENQ
        /// </summary>
        public const byte ENQ_ASCII_byte = 0x05;

        /// <summary>
        /// Thein ACKNOWLEDGE ASCII ASCII CHARACTER
        /// 
        /// Dec: 06
        /// Symbol: ACK
        /// </summary>
        public const byte ACK_ASCII_byte = 0x06;
        
        /// <summary>
        /// The BACKSPACE ASCII ASCII CHARACTER
        /// 
        /// Dec: 08
        /// Symbol: BS
        /// </summary>
        public const byte BS_ASCII_byte = 0x08;
        
        /// <summary>
        /// The HORISONTAL TABULATION ASCII ASCII CHARACTER
        /// 
        /// Dec: 09
        /// Symbol: HT
        /// </summary>
        public const byte HT_ASCII_byte = 0x09;

        /// <summary>
        /// The LINE FEED ASCII ASCII CHARACTER
        /// 
        /// Dec: 10
        /// Symbol: LF
        /// </summary>
        public const byte LF_ASCII_byte = 0x0A;

       /// <summary>
        /// The VERTICAL TABULATION TAB ASCII ASCII CHARACTER
        /// 
        /// Dec: 11
        /// Symbol: VT
        /// </summary>
        public const byte VT_ASCII_byte = 0x0B;


       /// <summary>
        /// The FORM FEED ASCII CHARACTER
        /// 
        /// Dec: 12
        /// Symbol: FF
        /// </summary>
        public const byte FF_ASCII_byte = 0x0C;


       /// <summary>
        /// The CARIGGE RETURN ASCII CHARACTER
        /// 
        /// Dec: 13
        /// Symbol: CR
        /// </summary>
        public const byte CR_ASCII_byte = 0x0D;
    
       /// <summary>
        /// The SHIFT OUT ASCII CHARACTER
        /// 
        /// Dec: 14
        /// Symbol: SO
        /// </summary>
        public const byte SO_ASCII_byte = 0x0E;


             /// <summary>
        /// The SHIFT IN ASCII CHARACTER
        /// 
        /// Dec: 15
        /// Symbol: SI
        /// </summary>
        public const byte SI_ASCII_byte = 0x0F;

       /// <summary>
        /// The DATALINK ESCAPE ASCII CHARACTER
        /// 
        /// Dec: 16
        /// Symbol: DLE
        /// </summary>
        public const byte DLE_ASCII_byte = 0x10;

         /// <summary>
        /// The NEGATIVE ACKNOWLEDGE ASCII CHARACTER
        /// 
        /// Dec: 21
        /// Symbol: NAK
        /// </summary>
        public const byte NAK_ASCII_byte = 0x15;

         /// <summary>
        /// The Synchronous idle character
        /// 
        /// Dec: 22
        /// Symbol: SYN
        /// </summary>
        public const byte SYN_ASCII_byte = 0x16;

       /// <summary>
        /// The End of transmission block character
        /// 
        /// Dec: 23
        /// Symbol: ETB
        /// </summary>
        public const byte ETB_ASCII_byte = 0x17;

       /// <summary>
        /// The Cancel CHARACTER
        /// Dec: 24
        /// Symbol: CAN
        /// </summary>
        public const byte CAN_ASCII_byte = 0x18;

       /// <summary>
        /// The END OF MEDIA ASCII CHARACTER
        /// 
        /// Dec: 25
        /// Symbol: EM
        /// </summary>
        public const byte EM_ASCII_byte = 0x19;


      /// <summary>
        /// The SUBSTITUTE ASCII CHARACTER
        /// 
        /// Dec: 26
        /// Symbol: SUB
        /// </summary>
        public const byte SUB_ASCII_byte = 0x1A;
        
             /// <summary>
        /// The ESCAPE KEY ASCII
        /// 
        /// Dec: 27
        /// Symbol: ESC
        /// </summary>
        public const byte ESC_ASCII_byte = 0x1B;
        
        /// <summary>
        /// The DELETE ASCII ASCII CHARACTE
        /// 
        /// Dec: 127
        /// Symbol: DEL
        /// </summary>
        public const byte DEL_ASCII_BYTE = 0x7F;

        #endregion
    }
}
