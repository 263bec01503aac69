namespace BIGServer3
{
   using System;
   using System.Runtime.InteropServices;
   
   
   /// <summary>
   /// The fixed GUID keeps the enum identity stable for COM interop; the value tells commands apart
   /// from device responses.
   /// </summary>
   [Guid("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
   public enum WriteCase
   {
      
      /// <summary>
      /// wcWrite define a Write case that means a command from SCADA or an automatic command
      /// </summary>
      wcWrite = 0,
      
      /// <summary>
      /// wcReadResponse define a Write case that means a received telegrams from the device. This event happens
      /// also when we use the readRequest method.
      /// </summary>
      wcReadResponse = 1,
   }
}
