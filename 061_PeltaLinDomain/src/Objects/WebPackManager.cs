/*
 * Runs one background download worker for web packs, fed by a queue of pack ids that the
 * repository also records. The static constructor first deletes the packs the repository reports
 * as invalid, then queues the ids it still lists for download. AddToWebPackDownloadQueue stores
 * the pack, queues its id once and registers a completion callback, and TryDownload then starts a
 * worker if none is running. The worker loads each pack by id, calls WebPackDownload, requeues
 * failures up to a limit and finally drops that id's callbacks. Outside the static constructor,
 * the queue, the in-progress id set and the running flag are changed under the asyncState lock.
 */
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Core;

namespace PeltaLin.Domain.Objects
{
    public class WebPackManager
    {
        static readonly object asyncState;
        /// <summary>
        /// Ids currently inside WebPackDownload. This keeps the same pack from downloading twice at
        /// once, whether the call comes from the worker or from a direct call.
        /// </summary>
        static HashSet<string> downloadPackIds;
        static Queue<string> downloadQueue;
        /// <summary>
        /// Failure count per id, kept for the life of the process. It is read and written only
        /// inside AutoDownload.
        /// </summary>
        static Dictionary<string, int> downloadErrorTimes;
        /// <summary>
        /// Completion callbacks per id. A callback is added only when its id is not already waiting
        /// in the queue.
        /// </summary>
        static Dictionary<string, List<Action<WebPack>>> callbacks;

        /// <summary>
        /// The count must exceed 5, so a pack is requeued after failures 1 to 5 and given up on its
        /// sixth failure.
        /// </summary>
        const int maxErrorTimes = 5;

        /// <summary>
        /// Cleanup runs before the queue is reloaded. No worker starts here, so reloaded ids wait
        /// until the first AddToWebPackDownloadQueue call reaches TryDownload.
        /// </summary>
        static WebPackManager()
        {
            asyncState = new object();
            downloadPackIds = new HashSet<string>();
            downloadQueue = new Queue<string>();
            downloadErrorTimes = new Dictionary<string, int>();
            callbacks = new Dictionary<string, List<Action<WebPack>>>();

            ClearWebPack();
            LoadDownloadItems();
        }

        /// <summary>
        /// 加载本地下载信息
        /// </summary>
        static void LoadDownloadItems()
        {
            var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
            // These ids are queued without callbacks, so their downloads finish without notifying
            // anyone.
            var ids = repo.GetDownloadWebPackIds();
            if (ids != null)
            {
                foreach (var id in ids)
                {
                    downloadQueue.Enqueue(id);
                }
            }

        }

        /// <summary>
        /// 清除无效的webPack文件
        /// </summary>
        static void ClearWebPack()
        {
            var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
            var packs = repo.GetInvalidWebPack();
            if (packs != null)
            {
                var ids = new List<string>();
                foreach (var pack in packs)
                {
                    if (pack.Delete())
                    {
                        ids.Add(pack.PackId);
                    }
                }
                repo.RemoveByIds(ids);
            }
        }
        /// <summary>
        /// The pack is saved to the repository before its id is queued, because the worker reads it
        /// back by id. If the id is already queued, only a log line is written and the new callback
        /// is not registered.
        /// </summary>
        public static void AddToWebPackDownloadQueue(WebPack webPack, Action<WebPack> completedCallback)
        {
            var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
            repo.Add(webPack);
            lock (asyncState)
            {
                if (!downloadQueue.Contains(webPack.PackId))
                {
                    downloadQueue.Enqueue(webPack.PackId);

                    List<Action<WebPack>> cbs;
                    if (!callbacks.TryGetValue(webPack.PackId, out cbs))
                    {
                        cbs = new List<Action<WebPack>>();
                        callbacks[webPack.PackId] = cbs;
                    }
                    cbs.Add(completedCallback);
                    LoggerFactory.GetLogger().Debug("WebPack 成功加入下载队列！" + webPack.ToString());
                }
                else
                {
                    LoggerFactory.GetLogger().Debug("WebPack 重复加入下载队列！" + webPack.ToString());
                }
            }
            // Called outside the lock, since TryDownload takes the lock itself.
            TryDownload();
        }


        static Thread downloader;
        static bool running = false;
        /// <summary>
        /// Starting the thread and setting running happen in one lock, so concurrent callers start
        /// at most one new worker.
        /// </summary>
        static void TryDownload()
        {
            lock (asyncState)
            {
                if (downloader == null || !running)
                {
                    running = true;
                    downloader = new Thread(AutoDownload);
                    downloader.IsBackground = true;
                    downloader.Start();
                }
            }

        }
        /// <summary>
        /// The dequeue and the running flag change share one lock. An id queued just after the
        /// worker finds the queue empty therefore sees running as false, and its TryDownload starts
        /// a fresh worker.
        /// </summary>
        static bool GetDownloadPackId(out string id)
        {
            lock (asyncState)
            {
                if (downloadQueue.Count > 0)
                {
                    id = downloadQueue.Dequeue();
                    running = true;
                }
                else
                {
                    id = string.Empty;
                    running = false;
                }
                return running;
            }

        }

        static void AutoDownload()
        {
            try
            {
                string id;
                LoggerFactory.GetLogger().Debug("WebPack已启动下载！");
                while (GetDownloadPackId(out id))
                {
                    LoggerFactory.GetLogger().Debug(string.Format("WebPack正在下载Id:{0}！", id));
                    var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
                    // The pack is read back from the repository. If it is missing, its callbacks
                    // are dropped without being invoked.
                    var pack = repo.GetWebPack(id);
                    if (pack == null)
                    {
                        LoggerFactory.GetLogger().Debug(string.Format("获取WebPack失败，Id:{0}！", id));
                        lock (asyncState)
                        {
                            callbacks.Remove(id);
                        }
                        continue;
                    }

                    // Progress steps are logged only when they report a failure.
                    if (!WebPackDownload(pack, s =>
                    {
                        if (s != null && !s.IsSuccess)
                            LoggerFactory.GetLogger().Debug(string.Format("WebPack下载消息！id:{1},msg:{0}", s.Message, id));
                    }))
                    {
                        // Counting happens outside the lock because only the worker touches
                        // downloadErrorTimes. Below the limit the id goes to the back of the
                        // queue. At the limit the pack and its record are deleted.
                        if (!downloadErrorTimes.ContainsKey(id))
                            downloadErrorTimes[id] = 0;
                        downloadErrorTimes[id]++;
                        if (downloadErrorTimes[id] > maxErrorTimes)
                        {
                            LoggerFactory.GetLogger().Debug(string.Format("WebPack下载失败达到最大限制！id:{0}", id));
                            lock (asyncState)
                            {
                                //如果下载失败，那么就从wepack中移除
                                pack.Delete();
                                callbacks.Remove(id);
                            }
                            continue;
                        }
                        else
                        {
                            lock (asyncState)
                            {
                                //如果下载失败，那么重新放入队列
                                downloadQueue.Enqueue(id);
                            }
                        }
                    }
                    else
                    {
                        lock (asyncState)
                        {
                            //移除回调函数
                            callbacks.Remove(id);
                        }
                    }
                    Thread.Sleep(5);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("WebPack下载线程异常！", ex);
            }
            finally
            {
                // Only the thread still stored in downloader resets running and clears every
                // callback. This also runs after an exception, which ends the loop.
                lock (asyncState)
                {
                    if (downloader == Thread.CurrentThread)
                    {
                        running = false;
                        callbacks.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 下载WebPack
        /// </summary>
        public static bool WebPackDownload(WebPack webPack, Action<ProgressStep> callback)
        {
            // The id is claimed in downloadPackIds first. A second caller for the same id gets an
            // error progress step and false at once.
            try
            {
                lock (asyncState)
                {
                    if (downloadPackIds.Contains(webPack.PackId))
                    {
                        callback?.Invoke(new ProgressStep() { MessageSource = "ErrorMessage", Message = "正在下载中请勿重复触发" });
                        return false;
                    }

                    downloadPackIds.Add(webPack.PackId);
                }
                try
                {
                    // An already unpacked directory skips the download and the unzip, but the pack
                    // is still marked as downloaded and its callbacks still run.
                    if (!webPack.ExistLocalPack())
                    {
                        if (!webPack.Download(callback))
                            return false;
                        if (!webPack.Decompress(callback))
                            return false;
                    }
                    var repo = InstanceFactory.Current.GetInstance<IWebPackRepository>();
                    //修改下载位“已下载”
                    repo.ModifyDownload(webPack.PackId);

                    List<Action<WebPack>> cbs;
                    // Callbacks run on the calling thread, which is the worker for queued packs.
                    // An exception from one of them is caught below and returns false after the
                    // pack is already marked as downloaded, so the worker counts it as a failure.
                    callbacks.TryGetValue(webPack.PackId, out cbs);
                    //完成后的回调
                    if (cbs != null)
                    {
                        foreach (var action in cbs)
                        {
                            action.Invoke(webPack);
                        }
                    }
                    return true;
                }
                finally
                {
                    // The id is released in every outcome, including early returns and exceptions.
                    lock (asyncState)
                    {
                        downloadPackIds.Remove(webPack.PackId);
                    }
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().Error("下载WebPack失败！id:" + webPack.PackId, ex);
                return false;
            }
        }
    }
}
