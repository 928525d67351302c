/*
 * Runs AI product recognition, learning and model maintenance through a separate x64 host. Each
 * public operation serializes its request to JSON, and HostManagerRemoteInvoke calls the
 * same-named method on AIRecognitionWithBorderCommand, turning any failure into a Result=false
 * response. After a scan, recognised barcodes are mapped to local products, and duplicate,
 * missing, voided, sold-out, disabled and replaced products are each treated differently. Model
 * updates back up the recognizer folder, download and unzip a new model, then record its version
 * or restore the backup. Learning data is zipped and uploaded, or downloaded and unpacked before
 * its host call. The static folderPath is shared throughout.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Hosting;
using PeltaLin.Domain.Services;
using PeltaLin.Domain.Services.Implementations;
using PeltaLin.Domain.Services.Implementations.AI;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.AI.RequestModels;
using PeltaLin.Domain.Repositories;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    /// <summary>
    /// Holds no per-instance state besides the zip name below, so separate instances share the same
    /// folder, PATH setup flag and AIProductExpandServicesV4 state.
    /// </summary>
    public class AIRecognitionWithBorderService : IAIRecognitionService
    {
        /// <summary>
        /// Used only by DownloadDefaultMode to build the account-specific and common download
        /// paths; AIStudyUploadBak and SynchronousData declare their own local fileName that hides
        /// this field.
        /// </summary>
        private string fileName = "TAIRecognizer_pc_V4.0.0.zip";

        /// <summary>
        /// AI インタフェイス初始化
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIInit()
        {
            // Returns a new, unfilled response without contacting the host; PATH setup happens
            // lazily on the first HostManagerRemoteInvoke instead.
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            return responseModel;
        }

        /// <summary>
        /// AI识图
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel)
        {
            // Two tick readings are taken around the remote call, and their difference is the
            // recognition time written to the scan log.
            var recognitionTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();

            // The response comes back with the recognizer's raw barcodes and scores; no Product
            // has been set on any area yet.
            AIProductScanResponseModel responseModel = HostManagerRemoteInvoke(requestModel, nameof(AIRecognize));

            recognitionTick = DataReportServicesFactory.DataReportService.SafeGetTickCount() - recognitionTick;
            // Only barcode and score are logged; if ProductAreas is null the projection is null,
            // and that is what gets serialized.
            string recognitionMes = JsonHelper.ToJson(responseModel.ProductAreas?.Select(t => new { t.Barcode, t.Score }));
            // IsAppend picks which scan category the log row goes under: StudyAiToolsOnline when
            // appending, Scan otherwise.
            ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(requestModel.IsAppend ? AIScanEmun.StudyAiToolsOnline : AIScanEmun.Scan, AIScanOperateEmun.ScanResult, recognitionTick, recognitionMes);
            LoggerFactory.GetLogger().Debug(string.Format("【识别】AI识别结果：{0}", recognitionMes));

            // Study requests skip product mapping, so their areas keep the recognizer's barcodes
            // with Product left unset.
            if (!requestModel.IsStudy)
            {
                var productMappingTick = DataReportServicesFactory.DataReportService.SafeGetTickCount();
                // Mutates responseModel in place: it may replace ProductAreas, fill Product and
                // OriginalProduct, or swap barcodes and scores. The time spent here is logged
                // separately from recognition time.
                AIScanResultProductBuild2(requestModel, responseModel);
                productMappingTick = DataReportServicesFactory.DataReportService.SafeGetTickCount() - productMappingTick;
                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(requestModel.IsAppend ? AIScanEmun.StudyAiToolsOnline : AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, productMappingTick, JsonHelper.ToJson(responseModel.ProductAreas?.Select(t => new { t.Barcode, t.Score })));
            }
            return responseModel;
        }

        /// <summary>
        /// AI在线学习
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AILearnOnline(AIProductScanRequestModel requestModel)
        {
            // Pure pass-through; the method name sent to the host is "AILearnOnline", so renaming
            // this method changes the remote call.
            return HostManagerRemoteInvoke(requestModel, nameof(AILearnOnline));
        }

        /// <summary>
        /// AI离线学习【特征提取】
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AILearnOffline(AIProductScanRequestModel requestModel)
        {
            // Pure pass-through to the host's AILearnOffline.
            return HostManagerRemoteInvoke(requestModel, nameof(AILearnOffline));
        }

        /// <summary>
        /// AI删除商品
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AIDelete(AIProductScanRequestModel requestModel)
        {
            // Pure pass-through to the host's AIDelete.
            return HostManagerRemoteInvoke(requestModel, nameof(AIDelete));
        }

        /// <summary>
        /// Update order: AICheckModeVersion backs up the current model folder and downloads and
        /// unzips the new one. Only then is the host told to load it. On success the backup is
        /// deleted and the version recorded; otherwise the backup is restored.
        /// </summary>
        public AIProductScanResponseModel AIUpdateModel(AIProductScanRequestModel requestModel)
        {
            string updateModeVersion, modeVersionWebUpdateTime;
            // Returns false when the backup failed, the download failed or an exception was
            // thrown; the out values are empty in all of those cases.
            var result = AICheckModeVersion(requestModel, out modeVersionWebUpdateTime, out updateModeVersion);
            if (result)
            {
                AIProductScanResponseModel responseModel = HostManagerRemoteInvoke(requestModel, nameof(AIUpdateModel));
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Both the host result and a non-blank remote modification time are required. The
                // time is only filled when the unzip produced at least one file, so a download
                // that extracted nothing still takes the restore branch below.
                if (responseModel.Result && !string.IsNullOrWhiteSpace(modeVersionWebUpdateTime))
                {
                    //更新成功后删除备份文件
                    AIProductExpandServicesV4.SuccessDeleteBackupFolder();
                    // Records the version string built by AICheckModeVersion, either from the
                    // service's latestVersion or the default "TAIRecognizer_pc_V4.0.0".
                    systemSettingRepository.Set(SystemSettingKey.AINewModeVersion, updateModeVersion, "AI4.0模型下载版本");
                    systemSettingRepository.Set(SystemSettingKey.AIModeVersionWebUpdateTime, modeVersionWebUpdateTime, "模型下载云端更改时间");
                    //下载成功后将旧的文件中：ct, mb, mx, TAIRecognizer.dll, tbb.dll,overridesPlatform_l.txt 删除，要将images文件夹中jpg后缀大于500k图片删除
                    Task.Factory.StartNew((() =>
                    {
                        // Runs on a background task after the response has been decided; any
                        // exception is only logged, so AIUpdateModel returns before this work
                        // finishes and never sees its failure.
                        try
                        {
                            AIProductExpandServicesV4.AiToolRegister();
                        }
                        catch (Exception exc)
                        {
                            LoggerFactory.GetLogger().ErrorAsync("AI4.0模型下载成功后删除旧模型文件失败", exc);
                        }
                    }));
                }
                else
                {
                    //失败的话恢复之前的模型
                    AIProductExpandServicesV4.FailRestoreBackupFolder(AIProductExpandServicesV4.GetAIModeFileName());
                }
                // Returned whether the host call succeeded or not; when it failed, the previous
                // model has already been restored.
                return responseModel;
            }
            else
            {
                //失败的话恢复之前的模型
                AIProductExpandServicesV4.FailRestoreBackupFolder(AIProductExpandServicesV4.GetAIModeFileName());
                // Reached when the backup or download failed. The backup is restored first, and
                // the message asks the user to close the host process; Result is not set on this
                // model.
                AIProductScanResponseModel model = new AIProductScanResponseModel() { Msg = "请关闭PosPal.ClientHost_x64进程后在操作" };
                return model;
            }
        }

        /// <summary>
        /// AI学习数据备份【上传学习数据】
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AIStudyBak(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            // Counts images through the host. This is a remote call, so it can itself fail and
            // come back with Result false, in which case nothing is uploaded.
            AIProductScanResponseModel aiProductScanResponseModel = AIGetImageCount();
            int studyCount = 1;//默认学习数量
            // Uploads only when there are more than studyCount images: with 1 image nothing
            // happens, with 2 the upload runs. When skipped, the returned Result is whatever the
            // new model holds by default.
            if (aiProductScanResponseModel.Result && aiProductScanResponseModel.StudyImageCount > studyCount)
            {
                // Stages, zips and uploads the images folder and "d" file; true only when the
                // upload reported IsUpload.
                responseModel.Result = AIStudyUploadBak();
                if (responseModel.Result)
                {
                    // Reports the fresh image count to the service; its own true/false result is
                    // not used, so the response reflects only the upload.
                    UpdateDevicePictureCount();
                }
            }

            return responseModel;
        }

        /// <summary>
        /// AI数据同步
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AISynchronousData(AIProductScanRequestModel requestModel)
        {
            // Downloads and unpacks the backup zip first. It may also clear
            // requestModel.IsSameClientType when the downloaded model is newer, and the host then
            // receives that changed request.
            bool result = SynchronousData(requestModel);
            if (result)
            {
                // Logs the full request, including sync user and device ids, before the host call.
                LoggerFactory.GetLogger().Debug($"【文件下载】AI开始同步参数：{JsonHelper.ToJson(requestModel)}");
                AIProductScanResponseModel endResult = HostManagerRemoteInvoke(requestModel, nameof(AISynchronousData));
                LoggerFactory.GetLogger().Debug($"【文件下载】AI同步结果：{JsonHelper.ToJson(endResult)}");
                return endResult;
            }
            else
            {
                // Download or unpack failed, so the host is not called; an unfilled response is
                // returned.
                return new AIProductScanResponseModel();
            }
        }

        /// <summary>
        /// AI获取当前图片ID集合
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageIds()
        {
            // The host calls for image ids, image count and de-initialisation take no input, so an
            // empty request is serialized.
            AIProductScanRequestModel requestModel = new AIProductScanRequestModel();
            return HostManagerRemoteInvoke(requestModel, nameof(AIGetImageIds));
        }

        /// <summary>
        /// AI获取当前图片数量
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageCount()
        {
            AIProductScanRequestModel requestModel = new AIProductScanRequestModel();
            return HostManagerRemoteInvoke(requestModel, nameof(AIGetImageCount));
        }

        /// <summary>
        /// AI关闭
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIDeInit()
        {
            AIProductScanRequestModel requestModel = new AIProductScanRequestModel();
            return HostManagerRemoteInvoke(requestModel, nameof(AIDeInit));
        }

        /// <summary>
        /// HostManager远程调用方法封装
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="invokeMethodName"></param>
        /// <returns></returns>
        public AIProductScanResponseModel HostManagerRemoteInvoke(AIProductScanRequestModel requestModel, string invokeMethodName)
        {
            // isInitPath is static, so only the first call across all instances runs
            // InitializeSdk. It is set even if InitializeSdk failed, because that method logs and
            // swallows its own exceptions.
            if (!isInitPath)
            {
                InitializeSdk(folderPath);
                isInitPath = true;
            }
            try
            {
                // Arguments in order: this service's name, true, the command type, the method to
                // run there, the JSON request and the x64 platform. Callers pass
                // nameof(themselves), so the public method names must match those on
                // AIRecognitionWithBorderCommand.
                string appServiceResult = HostManager.RemoteInvoke(nameof(AIRecognitionWithBorderService), true, typeof(AIRecognitionWithBorderCommand), invokeMethodName, JsonHelper.ToJson(requestModel), HostPlatform.X64);
                return JsonHelper.ToObject<AIProductScanResponseModel>(appServiceResult);
            }
            catch (Exception exception)
            {
                string errMsg = exception.Message;
                // When the host reports a peer error, its ErrorMessage is more specific than the
                // outer exception text, so it replaces the message.
                if (exception.InnerException is PeerErrorException peerErrorException)
                    errMsg = peerErrorException.ErrorMessage;
                // Failures never reach the caller as exceptions; every caller must check Result
                // instead.
                return new AIProductScanResponseModel { Result = false, Msg = errMsg };
            }
        }

        /// <summary>
        /// Maps the selected AI scan type to the cloud folder for uploaded learning data.
        /// AIFreshDllV4 and any unlisted type give an empty string. AIStudyUploadBak then stops
        /// with "no model selected", while SynchronousData builds its path with an empty segment.
        /// </summary>
        private string GetUpyunFolderV4()
        {
            string upyunFolder = string.Empty;
            switch (AIProductExpandServicesV4.AIScanEnumType)
            {
                case AISettingsEnum.AIFreshDllV4:
                    break;
                case AISettingsEnum.AIBakingDllV4:
                    upyunFolder = "bake_v4";
                    break;
                case AISettingsEnum.AIDishesDllV4:
                    upyunFolder = "dishes_v4";
                    break;
                case AISettingsEnum.AIPlateDllV4:
                    upyunFolder = "plate_v4";
                    break;
            }
            return upyunFolder;
        }

        /// <summary>
        /// 模型文件下载地址；文件夹路径
        /// </summary>
        /// <returns></returns>
        private string GetModeDownloadFolder()
        {
            // Same idea as GetUpyunFolderV4 but with the folder names used for model downloads in
            // DownloadDefaultMode; types other than the three listed give an empty segment.
            string upyunFolder = string.Empty;
            switch (AIProductExpandServicesV4.AIScanEnumType)
            {
                case AISettingsEnum.AIBakingDllV4:
                    upyunFolder = "baking";
                    break;
                case AISettingsEnum.AIDishesDllV4:
                    upyunFolder = "dishes";
                    break;
                case AISettingsEnum.AIPlateDllV4:
                    upyunFolder = "plate";
                    break;
            }
            return upyunFolder;
        }

        /// <summary>
        /// Appends the recognizer folder to this process's PATH so libraries placed there can be
        /// found. Environment.SetEnvironmentVariable without a target changes only the current
        /// process.
        /// </summary>
        private void InitializeSdk(string variableValue)
        {
            try
            {
                string path = Environment.GetEnvironmentVariable("PATH");
                // A plain substring test on the whole PATH string, so a second call does not
                // append the folder again. A null PATH throws here and is caught and logged below.
                if (!path.Contains(variableValue))
                {
                    path = path + ";" + variableValue;
                    Environment.SetEnvironmentVariable("PATH", path);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI有边框识别PATH初始化失败！", ex);
            }
        }

        #region ProductMapping

        /// <summary>
        /// AI识别结果商品映射
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="responseModel"></param>
        private void AIScanResultProductBuild2(AIProductScanRequestModel requestModel, AIProductScanResponseModel responseModel)
        {
            // Nothing to map; the caller then logs a null projection.
            if (responseModel.ProductAreas == null) return;

            // The thread connection is opened before filtering and disposed only after every area
            // has been mapped, so all repository lookups below run while it is open.
            using (var pconn = DBThreadConnection.GetThreadConnection(Databases.PeltaLinLocal, 1000))
            {
                #region 烘焙称重和POS扫描的处理
                //去重校验，相同结果的,去掉权重小的
                BakingScanFilter(requestModel, responseModel);
                #endregion

                #region 更改产品
                //商品映射替换逻辑
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();
                // 1.拿到所有条码
                var barCodeList = responseModel.ProductAreas?.Where(t => !string.IsNullOrEmpty(t.Barcode)).Select(t => t.Barcode).ToList();
                // Only the barcode list gates the mapping; when no area has a barcode, areas stay
                // as the recognizer or BakingScanFilter left them.
                if (barCodeList?.Count > 0)
                {
                    // One batch lookup for all barcodes, then one category lookup by their uIds,
                    // instead of querying per area.
                    var productList = productRepository.GetAIProducts(barCodeList);
                    var cateResponsitory = ObjectsContainer.GetObject<ICateRepository>();
                    var cateList = cateResponsitory.GetCateByProductUIds(productList.Select(o => o.uId).ToArray());
                    foreach (var item in responseModel.ProductAreas)
                    {
                        // Areas without a barcode are left untouched and stay in the list.
                        if (item != null && !string.IsNullOrEmpty(item.Barcode))
                        {
                            // Matches either fullBarcode or barcode, and the first match wins if
                            // both forms hit different rows.
                            var scanProduct = productList.FirstOrDefault(t => t.fullBarcode == item.Barcode || t.barcode == item.Barcode);
                            // A barcode with no local product, or one whose enable is -1, is
                            // removed from the AI data. The area stays in the list, with Product
                            // unset unless BakingScanFilter already set it.
                            if (scanProduct == null || scanProduct.enable == -1)
                            {
                                //作废或扫描的找不到删除AI
                                var deleteResult = AIProductExpandServicesV4.DeleteAIData(item.Barcode);
                                if (deleteResult)
                                {
                                    var log = $"条码：{item.Barcode},分值：{item.Score}，找不到对应商品，调用ai接口删除成功";
                                    // Only the successful delete goes to the operation log; a
                                    // failed delete is written to the debug log alone.
                                    ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                                    LoggerFactory.GetLogger().Debug(log);
                                }
                                else
                                {
                                    var log = $"条码：{item.Barcode},分值：{item.Score}，找不到对应商品，调用ai接口删除失败";
                                    LoggerFactory.GetLogger().Debug(log);
                                }
                            }
                            else
                            {
                                //1.找到了，当日沽清或者禁用下个商品；
                                Product replaceProduct = null;//替换的商品
                                // Sold out means some category row for this product has SellSate 1
                                // while its stock is 0 or less. A null cateList gives null here,
                                // which is treated as not sold out.
                                var isSaleMeal = cateList?.Any(t => t.SellSate == 1 && t.ProductUId == scanProduct.uId);
                                if (isSaleMeal == true && scanProduct?.stock <= 0)
                                {
                                    // findType 0 only changes the log wording; the search itself
                                    // is the same for sold-out and disabled products.
                                    FindNextProduct(item, scanProduct, 0);
                                }
                                else
                                {
                                    // enable 0 is checked after the sold-out test, so a product
                                    // that is both sold out and disabled is logged as sold out.
                                    if (scanProduct.enable == 0)
                                    {
                                        FindNextProduct(item, scanProduct, 1);
                                    }
                                    else if (AIProductReplaceServices.Instance.GetAIProductReplaceValuePairs(item.Barcode, out replaceProduct))
                                    {
                                        // A configured replacement applies only to products that
                                        // are neither sold out nor disabled.
                                        ReplaceProduct(item, scanProduct, replaceProduct);
                                    }
                                    else
                                    {
                                        // Normal case: the scanned product is both what is sold
                                        // and what was recognised.
                                        item.OriginalProduct = item.Product = scanProduct;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion
            }

        }

        /// <summary>
        /// 烘焙行业过滤扫描数据
        /// </summary>
        /// <param name="requestModel"></param>
        /// <param name="responseModel"></param>
        private void BakingScanFilter(AIProductScanRequestModel requestModel, AIProductScanResponseModel responseModel)
        {
            //AI学习界面不需要去重处理
            if (PosClientContext.IndustryVersion == IndustryVersion.Baking && !requestModel.ScanStudyView)
            {
                //烘焙商品：POS扫描和称重扫描，绑同一个商品时，取用相似度大的值，同一个商品只展示一个
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();

                // Builds a new list instead of editing ProductAreas while iterating over it. Areas
                // that are null or have no barcode are not copied, so they disappear from the
                // response on this path.
                List<ProductImageRecognitionResponseModel> productAreas = new List<ProductImageRecognitionResponseModel>();
                foreach (var item in responseModel.ProductAreas)
                {
                    // Each barcode is looked up by fullBarcode one at a time; when several
                    // products share it, the first is used.
                    if (item != null && !string.IsNullOrEmpty(item.Barcode))
                    {
                        //FirstOrDefault防止同一账簿下有重复的商品
                        var product = productRepository.GetProductByFullBarcode(item.Barcode)?.FirstOrDefault();
                        //产品存在，则判断是否是称重商品
                        if (product != null && productRepository.IsWeighProduct(product.uId))
                        {
                            // Only weighed products are de-duplicated, by fullBarcode, and the
                            // first area in recognizer order wins. Example: [A weighed X 0.9, B
                            // weighed X 0.8, C not weighed] becomes [A, C]. Unweighed areas never
                            // match here because their Product is unset.
                            if (!productAreas.Any(t => t.Product?.fullBarcode == product.fullBarcode))
                            {
                                // Setting Product here means the later mapping can overwrite it,
                                // but a sold-out or disabled search finding nothing will not add
                                // the unknown placeholder, because OriginalProduct is already set.
                                item.Product = product;
                                item.OriginalProduct = product;
                                productAreas.Add(item);
                            }
                        }
                        else
                        {
                            // Unknown and unweighed products are always kept, duplicates included.
                            productAreas.Add(item);
                        }
                    }
                }

                // Replaces the response list with the filtered copy, so later mapping sees only
                // the kept areas.
                responseModel.ProductAreas = productAreas.ToList();
            }
        }

        /// <summary>
        /// 查找下一个匹配的商品信息
        /// </summary>
        /// <param name="item"></param>
        /// <param name="scanProduct"></param>
        private void FindNextProduct(ProductImageRecognitionResponseModel item, Product scanProduct, int findType)
        {
            // Walks item.SimilarItems in their given order and takes the first one whose product
            // exists and is neither sold out nor disabled. findType only picks the log wording.
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // Without a similar list, only a log line is written: no placeholder is added and the
            // area keeps whatever Product it had.
            if (item?.SimilarItems?.Count > 0)
            {
                var barCodeList = item.SimilarItems.Select(T => T.Barcode).ToList();
                // One batch lookup for every similar barcode. The loop below then matches on
                // barcode only, not fullBarcode.
                var allProduct = productRepository.GetAIProducts(barCodeList);

                string findNextProductRemark = GetFindNextProductRemark(findType);
                string allmsg = $"识别结果有{findNextProductRemark}；准备在此范围找下一个商品：{JsonHelper.ToJson(item.DetectResultList)}";
                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, allmsg);
                LoggerFactory.GetLogger().Debug(allmsg);
                if (allProduct?.Count() > 0)
                {
                    var cateResponsitory = ObjectsContainer.GetObject<ICateRepository>();
                    var cateList = cateResponsitory.GetCateByProductUIds(allProduct.Select(o => o.uId).ToArray());
                    // The original barcode and score are kept for the log lines, because a match
                    // below overwrites them on the item.
                    float topScore = item.Score;
                    string topBarcode = item.Barcode;
                    //2.找下一个，余下的在相同范围开始找
                    for (int i = 0; i < item.SimilarItems?.Count; i++)
                    {
                        var sProduct = allProduct.FirstOrDefault(t => t.barcode == item.SimilarItems[i].Barcode);
                        if (sProduct != null)
                        {
                            var isSaleMeal = cateList?.Any(t => t.SellSate == 1 && t.ProductUId == sProduct.uId);
                            // Same sold-out rule as the main mapping, evaluated against the
                            // categories of the similar products.
                            if (isSaleMeal == true && sProduct != null && sProduct.stock <= 0)
                            {
                                //沽清的继续找
                                string log = $"识别条码：{topBarcode},分值：{topScore}，商品名称【{scanProduct.name}】被{findNextProductRemark}，找到商品：【{sProduct.name}】 ,条码：{item.SimilarItems[i].Barcode},分值：{item.SimilarItems[i].Score}也被沽清；继续找下一个";
                                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                                LoggerFactory.GetLogger().Debug(log);
                            }
                            else if (sProduct != null && sProduct.enable == 0)
                            {
                                //禁用的继续找
                                string log = $"识别条码：{topBarcode},分值：{topScore}，商品名称【{scanProduct.name}】被{findNextProductRemark}，找到商品：【{sProduct.name}】 ,条码：{item.SimilarItems[i].Barcode},分值：{item.SimilarItems[i].Score}也被禁用；继续找下一个";
                                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                                LoggerFactory.GetLogger().Debug(log);
                            }
                            else
                            {
                                // On a match the area takes over the similar item's product,
                                // barcode and score. TopNumPorduct is the 1-based position: with
                                // [S1 sold out, S2 usable] it becomes 2 and the area reports S2's
                                // barcode and score.
                                item.Product = item.OriginalProduct = sProduct;
                                item.TopNumPorduct = i + 1;
                                item.Score = item.SimilarItems[i].Score;
                                item.Barcode = item.SimilarItems[i].Barcode;
                                string log = $"识别条码：{topBarcode},分值：{topScore}，商品名称【{scanProduct.name}】被{findNextProductRemark}，找到商品：【{sProduct.name}】,条码：{item.SimilarItems[i].Barcode},分值：{item.SimilarItems[i].Score}";
                                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                                LoggerFactory.GetLogger().Debug(log);
                                // Stops at the first usable candidate; later similar items are
                                // never checked.
                                break;
                            }
                        }
                        else
                        {
                            // A similar barcode with no local product is skipped and the search
                            // goes on.
                            string log = $"识别条码：{topBarcode},分值：{topScore}，商品名称【{scanProduct.name}】被{findNextProductRemark}，找到商品条码：【{item.SimilarItems[i].Barcode}】 不存在；继续找下一个";
                            ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                            LoggerFactory.GetLogger().Debug(log);
                        }
                    }
                }
                else
                {
                    string log = $"识别条码：{JsonHelper.ToJson(item.DetectResultList)},找不到对应的产品";
                    ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                    LoggerFactory.GetLogger().Debug(log);
                }

                #region 匹配结果都不符合，添加缺省商品
                // No usable candidate was found, or none existed. A placeholder product is
                // attached so the area still has a Product, while its barcode and score keep the
                // recognizer's values.
                if (item.OriginalProduct == null)
                {
                    Product unknownProduct = new Product
                    {
                        name = "识别未知商品",
                        barcode = "scanNoneProductBarCode999"
                    };
                    item.Product = item.OriginalProduct = unknownProduct;
                    string log = $"识别条码：{JsonHelper.ToJson(item.DetectResultList)},找不到商品构建新的识别未知商品";
                    ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                    LoggerFactory.GetLogger().Debug(log);
                }
                #endregion
            }
            else
            {
                // The log text here uses a fixed "2" where the other lines use the product name.
                string log = $"条码：{item.Barcode},分值：{item.Score}，商品名称【2】找不到相似列表的";
                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                LoggerFactory.GetLogger().Debug(log);
            }
        }

        /// <summary>
        /// Keeps the scanned product as OriginalProduct and sells the replacement, switching
        /// Barcode to the replacement's barcode while Score stays the recognizer's. If either
        /// product is null nothing is set, so the area is left without a Product.
        /// </summary>
        private void ReplaceProduct(ProductImageRecognitionResponseModel item, Product scanProduct, Product replaceProduct)
        {
            if (scanProduct != null && replaceProduct != null)
            {
                item.OriginalProduct = scanProduct;
                item.Product = replaceProduct;
                item.Barcode = replaceProduct.barcode;
                string log = $"AI识别当餐自动替换：条码：{scanProduct.barcode}，商品名称【{scanProduct.name}】，替换为商品：【{replaceProduct.name}】,条码：{replaceProduct.barcode}";
                ObjectsContainer.GetObject<ILogServices>().AddAIScanOperate(AIScanEmun.Scan, AIScanOperateEmun.ScanResultMappingProduct, 0, log);
                LoggerFactory.GetLogger().Debug(log);
            }
        }

        /// <summary>
        /// Label used only in FindNextProduct log text. The callers here pass 0 (sold out) and 1
        /// (disabled), and any unknown value falls back to the sold-out label.
        /// </summary>
        private string GetFindNextProductRemark(int findType)
        {
            string remark = string.Empty;
            switch (findType)
            {
                case 0:
                    remark = "沽清";
                    break;
                case 1:
                    remark = "禁用";
                    break;
                case 2:
                    remark = "本餐没有售卖";
                    break;
                default:
                    remark = "沽清";
                    break;
            }
            return remark;
        }

        /// <summary>
        /// AI识别结果商品映射
        /// </summary>
        /// <param name="responseModel"></param>
        private void AIScanResultProductBuild(AIProductScanResponseModel responseModel)
        {
            // A null ProductAreas is replaced by an empty list here, unlike
            // AIScanResultProductBuild2, which leaves it null.
            if (responseModel.ProductAreas != null)
            {
                var productRepository = ObjectsContainer.GetObject<IProductRepository>();

                List<ProductImageRecognitionResponseModel> productAreas = new List<ProductImageRecognitionResponseModel>();
                // 1.拿到所有条码
                var barCodeList = responseModel.ProductAreas?.Where(t => !string.IsNullOrEmpty(t.Barcode)).Select(t => t.Barcode).ToList();
                // Collects the recognised barcodes plus every similar barcode, so a single
                // filtered product query covers all candidates.
                if (barCodeList?.Count > 0)
                {
                    // 2.拿到相似列表中的所有条码
                    var barCodeListOfSIm = responseModel.ProductAreas?.SelectMany(t => t.SimilarItems).Where(t => !string.IsNullOrEmpty(t.Barcode))?.ToList();
                    if (barCodeListOfSIm?.Count > 0)
                    {
                        barCodeList.AddRange(barCodeListOfSIm.Select(t => t.Barcode).ToList());
                    }
                    // 3.根据所有条码拿到相似商品
                    var allProduct = ProductFilters(barCodeList);
                    // 4.对于每个识别产品和其相似列表，优先找识别产品，其次相识列表第一个（相识度最高的商品）
                    foreach (var item in responseModel.ProductAreas)
                    {
                        if (item != null && !string.IsNullOrEmpty(item.Barcode))
                        {
                            // The recognised area and its similar items compete together, ranked
                            // by score in the filter method.
                            var candidates = new List<ProductImageRecognitionResponseModel>() { item };
                            if (item.SimilarItems?.Count > 0)
                                candidates.AddRange(item.SimilarItems);
                            // Returns the best-scoring candidate that has an allowed product, or
                            // the top-scoring candidate with Product unset when none does.
                            // Example: A 0.7 filtered out, B 0.6 and C 0.5 allowed gives B, with
                            // SimilarItems [C].
                            var newItem = ProductImageRecognitionResponseModelFilters(candidates, allProduct);
                            // Baking only: a second area resolving to the same weighed product by
                            // fullBarcode is skipped, so the earlier area wins.
                            if (PosClientContext.IndustryVersion == IndustryVersion.Baking && newItem.Product != null && productRepository.IsWeighProduct(newItem.Product.uId))
                            {
                                if (productAreas.Any(t => t.Product?.fullBarcode == newItem.Product?.fullBarcode))
                                {
                                    continue;
                                }
                            }
                            // Other areas keep their duplicates; areas without a barcode are not
                            // copied into the new list.
                            productAreas.Add(newItem);
                        }
                    }
                    //5.返回最终结果
                    responseModel.ProductAreas = productAreas;
                }
            }
            else
            {
                responseModel.ProductAreas = new List<ProductImageRecognitionResponseModel>();
            }
        }

        /// <summary>
        /// 获取指定条码的商品列表并过滤沽清产品
        /// </summary>
        private List<Product> ProductFilters(List<string> barCodeList)
        {
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();
            // Loads every product for the barcode list; the filters below narrow it down.
            var products = productRepository.GetProducts(barCodeList.ToArray());

            var userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>();
            var userOption = userOptionRepository.Get();
            // When sales below zero stock are disabled, products with noStock 1 are always kept.
            // The others are dropped only if the per-product rule applies and stock is 0 or less.
            if (userOption.DisableSaleWithStockBelowZero())
            {
                // Where is lazy, so this predicate and its repository calls run again each time
                // products is enumerated below.
                products = products.Where(t =>
                {
                    if (t.noStock == 1)
                    {
                        return true;//不检查库存
                    }
                    else if (productRepository.DisableSaleBelowZeroForProduct(t.uId, t.categoryUId))
                    {
                        return t.stock > 0;
                    }
                    else
                    {
                        return true;//不检查库存
                    }
                });
            }

            //获取产品套餐
            var cateResponsitory = ObjectsContainer.GetObject<ICateRepository>();
            // Categories are looked up for the products that survived the stock filter.
            var cateList = cateResponsitory.GetCateByProductUIds(products.Select(o => o.uId).ToArray());
            if (cateList?.Count() > 0)
            {
                //有产品套餐，判断是不是在售，并且不能沽清
                var productUIds = cateList.Where(t => t.SellSate == 1).Select(t => t.ProductUId);
                // Any product with a category row of SellSate 1 must also have stock above 0;
                // products without such a row pass unchanged.
                if (productUIds?.Count() > 0)
                {
                    List<Product> newProduct = new List<Product>();
                    foreach (var product in products)
                    {
                        if (productUIds.Contains(product.uId))
                        {
                            if (product.stock > 0)
                            {
                                newProduct.Add(product);//套餐产品，要考虑库存售空的问题
                            }
                        }
                        else
                        {
                            newProduct.Add(product);
                        }
                    }
                    // Materializes the result, which also stops the lazy stock filter from running
                    // again.
                    products = newProduct.ToList();
                }
            }
            // A null product source gives null here.
            return products?.ToList();
        }

        /// <summary>
        /// 商品筛选逻辑
        /// </summary>
        /// <param name="list"></param>
        /// <param name="productList"></param>
        /// <returns></returns>
        private ProductImageRecognitionResponseModel ProductImageRecognitionResponseModelFilters(List<ProductImageRecognitionResponseModel> list, List<Product> productList)
        {
            ProductImageRecognitionResponseModel item = new ProductImageRecognitionResponseModel();
            List<ProductImageRecognitionResponseModel> tempList = new List<ProductImageRecognitionResponseModel>();
            var productRepository = ObjectsContainer.GetObject<IProductRepository>();

            // Candidates are ranked by score, highest first, so the first one that has an allowed
            // product wins.
            list = list?.OrderByDescending(t => t.Score)?.ToList();
            if (list?.Count > 0)
            {
                foreach (var i in list)
                {
                    if (i != null && !string.IsNullOrEmpty(i.Barcode))
                    {
                        // Matches fullBarcode only, unlike the main mapping, which also accepts
                        // barcode.
                        var arr = productList?.FirstOrDefault(t => t.fullBarcode == i.Barcode);
                        if (arr != null)
                        {
                            if (item.Product == null)
                            {
                                // The winning candidate object itself is reused and mutated, so a
                                // similar item can become the returned area.
                                item = i;
                                item.Product = arr;
                                item.OriginalProduct = arr;
                            }
                            else
                            {
                                // Lower-scored candidates that also have products become the new
                                // similar list; candidates without a product are dropped.
                                i.Product = arr;
                                i.OriginalProduct = arr;
                                tempList.Add(i);
                            }
                        }
                    }
                }
            }
            item.SimilarItems = tempList;

            // Nothing matched, so the highest-scored candidate is returned unchanged, keeping its
            // own SimilarItems. An empty or null input returns a blank model with an empty similar
            // list.
            if (item.Product == null && list?.Count > 0)
                item = list[0];
            return item;
        }

        #endregion

        #region 图片数量校验
        /// <summary>
        /// 调用AI工具更新图片张数
        /// </summary>
        /// <returns></returns>
        private bool UpdateDevicePictureCount()
        {
            var result = false;

            try
            {
                Delegate onStateChange = null;
                var storeApiService = ObjectsContainer.GetObject<IStoreApiServices>();
                // Asks the host for the count again instead of reusing the count AIStudyBak
                // already fetched, so it reports the state after the upload.
                var imageCount = AIGetImageCount();
                var requestModel = new UpdateDevicePictureCount()
                {
                    deviceId = PosClientContext.DeviceId,
                    pictureCount = imageCount.StudyImageCount
                };
                var modelType = AIProductExpandServicesV4.GetAIModeType();
                // modelType is sent only when the current model reports one.
                if (!string.IsNullOrWhiteSpace(modelType))
                {
                    requestModel.modelType = modelType;
                }

                // Synchronous request with 6000 passed as its timeout argument; onStateChange is
                // handed in as null.
                var apiResult = storeApiService.DoRequest<UpdateDevicePictureCount, ApiResult>("http://aitools.example", "Callback/UpdateDevicePictureCount",
                requestModel, 6000, ref onStateChange);

                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                else
                {
                    // A non-success status is logged; an exception is turned into false below
                    // without any log.
                    LoggerFactory.GetLogger().ErrorAsync("AI4.0更新图片错误:" + apiResult.Message);
                }
            }
            catch (Exception)
            {
                result = false;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// 检查并下载模型
        /// </summary>
        public bool AICheckModeVersion(AIProductScanRequestModel model, out string modeVersionWebUpdateTime, out string updateModeVersion)
        {
            // The flag is raised for the whole check and download and cleared in finally, so it is
            // reset even when an exception escapes.
            AIProductExpandServicesV4.IsDownloadModeing = true;
            var returnResult = false;
            modeVersionWebUpdateTime = "";
            updateModeVersion = "";
            try
            {
                // 1、判断是否存在文件夹
                var modelPath = Path.Combine(PosClientContext.ApplicationPath, AIProductExpandServicesV4.GetAIModeFileName());
                var backFlag = false;//备份成功标识 true 表示备份成功，false表示备份失败
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                // An existing folder is moved aside under a timestamped name, to the second. A
                // missing folder counts as backed up, so a first install continues.
                if (Directory.Exists(modelPath))
                {
                    // 1、备份Ai模型 2、下载更新模型 3、删除备份数据 4、失败还原原始模型
                    //重命名
                    var backupFolderName = $"TAIRecognizer_Backup_{DateTime.Now:yyyyMMddHHmmss}";
                    //挪动
                    backFlag = AIProductExpandServicesV4.BackupAIRecognizerFolder(modelPath, backupFolderName);
                }
                else
                {
                    backFlag = true;
                }
                if (backFlag)
                {
                    #region 模型名称

                    IStoreApiServices apiService = ObjectsContainer.GetObject<IStoreApiServices>();
                    Delegate onStateChange = null;

                    //默认扫描模型
                    switch (model.AISettingsEnum)
                    {
                        // Only these three types overwrite modelType; any other type keeps the
                        // modelType the caller supplied.
                        case AISettingsEnum.AIDishesDllV4: model.modelType = "7"; break;
                        case AISettingsEnum.AIPlateDllV4: model.modelType = "8"; break;
                        case AISettingsEnum.AIBakingDllV4: model.modelType = "9"; break;
                    }
                    var invokeAiModelVersion = new AiModelVersionRequest() { modelType = model.modelType };
                    //记录新模型版本
                    var updateModeRecordVersion = "TAIRecognizer_pc_V4.0.0";

                    var apiResult = apiService.DoRequest<AiModelVersionRequest, ApiResult<AiModelVersionResponse>>("http://aitools.example",
                        "Callback/GetAiModelVersion", invokeAiModelVersion, 6000, ref onStateChange);
                    LoggerFactory.GetLogger().DebugAsync($"获取AI模型版本信息返回结果:{JsonHelper.ToJson(apiResult)}");
                    if (apiResult.Status == ResponseStatus.Success && apiResult.Result != null)
                    {
                        // With an address from the service it is used directly. If that download
                        // fails there is no fallback to the default paths.
                        if (!string.IsNullOrEmpty(apiResult.Result.downloadUrl))
                        {
                            returnResult = DownloadModeAndUpdate(apiResult.Result.downloadUrl, out modeVersionWebUpdateTime);
                            if (returnResult)
                            {
                                // Example: latestVersion "4.1.2" gives "TAIRecognizer_pc_V4.1.2".
                                updateModeRecordVersion = "TAIRecognizer_pc_V" + apiResult.Result.latestVersion;
                            }
                        }
                        else
                        {
                            // The service answered without an address, so the account-specific or
                            // common default model is tried.
                            returnResult = DownloadDefaultMode(model, out modeVersionWebUpdateTime);
                        }
                    }
                    else
                    {
                        // The request failed or returned no result; the default download path is
                        // used.
                        returnResult = DownloadDefaultMode(model, out modeVersionWebUpdateTime);
                    }

                    if (returnResult)
                    {
                        // updateModeVersion is set only on success, so callers see an empty string
                        // whenever false is returned.
                        updateModeVersion = updateModeRecordVersion;
                    }
                    #endregion
                }
                else
                {
                    // The existing folder could not be moved aside, so nothing is downloaded and
                    // the caller restores the backup.
                    returnResult = false;
                    LoggerFactory.GetLogger().ErrorAsync($"备份TAIRecognizer文件夹失败;");
                }

            }
            catch (Exception exc)
            {
                // Any exception in backup, the request or the download yields false; the caller
                // then restores the backup.
                LoggerFactory.GetLogger().ErrorAsync($"下载模型失败失败;", exc);
                returnResult = false;
            }
            finally
            {
                AIProductExpandServicesV4.IsDownloadModeing = false;
            }

            return returnResult;
        }

        /// <summary>
        /// 下载模型地址、下载模型文件并更新
        /// </summary>
        /// <param name="url"></param>
        /// <param name="modeVersionWebUpdateTime"></param>
        /// <returns></returns>
        private bool DownloadModeAndUpdate(string url, out string modeVersionWebUpdateTime)
        {
            var downloadSuccess = false;
            modeVersionWebUpdateTime = "";
            try
            {
                //进行模型开始下载
                LoggerFactory.GetLogger().Debug($"开始下载模型，下载地址：{url}");
                // Creates the recognizer folder on first install so the zip has somewhere to land.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                // 获取zip文件名称和zip地址
                var zipFileName = Path.GetFileName(url);
                var destinationPath = Path.Combine(folderPath, zipFileName);
                DownloadResponseModel lastModifyTimeResponseModel = null;

                // 下载zip包
                var downloadService = ObjectsContainer.GetObject<IDownloadServices>();
                // The progress callback does nothing. lastModifyTimeResponseModel carries the
                // remote file's modification time used below.
                downloadSuccess = downloadService.DownloadFile(url, zipFileName, destinationPath, step => { }, out lastModifyTimeResponseModel);
                if (downloadSuccess)
                {
                    //解压覆盖文件夹
                    AIProductExpandServicesV4.KillProcess();//杀掉进程，解压覆盖
                    // Extracts into folderPath, overwriting the running model files.
                    var fileList = ZipHelper.UnZip(destinationPath, folderPath, "<MODEL_ZIP_PASSWORD>");
                    // The return value follows the download, not the unzip. If no files come out,
                    // true is still returned but the time stays empty and the zip is left on disk.
                    if (fileList.Count > 0)
                    {
                        LoggerFactory.GetLogger().Debug($"模型下载成功开始解压覆盖路径：{folderPath}；文件个数：{fileList.Count}");
                        // Formatted as year-month-day and 24-hour time to the second; it stays
                        // null if the download service gave no modification time.
                        modeVersionWebUpdateTime = lastModifyTimeResponseModel?.RemoteFileLastModifyTime?.ToString("yyyy-MM-dd HH:mm:ss");
                        File.Delete(destinationPath);
                    }
                }
            }
            catch (Exception exc)
            {
                downloadSuccess = false;
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
            }
            return downloadSuccess;
        }

        /// <summary>
        /// 判断指定文件是否存在
        /// </summary>
        /// <returns></returns>
        private bool RetailAIFiles()
        {
            // All five files must exist in the recognizer folder; a single missing one makes the
            // result false.
            var tempFiles = new string[] { "ct", "mb", "mx", "TAIRecognizer.dll", "tbb.dll" };
            bool flag = true;
            foreach (var item in tempFiles)
            {
                // Every file is checked even after one is missing; the result is the same either
                // way.
                if (!File.Exists(Path.Combine(folderPath, item)))
                {
                    flag = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// 点单模型文件下载逻辑
        /// </summary>
        /// <param name="model"></param>
        /// <param name="updateModeVersion"></param>
        /// <returns></returns>
        private bool DownloadDefaultMode(AIProductScanRequestModel model, out string updateModeVersion)
        {
            updateModeVersion = string.Empty;
            bool returnBool = false;
            try
            {
                //查询是否是已定制setting
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // First tries a model stored under the lowercased account name, inside the folder
                // chosen by GetModeDownloadFolder.
                var equipmentCusUploadUrl = $"peltalin_ai_lab/{GetModeDownloadFolder()}/{SecurityContext.Account.Account.ToLower()}/{fileName}";
                var downloadUrl = $"https://aimodel.example/{equipmentCusUploadUrl}";

                returnBool = DownloadModeAndUpdate(downloadUrl, out updateModeVersion);
                // When the account model fails, the common model is tried and AIIsChoice is set to
                // "0", even if that download also fails.
                if (!returnBool)
                {
                    equipmentCusUploadUrl = $"peltalin_ai_lab/{GetModeDownloadFolder()}/pal_common/{fileName}";
                    downloadUrl = $"https://aimodel.example/{equipmentCusUploadUrl}";
                    returnBool = DownloadModeAndUpdate(downloadUrl, out updateModeVersion);
                    systemSettingRepository.Set(SystemSettingKey.AIIsChoice, "0", "AI模型是否有定制");
                }
                else
                {
                    // "1" records that the account-specific model was used.
                    systemSettingRepository.Set(SystemSettingKey.AIIsChoice, "1", "AI模型是否有定制");
                }
            }
            catch (Exception exc)
            {
                // An exception, for example from a missing account, leaves returnBool false and
                // AIIsChoice unchanged.
                LoggerFactory.GetLogger().ErrorAsync(exc.ToString());
            }
            return returnBool;
        }

        /// <summary>
        /// AI学习数据备份【上传学习数据】
        /// </summary>
        /// <returns></returns>
        private bool AIStudyUploadBak()
        {
            bool result = false;
            try
            {
                // The zip is built inside the model folder and deleted after a successful upload.
                string fileName = "temp.zip";
                string destinationPath = Path.Combine(folderPath, fileName);
                string scPath = Path.Combine(folderPath, "images");
                string dcPath = Path.Combine(folderPath, "d");
                string zipFolderPath = Path.Combine(folderPath, "temp");
                string zipScFolderPath = Path.Combine(folderPath, "temp/images");
                // The staging folder is created if missing but not emptied first, so files left
                // from an earlier failed run are zipped too.
                if (!Directory.Exists(zipFolderPath))
                {
                    Directory.CreateDirectory(zipFolderPath);
                }
                if (!Directory.Exists(zipScFolderPath))
                {
                    Directory.CreateDirectory(zipScFolderPath);
                }
                // Copies the "d" file over any earlier copy. If "d" is missing this throws, and
                // the method returns false.
                File.Copy(dcPath, Path.Combine(zipFolderPath, "d"), true);
                // Only top-level files of images are copied; subfolders are not included.
                string[] sourceFiles = Directory.GetFiles(scPath);
                foreach (string sourceFile in sourceFiles)
                {
                    string fileNameV4 = Path.GetFileName(sourceFile);
                    string destinationFileV4 = Path.Combine(zipScFolderPath, fileNameV4);
                    File.Copy(sourceFile, destinationFileV4, true);
                }

                //添加模型版本信息
                var scanModeConfig = new ScanModeConfig()
                {
                    //复制文件夹，压缩添加模型文件版本号
                    version = AIProductExpandServicesV4.GetCurrentAIModeVersion()
                };
                // model.config records the current model version; SynchronousData reads it on
                // another device to compare versions.
                File.WriteAllText(Path.Combine(zipFolderPath, "model.config"), JsonHelper.ToJson(scanModeConfig));

                //压缩文件
                ZipHelper.CompressFolder3(zipFolderPath, destinationPath);
                if (File.Exists(destinationPath))
                {
                    //上传文件
                    string upyunFolder = GetUpyunFolderV4();
                    // Checked only after zipping. Returning here leaves the zip and the staging
                    // folder on disk.
                    if (string.IsNullOrWhiteSpace(upyunFolder))
                    {
                        LoggerFactory.GetLogger().DebugAsync("检查到暂未选择AI识别模型");
                        return false;
                    }
                    // Remote folder keyed by scan type, user id and device id; SynchronousData
                    // rebuilds the same layout to download it.
                    string destinationPathFolder = $"home/{upyunFolder}/{SecurityContext.Account.UserId}/{PosClientContext.DeviceId}/";
                    CollectAIImage collectAIImage = new CollectAIImage() { ImageName = fileName, ImagePath = destinationPathFolder, ImageBuffer = File.ReadAllBytes(destinationPath) };
                    AIBaseServices aiBaseServices = new AIBaseServices();
                    aiBaseServices.UploadImage(collectAIImage);
                    // Upload success is reported through the IsUpload flag on the model, not a
                    // return value.
                    if (collectAIImage.IsUpload)
                    {
                        GC.Collect();
                        File.Delete(destinationPath);

                        // The local zip and the staging folder are removed only after a confirmed
                        // upload.
                        Directory.Delete(zipFolderPath, true);//删除文件夹
                        result = true;
                    }
                }
            }
            catch (Exception exc)
            {
                // Only the stack trace is logged, without the exception message.
                LoggerFactory.GetLogger().ErrorAsync("AIStudyUploadBak失败！" + exc.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// AI数据同步
        /// </summary>
        /// <returns></returns>
        private bool SynchronousData(AIProductScanRequestModel requestModel)
        {
            bool result = false;
            try
            {
                string fileName = "temp.zip";
                string url = "http://custfile.example/";
                string destinationPathFolder = string.Empty;
                /*
                 * 1、先根据本机设备号云下载
                    2、如果没有找到，然后根据旧的设备号旧为本机设备号下载
                 */

                destinationPathFolder = $"{url}home/{GetUpyunFolderV4()}/{requestModel.AISyncUserId}/{requestModel.AISyncDeviceId}/{fileName}";
                string destinationPath = Path.Combine(folderPath, fileName);
                var downloadService = ObjectsContainer.GetObject<IDownloadServices>();
                #region 1、先根据本机设备号云下载
                var downloadNowResult = downloadService.DownloadFile(destinationPathFolder, fileName, destinationPath, step => { });
                #endregion

                #region 2、如果没有找到，然后根据旧的设备号旧为本机设备号下载
                // Only same-store syncs retry with this machine's old device id; other store types
                // stop after the first attempt.
                if (!downloadNowResult)
                {
                    if (requestModel.SyncStoreType == SyncStoreTypeEnum.MyselfStore)
                    {
                        //标识为本门店或者批发的情况
                        //旧设备用旧设备号(就是初始化时分配的pos端设备唯一设备号)
                        destinationPathFolder = $"{url}home/{GetUpyunFolderV4()}/{requestModel.AISyncUserId}/{PosClientContext.OldDeviceId}/{fileName}";
                        downloadNowResult = downloadService.DownloadFile(destinationPathFolder, fileName, destinationPath, step => { });
                    }
                }
                #endregion

                // The method returns true once a download succeeded, even if the unzip produced no
                // files.
                if (downloadNowResult)
                {
                    string zipFolderPath = Path.Combine(folderPath, "temp");
                    Thread.Sleep(0);
                    LoggerFactory.GetLogger().Debug($"【文件下载】开始解压，解压路径：{zipFolderPath}");
                    //解压文件夹
                    var fileList = ZipHelper.UnZip(destinationPath, zipFolderPath, "");
                    LoggerFactory.GetLogger().Debug($"【文件下载】开始解压，解压文件：{fileList.Count}个");
                    //删除zip
                    if (fileList.Count > 0 && File.Exists(destinationPath))
                    {
                        #region 如果需要将模型同步到与客户端1.5相同的类型的模型
                        // Clears IsSameClientType only when the backup's model.config version is
                        // higher than the local current version. Example: local "4.0.0" and remote
                        // "4.1.0" clears it; equal versions leave it true.
                        if (requestModel != null && requestModel.IsSameClientType)
                        {
                            //分区查找模型文件 是否该设备是否备份
                            var modeConfigFileName = fileList.FirstOrDefault(t => Path.GetFileName(t) == "model.config");
                            if (modeConfigFileName != null)
                            {
                                var modeConfigContext = File.ReadAllText(modeConfigFileName);
                                if (!string.IsNullOrWhiteSpace(modeConfigContext))
                                {
                                    // A missing config, blank text or null parse leaves the flag
                                    // as it was.
                                    var modeContext = JsonHelper.ToObject <ScanModeConfig>(modeConfigContext);
                                    if (modeContext != null)
                                    {
                                        //备份的
                                        Version oldCurrentAiMode = new Version(AIProductExpandServicesV4.GetCurrentAIModeVersion());
                                        //远程的
                                        Version remoteAiMode = new Version(modeContext.version);
                                        if (remoteAiMode > oldCurrentAiMode)
                                        {
                                            requestModel.IsSameClientType = false;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                        GC.Collect();
                        // The zip is deleted only when something was extracted; otherwise it stays
                        // in the model folder.
                        File.Delete(destinationPath);
                    }

                    result = true;
                }
            }
            catch (Exception exc)
            {
                // Any failure in download, unzip or version comparison makes the result false, so
                // AISynchronousData skips the host call.
                LoggerFactory.GetLogger().ErrorAsync("SynchronousData失败！" + exc.StackTrace);
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Static, so one flag covers every instance; HostManagerRemoteInvoke checks and sets it.
        /// </summary>
        private static bool isInitPath = false;//让sdk初始化路径setting只执行一次
        /// <summary>
        /// Computed once from the application path when the type is first used, and shared by the
        /// PATH setup, model downloads, the learning-data zip and sync unpacking.
        /// </summary>
        private static string folderPath = Path.Combine(PosClientContext.ApplicationPath, "TAIRecognizer");

    }
}
