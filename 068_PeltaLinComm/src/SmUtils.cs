/*
 * Static helpers shared by the channel code: Win32 imports for mutex probing and raw memory
 * copies, access rules that give everyone full control of named mutexes and events, an atomic flag
 * update, conversions that map null and DBNull to a default, and stream serialization of
 * primitives and length-prefixed UTF-8 strings. NewRefId builds reference ids by packing a 2-ms
 * UTC timestamp above 11 bits taken from an object hash and an optional server flag. The static
 * fields refIdBase and refIdBit, guarded by refIdLock, are shared by every caller in the process
 * and keep ids distinct within one timestamp.
 */
using System;
using Microsoft.Win32.SafeHandles;
using System.Threading;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace PeltaLin.Comm {
    internal class SmUtils {

        #region 辅助类库

        /// <summary>
        /// The open generic Nullable&lt;&gt; definition, taken from Nullable&lt;int&gt;.
        /// </summary>
        private static readonly Type NullableType = typeof(Nullable<int>).GetGenericTypeDefinition();

        /// <summary>
        /// Maps each primitive type, decimal and DateTime to its zero value; the static constructor
        /// fills it once.
        /// </summary>
        private static readonly Dictionary<Type, object> defaultTypeValues;
        /// <summary>
        /// A negative value means no server flag, so NewRefId() keeps all 11 hash-derived low bits.
        /// </summary>
        private static int defaultServerFlag = -1;
        /// <summary>
        /// refIdBase is the newest timestamp handed out. refIdBit has one bit set for each 6-bit
        /// slot already used at that timestamp. Both are touched only under refIdLock.
        /// </summary>
        private static long refIdBase = 0, refIdBit = 0;
        private static object refIdLock = new object();


        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, BestFitMapping = false)]
        private static extern SafeWaitHandle OpenMutex(Int32 desiredAccess, Boolean inheritHandle, String name);

        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void MoveMemory(IntPtr destination, IntPtr source, int length);

        [DllImport("Kernel32.dll")]
        public static extern void CopyMemory(IntPtr destination, Byte[] source, int length);

        [DllImport("Kernel32.dll")]
        public static extern void CopyMemory(Byte[] destination, IntPtr source, int length);


        static SmUtils() {
            defaultTypeValues = new Dictionary<Type, object>();
            defaultTypeValues.Add(typeof(bool), false);
            defaultTypeValues.Add(typeof(byte), (byte)0);
            defaultTypeValues.Add(typeof(sbyte), (sbyte)0);
            defaultTypeValues.Add(typeof(char), '\x0');
            defaultTypeValues.Add(typeof(short), (short)0);
            defaultTypeValues.Add(typeof(ushort), (ushort)0);
            defaultTypeValues.Add(typeof(int), (int)0);
            defaultTypeValues.Add(typeof(uint), (uint)0);
            defaultTypeValues.Add(typeof(long), (long)0);
            defaultTypeValues.Add(typeof(ulong), (ulong)0);
            defaultTypeValues.Add(typeof(decimal), (decimal)0);
            defaultTypeValues.Add(typeof(DateTime), (DateTime)DateTime.MinValue);
        }

        /// <summary>
        /// Disposes obj if it implements IDisposable and swallows any exception from Dispose; null
        /// and non-disposable objects are ignored.
        /// </summary>
        public static void ReleaseObject(Object obj) {
            IDisposable disposable = obj as IDisposable;
            if(disposable != null) {
                try {
                    disposable.Dispose();
                } catch {
                }
            }
        }

        /// <summary>
        /// Grants the world SID full control, so processes under other accounts can open the named
        /// event.
        /// </summary>
        public static EventWaitHandleSecurity CreateEventSecurity() {
            EventWaitHandleSecurity security = new EventWaitHandleSecurity();
            EventWaitHandleAccessRule rule = new EventWaitHandleAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                EventWaitHandleRights.FullControl,
                AccessControlType.Allow);
            security.AddAccessRule(rule);
            return security;
        }

        /// <summary>
        /// The mutex counterpart of CreateEventSecurity; SmClient.Connect passes it when it creates
        /// the per-address handshake mutex.
        /// </summary>
        public static MutexSecurity CreateMutexSecurity() {
            MutexSecurity security = new MutexSecurity();
            MutexAccessRule rule = new MutexAccessRule(
                new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                MutexRights.FullControl,
                AccessControlType.Allow);
            security.AddAccessRule(rule);
            return security;
        }

        /// <summary>
        /// The Global\ prefix places the name in the namespace shared across sessions.
        /// </summary>
        public static String GetGlobalName(String name) {
            return String.Format(@"Global\{0}", name);
        }

        /// <summary>
        /// Reports whether the named mutex can be opened. A successful handle is closed at once, so
        /// the check keeps no reference to the mutex.
        /// </summary>
        public static bool CheckMutexExist(String name) {
            SafeWaitHandle handle = OpenMutex(0x00100001, false, name);
            if(handle.IsInvalid) {
                return false;
            } else {
                handle.Close();
                return true;
            }
        }

        /// <summary>
        /// The offset is added through a 64-bit value, so the same code serves 32- and 64-bit
        /// pointers.
        /// </summary>
        public static IntPtr OffsetHandle(IntPtr src, int offset) {
            return new IntPtr(src.ToInt64() + offset);
        }

        /// <summary>
        /// Uppercase hexadecimal text of NewRefId(); SmClient.Connect sends this code in its
        /// handshake.
        /// </summary>
        public static String NewRefCode() {
            return NewRefId().ToString("X");
        }

        public static long NewRefId() {
            return NewRefId(defaultServerFlag);
        }

        /// <summary>
        /// Accepts ids in [2^43, 2^51), which means ids whose timestamp part, before the 11-bit
        /// shift, lies in [2^32, 2^40).
        /// </summary>
        public static bool CheckRefIdValid(long value) {
            long min = (1L << 43);   //8796093022208
            long max = (1L << 51);   //2251799813685248

            return (value >= min && value < max);
        }

        /// <summary>
        /// serverFlag 0 to 15 goes into bits 4-7 of the id. A negative flag leaves those bits from
        /// the hash, and 16 or more is rejected.
        /// </summary>
        public static long NewRefId(int serverFlag) {
            if(serverFlag >= 16) {
                throw new ArgumentOutOfRangeException("serverFlag", String.Format("服务器标识({0})不得大于15。", serverFlag));
            }

            long ret;
            long timestamp;
            DateTime currentTime = DateTime.UtcNow;
            int year = currentTime.Year;
            // Only 64 years fit in the 6-bit year field, so other years are refused rather than
            // wrapped.
            if(year < 2010 || year >= 2074) {
                throw new Exception(String.Format("当前时间“{0}”不合法。", currentTime));
            }
            timestamp = ((currentTime.Year - 2010) & 0x3f); //63年

            // Mixed radix: 366 days per year, then hours, minutes, seconds and 500 two-millisecond
            // units per second. Example: 2010-01-01 00:00:00.000 UTC gives ((1*24)*60*60)*500 =
            // 43,200,000, since DayOfYear starts at 1.
            timestamp = timestamp * 366 + currentTime.DayOfYear;
            timestamp = timestamp * 24 + currentTime.Hour;
            timestamp = timestamp * 60 + currentTime.Minute;
            timestamp = timestamp * 60 + currentTime.Second;
            timestamp = timestamp * 500 + (currentTime.Millisecond >> 1);   //500毫秒

            // The hash of a fresh object varies per call. Folding the high 16 bits into the low
            // ones lets all of them affect the 11 bits kept.
            int details = ((int)new Object().GetHashCode());
            details = ((details >> 16) ^ details);
            if(serverFlag >= 0) {
                // 0x70f keeps bits 0-3 and 8-10 and frees bits 4-7 for the flag; for example, flag
                // 3 puts 0011 in bits 4-7.
                details = ((details & 0x70f) | (serverFlag << 4));  //添加服务器标识
            } else {
                details &= (0x07ff);
            }
            // bit (0..63) is a 6-bit digest of details, and equal details always give equal bits.
            // So distinct bits within one timestamp imply distinct low 11 bits, and therefore
            // distinct ids.
            int bit = (((details >> 6) ^ details) & 0x3f);

            long bitValue = (1L << bit);
            // isLocked keeps the finally block from exiting a monitor that was already released
            // before the retry.
            bool isLocked = true;
            Monitor.Enter(refIdLock);
            try {
                // A timestamp equal to or older than refIdBase (including a clock stepped back)
                // reuses refIdBase, so an id never falls below the newest one issued, and its slot
                // is claimed. A slot already taken could repeat an id, so the lock is released,
                // the thread yields and the call retries with a new hash. A newer timestamp starts
                // a fresh slot set.
                if(timestamp <= refIdBase) {
                    if((bitValue & refIdBit) != 0) {
                        Monitor.Exit(refIdLock);
                        isLocked = false;
                        Thread.Sleep(0);
                        return NewRefId(serverFlag);
                    }
                    timestamp = refIdBase;
                    refIdBit |= bitValue;
                } else {
                    refIdBase = timestamp;
                    refIdBit = bitValue;
                }

            } finally {
                if(isLocked) {
                    Monitor.Exit(refIdLock);
                }
            }

            // The timestamp occupies bits 11 and up. details always fits below 0x800 under either
            // mask, so OR-ing it in cannot touch the timestamp.
            ret = (timestamp << 11);
            ret |= details;

            return ret;
        }

        /// <summary>
        /// Atomically tests flag and, only if the tests pass, sets the added bits and clears the
        /// removed ones. The inclusive test needs all of inclusiveCheck when isFullyInclude is set,
        /// and any of it otherwise. The exclusive test needs none of exclusiveCheck, and a zero
        /// mask skips its test. Example: flag 0101, inclusive 0001 fully, exclusive 0010, added
        /// 1000, removed 0100 passes and leaves 1001.
        /// </summary>
        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck, out int oldValue) {
            bool pass = true;
            int newValue;
            // The whole evaluation repeats whenever another thread changed flag after it was read.
            // On a failed test newValue equals oldValue, so the exchange only confirms that the
            // tests saw a current value, and oldValue ends as the value replaced.
            do {
                oldValue = flag;
                newValue = oldValue;
                pass = true;

                if(inclusiveCheck != 0) {
                    if(isFullyInclude) {
                        pass = ((newValue & inclusiveCheck) == inclusiveCheck);
                    } else {
                        pass = ((newValue & inclusiveCheck) != 0);
                    }
                }
                if(pass) {
                    if(exclusiveCheck != 0) {
                        pass = ((newValue & exclusiveCheck) == 0);
                    }

                    if(pass) {
                        if(added != 0) {
                            newValue |= added;
                        }

                        if(removed != 0) {
                            newValue &= ~removed;
                        }
                    }
                }
            } while(Interlocked.CompareExchange(ref flag, newValue, oldValue) != oldValue);
            return pass;
        }

        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck) {
            int oldValue;
            return CheckInclude(ref flag, added, removed, inclusiveCheck, isFullyInclude, exclusiveCheck, out oldValue);
        }

        /// <summary>
        /// Any-bit inclusive form of the overload above.
        /// </summary>
        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, int exclusiveCheck) {
            return CheckInclude(ref flag, added, removed, inclusiveCheck, false, exclusiveCheck);
        }

        #endregion

        #region 数据类型

        /// <summary>
        /// Each To* converter returns the default for null or DBNull and otherwise defers to
        /// Convert, which throws for values it cannot convert.
        /// </summary>
        public static float ToFloat(Object value, float defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToSingle(value);
        }

        public static float ToFloat(Object value) {
            return ToFloat(value, 0);
        }

        public static double ToDouble(Object value, double defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToDouble(value);
        }

        public static double ToDouble(Object value) {
            return ToDouble(value, 0);
        }

        public static decimal ToDecimal(Object value, decimal defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToDecimal(value);
        }

        public static decimal ToDecimal(Object value) {
            return ToDecimal(value, 0);
        }

        public static int ToInt32(Object value, int defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToInt32(value);
        }

        public static int ToInt32(Object value) {
            return ToInt32(value, 0);
        }
        public static long ToInt64(Object value, long defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToInt64(value);
        }

        public static long ToInt64(Object value) {
            return ToInt64(value, 0);
        }

        public static DateTime ToDateTime(Object value, DateTime defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            return Convert.ToDateTime(value);
        }

        public static DateTime ToDateTime(Object value) {
            return ToDateTime(value, DateTime.MinValue);
        }

        /// <summary>
        /// Returns null, not an empty string, for null or DBNull.
        /// </summary>
        public static String ToString(Object value) {
            if(value == null || value is DBNull) {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// Strings match true or false ignoring case, and any other string yields defaultValue
        /// instead of throwing. Non-strings go to Convert.ToBoolean.
        /// </summary>
        public static bool ToBoolean(Object value, bool defaultValue) {
            if(value == null || value is DBNull) {
                return defaultValue;
            }
            if(value is String) {
                String sValue = (String)value;
                if(sValue.Equals("true", StringComparison.OrdinalIgnoreCase)) {
                    return true;
                } else if(sValue.Equals("false", StringComparison.OrdinalIgnoreCase)) {
                    return false;
                }
                return defaultValue;
            }
            return Convert.ToBoolean(value);
        }

        public static bool ToBoolean(Object value) {
            return ToBoolean(value, false);
        }

        #endregion

        #region 序列化

        // A stream may return fewer bytes than asked; reads go on until size bytes or the end.
        private static int ReadFully(Stream srcStream, byte[] bytes, int size) {
            int readSize = 0;
            while(readSize < size) {
                int c = srcStream.Read(bytes, readSize, size - readSize);
                if(c <= 0) {
                    break;
                }
                readSize += c;
            }
            return readSize;
        }

        /// <summary>
        /// The writers and readers below share one layout: fixed-size numbers in BitConverter's
        /// machine byte order. Readers collect them with ReadFully and throw
        /// SmSerializationException when the stream ends early.
        /// </summary>
        public static void WriteBoolean(Stream destStream, bool value) {
            destStream.WriteByte((byte)(value ? 1 : 0));
        }

        public static Boolean ReadBoolean(Stream srcStream) {
            int value = srcStream.ReadByte();

            // ReadByte returns -1 at end of stream, so both a truncated stream and a byte other
            // than 0 or 1 fail here.
            if(value != 0 && value != 1) {
                throw new SmSerializationException(false);
            }
            return value == 1;
        }

        public static void WriteByte(Stream destStream, byte value) {
            destStream.WriteByte((byte)value);
        }

        public static Byte ReadByte(Stream srcStream) {
            int value = srcStream.ReadByte();
            // -1 marks end of stream.
            if(value < 0) {
                throw new SmSerializationException(false);
            }
            return (byte)value;
        }

        public static void WriteShort(Stream destStream, Int16 value) {
            byte[] bytes = BitConverter.GetBytes(value);
            destStream.Write(bytes, 0, bytes.Length);
        }

        public static Int16 ReadShort(Stream srcStream) {
            int size = 2;
            byte[] bytes = new byte[size];
            int readSize = ReadFully(srcStream, bytes, size);
            if(readSize < size) {
                throw new SmSerializationException(false);
            }
            return BitConverter.ToInt16(bytes, 0);
        }

        public static void WriteInteger(Stream destStream, Int32 value) {
            byte[] bytes = BitConverter.GetBytes(value);
            destStream.Write(bytes, 0, bytes.Length);
        }

        public static Int32 ReadInteger(Stream srcStream) {
            int size = 4;
            byte[] bytes = new byte[size];
            int readSize = ReadFully(srcStream, bytes, size);
            if(readSize < size) {
                throw new SmSerializationException(false);
            }
            return BitConverter.ToInt32(bytes, 0);
        }

        public static void WriteLong(Stream destStream, Int64 value) {
            byte[] bytes = BitConverter.GetBytes(value);
            destStream.Write(bytes, 0, bytes.Length);
        }

        public static Int64 ReadLong(Stream srcStream) {
            int size = 8;
            byte[] bytes = new byte[size];
            int readSize = ReadFully(srcStream, bytes, size);
            if(readSize < size) {
                throw new SmSerializationException(false);
            }
            return BitConverter.ToInt64(bytes, 0);
        }

        public static void WriteFloat(Stream destStream, Single value) {
            byte[] bytes = BitConverter.GetBytes(value);
            destStream.Write(bytes, 0, bytes.Length);
        }

        public static Single ReadFloat(Stream srcStream) {
            int size = 4;
            byte[] bytes = new byte[size];
            int readSize = ReadFully(srcStream, bytes, size);
            if(readSize < size) {
                throw new SmSerializationException(false);
            }
            return BitConverter.ToSingle(bytes, 0);
        }

        public static void WriteDouble(Stream destStream, Double value) {
            byte[] bytes = BitConverter.GetBytes(value);
            destStream.Write(bytes, 0, bytes.Length);
        }

        public static Double ReadDouble(Stream srcStream) {
            int size = 8;
            byte[] bytes = new byte[size];
            int readSize = ReadFully(srcStream, bytes, size);
            if(readSize < size) {
                throw new SmSerializationException(false);
            }
            return BitConverter.ToDouble(bytes, 0);
        }

        /// <summary>
        /// Layout: a 4-byte length (-1 for null), then that many UTF-8 bytes. An empty string
        /// writes length 0 and no bytes.
        /// </summary>
        public static void WriteString(Stream destStream, String value) {
            byte[] bytes = null;
            if(value != null) {
                bytes = Encoding.UTF8.GetBytes(value);
            }
            int length = (bytes == null ? -1 : bytes.Length);
            WriteInteger(destStream, length);
            if(bytes != null) {
                destStream.Write(bytes, 0, bytes.Length);
            }
        }

        public static String ReadString(Stream srcStream) {
            int length = ReadInteger(srcStream);
            // -1 restores null and 0 an empty string; any other negative length is treated as
            // corrupt data.
            if(length <= 0) {
                if(length == -1) {
                    return null;
                } else if(length == 0) {
                    return String.Empty;
                } else {
                    throw new SmSerializationException("读取到错误的字符串长度：" + length.ToString());
                }
            }
            byte[] bytes = new byte[length];
            // The length counts bytes, not characters, matching WriteString.
            int readSize = ReadFully(srcStream, bytes, length);
            if(readSize < length) {
                throw new SmSerializationException(false);
            }
            return Encoding.UTF8.GetString(bytes);
        }
        #endregion

    }
}
