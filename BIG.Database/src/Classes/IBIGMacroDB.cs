/*
 * Declares a macro record that holds a binary payload and five lists of named details: input
 * signals, output signals, optional inputs, optional outputs and parameters. Each list follows one
 * pattern: a read-only count, lookup by index or by name, removal by index or by name, and an Add
 * that takes a name, position and data format and returns an int. All lookups hand back
 * BIGMacroDetailDB objects. Only the parameter list leaves out the raise-event mode when adding.
 */
using System;
using BIG.Static.Enum;
using System.Runtime.InteropServices.ComTypes;

namespace BIG.Database.Classes
{
	public interface IBIGMacroDB
	{
		int ID { get; set; }
		string UserNameEdit { get; set; }
		string ConnectionString { get; set; }
		bool ToDelete { get; set; }
		bool SaveChanges(string CurrentUsernameEdit);
		bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
		bool Delete(string CurrentUsernameEdit);
		string Name { get; set; }
		string Description { get; set; }
		string DLLFileName { get; set; }
		string HelpFileName { get; set; }
		/// <summary>
		/// GetByteArray and SetByteArray move the macro's binary content as one whole array, and
		/// neither signature offers partial reads or writes.
		/// </summary>
		byte[] GetByteArray();
		void SetByteArray(byte[] ByteArray);
		/// <summary>
		/// LoadHelpFromFile takes a file path and returns void, so a failure can show up only as an
		/// exception or in state read afterwards.
		/// </summary>
		void LoadHelpFromFile(string FilePath);
		//Macro Signals
		int InputSignalsCount
		{
			get;
		}
		/// <summary>
		/// The index and name overloads are two ways to reach a detail, and the interface does not
		/// say what either returns for an out-of-range index or an unknown name.
		/// </summary>
		BIGMacroDetailDB GetInputSignal(int Index);
		BIGMacroDetailDB GetInputSignal(string InputSignalName);
		void RemoveInputSignal(int Index);
		void RemoveInputSignal(string InputSignalName);
		/// <summary>
		/// The Add methods return an int while the Remove overloads return void, so a removal gives
		/// the caller no sign of whether a matching signal existed.
		/// </summary>
		int AddInputSignal(string InputSignalName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode);
		int OutputSignalsCount
		{
			get;
		}
		BIGMacroDetailDB GetOutputSignal(int Index);
		BIGMacroDetailDB GetOutputSignal(string OutputSignalName);
		void RemoveOutputSignal(int Index);
		void RemoveOutputSignal(string OutputSignalName);
		int AddOutputSignal(string OutputSignalName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode);
		//Macro Optional
		int OptionalInputsCount
		{
			get;
		}
		BIGMacroDetailDB GetOptionalInput(int Index);
		BIGMacroDetailDB GetOptionalInput(string OptionalInputName);
		void RemoveOptionalInput(int Index);
		void RemoveOptionalInput(string OptionalInputName);
		int AddOptionalInput(string OptionalInputName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode);
		int OptionalOutputsCount
		{
			get;
		}
		BIGMacroDetailDB GetOptionalOutput(int Index);
		BIGMacroDetailDB GetOptionalOutput(string OptionalOutputName);
		void RemoveOptionalOutput(int Index);
		void RemoveOptionalOutput(string OptionalOutputName);
		int AddOptionalOutput(string OptionalOutputName, int Position, HiLevelDataFormat HilevelDataFormat, MacroSignalRaiseEvent RaiseEventMode);
		//Macro Parameters
		int ParametersCount
		{
			get;
		}
		BIGMacroDetailDB GetParameter(int Index);
		BIGMacroDetailDB GetParameter(string ParameterName);
		void RemoveParameter(int Index);
		void RemoveParameter(string ParameterName);
		/// <summary>
		/// Unlike the four signal lists, AddParameter takes no MacroSignalRaiseEvent, so a
		/// parameter gets no raise-event mode through this call.
		/// </summary>
		int AddParameter(string ParameterName, int Position, HiLevelDataFormat HilevelDataFormat);
	}
}
