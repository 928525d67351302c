/*
 * Gathers static helpers used across the library: value and type conversion, reflection-based
 * mapping of data rows onto objects, keyed one-at-a-time execution, path resolution, enum
 * attribute lookup and time-based reference ids. ConvertObject and ConvertList build a
 * case-insensitive map of writable properties once per call. FillProperties then matches each
 * column by name and hands its value either to a caller callback or to ConvertValue, which uses
 * ConvertDateTime for numeric dates. LockRun shares a dictionary of pending results among threads.
 * NewRefId shares a last-tick base and a slot bitmask under one lock, so that repeated calls never
 * hand out the same id.
 */
namespace PeltaLin.Comm
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Threading;

    /// <summary>
    /// 系统常用函数库
    /// </summary>
    public static class SysUtils
    {
        #region 基础静态函数

        /// <summary>
        /// Created lazily by UTF8NoBom; UTF8Encoding(false) returns an empty preamble, so writers
        /// using it do not prepend a byte-order mark.
        /// </summary>
        private static System.Text.Encoding utf8NoBom;
        /// <summary>
        /// 获取没有BOM的UTF-8字符集字符格式，PHP等不支持BOM字符编码
        /// </summary>
        public static System.Text.Encoding UTF8NoBom
        {
            get
            {
                if (utf8NoBom == null)
                {
                    utf8NoBom = new System.Text.UTF8Encoding(false);
                }
                return utf8NoBom;
            }
        }


        /// <summary>
        /// 判断字符串是否相等，忽略大小写
        /// </summary>
        /// <param name="str1">字符串1</param>
        /// <param name="str2">字符串2</param>
        /// <returns>如果相等则返回true，否则返回false</returns>
        public static bool EqualString(string str1, string str2)
        {
            // Ordinal comparison ignoring case, not culture-aware; two nulls compare equal and a
            // single null compares unequal.
            return String.Equals(str1, str2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 复制流对象
        /// </summary>
        /// <param name="srcStream">源流</param>
        /// <param name="destStream">目的流</param>
        public static void CopyStream(Stream srcStream, Stream destStream)
        {
            // Length is read only to pick a buffer size: more than 8192 bytes uses 1024-byte
            // chunks, otherwise 256, e.g. 10000 bytes copy in ten data-bearing reads. The source
            // must support Length. Copying starts at its current position and runs until Read
            // returns 0, and neither stream is rewound or flushed.
            int bufferSize = (int)srcStream.Length;
            bufferSize = bufferSize > (8 * 1024) ? 1024 : 256;
            byte[] buffer = new byte[bufferSize];
            int cb = 0;
            while ((cb = srcStream.Read(buffer, 0, bufferSize)) > 0)
            {
                destStream.Write(buffer, 0, cb);
            }
        }
        
        /// <summary>
        /// Disposes obj if it implements IDisposable and swallows any exception from Dispose; null
        /// and non-disposable objects are ignored, so one failing Dispose does not stop a caller
        /// looping over several objects.
        /// </summary>
        public static void Release(object obj)
        {
            var disposeObj = obj as IDisposable;
            if (disposeObj != null)
            {
                try
                {
                    disposeObj.Dispose();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Runs action and logs any exception through LogUtils.LogError instead of rethrowing it; a
        /// null action does nothing.
        /// </summary>
        public static void SafeRun(Action action)
        {
            if (action != null)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogUtils.LogError(ex);
                }
            }
        }

        /// <summary>
        /// Shared outcome for one LockRun key: Status 0 while running, 1 with the return value in
        /// Result, 2 with the thrown exception in Result. The instance is also the monitor that
        /// waiters block on.
        /// </summary>
        private class LockResult
        {

            public int Status { set; get; }

            public object Result { set; get; }
        }

        /// <summary>
        /// Maps each key whose action is currently running to its LockResult; keys match by Equals
        /// and GetHashCode, and an entry exists only while the first caller's action runs.
        /// </summary>
        private static Dictionary<object, LockResult> dicLockResults = new Dictionary<object,LockResult>();
        /// <summary>
        /// Runs action for a key one at a time: the first caller executes it, and any caller
        /// arriving while it runs waits and receives the same result or failure instead of running
        /// it again. When it finishes the key is removed, so a later call runs the action anew. A
        /// failure surfaces as TargetInvocationException wrapping the original; a waiter that
        /// exceeds millisecondTimeout gets TimeoutException while the run itself continues.
        /// </summary>
        public static T LockRun<T>(object key, Func<T> action, int millisecondTimeout=System.Threading.Timeout.Infinite)
        {
            bool needRun = false;
            LockResult result;
            lock (dicLockResults)
            {
                // Lookup and insert share one lock so only one caller per key ever sees needRun
                // set.
                if (!dicLockResults.TryGetValue(key, out result))
                {
                    dicLockResults[key] = result = new LockResult();
                    needRun = true;
                }
            }

            if (needRun)
            {
                try
                {
                    result.Result = action();
                    result.Status = 1;
                }
                catch (Exception ex)
                {
                    result.Result = ex;
                    result.Status = 2;
                }
                finally
                {
                    // The key is removed before waiters are pulsed, so a caller arriving after
                    // completion starts a fresh run rather than joining this finished one.
                    lock (dicLockResults)
                    {
                        dicLockResults.Remove(key);
                    }
                    // PulseAll requires holding the monitor of result; it wakes every waiter
                    // blocked in Monitor.Wait below.
                    lock (result)
                    {
                        Monitor.PulseAll(result);
                    }
                }
            }

            // The runner also passes through here with Status already 1 or 2, so it returns or
            // throws exactly as waiters do.
            if (result.Status == 0)
            {
                bool retval = true;
                lock(result)
                {
                    // Status is checked again under the lock because the runner may have finished
                    // and pulsed between the outer check and this lock; waiting then would miss
                    // the pulse and block until the timeout.
                    if(result.Status == 0)
                    {
                        retval = Monitor.Wait(result, millisecondTimeout);
                    }
                }
                // A false return from Wait alone is not enough: a result that arrived just as the
                // timeout expired is still returned.
                if(retval == false && result.Status == 0)
                {
                    throw new TimeoutException();
                }
            }
            if (result.Status == 1)
            {
                return (T)result.Result;
            }
            // Reached only with Status 2, where Result holds the exception from action.
            throw new TargetInvocationException("执行独占方法时，出现异常",(Exception)result.Result);
        }

        private static string currentDirectory;
        /// <summary>
        /// A value set here overrides the base directory; null or empty falls back to the main
        /// module's directory, which is looked up again on every read rather than cached.
        /// </summary>
        public static string CurrentDirectory
        {
            get 
            {
                if (string.IsNullOrEmpty(currentDirectory))
                    return Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
                else
                    return currentDirectory;
            }
            set
            {
                currentDirectory = value;
            }
        }

        /// <summary>
        /// Combines relativePath with CurrentDirectory; Path.Combine returns an absolute
        /// relativePath as is. With checkCreateDirectory the parent directory of the result is
        /// created, so the last segment is treated as a file name. A call that passes only the path
        /// binds to the one-parameter GetPath overload, not this one.
        /// </summary>
        public static string GetPath(string relativePath, bool checkCreateDirectory=false)
        {
            string path = Path.Combine(CurrentDirectory, relativePath);
            if (checkCreateDirectory)
            {
                string dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
            }
            return path;
        }

        /// <summary>
        /// Builds a case-insensitive map from name to writable, non-indexer instance property,
        /// public or not, which FillProperties uses to match column names. If two properties differ
        /// only in case, the one enumerated later replaces the earlier.
        /// </summary>
        private static Dictionary<string, PropertyInfo> GetPropertyDict(Type type)
        {
            Dictionary<string, PropertyInfo> dicProperties = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var pi in type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty))
            {
                ParameterInfo[] pis = pi.GetIndexParameters();
                if ((pis == null || pis.Length == 0) && pi.CanWrite)
                {
                    dicProperties[pi.Name] = pi;
                }
            }
            return dicProperties;
        }

        /// <summary>
        /// True when childType equals parentType, derives from it, or implements it as an
        /// interface.
        /// </summary>
        public static bool Extends(Type childType, Type parentType)
        {
            return parentType.IsAssignableFrom(childType);
        }

        /// <summary>
        /// Reads a decimal-digit number as a date: up to eight digits as yyyyMMdd, up to fourteen
        /// as yyyyMMddHHmmss. DateTime rejects out-of-range fields, e.g. 12345678 gives year 1234
        /// and month 56 and throws. Anything above fourteen nines throws a plain Exception.
        /// </summary>
        public static DateTime ConvertDateTime(long value)
        {
            if (value <= 99999999)
            {
                int year = (int)value / 10000;
                int mon = (int)(value % 10000) / 100;
                int day = (int)value % 100;
                return new DateTime(year, mon, day);
            }
            else if (value <= 99999999999999)
            {
                // Fields are peeled off from the right with % 100: second, minute, hour, day,
                // month, then four digits of year. A shorter value yields small fields, e.g.
                // 100000000 gives year 0, month 1, day 0 and throws.
                int second = (int)(value % 100); value = value / 100;
                int minute = (int)(value % 100); value = value / 100;
                int hour = (int)(value % 100); value = value / 100;
                int day = (int)(value % 100); value = value / 100;
                int mon = (int)(value % 100); value = value / 100;
                int year = (int)(value % 10000);
                return new DateTime(year, mon, day, hour, minute, second);
            }
            throw new Exception();
        }
        /// <summary>
        /// Inverse of the long overload: yyyyMMdd when hour, minute and second are all zero,
        /// otherwise yyyyMMddHHmmss. Milliseconds are dropped, and a midnight time yields eight
        /// digits that read back as a date only.
        /// </summary>
        public static long ConvertDateTime(DateTime time)
        {
            // The date part has at most eight digits and fits int arithmetic; the widening to
            // fourteen digits below happens in long.
            long retval = time.Year * 10000 + time.Month * 100 + time.Day;
            if (time.Hour != 0 || time.Minute != 0 || time.Second != 0)
            {
                retval = retval * 1000000 + time.Hour * 10000 + time.Minute * 100 + time.Second;
            }
            return retval;
        }
        /// <summary>
        /// Coerces value to toType for property filling. Null or DBNull becomes null for reference
        /// types or when allowNullValue is set, otherwise a default instance of the value type.
        /// Values already of, or assignable to, toType pass through unchanged, and an object[] is
        /// copied into a new array of toType. Otherwise strings and IConvertible values are
        /// converted by toType's type code, and other values become a string only when toType is
        /// string; any case not covered returns value unchanged.
        /// </summary>
        public static object ConvertValue(object value, Type toType, bool allowNullValue = false, bool allowEmptyValue = false, object emptyValue = null)
        {
            if (value == null || value is System.DBNull)
            {
                if (allowNullValue || toType.IsClass || toType.IsInterface)
                    return null;
                // Activator.CreateInstance of a value type yields its zero value, e.g. 0 for int
                // or false for bool.
                return Activator.CreateInstance(toType);
            }
            Type valueType = value.GetType();
            if (toType != valueType)
            {
                if (toType.IsArray && valueType == typeof(object[]))
                {
                    object[] objValues = (object[])value;
                    // The new array has toType's element type, and elements are copied without
                    // conversion, so SetValue fails for an element that cannot be stored in it.
                    Array array = (Array)Activator.CreateInstance(toType, objValues.Length);
                    int count = objValues.Length;
                    for (int i = 0; i < count;i++ )
                    {
                        array.SetValue(objValues[i], i);
                    }
                    value = array;
                }
                else if (!Extends(valueType, toType))
                {
                    if (valueType == typeof(string))
                    {
                        string strValue = (string)value;
                        // Empty strings get defaults instead of parse failures: emptyValue when
                        // allowEmptyValue is set, else false, zero, the null character or
                        // DateTime.Now by type code. For type codes not listed, the empty string
                        // is returned as is.
                        if (strValue.Length == 0)
                        {
                            if (allowEmptyValue)
                            {
                                value = emptyValue;
                                return value;
                            }
                            // Type.GetTypeCode reports an enum by its underlying type, so an enum
                            // target gets the underlying integer here and in the switch below, not
                            // a value of the enum type.
                            switch (Type.GetTypeCode(toType))
                            {
                                case TypeCode.Boolean:
                                    {
                                        value = false;
                                        break;
                                    }
                                case TypeCode.Byte:
                                    {
                                        value = (byte)0;
                                        break;
                                    }
                                case TypeCode.Char:
                                    {
                                        value = (char)0;
                                        break;
                                    }
                                case TypeCode.DateTime:
                                    {
                                        value = DateTime.Now;
                                        break;
                                    }
                                case TypeCode.Decimal:
                                    {
                                        value = decimal.Zero;
                                        break;
                                    }
                                case TypeCode.Double:
                                    {
                                        value = (double)0;
                                        break;
                                    }
                                case TypeCode.Int16:
                                    {
                                        value = (Int16)0;
                                        break;
                                    }
                                case TypeCode.Int32:
                                    {
                                        value = (Int32)0;
                                        break;
                                    }
                                case TypeCode.Int64:
                                    {
                                        value = (Int64)0;
                                        break;
                                    }
                                case TypeCode.SByte:
                                    {
                                        value = (SByte)0;
                                        break;
                                    }
                                case TypeCode.Single:
                                    {
                                        value = (Single)0;
                                        break;
                                    }
                                case TypeCode.UInt16:
                                    {
                                        value = (UInt16)0;
                                        break;
                                    }
                                case TypeCode.UInt32:
                                    {
                                        value = (UInt32)0;
                                        break;
                                    }
                                case TypeCode.UInt64:
                                    {
                                        value = (UInt64)0;
                                        break;
                                    }
                            }
                            return value;
                        }
                    }
                    // IConvertible methods get a null provider, so parsing uses the current
                    // culture. A failed parse or overflow throws, e.g. "300" to Byte, and numeric
                    // narrowing rounds to even, e.g. 2.5 to Int32 gives 2.
                    if (value is IConvertible)
                    {
                        IConvertible cvtValue = (IConvertible)value;
                        switch (Type.GetTypeCode(toType))
                        {
                            case TypeCode.Boolean:
                                {
                                    int num;
                                    // A one-character digit string maps by value, "0" to false and
                                    // "1" to "9" to true; other strings go to ToBoolean, which
                                    // accepts only true or false text.
                                    if (value is string && (((string)value).Length == 1) && int.TryParse((string)value, out num))
                                    {
                                        value = num != 0;
                                    }
                                    else
                                    {
                                        value = cvtValue.ToBoolean(null);
                                    }
                                    break;
                                }
                            case TypeCode.Byte:
                                {
                                    value = cvtValue.ToByte(null);
                                    break;
                                }
                            case TypeCode.Char:
                                {
                                    value = cvtValue.ToChar(null);
                                    break;
                                }
                            case TypeCode.DateTime:
                                {
                                    // Integer dates use the yyyyMMdd or yyyyMMddHHmmss layout read
                                    // by ConvertDateTime, rather than Convert's own rules.
                                    if (valueType == typeof(long) || valueType == typeof(int))
                                    {
                                        value = ConvertDateTime(cvtValue.ToInt64(null));
                                    }
                                    else
                                    {
                                        value = cvtValue.ToDateTime(null);
                                    }
                                    break;
                                }
                            case TypeCode.Decimal:
                                {
                                    value = cvtValue.ToDecimal(null);
                                    break;
                                }
                            case TypeCode.Double:
                                {
                                    value = cvtValue.ToDouble(null);
                                    break;
                                }
                            case TypeCode.Int16:
                                {
                                    value = cvtValue.ToInt16(null);
                                    break;
                                }
                            case TypeCode.Int32:
                                {
                                    value = cvtValue.ToInt32(null);
                                    break;
                                }
                            case TypeCode.Int64:
                                {
                                    value = cvtValue.ToInt64(null);
                                    break;
                                }
                            case TypeCode.SByte:
                                {
                                    value = cvtValue.ToSByte(null);
                                    break;
                                }
                            case TypeCode.Single:
                                {
                                    value = cvtValue.ToSingle(null);
                                    break;
                                }
                            case TypeCode.UInt16:
                                {
                                    value = cvtValue.ToUInt16(null);
                                    break;
                                }
                            case TypeCode.UInt32:
                                {
                                    value = cvtValue.ToUInt32(null);
                                    break;
                                }
                            case TypeCode.UInt64:
                                {
                                    value = cvtValue.ToUInt64(null);
                                    break;
                                }
                        }
                    }
                    else if (toType == typeof(string))
                    {
                        // A non-convertible value reaches a string target through ToString; for
                        // any other target it is returned unconverted.
                        value = value.ToString();
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Copies the reader's current row into result. Each column whose name matches a property,
        /// ignoring case, is converted and set; unmatched columns are skipped, and unmatched
        /// properties keep the values new T() gave them. A callback returning true supplies the
        /// value verbatim. Otherwise ConvertValue runs with allowNullValue false, so DBNull for a
        /// value-type property becomes its zero value. If two columns match one property, the later
        /// column wins.
        /// </summary>
        private static void FillProperties(IDataReader reader, object result, Dictionary<string, PropertyInfo> dicProperties, ConvertValueCallback convertCallback)
        {
            int fieldCount = reader.FieldCount;
            ConvertValueArgs valueArgs = null;
            for (int i = 0; i < fieldCount;i++ )
            {
                string field = reader.GetName(i);
                PropertyInfo pi;
                if (dicProperties.TryGetValue(field, out pi))
                {
                    object value = reader[i];

                    bool converted = false;
                    if (convertCallback != null)
                    {
                        if (valueArgs == null)
                        {
                            // One args object is created lazily and reused through Reset for every
                            // column, so a callback must not keep it beyond its own call.
                            valueArgs = new ConvertValueArgs();
                        }
                        valueArgs.Reset(pi.Name, pi.PropertyType, value);
                        if (convertCallback(valueArgs))
                        {
                            value = valueArgs.Value;
                            converted = true;
                        }
                    }
                    if (!converted)
                    {
                        value = ConvertValue(value, pi.PropertyType, false);
                    }
                    pi.SetValue(result, value, null);
                }
            }
        }
        /// <summary>
        /// Same mapping as the reader overload, taking column names from the row's table schema and
        /// values from the row.
        /// </summary>
        private static void FillProperties(DataRow row, object result, Dictionary<string, PropertyInfo> dicProperties, ConvertValueCallback convertCallback)
        {
            int fieldCount = row.Table.Columns.Count;
            ConvertValueArgs valueArgs = null;
            for (int i = 0; i < fieldCount; i++)
            {
                DataColumn col = row.Table.Columns[i];
                string field = col.ColumnName;
                PropertyInfo pi;
                if (dicProperties.TryGetValue(field, out pi))
                {
                    object value = row[col];
                    
                    bool converted = false;
                    if (convertCallback != null)
                    {
                        if(valueArgs == null)
                        {
                            valueArgs = new ConvertValueArgs();
                        }
                        valueArgs.Reset(pi.Name, pi.PropertyType, value);
                        if (convertCallback(valueArgs))
                        {
                            value = valueArgs.Value;
                            converted = true;
                        }
                    }
                    if (!converted)
                    {
                        value = ConvertValue(value, pi.PropertyType, false);
                    }
                    pi.SetValue(result, value, null);
                }
            }
        }

        /// <summary>
        /// 将IDataReader行数据转换为对象
        /// </summary>
        /// <typeparam name="T">模型类型名，必须为模型类</typeparam>
        /// <param name="reader">IDataReader对象</param>
        /// <param name="convertCallback">数值转换回调函数</param>
        /// <returns>模型类对象</returns>
        public static T ConvertObject<T>(IDataReader reader, ConvertValueCallback convertCallback = null) where T:class, new()
        {
            // The reader must already be positioned on a row by Read; this method does not advance
            // it. The property map is rebuilt by reflection on every call.
            var dicProperties = GetPropertyDict(typeof(T));
            var result = new T();
            FillProperties(reader, result, dicProperties, convertCallback);
            return result;
        }

        /// <summary>
        /// 将DataRow行数据转换为对象
        /// </summary>
        /// <typeparam name="T">模型类型名，必须为模型类</typeparam>
        /// <param name="row">DataRow对象</param>
        /// <param name="convertCallback">数值转换回调函数</param>
        /// <returns>模型类对象</returns>
        public static T ConvertObject<T>(DataRow row, ConvertValueCallback convertCallback = null) where T:class, new()
        {
            var dicProperties = GetPropertyDict(typeof(T));
            var result = new T();
            FillProperties(row, result, dicProperties, convertCallback);
            return result;
        }

        /// <summary>
        /// Reads the reader to its end, building the property map once and filling one new T per
        /// row; the reader is left exhausted but not closed.
        /// </summary>
        public static List<T> ConvertList<T>(IDataReader reader, ConvertValueCallback convertCallback = null) where T : class, new()
        {
            var dicProperties = GetPropertyDict(typeof(T));
            var results = new List<T>();
            while (reader.Read())
            {
                var result = new T();
                FillProperties(reader, result, dicProperties, convertCallback);
                results.Add(result);
            }
            return results;
        }
        /// <summary>
        /// One T per row in table order, sharing a property map built once for the whole table.
        /// </summary>
        public static List<T> ConvertList<T>(DataTable table, ConvertValueCallback convertCallback = null)where T:class, new()
        {
            var dicProperties = GetPropertyDict(typeof(T));
            var results = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                var result = new T();
                FillProperties(row, result, dicProperties, convertCallback);
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Throws both when no attribute matches and when the matching attribute's Value is null,
        /// since TryGetEnumValue returns null for each.
        /// </summary>
        public static object GetEnumValue(object enumResx, string name)
        {
            object value = TryGetEnumValue(enumResx, name);
            if (value == null)
            {
                string formatMsg;
                if (String.IsNullOrEmpty(name))
                {
                    formatMsg = String.Format("枚举{0}没有标识为“EnumValueAttribute”的资源", enumResx.ToString());
                }
                else
                {
                    formatMsg = String.Format("枚举{0}没有标识为“EnumValueAttribute”，名称为“{1}”的资源！", enumResx.ToString(), name);
                }
                throw new Exception(formatMsg);
            }
            return value;
        }
        /// <summary>
        /// Looks up the attribute whose Name is null, that is, one declared with the
        /// single-argument constructor.
        /// </summary>
        public static object GetEnumValue(object enumResx)
        {
            return GetEnumValue(enumResx, null);
        }

        /// <summary>
        /// enumResx is either an enum Type, whose own EnumValueAttributes are searched, or an enum
        /// value, whose declaring field's attributes are searched. The first attribute whose Name
        /// equals name, ignoring case, supplies the result. A null name matches only an attribute
        /// whose Name is null, and a non-enum input throws.
        /// </summary>
        public static object TryGetEnumValue(object enumResx, string name)
        {
            if (enumResx == null)
            {
                throw new ArgumentNullException("enumResx");
            }
            Type type = (enumResx as Type);
            bool hasAttributeOwner = (type != null);
            if (!hasAttributeOwner)
            {
                type = enumResx.GetType();
            }
            if (!type.IsEnum)
            {
                throw new Exception(String.Format("类型“{0}”不是枚举类型！", type.FullName));
            }
            EnumValueAttribute[] evAttrs;
            if (hasAttributeOwner)
            {
                evAttrs = type.GetCustomAttributes(typeof(EnumValueAttribute), false) as EnumValueAttribute[];
            }
            else
            {
                // Enum.GetName returns null for a value that is not a single defined member, and
                // GetField then throws.
                evAttrs = type.GetField(Enum.GetName(type, enumResx)).GetCustomAttributes(typeof(EnumValueAttribute), false) as EnumValueAttribute[];
            }
            EnumValueAttribute attrMatched = null;
            if (evAttrs != null && evAttrs.Length > 0)
            {
                foreach (EnumValueAttribute attr in evAttrs)
                {
                    if (SysUtils.EqualString(name, attr.Name))
                    {
                        attrMatched = attr;
                        break;
                    }
                }
            }
            if (attrMatched != null)
            {
                return attrMatched.Value;
            }
            return null;
        }
        public static object TryGetEnumValue(object enumResx)
        {
            return TryGetEnumValue(enumResx, null);
        }

        #endregion

        #region 路径资源文件

        /// <summary>
        /// 获取路径名称
        /// </summary>
        /// <param name="relativePath">相对路径名称</param>
        /// <returns>返回路径名称</returns>
        public static string GetPath(string relativePath)
        {
            // Uses the main module's directory regardless of CurrentDirectory; a null or empty
            // relativePath returns that directory itself.
            string path = Process.GetCurrentProcess().MainModule.FileName;
            path = Path.GetDirectoryName(path);
            if (!String.IsNullOrEmpty(relativePath))
            {
                path = Path.Combine(path, relativePath);
            }
            return path;
        }

        #endregion

        #region 转换为基本类型

        /// <summary>
        /// Like the other To* helpers below, only null and DBNull map to the default; any other
        /// unconvertible input makes Convert throw rather than fall back.
        /// </summary>
        public static float ToFloat(object value, float defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToSingle(value);
        }

        public static float ToFloat(object value)
        {
            return ToFloat(value, 0.0f);
        }
        
        /// <summary>
        /// 转换为Double类型
        /// </summary>
        /// <param name="value">对象</param>
        /// <param name="defaultValue">当对象为null或DBNull时的默认指定</param>
        /// <returns>返回Double值</returns>
        public static double ToDouble(object value, double defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToDouble(value);
        }

        /// <summary>
        /// 转换为Double类型,如果对象为null或DBNull,返回0
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>返回Double值</returns>
        public static double ToDouble(object value)
        {
            return ToDouble(value, 0.0);
        }

        /// <summary>
        /// 转换为Decimal类型
        /// </summary>
        /// <param name="value">对象</param>
        /// <param name="defaultValue">当对象为null或DBNull时的默认指定</param>
        /// <returns>返回Decimal值</returns>
        public static decimal ToDecimal(object value, decimal defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToDecimal(value);
        }

        /// <summary>
        /// 转换为Decimal类型
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>返回Decimal值</returns>
        public static decimal ToDecimal(object value)
        {
            return ToDecimal(value, 0);
        }

        /// <summary>
        /// 转换为Int32,如果值为null或DBNull，返回默认值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>返回结果</returns>
        public static int ToInt32(object value, int defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToInt32(value);
        }

        /// <summary>
        /// 转换为Int32,如果值为null或DBNull则返回0
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>返回结果</returns>
        public static int ToInt32(object value)
        {
            return ToInt32(value, 0);
        }

        /// <summary>
        /// 转换为Int64,如果值为null或DBNull，返回默认值
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="defaultValue">默认值</param>
        /// <returns>返回结果</returns>
        public static long ToInt64(object value, long defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToInt64(value);
        }

        /// <summary>
        /// 转换为Int64,如果值为null或DBNull则返回0
        /// </summary>
        /// <param name="value">值</param>
        /// <returns>返回结果</returns>
        public static long ToInt64(object value)
        {
            return ToInt64(value, 0L);
        }

        /// <summary>
        /// 转换为DateTime类型,如果对象为null或DBNull,则返回默认值
        /// </summary>
        /// <param name="value">对象</param>
        /// <param name="defaultValue">当对象为null或DBNull时的默认指定</param>
        /// <returns>返回DateTime类型</returns>
        public static DateTime ToDateTime(object value, DateTime defaultValue)
        {
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            return System.Convert.ToDateTime(value);
        }

        /// <summary>
        /// 转换为DateTime类型,如果对象为null或DBNull则返回MinValue
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>返回DateTime类型</returns>
        public static DateTime ToDateTime(object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        /// <summary>
        /// 转换为字符串类型(转换可能会有失败情况)
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>返回字符串</returns>
        public static string ToString(object value)
        {
            // DBNull maps to null rather than to its empty ToString text.
            if (value == null || value is System.DBNull)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// 转换成布尔类型,如果转换失败,则返回默认值
        /// </summary>
        /// <param name="value">对象</param>
        /// <param name="defaultValue">当对象为null或DBNull时的默认指定</param>
        /// <returns>返回 转换后的值</returns>
        public static bool ToBoolean(object value, bool defaultValue)
        {
            // Unlike ConvertValue, strings count only as true or false ignoring case; any other
            // text, including "1" or padded text, returns defaultValue. Non-string values go to
            // Convert.ToBoolean, where nonzero numbers are true.
            if (value == null || value is System.DBNull)
            {
                return defaultValue;
            }
            if (value is string)
            {
                string strValue = ((string)value);
                if (strValue.Equals("true", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (strValue.Equals("false", StringComparison.OrdinalIgnoreCase))
                    return false;
                return defaultValue;
            }
            return System.Convert.ToBoolean(value);
        }

        /// <summary>
        /// 转换成布尔类型,如果转换失败,则返回 false
        /// </summary>
        /// <param name="value">对象</param>
        /// <returns>返回 转换后的值</returns>
        public static bool ToBoolean(object value)
        {
            return ToBoolean(value, false);
        }

        /// <summary>
        /// 生成引用号
        /// </summary>
        /// <returns>返回引用号</returns>
        public static string NewRefCode()
        {
            // Uppercase hexadecimal form of a new id, with no prefix or padding.
            return NewRefId().ToString("X");
        }

        /// <summary>
        /// 生成引用ID
        /// </summary>
        /// <returns>返回ID</returns>
        public static long NewRefId()
        {
            return NewRefId(defaultServerFlag);
        }

        /// <summary>
        /// 检验参考编号是否合法
        /// </summary>
        /// <param name="value">参考编号</param>
        /// <returns>返回结果</returns>
        public static bool CheckRefIdValid(long value)
        {
            // Accepts values in the half-open range [2^43, 2^51): 8796093022208 is 2^43 and
            // 2251799813685248 is 2^51.
            long maxValue = 2251799813685248;
            long minValue = 8796093022208;
            return (value >= minValue && value < maxValue);
        }

        /// <summary>
        /// 生成引用ID
        /// </summary>
        /// <param name="serverFlag">服务器标识</param>
        /// <returns>返回引用</returns>
        public static long NewRefId(int serverFlag)
        {
            // A serverFlag of 0 to 15 is stored in four bits of the low part. A negative flag, as
            // defaultServerFlag gives, leaves those bits taken from the hash.
            if (serverFlag >= 16)
            {
                throw new ArgumentOutOfRangeException("serverFlag", String.Format("服务器标识({0})不得大于15。", serverFlag));
            }
            long result;
            DateTime nowTime = DateTime.UtcNow;
            int yearPart = nowTime.Year;
            // The year offset must fit in six bits, so the clock's year must lie inside this
            // 64-year window; outside it the call throws.
            if (yearPart < 2010 || yearPart >= 2074)
            {
                throw new Exception(String.Format("当前时间“{0}”不合法。", nowTime));
            }
            // Packs UTC time into a tick count in 2 ms steps: year offset, day of year (1 to 366),
            // hour, minute, second and Millisecond/2 (0 to 499). E.g. offset 0, day 1, 00:00:00
            // and 10 ms give 1*24*60*60*500+5 = 43200005.
            result = (nowTime.Year - 2010) & 63;
            result = result * 366 + nowTime.DayOfYear;
            result = result * 24 + nowTime.Hour;
            result = result * 60 + nowTime.Minute;
            result = result * 60 + nowTime.Second;
            result = result * 500 + (nowTime.Millisecond >> 1);
            // Low bits come from the hash code of a fresh object, with its high half folded into
            // its low half.
            int temp = new object().GetHashCode();
            temp = ((temp >> 16) ^ temp);
            if (serverFlag >= 0)
            {
                // 1807 is 0x70F: it keeps bits 0 to 3 and 8 to 10 and clears bits 4 to 7 for the
                // flag. E.g. temp 0x1234 with flag 3 becomes 0x204 | 0x30 = 0x234.
                temp = (temp & 1807) | (serverFlag << 4);
            }
            else
            {
                // 2047 keeps the low 11 bits, matching the 11-bit shift applied at the end.
                temp &= 2047;
            }
            // Folds temp into a slot from 0 to 63, e.g. 0x234 gives (8 ^ 564) & 63 = 60; each slot
            // is issued at most once per tick base.
            int bitIndex = (((temp >> 6) ^ temp) & 0x3F);
            long status = 1L << bitIndex;
            bool canFin = true;
            Monitor.Enter(refIdLock);
            try
            {
                // A tick not newer than the last one issued, including one from a clock that
                // stepped back, reuses refIdBase, so the base never decreases. If this slot is
                // already taken, the lock is released and the call retries. Once all 64 slots are
                // used, calls keep retrying until the clock passes the base.
                if (result <= refIdBase)
                {
                    if ((status & refIdBit) != 0)
                    {
                        Monitor.Exit(refIdLock);
                        // canFin stops the finally block from releasing the lock a second time,
                        // since finally still runs after the recursive call returns.
                        canFin = false;
                        Thread.Sleep(0);
                        return NewRefId(serverFlag);
                    }
                    result = refIdBase;
                    refIdBit |= status;
                }
                else
                {
                    // A newer tick starts a fresh base with only this slot marked.
                    refIdBase = result;
                    refIdBit = (status);
                }
            }
            finally
            {
                if (canFin)
                {
                    Monitor.Exit(refIdLock);
                }
            }
            // The id is the tick shifted left 11 bits with temp, always under 2048, in the low
            // bits. Ids on equal bases differ in slot and therefore in temp, so no id repeats
            // among calls sharing these fields.
            result = (result << 11) | (temp);
            return result;
        }

        /// <summary>
        /// -1 sends NewRefId() down the path that keeps all 11 hash bits.
        /// </summary>
        private static int defaultServerFlag = -1;
        /// <summary>
        /// Latest tick handed out; it and refIdBit are read and written only while holding
        /// refIdLock.
        /// </summary>
        private static long refIdBase = 0L;
        /// <summary>
        /// Bitmask of the 64 slots already used for refIdBase.
        /// </summary>
        private static long refIdBit = 0L;
        private static object refIdLock = new object();

        #endregion
    }

    /// <summary>
    /// Carries one column's value to a ConvertValueCallback: Field is the matched property's name
    /// (not the column's spelling) and ToType is its type. A callback that returns true must leave
    /// the converted value in Value.
    /// </summary>
    public class ConvertValueArgs
    {
        private string field;
        private Type toType;

        /// <summary>
        /// FillProperties calls this before each callback so that one instance serves a whole row.
        /// </summary>
        internal void Reset(string field, Type toType, object value)
        {
            this.field = field;
            this.toType = toType;
            Value = value;
        }
        public string Field
        {
            get { return this.field; }
        }
        public Type ToType
        {
            get { return toType; }
        }
        public object Value { set; get; }
    }

    /// <summary>
    /// 枚举资源值特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field, AllowMultiple = true)]
    public class EnumValueAttribute : Attribute
    {
        private string name;
        private object value;
        /// <summary>
        /// Named value. AllowMultiple lets one enum or member carry several, told apart by name
        /// ignoring case.
        /// </summary>
        public EnumValueAttribute(string name, object value)
        {
            this.name = name;
            this.value = value;
        }
        /// <summary>
        /// Leaves Name null, so lookups that pass no name find this attribute.
        /// </summary>
        public EnumValueAttribute(object value)
        {
            this.value = value;
        }
        public string Name
        {
            get { return name; }
        }
        public object Value
        {
            get { return value; }
        }
    }
}
