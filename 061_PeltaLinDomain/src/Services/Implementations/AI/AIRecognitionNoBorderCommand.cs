/*
 * Wraps a native image-recognition engine behind a string command interface. InitializeHost loads
 * log4net settings, registers the logger and repository factories and starts the engine through
 * OAIRecognizer.AI_Init. ProcessCommand then turns a method name and a JSON argument into a call
 * on one of the public methods, and DisposeHost shuts the engine down. Each public method calls
 * one OAIRecognizer entry point, treats a return status of 1 as success and reports the outcome in
 * a new AIProductScanResponseModel instead of throwing. The static topk field is shared by all
 * instances and is rewritten by every recognition call.
 */
using log4net.Config;
using PeltaLin.Core;
using PeltaLin.Core.Hosting;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations.AI
{
    /// <summary>
    /// AI无边框识别
    /// </summary>
    public class AIRecognitionNoBorderCommand : IHostCommand, IHostInitializer, IHostDisposer
    {
        /// <summary>
        /// Number of candidates requested per recognition. The 5 here holds only until AIRecognize
        /// overwrites it from the AI_Recognize_Top_K setting, and it sizes both result buffers.
        /// </summary>
        private static int topk = 5;
        /// <summary>
        /// Encoding name handed to AIRecognizerUtils.ParseStrs when the native byte buffers are
        /// turned back into strings.
        /// </summary>
        private static string str_ec = "utf8";
        /// <summary>
        /// Fixed byte width reserved for each result name. Buffers are sized as count times this
        /// width, and the width is passed to the native call alongside the buffer.
        /// </summary>
        private static int category_str_length = 50;

        /// <summary>
        /// 表示控制模型训练和识别过程中的并行计算使用的线程数
        /// </summary>
        private int num_threads = 4;
        public void InitializeHost()
        {
            // Loads the log4net configuration before the logger wrapper is mapped, so the log
            // calls below use it.
            XmlConfigurator.Configure();

            // ILogger and ClientContext are mapped with the third argument true, the parameter the
            // other calls name useSingleton, so each resolves to one shared instance. The
            // repositories get a new instance on each resolution.
            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper(), null, true);
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new SystemSettingRepository(), null, useSingleton: false);
            InstanceFactory.Current.MapDelegate<IOwnerRepository>(() => new OwnerRepository(), null, useSingleton: false);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfigRepository(), null, useSingleton: false);
            InstanceFactory.Current.MapDelegate<IUserBrandNoRuleRepository>(() => new UserBrandNoRuleRepository(), null, useSingleton: false);
            InstanceFactory.Current.MapDelegate<ClientContext>(() => new ClientContext(), null, true);

            try
            {
                string datasetPath = "OAIRecognizer";
                // The dataset folder is resolved under PosClientContext.ApplicationPath rather
                // than the working directory, so the engine looks for it next to the application.
                string absoluteDataset = System.IO.Path.Combine(PosClientContext.ApplicationPath, datasetPath);
                string config_prefix = "pal_common";
                // Status 1 is the only success code. Any other value is logged and turned into an
                // exception, so host start-up fails instead of continuing with an engine that did
                // not start.
                var status = OAIRecognizer.AI_Init(config_prefix, absoluteDataset, num_threads);
                if (status == 1)
                    LoggerFactory.GetLogger().InfoAsync(String.Format("AI无边框识别初始化成功！"));
                else
                {
                    var errMsg = "AI无边框识别初始化失败！状态码：" + status;
                    LoggerFactory.GetLogger().ErrorAsync(errMsg);
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
                // The exception thrown for a bad status above also lands here. A failed status is
                // therefore logged twice, once with its code and once with the base directory,
                // before `throw;` rethrows it with its original stack.
                string msg = string.Format("目录：{0} ", AppDomain.CurrentDomain.BaseDirectory);
                LoggerFactory.GetLogger().ErrorAsync("AI无边框识别初始化报错失败！" + msg, ex);
                throw;
            }
            
        }

        public void DisposeHost()
        {
            // Releases the native engine without a try/catch, unlike AIDeInit, so any exception
            // here reaches the host.
            OAIRecognizer.AI_DeInit();
        }

        public string ProcessCommand(string method, string argument)
        {
            // The argument is parsed for every method name, even the ones whose handlers take no
            // request, such as AIUpdateModel, AIGetImageIds, AIGetImageCount and AIDeInit.
            var requestModel = JsonHelper.ToObject<AIProductScanRequestModel>(argument);
            switch (method)
            {
                case "AIRecognize":
                    {
                        var responseModel = AIRecognize(requestModel);
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AILearnOnline":
                    {
                        var responseModel = AILearnOnline(requestModel);
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AILearnOffline":
                    {
                        var responseModel = AILearnOffline(requestModel);
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AIDelete":
                    {
                        var responseModel = AIDelete(requestModel);
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AIUpdateModel":
                    {
                        var responseModel = AIUpdateModel();
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AISynchronousData":
                    {
                        var responseModel = AISynchronousData(requestModel);
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AIGetImageIds":
                    {
                        var responseModel = AIGetImageIds();
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AIGetImageCount":
                    {
                        var responseModel = AIGetImageCount();
                        return JsonHelper.ToJson(responseModel);
                    }
                case "AIDeInit":
                    {
                        var responseModel = AIDeInit();
                        return JsonHelper.ToJson(responseModel);
                    }
                default:
                    // An unrecognized method name yields an empty string rather than a serialized
                    // response.
                    return string.Empty;
            }
        }

        /// <summary>
        /// AI无边框识别
        /// </summary>
        public AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // A missing request or image buffer returns a response with nothing set, without
                // calling the engine or writing a log.
                if (requestModel == null || requestModel.Buffer == null)
                    return responseModel;

                var requestId = requestModel.RequestId;
                LoggerFactory.GetLogger().Info($"【{requestId}】AI无边框开始识别");


                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The setting is reread on each call, and the new value replaces the shared static
                // field that the buffer sizes and threshold below depend on.
                topk = Convert.ToInt32(systemSettingRepository.GetValue(SystemSettingKey.AI_Recognize_Top_K, "5"));

                // The threshold shrinks as more candidates are requested. A topk of 5 gives 1 / (2
                // * 5) = 0.1, and a topk of 2 gives 0.25.
                float score_thresh = 1.0f / (2.0f * topk);
                // With a topk of 5, the name buffer is 5 * 50 = 250 bytes and the score array has
                // 5 slots, and both are filled by the native call.
                byte[] strs = new byte[topk * category_str_length];
                float[] scores = new float[topk];
                int status = OAIRecognizer.AI_Recognize(requestModel.Buffer, requestModel.Buffer.Length, topk, score_thresh, strs, scores, category_str_length);
                if (status == 1)
                {
                    // Names come from decoding the fixed-width byte buffer. Scores are copied from
                    // the float array the engine filled, which always has topk entries.
                    var data = AIRecognizerUtils.ParseStrs(strs, str_ec);
                    responseModel.Result = true;
                    responseModel.ScanResultNameList = data;
                    responseModel.ScanResultScoresList = scores.ToList();

                    LoggerFactory.GetLogger().Info($"【{requestId}】AI无边框识别成功:" + JsonHelper.ToJson(responseModel));
                }
                else
                {
                    // On a failure status, Result and Msg keep the values they had at
                    // construction, and only the log carries the status code.
                    LoggerFactory.GetLogger().Error($"【{requestId}】AI无边框识别失败:" + status);
                }

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框识别错误！".Localize();

                LoggerFactory.GetLogger().Error($"【{requestModel.RequestId}】AI无边框识别错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框在线学习
        /// </summary>
        public AIProductScanResponseModel AILearnOnline(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                if (requestModel == null || requestModel.Buffer == null)
                    return responseModel;

                // Sends the image bytes together with the request's BarCode. Status 1 sets Result,
                // and any other status is only logged.
                int status = OAIRecognizer.AI_LearnOnline(requestModel.Buffer, requestModel.Buffer.Length, requestModel.BarCode);
                if (status == 1)
                {
                    responseModel.Result = true;
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI无边框在线修改失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框在线修改错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框在线修改错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框离线学习
        /// </summary>
        public AIProductScanResponseModel AILearnOffline(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                if (requestModel == null || requestModel.Buffer == null)
                    return responseModel;

                // Follows the same flow as AILearnOnline but goes through the engine's offline
                // entry point. A null request or buffer again returns an untouched response.
                int status = OAIRecognizer.AI_LearnOffline(requestModel.Buffer, requestModel.Buffer.Length, requestModel.BarCode);
                if (status == 1)
                {
                    responseModel.Result = true;
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI无边框离线修改失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框离线修改错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框离线修改错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框删除
        /// </summary>
        public AIProductScanResponseModel AIDelete(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // Removes the entry named by the request's IdentityId. The image buffer is not
                // used here.
                int status = OAIRecognizer.AI_Delete(requestModel.IdentityId);
                if (status == 1)
                {
                    responseModel.Result = true;

                    LoggerFactory.GetLogger().InfoAsync("AI无边框删除成功:" + JsonHelper.ToJson(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI无边框删除失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框删除错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框删除错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框更新模型
        /// </summary>
        public AIProductScanResponseModel AIUpdateModel()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // Needs no request. Status 1 is success, and only then is the response logged at
                // info level.
                int status = OAIRecognizer.AI_UpdateModel();
                if (status == 1)
                {
                    responseModel.Result = true;

                    LoggerFactory.GetLogger().InfoAsync("AI无边框更新模型成功:" + JsonHelper.ToJson(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI无边框更新模型失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框更新模型错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框更新模型错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框同步数据
        /// </summary>
        public AIProductScanResponseModel AISynchronousData(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // IsCoverage and IsSameClientType are passed straight through to the engine, and
                // only the success log records IsSameClientType.
                int status = OAIRecognizer.AI_SynchronousData(requestModel.IsCoverage, requestModel.IsSameClientType);
                if (status == 1)
                {
                    responseModel.Result = true;

                    LoggerFactory.GetLogger().InfoAsync("IsSameClientType=" + requestModel.IsSameClientType + " AI无边框同步成功:" + JsonHelper.ToJson(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI无边框同步失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框同步错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框同步错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框获取当前所有已学习图片
        /// </summary>
        public AIProductScanResponseModel AIGetImageIds()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // The count is fetched first because it sizes the buffer. With zero images, no
                // buffer is allocated and Result is not set, and this is logged at info level
                // rather than as an error.
                int size = OAIRecognizer.AI_GetImageCount();
                if (size > 0)
                {
                    // Each entry here is allotted category_str_length + 4 bytes, so for 3 learned
                    // images the buffer is 3 * 54 = 162 bytes. AI_GetImageIds is given the same
                    // width.
                    int length = category_str_length + 4;
                    byte[] filenames = new byte[size * length];

                    int status = OAIRecognizer.AI_GetImageIds(filenames, length);
                    if (status == 1)
                    {
                        responseModel.Result = true;

                        // Decoded with the same encoding as recognition results and returned in
                        // ScanResultNameList, the same field AIRecognize uses for category names.
                        var data = AIRecognizerUtils.ParseStrs(filenames, str_ec);
                        responseModel.ScanResultNameList = data;
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("AI无边框获取当前所有已学习图片失败:" + status);
                    }
                }
                else
                {
                    LoggerFactory.GetLogger().Info("AI无边框获取当前所有已学习图片数量为:0");
                }

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框获取当前所有已学习图片错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框获取当前所有已学习图片错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框获取当前所有已学习图片总数
        /// </summary>
        public AIProductScanResponseModel AIGetImageCount()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // A count of zero or less leaves Result and StudyImageCount at their constructed
                // values and writes no log.
                int size = OAIRecognizer.AI_GetImageCount();
                if (size > 0)
                {
                    responseModel.Result = true;
                    responseModel.StudyImageCount = size;
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框获取当前所有已学习图片总数错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI有边框获取当前所有已学习图片总数错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// AI无边框释放环境
        /// </summary>
        public AIProductScanResponseModel AIDeInit()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // Makes the same native call as DisposeHost but catches exceptions. Result is set
                // to true as soon as the call returns, because the call reports no status.
                OAIRecognizer.AI_DeInit();
                responseModel.Result = true;
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI无边框释放环境错误！".Localize();

                LoggerFactory.GetLogger().ErrorAsync("AI无边框释放环境错误:", ex);
            }
            return responseModel;
        }
    }
}
