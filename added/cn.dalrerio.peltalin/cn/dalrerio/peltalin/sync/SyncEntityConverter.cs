/*
 * Both ToSyncEntity overloads first gather field names and values into a dictionary that ignores
 * case, then hand it to Fill. Fill creates a T and sets each writable public property whose name
 * is a key, converting the value through Convert. For a statement, the where clause values go in
 * before the assigned ones; for a select result, each row is paired with the field list by
 * position. A null item gives null and a null result gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using cn.dalrerio.peltalin.sync.query;
using Newtonsoft.Json.Linq;

namespace cn.dalrerio.peltalin.sync
{
    /// <summary>
    /// Reads synced rows into objects: a statement's assigned values (and the values its where clause
    /// matches, which name the row of an update) or the rows of a select result, each field into the
    /// property of the same name (without regard to case). Values are converted to the property's
    /// type ("1"/"0" for a flag, numbers for an enum); fields without a property are ignored.
    /// </summary>
    public static class SyncEntityConverter
    {
        public static T ToSyncEntity<T>(this SyncDefinitionItem item) where T : class, new()
        {
            if (item == null)
            {
                return null;
            }
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            if (item.condition != null && item.condition.conditionExpressions != null)
            {
                foreach (var expression in item.condition.conditionExpressions)
                {
                    if (expression != null && expression.field != null && expression.field.name != null)
                    {
                        values[expression.field.name] = expression.finalParameter;
                    }
                }
            }
            // Assignments are read after the conditions, so for a field in both the assigned value
            // wins: where uid = 5 with set uid = 6 gives uid 6.
            if (item.assignExpressions != null)
            {
                foreach (var expression in item.assignExpressions)
                {
                    if (expression != null && expression.field != null && expression.field.name != null)
                    {
                        values[expression.field.name] = expression.finalParameter;
                    }
                }
            }
            return Fill<T>(values);
        }

        public static IList<T> ToSyncEntity<T>(this SelectResult rows) where T : class, new()
        {
            var list = new List<T>();
            if (rows == null || rows.fields == null || rows.rowResults == null)
            {
                return list;
            }
            foreach (var row in rows.rowResults)
            {
                if (row == null)
                {
                    continue;
                }
                var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // Fields and values pair by index and stop at the shorter list, so extra values or
                // field names are dropped.
                for (int i = 0; i < rows.fields.Count && i < row.values.Count; i++)
                {
                    if (rows.fields[i] != null && rows.fields[i].name != null)
                    {
                        values[rows.fields[i].name] = row.values[i];
                    }
                }
                list.Add(Fill<T>(values));
            }
            return list;
        }

        private static T Fill<T>(IDictionary<string, object> values) where T : class, new()
        {
            var entity = new T();
            // If T has two public properties whose names differ only in case, only the first one
            // returned gets the value.
            var assigned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                object value;
                if (!property.CanWrite || property.GetIndexParameters().Length > 0 || assigned.Contains(property.Name) || !values.TryGetValue(property.Name, out value))
                {
                    continue;
                }
                property.SetValue(entity, Convert(value, property.PropertyType), null);
                assigned.Add(property.Name);
            }
            return entity;
        }

        private static object Convert(object value, Type type)
        {
            var jvalue = value as JValue;
            if (jvalue != null)
            {
                value = jvalue.Value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            // Null, or an empty string for a non-string target, gives the type's default: "" into
            // an int gives 0 and into an int? gives null, while "" into a string stays "".
            if (value == null || (value is string && ((string)value).Length == 0 && target != typeof(string)))
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            var token = value as JToken;
            if (token != null)
            {
                // An object or array is kept as compact JSON text for a string property and
                // converted with ToObject for any other type.
                return target == typeof(string) ? token.ToString(Newtonsoft.Json.Formatting.None) : token.ToObject(type);
            }
            string text = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            if (target == typeof(string))
            {
                return text;
            }
            if (target == typeof(bool))
            {
                // Only "1" or "true" in any case give true; "0", "yes" and any other text give
                // false.
                return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            if (target.IsEnum)
            {
                // Names match without regard to case, and numeric text such as "2" gives that enum
                // value; an unknown name throws.
                return Enum.Parse(target, text, true);
            }
            if (target == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }
            // Text goes through ChangeType in the invariant culture, so "12.5" gives 12.5 for a
            // decimal but throws FormatException for an int.
            return System.Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}
