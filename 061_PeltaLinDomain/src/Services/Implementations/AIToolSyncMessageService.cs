/*
 * Relays sync commands from a remote AI tool service to the local AI recognizer. Each command is
 * handled by a method that works through the recognizer factory, records one detail row per item
 * through the sync-message repository, and posts a progress or result status back through
 * PeltalinClientNotify. The upload, delete and add handlers each hold their own static lock, so
 * repeated calls of one command run one at a time. Rows saved with executeStatus -1 are later
 * retried by ReExecFailRecord. DeleteDirtyData separately removes recognizer images whose names
 * end in a timestamp.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AIToolSyncMessageService : IAIToolSyncMessageService
    {
        /// <summary>
        /// Posts a status update for one sync message to the remote callback endpoint, tagged with
        /// the current account's user id. The response is assigned but never read, so the caller
        /// learns nothing about delivery; only an exception thrown by DoRequest reaches it. Across
        /// this class, status 10 marks receipt or success, 20 marks a successful upload and 30
        /// marks failure. The default timeout of 6000 is raised to 60000 only for the upload
        /// success notice.
        /// </summary>
        private void PeltalinClientNotify(long syncMsgUid,string message, int status,int timeOut=6000)
        {
            RenvarixAIToolRequestModel requestModel = new RenvarixAIToolRequestModel()
            {
                userId = SecurityContext.Account.UserId,
                uid = syncMsgUid,
                message = message,
                status = status
            };
          
            IStoreApiServices storeApiService = ObjectsContainer.GetObject<IStoreApiServices>();
            // Passed by ref as DoRequest requires; it starts null and is never read afterwards.
            Delegate reqRealCallback = null;

            ApiResult apiResult = storeApiService.DoRequest<RenvarixAIToolRequestModel, ApiResult>("http://aitools.example", "Callback/PeltalinClientNotify", requestModel, timeOut, ref reqRealCallback,
                  5 * 1024 , 2, false);
           
          
        }
        /// <summary>
        /// Asks the recognizer to pull the learning list, using the sync user and device ids stored
        /// in system settings. There is no lock and no try/catch here, so any exception from the
        /// settings, the factory or the recognizer reaches the caller.
        /// </summary>
        public bool DownloadModeAIV4(AIToolSyncMessage syncMsg)
        {
            AIProductExpandServicesV4.GetAIDeviceInfo();
            AIProductScanRequestModel scanReq = new AIProductScanRequestModel();


            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            var AISyncUserId = systemSettingRepository.GetValue(SystemSettingKey.AISyncUserId);
            var AISyncDeviceId = systemSettingRepository.GetValue(SystemSettingKey.AISyncDeviceId);
            var AISyncStoreType = systemSettingRepository.GetValue(SystemSettingKey.AISyncStoreType);
            // The store type is set to BaseStore whatever the AISyncStoreType setting holds.
            scanReq.SyncStoreType = SyncStoreTypeEnum.BaseStore;
            scanReq.AISyncDeviceId = AISyncDeviceId;
            scanReq.AISyncUserId = AISyncUserId;
            scanReq.IsCoverage = false;

            var aiRes = AIRecognitionServiceFactory.Create().AISynchronousData(scanReq);

            if (aiRes.Result)
            {
                LoggerFactory.GetLogger().Info("AI工具4.0通知更新学习列表成功");
              
            }
            else
            {
               
                LoggerFactory.GetLogger().Info($"AI工具4.0通知更新学习列表失败: {aiRes.Msg}");
            }

            // The recognizer's own Result decides the return value; its Msg is only logged.
            return aiRes.Result;
        }
        /// <summary>
        /// Static, so one upload runs at a time across every instance of this service.
        /// </summary>
        private static readonly  object uploadLcokObj = new object();
        public bool UploadStudyDataAIV4(AIToolSyncMessage syncMsg)
        {
            // The whole sequence of notice, backup and result notice runs inside this lock.
            lock (uploadLcokObj)
            {
                try
                {
                    // The start notice is sent before any recognizer work. If it throws, the catch
                    // below returns false before the backup runs.
                    PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，开始执行", 10);

                    AIProductExpandServicesV4.GetAIDeviceInfo();

                    //备份学习包，然后会上传到服务器

                    AIProductScanRequestModel scanReq = new AIProductScanRequestModel();
                    scanReq.IsAutoBak = false;

                    // The backup result decides both the status sent to the server (20 on success,
                    // 30 with the recognizer's message on failure) and the return value.
                    var aiBakRes = AIRecognitionServiceFactory.Create().AIStudyBak(scanReq);
                    //AI工具返回结果，前端结束进度
                   
                    if (aiBakRes.Result)
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "回传成功", 20, 60000);
                        LoggerFactory.GetLogger().Info("AI工具4.0上传学习列表成功");
                    }
                    else
                    {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "回传失败：" + aiBakRes.Msg, 30);
                    
                        LoggerFactory.GetLogger().Info($"AI工具4.0上传学习列表失败: {aiBakRes.Msg}");
                    }

                    return aiBakRes.Result;
                }
                catch (Exception ex)
                {
                    // The catch only logs, so the server gets no failure notice for an exception.
                    // The log call is not awaited.
                    LoggerFactory.GetLogger().ErrorAsync($"AI工具拉取学习列表执行UploadStudyDataAIV4失败: {ex}");
                    return false;
                }
            }
        }
        
        private static readonly object deleteLcokObj = new object();
        /// <summary>
        /// Deletes each barcode in syncMsg.param from the recognizer and returns the barcodes that
        /// failed, so an empty list means full success. Every barcode gets its own detail row,
        /// whatever the outcome.
        /// </summary>
        public List<string> DeleteDataV4(AIToolSyncMessage syncMsg)
        {
            lock (deleteLcokObj)
            {
                try
                {
                    // The list is used as it stands. If param is null, the foreach throws, and the
                    // catch sends a failure notice and returns null.
                    List<string> barcodes = syncMsg.param;
                    //失败的条码
                    List<string> failBarcodes = new List<string>();
                    foreach (var barcode in barcodes)
                    {
                        // Failures are recorded, not thrown, so one bad barcode does not stop the
                        // rest. For example, with A, B and C where only B fails, the result is [B]
                        // and three rows are saved.
                        bool isSuccess = DeleteAIData(barcode);
                        AIToolSyncMessageDetail aiMsgDetail = new AIToolSyncMessageDetail
                        {
                            cmd = syncMsg.cmd,
                            AIToolSyncMessageUid = syncMsg.uid,
                            createDateTime = DateTime.Now,
                            barcode = barcode,
                            uid = UIdGenerator.CreateNew()
                        };


                        if (isSuccess)
                        {
                            
                            aiMsgDetail.executeStatus = 1;
                            aiMsgDetail.executeDateTime = DateTime.Now;
                        }
                        else
                        {
                            failBarcodes.Add(barcode);
                            // -1 marks the row for ReExecFailRecord, which retries it with
                            // DeleteAIData.
                            aiMsgDetail.executeStatus = -1;
                            aiMsgDetail.executeDateTime = DateTime.Now;
                        }
                        aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(aiMsgDetail);
                    }

                    bool bResult = failBarcodes.Count == 0;
                   if(bResult)
                   {
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，删除成功", 10);

                    }
                   else
                   {

                        // The failure notice carries the failed barcodes as a JSON array.
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，删除失败：" + JsonHelper.ToJson<List<string>>(failBarcodes), 30);
                    }
                    return failBarcodes;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync($"AI工具删除执行DeleteDataV4失败: {ex}");
                    try
                    {
                        // This notice sits in its own try, so a notify error is only logged and
                        // the method still returns.
                        PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，删除失败：" + ex.Message, 30);
                    }
                    catch (Exception notifyEx)
                    {
                        LoggerFactory.GetLogger().ErrorAsync($"AI工具删除通知失败: {notifyEx}");
                    }
                    // After an exception the whole input is reported as failed, including barcodes
                    // that were already deleted. The list is returned as a new copy.
                    return syncMsg.param != null ? new List<string>(syncMsg.param) : null;
                }
            }
        }
        /// <summary>
        /// Removes one barcode's learning data, passed to the recognizer as IdentityId. Only the
        /// response's Result is returned; a thrown exception goes to the caller.
        /// </summary>
        private bool DeleteAIData(string barcode)
        {
            var scanReq = new AIProductScanRequestModel();
            scanReq.IdentityId = barcode;
            AIProductScanResponseModel res = AIRecognitionServiceFactory.Create().AIDelete(scanReq);
           
            return res.Result;
        }
        /// <summary>
        /// Resolved once when the service is built and shared by all of its methods except
        /// ReExecFailRecord, which resolves its own instance.
        /// </summary>
        private IAIToolSyncMessageRepository aIToolSyncMessageRepository = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();
        private static readonly object addLcokObj = new object();
        /// <summary>
        /// Adds learning images listed in paramV4. It returns true only when every item that was
        /// attempted succeeded. A null or empty paramV4 returns false without any notice to the
        /// server.
        /// </summary>
        public bool AddDataV4(AIToolSyncMessage syncMsg)
        {
            lock (addLcokObj)
            {

                // The null-conditional makes a null list compare as false, the same as an empty
                // one.
                if (syncMsg.paramV4?.Count > 0)
                {
                    List<string> addFailUrls = new List<string>();
                    try
                    {
                        DateTime nowTime = DateTime.Now;
                        // The thread connection is held for the whole loop, so the lookups and
                        // inserts below run within it.
                        using (DBThreadConnection dBThreadConnection = DBThreadConnection.GetThreadConnection())
                        {
                            int modelType;
                            // If the recognizer's model type does not parse, modelType stays 0,
                            // and only items whose modeltype is 0 are attempted.
                            int.TryParse(AIProductExpandServicesV4.GetAIModeType(), out modelType);
                            //同一条码、请求下载地址、指令4要素，只执行1次
                            foreach (var v4 in syncMsg.paramV4)
                            {
                                // The lookup passes 1, the executeStatus written for successful
                                // rows, so a failed earlier attempt does not stop a new one.
                                AIToolSyncMessageDetail aiMsgDetail = aIToolSyncMessageRepository.GetAIToolSyncMessageDetail(v4.barcode, v4.url, syncMsg.cmd, 1);
                                if (aiMsgDetail == null && v4.modeltype ==modelType)
                                {
                                    aiMsgDetail = new AIToolSyncMessageDetail
                                    {
                                        url=v4.url,
                                        modeltype= v4.modeltype,
                                        barcode = v4.barcode,
                                        cmd = syncMsg.cmd,
                                        AIToolSyncMessageUid = syncMsg.uid,
                                        createDateTime = nowTime,
                                        uid = UIdGenerator.CreateNew()
                                    };
                                    bool bRes = SyncDownloadImageForAddAI(v4.barcode, v4.url);
                                    //失败记录
                                    if (bRes)
                                    {
                                        aiMsgDetail.executeStatus = 1;
                                        aiMsgDetail.executeDateTime = DateTime.Now;
                                    }
                                    else
                                    {
                                        // The URL, not the barcode, is recorded as the failure
                                        // key, because one barcode can come with several image
                                        // URLs.
                                        addFailUrls.Add(v4.url);
                                        aiMsgDetail.executeStatus = -1;
                                        aiMsgDetail.executeDateTime = DateTime.Now;
                                    }
                                    aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(aiMsgDetail);
                                }
                                else
                                {
                                    // Already-done and wrong-model items are both saved with
                                    // executeStatus 1 and an explaining message. They are not
                                    // counted as failures and are never retried.
                                    string msg = v4.modeltype == modelType ? "已经执行过，无需再次执行" : "modeltype模型不对，无法执行添加";
                                    aiMsgDetail = new AIToolSyncMessageDetail
                                    {
                                        url = v4.url,
                                        modeltype = v4.modeltype,
                                        barcode = v4.barcode,
                                        cmd = syncMsg.cmd,
                                        AIToolSyncMessageUid = syncMsg.uid,
                                        createDateTime = nowTime,
                                        uid = UIdGenerator.CreateNew(),
                                        executeStatus = 1,                                        
                                        executeDateTime = nowTime,
                                        executeMsg = msg
                                    };
                                    aIToolSyncMessageRepository.AddAIToolSyncMessageDetail(aiMsgDetail);
                                    LoggerFactory.GetLogger().Debug($"条码{v4.barcode}下载地址：{ v4.url} 新增指令：{msg}");
                                }
                            }
                        }
                        // Only downloads that were attempted can fail. For example, three items
                        // where two are skipped and one succeeds still count as success.
                        var seccess = addFailUrls.Count == 0;
                        if (seccess)
                        {
                            PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，新增成功", 10);
                            return true;
                        }
                        else
                        {
                            PeltalinClientNotify(syncMsg.uid, PosClientContext.deviceId + "设备号收到消息，新增失败：" + JsonHelper.ToJson<List<string>>(addFailUrls), 30);
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception returns false and is logged. No failure notice is sent, and
                        // rows saved before the exception stay in place.
                        LoggerFactory.GetLogger().ErrorAsync($"AI工具新增执行AddDataV4失败: {ex}");
                        return false;
                    }
                }
                return false;
            }
        }

     

        /// <summary>
        /// Downloads one image, re-encodes it as JPEG and teaches it to the recognizer offline
        /// under the barcode. It returns true only when the recognizer accepts it.
        /// </summary>
        private bool SyncDownloadImageForAddAI(string barcode,string url)
        {
            string currentSystemPath = Path.Combine("temp", "AIDownloadImage");
            string currentSystemStreamingFolder =Path.Combine(Application.StartupPath, currentSystemPath) ;
            if (!Directory.Exists(currentSystemStreamingFolder))
            {
                Directory.CreateDirectory(currentSystemStreamingFolder);
            }
            bool bResult = false;
            // The local name is the last segment of the URL. Two URLs that end in the same file
            // name share one path, and the later download replaces the earlier file.
            string fileName = Path.GetFileName(url);
            string fullFileName = Path.Combine(currentSystemStreamingFolder, fileName);
            DownloadResponseModel downloadRes = null;
           
            IDownloadServices downloadService = ObjectsContainer.GetObject<IDownloadServices>();
            // The progress callback is empty, so progress is not reported.
            bool flag = downloadService.DownloadFile(url, fileName, fullFileName, delegate (ProgressStep step)
            {


            }, out downloadRes);
            if (flag)
            {
                string tbarcode = barcode;
                // A blank barcode returns false without reading the downloaded file, and the file
                // is left on disk.
                if (!string.IsNullOrWhiteSpace(tbarcode))
                {
                    if (File.Exists(fullFileName))
                    {
                        List<ProductImageRecognitionResponseModel> productAreas = new List<ProductImageRecognitionResponseModel>();
                        byte[] imageBuffer = null;
                        try
                        {
                        using (Bitmap bm = new Bitmap(fullFileName))
                        {
                            using (MemoryStream ms = new MemoryStream())
                            {
                                // The file is re-encoded as JPEG whatever its original format, so
                                // the recognizer always gets JPEG bytes.
                                bm.Save(ms, ImageFormat.Jpeg);
                                imageBuffer = ms.ToArray();

                                // The single product area covers the whole picture. For a 640×480
                                // image it is RectangleF(0, 0, 640, 480), so the full image is
                                // learned as the product.
                                ProductImageRecognitionResponseModel p = new ProductImageRecognitionResponseModel()
                                {
                                    Location = new RectangleF(0, 0, bm.Width, bm.Height)
                                };
                                productAreas.Add(p);
                            }
                        }
                        }
                        catch (Exception ex)
                        {
                            LoggerFactory.GetLogger().ErrorAsync($"AI工具读取学习图片失败: {fullFileName} " + ex);
                            return false;
                        }

                        if (imageBuffer != null)
                        {
                            AIProductScanRequestModel reqModel = new AIProductScanRequestModel();
                            reqModel.BarCode = tbarcode;
                            reqModel.Buffer = imageBuffer;
                            reqModel.ProductAreas = productAreas;
                            AIProductScanResponseModel aiRes = null;
                          
                                aiRes = AIRecognitionServiceFactory.Create().AILearnOffline(reqModel);
                            
                           
                            bResult = aiRes.Result;

                            if (bResult)
                            {
                                // The local file is deleted only on success. A failed learn keeps
                                // it, and a retry downloads it again to the same path.
                                File.Delete(fullFileName);

                                LoggerFactory.GetLogger().DebugAsync($"AI工具新增学习数据成功，条码：{tbarcode}，图片地址：{url}");

                            }
                            else
                            {
                                LoggerFactory.GetLogger().Error($"AI工具新增学习数据失败，条码：{tbarcode}，图片地址：{url}，错误信息：{aiRes.Msg}");

                            }
                            imageBuffer = null;
                        }

                    }
                }
            }
            return bResult;
        }
        /// <summary>
        /// Retries the saved failed detail rows, choosing the action by each row's command,
        /// compared case-insensitively. A row is updated to executeStatus 1 only when the retry
        /// reports success, so rows that fail again stay in the failed list for a later call.
        /// </summary>
        public void ReExecFailRecord()
        {
            var aiMsgRep = ObjectsContainer.GetObject<IAIToolSyncMessageRepository>();
            var failRecords = aiMsgRep.GetFailAIToolSyncMessageDetail();
            if (failRecords.Count > 0)
            {
                bool bSuccess = false;
                foreach (var failRecord in failRecords)
                {
                    switch (failRecord.cmd.ToLower())
                    {
                        case "get_train_data":
                        case "get_study_list":
                            // Upload commands rebuild a minimal message with only uid and cmd,
                            // which is enough for UploadStudyDataAIV4. The retry also sends new
                            // status notices to the server.
                            var syncMsg = new AIToolSyncMessage()
                            {
                                uid = failRecord.AIToolSyncMessageUid,
                                cmd = failRecord.cmd
                            };
                            bSuccess = UploadStudyDataAIV4(syncMsg);
                            break;
                        case "del_train_data":
                            bSuccess = DeleteAIData(failRecord.barcode);
                            break;
                        case "add_train_data":

                            // Retries use the barcode and URL stored on the row, so a retry does
                            // not need the original message's parameter list.
                            bSuccess = SyncDownloadImageForAddAI(failRecord.barcode, failRecord.url);

                            break;
                    }
                    if (bSuccess)
                    {
                        failRecord.executeStatus = 1;
                        failRecord.executeDateTime = DateTime.Now;
                        aiMsgRep.UpdateAIToolSyncMessageDetailStatus(failRecord);
                    }
                }
            }
        }
        /// <summary>
        /// Deletes .jpg files in the recognizer's image folder whose base name has an '&amp;'
        /// before the first '_', followed by exactly 14 characters that parse as yyyyMMddHHmmss. It
        /// returns true if at least one file was removed.
        /// </summary>
        public bool DeleteDirtyData()
        {
            bool bRes = false;
            try
            {
                string path = Path.Combine("TAIRecognizer", "images");
                string imagePath = Path.Combine(Application.StartupPath, path);
                if (!Directory.Exists(imagePath))
                {
                    // A missing folder returns false.
                    return bRes;
                }
                String[] files = Directory.GetFiles(imagePath, "*.jpg");
                foreach (var file in files)
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    if (fileName.Contains("&") && fileName.Contains("_"))
                    {
                        // Only the first '&' and the first '_' are used. A name with a second '_'
                        // fails the 14-character check, because that underscore falls inside the
                        // suffix.
                        int andIndex = fileName.IndexOf("&");
                        int uLineIndex = fileName.IndexOf("_");
                        if (andIndex < uLineIndex)
                        {
                            if (uLineIndex + 1 < fileName.Length)
                            {
                                string dateStr = fileName.Substring(uLineIndex + 1);
                                // Both the length check and the exact parse must pass. For
                                // example, a 12-digit suffix, or a 14-digit one with month 13,
                                // keeps the file.
                                if (dateStr.Length==14 && DateTime.TryParseExact(dateStr, "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out _))
                                {
                                    File.Delete(file);
                                    bRes = true;
                                    LoggerFactory.GetLogger().Debug($"DeleteDirtyData删除脏数据:"+fileName);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception makes the result false, even when some files were already deleted
                // before it.
                bRes = false;
                LoggerFactory.GetLogger().Error($"DeleteDirtyData删除脏数据失败", ex);
            }
            return bRes;
        }
    }
}
