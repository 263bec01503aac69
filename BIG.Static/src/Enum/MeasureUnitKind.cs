/*
 * Kinds of physical quantity, numbered from Length = 1 to Illuminance = 34, so the default 0 names
 * none. Blank lines group them as geometry, mass and time, mechanics, electricity and magnetism,
 * temperature, information and light.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum MeasureUnitKind
    {
        Length = 1,
        Area = 2,
        Volume = 3,
        PianeAngle = 4,
        SolidAngle = 5,

        Mass = 6,
        Time = 7,

        Frequency = 8,
        Speed = 9,
        Flow = 10,
        Acceleration = 11,
        Force = 12,
        Pressure = 13,
        Torque = 14,
        Energy = 15,
        Power = 16,
        Acion = 17,
        DynamicViscosity = 18,
        KinematicViscosity = 19,

        ElectricCurrent = 20,
        ElectricCharge = 21,
        ElectricDipole = 22,
        Voltage = 23,
        ElectricalResistance = 24,
        ElectricalCpacitance = 25,
        MagneticFlux = 26,
        MagneticFluxDensity = 27,
        Inductance = 28,

        Temperature = 29,

        InformationEntropy = 30,

        LuminousIntensity = 31,
        Luminance = 32,
        LuminousFlux = 33,
        /// <summary>
        /// TimeZone = 35 follows Illuminance as a value of its own, apart from Time = 7.
        /// </summary>
        Illuminance = 34,
        // Names used by BIG.Database callers.
        TimeZone = 35
    }
}
