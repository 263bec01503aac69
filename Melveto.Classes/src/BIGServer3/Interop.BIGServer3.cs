/*
 * Mirrors three enums of a COM type library so their values cross the interop boundary as
 * integers.
 */
namespace BIGServer3
{
	/// <summary>
	/// The GUID and TypeIdentifier let the runtime match this enum to the library's own type.
	/// </summary>
	[System.Runtime.InteropServices.Guid("3BF8037D-0834-4657-BC86-FDA830B52486")]
	[System.Runtime.InteropServices.TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.Priority")]
	public enum Priority
	{
		prSystem = 0,
		prHigh = 1,
		prAlarm = 2,
		prLow = 3,
		/// <summary>
		/// Numbers must equal the library's values, not continue the 0 to 3 run.
		/// </summary>
		prDefault = 255,
		prAsDefined = 254,
	}
}
namespace BIGServer3
{
	[System.Runtime.InteropServices.Guid("C143F433-2D24-45D9-809C-790C8B3A4A98")]
	[System.Runtime.InteropServices.TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.TreeKind")]
	public enum TreeKind
	{
		tkUserLoggedTree = 0,
		tkSupportTree = 1,
		tkSupportTree2 = 2,
	}
}
namespace BIGServer3
{
	[System.Runtime.InteropServices.Guid("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
	[System.Runtime.InteropServices.TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.WriteCase")]
	public enum WriteCase
	{
		wcWrite = 0,
		wcReadResponse = 1,
	}
}
