/*
 * Declares three implicit values: KNX3 is 0, KNX2 is 1, KNXFree is 2.
 */
namespace Melveto.WCS.Package
{
	public enum AddressDuplicateKind
	{
		KNX3,
		KNX2,
		KNXFree
	}
}
