using BIG.Static.Enum;
using System;
using System.Linq;

namespace Melveto.WCS.Package.AnalyticDevice
{
	/// <summary>
	/// Delegate to pass the necessary information to open the workspace, environment and widget passed from the user
	/// </summary>
	/// <param name="WidgetKind">Parametro per la definizione del widget richiesto</param>
	internal delegate void GoToFunctionAssignmentDelegate(MelvetoWCS_WidgetKind WidgetKind);
}
