/*
 * Where a server read comes from: the device itself or the cached value.
 */
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace BIGServer3
{
	[GuidAttribute("E21F93DD-AA5B-483F-8230-C61623B8608E")]
	[TypeIdentifier("45af010d-e1ac-4744-8152-7b6435880a98", "BIGServer3.ReadFrom")]
	public enum ReadFrom
	{
		rfDevice,
		rfCache
	}
}
