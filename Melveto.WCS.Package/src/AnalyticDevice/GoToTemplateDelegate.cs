namespace Melveto.WCS.Package.AnalyticDevice
{
	/// <summary>
	/// Delegate for passing the necessary information to open the workspace and the environment passed from the user
	/// </summary>
	/// <param name="selectFunction">If the value is true as an infos we have environmentsClickd with AsTemplate Key </param>
	internal delegate void GoToTemplateDelegate(bool selectFunction);
}
