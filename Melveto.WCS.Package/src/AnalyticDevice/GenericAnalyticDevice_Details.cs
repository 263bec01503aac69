/*
 * Base type for analytic device wrappers, holding a parent control and overridable hooks.
 */
using System.Windows.Forms;

namespace Melveto.WCS.Package.AnalyticDevice
{
	public class GenericAnalyticDevice_Details
	{
		public object mEnviroment;
		protected ScrollableControl mParentControl;

		public GenericAnalyticDevice_Details()
		{ }

		private uint returnARGB(uint rgb, uint newAlpha)
		{
			// The alpha moves into the top byte and the colour is added, e.g. alpha 0xFF with
			// 0x00FF00 gives 0xFF00FF00.
			return ((newAlpha << 24) + (rgb));
		}

		public virtual void Dispose()
		{ }

		public virtual void Refresh()
		{ }
	}
}
