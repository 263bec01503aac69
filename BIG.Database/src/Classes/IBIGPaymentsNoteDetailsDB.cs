/*
 * Declares one detail line of a payment note, tied to a note and an entity by their IDs. It holds
 * start and end readings with timestamps, a value, a children value, thousandths, a percentage, a
 * unit price, four discounts, an amount and a TempId. Every field except ChildrenValue has a
 * Previous_ twin of the same type, so an implementation can keep an earlier copy beside the
 * current one.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPaymentsNoteDetailsDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IdPaymentNote { get; set; }
		int IdPaymentEntity { get; set; }
		double StartValue { get; set; }
		double EndValue { get; set; }
		/// <summary>
		/// StartValue, EndValue and Value are separate settable doubles, and the interface does not
		/// derive Value from the two readings.
		/// </summary>
		double Value { get; set; }
		DateTime StartValueDatetime { get; set; }
		DateTime EndValueDatetime { get; set; }
		double ChildrenValue { get; set; }
		double Thousandths { get; set; }
		double Percentage { get; set; }
		double UnitPrice { get; set; }
		double Discount1 { get; set; }
		double Discount2 { get; set; }
		double Discount3 { get; set; }
		double Discount4 { get; set; }
		/// <summary>
		/// Amount is stored, not derived here, so it stays consistent with the price and discount
		/// fields only if implementing code keeps them aligned.
		/// </summary>
		double Amount { get; set; }
		/// <summary>
		/// TempId and its Previous_ twin are a second int identifier beside ID, and the interface
		/// gives no rule for when each one is used.
		/// </summary>
		int TempId { get; set; }
		int Previous_IdPaymentNote { get; set; }
		int Previous_IdPaymentEntity { get; set; }
		double Previous_StartValue { get; set; }
		double Previous_EndValue { get; set; }
		double Previous_Value { get; set; }
		DateTime Previous_StartValueDatetime { get; set; }
		DateTime Previous_EndValueDatetime { get; set; }
		double Previous_Thousandths { get; set; }
		double Previous_Percentage { get; set; }
		double Previous_UnitPrice { get; set; }
		double Previous_Discount1 { get; set; }
		double Previous_Discount2 { get; set; }
		double Previous_Discount3 { get; set; }
		double Previous_Discount4 { get; set; }
		double Previous_Amount { get; set; }
		int Previous_TempId { get; set; }
	}

}
