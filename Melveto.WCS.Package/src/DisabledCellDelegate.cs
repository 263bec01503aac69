/*
 * Predicate type over a DevExpress GridView cell, given row handle and column index.
 */
using DevExpress.XtraGrid.Views.Grid;

namespace Melveto.WCS.Package
{
	public delegate bool DisabledCellDelegate(GridView CurrentView, int RowHandle, int ColIndex);
}
