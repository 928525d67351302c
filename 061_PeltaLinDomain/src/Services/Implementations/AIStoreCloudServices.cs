/*
 * Keeps product-recognition images in step across the store cloud API, the local image repository,
 * local image folders and the accelerator card behind AIProductWithAcceleratorCard. Cloud sync
 * pages through LoadAiImages: each page first goes to ReplaceListMethod, which downloads images,
 * zips them, batch-registers them on the card and then replaces repository rows, and then to
 * DeleteListMethod, which removes flagged rows from card and repository. AICheckMode reconciles
 * the card's ids against the repository without calling the cloud list endpoint. StudyProduct and
 * ReplaceProduct crop recognised areas, upload them and record the image-to-barcode mapping
 * through AiImageUpload. In every path the card step runs first and the repository is written only
 * if it succeeds.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Holds no fields; repositories, download and product services are resolved from
    /// ObjectsContainer or AIProductServicesFactory on each call. The sync and API methods catch
    /// exceptions, log them and report failure through a false return, msg or an empty model, while
    /// StudyProduct, UploadImageMapping and ReplaceProduct let exceptions propagate to the caller.
    /// </summary>
    public class AIStoreCloudServices : IAIStoreCloudServices, IBaseServices
    {
        /// <summary>
        /// Wraps the private paged loader. When isHasLastTime is set, the request carries the
        /// newest stored update time; the result is the private loader's, or false if an exception
        /// escapes it.
        /// </summary>
        public bool LoadAiImages(bool isHasLastTime, LoadAiImagesRequestModel requestModel, bool isRefreshFeature)
        {
            bool result = false;
            try
            {
                IAIProductImageCloudRepository repository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                if (isHasLastTime)
                {
                    // The returned row's updatedDatetime becomes lastQueryTime; a null row leaves
                    // whatever lastQueryTime the caller set.
                    var model = repository.GetLatelyAIProductImageCloud();
                    if (model != null)
                    {
                        requestModel.lastQueryTime = model.updatedDatetime;
                    }
                }
                result = LoadAiImages(requestModel);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("LoadAiImages出错", ex);
            }
            return result;
        }
        /// <summary>
        /// Reconciles the card with the repository in three steps: delete card ids with no
        /// repository row, make sure every row has a local copy in AIPicture, then batch-register
        /// the rows the card lacks. It returns true whenever no exception is thrown, even if
        /// registration fails and is only logged.
        /// </summary>
        public bool AICheckMode()
        {
            bool result = false;
            try
            {
                IAIProductImageCloudRepository repository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                var items = repository.GetAIProductImageCloud("", "updatedDatetime", false);
                // May be null; the null case is handled below rather than treated as an error.
                string[] acceleratorCardAllIds = AIProductWithAcceleratorCard.GetAcceleratorCardAllIds();
                // This is the same folder ReplaceListMethod unzips registered images into, so
                // images synced earlier are normally found here without a download.
                string insertTempPath = System.IO.Path.Combine(PosClientContext.ApplicationPath, "AIPicture");
                
                if (!Directory.Exists(insertTempPath))
                {
                    Directory.CreateDirectory(insertTempPath);
                }
                // A null id array skips the deletion step. The check in the loop below then treats
                // every image as missing from the card, so every local copy is re-registered.
                if (acceleratorCardAllIds != null)
                {
                    var allids = items.Select(t => t.imageId);
                    // Card ids that no repository row has. Example: card {a,b,c} and repository
                    // {b,c,d} gives {a} to delete; d is handled by the registration loop below.
                    var needDeleteIds = acceleratorCardAllIds.Except(allids).ToArray();
                    if (needDeleteIds.Length > 0)
                    {
                        string deleteError = "";
                        foreach (var delId in needDeleteIds)
                        {
                            // Card ids use the barcode&name form that ReplaceProduct builds, so
                            // the part before the first '&' is the barcode; an id with no '&' is
                            // passed whole as the barcode. The delete result and error text are
                            // not checked and the loop carries on.
                            var array = delId.Split('&');
                            string barcode = array[0];
                            var deleteResult = AIProductWithAcceleratorCard.DeleteCard(delId, barcode, out deleteError);
                        }
                    }
                }
                IDownloadServices downloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                // Minute-precision folder name. It is created only when the first image needing
                // registration is copied, so its existence after the loop signals there is
                // something to register.
                var newAIFasterTempPath = System.IO.Path.Combine(PosClientContext.ApplicationPath, "AIPictureUpdateTemp" + DateTime.Now.ToString("yyyyMMddHHmm"));
                foreach (var item in items)
                {
                    var imageId = item.imageId;
                    // Rows whose imageId would not resolve to a plain file inside AIPicture are
                    // logged and skipped entirely: no download, no registration.
                    if (!IsFileNameInFolder(insertTempPath, imageId))
                    {
                        LoggerFactory.GetLogger().ErrorAsync("图片名称无效：" + imageId);
                        continue;
                    }
                    string basePath = "aistudyproductimage/" + item.collectUserId+ "/";
                    var localImage = System.IO.Path.Combine(insertTempPath, imageId);
                    // Downloads only when no local copy exists; the remote path is built from the
                    // row's collectUserId folder and the imageId, and progress reports are
                    // ignored.
                    if (!File.Exists(localImage))
                    {
                        downloadServices.DownloadFile("http://custfile.example/" + basePath + imageId, imageId, localImage, setp => { });
                    }
                    // With no card id list, every row with a local file is copied; otherwise only
                    // rows the card lacks. The File.Exists check drops rows whose download
                    // produced no file.
                    if ((acceleratorCardAllIds == null || !acceleratorCardAllIds.Contains(item.imageId)) && System.IO.File.Exists(localImage))
                    {
                        if (!Directory.Exists(newAIFasterTempPath))
                        {
                            Directory.CreateDirectory(newAIFasterTempPath);
                        }
                        File.Copy(localImage, System.IO.Path.Combine(newAIFasterTempPath, imageId));
                    }

                }

                if (Directory.Exists(newAIFasterTempPath))
                {
                    // The archive is written inside the folder being zipped, with a centisecond
                    // timestamp in its name.
                    var BuyBuBuFile = "aiImages" + DateTime.Now.ToString("yyyyMMddHHmmssff") + ".zip";
                    var filePath = Path.Combine(newAIFasterTempPath, BuyBuBuFile);
                    ZipHelper.ZipFileFromDirectory(newAIFasterTempPath, filePath, "ZIP_PASSWORD_PLACEHOLDER");
                    var fileBuffer = File.ReadAllBytes(filePath);
                    string msg = "";
                    var batchregister = AIProductWithAcceleratorCard.BatchRegisterCard(fileBuffer, out msg, -1, -1);
                    // On success the whole temporary folder, archive included, is removed. On
                    // failure it is left on disk and only a log line records it; the method still
                    // returns true.
                    if (batchregister)
                    {
                        //清空临时文件
                        Directory.Delete(newAIFasterTempPath,true);
                        GC.Collect();
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("校验计算棒失败,请尝试拔插计算棒后再尝试");
                    }
                }
                result = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("计算棒和云端数据校验失败：", ex);
            }
            return result;
        }
        /// <summary>
        /// Records one image-to-barcode mapping on the store API, passing 30000 as the request
        /// timeout argument. Returns true only for a Success status; a null response returns false
        /// with msg left empty, and an error status copies the server message into msg.
        /// </summary>
        public bool AiImageUpload(AiImageUploadRequestModel model, out string msg)
        {
            bool result = false;
            msg = "";
            try
            {
                var response = (this as IBaseServices).DoStoreApiRequest<BaseApiModel, ApiResult>("pos/v1/Product/AiImageUpload", model, 30000);
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        result = true;
                    }
                    else
                    {
                        result = false;
                        msg = response.Message;
                        LoggerFactory.GetLogger().ErrorAsync("获取AiImageUpload出错：" + response.Message);
                        result = false;
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("AiImageUpload出错：" + ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Returns the server's result on Success. On an error status, a null response or an
        /// exception it returns a freshly constructed model, so callers should inspect msg rather
        /// than test for null; msg stays empty for a null response.
        /// </summary>
        public LoadStoreAiConfigResponseModel LoadStoreAiConfig(out string msg)
        {
            LoadStoreAiConfigResponseModel requestModel = new LoadStoreAiConfigResponseModel();
            msg = "";
            try
            {
                var response = (this as IBaseServices).DoStoreApiRequest<BaseApiModel, ApiResult<LoadStoreAiConfigResponseModel>>("pos/v1/Product/LoadStoreAiConfig", new BaseApiModel(), 30000);
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        return response.Result;
                    }
                    else
                    {
                        msg = response.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("获取LoadStoreAiConfig出错：" + ex.Message);
            }
            return requestModel;
        }

        /// <summary>
        /// Removes one image in a fixed order: cloud first, then card, then repository, each step
        /// only if the previous one succeeded. If the card delete fails, the cloud record is
        /// already gone, the repository row remains, and msg holds the card's error.
        /// </summary>
        public bool RemoveModeProduct(string barcode, string imageId, out string msg)
        {
            msg = "";
            try
            {
                var response = (this as IBaseServices).DoStoreApiRequest<BaseApiModel, ApiResult>("pos/v1/Product/DelStoreAiImage", new DelStoreAiImageRequestModel() { imageId = imageId }, 30000);
                if (response != null && response.Status == ResponseStatus.Success)
                {
                    var result = AIProductWithAcceleratorCard.DeleteCard(imageId, barcode, out msg);
                    if (result)
                    {
                        IAIProductImageCloudRepository repository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                        // The repository result becomes the return value, so a true result means
                        // all three removals succeeded.
                        result = repository.Remove(imageId);
                    }
                    return result;
                }
                // A null response gets a fixed message; otherwise all server messages are joined
                // with ';'.
                msg = response == null ? "请求错误" : string.Join(";", response.Messages);
                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DelStoreAiImage出错", ex);
                msg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Has the card learn a product from the base image and then publishes the learnt crops. A
        /// null request or null LearnProduct returns an unpopulated response without touching the
        /// card.
        /// </summary>
        public AIProductScanResponseModel StudyProduct(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel result = new AIProductScanResponseModel();
            if (requestModel == null || requestModel.LearnProduct == null) return result;

            // LearnProduct yields three parallel outputs: recognised areas, the names the card
            // gave the learnt images, and ids of images to drop.
            var learnResult = AIProductWithAcceleratorCard.LearnProduct(requestModel.LearnProduct.baseImage, requestModel.LearnProduct.buffer, requestModel.LearnProduct.xCoefficient, requestModel.LearnProduct.yCoefficient, requestModel.LearnProduct.product, out string msg, out IEnumerable<ProductImageRecognitionResponseModel> productRecognitionResult, out string[] learnImageBuffer, out string[] deleteProductImageIds);
            // Areas and names are paired by index, so their counts must match. Example: 3 areas
            // with 3 names uploads three crops; 3 areas with 2 names takes the error branch and
            // nothing is uploaded or removed.
            if (learnResult && productRecognitionResult.Count() == learnImageBuffer.Count())
            {
                result.Result = learnResult;
                result.Msg = msg;
                result.ProductAreas = productRecognitionResult;
                List<Product> products = new List<Product>();
                products.Add(requestModel.LearnProduct.product);
                List<ProductImageRecognitionResponseModel> productImageRegons = productRecognitionResult.ToList();
                for (int i = 0; i < productImageRegons.Count; i++)
                {
                    var imageName = learnImageBuffer[i];
                    var productImageRegon = productImageRegons[i];
                    // Rectangle.Ceiling rounds the float area up to whole pixels before cropping
                    // from the base image.
                    Image image = AIProductServices.CopyImageArea(requestModel.LearnProduct.baseImage, Rectangle.Ceiling(productImageRegon.Area));
                    byte[] buffer = AIProductServices.GetImageBuffer(image);
                    // The request object carries each crop into UploadImageMapping; after the loop
                    // it still holds the last crop's name and buffer.
                    requestModel.ImageName = imageName;
                    requestModel.AreaImageBuffer = buffer;
                    UploadImageMapping(requestModel);
                }
                if (deleteProductImageIds != null && deleteProductImageIds.Length > 0)
                {
                    foreach (var item in deleteProductImageIds)
                    {
                        // result.Msg was already set, so messages from these removals never reach
                        // the caller, and a failed removal does not stop later ones.
                        learnResult = RemoveModeProduct(requestModel.LearnProduct.product.fullBarcode, item, out msg);
                    }
                }
                // Runs in the background without being awaited, so StudyProduct returns before the
                // incremental sync finishes; the loader catches and logs its own exceptions.
                Task.Factory.StartNew(() =>
                {
                    // Starts at page 1 with 10 rows per page; the private loader follows further
                    // pages itself.
                    LoadAiImagesRequestModel model = new LoadAiImagesRequestModel() { pageIndex = 1, pageSize = 10, getSelfStore = AIProductKnowledgeServices.Current.GetSelfStore };
                    LoadAiImages(true, model, false);
                });
            }
            else
            {
                learnResult = false;
                msg = "计算棒出错，学习商品和图片数量对应不上";
                LoggerFactory.GetLogger().Error(msg);
            }


            return result;
        }

        /// <summary>
        /// Expects the caller to have set ImageName and AreaImageBuffer on the request. The crop is
        /// uploaded under a path keyed by the current user id; the mapping call runs only after a
        /// successful upload, and its result is ignored.
        /// </summary>
        public void UploadImageMapping(AIProductScanRequestModel requestModel)
        {
            string imageGuId = requestModel.ImageName;
            IAIProductServices aiProductServices = AIProductServicesFactory.Create();
            byte[] areaImageBuffer = requestModel.AreaImageBuffer;

            CollectAIImage model = new CollectAIImage(areaImageBuffer);
            model.Floder = "aistudyproductimage";
            model.ImageName = imageGuId;
            model.ImagePath = string.Format("/aistudyproductimage/{0}/", SecurityContext.Account.UserId);
            aiProductServices.UploadImage(model);
            //更新关系映射表
            if (model.IsUpload)
            {
                AiImageUploadRequestModel requestModel1 = new AiImageUploadRequestModel();
                requestModel1.imageId = imageGuId;
                requestModel1.barcode = requestModel.LearnProduct.product.fullBarcode;
                // The operation type comes from the request, whereas ReplaceProduct always sends
                // 2.
                requestModel1.operateType = requestModel.AuditOperateType;

                string msg = string.Empty;
                AiImageUpload(requestModel1, out msg);
            }
            else
            {
                // Failed uploads are kept under the process's current directory, not under
                // PosClientContext.ApplicationPath like the other folders here; an existing file
                // with the same name is overwritten.
                var currentPath = System.Environment.CurrentDirectory;
                var failPath = currentPath + "/aistudyproductimageFail";
                if (!System.IO.Directory.Exists(failPath))
                {
                    System.IO.Directory.CreateDirectory(failPath);
                }
                File.WriteAllBytes(failPath + "/" + imageGuId, areaImageBuffer);
                LoggerFactory.GetLogger().ErrorAsync(imageGuId + "图片上传失败");
            }
        }

        /// <summary>
        /// Rebinds a recognised area to the locked product and redraws the scan's product areas
        /// synchronously; the upload and mapping of the crop happen in a background task. The
        /// returned response only has NewImage set.
        /// </summary>
        public AIProductScanResponseModel ReplaceProduct(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel result = new AIProductScanResponseModel();
            byte[] selectAreaImageBuffer;
            IAIProductServices aiProductServices = AIProductServicesFactory.Create();
            // The crop is turned into bytes inside the using block, so the image can be disposed
            // before the background task, which captures only the byte array.
            using (Image selectAreaImage = AIProductServices.CopyImageArea(requestModel.ScanImage, Rectangle.Ceiling(requestModel.RecognitionResult.Area)))
            {
                selectAreaImageBuffer = AIProductServices.GetImageBuffer(selectAreaImage);
            }
            // 以当前锁定的商品作为识别结果的商品
            requestModel.RecognitionResult.Product = requestModel.Product;

            // 更新原图上的所有产品区域
            result.NewImage = aiProductServices.CheckProductInImage(null, requestModel.ScanImage.Width, requestModel.ScanImage.Height, requestModel.ProductAreas, true, true, true);

            Task.Factory.StartNew(() =>
            {
                // Builds the barcode&guid.jpg name that AICheckMode later splits on '&' to recover
                // the barcode.
                string fileName = requestModel.Product.fullBarcode + "&" + Guid.NewGuid() + ".jpg";
                // The mapping call goes through the container-resolved service; its result and
                // message are ignored.
                IAIStoreCloudServices aiCloudServices = ObjectsContainer.GetObject<IAIStoreCloudServices>();
                CollectProductImage collectProductImage = new CollectProductImage(selectAreaImageBuffer);
                collectProductImage.Floder = "aistudyproductimage";
                collectProductImage.ImageName = fileName;
                collectProductImage.ImagePath = string.Format("/aistudyproductimage/{0}/", SecurityContext.Account.UserId);
                aiProductServices.UploadImage(collectProductImage);
                if (collectProductImage.IsUpload)
                {
                    AiImageUploadRequestModel requestModel1 = new AiImageUploadRequestModel();
                    requestModel1.imageId = fileName;
                    requestModel1.barcode = requestModel.Product.fullBarcode;
                    requestModel1.operateType = 2;

                    string msg = string.Empty;
                    var aa = aiCloudServices.AiImageUpload(requestModel1, out msg);
                }
            });

            return result;
        }

        #region 私有

        /// <summary>
        /// Fetches one page of image rows and applies it: ReplaceListMethod for live rows, then
        /// DeleteListMethod for rows flagged isDelete == 1, stopping and returning false at the
        /// first failure. An empty page or one with no Rows returns true; a null response or error
        /// status returns false.
        /// </summary>
        private bool LoadAiImages(LoadAiImagesRequestModel requestModel)
        {
            bool dicResult = false;
            List<AIProductImageCloud> newList = new List<AIProductImageCloud>();
            try
            {
                // requestModel is passed by reference to the request and later mutated through
                // pageIndex, so the caller's object ends on the last page fetched.
                ApiResult<LoadAiImagesResponseModel> response = this.DoStoreApiRequest<LoadAiImagesRequestModel, ApiResult<LoadAiImagesResponseModel>>("pos/v1/Product/LoadAiImages", requestModel, 30000);
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        var model = response.Result;
                        if (model.Rows?.Count > 0)
                        {
                            foreach (var item in model.Rows)
                            {
                                AIProductImageCloud aIProductImageCloud = new AIProductImageCloud()
                                {
                                    id = item.id,
                                    imageId = item.imageId,
                                    collectUserId = item.collectUserId,
                                    approveStatus = item.approveStatus,
                                    barcode = item.barcode,
                                    createdDatetime = item.createdDatetime,
                                    updatedDatetime = item.updatedDatetime,
                                    isDelete = item.isDelete,
                                    userId = item.userId,
                                };
                                newList.Add(aIProductImageCloud);
                            }
                            dicResult = ReplaceListMethod(newList);
                            if (!dicResult)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("同步批量新增数据失败");
                                return dicResult;
                            }
                            dicResult = DeleteListMethod(newList);
                            if (!dicResult)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("同步批量删除商品失败");

                                return dicResult;
                            }


                            // Continues while more records remain. Example: TotalRecords 25 and
                            // pageSize 10 fetch page 1 (10 < 25), page 2 (20 < 25), then page 3
                            // (30 is not > 25) and stop. The recursive result is ignored, so this
                            // level still returns true if a later page fails.
                            if (model.TotalRecords > model.PageNumber * requestModel.pageSize)
                            {
                                requestModel.pageIndex++;
                                LoadAiImages(requestModel);
                            }
                        }
                        dicResult = true;
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("获取LoadAiImages出错：" + response.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取LoadAiImages出错：" + ex.Message);
            }
            return dicResult;
        }
        /// <summary>
        /// 批量删除的方法
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool DeleteListMethod(List<AIProductImageCloud> list)
        {
            bool dicResult = false;
            try
            {
                List<AIProductImageCloud> totalAIProductImages = list.Where(t => t.isDelete == 1)?.ToList();

                if (totalAIProductImages?.Count > 0)
                {
                    IAIProductImageCloudRepository aIProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                    //取出所用删除数据
                    string error = string.Empty;
                    // The repository deletes run while this thread connection to the user database
                    // is held open by the using block.
                    using (var connection = DBThreadConnection.GetThreadConnection(Databases.UserDb, 1000))
                    {
                        foreach (var item in totalAIProductImages)
                        {
                            var result = AIProductWithAcceleratorCard.DeleteCard(item.imageId, item.barcode, out error);
                            if (result)
                            {
                                dicResult = aIProductImageCloudRepository.Delete(item.imageId);
                                if (!dicResult) { LoggerFactory.GetLogger().ErrorAsync("AI云同步删除数据表失败"); return false; }
                            }
                            else
                            {
                                LoggerFactory.GetLogger().ErrorAsync("AI云同步计算棒删除失败，请拔插后在重试"); return false;
                            }
                        }
                    }

                }
                dicResult = true;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI云同步删除失败DeleteListMethod", ex);
            }
            return dicResult;
        }
        /// <summary>
        /// 批量替换批量插入的方法
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        /// 
        private bool ReplaceListMethod(List<AIProductImageCloud> list)
        {
            bool dicResult = false;
            try
            {
                List<AIProductImageCloud> totalAIProductImages = list.Where(t => t.isDelete != 1)?.ToList();
                if (totalAIProductImages?.Count > 0)
                {
                    #region   先下载图片
                    IDownloadServices downloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                    IAIProductImageCloudRepository aIProductImageCloudRepository = ObjectsContainer.GetObject<IAIProductImageCloudRepository>();
                    //取出所用下载的数据
                    string AITemp = Path.Combine(PosClientContext.ApplicationPath, "AIPictureTemp");
                    if (!Directory.Exists(AITemp))
                    {
                        Directory.CreateDirectory(AITemp);
                    }
                    foreach (var item in totalAIProductImages)
                    {
                        string basePath = "aistudyproductimage/" + item.collectUserId + "/";
                        string fileName = item.imageId;
                        // Skipped rows are not downloaded, but they remain in the list passed to
                        // Replace below.
                        if (!IsFileNameInFolder(AITemp, fileName))
                        {
                            LoggerFactory.GetLogger().ErrorAsync("图片名称无效：" + fileName);
                            continue;
                        }
                        string localImage = Path.Combine(AITemp, fileName);
                        if (!File.Exists(localImage))
                        {
                            // The path argument here is the full file path, as AICheckMode
                            // passes it too.
                            downloadServices.DownloadFile("http://custfile.example/" + basePath + fileName, fileName, localImage,
                           step =>
                           {

                           });
                        }
                    }
                    #endregion

                    #region  开始批量注册计算棒
                    string AIPicture = Path.Combine(PosClientContext.ApplicationPath, "AIPicture");
                    if (!Directory.Exists(AIPicture))
                    {
                        Directory.CreateDirectory(AIPicture);
                    }
                    //开始压缩图片
                    var BuyBuBuFile = "aiImages" + DateTime.Now.ToString("yyyyMMddHHmmssff") + ".zip";
                    var filePath = Path.Combine(AIPicture, BuyBuBuFile);
                    // Zips the entire temporary folder, so every file now in it, not just newly
                    // downloaded ones, is sent to the card.
                    ZipHelper.ZipFileFromDirectory(AITemp, filePath, "ZIP_PASSWORD_PLACEHOLDER");
                    var fileBuffer = File.ReadAllBytes(filePath);
                    string msg = "";
                    // Unlike AICheckMode, which passes -1 twice, this call passes 15000 for both
                    // numeric arguments.
                    var result = AIProductWithAcceleratorCard.BatchRegisterCard(fileBuffer, out msg, 15000, 15000);
                    if (result)
                    {
                        //解压图片到新文件夹
                        ZipHelper.UnZip(filePath, AIPicture, "ZIP_PASSWORD_PLACEHOLDER");
                        //插入数据库
                        dicResult = aIProductImageCloudRepository.Replace(totalAIProductImages);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("同步批量注册到计算棒失败,请尝试初始化计算棒后再尝试");
                    }

                    //清空临时文件夹
                    Directory.Delete(AITemp, true);
                    File.Delete(filePath);
                    GC.Collect();
                    #endregion
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI云同步替换失败ReplaceListMethod", ex);
            }
            return dicResult;
        }

        /// <summary>
        /// Accepts a name only if it is non-empty, has no invalid file-name characters, and
        /// resolves to a path inside folder. The base gets one trailing separator so a sibling like
        /// AIPicture2 cannot pass as inside AIPicture. Example: folder C:\app\AIPicture and "a.jpg"
        /// resolves to C:\app\AIPicture\a.jpg and passes; ".." resolves to C:\app and fails. The
        /// prefix test ignores case.
        /// </summary>
        private static bool IsFileNameInFolder(string folder, string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return false;
            }
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(folder, fileName));
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        /// <summary>
        /// Always throws NotSupportedException; callers must not reach it.
        /// </summary>
        public bool AICheckModeVersion(out string versionMsg)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Always throws NotSupportedException, like AICheckModeVersion.
        /// </summary>
        public bool ReUploadStudyProduct()
        {
            throw new NotSupportedException();
        }


    }
}
