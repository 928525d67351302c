/*
 * Carries out AI recognition sync commands on this device: asking for a study-list update from the
 * base store, uploading local study data, deleting learned barcodes, and adding learned images
 * downloaded from URLs. Each command calls the AI recognition service built by
 * AIRecognitionServiceFactory. Delete and add write one AIToolSyncMessageDetail row per item
 * through the repository (status 1 done, -1 failed) and report back to the remote tool through
 * PeltalinClientNotify. Upload, delete and add each run under their own static lock, so one
 * command never runs twice at once in the process, while different commands may overlap.
 * ReExecFailRecord repeats the step for each detail row the repository returns as failed, and
 * marks a row done only when its retry succeeds.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    /// <summary>
    /// AI工具同步消息服务
    /// </summary>
    public class AIToolSyncMessageService : IAIToolSyncMessageService
    {
        /// <summary>
        /// Resolved once per service instance and used by the command methods to read and write
        /// detail rows; ReExecFailRecord resolves its own copy instead.
        /// </summary>
        IAIToolSyncMessageRepository aIToolSyncMessageRepository = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();
        /// <summary>
        /// Static, so the locks are shared by every instance. Each command kind has its own lock,
        /// so an upload and a delete can still run at the same time.
        /// </summary>
        private static readonly object uploadLcokObj = new object();
        private static readonly object deleteLcokObj = new object();
        private static readonly object addLcokObj = new object();

        /// <summary>
        /// 同步消息通知信息
        /// </summary>
        /// <param name="syncMsgUid"></param>
        /// <param name="message"></param>
        /// <param name="status"></param>
        /// <param name="timeOut"></param>
        private void PeltalinClientNotify(long syncMsgUid, string message, int status, int timeOut = 6000)
        {
            // The notification ties the message to the current account and to the sync message
            // uid. Status 10 is sent on receipt or on a plain success, 20 when an upload succeeds,
            // and 30 on failure.
            var requestParam = new RenvarixAIToolRequestModel
            {
                userId = SecurityContext.Account.UserId,
                uid = syncMsgUid,
                message = message,
                status = status
            };
            var storeService = ObjectsContainer.GetObject<IStoreApiServices>();
            Delegate exp = null;
            // The response and the exp delegate are discarded. A failed notification does not
            // change the result of the command that sent it unless DoRequest throws.
            var _ret = storeService.DoRequest<RenvarixAIToolRequestModel, ApiResult>("http://aitools.example",
                "Callback/PeltalinClientNotify"
                , requestParam
                , timeOut
                , ref exp);
        }

        /// <summary>
        /// AI查重
        /// </summary>
        /// <param name="syncMsg"></param>
        /// <returns></returns>
        public bool DownloadModeAIV4(AIToolSyncMessage syncMsg)
        {
            // syncMsg is not read here. There is no lock and no try, so any exception from the
            // settings or the recognition service reaches the caller.
            AIProductExpandServicesV4.GetAIDeviceInfo();
            AIProductScanRequestModel requestModel = new AIProductScanRequestModel();
             
            // The three settings default to an empty string when they are absent. Only the device
            // id and user id are put on the request.
            var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //同步账号
            string AI_SyncUserId = settingRepository.GetValue(SystemSettingKey.AI_SyncUserId, "");
            //设备Id
            string AI_SyncDeviceId = settingRepository.GetValue(SystemSettingKey.AI_SyncDeviceId, "");
            //web服务地址
            string AI_SyncStoreUrl = settingRepository.GetValue(SystemSettingKey.AI_SyncStoreUrl, "");

            requestModel.SyncStoreType = SyncStoreTypeEnum.BaseStore;
            requestModel.AISyncDeviceId = AI_SyncDeviceId;
            requestModel.AISyncUserId = AI_SyncUserId;
            // The request names the base store as the source, with IsCoverage set to false.
            requestModel.IsCoverage = false;

            AIProductScanResponseModel result = AIRecognitionServiceFactory.Create().AISynchronousData(requestModel);
            // This outcome is only logged. Nothing is sent back through PeltalinClientNotify.
            if (result.Result)
            {
                LoggerFactory.GetLogger().Info($"AI工具4.0通知更新学习列表成功");
            }
            else
            {
                LoggerFactory.GetLogger().Info($"AI工具4.0通知更新学习列表失败: {result.Msg}");
            }

            return result.Result;
        }

        /// <summary>
        /// AI上传
        /// </summary>
        /// <param name="syncMsg"></param>
        /// <returns></returns>
        public bool UploadStudyDataAIV4(AIToolSyncMessage syncMsg)
        {
            // The whole upload, including both notifications, runs under the upload lock. A retry
            // from ReExecFailRecord therefore waits for any upload already in progress.
            lock (uploadLcokObj)
            {
                try
                {
                    // This "started" notice goes out before any work. If it throws, the catch
                    // below returns false and the backup is never attempted.
                    PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，开始执行", 10);
                    AIProductExpandServicesV4.GetAIDeviceInfo();
                    AIProductScanRequestModel requestModel = new AIProductScanRequestModel
                    {
                        IsAutoBak = false
                    };

                    // IsAutoBak is false, so the recognition service is asked for a backup on
                    // demand. Its Result decides both the notification and the return value.
                    AIProductScanResponseModel result = AIRecognitionServiceFactory.Create().AIStudyBak(requestModel);
                    if (result.Result)
                    {
                        // Only the success notice gets a 60000 timeout. Every other call uses the
                        // default of 6000.
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"回传成功", 20, 60000);
                        LoggerFactory.GetLogger().Info($"AI工具4.0上传学习列表成功");
                    }
                    else
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"回传失败：" + result.Msg, 30);
                        LoggerFactory.GetLogger().Info($"AI工具4.0上传学习列表失败: {result.Msg}");
                    }

                    return result.Result;
                }
                catch (Exception ex) {
                    // Every exception, including one from a notification, ends in false. No detail
                    // row is written for uploads.
                    LoggerFactory.GetLogger().ErrorAsync($"AI工具拉取学习列表执行UploadStudyDataAIV4失败: " + ex);
                    return false;
                }
            }
        }

        /// <summary>
        /// AI删除
        /// </summary>
        /// <param name="syncMsg"></param>
        /// <returns></returns>
        public List<string> DeleteDataV4(AIToolSyncMessage syncMsg)
        {
            lock (deleteLcokObj)
            {
                try
                {
                    //删除条码
                    List<string> param = syncMsg.param;
                    //失败条码
                    List<string> failParam = new List<string>();
                    
                    // Barcodes are handled one at a time, and each one gets its own detail row.
                    // For example, with ["A","B"] where only B fails, rows A=1 and B=-1 are
                    // written, the tool gets status 30 with ["B"], and ["B"] is returned.
                    foreach (var barcode in param)
                    {
                        bool _success = DeleteAIData(barcode);
                        //添加日志
                        AIToolSyncMessageDetail item = new AIToolSyncMessageDetail()
                        {
                            cmd = syncMsg.cmd,
                            AIToolSyncMessageUid = syncMsg.uid,
                            createDateTime = DateTime.Now,
                            barcode = barcode,
                            uid = UIdGenerator.CreateNew(),
                            executeStatus = _success ? 1 : -1,
                            executeDateTime = DateTime.Now
                        };
                        // The row is written before the failure is collected. If a later barcode
                        // throws, the rows already written stay in the repository.
                        aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(item);
                        if (!_success)
                            failParam.Add(barcode);
                    }

                    // The result counts as a success only when no barcode failed. An empty param
                    // list therefore reports success and returns an empty list.
                    var isSccess = failParam.Count == 0;
                    if (isSccess)
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，删除成功", 10);
                    }
                    else
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，删除失败：" + failParam.ToJson(), 30);
                    }
                    // The caller gets the barcodes that failed, and an empty list means all were
                    // deleted. An exception returns every requested barcode as failed.
                    return failParam;
                }
                catch (Exception ex) {
                    // The failure notice is wrapped in its own try, so an error while notifying is
                    // logged and the method still returns.
                    LoggerFactory.GetLogger().ErrorAsync($"AI工具删除执行DeleteDataV4失败: " + ex);
                    try
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，删除失败：" + ex.Message, 30);
                    }
                    catch (Exception notifyEx)
                    {
                        LoggerFactory.GetLogger().ErrorAsync($"AI工具删除通知失败: " + notifyEx);
                    }
                    return syncMsg?.param ?? new List<string>();
                }
            }
        }

        /// <summary>
        /// AI删除某个条码
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        private bool DeleteAIData(string barcode)
        {
            // The barcode is passed as IdentityId. This single-item delete is shared by
            // DeleteDataV4 and by the retry of del_train_data rows, and the retry writes no new
            // row and sends no notification.
            AIProductScanRequestModel requestModel = new AIProductScanRequestModel
            {
                IdentityId = barcode
            };

            AIProductScanResponseModel result = AIRecognitionServiceFactory.Create().AIDelete(requestModel);
            return result.Result;
        }

        /// <summary>
        /// AI新增
        /// </summary>
        /// <param name="syncMsg"></param>
        /// <returns></returns>
        public bool AddDataV4(AIToolSyncMessage syncMsg)
        {
            // All adds run under the add lock for the whole method, including the folder setup.
            lock (addLcokObj)
            {
                // A null or empty paramV4 returns false without any notification or detail row.
                if (syncMsg.paramV4?.Count > 0)
                {
                    var failDownLoadParam = new List<string>();
                    // Learned images go to OAIRecognizer/images for the Fresh industry version and
                    // to TAIRecognizer/images otherwise, under the application's start-up folder.
                    // ReExecFailRecord uses the same rule.
                    string folderPath_IR = "TAIRecognizer/images";
                    if (PosClientContext.IndustryVersion == IndustryVersion.Fresh)
                    {
                        folderPath_IR = "OAIRecognizer/images";
                    }
                    var studyPath = System.IO.Path.Combine(Application.StartupPath, folderPath_IR);
                    // This call sits outside the try below, so a failure to create the folder
                    // reaches the caller.
                    if (!Directory.Exists(studyPath))
                    {
                        Directory.CreateDirectory(studyPath);
                    }
                    try
                    {
                        DateTime now = DateTime.Now;
                        // A thread connection is held for the loop's repository calls and disposed
                        // when the loop ends.
                        using (DBThreadConnection.GetThreadConnection())
                        {
                            // If the mode type text is not a number, TryParse leaves 0. In that
                            // case only params with modeltype 0 are downloaded.
                            int.TryParse(AIProductExpandServicesV4.GetAIModeType(), out int AIModeType);
                            foreach (var param in syncMsg.paramV4)
                            {
                                // Looks up an earlier detail row with the same barcode, url and
                                // cmd. If one exists, the item counts as already done.
                                var syncModel = aIToolSyncMessageRepository.GetAIToolSyncMessageDetail(param.barcode, param.url, syncMsg.cmd);
                                // An image is downloaded and learned only when no row exists and
                                // its modeltype matches the device's mode type. Every other param
                                // takes the else branch.
                                if (syncModel == null && param.modeltype == AIModeType)
                                {
                                    AIToolSyncMessageDetail item = new AIToolSyncMessageDetail()
                                    {
                                        url = param.url,
                                        modeltype = param.modeltype,
                                        barcode = param.barcode,
                                        cmd = syncMsg.cmd,
                                        AIToolSyncMessageUid = syncMsg.uid,
                                        createDateTime = now,
                                        uid = UIdGenerator.CreateNew()
                                    };
                                    var downloadSuccess = SyncDownloadImageForAddAI(studyPath, param.barcode, param.url);
                                    if (downloadSuccess)
                                    {
                                        item.executeStatus = 1;
                                        item.executeDateTime = DateTime.Now;
                                    }
                                    else
                                    {
                                        // A failed download records the url, not the barcode, and
                                        // that url appears in the failure notice.
                                        failDownLoadParam.Add(param.url);
                                        item.executeStatus = -1;
                                        item.executeDateTime = DateTime.Now;
                                        if (param.modeltype != AIModeType)
                                            item.executeMsg = $"下载学习图片模型{param.modeltype}和当前模型类型{AIModeType}不匹配";
                                    }
                                    aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(item);
                                }
                                else
                                {
                                    // A skipped item is stored with executeStatus 1 and a reason,
                                    // so it never counts as a failure and is not retried.
                                    string temp = string.Empty;
                                    if (param.modeltype == AIModeType)
                                        temp = "已经执行过，无需再次执行";
                                    else
                                        temp = "modeltype模型不对，无法执行添加";
                                    AIToolSyncMessageDetail item = new AIToolSyncMessageDetail()
                                    {
                                        url = param.url,
                                        modeltype = param.modeltype,
                                        barcode = param.barcode,
                                        cmd = syncMsg.cmd,
                                        AIToolSyncMessageUid = syncMsg.uid,
                                        createDateTime = now,
                                        uid = UIdGenerator.CreateNew(),
                                        executeStatus = 1,
                                        executeDateTime = now,
                                        executeMsg = temp
                                    };
                                    aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(item);
                                    LoggerFactory.GetLogger().Debug($"条码{param.barcode}下载地址：{param.url} 新增指令：{temp}");
                                }
                            }
                        }

                        // A message whose items were all skipped still reports success. For
                        // example, 3 params with 1 failed download send status 30 with that url's
                        // JSON list and return false.
                        var success = failDownLoadParam.Count == 0;
                        if (success)
                        {
                            PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，新增成功", 10);
                        }
                        else
                        {
                            PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + $"设备号收到消息，新增失败：" + failDownLoadParam.ToJson(), 30);
                        }
                        return success;
                    }
                    catch (Exception ex) {
                        // An exception in the loop returns false without a notification. Rows
                        // written before it stay.
                        LoggerFactory.GetLogger().ErrorAsync($"AI工具新增执行AddDataV4失败: " + ex);
                        return false;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 同步AI添加，下载图片处理
        /// </summary>
        /// <param name="param"></param>
        private bool SyncDownloadImageForAddAI(string folderPath, string barcode, string url)
        {
            var success = false;
            // The local name is the last segment of the url. Two urls that end in the same file
            // name write to the same file.
            var fileName = System.IO.Path.GetFileName(url);
            var downloadFile = System.IO.Path.Combine(folderPath, fileName);
            DownloadResponseModel downloadFileResponse = null;

            IDownloadServices downloadServices = ObjectsContainer.GetObject<IDownloadServices>();
            // The progress callback is empty. The download's response model is not read, only its
            // boolean result.
            var downloadResult = downloadServices.DownloadFile(url, fileName, downloadFile
                , (step) =>
                {
                }
                , out downloadFileResponse);
            if (downloadResult)
            {
                //添加图片进入学习列表
                var AILearnCode = barcode;
                // A blank barcode or a missing file leaves success false without trying to learn.
                if (!string.IsNullOrWhiteSpace(AILearnCode) && File.Exists(downloadFile))
                {
                    var imageBuffer = new List<ProductImageRecognitionResponseModel>();
                    byte[] _buffer;
                    try
                    {
                    // The image is loaded and re-encoded as JPEG, whatever its source format. An
                    // unreadable image is logged and returns false.
                    using (var bitmap = new Bitmap(downloadFile))
                    using (var memoryStream = new MemoryStream())
                    {
                        bitmap.Save(memoryStream, ImageFormat.Jpeg);
                        _buffer = memoryStream.ToArray();
                        // The product area is the whole image. A 640×480 image gives the single
                        // area (0,0,640,480).
                        var recordItem = new ProductImageRecognitionResponseModel
                        {
                            Location = new RectangleF(0, 0, bitmap.Width, bitmap.Height),
                        };
                        imageBuffer.Add(recordItem);
                    }
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync($"AI工具读取学习图片失败: {downloadFile} " + ex);
                        return false;
                    }
                    if (_buffer != null)
                    {

                        var requestModel = new AIProductScanRequestModel()
                        {
                            BarCode = AILearnCode,
                            Buffer = _buffer,
                            ProductAreas = imageBuffer,
                        };
                        // Offline learning links the JPEG bytes to the barcode. Its Result is the
                        // method's result.
                        var _learnResult = AIRecognitionServiceFactory.Create().AILearnOffline(requestModel);
                        success = _learnResult.Result;
                        _buffer = null;
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// 重新执行未成功
        /// </summary>
        public void ReExecFailRecord()
        {
            // Resolves a local repository, which hides the instance field inside this method.
            var aIToolSyncMessageRepository = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();
            var failList = aIToolSyncMessageRepository.GetFailAIToolSyncMessageDetail();
            if (failList.Count > 0)
            {
                bool success = false;
                string folderPath_IR = "TAIRecognizer/images";
                if (PosClientContext.IndustryVersion == IndustryVersion.Fresh)
                {
                    folderPath_IR = "OAIRecognizer/images";
                }
                var studyPath = System.IO.Path.Combine(Application.StartupPath, folderPath_IR);
                foreach (var failRecord in failList)
                {
                    // Commands are compared in lower case. get_train_data and get_study_list both
                    // rerun the full upload.
                    switch (failRecord.cmd.ToLower())
                    {
                        case "get_train_data":
                        case "get_study_list":
                            // The rebuilt message carries only uid and cmd, which is all
                            // UploadStudyDataAIV4 reads. The upload therefore sends its
                            // notifications again under the original uid.
                            var syncMsg = new AIToolSyncMessage()
                            {
                                uid = failRecord.AIToolSyncMessageUid,
                                cmd = failRecord.cmd
                            };
                            success = UploadStudyDataAIV4(syncMsg);
                            break;

                        case "del_train_data":
                            success = DeleteAIData(failRecord.barcode);
                            break;

                        case "add_train_data":
                            // Retries use the same folder rule as AddDataV4 but do not create the
                            // folder. The modeltype check is not repeated.
                            success = SyncDownloadImageForAddAI(studyPath, failRecord.barcode, failRecord.url);
                            break;

                        default:
                            break;
                    }

                    // Only a successful retry changes the row to status 1 with a new execute time.
                    // Rows that fail again are left as they are for the next run.
                    if (success)
                    {
                        failRecord.executeStatus = 1;
                        failRecord.executeDateTime = DateTime.Now;
                        aIToolSyncMessageRepository.UpdateAIToolSyncMessageDetailStatus(failRecord);
                    }

                }
            }
        }
    }
}
