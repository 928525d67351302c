/*
 * Keeps business data caches in an in-memory dictionary that all instances share, and copies every
 * add or delete into the BusinessDataCache SQLite table from a background worker. The constructor
 * starts the worker and then loads the table once into the dictionary. After that, callers read
 * and change only the dictionary. Each change also queues the changed object and signals the
 * worker. The worker drains the queue in order on one connection and runs an upsert or a delete,
 * chosen by the object's SqlState at the moment it is processed. It removes an entry only after
 * that entry's statement succeeds.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data.SqlBuilder.Insert;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class BusinessCacheRepository : IBusinessCacheRepository
    {
        /// <summary>
        /// Shared by every instance and guarded by syncState. It stays null until
        /// ResetBusinessCacheCache finishes a full load, and later constructions skip the reload
        /// because it is no longer null.
        /// </summary>
        private static Dictionary<string, BusinessDataCache> BusinessCaches = null;
        private static readonly object syncState = new object();
        private static readonly object syncSQLState = new object();

        /// <summary>
        /// Each instance has its own signal for its own worker thread. Because the event
        /// auto-resets, a Set that arrives while the worker is draining stays pending, so the next
        /// WaitOne returns at once and the queue is checked again.
        /// </summary>
        private System.Threading.AutoResetEvent AutoResetEvent = new System.Threading.AutoResetEvent(false);
        /// <summary>
        /// FIFO queue of pending writes for this instance's worker. Callers append to it, and the
        /// worker reads index 0 and removes it only after its SQL succeeds. Entries are the same
        /// objects held in the dictionary, not copies.
        /// </summary>
        List<BusinessDataCache> UploadingList = new List<BusinessDataCache>();
        private static readonly object uploadingListLock = new object();

        public BusinessCacheRepository()
        {
            // The worker starts first. With nothing queued it opens a connection, finds the queue
            // empty and waits on the event until the first AddCache or DeleteCacheByUid.
            ThreadStartInit();
            // Throws if the table cannot be read, so construction fails and BusinessCaches stays
            // null.
            ResetBusinessCacheCache();
        }

        private string GetCacheKey(BusinessDataCacheType type, long cacheUid)
        {
            // Joins the enum name and the uid, so StockTakingTemplate with uid 42 gives
            // "StockTakingTemplateXXX42". Equal uids of different types therefore get distinct
            // keys.
            return $"{type.ToString()}XXX{cacheUid}";
        }

        public bool AddCache(BusinessDataCache cache)
        {
            lock (syncState)
            {
                // The indexer overwrites any entry with the same type and uid, so a repeated add
                // replaces the earlier object; the method returns true in every case.
                BusinessCaches[GetCacheKey(cache.CacheType, cache.CacheUid)] = cache;
                // The state is set on the object itself, and the worker reads it only when it
                // reaches the queued entry. A later DeleteCacheByUid on this same object therefore
                // turns any of its still-queued entries into deletes as well.
                cache.SqlState = BusinessDataState.InsertOrUpdate;
                lock (uploadingListLock)
                {
                    UploadingList.Add(cache);
                }
            }
            // Signalled after both locks are released, so the worker can take uploadingListLock
            // without waiting on this call.
            AutoResetEvent.Set();
            return true;
        }

        public bool DeleteCacheByUid(BusinessDataCacheType cacheType, long cacheUid)
        {
            BusinessDataCache businessDataCache = null;
            lock (syncState)
            {
                string cacheKey = GetCacheKey(cacheType, cacheUid);
                // If the key is absent, nothing is queued and the method returns false. Otherwise
                // the object leaves the dictionary at once but stays queued until the worker
                // deletes its row.
                if (BusinessCaches.TryGetValue(cacheKey, out var value))
                {
                    value.SqlState = BusinessDataState.Delete;
                    BusinessCaches.Remove(cacheKey);
                    businessDataCache = value;
                    lock (uploadingListLock)
                    {
                        UploadingList.Add(businessDataCache);
                    }
                }
            }
            if (businessDataCache != null)
            {
                AutoResetEvent.Set();
                return true;
            }
            return false;
        }

        public BusinessDataCache GetCacheByUid(BusinessDataCacheType cacheType, long cacheUid)
        {
            lock (syncState)
            {
                string cacheKey = GetCacheKey(cacheType, cacheUid);
                if (BusinessCaches.ContainsKey(cacheKey))
                {
                    // Returns the stored object itself, so changes a caller makes to it are seen
                    // by later readers. Such changes are not queued for writing unless the object
                    // is passed to AddCache again.
                    return BusinessCaches[cacheKey];
                }
            }
            return null;
        }
        private void ResetBusinessCacheCache()
        {
            lock (syncState)
            {
                // Loads only once per process, because any instance after the first finds the
                // shared dictionary already set.
                if (BusinessCaches != null)
                {
                    return;
                }
                string query = "SELECT * FROM BusinessDataCache";
                try
                {
                    DataTable dataTable;
                    using (DBThreadConnection thread = DBConnectionFactory.Create(Databases.Default))
                    {
                        dataTable = thread.GetDataTable(query);
                    }

                    // Rows go into a temporary dictionary that replaces BusinessCaches only after
                    // every row is read, so a failed load leaves it null. Rows with the same type
                    // and uid collapse to the last one read.
                    var tmpBusinessCaches = new Dictionary<string, BusinessDataCache>();
                    foreach (DataRow row2 in dataTable.Rows)
                    {
                        BusinessDataCache businessDataCache = new BusinessDataCache();
                        businessDataCache.CacheType = row2.GetValue<BusinessDataCacheType>("cacheType", BusinessDataCacheType.StockTakingTemplate, null, null);
                        businessDataCache.CacheUid = row2.GetValue<long>("cacheUid", 0L, null, null);
                        businessDataCache.DataJson = row2.GetValue<string>("dataJson", null, null, null);
                        businessDataCache.StateJson = row2.GetValue<string>("stateJson", null, null, null);
                        tmpBusinessCaches[GetCacheKey(businessDataCache.CacheType, businessDataCache.CacheUid)] = businessDataCache;
                    }
                    BusinessCaches = tmpBusinessCaches;
                }
                catch (Exception exception)
                {
                    LoggerFactory.GetLogger().ErrorAsync(exception.ToString());
                    // Rethrown after logging, so the constructor fails.
                    throw exception;
                }
            }
        }

        private void ThreadStartInit()
        {
            // Outer loop: each pass opens one connection, drains the queue with it, and then waits
            // for the next signal.
            Thread workerThread = new Thread(new ThreadStart(() =>
            {
                while (true)
                {
                    try
                    {
                        using (var thread = DBConnectionFactory.Create(Objects.Databases.Default))
                        {
                            while (true)
                            {
                                try
                                {
                                    bool isEmpty = false;
                                    BusinessDataCache cache;
                                    // Only the head is peeked at under the lock. The SQL runs
                                    // outside the lock, so AddCache and DeleteCacheByUid are not
                                    // held up by database work.
                                    lock (uploadingListLock)
                                    {
                                        if (UploadingList.Count > 0)
                                        {
                                            cache = UploadingList.FirstOrDefault();
                                        }
                                        else
                                        {
                                            cache = null;
                                            isEmpty = true;
                                        }
                                    }
                                    if (isEmpty) break;
                                    //操作
                                    if (cache != null)
                                    {
                                        if (cache.SqlState == BusinessDataState.InsertOrUpdate)
                                        {
                                            // Upsert keyed on (cacheType, cacheUid). The enum is
                                            // stored as its integer value, which is also how the
                                            // delete below matches rows.
                                            string sql = SqlStatements.InsertOrUpdate("BusinessDataCache")
                                                            .Columns(new[] { "cacheType", "cacheUid", "dataJson", "stateJson" })
                                                            .Values("@cacheType, @cacheUid, @dataJson, @stateJson")
                                                            .Conflict("cacheType", "cacheUid").ToSql();
                                            thread.ExecuteNonQuery(sql,
                                                new SQLiteParameter("@cacheType", (int)cache.CacheType),
                                                new SQLiteParameter("@cacheUid", cache.CacheUid),
                                                new SQLiteParameter("@dataJson", cache.DataJson),
                                                new SQLiteParameter("@stateJson", cache.StateJson)
                                            );
                                        }
                                        else if (cache.SqlState == BusinessDataState.Delete)
                                        {
                                            string sql = "DELETE from BusinessDataCache WHERE cacheType=@cacheType And cacheUid = @cacheUid";
                                            thread.ExecuteNonQuery(sql,
                                                new SQLiteParameter("@cacheType", (int)cache.CacheType),
                                                new SQLiteParameter("@cacheUid", cache.CacheUid)
                                            );
                                        }
                                    }
                                    lock (uploadingListLock)
                                    {
                                        // Removed only after the statement succeeds. If an
                                        // exception occurs, the entry stays at the head and is
                                        // tried again on a later pass.
                                        UploadingList.RemoveAt(0);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LoggerFactory.GetLogger().ErrorAsync("业务数据缓存更新SQL队列失败", ex);
                                    // Breaking out closes the connection and leads to WaitOne. The
                                    // failed entry is retried only after a new add or delete
                                    // signals the event, or at once if a signal is already
                                    // pending.
                                    break;
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure to open the connection lands here, and the loop still waits on
                        // the event before trying again.
                        LoggerFactory.GetLogger().ErrorAsync("业务数据缓存更新SQL队列失败", ex);
                    }
                    AutoResetEvent.WaitOne();
                }
            }));
            // Runs as a background thread, so it does not keep the process alive; entries still
            // queued when the process exits are not written.
            workerThread.IsBackground = true;
            workerThread.Start();
        }
    }
}
