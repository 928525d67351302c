/*
 * Keeps one process-wide list of weak references to objects passed to Attach, so registering an
 * object does not keep it alive. Detach drops an object's entry and also prunes entries whose
 * targets were collected. ReleaseAll takes strong references to the objects that are still alive
 * and empties the list, then logs how many there are with a description of each, and finally
 * disposes those that implement IDisposable. Every access to the list happens under a lock on the
 * list itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Core;
using System.Threading;

namespace PeltaLin.Infrastructure.Threading
{
    /// <summary>
    /// 资源终结器。
    /// </summary>
    public static class ResourceFinalizer
    {
        /// <summary>
        /// Entries are matched by their Target reference; entries whose targets were collected stay
        /// here until Detach or ReleaseAll prunes them.
        /// </summary>
        private static LinkedList<WeakReference> list = new LinkedList<WeakReference>();

        /// <summary>
        /// 附加一个资源实例到管理器。
        /// </summary>
        /// <param name="value">值。</param>
        public static void Attach(object value)
        {
            lock (list)
            {
                bool exists = false;
                foreach (WeakReference r in list)
                {
                    // == on object operands is reference equality, so a different object that is
                    // Equals-equal is still added; each Attach scans the whole list.
                    if (r.Target == value)
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                    list.AddLast(new WeakReference(value));
            }
        }

        /// <summary>
        /// 从资源管理器中移除对一个资源实例的引用。
        /// </summary>
        /// <param name="value">值。</param>
        public static void Detach(object value)
        {
            lock (list)
            {
                // Nodes are gathered first and removed afterwards, because LinkedList.Remove
                // clears a removed node's Next, which would end this walk early.
                List<LinkedListNode<WeakReference>> removeNodes = new List<LinkedListNode<WeakReference>>();                
                for (LinkedListNode<WeakReference> n = list.First; n != null; n = n.Next) 
                {
                    // Collected entries are pruned in the same pass as the matching entry.
                    if (!n.Value.IsAlive || n.Value.Target == value)
                        removeNodes.Add(n);
                }
                if (removeNodes!=null)
                {
                    foreach (LinkedListNode<WeakReference> n in removeNodes)
                        list.Remove(n);
                }     
            }
        }

        /// <summary>
        /// 释放所有的资源。
        /// </summary>
        public static void ReleaseAll()
        {
            List<object> alive = new List<object>();

            lock (list)
            {
                foreach (WeakReference r in list)
                {
                    // The target can be collected between the IsAlive and Target reads, so the
                    // null check below still covers that race.
                    object val = r.IsAlive ? r.Target : null;
                    if (val != null)
                        alive.Add(val);
                }
                // The list is emptied inside the lock, while the local alive list holds strong
                // references until disposal below.
                list.Clear();
            }

            if (alive.Count > 0)
            {
                StringBuilder str = new StringBuilder();
                foreach (object o in alive)
                {
                    str.AppendLine();
                    // Objects implementing IResourceDescriptor describe themselves; any other
                    // object falls back to ToString.
                    string desc = o is IResourceDescriptor
                        ? ((IResourceDescriptor)o).GetDescription()
                        : o.ToString();
                    // Each object produces a new line in the form "[TypeName]description".
                    str.AppendFormat("[{0}]{1}", o.GetType().Name, desc);
                }
                // Failure to get a logger or to write the log is swallowed, so disposal still
                // runs.
                try
                {
                    ILogger logger = LoggerFactory.GetLogger();
                    if (logger != null)
                        logger.InfoFormatAsync("[ResourceFinalizer]系统中未释放的资源数量：{0}，分别是：{1}", alive.Count, str.ToString());
                }
                catch { }
                #region 销毁对象资源池

                // Objects are disposed in registration order, and an exception from one Dispose
                // does not stop the others.
                foreach (object o in alive)
                {
                    var w = o as IDisposable;
                    if (w!=null)
                    {
                        try
                        {
                            w.Dispose();
                        }
                        catch { }
                    }
                }
                #endregion
                // Blocks the calling thread for one second, and only when at least one live object
                // was found.
                System.Threading.Thread.Sleep(1000);
            }

            else
            {
                // With nothing alive, only a message saying so is logged, and there is no delay.
                try
                {
                    ILogger logger = LoggerFactory.GetLogger();
                    if (logger != null)
                        logger.InfoAsync("[ResourceFinalizer]系统中没有未释放的资源。");
                }
                catch { }
            }
        }
    }
}
