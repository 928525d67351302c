/*
 * Detects faces in camera frames and identifies them as members, recording each attempt with the
 * server. LoadConfig must run first: it reads the face configuration, decrypts the cloud
 * credentials when flagged, sets the static threshold and billing mode, and builds the static
 * detector and identifier that detection and identification depend on. A frame goes through
 * DetectFace to crop a face. GetCustomerUidFromFace then checks the quota, JPEG-encodes the face,
 * asks the identifier for a match, uploads the image and a recognition record, and raises CallBack
 * or RetryMemberFaceCallBack on the UI thread. The older ProcessStepFrame does detection and
 * identification in one call, and UploadFaceRecord picks the server endpoint by BillType.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Threading;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PeltaLin.Infrastructure.Security;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    ///  人脸识别服务
    /// </summary>
    public class MemberFaceServices : IMemberFaceServices, IBaseServices
    {
        /// <summary>
        /// Static, so it is shared by every instance and set only by LoadConfig; until then it is
        /// null and DetectFace's non-local branch returns false.
        /// </summary>
        private static IFaceDetect faceDetect;
        /// <summary>
        /// Built by CreateFaceIdentify from FacePlatform; its concrete type also decides which
        /// detector DetectFace uses.
        /// </summary>
        private static IFaceIdentify faceIdentify;
        /// <summary>
        /// Raised on the UI thread at background priority, only after a member different from the
        /// previous one is identified.
        /// </summary>
        public Action CallBack;
        /// <summary>
        /// Invoked with false when the no-candidate counter reaches the configured retry count.
        /// </summary>
        public Action<bool> RetryMemberFaceCallBack;
        /// <summary>
        /// Counts identifications that succeeded but returned no candidates; a match does not reset
        /// it, only reaching the retry count does.
        /// </summary>
        private int FaceCount { get; set; } = 0;

        /// <summary>
        /// Key and iv are passed to AESCrypto to decrypt the cloud SecretId and SecretKey in
        /// LoadConfig.
        /// </summary>
        private string key = "AES_KEY_PLACEHOLDER";
        private string iv = "AES_IV_PLACEHOLDER";

        /// <summary>
        /// Does no setup; the detector and identifier exist only after LoadConfig.
        /// </summary>
        public MemberFaceServices()
        {
        }

        // 默认置信度
        private static decimal faceIdentifyConfidence = 70;

        /// <summary>
        /// 0 turns on the local quota check and the quota endpoint; 1 sends records to
        /// addByVipTypeTerminal. It is assigned only for FacePlatform 2, so other platforms keep
        /// the prior value, 0 by default.
        /// </summary>
        private static int BillType { get; set; }

        /// <summary>
        /// Holds the person_id of the latest match, cut at its first underscore.
        /// </summary>
        private string detectedCustomerUid = string.Empty;

        /// <summary>
        /// 上一个人脸UID
        /// </summary>
        private long lastCustomerUid = 0;

        /// <summary>
        /// 加载配置（人脸识别）
        /// </summary>
        public void LoadConfig()
        {
            // When face recognition is off, the detector and identifier keep their previous
            // values, which are null on a first call.
            if(!EnableConfigFace()) return;

            IApiConfigRepository apiConfigRepository = ObjectsContainer.GetObject<IApiConfigRepository>();
            var faceConfig = apiConfigRepository.GetFaceConfig();
            // Only platform 2 updates BillType; a missing bill_type gives 0.
            if (faceConfig != null && faceConfig.FacePlatform == 2) BillType = faceConfig?.bill_type ?? 0;

            // Decrypts the credentials in place on the returned config object, before that object
            // is passed to the detector and identifier constructors.
            if (faceConfig.TecentCloudConfig != null && faceConfig.IsEncrypt == 1)
            {
                var sid = faceConfig.TecentCloudConfig.SecretId;
                var skey = faceConfig.TecentCloudConfig.SecretKey;
                faceConfig.TecentCloudConfig.SecretId = AESCrypto.AESDecryptBase64String(sid, key, iv);
                faceConfig.TecentCloudConfig.SecretKey = AESCrypto.AESDecryptBase64String(skey, key, iv);
            }

            // Replaces the default of 70 with the configured threshold, which is then passed to
            // every IdentifyFace call.
            faceIdentifyConfidence = (decimal)faceConfig.DefaultThreshold;
            var brotherUserService = ObjectsContainer.GetObject<IBrotherUserServices>();
            // The shared user ids reach only TencentCloudFaceIdentifyV3.
            var customerShareUserIds = brotherUserService.QueryCustomerShareUserIds();

            // 构建人脸检测器
            faceDetect = new DefaultFaceDetect(faceConfig);
            // 构建人脸比较器
            faceIdentify = this.CreateFaceIdentify(faceConfig, customerShareUserIds);
        }
        #region 逻辑

        /// <summary>
        /// 是否开启人脸识别配置
        /// </summary>
        /// <returns></returns>
        public bool EnableConfigFace()
        {
            // Reads the configuration afresh on each call, so a change takes effect without
            // reloading.
            IApiConfigRepository apiConfigRepository = ObjectsContainer.GetObject<IApiConfigRepository>();
            var faceConfig = apiConfigRepository.GetFaceConfig();
            // Only IsOpen equal to 1 enables the feature; a null config or any other value returns
            // false.
            if (faceConfig != null && faceConfig.IsOpen ==1)
            {
                return true;
            }

            return false;
       
        }

        /// <summary>
        /// 是否可以进行会员搜索
        /// </summary>
        /// <returns></returns>
        public bool EnableShowMemberSearch()
        {
            // Chinese food mode hides member search whatever the setting is.
            if (PosClientContext.IsChineseFood) return false;
            bool enable = false;

            var sysSettingRepo = ObjectsContainer.GetObject<ISystemSettingRepository>();
            // For pet, leisure, postpartum recovery and baby swimming, search is on unless
            // EnableFace equals "0"; every other industry needs EnableFace to equal "1".
            if(PosClientContext.IndustryVersion == IndustryVersion.Pet || PosClientContext.IndustryVersion == IndustryVersion.Leisure || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.PostpartumRecovery || PosClientContext.SecondIndustryVersion == SecondIndustryVersion.BabySwimming)
            {
                enable = !sysSettingRepo.EqualsValue(SystemSettingKey.EnableFace, "0");
            }
            else
            {
                enable = sysSettingRepo.EqualsValue(SystemSettingKey.EnableFace, "1");
            }
            return enable;
        }

        /// <summary>
        /// 构建人脸检测器
        /// </summary>
        private IFaceDetect CreateFaceDetect(FaceConfigModel faceConfig)
        {
            // Builds the same DefaultFaceDetect that LoadConfig constructs directly.
            IFaceDetect faceDetect = new DefaultFaceDetect(faceConfig);
            return faceDetect;
        }

        /// <summary>
        /// 构建人脸识别器
        /// </summary>
        private IFaceIdentify CreateFaceIdentify(FaceConfigModel faceConfig, IEnumerable<string> customerShareUserIds)
        {
            IFaceIdentify identity = null;
            // A null config or an unknown platform number falls to the default branch, the same
            // identifier as platform 1.
            switch (faceConfig?.FacePlatform)
            {
                case 1:
                    identity = new TencentCloudFaceIdentifyV3(faceConfig, customerShareUserIds);
                    break;
                case 2:
                    identity = new PeltaLinLocalFaceIdentify();
                    break;
                default:
                    identity = new TencentCloudFaceIdentifyV3(faceConfig, customerShareUserIds);
                    break;
            }

            return identity;
        }

        /// <summary>
        /// 记录人脸图片URL
        /// </summary>
        public int addCustomerImageRecognition(AddCustomerImageRecognitionRequestModel requestModel)
        {
            int remainingtimes = 0;
            try
            {
                // The call passes 30000 as its timeout argument. A non-success status or an
                // exception leaves 0, and callers treat only a negative value as an exhausted
                // quota.
                var apiResult = this.DoJavaApiRequest<AddCustomerImageRecognitionRequestModel, ApiResult<AddCustomerImageRecognitionResponseModel>>("peltalin-api2/pos/v1/imageRecognition/addCustomerImageRecognition", requestModel, 30000);
                if (apiResult.Status == ResponseStatus.Success)
                {
                    remainingtimes = apiResult.Result.imageRecognitionRemainingTimes;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取addCustomerImageRecognition失败(ex):" + ex.ToString());
            }

            return remainingtimes;
        }

        /// <summary>
        /// 记录人脸图片URL(搜索上门时上送数据接口)
        /// </summary>
        public bool AddByVipTypeTerminal(AddCustomerImageRecognitionRequestModel requestModel)
        {
            bool result = false;
            try
            {
                // Returns true only for a non-null result with Success status; exceptions are
                // logged and give false.
                var apiResult = this.DoJavaApiRequest<AddCustomerImageRecognitionRequestModel, ApiResult>("peltalin-api2/pos/v1/imageRecognition/addByVipTypeTerminal", requestModel, 30000);
                if (apiResult != null && apiResult.Status == ResponseStatus.Success)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取AddByVipTypeTerminal失败(ex):" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 构建人脸图片base64数据
        /// </summary>
        private void BuildFaceImage(Image image, out byte[] buffer, out String base64)
        {
            // A null image yields an empty buffer and an empty base64 string instead of nulls.
            buffer = new byte[0];
            base64 = string.Empty;
            if (image == null) return;

            using (MemoryStream ms = new MemoryStream())
            {
                // The JPEG bytes are used twice: the raw buffer for the image upload and its
                // base64 form for the identifier.
                image.Save(ms, ImageFormat.Jpeg);
                buffer = ms.ToArray();
            }

            base64 = Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// 检测人脸
        /// </summary>
        public bool DetectFace(Image image, out Image faceImage, out string msg)
        {
            var result = false;
            msg = "";
            faceImage = null;
            try
            {
                // The local platform uses PeltaLinFaceDetectService and adds a minimum face size
                // rule; other platforms use the static faceDetect.
                if (faceIdentify is PeltaLinLocalFaceIdentify)
                {
                    result = PeltaLinFaceDetectService.Instance.DetectFace(image, out faceImage, out msg);
                    // Returns early only when detection failed with a message; a silent failure
                    // still reaches the size check, which is skipped when faceImage is null.
                    if (!result && !string.IsNullOrEmpty(msg)) return result;

                    var syssettingrepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                    var faceDt = syssettingrepository.GetValue(SystemSettingKey.FaceDT, "");
                    if (!string.IsNullOrWhiteSpace(faceDt) && faceImage != null)
                    {
                        float faceDtValue = 0;
                        // An unparsable FaceDT leaves 0, so the size check can never reject.
                        float.TryParse(faceDt, out faceDtValue);
                        // The scale is face width over frame width. For example, FaceDT "30", a
                        // 150-pixel face and a 640-pixel frame give 0.234, and 0.30 > 0.234 sets
                        // the move-closer message and false.
                        var scale = (float)faceImage.Width / (float)image.Width;
                        if (faceDtValue/100 > scale)
                        {
                            msg = "请靠近一点";
                            result = false;
                        }
                    }
                }
                else
                {
                    // A null detector gives false rather than throwing.
                    result = faceDetect?.DetectFace(image, out faceImage)??false;
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes false and is logged.
                result = false;
                LoggerFactory.GetLogger().ErrorAsync("人脸比对失败：" + ex.ToString());
            }
            finally
            {
            }

            return result;
        }

        /// <summary>
        /// Expects an already cropped face. It returns a member uid only when the match differs
        /// from lastCustomerUid, and 0 otherwise. The finally block disposes faceImage on every
        /// path, so the caller must not use it afterwards.
        /// </summary>
        public long GetCustomerUidFromFace(Image faceImage, out string msg)
        {
            long result = 0;
            msg = "";
            
            try
            {
                if (faceImage != null)
                {
                    var syssettingrepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                    // Under BillType 0, a stored count of 0 or less triggers a server call with an
                    // empty request to refresh it; a negative reply stops identification.
                    if (BillType == 0)
                    {
                        decimal faceremainingtimes = 0;
                        decimal.TryParse(syssettingrepository.GetValue(SystemSettingKey.FaceRemainingTimes, "0"),
                            out faceremainingtimes);
                        if (faceremainingtimes <= 0)
                        {
                            var tiemsremaining =
                                addCustomerImageRecognition(new AddCustomerImageRecognitionRequestModel());
                            if (tiemsremaining < 0)
                            {
                                msg = "人脸识别次数已经用完，请到云端充值";
                                // This early return still runs the finally block, so the face
                                // image is disposed.
                                return result;
                            }

                            // Stores the refreshed count even when it is 0, so the next call asks
                            // the server again.
                            syssettingrepository.Set(SystemSettingKey.FaceRemainingTimes, tiemsremaining.ToString(),
                                "人脸检测剩余次数".Localize());
                        }
                    }

                    byte[] buffer;
                    String base64;
                    BuildFaceImage(faceImage, out buffer, out base64);
                    IList<IdentifyItem> items = new List<IdentifyItem>();
                    // flag is a nullable bool: a null identifier gives null, which takes the same
                    // failure branch as false.
                    var flag = faceIdentify?.IdentifyFace(base64 , faceIdentifyConfidence, out items);
                    if (flag==true)
                    {
                        // Only the first returned item is used.
                        if (items.Count > 0)
                        {
                            detectedCustomerUid = items[0].person_id;
                            // For example, a person_id of "12345_2" becomes "12345".
                            if (detectedCustomerUid.Contains("_"))
                            {
                                detectedCustomerUid = detectedCustomerUid.Substring(0,
                                    detectedCustomerUid.IndexOf("_"));
                            }

                            // When the same member is matched again, nothing is uploaded, no
                            // callback fires, and 0 is returned.
                            if (lastCustomerUid.ToString() != detectedCustomerUid)
                            {
                                long _customerUid;
                                // A non-numeric person id is skipped silently: nothing is uploaded
                                // and the result stays 0.
                                if (long.TryParse(detectedCustomerUid, out _customerUid))
                                {
                                    var collectItem = new CollectFaceImage(buffer) {CustomerUid = detectedCustomerUid};
                                    collectItem.UploadImage();
                                    this.UploadFaceRecord(_customerUid, collectItem.FormatPath());
                                    // Updates lastCustomerUid so repeated frames of this member
                                    // are ignored by the check above.
                                    result = lastCustomerUid = _customerUid;
                                    LoggerFactory.GetLogger().DebugAsync("[人脸识别]成功会员Uid:" + _customerUid + "；分值：" +
                                                                         items[0].confidence);
                                    ThreadManager.OnUiThread(() =>
                                    {
                                        CallBack?.Invoke();
                                    }, true, System.Windows.Threading.DispatcherPriority.Background);
                                }
                            }
                        }
                        else
                        {
                            // No candidate: the image is still uploaded and recorded with uid 0,
                            // which gives resultCode 0 in the log.
                            var collectItem = new CollectFaceImage(buffer) {CustomerUid = "0"};
                            collectItem.UploadImage();
                            this.UploadFaceRecord(0, collectItem.FormatPath());
                           
                            FaceCount++;
                            string retryTimes = syssettingrepository.GetValue(SystemSettingKey.FaceRetryTimes, "3");
                            // A non-numeric FaceRetryTimes throws here and is caught by the outer
                            // catch. With the default 3, the third no-candidate result fires the
                            // retry callback and resets the counter.
                            int intRetryTimes = Convert.ToInt32(retryTimes);
                            if (FaceCount == intRetryTimes)
                            {
                                FaceCount = 0;
                                ThreadManager.OnUiThread(() =>
                                {
                                    RetryMemberFaceCallBack?.Invoke(false);
                                }, true, System.Windows.Threading.DispatcherPriority.Background);
                            }
                        }
                    }
                    else
                    {
                        // Reached when identification returned false or the identifier is null;
                        // the attempt is still recorded with uid 0 but does not count toward
                        // retries.
                        LoggerFactory.GetLogger().Debug("[人脸识别]失败，没有识别到会员");
                        var collectItem = new CollectFaceImage(buffer) {CustomerUid = "0"};
                        collectItem.UploadImage();
                        this.UploadFaceRecord(0, collectItem.FormatPath());
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("人脸比对失败：" + ex.ToString());
            }
            finally
            {
                // Disposing here means the caller's face image is unusable after the call.
                if (faceImage != null) faceImage.Dispose();
            }
            return result;
        }

        /// <summary>
        /// 检测人脸
        /// </summary>
        [Obsolete("其他行业有引用，新版请用GetCustomerUidFromFace")]
        public long ProcessStepFrame(Image image, long customerUid, out string msg)
        {
            // Runs DetectFace on the raw frame itself and compares against the caller's
            // customerUid instead of lastCustomerUid. It does not update lastCustomerUid or log
            // the score, and it disposes only the cropped face it created.
            long result = 0;
            msg = "";
            Image faceImage = null;
            try
            {
                // DetectFace's message, such as move closer, is passed out through msg.
                if (DetectFace(image, out faceImage, out msg))
                {
                    if (faceImage != null)
                    {
                        var syssettingrepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                        if (BillType == 0)
                        {
                            decimal faceremainingtimes = 0;
                            decimal.TryParse(syssettingrepository.GetValue(SystemSettingKey.FaceRemainingTimes, "0"),
                                out faceremainingtimes);
                            if (faceremainingtimes <= 0)
                            {
                                var tiemsremaining =
                                    this.addCustomerImageRecognition(new AddCustomerImageRecognitionRequestModel());
                                if (tiemsremaining < 0)
                                {
                                    msg = "人脸识别次数已经用完，请到云端充值";
                                    return result;
                                }

                                syssettingrepository.Set(SystemSettingKey.FaceRemainingTimes, tiemsremaining.ToString(),
                                    "人脸检测剩余次数".Localize());
                            }
                        }

                        byte[] buffer;
                        String base64;
                        BuildFaceImage(faceImage, out buffer, out base64);
                        IList<IdentifyItem> items = new List<IdentifyItem>();
                        var flag = faceIdentify?.IdentifyFace(base64, faceIdentifyConfidence, out items);
                        if (flag==true)
                        {
                            if (items.Count > 0)
                            {
                                detectedCustomerUid = items[0].person_id;
                                if (detectedCustomerUid.Contains("_"))
                                {
                                    detectedCustomerUid = detectedCustomerUid.Substring(0,
                                        detectedCustomerUid.IndexOf("_"));
                                }

                                // customerUid is reused as the parse target, so a successful parse
                                // overwrites the caller's value before it is returned.
                                if (customerUid.ToString() != detectedCustomerUid)
                                {
                                    if (long.TryParse(detectedCustomerUid, out customerUid))
                                    {
                                        var collectItem = new CollectFaceImage(buffer) {CustomerUid = detectedCustomerUid};
                                        collectItem.UploadImage();
                                        this.UploadFaceRecord(customerUid, collectItem.FormatPath());
                                        result = customerUid;
                                        ThreadManager.OnUiThread(() =>
                                        {
                                            CallBack?.Invoke();
                                        }, true, System.Windows.Threading.DispatcherPriority.Background);
                                    }
                                }
                            }
                            else
                            {
                                var collectItem = new CollectFaceImage(buffer) { CustomerUid = "0" };
                                collectItem.UploadImage();
                                this.UploadFaceRecord(0, collectItem.FormatPath());

                                FaceCount++;
                                string retryTimes = syssettingrepository.GetValue(SystemSettingKey.FaceRetryTimes, "3");
                                int intRetryTimes = Convert.ToInt32(retryTimes);
                                if (FaceCount == intRetryTimes)
                                {
                                    FaceCount = 0;
                                    ThreadManager.OnUiThread(() =>
                                    {
                                        RetryMemberFaceCallBack?.Invoke(false);
                                    }, true, System.Windows.Threading.DispatcherPriority.Background);
                                }
                            }
                        }
                        else
                        {
                            var collectItem = new CollectFaceImage(buffer) { CustomerUid = "0" };
                            collectItem.UploadImage();
                            this.UploadFaceRecord(0, collectItem.FormatPath());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("人脸比对失败：" + ex.ToString());
            }
            finally
            {
                // Only the cropped face is disposed; the frame passed in stays owned by the
                // caller.
                if (faceImage != null) faceImage.Dispose();
            }

            return result;
        }

        /// <summary>
        /// 上传记录
        /// </summary>
        private void UploadFaceRecord(long customerUid, string imageUrl)
        {
            // Each request carries exactly one log entry.
            var faceRecordRequest = new AddCustomerImageRecognitionRequestModel
            {
                logs = new List<AddCustomerImageRecognitionLog>(),
            };

            // resultCode is 1 for a positive uid and 0 otherwise; a null UserId is recorded as 0,
            // and each entry gets a fresh uid.
            var logItem = new AddCustomerImageRecognitionLog
            {
                customerUid = customerUid,
                datetime = DateTime.Now,
                resultCode = customerUid > 0 ? 1 : 0,
                userId = Convert.ToInt64(SecurityContext.Account.UserId ?? "0"),
                uid = UIdGenerator.CreateNew(),
                imageUrl = imageUrl
            };
            faceRecordRequest.logs.Add(logItem);
            // Under BillType 0 the returned count is stored, and since a failed call returns 0,
            // the next identification refreshes the count from the server; other BillType values
            // besides 1 send nothing.
            if (BillType == 0)
            {
                int tiemsremaining = this.addCustomerImageRecognition(faceRecordRequest);
                var syssettingrepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                syssettingrepository.Set(SystemSettingKey.FaceRemainingTimes, tiemsremaining.ToString(), "人脸检测剩余次数".Localize());
            }
            else if (BillType == 1)
            {
                this.AddByVipTypeTerminal(faceRecordRequest);
            }
        }
        #endregion
    }
}
