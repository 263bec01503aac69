/*
 * Four enums describe the parts of a GUI page: the kinds of component, the horizontal and vertical
 * alignment of their content, and the kinds of property a component has.
 */
using System;
using System.Runtime.InteropServices;

namespace BIG.Static.Enum
{
    [ComVisible(true)]
    public enum GUIComponent
    {
        /// <summary>
        /// Component kinds start at 1, so the default 0 is no kind; AppButton = 17 follows SQLTable
        /// as a value of its own.
        /// </summary>
        CommandButton = 1,
        ScenarioButton = 2,
        SupervisionButton = 3,
        ApplicationButton = 4,
        LinkButton = 5,
        Label = 6,
        Shape = 7,
        ValueBar = 8,
        ValueChart = 9,
        EnvironmentStatus = 10,
        VLCCamera = 11,
        Image = 12,
        Gauge = 13,
        VirtualAccessControl = 14,
        CustomComponent = 15,
        SQLTable = 16,
        // Names used by BIG.Database callers.
        AppButton = 17
    }

    [ComVisible(true)]
    public enum GUIComponentHAlignment
    {
        /// <summary>
        /// Both alignments take implicit values 0 to 2, so an unset field means left or top.
        /// </summary>
        LeftJustify,
        Center,
        RightJustify
    }

    [ComVisible(true)]
    public enum GUIComponentVAlignment
    {
        Top,
        Center,
        Bottom
    }

    [ComVisible(true)]
    public enum GUIPropertyKind
    {
        /// <summary>
        /// Property kinds 0 to 25 are explicit, and SizePosition = 0 is what an unset field holds.
        /// </summary>
        SizePosition = 0,
        String = 1,
        Text = 2,
        Integer = 3,
        IntegerRange = 4,
        Float = 5,
        Date = 6,
        Time = 7,
        Boolean = 8,
        Password = 9,
        Select = 10,
        InstanceGUID = 11,
        Address = 12,
        Color = 13,
        FontFamily = 14,
        DeviceKindCommand = 15,
        DeviceKindState = 16,
        FileSelectImage = 17,
        FileSelectApplication = 18,
        FileSelectSound = 19,
        Scenario = 20,
        CustomInterface = 21,
        Section = 22,
        Environment = 23,
        Chart = 24,
        URL = 25,
        // Names used by BIG.Database callers.
        Image = 26,
        Supervision = 27,
        Enum = 28,
        Animation = 29,
        Event = 30,
        STR = 31,
        SelectItem = 32,
        IgkImage = 33,
        IgkScenario = 34,
        IgkSupervision = 35,
        IgkChart = 36,
        IgkString = 37,
        IgkSelect = 38
    }
}
