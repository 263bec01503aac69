/*
 * Declares a payment view of an environment. Its identity, description, type, counter count and
 * last payment date are get-only, while NCityUP, UnitCode, Owner and Tenant are settable and go
 * through the single SaveChanges(string) overload.
 */
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGPaymentsEntitiesEnvironments
	{
		int ID { get; }
		string Gateways { get; }
		string NRoom { get; }
		string Description { get; }
		EnvironmentType TypeEnvironment { get; }
		int NumCounter { get; }
		/// <summary>
		/// The last payment date is exposed only as a string, so callers get no DateTime to compare
		/// against.
		/// </summary>
		string DateLastPaymentAsString { get; }
		int NCityUP { get; set; }
		string UnitCode { get; set; }
		string Owner { get; set; }
		string Tenant { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
	}

}
