/*
 * Declares a payment profile: a description, a UnitPrice, four separate Discount doubles and a
 * Keyword, plus the common ID, audit, connection, ToDelete and save and delete members.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPaymentProfileDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Description { get; set; }
		double UnitPrice { get; set; }
		/// <summary>
		/// The four discounts are independent doubles, and the interface says nothing about how
		/// they combine with UnitPrice.
		/// </summary>
		double Discount1 { get; set; }
		double Discount2 { get; set; }
		double Discount3 { get; set; }
		double Discount4 { get; set; }
		string Keyword { get; set; }
	}

}
