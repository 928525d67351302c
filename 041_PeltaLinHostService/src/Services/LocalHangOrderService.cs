/*
 * Deletes temporary hang orders through a remote API in the background. Any deletion that fails is
 * kept as a task record, and a polling loop retries those records. DelHangOrderTemp starts the
 * request on a separate task and returns immediately. On failure, RecordForRetry stores the
 * serialized request under the service's TaskType. init starts the loop, which on each pass
 * reloads every record of that TaskType and resends it. Records that now succeed are deleted in
 * one batch and the rest get UpdateErrorTime in another; the loop then waits 30 seconds and ends
 * when the host stop event is signalled.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.HostExtension;
using PeltaLin.HostExtension.DataServices;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.HostService.Services
{
    public class LocalHangOrderService : PeltaLin.HostExtension.DataServices.HangOrderService, IBaseServices
    {
        /// <summary>
        /// The retry store is shared by the background tasks of DelHangOrderTemp, which add
        /// records, and the loop in UpdateRecord, which reads, deletes and updates them.
        /// </summary>
        private TaskRecordService recordService = null;

        public LocalHangOrderService()
        {
            recordService = new TaskRecordService();
        }

        /// <summary>
        /// This returns at once, because the retry loop runs on its own long-running task.
        /// </summary>
        public override void init()
        {
            UpdateRecord();
        }

        /// <summary>
        /// The result is always true and is produced before the request runs, so callers cannot see
        /// the outcome. Failures show only in the log and in the retry store. userId is kept on the
        /// retry record, not in the request body.
        /// </summary>
        public override bool DelHangOrderTemp(int userId,long tableUid, long pendingOrderUid)
        {
            Task.Factory.StartNew(() => {
                var req = getReqModel(userId, tableUid, pendingOrderUid);
                bool doReqResult = DoDelRequest(req);

                if (!doReqResult)
                {
                    RecordForRetry(userId, req);//保持请求
                }
            });

            return true;
        }

        private HangOrderDelRequestModel getReqModel(int userId,long tableUid, long pendingOrderUid)
        {
            HangOrderDelRequestModel req = new HangOrderDelRequestModel();
            // The table uid is sent as its decimal text, so 1024 becomes "1024".
            req.tableNo = tableUid.ToString();
            req.hangOrderUid = pendingOrderUid;
            return req;
        }

        private bool DoDelRequest(HangOrderDelRequestModel req)
        {
            // A non-success status and a thrown exception both end as false. Callers therefore
            // treat them the same way and queue or keep the record for retry.
            bool result = false;
            try
            {
                var response = this.DoJavaApiRequest<HangOrderDelRequestModel, ApiResult>("/peltalin-api2/pos/v1/hangOrder/delHangOrderTempByUid", req);
                result = response.Status == ResponseStatus.Success;
                if (!result)
                {
                    LoggerFactory.GetLogger().Error($"DelHangOrderTemp失败，请求内容：{JsonHelper.ToJson(req)}，响应内容：{JsonHelper.ToJson(response)}");
                }
                else
                {
                    LoggerFactory.GetLogger().Info($"DelHangOrderTemp成功，请求内容：{JsonHelper.ToJson(req)}，响应内容：{JsonHelper.ToJson(response)}");
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error($"DelHangOrderTemp失败，请求内容：{JsonHelper.ToJson(req)}", e);
            }

            return result;
        }

        private void RecordForRetry(int userId, HangOrderDelRequestModel req)
        {
            TaskRecord record = new TaskRecord();
            record.UserId = userId;
            record.TaskType = TaskType;
            record.TaskData = JsonHelper.ToJson( req );
            // ErrorTime starts at 1, counting the failed first attempt. TaskData holds the request
            // as JSON, which UpdateRecord deserializes back into a HangOrderDelRequestModel.
            record.ErrorTime = 1;

            recordService.Add(record);
        }

        private void UpdateRecord()
        {
            Task.Factory.StartNew(() => {
                while (true)
                {
                    // Each pass retries every stored record of this TaskType, including ones that
                    // failed on earlier passes.
                    var list = recordService.GetList(TaskType);
                    List<long> idsDel= new List<long>();
                    List<long> idsUpdateErrorTime = new List<long>();

                    foreach (var item in list)
                    {
                        var req = JsonHelper.ToObject<HangOrderDelRequestModel>(item.TaskData);
                        bool sucess = DoDelRequest(req);
                        if (sucess)
                        {
                            idsDel.Add(item.Id);
                        }
                        else
                        {
                            idsUpdateErrorTime.Add(item.Id);
                        }
                    }

                    // Store changes are collected and applied after all requests, as at most one
                    // delete call and one error-time update per pass.
                    if (idsDel.Count > 0)
                    {
                        recordService.Del(idsDel);
                    }

                    if (idsUpdateErrorTime.Count > 0)
                    {
                        recordService.UpdateErrorTime(idsUpdateErrorTime);
                    }

                    //每30秒一次
                    if (HostService.s_StopEvent.WaitOne(30 * 1000))
                        break;
                }
            }, TaskCreationOptions.LongRunning);
        }

    }
}
