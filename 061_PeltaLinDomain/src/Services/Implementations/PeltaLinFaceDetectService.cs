/*
 * Sends face-detection, feature-extraction, feature-push and recognition requests as JSON text
 * through HostManager.RemoteInvoke to an Android-hosted command. Each response string is parsed
 * into a model, and a freshly constructed model is returned when the call fails or returns
 * nothing. A single shared instance is created lazily under a lock. When the face-AI setting is
 * "1", construction queries the face version and, only if that succeeds, pushes every stored
 * offline customer feature. DetectFace sends an image, takes the first reported face, checks its
 * quality and position, and crops an enlarged rectangle around it.
 */
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Hosting;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class PeltaLinFaceDetectService : IFaceDetect
    {
        /// <summary>
        /// Guards both the lazy creation in Instance and the replacement in Reload, so the two
        /// never run at the same time.
        /// </summary>
        private static readonly object LockObj = new object();

        private static PeltaLinFaceDetectService _instance;
        public static PeltaLinFaceDetectService Instance
        {
            get
            {
                lock (LockObj)
                {
                    if (_instance == null)
                    {
                        _instance = new PeltaLinFaceDetectService();
                    }
                    return _instance;
                }
            }
        }

        public string FaceLibVersion { get; set; }
        public string FaceModelVersion { get; set; }

        private readonly object isScaningObject = new object();
        /// <summary>
        /// The constructor makes remote calls, so creating the instance waits on the version query
        /// and possibly a full feature push. Failed remote calls do not throw here, because
        /// HostManagerRemoteInvoke turns them into an empty response.
        /// </summary>
        public PeltaLinFaceDetectService()
        {
            var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
            //判断是否开启人脸验证服务
            if (systemSettingRepository.EqualsValue(SystemSettingKey.FaceAIOpen, "1", ""))
            {
                var version = GetFaceVersion();
                //判断版本号是否查询成功，成功后再去推送人脸特征值
                if (version != null && version.Result==true)
                {
                    FaceLibVersion = version.LibVersion;
                    FaceModelVersion = version.ModelVersion;
                    var customerFaceOfflineInfoRepository = ObjectsContainer.GetObject<ICustomerFaceOfflineInfoRepository>();
                    var lists = customerFaceOfflineInfoRepository.GetAll();
                    if (lists != null && lists.Count() > 0)
                        FacePushFeature(lists);
                }
            }
        }

        /// <summary>
        /// The constructor runs inside the lock, so any caller of Instance blocks until the new
        /// instance has finished its version query and feature push.
        /// </summary>
        public static void Reload()
        {
            lock (LockObj)
            {
                _instance = new PeltaLinFaceDetectService();
            }
        }

        public bool DetectFace(Image source,out Image newImage)
        {
            newImage = null;
            // A null image returns false without any remote call.
            if (source == null)
                return false;
            //更改为网络请求
            var faceRequestModel = new AIFaceRequestModel
            {
                ImageBase64 = BitmapUtil.BitmapToBase64(source)
            };
            var detectResponseModel = Detect(faceRequestModel);
            if (detectResponseModel.Result && detectResponseModel.FaceLocation.Count>0)
            {
                // When several faces are reported, only the first one is cropped.
                var faceLocation = detectResponseModel.FaceLocation[0];
                newImage = GetFaceImageRect(faceLocation, source);
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Works like the two-argument overload, but it also rejects faces that fail the quality
        /// check or sit too near the edge, and it returns a user message explaining the rejection.
        /// </summary>
        public bool DetectFace(Image source, out Image newImage,out string msg)
        {
            bool flag = false;
            newImage = null;
            msg = "";
            if (source == null)
                return flag;
            //更改为网络请求
            var faceRequestModel = new AIFaceRequestModel
            {
                ImageBase64 = BitmapUtil.BitmapToBase64(source)
            };
            var detectResponseModel = Detect(faceRequestModel);
            if (detectResponseModel.Result && detectResponseModel.FaceLocation.Count > 0)
            {
                var faceLocation = detectResponseModel.FaceLocation[0];
                //qulity_code特征提取质量，0 合格，其他值都不合格
                if (faceLocation.quality_code != 0 && faceLocation.quality_code != -1)
                {
                    msg = GetFaceLocationMsg(faceLocation.quality_code);
                }
                else if (!CheckFaceLocationCenter(source, faceLocation))
                {
                    msg = "请靠中间一点";
                }
                else
                {
                    newImage = GetFaceImageRect(faceLocation, source);
                    flag = true;
                }
            }
            return flag;
        }

        

        public AIDetectResponseModel Detect(AIFaceRequestModel requestModel)
        {
            var reqId = string.IsNullOrEmpty(requestModel.RequestId) ? Guid.NewGuid().ToString() : requestModel.RequestId;
            string json = JsonHelper.ToJson(requestModel);
             // If the response is empty, the caller gets the default-constructed model below
             // rather than null.
             var response = HostManagerRemoteInvoke(json, "Detect");
            AIDetectResponseModel respnseModel = new AIDetectResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIDetectResponseModel>(response);
            return respnseModel;
        }

        public AIDetectFeatureResponseModel GetFeature(AIFaceRequestModel aiFaceRequestModel)
        {
            string json = JsonHelper.ToJson(aiFaceRequestModel);
            var response = HostManagerRemoteInvoke(json, "GetFeature");
            AIDetectFeatureResponseModel respnseModel = new AIDetectFeatureResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIDetectFeatureResponseModel>(response);
            return respnseModel;
        }

        public AIFaceResponseModel PushFeature(AIFaceFeatureRequestModel aiFaceRequestModel)
        {
            string json = JsonHelper.ToJson(aiFaceRequestModel);
            var response = HostManagerRemoteInvoke(json, "PushFeature");
            AIFaceResponseModel respnseModel = new AIFaceResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIFaceResponseModel>(response);
            return respnseModel;
        }

        public AIFaceResponseModel DeleteFeature(string faceId)
        {
            // Unlike the other calls, the face id is sent as the raw payload string, not
            // serialized to JSON.
            var response = HostManagerRemoteInvoke(faceId, "DeleteFeature");
            AIFaceResponseModel respnseModel = new AIFaceResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIFaceResponseModel>(response);
            return respnseModel;
        }

        public AIDetectFeatureResponseModel Recognize(AIFaceRequestModel aiFaceRequestModel)
        {
            string json = JsonHelper.ToJson(aiFaceRequestModel);
            var response = HostManagerRemoteInvoke(json, "Recognize");
            AIDetectFeatureResponseModel respnseModel = new AIDetectFeatureResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIDetectFeatureResponseModel>(response);
            return respnseModel;
        }
        public AIFaceResponseModel ClearFeature()
        {
            // ClearFeature and GetFaceVersion carry no data, so they send an empty payload.
            var response = HostManagerRemoteInvoke(string.Empty , "ClearFeature");
            AIFaceResponseModel respnseModel = new AIFaceResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIFaceResponseModel>(response);
            return respnseModel;
        }

        public AIFaceVersionResponseModel GetFaceVersion()
        {
            var response = HostManagerRemoteInvoke(string.Empty, "GetFaceVersion");
            LoggerFactory.GetLogger().Debug("GetVersion:开始调用HostManagerRemoteInvoke识别Detect结果:" + response);
            AIFaceVersionResponseModel respnseModel = new AIFaceVersionResponseModel();
            if (!string.IsNullOrEmpty(response))
                respnseModel = JsonHelper.ToObject<AIFaceVersionResponseModel>(response);
            return respnseModel;
        }

        #region 私有方法
        /// <summary>
        /// Every remote call goes through here with the same service name, command type and Android
        /// platform. Only the method name and the payload vary. Any exception is logged
        /// asynchronously and replaced by an empty string, which each caller treats as "no
        /// response".
        /// </summary>
        public string HostManagerRemoteInvoke(string requestModel,string invokeMethodName)
        {
            try
            {
                var result = HostManager.RemoteInvoke("PeltaLinFaceDetectService", true, typeof(PeltaLinFaceDetectServiceCommand), invokeMethodName, requestModel, HostPlatform.Android);
                return result;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync($"人脸执行失败方法：{invokeMethodName}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Collects the records that have a feature and sends them all in a single PushFeature
        /// call. The customerUid of each record becomes its face_id, and the decoded byte count
        /// becomes feature_length. The request is still sent if no record qualifies, in which case
        /// the list is empty.
        /// </summary>
        public bool FacePushFeature(IEnumerable<CustomerFaceOfflineInfo> list)
        {
            List<FeatureWithFaceID> listFeatureWithFaceID = new List<FeatureWithFaceID>();
            foreach (var item in list)
            {
                if (!string.IsNullOrEmpty(item.feature))
                {
                    // Convert.FromBase64String throws FormatException on malformed text. Such a
                    // record is logged and skipped, and the rest are still pushed.
                    byte[] feature;
                    try
                    {
                        feature = Convert.FromBase64String(item.feature);
                    }
                    catch (FormatException ex)
                    {
                        LoggerFactory.GetLogger().ErrorAsync("人脸识别[同步]：特征值格式错误 " + item.customerUid, ex);
                        continue;
                    }
                    var faceID = new FeatureWithFaceID
                    {
                        feature = feature,
                        feature_length = feature.Length,
                        face_id = item.customerUid.ToString()
                    };
                    listFeatureWithFaceID.Add(faceID);
                }
            }
            var requestModel = new AIFaceFeatureRequestModel
            {
                FeatureWithFaceIDs = listFeatureWithFaceID
            };
            var response = PushFeature(requestModel);
            // Only an explicit failure is logged. The method returns false both for that case and
            // for a null response.
            if(response!=null && response.Result == false)
            {
                LoggerFactory.GetLogger().DebugAsync("人脸识别[同步]：推送特征值出错" + response.Msg);
            }
            return response?.Result ?? false;
        }

        public Image GetFaceImageRect(FaceLocation faceLocation, Image source)
        {
            if (source == null)
                return null;
            // The detector gives a face centre and size, so the top-left corner is the centre
            // minus half the size. For example, centre (200,150) with size 100×120 gives the
            // rectangle (150,90,100,120). Expanding it by 1.3 gives (135,72,130,156).
            int x = (int)(faceLocation.center_x - faceLocation.width / 2f);
            int y = (int)(faceLocation.center_y - faceLocation.height / 2f);
            Rectangle detailsRect = new Rectangle(x, y, (int)faceLocation.width, (int)faceLocation.height);
            // Enlarging the box by 1.3 keeps the whole head in the crop. The result is not clipped
            // to the image bounds here.
            detailsRect = ExpandRectangle(detailsRect, 1.3);
            var faceImage = BitmapUtil.CaptureBitmap(source, detailsRect);
            return faceImage;
        }

        private bool CheckFaceLocationCenter(Image source, FaceLocation faceLocation)
        {
            bool flag = false;
            // The face centre must lie inside an inner region, with a 12.5% margin on the left and
            // right and a 10% margin at the top and bottom. For a 640×480 image, checkX is 80 and
            // checkY is 48, so the centre x must be in [80,560] and the centre y in [48,432], both
            // bounds inclusive.
            int checkX = (int)(source.Width * 0.125);
            int checkY = (int)(source.Height * 0.1);
            if (faceLocation.center_x >= checkX && faceLocation.center_x <= source.Width - checkX && faceLocation.center_y >= checkY && faceLocation.center_y <= source.Height - checkY)
            {
                flag = true;
            }
            return flag;
        }

        [Localize]
        public string GetFaceLocationMsg(int type)
        {
            string msg = "";
            // Code 0 and any code not listed here return an empty string. Each message is passed
            // through Localize before it is returned.
            switch (type)
            {
                case 0:
                    // 合格，无需消息提示
                    break;
                case 1:
                    msg = "未检测到人脸".Localize();
                    break;
                case 2:
                    msg = "请勿遮挡人脸".Localize();
                    break;
                case 3:
                    msg = "人脸不完整".Localize();
                    break;
                case 4:
                    msg = "请勿侧脸".Localize();
                    break;
                case 5:
                    msg = "人脸模糊".Localize();
                    break;
            }
            return msg;
        }

        public Rectangle ExpandRectangle(Rectangle rect, double scale)
        {
            // A non-positive scale returns the rectangle unchanged. A scale below 1 shrinks the
            // rectangle around the same centre.
            if (scale <= 0)
                return rect;

            // The new size is truncated to an integer. For example, width 101 at scale 1.3 is
            // 131.3, which becomes 131.
            int newWidth = (int)(rect.Width * scale);
            int newHeight = (int)(rect.Height * scale);

            // Shifting the corner by half the growth keeps the centre in place. With a growth of
            // 30 the shift is 15. With an odd growth, the half is truncated, so the centre moves
            // by up to half a pixel.
            int newX = rect.X - (int)((newWidth - rect.Width) / 2.0);
            int newY = rect.Y - (int)((newHeight - rect.Height) / 2.0);

            return new Rectangle(newX, newY, newWidth, newHeight);
        }
        #endregion
    }
}
