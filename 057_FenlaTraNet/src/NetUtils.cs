/*
 * Shared helpers for the network layer, all held in static state guarded by locks. A type registry
 * maps protobuf contract types to string keys. A tag-to-handler table holds message procedures. An
 * optional logger receives error and info entries. Unique ids are built from a time tick plus
 * random bits. A lock-free flag update uses compare-and-swap. RSA and AES helpers encrypt byte
 * arrays and streams. A length-prefixed binary format writes and reads primitives, strings, dates,
 * raw bytes and registered contract objects. WriteObject/ReadObject and WriteType/ReadType must
 * stay in step on token values and field order. All integers are big-endian.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using ProtoBuf;
using log4net;

namespace FenlaTra.Net
{
    /// <summary>网络工具包</summary>
    public static class NetUtils
    {
        /// <summary>长锁定的超时（ms）</summary>
        internal const int CT_LockTimeout = 10000;

        /// <summary>AES算法的编码位数</summary>
        public const int AES_ENC_BIT = 16;

        //===============================================

        #region 私有成员...

        /// <summary>远程交互类型清单同步锁</summary>
        static ReaderWriterLock typeLock = new ReaderWriterLock();

        /// <summary>关键字列表</summary>
        static Dictionary<string, Type> dicKeyTypes = new Dictionary<string, Type>();
        /// <summary>类型列表</summary>
        static Dictionary<Type, string> dicTypeKeys = new Dictionary<Type, string>();

        /// <summary>根据类型获取类型的关键字名称</summary>
        static string GetTypeName(Type type)
        {
            // A reader lock lets many lookups run at once while RegisterTypes holds the writer
            // lock; the -1 timeout waits without limit. An unregistered type yields null, which
            // WriteType turns into an exception.
            typeLock.AcquireReaderLock(-1);
            string name;
            try
            {
                dicTypeKeys.TryGetValue(type, out name);
            }
            finally
            {
                typeLock.ReleaseReaderLock();
            }
            return name;
        }

        /// <summary>根据类型名称获取类型</summary>
        static Type GetType(string typeName)
        {
            // Returns null for an unknown key; ReadType turns that null into an exception.
            typeLock.AcquireReaderLock(-1);
            Type type;
            try
            {
                dicKeyTypes.TryGetValue(typeName, out type);
            }
            finally
            {
                typeLock.ReleaseReaderLock();
            }
            return type;
        }

        //===============================================

        /// <summary>消息处理过程的同步锁</summary>
        static Dictionary<string, ProcessMessageHandler> messageProcedures = new Dictionary<string, ProcessMessageHandler>();
        /// <summary>
        /// This lock guards only messageProcedures, so registering handlers never waits on type
        /// registration, which uses typeLock.
        /// </summary>
        static ReaderWriterLock messageProcedureLock = new ReaderWriterLock();

        /// <summary>添加消息处理过程</summary>
        public static void AddMessageProcedure(string tag, ProcessMessageHandler handler)
        {
            messageProcedureLock.AcquireWriterLock(-1);
            try
            {
                // Dictionary.Add throws on a tag that is already present. The finally block still
                // releases the writer lock, so the lock is never left held.
                messageProcedures.Add(tag, handler);
            }
            finally
            {
                messageProcedureLock.ReleaseWriterLock();
            }
        }

        /// <summary>移除消息处理过程</summary>
        public static void RemoveMessageProcedure(string tag)
        {
            messageProcedureLock.AcquireWriterLock(-1);
            try
            {
                // Removing a tag that was never added does nothing.
                messageProcedures.Remove(tag);
            }
            finally
            {
                messageProcedureLock.ReleaseWriterLock();
            }
        }

        /// <summary>获取指定的消息处理过程</summary>
        public static ProcessMessageHandler GetMessageProcedure(string tag)
        {
            messageProcedureLock.AcquireReaderLock(-1);
            ProcessMessageHandler handler;
            try
            {
                // Gives null when no handler is registered for the tag.
                messageProcedures.TryGetValue(tag, out handler);
            }
            finally
            {
                messageProcedureLock.ReleaseReaderLock();
            }
            return handler;
        }
        #endregion

        //===============================================

        #region 代码块相关...
        /// <summary>判断是否设置了日志记录器</summary>
        public static bool HasLogger { get { return logger != null; } }

        /// <summary>获取或设置日志记录器</summary>
        public static INetLogger Logger
        {
            // The field is read and written without a lock. LogError and LogInfo first copy it to
            // a local, so a concurrent set to null cannot strike between their null check and the
            // call.
            get { return logger; }
            set { logger = value; }
        }
        private static INetLogger logger;
        #endregion

        /// <summary>获取UTF-8编码格式，不带BOM头</summary>
        public static Encoding UTF8NoBom
        {
            get
            {
                // Lazy creation: racing threads may each build an encoding, but CompareExchange
                // stores only the first, and all callers then return that stored instance.
                if (utf8NoBom == null)
                    Interlocked.CompareExchange(ref utf8NoBom, new UTF8Encoding(false), null);
                return utf8NoBom;
            }
        }
        private static Encoding utf8NoBom = null;

        /// <summary>注册交互数据类型</summary>
        public static void RegisterTypes(params Type[] types)
        {
            // A null or empty argument list returns before the writer lock is taken.
            if (types == null || types.Length < 1)
                return;

            typeLock.AcquireWriterLock(-1);
            try
            {
                foreach (Type type in types)
                {
                    // A type that is already registered keeps its first key; registering it again
                    // changes nothing.
                    if (type == null || dicTypeKeys.ContainsKey(type))
                        continue;

                    //获取交互头特征
                    object[] attributes = type.GetCustomAttributes(typeof(ProtoContractAttribute), false);
                    // Types without ProtoContractAttribute are skipped without error, so WriteType
                    // will later reject them as unsupported.
                    if (attributes == null || attributes.Length < 1)
                        continue;
                    //生成关键字
                    ProtoContractAttribute attribute = (ProtoContractAttribute)attributes[0];
                    string key = attribute.Name;
                    // With no Name in the attribute, the bare type name becomes the key. For
                    // example, a [ProtoContract] class Order registers as "Order".
                    if (string.IsNullOrEmpty(key))
                        key = type.Name;
                    //添加关键字到类型的映射关系
                    dicKeyTypes[key] = type;
                    // If a second type reuses a key, dicKeyTypes now points at the newer type,
                    // while the older type keeps its entry in dicTypeKeys. The older type still
                    // writes that key, but reading the key yields the newer type.
                    dicTypeKeys[type] = key;
                }
            }
            finally
            {
                typeLock.ReleaseWriterLock();
            }
        }

        /// <summary>获取跳过方法反射异常的实际异常</summary>
        public static Exception GetRedirectException(Exception ex)
        {
            // Walks through nested TargetInvocationException wrappers left by reflection calls and
            // stops at the first exception of another type, or at one with no inner exception.
            while (ex is TargetInvocationException && ex.InnerException != null)
                ex = ex.InnerException;
            return ex;
        }

        /// <summary>获取异常清单</summary>
        public static string GetErrorTrace(Exception error, StackTrace trace)
        {
            // The 512 is only a starting capacity; the builder grows as needed.
            StringBuilder sb = new StringBuilder(512);
            AppendErrorTrace(sb, error, trace);
            return sb.ToString();
        }

        /// <summary>附加异常清单</summary>
        public static void AppendErrorTrace(StringBuilder sb, Exception error, StackTrace trace)
        {
            // error must not be null; trace may be null, in which case no outer trace is appended.
            if (error == null)
                throw new ArgumentNullException("error");

            //首先获取内部异常清单
            List<Exception> errors = new List<Exception>();
            // Collects the chain from the outermost exception down to the innermost, so index 0 is
            // the exception passed in.
            for (Exception ex = error; ex != null; ex = ex.InnerException)
            {
                errors.Add(ex);
            }

            //按照最内层错误开始输出
            for (int i = errors.Count - 1; i >= 0; i--)
            {
                // The list is walked backwards, so output starts at the root cause. For A wrapping
                // B wrapping C, the order is C and B as "[Inner Exception]", then A as
                // "[Exception]".
                Exception ex = errors[i];

                //添加异常
                if (i == 0)
                    sb.AppendFormat("[Exception]{0}: {1}\r\n", ex.GetType().Name, ex.Message);
                else
                    sb.AppendFormat("[Inner Exception]{0}: {1}\r\n", ex.GetType().Name, ex.Message);

                //附加额外的信息
                //当发现该类型实现了IExceptionLogger接口时，直接读取其中包含的额外信息
                IExceptionLogger exceptionLogger = ex as IExceptionLogger;
                // Exceptions implementing IExceptionLogger can add text, written between the
                // header and the stack trace; empty text adds nothing.
                if (exceptionLogger != null)
                {
                    string otherInfo = exceptionLogger.OtherInfo;
                    if (!string.IsNullOrEmpty(otherInfo))
                    {
                        sb.Append(otherInfo);
                        sb.AppendLine();
                    }
                }

                //添加跟踪信息
                sb.Append(ex.StackTrace);
                // A line break separates the entries but is not added after the last one, the
                // outermost exception.
                if (i > 0)
                    sb.AppendLine();
            }
            //添加外部跟踪线索
            if (trace != null)
            {
                sb.AppendLine("[Outter Trace]");
                sb.Append(trace.ToString());
            }
        }

        /// <summary>对象的资源释放</summary>
        public static void ReleaseObject(object obj)
        {
            // Objects that are not IDisposable are ignored, and any exception thrown by Dispose is
            // swallowed, so callers in finally blocks never see it.
            IDisposable disp = obj as IDisposable;
            if (disp != null)
            {
                try
                {
                    disp.Dispose();
                }
                catch { }
            }
        }

        /// <summary>输出错误日志</summary>
        public static void LogError(Exception ex, string titleTemplate, params object[] titleArgus)
        {
            // The local copy pins the logger for this call even if Logger is set to null on
            // another thread.
            INetLogger logger = NetUtils.logger;
            if (logger != null)
            {
                // The title is formatted only when there is a non-empty template and at least one
                // argument. Otherwise the template goes to the logger as is, null included.
                if (!string.IsNullOrEmpty(titleTemplate) && titleArgus != null && titleArgus.Length > 0)
                    titleTemplate = string.Format(titleTemplate, titleArgus);
                logger.LogError(titleTemplate, ex);
            }
        }

        /// <summary>输出错误日志</summary>
        public static void LogError(Exception ex)
        {
            // The cast picks the params overload with an empty argument array, so no formatting
            // runs.
            LogError(ex, (string)null);
        }

        /// <summary>输出信息日志</summary>
        public static void LogInfo(string messageTemplate, params object[] messageArgus)
        {
            INetLogger logger = NetUtils.logger;
            if (logger != null)
            {
                // With no arguments, the template is passed as is and never sent through
                // string.Format, so braces in it are safe.
                if (!string.IsNullOrEmpty(messageTemplate) && messageArgus != null && messageArgus.Length > 0)
                {
                    object[] argus = messageArgus;
                    int count = argus.Length;
                    for (int i = 0; i < count; i++)
                    {
                        object value = argus[i];
                        string text = CheckLogValue(value);
                        if (text != null)
                        {
                            // Copy-on-write: the caller's params array is copied only when the
                            // first argument needs shortening, so the caller's array is never
                            // changed.
                            if (argus == messageArgus)
                            {
                                argus = new object[count];
                                Array.Copy(messageArgus, argus, count);
                            }
                            argus[i] = text;
                        }
                    }
                    messageTemplate = string.Format(messageTemplate, argus);
                }
                logger.LogInfo(messageTemplate);
            }
        }
        static string CheckLogValue(object value)
        {
            // Returns a shortened display text for arrays and long strings, and null when the
            // value should be logged unchanged.
            if (value is Array)
            {
                StringBuilder sb = new StringBuilder();
                Array array = (Array)value;
                int count = array.Length;
                // The prefix names the element type and the count, for example "Int32(40)" for an
                // int array of length 40.
                sb.Append(array.GetType().GetElementType().Name);
                sb.Append('(');
                sb.Append(count);
                sb.Append(')');
                sb.Append('[');
                int index = -1;
                // Arrays longer than 32 are cut. For a count of 40, index becomes 31, so elements
                // 0–23 are printed, then "...", then elements 32–39, the last 8.
                if (count > 32)
                    index = count - 9;
                for (int i = 0; i < count; i++)
                {
                    // At element 24 the loop jumps to index, and the loop's own increment moves it
                    // one further. The "..." is written straight after element 23 without a comma,
                    // and element 24 itself is not printed.
                    if (i == 24 && index > 0)
                    {
                        i = index;
                        index = -1;
                        sb.Append("...");
                    }
                    else
                    {
                        if (i > 0)
                            sb.Append(',');
                        object val = array.GetValue(i);
                        // Nested arrays and long strings inside an array are shortened the same
                        // way by recursion; other elements use their default text.
                        string text = CheckLogValue(val);
                        if (text != null)
                            sb.Append(text);
                        else
                            sb.Append(val);
                    }
                }
                sb.Append(']');
                return sb.ToString();
            }
            else if (value is string)
            {
                string text = (string)value;
                // Strings over 128 characters keep their first 96 and last 32 characters around
                // "...", so a 200-character string shows 96 + 3 + 32 characters.
                if (text.Length > 128)
                    return text.Substring(0, 96) + "..." + text.Substring(text.Length - 32, 32);
            }
            return null;
        }

        #region 唯一标识...

        /// <summary>唯一ID的默认服务器标识</summary>
        public static int DefaultServerFlag
        {
            get { return defaultServerFlag; }
            set
            {
                // The range is -1 to 15, where -1 means no server flag. Fifteen is the largest
                // value that fits the 4 bits NewRefId keeps for the flag.
                if (value < -1 || value >= NetUtils.AES_ENC_BIT)
                    throw new ArgumentOutOfRangeException("value", "DefaultServerFlag的值，必须是-1~15之间");
                defaultServerFlag = value;
            }
        }
        private static int defaultServerFlag = -1;

        /// <summary>获取唯一标识</summary>
        public static long NewRefId()
        {
            return NetUtils.NewRefId(defaultServerFlag);
        }

        /// <summary>获取唯一标识</summary>
        public static long NewRefId(int serverFlag)
        {
            // Only the upper bound is checked: any negative flag takes the no-flag branch below,
            // just like -1.
            if (serverFlag >= AES_ENC_BIT)
                throw new ArgumentOutOfRangeException("serverFlag", string.Format("服务器标识({0})不得大于15。", serverFlag));

            long refId;//unique id = [Times...][Random...]
            while (true)
            {
                DateTime now = DateTime.UtcNow;
                // The year offset is masked with 0x3F, so it must fit in 6 bits; times outside the
                // checked range throw instead of wrapping.
                if (now.Year < 2010 || now.Year >= 2074)
                {
                    throw new Exception(string.Format("当前时间“{0}”不合法。", now.ToString("yyyy-MM-dd HH:mm:ss")));
                }

                //Times base：
                //  unique id number by date time
                refId = (now.Year - 2010) & 0x3F;
                // Mixed-radix packing: each step multiplies by the size of the next field's range
                // and adds that field. This gives one count that grows strictly with time, using
                // 366 for the day so leap years fit.
                refId = refId * 366 + now.DayOfYear;                     //day of year [1-366]
                refId = refId * 24 + now.Hour;                           //hour of day [0-23]
                refId = refId * 60 + now.Minute;                         //minute of hour [0-59]
                refId = refId * 60 + now.Second;                         //second of minute [0-59]
                // Milliseconds are halved, so one tick covers 2 ms and the last digit ranges
                // 0–499.
                refId = refId * 500 + (now.Millisecond >> 1);   //millisecond of second [0-999] => [0-499]

                //Random base：
                //  unique id number by random
                int hashValue = new object().GetHashCode();
                hashValue = (hashValue >> 16) ^ hashValue;

                //服务器标识   [4]
                if (serverFlag >= 0)
                    hashValue = (hashValue & 0x70F) | (serverFlag << 4);
                else
                    hashValue = (hashValue & 0x7FF);

                // Picks one of 64 slots from the random part. Tracing 0x254: 0x254 >> 6 = 0x9, and
                // 0x254 ^ 0x9 = 0x25D, which masked with 0x3F gives slot 29. Equal slots always
                // mean equal random parts, so distinct slots give distinct ids.
                int bitIndex = ((hashValue >> 6) ^ hashValue) & 0x3F;
                long idBit = 1L << bitIndex;

                bool locked = true;
                bool repeatNext = false;
                // refIdBase holds the newest tick handed out and refIdBit holds the slots used in
                // it; both are shared by all threads under refIdLock.
                Monitor.Enter(refIdLock);
                try
                {
                    // A tick equal to or older than refIdBase, for example after the clock steps
                    // back, is folded into refIdBase. Ids therefore never go backwards.
                    if (refId <= refIdBase)
                    {
                        if ((idBit & refIdBit) != 0)
                        {
                            // The slot is taken: the lock is released before yielding and locked
                            // is cleared, so the finally block does not exit the monitor a second
                            // time. The loop then draws new random bits.
                            Monitor.Exit(refIdLock);
                            locked = false;
                            Thread.Sleep(0);
                            repeatNext = true;
                        }
                        else
                        {
                            // Claiming the free slot in the current base tick makes this id unique
                            // among those already issued for that tick.
                            refId = refIdBase;
                            refIdBit |= idBit;
                        }
                    }
                    else
                    {
                        // A newer tick starts a fresh slot mask that holds only this id's slot.
                        refIdBase = refId;
                        refIdBit = idBit;
                    }
                }
                finally
                {
                    if (locked)
                        Monitor.Exit(refIdLock);
                }

                if (repeatNext)
                    continue;

                //unique id number
                refId = (refId << 11) | hashValue;
                break;
            }
            return refId;
        }
        private static long refIdBase = 0;
        private static long refIdBit = 0;
        private static object refIdLock = new object();
        #endregion

        /// <summary>执行标志变更检测(线程安全)</summary>
        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck, out int oldValue)
        {
            // Lock-free read-check-write: the check and update are computed on a snapshot, and
            // CompareExchange stores them only if flag has not changed meanwhile, retrying
            // otherwise.
            bool result = true;
            while (true)
            {
                //先获取当前值
                oldValue = flag;
                int newValue = oldValue;

                // A zero inclusiveCheck always passes. Otherwise isFullyInclude requires all of
                // its bits, and false requires any one of them.
                if (inclusiveCheck == 0)
                    result = true;
                else if (isFullyInclude)
                    result = (newValue & inclusiveCheck) == inclusiveCheck;
                else
                    result = (newValue & inclusiveCheck) != 0;
                // Example: flag 0b0101 with inclusive 0b0001, exclusive 0b0010, added 0b1000 and
                // removed 0b0100 passes both checks and becomes 0b1001. Removal runs after
                // addition, so a bit in both masks ends up cleared.
                if (result)
                {
                    if (exclusiveCheck != 0)
                    {
                        result = (newValue & exclusiveCheck) == 0;
                    }
                    if (result)
                    {
                        if (added != 0)
                            newValue |= added;
                        if (removed != 0)
                            newValue &= ~removed;
                    }
                }

                //在非阻塞的情况下，通过设置新值，用以产生同步操作
                //假如成功，则表示确实在可控的状态下进行的处理
                //除非错误的直接赋值，否则是完全可控和有效的。        
                if (Interlocked.CompareExchange(ref flag, newValue, oldValue) == oldValue)
                {//假如成功，则退出循环
                    break;
                }

                //注意：在某些情况下，会导致下面代码不能执行，而陷入循环模式中，所以这里休眠一下
                Thread.Sleep(0);
            }

            // When the check fails, flag is swapped with its own value, so false means flag was
            // left unchanged. oldValue is always the snapshot the decision was made on.
            return result;
        }
        /// <summary>执行标志变更检测(线程安全)</summary>
        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, bool isFullyInclude, int exclusiveCheck)
        {
            int oldValue;
            return CheckInclude(ref flag, added, removed, inclusiveCheck, isFullyInclude, exclusiveCheck, out oldValue);
        }
        /// <summary>执行标志变更检测(线程安全)</summary>
        public static bool CheckInclude(ref int flag, int added, int removed, int inclusiveCheck, int exclusiveCheck)
        {
            // This short form passes isFullyInclude as false, so any one bit of inclusiveCheck is
            // enough.
            return CheckInclude(ref flag, added, removed, inclusiveCheck, false, exclusiveCheck);
        }

        #region 加密解密相关...

        /// <summary>创建RSA非对称公匙和私匙</summary>
        public static void RSACreate(out string privateKey, out string publicKey)
        {
            // Both strings are the XML key format of RSACryptoServiceProvider. The private form
            // also carries the public parameters, so either string can encrypt.
            using (RSACryptoServiceProvider oRSA = new RSACryptoServiceProvider())
            {
                privateKey = oRSA.ToXmlString(true);
                publicKey = oRSA.ToXmlString(false);
            }
        }

        /// <summary>RSA非对称加密</summary>
        public static void RSAEncrypt(string publicKey, Stream src, Stream dest)
        {
            using (RSACryptoServiceProvider oRSA = new RSACryptoServiceProvider())
            {
                oRSA.FromXmlString(publicKey);

                // With the fOAEP argument false, Encrypt uses PKCS#1 v1.5 padding, which takes 11
                // bytes per block. A 1024-bit key therefore takes 117 plaintext bytes per block.
                int splitSize = oRSA.KeySize / 8 - 11;
                byte[] srcBytes = new byte[splitSize];
                while (true)
                {
                    // A single Read call sets the chunk. A short read yields a short chunk, copied
                    // into an array of exactly that size, because Encrypt encrypts the whole array
                    // it is given.
                    int rsize = src.Read(srcBytes, 0, splitSize);
                    if (rsize <= 0)
                        break;

                    byte[] fillBytes;
                    if (rsize == splitSize)
                        fillBytes = srcBytes;
                    else
                    {
                        fillBytes = new byte[rsize];
                        Array.Copy(srcBytes, 0, fillBytes, 0, rsize);
                    }

                    // Each chunk produces exactly KeySize/8 bytes of ciphertext, which is what
                    // RSADecrypt relies on to split the input.
                    byte[] destBytes = oRSA.Encrypt(fillBytes, false);
                    dest.Write(destBytes, 0, destBytes.Length);
                }
            }
        }

        /// <summary>RSA非对称解密</summary>
        public static void RSADecrypt(string privateKey, Stream src, Stream dest)
        {
            using (RSACryptoServiceProvider oRSA = new RSACryptoServiceProvider())
            {
                oRSA.FromXmlString(privateKey);

                // Ciphertext blocks are the full key length, for example 128 bytes for a 1024-bit
                // key.
                int splitSize = oRSA.KeySize / 8;
                byte[] srcBytes = new byte[splitSize];
                while (true)
                {
                    int rsize = 0, n;
                    // Keeps reading until a whole block is gathered or the stream ends, because
                    // streams may return fewer bytes than asked.
                    while (rsize < splitSize && (n = src.Read(srcBytes, rsize, splitSize - rsize)) > 0)
                        rsize += n;
                    if (rsize <= 0)
                        break;

                    byte[] fillBytes;
                    if (rsize == splitSize)
                        fillBytes = srcBytes;
                    else
                    {
                        fillBytes = new byte[rsize];
                        Array.Copy(srcBytes, 0, fillBytes, 0, rsize);
                    }

                    byte[] destBytes = oRSA.Decrypt(fillBytes, false);
                    dest.Write(destBytes, 0, destBytes.Length);
                }
            }
        }

        /// <summary>获取RijndaelManaged</summary>
        private static RijndaelManaged GetRijndaelManaged(byte[] secretKeyBytes)
        {
            // The first 16 bytes of secretKeyBytes are copied into a zero-filled array: shorter
            // input is padded with zeros and longer input is cut. Both sides must pass matching
            // key bytes.
            byte[] IVBytes = new byte[NetUtils.AES_ENC_BIT];
            Array.Copy(secretKeyBytes, IVBytes, Math.Min(IVBytes.Length, secretKeyBytes.Length));

            byte[] keyBytes = new byte[NetUtils.AES_ENC_BIT];
            Array.Copy(IVBytes, keyBytes, NetUtils.AES_ENC_BIT);

            RijndaelManaged mRijndael = new RijndaelManaged();
            mRijndael.Mode = CipherMode.CBC;
            mRijndael.Padding = PaddingMode.PKCS7;
            // KeySize and BlockSize must stay at 128 bits to match the 16-byte arrays built above.
            mRijndael.KeySize = 128;
            mRijndael.BlockSize = 128;
            mRijndael.Key = keyBytes;
            mRijndael.IV = IVBytes;
            return mRijndael;
        }

        /// <summary>AES加密</summary>
        public static byte[] AesEncrypt(byte[] key, byte[] src, int index, int length)
        {
            // A null key or source gives null rather than an exception; bad index or length values
            // throw from TransformFinalBlock.
            if (src == null || key == null)
                return null;

            RijndaelManaged mRijndael = GetRijndaelManaged(key);
            // PKCS7 always adds padding, so the output is the input length rounded up to the next
            // multiple of 16. For example, 20 bytes give 32 and 16 bytes also give 32.
            return mRijndael.CreateEncryptor().TransformFinalBlock(src, index, length);
        }

        /// <summary>AES解密</summary>
        public static byte[] AesDecrypt(byte[] key, byte[] src, int index, int length)
        {
            if (src == null || key == null)
                return null;

            RijndaelManaged mRijndael = GetRijndaelManaged(key);
            // The input range must be a whole number of 16-byte blocks with valid padding,
            // otherwise TransformFinalBlock throws.
            return mRijndael.CreateDecryptor().TransformFinalBlock(src, index, length);
        }

        /// <summary>获取AES解密流</summary>
        public static CryptoStream GetAESDecryptStream(byte[] key, Stream src)
        {
            RijndaelManaged mRijndael = GetRijndaelManaged(key);
            // The caller owns the returned stream; disposing it also disposes src.
            return new CryptoStream(src, mRijndael.CreateDecryptor(), CryptoStreamMode.Read);
        }

        /// <summary>获取AES加密流</summary>
        public static CryptoStream GetAESEncryptStream(byte[] key, Stream dest)
        {
            RijndaelManaged mRijndael = GetRijndaelManaged(key);
            // The final padded block is written only when the CryptoStream is flushed with
            // FlushFinalBlock or disposed.
            return new CryptoStream(dest, mRijndael.CreateEncryptor(), CryptoStreamMode.Write);
        }
        #endregion

        #region 写入对象、类型和字符串...

        /// <summary>转换时间的值</summary>
        static long GetDateTime(DateTime time)
        {
            // Packs the time into decimal digits: a four-digit year, then two digits each for
            // month, day, hour, minute and second. A time of 08:09:10 ends in the digits 080910.
            // Milliseconds and the DateTimeKind are not kept.
            long value = time.Year;
            value = value * 100 + time.Month;
            value = value * 100 + time.Day;
            value = value * 100 + time.Hour;
            value = value * 100 + time.Minute;
            value = value * 100 + time.Second;
            return value;
        }

        /// <summary>从数值中解析出时间的值</summary>
        static DateTime ParseDateTime(long value)
        {
            // Peels two decimal digits at a time from the right in reverse packing order. What is
            // left is the year, and the result has DateTimeKind.Unspecified.
            int second = (int)(value % 100);
            value /= 100;

            int minute = (int)(value % 100);
            value /= 100;

            int hour = (int)(value % 100);
            value /= 100;

            int day = (int)(value % 100);
            value /= 100;

            int month = (int)(value % 100);
            value /= 100;

            return new DateTime((int)value, month, day, hour, minute, second);
        }

        /// <summary>写入对象</summary>
        public static void WriteObject(CacheStream dest, object value)
        {
            // null is written as a bare size of -1 with no type byte, which ReadObject reads back
            // as null.
            if (value == null)
            {
                WriteInteger(dest, -1);
                return;
            }

            //获取长度数据的段位
            //预留4个字节，用以记录对象的长度
            int sizePosition = dest.Skip(4);

            // Layout: a 4-byte size, the token byte, the type key string for contract types, then
            // the payload. The size counts every byte after itself.
            Type type = value.GetType();

            //写入类型标识
            int typeToken = WriteType(dest, type);

            //写入对象的数据
            if (typeToken == 19)
            {
                #region 写入对象...
                // A Stream is copied through WriteFrom, and a byte[] is written raw; both carry
                // token 19 and are read back by ReadObject as byte[].
                Stream stream = value as Stream;
                if (stream != null)
                    dest.WriteFrom(stream);
                else
                {
                    byte[] values = (byte[])value;
                    dest.Write(values, 0, values.Length);
                }
                #endregion
            }
            else
            {
                switch (typeToken)
                {//根据不同的类型构建
                    // The case labels equal the TypeCode numbers, because WriteType writes
                    // (byte)TypeCode for every type except byte arrays and streams.
                    case 3: dest.WriteByte(((bool)value) ? (byte)1 : (byte)0); break;
                    case 6: dest.WriteByte((byte)value); break;
                    case 7: WriteShort(dest, (short)value); break;
                    case 9: WriteInteger(dest, (int)value); break;
                    case 11: WriteLong(dest, (long)value); break;
                    case 13:
                    case 14:
                    // Single, Double and Decimal travel as text from ToString and are parsed back
                    // by ReadObject.
                    case 15: WriteString(dest, value.ToString()); break;
                    case 16: WriteLong(dest, NetUtils.GetDateTime((DateTime)value)); break;
                    case 18: WriteString(dest, (string)value); break;
                    // Token 1 is TypeCode.Object: a registered contract type serialized by
                    // protobuf-net.
                    case 1: Serializer.Serialize(dest, value); break;
                }
            }

            //写入数块大小
            int position = dest.SuspendWrite(sizePosition);
            // The size is written into the 4 reserved bytes once the payload length is known. For
            // a bool it is 2: one token byte plus one value byte.
            WriteInteger(dest, position - sizePosition - 4);
            dest.ResumeWrite(position);
        }

        /// <summary>读取对象</summary>
        public static object ReadObject(Stream src)
        {
            //读取对象的大小
            int size = NetUtils.ReadInteger(src);
            // -1 marks null; any other negative size throws.
            if (size < 0)
            {
                if (size == -1)
                    return null;
                throw new Exception("读取到错误的长度：" + size);
            }

            object value;
            // FixedReadStream keeps every read inside this object's size, so protobuf-net and
            // ReadToEnd cannot read into the next object.
            using (FixedReadStream stream = new FixedReadStream(src, size))
            {
                //读取对象的类型
                Type type = ReadType(stream);
                // Stream payloads were written with the same token, so they always come back as
                // byte[].
                if (type == ByteArrayType)
                {
                    // The payload is size minus 1, because token 19 is a lone type byte with no
                    // type key after it.
                    int bsize = size - 1;   //已读取了1个字节的类型
                    byte[] bvalue = new byte[bsize];
                    int offset = 0, n;
                    while (offset < bsize && (n = stream.Read(bvalue, offset, bsize - offset)) > 0)
                        offset += n;
                    value = bvalue;
                }
                else
                {
                    switch (Type.GetTypeCode(type))
                    {//根据不同的类型构建
                        case TypeCode.Boolean:
                            {
                                // Only 0 or 1 is accepted for a bool; any other byte, or the end
                                // of the stream, throws.
                                int mood = stream.ReadByte();
                                if (mood == 1) value = true;
                                else if (mood == 0) value = false;
                                else throw new Exception("");
                            }
                            break;
                        case TypeCode.Byte:
                            {
                                int mood = stream.ReadByte();
                                if (mood < 0) throw new Exception("");
                                value = (byte)mood;
                            }
                            break;
                        case TypeCode.Int16:
                            value = NetUtils.ReadShort(stream);
                            break;
                        case TypeCode.Int32:
                            value = NetUtils.ReadInteger(stream);
                            break;
                        case TypeCode.Int64:
                            value = NetUtils.ReadLong(stream);
                            break;
                        case TypeCode.Single:
                            {
                                string text = ReadString(stream);
                                value = float.Parse(text);
                            }
                            break;
                        case TypeCode.Double:
                            {
                                string text = ReadString(stream);
                                value = double.Parse(text);
                            }
                            break;
                        case TypeCode.Decimal:
                            {
                                string text = ReadString(stream);
                                value = decimal.Parse(text);
                            }
                            break;
                        case TypeCode.DateTime:
                            {
                                long number = ReadLong(stream);
                                value = NetUtils.ParseDateTime(number);
                            }
                            break;
                        case TypeCode.String:
                            value = ReadString(stream);
                            break;
                        default://值类型或引用类型
                            // Reached for contract types resolved from their key; protobuf-net
                            // deserializes the rest of the bounded stream into the type.
                            value = Serializer.Deserialize(type, stream);
                            break;
                    }
                }
            }
            return value;
        }

        /// <summary>尝试类型的关键字名称</summary>
        public static int WriteType(CacheStream dest, Type type)
        {
            byte token = 0;
            string typeKey = null;
            // byte[] and any Stream subtype share token 19, which lies outside the TypeCode values
            // written below; ReadType accepts tokens 0–19.
            if (type == ByteArrayType
                || StreamType.IsAssignableFrom(type))
            {
                token = 19;
            }
            else
            {
                TypeCode typeCode = Type.GetTypeCode(type);
                switch (typeCode)
                {//支持值类型和字符串类型
                    case TypeCode.Object:
                        // Class and struct types are accepted only when RegisterTypes has mapped
                        // them; otherwise they throw.
                        typeKey = GetTypeName(type);
                        if (typeKey == null)
                            throw new ArgumentOutOfRangeException(string.Format("不支持对引用类型“{0}”进行序列化。", type));
                        break;
                    case TypeCode.Boolean://判断类型
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                    case TypeCode.DateTime:
                    case TypeCode.String:
                        break;
                    default:
                        // Any other TypeCode, such as Char, is rejected.
                        throw new ArgumentOutOfRangeException(string.Format("不支持对类型“{0}”进行序列化。", type));
                }
                token = (byte)typeCode;
            }
            //写入类型标识
            dest.WriteByte(token);
            //读取类型名称
            if (typeKey != null)
            {
                // The key follows the token only for contract types, and ReadType reads it back
                // only for token 1.
                WriteString(dest, typeKey);
            }
            return token;
        }

        /// <summary>读取类型的关键字名称</summary>
        public static Type ReadType(Stream src)
        {
            // -1 from ReadByte means the end of the stream; tokens of 20 and above are rejected at
            // once.
            int typeToken = src.ReadByte();
            if (typeToken < 0)
                throw new Exception("无法读取类型标识！");
            if (typeToken >= 20)
                throw new Exception("读取到错误的类型标识：" + typeToken);
            if (typeToken == 19)
                return ByteArrayType;
            Type type = null;
            switch (typeToken)
            {
                case 1://一般的数据类（可序列化）
                    {
                        string key = ReadString(src);
                        type = NetUtils.GetType(key);
                        if (type == null)
                            throw new ArgumentOutOfRangeException(string.Format("无法解析引用类型“{0}”。", key));
                    }
                    break;
                case 3://判断类型
                    type = typeof(bool);
                    break;
                // Token 4 maps to char on read even though WriteType rejects char.
                case 4:
                    type = typeof(char);
                    break;
                case 6:
                    type = typeof(byte);
                    break;
                case 7:
                    type = typeof(short);
                    break;
                case 9:
                    type = typeof(int);
                    break;
                case 11:
                    type = typeof(long);
                    break;
                case 13:
                    type = typeof(float);
                    break;
                case 14:
                    type = typeof(double);
                    break;
                case 15:
                    type = typeof(decimal);
                    break;
                case 16:
                    type = typeof(DateTime);
                    break;
                case 18:
                    type = typeof(string);
                    break;
            }
            // Tokens in range with no case, such as 0, 2 or 5, end here and throw.
            if (type == null)
                throw new Exception("读取到错误的类型标识：" + typeToken);
            return type;
        }

        /// <summary>写入字符串</summary>
        public static void WriteString(CacheStream dest, string name)
        {
            // null and empty are told apart on the wire: null is written as -1 and empty as 0, and
            // neither has any bytes after it.
            if (name == null)
                WriteInteger(dest, -1);
            else if (name.Length == 0)
                WriteInteger(dest, 0);
            else
            {
                //获取长度数据的段位
                //预留4个字节，用以记录对象的长度
                int sizePosition = dest.Skip(4);

                //写入字符的值
                StreamWriter sw = new StreamWriter(dest, NetUtils.UTF8NoBom);
                // The writer is flushed but not disposed, because disposing a StreamWriter would
                // close dest.
                sw.Write(name);
                sw.Flush();

                //写入数块大小
                int size = (int)dest.Length - sizePosition - 4;
                // The size is taken from dest.Length, so writing must be at the end of the stream.
                // The size counts UTF-8 bytes, so "héllo" gives 6.
                int position = dest.SuspendWrite(sizePosition);
                WriteInteger(dest, size);
                dest.ResumeWrite(position);
            }
        }

        /// <summary>读取字符串</summary>
        public static string ReadString(Stream src)
        {
            //读取数块大小
            int size = NetUtils.ReadInteger(src);
            // -1 returns null and 0 returns an empty string, matching WriteString; any other
            // negative size throws.
            if (size < 0)
            {
                if (size == -1)
                    return null;
                throw new Exception(string.Format("读取字符串出现异常（错误的长度：{0}）。", size));
            }
            if (size == 0)
                return string.Empty;

            //支持长文本流
            using (FixedReadStream stream = new FixedReadStream(src, size))
            {
                //读取字符的值
                StreamReader sr = new StreamReader(stream, NetUtils.UTF8NoBom);
                // The bounded stream makes ReadToEnd stop after exactly size bytes and leaves src
                // at the next field.
                return sr.ReadToEnd();
            }
        }
        #endregion

        #region 直接读取整型...

        /// <summary>写入整型长整型（8B）</summary>
        public static void WriteLong(Stream dest, long value)
        {
            // A small pooled buffer avoids an allocation on each write; it is returned once the 8
            // bytes are written.
            byte[] bytes = HeadBuffers.GetBuffer();
            WriteLong(bytes, 0, value);
            dest.Write(bytes, 0, 8);
            HeadBuffers.ReturnBuffer(bytes);
        }

        /// <summary>写入整型长整型（8B）</summary>
        public static void WriteLong(byte[] destBuffer, int destIndex, long value)
        {
            // Big-endian: the most significant byte comes first, so 0x0102030405060708 becomes
            // bytes 01 02 … 08.
            destBuffer[destIndex++] = (byte)(value >> 56);
            destBuffer[destIndex++] = (byte)(value >> 48);
            destBuffer[destIndex++] = (byte)(value >> 40);
            destBuffer[destIndex++] = (byte)(value >> 32);

            destBuffer[destIndex++] = (byte)(value >> 24);
            destBuffer[destIndex++] = (byte)(value >> 16);
            destBuffer[destIndex++] = (byte)(value >> 8);
            destBuffer[destIndex] = (byte)(value);
        }

        /// <summary>读取整型长整型（8B）</summary>
        public static long ReadLong(Stream dest)
        {
            int size;
            long value = 0;
            byte[] bytes = HeadBuffers.GetBuffer();
            // Expects all 8 bytes from one Read call; any shorter read throws.
            size = dest.Read(bytes, 0, 8);
            if (size == 8)
                value = ReadLong(bytes, 0);
            // The buffer goes back to the pool before any throw, so a failed read never holds on
            // to it.
            HeadBuffers.ReturnBuffer(bytes);
            if (size != 8)
                throw new Exception(string.Format("无法从流中读取整型数据（size: {0}）。", size));
            return value;
        }

        /// <summary>读取整型长整型（8B）</summary>
        public static long ReadLong(byte[] srcBuffer, int srcIndex)
        {
            // Each byte widens to a non-negative value before it is ORed in, so only the shifts
            // set the sign. Bytes FF … FF give -1.
            long value = srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];

            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex];
            return value;
        }

        /// <summary>写入整型数（4B）</summary>
        public static void WriteInteger(Stream dest, int value)
        {
            byte[] bytes = HeadBuffers.GetBuffer();
            WriteInteger(bytes, 0, value);
            dest.Write(bytes, 0, 4);
            HeadBuffers.ReturnBuffer(bytes);
        }

        /// <summary>写入整型数（4B）</summary>
        public static void WriteInteger(byte[] destBuffer, int destIndex, int value)
        {
            // Big-endian: 0x01020304 is written as 01 02 03 04.
            destBuffer[destIndex++] = (byte)(value >> 24);
            destBuffer[destIndex++] = (byte)(value >> 16);
            destBuffer[destIndex++] = (byte)(value >> 8);
            destBuffer[destIndex] = (byte)(value);
        }

        /// <summary>读取整型数（4B）</summary>
        public static int ReadInteger(Stream dest)
        {
            int size;
            int value = 0;
            byte[] bytes = HeadBuffers.GetBuffer();
            // Expects all 4 bytes from one Read call; any shorter read throws.
            size = dest.Read(bytes, 0, 4);
            if (size == 4)
                value = ReadInteger(bytes, 0);
            HeadBuffers.ReturnBuffer(bytes);
            if (size != 4)
                throw new Exception(string.Format("无法从流中读取整型数据（size: {0}）。", size));
            return value;
        }

        /// <summary>读取整型数（4B）</summary>
        public static int ReadInteger(byte[] srcBuffer, int srcIndex)
        {
            // A first byte of 0x80 or more is shifted into the sign bit, so FF FF FF FF reads back
            // as -1, which ReadObject and ReadString take as null.
            int value = srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex];
            return value;
        }

        /// <summary>写入短整型数（2B）</summary>
        public static void WriteShort(Stream dest, short value)
        {
            byte[] bytes = HeadBuffers.GetBuffer();
            WriteShort(bytes, 0, value);
            dest.Write(bytes, 0, 2);
            HeadBuffers.ReturnBuffer(bytes);
        }

        /// <summary>写入短整型数（2B）</summary>
        public static void WriteShort(byte[] destBuffer, int destIndex, short value)
        {
            // The high byte comes first; -2 (0xFFFE) is written as FF FE.
            destBuffer[destIndex++] = (byte)(value >> 8);
            destBuffer[destIndex] = (byte)(value & 0xFF);
        }

        /// <summary>读取短整型数（2B）</summary>
        public static short ReadShort(byte[] srcBuffer, int srcIndex)
        {
            // Built in an int and then narrowed, so FF FE gives 0xFFFE, which (short) turns into
            // -2.
            int value = srcBuffer[srcIndex++];
            value = (value << 8) | srcBuffer[srcIndex];
            return (short)value;
        }

        /// <summary>读取整型数（2B）</summary>
        public static short ReadShort(Stream src)
        {
            int size;
            short value = 0;
            byte[] bytes = HeadBuffers.GetBuffer();
            // Expects both bytes from one Read call; any shorter read throws.
            size = src.Read(bytes, 0, 2);
            if (size == 2)
                value = ReadShort(bytes, 0);
            HeadBuffers.ReturnBuffer(bytes);
            if (size != 2)
                throw new Exception(string.Format("无法从流中读取short数据（size: {0}）。", size));
            return value;
        }

        /// <summary>写入字节数（1B）</summary>
        public static void WriteByte(Stream dest, byte value)
        {
            // Writes the single byte straight to the stream, with no pooled buffer.
            dest.WriteByte(value);
        }

        /// <summary>读取短整型字节（1B）</summary>
        public static byte ReadByte(Stream src)
        {
            int value = src.ReadByte();
            // -1 from ReadByte means the end of the stream, which throws rather than giving a
            // byte.
            if (value < 0)
                throw new Exception("无法从流中读取byte数据（size: {0}）。");
            return (byte)value;
        }

        #endregion

        //===============================================

        /// <summary>缓存池</summary>
        public static readonly BufferPool HeadBuffers = new BufferPool(32, 256);
        /// <summary>缓存池</summary>
        public static readonly BufferPool DataBuffers = new BufferPool(1024);

        /// <summary>字节数据类型，支持流类型与字节数组</summary>
        private static readonly Type ByteArrayType = typeof(byte[]), StreamType = typeof(Stream);
    }
}
