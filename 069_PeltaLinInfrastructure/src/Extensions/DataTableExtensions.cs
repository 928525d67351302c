/*
 * Maps DataTable rows to objects and objects back to a DataTable. The delegate-based ToObjects,
 * ToDictionary and FirstOrDefault walk the rows and hand each one to a caller-supplied creator,
 * disposing the table afterwards by default. ToObject matches writable properties to columns by
 * name, case-insensitively by default. PropertyMap entries can rename a column, skip a property or
 * supply a converter for it. GetValue and GetNullableValue read one cell and fall back to a
 * default when the column is absent or null; other values are converted through
 * TypeExtensions.TypeConvert, where a null result means the conversion failed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;
using System.Reflection;

namespace PeltaLin.Infrastructure.Extensions
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Cached so that each cell read checks against IConvertible without another typeof lookup.
        /// </summary>
        static readonly Type IConvertibleType = typeof(IConvertible);

        /// <summary>
        /// The table is disposed by default, so callers must not use dt after this returns. An
        /// empty table gives an empty list. Unlike FirstOrDefault, dt is not null-checked.
        /// </summary>
        public static List<T> ToObjects<T>(this DataTable dt, Func<DataRow, T> creator, bool AutoDisposeDataTable = true)
        {
            var list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                list.Add(creator(row));
            }
            if (AutoDisposeDataTable)
            {
                dt.Dispose();
            }
            return list;
        }

        /// <summary>
        /// Rows are stored through the indexer, so a repeated key keeps the value from its last row
        /// instead of throwing. A null key still throws. Unlike ToObjects, this does not dispose
        /// the table by default.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this DataTable dt, Func<DataRow, TKey> keySelector, Func<DataRow, TValue> creator, bool AutoDisposeDataTable = false)
        {
            var result = new Dictionary<TKey, TValue>();
            foreach (DataRow row in dt.Rows)
            {
                result[keySelector(row)] = creator(row);
            }
            if (AutoDisposeDataTable)
            {
                dt.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Only the first row is read. For a null or empty table the creator is never called and
        /// default(T) is returned.
        /// </summary>
        public static T FirstOrDefault<T>(this DataTable dt, Func<DataRow, T> creator, bool AutoDisposeDataTable = true)
        {
            T result;
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = creator(row);
            }
            else
            {
                result = default(T);
            }
            if (AutoDisposeDataTable && dt != null)
            {
                dt.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Passes null properties, so ToObject reflects over T on every call; ToObjects instead
        /// reflects once and reuses the result across rows.
        /// </summary>
        public static T FirstOrDefault<T>(this DataTable dt, bool isIngoreCase = true, bool AutoDisposeDataTable = true, params PropertyMap[] propertyMaps) where T : new()
        {
            T result;
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                result = ToObject<T>(row, isIngoreCase, null, propertyMaps);
            }
            else
            {
                result = default(T);
            }
            if (AutoDisposeDataTable && dt != null)
            {
                dt.Dispose();
            }
            return result;
        }

        /// <summary>
        /// GetValue's default here is the empty string, so a missing column, a DBNull cell and
        /// empty text all return defaultValue. Any other text goes to Json.NET, and its exceptions
        /// for malformed JSON reach the caller.
        /// </summary>
        public static TValue GetJsonValue<TValue>(this DataRow row, string columnName, TValue defaultValue = default(TValue))
        {
            var json = row.GetValue(columnName, string.Empty);
            if (string.IsNullOrEmpty(json))
            {
                return defaultValue;
            }
            return JsonConvert.DeserializeObject<TValue>(json);
        }

        /// <summary>
        /// 获取指定行可空类型数据
        /// </summary>
        public static TValue? GetNullableValue<TValue>(this DataRow row, string columnName, TValue? defaultValue = null, Func<object, TValue?> convertFunc = null, DataColumnCollection columns = null) where TValue : struct
        {
            // Callers reading many rows of one table can pass its column collection once; it is
            // used only for the existence check.
            if (columns == null)
                columns = row.Table.Columns;

            // Even for a missing column or DBNull, a supplied convertFunc is called with null, so
            // it decides the result and defaultValue is ignored.
            if (!columns.Contains(columnName) || row.IsNull(columnName))
            {
                return convertFunc == null ? defaultValue : convertFunc(null);
            }

            var value = row[columnName];

            //如果有自定义转换函数，则返回转换函数转换后的值
            if (convertFunc != null)
            {
                return convertFunc(value);
            }
            //如果值本身为数据类型则直接返回
            else if (value is TValue)
                return (TValue)value;

            // The text form is used for the empty check, so a cell holding an empty string returns
            // defaultValue without any parse attempt.
            var str = value.ToString();
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            var valueType = typeof(TValue);
            if (valueType.IsEnum)
            {
                // Enum.Parse is case-sensitive here and throws on unknown names. It also accepts
                // numeric text: "3" gives the value 3 whether or not that value is defined.
                return (TValue)Enum.Parse(valueType, str);
            }
            else if (value is IConvertible && IConvertibleType.IsAssignableFrom(valueType))
            {
                // useDefualt is false, so target types outside TypeConvert's switch come back as
                // null. Trace for TValue int: the text "12" matches the integer pattern and
                // becomes 12, while "12.5" fails it, gives null and ends with defaultValue.
                var result = valueType.TypeConvert((IConvertible)value, false);
                if (result != null)
                {
                    return (TValue)result;
                }
            }
            // Reached when the target or the value is not IConvertible. For example, a text cell
            // read as Guid returns defaultValue, because Guid is not IConvertible.
            return defaultValue;
        }

        /// <summary>
        /// 获取指定行对应的数据，如果不能正常获取则返回默认值
        /// </summary>
        public static TValue GetValue<TValue>(this DataRow row, string columnName, TValue defaultValue = default(TValue), Func<object, TValue> convertFunc = null, DataColumnCollection columns = null)
        {
            // Same steps as GetNullableValue, but TValue may be a reference type, so the fallback
            // for a missing column or DBNull is null unless defaultValue is given.
            if (columns == null)
                columns = row.Table.Columns;

            if (!columns.Contains(columnName) || row.IsNull(columnName))
            {
                return convertFunc == null ? defaultValue : convertFunc(null);
            }

            var value = row[columnName];

            //如果有自定义转换函数，则返回转换函数转换后的值
            if (convertFunc != null)
            {
                return convertFunc(value);
            }
            //如果值本身为数据类型则直接返回
            else if (value is TValue)
                return (TValue)value;

            var valueType = typeof(TValue);
            var str = value.ToString();
            if (string.IsNullOrEmpty(str))
            {
                return defaultValue;
            }
            else if (valueType.IsEnum)
            {
                return (TValue)Enum.Parse(valueType, str);
            }
            else if (value is IConvertible && IConvertibleType.IsAssignableFrom(valueType))
            {
                // Handles cross-type reads. For example, an int cell holding 42 read as string
                // goes through TypeConvert's String case and returns "42".
                var result = valueType.TypeConvert((IConvertible)value, false);
                if (result != null)
                {
                    return (TValue)result;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 获取指定行的对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="row">行</param>
        /// <returns>行对应的对象</returns>
        public static T ToObject<T>(DataRow row, bool isIngoreCase = true, PropertyInfo[] properties = null, params PropertyMap[] propertyMaps) where T : new()
        {
            // ToObjects passes the property array it reflected once, so reflection is not repeated
            // for every row.
            if (properties == null)
                properties = typeof(T).GetProperties();
            // Properties that are skipped below keep whatever value T's constructor gave them.
            var result = new T();
            foreach (var p in properties)
            {
                if (!p.CanWrite)
                {
                    continue;
                }
                PropertyMap pcfg = null;
                string columnName = p.Name;
                // Maps are matched by exact property name. A map with an empty DataColumnName
                // keeps the property's own name but can still set IsIngore or a converter.
                if (propertyMaps != null && propertyMaps.TryGetValue(p.Name, out pcfg))
                {
                    if (!string.IsNullOrEmpty(pcfg?.DataColumnName))
                    {
                        columnName = pcfg.DataColumnName;
                    }
                }
                if (isIngoreCase)
                {
                    // The lower-cased name is compared with lower-cased column names in the search
                    // below. For example, property UserId matches a column named USERID.
                    columnName = columnName.ToLower();
                }
                DataColumn columnInfo;
                // Skips the property when its map marks it ignored, when no column matches, or
                // when the cell is DBNull.
                if (pcfg?.IsIngore == true || !row.Table.Columns.TryGetValue(o => (isIngoreCase ? o.ColumnName.ToLower() : o.ColumnName) == columnName, out columnInfo) || row.IsNull(columnInfo?.ColumnName ?? columnName))
                {
                    continue;
                }
                var value = row[columnName];
                var valueType = value.GetType();
                Type ishgType;
                // For a Nullable property, ishgType is the underlying type (int? gives int).
                // Otherwise it is the property type itself.
                bool IsNullableType = p.PropertyType.IsNullableType(out ishgType);
                if (!IsNullableType || ishgType == null)
                {
                    ishgType = p.PropertyType;
                }

                // A converter takes precedence over all type handling, and its result is assigned
                // as it is, without any checks.
                if (pcfg != null && pcfg.Conveter != null)
                {
                    var dv = pcfg.Conveter(value);
                    p.SetValue(result, dv, null);
                }
                else if (ishgType.IsEnum)
                {
                    if ((value is DBNull || value == null) && !IsNullableType)
                    {
                        continue;
                    }
                    else
                    {
                        // Enum properties are parsed from the cell's text, case-sensitively. A
                        // numeric cell 2 yields the enum value 2.
                        var dv = (value is DBNull || value == null) && IsNullableType ? null : Enum.Parse(ishgType, value.ToString());
                        p.SetValue(result, dv, null);
                        continue;
                    }
                }
                else if (ishgType != valueType && value is IConvertible)
                {
                    if ((value is DBNull || value == null) && !IsNullableType)
                    {
                        continue;
                    }
                    else
                    {
                        // Covers cells whose type differs from the property. For example, a long
                        // cell goes to an int property through Convert.ChangeType. Text that fails
                        // TypeConvert's pattern gives null, and the property is left unchanged.
                        var dv = (value is DBNull || value == null) && IsNullableType ? null : ishgType.TypeConvert((IConvertible)value, false);
                        if (dv == null)
                        {
                            continue;
                        }
                        p.SetValue(result, dv, null);
                        continue;
                    }

                }
                else if (value is DBNull && !IsNullableType)
                {
                    continue;
                }
                else
                {
                    // Values of the same type, or that are not IConvertible, are assigned
                    // directly; SetValue throws if the value cannot be assigned to the property.
                    p.SetValue(result, value, null);
                }
            }
            return result;
        }

        /// <summary>
        /// 获取指定表格对应的对象
        /// </summary>
        /// <typeparam name="T">表格对象类型</typeparam>
        /// <param name="dt">表格</param>
        /// <returns>表格对象集合</returns>
        public static IEnumerable<T> ToObjects<T>(this DataTable dt, bool isIngoreCase = true, params PropertyMap[] propertyMaps) where T : new()
        {
            var typeInfo = typeof(T);
            var properties = typeInfo.GetProperties();
            // This resolves to the creator overload, whose AutoDisposeDataTable defaults to true,
            // so the table is disposed after mapping.
            Func<DataRow, T> creator = row => ToObject<T>(row, isIngoreCase, properties, propertyMaps);
            return dt.ToObjects(creator);
        }

        public static bool TryGetValue(this IEnumerable<PropertyMap> maps, string propertyName, out PropertyMap map)
        {
            if (maps == null)
            {
                map = null;
                return false;
            }
            // When several maps name the same property, the first one wins.
            map = maps.FirstOrDefault(o => o.PropertyName == propertyName);
            return map != null;
        }

        /// <summary>
        /// 转换为DataTable集合
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <param name="varlist">模型集合</param>
        /// <returns>DataTable集合</returns>
        public static DataTable ToDataTable<T>(this IEnumerable<T> varlist)
        {
            // Columns come from the runtime type of the first element. An empty sequence gives a
            // table with no columns and no rows.
            DataTable dtReturn = new DataTable();
            PropertyInfo[] oProps = null;
            foreach (var rec in varlist)
            {
                if (oProps == null)
                {
                    // Use reflection to get property names, to create table, Only first time, others will follow   
                    oProps = ((Type)rec.GetType()).GetProperties();
                    foreach (var pi in oProps)
                    {
                        Type colType = pi.PropertyType;
                        if (colType.IsGenericType && colType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        {
                            // DataColumn does not accept Nullable<T> as its data type, so the
                            // underlying type is used; null values are stored as DBNull.
                            colType = colType.GetGenericArguments()[0];
                        }
                        dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                    }
                }

                DataRow dr = dtReturn.NewRow();
                foreach (var pi in oProps)
                {
                    dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue(rec, null);
                }
                dtReturn.Rows.Add(dr);
            }
            return dtReturn;
        }

        /// <summary>
        /// DataTable to List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="table"></param>
        /// <returns></returns>
        public static List<T> ToList<T>(this DataTable table) where T : class, new()
        {
            // No type conversion is done, so a cell whose type differs from the property makes
            // SetValue throw, unlike ToObject. DBNull cells are skipped and the property keeps its
            // default.
            var list = new List<T>();

            var plist = new List<PropertyInfo>();

            Array.ForEach(typeof(T).GetProperties(), prop =>
            {
                // Only writable properties that have a same-named column are kept. This list is
                // built once and reused for every row.
                if (table.Columns.IndexOf(prop.Name) != -1 && prop.CanWrite)
                    plist.Add(prop);
            });

            foreach (DataRow row in table.Rows)
            {
                var obj = new T();
                plist.ForEach(prop =>
                {
                    if (row[prop.Name] != DBNull.Value)
                        // set property by its name
                        prop.SetValue(obj, row[prop.Name], null);
                });

                list.Add(obj);
            }

            return list;
        }
    }

    /// <summary>
    /// A per-property override that ToObject looks up by PropertyName: it can rename the source
    /// column, skip the property, or convert the raw cell value.
    /// </summary>
    public class PropertyMap
    {
        /// <summary>
        /// Gives a map with no column rename and no converter, which is useful only to mark a
        /// property ignored.
        /// </summary>
        public PropertyMap(string propertyName, bool isIngore) : this(propertyName, null, null, isIngore) { }

        public PropertyMap(string propertyName, string columnName) : this(propertyName, columnName, null) { }

        /// <summary>
        /// 属性映射
        /// </summary>
        /// <param name="propertyName">模型类的属性名称</param>
        /// <param name="columnName">表格的列名称</param>
        /// <param name="conveter">值转换函数</param>
        public PropertyMap(string propertyName, string columnName, Func<object, object> conveter, bool isIngore = false)
        {
            this.PropertyName = propertyName;
            this.DataColumnName = columnName;
            this.Conveter = conveter;
            this.IsIngore = isIngore;
        }

        /// <summary>
        /// 目标属性
        /// </summary>
        public string PropertyName { get; set; }

        /// <summary>
        /// 对应的表格列名
        /// </summary>
        public string DataColumnName { get; set; }

        /// <summary>
        /// 是否忽略
        /// 如果为True，则以指定属性的类型的默认值为准，否则以DataTable指定行的特定列为准
        /// </summary>
        public bool IsIngore { get; set; }

        /// <summary>
        /// 值转换函数
        /// </summary>
        public Func<object, object> Conveter { get; set; }
    }    
}
