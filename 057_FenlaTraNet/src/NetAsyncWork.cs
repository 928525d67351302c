/*
 * Wraps an asynchronous completion callback so that resources tied to the operation are always let
 * go once it finishes. Each Create overload builds a private instance that holds the caller's
 * callback along with an optional object to dispose and an optional pooled buffer. It then hands
 * back a delegate bound to that instance. When the delegate fires, it runs the wrapped callback
 * and logs any exception through NetUtils.LogError. It then disposes the object through
 * NetUtils.ReleaseObject and returns the buffer to its BufferPool.
 */
using System;
using System.Runtime.CompilerServices;
using ProtoBuf;

namespace FenlaTra.Net
{
    /// <summary>网络层的异步操作</summary>
    public class NetAsyncWork
    {
        #region 工厂静态方法...

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        public static AsyncCallback Create(AsyncCallback callback)
        {
            // Every call builds a new instance, so each returned delegate carries its own callback
            // and resources and shares no state with other wrappers.
            NetAsyncWork creater = new NetAsyncWork();
            creater.callback = callback;
            return creater.Execute;
        }

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        /// <param name="releaseObject">在异步操作完成后必须（在此方法内部）释放的对象</param>
        public static AsyncCallback Create(AsyncCallback callback, object releaseObject)
        {
            NetAsyncWork creater = new NetAsyncWork();
            creater.callback = callback;
            creater.releaseObject = releaseObject;
            return creater.Execute;
        }

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        /// <param name="pool">在异步操作完成后必须进行归还操作的缓存池</param>
        /// <param name="buffer">归还到缓存池的缓存数据</param>
        public static AsyncCallback Create(AsyncCallback callback, BufferPool pool, byte[] buffer)
        {
            // The buffer is returned later only when both pool and buffer are non-null; if either
            // is null the buffer is left alone.
            NetAsyncWork creater = new NetAsyncWork();
            creater.callback = callback;
            creater.pool = pool;
            creater.buffer = buffer;
            return creater.Execute;
        }

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        public static NetAsyncCallback Create(NetAsyncCallback callback)
        {
            NetAsyncWork creater = new NetAsyncWork();
            creater.netCallback = callback;
            // The returned delegate is bound to this instance, which keeps the captured callback
            // and resources alive until the delegate itself is dropped.
            return creater.NetExecute;
        }

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        /// <param name="releaseObject">在异步操作完成后必须（在此方法内部）释放的对象</param>
        public static NetAsyncCallback Create(NetAsyncCallback callback, object releaseObject)
        {
            NetAsyncWork creater = new NetAsyncWork();
            creater.netCallback = callback;
            creater.releaseObject = releaseObject;
            return creater.NetExecute;
        }

        /// <summary>创建异步操作</summary>
        /// <param name="callback">原始异步操作回调函数</param>
        /// <param name="pool">在异步操作完成后必须进行归还操作的缓存池</param>
        /// <param name="buffer">归还到缓存池的缓存数据</param>
        public static NetAsyncCallback Create(NetAsyncCallback callback, BufferPool pool, byte[] buffer)
        {
            NetAsyncWork creater = new NetAsyncWork();
            creater.netCallback = callback;
            creater.pool = pool;
            creater.buffer = buffer;
            return creater.NetExecute;
        }
        #endregion

        #region 执行主体...

        /// <summary>执行异步回调</summary>
        private void Execute(IAsyncResult asyncResult)
        {
            // The inner catch stops an exception from the callback escaping into the asynchronous
            // caller. The outer finally still releases the resources whether the callback
            // returned, threw, or the logging threw.
            try
            {
                try
                {
                    callback(asyncResult);
                }
                catch (Exception ex)
                {
                    NetUtils.LogError(ex);
                }
            }
            finally
            {
                // Release runs on every invocation, so calling the same wrapper twice would
                // dispose the object twice and return the same buffer to the pool twice.
                if (releaseObject != null)
                    NetUtils.ReleaseObject(releaseObject);
                if (pool != null && buffer != null)
                    pool.ReturnBuffer(buffer);
            }
        }

        /// <summary>执行Net异步回调</summary>
        private void NetExecute(NetConnection conn, bool succes, object result, object state)
        {
            try
            {
                try
                {
                    // netCallback is not null-checked here because only the NetAsyncCallback
                    // overloads hand out NetExecute, and they always set it.
                    netCallback(conn, succes, result, state);
                }
                catch (Exception ex)
                {
                    NetUtils.LogError(ex);
                }
            }
            finally
            {
                if (releaseObject != null)
                    NetUtils.ReleaseObject(releaseObject);
                if (pool != null && buffer != null)
                    pool.ReturnBuffer(buffer);
            }
        }
        #endregion

        /// <summary>原异步操作过程</summary>
        private AsyncCallback callback;
        /// <summary>Net异步操作过程</summary>
        private NetAsyncCallback netCallback;
        /// <summary>操作所依赖资源释放</summary>
        private object releaseObject;
        /// <summary>原始操作缓存池</summary>
        private BufferPool pool;
        /// <summary>原始操作缓存数据</summary>
        private byte[] buffer;
    }
}
