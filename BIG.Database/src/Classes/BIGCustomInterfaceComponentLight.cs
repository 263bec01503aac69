/*
 * Holds one custom-interface component's ID, visibility and mobile flags, code, string properties,
 * and lists of state images, shape layouts and chart series; the parameterless constructor leaves
 * every reference member null.
 */
using System;
using System.Collections.Generic;
using BIG.Database.Classes.Web;

namespace BIG.Database.Classes
{
    public class BIGCustomInterfaceComponentLight
    {
        public int ID { get; set; }
        public bool Visible { get; set; }
        public bool MobileVisualization { get; set; }
        public string Code { get; set; }
        public Dictionary<String, String> Properties { get; set; }
        public List<BIGComponentGUIStateImage> StateImages { get; set; }
        public List<BIGComponentGUIShapeLayout> ShapeLayout { get; set; }
        public List<BIGComponentGUIChartSerie> ChartSeries { get; set; }
        public BIGCustomInterfaceComponentLight()
        {
        }
    }
}
