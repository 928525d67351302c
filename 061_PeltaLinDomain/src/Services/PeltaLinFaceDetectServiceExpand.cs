/*
 * Provides one shared face-recognition helper. On construction it alerts when the platform's face
 * configuration version differs from the local model version. DownLoadFaceMode fetches and unzips
 * the face model. UploadFaceImg posts a customer's face image and feature through SaveFeature,
 * then calls QueryCustomerFaceInfo. That method syncs changed face records page by page through
 * PageQueryCustomerFaceInfo into the local repository and the face engine. The last-query time is
 * stored only when every page succeeds, so a failed sync resumes from the previous time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PeltaLin.Domain.Repositories.Implementations;
using System.Threading;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Persistence;
using PeltaLin.Core.Json;
using PeltaLin.Infrastructure.Helpers;
using PeltaLin.Domain.Services.Implementations;
using System.IO;

namespace PeltaLin.Domain.Services
{
    /// <summary>
    /// 人脸识别服务
    /// </summary>
    public class PeltaLinFaceDetectServiceExpand: IBaseServices
    {
        /// <summary>
        /// Lazy's default mode runs the constructor once under concurrent first access. If the
        /// constructor throws, that exception is cached and rethrown on every access to Instance.
        /// </summary>
        private static readonly Lazy<PeltaLinFaceDetectServiceExpand> lazyInstance = new Lazy<PeltaLinFaceDetectServiceExpand>(() => new PeltaLinFaceDetectServiceExpand());

        /// <summary>
        /// 获取人脸识别服务
        /// </summary>
        public static PeltaLinFaceDetectServiceExpand Instance
        {
            get { return lazyInstance.Value; }
        }
        /// <summary>
        /// Public, so creating an instance directly bypasses Instance and repeats the version
        /// check.
        /// </summary>
        public PeltaLinFaceDetectServiceExpand()
        {
            IApiConfigRepository apiConfigRepository = ObjectsContainer.GetObject<IApiConfigRepository>(false);
            var model = apiConfigRepository.GetFaceConfig();

            // The check runs only for an enabled Posapal configuration; a null config skips it.
            if (model != null && model.IsOpen == 1 && model.FacePlatform == (int)FacePlatform.Posapal)
            {             
                string platformVersion = model.version;              
                string localVersion = PeltaLinFaceDetectService.Instance.FaceModelVersion;
                // An empty local version skips the alert; any other difference raises it,
                // including a null platform version.
                if (!string.IsNullOrWhiteSpace(localVersion) && platformVersion != localVersion)
                {
                    string msg = "银豹人脸识别配置版本号和本地模型版本号不一致".Localize();
                    IMessageController messageController = ObjectsContainer.GetObject<IMessageController>(false);
                    messageController.Alert(msg);
                    LoggerFactory.GetLogger().ErrorAsync(msg);
                }
            }

        }

        /// <summary>
        /// 下载人脸模型
        /// </summary>
        public bool DownLoadFaceMode()
        {
            bool res = false;
            try
            {

                // If this throws, the catch returns false before any download happens.
                AIProductExpandServicesV4.KillProcess();

                string url = "https://ai-models.example/ai_lab/face/common/FAIRecognizer_pc_101_1001.zip";

                string folder = "FAIRecognizer";
                string zipName = "FAIRecognizer_pc_101_1001.zip";
                // The folder name is relative, so it resolves against the current working
                // directory.
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);


                IDownloadServices downloadServices = ObjectsContainer.GetObject<IDownloadServices>(false);
                string dirPath = System.IO.Path.Combine(folder, zipName);
                // The progress callback is empty, so download progress is not reported.
                bool downloadStatus = downloadServices.DownloadFile(url, zipName, dirPath, step =>
                {
                });
                if (downloadStatus)
                {
                    LoggerFactory.GetLogger().Debug($"【人脸模型】下载成功开始解压，解压路径：{folder}");
                    var sucessList = ZipHelper.UnZip(dirPath, folder, "Ai_cv.Peltalin");
                    // True only when at least one entry was extracted; a null list makes the
                    // comparison false.
                    res = sucessList?.Count > 0;

                    LoggerFactory.GetLogger().Debug("【人脸模型】解压成功");
                    Thread.Sleep(0);
                    // The zip is deleted whatever the extract result. If deletion throws, the
                    // catch returns false even after a successful unzip.
                    File.Delete(dirPath);
                }

                return res;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("人脸模型下载失败：", ex);
                return false;
            }
        }



        /// <summary>
        /// 保存特征数据
        /// </summary>
        /// <param name="saveFeatureModel">特征数据</param>
        /// <param name="msg">保存结果</param>
        /// <returns>成功/失败</returns>
        private bool SaveFeature(SaveFeatureRequestModel saveFeatureModel, out string msg)
        {
            // msg stays empty on a null model and on success.
            msg = "";
            if (saveFeatureModel == null)
            {
                return false;
            }

            bool reuslt = false;
            try
            {
                MsMultiPartFormData multiPartForm = new MsMultiPartFormData();
                multiPartForm.AddFormField("channel", saveFeatureModel.channel);
                multiPartForm.AddFormField("thirdPartyType", saveFeatureModel.thirdPartyType);
                multiPartForm.AddFormField("faceLibVersion", saveFeatureModel.faceLibVersion);
                multiPartForm.AddFormField("platformFaceLibVersion", saveFeatureModel.platformFaceLibVersion);
                multiPartForm.AddFormField("useForCustomerAvatar", saveFeatureModel.useForCustomerAvatar.ToString());
                multiPartForm.AddFormField("customerUid", saveFeatureModel.customerUid.ToString());

                // An image is required. A missing or empty one throws, and the catch below turns
                // that into false with the exception text in msg.
                if (saveFeatureModel.imageFile != null && saveFeatureModel.imageFile.Length != 0)
                {
                    DateTime currDate = DateTime.Now;

                    // The file name joins the lowercased account, the customer UID and a timestamp
                    // to the second.
                    var imgName = $"{SecurityContext.Account.Account.ToLower()}_{saveFeatureModel.customerUid}_{currDate.ToString("yyyyMMddHHmmss")}pc.jpg";

                    multiPartForm.AddStreamFile("imageFile", imgName, saveFeatureModel.imageFile);
                }
                else
                {
                    throw new ArgumentException("图片文件不能为空");
                }

                if (!String.IsNullOrEmpty(saveFeatureModel.faceFeature))
                {
                    multiPartForm.AddFormField("faceFeature", saveFeatureModel.faceFeature);
                }

                IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);
                Delegate formDatFallBack = null;
                // The form data is prepared and the signature attached before the request is sent.
                multiPartForm.PrepareFormData();
                multiPartForm.ApiSignature = new StoreApiFromDataApiSignature();
                ApiResult apiResult = this.DoRequest<MsMultiPartFormData, ApiResult>(RemoteServicePaths.ActivedLogServerHost, "/zdwlapi/customerFace/saveFeature", multiPartForm, 30000, ref formDatFallBack);
                // A null result leaves reuslt false and msg empty.
                if (apiResult != null)
                {
                    if (apiResult.Status == ResponseStatus.Success)
                    {
                        reuslt = true;
                    }
                    else
                    {
                        reuslt = false;
                        msg = apiResult.Message;
                        LoggerFactory.GetLogger().ErrorAsync("PeltaLinFaceDetectServiceExpand.SaveFeature出错：" + apiResult.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                reuslt = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("PeltaLinFaceDetectServiceExpand.SaveFeature出错：", ex);
            }

            return reuslt;
        }

        private static IApiSignature GetApiSignature()
        {
            ISystemSettingRepository systemRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);

            // Header-signed without a password only when biometrics are enabled and a passcode is
            // set; otherwise the password variant is used.
            bool enableOpenBioMetric = systemRepository.EqualsValue(SystemSettingKey.EnableBioMetric, "1");
            string biometricPasscode = systemRepository.GetValue(SystemSettingKey.BioMetricPasscode, "");
            if (enableOpenBioMetric && !string.IsNullOrEmpty(biometricPasscode))
            {
                return new StoreApiAccountInHeaderSignature();
            }
            else
            {
                return new StoreApiAccountInHeaderSignatureWithPassword();
            }
        }

        /// <summary>
        /// 分页查询客户最新的人脸数据
        /// </summary>
        /// <param name="queryFaceDataRequestModel">查询客户最新的人脸数据参数</param>
        /// <param name="msg">查询结果</param>
        /// <returns>成功/失败</returns>
        private bool PageQueryCustomerFaceInfo(QueryFaceDataRequestModel queryFaceDataRequestModel, out string msg)
        {
            msg = "";
            if (queryFaceDataRequestModel == null)
            {
                return false;
            }


            bool reuslt = false;
            bool pageFailed = false;
            try
            {
                IStoreApiServices storeApiServices = ObjectsContainer.GetObject<IStoreApiServices>(false);

                Delegate formDatFallBack = null;
                var formData = storeApiServices.DoRequest<ApiResult<QueryFaceDataResponse>>(RemoteServicePaths.ActivedLogServerHost, "/zdwlapi/customerFace/pageQueryCustomerFaceInfo", PeltaLin.Infrastructure.Data.JsonHelper.ToJson(queryFaceDataRequestModel), 30000, ref formDatFallBack, 5120, 2, false, GetApiSignature());
                if (formData != null)
                {
                    if (formData.Status == ResponseStatus.Success)
                    {
                        if (formData.Result?.result?.Count > 0)
                        {
                            var list = formData.Result.result;
                            // deleted 1 means remove and 0 means add or update; records with any
                            // other value are ignored.
                            var deletedFaceData = list.Where(x => x.deleted == 1).ToList();
                            var haveFaceData = list.Where(x => x.deleted == 0).ToList();
                            //有删除数据
                            var customerFaceOfflineInfoRepository = ObjectsContainer.GetObject<ICustomerFaceOfflineInfoRepository>(false);
                            foreach (var item in deletedFaceData)
                            {
                                // The engine feature is dropped only when the local row was
                                // removed.
                                var isSucessDel = customerFaceOfflineInfoRepository.Remove(item.customerUid);
                                if(isSucessDel)
                                PeltaLinFaceDetectService.Instance.DeleteFeature(item.customerUid.ToString());
                            }
                            //有新增/修改数据
                            if (haveFaceData.Count > 0)
                            {
                                // Saved locally first; the push to the face engine happens only
                                // after the save succeeds.
                                var add = customerFaceOfflineInfoRepository.AddBatchCustomerFaceOfflineInfo(haveFaceData);
                                if (add)
                                {
                                    // A page counts as failed unless both the local save and the
                                    // engine push succeed, so the whole sync is fetched again
                                    // next time.
                                    var addsucess = PeltaLinFaceDetectService.Instance.FacePushFeature(haveFaceData);
                                    if (!addsucess)
                                    {
                                        pageFailed = true;
                                    }

                                }
                                else { pageFailed = true; LoggerFactory.GetLogger().DebugAsync("人脸识别[同步]：添加数据出错" + formData.Msg); }
                            }
                        }
                        // Pages are fetched recursively until curPage*pageSize reaches totalSize,
                        // e.g. 3*100 >= 250 stops after page 3. A failed later page fails this
                        // call too, and its msg overwrites this one. If Result is null this throws,
                        // and the catch reports failure.
                        if (formData.Result.curPage * formData.Result.pageSize < formData.Result.totalSize)
                        {
                            // This mutates the caller's request, so afterwards curPage holds the
                            // last page fetched.
                            queryFaceDataRequestModel.curPage += 1;
                            if (!PageQueryCustomerFaceInfo(queryFaceDataRequestModel, out msg)) pageFailed = true;
                        }
                        reuslt = !pageFailed;
                    }
                    else
                    {
                        // A non-success status fails the whole sync, and the server message is
                        // returned in msg.
                        reuslt = false;
                        msg = formData.Message;
                        LoggerFactory.GetLogger().ErrorAsync("PeltaLinFaceDetectServiceExpand.PageQueryCustomerFaceInfo出错：" + formData.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                reuslt = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("PeltaLinFaceDetectServiceExpand.PageQueryCustomerFaceInfo出错：", ex);
            }
            return reuslt;
        }

        /// <summary>
        /// 查询客户最新的人脸数据
        /// </summary>
        /// <param name="msg">查询结果</param>
        /// <returns>成功/失败</returns>
        public bool QueryCustomerFaceInfo(out string msg)
        {
            msg = "";
            IApiConfigRepository apiConfigRepository = ObjectsContainer.GetObject<IApiConfigRepository>(false);
            var model = apiConfigRepository.GetFaceConfig();
            // Unlike the constructor's check, IsOpen is not required here; only the platform must
            // be Posapal.
            if (model != null && model.FacePlatform == (int)FacePlatform.Posapal)
            {
                ISystemSettingRepository systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>(false);
                // Defaults to an empty string before any sync has been recorded.
                string lastQueryTime = systemSettingRepository.GetValue(SystemSettingKey.CustomerFaceLastQueryTime, "");
                QueryFaceDataRequestModel queryFaceDataRequestModel = new QueryFaceDataRequestModel()
                {
                    curPage = 1,
                    faceLibVersion = PeltaLinFaceDetectService.Instance.FaceModelVersion,
                    lastQueryTime = lastQueryTime
                };
                bool synced = PageQueryCustomerFaceInfo(queryFaceDataRequestModel, out msg);
                if (synced)
                {
                    // Stamped with local time after all pages finish, and only when every page
                    // succeeded.
                    systemSettingRepository.Set(SystemSettingKey.CustomerFaceLastQueryTime, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                return synced;
            }
            else
                return false;
        }


        /// <summary>
        /// 上传客户人脸数据
        /// </summary>
        public bool UploadFaceImg(string faceFeature, byte[] imgBytes, Int64 customerUid, out string msg)
        {
            msg = "";

            // platformFaceLibVersion is the local model version prefixed with "Windows_".
            SaveFeatureRequestModel saveFeatureModel = new SaveFeatureRequestModel()
            {
                customerUid = customerUid,
                faceFeature = faceFeature,
                imageFile = imgBytes,
                faceLibVersion = PeltaLinFaceDetectService.Instance.FaceModelVersion,
                platformFaceLibVersion = "Windows_" + PeltaLinFaceDetectService.Instance.FaceModelVersion,
                useForCustomerAvatar = true,
            };
            bool b = SaveFeature(saveFeatureModel, out msg);
            if (b)
            {
                // The sync's message overwrites msg, and its result is ignored; the return value
                // reflects the upload alone.
                QueryCustomerFaceInfo(out msg);
            }
            return b;
        }
    }
}
