/*
 * Interface for a component placed on a custom interface, linked by IdComponent and
 * IdCustominterface. It has names, visibility, z-order, mobile and read-only flags, and command
 * and state addresses. It holds properties, added from a SqlDataReader and found by index or code,
 * plus state images and shape layouts, each counted and added, removed, read and replaced by
 * index. Chart series are added, read and replaced by index. It can duplicate itself and set
 * default images for a user language.
 */
using System;
using System.Data.SqlClient;

using System.Windows.Forms;

using BIG.Static.Enum;
using System.Drawing.Imaging;
using BIG.Shared.Classes;
using BIG.Database.Classes.Web;

namespace BIG.Database.Classes
{
    public interface IBIGComponentGUIDB
    {
        int ID { get; set; }
        string UserNameEdit { get; set; }
        string ConnectionString { get; set; }

        bool ToDelete { get; set; }

        bool SaveChanges(string CurrentUsernameEdit);
        bool SaveChanges(string CurrentUsernameEdit, out string ExceptionMessage);
        bool Delete(string CurrentUsernameEdit);

        int IdComponent { get; set; }
        int IdCustominterface { get; set; }


        string Name { get; set; }
        string CustomName { get; set; }
        bool Visible { get; set; }
        int ZIndex { get; set; }

        bool MobileVisualization { get; set; }

        bool ReadOnly { get; set; }

        BIGCustomInterfaceAddress CommandAddress { get; set; }
        BIGCustomInterfaceAddress StateAddress { get; set; }

        string Code { get; }
        string Description { get; }
        /// <summary>
        /// Reader and BIGLogger are passed by ref, which lets the method replace the caller's
        /// variables, not only use them; the connection string and trace switch are passed by
        /// value.
        /// </summary>
        void AddProperty(ref SqlDataReader Reader, ref Logger BIGLogger, string DBConnectionString, bool TraceActive);
        int PropertiesCount { get; }
        BIGComponentGUIPropertyDB PropertyByIndex(int Index);
        BIGComponentGUIPropertyDB PropertyByCode(string Code);
        string PropertyValueByCode(string Code);
        /// <summary>
        /// SetPropertyValueByCode and SetPropertyValueByPropertyCode both write a value keyed by a
        /// code string, while PropertyValueByCode reads one back.
        /// </summary>
        void SetPropertyValueByCode(string Code, string Value);
        void SetPropertyValueByPropertyCode(string PropertyCode, string Value);

        int StateImagesCount { get; }
        void AddStateImage(BIGComponentGUIStateImageDB StateImage);
        void RemoveStateImage(int Index);
        BIGComponentGUIStateImageDB StateImageByIndex(int Index);
        void SetStateImage(int Index, BIGComponentGUIStateImageDB StateImage);

        int ShapeLayoutsCount { get; }
        void AddShapeLayout(BIGComponentGUIShapeLayoutDB ShapeLayout);
        void RemoveShapeLayout(int Index);
        BIGComponentGUIShapeLayoutDB ShapeLayoutByIndex(int Index);
        void SetShapeLayout(int Index, BIGComponentGUIShapeLayoutDB ShapeLayout);

        void AddChartSerie(BIGComponentGUIChartSerieDB ChartSerie);
        BIGComponentGUIChartSerieDB ChartSerieByIndex(int Index);
        void SetChartSerie(int Index, BIGComponentGUIChartSerieDB ShapeLayout);

        string UserLanguage { get; set; }
        bool ShowGroups { get; set; }
        CustomInterfaceOperation Operation { get; set; }

        /// <summary>
        /// Takes a ChangeMethod string and returns a BIGComponentGUIDB.
        /// </summary>
        BIGComponentGUIDB Duplicate(string ChangeMethod);
        /// <summary>
        /// Takes the user language as a string, the same type as the UserLanguage property, and
        /// returns a bool.
        /// </summary>
        bool SetDefaultImagesOnDeviceKind(string UserLanguage);
    }
}
