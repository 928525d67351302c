/*
 * Wraps a native retail image-recognition library behind a string command interface:
 * ProcessCommand turns a JSON argument into a request model, sends it by method name to one
 * handler, and serializes the handler's response model back to JSON. InitializeHost must run
 * first, because it registers the repositories, loads the model for the current tenant, and
 * records the feature length that the registration handlers use to size their buffers. Each
 * handler treats a native status of 1 as success, catches exceptions into a failed response with a
 * localized message, and logs the failure. DisposeHost releases the native library.
 */
using Newtonsoft.Json;

using PeltaLin.AIModule.AIRetailUtils;
using PeltaLin.Core;
using PeltaLin.Core.Hosting;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace PeltaLin.Domain.Services.Implementations
{
    /// <summary>
    /// 散称零食AI处理命令
    /// </summary>
    public class AIProductServicesForRetailCommand : IHostCommand, IHostInitializer, IHostDisposer
    {
        /// <summary>
        /// Thread count and sample capacity are passed to AI_Init once and are not read again.
        /// </summary>
        private int num_threads = 6;
        private int num_max_samples = 40000;
        /// <summary>
        /// Encoding name handed to EncodeStrs and ParseStrs, so ID and barcode bytes sent to the
        /// library and name bytes read back use the same encoding.
        /// </summary>
        private string str_ec = "default";
        /// <summary>
        /// Fixed byte width of each name slot in the flat buffer that AI_Recognize fills.
        /// </summary>
        private int max_cat_len = 512;
        /// <summary>
        /// Static and set only when AI_Init returns 1; if initialization fails or throws it keeps
        /// its default of zero, and later feature buffers are sized from it.
        /// </summary>
        private static int feat_len;
        /// <summary>
        /// Static, so it is shared by all instances; AIRecognize overwrites it from settings on
        /// every call.
        /// </summary>
        private static int topk = 3;

        /// <summary>
        /// Sets up the logger and the repository mappings before the try block, because the model
        /// setup inside it resolves ISystemSettingRepository and IOwnerRepository from the
        /// container.
        /// </summary>
        public void InitializeHost()
        {
            log4net.Config.XmlConfigurator.Configure();

            InstanceFactory.Current.MapDelegate<ILogger>(() => new Log4NetWrapper(), null, true);
            InstanceFactory.Current.MapDelegate<ISystemSettingRepository>(() => new SystemSettingRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IOwnerRepository>(() => new OwnerRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserConfigRepository>(() => new UserConfigRepository(), null, false);
            InstanceFactory.Current.MapDelegate<IUserBrandNoRuleRepository>(() => new UserBrandNoRuleRepository(), null, false);
            InstanceFactory.Current.MapDelegate<ClientContext>(() => new ClientContext(), null, true);

            try
            {
                var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                var ownerRepository = ObjectsContainer.GetObject<IOwnerRepository>();
                var owner = ownerRepository.Get();
                // Model folder under the application path, joined with a Windows-style separator.
                string s_model_dir = "RetailAI\\ct";
                string path = System.IO.Path.Combine(PosClientContext.ApplicationPath, s_model_dir);

                //1表示开启多租户，用户账号，否则为共用
                var multi_size = repository.GetValue(SystemSettingKey.High_More_SiZe_Tenancy, "");
                // A setting of exactly "1" loads a per-account model named by the lower-cased
                // account name; any other value, including the empty default, shares the one
                // "common_model".
                var userAccount = multi_size == "1" ? SecurityContext.Account.Account.ToLower() : "common_model";
                int status = AIRetailRetrieval.AI_Init(path, userAccount, num_max_samples, num_threads);
                if (status == 1)
                {
                    // The feature byte length is read only after a successful init, since it comes
                    // from the loaded model.
                    feat_len = AIRetailRetrieval.AI_GetByteFeatureLength();
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("散称零食AI插件初始化失败！状态码：" + status);
                }
            }
            catch (Exception ex)
            {
                // Records four views of the base and current directory, since a relative model
                // path resolved against the wrong directory is one way init can throw.
                string str = string.Format("{0}    #    {1}    #     {2}  #    {3}", AppDomain.CurrentDomain.BaseDirectory, Thread.GetDomain().BaseDirectory, Environment.CurrentDirectory, System.IO.Directory.GetCurrentDirectory());
                LoggerFactory.GetLogger().ErrorAsync("散称零食AI插件初始化失败！" + str, ex);
            }
        }

        public void DisposeHost()
        {
            // Releases the native state loaded by AI_Init.
            AIRetailRetrieval.AI_DeInit();
        }

        /// <summary>
        /// 处理命令请求
        /// </summary>
        public string ProcessCommand(string method, string argument)
        {
            // The argument is deserialized before the switch, so it is parsed even for commands
            // that ignore it, such as AIGetThreshold or AIDeleteALL.
            AIProductScanRequestModel requestModel = JsonHelper.ToObject<AIProductScanRequestModel>(argument);
            switch (method)
            {
                case "AIRegisterID":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIRegisterID(requestModel);
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIRegisterBatchIDs":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIRegisterBatchIDs(requestModel);
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIRecognize":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIRecognize(requestModel);
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIGetThreshold":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIGetThreshold();
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIDeleteID":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIDeleteID(requestModel);
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIDeleteALL":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIDeleteALL();
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIApplyChanges":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIApplyChanges();
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }
                case "AIGetVersion":
                    {
                        AIProductScanResponseModel aIProductScanResponseModel = AIGetVersion();
                        return JsonHelper.ToJson(aIProductScanResponseModel);
                    }

            }
            // An unmatched method name yields an empty string rather than a JSON response.
            return string.Empty;
        }

        /// <summary>
        /// 散称零食商品注册
        /// </summary>
        public AIProductScanResponseModel AIRegisterID(AIProductScanRequestModel requestModel)
        {
            // Missing input returns this fresh model unchanged, without calling the library or
            // logging.
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                if (requestModel == null || requestModel.Buffer == null)
                    return responseModel;

                // Buffer sized to the model's feature length, which AI_ExtractFeature fills from
                // the image bytes.
                byte[] aFeature = new byte[feat_len];
                int status = AIRetailRetrieval.AI_ExtractFeature(requestModel.Buffer, requestModel.Buffer.Length, aFeature);
                if (status == 1)
                {
                    // The extracted feature is stored under both the identity ID and the barcode;
                    // only if both native calls return 1 is the feature copied into the response.
                    status = AIRetailRetrieval.AI_RegisterID(requestModel.IdentityId, requestModel.BarCode, aFeature); ;
                    if (status == 1)
                    {
                        // The returned bytes are a single feat_len-byte block, the same size
                        // AIRegisterBatchIDs copies for each entry of IdentityIdFeatures.
                        responseModel.ImageFeature = aFeature;
                        responseModel.Result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食注册错误失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食注册错误失败:" + AppDomain.CurrentDomain.BaseDirectory, ex);
            }

            return responseModel;
        }


        /// <summary>
        /// 散称零食商品批量注册
        /// </summary>
        public AIProductScanResponseModel AIRegisterBatchIDs(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {
                // Requires matching counts for IDs and features only; BarCodeList is checked for
                // null but its count is not compared.
                if (requestModel == null || requestModel.IdentityIdList == null || requestModel.BarCodeList == null || requestModel.IdentityIdFeatures == null || requestModel.IdentityIdList.Count != requestModel.IdentityIdFeatures.Count) return responseModel;

                int num_IDs = requestModel.IdentityIdList.Count;
                // Features are packed end to end: with 3 IDs and a feat_len of 512, the buffer is
                // 1536 bytes and ID i starts at offset i * 512.
                byte[] cat_feats = new byte[num_IDs * feat_len];
                for (int i = 0; i < num_IDs; i++)
                {
                    // Features are taken by position through ElementAt, so the enumeration order
                    // of IdentityIdFeatures must line up with IdentityIdList; a feature shorter
                    // than feat_len makes BlockCopy throw, and the catch below then reports
                    // failure.
                    var feat = requestModel.IdentityIdFeatures.ElementAt(i).Value;
                    System.Buffer.BlockCopy(feat, 0, cat_feats, i * feat_len, feat_len);
                }

                int len_id_characters = 0, len_barcode_characters = 0;
                // Each list is flattened into one encoded byte array, and its total length comes
                // back through the ref argument; the library receives the arrays and lengths along
                // with the ID count.
                var id_encoded_characters = AIRetailUtils.EncodeStrs(requestModel.IdentityIdList, ref len_id_characters, str_ec);
                var barcode_encoded_characters = AIRetailUtils.EncodeStrs(requestModel.BarCodeList, ref len_barcode_characters, str_ec);

                // One native call registers every ID; the status applies to the whole batch, not
                // to single entries.
                int status = AIRetailRetrieval.AI_RegisterBatchIDs(id_encoded_characters, len_id_characters, barcode_encoded_characters, len_barcode_characters, cat_feats, feat_len, num_IDs);
                if (status == 1)
                {
                    responseModel.Result = true;
                    LoggerFactory.GetLogger().InfoAsync($"AI散称零食批量注册成功:");
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI散称零食批量注册错误失败码:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食批量注册错误失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync($"AI散称零食批量注册错误失败:", ex);
            }

            return responseModel;
        }

        /// <summary>
        /// 散称零食商品识别
        /// </summary> 
        public AIProductScanResponseModel AIRecognize(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {
                if (requestModel == null || requestModel.Buffer == null) return responseModel;

                var repository = ObjectsContainer.GetObject<ISystemSettingRepository>();
                // Top-k and threshold are read from settings on every call, defaulting to 6 and
                // 0.7; a non-numeric top-k makes Convert throw into the catch, while a threshold
                // that fails to parse is left at 0.
                topk = Convert.ToInt32(repository.GetValue(SystemSettingKey.High_Image_Recognition_TopK, "6"));
                float.TryParse(repository.GetValue(SystemSettingKey.High_Image_Recognition_Threshold, "0.7"), out float threshold);
                // One score per candidate; the names share one flat buffer of topk slots, each
                // max_cat_len bytes wide, so the default top-k of 6 needs 3072 bytes, with slot i
                // at offset i * 512.
                float[] scores = new float[topk];
                byte[] flatNames = AIRetailUtils.PrepareBuffer(topk * max_cat_len);
                int status = AIRetailRetrieval.AI_Recognize(requestModel.Buffer, requestModel.Buffer.Length, topk, threshold, max_cat_len, flatNames, scores);
                if (status == 1)
                {
                    // AI_ApplyChanges is called on every successful recognition before the names
                    // are parsed, and its status is not checked here.
                    AIRetailRetrieval.AI_ApplyChanges();
                    // Splits the flat buffer back into topk strings, one per slot, in the same
                    // order as the scores array.
                    List<string>  skuNames = AIRetailUtils.ParseStrs(flatNames, topk, max_cat_len, this.str_ec);

                    responseModel.Result = true;
                    responseModel.ScanResultNameList = skuNames;
                    responseModel.ScanResultScoresList = scores.ToList();

                    // The full response, names and scores included, is written to the info log on
                    // each success.
                    LoggerFactory.GetLogger().InfoAsync($"AI散称零食识别成功:" + JsonHelper.ToJson(responseModel));
                }
                else
                {
                    LoggerFactory.GetLogger().ErrorAsync("AI散称零食识别错误失败:" + status);
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食识别错误失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync($"AI散称零食识别错误失败:", ex);
            }

            return responseModel;
        }

        /// <summary>
        /// 获取AI 推荐阈值
        /// </summary>
        public AIProductScanResponseModel AIGetThreshold()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {
                // This is the threshold the model itself reports, separate from the configured
                // threshold that AIRecognize passes in.
                responseModel.Threshold = AIRetailRetrieval.AI_GetThreshold();
                responseModel.Result = true;

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食模型推荐阈值失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食模型推荐阈值失败:", ex);

            }

            return responseModel;
        }

        /// <summary>
        /// 散称零食删除单个
        /// </summary> 
        public AIProductScanResponseModel AIDeleteID(AIProductScanRequestModel requestModel)
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();
            try
            {
                // A null identity ID returns without calling the library.
                if (requestModel == null || requestModel.IdentityId == null) return responseModel;

                int status = AIRetailRetrieval.AI_DeleteID(requestModel.IdentityId);
                if (status == 1)
                {
                    responseModel.Result = true;
                }
            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食删除单个失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食删除单个失败:", ex);
            }

            return responseModel;
        }


        /// <summary>
        /// 散称零食删除所有已注册图片的信息
        /// </summary>
        public AIProductScanResponseModel AIDeleteALL()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {
                // Clears every registered entry in one call; the status decides Result.
                int status = AIRetailRetrieval.AI_DeleteALL();
                if (status == 1)
                {
                    responseModel.Result = true;
                }

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食删除所有已注册图片的信息失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食删除所有已注册图片的信息失败:", ex);

            }
            return responseModel;
        }


        /// <summary>
        /// 散称零食保存变更
        /// </summary>
        public AIProductScanResponseModel AIApplyChanges()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {
                // Called on its own by command here, and also by AIRecognize after each successful
                // recognition.
                int status = AIRetailRetrieval.AI_ApplyChanges();
                if (status == 1)
                {
                    responseModel.Result = true;
                }

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食保存失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食保存失败:", ex);

            }
            return responseModel;
        }

        /// <summary>
        /// 获取模型版本
        /// </summary>
        public AIProductScanResponseModel AIGetVersion()
        {
            AIProductScanResponseModel responseModel = new AIProductScanResponseModel();

            try
            {


                // Fixed 128-byte buffer for the version text; the native status is not checked, so
                // Result is true whenever the call does not throw.
                byte[] softwareVersion = new byte[128];
                AIRetailRetrieval.AI_GetModelVersion(softwareVersion, 128);
                // Reads the bytes as UTF-8 text through ReadString.
                responseModel.CurrentModeVersion = AIRetailUtils.ReadString(softwareVersion, "utf8");
                responseModel.Result = true;

            }
            catch (Exception ex)
            {
                responseModel.Result = false;
                responseModel.Msg = "AI散称零食获取版本号失败！".Localize();
                LoggerFactory.GetLogger().ErrorAsync("AI散称零食获取版本号失败:", ex);

            }

            return responseModel;
        }
    }
}
