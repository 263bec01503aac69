/*
 * Write priorities passed to server calls; the first four count up from 0, and two markers sit at
 * 255 and 254.
 */
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BIGServer3
{
	[GuidAttribute("3BF8037D-0834-4657-BC86-FDA830B52486")]
	[TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.Priority")]
	public enum Priority
	{
		prSystem,
		prHigh,
		prAlarm,
		prLow,
		prDefault = 255,
		prAsDefined = 254
	}
}
