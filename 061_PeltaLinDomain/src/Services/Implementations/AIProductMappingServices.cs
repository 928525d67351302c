/*
 * Matches image-recognition results to products and keeps the learned recognition-to-click mapping
 * in sync with a remote API. GetAIProductMappingV3 builds a ranked list: direct hits from the
 * mapping repository come first, lower-threshold similarity hits follow, and the list is cut to a
 * configured count. For upload, UploadOldAIProductMapping turns mappings into study logs and
 * stores them locally. UploadAIStudyLogs then sends pending logs through AddStudyLogs and marks
 * them sent. QueryAIStudyResultsAndAdd pulls learned results page by page into the local mapping
 * table, and DelAIStudyResult asks the remote side to delete results by key.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Security;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class AIProductMappingServices : IAIProductMappingServices, IBaseServices
    {
        /// <summary>
        /// Returns direct hits tagged AIDataType 0 followed by similarity hits tagged 2, never
        /// longer than the configured top count; a null or empty responseModel gives an empty list
        /// without opening the database connection.
        /// </summary>
        public IEnumerable<Product> GetAIProductMappingV3(List<ProductImageRecognitionResponseModel> responseModel,
            decimal compareScore)
        {
            var listShow = new List<Product>();
            if (responseModel == null || responseModel.Count == 0) return listShow;

            // Every repository call below runs inside this Daily database thread connection, which
            // is disposed when the block ends.
            using (DBThreadConnection.GetThreadConnection(Databases.Daily))
            {
                var aiProductMappingRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                // Becomes true only when the score-filtered lookup for the top candidate returns
                // rows, and then the similarity pass further down is skipped.
                var showFromCorrect = false;
                var showList = new List<Product>();

                //获取100%命中概率数据
                var responseModelMaxScore = responseModel.FirstOrDefault();
                // Only the first element is compared with compareScore and nothing is sorted here,
                // so the first entry is taken as the top candidate. Example: first score 0.95 with
                // compareScore 0.9 takes this branch; first score 0.5 takes the else branch.
                if (responseModelMaxScore != null && (decimal)responseModelMaxScore.Score >= compareScore)
                {
                    showList = aiProductMappingRepository.GetAIProductMapping(responseModelMaxScore, compareScore)?.ToList();
                    if (showList == null || showList.Count == 0)
                    {
                        if (showList == null) showList = new List<Product>();
                        // Fallback when the scored lookup is empty: the overload without a score
                        // is asked, and only its first product is kept.
                        var singleProduct = aiProductMappingRepository.GetAIProductMapping(responseModelMaxScore)?.FirstOrDefault();
                        if (singleProduct != null)
                        {
                            showList.Add(singleProduct);
                        }
                    }
                    else
                    {
                        showFromCorrect = true;
                    }

                }
                else
                {
                    // When the top candidate is below the threshold, every recognized name is
                    // looked up at compareScore instead.
                    var strAIScanProductNames = responseModel.Select(t => t.AIScanProductName)?.ToList();

                    var showList100 = aiProductMappingRepository.GetAIProductMapping(strAIScanProductNames, compareScore)?.ToList();
                    if (showList100 != null && showList100.Count > 0)
                        showList.AddRange(showList100);
                }


                //获取SIM分值数据
                var listCompare = new List<Product>();
                if (!showFromCorrect)
                {
                    //用识别值取sim比对命中数据
                    var strAllAIScanProductNames = responseModel.Select(t => t.AIScanProductName).ToList();
                    // Similarity pass with a fixed 0.1 threshold over all recognized names, run
                    // whenever showList did not come from the scored single-candidate lookup.
                    var listCompare5 = aiProductMappingRepository.GetAIProductMapping(strAllAIScanProductNames, (decimal)0.1)?.ToList();
                    if (listCompare5 != null && listCompare5.Count > 0)
                        listCompare.AddRange(listCompare5);
                }

                //顺序移除，已经添加到showList中的
                var showListBarCodeList = showList.Select(t => t.barcode).ToList();
                // Drops similarity rows whose barcode is already in showList, so a direct hit is
                // not listed twice; duplicates inside either list are kept.
                listCompare = listCompare.Where(t => !showListBarCodeList.Contains(t.barcode)).ToList();

                listCompare.ForEach(t => t.AIDataType = 2);
                showList.ForEach(t => t.AIDataType = 0);
                // Direct hits are added before similarity rows, so the Take below cuts similarity
                // rows first.
                listShow.AddRange(showList);
                listShow.AddRange(listCompare);
                //最终取配置的top个数
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                var top = systemSettingRepository.GetValue(SystemSettingKey.AIImageRecognitionTOPNum, "8");
                var topi = 8;
                // int.TryParse writes 0 into topi when the setting is not a number, so the 8 set
                // above does not survive a failed parse. Example: setting "5" with 3 direct and 4
                // similarity rows keeps all 3 direct rows and the first 2 similarity rows.
                int.TryParse(top, out topi);
                if (listShow?.Count > topi)
                {
                    listShow = listShow.Take(topi).ToList();
                }
            }

            return listShow;
        }

        /// <summary>
        /// True only for a Success status. A null response returns false with msg empty; a failure
        /// status or an exception returns false with its message in msg and a logged error.
        /// </summary>
        public bool AddStudyLogs(AIStudyLogsRequestModel model, out string msg)
        {
            var result = false;
            msg = "";
            try
            {
                var response = this.DoJavaApiRequest<BaseApiModel, ApiResult>("peltalin-api2/pos/v1/aiStudy/addStudyLogs", model);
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
                        LoggerFactory.GetLogger().ErrorAsync("获取AddStudyLogs出错：" + response.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("AddStudyLogs出错：" + ex.Message);
            }

            return result;
        }

        public bool QueryAIStudyResultsAndAdd(QueryAIStudyResultsResquetModel model, out string msg)
        {
            var result = false;
            msg = "";
            try
            {
                // model.currentPage selects the page and is advanced on the same object before the
                // next call, so the caller's model ends on the last page requested.
                var response = this.DoJavaApiRequest<BaseApiModel, ApiResult<AIStudyResultsResponseData>>("peltalin-api2/pos/v1/aiStudy/queryAiStudyResults", model);
                if (response != null)
                {
                    if (response.Status == ResponseStatus.Success)
                    {
                        var data = response.Data;
                        if (data.result?.Count > 0)
                        {
                            var aiProductMappingRepository = ObjectsContainer.GetObject<IAIProductMappingRepository>();
                            var list = new List<AIProductMapping>();
                            foreach (var item in data.result)
                            {
                                // Every row stored here gets FormAPI set to YES, marking it as
                                // pulled from the API; UpdateTime is copied only when the API sent
                                // one.
                                AIProductMapping p = new AIProductMapping()
                                {
                                    Score = item.score,
                                    ClickCount = item.clickCount,
                                    HitCount = item.hitCount,
                                    UserId = item.userId,
                                    FormAPI = (int)YesNo.YES,
                                    StudyReultKey = item.studyReultKey,
                                    ClickResult = item.clickResult,
                                    DetectResult = item.detectResult,

                                };
                                if (item.updateDateTime.HasValue)
                                { p.UpdateTime = item.updateDateTime.Value; }
                                list.Add(p);
                            }

                            // The returned flag reflects this page's replace call; the recursive
                            // call below may overwrite msg.
                            result = aiProductMappingRepository.ReplaceAIProductMapping(list);

                            // Recursion continues while totalSize exceeds the rows covered so far.
                            // Example: totalSize 45, pageSize 20: currPage 1 (45>20) and 2 (45>40)
                            // recurse, currPage 3 (45>60) stops.
                            if (data.totalSize > data.currPage * model.pageSize)
                            {
                                model.currentPage++;
                                QueryAIStudyResultsAndAdd(model, out msg);
                            }

                        }

                    }
                    else
                    {
                        result = false;
                        msg = response.Message;
                        LoggerFactory.GetLogger().ErrorAsync("获取QueryAIStudyResultsAndAdd出错：" + response.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                result = false;
                msg = ex.Message;
                LoggerFactory.GetLogger().ErrorAsync("QueryAIStudyResultsAndAdd出错：" + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Returns true whenever no exception occurs, including when the setting check fails,
        /// nothing is pending or the send fails; false only after a logged exception.
        /// </summary>
        public bool UploadAIStudyLogs()
        {
            try
            {
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // The upload runs only when EqualsValue on ClientConfigFlags with "4" matches NO.
                var flag = systemSettingRepository.EqualsValue(SystemSettingKey.ClientConfigFlags, "4", ((int)YesNo.NO).ToString());
                if (flag)
                {
                    var aiStudyLogRepository = ObjectsContainer.GetObject<IAiStudyLogRepository>();
                    var aiStudyLogsHandle = aiStudyLogRepository.GetAiStudyLogList((int)YesNo.NO);
                    if (aiStudyLogsHandle?.Count() > 0)
                    {
                        var msg = string.Empty;
                        AIStudyLogsRequestModel model = new AIStudyLogsRequestModel();
                        model.statisticsType = StatisticsType.ALL_IN_ON;
                        model.logs = aiStudyLogsHandle.ToList();
                        var aiProductMappingServices = ObjectsContainer.GetObject<IAIProductMappingServices>();
                        var res = aiProductMappingServices.AddStudyLogs(model, out msg);
                        if (res)
                        {
                            foreach (var item in aiStudyLogsHandle)
                            {
                                // Each log gets isSent and sentDateTime before UpdateSent persists
                                // them; this happens only after AddStudyLogs reports success.
                                item.isSent = (int)YesNo.YES;
                                item.sentDateTime = DateTime.Now;

                            }
                            aiStudyLogRepository.UpdateSent(aiStudyLogsHandle.ToList());
                        }


                    }
                }

                return true;
            }
            catch (Exception ex)
            {
              LoggerFactory.GetLogger().ErrorAsync("UploadAIStudyLogs出错",ex);
                return false;
            }
        }

        /// <summary>
        /// True only for a non-null Success response; any other response or a logged exception
        /// gives false.
        /// </summary>
        public bool DelAIStudyResult(List<string> studyReultKeys)
        {
            try
            {
                DelAIStudyResultsResquetModel delModel = new DelAIStudyResultsResquetModel()
                {
                    studyReultKeys = studyReultKeys
                };
                var response = this.DoJavaApiRequest<BaseApiModel, ApiResult>("peltalin-api2/pos/v1/aiStudy/delAiStudyResult", delModel);
                if (response != null && response.Status == ResponseStatus.Success)
                {
                    return true;

                }

                return false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("DelAIStudyResult出错", ex);
                return false;
            }
        }


        /// <summary>
        /// A null or empty list returns false with nothing written. Otherwise the result is false
        /// if the local save fails, else whatever UploadAIStudyLogs returns.
        /// </summary>
        public bool UploadOldAIProductMapping(IEnumerable<AIProductMapping> list,string algorithmVersion)
        {
            var result = false;
            if (list?.Count() > 0)
            {
                //转换为AiStudyLog 
                var systemSettingRepository = ObjectsContainer.GetObject<ISystemSettingRepository>();

                // The model field gets the first label when this setting is "0" (also its default)
                // and the second label for any other value.
                var modelV = systemSettingRepository.GetValue(SystemSettingKey.AIImageRecognitionModel,"0");
             

                var deviceNumber = PosClientContext.DeviceId;
                List<AiStudyLog> aiStudyLogList = new List<AiStudyLog>();
                foreach (var item in list)
                {
                    // The key is the upper-case MD5 hex of algorithmVersion, DetectResult and
                    // ClickResult joined without separator, so mappings with the same three values
                    // get the same key.
                    var msgV = $"{algorithmVersion}{item.DetectResult}{item.ClickResult}";

                    var studyReultKey = MD5Crypto.EncryptOutputHex(msgV).ToUpper();
                    var aiStudyLog = new AiStudyLog()
                    {
                        clickCount = item.ClickCount,
                        clickResult = item.ClickResult,
                        detectResult = item.DetectResult,
                        hitCount = item.HitCount,
                        score = item.Score,
                        userId = item.UserId,
                        algorithmVersion = algorithmVersion,
                        deviceNumber = deviceNumber,
                        model =modelV=="0" ? "生鲜":"散称零食",
                        uid = UIdGenerator.CreateNew(),
                        studyReultKey = studyReultKey,
                        createDateTime = DateTime.Now,
                        updateDateTime = item.UpdateTime


                    };
                    aiStudyLogList.Add(aiStudyLog);
                }

                var aiStudyLogRepository = ObjectsContainer.GetObject<IAiStudyLogRepository>();
                //先存本地上传日志表
                result = aiStudyLogRepository.Add(aiStudyLogList);
                //上传
                if (result)
                {
                    var aiProductMappingServices = ObjectsContainer.GetObject<IAIProductMappingServices>();
                    // The upload reads its logs from the repository rather than from
                    // aiStudyLogList.
                    result = aiProductMappingServices.UploadAIStudyLogs();
                }


            }
            return result;

        }




    }
}
