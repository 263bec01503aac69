namespace Melveto.WCS.Package
{
	/// <summary>
	/// Delegate per la notifica dell'avvio o dello stop del servizio WCS
	/// </summary>
	internal delegate void ChangeStatusWCSServiceDelegate(bool Connected);
}
