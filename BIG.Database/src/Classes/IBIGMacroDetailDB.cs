/*
 * Declares one named detail row of a macro, tied to it by IDMacro and classified by Kind. It
 * carries a data format, a Position, a current Value and a separate list of optional values read
 * and written by index. On top of the common save members it adds SaveChanges overloads that take
 * a FixedDetail flag, and it declares three change events.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMacroDetailDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		int IDMacro { get; set; }
		string Name { get; set; }
		MacroDetailKind Kind { get; set; }
		HiLevelDataFormat HiLevelDataFormat { get; set; }
		int Position { get; set; }
		string Value { get; set; }
		int OptionalValuesCount { get; }
		string GetOptionalValue(int Index);
		/// <summary>
		/// Each optional value has its own assigned flag, read by index, alongside the
		/// ValueAssigned property that covers the main Value.
		/// </summary>
		bool GetOptionalValueAssigned(int Index);
		void SetOptionalValue(int Index, string Value);
		bool Fixed { get; set; }
		bool ValueAssigned { get; set; }
		string InstanceGUID_Address { get; set; }
		MacroSignalRaiseEvent RaiseEventMode { get; set; }
		/// <summary>
		/// These overloads put a FixedDetail bool before the username, so overload resolution picks
		/// them only when a bool is passed as the first argument.
		/// </summary>
		bool SaveChanges(bool FixedDetail, string CurrentUsernameEdit);
		bool SaveChanges(bool FixedDetail, string CurrentUsernameEdit, out string ExceptionMessage);
		//EVENT
		event OnMacroInputSignalValueChanged_Handler OnMacroInputSignalValueChanged; //Input
		event OnMacroOptionalInputValueChanged_Handler OnMacroOptionalInputValueChanged; //OptionalInput
		event OnMacroOutputValueChanged_Handler OnMacroOutputValueChanged; //Output & OptionalOutput
	}
}
