/*
 * Static entry points for serializing and deserializing JSON over strings, streams and files.
 * Every call builds a new JsonSerializeInfo from the caller's options and delegates the actual
 * work to it. Each info also gets the one static defined-type list that all calls share. Generic
 * overloads steer deserialization by setting DefaultType on the options, and the array overloads
 * install a creator that works per index. The DataRow helpers move values between a table row and
 * a JsonObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;

namespace PeltaLin.Comm.Serialize
{
    public static class JsonSerializer
    {
        /// <summary>
        /// Shared by every serialize info created here. AddDefinedTypes adds to it for all later
        /// calls.
        /// </summary>
        private static IDefinedTypeList definedTypes = new SafeDefinedTypeList();

        private static JsonSerializeInfo CreateSerializeInfo(JsonSerializeOptions options, out IDefinedTypeList additionTypes)
        {
            Type defaultType;
            IJsonObjectCreator defaultCreator;

            return CreateSerializeInfo(options, out defaultType, out defaultCreator, out additionTypes);
        }

        private static JsonSerializeInfo CreateSerializeInfo(JsonSerializeOptions options, out Type defaultType, out IJsonObjectCreator creator, out IDefinedTypeList additionTypes)
        {
            JsonSerializeFlag flags;
            // JsonSerializeOptions.CheckInitOptions turns the options, which can be null, into the
            // flags, extra types, default type and creator that are passed on.
            JsonSerializeOptions.CheckInitOptions(options, out flags, out additionTypes, out defaultType, out creator);

            JsonSerializeInfo jsi = new JsonSerializeInfo(flags, definedTypes);
            if (options != null)
            {
                // Skipped for null options, which both ConvertValue overloads always pass.
                options.CopyTo(jsi, false);
            }

            return jsi;
        }


        /// <summary>
        /// 序列化到流
        /// </summary>
        /// <param name="destStream"></param>
        /// <param name="value"></param>
        public static void Serialize(Stream destStream, object value)
        {
            Serialize(destStream, value, null);
        }

        public static void Serialize(Stream destStream, object value, JsonSerializeOptions options)
        {
            IDefinedTypeList addition;
            JsonSerializeInfo jsi = CreateSerializeInfo(options, out addition);

            jsi.Serialize(destStream, value, addition);
        }

        public static void SerializeFile(string path, object value)
        {
            SerializeFile(path, value, null);
        }

        public static void SerializeFile(string path, object value, JsonSerializeOptions options)
        {
            // FileMode.Create truncates an existing file. FileShare.ReadWrite lets other handles
            // read or write the file while it is being serialized.
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                Serialize(stream, value, options);
            }
        }

        public static string Serialize(object value)
        {
            return Serialize(value, null);
        }

        public static string Serialize(object value, JsonSerializeOptions options)
        {
            IDefinedTypeList addition;
            JsonSerializeInfo jsi = CreateSerializeInfo(options, out addition);
            return jsi.Serialize(value, addition);
        }


        /// <summary>
        /// 从流里反序列化
        /// </summary>
        /// <param name="srcStream"></param>
        /// <returns></returns>
        public static object Deserialize(Stream srcStream)
        {
            return Deserialize(srcStream, null);
        }

        public static object Deserialize(Stream srcStream, JsonSerializeOptions options)
        {
            Type defaultType;
            IJsonObjectCreator creator;
            IDefinedTypeList additionTypes;
            JsonSerializeInfo jsi = CreateSerializeInfo(options, out defaultType, out creator, out additionTypes);

            return jsi.Deserialize(srcStream, defaultType, creator, additionTypes);
        }

        public static T Deserialize<T>(Stream srcStream)
        {
            return Deserialize<T>(srcStream, null);
        }

        public static T Deserialize<T>(Stream srcStream, JsonSerializeOptions options)
        {
            if (options == null)
                options = new JsonSerializeOptions();
            // The caller's options object is modified and keeps DefaultType set to T after the
            // call. The result is cast to T, so it must be a T or, for reference types, null.
            options.DefaultType = typeof(T);

            return (T)Deserialize(srcStream, options);
        }


        public static object DeserializeFile(string path)
        {
            return DeserializeFile(path, null);
        }

        public static object DeserializeFile(string path, JsonSerializeOptions options)
        {
            // Opened with FileShare.ReadWrite, so other handles can keep writing the file while it
            // is read.
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return Deserialize(stream, options);
            }
        }

        public static object Deserialize(string src)
        {
            return Deserialize(src, null);
        }

        public static object Deserialize(string src, JsonSerializeOptions options)
        {
            Type defaultType;
            IDefinedTypeList additionTypes;
            IJsonObjectCreator creator;

            JsonSerializeInfo jsi = CreateSerializeInfo(options, out defaultType, out creator, out additionTypes);

            return jsi.Deserialize(src, defaultType, creator, additionTypes);
        }

        public static T Deserialize<T>(string src, JsonSerializeOptions options)
        {
            if (options == null)
                options = new JsonSerializeOptions();
            options.DefaultType = typeof(T);

            return (T)Deserialize(src, options);
        }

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
            JsonSerializeOptions options = new JsonSerializeOptions();
            options.AdditionTypes = additionTypes;
            // The array creator gives element i the type elementTypes[i] and the creator
            // elementCreators[i]. The as-cast returns null when the result is not an object[].
            options.ObjectCreator = new JsonArrayCreator(elementTypes, elementCreators);
            return Deserialize(srcStream, options) as object[];
        }

        public static JsonObject ConvertFromRow(DataRow row)
        {
            JsonObject json = new JsonObject();
            // Keys are column names. Because JsonObject ignores case when comparing keys, columns
            // whose names differ only in case share one entry, and the last column's value is
            // kept.
            foreach (DataColumn col in row.Table.Columns)
            {
                json[col.ColumnName] = row[col];
            }
            return json;
        }

        public static void FillToRow(JsonObject src, DataRow row)
        {
            // A row already being edited has a proposed version. In that case its edit is left
            // open for the caller; otherwise the row is edited and committed here.
            bool orgProposed = row.HasVersion(DataRowVersion.Proposed);
            if (!orgProposed)
                row.BeginEdit();
            foreach (DataColumn col in row.Table.Columns)
            {
                object value;
                // Columns absent from src keep their values. Null or DBNull becomes DBNull, and
                // anything else is converted to the column's DataType.
                if (src.TryGetValue(col.ColumnName, out value))
                    row[col] = value != null && value != DBNull.Value ? ConvertValue(value, col.DataType) : DBNull.Value;
            }
            if (!orgProposed)
                row.EndEdit();
        }

        public static object ConvertValue(object source, Type destType)
        {
            IDefinedTypeList additionTypes;
            // Conversions use default options, so each call builds a new serialize info from the
            // shared defined types.
            JsonSerializeInfo jsi = CreateSerializeInfo(null, out additionTypes);
            return jsi.ConvertValue(source, destType);
        }

        public static T ConvertValue<T>(object source)
        {
            IDefinedTypeList additionTypes;
            JsonSerializeInfo jsi = CreateSerializeInfo(null, out additionTypes);
            return jsi.ConvertValue<T>(source);
        }

        public static void AddDefinedTypes(params Type[] types)
        {
            definedTypes.AddTypes(types);
        }
    }
}
