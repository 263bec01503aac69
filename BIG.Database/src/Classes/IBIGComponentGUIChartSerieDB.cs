/*
 * Interface for how one chart series is drawn inside a custom interface component, linked by
 * IdCustominterfaceComponent and IdChartSerie. It covers kind, visibility, order, transparency,
 * pen, points, smoothing and stair drawing, the X and Y axis indexes and the legend text. It also
 * holds an operation marker, address and data-process data, and the common persistence members.
 */
using System.Data.SqlClient;

using BIG.Static.Enum;

namespace BIG.Database.Classes
{
    public interface IBIGComponentGUIChartSerieDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IdCustominterfaceComponent { get; set; }
        int IdChartSerie { get; set; }

        ChartSerieKind Kind { get; set; }
        bool Visible { get; set; }
        int Order { get; set; }
        int Transparency { get; set; }

        int PenWidth { get; set; }
        int PenColor { get; set; }

        int PointSize { get; set; }
        ChartSeriePointStyle PointStyle { get; set; }
        bool PointVisible { get; set; }

        bool Smoothed { get; set; }
        bool Stairs { get; set; }
        bool StairsInverted { get; set; }

        int YAxisUsed { get; set; }
        int XAxisUsed { get; set; }

        string LegendText { get; set; }
        bool ShowInLegend { get; set; }

        CustomInterfaceOperation Operation { get; set; }

        string InstanceGUID { get; set; }
        string Address { get; set; }
        int IDDataprocess { get; set; }
        string Name { get; set; }
        string Description { get; set; }

        /// <summary>
        /// Duplicate takes no arguments here and returns a BIGComponentGUIChartSerieDB, unlike the
        /// component's Duplicate(string ChangeMethod).
        /// </summary>
        BIGComponentGUIChartSerieDB Duplicate();
    }
}
