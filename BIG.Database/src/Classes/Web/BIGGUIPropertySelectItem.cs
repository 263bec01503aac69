/*
 * Stores a value and description pair. Every string entering it, by setter or constructor, passes
 * through Conversion.DelphiValueToString first.
 */
using BIG.Database.Classes.Web.Interface;
using BIG.Static;
using System.Runtime.InteropServices;
namespace BIG.Database.Classes.Web
{
	/// <summary>
	/// ClassInterfaceType.None generates no class interface, so COM clients reach this class only
	/// through IBIGGUIPropertySelectItem.
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	public class BIGGUIPropertySelectItem : IBIGGUIPropertySelectItem
	{
		private string description = "";
		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = Conversion.DelphiValueToString(value);
			}
		}
		private string _value = "";
		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = Conversion.DelphiValueToString(value);
			}
		}
		/// <summary>
		/// Value comes before Description in this parameter list.
		/// </summary>
		public BIGGUIPropertySelectItem(string Value, string Description)
		{
			this.description = Conversion.DelphiValueToString(Description);
			this._value = Conversion.DelphiValueToString(Value);
		}
	}
}
