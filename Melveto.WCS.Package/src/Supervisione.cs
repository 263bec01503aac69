namespace Melveto.WCS.Package
{
	/// <summary>
	/// Enumerazione delle tipologie di vista selezionabili da SupervisionePanel
	/// </summary>
	public enum SupervisionView
	{
		/// <summary>
		/// Undefined is -1, so Base, at 0, is the default value of the type.
		/// </summary>
		Undefined = -1,
		Base = 0,						
		MoveStateboxes = 1,
        DefineTemplateFunctions = 2
    }

	/// <summary>
	/// Enumerazione per la definizione del contesto di visualizzazione di un DetailDataPoint
	/// </summary>
	public enum DetailDataPointSubjet
	{
		/// <summary>
		/// Unknown is 0 and is the default value.
		/// </summary>
		Unknown = 0,
		MasterZone = 1,
		Environment = 2
	}

	/// <summary>
	/// Da utilizzare per evenutali delete / clone environments
	/// </summary>
	public enum TypeSearch
	{
		/// <summary>
		/// The 0 member means undefined and is the default value.
		/// </summary>
		TypeSearchUndefined = 0,
		TypeSearchAccess = 1,
		TypeSearchPresence = 2,
		TypeSearchLogin = 3,
		TypeSearchCommand = 4
	}

}
