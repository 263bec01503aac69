namespace Melveto.WCS.Package
{
	/// <summary>
	/// Delagate per la notifica del bootstrap client CISA server che verrà utilizzata anche
	/// per tutti i servizi di terze parti
	/// </summary>
	internal delegate void ChangeStatusCISADeamonDelegate(MainForm.CISADeamonStatus Status);

}
