/*
 * Fetches the details of server notifications on a background worker and hands them to
 * subscribers. A notification enters the queue in one of two ways: AddTask, or, for the slow
 * handler, loading stored records when it starts. Each queued notification carries a
 * comma-separated list of ids. The worker splits that list into batches, queries each batch with
 * retries and an increasing wait, and joins the results. It then marks the stored record with true
 * and raises NotifyHandler. SaveNotifyMessage writes a notification to the record store with
 * fetched set to false. Stop ends the worker through a shared flag and an event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using FenlaTra.Entity;
using PeltaLin.Domain.Objects;
using System.Windows.Forms;

namespace PosTouch.Sync
{
    #region 通用常量定义
    /// <summary>
    /// Constants shared by the sync code. Values multiplied by 1000 are milliseconds;
    /// MAX_NOTIFY_SECONDS is a count of seconds.
    /// </summary>
    public class ClientConstant
    {
        /// <summary>
        /// RSA public key in XML key-value form.
        /// </summary>
        public const string DEFAULT_PUBLIC_KEY = "<RSAKeyValue><Modulus>w4bpWTnP0gHDVDjaq1cXPFsl4Ayxtl+fmvhJMqMgsSM55CKM9GHeNs80tSn9vkaIdkCI9NYxVi36O2EL7+/5N1KeYdGUkmoZFLAqfgSJLYwQM3N1H12pgQKTDYpmWmK2Su1Hz4I90bYXcc9uBawLTFN5v4lLLVwWuc87bWnp4/8=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public const int INVALID_INDEX = -1;
        public const int MAX_TRY_ROUND = 200;
        public const int ASYNC_BUFFER_SIZE = 4096;
        public const int DEFAULT_SERVER_PORT = 9606;                // (通信端口)

        public const int HEART_BEAT_DUE_TIME = 30 * 1000;           // 心跳命令发送时间间隔(30秒)
        public const int HEART_BEAT_PERIOD = 30 * 1000;             // 心跳命令发送时间间隔(30秒)
        public const int MAX_NOTIFY_SECONDS = 3 * 60;               // 3分钟没有收到通知则去拉取数据
        public const int MAX_HEART_BEAT_PERIOD = 2 * 60;
        public const int MAX_TRY_WAIT_TIME = 30 * 1000;             // TryX函数中采用的累进等待的最大时间间隔
        public const int MIN_TRY_WAIT_TIME = 1 * 1000;              // TryX函数中采用的累进等待的最小时间间隔
        public const int MAX_FETCH_SUB_TABLE = 3;                   // 在收到副台合并通知最多同时拉取3个副台数据(CommandID.CLEAR_SINGLE_TABLE命令下)
        /// <summary>
        /// Slice in milliseconds that Wait sleeps between checks of the stop flag; it is also the
        /// base step of the retry backoff in WorkProc.
        /// </summary>
        public const int PER_SLEEP_TIME = 500;
        public const int MAX_FAIL_TIME_FOR_NOTIFY = 20;             // 重置链接后拉取同通知最大次数(20次后对应通知将会被丢弃)
    }
    #endregion

    #region 通知数据处理线程类
    /// <summary>
    /// Owns one worker thread and one queue of NotifyMessage items. Producers call AddTask from any
    /// thread, and only the worker dequeues.
    /// </summary>
    public class DetailNotifyDataHandler
    {
        public DetailNotifyDataHandler()
        {
        }

        /// <summary>
        /// Raised on the worker thread, after the record has been updated, once for each
        /// notification whose batches all returned data.
        /// </summary>
        public event INotifyHandler NotifyHandler;              // 通知数据有的详情被获取到后调用的回调

        /// <summary>
        /// Largest id batch per query. It is also the period of network-failure prompts: a prompt
        /// appears on every 20th failure.
        /// </summary>
        private const int MAX_ID_COUNT = 20;                     // 每次最大能拉取的通知Id个数

        /// <summary>
        /// Milliseconds that Stop waits for the worker to signal its exit before aborting it.
        /// </summary>
        private const int MAX_EXIT_TIME = 1000;

        /// <summary>
        /// Guarded by locking on the queue itself. Locks stay short so that AddTask never waits for
        /// a network call.
        /// </summary>
        private Queue<NotifyMessage> m_NotifyList = new Queue<NotifyMessage>();
        /// <summary>
        /// Set by WorkProc as its last step, so Stop can tell the loop has finished.
        /// </summary>
        private ManualResetEventSlim m_ExitEvent = new ManualResetEventSlim(false);
        /// <summary>
        /// Volatile so the worker and Wait see a flag written by Stop on another thread.
        /// </summary>
        private volatile bool m_Stop;
        private Thread m_Thread;
        /// <summary>
        /// Auto-reset: each Set releases one WaitOne. Several Sets before a wait merge into one,
        /// which is enough because the worker drains the whole queue on each wake.
        /// </summary>
        private AutoResetEvent m_NotifyEvent = new AutoResetEvent(false);
        private bool m_IsFastHandler;

        /// <summary>
        /// Returns false if a thread was ever created. m_Thread is never cleared, so Start cannot
        /// run again after Stop. The fast handler runs at higher priority. The slow one runs lower
        /// and first reloads stored records.
        /// </summary>
        public bool Start(bool isFast)
        {
            if (m_Thread != null)
                return false;
            m_IsFastHandler = isFast;
            m_Stop = false;
            m_Thread = new Thread(new ThreadStart(WorkProc));
            if (isFast)
                m_Thread.Priority = ThreadPriority.AboveNormal;
            else
            {
                m_Thread.Priority = ThreadPriority.BelowNormal;
                // Runs before the thread starts, so stored records are queued and the event is
                // already set when the worker first waits.
                LoadNotFetchedData();
            }
            m_Thread.Start();
            return true;
        }

        /// <summary>
        /// Rebuilds NotifyMessage objects from the stored records and queues them all. It signals
        /// once, and only if at least one record came back.
        /// </summary>
        private void LoadNotFetchedData()
        {
            var records = ObjectsContainer.GetObject<INotifyRecordsRepository>().LoadNotFetchedData();
            if (records != null && records.Count() > 0)
            {
                lock (m_NotifyList)
                {
                    foreach (var item in records)
                    {
                        NotifyMessage message = new NotifyMessage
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
                        m_NotifyList.Enqueue(message);
                    }
                }
                // Wakes the worker only when something was queued.
                m_NotifyEvent.Set();
            }
        }

        /// <summary>
        /// Thread-safe enqueue. The Set after the lock wakes the worker even if it is between
        /// drains.
        /// </summary>
        public void AddTask(NotifyMessage item)
        {
            lock (m_NotifyList)
            {
                m_NotifyList.Enqueue(item);
            }
            m_NotifyEvent.Set();
        }

        /// <summary>
        /// Sets the flag first, then signals the event so a worker blocked in WaitOne wakes and
        /// sees it.
        /// </summary>
        public void Stop()
        {
            m_Stop = true;
            m_NotifyEvent.Set();
            if (m_Thread != null)
            {
                // Gives the worker up to one second to finish its current step, then aborts the
                // thread.
                if (!m_ExitEvent.Wait(MAX_EXIT_TIME))
                    m_Thread.Abort();
            }
        }

        /// <summary>
        /// Sleeps in 500 ms slices and returns false as soon as the stop flag is seen. The time is
        /// raised to at least 500 and then divided down by 500. For example, 0 gives one slice,
        /// 3000 gives six, and 1200 gives two (1000 ms).
        /// </summary>
        public bool Wait(int nTime)
        {
            nTime = Math.Max(nTime, ClientConstant.PER_SLEEP_TIME);
            int nPer = ClientConstant.PER_SLEEP_TIME;
            int nTotal = nTime / nPer;
            for (int i = 0; i < nTotal; i++)
            {
                if (m_Stop)
                    return false;
                Thread.Sleep(nPer);
            }
            return true;
        }

        /// <summary>
        /// Worker loop: it waits for a signal, then drains the queue. For each notification it
        /// fetches every id batch. If all batches succeed, it updates the record and raises
        /// NotifyHandler. If a batch is abandoned, the notification is dropped from memory and its
        /// record keeps the fetched value it had.
        /// </summary>
        private void WorkProc()
        {
            do
            {
                // Blocks until AddTask, LoadNotFetchedData or Stop sets the event.
                m_NotifyEvent.WaitOne();
                if (m_Stop)
                    break;
                #region
                // Keeps dequeuing until the queue is empty, so items whose signals were merged are
                // still handled.
                while (true)
                {
                    if (m_Stop)
                        break;
                    NotifyMessage pItem = null;
                    // The lock covers only the dequeue. Fetching happens outside it.
                    lock (m_NotifyList)
                    {
                        if (m_NotifyList.Count == 0)
                            break;
                        pItem = m_NotifyList.Dequeue();
                    }
                    #region
                    if (pItem != null)
                    {
                        if (pItem.MessageContent != null)
                        {
                            string[] ids = pItem.MessageContent.Split(',');
                            if (ids.Length > 0)
                            {
                                // Cuts the ids into consecutive batches of MAX_ID_COUNT. For
                                // example, 45 ids become batches of 20, 20 and 5, and the trailing
                                // partial batch is added after the loop.
                                List<string> curIDS = new List<string>();
                                List<List<string>> lstIDs = new List<List<string>>();
                                foreach (var id in ids)
                                {
                                    curIDS.Add(id);
                                    if (curIDS.Count() >= MAX_ID_COUNT)
                                    {
                                        lstIDs.Add(curIDS);
                                        curIDS = new List<string>();
                                    }
                                }
                                if (curIDS.Count() > 0)
                                {
                                    lstIDs.Add(curIDS);
                                }

                                INewSyncServices syncService = ObjectsContainer.GetObject<INewSyncServices>();
                                IEnumerable<NotifyData> data = null;
                                IEnumerable<NotifyData> totalData = null;
                                bool bError = false;
                                {
                                    foreach (var curList in lstIDs)
                                    {
                                        data = null;
                                        int nFailTime = 0;
                                        int nShowErrorCount = 0;
                                        int nServerErrorTimes = 0;
                                        // Retries one batch until it succeeds or is given up on.
                                        // An error code of 1033 adds to no counter, so it is
                                        // retried for as long as the stop flag stays clear.
                                        for (int i = 0; i < int.MaxValue; i++)
                                        {
                                            // The query sends the target user, the message type
                                            // and the ids of this batch.
                                            var result = syncService.QueryNotifyData(pItem.ToUserId, pItem.MessageType, curList);
                                            if (result != null)
                                            {
                                                if (result.Status == ResponseStatus.Success)
                                                {
                                                    data = result.Result;
                                                    break;
                                                }
                                                else
                                                {
                                                    // A failed response with no error code, or a code
                                                    // other than -1 (network) and 1033 (the account
                                                    // password to verify again), is tried at
                                                    // most four times; after that the batch is taken as
                                                    // an empty success so one bad batch does not block
                                                    // the queue forever.
                                                    if (result.ErrorCode != -1 && result.ErrorCode != 1033)
                                                    {
                                                        nServerErrorTimes++;
                                                        if (nServerErrorTimes > 3)
                                                        {
                                                            data = new List<NotifyData>();
                                                            break;
                                                        }
                                                    }
                                                    else if (result.ErrorCode == -1)
                                                    {
                                                        //--拉取数据错误，超过次数时提示用户
                                                        nFailTime++;
                                                        // With MAX_ID_COUNT at 20, prompts appear on the
                                                        // 20th, 40th and 60th network failures, and no more.
                                                        if ((nFailTime % MAX_ID_COUNT) == 0 && nShowErrorCount < 3)
                                                        {
                                                            nShowErrorCount++;
                                                            AppMessageBox.Show("拉取通知/同步数据失败，请检查网络！",
                                                                "网络故障", MessageBoxButtons.OK);
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // A null response counts as a server error. The
                                                // fourth such failure ends the retries with an empty
                                                // result.
                                                nServerErrorTimes++;
                                                if (nServerErrorTimes > 3)
                                                {
                                                    data = new List<NotifyData>();
                                                    break;
                                                }
                                            }
                                            // The requested wait grows with the attempt number i:
                                            // 0 ms, 1000, 2000, 3000 and so on, each at least one
                                            // 500 ms slice. A false return means Stop was called,
                                            // so the batch is abandoned with data still null.
                                            if (!Wait(ClientConstant.PER_SLEEP_TIME * i * 2))
                                                break;
                                        }

                                        // Data is null only when the retries stopped through Wait.
                                        // The remaining batches are then skipped and the
                                        // notification is not reported.
                                        if (data == null)
                                        {
                                            bError = true;
                                            break;
                                        }
                                        // Concat is lazy. The joined sequence is materialised
                                        // once, by ToList, when the detail is built.
                                        if (totalData == null)
                                            totalData = data;
                                        else
                                            totalData = totalData.Concat(data);
                                    }

                                    //--有一个拉取失败则不处于已拉取状态
                                    if (!bError)
                                    {
                                        // Passes true and the current time to the record store
                                        // before raising the event, so the update happens even if
                                        // a handler throws.
                                        ObjectsContainer.GetObject<INotifyRecordsRepository>().UpdateRecords(pItem.Id, true, DateTime.Now);

                                        NotifyMessageDetail messageDetail = new NotifyMessageDetail
                                        {
                                            Id = pItem.Id,
                                            ClientType = pItem.ClientType,
                                            DeviceUid = pItem.DeviceUid,
                                            FromUserId = pItem.FromUserId,
                                            ToUserId = pItem.ToUserId,
                                            HasSubTable = pItem.HasSubTable,
                                            InsertDate = pItem.InsertDate,
                                            IsNotify = pItem.IsNotify,
                                            MessageType = pItem.MessageType,
                                            MessageContent = pItem.MessageContent,
                                            DetailData = totalData == null ? null : totalData.ToList<NotifyData>()
                                        };
                                        // Runs on this worker thread, so subscribers that touch
                                        // the UI must marshal the call themselves.
                                        NotifyHandler(messageDetail);
                                    }
                                }
                            }
                        }

                    }
                    #endregion
                }
                #endregion
            } while (!m_Stop);
            // Reached when the stop flag ends the loop, and releases Stop from its wait.
            m_ExitEvent.Set();
        }
    }
    #endregion
    /// <summary>
    /// Persists incoming notifications so the slow handler can reload them on its next start.
    /// </summary>
    public class NotifyRecordsManage
    {
        /// <summary>
        /// Copies every field of the message into a record with fetched set to false, and returns
        /// the repository's insert result.
        /// </summary>
        public static bool SaveNotifyMessage(NotifyMessage item)
        {
            NotifyRecords itemRecords = new NotifyRecords
            {
                id = item.Id,
                messageType = item.MessageType,
                insertDate = item.InsertDate,
                fromUserId = item.FromUserId,
                toUserId = item.ToUserId,
                fetched = false,
                hasSubTable = item.HasSubTable,
                isNotify = item.IsNotify,
                deviceUid = item.DeviceUid,
                clientType = item.ClientType,
                messageContent = item.MessageContent
            };
            bool bRet = ObjectsContainer.GetObject<INotifyRecordsRepository>().InsertNewRecords(itemRecords);
            return bRet;
        }
    }
}
