/*
 * Declares delegate types that each take a single value (text, integer, double, font, color, image
 * or alignment) and return nothing, grouped by region for the thermostat, top label, header and
 * bottom label of the summary box.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melveto.WCSComponents
{
    /// <summary>
    /// The only public delegate here; every other type in this file is internal to the assembly.
    /// </summary>
    public delegate void SendDoubleValue(double Value);
    
    #region ThermostatSummaryBox

    #region Thermostat
    internal delegate void ThermostatNameCallback(string Text);
    internal delegate void TemperatureCallback(string Text);
    internal delegate void SetPointCallback(string Text);
    internal delegate void ForeColorCurrentTemperatureCallBack(Color Color);


    #endregion Thermostat
    #region Label Top
    internal delegate void StateCallBack(string Text);
    internal delegate void FontStateCallBack(System.Drawing.Font Font);
    internal delegate void ForeColorStateCallBack(System.Drawing.Color Color);
    internal delegate void BackColorStateCallBack(Color Color);
    internal delegate void TextAlignStateCallBack(ContentAlignment Align);
    #endregion Label Top
    #region Header
    internal delegate void HeaderCallBack(string Text);
    /// <summary>
    /// Takes an int despite its name, so a string-taking method cannot be bound to it.
    /// </summary>
    internal delegate void TextIntCallBack(int Text);
    internal delegate void TextCallBack(string Text);
    internal delegate void FontCallBack(Font Font);
    /// <summary>
    /// Same signature as FontCallBack but a distinct type, so an instance of one cannot be assigned
    /// to a variable of the other without building a new delegate.
    /// </summary>
    internal delegate void FontHeaderCallBack(Font Font);
    internal delegate void ForeColorHeaderCallBack(Color Color);
    internal delegate void BackColorHeaderCallBack(Color Color);
    internal delegate void BackImageHeaderCallBack(Image BackImage);
    internal delegate void TextAlignHeaderCallBack(ContentAlignment Align);
    #endregion Header
    #region Label Bottom

    internal delegate void BottomHeaderTextCallBack(string Text);
    #endregion Label Bottom

    #endregion ThermostatSummaryBox
}
