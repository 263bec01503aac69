using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum;
[ComVisible(true)]
/// <summary>
/// Defines the <see cref="HTTPProtocol" />.
/// </summary>
public enum HTTPProtocol
{
    /// <summary>
    /// Http = 0 is the default.
    /// </summary>
    Http,
    Https
}
