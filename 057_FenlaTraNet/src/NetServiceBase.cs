/*
 * Finds and invokes a remotely callable method on the concrete service by name. The first call
 * reflects over the runtime type's instance methods, binds each one that carries
 * NetMethodAttribute, and stores them in a name-keyed table. Later calls only read that table
 * under a reader lock. They pass the connection and wire arguments to the matching attribute's
 * Invoke and report its IgnoreSendResult setting.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace FenlaTra.Net
{
    /// <summary>
    /// 可供远程调用的服务基类
    /// 如果service == null，则表示是无服务的方法，例如keepAlive（通讯处理）和closeConnection
    /// </summary>
    public abstract class NetServiceBase
    {
        private ReaderWriterLock methodLock = new ReaderWriterLock();
        /// <summary>
        /// Null until the first InnerInvoke builds it; from then on it is never replaced.
        /// </summary>
        private Dictionary<string, NetMethodAttribute> dicMethods;

        internal object InnerInvoke(NetServerConnection conn, string method, object[] argus, out bool ignoreSendResult)
        {
            // 如果尚未获取方法信息，则先获取
            if (this.dicMethods == null)
            {
                this.methodLock.AcquireWriterLock(10 * 1000);
                try
                {
                    // Checked again under the writer lock, so two first calls that both passed the
                    // outer test build the table only once.
                    if (this.dicMethods == null)
                    {
                        Dictionary<string, NetMethodAttribute> dic = new Dictionary<string, NetMethodAttribute>();
                        // Covers non-public as well as public instance methods, so internal
                        // methods such as NetServer.DoCloseConnection are found.
                        MethodInfo[] minfos = this.GetType().GetMethods(BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                        if (minfos != null)
                        {
                            foreach (MethodInfo minfo in minfos)
                            {
                                object[] objs = minfo.GetCustomAttributes(typeof(NetMethodAttribute), true);
                                if (objs != null && objs.Length > 0)
                                {
                                    // Only the first attribute instance is used; a later method
                                    // with the same name overwrites the earlier table entry.
                                    NetMethodAttribute attr = (NetMethodAttribute)objs[0];
                                    if (string.IsNullOrEmpty(attr.Name))   // 如果方法没有自定义名称，则直接使用函数原型名称
                                    {
                                        attr.Name = minfo.Name;
                                    }
                                    attr.SetMethod(minfo);
                                    dic[attr.Name] = attr;
                                }
                            }
                        }
                        this.dicMethods = dic;
                    }
                }
                finally
                {
                    this.methodLock.ReleaseWriterLock();
                }
            }

            NetMethodAttribute tmp;
            this.methodLock.AcquireReaderLock(10 * 1000);
            try
            {
                this.dicMethods.TryGetValue(method, out tmp);
            }
            finally
            {
                this.methodLock.ReleaseReaderLock();
            }
            // An unknown method name throws, with the name in the message, before ignoreSendResult
            // is assigned.
            if (tmp == null) throw new Exception(string.Format("方法“{0}”不存在！", method));

            // 执行特性函数
            ignoreSendResult = tmp.IgnoreSendResult;
            return tmp.Invoke(this, conn, argus);
        }
    }

}
