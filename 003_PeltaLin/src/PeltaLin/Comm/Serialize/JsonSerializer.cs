/*
 * The static entry point for writing and reading JSON. Each call builds a fresh JsonSerializeInfo
 * from optional JsonSerializeOptions plus the shared definedTypes list, then hands it the stream,
 * string or file. The typed overloads set DefaultType on the options before deserializing and cast
 * the result. Helpers also move values between JsonObject and DataRow and convert single values.
 * AddDefinedTypes grows the shared list, which every later call in the process sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

namespace PeltaLin.Comm.Serialize
{
    /// <summary>
    /// 序列化和反序列化对象的类
    /// </summary>
    static class JsonSerializer
    {
        #region private

        /// <summary>
        /// A process-wide list passed to every JsonSerializeInfo. It starts empty and is only grown
        /// by AddDefinedTypes.
        /// </summary>
        private static IDefinedTypeList definedTypes = new SafeDefinedTypeList(new IDefinedTypeList[] { });

        private static JsonSerializeInfo CreateSerializeInfo(JsonSerializeOptions options, out IDefinedTypeList additionTypes)
        {
            Type defaultType;
            IJsonObjectCreator creator;
            return CreateSerializeInfo(options, out defaultType, out creator, out additionTypes);
        }

        private static JsonSerializeInfo CreateSerializeInfo(JsonSerializeOptions options, out Type defaultType, out IJsonObjectCreator creator, out IDefinedTypeList additionTypes)
        {
            // Null options give JsonSerializeFlag.Default and null for the extra types, default
            // type and creator.
            JsonSerializeOptions.CheckInitOptions(options, out JsonSerializeFlag flag, out additionTypes, out defaultType, out creator);
            JsonSerializeInfo info =  new JsonSerializeInfo(flag, definedTypes);

            if (options != null)
            {
                // Copies the options' State and named values into info. With false, the
                // named-value dictionary is shared rather than duplicated.
                options.CopyTo(info, false);
            }

            return info;
        }
        #endregion

        public static void Serialize(Stream destStream, object value)
        {
            // Passing null options serializes with the default flag and no extra types.
            Serialize(destStream, value, null);
        }

        public static void Serialize(Stream destStream, object value, JsonSerializeOptions options)
        {
            JsonSerializeInfo info = CreateSerializeInfo(options, out IDefinedTypeList additionTypes);
            info.Serialize(destStream, value, additionTypes);
        }

        /// <summary>序列化对象为json，并写入文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        public static void SerializeFile(string path, object value)
        {
            SerializeFile(path, value, null);
        }

        /// <summary>序列化对象为json，并写入文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        /// <param name="options"></param>
        public static void SerializeFile(string path, object value, JsonSerializeOptions options)
        {
            // FileMode.Create truncates an existing file, and the using block closes it even when
            // serialization throws.
            using (FileStream destStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                Serialize(destStream, value, options);
            }
        }

        /// <summary>
        /// 序列化对象到Json字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Serialize(object value)
        {
            return Serialize(value, null);
        }

        /// <summary>
        /// 序列化对象到Json字符串
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Serialize(object value, JsonSerializeOptions options)
        {
            IDefinedTypeList additionTypes;
            JsonSerializeInfo info = CreateSerializeInfo(options, out additionTypes);
            return info.Serialize(value, additionTypes);
        }

        /// <summary>从Stream流读取字符串，并反序列化。
        /// </summary>
        /// <param name="srcStream"></param>
        /// <returns></returns>
        public static object Deserialize(Stream srcStream)
        {
            return Deserialize(srcStream, null);
        }

        /// <summary>从Stream流读取字符串，并反序列化。
        /// </summary>
        /// <param name="srcStream"></param>
        /// <returns></returns>
        public static object Deserialize(Stream srcStream, JsonSerializeOptions options)
        {
            // The default type and creator unpacked from the options steer what objects are built.
            JsonSerializeInfo info = CreateSerializeInfo(options, out Type defaultType, out IJsonObjectCreator creator, out IDefinedTypeList additionTypes);
            return info.Deserialize(srcStream, defaultType, creator, additionTypes);
        }

        /// <summary>从Stream流读取字符串，并反序列化为指定类型的对象
        /// </summary>
        /// <typeparam name="T">反序列化目标类型</typeparam>
        /// <param name="srcStream"></param>
        /// <returns></returns>
        public static T Deserialize<T>(Stream srcStream)
        {
            return Deserialize<T>(srcStream, null);
        }

        /// <summary>从Stream流读取字符串，并反序列化为指定类型的对象
        /// </summary>
        /// <typeparam name="T">反序列化目标类型</typeparam>
        /// <param name="srcStream"></param>
        /// <returns></returns>
        public static T Deserialize<T>(Stream srcStream, JsonSerializeOptions options)
        {
            // A caller's options object is modified: its DefaultType is overwritten with T and
            // stays that way after the call.
            if (options == null)
            {
                options = new JsonSerializeOptions();
            }
            options.DefaultType = typeof(T);
            // The cast throws InvalidCastException when the result is not a T, and
            // NullReferenceException when the result is null and T is a value type.
            return (T)Deserialize(srcStream, options);
        }

        /// <summary>
        /// 从Json文件中反序列化对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static object DeserializeFile(string path)
        {
            return DeserializeFile(path, null);
        }

        /// <summary>
        /// 从Json文件中反序列化对象
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static object DeserializeFile(string path, JsonSerializeOptions options)
        {
            // FileMode.Open throws when the file does not exist.
            using (FileStream srcStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Deserialize(srcStream, options);
            }
        }

        /// <summary>
        /// 反序列化string为对象
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static object Deserialize(string src)
        {
            return Deserialize(src, null);
        }

        /// <summary>
        /// 反序列化string为对象
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        public static object Deserialize(string src, JsonSerializeOptions options)
        {
            JsonSerializeInfo info = CreateSerializeInfo(options, out Type defaultType, out IJsonObjectCreator creator, out IDefinedTypeList additionTypes);
            return info.Deserialize(src, defaultType, creator, additionTypes);
        }

        /// <summary>
        /// 反序列化string为指定类型的对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string src, JsonSerializeOptions options)
        {
            if (options == null)
            {
                options = new JsonSerializeOptions();
            }
            options.DefaultType = typeof(T);
            object objects = Deserialize(src, options);
            return (T)objects;
        }

        /// <summary>
        /// 反序列化string为指定类型的对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <returns></returns>
        public static T Deserialize<T>(string src)
        {
            return Deserialize<T>(src, null);
        }

        public static object[] DeserializeToArray(Stream srcStream, Type[] elementTypes, IJsonObjectCreator[] elementCreators)
        {
            return DeserializeToArray(srcStream, elementTypes, elementCreators, null);
        }

        public static object[] DeserializeToArray(Stream srcStream, Type[] elementTypes, IJsonObjectCreator[] elementCreators, IDefinedTypeList additionTypes)
        {
            // The creator hands out a type and creator per array position. The result is cast with
            // as, so a top-level value that is not an object[] gives null instead of throwing.
            JsonSerializeOptions options = new JsonSerializeOptions();
            options.AdditionTypes = additionTypes;
            options.ObjectCreator = new JsonArrayCreator(elementTypes, elementCreators);
            return Deserialize(srcStream, options) as object[];
        }

        /// <summary>
        /// 把DataRow转换为JsonObject
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns></returns>
        public static JsonObject ConvertFromRow(DataRow row)
        {
            // Column names become keys. Because JsonObject ignores case, columns differing only in
            // case collapse into one entry holding the later column's value. DBNull values are
            // stored as they are.
            JsonObject obj = new JsonObject();
            foreach (DataColumn column in row.Table.Columns)
            {
                obj[column.ColumnName] = row[column];
            }
            return obj;
        }

        /// <summary>
        /// 使用JsonObject的成员填充到DataRow
        /// </summary>
        /// <param name="src">The SRC.</param>
        /// <param name="row">The row.</param>
        public static void FillToRow(JsonObject src, DataRow row)
        {
            // If the row is already being edited (it has a Proposed version), the changes join
            // that edit and it is left open for the caller. Otherwise they are wrapped in
            // BeginEdit/EndEdit so all columns are committed together.
            bool has = row.HasVersion(DataRowVersion.Proposed);
            if (!has)
                row.BeginEdit();
            foreach (DataColumn column in row.Table.Columns)
            {
                object value;
                // Columns with no matching key keep their current values; the key lookup ignores
                // case.
                if (src.TryGetValue(column.ColumnName, out value))
                {
                    // null and DBNull both become DBNull; any other value is converted to the
                    // column's DataType.
                    row[column] = value == null || value == DBNull.Value ? DBNull.Value : ConvertValue(value, column.DataType);
                }
            }
            if (!has)
                row.EndEdit();
        }

        /// <summary>
        /// 转换为指定类型的值
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="destType">Type of the dest.</param>
        /// <returns></returns>
        public static object ConvertValue(object source, Type destType)
        {
            IDefinedTypeList additionTypes;
            // Each call builds a new default info without options, so only the flag default and
            // the shared defined types apply.
            JsonSerializeInfo defaultInfo = CreateSerializeInfo(null, out additionTypes);
            return defaultInfo.ConvertValue(source, destType);
        }

        /// <summary>
        /// 转换为指定类型的值
        /// </summary>
        /// <param name="source">The source.</param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T ConvertValue<T>(object source)
        {
            IDefinedTypeList additionTypes;
            JsonSerializeInfo defaultInfo = CreateSerializeInfo(null, out additionTypes);
            return defaultInfo.ConvertValue<T>(source);
        }

        /// <summary>
        /// 添加指定的类型并自动把这些类型作为默认值拓展加入
        /// </summary>
        /// <param name="types">The types.</param>
        public static void AddDefinedTypes(params Type[] types)
        {
            // The change is global, affecting every later serialization in the process.
            definedTypes.AddTypes(types);
        }

    }
}
