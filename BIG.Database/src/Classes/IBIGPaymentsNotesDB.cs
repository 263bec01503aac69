/*
 * Declares a payment note for one environment covering StartDate to EndDate, with a registration
 * time, an Amount, free-text Notes and a TempId. Every data field has a Previous_ twin of the same
 * type. Like the other payment interfaces, it has no ToDelete flag.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPaymentsNotesDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IdEnvironment { get; set; }
		DateTime RegistrationDatetime { get; set; }
		DateTime StartDate { get; set; }
		DateTime EndDate { get; set; }
		/// <summary>
		/// Amount is a plain settable double, and nothing here ties it to the amounts of the detail
		/// lines that point to this note through IdPaymentNote.
		/// </summary>
		double Amount { get; set; }
		string Notes { get; set; }
		int TempId { get; set; }
		int Previous_IdEnvironment { get; set; }
		DateTime Previous_RegistrationDatetime { get; set; }
		DateTime Previous_StartDate { get; set; }
		DateTime Previous_EndDate { get; set; }
		double Previous_Amount { get; set; }
		string Previous_Notes { get; set; }
		int Previous_TempId { get; set; }
	}

}
