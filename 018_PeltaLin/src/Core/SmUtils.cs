/*
 * Groups static helpers for Windows interop and cross-process work: probing a named mutex through
 * OpenMutex, raw memory moves, access rules that grant the Everyone group full control of events
 * and mutexes, and a "Global\" name prefix. NewRefId builds 64-bit ids from a half-millisecond
 * clock value shifted above an 11-bit mixed hash, keeping a static base tick and slot mask under a
 * lock so that an id does not repeat within the process. CheckInclude tests and updates an int
 * flag set atomically with a compare-exchange loop. The To* methods convert values and treat null
 * and DBNull as missing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32.SafeHandles;


namespace PeltaLin.Core
{
    internal class SmUtils
    {

        [DllImport("kernel32.dll",
CharSet = CharSet.Auto,
BestFitMapping = false,
SetLastError = true)]
        static extern SafeWaitHandle OpenMutex
        (
           // For Windows NT and later systems, the value of this    
            // enum will be anded with the standard generic system    
            // access rights to build the actual desired access mask. 
            System.Int32 desiredAccess,              // DWORD   
            System.Boolean inheritHandle,            // BOOL    
            System.String name                       // LPCTSTR 
         );

        [DllImport("Kernel32.dll")]
        public static extern void CopyMemory(IntPtr destination, byte[] source, int length);
        [DllImport("Kernel32.dll")]
        public static extern void CopyMemory(byte[] destination, IntPtr source, int length);
        /// <summary>
        /// RtlMoveMemory copies length bytes and allows the two ranges to overlap.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        public static extern void MoveMemory(IntPtr destination, IntPtr source, int length);

        static readonly Type NullableType = typeof(int?).GetGenericTypeDefinition();

        static readonly System.Collections.Generic.Dictionary<Type, Object> defaultTypeValues;

        static SmUtils()
        {
            defaultTypeValues = new Dictionary<Type, object>();
            defaultTypeValues.Add(typeof(bool), false);
            defaultTypeValues.Add(typeof(byte), (byte)0);
            defaultTypeValues.Add(typeof(sbyte), (sbyte)0);
            defaultTypeValues.Add(typeof(char), '\0');
            defaultTypeValues.Add(typeof(short), (short)0);
            defaultTypeValues.Add(typeof(ushort), (ushort)0);
            defaultTypeValues.Add(typeof(int), 0);
            defaultTypeValues.Add(typeof(uint), 0u);
            defaultTypeValues.Add(typeof(long), 0L);
            defaultTypeValues.Add(typeof(ulong), 0uL);
            defaultTypeValues.Add(typeof(decimal), decimal.Zero);
            defaultTypeValues.Add(typeof(DateTime), DateTime.MinValue);
        }

        static int defaultServerFlag = -1;




        /// <summary>
        /// Disposes the object if it implements IDisposable and swallows any exception from
        /// Dispose; null and non-disposable objects are ignored.
        /// </summary>
        public static void ReleaseObject(object obj)
        {
            IDisposable disObj = obj as IDisposable;
            if (disObj != null)
            {
                try
                {
                    disObj.Dispose();
                }
                catch
                {
                }
            }
        }

        public static EventWaitHandleSecurity CreateEventSecurity()
        {
            EventWaitHandleSecurity eventSecurity = new EventWaitHandleSecurity();
            // WorldSid is the Everyone group; a single rule grants it full control of the event.
            SecurityIdentifier everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            EventWaitHandleAccessRule eventAccRule = new EventWaitHandleAccessRule(everyoneSid, EventWaitHandleRights.FullControl, AccessControlType.Allow);
            eventSecurity.AddAccessRule(eventAccRule);
            return eventSecurity;
        }

        public static MutexSecurity CreateMutexSecurity()
        {
            MutexSecurity mutexSecurity = new MutexSecurity();
            // Same single rule as CreateEventSecurity, applied to a mutex.
            SecurityIdentifier everyoneSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            MutexAccessRule mutexAccRule = new MutexAccessRule(everyoneSid, MutexRights.FullControl, AccessControlType.Allow);
            mutexSecurity.AddAccessRule(mutexAccRule);
            return mutexSecurity;
        }

        public static string GetGlobalName(string name)
        {
            // The prefix places the kernel object name in the namespace shared across sessions;
            // for example "Lock" becomes "Global\Lock".
            return string.Format("Global\\{0}", name);
        }


        public static Boolean CheckMutexExist(string name)
        {
            // Any failure to open, whether the mutex is missing or access is denied, gives an
            // invalid handle and false; the handle is closed at once, so the answer holds only at
            // the moment of the call.
            SafeWaitHandle handle = OpenMutex(0x00100000 | 0x0001, false, name);
            if (handle.IsInvalid)
                return false;
            handle.Close();
            return true;
        }


        public static IntPtr OffsetHandle(IntPtr src, int offset)
        {
            // Adds a byte offset through Int64; in a 32-bit process a sum outside the pointer
            // range makes the IntPtr constructor throw OverflowException.
            return new IntPtr(src.ToInt64() + offset);
        }

        // 2010-1-1 0:0:0 "2010-01-01 00:00:00.000 UTC"
        // 2074-2-2 0:0:0 "2074-02-02 00:00:00.000 UTC"

        public static String NewRefCode()
        {
            // Upper-case hex of the id, with no prefix or padding.
            return NewRefId().ToString("X");
        }

        public static long NewRefId()
        {
            return NewRefId(defaultServerFlag);
        }

        public static bool CheckRefIdValid(long value)
        {
            const long v1 = 1L << 51;
            const long v2 = 1L << 43;
            // Ids are the time value shifted left 11 bits; for every accepted year the time value
            // stays below 2^40, so every generated id is below 2^51, and the lower bound requires
            // a time value of at least 2^32.
            return value >= v2 && value < v1;
        }

        /// <summary>
        /// State of the last tick handed out: refIdBase is that tick and refIdBit has one bit per
        /// slot already used in it; both are read and written only under refIdLock.
        /// </summary>
        private static long refIdBase = 0;
        private static long refIdBit = 0;
        private static object refIdLock = new object();

        public static long NewRefId(int serverFlag)
        {
            // serverFlag must fit in 4 bits, and any negative value means no server flag.
            if (serverFlag >= 16)
                throw new ArgumentOutOfRangeException("serverFlag", string.Format("服务器标识({0})不得大于15。", serverFlag));

            while (true)
            {
                long current;
                {
                    DateTime node = DateTime.UtcNow;
                    int year = node.Year;
                    // Years outside the accepted range throw; inside it the year offset fits the
                    // 6-bit mask below.
                    if (year < 2010 || year >= 2074)
                        throw new Exception(string.Format("当前时间“{0}”不合法。", node));
                    // Packs UTC time into half-millisecond units and counts every year as 366
                    // days, so values rise with time across year ends. Example: year offset 1, day
                    // 2, hour 3, minute 4, second 5 and millisecond 6 give 368*24+3 = 8835, then
                    // 8835*3600+245 = 31806245, then *500+3 = 15903122503.
                    current = (((node.Year - 2010) & 0x3F) * 366 + node.DayOfYear) * 24 + node.Hour;
                    current = (current * 60L + node.Minute) * 60L + node.Second;
                    current = current * 500L + (node.Millisecond >> 1);
                }

                // 12 bit
                int mac = (new Object()).GetHashCode();
                // The low 11 bits of a fresh object's hash, folded with its upper half, tell apart
                // ids made in the same tick.
                mac = ((mac >> 16) ^ mac);       // 混杂
                // Without a flag, all 11 bits come from the hash; with one, bits 4 to 7 carry
                // serverFlag while bits 0 to 3 and 8 to 10 come from the hash, so a flag of 3 sets
                // bits 4 and 5.
                if (serverFlag < 0)
                    mac &= 0x7FF;                // 取后11位
                else
                    mac = ((mac & 0x70F) | (serverFlag << 4));        // 将第4至第7位设为serverFlag
                // Picks one of 64 slots from mac; since the slot depends only on mac, two ids in
                // the same tick with different slots also have different mac and so differ.
                int srcBit = ((mac >> 6) ^ mac) & 0x3F;      // 从高位被截的第6位
                long curSrcBit = (1L << srcBit);
                bool collided = false;
                Monitor.Enter(refIdLock);
                try
                {
                    // A clock at or behind the last tick reuses that tick: a free slot is claimed,
                    // while a used slot makes the loop yield and retry with a new hash. Once all
                    // 64 slots are taken, retries continue until the clock passes the tick. A
                    // later tick resets the mask.
                    if (current <= refIdBase)
                    {
                        if ((curSrcBit & refIdBit) != 0)
                        {
                            collided = true;
                        }
                        else
                        {
                            current = refIdBase;
                            refIdBit = (refIdBit | curSrcBit);
                        }
                    }
                    else
                    {
                        refIdBase = current;
                        refIdBit = curSrcBit;
                    }
                }
                finally
                {
                    Monitor.Exit(refIdLock);
                }
                if (collided)
                {
                    Thread.Sleep(0);
                    continue;
                }
                // Time sits above the 11 mac bits; because the time value is below 2^40, the id is
                // positive and below 2^51.
                current = ((current << 11) | (long)mac);       // 22位转为64位整数（left -> right）
                return current;
            }
        }


        /// <summary>
        /// Reads flag, tests it, and writes the result with CompareExchange, retrying whenever
        /// another thread changed flag in between, so the test and the update apply to the same
        /// value. An inclusiveCheck or exclusiveCheck of 0 skips that test, and a failed test
        /// writes the unchanged value back.
        /// </summary>
        public static Boolean CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck, out int oldValue)
        {
            bool result = true;
            while (true)
            {
                oldValue = flag;
                result = true;
                int newValue = oldValue;
                if (inclusiveCheck != 0)
                {
                    if (isFullyInclude)
                        result = ((newValue & inclusiveCheck) == inclusiveCheck);
                    else
                        result = ((newValue & inclusiveCheck) != 0);
                }
                if (result && exclusiveCheck != 0)
                    result = ((newValue & exclusiveCheck) == 0);
                if (result)
                {
                    // removed is applied after added, so a bit in both ends up cleared. Example:
                    // flag 0101, inclusive 0100 fully, exclusive 0010, added 1000 and removed 0001
                    // give true, with flag 1100 and oldValue 0101.
                    if (added != 0)
                        newValue |= added;
                    if (removed != 0)
                        newValue &= ~removed;
                }
                // Succeeds only if flag still equals the snapshot; oldValue then holds the value
                // from before the update.
                if (Interlocked.CompareExchange(ref flag, newValue, oldValue) == oldValue)
                    break;
            }
            return result;
        }

        public static Boolean CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck)
        {
            int oldValue;
            return CheckInclude(ref flag, added, removed, inclusiveCheck, isFullyInclude, exclusiveCheck, out oldValue);
        }

        public static Boolean CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, int exclusiveCheck)
        {
            // This overload passes isFullyInclude false, so any one inclusive bit is enough.
            return CheckInclude(ref flag, added, removed, inclusiveCheck, false, exclusiveCheck);
        }


        public static Single ToFloat(Object value, Single defaultValue)
        {
            // null and DBNull give defaultValue; other values go through Convert, which can throw
            // for values it cannot convert or that are out of range.
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToSingle(value));
        }

        public static Single ToFloat(Object value)
        {
            return ToFloat(value, 0);
        }

        public static Double ToDouble(Object value, Double defaultValue)
        {
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToDouble(value));
        }

        public static Double ToDouble(Object value)
        {
            return ToDouble(value, 0);
        }

        public static Decimal ToDecimal(Object value, Decimal defaultValue)
        {
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToDecimal(value));
        }

        public static Decimal ToDecimal(Object value)
        {
            return ToDecimal(value, 0);
        }

        public static Int32 ToInt32(Object value, Int32 defaultValue)
        {
            // Convert.ToInt32 rounds fractional numbers to the nearest even integer, so 2.5 gives
            // 2 and 3.5 gives 4.
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToInt32(value));
        }

        public static Int32 ToInt32(Object value)
        {
            return ToInt32(value, 0);
        }

        public static Int64 ToInt64(Object value, Int64 defaultValue)
        {
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToInt64(value));
        }

        public static Int64 ToInt64(Object value)
        {
            return ToInt64(value, 0);
        }

        public static DateTime ToDateTime(Object value, DateTime defaultValue)
        {
            return ((value == null || value is DBNull) ? defaultValue : Convert.ToDateTime(value));
        }

        public static DateTime ToDateTime(Object value)
        {
            return ToDateTime(value, DateTime.MinValue);
        }

        public static String ToString(Object value)
        {
            // Returns null, not an empty string, for null and DBNull.
            return ((value == null || value is DBNull) ? null : value.ToString());
        }

        public static Boolean ToBoolean(Object value, Boolean defaultValue)
        {
            if (value == null || value is DBNull)
                return defaultValue;
            // Strings are compared with "true" and "false" ignoring case and without trimming, so
            // text such as "yes" or " true" returns defaultValue instead of throwing.
            if (value is String)
            {
                String sValue = (String)value;
                if (sValue.Equals("true", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (sValue.Equals("false", StringComparison.OrdinalIgnoreCase))
                    return false;
                return defaultValue;
            }
            // Non-strings go to Convert.ToBoolean, where a nonzero number gives true and an
            // unsupported type throws InvalidCastException.
            return Convert.ToBoolean(value);
        }

        public static Boolean ToBoolean(Object value)
        {
            return ToBoolean(value, false);
        }
    }
}
