/*
 * Declares a device kind built on IBIGAbstractClassDB: names, states and methods as strings in
 * several numbered variants, on and off images, a default click action, value limits and a gateway
 * kind. States and methods are also handled as objects: a new one can be created, one read by
 * index or by value, and the whole set saved, and one value can drop both its state and method.
 */
using System;
using System.Drawing;
using BIG.Static.Enum;


namespace BIG.Database.Classes
{
    /// <summary>
    /// IComparable requires CompareTo(object), which lets default sorts such as List.Sort order
    /// device kinds.
    /// </summary>
    public interface IBIGDeviceKindDB:IBIGAbstractClassDB, IComparable
    {       

        string UserLanguage { get; set; }

        string Name { get; set; }

        string Name1031 { get; set; }

        string Name1033 { get; set; }

        string Name1034 { get; set; }

        string Name1036 { get; set; }

        string Name1040 { get; set; }

        string States { get; set; }

        string States1031 { get; set; }

        string States1033 { get; set; }

        string States1034 { get; set; }

        string States1036 { get; set; }

        string States1040 { get; set; }

        /// <summary>
        /// StatesCount and MethodsCount are read-only, unlike the settable States and Methods
        /// strings.
        /// </summary>
        int StatesCount { get; }

        string Methods { get; set; }

        string Methods1031 { get; set; }

        string Methods1033 { get; set; }

        string Methods1034 { get; set; }

        string Methods1036 { get; set; }

        string Methods1040 { get; set; }

        int MethodsCount { get; }

        string GatewayDataFormat { get; set; }

        bool IsDefault { get; set; }

        bool Displayed { get; set; }
        
        int IDImageOn { get; set; }
        int IDImagePressed { get; set; }
        string IDImageStates { get; set; }
        int IDImageOff { get; set; }

        /// <summary>
        /// Images are declared three ways: int IDs, BIGImageDB objects and read-only System.Drawing
        /// pictures.
        /// </summary>
        BIGImageDB ImageOn { get; set; }
        BIGImageDB ImageOff { get; set; }

        Image PictureOn { get; }
        Image PictureOff { get; }

        string DefaultClickAction_Language { get; }

        string DefaultClickAction { get; set; }

        string HiLevellDataFormat { get; set; }

        string DefaultValue { get; set; }

        string MinValue { get; set; }

        string MaxValue { get; set; }

        GatewayKind GatewayKind { get; set; }

        bool SystemDefined { get; set; }

        BIGStateDeviceKind GetNewState();
        BIGStateDeviceKind State(int Index);
        BIGStateDeviceKind StateByValue(string Value);
        void SaveStates();

        /// <summary>
        /// Returns whether a new states or methods string passes the check and puts the reason in
        /// Error; the bool first argument says which of the two is checked.
        /// </summary>
        bool CheckNewMethodsString(bool methods, string newMethods, bool AllowChangeValues, out string Error);
        BIGMethodDeviceKind GetNewMethod();
        BIGMethodDeviceKind Method(int Index);
        BIGMethodDeviceKind MethodByValue(string Value);
        void SaveMethods();
        bool DeleteStateAndMethodByValue(string Value);
    }
}
