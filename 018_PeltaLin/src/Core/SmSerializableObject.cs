/*
 * Holds string-keyed values limited to a few primitive types, strings, null and nested objects,
 * and writes or reads them in a compact binary form. SerializeObject and DeserializeObject go
 * through WriteObject and ReadObject, which put a one-byte tag before each value. A nested object
 * is written as its entry count followed by key and value pairs, recursing for deeper nesting.
 * Numbers use BitConverter, so both sides must share byte order. Truncated input and unknown tags
 * on the read side raise SmSerializationException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PeltaLin.Core
{
    /// <summary>
    ///     简易序列化对象
    /// </summary>
    public class SmSerializableObject : IEnumerable<KeyValuePair<string,object>>
    {
        #region - class memebers -

        /// <summary>
        /// Keys follow Dictionary rules for strings: ordinal, case-sensitive comparison and no null
        /// key.
        /// </summary>
        private Dictionary<string, object> dic = new Dictionary<string, object>();

        #endregion

        #region - class members -

        /// <summary>
        /// Tag byte for a nested object; it differs from every TypeCode tag that ReadObject
        /// accepts.
        /// </summary>
        private const int FLAG_Object = 20;
        /// <summary>
        /// Only the listed type codes pass, so for example Char, Decimal, UInt32 and DateTime are
        /// rejected. Both the indexer and WriteObject apply this check.
        /// </summary>
        private static bool IsValueSupported(object value)
        {
            if (value == null || value is SmSerializableObject)
            {
                return true;
            }

            var typeCode = Type.GetTypeCode(value.GetType());
            switch (typeCode)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Double:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Single:
                case TypeCode.String:
                    return true;
            }
            return false;
        }

        private static void WriteBoolean(Stream destStream,bool value)
        {
            destStream.WriteByte(value ? (byte)1 : (byte)0);
        }
        private static bool ReadBoolean(Stream srcStream)
        {
            var b = srcStream.ReadByte();
            // ReadByte's -1 at end of stream fails this check too, so truncation is reported the
            // same way as a bad byte.
            if (b != 0 && b != 1)
            {
                throw new SmSerializationException(false);
            }

            return b == 1;
        }

        private static void WriteByte(Stream destStream,byte value)
        {
            destStream.WriteByte(value);
        }
        private static byte ReadByte(Stream srcStream)
        {
            var b = srcStream.ReadByte();
            if (b < 0)
            {
                throw new SmSerializationException(false);
            }
            return (byte)b;
        }

        private static void WriteShort(Stream destStream,short value)
        {
            var bs = BitConverter.GetBytes(value);
            destStream.Write(bs, 0, bs.Length);
        }
        private static short ReadShort(Stream srcStream)
        {
            int sz = 2;
            // The value is gathered across as many Read calls as needed. End of stream before all
            // bytes arrive is treated as corrupt or truncated input.
            var bs = ReadBytes(srcStream, sz);

            return BitConverter.ToInt16(bs, 0);
        }

        private static void WriteInteger(Stream destStream,int value)
        {
            var bs = BitConverter.GetBytes(value);
            destStream.Write(bs, 0, bs.Length);
        }
        private static int ReadInteger(Stream srcStream)
        {
            int sz = 4;
            var bs = ReadBytes(srcStream, sz);

            return BitConverter.ToInt32(bs, 0);
        }

        private static void WriteLong(Stream destStream,long value)
        {
            var bs = BitConverter.GetBytes(value);
            destStream.Write(bs, 0, bs.Length);
        }
        private static long ReadLong(Stream srcStream)
        {
            int sz = 8;
            var bs = ReadBytes(srcStream, sz);

            return BitConverter.ToInt64(bs, 0);
        }

        private static void WriteFloat(Stream destStream,float value)
        {
            var bs = BitConverter.GetBytes(value);
            destStream.Write(bs, 0, bs.Length);
        }
        private static float ReadFloat(Stream srcStream)
        {
            int sz = 4;
            var bs = ReadBytes(srcStream, sz);

            return BitConverter.ToSingle(bs, 0);
        }

        private static void WriteDouble(Stream destStream, double value)
        {
            var bs = BitConverter.GetBytes(value);
            destStream.Write(bs, 0, bs.Length);
        }
        private static double ReadDouble(Stream srcStream)
        {
            int sz = 8;
            var bs = ReadBytes(srcStream, sz);

            return BitConverter.ToDouble(bs, 0);
        }

        private static void WriteString(Stream destStream,string value)
        {
            byte[] bs = null;
            if (value != null)
            {
                bs = Encoding.UTF8.GetBytes(value);
            }            
            // A length prefix of -1 marks null and 0 marks the empty string, so ReadString can
            // tell them apart.
            var bsLen = bs == null ? -1 : bs.Length;

            WriteInteger(destStream, bsLen);
            if (bs != null)
                destStream.Write(bs, 0, bs.Length);
        }
        private static string ReadString(Stream srcStream)
        {
            int bsLen = ReadInteger(srcStream);
            if (bsLen > 0)
            {
                // On a seekable stream, a length larger than the remaining bytes is rejected
                // before any buffer is allocated.
                if (srcStream.CanSeek && bsLen > srcStream.Length - srcStream.Position)
                {
                    throw new SmSerializationException(false);
                }

                var bs = ReadBytes(srcStream, bsLen);
                return Encoding.UTF8.GetString(bs);
            }
            if (bsLen == -1)
            {
                return null;
            }
            if (bsLen == 0)
            {
                return string.Empty;
            }
            // Any other negative length is treated as corrupt data.
            throw new SmSerializationException("读取到错误的字符串长度：" + bsLen);
        }

        /// <summary>
        /// Sizes up to 81920 bytes are read into one buffer. Larger ones are read chunk by chunk so
        /// memory grows only as data actually arrives.
        /// </summary>
        private static byte[] ReadBytes(Stream srcStream, int size)
        {
            const int chunkSize = 81920;
            if (size <= chunkSize)
            {
                var bs = new byte[size];
                int offset = 0;
                // A stream may return fewer bytes than asked, so reads repeat until the block is
                // full; size 0 returns an empty array.
                while (offset < size)
                {
                    int c = srcStream.Read(bs, offset, size - offset);
                    if (c <= 0)
                    {
                        throw new SmSerializationException(false);
                    }
                    offset += c;
                }
                return bs;
            }

            using (var ms = new MemoryStream())
            {
                var chunk = new byte[chunkSize];
                int remaining = size;
                while (remaining > 0)
                {
                    int c = srcStream.Read(chunk, 0, Math.Min(chunkSize, remaining));
                    if (c <= 0)
                    {
                        throw new SmSerializationException(false);
                    }
                    ms.Write(chunk, 0, c);
                    remaining -= c;
                }
                return ms.ToArray();
            }
        }
        

        /// <summary>
        /// The tag byte comes first: 0 for null, FLAG_Object for a nested object, otherwise the
        /// value's TypeCode cast to a byte, followed by the value's bytes.
        /// </summary>
        private static void WriteObject(Stream destStream, object value)
        {
            if (value == null)
            {
                destStream.WriteByte(0);
            }
            else if (value is SmSerializableObject)
            {
                // The nested object writes its own count and entries right after the tag.
                destStream.WriteByte(FLAG_Object);
                ((SmSerializableObject)value).OnSerialize(destStream);
            }
            else
            {
                if (!IsValueSupported(value))
                {
                    throw new SmSerializationException(true);
                }

                var typeCode = Type.GetTypeCode(value.GetType());
                destStream.WriteByte((byte)typeCode);
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        WriteBoolean(destStream, (bool)value);
                        break;
                    case TypeCode.Byte:
                        WriteByte(destStream, (byte)value);
                        break;
                    case TypeCode.Double:
                        WriteDouble(destStream, (double)value);
                        break;
                    case TypeCode.Int16:
                        WriteShort(destStream, (short)value);
                        break;
                    case TypeCode.Int32:
                        WriteInteger(destStream, (int)value);
                        break;
                    case TypeCode.Int64:
                        WriteLong(destStream, (long)value);
                        break;
                    case TypeCode.Single:
                        WriteFloat(destStream, (float)value);
                        break;
                    case TypeCode.String:
                        WriteString(destStream, (string)value);
                        break;
                }  
            }
        }
        private static object ReadObject(Stream srcStream)
        {
            int ch = srcStream.ReadByte();
            // ReadByte gives -1 at end of stream, which falls to the default branch like an
            // unknown tag.
            switch (ch)
            {
                case 0: return null;
                case (int)TypeCode.Boolean: return ReadBoolean(srcStream);
                case (int)TypeCode.Byte: return ReadByte(srcStream);
                case (int)TypeCode.Int16: return ReadShort(srcStream);
                case (int)TypeCode.Int32: return ReadInteger(srcStream);
                case (int)TypeCode.Int64: return ReadLong(srcStream);
                case (int)TypeCode.Single: return ReadFloat(srcStream);
                case (int)TypeCode.Double: return ReadDouble(srcStream);
                case (int)TypeCode.String: return ReadString(srcStream);
                case FLAG_Object:
                    var so = new SmSerializableObject();
                    so.OnDeserialize(srcStream);
                    return so;
                default:
                    throw new SmSerializationException(false);
            }
        }

        public bool TryGetValue(string key, out object value)
        {
            return dic.TryGetValue(key, out value);
        }

        #endregion

        #region - class property -


        public object this[string key]
        {
            get
            {
                object value;
                // Returns null both for a missing key and for a stored null.
                if (dic.TryGetValue(key, out value))
                {
                    return value;
                }

                return null;
            }
            set
            {
                // Values that could not be serialized are refused here, so every stored value can
                // later be written.
                if (!IsValueSupported(value))
                {
                    throw new ArgumentOutOfRangeException("value", "值必须是基础数据类型");
                }

                dic[key] = value;
            }
        }

        #endregion

        #region - class methods -
        

        public string GetStringValue(string key)
        {
            return GetValue<string>(key, null);
        }

        /// <summary>
        /// The stored object is cast straight to T. An Int32 value read as long, or a stored null
        /// read as a value type, therefore throws instead of returning defaultValue.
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
        
        /// <summary>
        /// Writes the entry count as a 32-bit integer, then each key as a string and each value
        /// with WriteObject, in the dictionary's enumeration order.
        /// </summary>
        private void OnSerialize(Stream destStream)
        {
            int count = this == null ? -1 : dic.Count;
            WriteInteger(destStream, count);// 32位整形的长度
            foreach (var di in dic)
            {
                WriteString(destStream, di.Key);
                WriteObject(destStream, di.Value);
            }
        }
        /// <summary>
        /// A count of 0 or below yields an empty object. Entries go through the indexer, so a
        /// repeated key keeps the last value read.
        /// </summary>
        private void OnDeserialize(Stream srcStream)
        {
            int count = ReadInteger(srcStream);
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    string key = ReadString(srcStream);
                    object value = ReadObject(srcStream);
                    this[key] = value;
                }
            }
        }

        #endregion

        #region - static methods -

        /// <summary>
        /// Accepts a nested object, a supported primitive or null at the top level; anything else
        /// throws SmSerializationException.
        /// </summary>
        public static void SerializeObject(Stream destStream, object obj)
        {
            WriteObject(destStream, obj);
        }

        /// <summary>
        /// Returns null, a boxed primitive, a string or a SmSerializableObject, depending on the
        /// first tag byte.
        /// </summary>
        public static object DeserializeObject(Stream srcStream)
        {
            return ReadObject(srcStream);
        }

        #endregion

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            // Enumerates the underlying dictionary directly, so changing entries during
            // enumeration makes it throw.
            return dic.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return dic.GetEnumerator();
        }
    }
    /// <summary>
    /// The bool constructor picks between a serialization message and a deserialization message.
    /// The write path passes true and the read paths pass false.
    /// </summary>
    public class SmSerializationException : Exception
    {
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
