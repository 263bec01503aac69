/*
 * Declares contracts for the web layer's custom interface screens and the components placed on
 * them, with their properties, state images, shape layouts and chart series, plus flat records for
 * devices, history, traces, payment profiles and searches. Each collection is exposed as a count
 * plus an indexed getter, so callers loop up to the count rather than receive a list. Members take
 * and return concrete classes such as BIGComponentGUIProperty and BIGAddress, not the interfaces
 * declared beside them.
 */
using BIG.Database.Classes.Web;

namespace BIG.Database.Classes.Web.Interface
{
    /// <summary>
    /// A placed component: get-only catalogue data such as codes, names, IDs and z-order, plus a
    /// settable custom name, visibility, language and grouping. Properties are read by index or by
    /// code, but unlike state images, shape layouts and chart series they have no add member.
    /// </summary>
    public interface IBIGComponentGUI
    {
        int IDComponent { get; }
        int IDCustomInterfaceComponent { get; }
        int ZIndex { get; }
        string Code { get; }
        string Name { get; }
        string Name1033 { get; }
        string Description { get; }
        string CustomName { get; set; }
        bool Visible { get; set; }
        int PropertiesCount { get; }
        BIGComponentGUIProperty PropertyByIndex(int Index);
        BIGComponentGUIProperty PropertyByCode(string Code);
        int StateImagesCount { get; }
        BIGComponentGUIStateImage StateImageByIndex(int Index);
        void AddStateImage(BIGComponentGUIStateImage StateImage);
        void AddShapeLayout(BIGComponentGUIShapeLayout ShapeLayout);
        int ShapeLayoutsCount { get; }
        BIGComponentGUIShapeLayout ShapeLayoutByIndex(int Index);
        void AddChartSerie(BIGComponentGUIChartSerie ChartSerie);
        int ChartSeriesCount { get; }
        BIGComponentGUIChartSerie ChartSerieByIndex(int Index);
        string UserLanguage { get; set; }
        bool ShowGroups { get; set; }
    }

    /// <summary>
    /// A chart series bound to a data process and an address; its ID, data process, address and
    /// names are get-only, while drawing style, axes, order, legend and visibility are settable.
    /// </summary>
    public interface IBIGComponentGUIChartSerie
    {
        int ID { get; }
        int IDChartSerie { get; set; }
        int IDDataProcess { get; }
        string DataProcessName { get; }
        string Address { get; }
        string InstanceGUID { get; }
        string AddressFullName { get; }
        int Order { get; set; }
        int PenWidth { get; set; }
        /// <summary>
        /// PenColor, PointSize and Transparency are plain ints with no range stated here, while
        /// point style, axes and Kind are limited to enums in BIG.Static.Enum.
        /// </summary>
        int PenColor { get; set; }
        int PointSize { get; set; }
        BIG.Static.Enum.ChartSeriePointStyle PointStyle { get; set; }
        bool PointVisible { get; set; }
        bool StairsInverted { get; set; }
        bool Stairs { get; set; }
        bool Smoothed { get; set; }
        BIG.Static.Enum.ChartYAxis YAxisUsed { get; set; }
        BIG.Static.Enum.ChartXAxis XAxisUsed { get; set; }
        string ChartSerieName { get; }
        string ChartSerieDescription { get; }
        string LegendText { get; set; }
        bool Visible { get; set; }
        bool ShowInLegend { get; set; }
        int Transparency { get; set; }
        BIG.Static.Enum.ChartSerieKind Kind { get; set; }
    }

    /// <summary>
    /// A component property, reachable by Code through PropertyByCode; Kind, DefaultValue and
    /// GroupName are get-only, while the value, image and object fields are settable. It repeats
    /// UserLanguage and ShowGroups from IBIGComponentGUI.
    /// </summary>
    public interface IBIGComponentGUIProperty
    {
        int IDCustomIterfaceComponentProperty { get; }
        int IDComponentProperty { get; }
        int IDGroup { get; }
        string Code { get; }
        string Name { get; }
        string Description { get; }
        BIG.Static.Enum.GUIPropertyKind Kind { get; }
        int PropertySelectItemsCount { get; }
        BIGGUIPropertySelectItem PropertySelectItemByIndex(int Index);
        string DefaultValue { get; }
        string GroupName { get; }
        string Value { get; set; }
        string Base64Image { get; set; }
        string ObjectName { get; set; }
        string UserLanguage { get; set; }
        bool ShowGroups { get; set; }
        int IDImage { get; set; }
        string FormatImage { get; set; }
    }

    /// <summary>
    /// Holds the same RangeOfValues, Value, ValueFrom, ValueTo and bound-inclusion fields as
    /// IBIGComponentGUIStateImage, with values kept as strings; unlike there, every member, ID
    /// included, is settable.
    /// </summary>
    public interface IBIGComponentGUIShapeLayout
    {
        int ID { get; set; }
        string BackColor { get; set; }
        string BorderColor { get; set; }
        bool Transparent { get; set; }
        bool RangeOfValues { get; set; }
        string Value { get; set; }
        string ValueTo { get; set; }
        string ValueFrom { get; set; }
        bool ValueFromIncluded { get; set; }
        bool ValueToIncluded { get; set; }
    }

    /// <summary>
    /// Base64Image is get-only, so this contract cannot replace the picture, while its format,
    /// stretch flag and match fields are settable.
    /// </summary>
    public interface IBIGComponentGUIStateImage
    {
        int ID { get; set; }
        string Base64Image { get; }
        bool StretchImage { get; set; }
        bool RangeOfValues { get; set; }
        string Value { get; set; }
        string ValueTo { get; set; }
        string ValueFrom { get; set; }
        bool ValueFromIncluded { get; set; }
        bool ValueToIncluded { get; set; }
        string FormatImage { get; set; }
    }

    /// <summary>
    /// A custom interface screen: components are added as whole objects and removed by position or
    /// by component ID, while state addresses can only be read. Base64BackgroundImage is get-only
    /// beside the settable IDBackgroundImage.
    /// </summary>
    public interface IBIGCustomInterface
    {
        int ID { get; set; }
        string Name { get; set; }
        int DisplayOrder { get; set; }
        int DisplayOrderMobile { get; set; }
        int RefreshAddressTiming { get; set; }
        bool ShowTooltip { get; set; }
        bool ShowScrollbars { get; set; }
        bool AskForPassword { get; set; }
        bool AllowJump { get; set; }
        bool AllowSound { get; set; }
        string Password { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int IDBackgroundImage { get; set; }
        string Base64BackgroundImage { get; }
        bool BackgroundFullScreen { get; set; }
        int BackgroundVersion { get; set; }
        int ComponentsCount { get; }
        BIGComponentGUI ComponentByIndex(int Index);
        void AddComponent(BIGComponentGUI Component);
        void RemoveComponentByIndex(int Index);
        void RemoveComponentByID(int IDComponent);
        int StateAddressesCount { get; }
        BIGAddress StateAddressByIndex(int Index);
    }

    /// <summary>
    /// A light view of a custom interface with only ID, folder, display order, name and environment
    /// ID, all settable.
    /// </summary>
    public interface IBIGCustomInterfaceSimple
    {
        int ID { get; set; }
        int IDFolder { get; set; }
        int DisplayOrder { get; set; }
        string Name { get; set; }
        int EnvironmentID { get; set; }
    }

    /// <summary>
    /// Read-only search row; Kind and Status are plain ints, so this contract does not fix their
    /// values.
    /// </summary>
    public interface IBIGCustomerStaffSearch
    {
        int ID { get; }
        int Kind { get; }
        string Surname { get; }
        string Name { get; }
        string City { get; }
        int Status { get; }
        int ActiveCards { get; }
    }

    /// <summary>
    /// Every device member is get-only; DeviceFamily is an enum while GatewayKind and DeviceType
    /// are plain ints.
    /// </summary>
    public interface IBIGDevice
    {
        int ID { get; }
        string Description { get; }
        string GatewayDescription { get; }
        string PhysicalAddress { get; }
        string AccessCode { get; }
        string GuestData { get; }
        string ServerConfirmation { get; }
        int GatewayKind { get; }
        string Manufacturer { get; }
        BIG.Static.Enum.DeviceFamily DeviceFamily { get; }
        int DeviceType { get; }
        bool EnablePing { get; }
        int PingDelay { get; }
    }

    public interface IBIGGUIPropertySelectItem
    {
        string Description { get; }
        string Value { get; }
    }

    public interface IBIGGenericItem
    {
        int ID { get; }
        string Name { get; }
    }

    public interface IBIGGenericItemWithParent
    {
        int ID { get; }
        int IDParent { get; }
        string Name { get; }
    }

    /// <summary>
    /// Event, solution and reset moments are each split into Day and Time strings, and the alarm
    /// period comes as three ints for seconds, minutes and hours.
    /// </summary>
    public interface IBIGHistoryAlarm
    {
        int ID { get; }
        int IDTypeAlarmImage { get; }
        int Priority { get; }
        string Day { get; }
        string Time { get; }
        string SolutionDay { get; }
        string SolutionTime { get; }
        int AlarmPeriodSeconds { get; }
        int AlarmPeriodMinutes { get; }
        int AlarmPeriodHours { get; }
        string Description { get; }
        string EnvironmentDescription { get; }
        string RoomNumber { get; }
        string AlarmTypeDescription { get; }
        string Base64Image { get; }
        string UserName { get; }
        string ClientName { get; }
        string SolutionNotes { get; }
        string WorkingOverNotes { get; }
        string SolveLaterUserName { get; }
        string ResetUserName { get; }
        string ResetNotes { get; }
        string ResetDay { get; }
        string ResetTime { get; }
        BIG.Static.Enum.BIGLogicLogState State { get; }
    }

    /// <summary>
    /// Timestamps come only as strings, and Range and RangeUM are plain ints.
    /// </summary>
    public interface IBIGHistoryDataProcess
    {
        int ID { get; }
        string Name { get; }
        int Range { get; }
        int RangeUM { get; }
        string StartTimeStampAsString { get; }
        string EndTimeStampAsString { get; }
        string Value { get; }
    }

    public interface IBIGHistoryLogic
    {
        int ID { get; }
        int Kind { get; }
        string Day { get; }
        string Time { get; }
        string Description { get; }
        string EnvironmentDescription { get; }
        string RoomNumber { get; }
        bool EvaluationValue { get; }
    }

    /// <summary>
    /// ID is get-only; the description, unit price and four discounts are settable, with prices and
    /// discounts held as doubles.
    /// </summary>
    public interface IBIGPaymentProfile
    {
        int ID { get; }
        string Description { get; set; }
        double UnitPrice { get; set; }
        double Discount1 { get; set; }
        double Discount2 { get; set; }
        double Discount3 { get; set; }
        double Discount4 { get; set; }
    }

    /// <summary>
    /// Read-only trace entry whose ten members are all strings, with the timestamp split into day
    /// and time.
    /// </summary>
    public interface IBIGTrace
    {
        string Username { get; }
        string TimestampDay { get; }
        string TimestampTime { get; }
        string Area { get; }
        string Section { get; }
        string Category { get; }
        string SubCategory { get; }
        string Action { get; }
        string Table { get; }
        string Notes { get; }
    }
}
