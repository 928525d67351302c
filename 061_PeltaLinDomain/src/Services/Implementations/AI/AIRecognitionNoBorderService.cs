/*
 * Drives the borderless AI product recognizer by forwarding each request as JSON to a command
 * running in a separate x64 host process, and handles the local file work around it. Recognition,
 * learning, deletion, counting and de-initialisation go straight through HostManagerRemoteInvoke,
 * which on first use adds the shared model folder to PATH. A model update first backs up the model
 * folder, asks a version service for a download URL, then downloads and unpacks the model. Only
 * after that is the host told to load it, and the backup is restored if anything fails. Backup
 * zips the study images and data file into a per-user, per-device remote folder, and
 * synchronisation downloads that same zip layout, unpacks it and compares model versions before
 * the host call.
 */
namespace PeltaLin.Domain.Services.Implementations.AI
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;

    using PeltaLin.Core;
    using PeltaLin.Core.Hosting;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Helpers;



    /// <summary>
    /// Besides the default archive name, the state is static: the path flag and the model folder
    /// are shared by every instance, so one PATH setup and one folder serve the whole process.
    /// </summary>
    public class AIRecognitionNoBorderService : IAIRecognitionService
    {
        #region 字段

        /// <summary>
        /// 文件路径是否已经初始化
        /// </summary>
        private static bool isInitPath = false;

        /// <summary>
        /// AI学习文件夹
        /// </summary>
        private static string folderPath = Path.Combine(PosClientContext.ApplicationPath, "OAIRecognizer");

        /// <summary>
        /// Default model archive name, which DownloadDefaultMode appends to both the
        /// account-specific and the common download path.
        /// </summary>
        private string fileName = "OAIRecognizer_pc_V4.0.0.zip";

        #endregion

        #region 初始化方法

        public AIProductScanResponseModel AIInit()
        {
            var responseModel = new AIProductScanResponseModel();

            //判断模型文件是否存在
            var isExist = CheckAIFiles();
            // Only the local files are checked and the host process is not contacted, so Result
            // true means the required files exist, not that the model loads.
            responseModel.Result = isExist;
            return responseModel;
        }

        #endregion

        #region 识别

        /// <summary>
        /// 立体识别过程中，使用远程调用客户端服务方法
        /// </summary>
        /// <param name="requestModel">图片请求参数实体对象</param>
        /// <returns>处理结果</returns>
        public AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel)
        {
            // The id only pairs the start and end log lines; a missing RequestId is replaced by a
            // fresh GUID that is not written back to the request.
            string reqIdString = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AIRecognize");
            var result = this.HostManagerRemoteInvoke(requestModel, "AIRecognize");
            LoggerFactory.GetLogger().Info(reqIdString + ":结束调用HostManagerRemoteInvoke识别AIRecognize");

            return result;
        }

        #endregion

        #region AI学习

        /// <summary>
        /// 调用在线AI学习方法
        /// </summary>
        /// <param name="requestModel">系统设置请求参数</param>
        /// <returns>是否成功</returns>
        public AIProductScanResponseModel AILearnOnline(AIProductScanRequestModel requestModel)
        {
            string reqIdString = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AILearnOnline");
            var result = this.HostManagerRemoteInvoke(requestModel, "AILearnOnline");
            LoggerFactory.GetLogger().Info(reqIdString + ":结束调用HostManagerRemoteInvoke识别AILearnOnline");

            return result;
        }

        /// <summary>
        /// 调用离线AI学习方法
        /// </summary>
        /// <param name="requestModel">系统设置请求参数</param>
        /// <returns>是否成功</returns>
        public AIProductScanResponseModel AILearnOffline(AIProductScanRequestModel requestModel)
        {
            string reqIdString = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AILearnOnline");
            var result = this.HostManagerRemoteInvoke(requestModel, "AILearnOffline");
            LoggerFactory.GetLogger().Info(reqIdString + ":结束调用HostManagerRemoteInvoke识别AILearnOnline");

            return result;
        }

        /// <summary>
        /// 调用删除菜式的方法
        /// </summary>
        /// <param name="requestModel">系统设置请求参数</param>
        /// <returns>是否成功</returns>
        public AIProductScanResponseModel AIDelete(AIProductScanRequestModel requestModel)
        {
            // Forwarded without logging; a host error comes back as a failed response from
            // HostManagerRemoteInvoke rather than as an exception.
            var result = this.HostManagerRemoteInvoke(requestModel, "AIDelete");
            return result;
        }

        #endregion


        #region AIModel唯一处理方法
        /// <summary>
        /// 立体识别云端模型
        /// </summary>
        /// <param name="aiProductScanRequestModel"></param>
        /// <returns></returns>
        public AIProductScanResponseModel AIUpdateModel(AIProductScanRequestModel aiProductScanRequestModel)
        {
            string modeVersionWebUpdateTime;
            string updateModeVersion;
            // Backs up the current model folder, then downloads and unpacks the new model; both
            // out values are filled only when this returns true.
            var updateStatus = this.AICheckModeVersion(aiProductScanRequestModel, out modeVersionWebUpdateTime, out updateModeVersion);
            if (updateStatus)
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The host is asked to switch models only after the new files are on disk, and
                // nameof keeps the remote method name equal to AIUpdateModel.
                var remoteModelResult = HostManagerRemoteInvoke(aiProductScanRequestModel, nameof(AIUpdateModel));
                if (remoteModelResult.Result)
                {
                    //模型更新成功
                    AIProductExpandServicesV4.SuccessDeleteBackupFolder();
                    // The version and the cloud change time are stored only after the host
                    // accepted the model, so a failed load leaves the previous values in settings.
                    settingRepository.Set(SystemSettingKey.AI4ModelUpdateVersion, updateModeVersion, "AI4.0模型下载版本");
                    settingRepository.Set(SystemSettingKey.AIModelUpdateWebTime, modeVersionWebUpdateTime, "模型下载云端更改时间");
                    //异步注册模型
                    Task.Factory.StartNew(() =>
                        {
                            // Registration runs on a background task so the caller gets the host's
                            // result without waiting; its exceptions are only logged.
                            try
                            {
                                AIProductExpandServicesV4.AiToolRegister();
                            }
                            catch (Exception ex)
                            {
                                LoggerFactory.GetLogger().ErrorAsync("AI4.0模型下载成功后删除旧模型文件失败", ex);
                            }
                        });
                }
                else
                {
                    //模型更新失败
                    AIProductExpandServicesV4.FailRestoreBackupFolder(AIProductExpandServicesV4.GetAIModeFileName());
                }

                // The host's response is passed back unchanged, whether or not the model loaded.
                return remoteModelResult;
            }

            //失败的话恢复之前的模型
            AIProductExpandServicesV4.FailRestoreBackupFolder(AIProductExpandServicesV4.GetAIModeFileName());
            // Reached when backup, version lookup or download failed; the message asks the user to
            // close the x64 host process before retrying.
            return new AIProductScanResponseModel(){Msg = "请关闭PosPal.ClientHost_x64进程后在操作"};
        }
        #endregion

        #region AI备份

        /// <summary>
        /// 备份图片和库文件
        /// </summary>
        /// <param name="requestModel">传入参数</param>
        /// <returns>结果：成功或失败</returns>
        public AIProductScanResponseModel AIStudyBak(AIProductScanRequestModel requestModel)
        {
            var returnModel = new AIProductScanResponseModel();

            // 判断图片数量
            var imageCountResult = this.AIGetImageCount();
            // At least one study image is required; with a count of 0 or a failed count call
            // nothing is uploaded and the response is returned as constructed.
            var limitPhotoMin = 1;
            if (imageCountResult.Result && imageCountResult.StudyImageCount >= limitPhotoMin)
            {
                // Uploads the zipped images and data file; only a successful upload leads to
                // reporting the device's picture count.
                returnModel.Result = AIStudyUploadBak();
                if (returnModel.Result)
                {
                    // 保存到不但云端，收银员端以各自的机器Id为文件夹保存
                    UpdateDevicePictureCount();
                }
            }

            return returnModel;
        }

        #endregion

        #region 数据同步（恢复）

        /// <summary>
        /// 同步数据
        /// </summary>
        /// <param name="requestModel">同步其他门店</param>
        /// <returns>是否成功</returns>
        public AIProductScanResponseModel AISynchronousData(AIProductScanRequestModel requestModel)
        {
            // The local download, unpacking and version check run first; SynchronousData may set
            // requestModel.IsSameClientType to false, and that same object is then sent to the
            // host.
            var result = SynchronousData(requestModel);
            if (result)
            {
                // 启动AI同步
                var remoteResult = this.HostManagerRemoteInvoke(requestModel, "AISynchronousData");
                return remoteResult;
            }

            // A failed download skips the host call entirely and returns an empty response.
            return new AIProductScanResponseModel();
        }

        #endregion

        #region 获取库里面有多少菜 / 多少图片
        /// <summary>
        /// 获取库里面的菜ID列表 / 返回AIRecognize类里获取AIProductScanRequestModel
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageIds()
        {
            // The new request carries no caller data, and the GUID fallback only tags the log
            // lines.
            var requestModel = new AIProductScanRequestModel();
            string reqIdString = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AIGetImageIds");
            var response = this.HostManagerRemoteInvoke(requestModel, "AIGetImageIds");
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AIGetImageIds");

            return response;
        }

        /// <summary>
        /// 获取库里面的图片总量
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageCount()
        {
            // AIStudyBak and UpdateDevicePictureCount both read StudyImageCount from this
            // response.
            var requestModel = new AIProductScanRequestModel();
            string reqIdString = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AIGetImageCount");
            var response = this.HostManagerRemoteInvoke(requestModel, "AIGetImageCount");
            LoggerFactory.GetLogger().Info(reqIdString + ":开始调用HostManagerRemoteInvoke识别AIGetImageCount");

            return response;
        }
        #endregion

        #region AI反初始化
        /// <summary>
        /// AI反初始化
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIDeInit()
        {
            // Sends an empty request, so the host receives only the model's default field values.
            var requestModel = new AIProductScanRequestModel();
            var response = this.HostManagerRemoteInvoke(requestModel, "AIDeInit");
            return response;
        }
        #endregion

        /// <summary>
        /// 客户端宿主托管远程调用的通用方法
        /// </summary>
        /// <param name="requestModel">图片请求参数实体对象</param>
        /// <param name="invokeMethodName">方法名</param>
        /// <returns>处理结果</returns>
        public AIProductScanResponseModel HostManagerRemoteInvoke(AIProductScanRequestModel requestModel, string invokeMethodName)
        {
            // The static flag makes the PATH setup run once per process; it is set even when
            // InitializeSdk logged a failure, so the setup is not retried.
            if (!isInitPath)
            {
                InitializeSdk(folderPath);
                isInitPath = true;
            }

            try
            {
                // Runs the named method of AIRecognitionNoBorderCommand on the x64 host's main
                // thread; the request travels as one JSON string and the JSON reply is parsed back
                // into the response model.
                var invokeResult = HostManager.RemoteInvoke(
                    tag: "AIRecognitionNoBorderService",
                    isInMainThread: true,
                    commandType: typeof(AIRecognitionNoBorderCommand),
                    method: invokeMethodName,
                    argument: JsonHelper.ToJson(requestModel), // 依次传入方法参数，只能传入一个自定义类型。
                    platform: HostPlatform.X64);
                return JsonHelper.ToObject<AIProductScanResponseModel>(invokeResult);
            }
            catch (Exception ex)
            {
                var errorMessage = ex.Message;
                // Errors raised inside the host arrive wrapped, with a PeerErrorException as the
                // inner exception carrying the host-side message.
                if (ex.InnerException is PeerErrorException)
                {
                    var peerErrorException = ex.InnerException as PeerErrorException;
                    // A host message containing the DLL-load failure text means the native model
                    // files are absent, so the user is told to download the model instead of
                    // seeing the raw error.
                    if (peerErrorException.ErrorMessage.Contains("无法加载 DLL"))
                    {
                        return new AIProductScanResponseModel(){Result = false, Msg = "请先下载AI模型。"};
                    }

                    errorMessage = peerErrorException.ErrorMessage;
                }

                // Every other failure becomes a Result false response carrying the most specific
                // message found, so callers get no exception from this method.
                var responseModel = new AIProductScanResponseModel(){Result = false, Msg = errorMessage};
                return responseModel;
            }
        }

        /// <summary>
        /// 获取云端更新文件夹
        /// </summary>
        /// <returns></returns>
        private string GetUpyunFolderV4()
        {
            //1：（V4.0）快餐模型上传的文件夹；
            //2：（V4.0）生鲜模型上传的文件夹；
            var folderString = string.Empty;
            // Chooses the remote folder for backup upload and sync download: fresh_v4 for the
            // fresh type, snack_v4 for the retail type, and empty for any other type, which
            // AIStudyUploadBak treats as no model selected.
            switch (AIProductExpandServicesV4.AIScanEnumType)
            {
                case AISettingsEnum.AIFreshDllV4:
                    folderString = "fresh_v4";
                    break;
                case AISettingsEnum.AIRetailDllV4:
                    folderString = "snack_v4";
                    break;
            }

            return folderString;
        }

        /// <summary>
        /// 获取模型下载的文件夹
        /// </summary>
        /// <returns></returns>
        private string GetModeDownloadFolder()
        {
            //1：（V4.0）快餐模型上传的文件夹；
            //2：（V4.0）生鲜模型上传的文件夹；
            var folderString = string.Empty;
            // Same choice as GetUpyunFolderV4 but without the _v4 suffix; it is used only to build
            // the default model download path, and any other type yields an empty path segment.
            switch (AIProductExpandServicesV4.AIScanEnumType)
            {
                case AISettingsEnum.AIFreshDllV4:
                    folderString = "fresh";
                    break;
                case AISettingsEnum.AIRetailDllV4:
                    folderString = "snack";
                    break;
            }

            return folderString;
        }

        /// <summary>
        /// 根据条件加载AI的初始化，避免异常
        /// </summary>
        /// <param name="variableValue">文件所在的目录</param>
        private void InitializeSdk(string variableValue)
        {
            try
            {
                string envVariable = Environment.GetEnvironmentVariable("PATH");
                // This is a substring match on the whole PATH, so the folder is appended only when
                // its text appears nowhere; for example a PATH of C:\Windows becomes
                // C:\Windows;<application path>\OAIRecognizer.
                if (!envVariable.Contains(variableValue))
                {
                    // 如果不包含，则添加
                    envVariable += ";" + variableValue;
                    // Changes PATH for the current process only, so native libraries placed in the
                    // model folder can be found by name.
                    Environment.SetEnvironmentVariable("PATH", envVariable);
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AI无边框识别PATH初始化失败！", ex);
            }
        }

        /// <summary>
        /// 上传图片数量
        /// </summary>
        /// <returns></returns>
        private bool UpdateDevicePictureCount()
        {
            var result = false;
            try
            {
                Delegate callback = null;
                // 请求入参
                var storeApiServicesV2 = ObjectsContainer.GetObject<IStoreApiServices>();
                // Asks the host for the study image count again, so the reported figure reflects
                // the state after the backup.
                var response = this.AIGetImageCount();
                var requestModel = new Objects.AI.RequestModels.UpdateDevicePictureCount()
                {
                    deviceId = PosClientContext.DeviceId, pictureCount = response.StudyImageCount
                };
                // The model type is sent only when one is configured; otherwise the field keeps
                // its default.
                var aiModeType = AIProductExpandServicesV4.GetAIModeType();
                if(!string.IsNullOrWhiteSpace(aiModeType))
                {
                    requestModel.modelType = aiModeType;
                }

                var apiResult = storeApiServicesV2.DoRequest<Objects.AI.RequestModels.UpdateDevicePictureCount, ApiResult>("http://aitools.example", "Callback/UpdateDevicePictureCount", requestModel, 6000, ref callback);
                // Returns true only for a Success status; other statuses are logged with the
                // service message, and any exception yields false.
                if (apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI4.0跟新图片错误:" + apiResult.Message);
                }
            }
            catch (Exception ex)
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// 检查模型版本
        /// </summary>
        /// <param name="aiProductScanRequestModel"></param>
        /// <param name="modeVersionWebUpdateTime">返回参数：模型文件在网页端的更改时间</param>
        /// <returns>是否下载成功</returns>
        public bool AICheckModeVersion(AIProductScanRequestModel aiProductScanRequestModel,out string modeVersionWebUpdateTime,out string updateModeVersion)
        {
            var updateStatus = false;
            modeVersionWebUpdateTime = "";
            updateModeVersion = "";
            try
            {
                //固定下载目录，用于保存模型文件
                var modeFolder = Path.Combine(PosClientContext.ApplicationPath, AIProductExpandServicesV4.GetAIModeFileName());
                // The backup folder name carries the current local time in yyyyMMddHHmmss form, so
                // each update attempt gets its own backup.
                var backFileName = "OAIRecognizer_Backup_"+ DateTime.Now.ToString("yyyyMMddHHmmss");
                // A missing model folder counts as backed up because there is nothing to preserve;
                // otherwise the backup helper's result decides whether the download may go ahead.
                var backupStatus = modeFolder == null || !Directory.Exists(modeFolder) || AIProductExpandServicesV4.BackupAIRecognizerFolder(modeFolder, backFileName);
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                if (backupStatus)
                {
                    var storeApiServicesV2 = ObjectsContainer.GetObject<IStoreApiServices>();
                    Delegate callback = null;
                    // The model type code depends only on whether the request asks for the fresh
                    // model; every other setting sends the other code.
                    var aiModeVersionRequest = new AiModelVersionRequest()
                    {
                        modelType = aiProductScanRequestModel.AISettingsEnum==AISettingsEnum.AIFreshDllV4? "6" : "12",
                    };
                    // Version label recorded when the default archive is used; it equals the
                    // default archive name without its .zip extension.
                    var defultModelVersion = "OAIRecognizer_pc_V4.0.0";
                    var apiResult = storeApiServicesV2.DoRequest<AiModelVersionRequest, ApiResult<AiModelVersionResponse>>("http://aitools.example", "Callback/GetAiModelVersion", aiModeVersionRequest, 6000, ref callback);
                    // A failed status or an empty result falls back to the default model download
                    // rather than ending the update.
                    if (apiResult.Status == ResponseStatus.Success && apiResult.Result !=null)
                    {
                        var aiModeVersionResponse = apiResult.Result;
                        if(!string.IsNullOrWhiteSpace(aiModeVersionResponse.downloadUrl))
                        {
                            updateStatus = this.DownloadModeAndUpdate(aiModeVersionResponse.downloadUrl, out modeVersionWebUpdateTime);
                            if (updateStatus)
                            {
                                // The label follows the service's latest version, e.g.
                                // latestVersion 4.1.0 gives OAIRecognizer_pc_V4.1.0, and it is
                                // applied only when that download succeeded.
                                defultModelVersion = "OAIRecognizer_pc_V" + apiResult.Result.latestVersion;
                            }
                        }
                        else
                        {
                            // The service answered but offered no URL, so the account-specific or
                            // common default archive is tried.
                            updateStatus = this.DownloadDefaultMode(out modeVersionWebUpdateTime);
                        }
                    }
                    else
                    {
                        //增加默认模型下载方案
                        updateStatus = this.DownloadDefaultMode(out modeVersionWebUpdateTime);
                    }
                    if (updateStatus)
                    {
                        // updateModeVersion stays empty on failure, and AIUpdateModel stores it
                        // only after a success.
                        updateModeVersion = defultModelVersion;
                    }
                }
                else
                {
                    updateStatus = false;
                    LoggerFactory.GetLogger().ErrorAsync("备份OAIRecognizer文件夹失败;");
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the backup, the request or the download, ends with
                // false, which makes AIUpdateModel restore the backup.
                LoggerFactory.GetLogger().ErrorAsync("下载模型失败失败;", ex);
                updateStatus = false;
            }
            return updateStatus;
        }

        /// <summary>
        /// 下载模型，并且更新文件
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private bool DownloadModeAndUpdate(string url,out string modeVersionWebUpdateTime)
        {
            var result = false;
            modeVersionWebUpdateTime = "";
            try
            {
                LoggerFactory.GetLogger().DebugAsync($"开始下载模型，下载地址：{url}");
                // The model folder is created on demand so a first download has somewhere to land.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
                // The local archive takes its name from the last URL segment; a URL ending in
                // common/OAIRecognizer_pc_V4.0.0.zip is saved as OAIRecognizer_pc_V4.0.0.zip
                // inside the model folder.
                var saveFileName = Path.GetFileName(url);
                var filePath = Path.Combine(folderPath, saveFileName);
                DownloadResponseModel fileInfo = null;
                var downloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                // Progress reports are ignored, and fileInfo supplies the remote file's
                // last-modified time used below.
                result = downloadServices.DownloadFile(url, saveFileName, filePath, step => { }, out fileInfo);
                if (result)
                {
                    //下载文件，并且更新文件，必须先杀掉进程，否则会无法取消AI模型文件
                    AIProductExpandServicesV4.KillProcess();
                    // The archive is unpacked into the model folder, with ModeDownloadTmpFolder
                    // passed to the helper as its intermediate folder.
                    var unZipList = ZipHelper.UnZip(filePath, folderPath,
                        AIProductExpandServicesV4.ModeDownloadTmpFolder);
                    // The return value reflects the download alone; an extraction that lists no
                    // files leaves the archive on disk and the timestamp empty, yet still returns
                    // true.
                    if (unZipList.Count > 0)
                    {
                        LoggerFactory.GetLogger().Debug($"模型下载成功开始解压覆盖路径：{folderPath}；文件个数：{unZipList.Count}");
                        // Formatted as yyyy-MM-dd HH:mm:ss, or null when the download reported no
                        // remote modification time.
                        modeVersionWebUpdateTime = fileInfo?.RemoteFileLastModifyTime?.ToString("yyyy-MM-dd HH:mm:ss");
                        File.Delete(filePath);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// 检查AI文件是否存在
        /// </summary>
        /// <returns></returns>
        private bool CheckAIFiles()
        {
            // All five entries must exist directly in the model folder; one missing file makes the
            // result false, and the loop still checks the rest.
            var files = new[]{"ct","mb","mx","OAIRecognizer.dll","tbb.dll"};
            var isExist = true;
            foreach (var exeFile in files)
            {
                if (!File.Exists(Path.Combine(folderPath,exeFile)))
                {
                    isExist = false;
                }
            }

            return isExist;
        }

        /// <summary>
        /// Downloads the default archive from the account's own folder, falls back to the common
        /// folder if that fails, and records in AIModelProjectVersion which path was taken.
        /// </summary>
        private bool DownloadDefaultMode(out string modeVersionWebUpdateTime)
        {
            var result = false;
            modeVersionWebUpdateTime = "";
            try
            {
                var settingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The path segments are the model folder, the lower-cased account and the archive
                // name, e.g. account ABC with the retail type gives
                // ai_lab/snack/abc/OAIRecognizer_pc_V4.0.0.zip.
                var uopFileName = $"ai_lab/{this.GetModeDownloadFolder()}/{SecurityContext.Account.Account.ToLower()}/{this.fileName}";
                var url = $"https://aimodel.example/{uopFileName}";
                result = this.DownloadModeAndUpdate(url,out modeVersionWebUpdateTime);
                if (!result)
                {
                    uopFileName = $"ai_lab/{this.GetModeDownloadFolder()}/common/{this.fileName}";
                    url = $"https://aimodel.example/{uopFileName}";
                    result = this.DownloadModeAndUpdate(url, out modeVersionWebUpdateTime);
                    // 0 is written after trying the common archive even if that download also
                    // failed, while 1 marks a successful account-specific download.
                    settingRepository.Set(SystemSettingKey.AIModelProjectVersion, "0", "AI模型是否有定制");
                }
                else
                {
                    settingRepository.Set(SystemSettingKey.AIModelProjectVersion, "1", "AI模型是否有定制");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, and result keeps the value the last completed
                // download gave it.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 图片上传到又拍云备份信息
        /// </summary>
        /// <returns>结果：成功或失败</returns>
        private bool AIStudyUploadBak()
        {
            var pictureResult = false;

            try
            {
                // 创建临时文件夹，用于存放待压缩的文件
                var cachedTemporaryFileName = "temp.zip";
                // temp.zip sits beside the temp folder rather than inside it, so compressing temp
                // does not pull the archive into itself.
                var cachedTemporaryFile = Path.Combine(folderPath, cachedTemporaryFileName);
                var imgFolderPath = Path.Combine(folderPath, "images");
                var aiModelFilePath = Path.Combine(folderPath, "d");

                // ./AI/temp/d ./AI/temp/images/xx.jpg d且不是文件夹
                var tempFilePath = Path.Combine(folderPath, "temp");
                // The staging layout is temp/d plus temp/images/<files>, the same temp folder that
                // SynchronousData later unpacks into.
                var tempImgFilePath = Path.Combine(folderPath, "temp/images");
                if (!Directory.Exists(tempFilePath))
                {
                    Directory.CreateDirectory(tempFilePath);
                }

                if (!Directory.Exists(tempImgFilePath))
                {
                    Directory.CreateDirectory(tempImgFilePath);
                }

                // 复制AI的模型文件
                File.Copy(aiModelFilePath, Path.Combine(tempFilePath, "d"), true);

                // 填入图片的数组
                var filePicsPath = Directory.GetFiles(imgFolderPath);
                // Every top-level file in images is copied flat into temp/images, overwriting
                // same-named files from an earlier run; subfolders are not copied.
                foreach (var filePic in filePicsPath)
                {
                    // 获取图片的名称
                    var picName = Path.GetFileName(filePic);
                    // 图片存储的目录
                    var savePath = Path.Combine(tempImgFilePath, picName);
                    File.Copy(filePic, savePath, true);
                }

                // 记录当前版本到json文件
                var config = new ScanModeConfig() { version = AIProductExpandServicesV4.GetCurrentAIModeVersion() };
                // model.config records the current model version so a device that syncs this
                // backup can compare it with its own.
                File.WriteAllText(Path.Combine(tempFilePath, "model.config"), JsonHelper.ToJson(config));

                // Success is judged by whether the zip exists afterwards, not by a return value.
                ZipHelper.CompressFolder3(tempFilePath, cachedTemporaryFile);
                if (File.Exists(cachedTemporaryFile))
                {
                    // 开始压缩完上传到又拍云
                    var upyunFolder = this.GetUpyunFolderV4();
                    // With no model type selected the method returns false before uploading,
                    // leaving temp and temp.zip in place.
                    if (string.IsNullOrWhiteSpace(upyunFolder))
                    {
                        LoggerFactory.GetLogger().DebugAsync("检查到暂未选择AI识别模型");
                        return false;
                    }
                   
                    // The remote path is home/<type folder>/<user id>/<device id>/, the same shape
                    // SynchronousData downloads from.
                    var remoteFolderPath = string.Format("home/{0}/{1}/{2}/", upyunFolder,
                        SecurityContext.Account.UserId, PosClientContext.DeviceId);

                    // The whole zip is read into memory and uploaded under the name temp.zip.
                    var image = new CollectAIImage()
                    {
                        ImageName = cachedTemporaryFileName,
                        ImagePath = remoteFolderPath,
                        ImageBuffer = File.ReadAllBytes(cachedTemporaryFile),
                    };
                    var uploadService = new AIBaseServices();

                    uploadService.UploadImage(image);
                    // Only a confirmed upload deletes the zip and the staging folder and reports
                    // success; otherwise both remain on disk.
                    if (image.IsUpload)
                    {
                        GC.Collect();

                        // 删除缓存在temp文件夹的压缩文件
                        File.Delete(cachedTemporaryFile);
                        // 再删除temp文件夹
                        Directory.Delete(tempFilePath, true);

                        pictureResult = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing source file or images folder, gives false, and
                // only the stack trace is logged.
                LoggerFactory.GetLogger().ErrorAsync("AIStudyUploadBak失败！" + ex.StackTrace);
            }

            return pictureResult;
        }

        /// <summary>
        /// 更新识别AI菜品字典表
        /// </summary>
        /// <returns>响应结果 成功或失败</returns>
        private bool SynchronousData(AIProductScanRequestModel requestModel)
        {
            var returnResult = false;
            try
            {
                var localFileName = "temp.zip";
                var downloadSuccessPathString = string.Empty;

                // 1：（V3.1）菜品下载的文件夹；
                // 2：（V4.0）快餐模型上传的文件夹；
                // 3：（V4.0）生鲜模型上传的文件夹；
                downloadSuccessPathString = $"http://custfile.example/home/{this.GetUpyunFolderV4()}/{requestModel.AISyncUserId}/{requestModel.AISyncDeviceId}/{localFileName}";
                // Saved as temp.zip in the model folder, the same name AIStudyUploadBak uses for
                // its upload zip.
                var localFilePath = Path.Combine(folderPath, localFileName);

                var downloadServices = ObjectsContainer.GetObject<IDownloadServices>();
                // The first attempt uses the sync user and device ids taken from the request.
                var downloadResult = downloadServices.DownloadFile(downloadSuccessPathString, localFileName,
                                                                       localFilePath, step => { });
                // 如果自己的AI数据被清理过了，需要下载旧设备下的数据
                if (!downloadResult && requestModel.SyncStoreType == SyncStoreTypeEnum.MyselfStore)
                {
                    // 1：（V3.1）菜品下载的文件夹；
                    // 2：（V4.0）快餐模型上传的文件夹；
                    // 3：（V4.0）生鲜模型上传的文件夹；
                    downloadSuccessPathString = $"http://custfile.example/home/{this.GetUpyunFolderV4()}/{requestModel.AISyncUserId}/{PosClientContext.OldDeviceId}/{localFileName}";
                    // When syncing the device's own store and the first download fails, the same
                    // user's folder under the old device id is tried.
                    downloadResult = downloadServices.DownloadFile(downloadSuccessPathString, localFileName,
                                                                       localFilePath, step => { });
                }

                if (downloadResult)
                {
                    // 开始解压文件

                    var tempFile = Path.Combine(folderPath, "temp");
                    // Unpacked into the model folder's temp directory, with no intermediate
                    // folder.
                    var unzipFileResult = ZipHelper.UnZip(localFilePath, tempFile, string.Empty);
                    // The version check and the zip deletion happen only when extraction listed
                    // files; otherwise the zip stays on disk.
                    if (unzipFileResult.Count > 0 && File.Exists(localFilePath))
                    {
                        //判断模型正确性
                        if (requestModel !=null && requestModel.IsSameClientType)
                        {
                            //跨设备同步
                            //需要读取model.config确认模型版本。如果端只升级并没有触发模型更新的，识别不到。
                            //如果同步模型大于本机模型版本，立刻更新模型（此时客户端不一致，更新调用模型时候客户端会自动切换同步目录，并不保存为本机）
                            var localModelConfigFile = unzipFileResult.FirstOrDefault(t => Path.GetFileName(t) == "model.config");
                            // Without a model.config in the archive, IsSameClientType is left
                            // unchanged.
                            if (localModelConfigFile != null)
                            {
                                var config = File.ReadAllText(localModelConfigFile);
                                if (!string.IsNullOrWhiteSpace(config))
                                {
                                    var localConfigData = JsonHelper.ToObject<ScanModeConfig>(config);
                                    if (localConfigData != null)
                                    {
                                        //本机模型版本
                                        var localModelVersion = new Version(AIProductExpandServicesV4.GetCurrentAIModeVersion());
                                        //远程（以同步的）模型版本
                                        var remoteModelVersion = new Version(localConfigData.version);
                                        // System.Version compares component by component, so
                                        // remote 4.1.0 against local 4.0.2 is greater and
                                        // IsSameClientType is cleared for the following host call;
                                        // an unparsable version throws and the method returns
                                        // false.
                                        if (remoteModelVersion > localModelVersion)
                                        {
                                            requestModel.IsSameClientType = false;
                                        }
                                    }
                                }
                               
                            }
                        }
                        GC.Collect();
                        File.Delete(localFilePath);
                    }

                    // true means the download succeeded, even if extraction produced nothing or no
                    // version check ran.
                    returnResult = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("SynchronousData失败！" + ex.StackTrace);
            }

            return returnResult;
        }

    }
}
