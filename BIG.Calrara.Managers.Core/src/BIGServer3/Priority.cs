namespace BIGServer3
{
   using System;
   using System.Runtime.InteropServices;
   
   
   /// <summary>
   /// The fixed GUID keeps the enum identity stable for COM interop; prLow is the value used for
   /// data-process refreshes.
   /// </summary>
   [Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
   public enum Priority
   {
      /// <summary>
      /// System priority is the priority used for system update. A refresh with a system priority is performed
      /// regardless of any communication problem because an update by an external
      /// communication media is not necessary.
      /// </summary>
      prSystem = 0,
      
      /// <summary>
      /// High priority reserved for process more important than other. It is available only with some
      /// software licence.
      /// </summary>
      prHigh = 1,
      
      /// <summary>
      /// Alarm priority reserved for alarm generation
      /// </summary>
      prAlarm = 2,
      
      /// <summary>
      /// Low priority is the standard priority for any update process.
      /// </summary>
      prLow = 3,
      
      /// <summary>
      /// Priority defined during variable configuration
      /// </summary>
      prAsDefined = 254,

      /// <summary>
      /// Has no description of its own, unlike the other values.
      /// </summary>
      prDefault = 255
   }
}
