/*
 * Provides the fresh-produce AI recognition service, plus small scan-code pay channel matchers
 * that share this file. Recognition runs either on a lazily created shared FreshAIHanleCommand in
 * this process or through HostManager.RemoteInvoke in an X86 host, and both paths return an
 * AIProductScanResponseModel. UpdateModel downloads a model zip (the account's own model if one
 * exists, else a common one), unpacks it, ends the client host processes and moves the native DLL
 * into the application folder. UploadAiModel and SyncAiModel move the local product-mapping table
 * to and from cloud storage: uploads go to a device path and an account path, and downloads try
 * them in that order. The pay-channel classes decide whether a scanned code belongs to a payment,
 * either by regex or by any of several wrapped channels.
 */
using log4net;
using Newtonsoft.Json;
using PeltaLin.Core.Hosting;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services.Payments;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Infrastructure.Utilities;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Text;
using PeltaLin.Infrastructure.Data;
using System.Text.RegularExpressions;
using System.Net;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AIProductServicesForFresh : AIProductServices
    {
        /// <summary>
        /// Backing field for FreshAIHanleCommandCurrent; it stays null until the property is first
        /// read.
        /// </summary>
        public static FreshAIHanleCommand _freshAIHanleCommandCurrent;
        /// <summary>
        /// 获取生鲜ai识别对象
        /// </summary>
        public static FreshAIHanleCommand FreshAIHanleCommandCurrent {
            // Creates and initialises the command on first access only, and every later read
            // returns that same instance. The message InitiAi gives back is not kept.
            get {
                if (_freshAIHanleCommandCurrent == null) {
                    var tempMsg = string.Empty;
                    _freshAIHanleCommandCurrent = new FreshAIHanleCommand();
                    _freshAIHanleCommandCurrent.InitiAi(out tempMsg);
                    return _freshAIHanleCommandCurrent;
                } else {
                    return _freshAIHanleCommandCurrent;
                }
            }
        }

        //是否可以直接调用生鲜AI
        private bool isExeFunction = false;
        /// <summary>
        /// The same zip name is used for the remote file under both the custom and common model
        /// paths and for the local copy.
        /// </summary>
        private string FileName = "model_pc_x64.zip";

        /// <summary>
        /// This buffer-based overload always reports failure, with an empty result array and an
        /// empty message.
        /// </summary>
        public override bool FindProduct(byte[] buffer, float xCoefficient, float yCoefficient, out IEnumerable<ProductImageRecognitionResponseModel> productAreas, out string msg, float checkScore)
        {
            productAreas = new ProductImageRecognitionResponseModel[0];
            msg = "";
            return false;
        }

        /// <summary>
        /// 调用生鲜AI识别
        /// </summary>
        /// <param name="requestModel"></param>
        /// <returns></returns>
        public override AIProductScanResponseModel FindProduct(AIProductScanRequestModel requestModel)
        {
            // When true, recognition runs in-process on the shared command. When false, the
            // request is serialised to JSON and run by FreshAIHanleCommand.FindProduct inside an
            // X86 host, and the JSON it returns is deserialised.
            if (isExeFunction) {
                var responseMOdel = FreshAIHanleCommandCurrent.FindProduct(requestModel);
                LoggerFactory.GetLogger().DebugAsync("生鲜AI开始调用识别结果：" + responseMOdel.ToJson());
                return responseMOdel;
            } else {
                //获取到执行程序的输出结果
                var resultStr = HostManager.RemoteInvoke("AIProductServicesForFresh", true, typeof(FreshAIHanleCommand), "FindProduct", requestModel.ToJson(), HostPlatform.X86);
                LoggerFactory.GetLogger().DebugAsync("生鲜AI开始调用识别结果：" + resultStr);
                return resultStr.ToObject<AIProductScanResponseModel>();
            }
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool InitiAi(out string msg)
        {
            // No setup happens here, so this always succeeds with an empty message.
            msg = string.Empty;
            return true;
        }

        /// <summary>
        /// 生鲜AI模型更新
        /// </summary>
        /// <returns></returns>
        public override bool UpdateModel(out string msg)
        {
            msg = "";
            var result = false;
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                string folderName = "FreshAI";
                // The per-account model path uses the lower-cased account name, so the same
                // account maps to one remote folder however its case is typed.
                var cloudModelPath = "https://aimodel.example/fresh_models/" + SecurityContext.Account.Account.ToLower() + "/";
                var commonModelPath = "https://aimodel.example/fresh_models/common_model/";
                // A chain ID setting of exactly "1" switches the local folder and both remote
                // paths to the retail model set. Any other value, including the default empty
                // string, keeps the fresh set.
                if (systemSettingRepository.GetValue(SystemSettingKey.连锁ID, "") == "1") {
                    folderName = "RetailAI";
                    cloudModelPath = "https://aimodel.example/snack_models/" + SecurityContext.Account.Account.ToLower() + "/";
                    commonModelPath = "https://aimodel.example/snack_models/common_model/";
                }
                var folderPath = Path.Combine(PosClientContext.ApplicationPath, folderName);
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                var zipPath = Path.Combine(folderPath, FileName);
                // Stays null when no local zip exists yet. Otherwise the existing file's info is
                // passed along to DownloadZipFile.
                FileInfo fileInfo = null;
                if (File.Exists(zipPath))
                {
                    fileInfo = new FileInfo(zipPath);
                }
                var fileUrl = cloudModelPath + FileName;
                var commonFileUrl = commonModelPath + FileName;
                var downloadServices = ObjectsContainer.GetObject<IDownloadServices>(false);
                // Prefers the account-specific model. The 生鲜AI是否定制 setting records "1" or "0" to
                // show which source was used, and it is written only when the download succeeds.
                if (RemoteFileExists(fileUrl))
                {
                    result = downloadServices.DownloadZipFile(fileUrl, FileName, zipPath, (step) => { }, fileInfo, out msg);
                    if (result)
                    {
                        systemSettingRepository.Set(SystemSettingKey.生鲜AI是否定制, "1", "生鲜AI模型是否有定制");
                    }
                }
                else
                {
                    result = downloadServices.DownloadZipFile(commonFileUrl, FileName, zipPath, (step) => { }, fileInfo, out msg);
                    if (result)
                        systemSettingRepository.Set(SystemSettingKey.生鲜AI是否定制, "0", "生鲜AI模型是否有定制");
                }
                if (result)
                {
                    // Runs only after a successful download. The zip is unpacked into the same
                    // folder, and the client host processes are ended before the DLL in the
                    // application folder is replaced.
                    GC.Collect();
                    var targetFolderName = "fresh.peltalin";
                    var extractFiles = ZipHelper.UnZip(zipPath, folderPath, targetFolderName );
                    var systemServices = ObjectsContainer.GetObject<ISystemServices>(false);
                    systemServices.KillProcess("PeltaLin.ClientHost");
                    systemServices.KillProcess("PeltaLin.ClientHost_x64");
                    systemServices.KillProcess("PeltaLin.ClientHost_x86");
                    // Same path as folderPath.
                    var sourceFolder = Path.Combine(PosClientContext.ApplicationPath, folderName);
                    var dllName = "VSProject_TNN_PeltalinNet.dll";
                    var sourceDll = Path.Combine(sourceFolder, dllName);
                    if (File.Exists(sourceDll))
                    {
                        var targetDll = Path.Combine(PosClientContext.ApplicationPath, dllName);
                        // Deletes any existing target first, because File.Move throws when the
                        // destination already exists.
                        if (File.Exists(targetDll))
                            File.Delete(targetDll);
                        File.Move(sourceDll, targetDll);
                    }
                    result = true;
                }
            }
            catch (Exception e)
            {
                // Any failure in settings, download, unzip, process kill or file move ends up
                // here, so the method returns false with the exception message.
                msg = e.Message;
                result = false;
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }
        /// <summary>
        /// 检查远程文件是否可用
        /// </summary>
        /// <param name="fileUrl"></param>
        /// <returns></returns>
        bool RemoteFileExists(string fileUrl)
        {
            // Counts the file as present only if GetResponse returns without throwing. An HTTP
            // error status raises a WebException and is treated as absent, the same as a network
            // failure.
            bool result = false;
            WebResponse response = null;
            try
            {
                //根据url创建Request对象
                WebRequest request = WebRequest.Create(fileUrl);
                //发送请求，同时获取响应
                response = request.GetResponse();
                //由于中途没有引发异常，所以url对应的资源存在
                result = response != null ? true : false;

            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // The response is closed whether or not the check succeeded, so the connection is
                // released.
                if (response != null)
                {
                    response.Close();
                }
            }
            return result;
        }
        /// <summary>
        ///  清空本地学习记录
        /// </summary>
        /// <param name="barcode"></param>
        /// <param name="id"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool RemoveLearnProduct(string barcode, string id, out string msg)
        {
            var isSucceed = false;
            msg = "";
            try
            {
                var iProductImageRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                // Deletes through DeleteAIProductMapping with an empty string. What that argument
                // selects is decided by the repository. Exceptions are logged and reported as
                // false, with msg left empty.
                isSucceed = iProductImageRepository.DeleteAIProductMapping(string.Empty);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("生鲜清空本地RemoveLearnProduct报错：", e);
                isSucceed = false;
            }
            return isSucceed;
        }
        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public override bool UploadAiModel(out string msg)
        {
            var isSucceed = false;
            msg = "";
            try
            {
                var localLearnProducts = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                var aiProductMappings = localLearnProducts.GetAllProductMapping(string.Empty);
                // With no local mappings there is nothing to upload, and the method reports
                // success.
                if (aiProductMappings != null && aiProductMappings.Count() > 0)
                {
                    // The whole mapping list is sent as UTF-8 JSON. Its MD5 is computed once per
                    // request model and sent with the auth request.
                    var bytes = System.Text.Encoding.UTF8.GetBytes(aiProductMappings.ToJson());
                    var yunAuthRequestModel = new RenvarixAuthRequestModel
                    {
                        Method = "POST",
                        FilePath = "/home/fresh_mapping/" + SecurityContext.Account.Account.ToLower() + "/" + PosClientContext.DeviceId + "/",
                        FileName = "localMapping.txt",
                        ContentMd5 = UpyunUtils.GetFileMD5(bytes)
                    };
                    // The first upload goes to the device-specific path, which SyncAiModel reads
                    // first.
                    isSucceed = UploadUpyun(yunAuthRequestModel, bytes);
                    var yunAuthRequestModelAll = new RenvarixAuthRequestModel()
                    {
                        Method = "POST",
                        FilePath = "/home/fresh_mapping/" + SecurityContext.Account.Account.ToLower(),
                        FileName = "localMapping.txt",
                        ContentMd5 = UpyunUtils.GetFileMD5(bytes)
                    };
                    // The second upload copies the same bytes to the account-wide path, which
                    // SyncAiModel falls back to. The returned flag reflects only this second
                    // upload.
                    isSucceed = UploadUpyun(yunAuthRequestModelAll, bytes);

                }
                else
                    isSucceed = true;
            }
            catch (Exception e)
            {
                msg = e.Message;
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return isSucceed;
        }
        //上传映射表到云端
        private bool UploadUpyun(RenvarixAuthRequestModel renvarixAuthRequestModel, byte[] bytes)
        {
            // Two steps: the store API returns an upload URL, an authorization value and a date
            // for the request model, and UpyunUtils.UploadFile then sends the bytes with them. A
            // non-success status skips the upload and returns false.
            var result = false;
            try
            {
                Delegate responseApiVersion = null;
                var storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
                // The 6000 passed here is handed to DoStoreApiRequest as-is.
                var upyunResult = storeApiServices.DoStoreApiRequest<RenvarixAuthRequestModel, ApiResult<RenvarixAuthSuccessResponseModel>>("pos/v1_02/UpyunUpload/AiRestApiAuthCode", renvarixAuthRequestModel, 6000, ref responseApiVersion);
                if (upyunResult.Status == ResponseStatus.Success)
                {
                    using (var stream = new MemoryStream(bytes))
                    {
                        result = UpyunUtils.UploadFile(stream, upyunResult.Result.UploadUrl, upyunResult.Result.Authorization, upyunResult.Result.GmtDate, true);
                    }
                }
            }
            catch (Exception e)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync("UploadUpyun上传失败：",e);
            }
            return result;
        }

        /// <summary>
        /// 同步更新
        /// </summary>
        /// <returns></returns>
        public override bool SyncAiModel()
        {
            var result = false;
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                // A 标注工具 setting of "3.0" selects the labelling-platform flow. Any other value
                // reads the mapping file written by UploadAiModel.
                var is_aitool = systemSettingRepository.EqualsValue(SystemSettingKey.AI标注工具, "3.0");
                if (is_aitool)//如果是打标平台调用其的获取信息方式
                {
                    var aiProductMappingServices = ObjectsContainer.GetObject<IAIProductMappingServices>(false);
                    //先上传本地所有当天的学习日志
                    var isUploadAIStudyLogs = aiProductMappingServices.UploadAIStudyLogs();

                    //学习本地a模型数据
                    var systemSettingRepositoryNew = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                    var tipMsg = string.Empty;
                    // In this branch the setting already equals "3.0", so the "1.0" default does
                    // not apply. Only the first page of up to 1000 results is requested.
                    var algorithmVersion = systemSettingRepositoryNew.GetValue(SystemSettingKey.AI标注工具, "1.0");
                    QueryAIStudyResultsResquetModel queryAIStudyResultsResquetModel = new QueryAIStudyResultsResquetModel()
                    {
                        currentPage = 1,
                        pageSize = 1000,
                        algorithmVersion = algorithmVersion
                    };
                    result = aiProductMappingServices.QueryAIStudyResultsAndAdd(queryAIStudyResultsResquetModel, out tipMsg);
                }
                else
                {
                    var aiFolder = "http://custfile.example/home/fresh_mapping";
                    // Tries the device-specific file first. If GetText fails, it falls back to the
                    // account-wide file, mirroring the two upload paths.
                    var retrieveUrl = string.Format("{0}/{1}/{2}/localMapping.txt", aiFolder, SecurityContext.Account.Account.ToLower(), PosClientContext.DeviceId);
                    var downloadServices = ObjectsContainer.GetObject<IDownloadServices>(false);
                    string fileContent = string.Empty;
                    result = downloadServices.GetText(retrieveUrl, out fileContent);
                    if (!result)
                    {
                        retrieveUrl = string.Format("{0}/{1}/localMapping.txt", aiFolder, SecurityContext.Account.Account.ToLower());
                        result = downloadServices.GetText(retrieveUrl, out fileContent);
                    }

                    // A successful download with blank content, or with an empty parsed list,
                    // leaves result true without changing any local mappings.
                    if (!string.IsNullOrWhiteSpace(fileContent) && result)
                    {
                        var mappings = fileContent.ToObject<List<AIProductMapping>>();
                        if (mappings?.Count > 0)
                        {
                            var aiProductMappingRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>(false);
                            // Downloaded mappings are merged through BatchUpdateOrAdd, and the
                            // repository's outcome becomes the result.
                            result = aiProductMappingRepository.BatchUpdateOrAdd(mappings);
                        }
                        else
                        {
                            LoggerFactory.GetLogger().Info(string.Format("请求地址：{0} 请求不到数据", retrieveUrl));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }
            return result;
        }

        public override void UploadImage(CollectAIImage collectAIImage)
        {
            // Only CollectProductImageFresh instances are passed to the base upload. Any other
            // image type returns without doing anything.
            var collectAIImageForFresh = collectAIImage as CollectProductImageFresh;
            if (collectAIImageForFresh == null) { return; }

            base.UploadImage(collectAIImage);
        }
    }

    /// <summary>
    /// Matches a scanned payment code to a channel by regex and exposes the channel name and pay
    /// code.
    /// </summary>
    public class ThridPayChannelByScanCode : IThridPayChannelByScanCode
    {
        private string channelName;
        private int payCode;
        private Regex patternRegex;
        private string pattern;

        /// <summary>
        /// Leaves pattern null. Because the Regex constructor rejects a null pattern, IsChannel
        /// needs an instance built with the three-argument constructor.
        /// </summary>
        public ThridPayChannelByScanCode(string channelName, int payCode)
        { this.channelName = channelName; this.payCode = payCode; }

        public ThridPayChannelByScanCode(string channelName, int payCode, string pattern)
            : this(channelName, payCode)
        { this.pattern = pattern; }

        public string ChannelName()
        { return this.channelName; }

        /// <summary>
        /// Compiles the pattern on first use and reuses it afterwards, so a bad pattern only fails
        /// on the first IsChannel call.
        /// </summary>
        private Regex GetRegex()
        {
            if (this.patternRegex == null)
                this.patternRegex = new Regex(this.pattern);
            return this.patternRegex;
        }

        public virtual bool IsChannel(string scanCode)
        {
            var regex = GetRegex();
            return regex.IsMatch(scanCode);
        }

        public int GetPayCode()
        { return payCode; }


        /// <summary>
        /// Settable ordering value. Nothing in this class reads it.
        /// </summary>
        public int OrderNum { get; set; }
    }
    /// <summary>
    /// Pairs a scan-code channel with the payment it selects.
    /// </summary>
    public class ThridPayChannelWapper
        : IThridPayChannelWapper
    {
        private IThridPayChannelByScanCode thridPayChannel;
        private IPayment payment;

        public ThridPayChannelWapper(IThridPayChannelByScanCode thridPayChannel, IPayment payment)
        {
            this.thridPayChannel = thridPayChannel; this.payment = payment;
        }

        public bool IsFaceChannel() { return payment is IFacePay; }

        public bool IsChannel(string scanCode)
        {
            // Face payments never claim a scanned code, whatever the channel's regex would match.
            if (this.IsFaceChannel())
            {
                return false;
            }

            return this.thridPayChannel.IsChannel(scanCode);
        }

        public IPayment GetPayment()
        {
            return this.payment;
        }
    }

    /// <summary>
    /// Combines several channel wrappers under one payment. A code belongs to it if any added
    /// wrapper accepts it.
    /// </summary>
    public class ThridPayAnyPayChannelWapper : IThridPayChannelWapper
    {
        private IPayment payment;
        private List<IThridPayChannelWapper> thridPayChannels = new List<IThridPayChannelWapper>();

        public ThridPayAnyPayChannelWapper(IPayment payment)
        {
            this.payment = payment;
        }
        /// <summary>
        /// Always false, even if an added wrapper wraps a face payment.
        /// </summary>
        public bool IsFaceChannel()
        {
            return false;
        }

        /// <summary>
        /// Returns this wrapper's own payment, not the payments of the wrappers added to it.
        /// </summary>
        public IPayment GetPayment()
        {
            return this.payment;
        }


        public void AddThridPayChannelWapper(ThridPayChannelWapper thridPayChannelWapper)
        {
            this.thridPayChannels.Add(thridPayChannelWapper);
        }


        public bool IsChannel(string scanCode)
        {
            // Checks wrappers in the order they were added and stops at the first match. With no
            // wrappers added, every code is rejected.
            foreach (var thridPayChannelWapper in thridPayChannels)
            {
                if (thridPayChannelWapper.IsChannel(scanCode))
                    return true;
            }

            return false;
        }
    }
}
