/*
 * Delegate type passing a row index and an integer value to handlers.
 */
namespace Melveto.WCS.Package
{
	internal delegate void UpdateCustomerPresenceDelegate(int RowIndex, int Value);
}
