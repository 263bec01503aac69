// Stand-in for the DevExpress WinForms suite (data-source access shared by grid, look-up and tree list), written from this project's callers.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace DevExpress.Data
{
    /// <summary>Turns a DataSource (DataTable, DataView, DataSet+member, BindingSource, IListSource, IList, IEnumerable)
    /// into a list of rows whose fields are read and written through property descriptors.</summary>
    internal sealed class ListAccessor
    {
        public readonly IList List;
        public readonly PropertyDescriptorCollection Properties;

        ListAccessor(IList list, PropertyDescriptorCollection props) { List = list; Properties = props; }

        public static ListAccessor Create(object dataSource, string dataMember)
        {
            IList list = ResolveList(dataSource, dataMember);
            if (list == null) return new ListAccessor(new ArrayList(), new PropertyDescriptorCollection(new PropertyDescriptor[0]));
            PropertyDescriptorCollection props;
            var typed = list as ITypedList;
            if (typed != null) props = typed.GetItemProperties(null);
            else if (list.Count > 0 && list[0] != null) props = TypeDescriptor.GetProperties(list[0]);
            else
            {
                var t = list.GetType();
                var itemType = t.IsArray ? t.GetElementType() : (t.IsGenericType ? t.GetGenericArguments()[0] : null);
                props = itemType != null ? TypeDescriptor.GetProperties(itemType) : new PropertyDescriptorCollection(new PropertyDescriptor[0]);
            }
            return new ListAccessor(list, props);
        }

        static IList ResolveList(object dataSource, string dataMember)
        {
            if (dataSource == null) return null;
            var ds = dataSource as DataSet;
            if (ds != null)
            {
                if (!string.IsNullOrEmpty(dataMember) && ds.Tables.Contains(dataMember)) return ds.Tables[dataMember].DefaultView;
                return ds.Tables.Count > 0 ? ds.Tables[0].DefaultView : null;
            }
            var table = dataSource as DataTable;
            if (table != null) return table.DefaultView;
            var bs = dataSource as BindingSource;
            if (bs != null) return bs.List;
            var src = dataSource as IListSource;
            if (src != null) return src.GetList();
            var list = dataSource as IList;
            if (list != null) return list;
            var en = dataSource as IEnumerable;
            if (en != null && !(dataSource is string)) { var a = new ArrayList(); foreach (var o in en) a.Add(o); return a; }
            return null;
        }

        public int Count { get { return List.Count; } }

        public PropertyDescriptor Find(string field)
        {
            if (string.IsNullOrEmpty(field)) return null;
            return Properties.Find(field, true);
        }

        public object GetValue(int index, string field)
        {
            if (index < 0 || index >= List.Count) return null;
            var row = List[index];
            var pd = Find(field);
            if (pd != null) return pd.GetValue(row);
            var drv = row as DataRowView;
            if (drv != null && drv.Row.Table.Columns.Contains(field)) return drv[field];
            return null;
        }

        public bool SetValue(int index, string field, object value)
        {
            if (index < 0 || index >= List.Count) return false;
            var row = List[index];
            var pd = Find(field);
            if (pd == null || pd.IsReadOnly) return false;
            if (value != null && !(value is DBNull))
            {
                var t = Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
                if (!t.IsInstanceOfType(value))
                {
                    try { value = Convert.ChangeType(value, t, System.Globalization.CultureInfo.CurrentCulture); } catch (Exception) { }
                }
            }
            else if (row is DataRowView) value = DBNull.Value;
            pd.SetValue(row, value);
            return true;
        }

        /// <summary>Index of the first row whose field equals the value (numbers compared by value).</summary>
        public int IndexOf(string field, object value)
        {
            for (int i = 0; i < List.Count; i++)
                if (ValuesEqual(GetValue(i, field), value)) return i;
            return -1;
        }

        internal static bool ValuesEqual(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null || b == null) return a == null && b == null;
            if (a.Equals(b)) return true;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            return string.Equals(Convert.ToString(a), Convert.ToString(b));
        }

        internal static bool IsNumber(object o)
        {
            return o is int || o is long || o is short || o is byte || o is decimal || o is double || o is float || o is uint || o is ulong || o is ushort || o is sbyte;
        }

        public static int Compare(object a, object b)
        {
            if (a is DBNull) a = null;
            if (b is DBNull) b = null;
            if (a == null) return b == null ? 0 : -1;
            if (b == null) return 1;
            if (IsNumber(a) && IsNumber(b)) return Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b));
            var ca = a as IComparable;
            if (ca != null && a.GetType() == b.GetType()) return ca.CompareTo(b);
            return string.Compare(Convert.ToString(a), Convert.ToString(b), StringComparison.CurrentCulture);
        }
    }
}
