/*
 * Wraps a native product-detection library as a host command. InitializeHost registers logging and
 * repositories and starts the native engine. ProcessCommand turns a method name and a JSON
 * argument into one AI* call and serializes the response model back to JSON. DisposeHost or
 * AIDeInit releases the engine. Recognition fills fixed-size buffers through
 * TAIRecognizer.AI_Recognize and splits them per detected box, while the learning calls flatten
 * rectangles into corner quadruples and encode barcodes. Every AI* method turns exceptions into
 * Result and Msg instead of throwing, but InitializeHost rethrows.
 */
namespace PeltaLin.Domain.Services.Implementations.AI
{
    using log4net.Config;
    using Newtonsoft.Json;
    using PeltaLin;
    using PeltaLin.Core;
    using PeltaLin.Core.Hosting;
    using PeltaLin.Domain.Objects;
    using PeltaLin.Domain.Repositories;
    using PeltaLin.Domain.Repositories.Implementations;
    using PeltaLin.Domain.Services.Implementations;
    using PeltaLin.Domain.Services.Implementations.AI;
    using PeltaLin.Infrastructure;
    using PeltaLin.Infrastructure.Data;
    using PeltaLin.Infrastructure.Data.Log;
    using PeltaLin.Infrastructure.Threading;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Implements the host lifecycle: initialize once, run commands through ProcessCommand, then
    /// dispose. The AI* methods expect InitializeHost to have started the native engine; the native
    /// side reports a not-initialized status code otherwise.
    /// </summary>
    public class AIRecognitionWithBorderCommand : IHostCommand, IHostInitializer, IHostDisposer
    {
        /// <summary>
        /// Number of ranked candidate categories requested per detected box. It is multiplied into
        /// the sizes of the category and score buffers in AIRecognize.
        /// </summary>
        private static int topk = 5;
        /// <summary>
        /// Handed to AI_Init as the native worker thread count.
        /// </summary>
        private int num_threads = 4;
        //识别置信度阀值
        private float category_threshold = 0.0f;
        /// <summary>
        /// Encoding name given to AIRecognizerUtils when strings are packed for, or read back from,
        /// native byte buffers.
        /// </summary>
        private static string str_ec = "utf8";
        /// <summary>
        /// Fixed byte width of one category slot in the recognition buffer, and the base of the
        /// 54-byte image-id slot in AIGetImageIds.
        /// </summary>
        private static int category_str_length = 50;
        /// <summary>
        /// Upper bound on boxes the recognition buffers are sized for: 128*4 = 512 ints for boxes,
        /// 128*5*50 = 32000 category bytes and 128*5 = 640 scores.
        /// </summary>
        private static int max_det_num = 128;
        #region Command相关

        /// <summary>
        /// Registers the logger and repositories, then starts the native engine. Any failure is
        /// logged and rethrown, so the host sees initialization errors.
        /// </summary>
        public void InitializeHost()
        {
            //log4net日志初始化
            XmlConfigurator.Configure();
            //日志接口映射到实现
            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper());
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new SystemSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IOwnerRepository>(() => new OwnerRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserBrandNoRuleRepository>(() => new UserBrandNoRuleRepository(), null, false);

            InstanceFactory.Current.MapDelegate(() => new ClientContext());
            try
            {
                var systemSettingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>();
                var ownerRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<IOwnerRepository>();
                var owner = ownerRepository.Get(true);
                string root_dir = "TAIRecognizer";
                // The engine's files are expected in a TAIRecognizer folder under
                // PosClientContext.ApplicationPath.
                string full_root_dir = System.IO.Path.Combine(PosClientContext.ApplicationPath, root_dir);
                string user_name = "shared_account";
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_Init(user_name, full_root_dir, this.num_threads);
                // SUCCESS is 1; every other return code is an error.
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    LoggerFactory.GetLogger().InfoAsync(string.Format("AI有边框识别初始化成功！"));
                }
                else
                {
                    string errMessage = "AI无边框识别初始化失败！状态码：" + returnValue;
                    LoggerFactory.GetLogger().ErrorAsync(errMessage);
                    // This exception is caught by the catch block below, so a bad status code is
                    // logged twice: once here and once with the base directory.
                    throw new Exception(errMessage);
                }
            }
            catch (Exception ex)
            {
                string dir = string.Format("目录：{0} ", AppDomain.CurrentDomain.BaseDirectory);
                LoggerFactory.GetLogger().ErrorAsync("AI有边框识别初始化报错失败！" + dir, ex);
                // A bare throw keeps the original stack trace while passing the failure to the
                // host.
                throw;
            }
        }

        /// <summary>
        /// Releases the native engine without a try block, so an exception here reaches the host.
        /// AIDeInit makes the same call but reports errors in a response instead.
        /// </summary>
        public void DisposeHost()
        {
            PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_DeInit();
        }

        /// <summary>
        /// Every method name gets the argument deserialized first, even those that ignore it, such
        /// as AIUpdateModel and AIGetImageCount. The result is always the matching response model
        /// serialized as JSON.
        /// </summary>
        public string ProcessCommand(string method, string argument)
        {
            AIProductScanRequestModel requestModel = JsonHelper.ToObject<AIProductScanRequestModel>(argument);
            switch (method)
            {
                case "AIRecognize":
                    var AIRecognizeResult = AIRecognize(requestModel);
                    return JsonHelper.ToJson(AIRecognizeResult);
                case "AILearnOnline":
                    var AILearnOnlineResult = AILearnOnline(requestModel);
                    return JsonHelper.ToJson(AILearnOnlineResult);
                case "AILearnOffline":
                    var AILearnOfflineResult = AILearnOffline(requestModel);
                    return JsonHelper.ToJson(AILearnOfflineResult);
                case "AIDelete":
                    var AIDeleteResult = AIDelete(requestModel);
                    return JsonHelper.ToJson(AIDeleteResult);
                case "AIUpdateModel":
                    var AIUpdateModelResult = AIUpdateModel();
                    return JsonHelper.ToJson(AIUpdateModelResult);
                case "AISynchronousData":
                    var AISynchronousDataResult = AISynchronousData(requestModel);
                    return JsonHelper.ToJson(AISynchronousDataResult);
                case "AIGetImageIds":
                    var AIGetImageIdsResult = AIGetImageIds();
                    return JsonHelper.ToJson(AIGetImageIdsResult);
                case "AIGetImageCount":
                    var AIGetImageCountResult = AIGetImageCount();
                    return JsonHelper.ToJson(AIGetImageCountResult);
                case "AIDeInit":
                    var AIDeInitResult = AIDeInit();
                    return JsonHelper.ToJson(AIDeInitResult);
            }
            // A method name matching no case (the match is exact and case-sensitive) returns an
            // empty string rather than JSON.
            return string.Empty;
        }
        #endregion

        #region 识别

        /// <summary>
        /// Runs detection and retrieval on one image. Each detected box becomes a response area
        /// with a primary category, the lower-ranked categories in SimilarItems, and log data of
        /// all candidate scores.
        /// </summary>
        public AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // With no request or no image bytes, the response is returned without any native
                // call and without Result being set.
                if (requestModel == null || requestModel.Buffer == null)
                    return responseModel;

                var systemSettingRepository = PeltaLin.Infrastructure.ObjectsContainer.GetObject<ISystemSettingRepository>();
                float AIDetectProductScore;
                // If the setting cannot be parsed, TryParse leaves the threshold at 0. The "0.7"
                // argument is what GetValue is given for a missing key.
                float.TryParse(systemSettingRepository.GetValue(SystemSettingKey.AIDetectProductScore, "0.7"), out AIDetectProductScore);
                // When PosClientContextWelvebex is enabled, the box threshold is raised to at
                // least 0.7. For example, a setting of 0.5 becomes 0.7, and 0.8 stays 0.8.
                if (PosClientContextWelvebex.Enabled && AIDetectProductScore < 0.7f)
                {
                    LoggerFactory.GetLogger().Debug(string.Format("AI-AIDetectProductScore检测阈值{0}；重新赋值:", AIDetectProductScore)+0.7);
                    AIDetectProductScore = 0.7f;
                }
                int det_boxes_num = 0;
                // Box i occupies indices 4i to 4i+3 as xmin, ymin, xmax, ymax, the order read back
                // in the loop below.
                int[] boxes = new int[max_det_num * 4];
                // Category of box i at rank j starts at byte (i*topk + j)*50, one fixed 50-byte
                // slot per candidate.
                byte[] boxes_categories = new byte[max_det_num * topk * category_str_length];
                float[] boxes_categories_scores = new float[max_det_num * topk];
                // det_boxes_num is passed by ref and receives the number of boxes written. The
                // loop below trusts it to stay within max_det_num, or indexing past the buffers
                // ends in the catch block.
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_Recognize(requestModel.Buffer, requestModel.Buffer.Length, topk, AIDetectProductScore, category_threshold, ref det_boxes_num, boxes, boxes_categories, boxes_categories_scores, category_str_length);
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    List<ProductImageRecognitionResponseModel> dataArea = new List<ProductImageRecognitionResponseModel>();
                    for (int i = 0; i < det_boxes_num; i++)
                    {
                        int xmin = boxes[i * 4];
                        int ymin = boxes[i * 4 + 1];
                        int xmax = boxes[i * 4 + 2];
                        int ymax = boxes[i * 4 + 3];
                        ProductImageRecognitionResponseModel oneData = new ProductImageRecognitionResponseModel();
                        // Cuts out the 250 bytes (5 ranks of 50) belonging to box i. For i = 2
                        // that is bytes 500 to 749.
                        byte[] oneItemBoxesCategories = boxes_categories.Skip(i * topk * category_str_length).Take(topk * category_str_length).ToArray();
                        List<string> weightProducts = AIRecognizerUtils.ParseStrs(oneItemBoxesCategories, str_ec);
                        // In study view, or when no category came back, the box is reported with
                        // an empty category, score 0 and no alternatives. DetectResultList and
                        // DetectResultLogs stay unset in that case.
                        if (requestModel.ScanStudyView || weightProducts.Count == 0)
                        {
                            string category = "";
                            float score = (float)0.0;
                            oneData = BuildPoductImageRecognitionResponseModel(xmin, ymin, xmax, ymax, category, score);
                            oneData.SimilarItems = new List<ProductImageRecognitionResponseModel>();
                        }
                        else
                        {
                            //结构如下
                            //检索结果
                            //  1. box
                            //  2. 类别
                            //  3. 置信度
                            List<DetectResult> detectResults = new List<DetectResult>();
                            // Ranks are read in buffer order, and the score of rank jj is taken
                            // from the same position as category jj.
                            for (int jj = 0; jj < topk; jj++)
                            {
                                var score = boxes_categories_scores[i * topk + jj];
                                // Ranks past the parsed category count are skipped. Because this
                                // branch needs at least one category, rank 0 is never skipped, and
                                // oneData exists before any alternative is added.
                                if (jj + 1 > weightProducts.Count)
                                    continue;
                                var category = weightProducts[jj];
                                // The top-ranked category becomes the box's own Barcode and Score.
                                // Each later rank is added to its SimilarItems list.
                                if (jj == 0)
                                {
                                    oneData = BuildPoductImageRecognitionResponseModel(xmin, ymin, xmax, ymax, category, score);
                                    oneData.SimilarItems = new List<ProductImageRecognitionResponseModel>();
                                }
                                else
                                {
                                    ProductImageRecognitionResponseModel oneCateData = BuildPoductImageRecognitionResponseModel(xmin, ymin, xmax, ymax, category, score);
                                    oneData.SimilarItems.Add(oneCateData);
                                }
                                detectResults.Add(new DetectResult
                                {
                                    name = category,
                                    score = score
                                });
                            }
                            oneData.DetectResultList = detectResults;

                            // The log model keeps all topk scores of the box, including scores for
                            // ranks that had no parsed category.
                            DetectResultLogModel detectResultLog = new DetectResultLogModel
                            {
                                box = new int[] { xmin, ymin, xmax, ymax },
                                categories = weightProducts,
                                scores = boxes_categories_scores.Skip(i * topk).Take(topk).ToList(),
                            };
                            oneData.DetectResultLogs = detectResultLog;
                        }

                        dataArea.Add(oneData);
                    }
                    // Success is reported even when no box was detected; ProductAreas is then an
                    // empty list.
                    responseModel.Result = true;
                    responseModel.ProductAreas = dataArea;
                    LoggerFactory.GetLogger().InfoAsync("AI有边框识别成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel));
                }
                else
                {
                    // A native error code only goes to the log; Result stays unset and Msg stays
                    // empty.
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框识别错误失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a bad index, becomes a failed response with a localized
                // message instead of reaching ProcessCommand.
                responseModel.Result = false;
                responseModel.Msg = "AI有边框识别错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框识别错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// Turns corner coordinates into a rectangle of origin and size. For example, (10, 20, 110,
        /// 70) gives X 10, Y 20, width 100, height 50. Both Barcode and IdentityId take the
        /// category string.
        /// </summary>
        private ProductImageRecognitionResponseModel BuildPoductImageRecognitionResponseModel(int xmin, int ymin, int xmax, int ymax, string category, float score)
        {
            string barcode = category;
            ProductImageRecognitionResponseModel oneCateData = new ProductImageRecognitionResponseModel();
            oneCateData.Location = new RectangleF(xmin, ymin, xmax - xmin, ymax - ymin);
            oneCateData.Barcode = barcode;
            oneCateData.IdentityId = category;
            oneCateData.XCoefficient = 1.0f;
            oneCateData.YCoefficient = 1.0f;
            oneCateData.Score = score;
            return oneCateData;
        }
        #endregion

        #region 更新模型
        /// <summary>
        /// Teaches the engine the barcodes the caller assigned to areas of an image. Each kept area
        /// contributes one category and four box ints in the same order.
        /// </summary>
        public AIProductScanResponseModel AILearnOnline(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // A request without image bytes or areas returns without a native call and without
                // setting Result.
                if (requestModel == null || requestModel.Buffer == null || requestModel.ProductAreas == null || requestModel.ProductAreas.Count() == 0)
                    return responseModel;
                List<int> boxes = new List<int>();
                List<string> categories = new List<string>();
                foreach (var item in requestModel.ProductAreas)
                {
                    // Areas with no product or a blank fullBarcode are skipped entirely, which
                    // keeps boxes at exactly four ints per category.
                    if (item.Product == null || string.IsNullOrWhiteSpace(item.Product.fullBarcode))
                        continue;
                    categories.Add(item.Product.fullBarcode);
                    // Reverses the rectangle conversion back to corners. The int casts truncate,
                    // so an X of 10.7 is sent as 10.
                    boxes.Add((int)item.Location.X);
                    boxes.Add((int)item.Location.Y);
                    boxes.Add((int)(item.Location.X + item.Location.Width));
                    boxes.Add((int)(item.Location.Y + item.Location.Height));
                }
                int cx = 0;
                // EncodeStrs packs the categories into one byte array and sets cx, which is then
                // passed as the per-category string length.
                byte[] boxes_categories = AIRecognizerUtils.EncodeStrs(categories, ref cx, str_ec);
                // categories.Count is the box count. If every area was skipped it is 0, and empty
                // arrays are still sent.
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_LearnOnline(requestModel.Buffer, requestModel.Buffer.Length, boxes.ToArray(), boxes_categories, categories.Count, cx);
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync("AI有边框在线修改成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel) + "修改内容：" + JsonHelper.ToJson<List<string>>(categories));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框在线修改失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框在线修改错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框在线修改错误:", ex);
            }
            return responseModel;
        }


        /// <summary>
        /// Same flow as AILearnOnline, but every area is labeled with the request's single BarCode,
        /// and no area is skipped. Even a missing BarCode is added once per area.
        /// </summary>
        public AIProductScanResponseModel AILearnOffline(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                if (requestModel == null || requestModel.Buffer == null || requestModel.ProductAreas == null || requestModel.ProductAreas.Count() == 0)
                    return responseModel;
                List<int> boxes = new List<int>();
                List<string> categories = new List<string>();
                foreach (var item in requestModel.ProductAreas)
                {
                    categories.Add(requestModel.BarCode);
                    boxes.Add((int)item.Location.X);
                    boxes.Add((int)item.Location.Y);
                    boxes.Add((int)(item.Location.X + item.Location.Width));
                    boxes.Add((int)(item.Location.Y + item.Location.Height));
                }
                int cx = 0;
                byte[] boxes_categories = AIRecognizerUtils.EncodeStrs(categories, ref cx, str_ec);
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_LearnOffline(requestModel.Buffer, requestModel.Buffer.Length, boxes.ToArray(), boxes_categories, categories.Count, cx);
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync("AI有边框离线修改成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel) + "修改内容：" + JsonHelper.ToJson<List<string>>(categories));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框离线修改失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框离线修改错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框离线修改错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// Removes one learned entry by IdentityId. A null request throws here and comes back as a
        /// failed response through the catch block.
        /// </summary>
        public AIProductScanResponseModel AIDelete(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_Delete(requestModel.IdentityId);
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync("AI有边框删除成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel) + "删除对象：" + requestModel.IdentityId);
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框删除失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框删除错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框删除错误:", ex);
            }
            return responseModel;
        }
        #endregion

        #region 同步
        /// <summary>
        /// Has the engine rebuild its model from its stored data; needs no request fields.
        /// </summary>
        public AIProductScanResponseModel AIUpdateModel()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_UpdateModel();
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync("AI有边框更新模型成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框更新模型失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框更新模型错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框更新模型错误:", ex);
            }
            return responseModel;
        }

        public AIProductScanResponseModel AISynchronousData(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // IsCoverage and IsSameClientType map to the native coverage and same_client_type
                // flags, in that order.
                int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_SynchronousData(requestModel.IsCoverage,requestModel.IsSameClientType);
                if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync("IsSameClientType="+requestModel.IsSameClientType+"AI有边框同步成功:" + JsonHelper.ToJson<AIProductScanResponseModel>(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI有边框同步失败:" + returnValue);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框同步错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框同步错误:", ex);
            }
            return responseModel;
        }

        #endregion

        #region 主要用于智能学习
        /// <summary>
        /// 获取当前所有已学习图片
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageIds()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // The count is read first because the id buffer must be allocated at its full size
                // before the native call fills it.
                int count = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_GetImageCount();
                // A count of zero or less skips the native read and leaves Result unset; only an
                // info line is logged.
                if (count > 0)
                {
                    // Each entry gets a 54-byte slot, 4 more than a category slot. For 3 images
                    // the buffer is 162 bytes.
                    int imageid_str_length = category_str_length + 4;
                    byte[] buffer = new byte[count * imageid_str_length];
                    int returnValue = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_GetImageIds(buffer, imageid_str_length);
                    if (returnValue == PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.SUCCESS)
                    {
                        responseModel.Result = true;
                        // The filled slots are decoded into one string per learned image.
                        responseModel.ScanResultNameList = AIRecognizerUtils.ParseStrs(buffer, str_ec);
                    }
                    else
                    {
                        LoggerFactory.GetLogger().ErrorAsync("AI有边框获取当前所有已学习图片失败:" + returnValue);
                    }
                }
                else
                {
                    LoggerFactory.GetLogger().Info("AI有边框获取当前所有已学习图片数量为:0");
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框获取当前所有已学习图片错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框获取当前所有已学习图片错误:", ex);
            }
            return responseModel;
        }

        /// <summary>
        /// 获取当前所有已学习图片总数
        /// </summary>
        /// <returns></returns>
        public AIProductScanResponseModel AIGetImageCount()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // A count of zero or less returns silently, with Result unset and StudyImageCount
                // left at its default.
                int count = PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_GetImageCount();
                if (count > 0)
                {
                    responseModel.Result = true;
                    responseModel.StudyImageCount = count;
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
        #endregion

        #region 其他
        /// <summary>
        /// The same release as DisposeHost, reachable as a command. Since AI_DeInit returns
        /// nothing, Result is true whenever it does not throw.
        /// </summary>
        public AIProductScanResponseModel AIDeInit()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                PeltaLin.Domain.Services.Implementations.AI.TAIRecognizer.AI_DeInit();
                responseModel.Result = true;
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI有边框释放环境错误！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI有边框释放环境错误:", ex);
            }
            return responseModel;
        }

        #endregion
    }
}
