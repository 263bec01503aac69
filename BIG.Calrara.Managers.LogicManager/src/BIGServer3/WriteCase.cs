/*
 * Kind of server write; the macro manager passes wcWrite when forwarding macro outputs.
 */
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BIGServer3
{
	[GuidAttribute("0E297EC6-4AEA-4300-858D-8C7C4763E620")]
	[TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.WriteCase")]
	public enum WriteCase
	{
		wcWrite,
		wcReadResponse
	}
}
