/*
 * Keeps the on-device recognizer for bulk snack products in step with the store cloud, and
 * installs its model files. StudyProduct registers a new product image with AIRetailModeServices.
 * It then either uploads the image and submits it for audit before a background resync, or stores
 * a local row and image file. Syncing pulls pages of image rows from the store API. Rows not
 * flagged as deleted are registered through RegisterBatch and upserted into the local table;
 * flagged rows are removed from both the table and the recognizer. Recognizer changes are
 * committed by calling AIApplyChanges after each batch. Model installation compares the
 * recognizer's version with the cloud's, and otherwise falls back to an account-specific package
 * and then a common one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 散装零食AI服务类
    /// </summary>
    public class AIStoreCloudServicesForRetail : AIBaseServices, IAIStoreCloudServices
    {
        /// <summary>
        /// Archive name of the packaged model. It is the last segment of both default download URLs
        /// and the local file name the archive is saved under in folderPath.
        /// </summary>
        private string fileName = "model_snack_pc_r_v1.0.zip";

        /// <summary>
        /// Static, so the static RetailAIFiles and the instance download methods share one
        /// directory under the application path, where the model archive is unpacked.
        /// </summary>
        private static string folderPath = Path.Combine(PosClientContext.ApplicationPath, "RetailAI");
        /// <summary>
        /// 检查散装零食AI模式
        /// </summary>
        /// <returns></returns>
        public bool AICheckMode()
        {
            
            // Clears every registered identity first, so that afterwards the recognizer holds
            // exactly the rows currently in the local table.
            AIRetailModeServices.AIDeleteALL();
            IAIProductImageCloudRepository aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
            // Reads the locally stored image rows with the same filter arguments that
            // ReUploadStudyProduct uses.
            var list = aiProductImageCloudRepository.GetAIProductImageCloud(String.Empty,string.Empty,true);
            if (list != null && list.Count() > 0)
            {
                // Passing false reuses stored Base64 features where present; only rows with a
                // blank feature are re-extracted from their image files.
                RegisterBatch(list.ToList(), false);
            }
            // The check's result is the outcome of committing changes, so an empty table still
            // returns whatever AIApplyChanges reports after the wipe.
            var result = AIRetailModeServices.AIApplyChanges();
            return result.Result;
        }

        /// <summary>
        /// 散装零食AI模式图片上传
        /// </summary>
        /// <param name="model"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AiImageUpload(AiImageUploadRequestModel model, out string msg)
        {
            // A null response returns false with msg still empty; only a non-success status or an
            // exception fills msg.
            bool result = false;
            msg = "";
            try
            {
                // Posts the audit request to the store API with a 30000 ms timeout; the response
                // carries no payload, only status and message.
                var info = DoStoreApiRequest<BaseApiModel, ApiResult>("pos/v1/Product/AiImageUpload", model, 30000);
                if (info != null)
                {
                    if (info.Status == ResponseStatus.Success)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                        msg = info.Message;
                        // ErrorAsync is started but not awaited, so logging never delays the
                        // return value.
                        LoggerFactory.GetLogger().ErrorAsync("获取AiImageUpload出错：" + info.Message);
                    }
                }

            }
            catch (Exception e)
            {
                result = false;
                msg = e.Message;
                LoggerFactory.GetLogger().ErrorAsync("AiImageUpload出错：" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// 散装零食AI模式加载图片数据
        /// </summary>
        /// <param name="isHasLastTime"></param>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public bool LoadAiImages(bool isHasLastTime, LoadAiImagesRequestModel requestModel,bool isRefreshFeature)
        {
            bool result = false;
            try
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                var aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                // With isHasLastTime the query becomes incremental: lastQueryTime is set to
                // updatedDatetime of the newest local row, so only rows changed since then are
                // requested. An empty table leaves the request model's own value untouched.
                if (isHasLastTime)
                {
                    var imageLast = aiProductImageCloudRepository.GetLatelyAIProductImageCloud();
                    if (imageLast != null)
                    {
                        requestModel.lastQueryTime = imageLast.updatedDatetime;
                    }
                   
                }
               
                // The private overload does the paged download, registration and table updates;
                // its result is what this method returns.
                result = LoadAiImages(requestModel,isRefreshFeature);
                // The commit runs even when the sync reported false, so registrations made before
                // a failing step still take effect; the commit's own result does not affect the
                // return value.
                var reuslt = AIRetailModeServices.AIApplyChanges();
                return result;
            }
            catch (Exception e)
            {
                // Any exception, including one from the commit, leaves result false.
                LoggerFactory.GetLogger().ErrorAsync("LoadAiImages出错", e);
            }

            return result;
        }

        /// <summary>
        /// 散装零食AI模式读取 配置（人民币价格）
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public LoadStoreAiConfigResponseModel LoadStoreAiConfig(out string msg)
        {
            // Starts with an empty model, so callers get a non-null object on every path; on
            // failure its fields keep their defaults.
            LoadStoreAiConfigResponseModel result = new LoadStoreAiConfigResponseModel();
            msg = "";
            try
            {
                var info = DoStoreApiRequest<BaseApiModel, ApiResult<LoadStoreAiConfigResponseModel>>("pos/v1/Product/LoadStoreAiConfig", new BaseApiModel() { }, 30000);
                if (info != null)
                {
                    if (info.Status == ResponseStatus.Success)
                    {
                        result = info.Result;
                    }
                    else if(info.GetMessage()!= "没找到配置项")
                    {
                        // One particular server message, meaning no configuration item exists, is
                        // treated as a normal empty result: msg stays empty. Other failure
                        // messages are passed back to the caller but not logged.
                        msg = info.Message;
                        
                    }
                }

            }
            catch (Exception e)
            {
                msg = e.Message;
                LoggerFactory.GetLogger().ErrorAsync("获取LoadStoreAiConfig出错：" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// 散装零食AI模式删除数据
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="imageId"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool RemoveModeProduct(string barcode, string imageId, out string msg)
        {
            msg = "";
            bool result = false;
            try
            {
                var req = new DelStoreAiImageRequestModel() { imageId = imageId };
                // The cloud deletion goes first. The local row and recognizer identity are removed
                // only after the server accepts it, so a failed request leaves local state
                // untouched.
                var info = DoStoreApiRequest<BaseApiModel, ApiResult>("pos/v1/Product/DelStoreAiImage", req, 30000);
                if (info != null && info.Status == ResponseStatus.Success)
                {
                    // The recognizer identifies entries by imageId, which is the IdentityId used
                    // when they were registered.
                    var model = new AIProductScanRequestModel()
                    {
                        IdentityId = imageId
                    };
                    IAIProductImageCloudRepository aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                    // The method's result is the table removal; if that fails, the recognizer
                    // entry stays registered.
                    result = aiProductImageCloudRepository.Remove(imageId);
                    if (result)
                    {
                        // The response of the recognizer deletion is not inspected, so result
                        // reflects only the table removal.
                        var list = AIRetailModeServices.AIDeleteID(model);
                        
                    }
                    return result;
                }
                else
                {
                    // A null response yields a fixed message; otherwise all server messages are
                    // joined with semicolons.
                    msg = info == null ? "请求错误" : string.Join(";", info.Messages);
                    return false;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("DelStoreAiImage出错", e);
                msg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// 散装零食AI模式学习数据
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel StudyProduct(AIProductScanRequestModel requestModel)
        {
            var result = new AIProductScanResponseModel();
            // A missing request, learn data or product returns an empty response, with nothing
            // registered or stored.
            if (requestModel == null || requestModel.LearnProduct == null || requestModel.LearnProduct.product == null)
                return result;

            var imageBuffer = AIProductServices.GetImageBuffer(requestModel.LearnProduct.baseImage);
            // IdentityId is the barcode, "&" and a fresh GUID, so learning one barcode twice
            // creates two distinct identities. For example, barcode 6901234 gives "6901234&"
            // followed by a GUID, and the image file name appends ".jpg".
            var model = new AIProductScanRequestModel()
            {
                Buffer = imageBuffer,
                BarCode = requestModel.LearnProduct.product.fullBarcode,
                IdentityId = requestModel.LearnProduct.product.fullBarcode + "&" + Guid.NewGuid()
            };
            // Registration returns the extracted feature in result.ImageFeature. It is applied at
            // once, so the product is recognizable even if the later upload or save fails.
            result = AIRetailModeServices.AIRegisterID(model);
            var reuslt = AIRetailModeServices.AIApplyChanges();
            // Only a successful registration is persisted; a failed one returns the response
            // unchanged, with no row, file or upload.
            if (result.Result)
            {
                var imageId = model.IdentityId + ".jpg";
                // The feature is kept as Base64 text; RegisterBatch decodes it with
                // FromBase64String so the image need not be processed again.
                var imageFearture = Convert.ToBase64String(result.ImageFeature);
                // IsAIManage chooses the cloud path (upload the image, submit the audit, resync)
                // over the local-only path (a row with approveStatus 1 plus a saved image file).
                if (requestModel.IsAIManage)
                {
                    var content = new CollectAIImage(imageBuffer);
                    content.Floder = "aistudyproductimage";
                    content.ImageName = imageId;
                    // Images are grouped by the current user id. RegisterBatch later downloads
                    // from the same aistudyproductimage/{collectUserId}/ layout using a row's
                    // collectUserId.
                    content.ImagePath = $"/aistudyproductimage/{SecurityContext.Account.UserId}/";
                    this.UploadImage(content);
                    if (content.IsUpload == true)
                    {
                        var auditRequestModel = new AiImageUploadRequestModel()
                        {
                            imageId = imageId,
                            barcode = requestModel.LearnProduct.product.fullBarcode,
                            operateType = requestModel.AuditOperateType,
                            feature = imageFearture
                        };
                        string msg = String.Empty;
                        // The audit result and message are not checked, so a rejected audit still
                        // leaves the identity registered locally.
                        AiImageUpload(auditRequestModel, out msg);
                    }
                    else
                    {
                        // When the upload fails, the image bytes are kept under the working
                        // directory, named by imageId, and the audit request is not sent.
                        string serialTestRecordFile = System.Environment.CurrentDirectory + $"/aistudyproductimageFail";
                        if (!System.IO.Directory.Exists(serialTestRecordFile))
                            System.IO.Directory.CreateDirectory(serialTestRecordFile);
                        File.WriteAllBytes(serialTestRecordFile + $"/{imageId}", imageBuffer);
                        LoggerFactory.GetLogger().ErrorAsync($"{imageId}图片上传失败");
                    }
                    //重新拉去下数据
                    Task.Factory.StartNew(() =>
                    {
                        // Runs on a background task, so StudyProduct returns without waiting. The
                        // resync is incremental from the newest local row, fetches 10 rows per
                        // page, and keeps stored features rather than re-extracting them.
                        LoadAiImagesRequestModel loadAiImagesRequestModel = new LoadAiImagesRequestModel()
                        {
                            pageIndex = 1,
                            pageSize = 10,
                            getSelfStore = AIProductKnowledgeServices.Current.GetSelfStore
                        };
                        LoadAiImages(true, loadAiImagesRequestModel, false);
                    });
                }
                else
                {

                    // TryParse leaves 0 when UserId is not numeric, so the row then records user 0
                    // in both user fields.
                    long collectUserId;
                    long.TryParse(SecurityContext.Account.UserId, out collectUserId);
                    IAIProductImageCloudRepository aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();

                    // approveStatus is set to 1 directly because this path sends no audit request.
                    var addInfo = new AIProductImageCloud()
                    {
                        imageId = imageId,
                        collectUserId = collectUserId,
                        approveStatus = 1,
                        barcode = requestModel.LearnProduct.product.fullBarcode,
                        createdDatetime = DateTime.Now,
                        updatedDatetime = DateTime.Now,
                        userId = collectUserId,
                        feature = imageFearture
                    };
                    bool isu = aiProductImageCloudRepository.Add(addInfo);
                    if (isu)
                    {
                        
                        
                        // The file is written only after the row is added. It is named by imageId
                        // so later registration and re-upload can find it from the row.
                        string serialTestRecordFile = System.Environment.CurrentDirectory + $"/AIPicture";
                        if (!System.IO.Directory.Exists(serialTestRecordFile))
                            System.IO.Directory.CreateDirectory(serialTestRecordFile);
                        File.WriteAllBytes(serialTestRecordFile + $"/{imageId}", imageBuffer);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 散装零食AI模式替换数据
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel ReplaceProduct(AIProductScanRequestModel requestModel)
        {
            // Returns an empty response without touching the recognizer, the table or the cloud.
            return new AIProductScanResponseModel();
        }





        /// <summary>
        /// 同步图片到数据库
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="isRefreshFeature"></param>
        /// <returns></returns>
        private bool LoadAiImages(LoadAiImagesRequestModel requestModel,bool isRefreshFeature)
        {
            bool result = false;
            List<AIProductImageCloud> listDatas = new List<AIProductImageCloud>();
            try
            {
                // Fetches one page, chosen by requestModel.pageIndex and pageSize; a lastQueryTime
                // set by the caller limits it to changed rows.
                var info = DoStoreApiRequest<BaseApiModel, ApiResult<LoadAiImagesResponseModel>>("pos/v1/Product/LoadAiImages", requestModel, 30000);
                if (info != null)
                {
                    if (info.Status == ResponseStatus.Success)
                    {
                        var obj = info.Result;
                        if (obj.Rows?.Count > 0)
                        {
                            foreach (var data in obj.Rows)
                            {
                                // Copies each server row field by field into a local entity,
                                // including the isDelete flag that later splits rows into the
                                // replace and delete groups.
                                AIProductImageCloud aIProductImageCloud = new AIProductImageCloud()
                                {
                                    id = data.id,
                                    imageId = data.imageId,
                                    collectUserId = data.collectUserId,
                                    approveStatus = data.approveStatus,
                                    barcode = data.barcode,
                                    createdDatetime = data.createdDatetime,
                                    updatedDatetime = data.updatedDatetime,
                                    isDelete = data.isDelete,
                                    userId = data.userId,
                                    feature = data.feature
                                };
                                listDatas.Add(aIProductImageCloud);
                            }
                            /* 批量替换 */
                            result = ReplaceListMethod(listDatas,isRefreshFeature);
                            if (!result)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("同步批量新增数据失败");
                                return result;
                            }
                            /* 批量删除 */
                            result = DeleteListMethod(listDatas);
                            if (!result)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("同步批量删除商品失败");
                                return result;
                            }
                            // Decides whether more pages remain. With TotalRecords 25 and pageSize
                            // 10, after PageNumber 2 it tests 25 > 20 and fetches page 3; after
                            // page 3 it tests 25 > 30, which is false, and the recursion stops.
                            if (obj.TotalRecords > obj.PageNumber * requestModel.pageSize)
                            {
                                // pageIndex is incremented on the shared request model, so the
                                // caller's model ends on the last page fetched.
                                requestModel.pageIndex++;
                                LoadAiImages(requestModel, isRefreshFeature);
                            }

                        }
                        // A successful response with no rows also counts as success.
                        result = true;
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取LoadAiImages出错：" + info.Message);
                    }
                }

            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取LoadAiImages出错：" + e.Message);
            }
            return result;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool DeleteListMethod(List<AIProductImageCloud> list)
        {
            bool result = false;
            try
            {
                // An isDelete of 1 marks a row removed in the cloud. ReplaceListMethod takes every
                // other value, so each row lands in exactly one of the two groups.
                var listDeletes = list.Where(t => t.isDelete == 1)?.ToList();
                if (listDeletes?.Count > 0)
                {
                    var aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                    string msg = String.Empty;
                    // Wraps the whole loop in a thread connection scope for the main database,
                    // which is released when the using block ends.
                    using (DBThreadConnection.GetThreadConnection(Databases.MAIN_DB, 1000))
                    {
                        foreach (var delInfo in listDeletes)
                        {
                            var model = new AIProductScanRequestModel()
                            {
                                IdentityId = delInfo.imageId
                            };
                            // The table row is deleted first, and the recognizer identity is
                            // removed only if that succeeds. The first failure returns false,
                            // leaving earlier deletions in place.
                            result = aiProductImageCloudRepository.Delete(delInfo.imageId);
                            if (result)
                            {
                                var delReuslt = AIRetailModeServices.AIDeleteID(model);
                                
                                
                            }
                            else
                            {
                                LoggerFactory.GetLogger().ErrorAsync("AI云同步删除数据表失败imageid=" + delInfo.imageId);
                                return false;
                            }
                        }
                    }
                    
                }
                // Reached when there are no flagged rows or all deletions succeeded.
                result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI云同步删除失败DeleteListMethod", ex);
            }
            return result;
        }

        /// <summary>
        /// 批量替换
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool ReplaceListMethod(List<AIProductImageCloud> list,bool isRefreshFeature)
        {
            bool result = false;
            try
            {
                // Rows not flagged as deleted are treated as new or changed and are upserted.
                var listAdds = list.Where(t => t.isDelete != 1).ToList();
                if (listAdds?.Count > 0)
                {
                    var aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                    // The recognizer is updated before the table, and a failed registration leaves
                    // the table unchanged. RegisterBatch may write new features into these row
                    // objects, so Replace stores the freshly extracted values.
                    var aiRet = RegisterBatch(listAdds, isRefreshFeature);
                    if (aiRet.Result)
                    {
                        result = aiProductImageCloudRepository.Replace(listAdds);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("同步批量注册到散称零食失败,请尝试初始化散称零食后再尝试");
                    }
                    
                }
                else
                {
                    result = true;
                }

            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI云同步替换失败ReplaceListMethod", ex);
            }
            return result;
        }

        /// <summary>
        /// 批量插入 注册
        /// </summary>
        /// <param name="list"></param>
        /// <param name="isRefreshFeature"></param>
        /// <returns></returns>
        static AIProductScanResponseModel RegisterBatch(List<AIProductImageCloud> list, bool isRefreshFeature)
        {
            IDownloadServices downServices = ObjectsContainer.GetObject<IDownloadServices>();
            IAIProductImageCloudRepository aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
            AIProductScanResponseModel reuslt = new AIProductScanResponseModel();
            // Local image cache under the application path, with files named by imageId.
            string serialTestRecordFile =
                Path.Combine(PosClientContext.ApplicationPath, $"AIPicture");
            if (!Directory.Exists(serialTestRecordFile))
                Directory.CreateDirectory(serialTestRecordFile);

            // Collects rows that already have a feature, so they are registered in one batch call
            // after the loop; rows needing extraction are registered one at a time inside it.
            AIProductScanRequestModel batchModel = new AIProductScanRequestModel();


            foreach (var data in list)
            {
                var url = $"aistudyproductimage/{data.collectUserId}/";
                string fileName = data.imageId;
                string filePath = Path.Combine(serialTestRecordFile, fileName);
                // A missing image is downloaded from the file host at
                // aistudyproductimage/{collectUserId}/{imageId}. The progress callback does
                // nothing and the download result is not checked; a later File.Exists test decides
                // what happens.
                if (!File.Exists(filePath))
                {
                    //下载 文件
                    downServices.DownloadFile($"http://custfile.vendor.example/{url}{fileName}", fileName, filePath, step =>
                    {
                    });
                }
                //特征为空或需要刷新时重新提取特征
                if (String.IsNullOrWhiteSpace(data.feature) | isRefreshFeature)
                {
                    // If extraction is needed but the file is still absent, the row is logged and
                    // skipped, so it is neither registered nor given a feature.
                    if (!File.Exists(filePath))
                    {
                        LoggerFactory.GetLogger().ErrorAsync("AI图片文件不存在imageid=" + data.imageId);
                        continue;
                    }
                    var imageBuffer = File.ReadAllBytes(filePath);
                    var model = new AIProductScanRequestModel()
                    {
                        Buffer = imageBuffer,
                        BarCode = data.barcode,
                        IdentityId = data.imageId
                    };
                    // reuslt is overwritten on each call, so after the loop it reflects the last
                    // single registration, unless the batch call replaces it.
                    reuslt = AIRetailModeServices.AIRegisterID(model);
                    if (reuslt.Result)
                    {
                        // Writes the new feature back into the row object, which the caller then
                        // persists.
                        data.feature = Convert.ToBase64String(reuslt.ImageFeature);
                    }
                }
                else
                {
                    // Stored features skip extraction and are decoded back to the bytes produced
                    // when the image was first registered.
                    var imageFeature = Convert.FromBase64String(data.feature);
                    batchModel.BarCodeList.Add(data.barcode);
                    batchModel.IdentityIdList.Add(data.imageId);
                    batchModel.IdentityIdFeatures.Add(data.imageId, imageFeature);
                }

            }

            // The batch call runs only when at least one row had a stored feature, and its
            // response then becomes the return value. With an empty list the default response is
            // returned.
            if (batchModel.BarCodeList?.Count > 0)
            {
                reuslt = AIRetailModeServices.AIRegisterBatchIDs(batchModel);
            }
            
            return reuslt;
        }


        /// <summary>
        /// 下载离线AI默认模型
        /// </summary>
        /// <returns></returns>
        private bool DownloadDefaultMode()
        {
            bool result = false;
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                // When all required model files already exist in folderPath, nothing is downloaded
                // and the method reports success.
                var flag = RetailAIFiles();
                if (!flag)
                {
                    // First tries a package keyed by the lowercased account name; if that download
                    // fails, the common model is tried.
                    var url = "snack_models/" + SecurityContext.Account.Account.ToLower() + "/" + fileName;
                    var modelUrl = "https://aimodel.vendor.example/" + url;
                    result = DownloadModeAndUpdate(modelUrl);
                    if (!result)
                    {
                        url = "snack_models/common_model/" + fileName;
                        modelUrl = "https://aimodel.vendor.example/" + url;
                        result = DownloadModeAndUpdate(modelUrl);
                        // The setting records whether the account-specific package was used: "0"
                        // after falling back to the common model, whatever that download's
                        // outcome, and "1" when the account package succeeded.
                        systemSettingRepository.Set(SystemSettingKey.UnSellPos, "0", "生鲜AI模型是否有定制");
                    }
                    else
                    {
                        systemSettingRepository.Set(SystemSettingKey.UnSellPos, "1", "生鲜AI模型是否有定制");
                    }
                }
                else
                {
                    result = true;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// 散装零食AI模型下载方法
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private bool DownloadModeAndUpdate(string url)
        {
            bool result = false;
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                // The archive is saved under fileName in folderPath, next to the files it unpacks
                // into.
                var filePath = Path.Combine(folderPath, fileName);
                IDownloadServices downServices = ObjectsContainer.GetObject<IDownloadServices>();
                result = downServices.DownloadFile(url, fileName, filePath, step =>
                {
                });
                if (result)
                {
                    //关闭服务端
                    KillClientHost();
                    // The host processes are ended before unpacking, so files they hold open can
                    // be replaced. This name is passed to ZipHelper.UnZip as its third argument.
                    var save_model_filename = "ai_cv.peltalin";
                    var files = ZipHelper.UnZip(filePath, folderPath, save_model_filename);
                    // The archive is deleted only if unpacking produced at least one file;
                    // otherwise the zip stays in place. The return value reflects only the
                    // download.
                    if (files.Count > 0)
                    {
                        System.IO.File.Delete(filePath);
                    }
                } 
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }

        /// <summary>
        /// 结束进程
        /// </summary>
        public static void KillClientHost()
        {
            // Ends all three host executable variants. A name with no running process only makes
            // taskkill report an error, and that output is redirected and never read.
            KillExeMethod("PeltaLin.ClientHost.exe");
            KillExeMethod("PeltaLin.ClientHost_x64.exe");
            KillExeMethod("PeltaLin.ClientHost_x86.exe");
        }

        private static void KillExeMethod(string procname)
        {
            // Runs taskkill through a hidden cmd.exe. The command is written to standard input
            // followed by "&exit" so the shell closes afterwards, and WaitForExit blocks until it
            // has.
            Process p = new Process();
            p.StartInfo.FileName = "cmd.exe";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardInput = true;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.Start();
            string strCmd = string.Format("taskkill /f /IM {0}", procname);
            p.StandardInput.WriteLine(strCmd + "&exit");
            p.StandardInput.AutoFlush = true;
            p.WaitForExit();
            p.Close();
        }

        /// <summary>
        /// 判断文件是否都存在
        /// </summary>
        /// <returns></returns>
        public static bool RetailAIFiles()
        {
            // All five names must be present in folderPath. Any missing one makes the result
            // false, and every name is checked because the loop does not stop early.
            var files = new string[] { "ct", "mb", "mx", "PeltalinAI.dll", "tbb.dll" };
            bool result = true;
            foreach (var f in files)
            {
                if (!File.Exists(Path.Combine(folderPath, f)))
                {
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// 散装零食AI模式学习数据重新上传
        /// </summary>
        /// <returns></returns>
        public bool ReUploadStudyProduct()
        {
            bool result = false;
            try
            {
                var aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                // Same query as AICheckMode. Only rows whose image file exists in the working
                // directory's AIPicture folder are sent again; the others are skipped without
                // logging.
                var list = aiProductImageCloudRepository.GetAIProductImageCloud(String.Empty, string.Empty, true); ;
                string serialTestRecordFile = System.Environment.CurrentDirectory + $"/AIPicture";
                foreach (var row in list)
                {
                    var imageId = row.imageId;
                    var filePath = Path.Combine(serialTestRecordFile, imageId);
                    if (File.Exists(filePath))
                    {
                        var imageBuffer = File.ReadAllBytes(filePath);
                        var content = new CollectAIImage(imageBuffer);
                        content.Floder = "aistudyproductimage";
                        content.ImageName = imageId;
                        content.ImagePath = $"/aistudyproductimage/{SecurityContext.Account.UserId}/";
                        this.UploadImage(content);
                        if (content.IsUpload == true)
                        {
                            // operateType is fixed at 1 here, while StudyProduct passes the
                            // request's AuditOperateType.
                            var auditRequestModel = new AiImageUploadRequestModel()
                            {
                                imageId = imageId,
                                barcode = row.barcode,
                                operateType = 1,
                                feature = row.feature

                            };
                            string msg = String.Empty;
                            // The audit result is not checked, so per-row failures do not change
                            // the overall result.
                            AiImageUpload(auditRequestModel, out msg);
                        }
                        else
                        {
                            string uploadFailSerialTestRecordFile = System.Environment.CurrentDirectory + $"/aistudyproductimageFail";
                            if (!System.IO.Directory.Exists(uploadFailSerialTestRecordFile))
                                System.IO.Directory.CreateDirectory(uploadFailSerialTestRecordFile);
                            File.WriteAllBytes(uploadFailSerialTestRecordFile + $"/{imageId}", imageBuffer);
                            LoggerFactory.GetLogger().ErrorAsync($"{imageId}图片上传失败");
                        }
                    }
                }

                // The result is true and the completion event is raised once the loop finishes,
                // however many uploads failed. An exception anywhere returns false and skips the
                // event.
                result = true;
                AIStoreCloudEvent aIStoreCloudEvent = new AIStoreCloudEvent();
                aIStoreCloudEvent.RaiseEvent(new AIStoreCloudEventArgs() { IsDownLoadCompleted = true });
            }
            catch (Exception e)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync("ReUploadStudyProduct图片上传失败", e);
            }

            return result;
        }

        /// <summary>
        /// 检查AI模式更新版本
        /// </summary>
        /// <param name="versionMsg">返回版本号</param>
        /// <returns></returns>
        public bool AICheckModeVersion(out string versionMsg)
        {
            bool result = false;
            versionMsg = "";
            try
            {
                var apiServices = ObjectsContainer.GetObject<IStoreApiServices>();
                // Required by DoRequest as a ref argument; it starts as null.
                Delegate func = null;
                AiModelVersionRequest apiRequest = new AiModelVersionRequest
                {
                    modelType = "5" //业务类型(1算法服务模式/2单机版本模式/3散装零食模式/4鲜肉模式/5散装零食模式.)//和具体每云端账号的modelType一一对应

                };
                // Asks the tools service for the newest model registered for this model type. A
                // failed status, a null result or a userId of 0 falls through to
                // DownloadDefaultMode.
                var apiRet = apiServices.DoRequest<AiModelVersionRequest, ApiResult<AiModelVersionResponse>>("http://aitools.vendor.example", "Callback/GetAiModelVersion", apiRequest, 6000, ref func, 5120);
                //云端有新的版本 下载！更新本地，更新本地版本
                if (apiRet.Status == ResponseStatus.Success && apiRet.Result != null && apiRet.Result.userId > 0)
                {
                    var brotherUserServices = ObjectsContainer.GetObject<IBrotherUserServices>();
                    var brotherUsers = brotherUserServices.QueryAllBrotherUsers()?.ToList();
                    //获取顶级账户
                    var topBrotherUser= brotherUsers.FirstOrDefault(o=>o.IsTopLevelUser==1);

                    AiModelVersionResponse response = apiRet.Result;
                    // A missing local version counts as "1.0". Versions compare part by part as
                    // numbers, so "1.10" is newer than "1.9".
                    var localVersion = new Version(AIRetailModeServices.AIGetVersion().CurrentModeVersion ?? "1.0");
                    var remoteVersion = new Version(response.latestVersion);
                    // A non-numeric UserId leaves 0, which never matches response.userId here
                    // because this block requires userId > 0.
                    int.TryParse(SecurityContext.Account.UserId, out var userId);
                    //只有自己账户或者全局模型，才进行下载更新
                    var isApplyToBrotherUserContains = response.userId == topBrotherUser?.UserId && response.isAppliedToAllChildStore == 1;
                    if (remoteVersion > localVersion && (response.userId == userId || isApplyToBrotherUserContains))
                    {
                        result = DownloadModeAndUpdate(response.downloadUrl);

                    }
                    else
                    {
                        // When the remote model is not newer or not applicable, the default path
                        // runs, and it downloads only if required model files are missing.
                        result = DownloadDefaultMode();
                    }
                }
                else
                {
                    result = DownloadDefaultMode();
                }

            }
            catch (Exception e)
            {
                // Any exception, including a version string that cannot be parsed, returns false
                // without logging.
                result = false;
            }
            return result;
        }
    }
}
