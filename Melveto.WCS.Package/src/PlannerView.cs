namespace Melveto.WCS.Package
{
	/// <summary>
	/// Elenco delle planview per la schedulazione
	/// </summary>
	public enum PlannerView
	{
		/// <summary>
		/// Explicit values from 0 to 2.
		/// </summary>
		day = 0,
		time = 1,
		agenda = 2
	}
}
