/*
 * Runs one background worker thread that turns queued notification messages into detailed
 * notifications. Messages enter a lock-protected queue from AddTask or, in slow mode, from records
 * the repository reports as not yet fetched. Each enqueue signals an auto-reset event that wakes
 * the worker. For each message the worker splits its comma-separated id list into batches, queries
 * each batch with retries, updates the record and raises NotifyHandler with the combined data.
 * Start must run before any work is done, and Stop sets a shared volatile flag that the worker and
 * Wait poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenlaTra.Entity;

using System.Threading;
using PeltaLin.Core;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Services
{
    public class DetailNotifyDataHandler
    {
        private INotifyRecordsRepository notifyRecordsRepository = InstanceFactory.Current.GetInstance<INotifyRecordsRepository>();
        private INewSyncServices newSyncServices = InstanceFactory.Current.GetInstance<INewSyncServices>();
        /// <summary>
        /// Shared between the callers of AddTask and LoadNotFetchedData and the worker thread;
        /// every access locks on the queue itself.
        /// </summary>
        private Queue<NotifyMessage> m_NotifyList = new Queue<NotifyMessage>();
        public event INotifyHandler NotifyHandler;

        /// <summary>
        /// Volatile so the worker and Wait see a Stop request without taking a lock.
        /// </summary>
        private volatile bool m_Stop = false;
        private ManualResetEventSlim m_ExitEvent = new ManualResetEventSlim(false);
        /// <summary>
        /// Auto-reset, so several Set calls made before the worker waits collapse into one wake-up;
        /// the worker therefore drains the whole queue each time it wakes.
        /// </summary>
        private AutoResetEvent m_NotifyEvent = new AutoResetEvent(false);
        /// <summary>
        /// Largest number of ids sent in one query, also reused as the period of network-failure
        /// alerts.
        /// </summary>
        private const int MAX_ID_COUNT = 20;
        private const int MAX_EXIT_TIME = 1000;

        private Thread m_Thread;
        private bool m_IsFastHandler = false;
        public bool Start(bool isFast) 
        {
            // A thread that already exists makes this return false, and m_Thread is never cleared,
            // so a handler starts at most once, even after Stop.
            if (m_Thread != null)
            {
                return false;
            }
            m_IsFastHandler = isFast;
            m_Stop = false;
            m_Thread = new Thread(new ThreadStart(WorkProc));
            // Fast mode only raises thread priority; slow mode runs below normal and first queues
            // pending records, so the worker handles them as soon as it starts.
            if (isFast)
            {
                m_Thread.Priority = ThreadPriority.AboveNormal;
            }
            else
            {
                m_Thread.Priority = ThreadPriority.BelowNormal;
                LoadNotFetchedData();
            }
            m_Thread.Start();
            return true;
        }



        /// <summary>
        /// Copies each record not yet fetched into a NotifyMessage and queues it, signalling the
        /// worker only when at least one record was queued.
        /// </summary>
        private void LoadNotFetchedData()
        {
            var notFetchedDatas = notifyRecordsRepository.LoadNotFetchedData();
            if (notFetchedDatas != null && notFetchedDatas.Count() > 0)
            {
                lock (m_NotifyList)
                {
                    foreach (var item in notFetchedDatas)
                    {
                        var fItem = new NotifyMessage()
                        {
                            Id = item.id,
                            FromUserId = item.fromUserId,
                            ToUserId = item.toUserId,
                            ClientType = item.clientType,
                            DeviceUid = item.deviceUid,
                            MessageContent = item.messageContent,
                            MessageType = item.messageType,
                            HasSubTable = item.hasSubTable,
                            InsertDate = item.insertDate,
                            IsNotify = item.isNotify
                        };
                        m_NotifyList.Enqueue(fItem);
                    }
                }
                m_NotifyEvent.Set();
            }
        }

        /// <summary>
        /// Safe to call from any thread; only the enqueue is under the lock, and the signal comes
        /// after it so the worker finds the item.
        /// </summary>
        public void AddTask(NotifyMessage item)
        {
            LoggerFactory.GetLogger().InfoAsync("Sync AddTask, content:" + JsonHelper.ToJson(item));
            lock (m_NotifyList)
            {
                m_NotifyList.Enqueue(item);
            }
            LoggerFactory.GetLogger().InfoAsync("Sync AddTask end");
            m_NotifyEvent.Set();
            LoggerFactory.GetLogger().InfoAsync("m_NotifyEvent Set");
        }

        public void Stop()
        {
            m_Stop = true;
            // Setting the event after the flag wakes a worker blocked in WaitOne so it sees
            // m_Stop; the caller then waits up to MAX_EXIT_TIME ms for WorkProc's exit signal.
            m_NotifyEvent.Set();
            if (m_Thread == null)
                return;
            if (!m_ExitEvent.Wait(MAX_EXIT_TIME))
            {
                m_Thread.Abort();
            }
        }

        public bool Wait(int nTime)
        {
            // Sleeps in 500 ms steps so a Stop is noticed within half a second, returning false as
            // soon as m_Stop is seen and true after the full wait. Values below 500 become 500,
            // and the step count truncates: 1700 gives 3 steps, or 1.5 s.
            nTime = Math.Max(nTime, 500);
            int interval = 500;
            for (int a = 0; a < nTime / interval; a++)
            {
                if (m_Stop)
                    return false;
                Thread.Sleep(interval);
            }
            return true;
        }

        private void WorkProc()
        {
            while (true)
            {
                m_NotifyEvent.WaitOne();
                if (m_Stop)
                    break;

                // Drains the queue until it is empty or a stop is requested; the lock covers only
                // the dequeue, so slow queries never block AddTask.
                while (true)
                {
                    if (m_Stop)
                        break;
                    NotifyMessage item = null;
                    lock (m_NotifyList)
                    {
                        if (m_NotifyList.Count == 0)
                            break;
                        item = m_NotifyList.Dequeue();
                    }

                    if (item == null ||
                        item.MessageContent == null)
                    {
                        LoggerFactory.GetLogger().InfoAsync("sync WorkProc：item == null || item.MessageContent == null");
                        continue;
                    }

                    var strIds = item.MessageContent.Split(',');
                    if (strIds.Length == 0)
                    {
                        LoggerFactory.GetLogger().InfoAsync("sync WorkProc：strIds.Length == 0");
                        continue;
                    }

                    // Splits the ids into batches of at most MAX_ID_COUNT: 45 ids give batches of
                    // 20, 20 and 5.
                    List<string> subList = new List<string>();
                    List<List<string>> fragList = new List<List<string>>();
                    foreach (var strId in strIds)
                    {
                        subList.Add(strId);
                        if (subList.Count() >= MAX_ID_COUNT)
                        {
                            fragList.Add(subList);
                            subList = new List<string>();
                        }
                    }
                    if (subList.Count() > 0)
                        fragList.Add(subList);

                    IEnumerable<NotifyData> result = null;
                    IEnumerable<NotifyData> allResult = null;
                    bool fail = false;
                    // Results of all batches are chained lazily with Concat; a batch left with a
                    // null result abandons the whole message.
                    foreach (var ids in fragList)
                    {
                        result = null;
                        var warn = 0;
                        var loop = 0;
                        int nError = 0;
                        // Retries a batch until it succeeds, gives up or the handler stops. Wait(500 * i *
                        // 2) grows the delay by one second per attempt: 0.5 s, 1 s, 2 s, 3 s.
                        for (int i = 0; i <= Int32.MaxValue; i++)
                        {
                            var apiResult = newSyncServices.QueryNotifyData(item.ToUserId, item.MessageType, ids);
                            if (apiResult != null)
                            {
                                if (apiResult.Status == ResponseStatus.Success)
                                {
                                    result = apiResult.Result;
                                    break;
                                }
                                // 1033 (the account password to verify again) keeps retrying like -1.
                                else if(apiResult.ErrorCode != -1 && apiResult.ErrorCode != 1033)
                                {
                                    // Other error codes and null responses share the nError count;
                                    // the fourth such failure ends the batch with an empty result,
                                    // which counts as success.
                                    nError++;
                                    if (nError > 3)
                                    {
                                        result = new List<NotifyData>();
                                        break;
                                    }
                                }
                                else if (apiResult.ErrorCode == -1)
                                {
                                    // Each -1 failure counts, and every 20th one (20th, 40th,
                                    // 60th) shows an alert, at most three per batch. Code 1033
                                    // touches neither counter, so it retries until success or a
                                    // stop.
                                    loop++;
                                    if (loop % MAX_ID_COUNT == 0)
                                    {
                                        if (warn < 3)
                                        {
                                            warn++;
                                            var syncHander = InstanceFactory.Current.GetInstance<ISyncDialogHander>();
                                            syncHander.Alert("拉取通知/同步数据失败，请检查网络！", "网络故障");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                nError++;
                                if (nError > 3)
                                {
                                    result = new List<NotifyData>();
                                    break;
                                }
                            }
                            if (Wait(500 * i * 2) == false)
                                break;
                        }
                        // Only a stop seen by Wait leaves result null here.
                        if (result == null)
                        {
                            fail = true;
                            break;
                        }

                        if (allResult == null)
                            allResult = result;
                        else
                            allResult = allResult.Concat(result);
                    }

                    // A failed message leaves the queue without its record being updated or
                    // NotifyHandler being raised.
                    if (fail)
                    {
                        continue;
                    }

                    // The record is updated before the handler runs, so a handler failure does not
                    // undo it.
                    notifyRecordsRepository.UpdateRecords(item.Id, true, DateTime.Now);

                    var detail = new NotifyMessageDetail()
                    {
                        Id = item.Id,
                        ClientType= item.ClientType,
                        DeviceUid = item.DeviceUid,
                        FromUserId = item.FromUserId,
                        ToUserId = item.ToUserId,
                        HasSubTable = item.HasSubTable,
                        InsertDate = item.InsertDate,
                        IsNotify = item.IsNotify,
                        MessageType = item.MessageType,
                        MessageContent = item.MessageContent,
                        DetailData = allResult != null ? allResult.ToList() : null
                    };
                    // Runs on the worker thread, so the handler blocks processing of the next
                    // message until it returns.
                    NotifyHandler(detail);
                }

                if (m_Stop)
                    break;
            }
            // Lets Stop's wait finish before its timeout.
            m_ExitEvent.Set();
        }
    }
}
