/*
 * Holds one entry of an Enum property's select list, a value with its display description, as
 * parsed from 'value:description' text by BIGComponentGUIPropertyDB.
 */
using BIG.Shared.Classes;
using System.Data.SqlClient;
using BIG.Static;

namespace BIG.Database.Classes
{
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BIGGUIPropertySelectItem : IBIGGUIPropertySelectItem
    {
        private string description = "";
        private string _value = "";

        /// <summary>
        /// Descrizione
        /// </summary>
        public string Description { get { return this.description; } set { description = Conversion.DelphiValueToString(value); } }
        /// <summary>
        /// Valore
        /// </summary>
        public string Value { get { return this._value; } set { _value = Conversion.DelphiValueToString(value); } }
        /// <summary>
        /// Costruttore parametrico
        /// </summary>
        public BIGGUIPropertySelectItem(string Value, string Description)
        {
            // The constructor and both setters pass text through Conversion.DelphiValueToString,
            // so stored text takes the same form however it is assigned. Note that the parameter
            // order is Value, then Description.
            this.description = Conversion.DelphiValueToString(Description);
            this._value = Conversion.DelphiValueToString(Value);
        }
    }
}
