/*
 * Declares a payment entity that links an address, an environment, a payment profile and a user,
 * with thousandths, a percentage, and a numerator and denominator held as strings. Several fields
 * have a Previous_ counterpart of the same type. Unlike most sibling interfaces, it has no
 * ToDelete flag.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPaymentsEntitiesDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Description { get; set; }
		int IdAddress { get; set; }
		int IdEnvironment { get; set; }
		int IdPaymentProfile { get; set; }
		double Thousandths { get; set; }
		double Percentage { get; set; }
		/// <summary>
		/// NumeratorPercentage and DenominatorPercentage are strings while Percentage is a double,
		/// so the interface enforces no numeric relation between them.
		/// </summary>
		string NumeratorPercentage { get; set; }
		string DenominatorPercentage { get; set; }
		int IDUser { get; set; }
		/// <summary>
		/// The Previous_ members cover only Description, the three related IDs and Thousandths;
		/// Percentage and IDUser have no counterpart.
		/// </summary>
		string Previous_Description { get; set; }
		int Previous_IdAddress { get; set; }
		int Previous_IdEnvironment { get; set; }
		int Previous_IdPaymentProfile { get; set; }
		double Previous_Thousandths { get; set; }
	}

}
