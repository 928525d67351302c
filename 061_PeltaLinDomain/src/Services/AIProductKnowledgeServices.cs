/*
 * Routes AI product-knowledge work to one of several back ends: syncing the cloud image library,
 * listing and counting learned images, learning, removing and reselecting products, and checking
 * the accelerator-card model version. Two switches pick the path. AIManageVersion 2 selects the
 * store-service path, and AIMode is re-read from system settings on every access; AIMode also
 * decides which IAIStoreCloudServices registration is resolved. Callers share one instance through
 * Current. Most dependencies are looked up from ObjectsContainer at call time, so settings changes
 * take effect on the next call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Services
{
    public class AIProductKnowledgeServices
    {
        /// <summary>
        /// Resolved once when the instance is built; AIMode reads through it on every access.
        /// </summary>
        private ISystemSettingRepository settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

        /// <summary>
        /// The value 2 sends every public method down the store-service branch. Any other value,
        /// including the default 1, falls through to the branches chosen by AIMode.
        /// </summary>
        public int AIManageVersion { get; set; } = 1;

        private AISettingsEnum AIMode
        {
            get
            {
                // The setting is stored as text and defaults to "0" when absent. If the text is
                // not an integer, TryParse leaves valInt at 0, so it behaves like "0" before Prase
                // converts it.
                int.TryParse(settingRepository.GetValue(SystemSettingKey.AiMode, "0"), out int valInt);
                return valInt.Prase<AISettingsEnum>();
            }
        }

        /// <summary>
        /// aistore接口服务
        /// </summary>
        private IAIStoreCloudServices _aiStoreCloudServices
        {
            // Resolved on each access, so it always follows the current AIMode. Retail mode gets
            // the "RetailMode" keyed registration; every other mode gets the default one.
            get
            {
                //如果当前为零售版ModeTypeEnum.零售 注入AIRetailModeServices服务
                if (AIMode == AISettingsEnum.AIRetailDll)
                {
                    return ObjectsContainer.GetObject<IAIStoreCloudServices>("RetailMode", false);
                }
                return ObjectsContainer.GetObject<IAIStoreCloudServices>(false);
            }
        }

        private static AIProductKnowledgeServices current;

        public static AIProductKnowledgeServices Current
        {
            get
            {
                // Created on the first access and reused afterwards. GetSelfStore and
                // IsDownLoading set through Current are therefore seen by every caller that uses
                // Current.
                if (current == null)
                {
                    current = new AIProductKnowledgeServices();
                }
                return current;
            }
        }

        /// <summary>
        /// Copied into each cloud image load request. LoadAIProductImageCloud reads it through
        /// Current, not through this instance.
        /// </summary>
        public bool GetSelfStore { get; set; } = false;

        public BrotherUser MainBrotherUser
        {
            get
            {
                // Queries all users on every access. It returns the first one with IsTopLevelUser
                // equal to 1, or an empty BrotherUser when the query yields null or no match, so
                // callers never receive null.
                IBrotherUserServices brotherUserServices = ObjectsContainer.GetObject<IBrotherUserServices>(false);
                List<BrotherUser> users = brotherUserServices.QueryAllBrotherUsers()?.ToList();
                BrotherUser user = users?.FirstOrDefault(o => o.IsTopLevelUser == 1);
                if (user == null)
                {
                    user = new BrotherUser();
                }
                return user;
            }

        }

        public bool AIStoreStudy
        {
            get
            { 
                IUserConfigRepository _userConfigRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);

                // True only when the user config value is exactly "1". In LearnProduct under
                // version 2, this sends learning to StudyProduct ahead of the mode-specific
                // branches.
                return _userConfigRepository.EqualsValue(UserConfigKeys.AIStoreStudy, "1");
            }
        }
     
        public bool CompareAIProduct()
        {
            bool result = false;

            // Version 2 runs a full cloud load with isHasLastTime true and no feature refresh, and
            // returns its outcome. Otherwise only retail mode asks the store service for
            // AICheckMode; every other mode returns false.
            switch (AIManageVersion)
            {
                case 2:
                    result = LoadAIProductImageCloud(true, false);
                    break;
                default:
                    if (AIMode == AISettingsEnum.AIRetailDll)
                    {
                        return _aiStoreCloudServices.AICheckMode();
                    }
                    break;
            }
            return result;
        }

        public bool LoadAIProductImageCloud(bool isHasLastTime, bool isRefreshFeature)
        {
            bool result;
            try
            {
                // If a load is already flagged as running, the caller gets false at once instead
                // of waiting on the lock.
                if (IsDownLoading == true)
                {
                    return false;
                }

                // The lock serialises loads that pass the flag check. The flag is set first so
                // later callers take the early return above.
                lock (lockObj)
                {
                    IsDownLoading = true;
                    // Only modes other than fresh and retail check the accelerator-card model
                    // version first. That check may download and apply a newer model before images
                    // are loaded.
                    if (AIMode != AISettingsEnum.AIFreshDll && AIMode != AISettingsEnum.AIRetailDll)
                    {
                        //检测加速卡对应模型的版本
                        CheckAIAcceleratorCardModelVersion(out string modelVersionMsg);
                    }

                    string errorMsg = string.Empty;
                    // Requests the first page of ten records. The self-store choice comes from the
                    // shared instance.
                    LoadAiImagesRequestModel loadAiImagesRequestModel = new LoadAiImagesRequestModel()
                    {
                        pageIndex = 1,
                        pageSize = 10,
                        getSelfStore = AIProductKnowledgeServices.Current.GetSelfStore,
                    };

                    // Images are loaded through the store service chosen by the current AIMode.
                    // The method's return value is what AICheckMode then reports.
                    result = this._aiStoreCloudServices.LoadAiImages(isHasLastTime, loadAiImagesRequestModel, isRefreshFeature);
                    result = this._aiStoreCloudServices.AICheckMode();

                    AIStoreCloudEvent aIStoreCloudEvent = new AIStoreCloudEvent();
                    // The completion event is raised only when both service calls return without
                    // throwing.
                    aIStoreCloudEvent.RaiseEvent(new AIStoreCloudEventArgs { IsDownLoadCompleted = true });
                    IsDownLoading = false;
                }
            }
            catch (Exception ex)
            {
                result = false;
                // Clearing the flag on failure lets the next call start a new load instead of
                // returning false forever. No completion event is raised on this path, and only
                // the stack trace is logged.
                IsDownLoading = false;
                LoggerFactory.GetLogger().ErrorAsync(ex.StackTrace);
            }
            return result;
        }

        private object lockObj = new object();
        /// <summary>
        /// Public, but in this class it is set only by LoadAIProductImageCloud.
        /// </summary>
        public bool IsDownLoading = false;

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="keyword">关键词</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">数据大小</param>
        /// <param name="recordCount">记录总数</param>
        /// <returns>AIProductKnowledgeModel</returns>
        public List<AIProductKnowledgeModel> LoadData(string keyword, int pageIndex, int pageSize, out int recordCount)
        {
            recordCount = 0;
            List<AIProductKnowledgeModel> result = new List<AIProductKnowledgeModel>();

            // Version 2 and retail mode page through the cloud repository; other modes page
            // through the local image repository. recordCount is the total reported by the
            // repository, not the size of the returned page.
            switch (AIManageVersion)
            {
                case 2:
                    recordCount = GetAIProductImageCloud(keyword, pageIndex, pageSize, ref result);
                    break;
                default:
                    if (AIMode == AISettingsEnum.AIRetailDll)
                    {
                        recordCount = GetAIProductImageCloud(keyword, pageIndex, pageSize, ref result);
                    }
                    else
                    {
                        IAIProductImageRepository aIProductImageRepository = ObjectsContainer.GetObject<IAIProductImageRepository>(false);

                        IEnumerable<AIProductImage> collect = aIProductImageRepository.GetRanges(keyword, pageIndex, pageSize, out recordCount);
                        // When the repository returns null or no rows, the empty list created
                        // above is returned, so this path never returns null.
                        if (collect != null && collect.Count() > 0)
                        {
                            result = collect?.Select(t => AIProductKnowledgeModel.Build(t)).ToList();
                        }
                    }
                    break;
            }

            return result;
        }

        public bool RemoveImage(string barcode, string imageId, out string msg)
        {
            bool result = false;
            msg = "";
            // Version 2 and fresh mode both delegate removal to the store service, which also
            // fills msg.
            switch (AIManageVersion)
            {
                case 2:
                    result = _aiStoreCloudServices.RemoveModeProduct(barcode, imageId, out msg);
                    break;
                default:
                    if (AIMode == AISettingsEnum.AIFreshDll)
                    {
                        //删除学习的产品特征值
                        result = this._aiStoreCloudServices.RemoveModeProduct(barcode, imageId, out msg);
                    }
                    else if (AIMode == AISettingsEnum.AIRetailDll)
                    {
                        //云端服务器
                        IAIProductImageCloudRepository aIProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>(false);
                        // In retail mode the return value comes from this repository removal
                        // alone, and msg stays empty. The SDK delete runs only after a successful
                        // removal, keyed by the image id as IdentityId.
                        result = aIProductImageCloudRepository.Remove(imageId);

                        //删除成功后，再调用模型SDK的移除
                        if (result)
                        {
                            AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                            {
                                IdentityId = imageId
                            };
                            AIProductScanResponseModel response = AIRetailModeServices.AIDeleteID(aIProductScanRequestModel);
                        }
                    }
                    else
                    {
                        //删除学习的产品图片
                        IAIProductServices aiProductServices = AIProductServicesFactory.Create();
                        // Other modes remove the learned image through the service that
                        // AIProductServicesFactory creates.
                        result = aiProductServices.RemoveLearnProduct(barcode, imageId, out msg);
                    }
                    break;
            }
            return result;
        }

        public bool LearnProduct(LearnProduct learnProduct, out string msg, out IEnumerable<ProductImageRecognitionResponseModel> productAreas)
        {
            bool result = false;
            msg = "";
            // These defaults are what callers get from any branch that does not set the outputs,
            // for example a null learnProduct.
            productAreas = new List<ProductImageRecognitionResponseModel>();

            switch (AIManageVersion)
            {
                case 2:
                    // With store study enabled, version 2 always uses StudyProduct with
                    // AuditOperateType 1. Result, message and detected areas are copied straight
                    // from the response.
                    if (AIStoreStudy)
                    {
                        AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                        {
                            IsAIManage = true,
                            LearnProduct = learnProduct,
                            AuditOperateType = 1
                        };

                        //AI Store logic
                        AIProductScanResponseModel response = _aiStoreCloudServices.StudyProduct(aIProductScanRequestModel);
                        result = response.Result;
                        msg = response.Msg;
                        productAreas = response.ProductAreas;
                    }
                    else
                    {
                        // Fresh mode without store study uploads each selected area separately. It
                        // needs a learnProduct with at least one area; otherwise the branch is
                        // skipped and false is returned.
                        if (AIMode == AISettingsEnum.AIFreshDll && learnProduct != null && learnProduct.ProductAreas?.Count() > 0)
                        {
                            try
                            {
                                foreach (var a in learnProduct?.ProductAreas)
                                {
                                    //在原图上截取所选产品部分
                                    Image newImage = AIProductServices.CopyImageArea(learnProduct.baseImage, Rectangle.Ceiling(a.Area));
                                    //把截取的图片转换成buffer
                                    byte[] buffer = AIProductServices.GetImageBuffer(newImage);
                                    //并生成唯一标识
                                    string imageName = string.Format("{0}&{1}.jpg", learnProduct.product.fullBarcode, Guid.NewGuid());

                                    AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                                    {
                                        IsAIManage = true,
                                        LearnProduct = learnProduct,
                                        AuditOperateType = 2,
                                        AreaImageBuffer = buffer,
                                        ImageName = imageName
                                    };

                                    _aiStoreCloudServices.UploadImageMapping(aIProductScanRequestModel);
                                    // Success is set after any upload returns. An exception stops
                                    // the loop, sets the result to false and returns the exception
                                    // message, even if earlier areas were already uploaded.
                                    result = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                msg = ex.Message;
                                LoggerFactory.GetLogger().ErrorAsync("本地学习上传审核失败：", ex);
                            }
                        }
                        else if (AIMode == AISettingsEnum.AIRetailDll)
                        {
                            // Retail mode without store study still goes through StudyProduct, but
                            // with AuditOperateType 2 instead of 1.
                            AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                            {
                                IsAIManage = true,
                                LearnProduct = learnProduct,
                                AuditOperateType = 2
                            };

                            //AI Store logic
                            AIProductScanResponseModel response = _aiStoreCloudServices.StudyProduct(aIProductScanRequestModel);
                            result = response.Result;
                            msg = response.Msg;
                            productAreas = response.ProductAreas;
                        }

                    }
                    break;
                default:
                    // A null learnProduct skips all work, so the default branch returns false.
                    if (learnProduct != null)
                    {
                        if (AIMode == AISettingsEnum.AIRetailDll)
                        {
                            AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                            {
                                IsAIManage = false,
                                LearnProduct = learnProduct,
                                AuditOperateType = 1
                            };

                            // Only Result is taken here, so msg stays empty and productAreas stays
                            // the empty default.
                            AIProductScanResponseModel response = _aiStoreCloudServices.StudyProduct(aIProductScanRequestModel);
                            result = response.Result;
                        }
                        else
                        {
                            IAIProductServices aiProductServices = AIProductServicesFactory.Create();
                            // Non-retail modes learn locally through the factory service, which
                            // supplies the message and detected areas.
                            result = aiProductServices.LearnProduct(learnProduct.baseImage, learnProduct.buffer, learnProduct.xCoefficient, learnProduct.yCoefficient, learnProduct.product, out msg, out productAreas);
                        }
                    }

                    break;
            }
            return result;
        }

        public Image ReselectProduct(Image scanImage, IEnumerable<ProductImageRecognitionResponseModel> productAreas, ProductImageRecognitionResponseModel recognitionResult, Product newProduct, out byte[] areaSelectImgBytes)
        {
            Image result = null;
            areaSelectImgBytes = null;

            // Returns null and leaves the bytes null unless every input is present and
            // recognitionResult is one of productAreas, compared with ==.
            if ((recognitionResult == null || productAreas == null || !productAreas.Any(o => o == recognitionResult) || scanImage == null) || newProduct == null)
            {
                return null;
            }

            switch (AIManageVersion)
            {
                case 2:
                    {
                        AIProductScanRequestModel aIProductScanRequestModel = new AIProductScanRequestModel()
                        {
                            ScanImage = scanImage,
                            ProductAreas = productAreas,
                            RecognitionResult = recognitionResult,
                            Product = newProduct
                        };

                        // The store path returns only the new image; areaSelectImgBytes stays null
                        // on this branch.
                        AIProductScanResponseModel response = _aiStoreCloudServices.ReplaceProduct(aIProductScanRequestModel);
                        result = response.NewImage;
                    }
                    break;
                default:
                    IAIProductServices aiProductServices = AIProductServicesFactory.Create();
                    // Only the factory service path fills areaSelectImgBytes.
                    result = aiProductServices.ReselectProduct(scanImage, productAreas, recognitionResult, newProduct, out areaSelectImgBytes);
                    break;
            }
            return result;
        }

        public int AIProductCount()
        {
            int counts = 0;

            // Version 2 and fresh mode count every cloud record; every other mode counts the local
            // images. The count comes from enumerating the full collection, not from a paged
            // query.
            if (AIManageVersion == 2)
            {
                counts = GetAIProductImageCloud();
            }
            else
            {
                //直连云服务器，也当成线上模式
                if (AIMode == AISettingsEnum.AIFreshDll)
                {
                    counts = GetAIProductImageCloud();
                }
                else
                {
                    //离线
                    IAIProductImageRepository aIProductImageRepository = ObjectsContainer.GetObject<IAIProductImageRepository>(false);
                    counts = aIProductImageRepository.GetProductImage().Count();
                }
            }

            return counts;
        }

        /// <summary>
        /// 获取云端数据
        /// </summary>
        /// <returns></returns>
        private static int GetAIProductImageCloud()
        {
            int counts = 0;

            IAIProductImageCloudRepository _aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>(false);
            // Passes empty filters and the flag true to the repository. A null collection counts
            // as 0.
            IEnumerable<AIProductImageCloud> data = _aiProductImageCloudRepository.GetAIProductImageCloud(string.Empty, string.Empty, true);
            if (data != null)
                counts = data.Count();

            return counts;
        }

        /// <summary>
        /// 获取云端数据
        /// </summary>
        /// <param name="keyword">关键词</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">数据大小</param>
        /// <param name="result">总数据</param>
        /// <returns></returns>
        private static int GetAIProductImageCloud(string keyword, int pageIndex, int pageSize, ref List<AIProductKnowledgeModel> result)
        {
            int recordCount;
            IAIProductImageCloudRepository _aiProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>(false);
            // The caller's list is replaced through ref only when the repository returns rows;
            // otherwise it is left as passed in. The returned value is the repository's total,
            // whatever the page size.
            IEnumerable<AIProductImageCloud> collect = _aiProductImageCloudRepository.GetAIProductImageCloudRanges(keyword, pageIndex, pageSize, out recordCount);
            if (collect != null && collect.Count() > 0)
            {
                result = collect?.Select(t => AIProductKnowledgeModel.Build(t)).ToList();
            }
            return recordCount;
        }

        /// <summary>
        /// 返回本地AI加速卡AI模型版本号
        /// </summary>
        /// <param name="versionMsg"></param>
        /// <returns></returns>
        public bool GetLocalAIAcceleratorCardModelVersion(out string versionMsg)
        {
            bool result = false;
            versionMsg = "";
            try
            {
                string fileVersionMsg = "";
                //获取本地模型版本v1.0
                IAIProductServices _aiProductServices = ObjectsContainer.GetObject<IAIProductServices>("DirectMode", false);
                _aiProductServices.GetVersion(out fileVersionMsg);
                //获取模型文件版本为v1.0
                if (!string.IsNullOrWhiteSpace(fileVersionMsg))
                {
                    // Any non-blank reply starts as "1.0". When splitting on '&' gives more than
                    // two parts, the third part is used. For "1.0&1&2.3&1" the parts are four, so
                    // versionMsg becomes "2.3"; "1.0&1" has two parts and stays "1.0".
                    versionMsg = "1.0";
                    var str = fileVersionMsg.Split('&');
                    //成功返回1.0&1
                    if (str.Count() > 2)  //现在成功返回1.0&1&1.0&1
                    {
                        versionMsg = str[2];  //获取模型版本1.0
                    }
                }

                // A blank reply still returns true, with versionMsg left empty. Only an exception
                // gives false.
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 检测AI加速卡模型版本是否过旧，检查不影响正常功能使用
        /// </summary>
        /// <param name="versionMsg">返回更新提示内容</param>
        public bool CheckAIAcceleratorCardModelVersion(out string versionMsg)
        {
            bool result = false;
            versionMsg = "";
            try
            {
                IStoreApiServices _aiStoreApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
                Delegate callback = null;
                AiModelVersionRequest requestModel = new AiModelVersionRequest()
                {
                    modelType = "1"
                };
                // Asks the remote service for the latest version of model type "1". The remaining
                // arguments are passed to DoRequest as they stand.
                var responseModel = _aiStoreApiServices.DoRequest<AiModelVersionRequest, ApiResult<AiModelVersionResponse>>(
                   "http://model-service.example", "Callback/GetAiModelVersion", requestModel, 6000, ref callback, 5120, 2, false);
                // Continues only on a Success status with a result whose userId is positive;
                // anything else returns false.
                if (responseModel.Status == ResponseStatus.Success && responseModel.Result != null && responseModel.Result.userId > 0)
                {
                    AiModelVersionResponse response = responseModel.Result;
                    string fileVersionMsg = "";
                    GetLocalAIAcceleratorCardModelVersion(out fileVersionMsg);
                    //加速卡模型版本
                    Version localVersion = new Version(fileVersionMsg);
                    Version serverVersion = new Version(response.latestVersion);
                    // An account id that is not numeric leaves userId at 0.
                    int.TryParse(SecurityContext.Account.UserId, out int userId);
                    // befit holds when the server entry belongs to the top-level user and is
                    // marked as applying to all child stores.
                    bool befit = (response.userId == MainBrotherUser?.UserId) && response.isAppliedToAllChildStore == 1;
                    // Downloads only when the server version is newer and the entry targets either
                    // the current account or, through befit, every store. For example, local 1.0
                    // against server 1.2 qualifies.
                    if (serverVersion > localVersion && (response.userId == userId || befit))
                    {
                        DownloadResponseModel downloadResponse = null;
                        //进行下载
                        result = AIProductWithAcceleratorCard.DownModelAndUpdate(response.downloadUrl, out downloadResponse);
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

    }
}
