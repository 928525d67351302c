/*
 * Serializes a string-keyed bag of primitive values, and nested bags of the same kind, to a stream
 * as tagged binary, and reads it back. Each value is a one-byte type tag followed by its payload
 * written through SmUtils helpers; a bag writes its entry count, then each key string and value,
 * recursing for nested bags. Reading mirrors this, dispatching on the tag and rebuilding bags
 * through the indexer, so both sides must agree on the tag numbers. Only types accepted by
 * IsValueSupported can be stored or written.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;

namespace PeltaLin.Comm
{
    /// <summary>
    /// 表示可通过Sm通道传输的对象
    /// </summary>
    public class SmSerializableObject : IEnumerable<KeyValuePair<string, object>>
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();

        /// <summary>
        /// Tag for a nested SmSerializableObject; it lies above every System.TypeCode value, so it
        /// cannot collide with a primitive tag.
        /// </summary>
        const int FLAG_Object = 20;
        /// <summary>
        /// Accepts null, nested bags and exactly eight primitive TypeCodes; types such as char,
        /// uint, decimal or DateTime return false.
        /// </summary>
        static bool IsValueSupported(object value)
        {
            if (value == null || value is SmSerializableObject)
            {
                return true;
            }
            var code = Type.GetTypeCode(value.GetType());
            switch (code)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Int64:
                case TypeCode.Double:
                case TypeCode.Single:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.String:
                    return true;
            }
            return false;
        }
        #region Serialization and deserialization
        /// <summary>
        /// These values equal the System.TypeCode numbers of the matching types (Empty 0, Boolean 3
        /// through String 18), which lets ReadObject match the tag that WriteObject emits as
        /// (byte)code.
        /// </summary>
        const int FLAG_bool = 3;
        const int FLAG_byte = 6;
        const int FLAG_short = 7;
        const int FLAG_int = 9;
        const int FLAG_long = 11;
        const int FLAG_float = 13;
        const int FLAG_double = 14;
        const int FLAG_string = 18;
        const int FLAG_null = 0;

        /// <summary>
        /// Null is written as the single tag byte 0 with no payload; a nested bag gets tag 20
        /// followed by its own count and entries.
        /// </summary>
        public static void WriteObject(Stream destStream, object value)
        {
            if (value == null)
            {
                destStream.WriteByte(FLAG_null);
                return;
            }
            if (value is SmSerializableObject)
            {
                destStream.WriteByte(FLAG_Object);
                ((SmSerializableObject)value).OnSerialize(destStream);
                return;
            }

            if (!IsValueSupported(value))
            {
                // Thrown before any byte is written for this value; entries already written for an
                // enclosing bag stay in the stream.
                throw new SmSerializationException(true);
            }

            var code = Type.GetTypeCode(value.GetType());
            destStream.WriteByte((byte)code);
            switch (code)
            {
                case TypeCode.Boolean:
                    SmUtils.WriteBoolean(destStream, (bool)value);
                    break;
                case TypeCode.Byte:
                    SmUtils.WriteByte(destStream, (byte)value);
                    break;
                case TypeCode.Int16:
                    SmUtils.WriteShort(destStream, (short)value);
                    break;
                case TypeCode.Int32:
                    SmUtils.WriteInteger(destStream, (int)value);
                    break;
                case TypeCode.Int64:
                    SmUtils.WriteLong(destStream, (long)value);
                    break;
                case TypeCode.Single:
                    SmUtils.WriteFloat(destStream, (float)value);
                    break;
                case TypeCode.Double:
                    SmUtils.WriteDouble(destStream, (double)value);
                    break;
                case TypeCode.String:
                    SmUtils.WriteString(destStream, (string)value);
                    break;
            }
        }

        /// <summary>
        /// Consumes one tag byte and then the payload it implies; an unknown tag, including the -1
        /// that ReadByte returns at end of stream, throws the deserialization exception.
        /// </summary>
        static object ReadObject(Stream srcStream)
        {
            int type = srcStream.ReadByte();
            switch (type)
            {
                case FLAG_null: return null;
                case FLAG_bool: return SmUtils.ReadBoolean(srcStream);
                case FLAG_byte: return SmUtils.ReadByte(srcStream);
                case FLAG_short: return SmUtils.ReadShort(srcStream);
                case FLAG_int: return SmUtils.ReadInteger(srcStream);
                case FLAG_long: return SmUtils.ReadLong(srcStream);
                case FLAG_float: return SmUtils.ReadFloat(srcStream);
                case FLAG_double: return SmUtils.ReadDouble(srcStream);
                case FLAG_string: return SmUtils.ReadString(srcStream);
                case FLAG_Object:
                    {
                        var value = new SmSerializableObject();
                        value.OnDeserialize(srcStream);
                        return value;
                    }
                default:
                    throw new SmSerializationException(false);
            }
        }
        #endregion


        public bool TryGetValue(string key, out object value)
        {
            return dic.TryGetValue(key, out value);
        }
        /// <summary>
        /// A missing key reads as null, the same as a key stored with a null value; TryGetValue
        /// tells the two apart.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                if (dic.TryGetValue(key, out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                // Every store is validated, so a bag can only ever hold values that WriteObject is
                // able to encode.
                if (!IsValueSupported(value))
                {
                    throw new ArgumentOutOfRangeException("value", "值必须是基础数据类型");
                }
                dic[key] = value;
            }
        }

        public string GetStringValue(string key)
        {
            return GetValue<string>(key, null);
        }

        /// <summary>
        /// The cast unboxes the stored object, so T must match the stored type exactly: an int
        /// stored under the key and read as long throws InvalidCastException.
        /// </summary>
        public T GetValue<T>(string key, T defaultValue)
        {
            object value;
            if (dic.TryGetValue(key, out value))
            {
                return (T)value;
            }
            return defaultValue;
        }

        private void OnSerialize(Stream destStream)
        {
            int count = this == null ? -1 : dic.Count;
            SmUtils.WriteInteger(destStream, count);
            // Keys go through WriteString and values through WriteObject, so nested bags recurse
            // from here; entry order follows the dictionary's enumeration.
            foreach (var item in dic)
            {
                SmUtils.WriteString(destStream, item.Key);
                WriteObject(destStream, item.Value);
            }
        }

        private void OnDeserialize(Stream srcStream)
        {
            int count = SmUtils.ReadInteger(srcStream);
            // A count of zero or less leaves the bag empty.
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    string key = SmUtils.ReadString(srcStream);
                    object value = ReadObject(srcStream);
                    // Stored through the indexer, so each decoded value is checked again and a
                    // repeated key keeps the last value read.
                    this[key] = value;
                }
            }
        }

        public static void SerializeObject(Stream destStream, object obj)
        {
            WriteObject(destStream, obj);
        }

        public static object DeserializeObject(Stream srcStream)
        {
            return ReadObject(srcStream);
        }


        #region IEnumerable<KeyValuePair<string,object>> Members

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return dic.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dic.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// 序列化异常，当序列化或反序列化失败时抛出。
    /// </summary>
    public class SmSerializationException : Exception
    {
        /// <summary>
        /// true selects the serialization message, false the deserialization one.
        /// </summary>
        public SmSerializationException(bool isSerialize)
            : base(isSerialize ? "序列化异常" : "反序列化异常")
        {
        }

        public SmSerializationException(string message)
            : base(message)
        {
        }
    }
}
