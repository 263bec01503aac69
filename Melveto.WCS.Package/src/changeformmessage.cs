namespace Melveto.WCS.Package
{
	/// <summary>
	/// Passes the new message text.
	/// </summary>
	internal delegate void changeformmessagecallback(string message);  //thread per cambiare messaggio
}
