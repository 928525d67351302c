/*
 * Exposes a native face-detection library to a host as named commands, and loads the stored face
 * features into it at startup. InitializeHost sets up logging and repository mappings and reads
 * the face configuration, which can override the detection thresholds. It then initializes the
 * native library and pushes every stored customer feature into it. ProcessCommand turns a method
 * name and a JSON argument into a call to one private wrapper, and returns that wrapper's response
 * serialized to JSON. Each wrapper maps a native return code of 0 to Result true and any other
 * code to Result false with the code in Msg.
 */
using log4net;
using Newtonsoft.Json;
using PeltaLin.Core;
using PeltaLin.Core.Hosting;
using PeltaLin.Core.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// Acts as a host command, initializer and disposer, so the host drives its whole lifetime:
    /// InitializeHost before any command and DisposeHost at shutdown.
    /// </summary>
    public class PeltaLinFaceDetectServiceCommand : IHostCommand, IHostInitializer, IHostDisposer
    {
        /// <summary>
        /// Releases the native library through the same call the Deinit command uses.
        /// </summary>
        public void DisposeHost()
        {
            PeltaLinFaceDetect.deinit();
        }

        public void InitializeHost()
        {

            // Logging is configured first so that the logger mapped next, and every later log
            // call, has a configuration to work with.
            log4net.Config.XmlConfigurator.Configure();
            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper(), null, true);
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new SystemSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IOwnerRepository>(() => new OwnerRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserBrandNoRuleRepository>(() => new UserBrandNoRuleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ClientContext>(() => new ClientContext(), null, true);
            InstanceFactory.Current.MapDelegate<ICustomerFaceOfflineInfoRepository>(() => new CustomerFaceOfflineInfoRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IApiConfigRepository>(() => new ApiConfigRepository(), null, false);
            // This lookup depends on the IApiConfigRepository mapping registered on the line
            // above, so the two must stay in this order.
            var front = Infrastructure.ObjectsContainer.GetObject<IApiConfigRepository>(false);
            var model = front.GetFaceConfig();
            // The thresholds are overridden only when the face config is open (1) and the platform
            // is 2. Otherwise the static defaults stay in force: probability 0.5, minimum face
            // size 50 and quality control 1.
            if (model.IsOpen == 1 && model.FacePlatform == 2)
            {
                // Each nullable setting is applied only when present, so a missing value keeps its
                // current default instead of becoming zero.
                if(model.prob_threshold.HasValue)
                    prob_threshold = (float)model.prob_threshold.GetValueOrDefault();
                if(model.minfacesize.HasValue)
                    min_face_size = (int)model.minfacesize.GetValueOrDefault();
                quality_control = model.qualityControl;
            }


            // Stored features are pushed only after the native init returns 0, because the library
            // must be ready to accept them. The init result is logged in every case.
            int result = PeltaLinFaceDetect.init();
            if (result == 0)
            {
                var scope = InstanceFactory.Current.GetInstance<ICustomerFaceOfflineInfoRepository>(null, false, null);
                var customerList = scope.GetAll();
                // A null or empty repository result skips the push entirely.
                if (null != customerList && customerList.Count() > 0)
                    FacePushFeatureInit(customerList);
            }
            FaceLog("初始化结果", result.ToString());
        }
        /// <summary>
        /// 功能描述：app初始化时将数据库中已有的特征值推送给GNet
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool FacePushFeatureInit(IEnumerable<CustomerFaceOfflineInfo> list)
        {
            // Rows with an empty feature are skipped; a non-empty value that is not valid Base64
            // is logged and skipped, and the rest are still pushed.
            List<FeatureWithFaceID> faceIdList = new List<FeatureWithFaceID>();

            foreach (var item in list)
            {
                if (!string.IsNullOrEmpty(item.feature))
                {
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
                    // The customer uid becomes the face id, so recognition results name the
                    // customer. feature_length is the decoded byte count, and PushFeature uses it
                    // as the copy length.
                    var model = new FeatureWithFaceID()
                    {
                        feature = feature,
                        feature_length = feature.Length,
                        face_id = item.customerUid.ToString(),
                    };
                    faceIdList.Add(model);
                }
            }
            var requestModel = new AIFaceFeatureRequestModel
            {
                FeatureWithFaceIDs = faceIdList
            };

            // A push failure is only logged at debug level. Startup continues with whatever the
            // native library already holds.
            var response = PushFeature(requestModel);
            if (response != null && !response.Result)
            {
                LoggerFactory.GetLogger().DebugAsync("人脸识别[同步]：推送特征值出错" + response.Msg);
            }
            // Returns true only when the push reports success. An empty list never reaches the
            // native call, so the response's default Result is returned.
            return response?.Result ?? false;
        }

        /// <summary>
        /// Dispatches a host command by exact, case-sensitive method name and returns the wrapper's
        /// response as JSON.
        /// </summary>
        public string ProcessCommand(string method, string argument)
        {
            switch (method)
            {
                case "Detect":
                    // A blank argument returns an empty string rather than JSON, so callers must
                    // handle "" as well as a serialized response.
                    if (string.IsNullOrWhiteSpace(argument))
                        return string.Empty;
                    var detectModel = JsonHelper.ToObject<AIFaceRequestModel>(argument);
                    var detectResponse = Detect(detectModel);
                    return detectResponse.ToJson();
                case "Recognize":
                    if (string.IsNullOrWhiteSpace(argument))
                        return string.Empty;
                    var recognizeModel = JsonHelper.ToObject<AIFaceRequestModel>(argument);
                    var recognizeResponse = Recognize(recognizeModel);
                    return recognizeResponse.ToJson();
                case "GetFeature":
                    if (string.IsNullOrWhiteSpace(argument))
                        return string.Empty;
                    var featureModel = JsonHelper.ToObject<AIFaceRequestModel>(argument);
                    var featureResponse = GetFeature(featureModel);
                    return featureResponse.ToJson();
                case "PushFeature":
                    if (string.IsNullOrWhiteSpace(argument))
                        return string.Empty;
                    var pushModel = JsonHelper.ToObject<AIFaceFeatureRequestModel>(argument);
                    var pushResponse = PushFeature(pushModel);
                    return pushResponse.ToJson();
                case "DeleteFeature":
                    if (string.IsNullOrWhiteSpace(argument))
                        return string.Empty;
                    // The raw argument is used as the face id itself; it is not parsed as JSON.
                    var deletResponse = DeleteFeature(argument);
                    return deletResponse.ToJson();
                // The commands from here down take no argument, and any argument passed to them is
                // ignored.
                case "ClearFeature":
                    var clearResponse = ClearFeature();
                    return clearResponse.ToJson();
                case "GetModelVersion":
                    var modelResponse = GetModelVersion();
                    return modelResponse.ToJson();
                case "GetLibVersion":
                    var libResponse = GetLibVersion();
                    return libResponse.ToJson();
                case "GetFaceVersion":
                    var faceVersionResponse = GetFaceVersion();
                    return faceVersionResponse.ToJson();
                case "Deinit":
                    var deinitResponse = Deinit();
                    return deinitResponse.ToJson();

                // An unknown method name also yields an empty string.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Detects faces without matching them and returns the locations of faces found with a
        /// positive probability.
        /// </summary>
        private PeltaLin.Domain.Objects.AIDetectResponseModel Detect(AIFaceRequestModel model)
        {
            var response = new AIDetectResponseModel();
            if (model == null)
                return response;

            // The native call fills the shared locations field, which has max_face_num slots (1 by
            // default). The same array is reused on every call.
            int result = PeltaLinFaceDetect.detect(
                            model.ImageBase64,
                            max_face_num,
                            prob_threshold,
                            min_face_size,
                            quality_control,
                            locations);
            if (result == 0)
            {
                var faceLocations = new List<FaceLocation>();
                for (int i = 0; i < locations.Length; i++)
                {
                    FaceLocation loc = locations[i];
                    // A slot with a probability of 0 is treated as empty and left out of the
                    // result.
                    if (loc.face_probability > 0)
                    {
                        var location = new FaceLocation
                        {
                            center_x = loc.center_x,
                            center_y = loc.center_y,
                            width = loc.width,
                            height = loc.height,
                            face_probability = loc.face_probability,
                            quality_code = loc.quality_code
                        };
                        faceLocations.Add(location);
                    }
                }

                response.Result = true;
                response.FaceLocation = faceLocations;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸检测失败，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Matches the face in the image against the pushed features and returns a single best face
        /// in response.Face.
        /// </summary>
        private PeltaLin.Domain.Objects.AIDetectFeatureResponseModel Recognize(AIFaceRequestModel model)
        {
            var response = new AIDetectFeatureResponseModel();

            if (model == null ||
                string.IsNullOrWhiteSpace(model.ImageBase64))
                return response;

            var imageBase64 = model.ImageBase64;
            // Feature extraction is switched off here; only matching results are requested.
            bool do_feature = false;
            var locations = new FaceLocation[max_face_num];
            // There is one candidate slot per face per top_k, laid out face by face. With the
            // defaults 1 and 1, this is a single slot.
            var features = new Face[max_face_num * top_k];
            int result = PeltaLinFaceDetect.recognize(imageBase64,
                                         locations,
                                         do_feature,
                                         max_face_num,
                                         prob_threshold,
                                         min_face_size,
                                         quality_control,
                                         top_k,
                                         features);
            if (result == 0)
            {
                int face_index = 0;
                for (int i = 0; i < max_face_num; i++)
                {
                    bool bSetOne = false;
                    int faceCount = 0;
                    for (int k = 0; k < top_k; k++)
                    {
                        // Flat index into the face-major layout. For example, with top_k 3, face
                        // 1's candidate 2 is at 1*3+2 = 5; with the defaults, the only slot is 0.
                        int index = i * top_k + k;
                        Face face = features[index];

                        // Only the first candidate with a positive probability is taken for each
                        // face. When there are several faces, a later face overwrites
                        // response.Face, so the last detected face wins.
                        if (face.location.face_probability > 0 && !bSetOne)
                        {
                            face_index++;
                            bSetOne = true;
                            response.Face = face;
                            response.Result = true;
                        }

                        if (face.score > 0)
                        {
                            faceCount++;
                        }
                    }
                }
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸识别失败，错误码：{0}", result);
            }
            return response;
        }

        /// <summary>
        /// Extracts the feature and location of a face in the image, for example to store or push
        /// it later.
        /// </summary>
        private PeltaLin.Domain.Objects.AIDetectFeatureResponseModel GetFeature(AIFaceRequestModel model)
        {
            var response = new AIDetectFeatureResponseModel();

            if (model == null ||
                string.IsNullOrWhiteSpace(model.ImageBase64))
                return response;

            var imageBase64 = model.ImageBase64;
            // Allocated fresh on each call with one entry per allowed face, so no results carry
            // over between calls.
            var feaWithLocs = new FeatureWithLocation[max_face_num];
            int result = PeltaLinFaceDetect.get_feature(imageBase64,
                                          max_face_num,
                                          prob_threshold,
                                          min_face_size,
                                          quality_control,
                                          feaWithLocs);
            if (result == 0)
            {
                var face_index = 0;
                for (int i = 0; i < feaWithLocs.Length; i++)
                {
                    var location = feaWithLocs[i].location;
                    // A face counts only if it has both a positive probability and a non-empty
                    // feature. When more than one qualifies, the last one is returned.
                    if (location.face_probability > 0 && feaWithLocs[i].feature_length > 0)
                    {
                        response.Result = true;
                        response.FeatureWithLocation = feaWithLocs[i];
                        face_index++;
                    }
                }

                // Finding no face is not an error: Result stays true and Msg carries a localized
                // message. Callers must check FeatureWithLocation or Msg, not only Result.
                if (face_index == 0)
                {
                    response.Result = true;
                    response.Msg = "未检测到人脸".Localize();
                }
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸获取特征值失败，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Copies each feature into a fixed-size block and hands the whole batch to the native
        /// library in one call.
        /// </summary>
        private AIFaceResponseModel PushFeature(AIFaceFeatureRequestModel model)
        {
            LoggerFactory.GetLogger().Debug("人脸推送FaceId:" + DateTime.Now);
            var response = new AIFaceResponseModel();

            // A null model or an empty list returns at once, without touching the native library.
            if (model == null ||
                model.FeatureWithFaceIDs.Count == 0)
                return response;

            var count = model.FeatureWithFaceIDs.Count;
            var faceIds = new FeatureWithFaceID[count];
            for (int i = 0; i < count; i++)
            {
                faceIds[i].face_id = model.FeatureWithFaceIDs[i].face_id;
                // Every feature is sent as a 2048-byte block with length 2048, whatever its
                // decoded size. For example, a 1024-byte feature fills the first 1024 bytes, and
                // the remaining 1024 stay zero.
                faceIds[i].feature = new byte[2048];
                
                Array.Copy(model.FeatureWithFaceIDs[i].feature, faceIds[i].feature, model.FeatureWithFaceIDs[i].feature_length);
                faceIds[i].feature_length = 2048;
            }

            // The element count is passed alongside the array, so the native side reads exactly
            // count entries.
            var result = PeltaLinFaceDetect.push_feature(faceIds, count);
            if (result == 0)
            {
                response.Result = true;
                LoggerFactory.GetLogger().Debug("人脸识别[同步]：成功推送：" + count);
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸推送特征值失败，错误码：{0}", result);
                LoggerFactory.GetLogger().Debug(response.Msg);
            }

            return response;
        }

        /// <summary>
        /// Removes one pushed feature by face id. A blank id returns the default response without a
        /// native call.
        /// </summary>
        private AIFaceResponseModel DeleteFeature(string faceId)
        {
            var response = new AIFaceResponseModel();

            if (string.IsNullOrWhiteSpace(faceId))
                return response;

            LoggerFactory.GetLogger().Debug("人脸删除FaceId:" + faceId);
            var result = PeltaLinFaceDetect.delete_feature(faceId);
            if (result == 0)
            {
                response.Result = true;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸删除特征值失败，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Removes every pushed feature in one native call.
        /// </summary>
        private AIFaceResponseModel ClearFeature()
        {
            var response = new AIFaceResponseModel();
            var result = PeltaLinFaceDetect.clear_feature();
            if (result == 0)
            {
                response.Result = true;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸清空特征值失败，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Reads the model version string from the native library into a caller-supplied buffer.
        /// </summary>
        private AIFaceVersionResponseModel GetModelVersion()
        {
            var response = new AIFaceVersionResponseModel();
            int bufferSize = 10;
            // The native call gets the builder's capacity (10) as the buffer size.
            var buffer = new StringBuilder(bufferSize);
            var result = PeltaLinFaceDetect.get_model_version(buffer, buffer.Capacity);
            if (result == 0)
            {
                var str = buffer.ToString();
                response.ModelVersion = str;
                response.Result = true;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸获取模型版本，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Reads the library version string using the same 10-character buffer scheme.
        /// </summary>
        private AIFaceVersionResponseModel GetLibVersion()
        {
            var response = new AIFaceVersionResponseModel();
            int bufferSize = 10;
            var buffer = new StringBuilder(bufferSize);
            var result = PeltaLinFaceDetect.get_lib_version(buffer, buffer.Capacity);
            if (result == 0)
            {
                var str = buffer.ToString();
                response.ModelVersion = str;
                response.Result = true;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸获取类库版本，错误码：{0}", result);
            }

            return response;
        }

        /// <summary>
        /// Fetches the library and model versions together. Any exception is logged, and the
        /// default response is returned instead.
        /// </summary>
        private AIFaceVersionResponseModel GetFaceVersion()
        {
            var response = new AIFaceVersionResponseModel();
            try
            {

                int bufferSize = 10;
                var buffer = new StringBuilder(bufferSize);
                var buffer1 = new StringBuilder(bufferSize);
                var result = PeltaLinFaceDetect.get_lib_version(buffer, buffer.Capacity);
                var result1 = PeltaLinFaceDetect.get_model_version(buffer1, buffer1.Capacity);
                // Both native calls must succeed. On failure, Msg carries both return codes so the
                // caller can tell which one failed.
                if (result == 0 && result1 == 0)
                {
                    response.LibVersion = buffer.ToString();
                    response.ModelVersion = buffer1.ToString();
                    response.Result = true;
                }
                else
                {
                    response.Result = false;
                    response.Msg = string.Format("人脸获取类库版本，lib_version错误码：{0}; model_version错误码：{1}", result, result1);
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().Error("GetFaceVersion错误日志", ex);
            }
            return response;
        }

        /// <summary>
        /// Frees the native library on request; it is the same call DisposeHost makes at shutdown.
        /// </summary>
        private AIFaceResponseModel Deinit()
        {
            var response = new AIFaceResponseModel();
            var result = PeltaLinFaceDetect.deinit();
            if (result == 0)
            {
                response.Result = true;
            }
            else
            {
                response.Result = false;
                response.Msg = string.Format("人脸资源释放，错误码：{0}", result);
            }

            return response;
        }
        
        /// <summary>
        /// Writes a debug entry with a fixed face-recognition prefix, then the title and message.
        /// </summary>
        private void FaceLog(string title, string message)
        {
            LoggerFactory.GetLogger().Debug(string.Format("[人脸识别]-{0}: {1}", title, message));
        }

        /// <summary>
        /// Number of candidates asked for per face in Recognize, which sizes the features array
        /// there.
        /// </summary>
        private int top_k = 1;
        /// <summary>
        /// Built when the instance is constructed. The static max_face_num is already initialized
        /// by then, so the array has 1 slot.
        /// </summary>
        private FaceLocation[] locations = new FaceLocation[max_face_num];
        private static int max_face_num = 1;
        /// <summary>
        /// These static defaults are shared by every instance. InitializeHost may overwrite them,
        /// and every later detect, recognize and feature call reads them.
        /// </summary>
        private static float prob_threshold = 0.5f;
        private static int min_face_size = 50;
        private static int quality_control = 1;
    }
}
