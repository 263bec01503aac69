// Stand-in for the DevExpress WinForms suite (XtraScheduler: storage of appointments/labels/statuses/resources, scheduler control, views, time scales, date navigator), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler
{
    public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }
    public enum SchedulerViewType { Day, Week, Month, Timeline, WorkWeek, FullWeek, Gantt, Agenda, Year }
    public enum SchedulerGroupType { None, Date, Resource }
    public enum UsedAppointmentType { None, Recurring, NonRecurring, All, Custom, ModifiedOccurrence, Appointment }
    public enum MouseWheelScrollAction { Auto, None, ScrollTimeScale, ScrollVertically, SchedulerScrolling, ZoomTimeScale }
    public enum CurrentTimeVisibility { Auto, Always, Never }
    public enum ResourceNavigatorVisibility { Auto, Always, Never }
    public enum TimeIndicatorVisibility { Auto, Always, Never, TodayView, CurrentDate }
    public enum TimeMarkerVisibility { Auto, Always, Never, TodayView }
    public enum NavigationButtonVisibility { Auto, Always, Never }
    public enum AppointmentTimeVisibility { Auto, Always, Never }
    public enum AppointmentSnapToCellsMode { Auto, Always, Never, Disabled }
    public enum AppointmentStatusDisplayType { Never, Time, Bounds }
    public enum AppointmentTimeDisplayType { Auto, Clock, Text }
    public enum ResizedSide { AtStartTime, AtEndTime }

    public class TimeInterval
    {
        public TimeInterval() { }
        public TimeInterval(DateTime start, DateTime end) { Start = start; End = end < start ? start : end; }
        public TimeInterval(DateTime start, TimeSpan duration) : this(start, start + duration) { }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration { get { return End - Start; } }
        public bool Contains(DateTime d) { return d >= Start && d < End; }
        /// <summary>True when the other interval lies wholly inside this one.</summary>
        public bool Contains(TimeInterval interval) { return interval != null && interval.Start >= Start && interval.End <= End; }
        public override string ToString() { return Start + " - " + End; }
    }

    public class WorkTimeInterval
    {
        public WorkTimeInterval() { }
        public WorkTimeInterval(TimeSpan start, TimeSpan end) { Start = start; End = end; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }

    /// <summary>A booking in the storage: start/end, subject, description, label, status, resource.</summary>
    public class Appointment : IBatchUpdateable
    {
        DateTime start, end;
        internal Appointment(AppointmentType type) { Type = type; start = DateTime.Today; end = start.AddMinutes(30); }
        public AppointmentType Type { get; private set; }
        public object Id { get; set; }
        public DateTime Start { get { return start; } set { var d = end - start; start = value; if (end < start) end = start + d; Changed(); } }
        public DateTime End { get { return end; } set { end = value < start ? start : value; Changed(); } }
        public TimeSpan Duration { get { return end - start; } set { End = start + value; } }
        public bool AllDay { get; set; }
        public string Subject { get { return subject; } set { subject = value ?? ""; Changed(); } }
        string subject = "";
        public string Description { get; set; } = "";
        public string Location { get; set; } = "";
        public object LabelKey { get; set; } = 0;
        public object StatusKey { get; set; } = 0;
        public object ResourceId { get; set; } = EmptyResourceId.Id;
        public object Tag { get; set; }
        internal AppointmentStorage Storage;
        int updateCount;
        void Changed() { if (Storage != null && updateCount == 0) Storage.OnChanged(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; Changed(); } }
        public void CancelUpdate() { if (updateCount > 0) updateCount--; }
        public bool IsUpdateLocked { get { return updateCount > 0; } }
        /// <summary>Removes the appointment from its storage.</summary>
        public void Delete() { if (Storage != null) Storage.Remove(this); }
        /// <summary>A new appointment (not in any storage) with the same times, texts, label, status and resource.</summary>
        public Appointment Copy()
        {
            var c = new Appointment(Type) { start = start, end = end, AllDay = AllDay, subject = subject, Description = Description, Location = Location, LabelKey = LabelKey, StatusKey = StatusKey, ResourceId = ResourceId, Tag = Tag };
            return c;
        }
    }


    public static class EmptyResourceId { public static readonly object Id = new object(); }

    /// <summary>An element with a display name and a menu caption (labels, statuses, views, scales, time slots, print styles).</summary>
    public class UserInterfaceObject
    {
        public UserInterfaceObject() { }
        public UserInterfaceObject(object id, string displayName, string menuCaption) { Id = id; DisplayName = displayName; MenuCaption = menuCaption; }
        public object Id { get; protected set; }
        public string DisplayName { get; set; } = "";
        public string MenuCaption { get; set; } = "";
    }

    public class AppointmentLabel : UserInterfaceObject
    {
        public AppointmentLabel(object id, string displayName, string menuCaption, Color color) : base(id, displayName, menuCaption) { Color = color; }
        public Color Color { get; set; }
    }

    public class AppointmentStatus : UserInterfaceObject
    {
        public AppointmentStatus(object id, string displayName, string menuCaption, Color color) : base(id, displayName, menuCaption) { Color = color; }
        public Color Color { get; set; }
    }

    /// <summary>Appointment labels; starts with ids 0-10 (none, important, business, personal, vacation, must attend,
    /// travel required, needs preparation, birthday, anniversary, phone call).</summary>
    public class AppointmentLabelCollection : List<AppointmentLabel>
    {
        public AppointmentLabelCollection()
        {
            var names = new[] { "None", "Important", "Business", "Personal", "Vacation", "Must Attend", "Travel Required", "Needs Preparation", "Birthday", "Anniversary", "Phone Call" };
            for (int i = 0; i < names.Length; i++) Add(new AppointmentLabel(i, names[i], names[i], Color.Empty));
        }
        public AppointmentLabel CreateNewLabel(object id, string displayName, string menuCaption, Color color) { return new AppointmentLabel(id, displayName, menuCaption, color); }
        public AppointmentLabel CreateNewLabel(object id, string displayName) { return new AppointmentLabel(id, displayName, displayName, Color.Empty); }
        internal AppointmentLabel GetById(object id) { return Find(l => DevExpress.Data.ListAccessor.ValuesEqual(l.Id, id)); }
    }

    /// <summary>Appointment statuses; starts with ids 0-4 (free, tentative, busy, out of office, working elsewhere).</summary>
    public class AppointmentStatusCollection : List<AppointmentStatus>
    {
        public AppointmentStatusCollection()
        {
            var names = new[] { "Free", "Tentative", "Busy", "Out Of Office", "Working Elsewhere" };
            for (int i = 0; i < names.Length; i++) Add(new AppointmentStatus(i, names[i], names[i], Color.Empty));
        }
    }

    public class AppointmentBaseCollection : List<Appointment>
    {
        public AppointmentBaseCollection() { }
        public AppointmentBaseCollection(IEnumerable<Appointment> items) : base(items) { }
    }

    /// <summary>The storage's appointments and their labels and statuses.</summary>
    public class AppointmentStorage : IEnumerable<Appointment>
    {
        readonly List<Appointment> items = new List<Appointment>();
        readonly SchedulerStorage owner;
        internal AppointmentStorage(SchedulerStorage owner) { this.owner = owner; }
        public AppointmentLabelCollection Labels { get; } = new AppointmentLabelCollection();
        public AppointmentStatusCollection Statuses { get; } = new AppointmentStatusCollection();
        public int Count { get { return items.Count; } }
        public Appointment this[int index] { get { return items[index]; } }
        public AppointmentBaseCollection Items { get { return new AppointmentBaseCollection(items); } }
        public int Add(Appointment apt) { if (!items.Contains(apt)) { apt.Storage = this; items.Add(apt); OnChanged(); } return items.IndexOf(apt); }
        public void AddRange(Appointment[] apts) { foreach (var a in apts) Add(a); }
        public void Remove(Appointment apt) { if (items.Remove(apt)) { apt.Storage = null; OnChanged(); } }
        public void RemoveAt(int index) { Remove(items[index]); }
        public void Clear() { foreach (var a in items) a.Storage = null; items.Clear(); OnChanged(); }
        public bool Contains(Appointment apt) { return items.Contains(apt); }
        internal void OnChanged() { owner.OnChanged(); }
        public IEnumerator<Appointment> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Resource
    {
        public Resource() { }
        public Resource(object id, string caption) { Id = id; Caption = caption; }
        public object Id { get; set; }
        public string Caption { get; set; } = "";
        public Color Color { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class ResourceStorage : IEnumerable<Resource>
    {
        readonly List<Resource> items = new List<Resource>();
        readonly SchedulerStorage owner;
        internal ResourceStorage(SchedulerStorage owner) { this.owner = owner; }
        public int Count { get { return items.Count; } }
        public Resource this[int index] { get { return items[index]; } }
        public List<Resource> Items { get { return items; } }
        public int Add(Resource r) { items.Add(r); owner.OnChanged(); return items.Count - 1; }
        public void Remove(Resource r) { if (items.Remove(r)) owner.OnChanged(); }
        public void Clear() { items.Clear(); owner.OnChanged(); }
        internal Resource GetResourceById(object id) { return items.FirstOrDefault(r => DevExpress.Data.ListAccessor.ValuesEqual(r.Id, id)); }
        public IEnumerator<Resource> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class PersistentObjectCancelEventArgs : CancelEventArgs
    {
        public PersistentObjectCancelEventArgs(object obj) { Object = obj; }
        public object Object { get; private set; }
    }
    public delegate void PersistentObjectCancelEventHandler(object sender, PersistentObjectCancelEventArgs e);

    /// <summary>Keeps appointments and resources; controls bound to it show them and refresh on every change.</summary>
    public class SchedulerStorage : Component, ISupportInitialize
    {
        int updateCount;
        public SchedulerStorage() { Appointments = new AppointmentStorage(this); Resources = new ResourceStorage(this); }
        public SchedulerStorage(IContainer container) : this() { if (container != null) container.Add(this); }
        public AppointmentStorage Appointments { get; private set; }
        public ResourceStorage Resources { get; private set; }
        public event PersistentObjectCancelEventHandler FilterResource;
        internal event EventHandler Changed;
        public Appointment CreateAppointment(AppointmentType type) { return new Appointment(type); }
        public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end) { return new Appointment(type) { Start = start, End = end }; }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount <= 0) { updateCount = 0; OnChanged(); } }
        public void BeginInit() { BeginUpdate(); }
        public void EndInit() { EndUpdate(); }
        public void RefreshData() { OnChanged(); }
        internal void OnChanged() { if (updateCount == 0 && Changed != null) Changed(this, EventArgs.Empty); }
        internal bool IsResourceVisible(Resource r)
        {
            if (FilterResource == null) return r.Visible;
            var e = new PersistentObjectCancelEventArgs(r);
            FilterResource(this, e);
            return !e.Cancel;
        }
    }

    // ---------- time scales and views

    /// <summary>One unit of a timeline's header (year, month, day, hour …).</summary>
    public abstract class TimeScale : UserInterfaceObject
    {
        protected TimeScale() { }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string DisplayFormat { get; set; }
        public int Width { get; set; } = 50;
        protected virtual string DefaultDisplayFormat { get { return "g"; } }
        protected virtual string DefaultMenuCaption { get { return GetType().Name; } }
        protected virtual TimeSpan SortingWeight { get { return TimeSpan.FromHours(1); } }
        /// <summary>Start of the cell that holds the date.</summary>
        public abstract DateTime Floor(DateTime date);
        protected virtual bool HasNextDate(DateTime date) { return date < DateTime.MaxValue.AddDays(-1); }
        public abstract DateTime GetNextDate(DateTime date);
    }
    public class TimeScaleYear : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "yyyy"; } }
        public override DateTime Floor(DateTime date) { return new DateTime(date.Year, 1, 1); }
        public override DateTime GetNextDate(DateTime date) { return date.AddYears(1); }
    }
    public class TimeScaleQuarter : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "MMM yyyy"; } }
        public override DateTime Floor(DateTime date) { return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1); }
        public override DateTime GetNextDate(DateTime date) { return date.AddMonths(3); }
    }
    public class TimeScaleMonth : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "MMMM yyyy"; } }
        public override DateTime Floor(DateTime date) { return new DateTime(date.Year, date.Month, 1); }
        public override DateTime GetNextDate(DateTime date) { return date.AddMonths(1); }
    }
    public class TimeScaleWeek : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "d"; } }
        public override DateTime Floor(DateTime date) { var d = date.Date; return d.AddDays(-(((int)d.DayOfWeek + 6) % 7)); }
        public override DateTime GetNextDate(DateTime date) { return date.AddDays(7); }
    }
    public class TimeScaleDay : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "d ddd"; } }
        public override DateTime Floor(DateTime date) { return date.Date; }
        public override DateTime GetNextDate(DateTime date) { return date.AddDays(1); }
    }
    public class TimeScaleHour : TimeScale
    {
        protected override string DefaultDisplayFormat { get { return "HH:mm"; } }
        public override DateTime Floor(DateTime date) { return new DateTime(date.Year, date.Month, date.Day, date.Hour, 0, 0); }
        public override DateTime GetNextDate(DateTime date) { return date.AddHours(1); }
    }
    public class TimeScaleFixedInterval : TimeScale
    {
        public TimeScaleFixedInterval() { }
        public TimeScaleFixedInterval(TimeSpan value) { Value = value; }
        public TimeSpan Value { get; set; } = TimeSpan.FromMinutes(15);
        protected override string DefaultDisplayFormat { get { return "t"; } }
        public override DateTime Floor(DateTime date) { long t = Math.Max(1, Value.Ticks); return new DateTime(date.Ticks / t * t); }
        public override DateTime GetNextDate(DateTime date) { return date + Value; }
    }

    public class TimeScaleCollection : List<TimeScale> { }

    public class TimeRuler
    {
        public bool UseClientTimeZone { get; set; } = true;
        public bool Visible { get; set; } = true;
        public string Caption { get; set; } = "";
    }
    public class TimeRulerCollection : List<TimeRuler> { }

    public class TimeSlot : UserInterfaceObject
    {
        public TimeSlot(TimeSpan value, string displayName) { Value = value; DisplayName = displayName; MenuCaption = displayName; }
        public TimeSpan Value { get; set; }
    }
    /// <summary>Time slots of a day view; starts with 60, 30, 15, 10, 6 and 5 minutes.</summary>
    public class TimeSlotCollection : List<TimeSlot>
    {
        public TimeSlotCollection()
        {
            foreach (var m in new[] { 60, 30, 15, 10, 6, 5 }) Add(new TimeSlot(TimeSpan.FromMinutes(m), m + " Minutes"));
        }
    }

    public class SchedulerColorSchema
    {
        public Color Cell { get; set; }
        public Color CellBorder { get; set; }
        public Color CellBorderDark { get; set; }
        public Color CellLight { get; set; }
        public Color CellLightBorder { get; set; }
        public Color CellLightBorderDark { get; set; }
    }
    public class SchedulerColorSchemaCollection : List<SchedulerColorSchema> { }

    public class AppointmentDisplayOptions
    {
        public AppointmentTimeVisibility StartTimeVisibility { get; set; }
        public AppointmentTimeVisibility EndTimeVisibility { get; set; }
        public AppointmentSnapToCellsMode SnapToCellsMode { get; set; }
        public AppointmentStatusDisplayType StatusDisplayType { get; set; }
        public AppointmentTimeDisplayType TimeDisplayType { get; set; }
        public int AppointmentHeight { get; set; }
        public bool ShowRecurrence { get; set; } = true;
    }
    public class TimeIndicatorDisplayOptions { public TimeIndicatorVisibility Visibility { get; set; } }
    public class SelectionBarOptions { public bool Visible { get; set; } = true; }

    public class SchedulerViewAppearance : BaseAppearanceCollection
    {
        public AppearanceObject Appointment { get { return Get("Appointment"); } }
        public AppearanceObject AlternateHeaderCaption { get { return Get("AlternateHeaderCaption"); } }
        public AppearanceObject AlternateHeaderCaptionLine { get { return Get("AlternateHeaderCaptionLine"); } }
        public AppearanceObject HeaderCaption { get { return Get("HeaderCaption"); } }
        public AppearanceObject HeaderCaptionLine { get { return Get("HeaderCaptionLine"); } }
        public AppearanceObject NavigationButton { get { return Get("NavigationButton"); } }
        public AppearanceObject NavigationButtonDisabled { get { return Get("NavigationButtonDisabled"); } }
        public AppearanceObject ResourceHeaderCaption { get { return Get("ResourceHeaderCaption"); } }
        public AppearanceObject ResourceHeaderCaptionLine { get { return Get("ResourceHeaderCaptionLine"); } }
        public AppearanceObject Selection { get { return Get("Selection"); } }
    }

    /// <summary>A way of showing the control's interval: the interval length follows the view type.</summary>
    public class SchedulerViewBase : UserInterfaceObject
    {
        internal SchedulerViewBase(SchedulerControl control, SchedulerViewType type) { Control = control; Type = type; }
        internal SchedulerControl Control;
        public SchedulerViewType Type { get; private set; }
        public bool Enabled { get; set; } = true;
        public string ShortDisplayName { get; set; } = "";
        public SchedulerViewInfo ViewInfo { get { return viewInfo ?? (viewInfo = new SchedulerViewInfo(Control)); } }
        SchedulerViewInfo viewInfo;
        public SchedulerViewAppearance Appearance { get; } = new SchedulerViewAppearance();
        public AppointmentDisplayOptions AppointmentDisplayOptions { get; } = new AppointmentDisplayOptions();
        public TimeIndicatorDisplayOptions TimeIndicatorDisplayOptions { get; } = new TimeIndicatorDisplayOptions();
        public NavigationButtonVisibility NavigationButtonVisibility { get; set; }
        public bool ShowMoreButtons { get; set; } = true;
        public SchedulerGroupType GroupType { get; set; }
        /// <summary>Moves the control's visible interval to the interval's start.</summary>
        public void GotoTimeInterval(TimeInterval interval) { if (interval != null) Control.Start = interval.Start; }
        /// <summary>Appointments in the visible interval.</summary>
        public AppointmentBaseCollection GetAppointments() { return Control.VisibleAppointments(); }
        public void SelectAppointment(Appointment apt) { Control.SelectAppointmentCore(apt); }
    }

    public class DayView : SchedulerViewBase
    {
        internal DayView(SchedulerControl c, SchedulerViewType t) : base(c, t) { }
        public int DayCount { get; set; } = 1;
        public TimeSpan TimeScale { get; set; } = TimeSpan.FromMinutes(30);
        public TimeRulerCollection TimeRulers { get; } = new TimeRulerCollection();
        public TimeSlotCollection TimeSlots { get; } = new TimeSlotCollection();
        public TimeMarkerVisibility TimeMarkerVisibility { get; set; }
        public bool ShowAllDayArea { get; set; } = true;
    }
    public class WorkWeekView : DayView { internal WorkWeekView(SchedulerControl c, SchedulerViewType t) : base(c, t) { } }
    public class FullWeekView : DayView { internal FullWeekView(SchedulerControl c) : base(c, SchedulerViewType.FullWeek) { } }
    public class WeekView : SchedulerViewBase { internal WeekView(SchedulerControl c) : base(c, SchedulerViewType.Week) { } }
    public class MonthView : SchedulerViewBase { internal MonthView(SchedulerControl c) : base(c, SchedulerViewType.Month) { } }
    public class YearView : SchedulerViewBase { internal YearView(SchedulerControl c) : base(c, SchedulerViewType.Year) { } public bool UseOptimizedScrolling { get; set; } }
    public class AgendaView : SchedulerViewBase { internal AgendaView(SchedulerControl c) : base(c, SchedulerViewType.Agenda) { } }
    public class TimelineView : SchedulerViewBase
    {
        internal TimelineView(SchedulerControl c, SchedulerViewType t) : base(c, t) { }
        public TimeScaleCollection Scales { get; } = new TimeScaleCollection();
        public int FirstVisibleResourceIndex { get; set; }
        public int ResourcesPerPage { get; set; }
        public int GroupSeparatorWidth { get; set; }
        public SelectionBarOptions SelectionBar { get; } = new SelectionBarOptions();
        public WorkTimeInterval WorkTime { get; set; } = new WorkTimeInterval(TimeSpan.Zero, TimeSpan.FromHours(24));
    }
    /// <summary>Gantt view; its scales start as year, quarter, month, week, day, hour and 15 minutes.</summary>
    public class GanttView : TimelineView
    {
        internal GanttView(SchedulerControl c) : base(c, SchedulerViewType.Gantt)
        {
            Scales.AddRange(new TimeScale[] { new TimeScaleYear(), new TimeScaleQuarter(), new TimeScaleMonth(), new TimeScaleWeek(), new TimeScaleDay(), new TimeScaleHour(), new TimeScaleFixedInterval(TimeSpan.FromMinutes(15)) });
        }
    }

    public class SchedulerViewRepository
    {
        internal SchedulerViewRepository(SchedulerControl c)
        {
            DayView = new DayView(c, SchedulerViewType.Day); WorkWeekView = new WorkWeekView(c, SchedulerViewType.WorkWeek); FullWeekView = new FullWeekView(c);
            WeekView = new WeekView(c); MonthView = new MonthView(c); YearView = new YearView(c); AgendaView = new AgendaView(c);
            TimelineView = new TimelineView(c, SchedulerViewType.Timeline); GanttView = new GanttView(c);
        }
        public DayView DayView { get; private set; }
        public WorkWeekView WorkWeekView { get; private set; }
        public FullWeekView FullWeekView { get; private set; }
        public WeekView WeekView { get; private set; }
        public MonthView MonthView { get; private set; }
        public YearView YearView { get; private set; }
        public AgendaView AgendaView { get; private set; }
        public TimelineView TimelineView { get; private set; }
        public GanttView GanttView { get; private set; }
        internal SchedulerViewBase this[SchedulerViewType t]
        {
            get
            {
                switch (t)
                {
                    case SchedulerViewType.Day: return DayView;
                    case SchedulerViewType.WorkWeek: return WorkWeekView;
                    case SchedulerViewType.FullWeek: return FullWeekView;
                    case SchedulerViewType.Week: return WeekView;
                    case SchedulerViewType.Month: return MonthView;
                    case SchedulerViewType.Year: return YearView;
                    case SchedulerViewType.Agenda: return AgendaView;
                    case SchedulerViewType.Gantt: return GanttView;
                    default: return TimelineView;
                }
            }
        }
    }

    public class SchedulerOptionsBehavior
    {
        public MouseWheelScrollAction MouseWheelScrollAction { get; set; }
        public CurrentTimeVisibility ShowCurrentTime { get; set; }
        public bool ShowRemindersForm { get; set; } = true;
    }
    public class SchedulerOptionsCustomization
    {
        public UsedAppointmentType AllowAppointmentDrag { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDragBetweenResources { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentResize { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDelete { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowInplaceEditor { get; set; } = UsedAppointmentType.All;
        public bool AllowAppointmentMultiSelect { get; set; } = true;
    }
    public class NavigationButtonOptions
    {
        public NavigationButtonVisibility Visibility { get; set; }
        public string PrevCaption { get; set; } = "";
        public string NextCaption { get; set; } = "";
    }
    public class ResourceHeaderOptions
    {
        public int Height { get; set; }
        public bool RotateCaption { get; set; } = true;
    }
    public class SchedulerOptionsView
    {
        public NavigationButtonOptions NavigationButtons { get; } = new NavigationButtonOptions();
        public ResourceHeaderOptions ResourceHeaders { get; } = new ResourceHeaderOptions();
    }
    public class ResourceNavigatorButton { public bool Visible { get; set; } = true; }
    public class ResourceNavigatorButtons
    {
        public ResourceNavigatorButton Append { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton First { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton Last { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton Next { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton NextPage { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton Prev { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton PrevPage { get; } = new ResourceNavigatorButton();
        public ResourceNavigatorButton Remove { get; } = new ResourceNavigatorButton();
    }
    public class ResourceNavigator
    {
        public ResourceNavigatorButtons Buttons { get; } = new ResourceNavigatorButtons();
        public bool ShowToolTips { get; set; } = true;
        public ResourceNavigatorVisibility Visibility { get; set; }
    }
    public class DateNavigationBarOptions { public bool Visible { get; set; } = true; }
    public class SchedulerPrintStyle : UserInterfaceObject
    {
        public SchedulerPrintStyle(string name) : base(name, name, name) { }
    }
    /// <summary>Print styles of a scheduler: daily, weekly, monthly, tri-fold, calendar details, memo.</summary>
    public class SchedulerPrintStyleCollection : List<SchedulerPrintStyle>
    {
        public SchedulerPrintStyleCollection()
        {
            foreach (var n in new[] { "Daily Style", "Weekly Style", "Monthly Style", "Tri-fold Style", "Calendar Details Style", "Memo Style" }) Add(new SchedulerPrintStyle(n));
        }
    }

    public class SchedulerAppearance : SchedulerViewAppearance { }

    // ---------- event args

    public class AppointmentEventArgs : EventArgs
    {
        public AppointmentEventArgs(Appointment apt) { Appointment = apt; }
        public Appointment Appointment { get; private set; }
    }
    public class AppointmentOperationEventArgs : AppointmentEventArgs
    {
        public AppointmentOperationEventArgs(Appointment apt) : base(apt) { }
        public bool Allow { get; set; } = true;
    }
    public delegate void AppointmentOperationEventHandler(object sender, AppointmentOperationEventArgs e);

    public class AppointmentDragEventArgs : EventArgs
    {
        public AppointmentDragEventArgs(Appointment source, Appointment edited, TimeInterval hitInterval) { SourceAppointment = source; EditedAppointment = edited; HitInterval = hitInterval; }
        public Appointment SourceAppointment { get; private set; }
        public Appointment EditedAppointment { get; private set; }
        public TimeInterval HitInterval { get; private set; }
        public bool Allow { get; set; } = true;
        public bool Handled { get; set; }
    }
    public delegate void AppointmentDragEventHandler(object sender, AppointmentDragEventArgs e);

    public class AppointmentResizeEventArgs : EventArgs
    {
        public AppointmentResizeEventArgs(Appointment source, Appointment edited, ResizedSide side) { SourceAppointment = source; EditedAppointment = edited; ResizedSide = side; }
        public Appointment SourceAppointment { get; private set; }
        public Appointment EditedAppointment { get; private set; }
        public ResizedSide ResizedSide { get; private set; }
        public bool Allow { get; set; } = true;
        public bool Handled { get; set; }
    }
    public delegate void AppointmentResizeEventHandler(object sender, AppointmentResizeEventArgs e);

    public class AppointmentFormEventArgs : AppointmentEventArgs
    {
        public AppointmentFormEventArgs(Appointment apt) : base(apt) { }
        public bool Handled { get; set; }
    }
    public delegate void AppointmentFormEventHandler(object sender, AppointmentFormEventArgs e);

    public class AppointmentDisplayTextEventArgs : AppointmentEventArgs
    {
        public AppointmentDisplayTextEventArgs(Appointment apt, string text, string description) : base(apt) { Text = text; Description = description; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
    public delegate void AppointmentDisplayTextEventHandler(object sender, AppointmentDisplayTextEventArgs e);

    public class AppointmentViewInfoCustomizingEventArgs : EventArgs
    {
        public AppointmentViewInfoCustomizingEventArgs(AppointmentViewInfo viewInfo) { ViewInfo = viewInfo; }
        public AppointmentViewInfo ViewInfo { get; private set; }
    }
    public delegate void AppointmentViewInfoCustomizingEventHandler(object sender, AppointmentViewInfoCustomizingEventArgs e);

    /// <summary>Raised when an element is painted; DrawDefault paints it the standard way, Handled skips the standard painting.</summary>
    public class CustomDrawObjectEventArgs : EventArgs
    {
        readonly Action drawDefault;
        public CustomDrawObjectEventArgs(GraphicsCache cache, ObjectInfoArgs objectInfo, Rectangle bounds, Action drawDefault) { Cache = cache; ObjectInfo = objectInfo; Bounds = bounds; this.drawDefault = drawDefault; }
        public GraphicsCache Cache { get; private set; }
        public Graphics Graphics { get { return Cache.Graphics; } }
        public ObjectInfoArgs ObjectInfo { get; private set; }
        public Rectangle Bounds { get; private set; }
        public bool Handled { get; set; }
        public void DrawDefault() { if (drawDefault != null) drawDefault(); }
    }
    public delegate void CustomDrawObjectEventHandler(object sender, CustomDrawObjectEventArgs e);

    public class CustomizeAppointmentFlyoutEventArgs : AppointmentEventArgs
    {
        public CustomizeAppointmentFlyoutEventArgs(Appointment apt) : base(apt) { Start = apt.Start; End = apt.End; Subject = apt.Subject; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void CustomizeAppointmentFlyoutEventHandler(object sender, CustomizeAppointmentFlyoutEventArgs e);

    public class SchedulerPopupMenu : DXPopupMenu { }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(SchedulerPopupMenu menu) { Menu = menu; }
        public SchedulerPopupMenu Menu { get; set; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    /// <summary>Shows the storage's appointments that fall in the visible interval in a list (grouped by resource when
    /// grouping by resource); selection, double click, context menu, display text and appointment drawing go through
    /// the scheduler's events.</summary>
    public class SchedulerControl : Control, ISupportInitialize
    {
        readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, OwnerDraw = true };
        SchedulerStorage storage;
        DateTime start = DateTime.Today;
        SchedulerViewType activeViewType = SchedulerViewType.Day;
        bool initializing, filling;
        readonly List<Appointment> selected = new List<Appointment>();
        public SchedulerControl()
        {
            Views = new SchedulerViewRepository(this);
            Controls.Add(list);
            list.Columns.Add("", 120); list.Columns.Add("", 110); list.Columns.Add("", 110); list.Columns.Add("", 200);
            list.SelectedIndexChanged += (s, e) => { if (!filling) SyncSelection(); };
            list.DoubleClick += (s, e) => { if (selected.Count == 0) return; var a = new AppointmentFormEventArgs(selected[0]); if (EditAppointmentFormShowing != null) EditAppointmentFormShowing(this, a); OnDoubleClick(e); };
            list.MouseDown += (s, e) => OnMouseDown(e);
            list.MouseUp += (s, e) =>
            {
                OnMouseUp(e);
                if (e.Button != MouseButtons.Right) return;
                var menu = new SchedulerPopupMenu();
                var pe = new PopupMenuShowingEventArgs(menu);
                if (PopupMenuShowing != null) PopupMenuShowing(this, pe);
                if (pe.Menu != null && pe.Menu.Items.Count > 0) pe.Menu.Show(list, e.Location);
            };
            list.MouseClick += (s, e) => OnMouseClick(e);
            list.MouseWheel += (s, e) => OnMouseWheel(e);
            list.DrawColumnHeader += (s, e) => e.DrawDefault = true;
            list.DrawItem += (s, e) => { };
            list.DrawSubItem += List_DrawSubItem;
            Size = new Size(400, 300);
        }

        public event AppointmentDragEventHandler AppointmentDrag;
        public event AppointmentDragEventHandler AppointmentDrop;
        public event AppointmentResizeEventHandler AppointmentResized;
        public event AppointmentOperationEventHandler AllowAppointmentDrag;
        public event AppointmentOperationEventHandler AllowAppointmentDragBetweenResources;
        public event AppointmentOperationEventHandler AllowAppointmentResize;
        public event AppointmentViewInfoCustomizingEventHandler AppointmentViewInfoCustomizing;
        public event CustomDrawObjectEventHandler CustomDrawAppointment;
        public event CustomDrawObjectEventHandler CustomDrawResourceHeader;
        public event CustomDrawObjectEventHandler CustomDrawTimeCell;
        public event CustomizeAppointmentFlyoutEventHandler CustomizeAppointmentFlyout;
        public event AppointmentFormEventHandler EditAppointmentFormShowing;
        public event AppointmentDisplayTextEventHandler InitAppointmentDisplayText;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event EventHandler SelectionChanged;
        public event EventHandler VisibleIntervalChanged;

        public SchedulerStorage DataStorage
        {
            get { return storage; }
            set
            {
                if (storage != null) storage.Changed -= Storage_Changed;
                storage = value;
                if (storage != null) storage.Changed += Storage_Changed;
                RefreshData();
            }
        }
        void Storage_Changed(object sender, EventArgs e) { if (InvokeRequired) BeginInvoke((Action)RefreshData); else RefreshData(); }

        public SchedulerViewRepository Views { get; private set; }
        public DayView DayView { get { return Views.DayView; } }
        public TimelineView TimelineView { get { return Views.TimelineView; } }
        public SchedulerViewBase ActiveView { get { return Views[activeViewType]; } }
        public SchedulerViewType ActiveViewType
        {
            get { return activeViewType; }
            set { if (activeViewType == value) return; activeViewType = value; RefreshData(); RaiseVisibleIntervalChanged(); }
        }
        public SchedulerGroupType GroupType { get; set; }
        public DateTime Start
        {
            get { return start; }
            set { if (start == value) return; start = value; RefreshData(); RaiseVisibleIntervalChanged(); }
        }
        public BorderStyles BorderStyle { get; set; }
        public SchedulerAppearance Appearance { get; } = new SchedulerAppearance();
        public SchedulerOptionsBehavior OptionsBehavior { get; } = new SchedulerOptionsBehavior();
        public SchedulerOptionsCustomization OptionsCustomization { get; } = new SchedulerOptionsCustomization();
        public SchedulerOptionsView OptionsView { get; } = new SchedulerOptionsView();
        public ResourceNavigator ResourceNavigator { get; } = new ResourceNavigator();
        public SchedulerColorSchemaCollection ResourceColorSchemas { get; } = new SchedulerColorSchemaCollection();
        public DateNavigationBarOptions DateNavigationBar { get; } = new DateNavigationBarOptions();
        public SchedulerPrintStyleCollection PrintStyles { get; } = new SchedulerPrintStyleCollection();
        public IDXMenuManager MenuManager { get; set; }
        public TimeInterval SelectedInterval { get; set; } = new TimeInterval(DateTime.Today, DateTime.Today.AddMinutes(30));
        public Resource SelectedResource
        {
            get
            {
                if (storage == null) return null;
                if (selected.Count > 0) { var r = storage.Resources.GetResourceById(selected[0].ResourceId); if (r != null) return r; }
                return storage.Resources.Count > 0 ? storage.Resources[0] : null;
            }
        }
        public AppointmentBaseCollection SelectedAppointments { get { return new AppointmentBaseCollection(selected); } }

        public void BeginInit() { initializing = true; }
        public void EndInit() { initializing = false; RefreshData(); }

        /// <summary>Length of the visible interval for the view type.</summary>
        internal TimeInterval VisibleInterval
        {
            get
            {
                switch (activeViewType)
                {
                    case SchedulerViewType.Day: return new TimeInterval(start.Date, start.Date.AddDays(Math.Max(1, Views.DayView.DayCount)));
                    case SchedulerViewType.WorkWeek: { var s = new TimeScaleWeek().Floor(start); return new TimeInterval(s, s.AddDays(5)); }
                    case SchedulerViewType.FullWeek: case SchedulerViewType.Week: { var s = new TimeScaleWeek().Floor(start); return new TimeInterval(s, s.AddDays(7)); }
                    case SchedulerViewType.Month: { var s = new DateTime(start.Year, start.Month, 1); return new TimeInterval(s, s.AddMonths(1)); }
                    case SchedulerViewType.Year: { var s = new DateTime(start.Year, 1, 1); return new TimeInterval(s, s.AddYears(1)); }
                    case SchedulerViewType.Agenda: return new TimeInterval(start.Date, start.Date.AddDays(7));
                    default: return new TimeInterval(start, start.AddDays(14));
                }
            }
        }
        internal AppointmentBaseCollection VisibleAppointments()
        {
            var r = new AppointmentBaseCollection();
            if (storage == null) return r;
            var iv = VisibleInterval;
            foreach (var a in storage.Appointments)
            {
                    if (!(a.Start < iv.End && iv.Start < a.End || a.Start == a.End && iv.Contains(a.Start))) continue;
                var res = storage.Resources.GetResourceById(a.ResourceId);
                if (res != null && !storage.IsResourceVisible(res)) continue;
                r.Add(a);
            }
            r.Sort((x, y) => x.Start.CompareTo(y.Start));
            return r;
        }
        void RaiseVisibleIntervalChanged() { if (VisibleIntervalChanged != null) VisibleIntervalChanged(this, EventArgs.Empty); }

        /// <summary>Reloads the shown appointments from the storage.</summary>
        public void RefreshData()
        {
            if (initializing) return;
            filling = true;
            try
            {
                var keep = new List<Appointment>(selected);
                list.BeginUpdate();
                list.Items.Clear(); list.Groups.Clear();
                var groups = new Dictionary<object, ListViewGroup>();
                if (GroupType == SchedulerGroupType.Resource && storage != null)
                    foreach (var r in storage.Resources) if (storage.IsResourceVisible(r)) { var g = new ListViewGroup(r.Caption); groups[r.Id ?? EmptyResourceId.Id] = g; list.Groups.Add(g); }
                foreach (var a in VisibleAppointments())
                {
                    var de = new AppointmentDisplayTextEventArgs(a, a.Subject, a.Description);
                    if (InitAppointmentDisplayText != null) InitAppointmentDisplayText(this, de);
                    var res = storage.Resources.GetResourceById(a.ResourceId);
                    var item = new ListViewItem(new[] { res != null ? res.Caption : "", a.Start.ToString("g"), a.End.ToString("g"), de.Text }) { Tag = a, ToolTipText = de.Description };
                    ListViewGroup grp;
                    if (groups.TryGetValue(a.ResourceId ?? EmptyResourceId.Id, out grp)) item.Group = grp;
                    list.Items.Add(item);
                    if (keep.Contains(a)) item.Selected = true;
                }
                list.EndUpdate();
                selected.Clear();
                foreach (ListViewItem it in list.SelectedItems) selected.Add((Appointment)it.Tag);
            }
            finally { filling = false; }
        }
        void SyncSelection()
        {
            selected.Clear();
            foreach (ListViewItem it in list.SelectedItems) selected.Add((Appointment)it.Tag);
            if (selected.Count > 0) SelectedInterval = new TimeInterval(selected[0].Start, selected[0].End);
            if (SelectionChanged != null) SelectionChanged(this, EventArgs.Empty);
        }
        internal void SelectAppointmentCore(Appointment apt)
        {
            foreach (ListViewItem it in list.Items) it.Selected = it.Tag == apt;
            SyncSelection();
        }

        internal SchedulerHitInfo HitTest(Point pt)
        {
            var p = new Point(pt.X - list.Left, pt.Y - list.Top);
            var item = list.GetItemAt(p.X, p.Y);
            var apt = item != null ? item.Tag as Appointment : null;
            if (apt != null) return new SchedulerHitInfo(new AppointmentViewInfo(apt) { Bounds = item.Bounds }, SchedulerHitTest.AppointmentContent);
            return new SchedulerHitInfo(null, SchedulerHitTest.None);
        }

        void List_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            var apt = e.Item.Tag as Appointment;
            if (apt == null || e.ColumnIndex != 3) { e.DrawDefault = true; return; }
            var vi = new AppointmentViewInfo(apt) { Bounds = e.Bounds };
            var label = storage != null ? storage.Appointments.Labels.GetById(apt.LabelKey) : null;
            if (label != null && !label.Color.IsEmpty) vi.Appearance.BackColor = label.Color;
            if (e.Item.Selected) { vi.Appearance.BackColor = SystemColors.Highlight; vi.Appearance.ForeColor = SystemColors.HighlightText; }
            if (AppointmentViewInfoCustomizing != null) AppointmentViewInfoCustomizing(this, new AppointmentViewInfoCustomizingEventArgs(vi));
            var cache = new GraphicsCache(e.Graphics) ;
            vi.Cache = cache;
            Action draw = () =>
            {
                using (var b = new SolidBrush(vi.Appearance.BackColor.IsEmpty ? SystemColors.Window : vi.Appearance.BackColor)) e.Graphics.FillRectangle(b, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.SubItem.Text, vi.Appearance.IsFontSet ? vi.Appearance.Font : list.Font, e.Bounds, vi.Appearance.ForeColor.IsEmpty ? list.ForeColor : vi.Appearance.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            };
            var ce = new CustomDrawObjectEventArgs(cache, vi, e.Bounds, draw);
            if (CustomDrawAppointment != null) CustomDrawAppointment(this, ce);
            if (!ce.Handled) draw();
        }
    }

    /// <summary>Month calendar bound to a scheduler: picking a date moves the scheduler there.</summary>
    public class DateNavigator : Control, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        readonly MonthCalendar calendar = new MonthCalendar { Dock = DockStyle.Fill, MaxSelectionCount = 1 };
        SchedulerControl scheduler;
        public DateNavigator()
        {
            Controls.Add(calendar);
            calendar.DateSelected += (s, e) => { if (scheduler != null) scheduler.Start = e.Start; if (DateTimeChanged != null) DateTimeChanged(this, EventArgs.Empty); };
            Size = calendar.Size;
        }
        internal event EventHandler DateTimeChanged;
        public SchedulerControl SchedulerControl { get { return scheduler; } set { scheduler = value; if (value != null) calendar.SetDate(value.Start); } }
        public DateTime DateTime { get { return calendar.SelectionStart; } set { calendar.SetDate(value); } }
        public bool ShowWeekNumbers { get { return calendar.ShowWeekNumbers; } set { calendar.ShowWeekNumbers = value; } }
        public DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Monday;
        public int ColumnCount { get; set; } = 1;
        public int RowCount { get; set; } = 1;
        public Padding CellPadding { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public DateNavigatorCalendarAppearance CalendarAppearance { get; } = new DateNavigatorCalendarAppearance();
        public DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit CalendarTimeProperties { get; } = new DevExpress.XtraEditors.Repository.RepositoryItemTimeEdit();
    }

    public class DateNavigatorCalendarAppearance : BaseAppearanceCollection
    {
        public AppearanceObject DayCell { get { return Get("DayCell"); } }
        public AppearanceObject DayCellDisabled { get { return Get("DayCellDisabled"); } }
        public AppearanceObject DayCellHighlighted { get { return Get("DayCellHighlighted"); } }
        public AppearanceObject DayCellHoliday { get { return Get("DayCellHoliday"); } }
        public AppearanceObject DayCellInactive { get { return Get("DayCellInactive"); } }
        public AppearanceObject DayCellPressed { get { return Get("DayCellPressed"); } }
        public AppearanceObject DayCellSelected { get { return Get("DayCellSelected"); } }
        public AppearanceObject DayCellSpecial { get { return Get("DayCellSpecial"); } }
        public AppearanceObject DayCellSpecialHighlighted { get { return Get("DayCellSpecialHighlighted"); } }
        public AppearanceObject DayCellSpecialPressed { get { return Get("DayCellSpecialPressed"); } }
        public AppearanceObject DayCellSpecialSelected { get { return Get("DayCellSpecialSelected"); } }
        public AppearanceObject DayCellToday { get { return Get("DayCellToday"); } }
        public AppearanceObject Header { get { return Get("Header"); } }
        public AppearanceObject HeaderHighlighted { get { return Get("HeaderHighlighted"); } }
        public AppearanceObject HeaderPressed { get { return Get("HeaderPressed"); } }
        public AppearanceObject WeekDay { get { return Get("WeekDay"); } }
        public AppearanceObject WeekNumber { get { return Get("WeekNumber"); } }
    }
}

namespace DevExpress.XtraScheduler.Drawing
{
    public enum SchedulerHitTest { None, AppointmentContent, ResourceHeader, Cell, DayHeader, Undefined }

    public class SchedulerViewInfoBase : ObjectInfoArgs
    {
        public TimeInterval Interval { get; set; } = new TimeInterval();
    }

    public class AppointmentViewInfo : SchedulerViewInfoBase
    {
        public AppointmentViewInfo(Appointment apt) { Appointment = apt; Interval = new TimeInterval(apt.Start, apt.End); }
        public Appointment Appointment { get; private set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string DisplayText { get; set; }
        public string ToolTipText { get; set; } = "";
    }

    public class ResourceHeader : SchedulerViewInfoBase
    {
        public ResourceHeader(Resource resource) { Resource = resource; Caption = resource != null ? resource.Caption : ""; }
        public Resource Resource { get; private set; }
        public string Caption { get; set; }
        public SchedulerViewAppearance Appearance { get; } = new SchedulerViewAppearance();
    }

    public class TimeCell : SchedulerViewInfoBase
    {
        public Resource Resource { get; set; }
        public bool Selected { get; set; }
        public AppearanceObject Appearance { get; } = new AppearanceObject();
    }

    public class SchedulerHitInfo
    {
        public SchedulerHitInfo(SchedulerViewInfoBase viewInfo, SchedulerHitTest hitTest) { ViewInfo = viewInfo ?? new SchedulerViewInfoBase(); HitTest = hitTest; }
        public SchedulerViewInfoBase ViewInfo { get; private set; }
        public SchedulerHitTest HitTest { get; private set; }
    }

    public class SchedulerViewInfo
    {
        readonly SchedulerControl control;
        internal SchedulerViewInfo(SchedulerControl control) { this.control = control; }
        /// <summary>What lies under a point of the scheduler control (appointments only in this list display).</summary>
        public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) { return control.HitTest(pt); }
    }
}
