/*
 * Keeps RFID EPC-to-product bindings in a local SQLite table, UhfRfidProductBinding, and pushes
 * pending ones to a remote binding service from a background thread. The write methods upsert rows
 * keyed on rfidCardEpc under AddToDataLock. When upload is requested, they mark the rows
 * uploading=1, append the bindings to the shared in-memory queue UploadingEpcBindings under
 * UploadingLock, and signal the AutoResetEvent. The constructor starts a worker that first reloads
 * rows still flagged uploading=1, then drains the queue every 20 seconds. A successful send clears
 * the flag; failed items are put back while their FailCount is at most 3. The read methods return
 * only rows whose uploading flag is clear.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// RFID建档仓储接口
    /// </summary>
    public partial class UhfRFIDBindingRepository : IUhfRFIDBindingRepository
    {
        /// <summary>
        /// Static, so one lock is shared by every repository instance, while each instance has its
        /// own queue list and its own worker thread.
        /// </summary>
        static readonly object UploadingLock = new object();
        /// <summary>
        /// Created unsignaled. Each Set releases at most one WaitOne of the worker and then resets
        /// itself. A Set made while the worker is busy stays pending until the next WaitOne.
        /// </summary>
        AutoResetEvent AutoResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Static: serializes the upsert methods across all instances so their transactions on the
        /// same table do not interleave.
        /// </summary>
        static readonly object AddToDataLock = new object();
        /// <summary>
        /// RFID建档数据上传项
        /// </summary>
        List<UhfRFIDProductBinding> UploadingEpcBindings = new List<UhfRFIDProductBinding>();

        public UhfRFIDBindingRepository()
        {
            lock (UploadingLock)
            {
                // Assigns the queue under the lock before the worker starts, so the worker's first
                // locked read sees this list.
                UploadingEpcBindings = new List<UhfRFIDProductBinding>();
            }
            // Every construction starts another endless background thread that reads and uploads
            // this instance's queue.
            ThreadStartInit();
        }
        /// <summary>
        /// 写入RFID&拍卖绑定关系
        /// </summary>
        /// <param name="productRfidDic"></param>
        /// <param name="rfidCardStatus">0：待建档，1：已建档</param>
        /// <param name="upload"></param>
        /// <returns></returns>
        public bool AddBinding(Dictionary<string, long> productRfidDic, int rfidCardStatus, bool upload)
        {
            var result = false;
            // An empty dictionary returns false without touching the database or the queue; a null
            // dictionary throws here.
            if (productRfidDic.Count == 0) return result;

            var bindings = new List<UhfRFIDProductBinding>();
            lock (AddToDataLock)
            {
                // The same @createDateTime parameter fills both createDateTime and updateDateTime,
                // so a new or overwritten row gets equal timestamps. The conflict target
                // rfidCardEpc makes a repeated EPC replace the existing row instead of adding
                // another.
                var sql = SqlStatements.InsertOrUpdate("UhfRfidProductBinding").Columns("userId", "productUid", "rfidCardEpc", "rfidCardStatus", "createDateTime", "updateDateTime", "uploading").Values("@userId, @productUid, @rfidCardEpc, @rfidCardStatus, @createDateTime, @createDateTime,@uploading").Conflict("rfidCardEpc").ToSql();
                // One timestamp is taken for the whole batch, so every binding in the call shares
                // it.
                var dateTime = DateTime.Now.ToLocalTime();
                foreach (var item in productRfidDic)
                {
                    var binding = new UhfRFIDProductBinding();
                    // The user id comes from the current security context, not from the caller, so
                    // each row belongs to the logged-in account.
                    binding.userId = SecurityContext.Account.UserIdInt;
                    binding.rfidCardEpc = item.Key;
                    binding.productUid = item.Value;
                    binding.rfidCardStatus = rfidCardStatus;
                    binding.createDateTime = dateTime;
                    bindings.Add(binding);
                }
                
                // All upserts run in one transaction. If any of them throws SQLiteException,
                // Commit is skipped, the error is logged and false is returned.
                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    using (var transaction = dbContext.BeginTransaction())
                    {
                        try
                        {
                            foreach (var binding in bindings)
                            {
                                var values = new[]
                                {
                                    new SQLiteParameter("@userId", binding.userId),
                                    new SQLiteParameter("@rfidCardEpc", binding.rfidCardEpc),
                                    new SQLiteParameter("@productUid", binding.productUid),
                                    new SQLiteParameter("@rfidCardStatus", rfidCardStatus),
                                    new SQLiteParameter("@createDateTime", binding.createDateTime),
                                    new SQLiteParameter("@uploading", upload ? 1 : 0)
                                };
                                dbContext.ExecuteNonQuery(sql, values);
                            }
                            transaction.Commit();
                            result = true;
                        }
                        catch (SQLiteException ex)
                        {
                            result = false;
                            Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("UhfRfidProductBinding批量Add失败：", ex);
                        }
                    }
                }
            }

            // Queueing depends only on upload, not on result, so the bindings are handed to the
            // worker even after a failed database write.
            if (upload)
            {
                lock (UploadingLock)
                {
                    // A new list is added, but it holds the same binding objects, so later
                    // FailCount changes by the worker affect these instances.
                    UploadingEpcBindings.AddRange(new List<UhfRFIDProductBinding>(bindings));
                    AutoResetEvent.Set();
                }
            }

            return result;
        }
        /// <summary>
        /// 获取拍卖商品EPC绑定关系
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        public IEnumerable<UhfRFIDProductBinding> GetUhfRFIDProductBindingList(long productUid)
        {
            var bindings = new List<UhfRFIDProductBinding>();
            try
            {
                var parameters = new[] {
            new SQLiteParameter("@productUid", productUid) };

                // Returns only bindings already uploaded (uploading null or 0), with status 1 and
                // rfidBindType null or 0, so ERP plan bindings (type 10) are excluded. There is no
                // user filter.
                var sql = SqlStatements.Select("*").From("UhfRfidProductBinding").Where("productUid=@productUid And ifnull(uploading, 0)=0 And rfidCardStatus =1 And ifnull(rfidBindType, 0)=0");

                DataTable table;
                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    table = dbContext.GetDataTable(sql, parameters);
                }
                return table.ToObjects(row => UhfRFIDProductBinding.Create(row));
            }
            catch (SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("GetUhfRFIDProductBindingList记录时失败：" + ex.ToString());
            }
            // Reached only after a SQLiteException, so the caller gets an empty list rather than
            // null.
            return bindings;
        }
        /// <summary>
        /// 查询EPC绑定关系
        /// </summary>
        /// <param name="rfidCardEpc"></param>
        /// <returns></returns>
        public UhfRFIDProductBinding GetUhfRFIDEpcBinding(string rfidCardEpc)
        {
            UhfRFIDProductBinding product = null;
            using (var dbc = DBThreadConnection.GetThreadConnection(Databases.PPos, 1000))
            {

                try
                {
                    var parameters = new[] {
                            new SQLiteParameter("@rfidCardEpc", rfidCardEpc) ,
                            new SQLiteParameter("@userId",SecurityContext.Account.UserId) };
                    // Matches the EPC for the current user only, and skips rows still pending
                    // upload as well as plan bindings. The result stays null when nothing matches
                    // or when a SQLiteException is caught.
                    var sql = "select * FROM UhfRfidProductBinding where rfidCardEpc=@rfidCardEpc And userId=@userId And ifnull(uploading, 0)=0 And ifnull(rfidBindType, 0)=0";

                    DataTable dataTable;
                    using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                    {
                        dataTable = dbContext.GetDataTable(sql, parameters);
                    }

                    // Maps the first matching row into a binding. The EPC is the upsert conflict
                    // key, so at most one row is expected.
                    return dataTable.FirstOrDefault(row => UhfRFIDProductBinding.Create(row));
                }
                catch (SQLiteException ex)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("GetUhfRFIDEpcBindingList记录时失败：" + ex.ToString());
                }

            }
            return product;
        }
        /// <summary>
        /// 更新EpcBinging商品状态
        /// </summary>
        /// <param name="rfidCardEpcs"></param>
        /// <param name="rfidCardStatus"></param>
        /// <returns></returns>
        public bool UpdateEpcBingingStatus(IEnumerable<string> rfidCardEpcs, int rfidCardStatus)
        {
            var result = false;
            // A null or empty sequence returns false without querying. Count() enumerates the
            // sequence once and the Join below enumerates it again.
            if (rfidCardEpcs == null || rfidCardEpcs.Count() == 0)  return result;

            try
            {
                var parameters = new[] {
                            new SQLiteParameter("@userId",SecurityContext.Account.UserId) ,
                            new SQLiteParameter("@nowDatetime",DateTime.Now)  };
                // EPCs are written into the SQL text, so each single quote is doubled and null
                // becomes an empty string. Example: ["A1","B'2"] joins to A1','B''2 and becomes In
                // ('A1','B''2').
                var epcs = string.Join("','", rfidCardEpcs.Select(epc => (epc ?? string.Empty).Replace("'", "''")));
                // The integer status is formatted straight into the statement, and only the
                // current user's rows change. Returns true when at least one row was updated. The
                // uploading flag is left alone and nothing is queued for upload.
                var sql = string.Format("Update UhfRfidProductBinding Set rfidCardStatus={1},updateDateTime=@nowDatetime Where userId=@userId And rfidCardEpc In ('{0}')", epcs, rfidCardStatus);

                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    // ExecuteNonQuery's count is compared with zero, so EPCs with no matching row
                    // simply lower the count rather than failing.
                    result = dbContext.ExecuteNonQuery(sql, parameters) > 0;
                }
                return result;
            }
            catch (SQLiteException ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("GetUhfRFIDEpcBindingList记录时失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 写入RFID&称重建档绑定关系
        /// </summary>
        /// <param name="uhfRFIDProductBindings"></param>
        /// <returns></returns>
        public bool AddBinding(IEnumerable<UhfRFIDProductBinding> uhfRFIDProductBindings)
        {
            // Writes each item's own userId, status and timestamps as given, and never queues them
            // for upload. An empty sequence commits nothing and returns true. A null sequence
            // throws past the catch, which handles only SQLiteException.
            var result = false;
            lock (AddToDataLock)
            {
                var sql = SqlStatements.InsertOrUpdate("UhfRfidProductBinding").Columns("userId", "productUid", "rfidCardEpc", "rfidCardStatus", "createDateTime","updateDateTime").Values("@userId, @productUid, @rfidCardEpc, @rfidCardStatus, @createDateTime, @updateDateTime").Conflict("rfidCardEpc").ToSql();
                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    using (var transaction = dbContext.BeginTransaction())
                    {
                        try
                        {
                            var dateTime = DateTime.Now.ToLocalTime();
                            foreach (var item in uhfRFIDProductBindings)
                            {
                                var values = new[]
                                {
                                    new SQLiteParameter("@userId", item.userId),
                                    new SQLiteParameter("@rfidCardEpc", item.rfidCardEpc),
                                    new SQLiteParameter("@productUid", item.productUid),
                                    new SQLiteParameter("@rfidCardStatus", item.rfidCardStatus),
                                    new SQLiteParameter("@createDateTime", item.createDateTime),
                                    new SQLiteParameter("@updateDateTime", item.updateDateTime)
                                };
                                dbContext.ExecuteNonQuery(sql, values);


                            }
                            transaction.Commit();
                            result = true;
                        }
                        catch (SQLiteException ex)
                        {
                            result = false;
                            Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("UhfRfidProductBinding批量Add失败：", ex);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 写入RFID电子计划绑定关系
        /// </summary>
        /// <param name="epcBinding"></param>
        /// <param name="upload"></param>
        /// <returns></returns>
        public bool AddBindingForERPPlan(UhfRFIDProductBinding epcBinding, bool upload)
        {
            var result = false;
            // A null binding returns false with no write and no queueing.
            if (epcBinding == null) return result;

            lock (AddToDataLock)
            {
                // Besides the base columns, this upsert stores the plan fields and quantity.
                // createDateTime again fills updateDateTime.
                var sql = SqlStatements.InsertOrUpdate("UhfRfidProductBinding").Columns("userId", "productUid", "rfidCardEpc", "rfidCardStatus", "createDateTime", "updateDateTime", "uploading", "rfidBindType", "planItemUid", "planItemId", "quantity").Values("@userId, @productUid, @rfidCardEpc, @rfidCardStatus, @createDateTime, @createDateTime,@uploading,@rfidBindType,@planItemUid,@planItemId,@quantity").Conflict("rfidCardEpc").ToSql();
                var dateTime = DateTime.Now.ToLocalTime();

                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    using (var transaction = dbContext.BeginTransaction())
                    {
                        try
                        { 
                                var values = new[]
                                {
                                    new SQLiteParameter("@userId", epcBinding.userId),
                                    new SQLiteParameter("@rfidCardEpc", epcBinding.rfidCardEpc),
                                    new SQLiteParameter("@productUid", epcBinding.productUid),
                                    new SQLiteParameter("@rfidCardStatus", 1),
                                    new SQLiteParameter("@createDateTime", epcBinding.createDateTime),
                                    new SQLiteParameter("@uploading", upload ? 1 : 0),
                                    new SQLiteParameter("@rfidBindType", 10),
                                    new SQLiteParameter("@planItemUid",epcBinding.planItemUid),
                                    new SQLiteParameter("@planItemId",epcBinding.planItemId),
                                    new SQLiteParameter("@quantity",epcBinding.quantity)
                                };
                                dbContext.ExecuteNonQuery(sql, values);                        
                            transaction.Commit();
                            result = true;
                        }
                        catch (SQLiteException ex)
                        {
                            result = false;
                            Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("AddBindingForERPPlan批量Add失败：", ex);
                        }
                    }
                }
            }

            if (upload)
            {
                lock (UploadingLock)
                {
                    // The caller's object itself is queued, so the worker's FailCount increments
                    // change the caller's instance.
                    UploadingEpcBindings.Add(epcBinding);
                    AutoResetEvent.Set();
                }
            }

            return result;
        }

       

        #region 上传服务器

        void ResetRFIDBindingUploading()
        {
            // Finds rows of every user left pending, for example after the process stopped before
            // they were sent, so that the new worker sends them again.
            var sql = "SELECT * FROM UhfRfidProductBinding Where uploading=1";

            try
            {
                DataTable dataTable;
                using (var dbContext = DBConnectionFactory.Create(Databases.PPos))
                {
                    dataTable = dbContext.GetDataTable(sql);
                }
                var results = dataTable.ToObjects(row => 
                {
                    var obj = UhfRFIDProductBinding.Create(row);
                    // The plan fields are read with defaults of 0, so rows with null or missing
                    // values still map, and rows with rfidBindType 0 go to the plain binding
                    // upload.
                    obj.rfidBindType = row.GetValue("rfidBindType", 0);
                    obj.planItemId = row.GetValue("planItemId",0);
                    obj.planItemUid = row.GetValue("planItemUid", 0L);
                    obj.quantity = row.GetValue("quantity", 0M);

                    return obj;
                });
                // With no pending rows nothing is queued, and the worker goes on to its first
                // sleep.
                if (results == null || results.Count == 0) return;

                lock (UploadingLock)
                {
                    UploadingEpcBindings.AddRange(results);
                    AutoResetEvent.Set();
                }

            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync(ex.ToString());
                // Rethrows. The worker's outer catch only logs it and the thread then ends, so
                // this instance never uploads anything.
                throw ex;
            }
        }

        void ThreadStartInit()
        {

            // The whole loop sits in one try, so any exception that escapes stops the uploads for
            // this instance until a new repository is built.
            var thread = new Thread(() =>
            {
                try
                {
                    ResetRFIDBindingUploading();

                    while (true)
                    {
                        // The worker sleeps before every pass, even right after being woken, so
                        // new items are batched for at least 20 seconds.
                        Thread.Sleep(20 * 1000);

                        var copier = new List<UhfRFIDProductBinding>();
                        lock (UploadingLock)
                        {
                            // Copies and clears the queue under the lock, so writers are only
                            // briefly blocked while the slow network calls run outside the lock.
                            copier = new List<UhfRFIDProductBinding>(UploadingEpcBindings);
                            UploadingEpcBindings.Clear();
                        }
                        var msg = "";
                        if (copier.Count > 0)
                        {
                            // Large queues are sent in slices of 999 with a 500 ms pause after
                            // each full slice. Example: 2500 items go as 999, 999, then the
                            // remaining 502. A queue of exactly 999 goes as one call, and 1000
                            // goes as 999 then 1.
                            if (copier.Count >= 1000)
                            {
                                var count = 0;
                                var copierSlice = new List<UhfRFIDProductBinding>();
                                foreach (var epc in copier)
                                {
                                    copierSlice.Add(epc);
                                    count++;

                                    if (count == 999)
                                    {
                                        // The return value and msg are ignored here. Success and
                                        // failure are handled inside the save by clearing flags or
                                        // re-queueing.
                                        UhfRfidProductBindingSave(copierSlice, out msg);
                                        copierSlice.Clear();
                                        count = 0;
                                        Thread.Sleep(500);
                                    }
                                }
                                if (copierSlice.Count > 0) UhfRfidProductBindingSave(copierSlice, out msg);
                            }
                            else
                            {
                                UhfRfidProductBindingSave(copier, out msg);
                            }
                        }
                        // The count is read without the lock. Waiting happens only when the queue
                        // is empty, so failed items put back without a Set are still picked up on
                        // the next pass. A Set that arrives after this check leaves the event
                        // signaled, and WaitOne returns at once.
                        if (UploadingEpcBindings != null && UploadingEpcBindings.Count == 0)
                        {
                            AutoResetEvent.WaitOne();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("PeltalinExtDevice-ThreadStartInit失败：", ex);

                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        bool UhfRfidProductBindingSave(IEnumerable<UhfRFIDProductBinding> epcBindings, out string msg)
        {
            msg = "";
            var result = false;
            try
            {
                // Resolves the remote binding service from the container on every call.
                var queryService = ObjectsContainer.GetObject<IRFIDProductBindingServices>(false);

                // Bindings are split by rfidBindType: 0 goes to Save and 10 goes to
                // UpdateRFIDStatusForERP. Items with any other type are neither sent nor put back,
                // so they leave the queue. Where is lazy, so each Count, foreach and later use
                // enumerates the source again.
                var bindingEpcs = epcBindings.Where(T => T.rfidBindType == 0);//原有的数据
                if (bindingEpcs != null && bindingEpcs.Count() > 0)
                {
                    var rfidProducts = new List<Objects.rfidUhfProducts>();
                    foreach (var epc in bindingEpcs)
                    {
                        rfidProducts.Add(new Objects.rfidUhfProducts { rfidCardEpc = epc.rfidCardEpc, productUid = epc.productUid, rfidCardStatus = epc.rfidCardStatus });
                    }
                    result = queryService.Save(new Objects.RFIDUhfProductBindingRequestModel { rfidProducts = rfidProducts }, out msg);

                    if (!result)
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("PeltalinExtDevice-RFID-BingSave失败：{0}", msg);
                    }
                    // Passes the outcome on, so success clears the uploading flag of these EPCs
                    // and failure may put them back on the queue.
                    UhfRfidProductUpload(bindingEpcs, result);
                }

                var bindingPlanEpcs = epcBindings.Where(T => T.rfidBindType == 10);//电子计划
                if (bindingPlanEpcs != null && bindingPlanEpcs.Count() > 0)
                {
                    var rfidProducts = new List<Objects.rfidPlanProduct>();
                    foreach (var epc in bindingPlanEpcs)
                    {
                        var m = new Objects.rfidPlanProduct();
                        m.productUid = epc.productUid;
                        m.productionPlanItemId = epc.planItemId;
                        m.productionPlanItemUid = epc.planItemUid;
                        m.rfidCardEpc = epc.rfidCardEpc;
                        m.rfidCardStatus = epc.rfidCardStatus;
                        m.weightCount = epc.quantity;
                        rfidProducts.Add(m);
                        // Counted before the call, and only for plan items. Trace: after failed
                        // attempts 1, 2 and 3, FailCount is at most 3 and the item is put back.
                        // After the fourth failure it is 4 and the item is dropped.
                        epc.FailCount++;
                    }
                    // Overwrites result, so when both groups are present the method returns the
                    // plan group's outcome.
                    result = queryService.UpdateRFIDStatusForERP(new Objects.PlanUpdateRFIDStatusRequestModel { infoList = rfidProducts }, out msg);
                    if (!result)
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("PeltalinExtDevice-RFID-UpdateRFIDStatus失败：{0}", msg);
                    }
                    UhfRfidProductUpload(bindingPlanEpcs, result);
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("PeltalinExtDevice-RFID-UhfRfidProductBindingSave失败ex", ex);
            }
            return result;
        }

        void UhfRfidProductUpload(IEnumerable<UhfRFIDProductBinding> epcBindings, bool result)
        {
            // On success, uploading is cleared for every row with these EPCs, whatever the user,
            // using the same quote doubling as the status update.
            if (result)
            {
                using (var dbc = DBConnectionFactory.Create(Databases.PPos))
                {
                    try
                    {
                        var epcs = string.Join("','", epcBindings.Select(T => (T.rfidCardEpc ?? string.Empty).Replace("'", "''")));
                        // If this update fails, the rows stay flagged and are sent again when the
                        // next repository starts.
                        var sql = string.Format("Update UhfRfidProductBinding Set uploading=0 Where rfidCardEpc in ('{0}')", epcs);
                        dbc.ExecuteNonQuery(sql);
                    }
                    catch (SQLiteException ex)
                    {
                        Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("UhfRfidProductBinding批量更新上传状态失败：", ex);
                    }
                }
            }
            else
            {
                // Logs each failed binding as "epc,productUid;" so the failed pairs can be found
                // in the log.
                var records = new System.Text.StringBuilder();
                foreach (var epc in epcBindings)
                {
                    records.Append(epc.rfidCardEpc);
                    records.Append(",");
                    records.Append(epc.productUid);
                    records.Append(";");
                }
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("PeltalinExtDevice-RFID-BingSave失败：{0}", records);
                //重新上传
                var addback = epcBindings.Where(T => T.FailCount <= 3);
                lock (UploadingLock)
                {
                    // No Set is made. The worker does not wait while the queue is non-empty, so
                    // these items go out on its next 20-second pass.
                    UploadingEpcBindings.AddRange(new List<UhfRFIDProductBinding>(addback));
                }
            }

        }

        #endregion

        /// <summary>
        /// 手机平板RFID建档接口中使用
        /// </summary>
        /// <param name="epcUidDic"></param>
        /// <param name="rfidCardStatus"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool UhfRfidProductBindingUploadSave(Dictionary<string, long> epcUidDic, int rfidCardStatus, out string msg)
        {
            // Sends the given EPCs straight to the remote Save, without storing them locally or
            // queueing them. Every item gets the same status.
            msg = "";
            var result = false;
            try
            {
                var rfidProducts = new List<Objects.rfidUhfProducts>();
                foreach (var epc in epcUidDic)
                {
                    rfidProducts.Add(new Objects.rfidUhfProducts { rfidCardEpc = epc.Key, productUid = epc.Value, rfidCardStatus = rfidCardStatus });
                }
                var queryService = ObjectsContainer.GetObject<IRFIDProductBindingServices>(false);

                // msg carries the service's message back to the caller. If an exception is caught,
                // including one from a null dictionary, the method returns false and msg stays
                // empty unless Save had already set it.
                result = queryService.Save(new Objects.RFIDUhfProductBindingRequestModel { rfidProducts = rfidProducts }, out msg);

                if (!result)
                {
                    Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugFormatAsync("PeltalinExtDevice-RFID-BingSave失败：{0}", msg);
                }

            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().DebugAsync("PeltalinExtDevice-RFID-BingSave失败ex", ex);
            }
            return result;
        }
    }
}
