/*
 * COM-visible list of software distributions; Unknown is the zero default.
 */
using System.Runtime.InteropServices;

namespace BIG.Static.Enum.License
{
    [ComVisible(true)]
    public enum SoftwareDistribution
    {
        Unknown,

        WelbeRia,

        Nemo,

        Accedo
    }
}
