/*
 * Answers delivery questions from configuration and a remote API. IsDistribution and
 * CheckExpressDeliveryPlatform read the distribution and express-delivery platform settings from
 * the user config repository to decide whether delivery is enabled. GetCancelReasons and
 * GetPlatformConstants call remote endpoints through DoJavaApiRequest. Two switch methods map a
 * platform code or name to a display title or to a LogisticsPlatform value. The methods share no
 * state: each call resolves its repository or builds its request afresh. Both API methods catch
 * every exception, log it and return a fallback value instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLin.Domain.Services.Implementations
{
    public class DistributionServices : IDistributionServices, IBaseServices
    {
        /// <summary>
        /// Asks the queryCancelReasons endpoint for the cancel reasons of one logistics order on
        /// the given platform. A non-success status or any exception falls through to an empty
        /// array rather than null, so callers can enumerate the fallback directly.
        /// </summary>
        public IEnumerable<CancelReasonsItem> GetCancelReasons(string platform,long logisticsOrderUid)
        {
            try
            {
                QueryCancelReasonsRequestModel requestParameter = new QueryCancelReasonsRequestModel(platform,logisticsOrderUid);
                ApiResult<IEnumerable<CancelReasonsItem>> resultCancelReasons = this.DoJavaApiRequest<QueryCancelReasonsRequestModel,ApiResult<IEnumerable<CancelReasonsItem>>>(
                                                        "peltalin-api2/pos/v1/logisticsOrder/queryCancelReasons",
                                                        requestParameter,30000);

                if (resultCancelReasons.Status == ResponseStatus.Success)
                    return resultCancelReasons.Data;
            }
            catch (Exception e)
            {
                // ErrorAsync is not awaited, so the method moves straight on to the empty result.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }

            return new CancelReasonsItem[] { };
        }


        /// <summary>
        /// 判断是不是配送业务
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public bool IsDistribution(out string platform)
        {
            platform = string.Empty;
            
            string platformValue1 = string.Empty;
            string platformValue2 = string.Empty;

            IUserConfigRepository repo = ObjectsContainer.GetObject<IUserConfigRepository>(false);

            platformValue1 = repo.GetValue(UserConfigKeys.PlatformDistribution, true);
            platformValue2 = repo.GetValue(UserConfigKeys.ExpressDeliveryPlatform, true);

            // Merge rule: the distribution setting comes first, and the express-delivery setting
            // is appended after a comma only when both are set and the express value is not "0".
            // Examples as (distribution, express): ("1", "0") gives "1"; ("", "3") gives "3";
            // ("1", "3") gives "1,3"; ("", "0") gives "0", which makes the method return false.
            if (!string.IsNullOrEmpty(platformValue1))
                platform = platformValue1;

            if (string.IsNullOrEmpty(platform))
                platform = platformValue2;
            else
            {
                if (!string.IsNullOrEmpty(platformValue2) && platformValue2!="0")
                    platform = platform + "," + platformValue2;
            }

            // Delivery counts as enabled when the merged string is neither empty nor exactly "0".
            // The out parameter carries the merged platform list whatever the result.
            return platform != "" && platform!="0";
        }




        /// <summary>
        /// True only when the express-delivery setting names a single platform: it must be
        /// non-empty, not "0" and free of commas, because a comma joins several platforms. For
        /// example "4" passes, while "4,7" and "0" fail.
        /// </summary>
        public bool CheckExpressDeliveryPlatform()
        {
            IUserConfigRepository repo = ObjectsContainer.GetObject<IUserConfigRepository>(false);
            string platformValue = repo.GetValue(UserConfigKeys.ExpressDeliveryPlatform, true);

            return !string.IsNullOrEmpty(platformValue) && platformValue != "0" && !platformValue.Contains(",");
        }




        /// <summary>
        /// 获取配送相关的数据 如是否投消费保，偏远城市收费
        /// </summary>
        /// <param name="platform"></param>
        /// <returns></returns>
        public QueryPlatformConstantsResponeModel GetPlatformConstants(LogisticsPlatform platform)
        {
            try
            {
                // Reuses the cancel-reasons request model with a null order uid. Only the
                // platform's enum member name is sent, as produced by ToString (for example
                // "Self").
                QueryCancelReasonsRequestModel requestParameter = new QueryCancelReasonsRequestModel(platform.ToString(), null);
                
                ApiResult<QueryPlatformConstantsResponeModel> resultCancelReasons = this.DoJavaApiRequest<QueryCancelReasonsRequestModel,ApiResult<QueryPlatformConstantsResponeModel>>(
                                                        "peltalin-api2/pos/v1/logisticsOrder/queryPlatformConstants",
                                                        requestParameter,30000);

                if (resultCancelReasons.Status == ResponseStatus.Success)
                    return resultCancelReasons.Data;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
            }

            // Null, not an empty model, marks a failed call, a non-success status or an exception,
            // so callers must check for it.
            return null;
        }

        /// <summary>
        /// 获取配送平台标题
        /// </summary>
        /// <param name="logisticsPlatform"></param>
        /// <returns></returns>
        public string GetDistributionTitle(string logisticsPlatform)
        {
           // Unmatched input, including null, keeps this default, which is the same title that
           // "Self" maps to. Matching is ordinal and case-sensitive, so "Self" and "SELF" land in
           // different branches; "SELF" shares its branch with "6".
           string title = "自营配送";
            // Each platform is accepted either as its numeric code string or as its enum-style
            // name. The codes run from "1" to "11" and then jump to "200".
            switch (logisticsPlatform)
            {
                case "Self": title = "自营配送"; break;
                case "1":
                case "DADA":
                        title = "达达配送"; break;
                case "2":
                case "FengNiao":
                        title = "蜂鸟配送"; break;
                case "3":
                case "KFW":
                        title = "快服务配送"; break;
                case "4":
                case "ShunFeng":
                        title = "顺丰配送"; break;
                case "5":
                case "FengNiaoPaoTui":
                        title = "蜂鸟跑腿"; break;
                case "6":
                case "SELF":
                        title = "平台配送"; break;
                case "7":
                case "MeiTuanPeiSong":
                        title = "美团配送"; break;
                case "8":
                case "ShanSong":
                        title = "闪送"; break;
                case "9":
                case "UUPT":
                        title = "UU跑腿"; break;
                case "10":
                case "MYT":
                        title = "麦芽田"; break;
                case "11":
                case "FNKA":
                        title = "蜂鸟KA"; break;
                case "200":
                case "CaiNiaoGuoGuo":
                        title = "菜鸟裹裹"; break;
            }
            return title;
        }

        /// <summary>
        /// 将配送平台转换为枚举值
        /// </summary>
        /// <param name="logisticsPlatform"></param>
        /// <returns></returns>
        public LogisticsPlatform GetLogisticsPlatform(string logisticsPlatform)
        {
            // Mirrors GetDistributionTitle case for case, so the two switches must be edited
            // together. Any unrecognized string, null included, falls back to
            // LogisticsPlatform.Self. For example, "10" and "MYT" both give LogisticsPlatform.MYT,
            // while a lower-case "self" reaches Self only through the default.
            LogisticsPlatform platform = LogisticsPlatform.Self;
            switch (logisticsPlatform)
            {
                case "Self": platform = LogisticsPlatform.Self; break;
                case "1":
                case "DADA":
                        platform = LogisticsPlatform.DADA; break;
                case "2":
                case "FengNiao":
                        platform = LogisticsPlatform.FengNiao; break;
                case "3":
                case "KFW":
                        platform = LogisticsPlatform.KFW; break;
                case "4":
                case "ShunFeng":
                        platform = LogisticsPlatform.ShunFeng; break;
                case "5":
                case "FengNiaoPaoTui":
                        platform = LogisticsPlatform.FengNiaoPaoTui; break;
                case "6":
                case "SELF":
                        platform = LogisticsPlatform.SELF; break;
                case "7":
                case "MeiTuanPeiSong":
                        platform = LogisticsPlatform.MeiTuanPeiSong; break;
                case "8":
                case "ShanSong":
                        platform = LogisticsPlatform.ShanSong; break;
                case "9":
                case "UUPT":
                        platform = LogisticsPlatform.UUPT; break;
                case "10":
                case "MYT":
                        platform = LogisticsPlatform.MYT; break;
                case "11":
                case "FNKA":
                        platform = LogisticsPlatform.FNKA; break;
                case "200":
                case "CaiNiaoGuoGuo":
                        platform = LogisticsPlatform.CaiNiaoGuoGuo; break;
            }

            return platform;
        }
    }
}
